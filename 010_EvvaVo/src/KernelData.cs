using System;
using System.Text;

namespace EvvaVo
{
    public class NcDriverSercansData : IKernelSerialize
    {
        /// <summary>
        /// Размер структуры данных
        /// </summary>
        protected uint uint32_size_of_struct;

        /// <summary>
        /// Команда
        /// </summary>
        protected SercansCommands uint32_command;

        /// <summary>
        /// Тип прерывания
        /// </summary>
        protected InterruptHandlerType uint8_type;

        /// <summary>
        /// Тип запроса SerCos
        /// </summary>
        protected SERCANS_COMMAND_TYPE uint8_command_type;

        /// <summary>
        /// Размер массива данных
        /// </summary>
        protected ushort uint16_sizeInBytes;

        /// <summary>
        /// Номер параметра SerCos
        /// </summary>
        protected uint uint32_eidn;

        /// <summary>
        /// Смещение читаемых данных параметра SerCos
        /// </summary>
        protected uint uint32_offset;

        /// <summary>
        /// Адрес размещения в памяти обработчика, в случае когда
        /// контроллер поддерживает возможность прямого доступа.
        /// В остальных случаях поле не заполняется.
        /// </summary>
        protected ulong uint64_mappedAddress;

        /// <summary>
        /// Сюда декодируются или упаковываются данные параметра - значения из SerCos
        /// </summary>
        protected byte[] _data = new byte[maxDataSize];
        static protected readonly uint maxDataSize = 1024;

        public static uint MaxDataSize { get { return maxDataSize; } }

        /// <summary>
        /// Конструктор класса. Инициализирует все данные значениями по-умолчанию.
        /// </summary>
        public NcDriverSercansData()
        {
            // Reset stamps the layout size into the struct size field. This makes a freshly built
            // object pass the size check in ReadFromBuffer on the receiving side.
            Reset();                
        }

        public void Reset()
        {
            // GetSizeInBytes is virtual. A subclass that overrides it changes both the stamped
            // size and the size the reader expects.
            uint32_size_of_struct   = (uint)GetSizeInBytes(); ;
            uint32_command          = SercansCommands.None;
            uint8_type              = InterruptHandlerType.Empty;
            uint8_command_type      = SERCANS_COMMAND_TYPE.AUTO;

            uint16_sizeInBytes  = 0;
            uint32_eidn         = 0;
            uint32_offset       = 0;
            uint64_mappedAddress = 0;
        }

        /// <summary>
        /// Возвращает объём в байтах, занимаемый полями класса
        /// </summary>
        /// <returns>Размер в байтах класса для обмена данными между приложениями</returns>
        public virtual int GetSizeInBytes()
        {
            // Wire size is 4 + 4 + 1 + 1 + 2 + 4 + 4 + 8 + 1024 = 1052 bytes. Each term must match
            // one write in WriteToBuffer and one read in ReadFromBuffer, in the same order. The
            // payload area always takes the full maxDataSize, whatever Size holds.
            return sizeof(UInt32) + sizeof(SercansCommands) + 1 + 1 +
                sizeof(UInt16) + sizeof(UInt32) + sizeof(UInt32) +
                sizeof(UInt64) + (Int32)maxDataSize;
        }

        /// <summary>
        /// Десериализация данных класса из потока.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public virtual ErrorCodes ReadFromBuffer(byte[] data, ref Int32 offset)
        {
            // The whole record must fit from offset onward, even when the payload is short,
            // because the payload area is fixed-width.
            if ((data == null) || (data.Length < (offset + GetSizeInBytes())))
                return ErrorCodes.GenericError;

            // Any exception is logged and turned into GenericError. On this path, and on every
            // early return, offset has already moved past the fields read so far, and those fields
            // are already overwritten.
            try
            {
                uint32_size_of_struct = BitConverter.ToUInt32(data, offset); offset += sizeof(UInt32);
                // The size stamped by the sender must equal this side's layout size. This rejects
                // records built with a different maxDataSize or a different field set before any
                // other field is read.
                if (uint32_size_of_struct != GetSizeInBytes()) return ErrorCodes.GenericError;

                var v4 = BitConverter.ToUInt32(data, offset); offset += sizeof(UInt32);
                // Only defined command values are accepted. An unknown value makes the call return
                // an error and leaves the remaining fields unread.
                if (!Enum.IsDefined(typeof(SercansCommands), (SercansCommands)v4)) return ErrorCodes.GenericError;
                uint32_command = (SercansCommands)v4;
                
                if (!Enum.IsDefined(typeof(InterruptHandlerType), (InterruptHandlerType)(byte)data[offset])) return ErrorCodes.GenericError;
                uint8_type = (InterruptHandlerType)(byte)data[offset]; offset += 1;

                if (!Enum.IsDefined(typeof(SERCANS_COMMAND_TYPE), (SERCANS_COMMAND_TYPE)(byte)data[offset])) return ErrorCodes.GenericError;
                uint8_command_type = (SERCANS_COMMAND_TYPE)(byte)data[offset]; offset += 1;

                uint16_sizeInBytes = BitConverter.ToUInt16(data, offset); offset += sizeof(UInt16);

                // The declared length is checked against the payload capacity before any copy, so
                // a bad length never reaches Array.Copy.
                if (uint16_sizeInBytes > maxDataSize)
                    return ErrorCodes.GenericError;

                uint32_eidn = BitConverter.ToUInt32(data, offset); offset += sizeof(UInt32);
                uint32_offset = BitConverter.ToUInt32(data, offset); offset += sizeof(UInt32);

                uint64_mappedAddress = BitConverter.ToUInt64(data, offset); offset += sizeof(UInt64);

                // Only the declared bytes are copied. Unlike the other record classes, _data is
                // not cleared first, so bytes beyond Size keep whatever an earlier read or write
                // left there.
                if (uint16_sizeInBytes > 0)
                    Array.Copy(data, offset, _data, 0, uint16_sizeInBytes);
                // The offset skips the full payload area, not just Size bytes, so the next record
                // in the buffer starts at a fixed position.
                offset += (Int32)maxDataSize;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Сериализация данных класса в выходной поток
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public virtual ErrorCodes WriteToBuffer(byte[] data, ref Int32 offset)
        {
            // The length is checked before writing, because Size can be set freely through its
            // property.
            if ((data == null) || (data.Length < (offset + GetSizeInBytes())) || (uint16_sizeInBytes > maxDataSize))
                return ErrorCodes.GenericError;

            try
            {
                Array.Copy(BitConverter.GetBytes(uint32_size_of_struct), 0, data, offset, sizeof(UInt32)); offset += sizeof(UInt32);
                Array.Copy(BitConverter.GetBytes((UInt32)uint32_command), 0, data, offset, sizeof(UInt32)); offset += sizeof(UInt32);
                // The enum is written as one byte, so only values 0..255 survive the round trip.
                data[offset] = (byte)uint8_type;           offset += 1;
                data[offset] = (byte)uint8_command_type;   offset += 1;
                Array.Copy(BitConverter.GetBytes(uint16_sizeInBytes), 0, data, offset, sizeof(UInt16));   offset += sizeof(UInt16);
                Array.Copy(BitConverter.GetBytes(uint32_eidn), 0, data, offset, sizeof(UInt32)); offset += sizeof(UInt32);
                Array.Copy(BitConverter.GetBytes(uint32_offset), 0, data, offset, sizeof(UInt32)); offset += sizeof(UInt32);
                Array.Copy(BitConverter.GetBytes(uint64_mappedAddress), 0, data, offset, sizeof(UInt64)); offset += sizeof(UInt64);
                // Bytes of the payload area past Size are not written, so they keep whatever the
                // target buffer already held.
                if (uint16_sizeInBytes > 0)
                    Array.Copy(_data, 0, data, offset, uint16_sizeInBytes);
                // The offset always advances by the full payload width, so readers on the other
                // side can rely on fixed positions.
                offset += (Int32)maxDataSize;

            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Массив данных значения параметра SerCos (тип данных в массиве не важен)
        /// </summary>
        public byte[] Data
        {
            get
            {
                return _data;
            }
        }

        /// <summary>
        /// Команда драйверу
        /// </summary>
        public SercansCommands Command
        {
            get
            {
                return uint32_command;
            }
            set
            {
                uint32_command = value;
            }
        }

        /// <summary>
        /// Тип обработчика прерывания от шины SerCos
        /// </summary>
        public InterruptHandlerType SercansType
        {
            get
            {
                return uint8_type;
            }
            set
            {
                uint8_type = value;
            }
        }

        /// <summary>
        /// Тип запроса SerCos
        /// </summary>
        public SERCANS_COMMAND_TYPE SercansCommandType
        {
            get
            {
                return uint8_command_type;
            }
            set
            {
                uint8_command_type = value;
            }
        }

        /// <summary>
        /// EIDN - номер параметра SerCos.
        /// </summary>
        public uint EIDN
        {
            get
            {
                return uint32_eidn;
            }
            set
            {
                uint32_eidn = value;
            }
        }

        /// <summary>
        /// Смещение читаемых данных параметра SerCos
        /// </summary>
        public uint Offset
        {
            get
            {
                return uint32_offset;
            }
            set
            {
                uint32_offset = value;
            }
        }

        /// <summary>
        /// Размер данных параметра SerCos в памяти (в байтах)
        /// </summary>
        public UInt16 Size 
        {
            get
            {
                return uint16_sizeInBytes;
            }
            set
            {
                uint16_sizeInBytes = value;
            }
        }

        /// <summary>
        /// Вспомогательная функция для чтения данных из _data в массив
        /// </summary>
        /// <param name="destArray"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public ErrorCodes ReadData(Array destArray, Int64 length)
        {
            // Only an upper bound is checked. A negative length, or a destination that is too
            // short, throws inside Array.Copy; that exception is logged and turned into
            // GenericError.
            if (length > maxDataSize)
                return ErrorCodes.GenericError;

            try
            {
                Array.Copy(_data, 0, destArray, 0, length);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Вспомогательная функция для записи данных в _data из массива.
        /// Записывает из sourceArray начиная с индекса sourceIndex, длину length в этот класс.
        /// </summary>
        /// <param name="sourceArray"></param>
        /// <param name="sourceIndex"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public ErrorCodes WriteData(Array sourceArray, Int64 sourceIndex, Int64 length)
        {
            if (length > maxDataSize)
                return ErrorCodes.GenericError;

            try
            {
                // Data always lands at index 0 of _data.
                Array.Copy(sourceArray, sourceIndex, _data, 0, length);
                // The cast is lossless because length has already been checked against 1024.
                uint16_sizeInBytes = (UInt16)length;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Адрес размещения в памяти обработчика, в случае когда
        /// контроллер поддерживает возможность прямого доступа.
        /// В остальных случаях поле не заполняется.
        /// </summary>
        public UInt64 MappedAddress
        {
            get
            {
                return uint64_mappedAddress;
            }
            set
            {
                uint64_mappedAddress = value;
            }
        }
    }

    /// <summary>
    /// Класс, используемый для обмена информации необходимой для 
    /// работы функций и драйверов ПЛК.
    /// </summary>
    public class NcDriverDriveCommand : IKernelSerialize
    {
        /// <summary>
        /// Размер структуры данных
        /// </summary>
        protected UInt32 uint32_size_of_struct;

        /// <summary>
        /// Команда приводу
        /// </summary>
        protected DriveCmdCodes uint32_command;

        /// <summary>
        /// Индекс привода в системе. Идентификатор привода
        /// </summary>
        protected UInt16 uint16_driveIndex;

        /// <summary>
        /// Размер данных, переданных в команде
        /// </summary>
        protected UInt16 uint16_command_data_sizeInBytes;

        /// <summary>
        /// Ошибка при выполнении команды.
        /// </summary>
        protected DriveCmdErrorCodes uint32_cmd_error;

        /// <summary>
        /// Сюда декодируются или упаковываются данные параметра - значения из SerCos
        /// </summary>
        protected byte[] _data = new byte[maxDataSize];
        static protected readonly UInt32 maxDataSize = 1024;

        public static uint MaxDataSize { get { return maxDataSize; } }

        /// <summary>
        /// Конструктор класса. Инициализирует все данные значениями по-умолчанию.
        /// </summary>
        public NcDriverDriveCommand()
        {
            Reset();
        }

        public void Reset()
        {
            uint32_size_of_struct       = (uint)GetSizeInBytes(); ;
            uint32_command              = DriveCmdCodes.Empty;
            uint16_driveIndex           = 0;
            uint16_command_data_sizeInBytes  = 0;
            uint32_cmd_error            = DriveCmdErrorCodes.NoError;
            // Reset also zeroes the payload area, so a reused object sends no stale bytes.
            Array.Clear(_data, 0, (Int32)maxDataSize);
        }

        /// <summary>
        /// Возвращает объём в байтах, занимаемый полями класса
        /// </summary>
        /// <returns>Размер в байтах класса для обмена данными между приложениями</returns>
        public virtual int GetSizeInBytes()
        {
            // Wire size is 4 + 4 + 2 + 2 + 4 + 1024 = 1040 bytes. The error code is written after
            // the payload area, not before it, so the order here differs from the field
            // declaration order.
            return sizeof(UInt32) + sizeof(DriveCmdCodes) +
                sizeof(UInt16) + sizeof(UInt16) +
                sizeof(UInt32) + (Int32)maxDataSize;
        }

        /// <summary>
        /// Десериализация данных класса из потока.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public virtual ErrorCodes ReadFromBuffer(byte[] data, ref Int32 offset)
        {
            if ((data == null) || (data.Length < (offset + GetSizeInBytes())))
                return ErrorCodes.GenericError;

            UInt32 v4 = 0;
            try
            {
                uint32_size_of_struct = BitConverter.ToUInt32(data, offset); offset += sizeof(UInt32);
                if (uint32_size_of_struct != GetSizeInBytes()) return ErrorCodes.GenericError;

                v4 = BitConverter.ToUInt32(data, offset); offset += sizeof(UInt32);
                if (!Enum.IsDefined(typeof(DriveCmdCodes), (DriveCmdCodes)v4)) return ErrorCodes.GenericError;
                uint32_command = (DriveCmdCodes)v4;

                uint16_driveIndex = BitConverter.ToUInt16(data, offset); offset += sizeof(UInt16);
                uint16_command_data_sizeInBytes = BitConverter.ToUInt16(data, offset); offset += sizeof(UInt16);

                if (uint16_command_data_sizeInBytes > maxDataSize)
                    return ErrorCodes.GenericError;

                // The payload area is cleared before the copy, so bytes past the new length never
                // carry over from an earlier record.
                Array.Clear(_data, 0, (Int32)maxDataSize);

                if (uint16_command_data_sizeInBytes > 0)
                    Array.Copy(data, offset, _data, 0, uint16_command_data_sizeInBytes);
                offset += (Int32)maxDataSize;

                // The error code sits after the fixed payload area, so it is read only after the
                // offset has skipped all maxDataSize bytes.
                v4 = BitConverter.ToUInt32(data, offset); offset += sizeof(UInt32);
                // An undefined error value fails the whole read, even though the payload has
                // already been copied into _data.
                if (!Enum.IsDefined(typeof(DriveCmdErrorCodes), (DriveCmdErrorCodes)v4)) return ErrorCodes.GenericError;
                uint32_cmd_error = (DriveCmdErrorCodes)v4;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Сериализация данных класса в выходной поток
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public virtual ErrorCodes WriteToBuffer(byte[] data, ref Int32 offset)
        {
            if ((data == null) || (data.Length < (offset + GetSizeInBytes())) ||
                (uint16_command_data_sizeInBytes > maxDataSize))
                return ErrorCodes.GenericError;

            try
            {
                Array.Copy(BitConverter.GetBytes(uint32_size_of_struct), 0, data, offset, sizeof(UInt32)); offset += sizeof(UInt32);
                Array.Copy(BitConverter.GetBytes((UInt32)uint32_command), 0, data, offset, sizeof(UInt32)); offset += sizeof(UInt32);
                
                Array.Copy(BitConverter.GetBytes(uint16_driveIndex),                0, data, offset, sizeof(UInt16)); offset += sizeof(UInt16);
                Array.Copy(BitConverter.GetBytes(uint16_command_data_sizeInBytes),  0, data, offset, sizeof(UInt16)); offset += sizeof(UInt16);

                if (uint16_command_data_sizeInBytes > 0)
                    Array.Copy(_data, 0, data, offset, uint16_command_data_sizeInBytes);
                offset += (Int32)maxDataSize;

                Array.Copy(BitConverter.GetBytes((UInt32)uint32_cmd_error), 0, data, offset, sizeof(UInt32)); offset += sizeof(UInt32);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Массив данных значения параметра SerCos (тип данных в массиве не важен)
        /// </summary>
        public byte[] Data
        {
            get
            {
                return _data;
            }
        }

        /// <summary>
        /// Вспомогательная функция для чтения данных из _data в массив
        /// </summary>
        /// <param name="destArray"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public ErrorCodes ReadData(Array destArray, Int64 length)
        {
            if (length > maxDataSize)
                return ErrorCodes.GenericError;

            try
            {
                Array.Copy(_data, 0, destArray, 0, length);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Вспомогательная функция для записи данных в _data из массива.
        /// Записывает из sourceArray начиная с индекса sourceIndex, длину length в этот класс.
        /// </summary>
        /// <param name="sourceArray"></param>
        /// <param name="sourceIndex"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public ErrorCodes WriteData(Array sourceArray, Int64 sourceIndex, Int64 length)
        {
            if (length > maxDataSize)
                return ErrorCodes.GenericError;

            try
            {
                Array.Copy(sourceArray, sourceIndex, _data, 0, length);
                uint16_command_data_sizeInBytes = (UInt16)length;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Команда приводу
        /// </summary>
        public DriveCmdCodes Command
        {
            get
            {
                return uint32_command;
            }
            set
            {
                uint32_command = value;
            }
        }

        /// <summary>
        /// Индекс привода в системе. Идентификатор привода
        /// </summary>
        public UInt16 DriveIndex
        {
            get
            {
                return uint16_driveIndex;
            }
            set
            {
                uint16_driveIndex = value;
            }
        }

        /// <summary>
        /// Размер данных, переданных в команде
        /// </summary>
        public UInt16 Size
        {
            get
            {
                return uint16_command_data_sizeInBytes;
            }
            set
            {
                uint16_command_data_sizeInBytes = value;
            }
        }

        /// <summary>
        /// Ошибка при выполнении команды.
        /// </summary>
        public DriveCmdErrorCodes CmdErrorCode
        {
            get
            {
                return uint32_cmd_error;
            }
            set
            {
                uint32_cmd_error = value;
            }
        }

    }

    /// <summary>
    /// Класс, используемый для обмена информации необходимой для 
    /// работы функций и драйверов ПЛК.
    /// </summary>
    public class NcDriverNcCommand : IKernelSerialize
    {
        /// <summary>
        /// Размер структуры данных
        /// </summary>
        protected UInt32 uint32_size_of_struct;

        /// <summary>
        /// Команда контроллеру
        /// </summary>
        protected NcCmdCodes uint32_command;

        /// <summary>
        /// Размер данных, переданных в команде
        /// </summary>
        protected UInt16 uint16_command_data_sizeInBytes;

        /// <summary>
        /// Ошибка при выполнении команды.
        /// </summary>
        protected NcCmdErrorCodes uint32_cmd_error;

        /// <summary>
        /// Сюда декодируются или упаковываются данные параметра. Любые, не входящие в контроллер передачи данных.
        /// </summary>
        protected byte[] _data = new byte[maxDataSize];
        static protected readonly uint maxDataSize = 1440;

        public static uint MaxDataSize { get { return maxDataSize; } }

        /// <summary>
        /// Конструктор класса. Инициализирует все данные значениями по-умолчанию.
        /// </summary>
        public NcDriverNcCommand()
        {
            Reset();
        }

        public void Reset()
        {
            uint32_size_of_struct = (uint)GetSizeInBytes(); ;
            uint32_command = NcCmdCodes.Empty;
            uint16_command_data_sizeInBytes = 0;
            uint32_cmd_error = NcCmdErrorCodes.NoError;
            Array.Clear(_data, 0, (Int32)maxDataSize);
        }

        /// <summary>
        /// Возвращает объём в байтах, занимаемый полями класса
        /// </summary>
        /// <returns>Размер в байтах класса для обмена данными между приложениями</returns>
        public virtual Int32 GetSizeInBytes()
        {
            // Wire size is 4 + 4 + 4 + 2 + 1440 = 1454 bytes. On the wire the error code comes
            // before the payload length, unlike the declaration order.
            return sizeof(UInt32) + sizeof(NcCmdCodes) +
                sizeof(NcCmdErrorCodes) + sizeof(UInt16) +
                (Int32)maxDataSize;
        }

        /// <summary>
        /// Десериализация данных класса из потока.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public virtual ErrorCodes ReadFromBuffer(byte[] data, ref Int32 offset)
        {
            if ((data == null) || (data.Length < (offset + GetSizeInBytes())))
                return ErrorCodes.GenericError;

            UInt32 v4 = 0;
            try
            {
                uint32_size_of_struct = BitConverter.ToUInt32(data, offset); offset += sizeof(UInt32);
                if (uint32_size_of_struct != GetSizeInBytes()) return ErrorCodes.GenericError;

                v4 = BitConverter.ToUInt32(data, offset); offset += sizeof(UInt32);
                // Command and error values are cast without an Enum.IsDefined check, so undefined
                // values from the wire are kept as they are.
                uint32_command = (NcCmdCodes)v4;

                v4 = BitConverter.ToUInt32(data, offset); offset += sizeof(UInt32);
                uint32_cmd_error = (NcCmdErrorCodes)v4;

                uint16_command_data_sizeInBytes = BitConverter.ToUInt16(data, offset); offset += sizeof(UInt16);

                if (uint16_command_data_sizeInBytes > maxDataSize)
                    return ErrorCodes.GenericError;

                // The payload area is cleared first, so a shorter payload leaves zeros in the
                // tail.
                Array.Clear(_data, 0, (Int32)maxDataSize);

                if (uint16_command_data_sizeInBytes > 0)
                    Array.Copy(data, offset, _data, 0, uint16_command_data_sizeInBytes);
                offset += (Int32)maxDataSize;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Сериализация данных класса в выходной поток
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public virtual ErrorCodes WriteToBuffer(byte[] data, ref Int32 offset)
        {
            if ((data == null) || (data.Length < (offset + GetSizeInBytes())) ||
                (uint16_command_data_sizeInBytes > maxDataSize))
                return ErrorCodes.GenericError;

            try
            {
                Array.Copy(BitConverter.GetBytes(uint32_size_of_struct), 0, data, offset, sizeof(UInt32)); offset += sizeof(UInt32);
                Array.Copy(BitConverter.GetBytes((UInt32)uint32_command), 0, data, offset, sizeof(UInt32)); offset += sizeof(UInt32);
                // The error code goes before the length here, matching the read order in
                // ReadFromBuffer.
                Array.Copy(BitConverter.GetBytes((UInt32)uint32_cmd_error), 0, data, offset, sizeof(UInt32)); offset += sizeof(UInt32);
                Array.Copy(BitConverter.GetBytes(uint16_command_data_sizeInBytes), 0, data, offset, sizeof(UInt16)); offset += sizeof(UInt16);
                if (uint16_command_data_sizeInBytes > 0)
                    Array.Copy(_data, 0, data, offset, uint16_command_data_sizeInBytes);
                offset += (Int32)maxDataSize;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Массив данных команды (тип данных в массиве не важен)
        /// </summary>
        public byte[] Data
        {
            get
            {
                return _data;
            }
        }

        /// <summary>
        /// Вспомогательная функция для чтения данных из _data в массив
        /// </summary>
        /// <param name="destArray"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public ErrorCodes ReadData(Array destArray, Int64 length)
        {
            if (length > maxDataSize)
                return ErrorCodes.GenericError;

            try
            {
                Array.Copy(_data, 0, destArray, 0, length);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Вспомогательная функция для записи данных в _data из массива.
        /// Записывает из sourceArray начиная с индекса sourceIndex, длину length в этот класс.
        /// </summary>
        /// <param name="sourceArray"></param>
        /// <param name="sourceIndex"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public ErrorCodes WriteData(Array sourceArray, Int64 sourceIndex, Int64 length)
        {
            if (length > maxDataSize)
                return ErrorCodes.GenericError;

            try
            {
                Array.Copy(sourceArray, sourceIndex, _data, 0, length);
                // The cast is lossless because length is at most 1440.
                uint16_command_data_sizeInBytes = (UInt16)length;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Команда контроллеру
        /// </summary>
        public NcCmdCodes Command
        {
            get
            {
                return uint32_command;
            }
            set
            {
                uint32_command = value;
            }
        }

        /// <summary>
        /// Размер данных, переданных в команде
        /// </summary>
        public UInt16 Size
        {
            get
            {
                return uint16_command_data_sizeInBytes;
            }
            set
            {
                uint16_command_data_sizeInBytes = value;
            }
        }

        /// <summary>
        /// Ошибка при выполнении команды.
        /// </summary>
        public NcCmdErrorCodes CmdErrorCode
        {
            get
            {
                return uint32_cmd_error;
            }
            set
            {
                uint32_cmd_error = value;
            }
        }
    }

    /// <summary>
    /// Класс, используемый для обмена информации между пользовательскими 
    /// приложениями и контроллером.
    /// </summary>
    public class NcDriverVarCommand : IKernelSerialize
    {
        /// <summary>
        /// Размер структуры данных. В регионе кода и данных ядра может находится несколько структур.
        /// </summary>
        protected UInt32 uint32_size_of_struct;

        /// <summary>
        /// Смещение в регионе данных от его начала к началу поля, в котором необходимо разместить данные запроса.
        /// </summary>
        protected UInt32 uint32_address_offset;

        /// <summary>
        /// Вид системной переменной - StdIn, StdOut
        /// </summary>
        protected byte uint8_var_kind;

        /// <summary>
        /// Тип соержимого системной переменной - Int32, Int64 и т.п.
        /// </summary>
        protected byte uint8_var_type;

        /// <summary>
        /// Команда - Чтение или запись
        /// </summary>
        protected byte uint8_cmd;

        /// <summary>
        /// Длина системной переменной стандартного ввода или вывода в байтах.
        /// </summary>
        protected byte uint8_var_len;

        /// <summary>
        /// Сюда декодируются или упаковываются данные параметра - значения из SerCos
        /// </summary>
        protected byte[] _data = new byte[maxDataSize];
        static protected readonly uint maxDataSize = 255;

        public static uint MaxDataSize { get { return maxDataSize; } }

        /// <summary>
        /// Конструктор класса. Инициализирует все данные значениями по-умолчанию.
        /// </summary>
        public NcDriverVarCommand()
        {
            Reset();
        }

        public void Reset()
        {
            uint32_size_of_struct   = (uint)GetSizeInBytes();
            uint32_address_offset   = 0;
            uint8_var_kind          = 0;
            uint8_var_type          = 0;
            uint8_cmd               = 0;
            uint8_var_len           = 0;
            Array.Clear(_data, 0, (Int32)maxDataSize);
        }

        /// <summary>
        /// Возвращает объём в байтах, занимаемый полями класса
        /// </summary>
        /// <returns>Размер в байтах класса для обмена данными между приложениями</returns>
        public virtual Int32 GetSizeInBytes()
        {
            // Wire size is 4 + 4 + 1 + 1 + 1 + 1 + 255 = 266 bytes. The payload length is a single
            // byte, so 255 is also the largest length the length field can hold.
            return sizeof(UInt32) + sizeof(UInt32) + sizeof(byte) + sizeof(byte) + sizeof(byte) + sizeof(byte) +
                (Int32)maxDataSize;
        }

        /// <summary>
        /// Десериализация данных класса из потока.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public virtual ErrorCodes ReadFromBuffer(byte[] data, ref Int32 offset)
        {
            if ((data == null) || (data.Length < (offset + GetSizeInBytes())))
                return ErrorCodes.GenericError;

            try
            {
                uint32_size_of_struct = BitConverter.ToUInt32(data, offset); offset += sizeof(UInt32);
                if (uint32_size_of_struct != GetSizeInBytes()) return ErrorCodes.GenericError;

                uint32_address_offset = BitConverter.ToUInt32(data, offset); offset += sizeof(UInt32);
                uint8_var_kind = data[offset]; offset += sizeof(byte);
                uint8_var_type = data[offset]; offset += sizeof(byte);
                uint8_cmd = data[offset]; offset += sizeof(byte);
                uint8_var_len = data[offset]; offset += sizeof(byte);
                // A byte can never exceed 255, so this check never fails while maxDataSize stays
                // 255. It only matters if the capacity is ever lowered.
                if (uint8_var_len > maxDataSize) return ErrorCodes.GenericError;
                Array.Clear(_data, 0, (Int32)maxDataSize);
                if (uint8_var_len > 0)
                    Array.Copy(data, offset, _data, 0, uint8_var_len);
                offset += (Int32)maxDataSize;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Сериализация данных класса в выходной поток
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public virtual ErrorCodes WriteToBuffer(byte[] data, ref Int32 offset)
        {
            if ((data == null) || (data.Length < (offset + GetSizeInBytes())) || (uint8_var_len > maxDataSize))
                return ErrorCodes.GenericError;

            try
            {
                Array.Copy(BitConverter.GetBytes(uint32_size_of_struct), 0, data, offset, sizeof(UInt32)); offset += sizeof(UInt32);
                Array.Copy(BitConverter.GetBytes(uint32_address_offset), 0, data, offset, sizeof(UInt32)); offset += sizeof(UInt32);
                data[offset] = uint8_var_kind; offset += sizeof(byte);
                data[offset] = uint8_var_type; offset += sizeof(byte);
                data[offset] = uint8_cmd; offset += sizeof(byte);
                data[offset] = uint8_var_len; offset += sizeof(byte);
                if (uint8_var_len > 0)
                    Array.Copy(_data, 0, data, offset, uint8_var_len);
                offset += (Int32)maxDataSize;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Массив данных значения параметра SerCos (тип данных в массиве не важен), 
        /// до 255-и байт данных!
        /// </summary>
        public byte[] Data
        {
            get
            {
                return _data;
            }
        }

        /// <summary>
        /// Вспомогательная функция для чтения данных из _data в массив
        /// </summary>
        /// <param name="destArray"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public ErrorCodes ReadData(Array destArray, Int64 length)
        {
            if (length > maxDataSize)
                return ErrorCodes.GenericError;

            try
            {
                Array.Copy(_data, 0, destArray, 0, length);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Вспомогательная функция для записи данных в _data из массива.
        /// Записывает из sourceArray начиная с индекса sourceIndex, длину length в этот класс.
        /// </summary>
        /// <param name="sourceArray"></param>
        /// <param name="sourceIndex"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public ErrorCodes WriteData(Array sourceArray, Int64 sourceIndex, Int64 length)
        {
            if (length > maxDataSize)
                return ErrorCodes.GenericError;

            try
            {
                Array.Copy(sourceArray, sourceIndex, _data, 0, length);
                // The cast to byte is lossless because length is at most 255.
                uint8_var_len = (byte)length;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Смещение в регионе данных от его начала к началу поля, в котором необходимо разместить данные запроса.
        /// </summary>
        public uint Offset
        {
            get
            {
                return uint32_address_offset;
            }
            set
            {
                uint32_address_offset = value;
            }
        }

        /// <summary>
        /// Длина системной переменной стандартного ввода или вывода в байтах.
        /// </summary>
        public byte VarLength
        {
            get
            {
                return uint8_var_len;
            }
            set
            {
                uint8_var_len = value;
            }
        }

        /// <summary>
        /// Вид системной переменной - StdIn, StdOut
        /// </summary>
        public SysVarKinds Kind
        {
            get
            {
                try
                {
                    // An undefined raw byte is reported as Unknown rather than thrown. The stored
                    // byte itself is left unchanged and is written back out as it is.
                    if (!Enum.IsDefined(typeof(SysVarKinds), (SysVarKinds)uint8_var_kind))
                        return SysVarKinds.Unknown;
                    return (SysVarKinds)uint8_var_kind;
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    return SysVarKinds.Unknown;
                }
                    
            } 
            set
            {
                // The setter stores the raw byte without validation. Only the getter maps
                // undefined values.
                uint8_var_kind = (byte)value;
            }
        }

        /// <summary>
        /// Тип соержимого системной переменной - Int32, Int64 и т.п.
        /// </summary>
        public SysVarTypes Type
        {
            get
            {
                try
                {
                    if (!Enum.IsDefined(typeof(SysVarTypes), (SysVarTypes)uint8_var_type))
                        return SysVarTypes.Unknown;
                    return (SysVarTypes)uint8_var_type;
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    return SysVarTypes.Unknown;
                }
            }
            set
            {
                uint8_var_type = (byte)value;
            }
        }

        /// <summary>
        /// Команда - Чтение или запись
        /// </summary>
        public SysVarCommands Command
        {
            get
            {
                try
                {
                    if (!Enum.IsDefined(typeof(SysVarCommands), (SysVarCommands)uint8_cmd))
                        return SysVarCommands.Unknown;
                    return (SysVarCommands)uint8_cmd;
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    return SysVarCommands.Unknown;
                }
            }
            set
            {
                uint8_cmd = (byte)value;
            }
        }

        /// <summary>
        /// The error value is read from the same byte as Command, uint8_cmd. The same field is
        /// interpreted as either a command or an error result depending on context.
        /// </summary>
        public SysVarErrors Error
        {
            get
            {
                try
                {
                    // An undefined value maps to VarError, not to an Unknown value.
                    if (!Enum.IsDefined(typeof(SysVarErrors), (SysVarErrors)uint8_cmd))
                        return SysVarErrors.VarError;
                    return (SysVarErrors)uint8_cmd;
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    return SysVarErrors.VarError;
                }
            }
        }
    }

    /// <summary>
    /// Информация о контроллерах в системе - драйвер предоставляет
    /// эти данные приложениям
    /// </summary>
    public class PlcInfoData : IKernelSerialize
    {
        // всего 1024 байта
        protected UInt32 _plc_count;
        protected byte[] _reserve;
        /// <summary>
        /// The count and the reserve together fill exactly 1024 bytes: 1024 - 4 = 1020 reserve
        /// bytes.
        /// </summary>
        protected const Int32 _reserve_count = 1024 - sizeof(UInt32);

        public PlcInfoData()
        {
            // The reserve buffer is allocated once. Reads copy into this same array, so a
            // reference obtained from ReservedBytes sees the later contents.
            _reserve = new byte[_reserve_count];
        }

        /// <summary>
        /// Колличество контроллеров в системе
        /// </summary>
        public virtual UInt32 PlcCount
        {
            get
            {
                return _plc_count;
            }
        }

        /// <summary>
        /// Зарезервированные байты данных
        /// </summary>
        public virtual byte[] ReservedBytes
        {
            get
            {
                return _reserve;
            }
        }

        /// <summary>
        /// Возвращает объём в байтах, занимаемый полями класса
        /// </summary>
        /// <returns>Размер в байтах класса для обмена данными между приложениями</returns>
        public virtual Int32 GetSizeInBytes()
        {
            // Record size is 4 + 1020 = 1024 bytes. sizeof(Int32) equals sizeof(UInt32), so this
            // agrees with the reserve size computed from UInt32.
            return sizeof(Int32) + _reserve_count;
        }

        /// <summary>
        /// Десериализация данных класса из потока.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public virtual ErrorCodes ReadFromBuffer(byte[] data, ref Int32 offset)
        {
            // This record has no size stamp and no field checks. Any 1024 bytes are accepted as
            // they are.
            if ((data == null) || (data.Length < (offset + GetSizeInBytes())))
                return ErrorCodes.GenericError;

            try
            {
                _plc_count = BitConverter.ToUInt32(data, offset); offset += sizeof(UInt32);
                Array.Copy(data, offset, _reserve, 0, _reserve_count); offset += _reserve_count;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Сериализация данных класса в выходной поток
        /// </summary>
        /// <param name="data"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public virtual ErrorCodes WriteToBuffer(byte[] data, ref Int32 offset)
        {
            if ((data == null) || (data.Length < (offset + GetSizeInBytes())))
                return ErrorCodes.GenericError;

            try
            {
                Array.Copy(BitConverter.GetBytes(_plc_count), 0, data, offset, sizeof(UInt32)); offset += sizeof(UInt32);
                Array.Copy(_reserve, 0, data, offset, _reserve_count); offset += _reserve_count;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }
    }
}
