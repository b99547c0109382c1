/*
 * Provides diagnostic and service calls to the NC. Each method builds an NcRequest and sets its
 * kind (data read, data write or command). It picks a server or channel request type, may attach a
 * small payload with its byte length, serializes the request and hands the bytes to a transport
 * helper. Reads pass the marshalled size of the target structure as the reply length and unpack
 * the reply into that structure with MarshalHelper. Commands return only a status through
 * ReceiveVoid or SendServerCommand. Failures come back as ErrorCodes: a failed Serialize or a
 * caught exception becomes GenericError, and a helper's error code is returned unchanged.
 */
using System;
using EvvaVo;
using System.IO;
using System.Text;

namespace PcNcCommClient
{
    // Базовый класс коммуникации
    public partial class AbstractCommClient : AbstractServer, INcFunctions, ISimpleNcFunctions, ISimpleSercosFunctions, IXdataFunctions, IMachParamFunctions, 
        ICompensationsFunctions, IToolTableFunctions, IZeroShiftTableFunctions, ISimpleSoftPlcHandler
    {
        #region INcFunctions

        // Получить информацию о НЦ
        public virtual ErrorCodes GetNcVersionEx(ref NC_VERSION_T nc_version)
        {
            // Read sequence shared by most methods below: a GetData request with no payload, a
            // reply length from the struct's marshalled size, then an unpack at offset 0. Because
            // nc_version is passed by ref, an early error return leaves whatever the caller passed
            // in.
            ErrorCodes ec = ErrorCodes.NoError;
            byte[] send_buf = null;
            byte[] recv_buf = null;
            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                // SetObjectType_Server selects the server-side request type, while Kind decides
                // whether the NC treats it as a read, a write or a command.
                request.SetObjectType_Server(NcServerRequestType.NcGetVersionEx);
                // Serialize reports failure by returning false rather than throwing, so this path
                // returns GenericError without writing a log entry.
                if (!request.Serialize(out send_buf))
                    return ErrorCodes.GenericError;
                // The reply length passed to ReceiveNcData is the marshalled size of NC_VERSION_T.
                // The unpack starts at offset 0, so the structure layout here must match the bytes
                // the NC returns.
                uint recvCount = MarshalHelper.SizeOf(nc_version);
                // Отправим и получим данные
                ec = ReceiveNcData(send_buf, recvCount, out recv_buf);
                if (ec != ErrorCodes.NoError)
                    return ec;
                // Преобразуем байты в структуру
                ec = MarshalHelper.ByteArrayToStruct(ref recv_buf, 0, ref nc_version);
                if (ec != ErrorCodes.NoError)
                    return ec;
            }
            catch (Exception ex)
            {
                // Any exception inside the try, including one from marshalling, is logged and
                // reported as GenericError instead of propagating to the caller.
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        // Сбросить информацию об осях
        public virtual ErrorCodes ResetNcDrivesInfoData()
        {
            // Sends the same server request type that GetNcDrivesInfoData reads, through
            // SendServerCommand, and returns that call's status unchanged.
            return SendServerCommand(NcServerRequestType.NcDrvInfoData);
        }

        // Получить информацию об осях
        public virtual ErrorCodes GetNcDrivesInfoData(out NcDrivesInfoData info)
        {
            // info is assigned first because it is an out parameter, so every early return still
            // hands the caller a default NcDrivesInfoData.
            info = new NcDrivesInfoData();
            ErrorCodes ec = ErrorCodes.NoError;
            byte[] send_buf = null;
            byte[] recv_buf = null;
            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                request.SetObjectType_Server(NcServerRequestType.NcDrvInfoData);
                if (!request.Serialize(out send_buf))
                    return ErrorCodes.GenericError;
                // The drive information arrives as one reply whose length is the marshalled size
                // of NcDrivesInfoData.
                uint recvCount = MarshalHelper.SizeOf(info);
                // Отправим и получим данные
                ec = ReceiveNcData(send_buf, recvCount, out recv_buf);
                if (ec != ErrorCodes.NoError)
                    return ec;
                ec = MarshalHelper.ByteArrayToStruct(ref recv_buf, 0, ref info);
                if (ec != ErrorCodes.NoError)
                    return ec;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        // Получить информацию об устройствах
        public virtual ErrorCodes GetNcInfoDevData(out ALL_DEV_DATA_T data)
        {
            ErrorCodes ec = ErrorCodes.NoError;
            // data is created before the loop so the out parameter is set even when the very first
            // slot request fails.
            data = new ALL_DEV_DATA_T();
            try
            {
                // The table always has 128 slots. Slots after a terminating or failed entry keep
                // their default values.
                data.devices = new DEVICE_DATA_T[128];
                for (uint i = 0; i < 128; i++)
                {
                    // Each slot costs one round trip through the indexed overload below. The first
                    // non-NoError code aborts the scan and is returned, with earlier slots already
                    // filled.
                    ec = GetNcInfoDevData(i, out data.devices[i]);
                    if (ec != ErrorCodes.NoError)
                        return ec;
                    // A slot that comes back with every field zero, the type Unknown and
                    // the handler Empty ends the scan with success; later slots are
                    // not requested and stay default.
                    if (data.devices[i].b_enabled == 0 && data.devices[i].device_bus_address == 0 && data.devices[i].device_number == 0 && data.devices[i].DevType == DeviceTypes.Unknown && data.devices[i].HandlerType == InterruptHandlerType.Empty)
                        return ErrorCodes.NoError;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            // Reached only when none of the 128 slots matched the empty-slot pattern, so all of
            // them were requested.
            return ErrorCodes.NoError;
        }

        // Получить информацию об устройстве по индексу
        public virtual ErrorCodes GetNcInfoDevData(uint data_index, out DEVICE_DATA_T dev_data)
        {
            byte[] send_buf = null;
            byte[] recv_buf = null;
            ErrorCodes ec = ErrorCodes.NoError;
            // dev_data starts as a default DEVICE_DATA_T so the out parameter is defined on every
            // failure path.
            dev_data = new DEVICE_DATA_T();
            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                request.SetObjectType_Server(NcServerRequestType.NcInfoDevData);
                // The payload is the 4-byte slot index in the host's byte order.
                // transferredToNcDataSize is reset to 0 and grown with each write, so it ends
                // equal to the stream length, here 4.
                using (MemoryStream stream = new MemoryStream())
                {
                    request.MainType.serverRequest.transferredToNcDataSize = 0;
                    stream.Write(BitConverter.GetBytes(data_index), 0, sizeof(uint));
                    request.MainType.serverRequest.transferredToNcDataSize += sizeof(uint);
                    // ToArray copies the written bytes into the request before the stream is
                    // disposed at the end of the using block.
                    request.MainType.serverRequest.transferredToNcData = stream.ToArray();
                }
                if (!request.Serialize(out send_buf))
                    return ErrorCodes.GenericError;
                uint recvCount = MarshalHelper.SizeOf(dev_data);
                // Отправим и получим данные
                ec = ReceiveNcData(send_buf, recvCount, out recv_buf);
                if (ec != ErrorCodes.NoError)
                    return ec;
                ec = MarshalHelper.ByteArrayToStruct(ref recv_buf, 0, ref dev_data);
                if (ec != ErrorCodes.NoError)
                    return ec;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        // Получить информацию об интерфейсе связи
        public virtual ErrorCodes GetNcInfoOutIfaceData(out ALL_OUT_IFACE_DATA_T info)
        {
            ErrorCodes ec = ErrorCodes.NoError;
            info = new ALL_OUT_IFACE_DATA_T();
            try
            {
                // Unlike the device table, this scan has no end marker. All 32 indexes are
                // requested unless one fails, so a successful call makes 32 round trips.
                info.ifaces = new OUT_IFACE_DATA_T[32];
                for (uint i = 0; i < 32; i++)
                {
                    // A failing index returns its code at once. Entries before it are already
                    // filled, and entries after it stay default.
                    ec = GetNcInfoOutIfaceData(i, out info.ifaces[i]);
                    if (ec != ErrorCodes.NoError)
                        return ec;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        // Получить информацию об интерфейсе связи по индексу
        public virtual ErrorCodes GetNcInfoOutIfaceData(uint data_index, out OUT_IFACE_DATA_T info_data)
        {
            byte[] send_buf = null;
            byte[] recv_buf = null;
            ErrorCodes ec = ErrorCodes.NoError;
            info_data = new OUT_IFACE_DATA_T();
            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                request.SetObjectType_Server(NcServerRequestType.NcInfoOutIfaceData);
                using (MemoryStream stream = new MemoryStream())
                {
                    request.MainType.serverRequest.transferredToNcDataSize = 0;
                    // Same 4-byte index payload as the device query, in host byte order, with the
                    // size field tracking the bytes written.
                    stream.Write(BitConverter.GetBytes(data_index), 0, sizeof(uint));
                    request.MainType.serverRequest.transferredToNcDataSize += sizeof(uint);
                    request.MainType.serverRequest.transferredToNcData = stream.ToArray();
                }
                if (!request.Serialize(out send_buf))
                    return ErrorCodes.GenericError;
                uint recvCount = MarshalHelper.SizeOf(info_data);
                // Отправим и получим данные
                ec = ReceiveNcData(send_buf, recvCount, out recv_buf);
                if (ec != ErrorCodes.NoError)
                    return ec;
                ec = MarshalHelper.ByteArrayToStruct(ref recv_buf, 0, ref info_data);
                if (ec != ErrorCodes.NoError)
                    return ec;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

		// Сбросить ошибку привода
        public virtual ErrorCodes ClearDriveError(int drIndex)
        {
            ErrorCodes ec = ErrorCodes.NoError;
            byte[] buf = null;
            try
            {
                NcRequest request = new NcRequest();
                // A Command request: the exchange returns only a status, which ReceiveVoid turns
                // into an ErrorCodes value.
                request.Kind = NcRequestKind.Command;
                request.SetObjectType_Server(NcServerRequestType.ClearDriveError);
                using (MemoryStream stream = new MemoryStream())
                {
                    request.MainType.serverRequest.transferredToNcDataSize = 0;
                    // The drive index is narrowed to ushort, so only its low 16 bits go out; for
                    // example, 65537 is sent as 1. The payload is 2 bytes long.
                    stream.Write(BitConverter.GetBytes((ushort)drIndex), 0, sizeof(ushort));
                    request.MainType.serverRequest.transferredToNcDataSize += sizeof(ushort);
                    request.MainType.serverRequest.transferredToNcData = stream.ToArray();
                }
                if (!request.Serialize(out buf))
                    return ErrorCodes.GenericError;
                // Any non-NoError status from ReceiveVoid is passed to the caller unchanged.
                ec = ReceiveVoid(buf);
                if (ec != ErrorCodes.NoError)
                    return ec;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        // Получить информацию о источнике бесперебойного питания
        public virtual ErrorCodes GetNcUPSInfoData(out NcUPSInformation_t info)
        {
            info = new NcUPSInformation_t();
            ErrorCodes ec = ErrorCodes.NoError;
            byte[] send_buf = null;
            byte[] recv_buf = null;
            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                request.SetObjectType_Server(NcServerRequestType.NcUPSInfoData);
                if (!request.Serialize(out send_buf))
                    return ErrorCodes.GenericError;
                // The UPS description comes in one reply sized to NcUPSInformation_t, separate
                // from the state query below.
                uint recvCount = MarshalHelper.SizeOf(info);
                // Отправим и получим данные
                ec = ReceiveNcData(send_buf, recvCount, out recv_buf);
                if (ec != ErrorCodes.NoError)
                    return ec;
                // Преобразуем байты в структуру
                ec = MarshalHelper.ByteArrayToStruct(ref recv_buf, 0, ref info);
                if (ec != ErrorCodes.NoError)
                    return ec;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        // Получить информацию о текущем состоянии источника бесперебойного питания
        public virtual ErrorCodes GetNcUPSStateData(out NcUPSStateData_t info)
        {
            info = new NcUPSStateData_t();
            ErrorCodes ec = ErrorCodes.NoError;
            byte[] send_buf = null;
            byte[] recv_buf = null;
            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                request.SetObjectType_Server(NcServerRequestType.NcUPSStateData);
                if (!request.Serialize(out send_buf))
                    return ErrorCodes.GenericError;
                // The current UPS state uses its own request type and its own structure size.
                uint recvCount = MarshalHelper.SizeOf(info);
                // Отправим и получим данные
                ec = ReceiveNcData(send_buf, recvCount, out recv_buf);
                if (ec != ErrorCodes.NoError)
                    return ec;
                // Преобразуем байты в структуру
                ec = MarshalHelper.ByteArrayToStruct(ref recv_buf, 0, ref info);
                if (ec != ErrorCodes.NoError)
                    return ec;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        // Получить часы работы
        public virtual ErrorCodes GetNcHours(out OutNcHoursData data)
        {
            data = new OutNcHoursData();
            ErrorCodes ec = ErrorCodes.NoError;
            byte[] send_buf = null;
            byte[] recv_buf = null;
            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                // The Hours request type is used both here with GetData and in ResetNcHours with
                // Command. The request kind alone selects reading or resetting.
                request.SetObjectType_Server(NcServerRequestType.Hours);
                if (!request.Serialize(out send_buf))
                    return ErrorCodes.GenericError;
                uint recvCount = MarshalHelper.SizeOf(data);
                // Отправим и получим данные
                ec = ReceiveNcData(send_buf, recvCount, out recv_buf);
                if (ec != ErrorCodes.NoError)
                    return ec;
                // Преобразуем байты в структуру
                ec = MarshalHelper.ByteArrayToStruct(ref recv_buf, 0, ref data);
                if (ec != ErrorCodes.NoError)
                    return ec;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        // Сбросить часы работы
        public virtual ErrorCodes ResetNcHours()
        {
            ErrorCodes ec = ErrorCodes.NoError;
            byte[] send_buf = null;
            try
            {
                NcRequest request = new NcRequest();
                // A Command kind with the Hours type and no payload is what makes this a reset
                // rather than the read in GetNcHours.
                request.Kind = NcRequestKind.Command;
                request.SetObjectType_Server(NcServerRequestType.Hours);
                if (!request.Serialize(out send_buf))
                    return ErrorCodes.GenericError;
                ec = ReceiveVoid(send_buf);
                if (ec != ErrorCodes.NoError)
                    return ec;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        // Добавить запись в лог ошибок
        public virtual ErrorCodes AddLogRecord(uint chanNum, string text)
        {
            ErrorCodes ec = ErrorCodes.NoError;
            byte[] send_buf = null;
            // Null or empty text is rejected with BadArgs before any request is built or anything
            // is sent.
            if (string.IsNullOrEmpty(text))
                return ErrorCodes.BadArgs;
            try
            {
                // The length counts ASCII-encoded bytes and is capped at 491, so a 600-byte
                // message sends only its first 491 bytes.
                uint textLen = (uint)Encoding.ASCII.GetByteCount(text);
                if (textLen > 491) textLen = 491;
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.Command;
                request.SetObjectType_Server(NcServerRequestType.AddLogRecord);
                using (MemoryStream stream = new MemoryStream())
                {
                    request.MainType.serverRequest.transferredToNcDataSize = 0;
                    // Payload layout: channel number (4 bytes), text length (4 bytes), then the
                    // text bytes with no terminator. For a 10-character message,
                    // transferredToNcDataSize ends at 4 + 4 + 10 = 18.
                    stream.Write(BitConverter.GetBytes(chanNum), 0, sizeof(uint));
                    request.MainType.serverRequest.transferredToNcDataSize += sizeof(uint);
                    stream.Write(BitConverter.GetBytes(textLen), 0, sizeof(uint));
                    request.MainType.serverRequest.transferredToNcDataSize += sizeof(uint);
                    // The whole text is encoded, but only the first textLen bytes are written,
                    // which is how the 491-byte cap takes effect.
                    stream.Write(Encoding.ASCII.GetBytes(text), 0, (int)textLen);
                    request.MainType.serverRequest.transferredToNcDataSize += textLen;
                    request.MainType.serverRequest.transferredToNcData = stream.ToArray();
                }
                if (!request.Serialize(out send_buf))
                    return ErrorCodes.GenericError;
                ec = ReceiveVoid(send_buf);
                if (ec != ErrorCodes.NoError)
                    return ec;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        // Снять аварийную блокировку движения
        public virtual ErrorCodes ResetEmergencyBlockMotion()
        {
            // A single server command with no extra arguments given here; the status from
            // SendServerCommand is returned as is.
            return SendServerCommand(NcServerRequestType.ResetEmergencyBlockMotion);
        }

        // Выдать аварийную блокировку движения
        public virtual ErrorCodes EmergencyBlockMotion()
        {
            // Counterpart of ResetEmergencyBlockMotion, issued the same way and with the same
            // status handling.
            return SendServerCommand(NcServerRequestType.EmergencyBlockMotion);
        }

        // Состояние шины приводов
        public virtual ErrorCodes GetDrivesState(out NcDrivesStates drives_state)
        {
            byte value;
            // No argument bytes are passed for this query, and the value comes back as a single
            // byte.
            ErrorCodes ec = ReceiveServerByte(NcServerRequestType.DrivesState, null, out value);
            // The cast runs whatever ec holds, so drives_state is meaningful only when NoError is
            // returned.
            drives_state = (NcDrivesStates)value;
            return ec;
        }

        // Состояние обработчика устройства
        public virtual ErrorCodes GetDevHandlerState(InterruptHandlerType dev_handler, out DevHandlerState dhs)
        {
            byte value;
            // The handler selector goes out as a 4-byte unsigned value in host byte order, and the
            // handler state comes back as one byte.
            ErrorCodes ec = ReceiveServerByte(NcServerRequestType.DevHandlerState, BitConverter.GetBytes((UInt32)dev_handler), out value);
            // As with GetDrivesState, dhs is set even on failure, so callers should check the
            // returned code first.
            dhs = (DevHandlerState)value;
            return ec;
        }

        // Выполнить команду обработчика устройства
        public virtual ErrorCodes HandleDevHandlerCommand(InterruptHandlerType dev_handler, DeviceHandlerCommands dhc_code)
        {
            // Uses the DevHandlerState request type, the same one GetDevHandlerState reads. The
            // handler and the command code, converted to uint, are given to the SendServerCommand
            // overload.
            return SendServerCommand(NcServerRequestType.DevHandlerState, dev_handler, (uint)dhc_code);
        }




        // Обработка данных интерфейса
        public virtual ErrorCodes HandleIfaceData(NcRequestKind kind, ref IFACE_DATA_T iface_data)
        {
            ErrorCodes ec = ErrorCodes.NoError;
            byte[] send_buf = null;
            byte[] recv_buf = null;
            try
            {
                // Rejects kinds whose numeric value is above Command. The three wrappers below
                // pass GetData, SetData and Command.
                if ((uint)kind > (uint)NcRequestKind.Command) return ErrorCodes.GenericError;
                // One size serves both the outgoing payload and the expected reply. Reads, writes
                // and commands alike send the full structure and receive a full structure back.
                uint dataSize = MarshalHelper.SizeOf(iface_data);
                NcRequest request = new NcRequest();
                request.Kind = kind;
                request.SetObjectType_Server(NcServerRequestType.IfaceData);
                request.MainType.serverRequest.transferredToNcDataSize = dataSize;
                request.MainType.serverRequest.transferredToNcData = new byte[dataSize];
                // The caller's structure is packed at offset 0 of a buffer of exactly dataSize
                // bytes. A packing error returns before anything is sent.
                ec = MarshalHelper.StructToByteArray(iface_data, ref request.MainType.serverRequest.transferredToNcData, 0);
                if (ec != ErrorCodes.NoError)
                    return ec;
                if (!request.Serialize(out send_buf))
                    return ErrorCodes.GenericError;
                // On success, the reply overwrites iface_data in place, so even after a write the
                // caller holds the structure as returned by the NC.
                ec = ReceiveNcData(send_buf, dataSize, out recv_buf);
                if (ec != ErrorCodes.NoError)
                    return ec;
                // Преобразуем байты в структуру
                ec = MarshalHelper.ByteArrayToStruct(ref recv_buf, 0, ref iface_data);
                if (ec != ErrorCodes.NoError)
                    return ec;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Read wrapper: sends the current contents with GetData and replaces them with the reply.
        /// </summary>
        public virtual  ErrorCodes ReadIfaceData(ref IFACE_DATA_T iface_data)
        {
            return HandleIfaceData(NcRequestKind.GetData, ref iface_data);
        }

        /// <summary>
        /// Write wrapper: same exchange with SetData; the reply still replaces the caller's
        /// structure.
        /// </summary>
        public virtual ErrorCodes WriteIfaceData(ref IFACE_DATA_T iface_data)
        {
            return HandleIfaceData(NcRequestKind.SetData, ref iface_data);
        }

        /// <summary>
        /// Command wrapper: same exchange with the Command kind.
        /// </summary>
        public virtual ErrorCodes SendIfaceCommand(ref IFACE_DATA_T iface_data)
        {
            return HandleIfaceData(NcRequestKind.Command, ref iface_data);
        }



        // Выполнить сброс параметров и NPARAMов к умолчанию
        public virtual ErrorCodes SetDefault(NcSetDefaultOptions options)
        {
            byte[] buf = null;
            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.Command;
                request.SetObjectType_Server(NcServerRequestType.SetDefault);
                // The option flags go out as a 4-byte unsigned value in host byte order, and the
                // reply carries a status only.
                request.MainType.serverRequest.transferredToNcData = BitConverter.GetBytes((uint)options);
                request.MainType.serverRequest.transferredToNcDataSize = sizeof(uint);
                if (!request.Serialize(out buf))
                    return ErrorCodes.GenericError;
                // The exchange runs inside the try, so an exception during transport is logged and
                // returned as GenericError.
                return ReceiveVoid(buf);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
        }

        // Запустить приложение на НЦ
        public virtual ErrorCodes NcRunApp(string filename)
        {
            // Получим путь в формат и проверим его длину
            if (string.IsNullOrEmpty(filename))
                return ErrorCodes.GenericError;
            // UTF-16 little-endian takes 2 bytes per character outside surrogate pairs, so a
            // 12-character name is 24 bytes.
            int byteCount = Encoding.Unicode.GetByteCount(filename);
            // The name must fit into the transmit buffer after the request's fixed part plus 20
            // more bytes. A longer name returns GenericError without contacting the NC.
            if (byteCount > PcNcConstants.TransmitBufferSize - (NcRequest.GetFixedSize() + 20))
                return ErrorCodes.GenericError;
            byte[] buf = null;
            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.Command;
                request.SetObjectType_Server(NcServerRequestType.NcRunApp);
                // No terminating zero is appended; the size field carries the exact byte count of
                // the encoded name.
                request.MainType.serverRequest.transferredToNcData = Encoding.Unicode.GetBytes(filename);
                request.MainType.serverRequest.transferredToNcDataSize = (uint)byteCount;
                if (!request.Serialize(out buf))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            // ReceiveVoid runs after the try block, so an exception thrown during this exchange is
            // not caught and logged in this method.
            ErrorCodes ec = ReceiveVoid(buf);
            if (ec != ErrorCodes.NoError)
                return ec;
            return ErrorCodes.NoError;
        }

        // Получить всю отладочную информацию из НЦ
        public virtual ErrorCodes GetAllDebugData(ref AllDbgData_t data)
        {
            // A null argument is replaced with a new instance so that SizeOf and the unpack have
            // an object to work on. The caller gets that instance back through ref.
            if (data == null)
                data = new AllDbgData_t();
            ErrorCodes ec = ErrorCodes.NoError;
            byte[] send_buf = null;
            byte[] recv_buf = null;
            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                request.SetObjectType_Server(NcServerRequestType.AllDbgData);
                if (!request.Serialize(out send_buf))
                    return ErrorCodes.GenericError;
                // All debug data arrives in one reply whose length is the marshalled size of
                // AllDbgData_t.
                uint recvCount = MarshalHelper.SizeOf(data);
                // Отправим и получим данные
                ec = ReceiveNcData(send_buf, recvCount, out recv_buf);
                if (ec != ErrorCodes.NoError)
                    return ec;
                // Преобразуем байты в структуру
                ec = MarshalHelper.ByteArrayToStruct(ref recv_buf, 0, ref data);
                if (ec != ErrorCodes.NoError)
                    return ec;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }


        // Получить отладочную информацию из НЦ (только teset_dbg_info)
        public virtual ErrorCodes GetTestData(ref TestData_t data)
        {
            // Same null replacement as in GetAllDebugData, so the caller always gets back a usable
            // instance.
            if (data == null)
                data = new TestData_t();
            ErrorCodes ec = ErrorCodes.NoError;
            byte[] send_buf = null;
            byte[] recv_buf = null;
            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                // Reads with the RunTest request type and GetData. RunTest below sends the same
                // type as a Command carrying the structure as payload.
                request.SetObjectType_Server(NcServerRequestType.RunTest);
                if (!request.Serialize(out send_buf))
                    return ErrorCodes.GenericError;
                uint recvCount = MarshalHelper.SizeOf(data);
                // Отправим и получим данные
                ec = ReceiveNcData(send_buf, recvCount, out recv_buf);
                if (ec != ErrorCodes.NoError)
                    return ec;
                // Преобразуем байты в структуру
                ec = MarshalHelper.ByteArrayToStruct(ref recv_buf, 0, ref data);
                if (ec != ErrorCodes.NoError)
                    return ec;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        // Провести тестирование (teset_dbg_info)
        public virtual ErrorCodes RunTest(ref TestData_t data)
        {
            // A null argument is replaced before sizing, so the test is then sent with a
            // default-valued structure.
            if (data == null)
                data = new TestData_t();
            ErrorCodes ec = ErrorCodes.NoError;
            byte[] send_buf = null;
            byte[] recv_buf = null;
            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.Command;
                request.SetObjectType_Server(NcServerRequestType.RunTest);
                // The whole test structure is sent, and a reply of the same size is expected. That
                // reply replaces data in place.
                uint dataSize = MarshalHelper.SizeOf(data);
                request.MainType.serverRequest.transferredToNcDataSize = dataSize;
                request.MainType.serverRequest.transferredToNcData = new byte[dataSize];
                // If packing the structure fails, the method returns before anything reaches the
                // NC.
                ec = MarshalHelper.StructToByteArray(data, ref request.MainType.serverRequest.transferredToNcData, 0);
                if (ec != ErrorCodes.NoError)
                    return ec;
                if (!request.Serialize(out send_buf))
                    return ErrorCodes.GenericError;
                // Отправим и получим данные
                ec = ReceiveNcData(send_buf, dataSize, out recv_buf);
                if (ec != ErrorCodes.NoError)
                    return ec;
                // Преобразуем байты в структуру
                ec = MarshalHelper.ByteArrayToStruct(ref recv_buf, 0, ref data);
                if (ec != ErrorCodes.NoError)
                    return ec;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        // Получить информацию о внешней связи, используемой НЦ
        public virtual ErrorCodes GetOuterCommInfo(ref OuterCommInfo info)
        {
            // A null argument is replaced with a new OuterCommInfo before its size is taken.
            if (info == null)
                info = new OuterCommInfo();
            ErrorCodes ec = ErrorCodes.NoError;
            byte[] send_buf = null;
            byte[] recv_buf = null;
            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                request.SetObjectType_Server(NcServerRequestType.OuterCommInfo);
                if (!request.Serialize(out send_buf))
                    return ErrorCodes.GenericError;
                // The reply length is the marshalled size of OuterCommInfo, so the unpack at
                // offset 0 relies on matching layouts.
                uint dataSize = MarshalHelper.SizeOf(info);
                ec = ReceiveNcData(send_buf, dataSize, out recv_buf);
                if (ec != ErrorCodes.NoError)
                    return ec;
                ec = MarshalHelper.ByteArrayToStruct(ref recv_buf, 0, ref info);
                if (ec != ErrorCodes.NoError)
                    return ec;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        // Получить оперативную информацию обо всех приводах
        public virtual ErrorCodes GetAllDrvOperData(out ALL_DRIVES_OPER_T data)
        {
            data = new ALL_DRIVES_OPER_T();
            ErrorCodes ec = ErrorCodes.NoError;
            byte[] send_buf = null;
            byte[] recv_buf = null;
            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                request.SetObjectType_Server(NcServerRequestType.AllDrvOperData);
                if (!request.Serialize(out send_buf))
                    return ErrorCodes.GenericError;
                // Operational data for all drives arrives in one reply, unlike the per-index
                // device and interface tables above.
                uint recvCount = MarshalHelper.SizeOf(data);
                // Отправим и получим данные
                ec = ReceiveNcData(send_buf, recvCount, out recv_buf);
                if (ec != ErrorCodes.NoError)
                    return ec;
                // Преобразуем байты в структуру
                ec = MarshalHelper.ByteArrayToStruct(ref recv_buf, 0, ref data);
                if (ec != ErrorCodes.NoError)
                    return ec;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        // Получить оперативную информацию обо всех буферах НЦ
        public virtual ErrorCodes GetAllBuffersData(out NC_Buffers_Info_Data_t data)
        {
            data = new NC_Buffers_Info_Data_t();
            ErrorCodes ec = ErrorCodes.NoError;
            byte[] send_buf = null;
            byte[] recv_buf = null;
            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                request.SetObjectType_Server(NcServerRequestType.AllBuffersData);
                if (!request.Serialize(out send_buf))
                    return ErrorCodes.GenericError;
                // All buffer information arrives in one fixed-size reply sized to
                // NC_Buffers_Info_Data_t.
                uint recvCount = MarshalHelper.SizeOf(data);
                // Отправим и получим данные
                ec = ReceiveNcData(send_buf, recvCount, out recv_buf);
                if (ec != ErrorCodes.NoError)
                    return ec;
                // Преобразуем байты в структуру
                ec = MarshalHelper.ByteArrayToStruct(ref recv_buf, 0, ref data);
                if (ec != ErrorCodes.NoError)
                    return ec;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        // Получить глубину стека вызовов
        public virtual ErrorCodes GetStackDeep(int channelNum, out int deep)
        {
            // deep starts at 0 so the out parameter is defined when building or serializing the
            // request fails.
            deep = 0;
            byte[] buf = null;
            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                // This is a channel request: channelNum selects the channel, and the request type
                // comes from NcChannelRequestType rather than the server set.
                request.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanStackDeep);
                if (!request.Serialize(out buf))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            // Only request building runs inside the try. ReceiveIntData runs afterwards, and its
            // status and value are returned directly.
            return ReceiveIntData(buf, out deep);
        }

        // Получить информацию о вызывающей подпрограмме
        public virtual ErrorCodes GetStackData(int channelNum, int level_index, out string filename, out int filepos)
        {
            filename = "";
            filepos = 0;
            // Negative levels are rejected before a request is built. Valid levels go out as a
            // 4-byte unsigned number.
            if (level_index < 0)
                return ErrorCodes.GenericError;
            byte[] buf = null;
            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                request.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanStackData);
                // The payload is set on channelRequest, matching the channel object type chosen
                // above, not on serverRequest.
                request.MainType.channelRequest.transferredToNcData = BitConverter.GetBytes((uint)level_index);
                request.MainType.channelRequest.transferredToNcDataSize = sizeof(uint);
                if (!request.Serialize(out buf))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            // ReceiveStackData fills filename and filepos from the reply. Both start as an empty
            // string and 0, so earlier failure returns leave those values.
            return ReceiveStackData(buf, out filename, out filepos);
        }

        #endregion
    }
}
