/*
 * Sends per-channel and per-axis requests to an NC controller and turns the replies into typed
 * values. Most methods fill an NcRequest with a kind (GetData, SetData, Command, Watch or Break)
 * and a channel or axis request type, serialize it to bytes, and pass the bytes to one of the
 * class's Receive helpers, which return an ErrorCodes value and, for reads, the reply. Struct
 * replies are sized with MarshalHelper.SizeOf before the call and unpacked with ByteArrayToStruct
 * after it. Each Watch and Break pair sends its request first and changes the caller's
 * subscription to the matching change event only once the send succeeded. Exceptions raised inside
 * the try blocks are logged and reported as GenericError instead of being thrown.
 */
namespace PcNcCommClient
{
    using System;
    using EvvaVo;

    public partial class AbstractCommClient : EvvaVo.AbstractServer, EvvaVo.INcFunctions, EvvaVo.ISimpleNcFunctions, EvvaVo.ISimpleSercosFunctions, EvvaVo.IXdataFunctions, EvvaVo.IMachParamFunctions, EvvaVo.ICompensationsFunctions, EvvaVo.IToolTableFunctions, EvvaVo.IZeroShiftTableFunctions, EvvaVo.ISimpleSoftPlcHandler
    {
        #region IriPlayer
        /// <summary>
        /// Sends a Break request for the channel's IPO-parameter watch. The delegate is removed
        /// from ChangeChannelIpoParams only after ReceiveVoid returns NoError, so on any failure
        /// the handler stays subscribed. A specific error code from ReceiveVoid is not passed on;
        /// it becomes GenericError.
        /// </summary>
        public virtual ErrorCodes BreakWatchChannelIpoParams(int channelNum, OnChangeIpoParams dlg)
        {
            byte[] data = null;
            try
            {
                NcRequest r = new NcRequest();
                r.Kind = NcRequestKind.Break;
                r.SetObjectType_Channel(channelNum,
                    NcChannelRequestType.ChanIpoParams);
                // Serialize reports failure by returning false rather than throwing, so every call
                // site checks it and returns GenericError before anything is sent.
                if (!r.Serialize(out data))
                { return ErrorCodes.GenericError; }
                if (this.ReceiveVoid(data) != ErrorCodes.NoError)
                { return ErrorCodes.GenericError; }
                this.ChangeChannelIpoParams -= dlg;
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }
        #endregion

        #region NcProgram workpiece

        /// <summary>
        /// Reads the channel's workpiece parameters as a fixed-layout struct. The reply length to
        /// expect comes from the marshalled size of w_params, and the reply bytes are unpacked into
        /// that struct. Errors from ReceiveNcData or from unmarshalling are returned unchanged,
        /// while serialization failures and exceptions give GenericError.
        /// </summary>
        public virtual ErrorCodes GetChannelWorkpieceParams(int channelNum, out WorkpieceParams_t w_params)
        {
            // w_params is assigned before the try, so the out value holds an instance on every
            // return path, including early error returns.
            w_params = new WorkpieceParams_t();
            ErrorCodes ret = ErrorCodes.NoError;
            byte[] bytesData = null;
            byte[] bytesNcOut = null;
            try
            {
                NcRequest r = new NcRequest();
                r.Kind = NcRequestKind.GetData;
                r.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanWorkpieceParams);

                if (!r.Serialize(out bytesData))
                {
                    return ErrorCodes.GenericError;
                }
                // SizeOf is taken from the freshly built struct, so the byte count given to
                // ReceiveNcData follows the local layout of WorkpieceParams_t.
                uint size = MarshalHelper.SizeOf(w_params);
                ret = this.ReceiveNcData(bytesData, size, out bytesNcOut);
                if (ret != ErrorCodes.NoError)
                {
                    return ret;
                }
                // Unpacking starts at offset 0 of the reply buffer, so the reply is taken to be
                // the struct alone, with no header in front of it.
                ret = MarshalHelper.ByteArrayToStruct(ref bytesNcOut, 0, ref w_params);
                if (ret != ErrorCodes.NoError)
                {
                    return ret;
                }
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Asks the controller to start reporting workpiece-parameter changes for the channel, then
        /// subscribes dlg to ChangeChannelWorkpieceParams. Calling this twice with the same
        /// delegate adds it twice, because += on a multicast delegate keeps duplicates, and each
        /// change is then delivered twice.
        /// </summary>
        public virtual ErrorCodes WatchChannelWorkpieceParams(int channelNum, OnChangeWorkpieceParams dlg)
        {
            byte[] data = null;
            try
            {
                NcRequest r = new NcRequest();
                r.Kind = NcRequestKind.Watch;
                r.SetObjectType_Channel(channelNum,
                    NcChannelRequestType.ChanWorkpieceParams);
                if (!r.Serialize(out data))
                { return ErrorCodes.GenericError; }
                if (this.ReceiveVoid(data) != ErrorCodes.NoError)
                { return ErrorCodes.GenericError; }
                // Subscription happens only after the controller accepted the Watch, so a failed
                // request leaves the event unchanged.
                this.ChangeChannelWorkpieceParams += dlg;
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Counterpart of WatchChannelWorkpieceParams: it sends a Break for the same channel
        /// request type and then removes dlg. Using -= with a delegate that was never added leaves
        /// the event as it was.
        /// </summary>
        public virtual ErrorCodes BreakWatchChannelWorkpieceParams(int channelNum, OnChangeWorkpieceParams dlg)
        {
            byte[] data = null;
            try
            {
                NcRequest r = new NcRequest();
                r.Kind = NcRequestKind.Break;
                r.SetObjectType_Channel(channelNum,
                    NcChannelRequestType.ChanWorkpieceParams);
                if (!r.Serialize(out data))
                { return ErrorCodes.GenericError; }
                if (this.ReceiveVoid(data) != ErrorCodes.NoError)
                { return ErrorCodes.GenericError; }
                this.ChangeChannelWorkpieceParams -= dlg;
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }
        #endregion

        #region NcProgram info

        /// <summary>
        /// Reads the channel's operating data the same way the workpiece reader works: the reply
        /// size comes from OperChannelData_t, the reply is unpacked from offset 0, and info is
        /// created before the try so it is never null.
        /// </summary>
        public virtual ErrorCodes GetChannelInfo(int channelNum, out OperChannelData_t info)
        {
            info = new OperChannelData_t();
            ErrorCodes ret = ErrorCodes.NoError;
            byte[] bytesData = null;
            byte[] bytesNcOut = null;
            try
            {
                NcRequest r = new NcRequest();
                r.Kind = NcRequestKind.GetData;
                r.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanGetChanInfo);
                if (!r.Serialize(out bytesData))
                {
                    return ErrorCodes.GenericError;
                }
                uint size = MarshalHelper.SizeOf(info);
                ret = this.ReceiveNcData(bytesData, size, out bytesNcOut);
                if (ret != ErrorCodes.NoError)
                {
                    return ret;
                }
                ret = MarshalHelper.ByteArrayToStruct(ref bytesNcOut, 0, ref info);
                if (ret != ErrorCodes.NoError)
                {
                    return ret;
                }
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }
        #endregion

        #region Search


        /// <summary>
        /// Reads back the channel's search state with a GetData request on ChanRunSearch, the same
        /// request type that RunSearch sends as a Command.
        /// </summary>
        public virtual ErrorCodes GetSearchData(int channelNum, out ChannelSearchData_t data)
        {
            // Unlike the workpiece and info readers, data starts as null and is created inside the
            // try, so a caller must check the returned code before using it.
            data = null;
            ErrorCodes ret = ErrorCodes.NoError;
            byte[] bytesNcOut = null;
            try
            {
                data = new ChannelSearchData_t();
                byte[] bytesData = null;
                NcRequest r = new NcRequest();
                r.Kind = NcRequestKind.GetData;
                r.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanRunSearch);
                if (!r.Serialize(out bytesData))
                {
                    return ErrorCodes.GenericError;
                }
                // The expected reply size is the marshalled size of ChannelSearchData_t, the same
                // struct type RunSearch sends.
                uint size = MarshalHelper.SizeOf(data);
                ret = this.ReceiveNcData(bytesData, size, out bytesNcOut);
                if (ret != ErrorCodes.NoError)
                {
                    return ret;
                }
                ret = MarshalHelper.ByteArrayToStruct(ref bytesNcOut, 0, ref data);
                if (ret != ErrorCodes.NoError)
                {
                    return ret;
                }
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Starts a search. It packs the strategy and file position into a ChannelSearchData_t,
        /// marshals the struct into the request payload and sends it as a Command. Marshalling
        /// errors and errors from ReceiveVoid are returned unchanged.
        /// </summary>
        public virtual ErrorCodes RunSearch(int channelNum, DRV_DATA_FPOS_T filedata, SearchStrategy strategy)
        {
            ErrorCodes ret = ErrorCodes.NoError;
            try
            {
                byte[] pReqBytes = null;

                NcRequest r = new NcRequest();
                r.Kind = NcRequestKind.Command;
                r.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanRunSearch);

                ChannelSearchData_t data = new ChannelSearchData_t();
                // The enum is cast to uint to fill the struct's 32-bit field. The cast does not
                // check the range of strategy.
                data.uint32_strategy = (uint)strategy;
                data.fpos = filedata;

                // The declared payload size and the buffer length both come from the struct's
                // uint32_size_of_struct field, so the declared length and the buffer that
                // StructToByteArray fills at offset 0 agree.
                r.MainType.channelRequest.transferredToNcDataSize = data.uint32_size_of_struct;
                r.MainType.channelRequest.transferredToNcData = new byte[data.uint32_size_of_struct];
                ret = MarshalHelper.StructToByteArray(data, ref r.MainType.channelRequest.transferredToNcData, 0);
                // A marshalling error returns here, before the request is serialized or sent.
                if (ret != ErrorCodes.NoError)
                {
                    return ret;
                }

                if (!r.Serialize(out pReqBytes))
                {
                    return ErrorCodes.GenericError;
                }
                ret = this.ReceiveVoid(pReqBytes);
                if (ret != ErrorCodes.NoError)
                {
                    return ret;
                }
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        #endregion

        #region Stop

        /// <summary>
        /// Overload that discards the version number reported along with the flag.
        /// </summary>
        public virtual ErrorCodes GetChannelFeedStop(int channelNum, out bool stop)
        {
            int s = 0;
            return this.GetChannelFeedStop(channelNum, out stop, out s);
        }
        /// <summary>
        /// Reads the feed-stop flag together with a version number reported for it. The reply is an
        /// integer: 0 gives stop = false and any other value gives true, so 1 and -1 both mean
        /// stopped. The flag is set only on success, so on every error path stop stays false.
        /// </summary>
        public virtual ErrorCodes GetChannelFeedStop(int channelNum, out bool stop, out int version)
        {
            stop = false;
            int s = 0;
            version = 0;
            byte[] bytes = null;
            try
            {
                NcRequest r = new NcRequest();
                r.Kind = NcRequestKind.GetData;
                r.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanFeedStop);
                if (!r.Serialize(out bytes))
                {
                    return ErrorCodes.GenericError;
                }
                // ReceiveIntDataVers supplies both the raw value s and version. version is
                // assigned by that call, so after an error it holds whatever the call left in it.
                ErrorCodes result_code = this.ReceiveIntDataVers(bytes, out s, out version);
                if (result_code == ErrorCodes.NoError)
                {
                    if (s == 0)
                    {
                        stop = false;
                    }
                    else
                    {
                        stop = true;
                    }
                }
                else
                {
                    return result_code;
                }
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }
        /// <summary>
        /// Sets or clears feed stop for a channel. The bool is sent as a 4-byte unsigned integer, 1
        /// for true and 0 for false, and forms the whole payload of a SetData request. The send
        /// happens after the try, and its result code is returned as it is.
        /// </summary>
        public virtual ErrorCodes SetChannelFeedStop(int channelNum, bool stop)
        {
            byte[] pReqBytes = null;
            uint bstop = 0;
            if (stop)
            {
                bstop = 1;
            }
            try
            {
                NcRequest r = new NcRequest();
                r.Kind = NcRequestKind.SetData;
                // Here the result of SetObjectType_Channel is checked. If it returns false, the
                // method gives GenericError before building a payload.
                if (!r.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanFeedStop))
                { return ErrorCodes.GenericError; }

                // BitConverter.GetBytes on a uint yields 4 bytes in the platform's byte order. The
                // size field set next has to equal that length.
                r.MainType.channelRequest.transferredToNcData = BitConverter.GetBytes(bstop);
                r.MainType.channelRequest.transferredToNcDataSize = sizeof(uint);

                if (!r.Serialize(out pReqBytes))
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return this.ReceiveVoid(pReqBytes);
        }
        /// <summary>
        /// Starts a feed-stop watch on the channel and subscribes dlg to ChangeChannelFeedStop only
        /// after the controller accepted the Watch request.
        /// </summary>
        public virtual ErrorCodes WatchChanFeedStop(int channelNum, OnChangeChannelBoolData dlg)
        {
            byte[] data = null;
            try
            {
                NcRequest r = new NcRequest();
                r.Kind = NcRequestKind.Watch;
                r.SetObjectType_Channel(channelNum,
                    NcChannelRequestType.ChanFeedStop);
                if (!r.Serialize(out data))
                { return ErrorCodes.GenericError; }
                if (this.ReceiveVoid(data) != ErrorCodes.NoError)
                { return ErrorCodes.GenericError; }
                this.ChangeChannelFeedStop += dlg;
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }
        /// <summary>
        /// Sends a Break for the feed-stop watch, then removes dlg. On failure the handler stays
        /// subscribed and the result is GenericError.
        /// </summary>
        public virtual ErrorCodes BreakWatchChanFeedStop(int channelNum, OnChangeChannelBoolData dlg)
        {
            byte[] data = null;
            try
            {
                NcRequest r = new NcRequest();
                r.Kind = NcRequestKind.Break;
                r.SetObjectType_Channel(channelNum,
                    NcChannelRequestType.ChanFeedStop);
                if (!r.Serialize(out data))
                { return ErrorCodes.GenericError; }
                if (this.ReceiveVoid(data) != ErrorCodes.NoError)
                { return ErrorCodes.GenericError; }
                this.ChangeChannelFeedStop -= dlg;
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }
        #endregion

        #region m-функция

        /// <summary>
        /// Overload that drops the version. Both out values are assigned by the three-argument
        /// call, so the -1 set here is replaced.
        /// </summary>
        public virtual ErrorCodes GetChannelHandledMFuncNum(int channelNum, out int m_func_num)
        {
            m_func_num = -1;
            int version = 0;
            return GetChannelHandledMFuncNum(channelNum, out m_func_num, out version);
        }
        /// <summary>
        /// Reads the number of the M function the channel is handling. The result code of
        /// ReceiveIntDataVers is returned directly. Because m_func_num and version are passed
        /// straight through as out arguments, after the call they hold what that helper assigned,
        /// not the -1 and 0 set at the top.
        /// </summary>
        public virtual ErrorCodes GetChannelHandledMFuncNum(int channelNum, out int m_func_num, out int version)
        {
            m_func_num = -1;
            version = 0;
            byte[] bytes = null;
            try
            {
                NcRequest r = new NcRequest();
                r.Kind = NcRequestKind.GetData;
                r.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanHandledMFunc);
                if (!r.Serialize(out bytes))
                {
                    return ErrorCodes.GenericError;
                }
                return this.ReceiveIntDataVers(bytes, out m_func_num, out version);
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
        }
        /// <summary>
        /// Starts a watch on the handled M-function number and adds dlg to
        /// ChangeChannelHandledMFuncNum only after the controller accepted the request.
        /// </summary>
        public virtual ErrorCodes WatchChanHandledMFuncNum(int channelNum, OnChangeChannelIntData dlg)
        {
            byte[] data = null;
            try
            {
                NcRequest r = new NcRequest();
                r.Kind = NcRequestKind.Watch;
                r.SetObjectType_Channel(channelNum,
                    NcChannelRequestType.ChanHandledMFunc);
                if (!r.Serialize(out data))
                { return ErrorCodes.GenericError; }
                if (this.ReceiveVoid(data) != ErrorCodes.NoError)
                { return ErrorCodes.GenericError; }
                this.ChangeChannelHandledMFuncNum += dlg;
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }
        /// <summary>
        /// Ends the handled-M-function watch. dlg is removed only when the Break request succeeds.
        /// </summary>
        public virtual ErrorCodes BreakWatchChanHandledMFuncNum(int channelNum, OnChangeChannelIntData dlg)
        {
            byte[] data = null;
            try
            {
                NcRequest r = new NcRequest();
                r.Kind = NcRequestKind.Break;
                r.SetObjectType_Channel(channelNum,
                    NcChannelRequestType.ChanHandledMFunc);
                if (!r.Serialize(out data))
                { return ErrorCodes.GenericError; }
                if (this.ReceiveVoid(data) != ErrorCodes.NoError)
                { return ErrorCodes.GenericError; }
                this.ChangeChannelHandledMFuncNum -= dlg;
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        #endregion
        
        #region MDI

        /// <summary>
        /// Only building the request is inside the try. ReceiveFilename reads the reply outside it,
        /// and its code and filename are returned unchanged; before that, filename starts as an
        /// empty string.
        /// </summary>
        public virtual ErrorCodes GetMdiFilename(int channelNum, out string filename)
        {
            filename = "";
            byte[] bytes = null;
            try
            {
                NcRequest r = new NcRequest();
                r.Kind = NcRequestKind.GetData;
                r.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanMdiFilename);
                if (!r.Serialize(out bytes))
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return this.ReceiveFilename(bytes, out filename);
        }
        #endregion

        #region Handwheel

        /// <summary>
        /// Reads the data of one handwheel of the channel. The handwheel index is the only payload,
        /// so each request returns one ChannelHandwheel_t struct. hwlData is null until it is
        /// created inside the try.
        /// </summary>
        public virtual ErrorCodes GetChannelHandwheelData(int channelNum, uint handwheel_index, out ChannelHandwheel_t hwlData)
        {
            hwlData = null;
            ErrorCodes ret = ErrorCodes.NoError;
            byte[] bytesNcOut = null;
            try
            {
                hwlData = new ChannelHandwheel_t();

                byte[] bytesData = null;
                NcRequest r = new NcRequest();
                r.Kind = NcRequestKind.GetData;
                r.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanHandwheelData);
                // The index is sent as 4 bytes with a matching size field, the same shape the
                // sync-variable readers use for their index.
                r.MainType.channelRequest.transferredToNcData = BitConverter.GetBytes(handwheel_index);
                r.MainType.channelRequest.transferredToNcDataSize = sizeof(uint);

                if (!r.Serialize(out bytesData))
                {
                    return ErrorCodes.GenericError;
                }
                uint size = MarshalHelper.SizeOf(hwlData);
                ret = this.ReceiveNcData(bytesData, size, out bytesNcOut);
                if (ret != ErrorCodes.NoError)
                {
                    return ret;
                }
                ret = MarshalHelper.ByteArrayToStruct(ref bytesNcOut, 0, ref hwlData);
                if (ret != ErrorCodes.NoError)
                {
                    return ret;
                }
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Writes one property of one handwheel. The payload is a record made of a 4-byte handwheel
        /// index, a 1-byte property code, a 4-byte value length and then the value bytes.
        /// SIZE_OF_INDEX_AND_TYPE is the 9 bytes of those three header fields. value must be boxed
        /// as the exact type its case unboxes to; otherwise the cast throws and the method returns
        /// GenericError.
        /// </summary>
        public virtual ErrorCodes SetChannelHandwheelData(int channelNum, uint handwheel_index, ChanHandwheelProperty property, object value)
        {
            const uint SIZE_OF_INDEX_AND_TYPE = 9;
            byte[] pReqBytes = null;
            try
            {
                NcRequest r = new NcRequest();
                r.Kind = NcRequestKind.SetData;
                if (!r.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanHandwheelData))
                { return ErrorCodes.GenericError; }

                uint data_size = SIZE_OF_INDEX_AND_TYPE;
                byte[] pData = new byte[0];
                switch (property)
                {
                    // Each flag property sends a single byte, 1 for true and 0 for false, so the
                    // whole record is 9 + 1 = 10 bytes. value must be a boxed bool.
                    case ChanHandwheelProperty.Enabled:
                    case ChanHandwheelProperty.Present:
                    case ChanHandwheelProperty.Remote_Active:
                    case ChanHandwheelProperty.Active:
                    case ChanHandwheelProperty.Jog_cont:
                    case ChanHandwheelProperty.Jog_rapid:
                    case ChanHandwheelProperty.Jog_var:
                        byte bval = ((bool)value) ? (byte)1 : (byte)0;
                        pData = new byte[] { bval };
                        data_size += 1;
                        break;

                    case ChanHandwheelProperty.Chan_ax_num:
                        // value must be a boxed byte (unboxing an int here throws). It is widened
                        // to a 2-byte short, so the payload for Chan_ax_num is 2 bytes.
                        pData = BitConverter.GetBytes((short)((byte)value));
                        data_size += 2;
                        break;

                    // FullStruct sends the whole marshalled struct. The buffer size, the length
                    // field and data_size all come from MarshalHelper.SizeOf(value), so for a
                    // 40-byte struct the record would be 49 bytes.
                    case ChanHandwheelProperty.FullStruct:
                        pData = new byte[MarshalHelper.SizeOf(value)];
                        MarshalHelper.StructToByteArray(value, ref pData, 0);
                        data_size += MarshalHelper.SizeOf(value);
                        break;

                    // Jog_mult needs a boxed uint; its 4 bytes give a 13-byte record.
                    case ChanHandwheelProperty.Jog_mult:
                        pData = BitConverter.GetBytes((uint)value);
                        data_size += 4;
                        break;

                    // Any other property code returns GenericError here, before a request is
                    // serialized or sent.
                    default:
                        return ErrorCodes.GenericError;
                }

                // In every accepted case data_size equals 9 + pData.Length, so this buffer holds
                // the header and the value with no spare bytes.
                byte[] mydata = new byte[data_size];
                uint offset = 0;

                // The header fields are written in a fixed order, and offset moves past each one:
                // the index at byte 0, the property code at byte 4, the length at byte 5 and the
                // value from byte 9.
                Array.Copy(BitConverter.GetBytes(handwheel_index), 0, mydata, offset, sizeof(uint));
                offset += sizeof(uint);
                // Only the first byte of the 2-byte short is copied, so the property code fills
                // one byte; on little-endian platforms this is the low byte.
                Array.Copy(BitConverter.GetBytes((short)property), 0, mydata, offset, sizeof(byte));
                offset += sizeof(byte);
                // The length field holds pData.Length, the size of the value bytes only. Example:
                // for Jog_mult it is 4 and the whole buffer is 9 + 4 = 13 bytes.
                Array.Copy(BitConverter.GetBytes((uint)pData.Length), 0, mydata, offset, sizeof(uint));
                offset += sizeof(uint);
                Array.Copy(pData, 0, mydata, offset, pData.Length);

                // The record becomes the request payload, and its declared size is data_size,
                // which matches mydata.Length.
                r.MainType.channelRequest.transferredToNcData = mydata;
                r.MainType.channelRequest.transferredToNcDataSize = data_size;

                if (!r.Serialize(out pReqBytes))
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            // The reply is read outside the try, as in SetChannelFeedStop, and its code is
            // returned as it is.
            return this.ReceiveVoid(pReqBytes);
        }
        /// <summary>
        /// Starts a handwheel-data watch on the channel and adds dlg to ChangeChannelHandwheelData
        /// once the Watch request succeeds.
        /// </summary>
        public virtual ErrorCodes WatchChanHandwheelData(int channelNum, OnChangeChannelHandwheelData dlg)
        {
            byte[] data = null;
            try
            {
                NcRequest r = new NcRequest();
                r.Kind = NcRequestKind.Watch;
                r.SetObjectType_Channel(channelNum,
                    NcChannelRequestType.ChanHandwheelData);
                if (!r.Serialize(out data))
                { return ErrorCodes.GenericError; }
                if (this.ReceiveVoid(data) != ErrorCodes.NoError)
                { return ErrorCodes.GenericError; }
                this.ChangeChannelHandwheelData += dlg;
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }
        /// <summary>
        /// Ends the handwheel-data watch. dlg is removed only after the Break request succeeds.
        /// </summary>
        public virtual ErrorCodes BreakWatchChanHandwheelData(int channelNum, OnChangeChannelHandwheelData dlg)
        {
            byte[] data = null;
            try
            {
                NcRequest r = new NcRequest();
                r.Kind = NcRequestKind.Break;
                r.SetObjectType_Channel(channelNum,
                    NcChannelRequestType.ChanHandwheelData);
                if (!r.Serialize(out data))
                { return ErrorCodes.GenericError; }
                if (this.ReceiveVoid(data) != ErrorCodes.NoError)
                { return ErrorCodes.GenericError; }
                this.ChangeChannelHandwheelData -= dlg;
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }
        #endregion

        #region Channel Vars

        /// <summary>
        /// Reads one double synchronization variable of the channel. The index is sent as a 4-byte
        /// uint, so a negative index wraps around; for example, -1 is sent as 4294967295.
        /// </summary>
        public virtual ErrorCodes GetChanDblSyncVar(int channelNum, int index, out double value)
        {
            value = 0.0;
            ErrorCodes ret = ErrorCodes.NoError;
            try
            {
                byte[] pReqBytes = null;
                NcRequest r = new NcRequest();
                r.Kind = NcRequestKind.GetData;
                r.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanDblSyncVar);
                r.MainType.channelRequest.transferredToNcData = BitConverter.GetBytes((uint)index);
                r.MainType.channelRequest.transferredToNcDataSize = sizeof(uint);

                if (!r.Serialize(out pReqBytes))
                {
                    return ErrorCodes.GenericError;
                }
                // The reply is read as a double. On error, value holds whatever ReceiveDoubleData
                // assigned and the code is returned.
                ret = this.ReceiveDoubleData(pReqBytes, out value);
                if (ret != ErrorCodes.NoError)
                {
                    return ret;
                }
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Writes a double synchronization variable and reads the controller's reply back into
        /// value. This is why value is passed by ref: after a successful call it holds the value
        /// the controller returned, which need not equal the one that was sent.
        /// </summary>
        public virtual ErrorCodes SetChanDblSyncVar(int channelNum, int index, ref double value)
        {
            ErrorCodes ret = ErrorCodes.NoError;
            try
            {
                byte[] pReqBytes = null;
                NcRequest r = new NcRequest();
                r.Kind = NcRequestKind.SetData;
                r.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanDblSyncVar);
                using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                {
                    // The size counter is reset to 0 and then increased with each write, so it
                    // always equals the number of bytes in the stream; here that is 4 + 8 = 12.
                    r.MainType.channelRequest.transferredToNcDataSize = 0;

                    stream.Write(BitConverter.GetBytes((uint)index), 0, sizeof(uint));
                    r.MainType.channelRequest.transferredToNcDataSize += sizeof(uint);

                    // BitConverter writes the double as its 8 IEEE 754 bytes in platform byte
                    // order, right after the 4-byte index.
                    stream.Write(BitConverter.GetBytes(value), 0, sizeof(double));
                    r.MainType.channelRequest.transferredToNcDataSize += sizeof(double);

                    r.MainType.channelRequest.transferredToNcData = stream.ToArray();
                }
                if (!r.Serialize(out pReqBytes))
                {
                    return ErrorCodes.GenericError;
                }
                // The same request serves as both write and read: the reply is parsed as a double
                // and overwrites the caller's value.
                ret = this.ReceiveDoubleData(pReqBytes, out value);
                if (ret != ErrorCodes.NoError)
                {
                    return ret;
                }
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Same request shape as GetChanDblSyncVar, with a 4-byte index as the payload, but for
        /// ChanIntSyncVar; the reply is read as a 64-bit integer.
        /// </summary>
        public virtual ErrorCodes GetChanIntSyncVar(int channelNum, int index, out long value)
        {
            value = 0;
            ErrorCodes ret = ErrorCodes.NoError;
            try
            {
                byte[] pReqBytes = null;
                NcRequest r = new NcRequest();
                r.Kind = NcRequestKind.GetData;
                r.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanIntSyncVar);
                r.MainType.channelRequest.transferredToNcData = BitConverter.GetBytes((uint)index);
                r.MainType.channelRequest.transferredToNcDataSize = sizeof(uint);

                if (!r.Serialize(out pReqBytes))
                {
                    return ErrorCodes.GenericError;
                }
                ret = this.ReceiveInt64Data(pReqBytes, out value);
                if (ret != ErrorCodes.NoError)
                {
                    return ret;
                }
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Writes a 64-bit integer synchronization variable. The payload is the 4-byte index
        /// followed by the 8-byte long, 12 bytes in all, and the reply read by ReceiveInt64Data
        /// overwrites value, as in the double variant.
        /// </summary>
        public virtual ErrorCodes SetChanIntSyncVar(int channelNum, int index, ref long value)
        {
            ErrorCodes ret = ErrorCodes.NoError;
            try
            {
                byte[] pReqBytes = null;
                NcRequest r = new NcRequest();
                r.Kind = NcRequestKind.SetData;
                r.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanIntSyncVar);

                using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
                {
                    r.MainType.channelRequest.transferredToNcDataSize = 0;

                    stream.Write(BitConverter.GetBytes((uint)index), 0, sizeof(uint));
                    r.MainType.channelRequest.transferredToNcDataSize += sizeof(uint);

                    stream.Write(BitConverter.GetBytes(value), 0, sizeof(long));
                    r.MainType.channelRequest.transferredToNcDataSize += sizeof(long);

                    r.MainType.channelRequest.transferredToNcData = stream.ToArray();
                }
                if (!r.Serialize(out pReqBytes))
                {
                    return ErrorCodes.GenericError;
                }
                ret = this.ReceiveInt64Data(pReqBytes, out value);
                if (ret != ErrorCodes.NoError)
                {
                    return ret;
                }
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }
        #endregion

        #region Tool params

        /// <summary>
        /// Reads the channel's active tool parameters. is_tool_active is set to true whenever the
        /// struct was received and unpacked without error, and it is false on every error path. No
        /// field of tparams is used to decide it.
        /// </summary>
        public virtual ErrorCodes GetChannelToolParams(int channelNum, out bool is_tool_active, out ToolParam_t tparams)
        {
            tparams = new ToolParam_t();
            is_tool_active = false;
            ErrorCodes ret = ErrorCodes.NoError;
            byte[] bytesData = null;
            byte[] bytesNcOut = null;
            try
            {
                NcRequest r = new NcRequest();
                r.Kind = NcRequestKind.GetData;
                r.SetObjectType_Channel(channelNum,
                    NcChannelRequestType.ChanToolData);

                if (!r.Serialize(out bytesData))
                {
                    return ErrorCodes.GenericError;
                }
                uint size = MarshalHelper.SizeOf(tparams);
                ret = this.ReceiveNcData(bytesData, size, out bytesNcOut);
                if (ret != ErrorCodes.NoError)
                {
                    return ret;
                }
                ret = MarshalHelper.ByteArrayToStruct(ref bytesNcOut, 0, ref tparams);
                if (ret != ErrorCodes.NoError)
                {
                    return ret;
                }
                // Reached only after both ReceiveNcData and ByteArrayToStruct returned NoError.
                is_tool_active = true;
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        #endregion

        #region Axes

        /// <summary>
        /// Axis requests use SetObjectType_Axis with an axis index instead of a channel number. The
        /// name is decoded as UTF-16 by ReceiveStringDataUTF16 outside the try, and its code and
        /// string are returned unchanged.
        /// </summary>
        public virtual ErrorCodes GetAxisName(int axisIndex, out string name)
        {
            name = "";
            byte[] bytes = null;
            try
            {
                NcRequest r = new NcRequest();
                r.Kind = NcRequestKind.GetData;
                r.SetObjectType_Axis(axisIndex, NcAxisRequestType.AxisName);
                if (!r.Serialize(out bytes))
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return this.ReceiveStringDataUTF16(bytes, out name);
        }

        /// <summary>
        /// Reads the axis type as an integer and casts it to CommonAxisType.
        /// </summary>
        public virtual ErrorCodes GetAxisType(int axisIndex, out CommonAxisType type)
        {
            type = 0;
            byte[] bytes = null;
            try
            {
                NcRequest r = new NcRequest();
                r.Kind = NcRequestKind.GetData;
                r.SetObjectType_Axis(axisIndex, NcAxisRequestType.AxisType);
                if (!r.Serialize(out bytes))
                {
                    return ErrorCodes.GenericError;
                }
                int val = 0;
                ErrorCodes res = this.ReceiveIntData(bytes, out val);
                // The cast is applied even when ReceiveIntData failed, and C# accepts any integer
                // here, including values with no named member, so callers should check the
                // returned code before trusting type.
                type = (CommonAxisType)val;
                return res;
            }
            catch (Exception e)
            {
                EvvaVo.Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
        }

        /// <summary>
        /// Convenience overload that discards the version number returned by the three-argument
        /// GetAxisMotionType.
        /// </summary>
        public virtual ErrorCodes GetAxisMotionType(int axisIndex, out CommonMotionType type)
        {
            int version = 0;
            return GetAxisMotionType(axisIndex, out type, out version);
        }
        #endregion

    }
}
