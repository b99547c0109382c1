/*
 * Carries out the PLC and driver operations of the NC client. Each operation builds an NcRequest
 * with a Kind of Command, GetData or SetData and an object type for a file, a PLC address or a
 * driver, then fills its transferredToNcData payload and serializes it into a package. A Receive
 * helper takes that package and decodes the reply as a status only, a byte, an int or a block of
 * bytes. Most failures come back as ErrorCodes rather than exceptions, and most caught exceptions
 * are logged and become GenericError. The soft PLC model methods sit on GetPlcModelState: each
 * reads the current state, returns TransferError where the action is not allowed, and sends a
 * SendCommandSoftPLC op code. Clear and reload then poll the state every 100 ms until they reach a
 * target state or run out of retries.
 */
using EvvaVo;
using System;
using System.IO;
using System.Text;
using System.Threading;

namespace PcNcCommClient
{
    public partial class AbstractCommClient : AbstractServer, INcFunctions, ISimpleNcFunctions, ISimpleSercosFunctions, IXdataFunctions,
        IMachParamFunctions, ICompensationsFunctions, IToolTableFunctions, IZeroShiftTableFunctions, ISimpleSoftPlcHandler
    {
        /// <summary>
        /// Sends a file command as a Command request whose payload is the marshalled bytes of cmd,
        /// sized by Marshal.SizeOf so the kernel receives the struct's unmanaged layout. The reply
        /// length is not fixed here: ReceiveNcData hands back the data and its byte count through
        /// data and received_count. Unlike most methods below, an exception is reported as
        /// ExceptionError.
        /// </summary>
        public virtual ErrorCodes HandleSpecFile(SpecFileCommand_t cmd, out byte[] data, out int received_count)
        {
            data = null;
            received_count = 0;
            byte[] package = null;
            try
            {
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.Command;
                req.SetObjectType_File(NcFileRequestType.HandleSpecFile);
                // The size is set before the array is allocated and filled, because
                // StructToByteArray writes into that array from offset 0.
                req.MainType.fileRequest.transferredToNcDataSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(cmd);
                req.MainType.fileRequest.transferredToNcData = new byte[req.MainType.fileRequest.transferredToNcDataSize];
                MarshalHelper.StructToByteArray(cmd, ref req.MainType.fileRequest.transferredToNcData, 0);
                if (!req.Serialize(out package)) { return ErrorCodes.GenericError; }
                return ReceiveNcData(package, out data, out received_count);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.ExceptionError;
            }
        }

        /// <summary>
        /// Reads one bit as a GetData request of type Bit at address, with the bit index carried in
        /// the payload. The kernel answers with one byte. Any error from ReceiveByteData becomes
        /// GenericError, not only serialization errors, and data stays false on every failure path.
        /// </summary>
        public virtual ErrorCodes GetPlcBit(PlcDeviceTypes deviceType, PlcDataKinds dataKind, uint address, byte bitIndex, out bool data)
        {
            data = false;
            byte scratch = 0;
            byte[] package = null;

            try
            {
                NcRequest req = new NcRequest { Kind = NcRequestKind.GetData };

                req.SetObjectType_Plc(deviceType, dataKind, PlcDataTypes.PlcDataTypes_Bit, address);
                req.MainType.plcRequest.transferredToNcData = BitConverter.GetBytes((short)bitIndex);
                req.MainType.plcRequest.transferredToNcDataSize = 1;

                if (!req.Serialize(out package)) { return ErrorCodes.GenericError; }

                if (ReceiveByteData(package, out scratch) != ErrorCodes.NoError)
                {
                    return ErrorCodes.GenericError;
                }

                // For example, a reply byte of 0x01 or 0xFF gives true; only 0x00 gives false.
                if(scratch != 0) data = true;

                return ErrorCodes.NoError;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            return ErrorCodes.GenericError;
        }

        /// <summary>
        /// Writes one PLC bit. Serialization failures and exceptions are both reported as
        /// GenericError.
        /// </summary>
        public virtual ErrorCodes SetPlcBit(PlcDeviceTypes deviceType, PlcDataKinds dataKind, uint address, byte bitIndex, bool data)
        {
            byte[] package = null;

            try
            {
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.SetData;

                req.SetObjectType_Plc(deviceType, dataKind, PlcDataTypes.PlcDataTypes_Bit, address);
                // The payload is two bytes: the bit index first, then the value as 0xFF for true
                // or 0x00 for false. For example, setting bit 3 to true sends {0x03, 0xFF}.
                req.MainType.plcRequest.transferredToNcData = new byte[2];
                req.MainType.plcRequest.transferredToNcDataSize = 2;
                req.MainType.plcRequest.transferredToNcData[0] = bitIndex;
                if (data) req.MainType.plcRequest.transferredToNcData[1] = 0xFF;
                else req.MainType.plcRequest.transferredToNcData[1] = 0x00;

                if (!req.Serialize(out package)) { return ErrorCodes.GenericError; }

                // ReceiveVoid returns only a status, which goes to the caller unchanged.
                return ReceiveVoid(package);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            return ErrorCodes.GenericError;
        }

        /// <summary>
        /// Reads one byte at address and needs no payload, since the Byte data type and the address
        /// identify it. The status from ReceiveByteData is returned as is, and data is 0 when the
        /// request cannot be serialized or throws.
        /// </summary>
        public virtual ErrorCodes GetPlcByte(PlcDeviceTypes deviceType, PlcDataKinds dataKind, uint address, out byte data)
        {
            data = 0;
            byte[] package = null;

            try
            {
                NcRequest req = new NcRequest { Kind = NcRequestKind.GetData };

                req.SetObjectType_Plc(deviceType, dataKind, PlcDataTypes.PlcDataTypes_Byte, address);

                if (!req.Serialize(out package)) { return ErrorCodes.GenericError; }

                return ReceiveByteData(package, out data);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            return ErrorCodes.GenericError;
        }

        /// <summary>
        /// Writes one byte as a single-byte SetData payload and returns ReceiveVoid's status.
        /// </summary>
        public virtual ErrorCodes SetPlcByte(PlcDeviceTypes deviceType, PlcDataKinds dataKind, uint address, byte data)
        {
            byte[] package = null;

            try
            {
                NcRequest req = new NcRequest { Kind = NcRequestKind.SetData }; ;

                req.SetObjectType_Plc(deviceType, dataKind, PlcDataTypes.PlcDataTypes_Byte, address);
                req.MainType.plcRequest.transferredToNcData = new byte[1];
                req.MainType.plcRequest.transferredToNcDataSize = 1;
                req.MainType.plcRequest.transferredToNcData[0] = data;

                if (!req.Serialize(out package)) { return ErrorCodes.GenericError; }

                return ReceiveVoid(package);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            return ErrorCodes.GenericError;
        }

        /// <summary>
        /// Reads count bytes starting at address. The request payload is count as four bytes, and
        /// ReceiveNcData is told to expect exactly count bytes back.
        /// </summary>
        public virtual ErrorCodes GetPlcData(PlcDeviceTypes deviceType, PlcDataKinds dataKind, uint address, uint count, out byte[] data)
        {
            data = null;
            byte[] package = null;

            // Limits count to the transmit buffer size minus the fixed NcRequest size and 20 more
            // bytes. count is unsigned, so the first test only rejects zero. A rejected count
            // returns GenericError before anything is built or sent.
            if (count <= 0 || count > (PcNcConstants.TransmitBufferSize - (NcRequest.GetFixedSize() + 20)))
            {
                return ErrorCodes.GenericError;
            }

            try
            {
                NcRequest req = new NcRequest { Kind = NcRequestKind.GetData };

                req.SetObjectType_Plc(deviceType, dataKind, PlcDataTypes.PlcDataTypes_Data, address);
                // BitConverter writes count in the machine's byte order.
                req.MainType.plcRequest.transferredToNcData = BitConverter.GetBytes(count);
                req.MainType.plcRequest.transferredToNcDataSize = 4;

                if (!req.Serialize(out package)) { return ErrorCodes.GenericError; }

                return ReceiveNcData(package, count, out data);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            return ErrorCodes.GenericError;
        }

        /// <summary>
        /// Writes the first count bytes of data starting at address. The call is refused before
        /// anything is built when data is null, when count is zero or over the same buffer limit as
        /// GetPlcData, or when data holds fewer than count bytes. Bytes beyond count are not sent.
        /// </summary>
        public virtual ErrorCodes SetPlcData(PlcDeviceTypes deviceType, PlcDataKinds dataKind, uint address, uint count, Byte[] data)
        {
            if ((data == null) || (count <= 0) || (count > (PcNcConstants.TransmitBufferSize - (NcRequest.GetFixedSize() + 20))) || (data.Length < count))
            {
                return ErrorCodes.GenericError;
            }

            byte[] package = null;

            try
            {
                NcRequest req = new NcRequest { Kind = NcRequestKind.SetData };

                req.SetObjectType_Plc(deviceType, dataKind, PlcDataTypes.PlcDataTypes_Data, address);

                using (MemoryStream ms = new MemoryStream())
                {
                    // The payload is the 4-byte count followed by the data, and the size field
                    // grows with each write. For example, count 3 gives a 7-byte payload with size
                    // 7.
                    req.MainType.plcRequest.transferredToNcDataSize = 0;
                    ms.Write(BitConverter.GetBytes(count), 0, 4);
                    req.MainType.plcRequest.transferredToNcDataSize += 4;
                    ms.Write(data, 0, (int)count);
                    req.MainType.plcRequest.transferredToNcDataSize += count;

                    req.MainType.plcRequest.transferredToNcData = ms.ToArray();
                }

                if (!req.Serialize(out package)) { return ErrorCodes.GenericError; }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // ReceiveVoid is called outside the try, so the catch above covers only request
            // building; an exception from the exchange itself is not logged here.
            return ReceiveVoid(package);
        }

        /// <summary>
        /// Copies the soft PLC model from the kernel to a local file. SpecFilesHandler first
        /// resolves the kernel-side name for SoftPlcModelFile and then reads that file's bytes;
        /// only after both succeed is path written. An error from either step is returned unchanged
        /// and leaves path untouched.
        /// </summary>
        public virtual ErrorCodes ReadPlcModelFromKernel(string path)
        {
            if (!IsConnected) { return ErrorCodes.TransferError; }

            byte[] model_data = null;
            ErrorCodes error = ErrorCodes.NoError;

            string path_on_kernel = "";
            error = SpecFilesHandler.GetNativeFileName(this, NativeFileNames.SoftPlcModelFile, out path_on_kernel);
            if (error != ErrorCodes.NoError) { return error; }

            error = SpecFilesHandler.ReadNativeFile(this, path_on_kernel, out model_data);
            if (error != ErrorCodes.NoError) { return error; }

            try
            {
                // Any existing file at path is overwritten. Every I/O failure maps to
                // Error_file_write.
                File.WriteAllBytes(path, model_data);
            }
            catch
            {
                return ErrorCodes.Error_file_write;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Uploads a local model file and loads it. The PLC state is checked, an errored model is
        /// cleared, the file is written under ModelFileKernelName, and
        /// ReloadModelInKernelFromBinFile loads it. The connection and file-existence checks come
        /// first, so nothing is sent when either fails.
        /// </summary>
        public virtual ErrorCodes SendPlcModelToKernel(string path)
        {
            if (!IsConnected) { return ErrorCodes.TransferError; }

            if (!File.Exists(path)) { return ErrorCodes.Error_file_absent; }

            SoftPlcStates plc_state = SoftPlcStates.SOFT_PLC_UNK_C;
            ErrorCodes error = GetPlcModelState(out plc_state);
            if (error != ErrorCodes.NoError) { return error; }

            // A running or shutting-down PLC refuses the upload with TransferError. An errored
            // model is cleared first so the reload below does not start from ERROR, and other
            // states continue without action.
            switch (plc_state)
            {
                case SoftPlcStates.SOFT_PLC_RUN_C:
                case SoftPlcStates.SOFT_PLC_SHUTDOWN_C:
                    return ErrorCodes.TransferError;

                case SoftPlcStates.SOFT_PLC_ERROR_C:
                    error = PlcModelClear();
                    if (error != ErrorCodes.NoError) { return error; }
                    break;
            }

            byte[] model_data = null;
            try
            {
                // The whole file is read into memory and sent as one block. Read failures are
                // logged and reported as ExceptionError.
                model_data = File.ReadAllBytes(path);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.ExceptionError;
            }

            error = SpecFilesHandler.WriteNativeFile(this, PcNcConstants.ModelFileKernelName, model_data, false);
            if (error != ErrorCodes.NoError) { return error; }

            error = GetPlcModelState(out plc_state);
            // Reload checks the state again and does its own polling. Its error, if any, is passed
            // on; when it succeeds the upload returns NoError.
            error = ReloadModelInKernelFromBinFile();
            if (error != ErrorCodes.NoError) { return error; }

            error = GetPlcModelState(out plc_state);

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Asks the kernel to reload the model from its file and waits for the outcome. The
        /// upload's precondition applies here too: RUN or SHUTDOWN return TransferError, and ERROR
        /// is cleared first. After PrepareReloadSoftPlcModelFromFile is sent, READY, RUN and PAUSE
        /// count as success, ERROR gives GenericError, and any state not listed ends with
        /// TransferError.
        /// </summary>
        public virtual ErrorCodes ReloadModelInKernelFromBinFile()
        {
            if (!IsConnected) { return ErrorCodes.TransferError; }

            SoftPlcStates plc_state = SoftPlcStates.SOFT_PLC_UNK_C;
            ErrorCodes error = GetPlcModelState(out plc_state);
            if (error != ErrorCodes.NoError) { return error; }

            switch (plc_state)
            {
                case SoftPlcStates.SOFT_PLC_RUN_C:
                case SoftPlcStates.SOFT_PLC_SHUTDOWN_C:
                    return ErrorCodes.TransferError;

                case SoftPlcStates.SOFT_PLC_ERROR_C:
                    error = PlcModelClear();
                    if (error != ErrorCodes.NoError) { return error; }
                    break;
            }

            error = SendCommandSoftPLC(SoftPlcOpCodes.PrepareReloadSoftPlcModelFromFile);
            if (error != ErrorCodes.NoError) { return error; }

            // Both failed status reads and states still CLEARING, CLEAR or LOADING use up this
            // counter, so polling every 100 ms ends after about a second.
            int reload_states_tries = 10;
            while (true)
            {
                // The sleep comes before each poll, so the first state read happens at least 100
                // ms after the command.
                Thread.Sleep(100);

                error = GetPlcModelState(out plc_state);
                if (error != ErrorCodes.NoError)
                {
                    reload_states_tries--;
                    // Failed status reads are retried until the counter goes below zero, which
                    // allows 11 polls in all before the last error is returned.
                    if (reload_states_tries >= 0) continue;
                    return error;
                }

                switch (plc_state)
                {
                    // These intermediate states mean loading is still under way, and they use the
                    // same counter as failed reads. A kernel that keeps reporting NO_CFG gets
                    // TransferError on the eleventh poll, when the counter goes from 0 to -1.
                    case SoftPlcStates.SOFT_PLC_PREPARE_C:
                    case SoftPlcStates.SOFT_PLC_NO_CFG_C:
                    case SoftPlcStates.SOFT_PLC_CREATE_CFG_C:
                        if ((--reload_states_tries) >= 0) continue;
                        return ErrorCodes.TransferError;

                    case SoftPlcStates.SOFT_PLC_READY_C:
                    case SoftPlcStates.SOFT_PLC_RUN_C:
                    case SoftPlcStates.SOFT_PLC_PAUSE_C:
                        // error is NoError here, because every failed read has already continued
                        // or returned above.
                        return error;

                    case SoftPlcStates.SOFT_PLC_ERROR_C:
                        return ErrorCodes.GenericError;

                    // Any state not listed stops the wait at once.
                    default:
                        return ErrorCodes.TransferError;
                }
            }
        }

        /// <summary>
        /// Starts the model. It returns TransferError while the PLC is in RUN or SHUTDOWN, and
        /// GenericError when GetPlcObjectsCount(false) reports no objects, so an empty model is
        /// never started. Otherwise the status of the RunPlcObjects command is returned.
        /// </summary>
        public virtual ErrorCodes PlcModelRun()
        {
            if (!IsConnected) { return ErrorCodes.TransferError; }

            SoftPlcStates plc_state = SoftPlcStates.SOFT_PLC_UNK_C;
            ErrorCodes error = GetPlcModelState(out plc_state);
            if (error != ErrorCodes.NoError) { return error; }

            if(plc_state == SoftPlcStates.SOFT_PLC_RUN_C ||
                plc_state == SoftPlcStates.SOFT_PLC_SHUTDOWN_C)
            {
                return ErrorCodes.TransferError;
            }

            uint obj_cnt = 0;
            error = GetPlcObjectsCount(false, out obj_cnt);
            if (error != ErrorCodes.NoError) { return error; }
            // count is unsigned, so this test is true only for zero.
            if (obj_cnt <= 0) { return ErrorCodes.GenericError; }

            error = SendCommandSoftPLC(SoftPlcOpCodes.RunPlcObjects);
            return error;
        }

        /// <summary>
        /// Pauses only from RUN; any other state returns TransferError without sending
        /// PausePlcObjects.
        /// </summary>
        public virtual ErrorCodes PlcModelPause()
        {
            if (!IsConnected) { return ErrorCodes.TransferError; }

            SoftPlcStates plc_state = SoftPlcStates.SOFT_PLC_UNK_C;
            ErrorCodes error = GetPlcModelState(out plc_state);
            if (error != ErrorCodes.NoError) { return error; }

            if(plc_state != SoftPlcStates.SOFT_PLC_RUN_C)
            {
                return ErrorCodes.TransferError;
            }

            error = SendCommandSoftPLC(SoftPlcOpCodes.PausePlcObjects);
            return error;
        }

        /// <summary>
        /// Stops only from RUN or PAUSE; other states, READY among them, return TransferError
        /// without sending StopPlcObjects.
        /// </summary>
        public virtual ErrorCodes PlcModelStop()
        {
            if (!IsConnected) { return ErrorCodes.TransferError; }

            SoftPlcStates plc_state = SoftPlcStates.SOFT_PLC_UNK_C;
            ErrorCodes error = GetPlcModelState(out plc_state);
            if (error != ErrorCodes.NoError) { return error; }

            if (plc_state != SoftPlcStates.SOFT_PLC_RUN_C && plc_state != SoftPlcStates.SOFT_PLC_PAUSE_C)
            {
                return ErrorCodes.TransferError;
            }

            error = SendCommandSoftPLC(SoftPlcOpCodes.StopPlcObjects);
            return error;
        }

        /// <summary>
        /// Clears the loaded model and waits until the kernel reports NO_CFG. Every state other
        /// than RUN and SHUTDOWN is accepted, ERROR included, which is how the upload and reload
        /// paths get past an errored model.
        /// </summary>
        public virtual ErrorCodes PlcModelClear()
        {
            if (!IsConnected) { return ErrorCodes.TransferError; }

            SoftPlcStates plc_state = SoftPlcStates.SOFT_PLC_UNK_C;
            ErrorCodes error = GetPlcModelState(out plc_state);
            if (error != ErrorCodes.NoError) { return error; }

            switch (plc_state)
            {
                case SoftPlcStates.SOFT_PLC_RUN_C:
                case SoftPlcStates.SOFT_PLC_SHUTDOWN_C:
                    return ErrorCodes.TransferError;

                default:
                    error = SendCommandSoftPLC(SoftPlcOpCodes.ClearModel);
                    if (error != ErrorCodes.NoError) { return error; }
                    // Failed reads and states other than NO_CFG use the same counter, giving at
                    // most 11 polls about 100 ms apart. If the last poll fails, its error is
                    // returned; otherwise the result is TransferError.
                    int clear_tries = 10;
                    while (true)
                    {
                        Thread.Sleep(100);
                        error = GetPlcModelState(out plc_state);
                        if (error != ErrorCodes.NoError)
                        {
                            if ((--clear_tries) >= 0) continue;
                            return error;
                        }

                        // NO_CFG is the only state accepted as a finished clear.
                        if (plc_state == SoftPlcStates.SOFT_PLC_NO_CFG_C) return ErrorCodes.NoError;
                        if ((--clear_tries) < 0) break;
                    }
                    return ErrorCodes.TransferError;
            }
        }

        /// <summary>
        /// Queries the soft PLC status. When disconnected, state stays SOFT_PLC_UNK_C
        /// and no request is sent.
        /// </summary>
        public virtual ErrorCodes GetPlcModelState(out SoftPlcStates state)
        {
            // state is only overwritten after the reply passes every check below, so it remains
            // SOFT_PLC_UNK_C on each failure path.
            state = SoftPlcStates.SOFT_PLC_UNK_C;
            byte[] answer = null;

            if (!IsConnected) return ErrorCodes.TransferError;

            ErrorCodes error = SendCommandSoftPLC(SoftPlcOpCodes.GetSoftPlcState, out answer);
            // Any failure of the command is reported as GenericError, and the code from
            // SendCommandSoftPLC is not passed on.
            if (error != ErrorCodes.NoError) return ErrorCodes.GenericError;
            if (answer == null || answer.Length < 4) { return ErrorCodes.GenericError; }

            // The state is the first four bytes of the reply read as an unsigned integer in the
            // machine's byte order; any further bytes are ignored.
            uint plc_state = BitConverter.ToUInt32(answer, 0);
            // A number that is not a defined SoftPlcStates member is rejected rather than cast to
            // an unnamed value.
            if (!Enum.IsDefined(typeof(SoftPlcStates), (SoftPlcStates)plc_state)) return ErrorCodes.GenericError;

            state = (SoftPlcStates)plc_state;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Reads an object count from the soft PLC: fullCount true sends GetSoftPlcObjectsCount,
        /// and false sends GetSoftPlcObjectsWithLevel0Count. Failures give GenericError with count
        /// 0, and a reply shorter than four bytes counts as a failure.
        /// </summary>
        public virtual ErrorCodes GetPlcObjectsCount(bool fullCount, out uint count)
        {
            count = 0;
            byte[] answer = null;

            SoftPlcOpCodes code = fullCount ? SoftPlcOpCodes.GetSoftPlcObjectsCount : SoftPlcOpCodes.GetSoftPlcObjectsWithLevel0Count;

            if (SendCommandSoftPLC(code, out answer) != ErrorCodes.NoError) return ErrorCodes.GenericError;
            if (answer == null || answer.Length < 4) return ErrorCodes.GenericError;

            count = BitConverter.ToUInt32(answer, 0);

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Asks whether a driver type is valid. The answer comes only as the status from
        /// ReceiveVoid, with no data.
        /// </summary>
        public virtual ErrorCodes IsDriverTypeValid(NcDriverType type)
        {
            byte[] package = null;

            try
            {
                NcRequest req = new NcRequest { Kind = NcRequestKind.GetData };

                req.SetObjectType_Driver(type, NcDriverRequestType.DriverTypeValid);

                if (!req.Serialize(out package)) { return ErrorCodes.GenericError; }

                return ReceiveVoid(package);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            return ErrorCodes.GenericError;
        }

        /// <summary>
        /// Queries the wrapper with a GetData request of type WrapperCreate. ManageWrapper changes
        /// the wrapper with the same request type sent as SetData, so Kind alone tells a query from
        /// a change.
        /// </summary>
        public virtual ErrorCodes IsDriverWrapperCreated(NcDriverType type)
        {
            byte[] package = null;

            try
            {
                NcRequest req = new NcRequest { Kind = NcRequestKind.GetData };

                req.SetObjectType_Driver(type, NcDriverRequestType.WrapperCreate);

                if (!req.Serialize(out package)) { return ErrorCodes.GenericError; }

                return ReceiveVoid(package);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            return ErrorCodes.GenericError;
        }

        public virtual ErrorCodes CreateDriverWrapper(NcDriverType type)
        {
            return ManageWrapper(type, true);
        }

        public virtual ErrorCodes DestroyDriverWrapper(NcDriverType type)
        {
            return ManageWrapper(type, false);
        }

        /// <summary>
        /// Creates the wrapper when load is true and destroys it when load is false, using a
        /// one-byte payload of 1 or 0. CreateDriverWrapper and DestroyDriverWrapper only choose the
        /// flag.
        /// </summary>
        public virtual ErrorCodes ManageWrapper(NcDriverType type, bool load)
        {
            byte[] load_data = null;
            byte[] package = null;

            try
            {
                load_data = new byte[1];
                if (load) load_data[0] = 1;
                else load_data[0] = 0;

                NcRequest req = new NcRequest { Kind = NcRequestKind.SetData };

                req.SetObjectType_Driver(type, NcDriverRequestType.WrapperCreate);
                req.MainType.driverRequest.transferredToNcDataSize = 1;
                req.MainType.driverRequest.transferredToNcData = load_data;

                if (!req.Serialize(out package)) { return ErrorCodes.GenericError; }

                return ReceiveVoid(package);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
        }

        /// <summary>
        /// Queries the driver's load state. The kernel replies with an int that is returned as
        /// linkCounter, which stays 0 if the request cannot be built.
        /// </summary>
        public virtual ErrorCodes IsDriverLoaded(NcDriverType type, out int linkCounter)
        {
            linkCounter = 0;

            byte[] package = null;

            try
            {
                NcRequest req = new NcRequest { Kind = NcRequestKind.GetData };

                req.SetObjectType_Driver(type, NcDriverRequestType.DriverLoad);

                if (!req.Serialize(out package)) { return ErrorCodes.GenericError; }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ReceiveIntData(package, out linkCounter);
        }

        public virtual ErrorCodes LoadDriver(NcDriverType type, out int linkCounter)
        {
            return ManageDriver(type, true, out linkCounter);
        }

        public virtual ErrorCodes UnloadDriver(NcDriverType type, out int linkCounter)
        {
            return ManageDriver(type, false, out linkCounter);
        }

        /// <summary>
        /// Loads or unloads the driver with a one-byte DriverLoad payload, 1 to load and 0 to
        /// unload. It returns the int the kernel sends back as linkCounter, and LoadDriver and
        /// UnloadDriver only choose the flag.
        /// </summary>
        public virtual ErrorCodes ManageDriver(NcDriverType type, bool load, out int linkCounter)
        {
            linkCounter = 0;

            byte[] package = null;

            try
            {
                byte[] driver_data = new byte[1];
                if (load) driver_data[0] = 1;
                else driver_data[0] = 0;
                NcRequest req = new NcRequest { Kind = NcRequestKind.SetData };

                req.SetObjectType_Driver(type, NcDriverRequestType.DriverLoad);
                req.MainType.driverRequest.transferredToNcDataSize = 1;
                req.MainType.driverRequest.transferredToNcData = driver_data;

                if (!req.Serialize(out package)) { return ErrorCodes.GenericError; }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // As in IsDriverLoaded, the exchange runs outside the try, so an exception from
            // ReceiveIntData is not logged here.
            return ReceiveIntData(package, out linkCounter);
        }

        /// <summary>
        /// Fetches driver diagnostics with a DiagData request. The reply must be exactly the size
        /// NcDriverDiagData reports and is parsed from offset 0.
        /// </summary>
        public virtual ErrorCodes DriverTest(NcDriverType type, out NcDriverDiagData driverData)
        {
            driverData = null;

            byte[] package = null;

            try
            {
                NcRequest req = new NcRequest { Kind = NcRequestKind.GetData };

                req.SetObjectType_Driver(type, NcDriverRequestType.DiagData);

                if (!req.Serialize(out package)) { return ErrorCodes.GenericError; }

                byte[] answer = null;
                // driverData is assigned before the exchange, so on a receive or parse failure the
                // caller gets an object that may not be filled rather than null.
                driverData = new NcDriverDiagData();
                int driver_data_size = driverData.GetSizeInBytes();
                ErrorCodes error = ReceiveNcData(package, (uint)driver_data_size, out answer);
                if (error != ErrorCodes.NoError) { return error; }

                int index = 0;
                error = driverData.ReadFromBuffer(answer, ref index);
                if (error != ErrorCodes.NoError) { return error; }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Builds the same DiagData request and parse as DriverTest, with the same behaviour for
        /// driverData on failure.
        /// </summary>
        public virtual ErrorCodes GetDriverDiagData(NcDriverType type, out NcDriverDiagData driverData)
        {
            driverData = null;

            byte[] package = null;

            try
            {
                NcRequest req = new NcRequest { Kind = NcRequestKind.GetData };

                req.SetObjectType_Driver(type, NcDriverRequestType.DiagData);

                if (!req.Serialize(out package)) { return ErrorCodes.GenericError; }

                byte[] answer = null;
                driverData = new NcDriverDiagData();
                int driver_data_size = driverData.GetSizeInBytes();
                ErrorCodes error = ReceiveNcData(package, (uint)driver_data_size, out answer);
                if (error != ErrorCodes.NoError) { return error; }

                int index = 0;
                error = driverData.ReadFromBuffer(answer, ref index);
                if (error != ErrorCodes.NoError) { return error; }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Sends port data to the driver and reads the kernel's reply back into the same object.
        /// portData is serialized into a buffer of its own reported size and sent as a SetData
        /// PortData request. A reply of that same size is then parsed into portData from offset 0,
        /// so the caller sees its fields updated in place. A null or invalid request is refused
        /// before any I/O.
        /// </summary>
        public virtual ErrorCodes DriverWrite(NcDriverType type, ref NcDriverPortData portData)
        {
            if (portData == null || !portData.IsRequestValid) { return ErrorCodes.GenericError; }

            byte[] package = null;
            int index = 0;
            ErrorCodes error = ErrorCodes.NoError;

            try
            {
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.SetData;

                req.SetObjectType_Driver(type, NcDriverRequestType.PortData);

                int data_size = portData.GetSizeInBytes();
                byte[] port_package = new byte[data_size];
                error = portData.WriteToBuffer(port_package, ref index);
                if (error != ErrorCodes.NoError) { return error; }

                req.MainType.driverRequest.transferredToNcDataSize = (uint)data_size;
                req.MainType.driverRequest.transferredToNcData = port_package;

                if (!req.Serialize(out package)) { return ErrorCodes.GenericError; }

                // port_package is reused for the reply, since the outgoing bytes are already
                // serialized into package.
                error = ReceiveNcData(package, (uint)data_size, out port_package);
                if (error != ErrorCodes.NoError) { return error; }

                index = 0;
                error = portData.ReadFromBuffer(port_package, ref index);
                if (error != ErrorCodes.NoError) { return error; }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Does the same exchange as DriverWrite but as a GetData request: the sent object carries
        /// the read parameters, and the returned bytes overwrite it.
        /// </summary>
        public virtual ErrorCodes DriverRead(NcDriverType type, ref NcDriverPortData portData)
        {
            if (portData == null || !portData.IsRequestValid) { return ErrorCodes.GenericError; }

            byte[] package = null;
            int index = 0;
            ErrorCodes error = ErrorCodes.NoError;

            try
            {
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.GetData;

                req.SetObjectType_Driver(type, NcDriverRequestType.PortData);

                int data_size = portData.GetSizeInBytes();
                byte[] port_package = new byte[data_size];
                error = portData.WriteToBuffer(port_package, ref index);
                if (error != ErrorCodes.NoError) { return error; }

                req.MainType.driverRequest.transferredToNcDataSize = (uint)data_size;
                req.MainType.driverRequest.transferredToNcData = port_package;

                if (!req.Serialize(out package)) { return ErrorCodes.GenericError; }

                error = ReceiveNcData(package, (uint)data_size, out port_package);
                if (error != ErrorCodes.NoError) { return error; }

                index = 0;
                error = portData.ReadFromBuffer(port_package, ref index);
                if (error != ErrorCodes.NoError) { return error; }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Looks up PCI data for the driver with the same send-and-read-back steps, using
        /// NcDriverPciData and the PciData request type in a GetData request.
        /// </summary>
        public virtual ErrorCodes DriverFindPci(NcDriverType type, ref NcDriverPciData pciData)
        {
            if (pciData == null || !pciData.IsRequestValid) { return ErrorCodes.GenericError; }

            byte[] package = null;
            int index = 0;
            ErrorCodes error = ErrorCodes.NoError;

            try
            {
                NcRequest req = new NcRequest();
                req.Kind = NcRequestKind.GetData;

                req.SetObjectType_Driver(type, NcDriverRequestType.PciData);

                int data_size = pciData.GetSizeInBytes();
                byte[] port_package = new byte[data_size];
                error = pciData.WriteToBuffer(port_package, ref index);
                if (error != ErrorCodes.NoError) { return error; }

                req.MainType.driverRequest.transferredToNcDataSize = (uint)data_size;
                req.MainType.driverRequest.transferredToNcData = port_package;

                if (!req.Serialize(out package)) { return ErrorCodes.GenericError; }

                error = ReceiveNcData(package, (uint)data_size, out port_package);
                if (error != ErrorCodes.NoError) { return error; }

                index = 0;
                error = pciData.ReadFromBuffer(port_package, ref index);
                if (error != ErrorCodes.NoError) { return error; }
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
