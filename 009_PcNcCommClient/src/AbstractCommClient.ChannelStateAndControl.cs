using EvvaVo;
using System;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace PcNcCommClient
{
    #region Class AbstractCommClient

    public partial class AbstractCommClient : AbstractServer, 
        INcFunctions, ISimpleNcFunctions, ISimpleSercosFunctions, IXdataFunctions, IMachParamFunctions, ICompensationsFunctions, IToolTableFunctions, IZeroShiftTableFunctions, 
        ISimpleSoftPlcHandler
    {
        #region INcFunctions

        // INcFunctions - Get the path, level and version of the NC program that is being handled in channel 'channelNum'
        public virtual ErrorCodes GetFilePosition(int channelNum, out string filename, out int filepos, out int level, out int subprog_version, out int version)
        {
            // These sentinels (-1 for position, level and subprogram version, and an empty name)
            // are what the caller sees when the request cannot be built.
            filename = "";
            filepos = -1;
            level = -1;
            subprog_version = -1;
            version = 0;
            byte[] reqData = null;

            // Create the nc-request for file-position
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.GetData
                };
                // The same ChanFilePos channel type serves for read, write, watch and release.
                // Only Kind tells them apart.
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanFilePos);
                if (!ncrequest.Serialize(out reqData))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                // Exceptions while building or serializing the request are logged and turned into
                // GenericError. No request is sent in that case.
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // rcv answer and parse it according to return type
            return ReceiveFilePosData(reqData, out filename, out filepos, out level, out subprog_version, out version);
        }
        /// <summary>
        /// This is the overload without the version. The version is fetched and then dropped.
        /// </summary>
        public virtual ErrorCodes GetFilePosition(int channelNum, out string filename, out int filepos, out int level, out int subprog_version)
        {
            int version = 0;
            return GetFilePosition(channelNum, out filename, out filepos, out level, out subprog_version, out version);
        }

        // INcFunctions - Get total number of NC program levels that are being handled in channel 'channelNum'
        public virtual ErrorCodes GetProgramsCount(int channelNum, out int count)
        {
            // count stays 0 if the request cannot be built.
            count = 0;
            byte[] reqData = null;

            // Create the nc-request for file-count
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.GetData
                };
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanProgFileCount);
                if (!ncrequest.Serialize(out reqData))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // rcv answer and parse it according to return type
            return ReceiveIntData(reqData, out count);
        }

        // INcFunctions - Get filename of NC program with index 'level_index' that is being handled in channel 'channelNum'
        public virtual ErrorCodes GetProgramFilename(int channelNum, int level_index, out string filename)
        {
            filename = "";
            // A negative level index is refused locally and no request is sent.
            if (level_index < 0)
                return ErrorCodes.GenericError;

            byte[] reqData = null;

            // Create the nc-request for filename by level
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.GetData
                };
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanProgFileAt);
                // The level index is sent as a 4-byte integer, which is why the size below is 4.
                ncrequest.MainType.channelRequest.transferredToNcData = BitConverter.GetBytes(level_index);
                ncrequest.MainType.channelRequest.transferredToNcDataSize = 4;   // length of bytestream above

                if (!ncrequest.Serialize(out reqData))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // rcv answer and parse it according to return type
            return ReceiveFilename(reqData, out filename);
        }


        // INcFunctions - Set the path and level of the NC program that will be handled in channel 'channelNum' next time
        public virtual ErrorCodes ExternalSetFilePosition(int channelNum, string filename, int filepos, int level)
        {
            // The payload is filepos (4 bytes), level (4 bytes), the filename length in bytes (4
            // bytes), then the UTF-16 filename. For "AB" that is 4 + 4 + 4 + 4 = 16 bytes. The
            // byte count is taken once here so that the length field and the bytes written later
            // agree.
            byte[] ncrequestbytes = null;

            int filenameBytesCount = Encoding.Unicode.GetByteCount(filename);

            // Create the nc-request for file-set
            try
            {
                // Kind Wr with ChanFilePos writes the position that the channel will use next,
                // not the one it is running now.
                NcRequest ncrequest = new NcRequest();
                ncrequest.Kind = NcRequestKind.SetData;
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanFilePos);

                using (MemoryStream reqMem = new MemoryStream())
                {
                    // transferredToNcDataSize is built up alongside each Write so that it always
                    // equals the stream length. Any new field must bump both.
                    ncrequest.MainType.channelRequest.transferredToNcDataSize = 0;

                    // filepos
                    reqMem.Write(BitConverter.GetBytes(filepos), 0, 4);    // filepos;
                    ncrequest.MainType.channelRequest.transferredToNcDataSize += 4;

                    // level
                    reqMem.Write(BitConverter.GetBytes(level), 0, 4);    // level;
                    ncrequest.MainType.channelRequest.transferredToNcDataSize += 4;

                    // filename
                    reqMem.Write(BitConverter.GetBytes(filenameBytesCount), 0, 4);    // filename length in bytes
                    ncrequest.MainType.channelRequest.transferredToNcDataSize += 4;

                    // An empty filename still sends its zero length field, giving a 12-byte
                    // payload and no name bytes.
                    if (filenameBytesCount > 0)
                        reqMem.Write(Encoding.Unicode.GetBytes(filename), 0, filenameBytesCount);    // filename itself
                    // This adds zero when the filename is empty, so the size stays equal to the
                    // bytes written.
                    ncrequest.MainType.channelRequest.transferredToNcDataSize += (uint)filenameBytesCount;

                    ncrequest.MainType.channelRequest.transferredToNcData = reqMem.ToArray();
                }

                if (!ncrequest.Serialize(out ncrequestbytes))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // receive answer and parse it according to return type
            return ReceiveVoid(ncrequestbytes);
        }

        #endregion


        #region ISimpleNcFunctions

        //ISimpleNcFunctions - Get information about state of the channel 'channelNum'
        public virtual ErrorCodes GetChannelMHS(int channelNum, out drv_channel_MHS cmhs)
        {
            // The delegating overload fetches the version and then drops it.
            cmhs = 0;
            int version = 0;
            return GetChannelMHS(channelNum, out cmhs, out version);
        }
        //ISimpleNcFunctions - Get information about state and version of the channel 'channelNum'
        public virtual ErrorCodes GetChannelMHS(int channelNum, out drv_channel_MHS cmhs, out int version)
        {
            cmhs = 0;
            version = 0;
            byte[] reqData = null;

            // create the nc-request for get MHS
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.GetData
                };
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanMHS);
                if (!ncrequest.Serialize(out reqData))
                    return ErrorCodes.GenericError;

                int cmhs_num = 0;
                // cmhs is assigned from cmhs_num whatever errcode says, so a caller must check the
                // returned code before trusting cmhs.
                ErrorCodes errcode = ReceiveIntDataVers(reqData, out cmhs_num, out version);
                // The cast does not check the range, so a number outside the defined
                // drv_channel_MHS values passes through as it is.
                cmhs = (drv_channel_MHS)cmhs_num;
                return errcode;

            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
        }

        // ISimpleNcFunctions - Watch and manage the information about state of the channel 'channelNum'
        public virtual ErrorCodes WatchChanMHS(int channelNum, OnChangeChannelMHS dlg)
        {
            byte[] reqData = null;

            // create the nc-request for watch MHS
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.Watch
                };
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanMHS);
                if (!ncrequest.Serialize(out reqData))
                    return ErrorCodes.GenericError;

                // The delegate is bound only after the controller has accepted the watch request.
                // A refused request leaves no handler attached. Any code other than NoError is
                // reported as GenericError.
                if (ReceiveVoid(reqData) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;

                // Bind the given delegate
                ChangeChannelMHS += dlg;
                return ErrorCodes.NoError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
        }
        // ISimpleNcFunctions - Stop watching the information about state of the channel 'channelNum'
        public virtual ErrorCodes BreakWatchChanMHS(int channelNum, OnChangeChannelMHS dlg)
        {
            byte[] reqData = null;

            // create the nc-request to release watch of MHS
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.Break
                };
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanMHS);
                if (!ncrequest.Serialize(out reqData))
                    return ErrorCodes.GenericError;

                // If the release fails, the delegate stays bound and the method returns
                // GenericError, so local and remote watch state remain matched.
                if (ReceiveVoid(reqData) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;

                // Unbind the given delegate
                ChangeChannelMHS -= dlg;
                return ErrorCodes.NoError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
        }

        // ISimpleNcFunctions - Get the current state of the channel 'channelNum'
        public virtual ErrorCodes GetChannelState(int channelNum, out ChannelStates state)
        {
            state = ChannelStates.Unknown;
            int version = 0;
            return GetChannelState(channelNum, out state, out version);
        }
        // ISimpleNcFunctions - Get the current state and version of the channel 'channelNum'
        public virtual ErrorCodes GetChannelState(int channelNum, out ChannelStates state, out int version)
        {
            state = ChannelStates.Unknown;
            // version stays 0 if the request cannot be built.
            version = 0;
            byte[] reqData = null;

            // create the nc-request for get channel state
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.GetData
                };
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanState);
                if (!ncrequest.Serialize(out reqData))
                    return ErrorCodes.GenericError;

                int state_num = 0;
                // As in GetChannelMHS, state is assigned even when errcode reports failure, and
                // the cast does not check the range.
                ErrorCodes errcode = ReceiveIntDataVers(reqData, out state_num, out version);
                state = (ChannelStates)state_num;
                return errcode;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
        }
        // ISimpleNcFunctions - Watch and manage the current state of the channel 'channelNum'
        public virtual ErrorCodes WatchChanState(int channelNum, OnChangeChannelState dlg)
        {
            byte[] reqData = null;

            // create the nc-request to watch state
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.Watch
                };
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanState);
                if (!ncrequest.Serialize(out reqData))
                    return ErrorCodes.GenericError;

                if (ReceiveVoid(reqData) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;

                // Bind the given delegate
                ChangeChannelState += dlg;
                return ErrorCodes.NoError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
        }
        // ISimpleNcFunctions - Stop watching the current state of the channel 'channelNum'
        public virtual ErrorCodes BreakWatchChanState(int channelNum, OnChangeChannelState dlg)
        {
            byte[] reqData = null;

            // create the nc-request to release watch of state
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.Break
                };
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanState);
                if (!ncrequest.Serialize(out reqData))
                    return ErrorCodes.GenericError;

                if (ReceiveVoid(reqData) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;

                // Unbind the given delegate
                ChangeChannelState -= dlg;
                return ErrorCodes.NoError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
        }

        // ISimpleNcFunctions - Write the new state of the channel 'channelNum'
        public virtual ErrorCodes SetChannelState(int channelNum, ChannelStates state)
        {
            byte[] ncrequestbytes = null;

            // create the nc-request for write state
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.SetData
                };
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanState);

                // The state enum is sent as a 4-byte unsigned value.
                ncrequest.MainType.channelRequest.transferredToNcData = BitConverter.GetBytes((UInt32)state);
                ncrequest.MainType.channelRequest.transferredToNcDataSize = 4;

                if (!ncrequest.Serialize(out ncrequestbytes))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // receive answer and parse it according to return type
            return ReceiveVoid(ncrequestbytes);
        }

        // ISimpleNcFunctions - Write the new mode of the channel 'channelNum'
        public virtual ErrorCodes SetChannelMode(int channelNum, ChannelModes mode)
        {
            byte[] ncrequestbytes = null;

            // create the nc-request for write mode
            try
            {
                NcRequest ncrequest = new NcRequest();
                ncrequest.Kind = NcRequestKind.SetData;
                // If the channel target cannot be set, the request is dropped before anything is
                // serialized or sent.
                if (!ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanMode))
                    return ErrorCodes.GenericError;

                // The mode enum is sent as 4 bytes, the same as the state.
                ncrequest.MainType.channelRequest.transferredToNcData = BitConverter.GetBytes((UInt32)mode);
                ncrequest.MainType.channelRequest.transferredToNcDataSize = 4;

                if (!ncrequest.Serialize(out ncrequestbytes))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // receive answer and parse it according to return type
            return ReceiveVoid(ncrequestbytes);
        }

        // ISimpleNcFunctions - Get the current mode of the channel 'channelNum' and the version of this value
        public virtual ErrorCodes GetChannelMode(int channelNum, out ChannelModes mode, out int version)
        {
            mode = 0;
            version = 0;
            byte[] reqData = null;

            // create the nc-request for get channel mode
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.GetData
                };
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanMode);
                if (!ncrequest.Serialize(out reqData))
                    return ErrorCodes.GenericError;

                int iMode = 0;
                // mode is cast from the received integer with no range check and is set regardless
                // of errcode.
                ErrorCodes errcode = ReceiveIntDataVers(reqData, out iMode, out version);
                mode = (ChannelModes)iMode;
                return errcode;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
        }
        // ISimpleNcFunctions - Get the current mode of the channel 'channelNum'
        public virtual ErrorCodes GetChannelMode(int channelNum, out ChannelModes mode)
        {
            int version = 0;
            return GetChannelMode(channelNum, out mode, out version);
        }

        // ISimpleNcFunctions - Watch and manage the current mode of the channel 'channelNum'
        public virtual ErrorCodes WatchChanMode(int channelNum, OnChangeChannelMode dlg)
        {
            byte[] reqData = null;

            // create the nc-request for watch mode
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.Watch
                };
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanMode);
                if (!ncrequest.Serialize(out reqData))
                    return ErrorCodes.GenericError;

                if (ReceiveVoid(reqData) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;

                // Bind the given delegate
                ChangeChannelMode += dlg;
                return ErrorCodes.NoError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
        }
        // ISimpleNcFunctions - Stop watching the current mode of the channel 'channelNum'
        public virtual ErrorCodes BreakWatchChanMode(int channelNum, OnChangeChannelMode dlg)
        {
            byte[] reqData = null;

            // create the nc-request to release watch of mode
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.Break
                };
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanMode);
                if (!ncrequest.Serialize(out reqData))
                    return ErrorCodes.GenericError;

                if (ReceiveVoid(reqData) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;

                // Unbind the given delegate
                ChangeChannelMode -= dlg;
                return ErrorCodes.NoError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
        }

        // ISimpleNcFunctions - Get the active channel of the control panel
        public virtual ErrorCodes GetNcPanelActChannel(out int channelNum)
        {
            int version = 0;
            return GetNcPanelActChannel(out channelNum, out version);
        }
        // ISimpleNcFunctions - Get the active channel of the control panel and the version of it
        public virtual ErrorCodes GetNcPanelActChannel(out int channelNum, out int version)
        {
            version = 0;
            channelNum = 0;
            byte[] reqData = null;

            // create the nc-request for get panel active channel
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.GetData
                };
                ncrequest.SetObjectType_Server(NcServerRequestType.NcPanelActChanNum);
                if (!ncrequest.Serialize(out reqData))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // This reads a server-level value, not a channel one, so no channel number goes into
            // the request.
            return ReceiveIntDataVers(reqData, out channelNum, out version);
        }

        // ISimpleNcFunctions - Sets the active channel of the control panel
        public virtual ErrorCodes SetNcPanelActChannel(int channelNum)
        {
            byte[] ncrequestbytes = null;

            // create the nc-request for write panel active channel
            try
            {
                NcRequest ncrequest = new NcRequest();
                ncrequest.Kind = NcRequestKind.SetData;
                // If the server target cannot be set, the request is abandoned before it is
                // serialized.
                if (!ncrequest.SetObjectType_Server(NcServerRequestType.NcPanelActChanNum))
                    return ErrorCodes.GenericError;

                // The channel number is sent as UInt32, so a negative number arrives as its
                // two's-complement value, for example -1 becomes 0xFFFFFFFF.
                ncrequest.MainType.serverRequest.transferredToNcData = BitConverter.GetBytes((UInt32)channelNum);
                ncrequest.MainType.serverRequest.transferredToNcDataSize = 4;

                if (!ncrequest.Serialize(out ncrequestbytes))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // receive answer and parse it according to return type
            return ReceiveVoid(ncrequestbytes);
        }

        // ISimpleNcFunctions - Watch the active channel of the control panel 
        public virtual ErrorCodes WatchNcPanelActChannel(OnChangeChannelNum dlg)
        {
            // Unlike the other watch methods, this sends no request. It only adds the delegate to
            // the local event.
            try
            {
                // Bind the given delegate
                ChangeNcPanelActChannel += dlg;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        // ISimpleNcFunctions - Stop watching the active channel of the control panel 
        public virtual ErrorCodes BreakWatchNcPanelActChannel(OnChangeChannelNum dlg)
        {
            // This only removes the delegate locally. No release request goes to the controller.
            try
            {
                // Unbind the given delegate
                ChangeNcPanelActChannel -= dlg;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        #endregion

        #region ISimpleSercosFunctions

        // ISimpleSercosFunctions - Find out the current path and level that is being handled in channel 'channelNum' and watch it further
        public virtual ErrorCodes WatchChannelFilePosition(int channelNum, OnChangeChannelFilePosition dlg)
        {
            byte[] reqData = null;

            // create the nc-request for watch of the current path and level
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.Watch
                };
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanFilePos);
                if (!ncrequest.Serialize(out reqData))
                    return ErrorCodes.GenericError;

                // The watch must be accepted before ChangeChannelFilePosition gets the handler.
                // Otherwise the handler would be bound with no notifications registered.
                if (ReceiveVoid(reqData) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;

                // Bind the given delegate
                ChangeChannelFilePosition += dlg;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }
        // ISimpleSercosFunctions - Stop watching the current path and level that is being handled in channel 'channelNum'
        public virtual ErrorCodes BreakWatchChannelFilePosition(int channelNum, OnChangeChannelFilePosition dlg)
        {
            byte[] reqData = null;

            // create the nc-request to release watch of the current path and level
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.Break
                };
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanFilePos);
                if (!ncrequest.Serialize(out reqData))
                    return ErrorCodes.GenericError;

                // The handler is detached only once the controller confirms the release.
                if (ReceiveVoid(reqData) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;

                // Unbind the given delegate
                ChangeChannelFilePosition -= dlg;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        // SoftPlcHandler - Select NC program in channel 'channelNum'
        public virtual ErrorCodes ProgramSelect(int channelNum, string fileName)
        {
            // Null and empty names are rejected here, before the byte count, which would otherwise
            // be taken on them.
            if (string.IsNullOrEmpty(fileName))
                return ErrorCodes.GenericError;

            // The name is sent as UTF-16, so each character takes at least 2 bytes. "abc" gives 6.
            int unicodeBytesCount = Encoding.Unicode.GetByteCount(fileName);
            // The name has to fit in the transmit buffer after the fixed request part and a
            // further 20 bytes are reserved. A longer name is refused before any request is built.
            if (unicodeBytesCount > PcNcConstants.TransmitBufferSize - (NcRequest.GetFixedSize() + 20))
                return ErrorCodes.GenericError; // file name too long


            byte[] ncrequestbytes = null;

            // create the nc-request for select program
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.SetData
                };
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanProgSelect);
                ncrequest.MainType.channelRequest.transferredToNcData = Encoding.Unicode.GetBytes(fileName);
                // This must equal the length of the byte array set on the line above, since both
                // come from the same string in the same encoding.
                ncrequest.MainType.channelRequest.transferredToNcDataSize = (UInt32)unicodeBytesCount;

                if (!ncrequest.Serialize(out ncrequestbytes))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // rcv answer and parse it according to return type
            return ReceiveVoid(ncrequestbytes);
        }
        // SoftPlcHandler - Run selected NC program in channel 'channelNum'
        public virtual ErrorCodes ProcessStart(int channelNum)
        {
            byte[] ncrequestbytes = null;

            // create the nc-request for process start
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.SetData
                };
                // Start carries no payload. The channel and the Go request type are all it sends.
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanProcStart);

                if (!ncrequest.Serialize(out ncrequestbytes))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // rcv answer and parse it according to return type
            return ReceiveVoid(ncrequestbytes);
        }

        // SoftPlcHandler - Hold program execution in channel 'channelNum'
        public virtual ErrorCodes ProcessStop(int channelNum)
        {
            byte[] ncrequestbytes = null;

            // create the nc-request for process stop
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.SetData
                };
                // Stop carries no payload, only the channel and the request type.
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanProcStop);

                if (!ncrequest.Serialize(out ncrequestbytes))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // receive answer and parse it according to return type
            return ReceiveVoid(ncrequestbytes);
        }

        // SoftPlcHandler - Reset channel 'channelNum'
        public virtual ErrorCodes ChannelReset(int channelNum)
        {
            byte[] ncrequestbytes = null;

            // create the nc-request for channel reset
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.SetData
                };
                // Reset carries no payload, only the channel and the request type.
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanReset);

                if (!ncrequest.Serialize(out ncrequestbytes))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // receive answer and parse it according to return type
            return ReceiveVoid(ncrequestbytes);
        }



        // SoftPlcHandler - Run Spindel 'spindelNum' in Channel 'channelNum'
        public virtual ErrorCodes StartChannelSpindel(int channelNum, UInt32 spindelNum, SpindelMotionDirection direction)
        {
            byte[] ncrequestbytes = null;

            // create the nc-request for spindle
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.SetData
                };
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanSpStart);

                // The payload is the spindle number (4 bytes) followed by the direction (1 byte),
                // 5 bytes in total.
                using (MemoryStream reqMem = new MemoryStream())
                {
                    ncrequest.MainType.channelRequest.transferredToNcDataSize = 0;

                    // spindel num
                    reqMem.Write(BitConverter.GetBytes(spindelNum), 0, 4);
                    ncrequest.MainType.channelRequest.transferredToNcDataSize += 4;

                    // direction
                    reqMem.Write(BitConverter.GetBytes((short)direction), 0, 1);
                    // This is kept at one to match the single direction byte written above, not
                    // the size of the short.
                    ncrequest.MainType.channelRequest.transferredToNcDataSize++;

                    ncrequest.MainType.channelRequest.transferredToNcData = reqMem.ToArray();
                }

                if (!ncrequest.Serialize(out ncrequestbytes))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // receive answer and parse it according to return type
            return ReceiveVoid(ncrequestbytes);
        }

        // SoftPlcHandler - Stop Spindel 'spindelNum' in Channel 'channelNum'
        public virtual ErrorCodes StopChannelSpindel(int channelNum, UInt32 spindelNum)
        {
            byte[] ncrequestbytes = null;

            // create the nc-request for spindle
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.SetData
                };
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanSpStop);

                // Only the 4-byte spindle number is sent. There is no direction byte, unlike the
                // start request.
                ncrequest.MainType.channelRequest.transferredToNcData = BitConverter.GetBytes(spindelNum);
                ncrequest.MainType.channelRequest.transferredToNcDataSize = 4;   // length of bytestream above

                if (!ncrequest.Serialize(out ncrequestbytes))
                    return ErrorCodes.GenericError;

            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // receive answer and parse it according to return type
            return ReceiveVoid(ncrequestbytes);
        }


        // SoftPlcHandler - Set spindle speed override 'over' for channel 'channelNum'
        public virtual ErrorCodes SetChannelSpindleOverride(int channelNum, double over)
        {
            // Negative overrides are refused locally. Zero is allowed through.
            if (over < 0)
                return ErrorCodes.GenericError;

            byte[] ncrequestbytes = null;

            // create the nc-request for write spindle override
            try
            {
                NcRequest ncrequest = new NcRequest();
                ncrequest.Kind = NcRequestKind.SetData;
                if (!ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanSpindleOverride))
                    return ErrorCodes.GenericError;

                // The override goes as an 8-byte double, which is why the size is 8 and not 4.
                ncrequest.MainType.channelRequest.transferredToNcData = BitConverter.GetBytes(over);
                ncrequest.MainType.channelRequest.transferredToNcDataSize = 8;

                if (!ncrequest.Serialize(out ncrequestbytes))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // receive answer and parse it according to return type
            return ReceiveVoid(ncrequestbytes);
        }

        // SoftPlcHandler - Get spindle speed override for specified channel
        public virtual ErrorCodes GetChannelSpindleOverride(int channelNum, out double over, out int version)
        {
            over = 0;
            // These zero defaults remain if the request cannot be built.
            version = 0;

            byte[] reqData = null;

            // create the nc-request for speed override
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.GetData
                };
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanSpindleOverride);
                if (!ncrequest.Serialize(out reqData))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // receive answer and parse it according to return type
            return ReceiveDoubleDataInt(reqData, out over, out version);
        }
        // SoftPlcHandler - Get spindle speed override for specified channel
        public virtual ErrorCodes GetChannelSpindleOverride(int channelNum, out double over)
        {
            int version = 0;
            // The version is fetched and then dropped.
            return GetChannelSpindleOverride(channelNum, out over, out version);
        }

        // SoftPlcHandler - Watch spindle speed override for specified channel
        public virtual ErrorCodes WatchChanSpindleOverride(int channelNum, OnChangeChannelDoubleData dlg)
        {
            byte[] reqData = null;

            // create the nc-request for watch spindle override
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.Watch
                };
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanSpindleOverride);
                if (!ncrequest.Serialize(out reqData))
                    return ErrorCodes.GenericError;

                // The handler is bound to ChangeChannelSpindleOver only after a successful watch
                // request.
                if (ReceiveVoid(reqData) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;

                // Bind the given delegate
                ChangeChannelSpindleOver += dlg;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }
        // SoftPlcHandler - Break watch spindle speed override for specified channel
        public virtual ErrorCodes BreakWatchChanSpindleOverride(int channelNum, OnChangeChannelDoubleData dlg)
        {
            byte[] reqData = null;

            // create the nc-request to release watch of spindle override
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.Break
                };
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanSpindleOverride);
                if (!ncrequest.Serialize(out reqData))
                    return ErrorCodes.GenericError;

                // A failed release keeps the handler on ChangeChannelSpindleOver.
                if (ReceiveVoid(reqData) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;

                // Unbind the given delegate
                ChangeChannelSpindleOver -= dlg;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }


        // SoftPlcHandler - Set feed rate override 'over' for channel 'channelNum'
        public virtual ErrorCodes SetChannelFeedOverride(int channelNum, double over)
        {
            // Negative feed overrides are refused before any request is built. Zero is accepted.
            if (over < 0)
                return ErrorCodes.GenericError;

            byte[] ncrequestbytes = null;

            // create the nc-request for write feed override
            try
            {
                NcRequest ncrequest = new NcRequest();
                ncrequest.Kind = NcRequestKind.SetData;
                if (!ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanFeedrateOverride))
                    return ErrorCodes.GenericError;

                // The feed override is an 8-byte double, the same as the spindle override.
                ncrequest.MainType.channelRequest.transferredToNcData = BitConverter.GetBytes(over);
                ncrequest.MainType.channelRequest.transferredToNcDataSize = 8;

                if (!ncrequest.Serialize(out ncrequestbytes))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // receive answer and parse it according to return type
            return ReceiveVoid(ncrequestbytes);
        }

        // SoftPlcHandler - Get feed rate override for specified channel
        public virtual ErrorCodes GetChannelFeedOverride(int channelNum, out double over, out int version)
        {
            over = 0;
            // These zero defaults remain if the request cannot be built.
            version = 0;

            byte[] reqData = null;

            // create the nc-request for feed override
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.GetData
                };
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanFeedrateOverride);
                if (!ncrequest.Serialize(out reqData))
                    return ErrorCodes.GenericError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // receive answer and parse it according to return type
            return ReceiveDoubleDataInt(reqData, out over, out version);
        }
        // SoftPlcHandler - Get feed rate override for specified channel
        public virtual ErrorCodes GetChannelFeedOverride(int channelNum, out double over)
        {
            int version = 0;
            // The version is fetched and then dropped.
            return GetChannelFeedOverride(channelNum, out over, out version);
        }

        // SoftPlcHandler - Watch feed rate override for specified channel
        public virtual ErrorCodes WatchChanFeedOverride(int channelNum, OnChangeChannelDoubleData dlg)
        {
            byte[] reqData = null;

            // create the nc-request for watch feed override
            try
            {
                NcRequest ncrequest = new NcRequest
                {
                    Kind = NcRequestKind.Watch
                };
                ncrequest.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanFeedrateOverride);
                if (!ncrequest.Serialize(out reqData))
                    return ErrorCodes.GenericError;

                // The handler is bound to ChangeChannelFeedOver only after the controller accepts
                // the watch.
                if (ReceiveVoid(reqData) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;

                // Bind the given delegate
                ChangeChannelFeedOver += dlg;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        #endregion
    }
    #endregion

}
