/*
 * Decodes the binary payloads that reach this client from the NC side and turns them into channel
 * updates, panel updates and events. UnpackChannelData resolves the channel and reads the fields
 * of one message type in wire order. UnpackAxisData and UnpackPlcData first read a small header
 * and then pass the rest of the buffer to an overload chosen by that header. The PLC path checks
 * the object type, then the device type, and ends in one decoder per panel object; each decoder
 * reads a fixed-size record, updates PanelHandler.ActiveOpPanel when one is set and calls the
 * matching On...Changed method. Every decoder advances its own copy of offset, so callers never
 * learn how many bytes were used, and DeactivateControlPanels tears down the virtual operator
 * panel.
 */
using System;
using System.Diagnostics;
using System.Text;
using System.Net.Sockets;

using EvvaVo;

namespace PcNcCommClient
{
    // -------------------------------------------------------------------
    public partial class AbstractCommClient : AbstractServer, INcFunctions, ISimpleNcFunctions, ISimpleSercosFunctions,
        IXdataFunctions, IMachParamFunctions, ICompensationsFunctions, IToolTableFunctions, IZeroShiftTableFunctions,
        ISimpleSoftPlcHandler
    {
        // -------------------------------------------------------------------
        protected virtual ErrorCodes UnpackChannelData(
            int channelNum, NcChannelMessageType type, byte[] data, int offset)
        {
            // res holds the result of the struct conversions in the marshalled cases. Every case
            // that reaches its break ends in NoError, so only the early returns report
            // GenericError or a conversion code to the caller.
            ErrorCodes res = ErrorCodes.NoError;

            // channelNum is 1-based on the wire while _chanList is 0-based, so channel 1 maps to
            // list index 0; a missing channel or a non-AbstractCommChannel entry fails the whole
            // message before any payload byte is read.
            AbstractCommChannel chan = _chanList.GetAt(channelNum - 1) as AbstractCommChannel;
            if (chan == null)
                return ErrorCodes.GenericError;

            // These locals are shared across the switch cases so every case can reuse them; each
            // case reads its own fields from offset in the fixed order the sender wrote them, and
            // any reorder or size change shifts every later field.
            int chanState = 0;
            double dblVal1 = 0.0, dblVal2 = 0.0;
            uint uintVal1 = 0, uintVal2 = 0;
            IpoModes ipoMode = IpoModes.Init;
            IpoStates ipoState = IpoStates.Init;
            ChanFuncTypes funcType = ChanFuncTypes.ChanFuncEmpty;
            byte vectorIndex = 0;
            short axIndex = -1;
            uint boolState = 0;
            uint dataListenerId = 0;
            byte textIndex = 0, imageIndex = 0;
            uint binDataLength = 0;
            byte[] buffer = null;
            string text = "";

            // All multi-byte fields go through BitConverter, which reads in the byte order of the
            // running machine, so the sender must use the same order. In cases with no try block,
            // an exception from BitConverter or from indexing data on a short buffer leaves this
            // method and reaches the caller. In cases inside a try, such an exception is logged
            // and the message still returns NoError.
            switch (type)
            {
                case NcChannelMessageType.ChanState:
                    // The layout is a 4-byte state followed by a 4-byte channel state word, 8
                    // bytes in all. Here offset is not advanced after the last field because
                    // nothing follows it.
                    ChannelStates newState = (ChannelStates)BitConverter.ToUInt32(data, offset);
                    offset += 4;
                    chanState = BitConverter.ToInt32(data, offset);
                    //
                    if (ChangeChannelState != null)
                        ChangeChannelState(this, new ChangeChannelStateEventArgs(channelNum, newState, chanState));
                    break;
                //
                case NcChannelMessageType.ChanMode:
                    // ChanMode has the same 8-byte layout as ChanState. The mode word is cast to
                    // ChannelModes with no range check, so a value that matches no named member
                    // still reaches the handler as that enum.
                    ChannelModes newMode = (ChannelModes)BitConverter.ToUInt32(data, offset);
                    offset += 4;
                    chanState = BitConverter.ToInt32(data, offset);
                    //
                    if (ChangeChannelMode != null)
                        ChangeChannelMode(this, new ChangeChannelModeEventArgs(channelNum, newMode, chanState));
                    break;
                //
                case NcChannelMessageType.FilePos:
                    // Unlike ChanMsg and ChanMdiString, the file name length comes first, then
                    // four ints: buffer, program, line and channel state. So the string starts at
                    // offset + 20.
                    string newFile = "";
                    int fileLenCount = -1;
                    int bufIndex = 0, progIndex = 0, lineIndex = 0;
                    //
                    fileLenCount = BitConverter.ToInt32(data, offset);
                    offset += 4;
                    bufIndex = BitConverter.ToInt32(data, offset);
                    offset += 4;
                    progIndex = BitConverter.ToInt32(data, offset);
                    offset += 4;
                    lineIndex = BitConverter.ToInt32(data, offset);
                    offset += 4;
                    chanState = BitConverter.ToInt32(data, offset);
                    offset += 4;
                    // A length of zero or below means no file name and leaves newFile empty, so
                    // the event still fires with an empty string.
                    if (fileLenCount > 0)
                    {
                        // fileLenCount is a byte count, not a character count, because
                        // UnicodeEncoding is UTF-16 with two bytes per character. For example, 10
                        // bytes decode to 5 characters. The bounds check returns an error before
                        // GetString can throw on a short buffer.
                        if (fileLenCount > data.Length - offset)
                            return ErrorCodes.GenericError;
                        UnicodeEncoding enc = new UnicodeEncoding();
                        newFile = enc.GetString(data, offset, fileLenCount);
                        offset += fileLenCount;
                    }
                    //
                    if (ChangeChannelFilePosition != null)
                        ChangeChannelFilePosition(this, new ChangeChannelFilePosEventArgs(
                            channelNum, newFile, bufIndex, progIndex, lineIndex, chanState));
                    break;
                //
                case NcChannelMessageType.SpindleOverride:
                    // Spindle and feed overrides arrive as an 8-byte double followed by the 4-byte
                    // channel state, 12 bytes in all.
                    dblVal1 = BitConverter.ToDouble(data, offset);
                    offset += 8;
                    chanState = BitConverter.ToInt32(data, offset);
                    offset += 4;
                    //
                    if (ChangeChannelSpindleOver != null)
                        ChangeChannelSpindleOver(this, new ChangeChannelDoubleDataEventArgs(
                            channelNum, dblVal1, chanState));
                    break;
                //
                case NcChannelMessageType.FeedOverride:
                    // FeedOverride has the same 12-byte layout as SpindleOverride, a double
                    // followed by the channel state, and differs only in the event it raises.
                    dblVal1 = BitConverter.ToDouble(data, offset);
                    offset += 8;
                    chanState = BitConverter.ToInt32(data, offset);
                    offset += 4;
                    //
                    if (ChangeChannelFeedOver != null)
                        ChangeChannelFeedOver(this, new ChangeChannelDoubleDataEventArgs(
                            channelNum, dblVal1, chanState));
                    break;
                //
                case NcChannelMessageType.ExternFeedOverride:
                    // The external override is sent as an unsigned integer and scaled here by
                    // PcNcConstants.ExternalFeedOver_1_C. For example, if that constant is 100.0,
                    // a raw 250 becomes 2.5. The division is floating point only if that constant
                    // is a floating-point type.
                    uint externOver = BitConverter.ToUInt32(data, offset);
                    offset += 4;
                    chanState = BitConverter.ToInt32(data, offset);
                    offset += 4;
                    dblVal1 = externOver / PcNcConstants.ExternalFeedOver_1_C;
                    //
                    if (ChangeChannelExternFeedOver != null)
                        ChangeChannelExternFeedOver(this, new ChangeChannelDoubleDataEventArgs(
                            channelNum, dblVal1, chanState));
                    break;
                //
                case NcChannelMessageType.IpoBufferState:
                    // IpoBufferState carries two unsigned 4-byte counters and then the channel
                    // state, 12 bytes in all. Both counters reach ChangeChannelIpdBuffer in the
                    // order they were read.
                    uintVal1 = BitConverter.ToUInt32(data, offset);
                    offset += 4;
                    uintVal2 = BitConverter.ToUInt32(data, offset);
                    offset += 4;
                    chanState = BitConverter.ToInt32(data, offset);
                    offset += 4;
                    if (ChangeChannelIpdBuffer != null)
                        ChangeChannelIpdBuffer(this, new ChangeChannelIpdBufferEventArgs(
                            channelNum, uintVal1, uintVal2, chanState));
                    break;
                //
                case NcChannelMessageType.IpoData:
                    // Interpolation mode and interpolation state are each a 4-byte word cast
                    // straight to their enums, followed by the channel state, 12 bytes in all.
                    ipoMode = (IpoModes)BitConverter.ToUInt32(data, offset);
                    offset += 4;
                    ipoState = (IpoStates)BitConverter.ToUInt32(data, offset);
                    offset += 4;
                    chanState = BitConverter.ToInt32(data, offset);
                    offset += 4;
                    //
                    if (ChangeChannelIpoData != null)
                        ChangeChannelIpoData(this, new ChangeChannelIpoDataEventArgs(
                            channelNum, ipoMode, ipoState, chanState));
                    break;
                //
                case NcChannelMessageType.ChanFunc:
                    // The payload is packed as 1 byte of function type, 1 byte of vector index, a
                    // 2-byte signed axis index and a 4-byte state, 8 bytes in all. Function types
                    // other than GVector and MFunction are read but raise no event.
                    funcType = (ChanFuncTypes)data[offset];
                    offset++;
                    vectorIndex = data[offset];
                    offset++;
                    axIndex = BitConverter.ToInt16(data, offset);
                    offset += 2;
                    chanState = BitConverter.ToInt32(data, offset);
                    offset += 4;
                    //
                    if (funcType == ChanFuncTypes.ChanFunc_G)
                    {
                        // A ChanFunc_G record raises ChangeChannelGVector, and a ChanFunc_MT
                        // record raises ChangeChannelMTDVector. Both use the same event-args type
                        // and pass the vector index and the signed axis index through unchanged,
                        // so an axis index of -1 on the wire reaches the handler as -1.
                        if (ChangeChannelGVector != null)
                            ChangeChannelGVector(this, new ChangeChannelGMTDVectorEventArgs(
                                channelNum, vectorIndex, axIndex, chanState));
                    }
                    else if (funcType == ChanFuncTypes.ChanFunc_MT)
                    {
                        if (ChangeChannelMTDVector != null)
                            ChangeChannelMTDVector(this, new ChangeChannelGMTDVectorEventArgs(
                                channelNum, vectorIndex, axIndex, chanState));
                    }
                    break;
                //
                case NcChannelMessageType.Feed:
                    // Feed carries the current feed rate as an 8-byte double and then the channel
                    // state, the same 12-byte layout as the override messages.
                    dblVal1 = BitConverter.ToDouble(data, offset);
                    offset += 8;
                    chanState = BitConverter.ToInt32(data, offset);
                    offset += 4;
                    //
                    if (ChangeChannelFeedrate != null)
                        ChangeChannelFeedrate(this, new ChangeChannelDoubleDataEventArgs(
                            channelNum, dblVal1, chanState));
                    break;
                //
                case NcChannelMessageType.AutoProgSel:
                    // A 4-byte word carries the flag; any non-zero value is passed on as true.
                    boolState = BitConverter.ToUInt32(data, offset);
                    offset += 4;
                    chanState = BitConverter.ToInt32(data, offset);
                    offset += 4;
                    //
                    if (ChangeChannelAutoProgReselect != null)
                        ChangeChannelAutoProgReselect(this, new ChangeChannelBoolEventArgs(
                            channelNum, boolState != 0, chanState));
                    break;
                //
                case NcChannelMessageType.AutoProgStart:
                    // AutoProgStart, M1Active and FeedStop share the AutoProgSel layout: a 4-byte
                    // flag word, then the channel state. A raw flag of 2 therefore arrives as
                    // true, just like 1.
                    boolState = BitConverter.ToUInt32(data, offset);
                    offset += 4;
                    chanState = BitConverter.ToInt32(data, offset);
                    offset += 4;
                    //
                    if (ChangeChannelAutoProgStart != null)
                        ChangeChannelAutoProgStart(this, new ChangeChannelBoolEventArgs(
                            channelNum, boolState != 0, chanState));
                    break;
                //
                case NcChannelMessageType.M1Active:
                    // The M1Active flag is reported through ChangeChannelOptStop, not through an
                    // event named after the message.
                    boolState = BitConverter.ToUInt32(data, offset);
                    offset += 4;
                    chanState = BitConverter.ToInt32(data, offset);
                    offset += 4;
                    //
                    if (ChangeChannelOptStop != null)
                        ChangeChannelOptStop(this, new ChangeChannelBoolEventArgs(
                            channelNum, boolState != 0, chanState));
                    break;
                //
                case NcChannelMessageType.Msg:
                    // In message payloads the channel state comes first, unlike the status cases
                    // above where it comes last.
                    chanState = BitConverter.ToInt32(data, offset);
                    offset += 4;
                    // The fixed part of a Msg payload is 14 bytes: state, listener id, text index,
                    // image index and the 4-byte payload length. The binary payload follows
                    // directly. For example, a length of 6 with only 4 bytes left after the header
                    // returns GenericError, and no event fires.
                    dataListenerId = BitConverter.ToUInt32(data, offset);
                    offset += 4;
                    textIndex = data[offset];
                    offset++;
                    imageIndex = data[offset];
                    offset++;
                    binDataLength = BitConverter.ToUInt32(data, offset);
                    offset += 4;
                    if (binDataLength > 0)
                    {
                        // The uint comparison rejects lengths past the end of the buffer before
                        // allocating. When the length is zero, buffer stays null and the event
                        // receives null with length 0.
                        if (binDataLength > (uint)(data.Length - offset))
                            return ErrorCodes.GenericError;
                        // The payload is copied into a new array, so the event receives only the
                        // message bytes and not the rest of data.
                        buffer = new byte[binDataLength];
                        Array.Copy(data, offset, buffer, 0, (int)binDataLength);
                    }
                    //
                    if (ChangeChannelMsg != null)
                        ChangeChannelMsg(this, new ChangeChannelMsgEventArgs(
                            channelNum, chanState, dataListenerId, textIndex, imageIndex, binDataLength, buffer));
                    break;
                //
                case NcChannelMessageType.MdiString:
                    // The MdiString header is 8 bytes, the channel state and then the text length,
                    // and the UTF-16 text follows it. For example, 8 bytes of text decode to 4
                    // characters.
                    chanState = BitConverter.ToInt32(data, offset);
                    offset += 4;
                    binDataLength = BitConverter.ToUInt32(data, offset);
                    offset += 4;
                    // This length is also in bytes of UTF-16 text. A zero length leaves text as
                    // the empty string.
                    if (binDataLength > 0)
                    {
                        if (binDataLength > (uint)(data.Length - offset))
                            return ErrorCodes.GenericError;
                        UnicodeEncoding enc = new UnicodeEncoding();
                        text = enc.GetString(data, offset, (int)binDataLength);
                    }
                    //
                    if (ChangeChannelMdiString != null)
                        ChangeChannelMdiString(this, new ChangeChannelMdiEventArgs(
                            channelNum, chanState, text));
                    break;
                //
                case NcChannelMessageType.ChanMHS:
                    // ChanMHS uses the 8-byte word-plus-state layout of ChanState, with the word
                    // cast to drv_channel_MHS.
                    drv_channel_MHS mhs = (drv_channel_MHS)BitConverter.ToUInt32(data, offset);
                    offset += 4;
                    chanState = BitConverter.ToInt32(data, offset);
                    //
                    if (ChangeChannelMHS != null)
                        ChangeChannelMHS(this, new ChangeChannelMHSEventArgs(channelNum, mhs, chanState));
                    break;
                //
                case NcChannelMessageType.ChanHandAxAssign:
                    // The try block confines a short or malformed buffer to a logged exception, so
                    // the method still returns OK.
                    try
                    {
                        uint hwAssignCount = 0u;
                        uint idx2 = 0u;
                        uint hwAssign2 = 0u;
                        //
                        hwAssignCount = BitConverter.ToUInt32(data, offset);
                        offset += 4;
                        // Only the first four assignments are applied even if more are announced.
                        // Any extra bytes are not skipped, so with a count above 4 the following
                        // state read lands inside the surplus bytes.
                        if (hwAssignCount > 4u)
                            hwAssignCount = 4u;
                        //
                        for (idx2 = 0; idx2 < hwAssignCount; idx2++)
                        {
                            // Each assignment is a single byte, and its position in the loop is
                            // the index passed to the channel.
                            hwAssign2 = (uint)data[offset];
                            offset++;
                            //
                            chan.InternalChangeChanHwAssign(idx2, hwAssign2);
                        }
                        chanState = BitConverter.ToInt32(data, offset);
                        offset += 4;
                    }
                    catch (Exception e)
                    {
                        Logger.LogException(e);
                    }
                    break;
                //
                case NcChannelMessageType.ContourInfo:
                    try
                    {
                        NcContourInfo_t contourInfo = new NcContourInfo_t();

                        res = MarshalHelper.ByteArrayToStruct<NcContourInfo_t>(
                            ref data, offset, ref contourInfo);
                        // offset advances by the marshalled struct size whether or not the
                        // conversion succeeded. A failed conversion still returns res from inside
                        // the try, before the channel is updated.
                        offset += (int)MarshalHelper.SizeOf(contourInfo);
                        //
                        if (res != ErrorCodes.NoError)
                            return res;
                        //
                        chan.InternalChangeChanContourInfo(contourInfo);
                    }
                    catch (Exception e)
                    {
                        Logger.LogException(e);
                    }
                    break;
                //
                case NcChannelMessageType.AxesInfo:
                    try
                    {
                        // This message carries no payload; it only triggers the channel to refresh
                        // its axes info.
                        chan.AsyncChangeChannelAxesInfo(this, new ChangeChannelEventArgs(chan));
                    }
                    catch (Exception e)
                    {
                        Logger.LogException(e);
                    }
                    break;
                //
                case NcChannelMessageType.IpoParams:
                    try
                    {
                        // IpoParams follows the ContourInfo pattern. After a successful conversion
                        // the channel receives the struct first, and then ChangeChannelIpoParams
                        // is raised with the same struct.
                        InterpolationParams_t ipoParams = new InterpolationParams_t();

                        res = MarshalHelper.ByteArrayToStruct<InterpolationParams_t>(
                            ref data, offset, ref ipoParams);
                        offset += (int)MarshalHelper.SizeOf(ipoParams);
                        //
                        if (res != ErrorCodes.NoError)
                            return res;
                        //
                        chan.InternalChangeIpoParams(ipoParams);
                        //
                        // generate event
                        if (ChangeChannelIpoParams != null)
                            ChangeChannelIpoParams(this, new ChangeIpoParamsEventArgs(chan, ipoParams));
                    }
                    catch (Exception e)
                    {
                        // An exception thrown by a ChangeChannelIpoParams handler is also caught
                        // here. It is logged, and the message still counts as handled.
                        Logger.LogException(e);
                    }
                    break;
                //
                case NcChannelMessageType.FeedStop:
                    boolState = BitConverter.ToUInt32(data, offset);
                    offset += 4;
                    chanState = BitConverter.ToInt32(data, offset);
                    offset += 4;
                    //
                    if (ChangeChannelFeedStop != null)
                        ChangeChannelFeedStop(this, new ChangeChannelBoolEventArgs(
                            channelNum, boolState != 0, chanState));
                    break;
                //
                case NcChannelMessageType.MFuncHandled:
                    // MFuncHandled reads the handled M function number as a signed 4-byte int,
                    // then the channel state, and passes both through
                    // ChangeChannelHandledMFuncNum.
                    int handledMFuncNum = BitConverter.ToInt32(data, offset);
                    offset += 4;
                    chanState = BitConverter.ToInt32(data, offset);
                    //
                    if (ChangeChannelHandledMFuncNum != null)
                        ChangeChannelHandledMFuncNum(
                            this, new ChangeChannelIntDataEventArgs(channelNum, handledMFuncNum, chanState));
                    break;
                //
                case NcChannelMessageType.ProbeMsg:
                    try
                    {
                        // The channel is given the probe message first, and then ChannelProbeMsg
                        // is raised. If the conversion fails, its code is returned before either
                        // of these happens.
                        ChProbeMsg probeMsg = new ChProbeMsg();

                        res = MarshalHelper.ByteArrayToStruct<ChProbeMsg>(
                            ref data, offset, ref probeMsg);
                        offset += (int)MarshalHelper.SizeOf(probeMsg);
                        //
                        if (res != ErrorCodes.NoError)
                            return res;
                        //
                        chan.InternalFireProbeMsg(probeMsg);
                        //
                        // generate event
                        if (ChannelProbeMsg != null)
                            ChannelProbeMsg(this, new ChannelProbeMsgEventArgs(chan, probeMsg));
                    }
                    catch (Exception e)
                    {
                        Logger.LogException(e);
                    }
                    break;
                //
                case NcChannelMessageType.ChanHandwheelData:
                    try
                    {
                        // Handwheel records follow the count back to back, and each one advances
                        // offset by its marshalled size. A count of zero or below skips the loop,
                        // so the state word is read directly after the count.
                        int hwCount = BitConverter.ToInt32(data, offset);
                        offset += 4;
                        //
                        // upate all handwheels of channel
                        for (int i = 0; i < hwCount; i++)
                        {
                            ChannelHandwheel_t hwData = new ChannelHandwheel_t();

                            res = MarshalHelper.ByteArrayToStruct<ChannelHandwheel_t>(
                                ref data, offset, ref hwData);
                            offset += (int)MarshalHelper.SizeOf(hwData);
                            //
                            if (hwData.index < 4)
                                chan.ChannelHandwheels[hwData.index].InternalSetChanHwData(hwData);

                            // generate event
                            if (ChangeChannelHandwheelData != null)
                                ChangeChannelHandwheelData(this, new ChangeChannelHandwheelDataEventArgs(
                                    chan, hwData));
                        }
                        //
                        int hwStateWord = BitConverter.ToInt32(data, offset);
                        offset += 4;
                    }
                    catch (Exception e)
                    {
                        Logger.LogException(e);
                    }
                    break;
                //
                case NcChannelMessageType.ChanIntSyncVar:
                    try
                    {
                        uint idx = BitConverter.ToUInt32(data, offset);
                        offset += 4;
                        long newValue = BitConverter.ToInt64(data, offset);
                        offset += 8;
                        // 4 bytes of Int64 index plus value, then a 4-byte timestamp that is
                        // skipped: 16 bytes per message.
                        offset += 4; // skip timestamp

                        chan.OnChangeChanIntSyncVar((int)idx, newValue);
                    }
                    catch (Exception e)
                    {
                        Logger.LogException(e);
                    }
                    break;
                //
                case NcChannelMessageType.ChanDblSyncVar:
                    try
                    {
                        // ChanDblSyncVar has the same 16-byte layout as ChanIntSyncVar, with an
                        // 8-byte double in place of the Int64.
                        uint idx = BitConverter.ToUInt32(data, offset);
                        offset += 4;
                        double newValue = BitConverter.ToDouble(data, offset);
                        offset += 8;
                        offset += 4; // skip timestamp

                        chan.OnChangeChanDblSyncVar((int)idx, newValue);
                    }
                    catch (Exception e)
                    {
                        Logger.LogException(e);
                    }
                    break;
                //
                case NcChannelMessageType.WorkpieceParams:
                    try
                    {
                        // WorkpieceParams uses the same convert, update the channel, then raise
                        // the event sequence as IpoParams. A handler exception is logged, and the
                        // message still returns NoError.
                        WorkpieceParams_t workpieceParams = new WorkpieceParams_t();

                        res = MarshalHelper.ByteArrayToStruct<WorkpieceParams_t>(
                            ref data, offset, ref workpieceParams);
                        offset += (int)MarshalHelper.SizeOf(workpieceParams);
                        //
                        if (res != ErrorCodes.NoError)
                            return res;
                        //
                        chan.InternalChangeWorkpieceParams(workpieceParams);
                        //
                        // generate event
                        if (ChangeChannelWorkpieceParams != null)
                            ChangeChannelWorkpieceParams(this, new ChangeWorkpieceParamsEventArgs(chan, workpieceParams));
                    }
                    catch (Exception e)
                    {
                        Logger.LogException(e);
                    }
                    break;
                //
                default:
                    // An unknown message type asserts in debug builds and is reported as an error
                    // rather than silently skipped.
                    Trace.Assert(false);
                    return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        // -------------------------------------------------------------------
        protected virtual ErrorCodes UnpackAxisData(byte[] data, int offset)
        {
            // The axis header is a 4-byte axis index followed by a 2-byte message type, 6 bytes in
            // all. The overload is called with offset pointing at the first byte after the header.
            int axIndex = 0;

            try
            {
                // get index of axis
                axIndex = BitConverter.ToInt32(data, offset);
            }
            catch (Exception e)
            {
                // If the index cannot be read, the failure is logged and GenericError is returned
                // before the message type is read.
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            offset += 4;
            //
            NcAxisMessageType msg = (NcAxisMessageType)BitConverter.ToUInt16(data, offset);
            offset += 2;

            return UnpackAxisData(axIndex, msg, data, offset);
        }

        // -------------------------------------------------------------------
        protected virtual ErrorCodes UnpackAxisData(int axIndex, NcAxisMessageType type, byte[] data, int offset)
        {
            // This base version reads nothing and accepts every axis message. A derived class must
            // override this overload to decode axis payloads.
            return ErrorCodes.NoError;
        }

        // -------------------------------------------------------------------
        protected virtual ErrorCodes UnpackPlcData(byte[] data, int offset)
        {
            // get device type
            PlcDeviceTypes devType = (PlcDeviceTypes)BitConverter.ToUInt32(data, offset);
            // The PLC header is a 4-byte device type and a 1-byte object type, 5 bytes in all. The
            // overload receives the offset of the first byte after the header.
            offset += 4;

            // get object type
            PlcObjectTypes objType = (PlcObjectTypes)data[offset];
            offset++;

            return UnpackPlcData(devType, objType, data, offset);
        }

        // -------------------------------------------------------------------
        protected virtual ErrorCodes UnpackPlcData(PlcDeviceTypes type, PlcObjectTypes obj_type, byte[] data, int offset)
        {
            // unknown object type
            switch (obj_type)
            {
                // Object types not listed here are rejected before the device type is checked.
                // Keyboard passes this first check, but no device branch below handles it, so it
                // also ends in GenericError.
                case PlcObjectTypes.M_Keys:
                case PlcObjectTypes.F_Keys:
                case PlcObjectTypes.Keyboard:
                case PlcObjectTypes.InfoString:
                case PlcObjectTypes.S_Keys:
                case PlcObjectTypes.NC_Keys:
                case PlcObjectTypes.NC_Selectors:
                case PlcObjectTypes.NC_Handwheels:
                    break;
                //
                default:
                    return ErrorCodes.GenericError;
            }

            // known devices/objects
            switch (type)
            {
                // Each device accepts only its own object types. For example, an OpPanel message
                // with NC_Keys passes the first switch, matches no branch here and falls through
                // to the final GenericError.
                case PlcDeviceTypes.OpPanel:
                    if (obj_type == PlcObjectTypes.M_Keys)
                        return UnpackMKeyData(data, offset);
                    else if (obj_type == PlcObjectTypes.F_Keys)
                        return UnpackFKeyData(data, offset);
                    else if (obj_type == PlcObjectTypes.InfoString)
                        return UnpackInfoStringData(data, offset);
                    else if (obj_type == PlcObjectTypes.S_Keys)
                        return UnpackSKeyData(data, offset);
                    break;
                //
                case PlcDeviceTypes.NcPanel:
                    if (obj_type == PlcObjectTypes.NC_Keys)
                        return UnpackNcKeyData(data, offset);
                    else if (obj_type == PlcObjectTypes.NC_Selectors)
                        return UnpackNcSelectorData(data, offset);
                    else if (obj_type == PlcObjectTypes.NC_Handwheels)
                        return UnpackNcHandwheelData(data, offset);
                    break;
                //
                case PlcDeviceTypes.Electric:
                    // Electric device messages are refused whatever their object type.
                    return ErrorCodes.GenericError;
                //
                default:
                    return ErrorCodes.GenericError;
            }

            return ErrorCodes.GenericError;
        }

        // -------------------------------------------------------------------
        protected virtual ErrorCodes UnpackMKeyData(byte[] data, int offset)
        {
            // Layout: 5 single bytes, then a 4-byte keyboard offset, 9 bytes in all. The whole
            // record is read before the client filter.
            byte textIndex = data[offset];
            offset++;

            // In an M key record the client id is the second byte. F key records carry it in the
            // third byte, after a 2-byte text index.
            byte clientId = data[offset];
            offset++;

            byte imageIndex = data[offset];
            offset++;

            byte groupIndex = data[offset];
            offset++;

            KeyStateFlags state = (KeyStateFlags)data[offset];
            offset++;

            int keyboardOffset = BitConverter.ToInt32(data, offset);
            offset += 4;

            // M and F key updates addressed to another client are consumed and ignored. They
            // return OK so the caller does not treat them as errors.
            if (clientId != ClientID)
                return ErrorCodes.NoError;

            // set new key values if GUI
            if (PanelHandler.ActiveOpPanel != null)
                PanelHandler.ActiveOpPanel.UpdateMKey(textIndex, imageIndex, groupIndex, state, keyboardOffset);

            // fire event
            OnMKeyChanged(new MKeyEventArgs(textIndex, imageIndex, groupIndex, state, keyboardOffset));

            return ErrorCodes.NoError;
        }

        // -------------------------------------------------------------------
        protected virtual ErrorCodes UnpackFKeyData(byte[] data, int offset)
        {
            // An F key record is 16 bytes: 2-byte text index, client id, 4-byte image, 4-byte
            // selection, state byte and 4-byte keyboard offset. As with M keys, the ClientID
            // filter runs only after the whole record has been read.
            ushort text = BitConverter.ToUInt16(data, offset);
            offset += 2;

            byte client = data[offset];
            offset++;

            // The image and selection fields are 4 bytes on the wire and are widened to ulong for
            // the event arguments.
            ulong img = BitConverter.ToUInt32(data, offset);
            offset += 4;

            ulong sel = BitConverter.ToUInt32(data, offset);
            offset += 4;

            KeyStateFlags state = (KeyStateFlags)data[offset];
            offset++;

            int keyBoardOffset = BitConverter.ToInt32(data, offset);
            offset += 4;

            // For a matching client, the active panel is updated first if one is set, and then
            // OnFKeyChanged is called. With no active panel, only the event runs.
            if (client != ClientID)
                return ErrorCodes.NoError;

            // set new key values if GUI
            if (PanelHandler.ActiveOpPanel != null)
                PanelHandler.ActiveOpPanel.UpdateFKey(text, img, sel, state, keyBoardOffset);

            // fire event
            OnFKeyChanged(new FKeyEventArgs(text, img, sel, state, keyBoardOffset));

            return ErrorCodes.NoError;
        }

        // -------------------------------------------------------------------
        protected virtual ErrorCodes UnpackSKeyData(byte[] data, int offset)
        {
            // An S key record is 9 bytes, the same size as an M key record, but the field order
            // differs: the image index is the second byte and the fourth byte is padding. S key
            // changes reuse MKeyEventArgs for OnSKeyChanged.
            byte textIndex = data[offset];
            offset++;

            byte imageIndex = data[offset];
            offset++;

            byte groupIndex = data[offset];
            offset++;

            // This byte is padding in the S key layout and must still be consumed. S keys are not
            // filtered by client.
            byte dummy = data[offset];
            offset++;

            KeyStateFlags state = (KeyStateFlags)data[offset];
            offset++;

            int keyboardOffset = BitConverter.ToInt32(data, offset);
            offset += 4;

            // set new key values if GUI
            if (PanelHandler.ActiveOpPanel != null)
                PanelHandler.ActiveOpPanel.UpdateSKey(textIndex, imageIndex, groupIndex, state, keyboardOffset);

            // fire event
            OnSKeyChanged(new MKeyEventArgs(textIndex, imageIndex, groupIndex, state, keyboardOffset));

            return ErrorCodes.NoError;
        }

        // -------------------------------------------------------------------
        protected virtual ErrorCodes UnpackInfoStringData(byte[] data, int offset)
        {
            // An info string record is 6 bytes: text index, image index and a 4-byte version. Each
            // record is also written to the trace output before the event is raised.
            byte textIndex = data[offset];
            offset++;
            byte imageIndex = data[offset];
            offset++;
            int version = BitConverter.ToInt32(data, offset);
            offset += 4;

            // set new info text for GUI
            if (PanelHandler.ActiveOpPanel != null)
                PanelHandler.ActiveOpPanel.UpdateInfoString(textIndex, imageIndex, version);

            System.Diagnostics.Trace.WriteLine("UnpackInfoStringData, text_index = " + textIndex + ", image_index = " + imageIndex + ", version = " + version);
     
            // fire event
            OnInfoStringChanged(new InfoStringEventArgs(textIndex, imageIndex, version));

            return ErrorCodes.NoError;
        }

        // -------------------------------------------------------------------
        protected virtual ErrorCodes UnpackNcKeyData(byte[] data, int offset)
        {
            // An NC key record is 16 bytes: 2-byte text index, 4-byte image, 4-byte selection,
            // state byte, button assignment byte and 4-byte keyboard offset. NC panel records have
            // no client id and do not touch the active operator panel; they only raise their
            // event.
            ushort text = BitConverter.ToUInt16(data, offset);
            offset += 2;

            ulong img = BitConverter.ToUInt32(data, offset);
            offset += 4;

            ulong sel = BitConverter.ToUInt32(data, offset);
            offset += 4;

            KeyStateFlags state = (KeyStateFlags)data[offset];
            offset++;

            NcButtonAssignment assignment = (NcButtonAssignment)data[offset];
            offset++;

            int keyBoardOffset = BitConverter.ToInt32(data, offset);
            offset += 4;

            // fire event
            OnNcKeyChanged(new NcKeyEventArgs(text, img, sel, state, assignment, keyBoardOffset));

            return ErrorCodes.NoError;
        }

        // -------------------------------------------------------------------
        protected virtual ErrorCodes UnpackNcSelectorData(byte[] data, int offset)
        {
            // An NC selector record is 14 bytes: index byte, 4-byte image and selection words
            // widened to ulong, assignment byte and 4-byte keyboard offset.
            byte index = data[offset];
            offset++;

            ulong img = BitConverter.ToUInt32(data, offset);
            offset += 4;

            ulong sel = BitConverter.ToUInt32(data, offset);
            offset += 4;

            NcSelectorAssignment assignment = (NcSelectorAssignment)data[offset];
            offset++;

            int keyboardOffset = BitConverter.ToInt32(data, offset);
            offset += 4;

            // fire event
            OnNcSelectorChanged(new NcSelectorEventArgs(index, img, sel, assignment, keyboardOffset));

            return ErrorCodes.NoError;
        }

        // -------------------------------------------------------------------
        protected virtual ErrorCodes UnpackNcHandwheelData(byte[] data, int offset)
        {
            // An NC handwheel record is 26 bytes: index byte, two 4-byte display values, an
            // assignment byte, then text, image and a second display position and increment as
            // 4-byte ints. They are passed to the event in that order.
            byte index = data[offset];
            offset++;

            int dispPosition = BitConverter.ToInt32(data, offset);
            offset += 4;

            int dispIncrement = BitConverter.ToInt32(data, offset);
            offset += 4;

            NcAxAssignment assignment = (NcAxAssignment)data[offset];
            offset++;

            int text = BitConverter.ToInt32(data, offset);
            offset += 4;

            int img = BitConverter.ToInt32(data, offset);
            offset += 4;

            int dispPosition2 = BitConverter.ToInt32(data, offset);
            offset += 4;

            int dispIncrement2 = BitConverter.ToInt32(data, offset);
            offset += 4;

            // fire event
            OnNcHandWheelChanged(new NcHandWheelEventArgs(
                index, dispPosition, dispIncrement, assignment, text, img, dispPosition2, dispIncrement2));

            return ErrorCodes.NoError;
        }

        // -------------------------------------------------------------------
        protected override ErrorCodes DeactivateControlPanels()
        {
            // With no virtual panel, the method does nothing and returns NoError. With no
            // _panelHandler, the panel is still hidden and destroyed, but it is not unregistered
            // from any handler.
            if (virtualOpPanel != null)
            {
                // remove operator panel
                if (_panelHandler != null)
                {
                    // The panel is deactivated before removal while holding the handler lock, so
                    // the handler never keeps a removed panel as its active one.
                    lock (_panelHandler)
                    {
                        _panelHandler.ActivateOpPanel(null);
                        _panelHandler.RemoveOpPanel(virtualOpPanel);
                    }
                }

                // Hide and destroy failures are only logged, and the field is cleared regardless,
                // so a second call does nothing.
                try
                {
                    // hide panel
                    if (virtualOpPanel != null)
                        virtualOpPanel.HidePanel();
                    //
                    // destroy control
                    if (virtualOpPanel != null)
                        virtualOpPanel.Destroy();
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                }
                virtualOpPanel = null;
            }

            return ErrorCodes.NoError;
        }

        // -------------------------------------------------------------------
        protected virtual ErrorCodes SendCommandSoftPLC(SoftPlcOpCodes softPlcCommand)
        {
            // The reply is received and then dropped. Callers that need the core's response use
            // the overload with the out parameter.
            byte[] response = null;
            return SendCommandSoftPLC(softPlcCommand, out response);
        }
    }
}
