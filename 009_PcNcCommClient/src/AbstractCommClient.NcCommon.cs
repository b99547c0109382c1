using System;
using System.IO;
using System.Net.Sockets;

using EvvaVo;

namespace PcNcCommClient
{
    public partial class AbstractCommClient : AbstractServer, INcFunctions, ISimpleNcFunctions, ISimpleSercosFunctions,
        IXdataFunctions, IMachParamFunctions, ICompensationsFunctions, IToolTableFunctions,
        IZeroShiftTableFunctions, ISimpleSoftPlcHandler
    {
        /////////////////////////////////////////////////////////////////////
        /// Common
        /////////////////////////////////////////////////////////////////////
        public virtual ErrorCodes SendTest()
        { TestData_t td = new TestData_t(); return RunTest(ref td); }
        /////////////////////////////////////////////////////////////////////
        /// INcFunctions
        /////////////////////////////////////////////////////////////////////
        public virtual ErrorCodes CanLogin(byte[] hashData, out int level)
        {
            // level starts at 5 and keeps that value on every early return (null hash, failed
            // Serialize, exception); only the ReceiveIntData call at the end overwrites it.
            level = 5;
            byte[] bs = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.GetData;
                ncRequest.SetObjectType_Server(NcServerRequestType.CanLogin);
                // The hash is assigned first and then tested through the request field, so a null
                // hashData returns GenericError before anything is serialized.
                ncRequest.MainType.serverRequest.transferredToNcData = hashData;
                if (ncRequest.MainType.serverRequest.transferredToNcData == null)
                    return ErrorCodes.GenericError;
                // The declared size is always 16 bytes, whatever hashData.Length is, so only a
                // 16-byte hash is described by the size field.
                ncRequest.MainType.serverRequest.transferredToNcDataSize = 4 * 4; // Hash
                if (!ncRequest.Serialize(out bs))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            // ReceiveIntData sends bs and reads a single int reply into level; it runs outside the
            // try, so an exception from the exchange is not turned into GenericError here.
            return ReceiveIntData(bs, out level);
        }
        /// <summary>
        /// Asks the controller to change the password for the given level; no data comes back, only
        /// a status.
        /// </summary>
        public virtual ErrorCodes ChangePassword(byte[] hashData, short level)
        {
            byte[] bs = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.GetData;
                ncRequest.SetObjectType_Server(NcServerRequestType.ChangePassword);
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        // The payload is the 2-byte level followed by the 16-byte hash, 18 bytes
                        // in all, which matches the size set below. hashData must hold at least 16
                        // bytes or Write throws and GenericError is returned.
                        stream.Write(BitConverter.GetBytes(level), 0, 2);
                        stream.Write(hashData, 0, 16);
                        ncRequest.MainType.serverRequest.transferredToNcData = stream.ToArray();
                        ncRequest.MainType.serverRequest.transferredToNcDataSize = 4 * 4 + 2;
                    }
                }
                if (!ncRequest.Serialize(out bs))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            // ReceiveVoid checks only the reply status; the request carries level and hash but
            // expects no payload back.
            return ReceiveVoid(bs);
        }

        /// <summary>
        /// Parameterless GetData request; chanCount stays 0 if the request cannot be built.
        /// </summary>
        public virtual ErrorCodes GetChanCount(out int chanCount)
        {
            chanCount = 0;
            byte[] bs = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.GetData;
                ncRequest.SetObjectType_Server(NcServerRequestType.ChannelCount);
                if (!ncRequest.Serialize(out bs))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            // The channel count comes back as a single int decoded by ReceiveIntData.
            return ReceiveIntData(bs, out chanCount);
        }

        /// <summary>
        /// Same shape as GetChanCount, differing only in the AxesCount request type.
        /// </summary>
        public virtual ErrorCodes GetAxesCount(out int axesCount)
        {
            axesCount = 0;
            byte[] bs = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.GetData;
                ncRequest.SetObjectType_Server(NcServerRequestType.AxesCount);
                if (!ncRequest.Serialize(out bs))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ReceiveIntData(bs, out axesCount);
        }

        /// <summary>
        /// Parameterless commands such as reset, start and stop all go through SendServerCommand
        /// with just a request type.
        /// </summary>
        public virtual ErrorCodes SystemReset()
        {
            return SendServerCommand(NcServerRequestType.SystemReset);
        }

        public virtual ErrorCodes NcStart()
        {
            return SendServerCommand(NcServerRequestType.NcStart);
        }

        public virtual ErrorCodes NcStop()
        {
            return SendServerCommand(NcServerRequestType.NcStop);
        }

        /// <summary>
        /// Sends a relative jog for one axis. The 13-byte payload is the assignment in 1 byte, then
        /// channelNum, axisIndex and value as 4 bytes each, and the size 4 * 3 + 1 matches it.
        /// </summary>
        public virtual ErrorCodes NcJogRelPos(NcAxAssignment assignment, int channelNum, int axisIndex, int value)
        {
            byte[] bs = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.Command;

                ncRequest.SetObjectType_Server(NcServerRequestType.NcJogRelPos);
                // Setting the size before the data is harmless, since Serialize only reads both
                // fields afterwards.
                ncRequest.MainType.serverRequest.transferredToNcDataSize = 4 * 3 + 1;
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        // GetBytes on the short yields 2 bytes, but only the first is written,
                        // which is the low byte on a little-endian machine, so the assignment
                        // value must fit in one byte.
                        stream.Write(BitConverter.GetBytes((short)assignment), 0, 1);
                        stream.Write(BitConverter.GetBytes(channelNum), 0, 4);
                        stream.Write(BitConverter.GetBytes(axisIndex), 0, 4);
                        stream.Write(BitConverter.GetBytes(value), 0, 4);
                        ncRequest.MainType.serverRequest.transferredToNcData = stream.ToArray();
                    }
                }
                if (!ncRequest.Serialize(out bs))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ReceiveVoid(bs);
        }
        /// <summary>
        /// Byte layout and size are the same as NcJogRelPos; only the request type marks the value
        /// as an absolute position.
        /// </summary>
        public virtual ErrorCodes NcJogAbsPos(NcAxAssignment assignment, int channelNum, int axisIndex, int value)
        {
            byte[] bs = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.Command;

                ncRequest.SetObjectType_Server(NcServerRequestType.NcJogAbsPos);
                ncRequest.MainType.serverRequest.transferredToNcDataSize = 4 * 3 + 1;
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        stream.Write(BitConverter.GetBytes((short)assignment), 0, 1);
                        stream.Write(BitConverter.GetBytes(channelNum), 0, 4);
                        stream.Write(BitConverter.GetBytes(axisIndex), 0, 4);
                        stream.Write(BitConverter.GetBytes(value), 0, 4);
                        ncRequest.MainType.serverRequest.transferredToNcData = stream.ToArray();
                    }
                }
                if (!ncRequest.Serialize(out bs))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ReceiveVoid(bs);
        }
        /// <summary>
        /// Same 13-byte layout as the position jogs, with velocity in the last 4-byte slot.
        /// </summary>
        public virtual ErrorCodes NcJogVel(NcAxAssignment assignment, int channelNum, int axisIndex, int velocity)
        {
            byte[] bs = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.Command;

                ncRequest.SetObjectType_Server(NcServerRequestType.NcJogVel);
                ncRequest.MainType.serverRequest.transferredToNcDataSize = 4 * 3 + 1;
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        stream.Write(BitConverter.GetBytes((short)assignment), 0, 1);
                        stream.Write(BitConverter.GetBytes(channelNum), 0, 4);
                        stream.Write(BitConverter.GetBytes(axisIndex), 0, 4);
                        stream.Write(BitConverter.GetBytes(velocity), 0, 4);
                        ncRequest.MainType.serverRequest.transferredToNcData = stream.ToArray();
                    }
                }
                if (!ncRequest.Serialize(out bs))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ReceiveVoid(bs);
        }

        /// <summary>
        /// Reads the measurement status block in one exchange through SendSyncCheck instead of a
        /// Receive* helper, and decodes the reply here.
        /// </summary>
        public virtual ErrorCodes GetMeasInfo(out DiagMeasInfo_t measInfo)
        {
            // measInfo is created up front so the out value is set on every return path, including
            // errors.
            measInfo = new DiagMeasInfo_t();
            try
            {
                byte[] bs = null;
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.GetData;
                ncRequest.SetObjectType_Server(NcServerRequestType.GetMeasInfo);
                if (!ncRequest.Serialize(out bs))
                    return ErrorCodes.GenericError;

                // 20 bytes are expected: 4 status + 3 × 4 for tick, max and current size + 4
                // single bytes for state, control, kind and data type.
                uint receive_size = 4 * 5;

                byte[] recData = null;
                ErrorCodes res = SendSyncCheck(bs, out recData, (int)receive_size);
                // A transport failure from SendSyncCheck is returned as is, while a nonzero status
                // inside the reply is reported below as GenericError.
                if (res != ErrorCodes.NoError)
                {
                    return res;
                }
                int pos = 0;
                // 4 byte type
                res = (ErrorCodes)BitConverter.ToInt32(recData, pos);
                if (res != ErrorCodes.NoError)
                {
                    return ErrorCodes.GenericError;
                }
                // Offsets traced: status 0..3, tick_value 4..7, max_meas_size 8..11, cur_meas_size
                // 12..15, then the four 1-byte enums at 16, 17, 18 and 19, leaving pos at 20.
                pos += 4;

                // 4 byte
                measInfo.tick_value = (uint)BitConverter.ToInt32(recData, pos);
                pos += 4;
                // 4 byte
                measInfo.max_meas_size = (uint)BitConverter.ToInt32(recData, pos);
                pos += 4;
                // 4 byte
                measInfo.cur_meas_size = (uint)BitConverter.ToInt32(recData, pos);
                pos += 4;
                // 1 byte
                measInfo.meas_state = (DiagMeasureState)recData[pos];
                pos += 1;
                // 1 byte
                measInfo.meas_control = (DiagMeasureControl)recData[pos];
                pos += 1;
                // 1 byte
                measInfo.meas_kind = (DiagMeasureKind)recData[pos];
                pos += 1;
                // 1 byte
                measInfo.meas_data_type = (DiagDataType)recData[pos];
                pos += 1;
                // A maximum measurement size below 1024 is reported as 0, so 512 becomes 0 while
                // 1024 is kept.
                if (measInfo.max_meas_size < 1024)
                    measInfo.max_meas_size = 0;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }
        /// <summary>
        /// ReceiveServerByte supplies the byte through its out parameter, and the cast to the enum
        /// happens whatever ret is, so callers must check ret before trusting measKind.
        /// </summary>
        public virtual ErrorCodes GetMeasKind(out DiagMeasureKind measKind)
        {
            byte value;
            ErrorCodes ret = ReceiveServerByte(NcServerRequestType.MeasKind, null, out value);
            measKind = (DiagMeasureKind)value;
            return ret;
        }
        /// <summary>
        /// Same pattern as GetMeasKind using the MeasDataType request type.
        /// </summary>
        public virtual ErrorCodes GetMeasDataType(out DiagDataType measType)
        {
            byte value;
            ErrorCodes ret = ReceiveServerByte(NcServerRequestType.MeasDataType, null, out value);
            measType = (DiagDataType)value;
            return ret;
        }
        /// <summary>
        /// SetData write of the measurement kind as a single byte; the MeasKind request type is
        /// shared with GetMeasKind and only the Kind differs.
        /// </summary>
        public virtual ErrorCodes SetMeasKind(DiagMeasureKind measKind)
        {
            byte[] bs = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.SetData;
                ncRequest.SetObjectType_Server(NcServerRequestType.MeasKind);
                ncRequest.MainType.serverRequest.transferredToNcDataSize = 1;
                ncRequest.MainType.serverRequest.transferredToNcData = new byte[1];
                // The enum is narrowed to one byte, so its value must lie in 0..255 to reach the
                // controller unchanged.
                ncRequest.MainType.serverRequest.transferredToNcData[0] = (byte)measKind;
                if (!ncRequest.Serialize(out bs))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ReceiveVoid(bs);
        }
        /// <summary>
        /// One-byte SetData write mirroring SetMeasKind, for the data type.
        /// </summary>
        public virtual ErrorCodes SetMeasDataType(DiagDataType measType)
        {
            byte[] bs = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.SetData;
                ncRequest.SetObjectType_Server(NcServerRequestType.MeasDataType);
                ncRequest.MainType.serverRequest.transferredToNcDataSize = 1;
                ncRequest.MainType.serverRequest.transferredToNcData = new byte[1];
                ncRequest.MainType.serverRequest.transferredToNcData[0] = (byte)measType;
                if (!ncRequest.Serialize(out bs))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ReceiveVoid(bs);
        }
        /// <summary>
        /// Unlike kind and data type, the control value has its own SetMeasControl request type and
        /// no matching getter here.
        /// </summary>
        public virtual ErrorCodes SetMeasControl(DiagMeasureControl measControl)
        {
            byte[] bs = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.SetData;
                ncRequest.SetObjectType_Server(NcServerRequestType.SetMeasControl);
                ncRequest.MainType.serverRequest.transferredToNcDataSize = 1;
                ncRequest.MainType.serverRequest.transferredToNcData = new byte[1];
                ncRequest.MainType.serverRequest.transferredToNcData[0] = (byte)measControl;
                if (!ncRequest.Serialize(out bs))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ReceiveVoid(bs);
        }

        /// <summary>
        /// Requests count measurement entries starting at startPos. The 8-byte payload holds
        /// startPos and count, and ReceiveNcData places the reply into data starting at data_offset
        /// and reports how much it got in received_count.
        /// </summary>
        public virtual ErrorCodes ReadMeasData(int startPos, int count, int data_offset, ref byte[] data, out int received_count)
        {
            received_count = 0; // do not read next - ok parameter
            byte[] bs = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.GetData;
                ncRequest.SetObjectType_Server(NcServerRequestType.ReadMeasInfo);
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        // The size is built up alongside each write, so it always equals the bytes
                        // written, which is 8 here.
                        ncRequest.MainType.serverRequest.transferredToNcDataSize = 0;
                        stream.Write(BitConverter.GetBytes(startPos), 0, 4);
                        ncRequest.MainType.serverRequest.transferredToNcDataSize += 4;
                        stream.Write(BitConverter.GetBytes(count), 0, 4);
                        ncRequest.MainType.serverRequest.transferredToNcDataSize += 4;
                        ncRequest.MainType.serverRequest.transferredToNcData = stream.ToArray();
                    }
                }
                if (!ncRequest.Serialize(out bs))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            // data_offset is never sent to the controller; it only tells ReceiveNcData where in
            // the caller's buffer to place the reply.
            return ReceiveNcData(bs, count, data_offset, ref data, out received_count);
        }

        public virtual ErrorCodes GetNcError(out int errorCode)
        {
            // errorCode stays 0 whenever the request fails before a reply is decoded.
            errorCode = 0;
            byte[] bs = null;
            ErrorCodes ret = ErrorCodes.NoError;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.GetData;
                ncRequest.SetObjectType_Server(NcServerRequestType.NcError);
                if (!ncRequest.Serialize(out bs))
                    return ErrorCodes.GenericError;
                
                // Unlike most getters, the send happens inside the try block, so an exception
                // thrown while sending also yields GenericError.
                ret = ReceiveIntData(bs, out errorCode);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ret;
        }

        /// <summary>
        /// Returns the motion block reason directly instead of an ErrorCodes value. Any failure in
        /// serializing, in the exchange or from an exception collapses to PlcErrValue.
        /// </summary>
        public override PlcMotionBlockReason GetMotionBlockState()
        {
            int res; 
            byte[] bs = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.GetData;
                ncRequest.SetObjectType_Server(NcServerRequestType.MotionBlock);
                if (!ncRequest.Serialize(out bs))
                    return PlcMotionBlockReason.PlcErrValue;

                ErrorCodes eres = ReceiveIntData(bs, out res);
                if (eres != ErrorCodes.NoError)
                {
                    return PlcMotionBlockReason.PlcErrValue;
                }
                // The int is cast to the enum without range checking, so a reply value with no
                // named member still passes through.
                return (PlcMotionBlockReason)res;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return PlcMotionBlockReason.PlcErrValue;
            }
        }

        /// <summary>
        /// Unlike the surrounding methods this one is not virtual, so a subclass cannot override
        /// it.
        /// </summary>
        public ErrorCodes BlockMotion(bool block)
        {
            // The flag is sent as a 4-byte int, 1 to block and 0 to release.
            int param = 0;
            if (block)
                param = 1;
            byte[] bs = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.SetData;
                // The same request type as GetMotionBlockState is used; the SetData kind is what
                // makes it a write.
                ncRequest.SetObjectType_Server(NcServerRequestType.MotionBlock);
                ncRequest.MainType.serverRequest.transferredToNcDataSize = 4;
                ncRequest.MainType.serverRequest.transferredToNcData = BitConverter.GetBytes(param);
                if (!ncRequest.Serialize(out bs))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ReceiveVoid(bs);
        }
        /// <summary>
        /// Both version parts start at 0 and are filled by ReceiveTwoIntData from two consecutive
        /// ints in the reply.
        /// </summary>
        public virtual ErrorCodes GetNcVersion(out int majorVersion, out int minorVersion)
        {
            majorVersion = 0;
            minorVersion = 0;
            byte[] bs = null;
            ErrorCodes ret = ErrorCodes.NoError;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.GetData;
                ncRequest.SetObjectType_Server(NcServerRequestType.NcGetVersion);
                if (!ncRequest.Serialize(out bs))
                    return ErrorCodes.GenericError;

                ret = ReceiveTwoIntData(bs, out majorVersion, out minorVersion);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                // An exception here returns ExceptionError, unlike the other methods, which return
                // GenericError.
                return ErrorCodes.ExceptionError;
            }
            return ret;
        }

        /// <summary>
        /// Sends the exit request with the code as a 2-byte unsigned value.
        /// </summary>
        public virtual ErrorCodes NcExit(NcExitCodes exitCode)
        {
            // NcExit_NOP sends nothing and reports success at once, so the controller never sees that
            // code.
            if (exitCode == NcExitCodes.NcExit_NOP) // no send if nc app do nothing
                return ErrorCodes.NoError;

            byte[] bs = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.Command;
                ncRequest.SetObjectType_Server(NcServerRequestType.NcExit);
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        ncRequest.MainType.serverRequest.transferredToNcDataSize = 0;
                        // The code is cast to UInt16, so the payload is always exactly 2 bytes,
                        // matching the size.
                        stream.Write(BitConverter.GetBytes((UInt16)exitCode), 0, 2);
                        ncRequest.MainType.serverRequest.transferredToNcDataSize += 2;
                        ncRequest.MainType.serverRequest.transferredToNcData = stream.ToArray();
                    }
                }
                if (!ncRequest.Serialize(out bs))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ReceiveVoid(bs);
        }
        public virtual ErrorCodes NcStartUpdate()
        { return SendServerCommand(NcServerRequestType.NcStartUpdate); }

        /// <summary>
        /// Queries how many message slots exist; the reply is read as uint and only copied to count
        /// when the status is NoError, otherwise count stays 0.
        /// </summary>
        public virtual ErrorCodes GetMaxMessagesCount(out int count)
        {
            count = 0;
            uint resCount = 0;
            byte[] bs = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.GetData;
                ncRequest.SetObjectType_Server(NcServerRequestType.MessagesCount);
                // The payload is cleared explicitly, so the request carries only its header.
                ncRequest.MainType.serverRequest.transferredToNcDataSize = 0;
                ncRequest.MainType.serverRequest.transferredToNcData = null;
                if (!ncRequest.Serialize(out bs))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            ErrorCodes ret = ReceiveUIntData(bs, out resCount);
            if (ret == ErrorCodes.NoError)
                count = (int)resCount;
            return ret;
        }

        // The reply holds an is_empty byte and then the record of an async EWI message.
        public virtual ErrorCodes GetMessageAt(
            int index, out bool is_empty, out EwiTypes type, out EwiKinds kind,
            out int chanNum, out int ewiNum, out string text, out DateTime DateTime, out int msgData,
            out EwiExDataKind exDataKind, out byte[] exData, out uint msgCounter)
        {
            // Every out parameter gets a default first, so callers see these values on any error
            // or for an empty slot.
            is_empty = true; type = EwiTypes.Info; kind = EwiKinds.Pulse; chanNum = 0; ewiNum = 0; text = "";
            DateTime = DateTime.MinValue; msgData = 0; exDataKind = EwiExDataKind.Null; exData = null; msgCounter = 0;
            byte[] bs = null;
            byte[] data = null;
            int count = 0;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.GetData;
                ncRequest.SetObjectType_Server(NcServerRequestType.MessageAt);
                ncRequest.MainType.serverRequest.transferredToNcDataSize = 4;
                // The slot index is the whole payload, a 4-byte int.
                ncRequest.MainType.serverRequest.transferredToNcData = BitConverter.GetBytes(index);
                if (!ncRequest.Serialize(out bs))
                    return ErrorCodes.GenericError;
                // This ReceiveNcData overload returns the whole reply buffer; count is not used
                // afterwards.
                ErrorCodes ret = ReceiveNcData(bs, out data, out count);
                if (ret != ErrorCodes.NoError)
                    return ret;
                int offset = 0;
                // A nonzero first byte marks the slot as empty, and the method then returns
                // NoError with the defaults above.
                is_empty = data[offset] != 0;
                offset++;
                if (is_empty)
                    return ErrorCodes.NoError;
                // Fixed record after the flag: textLength at 1, type at 3, kind at 5, chanNum at 7
                // (2 bytes each), then ewiNum at 9, unixTime at 13 and msgData at 17 (4 bytes
                // each).
                int textLength = BitConverter.ToUInt16(data, offset);
                offset += 2;
                type = (EwiTypes)BitConverter.ToUInt16(data, offset);
                offset += 2;
                kind = (EwiKinds)BitConverter.ToUInt16(data, offset);
                offset += 2;
                // The channel number is read as unsigned 16 bits, so it lies in 0..65535.
                chanNum = BitConverter.ToUInt16(data, offset);
                offset += 2;
                ewiNum = BitConverter.ToInt32(data, offset);
                offset += 4;
                uint unixTime = BitConverter.ToUInt32(data, offset);
                offset += 4;
                msgData = BitConverter.ToInt32(data, offset);
                offset += 4;
                // exDataKind takes 2 bytes at 21, the 64-byte exData block runs from 23 to 86,
                // msgCounter sits at 87, and the text starts at 91.
                exDataKind = (EwiExDataKind)BitConverter.ToUInt16(data, offset);
                offset += 2;
                // exData is always a fresh 64-byte copy, whatever exDataKind says; a reply shorter
                // than the record makes Array.Copy or BitConverter throw, which ends in
                // GenericError.
                exData = new byte[64];
                Array.Copy(data, offset, exData, 0, 64);
                offset += 64;
                msgCounter = BitConverter.ToUInt32(data, offset);
                offset += 4;
                // textLength counts bytes, not characters, and Encoding.Unicode reads UTF-16, so a
                // length of 10 gives a 5-character string.
                if (textLength > 0)
                    text = System.Text.Encoding.Unicode.GetString(data, offset, textLength);
                // The bool result of the time conversion is ignored here, unlike in GetNcTime, so
                // DateTime keeps whatever the helper writes.
                TimeUtilites.UnixTimeToDateTime(unixTime, out DateTime);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        ////////////////////////////////////////////////////////////////////////
        /// IMachParamFunctions
        ////////////////////////////////////////////////////////////////////////
        public virtual ErrorCodes GetMachParamDataSize(out uint size, out uint majVer, out uint minVer)
        {
            // The size and both version numbers start at 0 and are filled by ReceiveMachParamAttr
            // from one reply.
            size = 0;
            majVer = 0;
            minVer = 0;
            byte[] bs = null;
            ErrorCodes ret = ErrorCodes.NoError;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.GetData;
                ncRequest.SetObjectType_Server(NcServerRequestType.MachParamSize);
                if (!ncRequest.Serialize(out bs))
                    return ErrorCodes.GenericError;

                ret = ReceiveMachParamAttr(bs, out size, out majVer, out minVer);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ret;
        }
        // common function
        public virtual ErrorCodes GetCommonConfigNcData(NcServerRequestType req_type,
            uint address, uint count, ref byte[] data)
        {
            byte[] bs = null;
            // count is a uint, so count <= 0 only rejects zero. The upper bound keeps the reply
            // within the transmit buffer after the request header and a 20-byte margin, and data
            // must already hold at least count bytes.
            if (count <= 0 || count > (PcNcConstants.TransmitBufferSize -
                        (NcRequest.GetFixedSize() + 4 * 5)) || data == null ||
                        data.Length < count) // не преодулеем количество
                return ErrorCodes.GenericError;

            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.GetData;
                // req_type picks the table, which lets every table getter below share this one
                // body.
                ncRequest.SetObjectType_Server(req_type);
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        ncRequest.MainType.serverRequest.transferredToNcDataSize = 0;

                        // The request payload is address then count, 4 bytes each, 8 in all;
                        // address is only sent and is not used as an offset into data.
                        stream.Write(BitConverter.GetBytes(address), 0, 4);
                        ncRequest.MainType.serverRequest.transferredToNcDataSize += 4;
                        stream.Write(BitConverter.GetBytes(count), 0, 4);
                        ncRequest.MainType.serverRequest.transferredToNcDataSize += 4;
                        ncRequest.MainType.serverRequest.transferredToNcData = stream.ToArray();
                    }
                }
                if (!ncRequest.Serialize(out bs))
                    return ErrorCodes.GenericError;

                byte[] recData = null;
                // ReceiveNcData is asked for exactly count bytes, and they are copied to the start
                // of the caller's buffer.
                ErrorCodes res = ReceiveNcData(bs, count, out recData);
                if (res != ErrorCodes.NoError)
                    return res;

                // If recData holds fewer than count bytes, Array.Copy throws and the catch returns
                // GenericError.
                Array.Copy(recData, 0, data, 0, count);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }
        public virtual ErrorCodes SetCommonConfigNcData(NcServerRequestType req_type,
            uint address, uint count, byte[] data)
        {
            // Here address is also the read offset into data, so data must hold address + count
            // bytes; for address 100 and count 20, data needs 120 bytes and data[100..119] is
            // sent.
            if (data == null || count <= 0 ||
                count > PcNcConstants.TransmitBufferSize - NcRequest.GetFixedSize() ||
                data.Length < (address + count)) // не преодулеем количество
                return ErrorCodes.GenericError;

            byte[] bs = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.SetData;
                ncRequest.SetObjectType_Server(req_type);
                {
                    using (MemoryStream stream = new MemoryStream())
                    {
                        ncRequest.MainType.serverRequest.transferredToNcDataSize = 0;

                        stream.Write(BitConverter.GetBytes(address), 0, 4);
                        ncRequest.MainType.serverRequest.transferredToNcDataSize += 4;
                        stream.Write(BitConverter.GetBytes(count), 0, 4);
                        ncRequest.MainType.serverRequest.transferredToNcDataSize += 4;
                        // Payload is 4-byte address, 4-byte count, then the count data bytes, so
                        // the size ends at 8 + count, for example 28 for count 20.
                        stream.Write(data, (int)address, (int)count);
                        ncRequest.MainType.serverRequest.transferredToNcDataSize += count;
                        ncRequest.MainType.serverRequest.transferredToNcData = stream.ToArray();
                    }
                }
                if (!ncRequest.Serialize(out bs))
                    return ErrorCodes.GenericError;

            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ReceiveVoid(bs);
        }
        // specific functions
        public virtual ErrorCodes GetMachParamData(uint address, uint count, ref byte[] data)
        { return GetCommonConfigNcData(NcServerRequestType.MachParamData,
                                    address, count, ref data); }
        /// <summary>
        /// The table setters, like the getters, differ only in the request type passed to the
        /// shared helper.
        /// </summary>
        public virtual ErrorCodes SetMachParamData(uint address, uint count, byte[] data)
        { return SetCommonConfigNcData(NcServerRequestType.MachParamData,
                                    address, count, data); }
        ////////////////////////////////////////////////////////////////////////
        /// IToolTableFunctions
        ////////////////////////////////////////////////////////////////////////
        public virtual ErrorCodes GetToolTableData(uint address, uint count, ref byte[] data)
        { return GetCommonConfigNcData(NcServerRequestType.ToolTable,
                                    address, count, ref data); }
        /// <summary>
        /// Tool table write through the shared SetData path; address selects both the target
        /// position and the source offset in data.
        /// </summary>
        public virtual ErrorCodes SetToolTableData(uint address, uint count, byte[] data)
        { return SetCommonConfigNcData(NcServerRequestType.ToolTable,
                                    address, count, data); }

        /// <summary>
        /// Tool container getter and setter reuse the same shared helpers with their own request
        /// type.
        /// </summary>
        public virtual ErrorCodes GetToolContainersData(uint address, uint count, ref byte[] data)
        { return GetCommonConfigNcData(NcServerRequestType.ToolContainers,
                                    address, count, ref data); }
        public virtual ErrorCodes SetToolContainersData(uint address, uint count, byte[] data)
        { return SetCommonConfigNcData(NcServerRequestType.ToolContainers,
                                    address, count, data); }
        ////////////////////////////////////////////////////////////////////////
        /// IZeroShiftTableFunctions
        ////////////////////////////////////////////////////////////////////////
        public virtual ErrorCodes GetZeroShiftTableData(uint address, uint count, ref byte[] data)
        { return GetCommonConfigNcData(NcServerRequestType.ZeroShiftTable,
                                    address, count, ref data); }
        /// <summary>
        /// Zero shift table write through the shared SetData path.
        /// </summary>
        public virtual ErrorCodes SetZeroShiftTableData(uint address, uint count, byte[] data)
        { return SetCommonConfigNcData(NcServerRequestType.ZeroShiftTable,
                                    address, count, data); }

        ////////////////////////////////////////////////////////////////////////
        /// ICompensationsFunctions
        ////////////////////////////////////////////////////////////////////////
        public virtual ErrorCodes NcReset()
        {
            // Sent as a bare server command like SystemReset, only with the NcReset type.
            return SendServerCommand(NcServerRequestType.NcReset);
        }
        ////////////////////////////////////////////////////////////////////////
        /// IXdataFunctions
        ////////////////////////////////////////////////////////////////////////
        public virtual ErrorCodes HandleXdata(uint send_count, byte[] send_data, out byte[] rec_data, out uint rec_count)
        {
            // rec_data stays null and rec_count 0 on every error path and when the controller
            // returns no payload.
            rec_data = null;
            rec_count = 0;
            byte[] bs = null;
            byte[] recData = null;
            int pos = 0;

            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.Command;
                ncRequest.SetObjectType_Server(NcServerRequestType.NcXdata);
                // The size field is taken from send_count, not from send_data.Length, and
                // send_data is passed through unchanged.
                ncRequest.MainType.serverRequest.transferredToNcDataSize = send_count;
                ncRequest.MainType.serverRequest.transferredToNcData = send_data;
                if (!ncRequest.Serialize(out bs))
                    return ErrorCodes.GenericError;
                // 8 bytes is the smallest expected reply: a 4-byte status and a 4-byte payload
                // length.
                uint receive_size = 4 + 4;

                ErrorCodes res = SendSyncCheck(bs, out recData, (int)receive_size);
                // Any transport failure is reported as GenericError, while a nonzero status in the
                // reply is passed back as is.
                if (res != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;
                // 4 byte type
                res = (ErrorCodes)BitConverter.ToInt32(recData, pos);
                pos += 4;
                if (res != ErrorCodes.NoError)
                {
                    return res;
                }
                // rec_count is the payload length reported by the controller. When it is zero,
                // rec_data stays null and the call still returns NoError.
                rec_count = BitConverter.ToUInt32(recData, pos);
                pos += 4;
                if (rec_count <= 0)
                    return ErrorCodes.NoError;
                rec_data = new byte[rec_count];

                // buf_size is what remains after the 8-byte header. For a 20-byte reply announcing
                // 12 bytes, buf_size is 12 and the check passes; an announced 16 would fail it.
                int buf_size = recData.Length - pos;
                if (buf_size < (int)rec_count || buf_size <= 0)
                {
                    return ErrorCodes.GenericError;
                }

                Array.Copy(recData, pos, rec_data, 0, buf_size);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }
        /// <summary>
        /// Sends a Watch on NcXdata and adds dlg to ChangeXdata only after the controller
        /// acknowledges, so a refused watch leaves no handler attached.
        /// </summary>
        public virtual ErrorCodes WatchXdata(OnChangeXdata dlg)
        {
            byte[] bs = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                // Watch on NcXdata registers for change notifications; Break below removes
                // that registration.
                ncRequest.Kind = NcRequestKind.Watch;
                ncRequest.SetObjectType_Server(NcServerRequestType.NcXdata);
                if (!ncRequest.Serialize(out bs))
                    return ErrorCodes.GenericError;

                if (ReceiveVoid(bs) != ErrorCodes.NoError)
                {
                    return ErrorCodes.GenericError;
                }
                ChangeXdata += dlg;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }
        /// <summary>
        /// Sends Break on NcXdata and removes dlg from ChangeXdata only on success; if the request
        /// fails, the handler stays subscribed.
        /// </summary>
        public virtual ErrorCodes BreakWatchXdata(OnChangeXdata dlg)
        {
            byte[] bs = null;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.Break;
                ncRequest.SetObjectType_Server(NcServerRequestType.NcXdata);
                if (!ncRequest.Serialize(out bs))
                    return ErrorCodes.GenericError;

                if (ReceiveVoid(bs) != ErrorCodes.NoError)
                {
                    return ErrorCodes.GenericError;
                }
                ChangeXdata -= dlg;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes GetNcTime(out DateTime dt)
        {
            // dt starts as the PC's current local time, which is what callers get if the request
            // fails before the conversion.
            dt = DateTime.Now;
            UInt64 resTime = 0;
            byte[] bs = null;
            ErrorCodes ret = ErrorCodes.NoError;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.GetData;
                ncRequest.SetObjectType_Server(NcServerRequestType.NcTime);
                if (!ncRequest.Serialize(out bs))
                    return ErrorCodes.GenericError;

                // The controller time arrives as a 64-bit unsigned value decoded by ReceiveUInt64.
                ret = ReceiveUInt64(bs, out resTime);
                // Only the low 32 bits of the 64-bit reply are passed on as Unix seconds. The
                // conversion runs even when ret is not NoError.
                if (!TimeUtilites.UnixTimeToDateTime((uint)resTime, out dt))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            // If the conversion succeeded, the status from the exchange is what the caller gets.
            return ret;
        }

        /// <summary>
        /// Same decoding as GetNcTime, with the NcStartTime request type; the low 32 bits go to the
        /// same conversion and the exchange status is returned.
        /// </summary>
        public virtual ErrorCodes GetNcStartTime(out DateTime dt)
        {
            dt = DateTime.Now;
            UInt64 resTime = 0;
            byte[] bs = null;
            ErrorCodes ret = ErrorCodes.NoError;
            try
            {
                NcRequest ncRequest = new NcRequest();
                ncRequest.Kind = NcRequestKind.GetData;
                ncRequest.SetObjectType_Server(NcServerRequestType.NcStartTime);
                if (!ncRequest.Serialize(out bs))
                    return ErrorCodes.GenericError;

                ret = ReceiveUInt64(bs, out resTime);
                if (!TimeUtilites.UnixTimeToDateTime((uint)resTime, out dt))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ret;
        }
    }
}
