/*
 * Exchanges requests with an NC extended-diagnostics subsystem through the server's HandleXdata
 * call. Each request is an ExDiagRequestHeader_t tagged with DIAG_SUBS_ID_C, a channel number and
 * a command, marshalled to bytes by StructToByteArray. SendXdata also appends a payload after the
 * header and records its size in addDataSize. The SendSimpleCommand overloads funnel into
 * SendCommand, which hands back the raw reply bytes, and GetExDiagState reads a state value from
 * such a reply. The remaining methods decode reply bytes into header and sensor structures,
 * advancing a caller-held offset so records can be read one after another.
 */
using PcNcCommClient;
using EvvaVo;
using System;
using System.Runtime.InteropServices;

namespace PcNcTerminalCommon
{
    /// <summary>
    /// Класс для обмена расширенными данными расширенной диагностики ЧПУ
    /// </summary>
    public sealed class ExDiagUtilites
    {
        /// <summary>
        /// Получить состояние подсистемы расширенной диагностики
        /// </summary>
        /// <param name="server"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public static ErrorCodes GetExDiagState(AbstractServer server, ref ExDiagStates state)
        {
            // A missing server or NcFunctions returns before state is touched, so the caller's
            // value survives. After this point any failure leaves state as Unknown.
            if ((server == null) || (server.NcFunctions == null))
                return ErrorCodes.Error_no_data;

            state = ExDiagStates.Unknown;

            ErrorCodes retVal = ErrorCodes.NoError;
            uint ret_count = 0;
            Byte[] ret_data = null;
            // The GetState command goes to channel 0. Its return code is checked together with the
            // reply below rather than right away.
            retVal = SendCommand(server, ExDiagCommands.GetState, 0, out ret_data, out ret_count);

            try
            {
                // The reply must be exactly 4 bytes and is read as a uint in the machine's byte
                // order, then cast to ExDiagStates. On a little-endian machine, the reply bytes 02
                // 00 00 00 give the value 2. A shorter or longer reply, or any send failure,
                // yields Error_no_data instead of the send's own code.
                if ((retVal == ErrorCodes.NoError) && (ret_count == 4) && (ret_data != null))
                {
                    state = (ExDiagStates)BitConverter.ToUInt32(ret_data, 0);
                }
                else
                {
                    return ErrorCodes.Error_no_data;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.Error_no_data;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Отправить на сервер расширенной диагностики простую команду (без данных)
        /// </summary>
        /// <param name="server"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public static ErrorCodes SendSimpleCommand(AbstractServer server, ExDiagCommands command)
        {
            // Sends on channel 0.
            return SendSimpleCommand(server, command, 0);
        }

        /// <summary>
        /// Отправить на сервер расширенной диагностики простую команду (без данных) с указанием канала
        /// </summary>
        /// <param name="server"></param>
        /// <param name="command"></param>
        /// <param name="chanNum"></param>
        /// <returns></returns>
        public static ErrorCodes SendSimpleCommand(AbstractServer server, ExDiagCommands command, uint chanNum)
        {
            // The reply bytes and count are discarded, and only the return code reaches the
            // caller.
            uint ret_count = 0;
            Byte[] ret_data = null;
            return SendCommand(server, command, chanNum, out ret_data, out ret_count);
        }

        /// <summary>
        /// Отправить на сервер расширенной диагностики команду
        /// </summary>
        /// <param name="server"></param>
        /// <param name="command"></param>
        /// <param name="chanNum"></param>
        /// <returns></returns>
        public static ErrorCodes SendCommand(AbstractServer server, ExDiagCommands command, uint chanNum, out Byte[] ret_data, out uint ret_count)
        {
            // The message text from the full overload is dropped.
            string tmp;
            return SendCommand(server, command, chanNum, out ret_data, out ret_count, out tmp);
        }

        /// <summary>
        /// Отправить на сервер расширенной диагностики команду
        /// </summary>
        /// <param name="server"></param>
        /// <param name="command"></param>
        /// <param name="chanNum"></param>
        /// <returns></returns>
        public static ErrorCodes SendCommand(AbstractServer server, ExDiagCommands command, uint chanNum, out Byte[] ret_data, out uint ret_count, out string errorText)
        {
            // Outputs are cleared first, so every return path leaves ret_data null and ret_count 0
            // unless HandleXdata filled them. errorText always ends up holding a message.
            errorText = "";
            ret_count = 0;
            ret_data = null;

            if ((server == null) || (server.NcFunctions == null))
            {
                errorText = "Сервера нет или он неработоспособен";
                return ErrorCodes.Error_no_data;
            }

            ErrorCodes retVal = ErrorCodes.NoError;
            // addDataSize is not assigned here, so a command request carries no payload and
            // consists only of the marshalled header.
            ExDiagRequestHeader_t header = new ExDiagRequestHeader_t();
            Byte[] reqData = null;

            header.ID = SubsystemID.DIAG_SUBS_ID_C;
            header.chanNum = chanNum;
            header.command_ID = command;

            try
            {
                // The buffer is sized to the header's marshalled size, so StructToByteArray fills
                // it exactly from offset 0.
                int header_size = Marshal.SizeOf<ExDiagRequestHeader_t>(header);

                if (header_size <= 0)
                {
                    errorText = "Ошибка маршаллинга Marshal.SizeOf(header)";
                    return ErrorCodes.Error_no_data;
                }

                reqData = new Byte[header_size];
                retVal = StructToByteArray(header, ref reqData, 0);

                if (retVal != ErrorCodes.NoError)
                {
                    errorText = "Ошибка StructToByteArray";
                    return ErrorCodes.Error_no_data;
                }

                // A HandleXdata failure returns that call's own code, while the local checks and
                // exceptions all report Error_no_data.
                retVal = server.NcFunctions.HandleXdata((uint)header_size, reqData, out ret_data, out ret_count);

                if (retVal != ErrorCodes.NoError)
                {
                    errorText = "Ошибка HandleXdata, код ошибки " + retVal.ToString();
                    return retVal;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                errorText = "Ошибка try/catch";
                return ErrorCodes.Error_no_data;
            }

            // The success text names the command by its enum name.
            errorText = "Команда отработана успешно, код команды " + command.ToString();

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Отправить на сервер расширенной диагностики данные инструментируемого объекта
        /// </summary>
        /// <param name="server"></param>
        /// <param name="chanNum"></param>
        /// <param name="data"></param>
        /// <param name="data_size"></param>
        /// <returns></returns>
        public static ErrorCodes SendXdata(AbstractServer server, uint chanNum, byte[] data, uint data_size, out string errorText)
        {
            errorText = "";

            Byte[] ret_data = null;
            uint ret_count = 0;

            if ((server == null) || (server.NcFunctions == null))
            {
                errorText = "Сервера нет или он неработоспособен";
                return ErrorCodes.Error_no_data;
            }

            // A null or empty buffer is accepted only with data_size 0, which sends a bare XData
            // header. This check keeps a null source from reaching the Array.Copy below.
            if ((data == null) || (data.Length == 0))
            {
                if (data_size != 0)
                {
                    errorText = "Длина данных не равна 0, хотя буфер пуст";
                    return ErrorCodes.Error_no_data;
                }
            }

            // data_size may be smaller than the buffer, and then only the first data_size bytes
            // are sent. A 10-byte buffer with data_size 12 is rejected.
            if ((data != null) && (data.Length < data_size))
            {
                errorText = "Длина данных больше величины буфера";
                return ErrorCodes.Error_no_data;
            }

            // The payload is capped at 100 bytes below PcNcConstants.TransmitBufferSize, and the
            // header is added on top of it.
            if (data_size > (PcNcConstants.TransmitBufferSize - 100))
            {
                errorText = "Длина данных слишком велика";
                return ErrorCodes.Error_no_data;
            }


            ErrorCodes retVal = ErrorCodes.NoError;
            ExDiagRequestHeader_t header = new ExDiagRequestHeader_t();
            Byte[] reqData = null;

            header.ID = SubsystemID.DIAG_SUBS_ID_C;
            header.chanNum = chanNum;
            header.command_ID = ExDiagCommands.XData;
            // addDataSize records the payload length, matching the bytes appended after the header
            // below.
            header.addDataSize = data_size;

            try
            {
                int header_size = Marshal.SizeOf<ExDiagRequestHeader_t>(header);

                if (header_size <= 0)
                {
                    errorText = "Ошибка маршаллинга Marshal.SizeOf(header)";
                    return ErrorCodes.Error_no_data;
                }

                // The request is the header followed by the payload in one array. For example,
                // with a 16-byte header and data_size 8 the array is 24 bytes, and the payload is
                // copied to indices 16 to 23.
                reqData = new Byte[header_size + data_size];
                retVal = StructToByteArray(header, ref reqData, 0);

                if (retVal != ErrorCodes.NoError)
                {
                    errorText = "Ошибка StructToByteArray";
                    return ErrorCodes.Error_no_data;
                }

                if (data_size > 0)
                    Array.Copy(data, 0, reqData, header_size, data_size);

                retVal = server.NcFunctions.HandleXdata((uint)(header_size + data_size), reqData, out ret_data, out ret_count);

                if (retVal != ErrorCodes.NoError)
                {
                    errorText = "Ошибка HandleXdata, код ошибки " + retVal.ToString();
                    return retVal;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                errorText = "Ошибка try/catch";

                return ErrorCodes.Error_no_data;
            }

            // The success text reports the reply length, but the reply bytes themselves are not
            // handed back by this method.
            errorText = "Xdata успешно переданы, возвращено " + ret_count.ToString() + " байт";

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Перевести структуру в поток байтов
        /// </summary>
        /// <param name="obj">Структура</param>
        /// <param name="data">Буфер в который будут помещены байты</param>
        /// <param name="offset">Смещение по адресу</param>
        /// <returns></returns>
        public static ErrorCodes StructToByteArray(object obj, ref byte[] data, int offset)
        {
            // The struct must fit between offset and the end of data. A 16-byte struct at offset 8
            // in a 20-byte buffer needs 16 bytes but has only 12, so Error_no_data is returned and
            // data is left unchanged.
            if ((data == null) || (obj == null))
                return ErrorCodes.Error_no_data;

            int size = Marshal.SizeOf(obj);

            if (size > data.Length - offset)
                return ErrorCodes.Error_no_data;

            // The struct is marshalled into unmanaged memory first and then copied into the
            // managed array, because StructureToPtr writes only to a pointer.
            IntPtr buff = Marshal.AllocHGlobal(size);

            if (buff == IntPtr.Zero)
                return ErrorCodes.Error_no_data;

            try
            {
                // fDeleteOld is false because the block was just allocated and holds no earlier
                // structure to release.
                Marshal.StructureToPtr(obj, buff, false);
                Marshal.Copy(buff, data, offset, size);
                Marshal.FreeHGlobal(buff);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.Error_no_data;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Перевести массив байтов в структуру ExDiag_DataHeader
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static ExDiagDataHeader_t BytesToExDiagDataHeader(byte[] data)
        {
            // Pinning keeps the array at a fixed address while PtrToStructure reads from it. The
            // struct is read from index 0, so data must hold at least its marshalled size.
            GCHandle gch = GCHandle.Alloc(data, GCHandleType.Pinned);
            ExDiagDataHeader_t obj = (ExDiagDataHeader_t)Marshal.PtrToStructure(gch.AddrOfPinnedObject(), typeof(ExDiagDataHeader_t));
            gch.Free();
            return obj;
        }

        /// <summary>
        /// Перевести поток байтов и смещение в число с типом ExDiagSensorData
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static ExDiagSensorData_t BytesToSensorData(byte[] data, ref int offset)
        {
            // One sensor record spans 20 bytes. The number field takes 4 bytes, of which only the
            // first 2 are read, and it is followed by two 8-byte doubles. A read starting at
            // offset 0 therefore leaves offset at 20, ready for the next record.
            ExDiagSensorData_t val = new ExDiagSensorData_t();
            val.sensor_number = (ushort)BitConverter.ToUInt16(data, offset);
            offset += 4;
            val.sensor_x = BitConverter.ToDouble(data, offset);
            offset += 8;
            val.sensor_y = BitConverter.ToDouble(data, offset);
            offset += 8;
            return val;
        }

        /// <summary>
        /// Перевести поток байтов и смещение в массив чисел (12 x 3 = 36) типа ushort
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public static ushort[] BytesToSensorDataArray(byte[] data, ref int offset)
        {
            // Always reads 36 two-byte values, moving offset forward by 72, and keeps them in the
            // order the bytes appear.
            ushort[] val = new ushort[36];
            for (int idx = 0; idx < 36; idx++)
            {
                val[idx] = BitConverter.ToUInt16(data, offset);
                offset += 2;
            }
            return val;
        }
    }
}
