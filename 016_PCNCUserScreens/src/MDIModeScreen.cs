/*
 * Runs the manual-input (MDI) screen: it hosts four MDI views that share one program-view control,
 * fills the F- and S-panel buttons, and turns button presses into channel commands, view switches,
 * settings changes and graphics-plot changes. Two flags and one sub-state pick the panel layout
 * and the click handler: _GraphChangeParameters (graphics control), _SelectViewState (view
 * selection) and graphicControlState (which graphics sub-panel is shown). Panel contents are
 * rebuilt through UpdatePanels after most presses, and they read fields such as
 * currentCoordSystem, ShowNumbers and plotterSettings. The constructor sets up graphics and
 * subscribes to active-channel changes before InitControl adds and initializes the views. That
 * subscription moves the channel mode and state handlers to each newly active channel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using EvvaVo;
using DravoTra;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{
    /// <summary>
    /// Main screen for manual input that also acts as IEditorOwner, so an NC code editor reports
    /// its text changes back through SetTextChanged.
    /// </summary>
    public class MDIModeScreen : BaseMainScreen, IEditorOwner
    {
        #region Override user controls

        /// <summary>
        /// True while the F-panel lists the views to choose from. F-button 5 sets it, and the very
        /// next F-panel press clears it, whichever button it was.
        /// </summary>
        private bool _SelectViewState = false;
        /// <summary>
        /// One shared instance. Every MDI view receives it through SetProgramViewCtrl, and each
        /// view is told to FreeProgControl whenever the view changes.
        /// </summary>
        private ProgramViewControl _programViewControl1;
        #endregion
        #region graphics


        /// <summary>
        /// True while the panels show graphics control. It outranks _SelectViewState in
        /// UpdatePanels and in both click handlers, and only the F-panel exit button in
        /// HandleMdiModeFPanelGraphicsControl clears it.
        /// </summary>
        private bool _GraphChangeParameters;
        /// <summary>
        /// Horizontal axis remembered for the assigned plane. It starts at 0 and reaches
        /// plotterSettings only while _GraphManualSelectAxis is true.
        /// </summary>
        private int indexHorizontalAxisInManualSelect;
        /// <summary>
        /// Built from plotterSettings. It holds the zero-based Channel_ID used for clearing and
        /// axis lookup, plus the AutoScalling and View3D flags that change which panels are shown.
        /// </summary>
        GraphicScreenSettings graphicScreenSettings;
        /// <summary>
        /// Plot settings changed by the plane, axis and coordinate buttons. The theme fields are
        /// written under VisualSettings.DataMutex.
        /// </summary>
        GraphPlotter.PlotterSettings plotterSettings;
        /// <summary>
        /// Returns the same settings object this screen edits, so changes made through it are seen
        /// here.
        /// </summary>
        public GraphPlotter.PlotterSettings GraphPlotterSettings
        {
            get { return plotterSettings; }
            set { plotterSettings = value; }
        }
        /// <summary>
        /// Graphics sub-state that chooses the S-panel layout and the S-panel handler. DefaultPanel
        /// means the S-panel keeps the normal view buttons even in graphics mode.
        /// </summary>
        GraphicMainPanelState graphicControlState;
        /// <summary>
        /// State the channel-selection exit returns to. It starts as DefaultPanel.
        /// </summary>
        GraphicMainPanelState graphicFPanelStateLast = GraphicMainPanelState.DefaultPanel;
        /// <summary>
        /// True when the assigned-plane button is chosen. XY, ZX and YZ then show unchecked, and
        /// the horizontal and vertical axis buttons become enabled.
        /// </summary>
        private bool _GraphManualSelectAxis = false;
        /// <summary>
        /// Starts at 1, so the assigned plane begins as axis 0 horizontal and axis 1 vertical, the
        /// same pair as XY.
        /// </summary>
        private int indexVerticalAxisInManualSelect = 1;
        /// <summary>
        /// Tells the SetAxis panel and its handler which axis a press assigns: horizontal,
        /// vertical, or one of the 3D axes.
        /// </summary>
        private SettingsAxisMode setAxisMode;
        /// <summary>
        /// Channel whose axis list supplies the plot axis names. updateAxesName dereferences it, so
        /// it must be set before that is called.
        /// </summary>
        private AbstractChannel graphicActiveChannel;
        #endregion
        /// <summary>
        /// Toggled by S-button 1. Its value picks that button's label, which always offers the
        /// other display mode.
        /// </summary>
        public bool ShowDistanceInsteadEndPosition = false;
        /// <summary>
        /// Starts as one empty line, so the list is never empty. It is replaced by the channel's
        /// MDI string in InitControl, by editor text in SetTextChanged, and by the active view's
        /// lines when view selection opens.
        /// </summary>
        public IList<string> MdiStrings = new List<string> { string.Empty };
        /// <summary>
        /// Line-numbering flag. S-button 0 toggles it, it is shown as that button's check state,
        /// and it is passed to the cutting-simulation screen.
        /// </summary>
        public bool ShowNumbers = true;
        /// <summary>
        /// Cycles MCS → WCS → UCS → MCS on S-button 3 and goes back to MCS each time the screen is
        /// shown. Only in UCS are the set-zero and binding buttons enabled.
        /// </summary>
        private CoordinateSystemType currentCoordSystem = CoordinateSystemType.MCS;

        /// <summary>
        /// Designer container. Dispose releases it only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Constructor
        /// <summary>
        /// Creates the shared program view before graphics setup. InitGraphicSettings reads
        /// _ScreenManager and dereferences its active channel, so both must exist at construction.
        /// </summary>
        public MDIModeScreen()
        {
            // Sets the form size and double buffering before any child setup.
            InitializeComponent();
            this.HelpText = "Режим ручного ввода";

            // The program view is configured in code with fixed colors and fonts, and it starts
            // inactive with no channel. InitControl initializes it, and OnShowUserScreen binds it
            // to the active channel.
            _programViewControl1 = new ProgramViewControl()
            {
                BackColor = Color.FromArgb(0xef, 0xf3, 0xf9),
                ControlBackColor = Color.FromArgb(0xef, 0xf3, 0xf9),
                ControlFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 204),
                ControlFontLargeSize = 1.25F,
                ControlFontSmallSize = 0.75F,
                ForeColor = Color.FromArgb(0xe0, 0xe0, 0xe0),
                CurrentCtrlFontSizeKind = FontSizeKind.SmallSize,
                Dock = DockStyle.Fill,
                Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 204),

                ControlForeColor = Color.FromArgb(0xe0, 0xe0, 0xe0),
                HeaderBackColor = Color.Empty,
                HeaderFont = null,
                HeaderForeColor = Color.Empty,
                Location = new Point(0, 0),
                Margin = new Padding(0),
                Name = "programViewControl1",
                ShowNumbers = true,
                TabIndex = 5,
                TabStop = false,
                Active = false,
                ActiveChannel = null,
                TwoChannelsMode = false,
            };

            // Subscribes to active-channel changes and fills graphicActiveChannel and Channel_ID
            // from the current active channel.
            this.InitGraphicSettings();
            // Starts in machine coordinates, the same value OnShowUserScreen restores on every
            // show.
            this.currentCoordSystem = CoordinateSystemType.MCS;
            StandartLastButton = false;
        }
        #endregion
        /// <summary>
        /// Refreshes every view, not only the active one. Each entry of ScreenViews must implement
        /// IMDIModeView, because the as-cast yields null for any view that does not.
        /// </summary>
        private void UpdateView()
        {
            foreach (BaseUserScreen view in this.ScreenViews)
            {
                (view as IMDIModeView).UpdateView();
            }
        }
        #region Methods
        #region Methods.ClassOverride

        /// <summary>
        /// Returns the base list, then the program view, then every INcControl found inside the
        /// program view. With two such children, the result is the base entries plus three more.
        /// </summary>
        public override List<INcControl> GetNcControlsList()
        {
            List<INcControl> controls = base.GetNcControlsList();
            controls.Add(_programViewControl1);
            // Skips the search when the program view has no child controls yet.
            if (_programViewControl1.Controls.Count > 0)
            {
                List<INcControl> list = ControlUtilities.GetControlsList<INcControl>(_programViewControl1);
                // Adds nothing when the search returns null or an empty list.
                if (list != null && list.Count > 0)
                {
                    foreach (INcControl ctrl in list)
                    {
                        controls.Add(ctrl);
                    }
                }
            }
            return controls;
        }

        #endregion

        #region Graphics

        /// <summary>
        /// Sets up a 2D full-graph motion plot, prepares each motion graphic, wraps the settings,
        /// and then applies the current active channel.
        /// </summary>
        void InitGraphicSettings()
        {
            plotterSettings = new GraphPlotter.PlotterSettings();
            plotterSettings.PlotterType = GraphPlotter.PlotterType.Motion2D;
            plotterSettings.ScopeGraph = GraphPlotter.ScopeGraph.FullGraph;

            // DestroyControl removes this handler. A new delegate over the same method and target
            // matches it, so the removal works.
            _ScreenManager.ActiveChannelChanged += new ActiveChannelChangedEventHandler(_ScreenManager_ActiveChannelChanged);
            // Must be set before updateAxesName, which reads its axis list.
            graphicActiveChannel = _ScreenManager.ActiveChannel;

            // Подготавливаем параметры отображения в графике для каталогов движения
            for (int i = 0; i < Singleton<GraphMotionManager>.Instance.DataStorage.CountGraphics; i++)
            {
                // Every graph starts inactive. Colors alternate by index: 0 black, 1 light slate
                // gray, 2 black, and so on.
                plotterSettings.GetGraphSettings(i).Active = false;
                Color color = i % 2 == 0 ? Color.Black : Color.LightSlateGray;
                plotterSettings.GetGraphSettings(i).ColorGraphic = color;
            }

            // Must exist before changeActiveChannelInGraphic writes Channel_ID into it.
            graphicScreenSettings = new GraphicScreenSettings(plotterSettings);
            graphicControlState = GraphicMainPanelState.DefaultPanel;
            // Names each plot axis from the channel's axis at the current index, or '-' when the
            // channel has fewer axes.
            updateAxesName();

            // Writes Channel_ID as the channel number minus one, refreshes the plot and panels,
            // and passes the channel to every graphic view.
            changeActiveChannelInGraphic(_ScreenManager.ActiveChannel);
        }
        #endregion

        #region Methods.UserScreen
        /// <summary>
        /// Runs the base setup, registers the four views, initializes the program view, loads the
        /// channel's MDI text, and then wires and initializes every view.
        /// </summary>
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            base.InitControl(server, activate);

            // The add order matches the labels of the view-selection panel (standard, enlarged,
            // graphics, full-screen graphics), whose button index is passed to ChangeView.
            _ScreenManager.ActiveScreenViews.Add(new MDIMode_turners());
            _ScreenManager.ActiveScreenViews.Add(new MDIMode_GOST());
            _ScreenManager.ActiveScreenViews.Add(new MDIMode_graphics());
            _ScreenManager.ActiveScreenViews.Add(new MDIMode_graphics_full());

            // Initialized with the same server as the screen before any view receives it.
            _programViewControl1.InitControl(server, activate);
            _ChildControls.Add(_programViewControl1);

            // With no active channel, the default single empty MDI line stays and no channel
            // handlers are attached.
            if (_ScreenManager.ActiveChannel != null)
            {
                // Only a non-empty channel MDI string replaces the default list. It becomes the
                // single entry of a new list.
                if (_ScreenManager.ActiveChannel.MdiString != null && _ScreenManager.ActiveChannel.MdiString.MdiString.Length > 0)
                {
                    IList<string> tmpStrings = new List<string>();
                    tmpStrings.Add(_ScreenManager.ActiveChannel.MdiString.MdiString);
                    MdiStrings = tmpStrings;
                }

                // These handlers attach to the channel that is active at InitControl and are moved
                // to each newly active channel.
                _ScreenManager.ActiveChannel.ChanModeChanged += new OnChangeChanMode(ActiveChannel_ChanModeChanged);
                _ScreenManager.ActiveChannel.ChanStateChanged += new OnChangeChanState(ActiveChannel_ChanStateChanged);

            }
            // Owner, parent screen and program view are set before each view's InitControl, so the
            // view's setup can use them.
            foreach (ICommonControl Icc in _ScreenManager.ActiveScreenViews)
            {
                if (Icc is IMDIModeView)
                {
                    (Icc as IMDIModeView).Owner = this;
                    (Icc as IMDIModeView).ParentScreen = this;
                    (Icc as IMDIModeView).SetProgramViewCtrl(_programViewControl1);
                }
                // Each view is initialized as active. The coordinate system is pushed right after,
                // so every view starts with the screen's current system.
                Icc.InitControl(_Server, true);
                (Icc as IMDIModeView).CurrentCoordinateSystem = currentCoordSystem;
            }
            // Reports NoError whatever the base call returned.
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// A state change can flip the enable state of Activate block, which needs Ready or
        /// ReadyForStart, so the panels are rebuilt. The active MDI view is also told about the new
        /// state.
        /// </summary>
        void ActiveChannel_ChanStateChanged(object sender, ChangeChanStateEventArgs args)
        {
            UpdatePanels();
            if (_ScreenManager.ActiveView is IMDIModeView)
            {
                (_ScreenManager.ActiveView as IMDIModeView).ChangeActiveChannelState();
            }
        }

        /// <summary>
        /// The MDI-mode test for Activate block depends on the channel mode, so the panels are
        /// rebuilt.
        /// </summary>
        void ActiveChannel_ChanModeChanged(object sender, ChangeChanModeEventArgs args)
        {
            UpdatePanels();
        }

        /// <summary>
        /// Priority order: graphics control, then view selection, then the normal layout. In
        /// graphics control, the S-panel shows the normal view buttons only while the sub-state is
        /// DefaultPanel.
        /// </summary>
        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);
            if (_GraphChangeParameters)
            {
                PrepareMdiModeFPanelGraphicsControl(fPanel);
                if (graphicControlState != GraphicMainPanelState.DefaultPanel)
                {
                    PrepareMdiModeSPanelGraphicsControl(sPanel);
                }
                else
                {
                    PrepareMdiModeSPanelForActiveView(sPanel, ActiveViewIndex);
                }
            }
            else if (_SelectViewState)
            {
                PrepareSelectViewStateFPanel(fPanel);
            }
            else
            {
                PrepareMdiModeFPanelForActiveView(fPanel, ActiveViewIndex);
                PrepareMdiModeSPanelForActiveView(sPanel, ActiveViewIndex);
            }
        }

        /// <summary>
        /// Routes the F-panel press by the same priority as UpdatePanels. In view selection, any
        /// press leaves that state before it is handled.
        /// </summary>
        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            if (_GraphChangeParameters)
            {
                HandleMdiModeFPanelGraphicsControl(button);
                UpdatePanels();
            }
            else if (_SelectViewState)
            {
                _SelectViewState = false;
                // The last button is the return button. It only redraws the normal panels and
                // keeps the current view.
                if (button.Index == button.ParentPanel.Buttons.Length - 1)
                {
                    UpdatePanels();
                }
                else
                {
                    // For example, pressing index 2 switches to the graphics view. Every MDI view
                    // then releases the shared program view, and the newly active view refreshes
                    // for the channel state.
                    _ScreenManager.ChangeView(button.Index);
                    foreach (ICommonControl Icc in _ScreenManager.ActiveScreenViews)
                    {
                        if (Icc is IMDIModeView)
                        {
                            (Icc as IMDIModeView).FreeProgControl();
                        }
                    }
                    if (_ScreenManager.ActiveView is IMDIModeView)
                    {
                        (_ScreenManager.ActiveView as IMDIModeView).ChangeActiveChannelState();
                    }
                }
            }
            else
            {
                HandleMdiModeFPanelButtonForActiveView(button, ActiveViewIndex);
            }
        }

        /// <summary>
        /// A graphics-mode press is handled and then followed by a full panel rebuild. Other
        /// presses go to the handler for the active view index.
        /// </summary>
        public override void OnSPanelButtonClicked(IPCNCButton button)
        {
            if (_GraphChangeParameters)
            {
                HandleMdiModeSPanelGraphicsMode(button);
                UpdatePanels();
            }
            else
            {
                HandleMdiModeSPanelButtonForActiveView(button, ActiveViewIndex);
            }
        }

        /// <summary>
        /// Поменять единицы подачи
        /// </summary>
        void RotateFeedrateUnits()
        {
            // Cycles the global feed unit: per minute → per tooth → per turn → per minute. Any
            // other value also goes to per minute.
            if (Singleton<ScreenManager>.Instance.feedUnitsType == FeedUnitsType.MM_Per_Minute)
            {
                Singleton<ScreenManager>.Instance.feedUnitsType = FeedUnitsType.MM_Per_Tooth;
            }
            else if (Singleton<ScreenManager>.Instance.feedUnitsType == FeedUnitsType.MM_Per_Tooth)
            {
                Singleton<ScreenManager>.Instance.feedUnitsType = FeedUnitsType.MM_Per_Turn;
            }
            else
            {
                Singleton<ScreenManager>.Instance.feedUnitsType = FeedUnitsType.MM_Per_Minute;
            }
            // Notifies settings listeners so that displays pick up the new unit.
            _ScreenManager.SettingsContainer.FirePropertiesChanged();
        }

        /// <summary>
        /// Each time the screen is shown, the program view is bound to the current active channel
        /// and every MDI view is reset to machine coordinates and refreshed for the channel state.
        /// </summary>
        public override void OnShowUserScreen()
        {
            _programViewControl1.ActiveChannel = _ScreenManager.ActiveChannel;
            currentCoordSystem = CoordinateSystemType.MCS;
            foreach (ICommonControl Icc in _ScreenManager.ActiveScreenViews)
            {
                if (Icc is IMDIModeView)
                {
                    (Icc as IMDIModeView).CurrentCoordinateSystem = currentCoordSystem;
                    (Icc as IMDIModeView).ChangeActiveChannelState();
                }
            }

            // The base is called last, after the views already hold the reset state.
            base.OnShowUserScreen();
        }

        #endregion

        #region Methods.MdiAction


        /// <summary>
        /// Sends the active view's MDI text to the active channel, not the MdiStrings field. It
        /// returns quietly when the text is empty, when the server has no channels, when no channel
        /// is active, or when the channel is not in MDI mode.
        /// </summary>
        private void ActivateMDIBlock()
        {
            string strMDI = string.Empty;
            if (ActiveView is IMDIModeView) strMDI = (ActiveView as IMDIModeView).MdiString;
            if (string.IsNullOrEmpty(strMDI))
            {
                return;
            }

            AbstractChannel Chan = null;
            // The server and channel list are checked, but the command goes to the screen
            // manager's active channel.
            if (Server == null || Server.ChanList == null || Server.ChanList.GetCount() <= 0)
                return;
            Chan = _ScreenManager.ActiveChannel;
            if (Chan == null)
                return;

            // In any mode other than MDI the press does nothing. The same condition also governs
            // the enable state of F-button 0.
            if (Chan.Mode == ChannelModes.MDI)
            {
                Chan.ExecuteCommand(ChannelCommandTypes.LoadMDI, strMDI);
            }
        }
        /// <summary>
        /// Refreshes the active MDI view, then copies theme colors and the hint font into the plot
        /// settings while holding DataMutex, and redraws the plots.
        /// </summary>
        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);

            IMDIModeView activeView = ActiveView as IMDIModeView;
            if (activeView != null)
            {
                activeView.UpdateView();
            }

            if (plotterSettings != null)
            {
                // WaitOne blocks until any other holder releases the mutex. ReleaseMutex must then
                // run on this same thread.
                plotterSettings.VisualSettings.DataMutex.WaitOne();
                plotterSettings.VisualSettings.PlotterBackColor = interfaceSettings.ControlBackColor;
                plotterSettings.VisualSettings.ColorTextCoordinateHint = interfaceSettings.HeaderBackColor;

                plotterSettings.VisualSettings.AxisVisualSettings.ColorAxis = interfaceSettings.HeaderBackColor;
                plotterSettings.VisualSettings.AxisVisualSettings.ColorNameAxis = interfaceSettings.ControlForeColor;
                plotterSettings.VisualSettings.GridVisualSettings.ColorValues = interfaceSettings.ControlForeColor;

                // This second assignment wins, so the coordinate-hint text ends up in the control
                // foreground color rather than the header color.
                plotterSettings.VisualSettings.ColorTextCoordinateHint = interfaceSettings.ControlForeColor;
                plotterSettings.VisualSettings.FontCoordinateHint = interfaceSettings.ButtonsFont;
                plotterSettings.VisualSettings.DataMutex.ReleaseMutex();

                // Resizes each graphic view's plotter so that the new colors are drawn.
                RefreshGraphics();
            }
        }
        #endregion

        #region Methods.FreeControl
        /// <summary>
        /// Detaches from the screen manager before the base teardown. The channel mode and state
        /// handlers are not removed here.
        /// </summary>
        public override void DestroyControl()
        {
            _ScreenManager.ActiveChannelChanged -= new ActiveChannelChangedEventHandler(_ScreenManager_ActiveChannelChanged);
            base.DestroyControl();
        }
        #endregion

        #region Methods.PrepareForm
        /// <summary>
        /// Normal F-panel. Button 0 is enabled only in MDI mode with the channel Ready or
        /// ReadyForStart. Button 3 offers graphics control on a graphic view and zero offsets
        /// otherwise. Button 6 gets the block-correction label except on the full-screen graphics
        /// view.
        /// </summary>
        private void PrepareMdiModeFPanelForActiveView(IPCNCPanel fPanel, int activeViewIndex)
        {
            fPanel.Buttons[0].ButtonText = "Активировать блок";
            // Dereferences ActiveChannel, so an active channel must exist whenever this panel is
            // built.
            fPanel.Buttons[0].ButtonEnabled = _ScreenManager.ActiveChannel.Mode == ChannelModes.MDI &&
                  (_ScreenManager.ActiveChannel.State == ChannelStates.Ready ||
                  _ScreenManager.ActiveChannel.State == ChannelStates.ReadyForStart);

            fPanel.Buttons[1].ButtonText = "3D визуализация\nобработки";

            fPanel.Buttons[2].ButtonText = "Сохранить...";
            // The save button is always shown disabled.
            fPanel.Buttons[2].ButtonEnabled = false;

            if (_ScreenManager.ActiveView is IGraphicControl)
                fPanel.Buttons[3].ButtonText = "Управление графикой";
            else
                fPanel.Buttons[3].ButtonText = "Смещения нуля";

            fPanel.Buttons[4].ButtonText = "Коррекция инструмента";
            fPanel.Buttons[5].ButtonText = "Смена экрана";
            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";
            if (!(_ScreenManager.ActiveView is MDIMode_graphics_full)) fPanel.Buttons[6].ButtonText = "Коррекция блока";
        }

        /// <summary>
        /// View-selection panel. It lists the four views and checks the active one: with view 2
        /// active, the graphics button is checked.
        /// </summary>
        private void PrepareSelectViewStateFPanel(IPCNCPanel fPanel)
        {
            int activeViewIndex = ActiveViewIndex;

            fPanel.Buttons[0].ButtonText = "Стандарт";
            fPanel.Buttons[1].ButtonText = "Укрупнённый";
            fPanel.Buttons[2].ButtonText = "Графика";
            fPanel.Buttons[3].ButtonText = "Полноэкранная графика";
            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";
            // ActiveViewIndex is used as a button index, so it must be below the button count.
            fPanel.Buttons[activeViewIndex].Checked = true;
        }

        /// <summary>
        /// The feed-unit button is at index 6, which is the index
        /// HandleMdiModeSPanelRotateFeedrateButtons checks.
        /// </summary>
        private void PrepareMdiModeSPanelRotateFeedrate(IPCNCPanel sPanel)
        {
            sPanel.Buttons[6].ButtonText = "Сменить\nединицы\nподачи";
        }

        /// <summary>
        /// Normal S-panel: numbering checkbox, distance or end-position label, inch/mm, coordinate
        /// system, set-zero, binding, and measurements. The feed-unit button is added only for
        /// views 0 and 2.
        /// </summary>
        private void PrepareMdiModeSPanelForActiveView(IPCNCPanel sPanel, int activeViewIndex)
        {
            sPanel.Buttons[0].ButtonType = PCNCButtonType.Checkbox;
            sPanel.Buttons[0].ButtonText = "Нумерация";
            sPanel.Buttons[0].Checked = ShowNumbers;

            sPanel.Buttons[1].ButtonText = ShowDistanceInsteadEndPosition ? "Показывать кон. позицию" : "Показывать остаток пути";
            sPanel.Buttons[1].ButtonEnabled = true;
            sPanel.Buttons[2].ButtonText = "мм / дюйм";


            sPanel.Buttons[3].ButtonText = "Сменить систему координат";
            sPanel.Buttons[4].ButtonText = "Установить\n\"0\"в текущей\nпозиции";
            sPanel.Buttons[5].ButtonText = "Привязка...";
            // Set-zero and binding apply only to the user coordinate system, so they are disabled
            // in MCS and WCS.
            if (currentCoordSystem == CoordinateSystemType.UCS)
            {
                sPanel.Buttons[4].ButtonEnabled = true;
                sPanel.Buttons[5].ButtonEnabled = true;
            }
            else
            {
                sPanel.Buttons[4].ButtonEnabled = false;
                sPanel.Buttons[5].ButtonEnabled = false;
            }

            sPanel.Buttons[7].ButtonText = "Измерения...";

            // The view indices here must match those in HandleMdiModeSPanelButtonForActiveView,
            // which handles button 6 only for views 0 and 2.
            if (activeViewIndex == 0 || activeViewIndex == 2)
            {
                PrepareMdiModeSPanelRotateFeedrate(sPanel);
            }
        }

        /// <summary>
        /// Views 0, 1 and 4 use the common handler. Views 2 and 3 use wrappers that add graphics
        /// clearing and graphics control. Any other index ignores the press.
        /// </summary>
        private void HandleMdiModeFPanelButtonForActiveView(IPCNCButton button, int activeViewIndex)
        {
            switch (activeViewIndex)
            {
                case 0:
                    HandleMdiModeFPanelCommonButtons(button);
                    break;
                case 1:
                    HandleMdiModeFPanelCommonButtons(button);
                    break;
                case 2:
                    HandleMdiModeFPanelForGraphicsAndInfoView(button);
                    break;
                case 3:
                    HandleMdiModeFPanelForGraphicsFullScreenView(button);
                    break;
                case 4:
                    HandleMdiModeFPanelCommonButtons(button);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Common F-panel actions: 0 activate the block, 1 open cutting simulation, 3 graphics
        /// control or zero offsets, 4 tool editing, 5 view selection, 6 block correction. Whatever
        /// the view, the last button then closes the screen.
        /// </summary>
        private void HandleMdiModeFPanelCommonButtons(IPCNCButton button)
        {
            switch (button.Index)
            {
                case 0:
                    ActivateMDIBlock();
                    break;
                case 1:
                    // Type.GetType resolves the class by full name. The result is used only if it
                    // is really a CuttingSimulationScreen, which then receives the numbering flag
                    // and coordinate system.
                    BaseUserScreen sender = _ScreenManager.NewPersistentScreen(Type.GetType("PCNCUserScreens.CuttingSimulationScreen"), true);
                    if ((sender != null) && (sender is CuttingSimulationScreen))
                    {
                        (sender as CuttingSimulationScreen).SetStandardInfoViewSettings(this.ShowNumbers, false, this.currentCoordSystem);
                    }
                    break;
                case 3:
                    // On a graphic view this enters graphics control instead of opening the
                    // zero-offset screen.
                    if (_ScreenManager.ActiveView is IGraphicControl)
                    {
                        _GraphChangeParameters = true;
                        UpdatePanels();
                    }
                    else
                    {
                        _ScreenManager.NewPersistentScreen(Type.GetType("PCNCUserScreens.ZeroPointsOffsetScreen"), true);
                    }
                    break;
                case 4:
                    ScreenHelper.ShowActiveToolEditScreen(_Server, _ScreenManager.ActiveChannel);
                    break;
                case 5:
                    // Copies the active view's lines before view selection starts. The active view
                    // must implement IMDIModeView, because the cast is not checked here.
                    MdiStrings = (ActiveView as IMDIModeView).MdiStrings;
                    _SelectViewState = true;
                    UpdatePanels();
                    break;
                case 6:
                    if (ActiveView is IMDIModeView)
                    {
                        ((IMDIModeView)ActiveView).OnMDIBlockCorrection();
                    }
                    break;
            }

            // Checked after the switch, so the return button closes the screen whatever view is
            // active.
            if (button.Index == button.ParentPanel.Buttons.Length - 1)
            {
                Close();
            }
        }

        /// <summary>
        /// Common handling runs first. Pressing 1 then also clears this channel's motion graph, and
        /// pressing 3 makes sure graphics control is on and the panels are rebuilt.
        /// </summary>
        private void HandleMdiModeFPanelForGraphicsAndInfoView(IPCNCButton button)
        {
            HandleMdiModeFPanelCommonButtons(button);
            if (button.Index == 1)
            {
                ClearGraphics();
            }
            if (button.Index == 3)
            {
                _GraphChangeParameters = true;
                UpdatePanels();
            }
        }

        /// <summary>
        /// Same extra steps as the graphics-with-info view: clear on 1, and graphics control on 3.
        /// </summary>
        private void HandleMdiModeFPanelForGraphicsFullScreenView(IPCNCButton button)
        {
            HandleMdiModeFPanelCommonButtons(button);
            if (button.Index == 1)
            {
                ClearGraphics();
            }
            if (button.Index == 3)
            {
                _GraphChangeParameters = true;
                UpdatePanels();
            }
        }

        /// <summary>
        /// Views 0 and 2 also get the feed-unit button. Views 2 and 3 go through wrappers that
        /// reach the common S-panel actions.
        /// </summary>
        private void HandleMdiModeSPanelButtonForActiveView(IPCNCButton button, int activeViewIndex)
        {
            switch (activeViewIndex)
            {
                case 0:
                    HandleMdiModeSPanelCommonButtons(button);
                    HandleMdiModeSPanelRotateFeedrateButtons(button);
                    break;
                case 1:
                    HandleMdiModeSPanelCommonButtons(button);
                    break;
                case 2:
                    HandleMdiModeSPanelForGraphicsAndInfoView(button);
                    HandleMdiModeSPanelRotateFeedrateButtons(button);
                    break;
                case 3:
                    HandleMdiModeSPanelForGraphicsFullScreenView(button);
                    break;
                case 4:
                    HandleMdiModeSPanelCommonButtons(button);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reacts only to index 6. It rotates the feed unit and redraws, so the displays show the
        /// new unit.
        /// </summary>
        private void HandleMdiModeSPanelRotateFeedrateButtons(IPCNCButton button)
        {
            if (button.Index == 6)
            {
                RotateFeedrateUnits();
                UpdatePanels();
            }
        }

        /// <summary>
        /// Common S-panel actions, keyed by button index. Buttons not listed here, such as 5 and 6,
        /// do nothing in this method.
        /// </summary>
        private void HandleMdiModeSPanelCommonButtons(IPCNCButton button)
        {
            if (button.Index == 0)
            {
                // Only the active view is refreshed, and the method returns without rebuilding the
                // panels.
                ShowNumbers = !ShowNumbers;
                (ActiveView as IMDIModeView).UpdateView();
                return;
            }
            else if (button.Index == 1)
            {
                // All views are refreshed, and the panels are rebuilt because button 1's label
                // depends on this flag.
                ShowDistanceInsteadEndPosition = !ShowDistanceInsteadEndPosition;
                this.UpdateView();
                UpdatePanels();
            }
            else if (button.Index == 2)
            {
                // Flips inch/mm display in the shared layout settings, and the listeners are
                // notified so they redraw.
                _ScreenManager.SettingsContainer.LayoutSettings.UseImperialValues =
                    !_ScreenManager.SettingsContainer.LayoutSettings.UseImperialValues;
                _ScreenManager.SettingsContainer.FirePropertiesChanged();
                return;
            }
            else if (button.Index == 3)
            {
                // Cycles MCS → WCS → UCS → MCS. Any other value also goes back to MCS.
                if (currentCoordSystem == CoordinateSystemType.MCS)
                {
                    currentCoordSystem = CoordinateSystemType.WCS;
                }
                else if (currentCoordSystem == CoordinateSystemType.WCS)
                {
                    currentCoordSystem = CoordinateSystemType.UCS;
                }
                else
                {
                    currentCoordSystem = CoordinateSystemType.MCS;
                }

                foreach (ICommonControl Icc in _ScreenManager.ActiveScreenViews)
                {
                    if (Icc is IMDIModeView)
                    {
                        (Icc as IMDIModeView).CurrentCoordinateSystem = currentCoordSystem;
                    }
                }

                // Rebuilds the panels because buttons 4 and 5 are enabled only in UCS.
                UpdatePanels();
            }
            else if (button.Index == 4)
            {
                // Every MDI view, active or not, sets its user zero at the current position.
                foreach (ICommonControl Icc in _ScreenManager.ActiveScreenViews)
                {
                    if (Icc is IMDIModeView)
                    {
                        (Icc as IMDIModeView).SetUserZeroOffset();
                    }
                }
            }
            else if (button.Index == 7)
            {
                _ScreenManager.NewPersistentScreen(Type.GetType("PCNCUserScreens.MeasControlScreen"), true);
            }
        }

        private void HandleMdiModeSPanelForGraphicsAndInfoView(IPCNCButton button)
        {
            HandleMdiModeSPanelCommonButtons(button);
        }

        private void HandleMdiModeSPanelForGraphicsFullScreenView(IPCNCButton button)
        {
            HandleMdiModeSPanelCommonButtons(button);
        }

        /// <summary>
        /// Graphics-control F-panel. Button types are reset for all but the last button, the
        /// checkbox states mirror graphicControlState, Move is disabled while autoscaling, and
        /// button 6 offers to switch motion graphics on or off according to
        /// GraphMotionManager.Enable.
        /// </summary>
        private void PrepareMdiModeFPanelGraphicsControl(IPCNCPanel fPanel)
        {
            for (int i = 0; i < fPanel.Buttons.Length - 1; ++i)
            {
                fPanel.Buttons[i].ButtonType = PCNCButtonType.Button;
            }
            fPanel.Buttons[0].ButtonText = "Активировать блок";
            fPanel.Buttons[0].ButtonEnabled = _ScreenManager.ActiveChannel.Mode == ChannelModes.MDI &&
                  (_ScreenManager.ActiveChannel.State == ChannelStates.Ready ||
                  _ScreenManager.ActiveChannel.State == ChannelStates.ReadyForStart);
            fPanel.Buttons[1].ButtonText = "Очистить графику";
            fPanel.Buttons[2].ButtonText = "Выбор плоскости";
            fPanel.Buttons[2].ButtonType = PCNCButtonType.Checkbox;
            // Plane selection shows as checked in both the standard and the additional plane
            // sub-states.
            fPanel.Buttons[2].Checked = graphicControlState == GraphicMainPanelState.ChangeViewStandart ||
                graphicControlState == GraphicMainPanelState.ChangeViewAdditional;
            fPanel.Buttons[3].ButtonText = "Масштаб";
            fPanel.Buttons[3].ButtonType = PCNCButtonType.Checkbox;
            fPanel.Buttons[3].Checked = graphicControlState == GraphicMainPanelState.Scale;
            fPanel.Buttons[4].ButtonText = "Перемещение";
            fPanel.Buttons[4].ButtonType = PCNCButtonType.Checkbox;
            fPanel.Buttons[4].ButtonEnabled = !graphicScreenSettings.AutoScalling;
            fPanel.Buttons[4].Checked = graphicControlState == GraphicMainPanelState.Moving;
            fPanel.Buttons[5].ButtonText = "Отображать координаты";
            fPanel.Buttons[5].ButtonType = PCNCButtonType.Checkbox;
            fPanel.Buttons[5].Checked = plotterSettings.ShowCoordinatesNearMouse;
            fPanel.Buttons[6].ButtonText = Singleton<GraphMotionManager>.Instance.Enable ? "Отключить графику" : "Включить графику";
            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";
        }

        /// <summary>
        /// Buttons 2 to 4 toggle between their own sub-state and DefaultPanel. Pressing Scale while
        /// Moving goes straight to Scale. Buttons 5 and 6 flip global plot flags, and the return
        /// button leaves graphics mode.
        /// </summary>
        private void HandleMdiModeFPanelGraphicsControl(IPCNCButton button)
        {
            // The return button reaches the default case only because its index is above 6.
            // Leaving graphics mode also resets the sub-state to DefaultPanel.
            bool bExitButton = button.Index == button.ParentPanel.Buttons.Length - 1;
            switch (button.Index)
            {
                case 0:
                    ActivateMDIBlock();
                    break;
                case 1:
                    ClearGraphics();
                    break;
                case 2:
                    graphicControlState = graphicControlState == GraphicMainPanelState.ChangeViewStandart ? GraphicMainPanelState.DefaultPanel : GraphicMainPanelState.ChangeViewStandart;
                    break;
                case 3:
                    graphicControlState = graphicControlState == GraphicMainPanelState.Scale ? GraphicMainPanelState.DefaultPanel : GraphicMainPanelState.Scale;
                    break;
                case 4:
                    graphicControlState = graphicControlState == GraphicMainPanelState.Moving ? GraphicMainPanelState.DefaultPanel : GraphicMainPanelState.Moving;
                    break;
                case 5:
                    plotterSettings.ShowCoordinatesNearMouse = !plotterSettings.ShowCoordinatesNearMouse;
                    break;
                case 6:
                    Singleton<GraphMotionManager>.Instance.Enable = !Singleton<GraphMotionManager>.Instance.Enable;
                    break;
                default:
                    if (bExitButton)
                    {
                        _GraphChangeParameters = false;
                        graphicControlState = GraphicMainPanelState.DefaultPanel;
                    }
                    break;
            }
        }

        /// <summary>
        /// DefaultPanel is handled by UpdatePanels. A sub-state with no case here leaves the
        /// S-panel as the base layout made it.
        /// </summary>
        private void PrepareMdiModeSPanelGraphicsControl(IPCNCPanel sPanel)
        {
            switch (graphicControlState)
            {
                case GraphicMainPanelState.ChangeViewStandart:
                    PrepareMdiModeSPanelChangeStandartGraphView(sPanel);
                    break;
                case GraphicMainPanelState.ChangeViewAdditional:
                    PrepareChangeAdditionalViewGraphSPanel(sPanel);
                    break;
                case GraphicMainPanelState.Scale:
                    PrepareMdiModeSPanelScallingGraph(sPanel);
                    break;
                case GraphicMainPanelState.Moving:
                    PrepareMdiModeSPanelMovingGraph(sPanel);
                    break;
                case GraphicMainPanelState.SetAxis:
                    PrepareMdiModeSPanelSetAxisGraph(sPanel);
                    break;
            }
        }
        /// <summary>
        /// Each sub-state routes the press to its own handler.
        /// </summary>
        private void HandleMdiModeSPanelGraphicsMode(IPCNCButton button)
        {
            // DefaultPanel falls back to the normal S-panel actions. Any other unhandled sub-state
            // ignores the press.
            bool bExitButton = button.Index == button.ParentPanel.Buttons.Length - 1;
            switch (graphicControlState)
            {
                case GraphicMainPanelState.ChangeViewStandart:
                    HandleMdiModeSPanelChangeStandartGraphView(button.Index, bExitButton);
                    break;
                case GraphicMainPanelState.ChangeViewAdditional:
                    changeViewAdditionalSPanelClicked(button.Index, bExitButton);
                    break;
                case GraphicMainPanelState.Scale:
                    HandleMdiModeSPanelScallingGraph(button.Index, bExitButton);
                    break;
                case GraphicMainPanelState.Moving:
                    HandleMdiModeSPanelMovingGraph(button.Index, bExitButton);
                    break;
                case GraphicMainPanelState.SetAxis:
                    HandleMdiModeSPanelSetAxisGraph(button.Index, bExitButton);
                    break;
                case GraphicMainPanelState.DefaultPanel:
                    HandleMdiModeSPanelForGraphicsAndInfoView(button);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Standard planes as axis-index pairs (horizontal, vertical): XY = (0,1), ZX = (2,0), YZ =
        /// (1,2). A plane shows checked only when it is not in manual mode and both indices match.
        /// </summary>
        private void PrepareMdiModeSPanelChangeStandartGraphView(IPCNCPanel sPanel)
        {
            for (int i = 0; i < sPanel.Buttons.Length - 1; ++i)
            {
                sPanel.Buttons[i].ButtonType = PCNCButtonType.Button;
            }
            sPanel.Buttons[0].ButtonText = "XY";
            sPanel.Buttons[0].ButtonType = PCNCButtonType.Checkbox;
            sPanel.Buttons[0].Checked = !_GraphManualSelectAxis && plotterSettings.HorizontalAxisIndex == 0 && plotterSettings.VerticalAxisIndex == 1;
            sPanel.Buttons[1].ButtonText = "ZX";
            sPanel.Buttons[1].ButtonType = PCNCButtonType.Checkbox;
            sPanel.Buttons[1].Checked = !_GraphManualSelectAxis && plotterSettings.HorizontalAxisIndex == 2 && plotterSettings.VerticalAxisIndex == 0;
            sPanel.Buttons[2].ButtonText = "YZ";
            sPanel.Buttons[2].ButtonType = PCNCButtonType.Checkbox;
            sPanel.Buttons[2].Checked = !_GraphManualSelectAxis && plotterSettings.HorizontalAxisIndex == 1 && plotterSettings.VerticalAxisIndex == 2;
            sPanel.Buttons[3].ButtonText = "Назначенная плоскость";
            sPanel.Buttons[3].ButtonType = PCNCButtonType.Checkbox;
            sPanel.Buttons[3].Checked = _GraphManualSelectAxis;
            sPanel.Buttons[4].ButtonText = "Горизонтальная ось";
            sPanel.Buttons[4].ButtonType = PCNCButtonType.Button;
            sPanel.Buttons[4].ButtonEnabled = _GraphManualSelectAxis;
            sPanel.Buttons[5].ButtonText = "Вертикальная ось";
            sPanel.Buttons[5].ButtonType = PCNCButtonType.Button;
            sPanel.Buttons[5].ButtonEnabled = _GraphManualSelectAxis;
        }

        /// <summary>
        /// Presses 0 to 2 set a fixed plane, 3 applies the remembered manual axes, and 4 and 5 open
        /// axis selection. Every press, including unhandled ones, then renames the axes, redraws
        /// and rebuilds the panels.
        /// </summary>
        private void HandleMdiModeSPanelChangeStandartGraphView(int indexButton, bool bExitButton)
        {
            switch (indexButton)
            {
                case 0:
                    _GraphManualSelectAxis = false;
                    plotterSettings.HorizontalAxisIndex = 0;
                    plotterSettings.VerticalAxisIndex = 1;
                    break;
                case 1:
                    _GraphManualSelectAxis = false;
                    plotterSettings.HorizontalAxisIndex = 2;
                    plotterSettings.VerticalAxisIndex = 0;
                    break;
                case 2:
                    _GraphManualSelectAxis = false;
                    plotterSettings.HorizontalAxisIndex = 1;
                    plotterSettings.VerticalAxisIndex = 2;
                    break;
                case 3:
                    _GraphManualSelectAxis = true;
                    plotterSettings.HorizontalAxisIndex = indexHorizontalAxisInManualSelect;
                    plotterSettings.VerticalAxisIndex = indexVerticalAxisInManualSelect;
                    break;
                case 4:
                    graphicControlState = GraphicMainPanelState.SetAxis;
                    setAxisMode = SettingsAxisMode.Mode2D_HorizontalAxes;
                    break;
                case 5:
                    graphicControlState = GraphicMainPanelState.SetAxis;
                    setAxisMode = SettingsAxisMode.Mode2D_VerticalAxes;
                    break;
                default:
                    break;
            }
            updateAxesName();
            RefreshGraphics();
            UpdatePanels();
        }

        /// <summary>
        /// Lists up to seven axis names of the graphed channel as checkboxes. The axis being edited
        /// is checked, and the other axis's button is disabled so both cannot pick the same axis.
        /// </summary>
        private void PrepareMdiModeSPanelSetAxisGraph(IPCNCPanel sPanel)
        {
            for (int i = 0; i < sPanel.Buttons.Length - 1; ++i)
            {
                sPanel.Buttons[i].ButtonType = PCNCButtonType.Checkbox;
            }
            // Channel_ID is zero-based, which matches the list position used when the channel was
            // chosen.
            AbstractChannel activeChannel = _Server.EnabledChannelsList[graphicScreenSettings.Channel_ID];
            int axesCount = activeChannel.AxesListWithoutSpindles.Count;
            // A channel with nine axes shows only its first seven, because the last button is kept
            // for return.
            if (axesCount > 7)
            {
                axesCount = 7;
            }
            for (int i = 0; i < axesCount; i++)
            {
                sPanel.Buttons[i].ButtonText = activeChannel.AxesListWithoutSpindles[i].Name;
            }
            switch (setAxisMode)
            {
                case SettingsAxisMode.Mode2D_HorizontalAxes:
                    sPanel.Buttons[plotterSettings.HorizontalAxisIndex].Checked = true;
                    sPanel.Buttons[plotterSettings.VerticalAxisIndex].ButtonEnabled = false;
                    break;
                case SettingsAxisMode.Mode2D_VerticalAxes:
                    sPanel.Buttons[plotterSettings.VerticalAxisIndex].Checked = true;
                    sPanel.Buttons[plotterSettings.HorizontalAxisIndex].ButtonEnabled = false;
                    break;
                default:
                    break;
            }

            sPanel.Buttons[sPanel.Buttons.Length - 1].ButtonText = "Возврат";
        }

        /// <summary>
        /// Return goes back to the standard-plane panel without changes. Otherwise the pressed
        /// index becomes the remembered axis. For example, in horizontal mode pressing 2 stores 2,
        /// and if manual mode is on the plot's horizontal axis becomes axis 2.
        /// </summary>
        private void HandleMdiModeSPanelSetAxisGraph(int indexButton, bool bExitButton)
        {
            if (bExitButton)
            {
                graphicControlState = GraphicMainPanelState.ChangeViewStandart;
                return;
            }
            switch (setAxisMode)
            {
                case SettingsAxisMode.Mode2D_HorizontalAxes:
                    indexHorizontalAxisInManualSelect = indexButton;
                    if (_GraphManualSelectAxis)
                    {
                        plotterSettings.HorizontalAxisIndex = indexHorizontalAxisInManualSelect;
                    }
                    graphicControlState = GraphicMainPanelState.ChangeViewStandart;
                    break;
                case SettingsAxisMode.Mode2D_VerticalAxes:
                    indexVerticalAxisInManualSelect = indexButton;
                    if (_GraphManualSelectAxis)
                    {
                        plotterSettings.VerticalAxisIndex = indexVerticalAxisInManualSelect;
                    }
                    graphicControlState = GraphicMainPanelState.ChangeViewStandart;
                    break;
                default:
                    break;
            }
            updateAxesName();
            UpdatePanels();
        }

        /// <summary>
        /// Scale panel. Autoscale is a toggle, and while it is on every other scale button is
        /// disabled and unchecked. The 100% button is checked when the horizontal scale equals
        /// exactly 100.
        /// </summary>
        private void PrepareMdiModeSPanelScallingGraph(IPCNCPanel sPanel)
        {
            for (int i = 0; i < sPanel.Buttons.Length - 1; ++i)
            {
                sPanel.Buttons[i].ButtonType = PCNCButtonType.Button;
            }
            float maxScal = 100.0F;
            sPanel.Buttons[0].ButtonText = "Автомасштаб";
            sPanel.Buttons[1].ButtonText = "Увеличить";
            sPanel.Buttons[2].ButtonText = "Уменьшить";
            sPanel.Buttons[3].ButtonText = "Уменьшить в 2 раза";
            sPanel.Buttons[4].ButtonText = maxScal.ToString() + "%";
            sPanel.Buttons[5].ButtonText = "Увеличить в 2 раза";
            sPanel.Buttons[0].Checked = graphicScreenSettings.AutoScalling;
            sPanel.Buttons[1].ButtonEnabled = !graphicScreenSettings.AutoScalling;
            sPanel.Buttons[2].ButtonEnabled = !graphicScreenSettings.AutoScalling;
            sPanel.Buttons[3].ButtonEnabled = !graphicScreenSettings.AutoScalling;
            sPanel.Buttons[4].ButtonEnabled = !graphicScreenSettings.AutoScalling;
            sPanel.Buttons[5].ButtonEnabled = !graphicScreenSettings.AutoScalling;
            // Reads the scale through MainGraphicMotionControl, so the active view must be a
            // graphic view with a plotter.
            float graphPlotterScale = MainGraphicMotionControl.GraphPlotter.MainPlotter.PlotterScale.GetScaleAxis(GraphPlotter.DirectionAxis.Horizontal);
            if (graphPlotterScale.Equals(maxScal))
            {
                sPanel.Buttons[4].Checked = true;
            }

            if (graphicScreenSettings.AutoScalling)
            {
                sPanel.Buttons[1].Checked = false;
                sPanel.Buttons[2].Checked = false;
                sPanel.Buttons[4].Checked = false;
            }
        }

        /// <summary>
        /// Button 0 flips autoscale. The others call the plotter of the active graphic view and do
        /// nothing when there is none. OnSPanelButtonClicked rebuilds the panels afterwards.
        /// </summary>
        private void HandleMdiModeSPanelScallingGraph(int indexButton, bool bExitButton)
        {
            DravoTra.GraphicMotionControl graph = MainGraphicMotionControl;
            switch (indexButton)
            {
                case 0:
                    graphicScreenSettings.AutoScalling = !graphicScreenSettings.AutoScalling;
                    break;
                case 1:
                    if (graph != null)
                    {
                        graph.GraphPlotter.Increase();
                    }
                    break;
                case 2:
                    if (graph != null)
                    {
                        graph.GraphPlotter.Decrease();
                    }
                    break;
                case 3:
                    if (graph != null)
                    {
                        graph.GraphPlotter.DecreaseByTwo();
                    }
                    break;
                case 4:
                    if (graph != null)
                    {
                        graph.GraphPlotter.SetScale(100.0F);
                    }
                    break;
                case 5:
                    if (graph != null)
                    {
                        graph.GraphPlotter.IncreaseByTwo();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Places the standard arrow keys and enables buttons 1 to 4, which the moving handler maps
        /// to directions.
        /// </summary>
        private void PrepareMdiModeSPanelMovingGraph(IPCNCPanel sPanel)
        {
            for (int i = 0; i < sPanel.Buttons.Length - 1; ++i)
            {
                sPanel.Buttons[i].ButtonType = PCNCButtonType.Button;
            }
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Up, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Down, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Left, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Right, true);
            sPanel.Buttons[1].ButtonEnabled = true;
            sPanel.Buttons[2].ButtonEnabled = true;
            sPanel.Buttons[3].ButtonEnabled = true;
            sPanel.Buttons[4].ButtonEnabled = true;
        }

        /// <summary>
        /// Button 1 moves up, 2 right, 3 left and 4 down. This mapping must stay in line with where
        /// SetStandartSKey places each arrow. Without a graphic view, nothing moves.
        /// </summary>
        private void HandleMdiModeSPanelMovingGraph(int indexButton, bool bExitButton)
        {
            DravoTra.GraphicMotionControl graph = MainGraphicMotionControl;
            switch (indexButton)
            {
                case 1:
                    if (graph != null)
                    {
                        graph.GraphPlotter.MoveOneStep(GraphPlotter.MoveDirection.Up);
                    }
                    break;
                case 2:
                    if (graph != null)
                    {
                        graph.GraphPlotter.MoveOneStep(GraphPlotter.MoveDirection.Right);
                    }
                    break;
                case 3:
                    if (graph != null)
                    {
                        graph.GraphPlotter.MoveOneStep(GraphPlotter.MoveDirection.Left);
                    }
                    break;
                case 4:
                    if (graph != null)
                    {
                        graph.GraphPlotter.MoveOneStep(GraphPlotter.MoveDirection.Down);
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        #region Methods.EditControlsMethods


        /// <summary>
        /// Called by the editor when its text changes. The editor's lines become MdiStrings, and
        /// every active screen view gets the editor to refresh its text. A sender that is not an
        /// NcCodeEditor is ignored.
        /// </summary>
        public void SetTextChanged(Object sender)
        {
            NcCodeEditor edit = sender as NcCodeEditor;
            if (edit != null)
            {
                MdiStrings = edit.TextStringsForEdit;
                foreach (BaseUserScreen ucBase in _ScreenManager.ActiveScreenViews)
                {
                    (ucBase as IMDIModeView).UpdateTextForView(edit);
                }
            }
        }
        /// <summary>
        /// The remaining IEditorOwner members are empty, so caret moves and button locking have no
        /// effect on this screen.
        /// </summary>
        public void SetCaretPos(Point pos, int offset) { }
        public void SetCaretPos(Point pos, int offset, string find, string replace) { }
        public void LockUIButtons() { }
        public void UnlockUIButtons() { }

        #endregion

        #region Graphics

        /// <summary>
        /// Moves the graphics to the new channel number, then adds a plot-refresh handler on the
        /// new active channel.
        /// </summary>
        void _ScreenManager_ActiveChannelChanged(object sender, ActiveChannelChangedEventArgs e)
        {
            changeActiveChannelInGraphic(e.ActiveChannelNumber);
            Singleton<ScreenManager>.Instance.ActiveChannel.ChanStateChanged += new OnChangeChanState(ActiveChannelChanStateChanged);
            // Removing before adding leaves the new active channel with exactly one copy of each
            // handler, even if it was already subscribed.
            _ScreenManager.ActiveChannel.ChanModeChanged -= new OnChangeChanMode(ActiveChannel_ChanModeChanged);
            _ScreenManager.ActiveChannel.ChanStateChanged -= new OnChangeChanState(ActiveChannel_ChanStateChanged);
            _ScreenManager.ActiveChannel.ChanModeChanged += new OnChangeChanMode(ActiveChannel_ChanModeChanged);
            _ScreenManager.ActiveChannel.ChanStateChanged += new OnChangeChanState(ActiveChannel_ChanStateChanged);
        }

        /// <summary>
        /// Redraws the plots whenever the active channel's state changes.
        /// </summary>
        private void ActiveChannelChanStateChanged(object sender, ChangeChanStateEventArgs args)
        {
            RefreshGraphics();
        }

        /// <summary>
        /// Clears the stored motion graphic of the channel at zero-based Channel_ID.
        /// </summary>
        private void ClearGraphics()
        {
            Singleton<GraphMotionManager>.Instance.Clear(graphicScreenSettings.Channel_ID);
        }

        /// <summary>
        /// Takes a one-based channel number and resets the plane to XY (0,1) first. For example,
        /// number 2 selects EnabledChannelsList[1]. When that list is null, the previous channel is
        /// kept.
        /// </summary>
        private void changeActiveChannelInGraphic(int numberChannel)
        {
            plotterSettings.HorizontalAxisIndex = 0;
            plotterSettings.VerticalAxisIndex = 1;
            if (_Server.EnabledChannelsList != null)
            {
                graphicActiveChannel = _Server.EnabledChannelsList[numberChannel - 1];
            }
            changeActiveChannelInGraphic(graphicActiveChannel);
        }

        /// <summary>
        /// The channel number is stored minus one, so channel 1 becomes Channel_ID 0. Then the
        /// axes, plots, panels and graphic views are all updated.
        /// </summary>
        private void changeActiveChannelInGraphic(AbstractChannel channel)
        {
            graphicScreenSettings.Channel_ID = channel.Number - 1;
            updateAxesName();
            RefreshGraphics();
            UpdatePanels();
            foreach (BaseUserScreen ucBase in ScreenViews)
            {
                if (ucBase is IGraphicControl)
                {
                    (ucBase as IGraphicControl).SetGraphActiveChannel(channel);
                }
            }
        }

        /// <summary>
        /// Redraws by resizing the plotter of each graphic view. Views without a motion control are
        /// skipped.
        /// </summary>
        private void RefreshGraphics()
        {
            foreach (BaseUserScreen ucBase in ScreenViews)
            {
                if (ucBase is IGraphicControl)
                {
                    DravoTra.GraphicMotionControl graph = (ucBase as IGraphicControl).GraphicMotionControl;
                    if (graph != null)
                    {
                        graph.GraphPlotter.ResizePlotter();
                    }
                }
            }
        }

        /// <summary>
        /// An axis index at or beyond the channel's axis count is named '-'. For example, a channel
        /// with 2 axes and vertical index 2 gives '-'.
        /// </summary>
        void updateAxesName()
        {
            string nameHorizAxis = graphicActiveChannel.AxesListWithoutSpindles.Count > plotterSettings.HorizontalAxisIndex ?
                graphicActiveChannel.AxesListWithoutSpindles[plotterSettings.HorizontalAxisIndex].Name : "-";
            string nameVertAxis = graphicActiveChannel.AxesListWithoutSpindles.Count > plotterSettings.VerticalAxisIndex ?
                graphicActiveChannel.AxesListWithoutSpindles[plotterSettings.VerticalAxisIndex].Name : "-";
            plotterSettings.SetAxesNames(nameHorizAxis, nameVertAxis);
        }

        /// <summary>
        /// Reads the active view of whichever screen the manager reports as active, and returns
        /// null when that view is not graphic.
        /// </summary>
        public DravoTra.GraphicMotionControl MainGraphicMotionControl
        {
            get
            {
                if (_ScreenManager.ActiveScreen.ActiveView is IGraphicControl)
                    return (_ScreenManager.ActiveScreen.ActiveView as IGraphicControl).GraphicMotionControl;
                else return null;
            }
        }

        /// <summary>
        /// Additional-plane panel: three axis buttons in 3D, or horizontal and vertical buttons in
        /// 2D, plus return.
        /// </summary>
        private void PrepareChangeAdditionalViewGraphSPanel(IPCNCPanel sPanel)
        {
            sPanel.Buttons[0].ButtonType = PCNCButtonType.Checkbox;
            for (int i = 1; i < sPanel.Buttons.Length - 1; ++i)
            {
                sPanel.Buttons[i].ButtonType = PCNCButtonType.Button;
            }
            if (graphicScreenSettings.View3D)
            {
                sPanel.Buttons[0].ButtonText = "Ось 1";
                sPanel.Buttons[1].ButtonText = "Ось 2";
                sPanel.Buttons[2].ButtonText = "Ось 3";
            }
            else
            {
                sPanel.Buttons[0].ButtonText = "Горизонт-ная ось";
                sPanel.Buttons[1].ButtonText = "Вертикальная ось";
            }
            sPanel.Buttons[sPanel.Buttons.Length - 1].ButtonText = "Возврат";
        }

        /// <summary>
        /// Channel-selection panel. It lists up to seven channels by number and checks the one at
        /// Channel_ID.
        /// </summary>
        private void setChannelFPanel(IPCNCPanel sPanel)
        {
            for (int i = 0; i < sPanel.Buttons.Length - 1; ++i)
            {
                sPanel.Buttons[i].ButtonType = PCNCButtonType.Checkbox;
                sPanel.Buttons[i].Checked = false;
            }
            // The count comes from EnabledChannelsList, while the labels come from the server's
            // ChanList at the same positions.
            int activeChannelCount = _Server.EnabledChannelsList.Count;
            if (activeChannelCount > 7)
            {
                activeChannelCount = 7;
            }
            for (int i = 0; i < activeChannelCount; i++)
            {
                sPanel.Buttons[i].ButtonText = "Канал " + _ScreenManager.Server.ChanList.GetAt(i).Number.ToString();
            }
            sPanel.Buttons[sPanel.Buttons.Length - 1].ButtonText = "Возврат";
            sPanel.Buttons[graphicScreenSettings.Channel_ID].Checked = true;
        }

        /// <summary>
        /// Rotation panel with four directions and three step buttons. The step buttons are shown
        /// disabled.
        /// </summary>
        private void setRotateFPanel(IPCNCPanel sPanel)
        {
            for (int i = 0; i < sPanel.Buttons.Length - 1; ++i)
            {
                sPanel.Buttons[i].ButtonType = PCNCButtonType.Button;
            }
            sPanel.Buttons[0].ButtonText = "Вверх";
            sPanel.Buttons[1].ButtonText = "Вниз";
            sPanel.Buttons[2].ButtonText = "Влево";
            sPanel.Buttons[3].ButtonText = "Вправо";
            sPanel.Buttons[4].ButtonText = "Стандартный шаг";
            sPanel.Buttons[5].ButtonText = "Шаг больше";
            sPanel.Buttons[6].ButtonText = "Шаг меньше";
            sPanel.Buttons[sPanel.Buttons.Length - 1].ButtonText = "Возврат";
            sPanel.Buttons[4].ButtonEnabled = false;
            sPanel.Buttons[5].ButtonEnabled = false;
            sPanel.Buttons[6].ButtonEnabled = false;
        }

        /// <summary>
        /// Return restores graphicFPanelStateLast. Pressing a different channel converts the
        /// zero-based button index to a channel number: index 1 selects channel 2. Pressing the
        /// channel already shown does nothing.
        /// </summary>
        private void changeChannelSPanelClicked(int indexButton, bool bExitButton)
        {
            if (bExitButton)
            {
                graphicControlState = graphicFPanelStateLast;
                return;
            }
            if (graphicScreenSettings.Channel_ID != indexButton)
            {
                changeActiveChannelInGraphic(indexButton + 1);
            }
        }

        /// <summary>
        /// Buttons 0 to 2 open axis selection, with a 3D axis mode or with 2D horizontal or
        /// vertical. In 2D, button 2 opens axis selection without changing setAxisMode. Return goes
        /// back to the standard-plane sub-state.
        /// </summary>
        private void changeViewAdditionalSPanelClicked(int indexButton, bool bExitButton)
        {
            switch (indexButton)
            {
                case 0:
                    graphicControlState = GraphicMainPanelState.SetAxis;
                    if (graphicScreenSettings.View3D)
                    {
                        setAxisMode = SettingsAxisMode.Mode3D_1;
                    }
                    else
                    {
                        setAxisMode = SettingsAxisMode.Mode2D_HorizontalAxes;
                    }
                    break;
                case 1:
                    graphicControlState = GraphicMainPanelState.SetAxis;
                    if (graphicScreenSettings.View3D)
                    {
                        setAxisMode = SettingsAxisMode.Mode3D_2;
                    }
                    else
                    {
                        setAxisMode = SettingsAxisMode.Mode2D_VerticalAxes;
                    }
                    break;
                case 2:
                    graphicControlState = GraphicMainPanelState.SetAxis;
                    if (graphicScreenSettings.View3D)
                    {
                        setAxisMode = SettingsAxisMode.Mode3D_3;
                    }
                    break;
                default:
                    if (bExitButton)
                    {
                        graphicControlState = GraphicMainPanelState.ChangeViewStandart;
                    }
                    break;
            }
        }

        /// <summary>
        /// Each direction or step button only shows a message box with its own label. Return
        /// switches to the Trajectory sub-state.
        /// </summary>
        private void rotateSPanelClicked(int indexButton, bool bExitButton)
        {
            switch (indexButton)
            {
                case 0:
                    PCNCMessageBox.Show("Вверх");
                    break;
                case 1:
                    PCNCMessageBox.Show("Вниз");
                    break;
                case 2:
                    PCNCMessageBox.Show("Влево");
                    break;
                case 3:
                    PCNCMessageBox.Show("Вправо");
                    break;
                case 4:
                    PCNCMessageBox.Show("Стандартный шаг");
                    break;
                case 5:
                    PCNCMessageBox.Show("Шаг больше");
                    break;
                case 6:
                    PCNCMessageBox.Show("Шаг меньше");
                    break;
                default:
                    if (bExitButton)
                    {
                        graphicControlState = GraphicMainPanelState.Trajectory;
                    }
                    break;
            }
        }
        #endregion
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Releases the designer container when one exists, then lets the base dispose the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: no auto-scaling, double-buffered drawing, and a 531×385 default size,
        /// applied between suspended and resumed layout.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.DoubleBuffered = true;
            this.Name = "MDIModeScreen";
            this.Size = new System.Drawing.Size(531, 385);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
