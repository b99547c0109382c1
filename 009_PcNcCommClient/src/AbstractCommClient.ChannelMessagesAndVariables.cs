/*
 * Implements the per-channel part of the client. Each method builds an NcRequest for one channel
 * and one NcChannelRequestType, serializes it, sends it through one of the class's receive
 * helpers, and turns the reply into out parameters plus an ErrorCodes value. The request Kind
 * selects the operation on the same object type: GetData reads, SetData and Command write or act,
 * and Watch and Break start and stop change notification. Most Watch/Break pairs also attach or
 * detach the caller's delegate on a class event, but only after the request is accepted.
 * Fixed-layout replies are decoded by byte offset with BitConverter, and the MDI string goes
 * through the file manager.
 */
using System;
using EvvaVo;

namespace PcNcCommClient
{
    // Top-level NC client.
    public partial class AbstractCommClient : AbstractServer
                                      , INcFunctions
                                      , ISimpleNcFunctions
                                      , ISimpleSercosFunctions
                                      , IXdataFunctions
                                      , IMachParamFunctions
                                      , ICompensationsFunctions
                                      , IToolTableFunctions
                                      , IZeroShiftTableFunctions
                                      , ISimpleSoftPlcHandler
    {
        /* INcFunctions implementation - channel event watchers */
        /* Multitouch data and buttons */
        public virtual ErrorCodes WatchChanMTDVector(int channelNum,
            OnChangeChannelMTDVector dlg)
        {
            // Registers a watch on the channel's ChanMTDVector. Only after ReceiveVoid reports
            // NoError is dlg added to ChangeChannelMTDVector. A failed serialize, a failed reply
            // or any exception leaves the event unchanged and returns GenericError.
            byte[] request = null;
            try
            {
                // Set header data
                NcRequest req = new NcRequest();
                // Kind, channel and request type make up the whole request. No payload is attached
                // for a watch.
                req.Kind = NcRequestKind.Watch;
                req.SetObjectType_Channel(channelNum,
                  NcChannelRequestType.ChanMTDVector);

                // Serialize header
                if (!req.Serialize(out request))
                {
                    return ErrorCodes.GenericError;
                }

                // Send request, receive result
                if (ReceiveVoid(request) != ErrorCodes.NoError)
                {
                    // Every non-NoError reply becomes GenericError here, so the caller never sees
                    // the specific code ReceiveVoid returned.
                    return ErrorCodes.GenericError;
                }

                // Subscribing only after the reply keeps the handler list in step with accepted
                // watches. Calling this twice with the same delegate adds it twice, since += on a
                // multicast event keeps duplicates.
                ChangeChannelMTDVector += dlg;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes BreakWatchChanMTDVector(int channelNum,
            OnChangeChannelMTDVector dlg)
        {
            // Mirrors WatchChanMTDVector with Kind set to Break. dlg leaves ChangeChannelMTDVector
            // only when the break request succeeded, so after any failure the handler stays
            // attached.
            byte[] request = null;
            try
            {
                // Set header data
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.Break;
                req.SetObjectType_Channel(channelNum,
                  NcChannelRequestType.ChanMTDVector);

                // Serialize header
                if (!req.Serialize(out request))
                {
                    return ErrorCodes.GenericError;
                }

                // Send request, receive result
                if (ReceiveVoid(request) != ErrorCodes.NoError)
                {
                    return ErrorCodes.GenericError;
                }

                // Removing a delegate that was never added does nothing on a C# event, so an
                // unmatched Break call does not throw at this step.
                ChangeChannelMTDVector -= dlg;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /* Channel cooling */
        public virtual ErrorCodes GetChannelCooling(int channelNum, out ChannelCooling cooling,
                                            out int version)
        {
            // Outputs are preset so that every early return leaves cooling as enum value 0 and
            // version as 0.
            cooling = (ChannelCooling)0;
            version = 0;
            byte[] request = null;
            try
            {
                // Set header data
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Channel(channelNum,
                  NcChannelRequestType.ChanCooling);

                // Serialize header
                if (!req.Serialize(out request))
                {
                    return ErrorCodes.GenericError;
                }

                int result;
                // ReceiveIntDataVers delivers both the integer payload and a version from one
                // reply. Its error code is passed back unchanged, whereas a serialize failure
                // above is reported as GenericError.
                ErrorCodes err = ReceiveIntDataVers(request, out result, out version);

                // Integer to enumeration
                cooling = (ChannelCooling)result;
                return err;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
        }

        public virtual ErrorCodes WatchChanCooling(int channelNum, OnChangeChannelCooling dlg)
        {
            // Sends a Watch request for ChanCooling. NoError is returned only when serialization
            // and ReceiveVoid both succeed, and any failure or exception becomes GenericError.
            byte[] request = null;
            try
            {
                // Set header data
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.Watch;
                req.SetObjectType_Channel(channelNum,
                  NcChannelRequestType.ChanCooling);

                // Serialize header
                if (!req.Serialize(out request))
                {
                    return ErrorCodes.GenericError;
                }

                // Send request, receive result
                if (ReceiveVoid(request) != ErrorCodes.NoError)
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes BreakWatchChanCooling(int channelNum,
            OnChangeChannelCooling dlg)
        {
            // Break counterpart of WatchChanCooling: same ChanCooling object type and Kind set to
            // Break, with every failure mapped to GenericError.
            byte[] request = null;
            try
            {
                // Set header data
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.Break;
                req.SetObjectType_Channel(channelNum,
                  NcChannelRequestType.ChanCooling);

                // Serialize header
                if (!req.Serialize(out request))
                {
                    return ErrorCodes.GenericError;
                }

                // Send request, receive result
                if (ReceiveVoid(request) != ErrorCodes.NoError)
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /* Tool magazine information */
        public virtual ErrorCodes GetChannelToolMag(int channelNum, out uint capacity,
            out uint mag_index, out uint tool_index)
        {
            // Convenience overload that discards the version returned by the full overload below.
            Int32 version_local;
            return GetChannelToolMag(channelNum, out capacity,
                                  out mag_index, out tool_index, out version_local);
        }

        public virtual ErrorCodes GetChannelToolMag(int channelNum, out uint capacity,
            out uint mag_index, out uint tool_index,
            out Int32 version)
        {
            // All outputs start at 0, so callers see zeros after any failure, including an
            // exception thrown while decoding.
            capacity = 0;
            mag_index = 0;
            tool_index = 0;
            version = 0;

            byte[] request = null;
            byte[] individualData = null;
            try
            {
                // Set header data
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Channel(channelNum,
                  NcChannelRequestType.ChanToolMag);

                // Serialize header
                if (!req.Serialize(out request))
                {
                    return ErrorCodes.GenericError;
                }

                // The reply holds four 4-byte fields, 16 bytes in total, and ReceiveNcData is told
                // to expect that length.
                Int32 dataSize = 4 /* version */ +
                                 4 /* mag_index */ +
                                 4 /* tool_index */ +
                                 4 /* capacity */;
                Int32 dataPosition = 0;
                ErrorCodes err = ReceiveNcData(request, (UInt32)dataSize,
                                                      out individualData);
                // A failed receive returns ReceiveNcData's own code, and the outputs keep their
                // zero values.
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }

                // Fields are decoded in the machine's byte order via BitConverter: mag_index at
                // offset 0, tool_index at 4, version at 8 and capacity at 12. This read order is
                // what defines the decoded layout.
                mag_index = BitConverter.ToUInt32(individualData, dataPosition);
                dataPosition += 4;

                tool_index = BitConverter.ToUInt32(individualData, dataPosition);
                dataPosition += 4;

                version = BitConverter.ToInt32(individualData, dataPosition);
                dataPosition += 4;

                capacity = BitConverter.ToUInt32(individualData, dataPosition);
                // The final advance leaves dataPosition at 16, equal to dataSize, so every
                // requested byte has been consumed.
                dataPosition += 4;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes WatchChanToolMag(int channelNum, OnChangeTool dlg)
        {
            // Watch request for ChanToolMag. dlg joins the ChangeTool event only once ReceiveVoid
            // succeeds.
            byte[] request = null;
            try
            {
                // Set header data
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.Watch;
                req.SetObjectType_Channel(channelNum,
                  NcChannelRequestType.ChanToolMag);

                // Serialize header
                if (!req.Serialize(out request))
                {
                    return ErrorCodes.GenericError;
                }

                // Send request, receive result
                if (ReceiveVoid(request) != ErrorCodes.NoError)
                {
                    return ErrorCodes.GenericError;
                }

                ChangeTool += dlg;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes BreakWatchChanToolMag(int channelNum, OnChangeTool dlg)
        {
            // Break counterpart: ChangeTool loses dlg only after the break request is accepted, so
            // a failure leaves the handler subscribed.
            byte[] request = null;
            try
            {
                // Set header data
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.Break;
                req.SetObjectType_Channel(channelNum,
                  NcChannelRequestType.ChanToolMag);

                // Serialize header
                if (!req.Serialize(out request))
                {
                    return ErrorCodes.GenericError;
                }

                // Send request, receive result
                if (ReceiveVoid(request) != ErrorCodes.NoError)
                {
                    return ErrorCodes.GenericError;
                }

                ChangeTool -= dlg;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /* Channel Message */
        public virtual ErrorCodes GetChannelMsg(int channelNum,
                                                out UInt32 data_len, out byte[] data)
        {
            // These locals absorb the extra outputs of the full overload, so this form returns
            // only the message length and bytes.
            UInt32 filepos;
            Byte stack_level;
            Byte file_index;
            Int32 version;
            return GetChannelMsg(channelNum, out data_len, out data,
                                 out filepos, out stack_level, out file_index, out version);
        }

        public virtual ErrorCodes GetChannelMsg(int channelNum, out UInt32 data_len,
                                               out byte[] data, out UInt32 filepos,
                                               out Byte stack_level, out Byte file_index,
                                               out Int32 version)
        {
            // Every output is cleared first. data stays null when the reply reports a zero-length
            // message or any step fails.
            data_len = 0;
            data = null;
            filepos = 0;
            stack_level = 0;
            file_index = 0;
            version = 0;
            byte[] request = null;
            Int32 dataPosition = 0;
            try
            {
                // Set header data
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Channel(channelNum,
                  NcChannelRequestType.ChanMsg);

                // Serialize header
                if (!req.Serialize(out request))
                {
                    return ErrorCodes.GenericError;
                }

                // dataSize covers only the 8-byte prefix of error code and version that
                // SendSyncCheck is given. If the buffer is shorter than the layout decoded below,
                // BitConverter, the indexer or Array.Copy throws, and the catch turns that into
                // GenericError.
                Int32 dataSize = 4 /* errCode */ +
                                 4 /* version */;
                byte[] individualData = null;
                ErrorCodes err = SendSyncCheck(request, out individualData, dataSize);
                if (err != ErrorCodes.NoError)
                {
                    // A failure of SendSyncCheck itself is reported as GenericError. An error code
                    // carried inside the reply is instead returned as is, just below.
                    return ErrorCodes.GenericError;
                }

                // Here the reply starts with its own error code. The layout is: error code at 0-3,
                // version 4-7, filepos 8-11, stack_level 12, file_index 13, data_len 14-17, and
                // message bytes from offset 18.
                err = (ErrorCodes)BitConverter.ToInt32(individualData, dataPosition);
                dataPosition += 4;
                // When the reply's code is not NoError, version and the later fields stay zero and
                // that code is returned.
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }

                version = BitConverter.ToInt32(individualData, dataPosition);
                dataPosition += 4;

                filepos = BitConverter.ToUInt32(individualData, dataPosition);
                dataPosition += 4;

                stack_level = individualData[dataPosition];
                dataPosition++;
                file_index = individualData[dataPosition];
                dataPosition++;

                // data_len comes from the reply itself. For example, with data_len 5, bytes 18 to
                // 22 are copied into a new 5-byte array.
                data_len = BitConverter.ToUInt32(individualData, dataPosition);
                dataPosition += 4;

                if (data_len > 0)
                {
                    data = new byte[data_len];
                    // Source and destination indices are different!
                    Array.Copy(individualData, dataPosition, data, 0, data_len);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes WatchChanMsg(int channelNum, OnChangeChannelMsg dlg)
        {
            // Watch request for ChanMsg. ChangeChannelMsg gets dlg only after ReceiveVoid returns
            // NoError.
            byte[] request = null;
            try
            {
                // Set header data
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.Watch;
                req.SetObjectType_Channel(channelNum,
                  NcChannelRequestType.ChanMsg);

                // Serialize header
                if (!req.Serialize(out request))
                {
                    return ErrorCodes.GenericError;
                }

                // Send request, receive result
                if (ReceiveVoid(request) != ErrorCodes.NoError)
                {
                    return ErrorCodes.GenericError;
                }

                ChangeChannelMsg += dlg;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes BreakWatchChanMsg(int channelNum, OnChangeChannelMsg dlg)
        {
            // Break request for ChanMsg. dlg is detached from ChangeChannelMsg only on success.
            byte[] request = null;
            try
            {
                // Set header data
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.Break;
                req.SetObjectType_Channel(channelNum,
                  NcChannelRequestType.ChanMsg);

                // Serialize header
                if (!req.Serialize(out request))
                {
                    return ErrorCodes.GenericError;
                }

                // Send request, receive result
                if (ReceiveVoid(request) != ErrorCodes.NoError)
                {
                    return ErrorCodes.GenericError;
                }

                ChangeChannelMsg -= dlg;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /* MDI string */
        public virtual ErrorCodes SetChannelMdiString(int channelNum, string mdiString)
        {
            // The MDI text is stored in the channel's MDI file first. The Command request for
            // ChanMdiString is sent only after that write succeeds, so the request is never issued
            // for text that was not written.
            ErrorCodes err = ErrorCodes.NoError;

            // Null or empty text is rejected before any file or request work, so an empty MDI
            // string cannot be set through this method.
            if (String.IsNullOrEmpty(mdiString))
            {
                return ErrorCodes.GenericError;
            }

            string filename;
            // GetMdiFilename supplies the per-channel file name, and its error is returned
            // unchanged.
            err = GetMdiFilename(channelNum, out filename);
            if (err != ErrorCodes.NoError)
            {
                return err;
            }

            // The text goes to the file through _fileManager. On failure its code is returned and
            // no command is sent.
            err = _fileManager.WriteNcFile(filename, mdiString);
            if (err != ErrorCodes.NoError)
            {
                return err;
            }

            // Only building and serializing the request sit inside the try. The ReceiveVoid call
            // below runs outside it, so an exception thrown there reaches the caller instead of
            // being logged.
            byte[] request = null;
            try
            {
                // Set header data
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.Command;
                req.SetObjectType_Channel(channelNum,
                  NcChannelRequestType.ChanMdiString);

                // Serialize header
                if (!req.Serialize(out request))
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // ReceiveVoid's code is passed through unchanged, unlike the watch methods, which map
            // it to GenericError.
            err = ReceiveVoid(request);
            if (err != ErrorCodes.NoError)
            {
                return err;
            }

            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes GetChannelMdiString(int channelNum, out string mdiString)
        {
            // Shorter overload that drops the version. The full overload always leaves version at
            // 0.
            Int32 version;
            return GetChannelMdiString(channelNum, out mdiString, out version);
        }

        public virtual ErrorCodes GetChannelMdiString(int channelNum, out string mdiString,
                                                              out Int32 version)
        {
            // version is never filled here. The text is read back from the MDI file and no request
            // is sent, so the result reflects the file content.
            mdiString = "";
            version = 0;

            ErrorCodes err = ErrorCodes.NoError;

            string filename;
            // Uses the same GetMdiFilename lookup as SetChannelMdiString, so both methods address
            // the same file for a channel.
            err = GetMdiFilename(channelNum, out filename);
            if (err != ErrorCodes.NoError)
            {
                return err;
            }

            // The read passes CancellationToken.None, so it cannot be cancelled from here. On
            // failure the read error is returned, and mdiString keeps whatever ReadNcFile
            // assigned.
            err = _fileManager.ReadNcFile(filename, out mdiString,
                                        System.Threading.CancellationToken.None);
            if (err != ErrorCodes.NoError)
            {
                return err;
            }

            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes WatchChanMdiString(int channelNum, OnChangeChannelMdiString dlg)
        {
            // Watch request for ChanMdiString. ChangeChannelMdiString gains dlg only when the
            // request is accepted.
            byte[] request = null;
            try
            {
                // Set header data
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.Watch;
                req.SetObjectType_Channel(channelNum,
                  NcChannelRequestType.ChanMdiString);

                // Serialize header
                if (!req.Serialize(out request))
                {
                    return ErrorCodes.GenericError;
                }

                // Send request, receive result
                if (ReceiveVoid(request) != ErrorCodes.NoError)
                {
                    return ErrorCodes.GenericError;
                }

                ChangeChannelMdiString += dlg;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes BreakWatchChanMdiString(int channelNum, OnChangeChannelMdiString dlg)
        {
            // Break request for ChanMdiString, detaching dlg from ChangeChannelMdiString only
            // after success.
            byte[] request = null;
            try
            {
                // Set header data
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.Break;
                req.SetObjectType_Channel(channelNum,
                  NcChannelRequestType.ChanMdiString);

                // Serialize header
                if (!req.Serialize(out request))
                {
                    return ErrorCodes.GenericError;
                }

                // Send request, receive result
                if (ReceiveVoid(request) != ErrorCodes.NoError)
                {
                    return ErrorCodes.GenericError;
                }

                ChangeChannelMdiString -= dlg;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /* TransIpoCommand related */
        public virtual ErrorCodes GetChannelTransData(int channelNum,
                                                  out TransIpoCommand transCommand)
        {
            // transCommand is null only until serialization passes. After that a default
            // TransIpoCommand is allocated, so a later failure returns an error together with a
            // non-null object that may not hold reply data.
            transCommand = null;

            byte[] request = null;
            byte[] individualData = null;
            try
            {
                // Set header data
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Channel(channelNum,
                  NcChannelRequestType.ChanTransData);

                // Serialize header
                if (!req.Serialize(out request))
                {
                    return ErrorCodes.GenericError;
                }

                transCommand = new TransIpoCommand();
                // The expected reply length is the marshalled size of TransIpoCommand, and the
                // reply is decoded as one struct image starting at offset 0.
                UInt32 dataSize = MarshalHelper.SizeOf(transCommand);
                ErrorCodes err = ReceiveNcData(request, dataSize,
                                                    out individualData);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }

                // ByteArrayToStruct fills the existing instance by ref from offset 0, and its
                // error is returned as is.
                err = MarshalHelper.ByteArrayToStruct<TransIpoCommand>(individualData, 0,
                                                                       ref transCommand);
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

        public virtual ErrorCodes SetChannelTransData(int channelNum,
                                                  TransIpoCommand transCommand)
        {
            // Null is rejected. The struct's marshalled size must also fit in the transmit buffer
            // after the fixed request header and a 20-byte margin. For example, with a 1024-byte
            // buffer and a 64-byte header, the limit would be 1024 - (64 + 20) = 940 bytes.
            if (transCommand == null ||
                (MarshalHelper.SizeOf(transCommand) > PcNcConstants.TransmitBufferSize -
                        (NcRequest.GetFixedSize() + 20)))
            {
                return ErrorCodes.GenericError;
            }

            byte[] request = null;
            try
            {
                // Set header data
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.SetData;
                req.SetObjectType_Channel(channelNum,
                  NcChannelRequestType.ChanTransData);
                // Both the declared size and the allocated payload come from MarshalHelper.SizeOf,
                // so the two always agree.
                req.MainType.channelRequest.transferredToNcDataSize =
                                                            MarshalHelper.SizeOf(transCommand);
                req.MainType.channelRequest.transferredToNcData =
                                    new byte[MarshalHelper.SizeOf(transCommand)];

                // The struct is marshalled into the fresh payload at offset 0. A marshalling error
                // is returned before anything is sent.
                ErrorCodes err = MarshalHelper.StructToByteArray(transCommand,
                                                ref req.MainType.channelRequest.transferredToNcData, 0);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }

                // Serialize header
                if (!req.Serialize(out request))
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // The send is outside the try, so ReceiveVoid's code is returned directly and its
            // exceptions are not caught here.
            return ReceiveVoid(request);
        }

        public virtual ErrorCodes ClearChannelTransDataReadyFlag(int channelNum)
        {
            // Uses the same ChanTransData object type as the getter and setter. Kind Command is
            // what distinguishes this request from a read or a write.
            byte[] request = null;
            try
            {
                // Set header data
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.Command;
                req.SetObjectType_Channel(channelNum,
                  NcChannelRequestType.ChanTransData);

                // Serialize header
                if (!req.Serialize(out request))
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ReceiveVoid(request);
        }

        public virtual ErrorCodes GetChannelTransDataAndClearDataReadyFlag(int channelNum,
                                                 out TransIpoCommand transCommand)
        {
            // Same decoding and failure handling as GetChannelTransData, but the request uses the
            // ChanTransDataClearFlag type instead of ChanTransData.
            transCommand = null;

            byte[] request = null;
            byte[] individualData = null;
            try
            {
                // Set header data
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Channel(channelNum,
                  NcChannelRequestType.ChanTransDataClearFlag);

                // Serialize header
                if (!req.Serialize(out request))
                {
                    return ErrorCodes.GenericError;
                }

                // Allocated before the receive, so transCommand is non-null on every return after
                // this point, error returns included.
                transCommand = new TransIpoCommand();
                UInt32 dataSize = MarshalHelper.SizeOf(transCommand);
                ErrorCodes err = ReceiveNcData(request, dataSize,
                                                    out individualData);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }

                err = MarshalHelper.ByteArrayToStruct<TransIpoCommand>(individualData, 0,
                                                                       ref transCommand);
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

        // Free size, maximal data size and the "can add data" flag are obtained
        // together in one request.
        public virtual ErrorCodes GetChannelOutBufferState(int channelNum,
                                            out UInt32 freeSize, out UInt32 maxDataSize,
                                            out Boolean canAddData)
        {
            // Zero sizes and canAddData false are what the caller sees after any failure.
            freeSize = 0;
            maxDataSize = 0;
            canAddData = false;

            byte[] request = null;
            byte[] individualData = null;
            Int32 dataPosition = 0;
            try
            {
                // Set header data
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Channel(channelNum,
                  NcChannelRequestType.ChanOutBuffer);

                // Serialize header
                if (!req.Serialize(out request))
                {
                    return ErrorCodes.GenericError;
                }

                // The reply is 9 bytes: free size at 0-3, maximal data size at 4-7 and one flag
                // byte at 8.
                Int32 dataSize = 4 /* free size */ +
                                 4 /* max data size */ +
                                 1 /* can add data */;
                ErrorCodes err = ReceiveNcData(request, (UInt32)dataSize,
                                                      out individualData);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }

                freeSize = BitConverter.ToUInt32(individualData, dataPosition);
                dataPosition += 4;

                maxDataSize = BitConverter.ToUInt32(individualData, dataPosition);
                dataPosition += 4;

                // Any nonzero flag byte counts as true. For example, 0x01 and 0xFF both set
                // canAddData.
                if (individualData[dataPosition] == 0)
                {
                    canAddData = false;
                }
                else
                {
                    canAddData = true;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes AddChannelOutData(int channelNum, byte[] data)
        {
            // Rejects null, empty and oversized payloads. The upper bound is the same
            // buffer-minus-header-minus-20 limit that SetChannelTransData applies, so a payload
            // exactly at that limit is still accepted.
            if (data == null || data.Length == 0 ||
                data.Length > (PcNcConstants.TransmitBufferSize -
                (NcRequest.GetFixedSize() + 20)))
            {
                return ErrorCodes.GenericError;
            }

            byte[] request = null;
            try
            {
                // Set header data
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.SetData;
                req.SetObjectType_Channel(channelNum,
                  NcChannelRequestType.ChanOutBuffer);
                // The caller's array is attached to the request as is, with its length as the
                // declared size.
                req.MainType.channelRequest.transferredToNcDataSize = (UInt32)data.Length;
                req.MainType.channelRequest.transferredToNcData = data;

                // Serialize header
                if (!req.Serialize(out request))
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // ReceiveVoid's code is returned directly, outside the try.
            return ReceiveVoid(request);
        }

        /* Channel PLC variables */
        public virtual ErrorCodes GetChannelVarCount(int channelNum, out UInt32 var_count)
        {
            // var_count stays 0 if serialization fails or throws.
            var_count = 0;
            byte[] request = null;
            try
            {
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanVarCount);

                if (!req.Serialize(out request))
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // The receive runs outside the try. Its error is returned as is, and var_count then
            // holds whatever ReceiveUIntData assigned.
            ErrorCodes err = ReceiveUIntData(request, out var_count);
            if (err != ErrorCodes.NoError)
            {
                return err;
            }

            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes GetChannelVarAt(int channelNum, Int32 var_index,
                                          out ChannelVariable var)
        {
            var = null;

            byte[] request = null;
            byte[] individualData = null;
            // The requested reply length is ChannelVariable.SizeInBytes.
            Int32 dataSize = ChannelVariable.SizeInBytes;
            try
            {
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.GetData;
                req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanVariable);
                // Unlike most getters here, this GetData request carries a payload: the 4-byte
                // variable index. The cast to UInt32 turns a negative index into a large one, so
                // -1 is sent as 4294967295.
                req.MainType.channelRequest.transferredToNcDataSize = sizeof(UInt32);
                req.MainType.channelRequest.transferredToNcData =
                    BitConverter.GetBytes((UInt32)var_index);

                if (!req.Serialize(out request))
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // Outside the try: a receive error is returned unchanged and var stays null.
            ErrorCodes err = ReceiveNcData(request, (UInt32)dataSize, out individualData);
            if (err != ErrorCodes.NoError)
            {
                return err;
            }

            Int32 dataPosition = 0;
            try
            {
                // var is assigned before ReadFromBuffer runs, so a decoding exception returns
                // GenericError while var already holds that new instance.
                var = new ChannelVariable();
                err = var.ReadFromBuffer(individualData, ref dataPosition);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes SetChannelVar(int channelNum, ChannelVariable var)
        {
            byte[] request = null;
            try
            {
                // SetData for ChanVariable carries only the variable's serialized bytes, sized by
                // GetSizeInBytes. Unlike SetChannelVarAlias and AddChannelVar, no operation code
                // precedes them.
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.SetData;
                req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanVariable);

                // A null var throws here, and the catch turns that into GenericError.
                req.MainType.channelRequest.transferredToNcDataSize = (UInt32)var.GetSizeInBytes();
                req.MainType.channelRequest.transferredToNcData = var.GetBytes();

                if (!req.Serialize(out request))
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            ErrorCodes err = ReceiveVoid(request);
            if (err != ErrorCodes.NoError)
            {
                return err;
            }

            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes SetChannelVarAlias(int channelNum,
            Int32 var_index, string progName)
        {
            // A negative index or a null or empty name is rejected before anything is built.
            if (String.IsNullOrEmpty(progName) || var_index < 0)
            {
                return ErrorCodes.GenericError;
            }

            byte[] request = null;
            VarName_t varName = null;
            try
            {
                // The name is handed to a VarName_t, whose Data and GetSizeInBytes supply the
                // bytes written further down.
                varName = new VarName_t();
                varName.Name = progName;

                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.Command;
                req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanVariable);

                // Execute operation: set alias
                using (System.IO.MemoryStream data = new System.IO.MemoryStream())
                {
                    // Payload layout: a 4-byte operation code, a 4-byte variable index, then the
                    // name bytes. The declared size is summed alongside each stream write, so a
                    // name of 32 bytes gives 4 + 4 + 32 = 40.
                    req.MainType.channelRequest.transferredToNcDataSize = (UInt32)0;
                    // What operation?
                    data.Write(BitConverter.GetBytes(
                                        (UInt32)
                                        ChannelVarOperationsKind.chanvaropersetalias),
                                    0,
                                    sizeof(UInt32));
                    req.MainType.channelRequest.transferredToNcDataSize += sizeof(UInt32);

                    // Variable index
                    data.Write(BitConverter.GetBytes((UInt32)var_index), 0, sizeof(UInt32));
                    req.MainType.channelRequest.transferredToNcDataSize += sizeof(UInt32);

                    // Progranmming name
                    data.Write(varName.Data, 0, varName.GetSizeInBytes());
                    req.MainType.channelRequest.transferredToNcDataSize +=
                        (UInt32)varName.GetSizeInBytes();

                    // The stream's contents become the payload as one array.
                    req.MainType.channelRequest.transferredToNcData = data.ToArray();
                }

                if (!req.Serialize(out request))
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // Outside the try, so ReceiveVoid's code is passed back unchanged.
            ErrorCodes err = ReceiveVoid(request);
            if (err != ErrorCodes.NoError)
            {
                return err;
            }

            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes AddChannelVar(int channelNum, ChannelVariable var,
                            out Int32 var_index)
        {
            // var_index starts at -1 and stays there when the input checks or request building
            // fail.
            var_index = -1;

            // Check input param var
            if (var == null || var.VarLength == 0 || !var.CanBeWrite)
            {
                return ErrorCodes.GenericError;
            }

            byte[] request = null;

            try
            {
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.Command;
                req.SetObjectType_Channel(channelNum, NcChannelRequestType.ChanVariable);

                // Execute operation: add new variable without alias
                using (System.IO.MemoryStream data = new System.IO.MemoryStream())
                {
                    // Payload layout: the 4-byte chanvaroperadd code, followed by the variable's
                    // serialized bytes. The declared size is summed as each part is written, so a
                    // 24-byte variable gives 28.
                    req.MainType.channelRequest.transferredToNcDataSize = (UInt32)0;
                    // What op?
                    data.Write(BitConverter.GetBytes((UInt32)(
                                        ChannelVarOperationsKind.chanvaroperadd)),
                               0,
                               sizeof(UInt32));
                    req.MainType.channelRequest.transferredToNcDataSize += sizeof(UInt32);

                    data.Write(var.GetBytes(), 0, var.GetSizeInBytes());
                    req.MainType.channelRequest.transferredToNcDataSize
                                            += (UInt32)var.GetSizeInBytes();

                    req.MainType.channelRequest.transferredToNcData = data.ToArray();
                }

                if (!req.Serialize(out request))
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            Int32 dataPosition = 0;

            // ReceiveTwoIntData yields two integers: the first lands in dataPosition and the
            // second in var_index.
            ErrorCodes err = ReceiveTwoIntData(request, out dataPosition, out var_index);
            if (err != ErrorCodes.NoError)
            {
                return err;
            }

            // The reply is accepted only when the first integer is exactly 4 and the index is
            // non-negative. Otherwise GenericError is returned and var_index keeps the received
            // value, which may be non-negative when only the first check failed.
            if (var_index < 0 || dataPosition != 4)
            {
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        // High level - intended for external use
        public virtual ErrorCodes DeleteChannelVar(int channelNum, string progName)
        {
            // Resolves the programming name to an index first, then deletes by index through the
            // other DeleteChannelVar overload.
            Int32 var_index = -1;
            {
                // The inner braces limit tmp to the lookup.
                ChannelVariable tmp;
                // Deletion proceeds only when the lookup succeeded, returned a non-null variable
                // with CanBeRead set, and produced a non-negative index. Every other outcome
                // returns GenericError without calling the index overload.
                if (FindChannelVarForProgName(channelNum, progName,
                                                out tmp, out var_index) != ErrorCodes.NoError ||
                    tmp == null || !tmp.CanBeRead || var_index < 0)
                {
                    return ErrorCodes.GenericError;
                }
            }

            return DeleteChannelVar(channelNum, var_index);
        }
    }
}
