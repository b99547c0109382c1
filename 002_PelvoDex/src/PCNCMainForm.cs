/*
 * Hosts the terminal's main window. The constructor builds the function-key panel at the bottom,
 * the two button panels that share the right-hand column, the status bar and the info string, then
 * passes them to the ScreenManager singleton. Key presses anywhere in the application are caught
 * in PreFilterMessage and turned into button clicks or screen changes. Settings changes restyle or
 * rebuild the panels through UpdateInterfaceSettings. Load checks the licence before the first
 * screen appears, Shown starts the controller connection, and the connection-state event then
 * binds the status bar, info string and message log to the server.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;
using DravoTra;
using PcNcTerminalControllers;
using PCNCUserScreens;

namespace PelvoDex
{
    public partial class PCNCMainForm : BaseNcForm, IMessageFilter
    {
        /// <summary>
        /// Manager singletons are read once when the form is created; the key handler and Load also
        /// reach ScreenManager through Singleton directly, which gives the same instance.
        /// </summary>
        public ScreenManager _ScreenManager = Singleton<ScreenManager>.Instance;
        public DiagnosticManager _DiagnosticManager = Singleton<DiagnosticManager>.Instance;
        public GraphMotionManager _GraphMotionManager = Singleton<GraphMotionManager>.Instance;

        /// <summary>
        /// These three panels are created in the constructor, so they are null until then. FPanel
        /// can later be replaced with a new instance when the button count changes.
        /// </summary>
        public FPanelControl FPanel;
        public MPanelControl MPanel;
        public SPanelControl SPanel;

        public StatusBarControl _StatusBarControl;
        private SettingsContainer _SettingsContainer;
        private StatusBarMessageHandler _StatusBarMessageHandler;
        private InfoStringControl _InfoStringControl;
        private ReferenceController _ReferenceController = null;

        public SettingsContainer SettingsContainer
        {
            get { return _SettingsContainer; }
        }

        /// <summary>
        /// Collects every INcControl found inside the status bar, plus the info string control if
        /// one exists.
        /// </summary>
        public override List<INcControl> GetNcControlsList()
        {
            List<INcControl> res = ControlUtilities.GetControlsList<INcControl>(_StatusBarControl);
            if (_InfoStringControl != null) res.Add(_InfoStringControl);

            return res;
        }

        private TraceLogForm traceLogForm;

        /// <summary>
        /// These are the Win32 key-down message codes. F10 and Alt combinations arrive as
        /// WM_SYSKEYDOWN rather than WM_KEYDOWN.
        /// </summary>
        private const int WM_KEYDOWN = 0x100;
        private const int WM_SYSKEYDOWN = 0x104;

        //NOTE. Safe to call from the main thread only!!
        public bool PreFilterMessage(ref Message m)
        {
            // Returning true tells the message loop that the key is consumed and must not be
            // dispatched to the focused control. Keys that match no case stay false.
            bool displayed = false;

            //если нажатие кнопки
            if ((m.Msg == WM_KEYDOWN) || (m.Msg == WM_SYSKEYDOWN))
            {
                // Masking with Keys.KeyCode keeps only the bare key, so Shift+F3 gives F3. This
                // bare key is what the button index arithmetic below uses.
                Keys keyCode = (Keys)(int)m.WParam & Keys.KeyCode;

                // No key is handled until the constructor has created all three panels.
                if ((FPanel != null) && (MPanel != null) && (SPanel != null))
                {

                    //если не дребезг (дубль)
                    if ((((int)m.LParam & 1073741824) == 0) || (OSUtilites.IsRunningMono()))
                    {
                        // The current modifier state is added to the key, so the switch matches
                        // exact combinations. For example, Ctrl+F2 matches no case and is left
                        // unhandled.
                        Keys vKey = ((Keys)(int)m.WParam | ModifierKeys);

                        switch (vKey)
                        {
                            case Keys.Scroll:
                            case Keys.Control | Keys.M: 
                                ToggleMSPanels();
                                displayed = true;
                                break;

                            // Tab is consumed only when the active screen takes it over. Otherwise
                            // it is passed on for normal focus movement.
                            case Keys.Tab:
                                BaseUserScreen screen = Singleton<ScreenManager>.Instance.ActiveScreen;
                                if ((screen != null) && (screen.CustomTabHandler))
                                {
                                    screen.TabButtonPress();
                                    displayed = true;
                                }
                                break;

                            case Keys.F1:
                                Singleton<HelpManager>.Instance.ShowHelp();
                                displayed = true;
                                break;

                            // кнопки с номерами из BCNC файла
                            case Keys.F2:
                            case Keys.F3:
                            case Keys.F4:
                            case Keys.F5:
                            case Keys.F6:
                            case Keys.F7:
                            case Keys.F8:
                            case Keys.F9:
                            case Keys.F10:
                            case Keys.F11:
                                {
                                    // The index starts at F2, so F2 gives 0 and F5 gives 3. F11
                                    // gives 9, which is reached only when the panel has at least
                                    // ten buttons.
                                    int index = keyCode - Keys.F2;
                                    // If the key has no button, F10 (index 8) opens the log screen
                                    // instead. This happens only with eight or fewer buttons, a
                                    // connected server, and the log screen not already showing.
                                    if ((index >= 0) && (index < FPanel.Buttons.Length))
                                    {
                                        FPanel.Buttons[index].ButtonClick();
                                        displayed = true;
                                    }
                                    //LOG
                                    else if ((index == 8) && (FPanel.Buttons.Length <= 8) && (Server != null) && (Server.ConnectState == ConnectStates.Connected) && !(Singleton<ScreenManager>.Instance.ActiveScreen is LogScreen))
                                    {
                                        Singleton<ScreenManager>.Instance.ShowLogScreen();
                                        displayed = true;
                                    }
                                    break;
                                }

                            case Keys.F12:
                                Singleton<ScreenManager>.Instance.ShowDriveDiagScreen();
                                displayed = true;
                                break;

                            // кнопки с номерами из MPanel-а
                            case Keys.F1 | Keys.Shift:
                            case Keys.F2 | Keys.Shift:
                            case Keys.F3 | Keys.Shift:
                            case Keys.F4 | Keys.Shift:
                            case Keys.F5 | Keys.Shift:
                            case Keys.F6 | Keys.Shift:
                            case Keys.F7 | Keys.Shift:
                            case Keys.F8 | Keys.Shift:
                                {
                                    // Shift+F1 to Shift+F8 give indexes 0 to 7. The click goes to
                                    // whichever of MPanel and SPanel is visible.
                                    int index = keyCode - Keys.F1;
                                    if ((index >= 0) && (index < 8))
                                    {
                                        if (MPanel.Visible)
                                        {
                                            MPanel.Buttons[index].ButtonClick();
                                        }
                                        else
                                        {
                                            SPanel.Buttons[index].ButtonClick();
                                        }
                                        displayed = true;
                                    }

                                    break;
                                }

                            // кнопки с номерами из SPanel-а
                            case Keys.F13:
                            case Keys.F14:
                            case Keys.F15:
                            case Keys.F16:
                            case Keys.F17:
                            case Keys.F18:
                            case Keys.F19:
                            case Keys.F20:
                                {
                                    // F13 to F20 map the same way, 0 to 7, onto the visible
                                    // right-hand panel. This gives the same effect as the Shift+F1
                                    // to Shift+F8 combinations.
                                    int index = keyCode - Keys.F13;
                                    if ((index >= 0) && (index < 8))
                                    {
                                        if (MPanel.Visible)
                                        {
                                            MPanel.Buttons[index].ButtonClick();
                                        }
                                        else
                                        {
                                            SPanel.Buttons[index].ButtonClick();
                                        }
                                        displayed = true;
                                    }

                                    break;
                                }

                            // Ctrl+Shift+D disconnects only while connected. The key stays
                            // unconsumed either way, because displayed is not set.
                            case Keys.Shift | Keys.Control| Keys.D:
                                if(Singleton<ConnectionManager>.Instance.Connected)
                                {
                                    Disconnect();
                                }

                                break;
                        }
                    }
                }
            }

            return displayed;
        }

        /// <summary>
        /// Both panels sit in panelRight with Fill docking, and each one is flipped, so showing one
        /// normally hides the other.
        /// </summary>
        private void ToggleMSPanels()
        {
            MPanel.Visible = !MPanel.Visible;
            SPanel.Visible = !SPanel.Visible;
        }

        /// <summary>
        /// A system-key F10 is routed through the same dispatch as other keys, and the dispatch
        /// result decides whether it counts as handled. All other keys follow the base processing.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (msg.Msg == WM_SYSKEYDOWN && (Keys)(int)msg.WParam == Keys.F10)
            {
                return PreFilterMessage(ref msg);
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }


        #region Обработка событий
        /// <summary>
        /// InitializeComponent must run first, because the panels built below are added into the
        /// containers it creates.
        /// </summary>
        public PCNCMainForm()
        {
            InitializeComponent();

            this.KeyPreview = true;
            
            // The filter is registered for the whole application, so keys pressed in other forms
            // of the process are also seen by PreFilterMessage.
            Application.AddMessageFilter(this);

            _SettingsContainer = Singleton<SettingsContainer>.Instance;
            _SettingsContainer.eventSettingsChanged += SettingsContainer_eventSettingsChanged;

            // The bottom panel gets at least eight buttons. A configured FButtonsCount is used
            // only when it is 8 or more.
            int buttonsCount = 8;

            if ((_SettingsContainer != null) && (_SettingsContainer.LayoutSettings != null) && (_SettingsContainer.LayoutSettings.FButtonsCount >= 8))
                buttonsCount = _SettingsContainer.LayoutSettings.FButtonsCount;

            if (Singleton<SettingsContainer>.Instance.MachineSettings.ShowTraceLog)
            {
                traceLogForm = new TraceLogForm();
                traceLogForm.Show();
            }

            FPanel = new FPanelControl(buttonsCount);
            FPanel.Dock = DockStyle.Fill;
            panelBottom.Controls.Add(FPanel);

            // MPanel and SPanel always have eight buttons, matching the index range 0 to 7 used by
            // the Shift+F and F13 to F20 handlers.
            MPanel = new MPanelControl(8);
            MPanel.Dock = DockStyle.Fill;
            panelRight.Controls.Add(MPanel);

            SPanel = new SPanelControl(8);
            SPanel.Dock = DockStyle.Fill;
            panelRight.Controls.Add(SPanel);

            _StatusBarControl = new StatusBarControl();
            _StatusBarControl.Dock = DockStyle.Fill;
            panelStatusBar.Controls.Add(_StatusBarControl);
            _StatusBarMessageHandler = new StatusBarMessageHandler();

            _InfoStringControl = new InfoStringControl();

            Font font = new Font("Arial", 12f, FontStyle.Bold);
            FPanel.ButtonsFont = font;
            MPanel.ButtonsFont = font;

            Font hfont = new Font("Arial", 9f, FontStyle.Bold);
            FPanel.HelpersFont = hfont;
            MPanel.HelpersFont = hfont;

            // UpdatePanels copies the right column width into the status bar.
            // UpdateInterfaceSettings then applies sizes and colours, which may rebuild FPanel.
            UpdatePanels();
            UpdateInterfaceSettings();

            _StatusBarControl.SettingsContainer = _SettingsContainer;
            _InfoStringControl.SettingsContainer = _SettingsContainer;

            // ScreenManager receives the containers and panels here. Later replacements of FPanel
            // are passed to it through SetFPanel.
            _ScreenManager.Init(this, panelMain, FPanel, MPanel, SPanel, _SettingsContainer, Server, messagesControl1, _StatusBarControl, _StatusBarControl);

            Singleton<HelpManager>.Instance.Load();

            // Server-dependent setup is deferred to ConnectionStateChanged, because no connection
            // exists yet while the form is being built.
            Singleton<ConnectionManager>.Instance.ConnectionStateChanged += ConnectionStateChanged;
            _ReferenceController = Singleton<ReferenceController>.Instance;
        }

        /// <summary>
        /// Server is updated on every state change. The status bar, its message handler, the info
        /// string and the message log are initialised only when the state is Connected.
        /// </summary>
        private void ConnectionStateChanged(object sender, ConnectEventArgs args)
        {
            this.Server = args.Server;
            if (args.State == ConnectStates.Connected)
            {
                Server.NcPanelActChannel = _ScreenManager.ActiveChannel;

                _StatusBarControl.InitControl(Server, true);
                _StatusBarMessageHandler.Init(Server, _StatusBarControl, _SettingsContainer);

                _InfoStringControl.InitControl(Server, true);

                Singleton<MessageLog>.Instance.Init(Server);
            }
        }

        private void SettingsContainer_eventSettingsChanged()
        {
            UpdateInterfaceSettings();
        }

        /// <summary>
        /// The same method handles both the startup pass and every settingsChanged event.
        /// </summary>
        private void UpdateInterfaceSettings()
        {
            if (_SettingsContainer != null)
            {
                int buttonsCount = _SettingsContainer.LayoutSettings.FButtonsCount;
                // The button panel is rebuilt only when the configured count differs and is at
                // least 8. For example, a change from 8 to 10 replaces FPanel and passes the new
                // panel to ScreenManager, while a value of 6 keeps the current panel.
                if ((buttonsCount != FPanel.Buttons.Length) && (buttonsCount >= 8))
                {
                    panelBottom.Controls.Remove(FPanel);
                    FPanel = null;

                    FPanel = new FPanelControl(buttonsCount);
                    FPanel.Dock = DockStyle.Fill;
                    panelBottom.Controls.Add(FPanel);

                    FPanel.UpdateInterfaceSettings(_SettingsContainer.InterfaceSettings);
                    _ScreenManager.SetFPanel(FPanel);
                    _ScreenManager.UpdatePanels();
                }

                this.ForeColor = _SettingsContainer.InterfaceSettings.ControlForeColor;
                this.BackColor = _SettingsContainer.InterfaceSettings.ControlBackColor;

                panelHelpString.Height = _SettingsContainer.InterfaceSettings.MsgControlHeight;
                messagesControl1.UpdateInterfaceSettings(_SettingsContainer.InterfaceSettings);


                // The status bar holds its top section plus a message row. For example, a top
                // section of 64 with a message height of 32 gives 96.
                panelStatusBar.Height = _SettingsContainer.InterfaceSettings.StatusbarTopSectionHeight + _SettingsContainer.InterfaceSettings.MsgControlHeight;
                FPanel.UpdateInterfaceSettings(_SettingsContainer.InterfaceSettings);
                MPanel.UpdateInterfaceSettings(_SettingsContainer.InterfaceSettings);
                SPanel.UpdateInterfaceSettings(_SettingsContainer.InterfaceSettings);

                _StatusBarControl.ShowLogo = _SettingsContainer.InterfaceSettings.ShowLogo;
                _StatusBarControl.ShowServerChannel = false;

                Width = _SettingsContainer.InterfaceSettings.Width;
                Height = _SettingsContainer.InterfaceSettings.Height;

                // A width or height of zero or less keeps the current panel size, which is 128
                // wide and 64 high as set in the designer.
                if (_SettingsContainer.InterfaceSettings.ButtonsWidth > 0)
                    panelRight.Width = _SettingsContainer.InterfaceSettings.ButtonsWidth;

                if (_SettingsContainer.InterfaceSettings.ButtonsHeight > 0)
                    panelBottom.Height = _SettingsContainer.InterfaceSettings.ButtonsHeight;

                FormBorderStyle = _SettingsContainer.InterfaceSettings.FormBorderStyle;
                TopMost = _SettingsContainer.InterfaceSettings.TopMost;

                // Repositioning runs after Width, Height, border style and TopMost are applied, so
                // the window is placed with its final geometry.
                Singleton<ScreenManager>.Instance.PositionMainWindow();
            }

        }

        public void AddStringToOutput(string text)
        {
            Trace.WriteLine(text);
        }

        #endregion Обработка событий

        private void Form1_SizeChanged(object sender, EventArgs e)
        {
            UpdatePanels();
        }

        /// <summary>
        /// The null checks skip this update while the panels are not yet created. The status bar
        /// needs the right column width to line up with it.
        /// </summary>
        private void UpdatePanels()
        {
            if (MPanel != null && FPanel != null)
            {
                _StatusBarControl.RightPanelWidth = panelRight.Width;
            }
        }

        /// <summary>
        /// Without a valid licence, the machine fingerprint is copied to the clipboard and shown,
        /// and then the form closes. The return stops any screen from being created.
        /// </summary>
        private void PCNCMainForm_Load(object sender, EventArgs e)
        {
            if (!LicenseUtilites.isLicenseOk(Singleton<ScreenManager>.Instance.SettingsContainer.MachineSettings.LicenseID))
            {
                Clipboard.SetData(DataFormats.Text, LicenseUtilites.getSystemFingerPrint());
                MessageBox.Show("Лицензия не найдена!\nКлюч, указанный ниже, скопирован в буфер обмена." + 
                    "\nПожалуйста, отправьте его разработчикам для получения лицензионного ключа:\n\n" + LicenseUtilites.getSystemFingerPrint(),"Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
                return;
            }
            // StartScreen is the first screen given to ScreenManager. Full-screen mode is applied
            // after it.
            StartScreen screen = new StartScreen();
            _ScreenManager.NewScreen(screen);
            if (Singleton<ScreenManager>.Instance.SettingsContainer.InterfaceSettings.FullScreen)
            {
                FormBorderStyle = FormBorderStyle.None;
                WindowState = FormWindowState.Maximized;
            }
        }

        private void PCNCMainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            Disconnect();
        }

        private void Connect()
        {
            Singleton<ConnectionManager>.Instance.Connect();
        }

        /// <summary>
        /// AutoReconnect is cleared first, so the flag is already off when the disconnect runs.
        /// Both closing the form and Ctrl+Shift+D go through this method.
        /// </summary>
        private void Disconnect()
        {
            Singleton<ConnectionManager>.Instance.AutoReconnect = false;
            Singleton<ConnectionManager>.Instance.Disconnect();
        }

        private void PCNCMainForm_Shown(object sender, EventArgs e)
        {
            // TopMost and position are applied again once the window is visible. The controller
            // connection starts only after this.
            // A form closed in Load (licence refused) has no Shown in WinForms; mono raises it all the same.
            if (IsDisposed)
                return;

            TopMost = Singleton<ScreenManager>.Instance.SettingsContainer.InterfaceSettings.TopMost;

            Singleton<ScreenManager>.Instance.PositionMainWindow();

            if (Singleton<ScreenManager>.Instance.SettingsContainer.LayoutSettings.ShowNcPanel)
            {
                Singleton<ScreenManager>.Instance.ShowVirtPanel(true);
            }

            // Connecting comes last, after window placement and the optional virtual panel, which
            // are both handled just above.
            Connect();
        }
    }
}
