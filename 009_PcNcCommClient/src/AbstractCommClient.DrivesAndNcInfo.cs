/*
 * Builds requests to the NC controller and decodes the replies, covering drive reference,
 * activation and enable state, drive diagnostic data, controller, channel, client and PLC
 * information, common PLC memory and sensor data. Most methods fill an NcRequest with a server
 * request type and an optional payload written through a MemoryStream, serialise it, and pass the
 * bytes to ReceiveNcData, ReceiveVoid, ReceiveUInt64 or ReceiveUIntData. The Driver* methods
 * instead put an NcCmdCodes value into an NcDriverNcCommand, pass it to DriverHandleNcCommand for
 * the SERCOS driver, and then parse cmd.Data. Most methods turn an exception into a log entry and
 * GenericError rather than letting it escape. The CanBe* helpers and the client-table overload are
 * built on the single-item queries in this file.
 */
using System;
using System.Runtime.InteropServices;
using EvvaVo;
using System.IO;
using System.Collections.Generic;

namespace PcNcCommClient
{
    public partial class AbstractCommClient : AbstractServer, INcFunctions, ISimpleNcFunctions, ISimpleSercosFunctions, IXdataFunctions, IMachParamFunctions, ICompensationsFunctions, IToolTableFunctions, IZeroShiftTableFunctions, ISimpleSoftPlcHandler
    {
        /// <summary>
        /// Reads the controller work-time counter as an unsigned 64-bit value through
        /// ReceiveUInt64. The request has no payload because the request type alone selects the
        /// counter.
        /// </summary>
        public virtual ErrorCodes GetNcWorkTimeMks(out ulong mks)
        {
            // Out parameters must be assigned on every path, so mks starts at 0. It keeps that
            // value whenever serialisation fails or an exception is caught.
            mks = 0;
            
            byte[] send_buffer = null;
            // err holds the result of ReceiveUInt64 so that it can be returned after the try
            // block. The early returns inside the block bypass it.
            ErrorCodes err = ErrorCodes.NoError;
            try
            {
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Server(NcServerRequestType.NcWorkTimeMks);

                if (!req.Serialize(out send_buffer))
                {
                    return ErrorCodes.GenericError;
                }

                err = ReceiveUInt64(send_buffer, out mks);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                // Every exception, including errors while receiving, is reported as
                // GenericError.
                return ErrorCodes.GenericError;
            }

            return err;            
        }

        /// <summary>
        /// Sends a reference position for one drive as SetData with a 6-byte payload: a 2-byte
        /// drive index followed by a 4-byte signed position, both in BitConverter's host byte
        /// order. The controller's answer is read through ReceiveVoid, which carries no data back.
        /// </summary>
        public virtual ErrorCodes SetRefDrPos(int drIndex, int drPos)
        {
            byte[] send_buffer = null;
            try
            {
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.SetData;
                req.SetObjectType_Server(NcServerRequestType.SetDrRef);

                using (var stream = new System.IO.MemoryStream())
                {
                    // индекс привода
                    req.MainType.serverRequest.transferredToNcDataSize = 0;
                    // The int index is cut to its low 16 bits. For example, drIndex 70000 is sent
                    // as 4464, and a negative index wraps, so -1 becomes 65535.
                    stream.Write(BitConverter.GetBytes((UInt16)drIndex), 0, sizeof(UInt16));
                    // The declared size has to match the bytes written to the stream; here it
                    // counts the 2 index bytes.
                    req.MainType.serverRequest.transferredToNcDataSize += sizeof(UInt16);
                    //позиция реперы
                    stream.Write(BitConverter.GetBytes(drPos), 0, sizeof(Int32));
                    // Adds 4 bytes for the position. sizeof(UInt32) and sizeof(Int32) are equal,
                    // so the running total is 6.
                    req.MainType.serverRequest.transferredToNcDataSize += sizeof(UInt32);


                    // ToArray copies the stream contents before the using block disposes the
                    // stream.
                    req.MainType.serverRequest.transferredToNcData = stream.ToArray();
                }

                //сериализуем нц команду
                if (!req.Serialize(out send_buffer))
                {
                    return ErrorCodes.GenericError;
                }

            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            // ReceiveVoid's own code becomes the result, so a send or acknowledge failure is
            // reported as that code rather than as GenericError.
            return ReceiveVoid(send_buffer);
        }

        /// <summary>
        /// Reads three flags for one drive with a 2-byte index payload and a 3-byte reply: whether
        /// the drive is active, whether it can be activated and whether it can be deactivated.
        /// CanBeActivateDrive uses this query, and ActivateDrive uses the same request type with
        /// Kind Command.
        /// </summary>
        public virtual ErrorCodes IsDriveActive(int drIndex, out bool is_active, out bool can_be_activate, out bool can_be_deactivate)
        {
            // All three flags start false, so a failed query never reports an active drive or an
            // allowed transition.
            is_active = false;
            can_be_activate = false;
            can_be_deactivate = false;
            byte[] send_buffer = null;
            ErrorCodes err = ErrorCodes.NoError;

            try
            {
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Server(NcServerRequestType.DrAct);
                using (var stream = new System.IO.MemoryStream())
                {
                    // индекс привода
                    req.MainType.serverRequest.transferredToNcDataSize = 0;
                    stream.Write(BitConverter.GetBytes((UInt16)drIndex), 0, sizeof(UInt16));
                    req.MainType.serverRequest.transferredToNcDataSize += sizeof(UInt16);

                    req.MainType.serverRequest.transferredToNcData = stream.ToArray();
                }
                
                //сериализуем нц команду
                if (!req.Serialize(out send_buffer))
                {
                    return ErrorCodes.GenericError;
                }

                // результат
                byte[] rec_buffer = null;
                // The expected reply length passed here is 3, one byte per flag in the order read
                // below.
                err = ReceiveNcData(send_buffer, 3, out rec_buffer);
                if (err != ErrorCodes.NoError)
                {
                    // A receive failure is passed through with its own code, not mapped to
                    // GenericError, and the flags remain false.
                    return err;
                }

                // структуру, как видной, не используем
                is_active = rec_buffer[0] == 0 ? false : true;
                can_be_activate = rec_buffer[1] == 0 ? false : true;
                can_be_deactivate = rec_buffer[2] == 0 ? false : true;               
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Reads the enable flags for one drive with a 2-byte index payload and a 3-byte reply:
        /// whether the drive is enabled, whether it can be enabled and whether it can be disabled.
        /// CanBeEnableDrive uses this query, and EnableDrive sends the same request type as a
        /// command.
        /// </summary>
        public virtual ErrorCodes IsDriveEnabled(int drIndex, out bool is_enabled, out bool can_be_enabled, out bool can_be_disabled)
        {
            is_enabled = false;
            can_be_enabled = false;
            can_be_disabled = false;
            byte[] send_buffer = null;
            ErrorCodes err = ErrorCodes.NoError;

            try
            {
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Server(NcServerRequestType.DrEn);
                using (var stream = new System.IO.MemoryStream())
                {
                    // индекс привода
                    req.MainType.serverRequest.transferredToNcDataSize = 0;
                    stream.Write(BitConverter.GetBytes((UInt16)drIndex), 0, sizeof(UInt16));
                    req.MainType.serverRequest.transferredToNcDataSize += sizeof(UInt16);

                    req.MainType.serverRequest.transferredToNcData = stream.ToArray();
                }

                //сериализуем нц команду
                if (!req.Serialize(out send_buffer))
                {
                    return ErrorCodes.GenericError;
                }

                // результат
                byte[] rec_buffer = null;
                // Three bytes are expected back, in the order enabled, can-enable, can-disable.
                err = ReceiveNcData(send_buffer, 3, out rec_buffer);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }

                // структуру, как видной, не используем
                is_enabled = rec_buffer[0] == 0 ? false : true;
                can_be_enabled = rec_buffer[1] == 0 ? false : true;
                can_be_disabled = rec_buffer[2] == 0 ? false : true;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }


        /// <summary>
        /// Asks the controller to activate or deactivate one drive. The 3-byte payload is the
        /// 2-byte index followed by one action byte, 1 to activate and 0 to deactivate.
        /// </summary>
        public virtual ErrorCodes ActivateDrive(int drIndex, bool activate)
        {
            byte[] send_buffer = null;
            try
            {
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.Command;
                // This uses the same request type as the IsDriveActive query. Only Kind
                // Command, instead of Read, makes it an action.
                req.SetObjectType_Server(NcServerRequestType.DrAct);
                using (var stream = new System.IO.MemoryStream())
                {
                    // индекс привода
                    req.MainType.serverRequest.transferredToNcDataSize = 0;
                    stream.Write(BitConverter.GetBytes((UInt16)drIndex), 0, sizeof(UInt16));
                    req.MainType.serverRequest.transferredToNcDataSize += sizeof(UInt16);
                    // действие
                    stream.WriteByte((byte)(activate ? 1 : 0));
                    // The declared size grows from 2 to 3, matching the action byte just written.
                    req.MainType.serverRequest.transferredToNcDataSize += sizeof(byte);

                    req.MainType.serverRequest.transferredToNcData = stream.ToArray();
                }

                //сериализуем нц команду
                if (!req.Serialize(out send_buffer))
                {
                    return ErrorCodes.GenericError;
                }

                // Unlike SetRefDrPos, the receive call runs inside the try block, so an exception
                // it raises is logged and returned as GenericError.
                return ReceiveVoid(send_buffer);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
        }

        /// <summary>
        /// This only queries the controller and never changes the drive. A refused transition
        /// returns GenericError, while a query failure returns its own code.
        /// </summary>
        public virtual ErrorCodes CanBeActivateDrive(int drIndex, bool activate)
        {
            // Dummy targets for the out parameters, because only one of the two can-flags is used.
            bool is_active = false, can_be_activate = false, can_be_deactivate = false;
            // This is a full round trip to the controller and not a cached value, so the answer
            // can be out of date by the time ActivateDrive is called.
            ErrorCodes err = IsDriveActive(drIndex, out is_active, out can_be_activate, out can_be_deactivate);
            if (err != ErrorCodes.NoError)
            {
                return err;
            }
            // The requested direction chooses which flag counts. For example, with activate false
            // and can_be_deactivate true the result is NoError. With activate true and
            // can_be_activate false it is GenericError. is_active itself is not checked, so asking
            // to activate a drive that is already active depends only on can_be_activate.
            return  activate ? (can_be_activate ? ErrorCodes.NoError : ErrorCodes.GenericError) : (can_be_deactivate ? ErrorCodes.NoError : ErrorCodes.GenericError);            
        }

        /// <summary>
        /// Asks the controller to enable or disable one drive. The payload is the 2-byte index
        /// followed by one byte, 1 to enable and 0 to disable, and the reply is read through
        /// ReceiveVoid.
        /// </summary>
        public virtual ErrorCodes EnableDrive(int drIndex, bool enable)
        {
            byte[] send_buffer = null;
            try
            {
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.Command;
                // This uses the same request type as the IsDriveEnabled query. Only Kind
                // Command, instead of Read, makes it an action.
                req.SetObjectType_Server(NcServerRequestType.DrEn);
                using (var stream = new System.IO.MemoryStream())
                {
                    // индекс привода
                    req.MainType.serverRequest.transferredToNcDataSize = 0;
                    stream.Write(BitConverter.GetBytes((UInt16)drIndex), 0, sizeof(UInt16));
                    req.MainType.serverRequest.transferredToNcDataSize += sizeof(UInt16);
                    // действие
                    stream.WriteByte((byte)(enable ? 1 : 0));
                    // The single action byte brings the declared payload size to 3.
                    req.MainType.serverRequest.transferredToNcDataSize += sizeof(byte);

                    req.MainType.serverRequest.transferredToNcData = stream.ToArray();
                }

                //сериализуем нц команду
                if (!req.Serialize(out send_buffer))
                {
                    return ErrorCodes.GenericError;
                }

                return ReceiveVoid(send_buffer);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
        }

        /// <summary>
        /// This only queries the controller. A refused transition returns GenericError,
        /// while a query failure returns its own code.
        /// </summary>
        public virtual ErrorCodes CanBeEnableDrive(int drIndex, bool enable)
        {
            // Only the flag that matches the requested direction is used below, and the enabled
            // state itself is ignored.
            bool is_enabled_ = false, can_be_enabled_ = false, can_be_disable = false;
            ErrorCodes err = IsDriveEnabled(drIndex, out is_enabled_, out can_be_enabled_, out can_be_disable);
            if (err != ErrorCodes.NoError)
            {
                return err;
            }
            // Example: enable true with can_be_enabled_ false gives GenericError, and enable false
            // with can_be_disable true gives NoError.
            return enable ? (can_be_enabled_ ? ErrorCodes.NoError : ErrorCodes.GenericError) : (can_be_disable ? ErrorCodes.NoError : ErrorCodes.GenericError);
        }

        /// <summary>
        /// Fetches motion data for all drives through the SERCOS driver command path. The caller
        /// must pass an existing object, which is filled in place by its own ReadFromBuffer
        /// starting at byte 0 of the reply. The ref reference itself is never replaced.
        /// </summary>
        public virtual ErrorCodes DriverGetDrivesMotData(ref NcDriverAllDrivesMotData data)
        {
            // A null target is refused before any command is sent.
            if(data == null)
            {
                return ErrorCodes.GenericError;
            }

            var cmd = new NcDriverNcCommand();
            cmd.Command = NcCmdCodes.GetAllDrivesMotData;
            // DriverHandleNcCommand takes cmd by ref, and its reply bytes are expected in cmd.Data
            // afterwards.
            ErrorCodes err = this.DriverHandleNcCommand(NcDriverType.SERCOS, ref cmd);
            if (err != ErrorCodes.NoError)
            {
                return err;
            }

            // Decoding starts at the first reply byte. offset is passed by ref, but the advanced
            // value is not used after the call.
            int offset = 0;
            err = data.ReadFromBuffer(cmd.Data, ref offset);
            if (err != ErrorCodes.NoError)
            {
                return err;
            }

            return ErrorCodes.NoError;
        }
        /// <summary>
        /// Fetches base data for all drives and copies the reply bytes, starting at offset 0, into
        /// the caller's struct with MarshalHelper.ByteArrayToStruct. The struct is passed by ref,
        /// so the caller's copy is overwritten only when the command succeeds and decoding gets
        /// that far.
        /// </summary>
        public virtual ErrorCodes DriverGetDrivesBaseData(ref ALL_DRIVES_BASE_T data)
        {
            try
            {
                var cmd = new NcDriverNcCommand();
                cmd.Command = NcCmdCodes.GetAllDrivesBaseData;
                ErrorCodes err = this.DriverHandleNcCommand(NcDriverType.SERCOS, ref cmd);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
                // A decode failure from ByteArrayToStruct is returned with its own code, distinct
                // from a command failure.
                err = MarshalHelper.ByteArrayToStruct(cmd.Data, 0, ref data);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }


        /// <summary>
        /// Same pattern as DriverGetDrivesBaseData, but for the miscellaneous per-drive data under
        /// the GetAllDrivesMiscData command code.
        /// </summary>
        public virtual ErrorCodes DriverGetDrivesMiscData(ref ALL_DRIVES_MISC_T data)
        {
            try
            {
                var cmd = new NcDriverNcCommand();
                cmd.Command = NcCmdCodes.GetAllDrivesMiscData;
                ErrorCodes err = this.DriverHandleNcCommand(NcDriverType.SERCOS, ref cmd);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
                err = MarshalHelper.ByteArrayToStruct(cmd.Data, 0, ref data);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Unlike the other getters, this one sends the caller's struct as the request payload and
        /// then overwrites the same struct with the reply. Any selector fields must therefore be
        /// set before the call, and they may be replaced by what comes back.
        /// </summary>
        public virtual ErrorCodes DriverGetDrivesRegData(ref ALL_DRIVE_REG_VALUES_T data)
        {
            try
            {
                var cmd = new NcDriverNcCommand();
                cmd.Command = NcCmdCodes.GetAllDrivesRegData;
                // The buffer is sized with Marshal.SizeOf, the unmanaged layout size of the
                // struct, so StructToByteArray can fill it exactly from offset 0.
                byte[] inparams = new byte[System.Runtime.InteropServices.Marshal.SizeOf(data)];
                MarshalHelper.StructToByteArray(data, ref inparams, 0);
                // The whole buffer is attached to the command as its input data before the driver
                // call.
                cmd.WriteData(inparams, 0, inparams.Length);

                ErrorCodes err = this.DriverHandleNcCommand(NcDriverType.SERCOS, ref cmd);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
                // On success the reply bytes replace the struct contents that were sent.
                err = MarshalHelper.ByteArrayToStruct(cmd.Data, 0, ref data);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }


        /// <summary>
        /// Fetches jog data for all drives through the SERCOS driver command and copies the reply
        /// into the caller's struct from offset 0.
        /// </summary>
        public virtual ErrorCodes DriverGetDrivesJogData(ref ALL_DRIVES_JOG_T data)
        {
            try
            {
                var cmd = new NcDriverNcCommand();
                cmd.Command = NcCmdCodes.GetAllDrivesJogData;
                ErrorCodes err = this.DriverHandleNcCommand(NcDriverType.SERCOS, ref cmd);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
                err = MarshalHelper.ByteArrayToStruct(cmd.Data, 0, ref data);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }


        /// <summary>
        /// Writes the I/O debug parameters by marshalling the struct to its unmanaged byte layout
        /// and sending it as command data. Only the command status is checked; no reply data is
        /// read.
        /// </summary>
        public virtual ErrorCodes DriverSetIoDbgParams(IO_DBG_PARAMS_T param)
        {
            try
            {
                var cmd = new NcDriverNcCommand();
                cmd.Command = NcCmdCodes.SetIoDbgParams;
                byte[] inparams = new byte[System.Runtime.InteropServices.Marshal.SizeOf(param)];
                MarshalHelper.StructToByteArray(param, ref inparams, 0);
                cmd.WriteData(inparams, 0, inparams.Length);

                ErrorCodes err = this.DriverHandleNcCommand(NcDriverType.SERCOS, ref cmd);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }


        /// <summary>
        /// Reads the I/O debug parameters back into the caller's struct. It is the counterpart to
        /// DriverSetIoDbgParams and uses the same struct type.
        /// </summary>
        public virtual ErrorCodes DriverGetIoDbgParams(ref IO_DBG_PARAMS_T param)
        {
            try
            {
                var cmd = new NcDriverNcCommand();
                cmd.Command = NcCmdCodes.GetIoDbgParams;
                ErrorCodes err = this.DriverHandleNcCommand(NcDriverType.SERCOS, ref cmd);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
                err = MarshalHelper.ByteArrayToStruct(cmd.Data, 0, ref param);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }


        /// <summary>
        /// Requests I/O debug records selected by a 4-byte index and splits the reply into a list
        /// of fixed-size IO_DBG_DATA_T records.
        /// </summary>
        public virtual ErrorCodes DriverGetIoDbgData(uint index, out List<IO_DBG_DATA_T> data_list)
        {
            // Null is only the value seen if something fails before the list is created. After
            // that, an early error return leaves data_list holding the records decoded so far.
            data_list = null;
            try
            {
                // Входные параметры
                data_list = new List<IO_DBG_DATA_T>();

                var cmd = new NcDriverNcCommand();
                cmd.Command = NcCmdCodes.GetIoDbgData;
                // The index is written in BitConverter's host byte order as exactly 4 bytes.
                cmd.WriteData(BitConverter.GetBytes(index), 0, sizeof(UInt32));
                ErrorCodes err = this.DriverHandleNcCommand(NcDriverType.SERCOS, ref cmd);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }

                int offset = 0;
                // This instance is used only to get the record size for the checks; each loop pass
                // creates a new record.
                IO_DBG_DATA_T data = new IO_DBG_DATA_T();
                // A missing reply, or one shorter than a single record, is reported as
                // TransferError rather than GenericError. An empty list is therefore never
                // returned with NoError.
                if ((cmd.Data == null) || (cmd.Data.Length < data.GetSizeInBytes()))
                {
                    return ErrorCodes.TransferError;
                }
                // Reading continues while a whole record remains. For example, with a 16-byte
                // record and a 40-byte reply, two records are read at offsets 0 and 16, and the
                // last 8 bytes are ignored. The loop relies on ReadFromBuffer moving offset
                // forward.
                while (cmd.Data.Length >= offset + data.GetSizeInBytes())
                {
                    // A fresh object on each pass keeps each list entry separate from the others.
                    data = new IO_DBG_DATA_T();
                    err = data.ReadFromBuffer(cmd.Data, ref offset);
                    if (err != ErrorCodes.NoError)
                    {
                        return err;
                    }
                    data_list.Add(data);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Reads the controller info block. The request has no payload, and the expected reply
        /// length comes from the target object's own GetSizeInBytes.
        /// </summary>
        public virtual ErrorCodes GetNcInfoData(out NcInfoData info)
        {
            info = null;
            try
            {
                // info is created before the request is sent, so on a later error return the
                // caller receives a default object rather than null.
                info = new NcInfoData();

                byte[] send_buffer = null;
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Server(NcServerRequestType.NcInfoData);
                if (!req.Serialize(out send_buffer))
                {
                    return ErrorCodes.GenericError;
                }

                byte[] rec_buffer = null;
                int len = info.GetSizeInBytes();
                // The length is cast to UInt32 because ReceiveNcData takes an unsigned expected
                // size.
                ErrorCodes err = ReceiveNcData(send_buffer, (UInt32)len, out rec_buffer);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }

                int offset = 0;
                // The reply is decoded from offset 0 by the object that also defined its expected
                // size, so the size and the layout stay in step.
                err = info.ReadFromBuffer(rec_buffer, ref offset);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }
        /// <summary>
        /// Clears the controller info by sending the same request type that GetNcInfoData reads,
        /// through SendServerCommand, whose status is returned unchanged.
        /// </summary>
        public virtual ErrorCodes ResetNcInfoData()
        {
            return SendServerCommand(NcServerRequestType.NcInfoData);
        }


        /// <summary>
        /// Reads channel info in the same way as GetNcInfoData: no payload, with the expected reply
        /// size and the decoding both taken from the NcInfoChanData instance.
        /// </summary>
        public virtual ErrorCodes GetNcInfoChanData(out NcInfoChanData info)
        {
            info = null;
            byte[] send_buffer = null;
            try
            {
                info = new NcInfoChanData();
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Server(NcServerRequestType.NcChanData);
                if (!req.Serialize(out send_buffer))
                {
                    return ErrorCodes.GenericError;
                }

                byte[] rec_buffer = null;
                int len = info.GetSizeInBytes();
                ErrorCodes err = ReceiveNcData(send_buffer, (UInt32)len, out rec_buffer);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }

                int offset = 0;
                err = info.ReadFromBuffer(rec_buffer, ref offset);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Resets the channel info using the NcChanData request type that the getter above also
        /// uses.
        /// </summary>
        public virtual ErrorCodes ResetNcInfoChanData()
        {
            return SendServerCommand(NcServerRequestType.NcChanData);
        }

        /// <summary>
        /// Reads one client slot, selected by a 4-byte index payload, into the caller's info. The
        /// reply length and the decoding both come from info itself, so info must be a usable
        /// instance when passed in.
        /// </summary>
        public virtual ErrorCodes GetNcInfoClientsData(uint index, ref NC_Client_Info_Data_t info)
        {
            byte[] send_buffer = null;
            try
            {

                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Server(NcServerRequestType.NcClientsData);
                using (var stream = new System.IO.MemoryStream())
                {
                    // The payload is only the index, so the declared size ends at 4.
                    req.MainType.serverRequest.transferredToNcDataSize = 0;
                    stream.Write(BitConverter.GetBytes(index), 0, sizeof(UInt32));
                    req.MainType.serverRequest.transferredToNcDataSize += sizeof(UInt32);


                    req.MainType.serverRequest.transferredToNcData = stream.ToArray();
                }
                


                //сериализуем нц команду
                if (!req.Serialize(out send_buffer))
                {
                    return ErrorCodes.GenericError;
                }

                byte[] rec_buffer = null;
                int len = info.GetSizeInBytes();
                ErrorCodes err = ReceiveNcData(send_buffer, (UInt32)len, out rec_buffer);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }

                int offset = 0;
                err = info.ReadFromBuffer(rec_buffer, ref offset);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Builds the client table by calling the single-client overload once for each index from 0
        /// to 7, one request per slot. The first failure stops the loop and returns its code, so
        /// later slots are not queried.
        /// </summary>
        public virtual ErrorCodes GetNcInfoClientsData(out NcInfoClientsData info)
        {
            info = null;
            ErrorCodes err = ErrorCodes.NoError; 
            try
            {

                info = new NcInfoClientsData();
                // The bound of 8 is fixed here, independent of anything the controller reports.
                for (uint i = 0; i < 8; i++)
                {
                    // The entry obtained from GetAt is what gets passed by ref to the
                    // single-client overload; the result is not stored back into info at this
                    // point.
                    NC_Client_Info_Data_t data = info.GetAt((int)i);
                    err = GetNcInfoClientsData(i, ref data);
                    if (err != ErrorCodes.NoError)
                    {
                        return err;
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Resets client info with the NcClientsData request type used by both getters above.
        /// </summary>
        public virtual ErrorCodes ResetNcInfoClientsData()
        {
            return SendServerCommand(NcServerRequestType.NcClientsData);
        }

        /// <summary>
        /// Reads the PLC information block. It follows the same fixed-size pattern as
        /// GetNcInfoData: the reply length comes from PlcInfoData.GetSizeInBytes and the reply is
        /// decoded from offset 0.
        /// </summary>
        public virtual ErrorCodes GetPlcInfo(out PlcInfoData info)
        {
            info = null;

            try
            {
                info = new PlcInfoData();

                byte[] send_buffer = null;
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Server(NcServerRequestType.PlcInfoData);
                if (!req.Serialize(out send_buffer))
                {
                    return ErrorCodes.GenericError;
                }

                byte[] rec_buffer = null;
                int len = info.GetSizeInBytes();
                ErrorCodes err = ReceiveNcData(send_buffer, (UInt32)len, out rec_buffer);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }

                int offset = 0;
                err = info.ReadFromBuffer(rec_buffer, ref offset);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Reads the description of the common PLC memory area in the same fixed-size way. It is a
        /// natural first call before GetCommonPlcMemData or SetCommonPlcMemData pick an address and
        /// count.
        /// </summary>
        public virtual ErrorCodes GetCommonPlcMemInfo(out CommonPlcMemInfoData info)
        {
            info = null;

            try
            {
                info = new CommonPlcMemInfoData();
                byte[] send_buffer = null;
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Server(NcServerRequestType.CommonPlcMemInfo);
                if (!req.Serialize(out send_buffer))
                {
                    return ErrorCodes.GenericError;
                }

                byte[] rec_buffer = null;
                int len = info.GetSizeInBytes();
                ErrorCodes err = ReceiveNcData(send_buffer, (UInt32)len, out rec_buffer);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }

                int offset = 0;
                err = info.ReadFromBuffer(rec_buffer, ref offset);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Reads count bytes of common PLC memory starting at address. The 8-byte payload is the
        /// address followed by the count, and the same count is passed to ReceiveNcData as the
        /// expected reply length.
        /// </summary>
        public virtual ErrorCodes GetCommonPlcMemData(UInt32 address, UInt32 count, out Byte[] data)
        {
            data = null;

            byte[] send_buffer = null;

            try
            {

                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Server(NcServerRequestType.CommonPlcMemData);
                using (var stream = new System.IO.MemoryStream())
                {
                    req.MainType.serverRequest.transferredToNcDataSize = 0;
                    stream.Write(BitConverter.GetBytes(address), 0, sizeof(UInt32));
                    req.MainType.serverRequest.transferredToNcDataSize += sizeof(UInt32);
                    stream.Write(BitConverter.GetBytes(count), 0, sizeof(UInt32));
                    req.MainType.serverRequest.transferredToNcDataSize += sizeof(UInt32);

                    req.MainType.serverRequest.transferredToNcData = stream.ToArray();
                }

                // Because count is unsigned, count <= 0 only catches zero. The upper limit is
                // taken after the payload is attached, so req.GetSize() is measured on the request
                // as it will be serialised. For example, with a buffer size of 1024 and a request
                // size of 40, counts from 1 to 984 pass.
                if(count <= 0 || count > (PcNcConstants.TransmitBufferSize - req.GetSize()))
                {
                    return ErrorCodes.GenericError;  
                }
                //сериализуем нц команду
                if (!req.Serialize(out send_buffer))
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // data is filled only by this final receive, so every earlier rejection leaves it
            // null.
            return this.ReceiveNcData(send_buffer, count, out data);
        }

        /// <summary>
        /// Writes count bytes from data to common PLC memory at address. The payload is the 4-byte
        /// address, the 4-byte count, then the bytes themselves, for 8 + count bytes in all.
        /// </summary>
        public virtual ErrorCodes SetCommonPlcMemData(UInt32 address, UInt32 count, Byte[] data)
        {
            // The inputs are checked before any request is built. data may be longer than count;
            // only its first count bytes are sent. For example, count 100 with a 150-byte array
            // sends 100 bytes in a 108-byte payload.
            if(data == null || count <= 0 || data.Length < count)
            {
                return ErrorCodes.GenericError;
            }

            byte[] send_buffer = null;

            try
            {

                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.SetData;
                req.SetObjectType_Server(NcServerRequestType.CommonPlcMemData);
                using (var stream = new System.IO.MemoryStream())
                {
                    req.MainType.serverRequest.transferredToNcDataSize = 0;
                    stream.Write(BitConverter.GetBytes(address), 0, sizeof(UInt32));
                    req.MainType.serverRequest.transferredToNcDataSize += sizeof(UInt32);
                    stream.Write(BitConverter.GetBytes(count), 0, sizeof(UInt32));
                    req.MainType.serverRequest.transferredToNcDataSize += sizeof(UInt32);
                    stream.Write(data, 0, (int)count);
                    // count is added directly because the bytes written equal count, and this
                    // keeps the declared size in step with the stream.
                    req.MainType.serverRequest.transferredToNcDataSize += count;

                    req.MainType.serverRequest.transferredToNcData = stream.ToArray();
                }

                // This size check runs after the data bytes are in the request, so the limit
                // depends on the request as a whole. A large count that passed the first check can
                // still be refused here.
                if (count > (PcNcConstants.TransmitBufferSize - req.GetSize()))
                {
                    return ErrorCodes.GenericError;
                }
                //сериализуем нц команду
                if (!req.Serialize(out send_buffer))
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return this.ReceiveVoid(send_buffer);
        }

        /// <summary>
        /// Returns the sensor count directly instead of an ErrorCodes value. Every failure path,
        /// whether serialisation, receive or an exception, yields 0, so a caller cannot tell "no
        /// sensors" from a failed query.
        /// </summary>
        public virtual UInt32 GetSensorsCount()
        {
            UInt32 count = 0;
            byte[] send_buffer = null;

            try
            {
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Server(NcServerRequestType.SensorsCount);
                if (!req.Serialize(out send_buffer))
                {
                    return 0;
                }

                // The inner try handles exceptions from the receive call; it logs them and reports
                // 0 without reaching the outer handler.
                try
                {
                    ErrorCodes err = this.ReceiveUIntData(send_buffer, out count);
                    if (err != ErrorCodes.NoError)
                    {
                        // A non-success code from ReceiveUIntData discards whatever count may have
                        // been written.
                        count = 0;
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    count = 0;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return 0;
            }

            return count;
        }
        /// <summary>
        /// Reads one sensor's data, selected by a 4-byte index payload. The reply length and the
        /// decoding both come from the NcSensorData instance, following the same pattern as the
        /// info getters.
        /// </summary>
        public virtual ErrorCodes GetSensorData(UInt32 sensor_index, out NcSensorData sensordata)
        {
            sensordata = null;
            byte[] send_buffer = null;
            try
            {
                // The target is created before the request, so after a receive or decode error the
                // caller holds a default object rather than null.
                sensordata = new NcSensorData();
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Server(NcServerRequestType.SensorData);
                using (var stream = new System.IO.MemoryStream())
                {
                    // индекс сенсора
                    req.MainType.serverRequest.transferredToNcDataSize = 0;
                    // The index is sent as is; this method does no range check against
                    // GetSensorsCount, so any index bound is left to the controller.
                    stream.Write(BitConverter.GetBytes(sensor_index), 0, sizeof(UInt32));
                    req.MainType.serverRequest.transferredToNcDataSize += sizeof(UInt32);


                    req.MainType.serverRequest.transferredToNcData = stream.ToArray();
                }

                //сериализуем нц команду
                if (!req.Serialize(out send_buffer))
                {
                    return ErrorCodes.GenericError;
                }

                byte[] rec_buffer = null;
                int len = sensordata.GetSizeInBytes();
                ErrorCodes err = ReceiveNcData(send_buffer, (UInt32)len, out rec_buffer);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }

                int offset = 0;
                err = sensordata.ReadFromBuffer(rec_buffer, ref offset);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }
    }
}
