/*
 * Keeps one terminal connected to an NC kernel and re-establishes the connection when it drops.
 * Connect starts ConnectSync on a BackgroundWorker. ConnectSync calls InternalConnect, which
 * creates the TCP transport and the comm client, starts a local kernel if needed, initialises the
 * server and registers this terminal's description, type and state. On completion, success leads
 * to PreparePanels and failure to Disconnect. Disconnect tears the client down and re-arms a
 * one-shot timer whose Elapsed calls Connect again while AutoReconnect is true. The client in
 * _Client and the user manager are shared by every step.
 */
#region Using directives

using System;
using System.Linq;
using System.Windows.Forms;

using PcNcCommClient;
using NativeOpPanel;
using EvvaVo;
using PcNcUserManager;
using System.ComponentModel;
using System.Diagnostics;
using System.Timers;

#endregion

namespace PcNcTerminalCommon
{
    /// <summary>
    /// Every state query below falls back to Disconnected or false while _Client is null, so
    /// callers can read them before the first connect and after a disconnect.
    /// </summary>
    public class ConnectionManager : Singleton<ConnectionManager>
    {
        #region Events and delegates
        /// <summary>
        /// Raised with a ConnectEventArgs that carries the new state, the current client (null
        /// after teardown) and a flag that is true only for a failed connect.
        /// </summary>
        public event OnChangeConnectionState ConnectionStateChanged;
        public delegate void CommClientsChangedHandler(object sender, EventArgs e);
        public event CommClientsChangedHandler CommClientsChanged;

        #endregion

        #region Fields
        /// <summary>
        /// Transport handed to the AbstractCommClient constructor; it is created and cleared
        /// together with _Client.
        /// </summary>
        private INcClient iNcClient;
        public AbstractCommClient _Client;
        /// <summary>
        /// All asynchronous connect attempts run on this worker, and its IsBusy check in Connect
        /// keeps a second attempt from starting while one is running.
        /// </summary>
        private BackgroundWorker bwConnect = new BackgroundWorker();
        /// <summary>
        /// Holds the kernel process started by StartNcIfNecessary; it is only assigned here.
        /// </summary>
        private System.Diagnostics.Process ncProcess = null;
        public IUserManager userManager;
        /// <summary>
        /// Panel shown while disconnected; PreparePanels creates it once and
        /// DestroyDisconnectedOpPanel removes it before a connected panel setup and on disconnect.
        /// </summary>
        private DisconnectedOpPanel _disconnectedOpPanel = null;
        private string _TerminalDescription;
        /// <summary>
        /// Starts at 5000 ms, but every start below first replaces the interval with
        /// ConnectionInterval seconds times 1000 and sets AutoReset to false, so each start gives a
        /// single retry.
        /// </summary>
        private System.Timers.Timer reconnectTimer = new System.Timers.Timer(5000);
        #endregion

        #region Properties
        /// <summary>
        /// Read only when the reconnect timer elapses; if it is false the one-shot timer expires
        /// without connecting and stays stopped until a settings change or a later disconnect
        /// re-arms it.
        /// </summary>
        public bool AutoReconnect { get; set; } = true;

        #endregion


        /// <summary>
        /// Only wires handlers; nothing connects until Connect is called or a settings change
        /// starts the reconnect timer.
        /// </summary>
        public ConnectionManager()
        {
            bwConnect.DoWork += new DoWorkEventHandler(bwConnect_DoWork);
            bwConnect.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwConnect_RunWorkerCompleted);
            reconnectTimer.Elapsed += new System.Timers.ElapsedEventHandler(reconnectTimer_Elapsed);
            Singleton<SettingsContainer>.Instance.eventSettingsChanged += new SettingsChanged(OnInterfaceSettingsChanged);
        }

        /// <summary>
        /// ConnectionInterval is in seconds, for example 10 gives 10000 ms. A value of zero or less
        /// leaves the timer untouched, and the timer is only started while disconnected and not
        /// already running.
        /// </summary>
        void OnInterfaceSettingsChanged()
        {
            if (Singleton<SettingsContainer>.Instance.MachineSettings.ConnectionInterval > 0)
            {
                reconnectTimer.Interval = Singleton<SettingsContainer>.Instance.MachineSettings.ConnectionInterval * 1000;
                if (!reconnectTimer.Enabled && !Connected)
                {
                    reconnectTimer.AutoReset = false;
                    reconnectTimer.Start();
                }
            }
        }

        /// <summary>
        /// Runs when the one-shot reconnect timer expires. Connect returns at once if an attempt is
        /// already busy.
        /// </summary>
        private void reconnectTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (AutoReconnect)
            {
                Connect();
            }
        }

        /// <summary>
        /// connectFailure defaults to false; only ConnectSync passes true, after InternalConnect
        /// fails or throws.
        /// </summary>
        private void FireConnectionStateChanged(ConnectStates state, bool connectFailure = false)
        {
            if (ConnectionStateChanged != null)
                ConnectionStateChanged(this, new ConnectEventArgs(state, _Client, connectFailure));
        }

        #region Props

        /// <summary>
        /// False when there is no client or it has no ClientInfo yet.
        /// </summary>
        public bool CanActivate
        {
            get
            {
                if (_Client != null &&
                    _Client.ClientInfo != null)
                {
                    return _Client.ClientInfo.CanBeActivated;
                }
                return false;
            }
        }

        /// <summary>
        /// The setter asks the kernel to set this terminal's own index to Active for true and to
        /// Connected for false. Without a client or ClientInfo it does nothing.
        /// </summary>
        public bool Active
        {
            get
            {
                if (_Client != null &&
                    _Client.ClientInfo != null)
                {
                    return _Client.ClientInfo.IsActive;
                }
                return false;
            }
            set
            {
                if (_Client != null &&
                    _Client.ClientInfo != null)
                {
                    _Client.NcFunctions.SetClientState(_Client.ClientInfo.Index, value ? NcClientStates.Active : NcClientStates.Connected);
                }
            }
        }

        public string TerminalDescription
        {
            get { return _TerminalDescription; }
        }

        /// <summary>
        /// Only the client's Connected state counts; ConnectInProgress, DisconnectInProgress and a
        /// null client all give false.
        /// </summary>
        public bool Connected
        {
            get { return (ConnectState == ConnectStates.Connected); }
        }

        public ConnectStates ConnectState
        {
            get
            {
                if (_Client != null)
                    return _Client.ConnectState;
                return ConnectStates.Disconnected;
            }
        }

        /// <summary>
        /// Assigned only from the InitServer result in InternalConnect, so it keeps its value
        /// across later failures at other steps.
        /// </summary>
        public ErrorCodes LastError { get; private set; }

        #endregion

        #region Connection methods

        /// <summary>
        /// Runs on the worker thread, so the sleep and the blocking kernel start inside ConnectSync
        /// do not hold up the caller. The bool from ConnectSync is not passed on; the completion
        /// handler reads Connected instead.
        /// </summary>
        private void bwConnect_DoWork(object sender, DoWorkEventArgs e)
        {
            if (OSUtilites.IsRunningMono())
            {
                // На linux долго отрабатывает
                System.Threading.Thread.Sleep(3000);
            }

            ConnectSync();
        }

        /// <summary>
        /// A failed attempt goes through Disconnect, which frees any half-built client and re-arms
        /// the reconnect timer, so with ConnectionInterval greater than 0 a failure turns into a
        /// retry after that many seconds.
        /// </summary>
        private void bwConnect_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (Connected)
            {
                PreparePanels();
            }
            else
            {
                Disconnect();
            }
        }

        /// <summary>
        /// Stopping the timer first keeps a pending retry from firing while this attempt runs.
        /// </summary>
        public void Connect()
        {
            if (bwConnect.IsBusy)
            {
                return;
            }

            reconnectTimer.Stop();
            bwConnect.RunWorkerAsync();
        }

        /// <summary>
        /// Listeners always see ConnectInProgress first and then the resulting ConnectState. An
        /// exception from InternalConnect is logged and counted as a failure, and the failure flag
        /// is set on the second event.
        /// </summary>
        public bool ConnectSync()
        {
            FireConnectionStateChanged(ConnectStates.ConnectInProgress);
            bool res = false;
            PcNcDebugConstants.TraceConnectInfo("Connect - begin");
            try
            {
                res = InternalConnect();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                PcNcDebugConstants.TraceConnectInfo("Connect - end - EXCEPTION " + ex.ToString());
                res = false;
            }
            PcNcDebugConstants.TraceConnectInfo("Connect - end");
            if (!res)
            {
                FireConnectionStateChanged(ConnectState, true);
            }
            else
            {
                FireConnectionStateChanged(ConnectState);
                if(userManager != null)
                {
                    // Если есть параметр -su с User Name, логинимся
                    // Проверка параметров командной строки
                    string[] cmdArguments = Environment.GetCommandLineArgs();
                    int i = 0;
                    foreach (string arg in cmdArguments)
                    {
                        if (arg == "-su")
                        {
                            try
                            {
                                userManager.Login(cmdArguments[i + 1]);
                            }
                            catch (IndexOutOfRangeException ex)
                            {
                                Logger.LogException(ex);
                            }
                        }
                        i++;
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Returns true only when all steps succeed. Returning false right away when already
        /// connected leaves the live client untouched, but ConnectSync still reports it as a failed
        /// attempt.
        /// </summary>
        private bool InternalConnect()
        {
            if (Connected)
                return false;

            // Leftover objects are only reported; the assignments below replace the references
            // without tearing the old ones down.
            if (_Client != null ||
                iNcClient != null)
            {
                AddStringToOutput("Не уничтожены объекты коммуникации");
            }

            iNcClient = new AbstractCommTcpClient();
            if (iNcClient == null)
            {
                AddStringToOutput("Не создан приёмопередатчик терминала");
                return false;
            }
            AddStringToOutput("Создан приёмопередатчик терминала");

            _Client = new AbstractCommClient(iNcClient);
            if (_Client == null)
            {
                AddStringToOutput("Не создан терминальный клиент станка");
                return false;
            }
            AddStringToOutput("Создан терминальный клиент станка");
            // Set before any call that talks to the kernel, so the connect steps below run with it
            // on.
            _Client.AsyncConnect = true;

            ErrorCodes eRes = ErrorCodes.NoError;
            uint iClient = 0;

            // Назначаем удалённый IP (при наличии)
            if (Singleton<SettingsContainer>.Instance.MachineSettings.RemoteKernel)
            {
                // The remote address is used only when it parses as an IP address; otherwise
                // TargetName keeps whatever value the client already had.
                string value = Singleton<SettingsContainer>.Instance.MachineSettings.NcIpAddress;
                System.Net.IPAddress ipaddr;
                if (!String.IsNullOrEmpty(value) && System.Net.IPAddress.TryParse(value, out ipaddr))
                {
                    _Client.TargetName = value;
                }
            }
            else // При любом значении, кроме RemoteKernel считаем, что ядро работает локально
            {
                // A local kernel is reached over loopback. The result of StartNcIfNecessary is
                // ignored because the IsNcExist check below decides whether to go on.
                _Client.TargetName = System.Net.IPAddress.Loopback.ToString();
                StartNcIfNecessary();
            }

            // Проверяем существование юзер менеджера и создаем его, если нет.
            if (userManager == null)
            {
                // The user manager is created on the first connect only and kept across
                // reconnects. Later connects just point it at the new client, so the
                // UserLevelChanged handler is attached once.
                UserManager userManager = new UserManager();
                if (userManager != null)
                {
                    userManager.Client = _Client;
                }
                this.userManager = userManager;
                userManager.UserLevelChanged += new System.EventHandler<UserLevelChangedEventArgs>(userManager_UserLevelChanged);
            }
            // Если юзер менеджер уже был создан, то при подключении передаем ему в клиента
            else
            {
                (userManager as UserManager).Client = _Client;
            }

            // USER MANAGER 
            if (userManager != null)
            {
                AddStringToOutput("Текущий уровень пользователя: " + userManager.CurrentLevel.ToString());
            }
            else
                AddStringToOutput("Не создан менеджер прав пользователей");


            // Returning false here leaves _Client set; the completion handler's Disconnect then
            // destroys it.
            if (!_Client.IsNcExist())
            {
                AddStringToOutput("Не найден станок");
                return false;
            }

            AddStringToOutput("состояние сервера - " + _Client.ServerState.ToString());

            eRes = ErrorCodes.NoError;

            {
                // The state and exit handlers are attached only after a successful init, so a
                // client that failed here never got them.
                eRes = _Client.InitServer();
                LastError = eRes;
                if (eRes != ErrorCodes.NoError)
                {
                    AddStringToOutput("Ошибка при инициализации терминального клиента или ошибка соединения");
                    return false;
                }

                AddStringToOutput("Терминальный клиент станка готов к работе");

                // handlers
                _Client.ChangeConnectState += new OnChangeConnectState(client_ChangeConnectState);
                _Client.ServerExit += new EventHandler<EventArgs>(client_ServerExit);
            }

            // iClient is this terminal's index on the kernel and is used below for the description
            // and for the registration calls.
            eRes = _Client.NcFunctions.GetClientIndex(out iClient);

            #region Client Description

            // An empty setting becomes a fixed prefix plus the index, for example index 3 gives
            // "<prefix> 3". If a connected client already has that description, the index is
            // appended once: "Mill" with index 2 becomes "Mill 2", and the new name is not checked
            // again.
            _TerminalDescription = Singleton<SettingsContainer>.Instance.MachineSettings.TerminalDescription.Trim();
            if (string.IsNullOrEmpty(_TerminalDescription))
            {
                _TerminalDescription = "Garrito " + iClient.ToString();
            }
            // Проверка на уникальность
            bool isDescriptionUnique = true;

            if (_Client.ConnectedClients != null)
            {
                _Client.ConnectedClients.ForEach(x =>
                {
                    if (x.Description == _TerminalDescription)
                    {
                        isDescriptionUnique = false;
                    }
                });
                if (!isDescriptionUnique)
                {
                    _TerminalDescription = _TerminalDescription + " " + iClient.ToString();
                }
            }

            // Объявляем описатель
            eRes = _Client.NcFunctions.SetClientDescr(iClient, _TerminalDescription);
            // Объявляем тип терминала Garrito
            eRes = _Client.NcFunctions.SetClientType(iClient, NcClientTypes.Terminal);
            // Объявляем состояние терминала активно
            eRes = _Client.NcFunctions.SetClientState(iClient, NcClientStates.Active);

            #region Ищем в конфигурации станка пульт с таким именем и выставляем его в настройки

            // The first hardware panel whose TerminalDescription matches the final description is
            // stored as "index - description", for example panel 1 described "Main" gives "1 -
            // Main". With no match the setting is left unchanged.
            for (int i = 0; i < _Client.MachParams.DataHolder.Hardware.PanelsHardware.Count; ++i)
            {
                NcPanelMachParamHolder panel = _Client.MachParams.DataHolder.Hardware.PanelsHardware[i];
                if (panel.TerminalDescription == _TerminalDescription)
                {
                    Singleton<SettingsContainer>.Instance.MachineSettings._TerminalPanel = i + " - " + panel.Description;
                    break;
                }
            }

            #endregion

            #endregion

            // Subscribed last, so only a fully registered client drives the panel sync below.
            _Client.CommClientsChanged += new EventHandler<EventArgs>(_Client_CommClientsChanged);

            return true;
        }

        /// <summary>
        /// Any exception from the teardown is logged and not rethrown, so callers such as the
        /// completion handler and the ServerExit handler always return normally.
        /// </summary>
        public void Disconnect()
        {
            PcNcDebugConstants.TraceConnectInfo("Disconnect - begin");
            try
            {
                InternalDisconnect();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                PcNcDebugConstants.TraceConnectInfo("Disconnect - end - EXCEPTION " + ex.ToString());
            }
            PcNcDebugConstants.TraceConnectInfo("Disconnect - end");
        }

        /// <summary>
        /// Teardown goes in this order: disconnected panel, user logout, event removal, transport
        /// disconnect and data release, server destroy, then dropping the references. The reconnect
        /// timer is re-armed on every call, whether or not a client existed. Each disconnect
        /// therefore schedules a retry when the interval is positive, and AutoReconnect decides at
        /// expiry.
        /// </summary>
        private void InternalDisconnect()
        {
            DestroyDisconnectedOpPanel();
            if (userManager != null)
            {
                userManager.Logout();
            }

            if (_Client != null)
            {
                try
                {
                    // Sent before the client's events are removed, so listeners still see the
                    // client in the event args.
                    FireConnectionStateChanged(ConnectStates.DisconnectInProgress);
                    _Client.CommClientsChanged -= _Client_CommClientsChanged;
                    // Removing a freshly built delegate works because delegates compare equal by
                    // target and method.
                    _Client.ChangeConnectState -= new OnChangeConnectState(client_ChangeConnectState);
                    _Client.ServerExit -= new EventHandler<EventArgs>(client_ServerExit);
                    if (_Client.NcClient != null)
                    {
                        _Client.NcClient.Disconnect();
                        _Client.NcClient.DestroyData();
                    }
                    if (_Client != null)
                    {
                        _Client.DestroyServer();
                    }
                    _Client = null;
                    iNcClient = null;
                    AddStringToOutput("Терминальный клиент станка уничтожен");
                    // _Client is null at this point, so ConnectState reports Disconnected.
                    FireConnectionStateChanged(ConnectState);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }

            // Skipped if a retry is already pending, so repeated disconnects do not restart the
            // countdown.
            if (!reconnectTimer.Enabled && Singleton<SettingsContainer>.Instance.MachineSettings.ConnectionInterval > 0)
            {
                reconnectTimer.Interval = Singleton<SettingsContainer>.Instance.MachineSettings.ConnectionInterval * 1000;
                reconnectTimer.AutoReset = false;
                reconnectTimer.Start();
            }
        }

        #endregion

        #region Connected Client methods

        /// <summary>
        /// Keeps the hardware panel bound to this terminal in step with it. For a matching
        /// NC_TCP_PANEL panel with PortActivity set, every connected client described like that panel gets
        /// this terminal's active flag and channel. Listeners are notified in every case.
        /// </summary>
        void _Client_CommClientsChanged(object sender, EventArgs e)
        {
            for (int i = 0; i < _Client.MachParams.DataHolder.Hardware.PanelsHardware.Count; ++i)
            {
                NcPanelMachParamHolder panel = _Client.MachParams.DataHolder.Hardware.PanelsHardware[i];
                if (panel.TerminalDescription == _TerminalDescription)
                {
                    if (panel.PortType == NCPanelsType.NC_TCP_PANEL &&
                        panel.PortActivity)
                    {
                        _Client.ConnectedClients.ForEach(c =>
                        {
                            if (c.Description == panel.Description)
                            {
                                // Active reads this terminal's own ClientInfo, so the matching
                                // panel client is switched to Active or Connected to mirror it.
                                if (c.IsActive != Active)
                                {
                                    _Client.SetClientState(c.Index, Active ? NcClientStates.Active : NcClientStates.Connected);
                                }
                                if (c.ChannelNumber != _Client.ClientInfo.ChannelNumber)
                                {
                                    _Client.SetClientChannel(c.Index, _Client.ClientInfo.ChannelNumber);
                                }

                            }
                        });
                    }
                }
            }
            if (CommClientsChanged != null)
            {
                CommClientsChanged(this, new EventArgs());
            }
        }

        #endregion

        #region OpPanel methods

        /// <summary>
        /// When connected it re-shows the active panel, refreshes control panels and installs a
        /// fresh native operator panel built from layout settings. It returns false if there is no
        /// panel handler or no channel at index 0. When a client exists but is disconnected and has
        /// no panel handler, it shows the disconnected panel instead. Every other case returns
        /// true.
        /// </summary>
        public bool PreparePanels()
        {
            if (ConnectState == ConnectStates.Connected)
            {
                DestroyDisconnectedOpPanel();
                if (_Client == null || _Client.PanelHandler == null)
                {
                    return false;
                }

                // Всегда обновляем управляющие панели.
                // Иначе при клике по вкладкам могут быть проблемы
                try
                {
                    if (_Client.PanelHandler.ActiveOpPanel != null)
                    {
                        _Client.PanelHandler.ActiveOpPanel.ShowPanel();
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
                _Client.UpdateControlPanels();

                // A new native panel is built on every call; nothing keeps the previous one.
                NativeOpPanel.NativeOpPanel _OpPanel = null;

                // Создаем наш OpPanel

                if (_OpPanel == null)
                {
                    _OpPanel = new NativeOpPanel.NativeOpPanel();
                }

                // Инициализируем параметры пульта оператора
                _OpPanel.SetOpPanelSettings(Singleton<SettingsContainer>.Instance.LayoutSettings.OpPanelType,
                Singleton<SettingsContainer>.Instance.LayoutSettings.OpPanelPortName, Singleton<SettingsContainer>.Instance.LayoutSettings.OpPanelPortSpeed,
                Singleton<SettingsContainer>.Instance.LayoutSettings.OpPanelPortParity, Singleton<SettingsContainer>.Instance.LayoutSettings.OpPanelPortStop,
                Singleton<SettingsContainer>.Instance.LayoutSettings.OpPanelPortDataBits, Singleton<SettingsContainer>.Instance.LayoutSettings.OpPanelPortTimeout,
                Singleton<SettingsContainer>.Instance.LayoutSettings.OpPanelStartPortTimeout);

                // The panel is added only if Init succeeds and a handler exists; if AddOpPanel
                // fails, it is not activated or shown and no message is written.
                if (_OpPanel != null && _OpPanel.Init(_Client) == ErrorCodes.NoError && _Client.PanelHandler != null)
                {
                    if (_Client.PanelHandler.AddOpPanel(_OpPanel) == ErrorCodes.NoError)
                    {
                        _Client.PanelHandler.ActivateOpPanel(_OpPanel);
                        _OpPanel.ShowPanel();
                    }
                }
                else
                {
                    AddStringToOutput("Native панель оператора не доступна.");
                }

                // The panels set up above stay in place even when this returns false.
                if (_Client.ChanList.GetAt(0) == null)
                {
                    return false;
                }

                if (_Client.PanelHandler != null)
                    if (_Client.PanelHandler.ActiveOpPanel != null)
                        _Client.PanelHandler.ActiveOpPanel.HidePanel();
            }
            else if (_Client != null &&
                     ConnectState == ConnectStates.Disconnected &&
                     _Client.PanelHandler == null)
            {
                // The disconnected panel is created only once; while it exists, later calls in
                // this state do nothing. Its key presses are forwarded to the ScreenManager
                // handler.
                if (_disconnectedOpPanel == null)
                {
                    _disconnectedOpPanel = new DisconnectedOpPanel();

                    // Инициализируем параметры пульта оператора
                    _disconnectedOpPanel.SetOpPanelSettings(Singleton<SettingsContainer>.Instance.LayoutSettings.OpPanelType,
                        Singleton<SettingsContainer>.Instance.LayoutSettings.OpPanelPortName, Singleton<SettingsContainer>.Instance.LayoutSettings.OpPanelPortSpeed,
                        Singleton<SettingsContainer>.Instance.LayoutSettings.OpPanelPortParity, Singleton<SettingsContainer>.Instance.LayoutSettings.OpPanelPortStop,
                        Singleton<SettingsContainer>.Instance.LayoutSettings.OpPanelPortDataBits, Singleton<SettingsContainer>.Instance.LayoutSettings.OpPanelPortTimeout,
                        Singleton<SettingsContainer>.Instance.LayoutSettings.OpPanelStartPortTimeout);

                    if (_disconnectedOpPanel != null && _disconnectedOpPanel.Init(_Client) == ErrorCodes.NoError)
                    {
                        _disconnectedOpPanel.OnKeyPressedAfterDisconnect += new EventHandler<EventArgs>(Singleton<ScreenManager>.Instance._Server_KeyChangedAfterDisconnect);
                        _disconnectedOpPanel.ShowPanel();
                    }
                    else
                    {
                        AddStringToOutput("Disconnected панель оператора не доступна.");
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Can be called repeatedly; after the first call the field is null and nothing happens.
        /// </summary>
        protected void DestroyDisconnectedOpPanel()
        {
            if (_disconnectedOpPanel != null)
            {
                _disconnectedOpPanel.Destroy();
                _disconnectedOpPanel = null;
            }
        }

        #endregion

        #region Connection handlers

        /// <summary>
        /// A server exit goes through the normal teardown, which also re-arms the reconnect timer.
        /// The lock serialises it with any other code that locks this instance.
        /// </summary>
        private void client_ServerExit(object sender, EventArgs e)
        {
            lock (this)
            {
                Disconnect();
            }
        }

        private void client_ChangeConnectState(object sender, ChangeConnectStateArgs args)
        {
            AddStringToOutput("новое состояние сервера - " + args.state.ToString());
        }

        private void userManager_UserLevelChanged(object sender, UserLevelChangedEventArgs e)
        {
            AddStringToOutput("Установлен уровень пользователя: " + userManager.CurrentLevel.ToString());
        }

        /// <summary>
        /// Returns true at once if the kernel already answers. Otherwise it starts the kernel
        /// executable minimised at high priority, waits 300 ms and then polls IsNcExist up to 1000
        /// times at 100 ms intervals. That is about 100 s in all before it returns false, all
        /// blocking the calling thread.
        /// </summary>
        private bool StartNcIfNecessary()
        {
            // Запуск ядра только для локального варианта
            if (_Client.IsNcExist())
            {
                return true;
            }

            string path, name, dir;
            if (!ProcessUtilites.GetNcFileName(out path, out name, out dir))
            {
                return false;
            }

            ncProcess = ProcessUtilites.StartProcess(path, "", ProcessWindowStyle.Minimized);
            if (ncProcess == null)
            {
                return false;
            }
            ncProcess.PriorityClass = ProcessPriorityClass.High;
            ncProcess.EnableRaisingEvents = false;

            System.Threading.Thread.Sleep(300);
            int count = 1000;
            while (count > 0)
            {
                if (_Client.IsNcExist())
                {
                    return true;
                }
                --count;
                System.Threading.Thread.Sleep(100);
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Output goes only to the Trace listeners.
        /// </summary>
        public void AddStringToOutput(string text)
        {
            Trace.WriteLine(text);
        }
    }
}
