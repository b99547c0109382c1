/*
 * Manages the client side of a connection to the control kernel through an INcClient transport.
 * InternalInitMembers creates the async receive buffer and its mutex, then subscribes to the
 * transport's server-exit and async-data events. InternalConnect opens the transport and loads, in
 * order, the version, tools, containers, parameters, optional xml data, channels, axes and the
 * operator panel, reporting each stage as a session. PostConnect starts a message-queue
 * notification thread, and InternalDestroyMembers unsubscribes and stops it. Async bytes from the
 * transport are copied, assembled in the receive buffer under the mutex, and passed to
 * AsyncDataRecFunction. SendSync forwards synchronous requests, and TraceRequest writes a one-line
 * summary of a request and its response.
 */
using System;
using System.Diagnostics;
using System.Threading;
using EvvaVo;

namespace PcNcCommClient
{
    public partial class AbstractCommClient : AbstractServer, INcFunctions, ISimpleNcFunctions, ISimpleSercosFunctions, IXdataFunctions, IMachParamFunctions, ICompensationsFunctions, IToolTableFunctions, IZeroShiftTableFunctions, ISimpleSoftPlcHandler
    {
        public bool AsyncConnect = false;
        public virtual event EventHandler<AsyncEventArgs> AsyncXMessage;

        /// <summary>
        /// Stays -1 until _iNcClient.Connect fills it through its out parameter in InternalConnect.
        /// ClientID exposes it read-only.
        /// </summary>
        protected int clientID = -1;

        /// <summary>
        /// Set during the panel stage of InternalConnect. It stays null when the client is
        /// panelless, has no channels, or the handler has no panel of any of the three kinds.
        /// </summary>
        protected IOpPanel virtualOpPanel = null;

        /// <summary>
        /// Created in InternalInitMembers and closed in InternalDestroyMembers.
        /// InternalAsyncDataRecFunction holds it from reading the received bytes through
        /// dispatching the assembled data, so two deliveries cannot interleave inside
        /// asyncRecBuffer.
        /// </summary>
        protected Mutex _async_mutex = null;

        /// <summary>
        /// Collects raw async bytes and hands out complete data through GetData. OnServerExit
        /// clears it so stale partial data does not carry over to the next connection.
        /// </summary>
        protected AsyncRecBuffer asyncRecBuffer = null;

        /// <summary>
        /// Set only while OnServerExit runs. SendSync refuses requests while it is set, so calls
        /// made during teardown fail with GenericError instead of reaching the transport.
        /// </summary>
        protected bool isServerExit = false;

        /// <summary>
        /// The queue, its cancellation source and the thread are created together in PostConnect.
        /// They are released in InternalDestroyMembers in the order thread, then source, then
        /// queue.
        /// </summary>
        protected CommClientMessageQueue _messageQueue = null;
        protected CancellationTokenSource _messageQueueNotificationThreadCancel = null;


        /// <summary>
        /// Receives the cancellation token as its start argument. Cancelling that token is how
        /// InternalDestroyMembers asks the routine to stop before it falls back to Abort.
        /// </summary>
        protected Thread _messageQueueNotificationThread = null;

        /// <summary>
        /// When true, InternalConnect returns after channels and axes are set up and skips reading
        /// operator panel data and choosing the panel.
        /// </summary>
        protected bool _panelless = false;

        private const int MeasurementVariablesPerChannel = 4;
        private const int SpindleDevationVariablesPerChannel = 2;
        private const int RadiusOfBallVariablesPerChannel = 4;
        private const int ProbeLengthVaraiablePerChannel = 1;


        /// <summary>
        /// Points _iNcFunctions at this object, so calls made through that field, such as
        /// GetNcPanelActChannel in InternalConnect, run this class's own implementation.
        /// </summary>
        public AbstractCommClient(INcClient iNcClient)
            : base(iNcClient)
        {
            _iNcFunctions = this;
        }

        /// <summary>
        /// Does nothing here; derived classes can override it.
        /// </summary>
        public virtual void CheckUpdates() { }

        public bool Panelless
        {
            get { return _panelless; }
            set { _panelless = value; }
        }

        public int ClientID
        {
            get { return clientID; }
        }

        /// <summary>
        /// Subscribed to _iNcClient.ServerExit in InternalInitMembers. It catches and logs
        /// exceptions from OnServerExit so they do not escape into the transport code that raises
        /// the event.
        /// </summary>
        void iNcClient_ServerExit()
        {
            try
            {
                OnServerExit();
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        /// <summary>
        /// Each step has its own try block, so a failure in one does not skip the rest. For
        /// example, if InternalDisconnect throws, the state still becomes Disconnected, ServerExit
        /// is still fired and the buffer is still cleared.
        /// </summary>
        protected override void OnServerExit()
        {
            // This is set before teardown starts so that any SendSync issued by handlers during
            // the disconnect returns GenericError immediately.
            isServerExit = true;
            try
            {
                InternalDisconnect();
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }

            try
            {
                // The state changes before FireServerExit, so subscribers already see Disconnected
                // when they are notified.
                InternalChangeConnectState(ConnectStates.Disconnected);
                FireServerExit();
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }

            try
            {
                if (asyncRecBuffer != null)
                {
                    asyncRecBuffer.Clear();
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }

            // The flag is cleared at the end so requests are accepted again once the client
            // reconnects.
            isServerExit = false;
        }

        /// <summary>
        /// Steps run in a fixed order: receive buffer, mutex, event subscriptions, file manager,
        /// session. A null transport or a failed buffer Init returns GenericError before any
        /// subscription is made, so the async handler is never wired up without its buffer.
        /// </summary>
        protected override ErrorCodes InternalInitMembers()
        {
            if (_iNcClient == null)
            {
                return ErrorCodes.GenericError;
            }

            asyncRecBuffer = new AsyncRecBuffer();
            if (asyncRecBuffer.Init() != ErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }

            _async_mutex = new Mutex();
            if (_async_mutex == null)
            {
                return ErrorCodes.GenericError;
            }
            // After these two lines, server exits and async data from the transport reach this
            // object through iNcClient_ServerExit and iNcClient_AsyncDataReceived.
            _iNcClient.ServerExit += iNcClient_ServerExit;
            _iNcClient.AsyncDataReceived += iNcClient_AsyncDataReceived;

            // xml data
            AbstractCommFileManager fileManager = new AbstractCommFileManager(this);
            if (fileManager == null)
            {
                return ErrorCodes.GenericError;
            }
            // A file manager left from a previous init has its data destroyed before the new one
            // replaces it.
            if (FileManager != null)
            {
                FileManager.DestroyData();
                FileManager = null;
            }
            FileManager = fileManager;
            if (_iNcClient != null)
            {
                // Hands the current session object to the transport.
                _iNcClient.Session = _session;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Runs the base post-connect first. The queue and notification thread are created only if
        /// that succeeds; otherwise the base error is returned unchanged. Any exception while
        /// creating or starting them is logged and reported as TransferError.
        /// </summary>
        protected override ErrorCodes PostConnect()
        {
            ErrorCodes nRet = ErrorCodes.NoError;
            try
            {
                nRet = base.PostConnect();
                if (nRet != ErrorCodes.NoError)
                {
                    return nRet;
                }
                _messageQueue = new CommClientMessageQueue();
                _messageQueueNotificationThreadCancel = new CancellationTokenSource();
                // The thread routine gets its cancellation token as the Start argument, not from a
                // field, so it keeps the token it started with.
                _messageQueueNotificationThread = new Thread(MessageQueueNotificationThreadRoutine);

                _messageQueueNotificationThread.Start(_messageQueueNotificationThreadCancel.Token);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.TransferError;
            }
            return ErrorCodes.NoError;
        }



        /// <summary>
        /// Unsubscribes from the transport before destroying the members those handlers use, so no
        /// server-exit or async delivery arrives halfway through teardown. With no transport, it
        /// does nothing at all.
        /// </summary>
        protected override void InternalDestroyMembers()
        {
            if (_iNcClient == null)
            {
                return;
            }

            _iNcClient.AsyncDataReceived -= iNcClient_AsyncDataReceived;
            _iNcClient.ServerExit -= iNcClient_ServerExit;
            _iNcClient.DestroyData();

            if (_async_mutex != null)
            {
                _async_mutex.Close();
                _async_mutex = null;
            }

            if (asyncRecBuffer != null)
            {
                asyncRecBuffer.Destroy();
                asyncRecBuffer = null;
            }

            if (_messageQueueNotificationThreadCancel != null)
            {
                // Cancels first, then waits up to 500 ms for the routine to return. Only if it is
                // still running after that is the thread aborted.
                _messageQueueNotificationThreadCancel.Cancel();

                if (_messageQueueNotificationThread != null)
                {
                    // ожидание 
                    if (!_messageQueueNotificationThread.Join(500))
                    {
                        _messageQueueNotificationThread.Abort();
                    }
                    _messageQueueNotificationThread = null;
                }

                _messageQueueNotificationThreadCancel.Dispose();
                _messageQueueNotificationThreadCancel = null;
            }
            else if (_messageQueueNotificationThread != null)
            {
                _messageQueueNotificationThread.Abort();
                _messageQueueNotificationThread = null;
            }

            // The queue is cleared last, after the thread that reads it has been stopped.
            if (_messageQueue != null)
            {
                _messageQueue.Clear();
                _messageQueue = null;
            }
        }

        /// <summary>
        /// Only missing members, a failed transport connect or a TransferError while reading the
        /// version stop the connect with an error. Every later failure raises FireCriticalError and
        /// loading goes on, so the method still returns NoError after a partial load. Stages run in
        /// order: transport, version, start time, tools, containers, parameters, xml, drive and
        /// motion state, channels, axes, panel.
        /// </summary>
        protected override ErrorCodes InternalConnect()
        {
            PcNcDebugConstants.GlobalTestVariable = !PcNcDebugConstants.GlobalTestVariable;

            // The handler is cleared on every attempt, even one that then fails the precondition
            // checks below.
            if (_ewiHandler != null)
            {
                _ewiHandler.Clear();
            }
            if (_iNcClient == null)
            {
                return ErrorCodes.GenericError;
            }
            if (_MachParamData == null)
            {
                return ErrorCodes.GenericError;
            }
            if (_ToolTableData == null)
            {
                return ErrorCodes.GenericError;
            }
            if (_ToolContainersData == null)
            {
                return ErrorCodes.GenericError;
            }

            ErrorCodes nRet = ErrorCodes.NoError;
            AbstractCommChannel channel = null;
            Guid stateOfConnect = Guid.Empty;
            int channelCount = 0, axesCount = 0;

            // This Connect session is closed by EndOfSession on each early return below and again
            // after the machine parameter stage.
            stateOfConnect = AddSession(SessionReasons.Connect);

            try
            {
                nRet = _iNcClient.Connect(_targetName, out clientID);
                if (nRet != ErrorCodes.NoError)
                {
                    EndOfSession(stateOfConnect);
                    return nRet;
                }

                // версия ядра
                nRet = GetNcVersion(out _majorNcVersion, out _minorNcVersion);
                // Only a TransferError aborts here. Any other error raises a critical error, and
                // the connect continues with whatever the version values hold.
                if (nRet == ErrorCodes.TransferError)
                {
                    EndOfSession(stateOfConnect);
                    return nRet;
                }
                if (nRet != ErrorCodes.NoError)
                {
                    FireCriticalError(CriticalErrors.GettingNcVersionFailed, "");
                }

                // время инициализации ядра
                nRet = GetNcStartTime(out _dtNcStart);
                if (nRet != ErrorCodes.NoError)
                {
                    FireCriticalError(CriticalErrors.GettingNcStartTimeFailed, "");
                }

                // проверить версии ядра и клиента
                nRet = CheckNcVersions();
                GetDebugMp(ref _dnmp);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                nRet = ErrorCodes.TransferError;
            }

            // инструменты
            try
            {
                nRet = _ToolTableData.LoadFromKernel();
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                nRet = ErrorCodes.TransferError;
            }
            if (nRet != ErrorCodes.NoError)
            {
                FireCriticalError(CriticalErrors.LoadingToolsFailed, "");
            }

            // containers
            try
            {
                nRet = _ToolContainersData.LoadFromKernel();
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                nRet = ErrorCodes.TransferError;
            }
            if (nRet != ErrorCodes.NoError)
            {
                FireCriticalError(CriticalErrors.LoadingToolContainersFailed, "");
            }

            // параметры ЧПУ
            try
            {
                nRet = _MachParamData.Connect();
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                nRet = ErrorCodes.TransferError;
            }
            if (nRet != ErrorCodes.NoError)
            {
                FireCriticalError(CriticalErrors.LoadingParametersFailed, "");
            }

            //xml
            EndOfSession(stateOfConnect);

            // Xml data is loaded in its own session, and only when machine parameters produced a
            // data holder and the configuration is not SoftPlcOnly.
            if (_MachParamData != null && _MachParamData.DataHolder != null && !_MachParamData.DataHolder.Global.SoftPlcOnly)
            {
                stateOfConnect = StartOfSession(SessionReasons.Connect_LoadingXml);
                try
                {
                    nRet = FileManager.InitData();
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    nRet = ErrorCodes.TransferError;
                }

                EndOfSession(stateOfConnect);

                if (nRet != ErrorCodes.NoError)
                {
                    FireCriticalError(CriticalErrors.LoadingXmlDataFailed, "");
                }
            }

            // The drive state is passed on only if it was read successfully. The motion-block
            // state is always passed on.
            NcDrivesStates driveState = NcDrivesStates.Init;
            nRet = GetDrivesState(out driveState);
            if (nRet == ErrorCodes.NoError)
            {
                OnChangeDrivesState(driveState);
            }
            OnChangeMotionBlock(GetMotionBlockState());

            // A SoftPlcOnly configuration ends the connect here with NoError, with no channels,
            // axes or operator panel set up.
            if (_MachParamData != null && _MachParamData.DataHolder != null && _MachParamData.DataHolder.Global.SoftPlcOnly)
            {
                return ErrorCodes.NoError;
            }


            stateOfConnect = StartOfSession(SessionReasons.Connect_Channels);
            // channelCount is still 0 at this point, so the first progress report is 0 of 0. The
            // reports inside the loop use the real count.
            UpdateSessionState(stateOfConnect, (uint)channelCount, 0);
            nRet = GetChanCount(out channelCount);

            // On a read failure the count is forced to 0 so the loop below does nothing. A
            // successful read of 0 is reported separately as NoChannels.
            if (nRet != ErrorCodes.NoError)
            {
                FireCriticalError(CriticalErrors.GettingChannelsCountFailed, "");
                channelCount = 0;
            }
            else if (channelCount == 0)
            {
                FireCriticalError(CriticalErrors.NoChannels, "");
            }

            // Channel numbers are 1-based: index 0 creates channel 1. A channel that fails Init,
            // Connect or AddChannel is reported and skipped without a progress update. With 3
            // channels where channel 2 fails, progress goes 1 of 3, then 3 of 3.
            for (int i = 0; i < channelCount; i++)
            {
                channel = new AbstractCommChannel(this, i + 1);
                nRet = channel.Init();
                if (nRet != ErrorCodes.NoError)
                {
                    FireCriticalError(CriticalErrors.ChannelInitFailed, i + 1, 0, "");
                    continue;
                }

                nRet = channel.Connect();
                if (nRet != ErrorCodes.NoError)
                {
                    FireCriticalError(CriticalErrors.ChannelInitFailed, i + 1, 0, "");
                    continue;
                }

                nRet = _chanList.AddChannel(channel);
                if (nRet != ErrorCodes.NoError)
                {
                    FireCriticalError(CriticalErrors.ChannelInitFailed, i + 1, 0, "");
                    continue;
                }

                // The stack is refreshed only for channels that were added to the list.
                if (channel.Stack != null)
                {
                    channel.Stack.Update();
                }

                UpdateSessionState(stateOfConnect, (uint)channelCount, (uint)(i + 1));
            }
            EndOfSession(stateOfConnect);


            axesCount = 0;
            nRet = GetAxesCount(out axesCount);
            // On a read failure the count is forced to 0. A count of zero or less is reported as
            // NoAxes, and in that case the loop does not run.
            if (nRet != ErrorCodes.NoError)
            {
                FireCriticalError(CriticalErrors.GettingAxesCountFailed, "");
                axesCount = 0;
            }
            else if (axesCount <= 0)
            {
                FireCriticalError(CriticalErrors.NoAxes, "");
            }

            stateOfConnect = StartOfSession(SessionReasons.Connect_Axes);
            UpdateSessionState(stateOfConnect, (uint)axesCount, 0); // 4

            AbstractCommAxis axis = null;

            for (int i = 0; i < axesCount; i++)
            {
                // Axes are built with the 0-based index, unlike channels, while the error reports
                // use i + 1. Index 0 is therefore reported as axis 1.
                axis = new AbstractCommAxis(this, i);
                nRet = axis.Init();
                if (nRet != ErrorCodes.NoError)
                {
                    FireCriticalError(CriticalErrors.AxisInitFailed, 0, i + 1, "");
                    continue;
                }

                nRet = axis.Connect();
                if (nRet != ErrorCodes.NoError)
                {
                    FireCriticalError(CriticalErrors.AxisInitFailed, 0, i + 1, "");
                    continue;
                }

                nRet = _axesList.AddAxis(axis);
                if (nRet != ErrorCodes.NoError)
                {
                    FireCriticalError(CriticalErrors.AxisInitFailed, 0, i + 1, "");
                    continue;
                }

                UpdateSessionState(stateOfConnect, (uint)axesCount, (uint)(i + 1));
            }

            // This must run after every axis has been added, because each channel builds its axis
            // and spindle lists from what has been loaded.
            if (_chanList.GetCount() > 0)
            {
                foreach (AbstractChannel chan in _chanList)
                {
                    chan.InitAxesAndSpindlesLists();
                }
            }

            EndOfSession(stateOfConnect);


            // The panel stage needs at least one channel. Without channels, or when panelless, the
            // connect ends here with NoError.
            if (_chanList == null || _chanList.GetCount() < 1)
            {
                return ErrorCodes.NoError;
            }
            if (_panelless)
            {
                return ErrorCodes.NoError;
            }

            // ctl_panel data
            try
            {
                stateOfConnect = StartOfSession(SessionReasons.Connect_LoadingPanel);
                UpdateSessionState(stateOfConnect, (uint)5, (uint)0); // 5

                byte[] OpPanelDataBuffer = null;
                // Reads exactly _OpPanelData.GetSize() bytes from the OpPanel PLC device at offset
                // 0. A failed read is passed over silently; only bytes that SetBytes rejects raise
                // LoadingPanelDataFailed.
                nRet = NcFunctions.GetPlcData(PlcDeviceTypes.OpPanel, 0, 0, (uint)_OpPanelData.GetSize(), out OpPanelDataBuffer);
                if (nRet == ErrorCodes.NoError)
                {
                    if (_OpPanelData.SetBytes(OpPanelDataBuffer) != true)
                    {
                        FireCriticalError(CriticalErrors.LoadingPanelDataFailed, "");
                    }
                }

                // virtual panel
                UpdateSessionState(stateOfConnect, (uint)5, (uint)1); // 5

                UpdateSessionState(stateOfConnect, (uint)5, (uint)2); // 5

                UpdateSessionState(stateOfConnect, (uint)5, (uint)3); // 5

                // The first panel found in the order Virtual, Native, Embedded is used;
                // virtualOpPanel stays null if none exists.
                virtualOpPanel = _panelHandler.GetOpPanel(NcPanelKind.Virtual);
                if (virtualOpPanel == null)
                {
                    // Native это тоже виртуальный пульт!
                    virtualOpPanel = _panelHandler.GetOpPanel(NcPanelKind.Native);
                }
                if (virtualOpPanel == null)
                {
                    virtualOpPanel = _panelHandler.GetOpPanel(NcPanelKind.Embedded);
                }

                UpdateSessionState(stateOfConnect, (uint)5, (uint)4); // 5

                // The kernel reports the active panel channel 1-based, so a value of 2 selects
                // _chanList.GetAt(1), and 0 or less means no active channel. If the read fails,
                // the active channel is left as it was.
                int actChannel = 0;
                if (_iNcFunctions != null)
                {
                    nRet = _iNcFunctions.GetNcPanelActChannel(out actChannel);
                    if (nRet == ErrorCodes.NoError)
                    {
                        if (actChannel <= 0)
                        {
                            OnChangeNcPanelActiveChannel(null);
                        }
                        else
                        {
                            OnChangeNcPanelActiveChannel(_chanList.GetAt(actChannel - 1));
                        }
                    }
                }

                UpdateSessionState(stateOfConnect, (uint)5, (uint)5); // 5
            }
            finally
            {
                EndOfSession(stateOfConnect);
            }


            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Removes the panel from the handler before destroying it. It does nothing when there is
        /// no handler or no panel of that kind, and any exception is logged rather than passed to
        /// the caller.
        /// </summary>
        protected void DestroyOpPanel(NcPanelKind kind)
        {
            if (_panelHandler == null)
            {
                return;
            }
            IOpPanel panel = null;
            try
            {
                panel = _panelHandler.GetOpPanel(kind);
                if (panel == null)
                {
                    return;
                }
                _panelHandler.RemoveOpPanel(panel);
                panel.Destroy();
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }



        /// <summary>
        /// Teardown runs in this order: panels, motion block, channels, axes, file data, transport.
        /// Each channel and axis has its own try block, so one that throws does not stop the others
        /// from disconnecting.
        /// </summary>
        protected override ErrorCodes InternalDisconnect()
        {
            if (_iNcClient == null)
            {
                return ErrorCodes.NoError;
            }

            // Disconnected returns Success and Connected returns GenericError, both without any
            // teardown; every other state goes on below.
            switch (_iNcClient.ConnectState)
            {
                case ConnectStates.Disconnected:
                    return ErrorCodes.NoError;
                case ConnectStates.Connected:
                    return ErrorCodes.GenericError;
            }

            ErrorCodes nRet = ErrorCodes.NoError;
            if (_iNcClient == null)
            {
                return ErrorCodes.GenericError;
            }

            if (_panelHandler != null)
            {
                // The handler is locked so that all three panel kinds are removed as one step for
                // code that also locks it.
                lock (_panelHandler)
                {
                    DestroyOpPanel(NcPanelKind.Virtual);
                    DestroyOpPanel(NcPanelKind.Embedded);
                    DestroyOpPanel(NcPanelKind.Native);
                }
            }

            // Motion is marked blocked before channels and axes are torn down.
            OnChangeMotionBlock(PlcMotionBlockReason.ProgramLoaded_MovementDisabled);

            try
            {
                if (_chanList != null)
                {
                    // The elements of the list are cast to AbstractCommChannel as they are read.
                    foreach (AbstractCommChannel chan in _chanList)
                    {
                        try
                        {
                            if (chan != null)
                            {
                                chan.Disconnect();
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.LogException(e);
                        }
                    }
                }

                if (_axesList != null)
                {
                    foreach (AbstractCommAxis axis in _axesList)
                    {
                        try
                        {
                            if (axis != null)
                            {
                                axis.Disconnect();
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.LogException(e);
                        }
                    }
                }

                // cfg data
                try
                {
                    if (FileManager != null)
                    {
                        FileManager.DestroyData();
                    }
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                }


                // An exception from the transport disconnect returns GenericError at once, so the
                // flag reset and the change to Stopped below are skipped.
                try
                {
                    nRet = _iNcClient.Disconnect();
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    return ErrorCodes.GenericError;
                }
                // If the transport disconnect fails, GenericError is returned and the server state
                // is left unchanged.
                if (nRet != ErrorCodes.NoError)
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            // Only a successful transport disconnect reaches this point, so the server state
            // becomes Stopped only in that case.
            isServerExit = false;
            InternalChangeServerState(ServerStates.Stopped);
            return ErrorCodes.NoError;
        }
 
        /// <summary>
        /// With no transport, a null request, or while a server exit is being handled, it returns
        /// GenericError and leaves the response null. An exception from the transport becomes
        /// TransferError. Otherwise the transport's own result code is returned unchanged.
        /// </summary>
        protected virtual ErrorCodes SendSync(byte[] request, out byte[] response)
        {
            response = null;
            if (_iNcClient == null)
            {
                return ErrorCodes.GenericError;
            }

            if (request == null)
            {
                return ErrorCodes.GenericError;
            }

            if (isServerExit)
            {
                return ErrorCodes.GenericError;
            }

            ErrorCodes nRet = ErrorCodes.NoError;
            try
            {
                nRet = _iNcClient.SendSync(request, out response);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.TransferError;
            }
            return nRet;
        }

        /// <summary>
        /// Deserializes the request to name its object type and kind. pos is set to the header
        /// length, GetSize minus GetDataSize, so it points at the request payload. The response is
        /// read as int32 kernel error, uint32 payload size, then payload, and each read first
        /// checks the remaining length. A 12-byte response gives the error from bytes 0 to 3, the
        /// size from 4 to 7, and leaves 4 bytes for op-specific fields.
        /// </summary>
        protected virtual void TraceRequest(byte[] request, byte[] response, ErrorCodes error)
        {
            NcRequest req = null;
            string msg = "";
            int pos = 0;
            int resPos = 0;
            int resRemainingSize = 0;

            msg += "Запрос ";
            try
            {
                req = new NcRequest();
                req.Deserialize(request);
                msg += req.ObjectType.ToString();
                msg += ", ";
                msg += req.Kind.ToString();
                pos = req.GetSize() - req.GetDataSize();
                msg += ", данных запроса " + req.Size.ToString();

                // On a transport error, the message holds only the header and the error. Response
                // parsing and the per-type switch are skipped.
                if (error != ErrorCodes.NoError)
                {
                    msg += ", error = " + error.ToString();
                }
                else
                {
                    if (response == null)
                    {
                        msg += ", отв. данных нет ";
                    }
                    else
                    {
                        msg += ", отв. данных всего " + response.Length.ToString();
                        resRemainingSize = response.Length;
                        if (resRemainingSize >= sizeof(int))
                        {
                            // The kernel error overwrites error, so every check in the switch
                            // below uses the kernel's result, not the transport's.
                            error = (ErrorCodes)BitConverter.ToInt32(response, resPos);
                            resPos += sizeof(int);
                            resRemainingSize -= sizeof(int);
                            msg += ", kernel error " + error.ToString();
                        }
                        if (resRemainingSize >= sizeof(uint))
                        {
                            uint resSize = BitConverter.ToUInt32(response, resPos);
                            resPos += sizeof(uint);
                            resRemainingSize -= sizeof(uint);
                            msg += ", чистых отв. данных " + resSize.ToString();
                        }
                    }
                    msg += ", ";
                    switch (req.ObjectType)
                    {
                        // A server request names its request type only when the kernel reported no
                        // error. CompensationTableData requests are never traced.
                        case NcObjectType.Server:

                            if (error != ErrorCodes.NoError)
                            {
                                break;
                            }
                            msg += req.MainType.serverRequest.requestType.ToString();
                            switch (req.MainType.serverRequest.requestType)
                            {
                                case NcServerRequestType.CompensationTableData:
                                    return;

                                case NcServerRequestType.NcXdata:
                                    {
                                        uint id;
                                        SoftPlcOpCodes cop;

                                        // The NcXdata payload starts with a uint32 id and a
                                        // uint32 op code. These reads do not check the length, so
                                        // a short request throws and ends up in the catch below.
                                        id = BitConverter.ToUInt32(request, pos);
                                        pos += sizeof(uint);
                                        msg += "id " + id.ToString();

                                        cop = (SoftPlcOpCodes)BitConverter.ToUInt32(request, pos);
                                        pos += sizeof(uint);
                                        msg += "\r\n    cop " + cop.ToString();

                                        switch (cop)
                                        {
                                            // For model info, the only response field decoded is
                                            // the memory size that follows the two header words.
                                            case SoftPlcOpCodes.GetSoftPlcModelInfo:
                                                {
                                                    if (resRemainingSize >= sizeof(uint)) // mem_size
                                                    {
                                                        uint mem_size = BitConverter.ToUInt32(response, resPos);
                                                        resPos += sizeof(uint);
                                                        resRemainingSize -= sizeof(uint);
                                                        msg += ", mem_size " + mem_size.ToString();
                                                    }
                                                }
                                                break;

                                            case SoftPlcOpCodes.GetSoftPlcValuesUpdate:
                                                // НЕ отображаем флаги нормальной работы
                                                return;

                                            // _sock_sendbuf_compress = spOpCode(Reply_uint32_uint32_uint32);
                                            case SoftPlcOpCodes.GetSoftPlcValues:
                                                {
                                                    // The returned op code is echoed only when it
                                                    // differs from the one sent. data_size and plcType
                                                    // follow, each read only if four bytes remain.
                                                    SoftPlcOpCodes ret_cop;

                                                    if (resRemainingSize >= sizeof(uint)) // op code
                                                    {
                                                        ret_cop = (SoftPlcOpCodes)BitConverter.ToUInt32(response, resPos);
                                                        resPos += sizeof(uint);
                                                        resRemainingSize -= sizeof(uint);
                                                        if (cop != ret_cop)
                                                        {
                                                            msg += ", ret op code " + ret_cop.ToString();
                                                        }
                                                    }
                                                    if (resRemainingSize >= sizeof(uint)) // data_size
                                                    {
                                                        uint data_size = BitConverter.ToUInt32(response, resPos);
                                                        resPos += sizeof(uint);
                                                        resRemainingSize -= sizeof(uint);
                                                        msg += ", data_size " + data_size.ToString();
                                                    }
                                                    if (resRemainingSize >= sizeof(uint)) // plcType
                                                    {
                                                        uint plcType = BitConverter.ToUInt32(response, resPos);
                                                        resPos += sizeof(uint);
                                                        resRemainingSize -= sizeof(uint);
                                                        msg += ", plcType " + plcType.ToString();
                                                    }
                                                }
                                                break;
                                        }
                                    }
                                    break;
                            }
                            break;
                        // Channel, axis, file, PLC and driver requests are traced only when the
                        // kernel reported an error; successful ones return without writing
                        // anything.
                        case NcObjectType.Channel:
                            if (error == ErrorCodes.NoError)
                            {
                                return;
                            }
                            msg += req.MainType.channelRequest.requestType.ToString();
                            break;
                        case NcObjectType.Axis:
                            if (error == ErrorCodes.NoError)
                            {
                                return;
                            }
                            msg += req.MainType.axisRequest.requestType.ToString();
                            break;
                        case NcObjectType.File:
                            if (error == ErrorCodes.NoError)
                            {
                                return;
                            }
                            msg += req.MainType.fileRequest.requestType.ToString();
                            break;
                        case NcObjectType.PLC:
                            if (error == ErrorCodes.NoError)
                            {
                                return;
                            }
                            msg += req.MainType.plcRequest.deviceType.ToString();
                            break;
                        // Xdata requests are traced whatever the kernel result.
                        case NcObjectType.Xdata:
                            msg += "Xdata";
                            break;
                        case NcObjectType.Driver:
                            if (error == ErrorCodes.NoError)
                            {
                                return;
                            }
                            msg += req.MainType.driverRequest.requestType.ToString();
                            break;
                        default:
                            msg += "Unknown request type";
                            break; // Bad object type
                    }
                }
            }
            catch
            {
                msg += ", исключение !";
                Trace.WriteLine(msg);
                return;
            }
            Trace.WriteLine(msg);
        }



        /// <summary>
        /// Null or empty data is ignored. The bytes are copied into a fresh array first, so later
        /// processing works on an array this object owns and not on the caller's buffer. Exceptions
        /// are logged so they do not reach the transport.
        /// </summary>
        void iNcClient_AsyncDataReceived(INcClient sender, byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return;
            }
            try
            {
                byte[] buffer = new byte[data.Length];
                Array.Copy(data, buffer, data.Length);
                InternalAsyncDataRecFunction(buffer);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        /// <summary>
        /// The parameter is typed object and cast to byte[]. The mutex is held across the read, the
        /// extraction and the call to AsyncDataRecFunction, so that handler runs with the lock
        /// held. Only a positive count from GetData is counted in AsyncInfo and passed on; the
        /// finally block always releases the mutex.
        /// </summary>
        protected virtual void InternalAsyncDataRecFunction(object state)
        {
            if (asyncRecBuffer == null)
            {
                return;
            }
            // If the mutex does not exist but the buffer does, the data is processed without
            // locking.
            if (_async_mutex != null)
            {
                _async_mutex.WaitOne();
            }
            try
            {
            asyncRecBuffer.ReadReceivedData((byte[])state);
            state = null;
            byte[] buffer = null;
            int count = asyncRecBuffer.GetData(out buffer);
            if (count > 0)
            {
                if (_MiscServerInfo != null && _MiscServerInfo.AsyncInfo != null)
                {
                    _MiscServerInfo.AsyncInfo.OnReceiveData((uint)count);
                }
                AsyncDataRecFunction(buffer);
            }

            buffer = null;
            }
            finally
            {
                if (_async_mutex != null)
                {
                    _async_mutex.ReleaseMutex();
                }
            }
        }

    }
}
