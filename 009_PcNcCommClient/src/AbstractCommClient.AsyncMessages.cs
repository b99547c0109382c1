/*
 * Splits each received byte block into length-prefixed messages and routes every message by its
 * type byte to an unpack routine that reads fields at fixed offsets and passes them on to
 * handlers, events or the file manager. When _messageQueue is null each message is handled on the
 * receiving thread; otherwise it is queued and a worker loop in MessageQueueNotification pops and
 * handles it. Unpack failures are logged per message, so one malformed message does not stop the
 * rest. Defining TRACE here keeps the Trace.WriteLine and Trace.Assert calls below compiled in
 * whatever the build configuration.
 */
#define TRACE

using System;
using System.Threading;
using System.Diagnostics;
using System.Text;
using EvvaVo;
using System.IO;

namespace PcNcCommClient
{
    public partial class AbstractCommClient : AbstractServer, INcFunctions, ISimpleNcFunctions, ISimpleSercosFunctions, IXdataFunctions, IMachParamFunctions, ICompensationsFunctions, IToolTableFunctions, IZeroShiftTableFunctions, ISimpleSoftPlcHandler
    {
        /// разбор принятого блока данных на сообщения
        protected virtual void AsyncDataRecFunction(byte[] data)
        {
            // remaining counts the bytes not yet consumed and position is the start of the current
            // message; a message shorter than fixedSize is never read.
            int remaining = data.Length;
            int position = 0;
            int fixedSize = NcRequest.GetFixedSize();

            if (data.Length < fixedSize)
                return;

            while (remaining >= fixedSize)
            {
                // Each message begins with its total length, and that length includes this 4-byte
                // field, because exactly msgSize bytes are copied starting at position.
                int msgSize = (int)BitConverter.ToUInt32(data, position);
                // Zero would leave position unchanged and loop forever, and a size past remaining
                // means a truncated message; in these cases the loop stops and any bytes left are
                // dropped. Example: 30 bytes with a first size of 20 leave remaining 10, and a
                // second size of 12 then breaks the loop.
                if (msgSize == 0 || msgSize > PcNcConstants.TransmitBufferSize || msgSize > remaining)
                    break;

                // The byte right after the length field holds the object type used for dispatch.
                int typeOffset = position + 4;
                remaining -= msgSize;
                NcObjectType msgType = (NcObjectType)data[typeOffset];

                CommClientMessage msg = new CommClientMessage();
                msg.msgType = msgType;
                msg.msgSize = msgSize;
                // The payload starts after 4 length bytes and 1 type byte, so every unpack routine
                // begins reading at offset 5.
                msg.data_offset = 5;
                // The message gets its own copy so it stays valid after the caller reuses the
                // receive buffer while it waits in the queue.
                msg.message = new byte[msgSize];
                Array.Copy(data, position, msg.message, 0, msgSize);

                if (_messageQueue == null)
                    HandleCommClientMessage(msg);
                else
                    _messageQueue.PushMessage(msg);

                position += msgSize;
            }
        }

        /// <summary>
        /// The thread start parameter carries a boxed CancellationToken; a null parameter ends the
        /// thread at once.
        /// </summary>
        private void MessageQueueNotificationThreadRoutine(object data)
        {
            if (data == null)
                return;

            CancellationToken cancellationToken = (CancellationToken)data;
            MessageQueueNotification(cancellationToken);
        }

        /// обработка очереди сообщений
        protected virtual void MessageQueueNotification(CancellationToken cancellationToken)
        {
            // The loop ends as soon as the queue reference is cleared or cancellation is
            // requested.
            while (_messageQueue != null && !cancellationToken.IsCancellationRequested)
            {
                try
                {
                    // The 500 ms timeout makes the loop recheck the queue reference and the token
                    // at least twice a second even when no message arrives.
                    if (!_messageQueue.QueueWaitHandle.Wait(500, cancellationToken))
                        continue;
                }
                catch (OperationCanceledException ex)
                {
                    // Cancellation during the wait ends the worker after logging instead of
                    // leaving an unhandled exception on the thread.
                    Logger.LogException(ex);
                    return;
                }
                catch (ObjectDisposedException ex)
                {
                    // A wait handle disposed during shutdown likewise ends the worker.
                    Logger.LogException(ex);
                    return;
                }
                catch (InvalidOperationException ex)
                {
                    Logger.LogException(ex);
                    return;
                }

                CommClientMessage msg = null;
                // A null result from PopMessage is skipped and the loop waits again.
                _messageQueue.PopMessage(ref msg);
                if (msg != null)
                    HandleCommClientMessage(msg);
            }
        }

        /// <summary>
        /// Each unpack call has its own try block, so an exception from a short or malformed
        /// message is logged and the caller or worker loop keeps running; the ErrorCodes result of
        /// each unpack is discarded.
        /// </summary>
        protected virtual void HandleCommClientMessage(CommClientMessage msg)
        {
            if (msg == null)
                return;

            switch (msg.msgType)
            {
                case NcObjectType.Server:
                    try
                    {
                        UnpackServerData(msg.message, msg.data_offset);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex);
                    }
                    break;
                case NcObjectType.Channel:
                    try
                    {
                        UnpackChannelData(msg.message, msg.data_offset);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex);
                    }
                    break;
                case NcObjectType.Axis:
                    try
                    {
                        UnpackAxisData(msg.message, msg.data_offset);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex);
                    }
                    break;
                case NcObjectType.File:
                    try
                    {
                        UnpackFileData(msg.message, msg.data_offset);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex);
                    }
                    break;
                case NcObjectType.PLC:
                    try
                    {
                        UnpackPlcData(msg.message, msg.data_offset);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex);
                    }
                    break;
                case NcObjectType.Xdata:
                    try
                    {
                        UnpackXdata(msg.message, msg.data_offset);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex);
                    }
                    break;
                default:
                    // An unknown type raises an assertion, and its size is still reported below.
                    Trace.Assert(false);
                    break;
            }

            // Every handled message size, known type or not, is reported to the async statistics
            // when that object exists.
            if (_MiscServerInfo != null && _MiscServerInfo.AsyncInfo != null)
                _MiscServerInfo.AsyncInfo.OnHandleData((uint)msg.msgSize);
        }

        protected virtual ErrorCodes UnpackFileData(byte[] data, int offset)
        {
            // The first two payload bytes select the file message subtype.
            NcFileMessageType type = (NcFileMessageType)BitConverter.ToUInt16(data, offset);
            offset += 2;
            return UnpackFileData(type, data, offset);
        }

        /// <summary>
        /// Update layout: name length in bytes, file kind, info type, info value and Unix time (20
        /// bytes in all), then the name in UTF-16; the name "ab" has length 4. Any other subtype
        /// raises an assertion but still returns NoError.
        /// </summary>
        protected virtual ErrorCodes UnpackFileData(NcFileMessageType type, byte[] data, int offset)
        {
            if (type == NcFileMessageType.Update)
            {
                string fileName = "";

                int nameLength = BitConverter.ToInt32(data, offset);
                offset += 4;
                EwiFileKinds fileKind = (EwiFileKinds)(int)BitConverter.ToUInt32(data, offset);
                offset += 4;
                EwiFileInfoTypes fileInfoType = (EwiFileInfoTypes)BitConverter.ToInt32(data, offset);
                offset += 4;
                int fileInfoValue = BitConverter.ToInt32(data, offset);
                offset += 4;
                uint unixTime = BitConverter.ToUInt32(data, offset);
                offset += 4;

                if (nameLength > 0)
                {
                    // GetString takes a byte count here, not a character count.
                    fileName = Encoding.Unicode.GetString(data, offset, nameLength);
                    offset += nameLength;
                }

                if (_dnmp.trace_filesystem_events != 0)
                {
                    // clientID + 1 shows the client as a 1-based number.
                    Trace.WriteLine("FS (Async): " + fileKind.ToString() + ", " + fileInfoType.ToString() + ", "
                        + "client " + (clientID + 1).ToString() + ", "
                        + "file " + fileName + ", "
                        + "value " + fileInfoValue.ToString());
                }

                OnAsyncFileMessage(fileKind, fileName, fileInfoType, fileInfoValue, unixTime);
            }
            else
            {
                Trace.Assert(false);
            }

            return ErrorCodes.NoError;
        }

        protected virtual ErrorCodes UnpackServerData(byte[] data, int offset)
        {
            NcServerMessageType type = (NcServerMessageType)BitConverter.ToUInt16(data, offset);
            offset += 2;
            return UnpackServerData(type, data, offset);
        }

        /// <summary>
        /// Each case reads its own fixed layout after the two subtype bytes and passes the values
        /// on; only an unknown subtype returns GenericError.
        /// </summary>
        protected virtual ErrorCodes UnpackServerData(NcServerMessageType type, byte[] data, int offset)
        {
            switch (type)
            {
                // The Ewi case has no try block of its own, so read errors go up to the catch in
                // HandleCommClientMessage.
                case NcServerMessageType.Ewi:
                    {
                        string ewiText = "";

                        // Ewi layout: text length in bytes, type, kind, number, parameter, time,
                        // version, extra-data kind, a 64-byte extra block and its value (90 bytes
                        // before the text), then the UTF-16 text.
                        int textLength = BitConverter.ToUInt16(data, offset);
                        offset += 2;
                        EwiTypes ewiType = (EwiTypes)BitConverter.ToUInt16(data, offset);
                        offset += 2;
                        EwiKinds ewiKind = (EwiKinds)BitConverter.ToUInt16(data, offset);
                        offset += 2;
                        int ewiNumber = BitConverter.ToUInt16(data, offset);
                        offset += 2;
                        int ewiParam = BitConverter.ToInt32(data, offset);
                        offset += 4;
                        uint ewiTime = BitConverter.ToUInt32(data, offset);
                        offset += 4;
                        int ewiVersion = BitConverter.ToInt32(data, offset);
                        offset += 4;
                        EwiExDataKind exDataKind = (EwiExDataKind)BitConverter.ToUInt16(data, offset);
                        offset += 2;
                        byte[] exData = new byte[64];
                        Array.Copy(data, offset, exData, 0, 64);
                        offset += 64;
                        uint exDataValue = BitConverter.ToUInt32(data, offset);
                        offset += 4;

                        if (textLength > 0)
                        {
                            ewiText = Encoding.Unicode.GetString(data, offset, textLength);
                            offset += textLength;
                        }

                        AsyncEwiMessage(ewiType, ewiKind, ewiNumber, ewiParam, ewiText, ewiTime, ewiVersion, exDataKind, exData, exDataValue);
                    }
                    break;
                case NcServerMessageType.Diag:
                    try
                    {
                        // Diag layout: one state byte, one data type byte, then a 32-bit value.
                        DiagMeasureState measState = (DiagMeasureState)data[offset];
                        offset++;
                        DiagDataType measDataType = (DiagDataType)data[offset];
                        offset++;
                        uint measValue = BitConverter.ToUInt32(data, offset);
                        offset += 4;
                        AsyncMeasMessage(measState, measDataType, measValue);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex);
                    }
                    break;
                case NcServerMessageType.Tools:
                    try
                    {
                        // Tools layout: magazine index, tool index and version, 4 bytes each.
                        uint magazinIndex = BitConverter.ToUInt32(data, offset);
                        offset += 4;
                        uint toolIndex = BitConverter.ToUInt32(data, offset);
                        offset += 4;
                        int version = BitConverter.ToInt32(data, offset);
                        offset += 4;
                        AsyncToolMessage(magazinIndex, toolIndex, version);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex);
                    }
                    break;
                case NcServerMessageType.MotionBlock:
                    try
                    {
                        int blockNumber = BitConverter.ToInt32(data, offset);
                        offset += 4;
                        AsyncChangeMotionBlock(blockNumber);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex);
                    }
                    break;
                case NcServerMessageType.MachParam:
                    try
                    {
                        AsyncChangeMachParams();
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex);
                    }
                    break;
                case NcServerMessageType.NcPanelChanNum:
                    {
                        // These reads are outside the inner try, so a short payload is caught by
                        // HandleCommClientMessage rather than here.
                        int chanNum = BitConverter.ToInt32(data, offset);
                        offset += 4;
                        int version = BitConverter.ToInt32(data, offset);
                        offset += 4;
                        try
                        {
                            AsyncNcPanelChan(chanNum, version);
                        }
                        catch (Exception ex)
                        {
                            Logger.LogException(ex);
                        }
                    }
                    break;
                case NcServerMessageType.CommClients:
                    {
                        int version = BitConverter.ToInt32(data, offset);
                        offset += 4;
                        try
                        {
                            AsyncChangeClientsInfo(version);
                        }
                        catch (Exception ex)
                        {
                            Logger.LogException(ex);
                        }
                    }
                    break;
                case NcServerMessageType.DrivesState:
                    try
                    {
                        // Drives state is a single byte; offset moves past it even if the handler
                        // throws.
                        NcDrivesStates drivesState = (NcDrivesStates)data[offset];
                        AsyncChangeDrivesState(drivesState);
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex);
                    }
                    offset++;
                    break;
                case NcServerMessageType.ToolTable:
                    try
                    {
                        AsyncChangeToolTable();
                    }
                    catch (Exception ex)
                    {
                        Logger.LogException(ex);
                    }
                    break;
                default:
                    Trace.Assert(false);
                    return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Subscribers to AsyncXMessage get the raw buffer and offset before any field is decoded.
        /// </summary>
        protected virtual ErrorCodes UnpackXdata(byte[] data, int offset)
        {
            try
            {
                if (AsyncXMessage != null)
                    AsyncXMessage(this, new AsyncEventArgs(data, offset));
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            // Header: version, relative time, data id and data length, 4 bytes each; these reads
            // are not guarded here, so a short payload goes to the caller's catch.
            int version = BitConverter.ToInt32(data, offset);
            offset += 4;
            uint relTime = BitConverter.ToUInt32(data, offset);
            offset += 4;
            uint dataId = BitConverter.ToUInt32(data, offset);
            offset += 4;
            uint dataLen = BitConverter.ToUInt32(data, offset);
            offset += 4;

            byte[] xdata = null;
            try
            {
                // A zero length leaves xdata null; a length past the buffer end makes Array.Copy
                // throw, which is logged, and AsyncXDataMessage is then not called.
                if (dataLen > 0u)
                {
                    xdata = new byte[(int)dataLen];
                    Array.Copy(data, offset, xdata, 0, dataLen);
                }
                AsyncXDataMessage(version, relTime, dataId, dataLen, xdata);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// The same args object goes first to _ChangeXdata subscribers and then to the base class
        /// ReceiveXdata.
        /// </summary>
        protected void AsyncXDataMessage(int version, uint relTime_in_mks, uint data_ID, uint data_len, byte[] data)
        {
            ChangeXdataEventArgs args = new ChangeXdataEventArgs(version, relTime_in_mks, data_ID, data_len, data);
            if (_ChangeXdata != null)
                _ChangeXdata(this, args);
            base.ReceiveXdata(this, args);
        }

        protected void OnAsyncFileMessage(EwiFileKinds kind, string filename, EwiFileInfoTypes fileInfoType, int fileInfoValue, uint unixTime)
        {
            try
            {
                DateTime fileTime;
                // The file time is converted from Unix seconds before forwarding; conversion
                // errors are logged along with any file manager error.
                TimeUtilites.UnixTimeToDateTime(unixTime, out fileTime);
                if (_fileManager != null)
                    _fileManager.OnFileMessage(kind, filename, fileInfoType, fileInfoValue, fileTime);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// The event is raised only when it has subscribers.
        /// </summary>
        protected virtual void AsyncToolMessage(uint magazin_index, uint tool_index, int version)
        {
            if (ChangeTool != null)
                ChangeTool(this, new ChangeToolEventArgs(magazin_index, tool_index, version));
        }

        /// <summary>
        /// chanNum is 1-based, so 3 selects list index 2; zero or a negative number passes a null
        /// channel.
        /// </summary>
        protected virtual void AsyncNcPanelChan(int chanNum, int version)
        {
            AbstractChannel channel = null;
            if (chanNum > 0)
                channel = _chanList.GetAt(chanNum - 1);

            // This call is outside the try block, so its exceptions reach the caller, unlike those
            // of the event below.
            OnChangeNcPanelActiveChannel(channel);

            try
            {
                if (ChangeNcPanelActChannel != null)
                    ChangeNcPanelActChannel(this, new ChangeChannelNumEventArgs(chanNum, version));
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        /// <summary>
        /// Channel payload: a 32-bit channel number, then a 16-bit subtype passed to the overload;
        /// only the channel number read is guarded, so a failing subtype read throws to
        /// HandleCommClientMessage.
        /// </summary>
        protected virtual ErrorCodes UnpackChannelData(byte[] data, int offset)
        {
            int chanNum = 0;
            try
            {
                chanNum = BitConverter.ToInt32(data, offset);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            offset += 4;

            NcChannelMessageType type = (NcChannelMessageType)BitConverter.ToUInt16(data, offset);
            offset += 2;
            return UnpackChannelData(chanNum, type, data, offset);
        }
    }
}
