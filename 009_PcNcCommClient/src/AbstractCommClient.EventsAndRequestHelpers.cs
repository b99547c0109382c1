namespace PcNcCommClient
{
    #region Using-Directives
    using EvvaVo;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Text;
    #endregion

    /// <summary>
    /// Communication library abstraction class.
    /// </summary>
    public partial class AbstractCommClient : AbstractServer, INcFunctions, ISimpleNcFunctions, ISimpleSercosFunctions, IXdataFunctions, IMachParamFunctions, ICompensationsFunctions, IToolTableFunctions, IZeroShiftTableFunctions, ISimpleSoftPlcHandler
    {
        #region Events

        /// <summary>
        /// Change NC-panel active channel event.
        /// </summary>
        public virtual event OnChangeChannelNum ChangeNcPanelActChannel;

        /// <summary>
        /// Change MHS level event.
        /// </summary>
        public virtual event OnChangeChannelMHS ChangeChannelMHS;

        /// <summary>
        /// Change channel state event.
        /// </summary>
        public virtual event OnChangeChannelState ChangeChannelState;

        /// <summary>
        /// Change channel mode event.
        /// </summary>
        public virtual event OnChangeChannelMode ChangeChannelMode;

        /// <summary>
        /// Change file position in channel event.
        /// </summary>
        public virtual event OnChangeChannelFilePosition ChangeChannelFilePosition;

        /// <summary>
        /// Spindle override event.
        /// </summary>
        public virtual event OnChangeChannelDoubleData ChangeChannelSpindleOver;

        /// <summary>
        /// Feed override event.
        /// </summary>
        public virtual event OnChangeChannelDoubleData ChangeChannelFeedOver;

        /// <summary>
        /// External feed override event.
        /// </summary>
        public virtual event OnChangeChannelDoubleData ChangeChannelExternFeedOver;

        /// <summary>
        /// Channel feed rate event.
        /// </summary>
        public virtual event OnChangeChannelDoubleData ChangeChannelFeedrate;

        /// <summary>
        /// IPD-buffer data event.
        /// </summary>
        public virtual event OnChangeChannelIpdBuffer ChangeChannelIpdBuffer;

        /// <summary>
        /// IPO data event.
        /// </summary>
        public virtual event OnChangeChannelIpoData ChangeChannelIpoData;

        /// <summary>
        /// G-vector change event.
        /// </summary>
        public virtual event OnChangeChannelGVector ChangeChannelGVector;

        /// <summary>
        /// MTD-vector change event.
        /// </summary>
        public virtual event OnChangeChannelMTDVector ChangeChannelMTDVector;

        /// <summary>
        /// Automatic process reselection signal event.
        /// </summary>
        public virtual event OnChangeChannelBoolData ChangeChannelAutoProgReselect;

        /// <summary>
        /// Automatic process start signal event.
        /// </summary>
        public virtual event OnChangeChannelBoolData ChangeChannelAutoProgStart;

        /// <summary>
        /// Optional stop signal event.
        /// </summary>
        public virtual event OnChangeChannelBoolData ChangeChannelOptStop;

        /// <summary>
        /// Tool status changed event.
        /// </summary>
        public virtual event OnChangeTool ChangeTool;

        /// <summary>
        /// Xdata changed event.
        /// </summary>
        public virtual event OnChangeXdata _ChangeXdata;

        /// <summary>
        /// Change message event.
        /// </summary>
        public virtual event OnChangeChannelMsg ChangeChannelMsg;

        /// <summary>
        /// MDI/Dialogue string event.
        /// </summary>
        public virtual event OnChangeChannelMdiString ChangeChannelMdiString;

        /// <summary>
        /// Channel IPO parameters changed event.
        /// </summary>
        public virtual event OnChangeIpoParams ChangeChannelIpoParams;

        /// <summary>
        /// Workpiece parameters event.
        /// </summary>
        public virtual event OnChangeWorkpieceParams ChangeChannelWorkpieceParams;

        /// <summary>
        /// Feed stop signal event.
        /// </summary>
        public virtual event OnChangeChannelBoolData ChangeChannelFeedStop;

        /// <summary>
        /// Change handled M function num event.
        /// </summary>
        public virtual event OnChangeChannelIntData ChangeChannelHandledMFuncNum;

        /// <summary>
        /// Channel event: probe msg.
        /// </summary>
        public virtual event OnChannelProbeMsg ChannelProbeMsg;

        /// <summary>
        /// Change handwheel data event.
        /// </summary>
        public virtual event OnChangeChannelHandwheelData ChangeChannelHandwheelData;
      
        #endregion

        #region Properties
        /// <summary>
        /// Check ipc connection status
        /// </summary>
        public bool IsConnected
        {
            get
            {
                // Connected only when a client exists and reports ConnectStates.Connected; every
                // other state, including a null client, counts as not connected.
                if (NcClient!= null)
                {
                    if (NcClient.ConnectState == ConnectStates.Connected)
                    {
                        return true;
                    }
                }
                return false;
            }
        }        
        #endregion

        #region Functions

        /// <summary>
        /// Executes soft-PLC commands with command ID.
        /// </summary>
        /// <param name="softPlcCommand">Command ID.</param>
        /// <param name="recData">Receive Data</param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes SendCommandSoftPLC(SoftPlcOpCodes softPlcCommand, out byte[] recData)
        {
            byte[] data = null;
            recData = null;

            int dataIndex = 0;
            uint rCount = 0;
            if (!IsConnected)
                return ErrorCodes.TransferError;

            NcRequest request = new NcRequest();
            request.SetObjectType_Server(NcServerRequestType.NcXdata);
            request.AutoComplete();

            // The payload fills whatever space the request header leaves in the transmit buffer,
            // so its length grows or shrinks with the header size.
            int dataSize = PcNcConstants.TransmitBufferSize - request.GetSize();
            // At least four bytes must remain after the header or the request cannot be built.
            if (dataSize <= 4)
            {
                return ErrorCodes.TransferError;
            }
            data = new byte[dataSize];
            //0-3 = task_id
            Array.Copy(BitConverter.GetBytes(25u), 0, data, 0, 4);
            dataIndex += 4;
            //4-7 = openPLC Command 
            Array.Copy(BitConverter.GetBytes((uint)softPlcCommand), 0, data, dataIndex, 4);
            dataIndex += 4;
            // The whole buffer is sent at full size, and bytes after the eight header bytes remain
            // zero.
            return HandleXdata((uint)dataSize, data, out recData, out rCount);
        }

        /// <summary>
        /// Executes soft-PLC commands with command ID and send data.
        /// </summary>
        /// <param name="softPlcCommand">Command ID.</param>
        /// <param name="sendData">Data to send</param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes SendCommandSoftPLC(SoftPlcOpCodes softPlcCommand, byte[] sendData)
        {

            byte[] dataRec = null;
            byte[] dataSend = null;

            dataSend = null;
            int dataIndex = 0;
            uint rCount = 0;
            if (!IsConnected)
                return ErrorCodes.TransferError;

            NcRequest request = new NcRequest();
            request.SetObjectType_Server(NcServerRequestType.NcXdata);
            request.AutoComplete();

            int dataSize = PcNcConstants.TransmitBufferSize - request.GetSize();
            if (dataSize <= 4)
            {
                return ErrorCodes.TransferError;
            }
            try
            {
                dataSend = new byte[dataSize];
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.TransferError;
            }
            //0-3 = task_id
            Array.Copy(BitConverter.GetBytes(25u), 0, dataSend, 0, 4);
            dataIndex += 4;
            //4-7 = openPLC Command 
            Array.Copy(BitConverter.GetBytes((uint)softPlcCommand), 0, dataSend, dataIndex, 4);
            dataIndex += 4;

            // sendData is copied directly after the eight header bytes; it must fit within
            // dataSize minus 8, or Array.Copy throws, and that exception is not caught here.
            Array.Copy(sendData, 0, dataSend, dataIndex, sendData.Length);

            ErrorCodes iErr;
            // Only the status is passed on; any reply data from HandleXdata is discarded in this
            // overload.
            iErr = HandleXdata((uint)dataSize, dataSend, out dataRec, out rCount);
            if (iErr != ErrorCodes.NoError)
                return iErr;
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Executes soft-PLC commands with command ID, send fata and receive data.
        /// </summary>
        /// <param name="softPlcCommand">Command ID.</param>
        /// <param name="sendData">Data to send</param>
        /// <param name="recData">Received data.</param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes SendCommandSoftPLC(SoftPlcOpCodes softPlcCommand, byte[] sendData, out byte[] recData)
        {
            recData = null;

            byte[] dataSend = null;

            dataSend = null;
            int dataIndex = 0;
            uint rCount = 0;
            if (!IsConnected)
                return ErrorCodes.TransferError;

            NcRequest request = new NcRequest();
            request.SetObjectType_Server(NcServerRequestType.NcXdata);
            request.AutoComplete();

            int dataSize = PcNcConstants.TransmitBufferSize - request.GetSize();
            if (dataSize <= 4)
            {
                return ErrorCodes.TransferError;
            }
            try
            {
                dataSend = new byte[dataSize];
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.TransferError;
            }
            //0-3 = task_id
            Array.Copy(BitConverter.GetBytes(25u), 0, dataSend, 0, 4);
            dataIndex += 4;
            //4-7 = openPLC Command 
            Array.Copy(BitConverter.GetBytes((uint)softPlcCommand), 0, dataSend, dataIndex, 4);
            dataIndex += 4;

            // sendData must fit within dataSize minus 8; a larger array makes Array.Copy throw,
            // and this method does not catch it.
            Array.Copy(sendData, 0, dataSend, dataIndex, sendData.Length);

            ErrorCodes iErr;
            // On failure recData is left as HandleXdata set it, so callers should inspect it only
            // when None is returned.
            iErr = HandleXdata((uint)dataSize, dataSend, out recData, out rCount);
            if (iErr != ErrorCodes.NoError)
                return iErr;
            return ErrorCodes.NoError;
        }
      
        /// <summary>
        /// Executes commands with command ID and received data.
        /// </summary>
        /// <param name="request">Command ID.</param>
        /// <param name="response">Received data.</param>
        /// <param name="minDataSize">Min data size </param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes SendSyncCheck(byte[] request, out byte[] response, int minDataSize)
        {
            ErrorCodes result = ErrorCodes.GenericError;

            int iCount = PcNcConstants.maxTransferErrorCount;
            response = null;

            // Without an available sync socket no request is sent and TransferError is returned
            // immediately.
            if ((_iNcClient == null) || (!_iNcClient.IsSyncSocketAvailable))
            {
                return ErrorCodes.TransferError;
            }
            // Each pass sends the request again; TransferError and Error_TryAgain statuses loop until
            // the budget from maxTransferErrorCount runs out, and any other status stops at once.
            while (iCount > 0)
            {
                iCount--;
                result = SendSync(request, out response);
                // A failed send, or no reply at all, is returned at once without using up further
                // retries.
                if ((result != ErrorCodes.NoError) || (response == null))
                    return result;

                // A reply shorter than the header leaves result unchanged and is retried; if every
                // pass is short, result holds the last send status, which is None, so the final
                // length test is what rejects it.
                if (response.Length >= (int)PcNcConstants.DataHeaderSize)
                {
                    result = (ErrorCodes)BitConverter.ToInt32(response, 0);

                    if (result == ErrorCodes.TransferError)
                    {
                        Trace.WriteLine("SendSyncCheck --- TransferError, response.Length = " + response.Length.ToString());
                    }
                    else if (result != ErrorCodes.Error_TryAgain)
                    {
                        break;
                    }
                }
            }

            // Once retries run out the last TransferError or Error_TryAgain status is handed back
            // unchanged to the caller.
            if (result != ErrorCodes.NoError)
            {
                if (result == ErrorCodes.Error_TryAgain)
                {
                    Trace.WriteLine("SendSyncCheck --- Error_TryAgain, response.Length = " + response.Length.ToString());
                }
                return result;
            }

            // Every Receive helper relies on this check: when None comes back, at least
            // minDataSize bytes are present, so their fixed-offset reads stay inside the reply.
            if (response.Length < minDataSize)
                return ErrorCodes.TransferError;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Executes commands without returning any data.
        /// </summary>
        /// <param name="request">Command ID.</param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes ReceiveVoid(byte[] request)
        {
            ErrorCodes result = ErrorCodes.NoError;

            byte[] response = null;
            int minDataSize = (int)PcNcConstants.DataHeaderSize;

            result = SendSyncCheck(request, out response, minDataSize);
            if (result != ErrorCodes.NoError)
                return result;

            int dataIndex = 0;
            try
            {
                result = (ErrorCodes)BitConverter.ToInt32(response, dataIndex);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.ExceptionError;
            }

            return result;
        }

        /// <summary>
        /// Executes commands with command ID and received byte data.
        /// </summary>
        /// <param name="request">Command ID.</param>
        /// <param name="data">Received data.</param>
        /// <returns>Error code.</returns>
        private ErrorCodes ReceiveByteData(byte[] request, out byte data)
        {
            data = 0;

            ErrorCodes result = ErrorCodes.NoError;

            byte[] response = null;
            // The minimum length is the status header plus the single payload byte read at offset
            // 4.
            int minDataSize = (int)PcNcConstants.DataHeaderSize + sizeof(byte);

            result = SendSyncCheck(request, out response, minDataSize);
            if (result != ErrorCodes.NoError)
                return result;

            int dataIndex = 0;
            try
            {
                result = (ErrorCodes)BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(Int32);

                if (result != ErrorCodes.NoError)
                {
                    return result;
                }
                data = response[dataIndex];
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Executes commands with command ID and received int data.
        /// </summary>
        /// <param name="request">Command ID.</param>
        /// <param name="data">Received data.</param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes ReceiveIntData(byte[] request, out int data)
        {
            data = 0;

            ErrorCodes result = ErrorCodes.NoError;

            byte[] response = null;
            int minDataSize = (int)PcNcConstants.DataHeaderSize + (int)PcNcConstants.DataSize;

            result = SendSyncCheck(request, out response, minDataSize);
            if (result != ErrorCodes.NoError)
                return result;

            int dataIndex = 0;
            try
            {
                result = (ErrorCodes)BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(Int32);

                if (result != ErrorCodes.NoError)
                {
                    return result;
                }

                data = BitConverter.ToInt32(response, dataIndex);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Executes commands with command ID and received uint data.
        /// </summary>
        /// <param name="request">Command ID.</param>
        /// <param name="data">Received data.</param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes ReceiveUIntData(byte[] request, out uint data)
        {
            data = 0;

            ErrorCodes result = ErrorCodes.NoError;

            byte[] response = null;
            int minDataSize = (int)PcNcConstants.DataHeaderSize + (int)PcNcConstants.DataSize;

            result = SendSyncCheck(request, out response, minDataSize);
            if (result != ErrorCodes.NoError)
                return result;

            int dataIndex = 0;
            try
            {
                result = (ErrorCodes)BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(Int32);

                if (result != ErrorCodes.NoError)
                {
                    return result;
                }
                else
                {
                    data = BitConverter.ToUInt32(response, dataIndex);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Executes commands with command ID and received int data and version.
        /// </summary>
        /// <param name="request">Command ID.</param>
        /// <param name="data">Received data.</param>
        /// <param name="version">Received version.</param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes ReceiveIntDataVers(byte[] request, out int data, out int version)
        {
            return ReceiveTwoIntData(request, out data, out version);
        }
      
        /// <summary>
        /// Executes commands with command ID and received two int data.
        /// </summary>
        /// <param name="request">Command ID.</param>
        /// <param name="data">Received data.</param>
        /// <param name="data2">Received version.</param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes ReceiveTwoIntData(byte[] request, out int data, out int data2)
        {
            data = 0;
            data2 = 0;

            ErrorCodes result = ErrorCodes.NoError;

            byte[] response = null;
            // Two four-byte values follow the header, so the shift doubles DataSize.
            int minDataSize = (int)PcNcConstants.DataHeaderSize + ((int)PcNcConstants.DataSize << 1);

            result = SendSyncCheck(request, out response, minDataSize);
            if (result != ErrorCodes.NoError)
                return result;

            int dataIndex = 0;
            try
            {
                result = (ErrorCodes)BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(Int32);

                if (result != ErrorCodes.NoError)
                {
                    return result;
                }

                data = BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(Int32);

                data2 = BitConverter.ToInt32(response, dataIndex);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Executes commands with command ID and two received version datas.
        /// </summary>
        /// <param name="request">Command ID.</param>
        /// <param name="data">Received data.</param>
        /// <param name="data2">Received data.</param>
        /// <param name="version">Received version.</param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes ReceiveTwoUIntDataVers(byte[] request, out uint data, out uint data2, out int version)
        {
            data = 0;
            data2 = 0;
            version = 0;

            ErrorCodes result = ErrorCodes.NoError;

            byte[] response = null;
            // Three four-byte values follow the header: two unsigned values and then a signed
            // version.
            int minDataSize = (int)PcNcConstants.DataHeaderSize + (3 * (int)PcNcConstants.DataSize);

            result = SendSyncCheck(request, out response, minDataSize);
            if (result != ErrorCodes.NoError)
                return result;

            int dataIndex = 0;
            try
            {
                result = (ErrorCodes)BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(Int32);

                if (result != ErrorCodes.NoError)
                {
                    return result;
                }

                data = BitConverter.ToUInt32(response, dataIndex);
                dataIndex += sizeof(UInt32);

                data2 = BitConverter.ToUInt32(response, dataIndex);
                dataIndex += sizeof(UInt32);

                version = BitConverter.ToInt32(response, dataIndex);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Executes machine parameters commands with command ID and received data.
        /// </summary>
        /// <param name="request">Command ID.</param>
        /// <param name="size">Received size.</param>
        /// <param name="majVer">Received major version.</param>
        /// <param name="minVer">Received minor version.</param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes ReceiveMachParamAttr(byte[] request, out uint size, out uint majVer, out uint minVer)
        {
            int minorVersion = 0;
            ErrorCodes result = ReceiveTwoUIntDataVers(request, out size, out majVer, out minorVersion);
            // The minor version arrives as a signed int and is cast to uint, so a negative value
            // becomes a large unsigned number.
            minVer = (uint)minorVersion;
            return result;
        }

        /// <summary>
        /// Executes commands with command ID and received long data.
        /// </summary>
        /// <param name="request">Command ID.</param>
        /// <param name="data">Received data.</param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes ReceiveInt64Data(byte[] request, out long data)
        {
            data = 0;

            ErrorCodes result = ErrorCodes.NoError;

            byte[] response = null;
            int minDataSize = (int)PcNcConstants.DataHeaderSize + sizeof(Int64);

            result = SendSyncCheck(request, out response, minDataSize);
            if (result != ErrorCodes.NoError)
                return result;

            int dataIndex = 0;
            try
            {
                result = (ErrorCodes)BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(Int32);

                if (result != ErrorCodes.NoError)
                {
                    return result;
                }

                data = BitConverter.ToInt64(response, dataIndex);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Executes commands with command ID and received double data.
        /// </summary>
        /// <param name="request">Command ID.</param>
        /// <param name="data">Received data.</param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes ReceiveDoubleData(byte[] request, out double data)
        {
            data = 0;

            ErrorCodes result = ErrorCodes.NoError;

            byte[] response = null;
            int minDataSize = (int)PcNcConstants.DataHeaderSize + sizeof(Double);

            result = SendSyncCheck(request, out response, minDataSize);
            if (result != ErrorCodes.NoError)
                return result;

            int dataIndex = 0;
            try
            {
                result = (ErrorCodes)BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(Int32);

                if (result != ErrorCodes.NoError)
                {
                    return result;
                }

                data = BitConverter.ToDouble(response, dataIndex);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Executes commands with command ID and received double data and version.
        /// </summary>
        /// <param name="request">Command ID.</param>
        /// <param name="data">Received data.</param>
        /// <param name="version">Received version.</param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes ReceiveDoubleDataInt(byte[] request, out double data, out int version)
        {
            data = 0;
            version = 0;

            ErrorCodes result = ErrorCodes.NoError;

            byte[] response = null;
            int minDataSize = (int)PcNcConstants.DataHeaderSize + sizeof(Double) + sizeof(Int32);

            result = SendSyncCheck(request, out response, minDataSize);
            if (result != ErrorCodes.NoError)
                return result;

            int dataIndex = 0;
            try
            {
                result = (ErrorCodes)BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(Int32);

                if (result != ErrorCodes.NoError)
                {
                    return result;
                }

                data = BitConverter.ToDouble(response, dataIndex);
                dataIndex += sizeof(Double);

                version = BitConverter.ToInt32(response, dataIndex);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Executes commands with command ID and received file position data.
        /// </summary>
        /// <param name="request">Command ID.</param>
        /// <param name="filename">Received filename .</param>
        /// <param name="filepos">Received file position.</param>
        /// <param name="level">Received level.</param>
        /// <param name="subprog_version">Received subprog_version.</param>
        /// <param name="version">Received version.</param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes ReceiveFilePosData(byte[] request, out string filename, out int filepos, out int level, out int subprog_version, out int version)
        {
            filename = "";
            filepos = -1;
            level = -1;
            subprog_version = -1;
            version = -1;
            int namesize = 0;

            ErrorCodes result = ErrorCodes.NoError;

            byte[] response = null;
            // The fixed part is the name length and four int fields; the UTF-16 name follows and
            // is bounds-checked separately.
            int minDataSize = (int)PcNcConstants.DataHeaderSize + (5 * (int)PcNcConstants.DataSize);

            result = SendSyncCheck(request, out response, minDataSize);
            if (result != ErrorCodes.NoError)
                return result;

            int dataIndex = 0;
            try
            {
                result = (ErrorCodes)BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(Int32);

                if (result != ErrorCodes.NoError)
                {
                    return result;
                }

                namesize = BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(Int32);
                filepos = BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(UInt32);
                level = BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(UInt32);
                subprog_version = BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(UInt32);
                version = BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(UInt32);

                // The name length is checked against the reply before decoding, so a name that
                // would run past the buffer returns Error rather than throwing.
                if ((namesize + dataIndex) > response.Length)
                {
                    return ErrorCodes.GenericError;
                }

                // A zero or negative name length yields an empty filename instead of reaching
                // GetString with a negative count.
                if (namesize <= 0)
                {
                    filename = "";
                }
                else
                {
                    // namesize is a byte count of UTF-16 text, so two bytes make one character; 10
                    // bytes decode to 5 characters, and an odd count leaves a trailing byte for
                    // the decoder to handle.
                    filename = Encoding.Unicode.GetString(response, dataIndex, namesize);
                }
            }
            catch
            {
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Executes commands with command ID and stack data.
        /// </summary>
        /// <param name="request">Command ID.</param>
        /// <param name="filename">Received filename .</param>
        /// <param name="filepos">Received file position.</param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes ReceiveStackData(byte[] request, out string filename, out int filepos)
        {
            filename = "";
            filepos = -1;
            int namesize = 0;

            ErrorCodes result = ErrorCodes.NoError;
            byte[] response = null;
            int minDataSize = (int)PcNcConstants.DataHeaderSize + (2 * (int)PcNcConstants.DataSize);

            result = SendSyncCheck(request, out response, minDataSize);
            if (result != ErrorCodes.NoError)
                return result;

            int dataIndex = 0;
            try
            {
                result = (ErrorCodes)BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(Int32);

                if (result != ErrorCodes.NoError)
                {
                    return result;
                }

                namesize = BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(Int32);
                filepos = BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(UInt32);

                if ((namesize + dataIndex) > response.Length)
                {
                    return ErrorCodes.GenericError;
                }

                if (namesize <= 0)
                {
                    filename = "";
                }
                else
                {
                    filename = Encoding.Unicode.GetString(response, dataIndex, namesize);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Executes commands with command ID and filename data.
        /// </summary>
        /// <param name="request">Command ID.</param>
        /// <param name="filename">Received filename .</param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes ReceiveFilename(byte[] request, out string filename)
        {
            filename = "";
            int namesize = 0;

            ErrorCodes result = ErrorCodes.NoError;
            byte[] response = null;

            int minDataSize = (int)PcNcConstants.DataHeaderSize + ((int)PcNcConstants.DataSize);

            result = SendSyncCheck(request, out response, minDataSize);
            if (result != ErrorCodes.NoError)
                return result;

            int dataIndex = 0;
            try
            {
                result = (ErrorCodes)BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(Int32);

                if (result != ErrorCodes.NoError)
                {
                    return result;
                }

                namesize = BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(Int32);

                if ((namesize + dataIndex) > response.Length)
                {
                    return ErrorCodes.GenericError;
                }

                if (namesize <= 0)
                {
                    filename = "";
                }
                else
                {
                    filename = Encoding.Unicode.GetString(response, dataIndex, namesize);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Executes commands with command ID and received UTF16 string data.
        /// </summary>
        /// <param name="request">Command ID.</param>
        /// <param name="data">Received data.</param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes ReceiveStringDataUTF16(byte[] request, out string data)
        {
            data = "";

            ErrorCodes result = ErrorCodes.NoError;

            byte[] response = null;
            int datasize = 0;
            int minDataSize = (int)PcNcConstants.DataHeaderSize + (int)PcNcConstants.DataSize;

            result = SendSyncCheck(request, out response, minDataSize);
            if (result != ErrorCodes.NoError)
                return result;

            int dataIndex = 0;
            try
            {
                result = (ErrorCodes)BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(Int32);

                if (result != ErrorCodes.NoError)
                {
                    return result;
                }

                datasize = BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(Int32);

                // Unlike the filename readers, datasize is not checked against the reply length;
                // an oversized value makes GetString throw, and the method returns ExceptionError
                // with data reset to empty.
                if (datasize > 0)
                {
                    data = System.Text.Encoding.Unicode.GetString(response, dataIndex, datasize);
                }
                else
                {
                    data = "";
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                data = "";
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Executes commands with command ID and received double data.
        /// </summary>
        /// <param name="request">Command ID.</param>
        /// <param name="data1">Received data.</param>
        /// <param name="data2">Received version.</param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes ReceiveTwoDoubleData(byte[] request, out double data1, out double data2)
        {
            data1 = 0;
            data2 = 0;

            ErrorCodes result = ErrorCodes.NoError;

            byte[] response = null;
            int minDataSize = (int)PcNcConstants.DataHeaderSize + (sizeof(Double) << 1);

            result = SendSyncCheck(request, out response, minDataSize);
            if (result != ErrorCodes.NoError)
                return result;

            int dataIndex = 0;
            try
            {
                result = (ErrorCodes)BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(Int32);

                if (result != ErrorCodes.NoError)
                {
                    return result;
                }

                data1 = BitConverter.ToDouble(response, dataIndex);
                dataIndex += sizeof(Double);

                data2 = BitConverter.ToDouble(response, dataIndex);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Executes commands with command ID and received file info data.
        /// </summary>
        /// <param name="request">Command ID.</param>
        /// <param name="fileInfo">Received file info.</param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes ReceiveNcFileInfo(byte[] request, out NcFileInfo fileInfo)
        {
            fileInfo = null;

            ErrorCodes result = ErrorCodes.NoError;

            byte[] response = null;

            try
            {
                fileInfo = new NcFileInfo();
            }
            catch (System.Exception E)
            {
                Logger.LogException(E);
                return ErrorCodes.Error_mem_alloc;
            }
            // The minimum reply length is the header plus the marshalled size of NcFileInfo, so
            // the struct can be read straight after the status word.
            int minDataSize = (int)PcNcConstants.DataHeaderSize + (int)MarshalHelper.SizeOf(fileInfo);

            result = SendSyncCheck(request, out response, minDataSize);
            if (result != ErrorCodes.NoError)
                return result;

            int dataIndex = 0;
            try
            {
                result = (ErrorCodes)BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(Int32);

                if (result != ErrorCodes.NoError)
                {
                    return result;
                }

                result = MarshalHelper.ByteArrayToStruct<NcFileInfo>(ref response, dataIndex, ref fileInfo);

                if (result != ErrorCodes.NoError)
                {
                    return result;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Executes commands with command ID and received NCData.
        /// </summary>
        /// <param name="request">Command ID.</param>
        /// <param name="count">Requested count.</param>
        /// <param name="data_offset">Data offset.</param>
        /// <param name="data">Received data.</param>
        /// <param name="received_count">Received count.</param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes ReceiveNcData(byte[] request, int count, int data_offset, ref byte[] data, out int received_count)
        {
            ErrorCodes result = ErrorCodes.NoError;

            byte[] response = null;

            received_count = 0;
            // count sets only the minimum reply length; the number of bytes actually copied comes
            // from the reply.
            int minDataSize = (int)PcNcConstants.DataHeaderSize + sizeof(Int32) + count;

            result = SendSyncCheck(request, out response, minDataSize);
            if (result != ErrorCodes.NoError)
                return result;

            int dataIndex = 0;
            try
            {
                result = (ErrorCodes)BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(Int32);

                if (result != ErrorCodes.NoError)
                {
                    return result;
                }

                received_count = BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(Int32);

                // The copy length comes from the reply, not from count; if received_count exceeds
                // what the reply or the destination holds past data_offset, Array.Copy throws and
                // the method returns ExceptionError.
                Array.Copy(response, dataIndex, data, data_offset, received_count);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.ExceptionError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Executes commands with command ID and received NCData.
        /// </summary>
        /// <param name="request">Command ID.</param>
        /// <param name="count">Requested count.</param>
        /// <param name="data">Output data.</param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes ReceiveNcData(byte[] request, uint count, out byte[] data)
        {
            data = null;

            ErrorCodes result = ErrorCodes.NoError;

            byte[] response = null;

            int received_count = 0;
            // The reply must include the header, the count field and all of the requested bytes
            // before it is parsed.
            int minDataSize = (int)PcNcConstants.DataHeaderSize + (int)PcNcConstants.DataSize + (int)count;

            result = SendSyncCheck(request, out response, minDataSize);
            if (result != ErrorCodes.NoError)
                return result;

            int dataIndex = 0;
            try
            {
                result = (ErrorCodes)BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(Int32);

                if (result != ErrorCodes.NoError)
                {
                    return result;
                }

                received_count = BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(Int32);

                if (received_count <= 0)
                {
                    return ErrorCodes.GenericError;
                }

                // Only an exact match with the requested count is accepted, so a short or long
                // reply fails with Error and data stays null.
                if (received_count != count)
                {
                    return ErrorCodes.GenericError;
                }

                data = new byte[received_count];

                Array.Copy(response, dataIndex, data, 0, received_count);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Executes commands with command ID and received NCData.
        /// </summary>
        /// <param name="request">Command ID.</param>
        /// <param name="data">Received data.</param>
        /// <param name="received_count">Received count.</param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes ReceiveNcData(byte[] request, out byte[] data, out int received_count)
        {
            data = null;
            received_count = 0;

            ErrorCodes result = ErrorCodes.NoError;

            byte[] response = null;

            int minDataSize = (int)PcNcConstants.DataHeaderSize + sizeof(Int32);

            result = SendSyncCheck(request, out response, minDataSize);
            if (result != ErrorCodes.NoError)
                return result;

            int dataIndex = 0;
            try
            {
                result = (ErrorCodes)BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(Int32);
                if (result != ErrorCodes.NoError)
                {
                    return result;
                }

                received_count = BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(Int32);
                // A zero count returns None with data still null, so callers must test for null
                // before reading; a negative count reaches the array allocation, which throws, and
                // ExceptionError is returned.
                if (received_count == 0)
                {
                    return ErrorCodes.NoError;
                }
                data = new byte[received_count];
                Array.Copy(response, dataIndex, data, 0, received_count);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.ExceptionError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Executes commands with command ID and received channel IPO data.
        /// </summary>
        /// <param name="request">Command ID.</param>
        /// <param name="ipoMode">Received x/y/z vector modus.</param>
        /// <param name="ipoState">Received IPO state.</param>
        /// <param name="version">Received version.</param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes ReceiveChannelIpoData(byte[] request, out IpoModes ipoMode, out IpoStates ipoState, out int version)
        {
            ipoMode = IpoModes.Init;
            ipoState = IpoStates.Init;
            version = 0;

            ErrorCodes result = ErrorCodes.NoError;

            byte[] response = null;

            int minDataSize = (int)PcNcConstants.DataHeaderSize + (3 * (int)PcNcConstants.DataSize);

            result = SendSyncCheck(request, out response, minDataSize);
            if (result != ErrorCodes.NoError)
                return result;

            int dataIndex = 0;
            try
            {
                result = (ErrorCodes)BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(Int32);
                if (result != ErrorCodes.NoError)
                {
                    return result;
                }

                // The raw values are cast to the enums without range checks, so unknown codes pass
                // through as undefined enum values.
                ipoMode = (IpoModes)BitConverter.ToUInt32(response, dataIndex);
                dataIndex += sizeof(UInt32);
                ipoState = (IpoStates)BitConverter.ToUInt32(response, dataIndex);
                dataIndex += sizeof(UInt32);
                version = BitConverter.ToInt32(response, dataIndex);
                dataIndex += sizeof(UInt32);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Executes commands with command ID and received unsigned long data.
        /// </summary>
        /// <param name="request">Command ID.</param>
        /// <param name="data">Received data.</param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes ReceiveUInt64(byte[] request, out ulong data)
        {
            data = 0;

            ErrorCodes result = ErrorCodes.NoError;

            byte[] response = null;
            int minDataSize = (int)PcNcConstants.DataHeaderSize + sizeof(UInt64);

            result = SendSyncCheck(request, out response, minDataSize);
            if (result != ErrorCodes.NoError)
                return result;

            int dataOffset = 0;
            try
            {
                // The status is checked before the offset moves past it, unlike the other readers;
                // the resulting offsets are the same.
                result = (ErrorCodes)BitConverter.ToInt32(response, dataOffset);
                if (result != ErrorCodes.NoError)
                {
                    return result;
                }
                dataOffset += sizeof(Int32);
                data = BitConverter.ToUInt64(response, dataOffset);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }
      

        /// <summary>
        /// Executes server commands with command ID.
        /// </summary>
        /// <param name="type">Command ID.</param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes SendServerCommand(NcServerRequestType type)
        {
            try
            {
                byte[] data = null;
                // The request is serialized without AutoComplete; only the kind and server type
                // are set.
                NcRequest request = new NcRequest() { Kind = NcRequestKind.Command };
                request.SetObjectType_Server(type);
                if (!request.Serialize(out data))
                {
                    return ErrorCodes.GenericError;
                }
                // Server commands return no data, so only the status from the retry loop reaches
                // the caller.
                return ReceiveVoid(data);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
        }

        /// <summary>
        /// Executes server commands with command ID and interrupt command code.
        /// </summary>
        /// <param name="type">Command ID.</param>
        /// <param name="iht">Interrupt handler type.</param>
        /// <param name="cmd_code">Interrupt command code.</param>
        /// <returns>Error code.</returns>
        protected virtual ErrorCodes SendServerCommand(NcServerRequestType type, InterruptHandlerType iht, uint cmd_code)
        {
            try
            {
                byte[] data = null;
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.Command;
                request.SetObjectType_Server(type);
                using (System.IO.MemoryStream stream = new MemoryStream())
                {
                    // The payload is eight bytes, the handler type followed by the command code,
                    // and the declared size must match it.
                    stream.Write(BitConverter.GetBytes((UInt32)iht), 0, 4);
                    stream.Write(BitConverter.GetBytes(cmd_code), 0, 4);
                    request.MainType.serverRequest.transferredToNcData = stream.ToArray();
                    request.MainType.serverRequest.transferredToNcDataSize = (uint)sizeof(Int32) * 2;
                }
                if (!request.Serialize(out data))
                {
                    return ErrorCodes.GenericError;
                }
                return ReceiveVoid(data);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
        }

        /// <summary>
        /// Reads a one-byte server value; args, when given, go to the kernel as the request data.
        /// </summary>
        protected virtual ErrorCodes ReceiveServerByte(NcServerRequestType type, byte[] args, out byte value)
        {
            value = 0;
            try
            {
                byte[] data = null;
                NcRequest request = new NcRequest() { Kind = NcRequestKind.GetData };
                request.SetObjectType_Server(type);
                request.MainType.serverRequest.transferredToNcData = args;
                request.MainType.serverRequest.transferredToNcDataSize = args == null ? 0 : (uint)args.Length;
                if (!request.Serialize(out data))
                {
                    return ErrorCodes.GenericError;
                }
                return ReceiveByteData(data, out value);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
        }
      
        #endregion
    }
}
