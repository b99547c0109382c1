/*
 * Sends NC driver requests to the NC and copies each reply back into the caller's object. Most
 * methods run the same exchange: they build an NcRequest whose Kind is GetData, SetData or Command
 * and whose object type names the driver request. They then serialize the caller's object into a
 * payload of exactly GetSizeInBytes bytes, send it through ReceiveNcData, and parse the reply into
 * that same object from offset zero. DriverGetKernelTime sends no payload and reads one 64-bit
 * value. Drive and NC commands are repeated while their status reports Run and then closed with an
 * Empty command, and the explicit interface members forward to the AbstractServer base.
 */
using System;
using EvvaVo;
using Logger = EvvaVo.Logger;

namespace PcNcCommClient
{
    public partial class AbstractCommClient : AbstractServer, INcFunctions, ISimpleNcFunctions, ISimpleSercosFunctions, IXdataFunctions, IMachParamFunctions, ICompensationsFunctions, IToolTableFunctions, IZeroShiftTableFunctions, ISimpleSoftPlcHandler
    {
        #region ISimpleNcFunctions Members

        /// <summary>
        /// Reads the driver interrupt data. The current contents of interruptData are sent as the
        /// request payload, and the reply is parsed back into the same object. All driver methods
        /// in this file follow the same pattern: a null argument returns TransferError,
        /// and any exception is logged and mapped to that same code.
        /// </summary>
        public virtual ErrorCodes DriverGetInterrupt(NcDriverType type, ref NcDriverInterruptData interruptData)
        {
            // The check runs before the try block, so a null argument is reported as TransferError
            // without anything being logged.
            if (interruptData == null)
                return ErrorCodes.TransferError;

            // Filled by Serialize below; it holds the whole request and is what ReceiveNcData is
            // given to send.
            byte[] requestBuffer = null;

            // Write offset into the payload; WriteToBuffer takes it by ref, and it is reused later
            // as the read offset for the reply.
            int pos = 0;
            ErrorCodes ret = ErrorCodes.NoError;

            try
            {
                // A GetData request for the driver object InterruptData; the driver type passed in
                // is stored in the request alongside it.
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                request.SetObjectType_Driver(type, NcDriverRequestType.InterruptData);

                // The payload is sized from the object itself, so for an object reporting 24 bytes
                // the buffer, transferredToNcDataSize and the size handed to ReceiveNcData are all
                // 24.
                int iSize = interruptData.GetSizeInBytes();
                byte[] transferredData = new byte[iSize];

                // Any error code from writing the payload is returned unchanged rather than mapped
                // to TransferError, and nothing is sent.
                ret = interruptData.WriteToBuffer(transferredData, ref pos);
                if (ret != ErrorCodes.NoError)
                    return ret;

                // Size and payload must be set before Serialize runs, because Serialize turns the
                // request as it stands into requestBuffer.
                request.MainType.driverRequest.transferredToNcDataSize = (uint) iSize;
                request.MainType.driverRequest.transferredToNcData = transferredData;

                // A false result from Serialize is reported as TransferError; no exception is
                // involved, so nothing is logged.
                if (!request.Serialize(out requestBuffer))
                    return ErrorCodes.TransferError;

                // transferredData is reused as the out argument, so after this call it refers to
                // the reply and no longer to the payload that was sent; the request keeps its own
                // reference to the sent array.
                ret = ReceiveNcData(requestBuffer, (uint)iSize, out transferredData);
                if (ret != ErrorCodes.NoError)
                    return ret;

                // WriteToBuffer may have moved pos past the written payload, so it is reset to
                // zero so the reply is parsed from its first byte.
                pos = 0;
                // The reply overwrites the fields of the caller's object in place; this method
                // never assigns a new object to the ref parameter.
                ret = interruptData.ReadFromBuffer(transferredData, ref pos);
                if (ret != ErrorCodes.NoError)
                    return ret;
            }
            catch (Exception ex)
            {
                // Any exception thrown inside the try, including one from Serialize, ReceiveNcData
                // or the buffer methods, is logged and turned into TransferError, so callers get
                // an error code instead of an exception.
                Logger.LogException(ex);
                return ErrorCodes.TransferError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Same exchange as DriverGetInterrupt, but with Kind set to SetData, so the interrupt data
        /// is sent as data to set; the reply is still parsed back into interruptData, so the caller
        /// sees what the NC sent back.
        /// </summary>
        public virtual ErrorCodes DriverSetInterrupt(NcDriverType type, ref NcDriverInterruptData interruptData)
        {
            if (interruptData == null)
                return ErrorCodes.TransferError;

            byte[] requestBuffer = null;

            int pos = 0;
            ErrorCodes ret = ErrorCodes.NoError;

            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.SetData;
                request.SetObjectType_Driver(type, NcDriverRequestType.InterruptData);

                int iSize = interruptData.GetSizeInBytes();
                byte[] transferredData = new byte[iSize];

                ret = interruptData.WriteToBuffer(transferredData, ref pos);
                if (ret != ErrorCodes.NoError)
                    return ret;

                request.MainType.driverRequest.transferredToNcDataSize = (uint)iSize;
                request.MainType.driverRequest.transferredToNcData = transferredData;

                if (!request.Serialize(out requestBuffer))
                    return ErrorCodes.TransferError;

                ret = ReceiveNcData(requestBuffer, (uint)iSize, out transferredData);
                if (ret != ErrorCodes.NoError)
                    return ret;

                pos = 0;
                ret = interruptData.ReadFromBuffer(transferredData, ref pos);
                if (ret != ErrorCodes.NoError)
                    return ret;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.TransferError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Reads the driver memory map with a GetData request for MemMap; the object's current
        /// contents go out as payload and the reply replaces them.
        /// </summary>
        public virtual ErrorCodes DriverGetMemMap(NcDriverType type, ref NcDriverMemMap memMap)
        {
            if (memMap == null)
                return ErrorCodes.TransferError;

            byte[] requestBuffer = null;

            int pos = 0;
            ErrorCodes ret = ErrorCodes.NoError;

            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                request.SetObjectType_Driver(type, NcDriverRequestType.MemMap);

                int iSize = memMap.GetSizeInBytes();
                byte[] transferredData = new byte[iSize];

                ret = memMap.WriteToBuffer(transferredData, ref pos);
                if (ret != ErrorCodes.NoError)
                    return ret;

                request.MainType.driverRequest.transferredToNcDataSize = (uint)iSize;
                request.MainType.driverRequest.transferredToNcData = transferredData;

                if (!request.Serialize(out requestBuffer))
                    return ErrorCodes.TransferError;

                ret = ReceiveNcData(requestBuffer, (uint)iSize, out transferredData);
                if (ret != ErrorCodes.NoError)
                    return ret;

                pos = 0;
                ret = memMap.ReadFromBuffer(transferredData, ref pos);
                if (ret != ErrorCodes.NoError)
                    return ret;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.TransferError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// SetData counterpart of DriverGetMemMap; the memory map is sent to the NC and the reply
        /// is then parsed back into memMap.
        /// </summary>
        public virtual ErrorCodes DriverSetMemMap(NcDriverType type, ref NcDriverMemMap memMap)
        {
            if (memMap == null)
                return ErrorCodes.TransferError;

            byte[] requestBuffer = null;

            int pos = 0;
            ErrorCodes ret = ErrorCodes.NoError;

            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.SetData;
                request.SetObjectType_Driver(type, NcDriverRequestType.MemMap);

                int iSize = memMap.GetSizeInBytes();
                byte[] transferredData = new byte[iSize];

                ret = memMap.WriteToBuffer(transferredData, ref pos);
                if (ret != ErrorCodes.NoError)
                    return ret;

                request.MainType.driverRequest.transferredToNcDataSize = (uint)iSize;
                request.MainType.driverRequest.transferredToNcData = transferredData;

                if (!request.Serialize(out requestBuffer))
                    return ErrorCodes.TransferError;

                ret = ReceiveNcData(requestBuffer, (uint)iSize, out transferredData);
                if (ret != ErrorCodes.NoError)
                    return ret;

                pos = 0;
                ret = memMap.ReadFromBuffer(transferredData, ref pos);
                if (ret != ErrorCodes.NoError)
                    return ret;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.TransferError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Reads memory map data with a GetData request for MemMapData; whatever memMapData holds
        /// when called goes out as the payload, and the reply is read back into it.
        /// </summary>
        public virtual ErrorCodes DriverMemMapRead(NcDriverType type, ref NcDriverMemMapData memMapData)
        {
            if (memMapData == null)
                return ErrorCodes.TransferError;

            byte[] requestBuffer = null;

            int pos = 0;
            ErrorCodes ret = ErrorCodes.NoError;

            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                request.SetObjectType_Driver(type, NcDriverRequestType.MemMapData);

                int iSize = memMapData.GetSizeInBytes();
                byte[] transferredData = new byte[iSize];

                ret = memMapData.WriteToBuffer(transferredData, ref pos);
                if (ret != ErrorCodes.NoError)
                    return ret;

                request.MainType.driverRequest.transferredToNcDataSize = (uint)iSize;
                request.MainType.driverRequest.transferredToNcData = transferredData;

                if (!request.Serialize(out requestBuffer))
                    return ErrorCodes.TransferError;

                ret = ReceiveNcData(requestBuffer, (uint)iSize, out transferredData);
                if (ret != ErrorCodes.NoError)
                    return ret;

                pos = 0;
                ret = memMapData.ReadFromBuffer(transferredData, ref pos);
                if (ret != ErrorCodes.NoError)
                    return ret;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.TransferError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// SetData counterpart of DriverMemMapRead, sending memMapData to the NC and then
        /// overwriting it with the reply.
        /// </summary>
        public virtual ErrorCodes DriverMemMapWrite(NcDriverType type, ref NcDriverMemMapData memMapData)
        {
            if (memMapData == null)
                return ErrorCodes.TransferError;
            
            byte[] requestBuffer = null;

            int pos = 0;
            ErrorCodes ret = ErrorCodes.NoError;

            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.SetData;
                request.SetObjectType_Driver(type, NcDriverRequestType.MemMapData);

                int iSize = memMapData.GetSizeInBytes();
                byte[] transferredData = new byte[iSize];

                ret = memMapData.WriteToBuffer(transferredData, ref pos);
                if (ret != ErrorCodes.NoError)
                    return ret;

                request.MainType.driverRequest.transferredToNcDataSize = (uint)iSize;
                request.MainType.driverRequest.transferredToNcData = transferredData;

                if (!request.Serialize(out requestBuffer))
                    return ErrorCodes.TransferError;

                ret = ReceiveNcData(requestBuffer, (uint)iSize, out transferredData);
                if (ret != ErrorCodes.NoError)
                    return ret;

                pos = 0;
                ret = memMapData.ReadFromBuffer(transferredData, ref pos);
                if (ret != ErrorCodes.NoError)
                    return ret;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.TransferError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Reads standard drive data with a GetData request for DrvStdData, using the same
        /// write-payload, send, read-reply sequence as the other driver getters.
        /// </summary>
        public virtual ErrorCodes DriverReadDrvStdData(NcDriverType type, ref NcDriverDrvStdData drvStdData)
        {
            if (drvStdData == null)
                return ErrorCodes.TransferError;

            byte[] requestBuffer = null;

            int pos = 0;
            ErrorCodes ret = ErrorCodes.NoError;

            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.GetData;
                request.SetObjectType_Driver(type, NcDriverRequestType.DrvStdData);

                int iSize = drvStdData.GetSizeInBytes();
                byte[] transferredData = new byte[iSize];

                ret = drvStdData.WriteToBuffer(transferredData, ref pos);
                if (ret != ErrorCodes.NoError)
                    return ret;

                request.MainType.driverRequest.transferredToNcDataSize = (uint)iSize;
                request.MainType.driverRequest.transferredToNcData = transferredData;

                if (!request.Serialize(out requestBuffer))
                    return ErrorCodes.TransferError;

                ret = ReceiveNcData(requestBuffer, (uint)iSize, out transferredData);
                if (ret != ErrorCodes.NoError)
                    return ret;

                pos = 0;
                ret = drvStdData.ReadFromBuffer(transferredData, ref pos);
                if (ret != ErrorCodes.NoError)
                    return ret;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.TransferError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// SetData counterpart of DriverReadDrvStdData; drvStdData is sent and then overwritten by
        /// the reply.
        /// </summary>
        public virtual ErrorCodes DriverWriteDrvStdData(NcDriverType type, ref NcDriverDrvStdData drvStdData)
        {
            if (drvStdData == null)
                return ErrorCodes.TransferError;

            byte[] requestBuffer = null;

            int pos = 0;
            ErrorCodes ret = ErrorCodes.NoError;

            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.SetData;
                request.SetObjectType_Driver(type, NcDriverRequestType.DrvStdData);

                int iSize = drvStdData.GetSizeInBytes();
                byte[] transferredData = new byte[iSize];

                ret = drvStdData.WriteToBuffer(transferredData, ref pos);
                if (ret != ErrorCodes.NoError)
                    return ret;

                request.MainType.driverRequest.transferredToNcDataSize = (uint)iSize;
                request.MainType.driverRequest.transferredToNcData = transferredData;

                if (!request.Serialize(out requestBuffer))
                    return ErrorCodes.TransferError;

                ret = ReceiveNcData(requestBuffer, (uint)iSize, out transferredData);
                if (ret != ErrorCodes.NoError)
                    return ret;

                pos = 0;
                ret = drvStdData.ReadFromBuffer(transferredData, ref pos);
                if (ret != ErrorCodes.NoError)
                    return ret;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.TransferError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Reads the kernel time of the given driver as one unsigned 64-bit value; unlike the other
        /// driver getters it takes no object and sends no payload.
        /// </summary>
        public virtual ErrorCodes DriverGetKernelTime(NcDriverType type, out ulong mks)
        {
            // An out parameter must be assigned before every return; setting it to zero first
            // covers the path where Serialize fails.
            mks = 0;
            byte[] requestBuffer = null;

            ErrorCodes ret = ErrorCodes.NoError;

            try
            {
                // Only the kind and the object type are set; no transferred data or size is
                // attached to this request.
                NcRequest request = new NcRequest() { Kind = NcRequestKind.GetData };
                request.SetObjectType_Driver(type, NcDriverRequestType.KernelTime);

                if (!request.Serialize(out requestBuffer))
                    return ErrorCodes.TransferError;

                // ReceiveUInt64 sends the request and yields the reply as the value written into
                // mks; its error code is passed on unchanged.
                ret = ReceiveUInt64(requestBuffer, out mks);
                if (ret != ErrorCodes.NoError)
                    return ret;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.TransferError;
            }

            return ErrorCodes.NoError;
        }

        #endregion ISimpleNcFunctions Members

        #region Driver (internal) Functions

        /// <summary>
        /// One Command exchange for ExecuteDrvCommand that sends the drive command and overwrites
        /// driveCommand with the reply; DriverHandleDriveCommand reads CmdErrorCode from the object
        /// after each such call to decide whether to go on.
        /// </summary>
        protected virtual ErrorCodes InternalDriverHandleDriveCommand(NcDriverType type, ref NcDriverDriveCommand driveCommand)
        {
            if (driveCommand == null)
                return ErrorCodes.TransferError;

            byte[] requestBuffer = null;

            int pos = 0;
            ErrorCodes ret = ErrorCodes.NoError;

            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.Command;
                request.SetObjectType_Driver(type, NcDriverRequestType.ExecuteDrvCommand);

                int iSize = driveCommand.GetSizeInBytes();
                byte[] transferredData = new byte[iSize];

                ret = driveCommand.WriteToBuffer(transferredData, ref pos);
                if (ret != ErrorCodes.NoError)
                    return ret;

                request.MainType.driverRequest.transferredToNcDataSize = (uint) iSize;
                request.MainType.driverRequest.transferredToNcData = transferredData;

                if (!request.Serialize(out requestBuffer))
                    return ErrorCodes.TransferError;

                ret = ReceiveNcData(requestBuffer, (uint)iSize, out transferredData);
                if (ret != ErrorCodes.NoError)
                    return ret;

                pos = 0;
                ret = driveCommand.ReadFromBuffer(transferredData, ref pos);
                if (ret != ErrorCodes.NoError)
                    return ret;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.TransferError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Runs a drive command by repeating the same exchange while the returned status is Run.
        /// Example: if the first reply says Run, the next says Run and the third gives another
        /// code, the NC sees four requests. These are the first call, two calls in the loop and the
        /// closing Empty command.
        /// </summary>
        public override ErrorCodes DriverHandleDriveCommand(NcDriverType type, ref NcDriverDriveCommand driveCommand)
        {
            // A null driveCommand or a failed first transfer returns here, before any polling
            // starts.
            ErrorCodes ret = InternalDriverHandleDriveCommand(type, ref driveCommand);
            if (ret != ErrorCodes.NoError)
                return ret;

            // A command whose first reply is not Run ends here with NoError whatever its
            // CmdErrorCode is, so no closing Empty request is sent and the outcome is left in
            // CmdErrorCode for the caller.
            if (driveCommand.CmdErrorCode != DriveCmdErrorCodes.Run)
                return ErrorCodes.NoError;

            // Each pass resends driveCommand as the previous reply filled it, so the request
            // carries back the state last returned; a transfer error stops the loop at once and
            // skips the Empty step.
            while (driveCommand.CmdErrorCode == DriveCmdErrorCodes.Run)
            {
                ret = InternalDriverHandleDriveCommand(type, ref driveCommand);
                
                if (ret != ErrorCodes.NoError)
                    return ret;

                // Called between polls so NcApplication can process pending events while the
                // command is running; the loop ends only when the status leaves Run or a transfer
                // fails.
                NcApplication.DoEvents();
            }

            // The final request carries the Empty command code instead of the original one; this
            // closing request is sent only for a command that went through Run.
            driveCommand.Command = DriveCmdCodes.Empty;

            // The result of this closing exchange is the method's result, and driveCommand
            // afterwards holds its reply rather than the reply that ended the loop.
            return InternalDriverHandleDriveCommand(type, ref driveCommand);
        }

        /// <summary>
        /// NC-command counterpart of InternalDriverHandleDriveCommand: one Command exchange for
        /// ExecuteNcCommand that overwrites ncCommand with the reply.
        /// </summary>
        protected virtual ErrorCodes InternalDriverHandleNcCommand(NcDriverType type, ref NcDriverNcCommand ncCommand)
        {
            if (ncCommand == null)
                return ErrorCodes.TransferError;

            byte[] requestBuffer = null;

            int pos = 0;
            ErrorCodes ret = ErrorCodes.NoError;

            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.Command;
                request.SetObjectType_Driver(type, NcDriverRequestType.ExecuteNcCommand);

                int iSize = ncCommand.GetSizeInBytes();
                byte[] transferredData = new byte[iSize];

                ret = ncCommand.WriteToBuffer(transferredData, ref pos);
                if (ret != ErrorCodes.NoError)
                    return ret;

                request.MainType.driverRequest.transferredToNcDataSize = (uint)iSize;
                request.MainType.driverRequest.transferredToNcData = transferredData;

                if (!request.Serialize(out requestBuffer))
                    return ErrorCodes.TransferError;

                ret = ReceiveNcData(requestBuffer, (uint)iSize, out transferredData);
                if (ret != ErrorCodes.NoError)
                    return ret;

                pos = 0;
                ret = ncCommand.ReadFromBuffer(transferredData, ref pos);
                if (ret != ErrorCodes.NoError)
                    return ret;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.TransferError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Same control flow as DriverHandleDriveCommand, with NcCmdErrorCodes and NcCmdCodes in
        /// place of the drive enums: repeat while the status is Run, then send Empty once.
        /// </summary>
        public override ErrorCodes DriverHandleNcCommand(NcDriverType type, ref NcDriverNcCommand ncCommand)
        {
            ErrorCodes ret = InternalDriverHandleNcCommand(type, ref ncCommand);
            if (ret != ErrorCodes.NoError)
                return ret;

            if (ncCommand.CmdErrorCode != NcCmdErrorCodes.Run)
                return ErrorCodes.NoError;

            // Transfer errors inside the loop are returned immediately, leaving Command unchanged
            // and skipping the Empty request.
            while (ncCommand.CmdErrorCode == NcCmdErrorCodes.Run)
            {
                ret = InternalDriverHandleNcCommand(type, ref ncCommand);

                if (ret != ErrorCodes.NoError)
                    return ret;

                NcApplication.DoEvents();
            }

            // Command must be set to Empty before this last call, because
            // InternalDriverHandleNcCommand serializes the object exactly as it stands.
            ncCommand.Command = NcCmdCodes.Empty;

            return InternalDriverHandleNcCommand(type, ref ncCommand);
        }

        /// <summary>
        /// Executes a variable command in one Command exchange for ExecuteVarCommand; unlike drive
        /// and NC commands there is no polling loop, so the caller gets a single reply whatever
        /// status it holds.
        /// </summary>
        public override ErrorCodes DriverHandleVarCommand(NcDriverType type, ref NcDriverVarCommand varCommand)
        {
            if (varCommand == null)
                return ErrorCodes.TransferError;

            byte[] requestBuffer = null;

            int pos = 0;
            ErrorCodes ret = ErrorCodes.NoError;

            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.Command;
                request.SetObjectType_Driver(type, NcDriverRequestType.ExecuteVarCommand);

                int iSize = varCommand.GetSizeInBytes();
                byte[] transferredData = new byte[iSize];

                ret = varCommand.WriteToBuffer(transferredData, ref pos);
                if (ret != ErrorCodes.NoError)
                    return ret;

                request.MainType.driverRequest.transferredToNcDataSize = (uint)iSize;
                request.MainType.driverRequest.transferredToNcData = transferredData;

                if (!request.Serialize(out requestBuffer))
                    return ErrorCodes.TransferError;

                ret = ReceiveNcData(requestBuffer, (uint)iSize, out transferredData);
                if (ret != ErrorCodes.NoError)
                    return ret;

                pos = 0;
                ret = varCommand.ReadFromBuffer(transferredData, ref pos);
                if (ret != ErrorCodes.NoError)
                    return ret;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.TransferError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// One write-then-read exchange of Sercos data. The request type is
        /// DrvSercansData, and the object is overwritten in place with the reply.
        /// </summary>
        public virtual ErrorCodes DriverHandleSercansData(NcDriverType type, ref NcDriverSercansData drvSercansData)
        {
            if (drvSercansData == null)
                return ErrorCodes.TransferError;

            byte[] requestBuffer = null;

            int pos = 0;
            ErrorCodes ret = ErrorCodes.NoError;

            try
            {
                NcRequest request = new NcRequest();
                request.Kind = NcRequestKind.Command;
                // Kind is Command rather than GetData or SetData, even though the object is both
                // sent and read back.
                request.SetObjectType_Driver(type, NcDriverRequestType.DrvSercansData);

                int iSize = drvSercansData.GetSizeInBytes();
                byte[] transferredData = new byte[iSize];

                ret = drvSercansData.WriteToBuffer(transferredData, ref pos);
                if (ret != ErrorCodes.NoError)
                    return ret;

                request.MainType.driverRequest.transferredToNcDataSize = (uint)iSize;
                request.MainType.driverRequest.transferredToNcData = transferredData;

                if (!request.Serialize(out requestBuffer))
                    return ErrorCodes.TransferError;

                ret = ReceiveNcData(requestBuffer, (uint)iSize, out transferredData);
                if (ret != ErrorCodes.NoError)
                    return ret;

                pos = 0;
                ret = drvSercansData.ReadFromBuffer(transferredData, ref pos);
                if (ret != ErrorCodes.NoError)
                    return ret;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.TransferError;
            }

            return ErrorCodes.NoError;
        }

        #endregion  Driver (internal) Functions

        #region ISimpleNcFunctions, ISimpleSercosFunctions, IXdataFunctions, IMachParamFunctions, ICompensationsFunctions, IToolTableFunctions, IZeroShiftTableFunctions, ISimpleSoftPlcHandler Members

        /// <summary>
        /// Explicit implementation that forwards to the base class, so a call made through
        /// ISimpleNcFunctions reaches the AbstractServer member.
        /// </summary>
        ErrorCodes ISimpleNcFunctions.DriverReinitDrives(InterruptHandlerType type)
        {
            return base.DriverReinitDrives(type);
        }

        /// <summary>
        ///     Connection state between server and client.
        /// </summary>
        ConnectStates ISimpleNcFunctions.ConnectState
        {
            // Reads the base property, so the interface and the class report the same connection
            // state.
            get { return base.ConnectState; }
        }

        /// <summary>
        /// Occurs when the connect state changed.
        /// </summary>
        event OnChangeConnectState ISimpleNcFunctions.ChangeConnectState
        {
            // Handlers added or removed through the interface are attached to the base event, so
            // they are invoked whenever the base class raises ChangeConnectState.
            add { base.ChangeConnectState += value; }
            remove { base.ChangeConnectState -= value; }
        }

        #endregion ISimpleNcFunctions, ISimpleSercosFunctions, IXdataFunctions, IMachParamFunctions, ICompensationsFunctions, IToolTableFunctions, IZeroShiftTableFunctions, ISimpleSoftPlcHandler Members
    }
}
