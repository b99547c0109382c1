/*
 * Runs the automatic-mode screen of the CNC terminal. It hosts five switchable views and fills and
 * reacts to the F and S soft-key panels. Every click goes through OnFPanelButtonClicked or
 * OnSPanelButtonClicked, which branch on two flags, _GraphChangeParameters (graphics control) and
 * _SelectViewState (view picker), and otherwise dispatch by ActiveViewIndex; UpdatePanels uses the
 * same branching to relabel the buttons. In graphics mode a second state, graphicControlState,
 * picks the S-panel page for planes, axes, scale and panning, all writing into the shared
 * plotterSettings. OnNcDataUpdate caches the active channel's mode and state into change flags,
 * which OnGuiUpdate later consumes to move the graphic channel, redraw panels and set the
 * search-time help text.
 */
using GraphPlotter;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using MainNcControlHelper = EvvaVo.MainNcControlHelper;

namespace PCNCUserScreens
{
    /// <summary>
    /// ReceiveFile is handed to the FileScreen opened from F button 0 as its file callback, which
    /// is how this screen takes part as a file receiver.
    /// </summary>
    public class AutoModeScreen : PcNcTerminalCommon.BaseMainScreen, PcNcTerminalCommon.IFileReceiverScreen
    {
        /// <summary>
        /// Signature of LoadFile; ReceiveFile calls it through Invoke, so it runs synchronously on
        /// the caller's thread.
        /// </summary>
        internal delegate void LoadFileDlg(EvvaVo.FileData file);
        /// <summary>
        /// Signature of PrepareScreen, which InitControl starts asynchronously with BeginInvoke.
        /// </summary>
        private delegate void PrepareScreenDlg();

        #region Variables

        /// <summary>
        /// Layout that view 0 was built for; UpdateInterfaceSettings compares it with the stored
        /// layout setting to decide whether view 0 must be rebuilt.
        /// </summary>
        protected PcNcTerminalCommon.PCNCLayout _Layout;
        /// <summary>
        /// While true, OnFPanelButtonClicked returns at once and ignores every F-panel button.
        /// </summary>
        public bool IsFileScreenActive;
        /// <summary>
        /// Toggled by S button 1, and by F button 3 in the standard view. It selects the S button 1
        /// label and is passed on to CuttingSimulationScreen.
        /// </summary>
        public bool ShowDistanceInsteadEndPosition;
        /// <summary>
        /// State of the numbering checkbox on S button 0, flipped there and also passed to
        /// CuttingSimulationScreen.
        /// </summary>
        public bool ShowNumbers;
        /// <summary>
        /// True while the F panel shows the view picker. F button 5 sets it, and the very next F
        /// click clears it, whichever button that click was.
        /// </summary>
        protected bool _SelectViewState;

        /// <summary>
        /// True while the F and S panels show graphics controls. It takes priority over
        /// _SelectViewState both in UpdatePanels and in the click handlers. F button 2 sets it in
        /// the two graphics views; the graphics F panel's exit button clears it.
        /// </summary>
        private bool _GraphChangeParameters;
        /// <summary>
        /// Axis indices remembered for the assigned (manual) plane, defaulting to 0 and 1. The axis
        /// picker updates them even while manual mode is off, and S button 3 applies them when it
        /// turns manual mode on.
        /// </summary>
        private int indexHorizontalAxisInManualSelect;
        private int indexVerticalAxisInManualSelect;
        /// <summary>
        /// Wraps plotterSettings. Its Channel_ID is the 0-based graphic channel, and its flags
        /// drive auto scaling and the trajectory checkboxes.
        /// </summary>
        private GraphicScreenSettings graphicScreenSettings;
        /// <summary>
        /// Shared plot settings; the plane, axis and scale handlers write HorizontalAxisIndex and
        /// VerticalAxisIndex here.
        /// </summary>
        private PlotterSettings plotterSettings;
        /// <summary>
        /// Selects which graphics S-panel page is shown while _GraphChangeParameters is true;
        /// DefaultPanel falls back to the active view's normal S panel.
        /// </summary>
        private GraphicMainPanelState graphicControlState;
        /// <summary>
        /// State that the channel page's exit button returns to.
        /// </summary>
        private GraphicMainPanelState graphicFPanelStateLast;
        /// <summary>
        /// True when the plot uses the manually chosen axes rather than one of graphPlanes. While
        /// it is true, the plane checkboxes are all unchecked.
        /// </summary>
        private bool _GraphManualSelectAxis;
        /// <summary>
        /// Axis that the SetAxis page edits; it is always set together with graphicControlState =
        /// SetAxis.
        /// </summary>
        private SettingsAxisMode setAxisMode;
        /// <summary>
        /// Holds up to three axis pairs built by createPlanesForGraph from the graphic channel's
        /// axes; they are shown as S buttons 0 to 2 on the plane page.
        /// </summary>
        protected List<GraphicsPlane> graphPlanes = new List<GraphicsPlane>();
        /// <summary>
        /// Channel whose axes build and name the planes; it must be non-null before
        /// createPlanesForGraph or updateAxesName runs.
        /// </summary>
        private EvvaVo.AbstractChannel graphicActiveChannel;
        /// <summary>
        /// Coordinate system shown by all views. S button 3 cycles it, and every show resets it to
        /// WCS.
        /// </summary>
        protected EvvaVo.CoordinateSystemType currentCoordSystem;

        #endregion

        /// <summary>
        /// InitGraphicSettings runs before the five views below are added, so its loops over
        /// ScreenViews do not reach them; InitControl initializes the views later.
        /// </summary>
        public AutoModeScreen()
        {
            IsFileScreenActive = false;
            ShowDistanceInsteadEndPosition = false;
            ShowNumbers = true;
            _SelectViewState = false;
            _GraphChangeParameters = false;
            indexHorizontalAxisInManualSelect = 0;
            indexVerticalAxisInManualSelect = 1;
            graphicScreenSettings = null;
            plotterSettings = null;
            graphicControlState = GraphicMainPanelState.DefaultPanel;
            graphicFPanelStateLast = GraphicMainPanelState.DefaultPanel;
            _GraphManualSelectAxis = false;
            setAxisMode = SettingsAxisMode.None;
            graphicActiveChannel = null;

            InitializeComponent();

            // Needs _ScreenManager.ActiveChannel to be non-null, because the planes and axis names
            // are built from its axes and its Number sets Channel_ID.
            InitGraphicSettings();

            _Layout = EvvaVo.Singleton<PcNcTerminalCommon.SettingsContainer>.Instance.LayoutSettings.PCNCLayout;
            PcNcTerminalCommon.PCNCAutoModeView mainView = EvvaVo.Singleton<PcNcTerminalCommon.SettingsContainer>.Instance.LayoutSettings.PCNCAutoModeInitialView;

            PcNcTerminalCommon.BaseUserScreen view;
            // The standard layout uses AutoMode_tuners for view 0 and any other layout uses
            // AutoModeTurners2; UpdateInterfaceSettings repeats this choice when the layout
            // changes.
            if (_Layout == PcNcTerminalCommon.PCNCLayout.Standard)
            {
                view = new PCNCUserScreens.AutoModeViews.AutoMode_tuners();
            }
            else
            {
                view = new PCNCUserScreens.AutoMode.AutoModeTurners2();
            }
            // The add order fixes the view indices used by every panel switch: 0 standard, 1
            // large, 2 graphics and info, 3 full-screen graphics, 4 two-channel. The view picker's
            // button indices follow the same order.
            ScreenViews.Add(view);
            ScreenViews.Add(new PCNCUserScreens.AutoModeViews.AutoMode_GOST());
            ScreenViews.Add(new PCNCUserScreens.AutoModeViews.AutoMode_GraphicAndInfo());
            ScreenViews.Add(new PCNCUserScreens.AutoModeViews.AutoMode_GraphicFull());
            ScreenViews.Add(new PCNCUserScreens.AutoModeViews.AutoMode_Split());

            // Every view is cast to IAutoModeView here and in the other loops; a view that does
            // not implement it would throw InvalidCastException.
            currentCoordSystem = EvvaVo.CoordinateSystemType.WCS;
            foreach (var item in ScreenViews)
            {
                ((IAutoModeView)item).CurrentCoordinateSystem = currentCoordSystem;
            }

            StandartLastButton = false;
        }

        public PlotterSettings GraphPlotterSettings
        {
            get
            {
                return plotterSettings;
            }
            set
            { plotterSettings = value; }
        }

        #region Graphics

        /// <summary>
        /// Builds the graph state in dependency order: plot settings, then the active channel, then
        /// the wrapper, planes, default plane and axis names. Each step reads what the previous one
        /// set.
        /// </summary>
        private void InitGraphicSettings()
        {
            plotterSettings = new PlotterSettings();
            plotterSettings.PlotterType = PlotterType.Motion2D;
            plotterSettings.ScopeGraph = ScopeGraph.FullGraph;
            graphicActiveChannel = this._ScreenManager.ActiveChannel;
            // Every stored graph starts inactive and black; CountGraphics comes from the shared
            // GraphMotionManager.
            for (int i = 0; i < EvvaVo.Singleton<PcNcTerminalCommon.GraphMotionManager>.Instance.DataStorage.CountGraphics; i++)
            {
                plotterSettings.GetGraphSettings(i).Active = false;
                Color someColor = Color.Black;
                plotterSettings.GetGraphSettings(i).ColorGraphic = someColor;
            }


            graphicScreenSettings = new GraphicScreenSettings(plotterSettings);
            graphicControlState = GraphicMainPanelState.DefaultPanel;
            createPlanesForGraph();
            setDefaultGraphPlane();
            updateAxesName();

            // The argument is a channel object, so this resolves to the AbstractChannel overload.
            // That overload sets Channel_ID, refreshes the plots and informs the graphic views,
            // without building the planes a second time.
            changeActiveChannelInGraphic(this._ScreenManager.ActiveChannel);
        }

        #endregion

        #region MainHandlers

        /// <summary>
        /// When started from InitControl this body runs on a thread-pool thread, so anything added
        /// here must not touch controls directly.
        /// </summary>
        private void PrepareScreen()
        {
        }

        /// <summary>
        /// Initializes every view with this screen as owner and reapplies the coordinate system,
        /// then resets the search-tracking state used by WatchChannelSearchMode. It returns NoError
        /// whatever base.InitControl returned.
        /// </summary>
        public override EvvaVo.ErrorCodes InitControl(EvvaVo.AbstractServer server, bool activate)
        {
            base.InitControl(server, activate);
            foreach (var item in ScreenViews)
            {
                ((IAutoModeView)item).InitControl(this._Server, true, this);
                ((IAutoModeView)item).CurrentCoordinateSystem = currentCoordSystem;
            }
            new PrepareScreenDlg(this.PrepareScreen).BeginInvoke(null, null);
            // Start with no search in progress, so the next Search state is treated as a search
            // start.
            _bInSearchState = false;
            _channelSearchData = new EvvaVo.ChannelSearchData_t();
            return EvvaVo.ErrorCodes.NoError;
        }

        #endregion

        #region FPanel

        /// <summary>
        /// The first five buttons name the views in ScreenViews order, and the last one returns.
        /// The two-channel choice needs more than one enabled channel. The current view's button is
        /// checked, so activeViewIndex must be below Buttons.Length.
        /// </summary>
        private void PrepareSelectViewStateFPanel(PcNcTerminalCommon.IPCNCPanel fPanel)
        {
            int activeViewIndex = base.ActiveViewIndex;
            fPanel.Buttons[0].ButtonText = "Стандарт";
            fPanel.Buttons[1].ButtonText = "Укрупнённый";
            fPanel.Buttons[2].ButtonText = "Графика";
            fPanel.Buttons[3].ButtonText = "Полноэкранная графика";
            fPanel.Buttons[4].ButtonText = "2-х канальный";
            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";
            fPanel.Buttons[4].ButtonEnabled = this._Server.EnabledChannelsList.Count > 1;
            fPanel.Buttons[activeViewIndex].Checked = true;
        }

        /// <summary>
        /// The last button only redraws the panels; the caller has already cleared
        /// _SelectViewState, so this brings back the normal panels. Any other index goes to
        /// ChangeView as a view index, e.g. button 3 selects full-screen graphics.
        /// </summary>
        private void HandleSelectViewStateFPanelButton(PcNcTerminalCommon.IPCNCButton button)
        {
            if (button.Index == button.ParentPanel.Buttons.Length - 1)
            {
                base.UpdatePanels();
                return;
            }
            int view = button.Index;
            this._ScreenManager.ChangeView(view);
        }

        /// <summary>
        /// Applies only to the normal F panel: the last button leaves two-channel status-bar mode
        /// and closes the screen. It returns true so that no view handler runs.
        /// </summary>
        private bool HandleBackButton(PcNcTerminalCommon.IPCNCButton button)
        {
            if (button.Index == button.ParentPanel.Buttons.Length - 1)
            {
                this._ScreenManager.StatusBarControl.TwoChannelsMode = false;
                Close();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Indices outside 0 to 4 leave the F panel as base.UpdatePanels filled it.
        /// </summary>
        private void PrepareAutoModeFPanelForActiveView(PcNcTerminalCommon.IPCNCPanel fPanel, int activeViewIndex)
        {
            switch (activeViewIndex)
            {
                case 0:
                    PrepareAutoModeFPanelForStandardView(fPanel);
                    break;
                case 1:
                    PrepareAutoModeFPanelForLargeView(fPanel);
                    break;
                case 2:
                    PrepareAutoModeFPanelForGraphicsAndInfoView(fPanel);
                    break;
                case 3:
                    PrepareAutoModeFPanelForGraphicsFullScreenView(fPanel);
                    break;
                case 4:
                    PrepareAutoModeFPanelForTwoChannelView(fPanel);
                    break;
            }
        }

        /// <summary>
        /// Shared labels for every normal F panel; button 2 is left to the per-view methods.
        /// Program selection is enabled only while the cached _active_channel_mode is Auto, so it
        /// follows OnNcDataUpdate. Start-from-block reads the live channel and needs both Auto mode
        /// and ReadyForStart, so it is disabled while a program runs.
        /// </summary>
        private void PrepareAutoModeFPanelCommonButtons(PcNcTerminalCommon.IPCNCPanel fPanel)
        {
            fPanel.Buttons[0].ButtonText = _Resources.GetString("SelectProgram");
            fPanel.Buttons[0].ButtonEnabled = this._active_channel_mode == EvvaVo.ChannelModes.Auto;
            fPanel.Buttons[1].ButtonText = "3D визуализация\nобработки";
            fPanel.Buttons[3].ButtonText = "Смещения нуля";
            fPanel.Buttons[4].ButtonText = "Коррекция инструмента";
            fPanel.Buttons[5].ButtonText = "Смена экрана";
            fPanel.Buttons[6].ButtonText = "Запуск с определённого кадра";
            fPanel.Buttons[6].ButtonEnabled = 
                this._ScreenManager.ActiveChannel.Mode ==
                EvvaVo.ChannelModes.Auto &&
                this._ScreenManager.ActiveChannel.State ==
                EvvaVo.ChannelStates.ReadyForStart;
            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";
        }

        /// <summary>
        /// The two-channel view adds channel selection on button 2, handled in
        /// HandleAutoModeFPanelForTwoChannelView.
        /// </summary>
        private void PrepareAutoModeFPanelForTwoChannelView(PcNcTerminalCommon.IPCNCPanel fPanel)
        {
            PrepareAutoModeFPanelCommonButtons(fPanel);
            fPanel.Buttons[2].ButtonText = "Выбор каналов";
            fPanel.Buttons[1].ButtonText = "3D визуализация\nобработки";
        }

        /// <summary>
        /// Button 2 opens the graphics control panels; the graphics-and-info view below sets the
        /// same labels.
        /// </summary>
        private void PrepareAutoModeFPanelForGraphicsFullScreenView(PcNcTerminalCommon.IPCNCPanel fPanel)
        {
            PrepareAutoModeFPanelCommonButtons(fPanel);
            fPanel.Buttons[3].ButtonText = "Смещения нуля";
            fPanel.Buttons[2].ButtonText = "Управление графикой";
            fPanel.Buttons[1].ButtonText = "3D визуализация\nобработки";
        }

        private void PrepareAutoModeFPanelForGraphicsAndInfoView(PcNcTerminalCommon.IPCNCPanel fPanel)
        {
            PrepareAutoModeFPanelCommonButtons(fPanel);
            fPanel.Buttons[3].ButtonText = "Смещения нуля";
            fPanel.Buttons[2].ButtonText = "Управление графикой";
            fPanel.Buttons[1].ButtonText = "3D визуализация\nобработки";
        }

        private void PrepareAutoModeFPanelForLargeView(PcNcTerminalCommon.IPCNCPanel fPanel)
        {
            PrepareAutoModeFPanelCommonButtons(fPanel);
        }

        /// <summary>
        /// The standard view has no button 2 label of its own; its handler adds a second action to
        /// button 3.
        /// </summary>
        private void PrepareAutoModeFPanelForStandardView(PcNcTerminalCommon.IPCNCPanel fPanel)
        {
            PrepareAutoModeFPanelCommonButtons(fPanel);
        }

        #endregion

        #region SPanel

        /// <summary>
        /// Uses the same index-to-view mapping as the F-panel switch; other indices leave the S
        /// panel untouched.
        /// </summary>
        private void PrepareAutoModeSPanelForActiveView(PcNcTerminalCommon.IPCNCPanel sPanel, int activeViewIndex)
        {
            switch (activeViewIndex)
            {
                case 0:
                    PrepareAutoModeSPanelForStandardView(sPanel);
                    break;
                case 1:
                    PrepareAutoModeSPanelForLargeView(sPanel);
                    break;
                case 2:
                    PrepareAutoModeSPanelForGraphicsAndInfoView(sPanel);
                    break;
                case 3:
                    PrepareAutoModeSPanelForGraphicsFullScreenView(sPanel);
                    break;
                case 4:
                    PrepareAutoModeSPanelForTwoChannelView(sPanel);
                    break;
            }
        }

        private void PrepareAutoModeSPanelForStandardView(PcNcTerminalCommon.IPCNCPanel sPanel)
        {
            PrepareAutoModeSPanelCommonButtons(sPanel);
            PrepareAutoModeSPanelMeasures(sPanel);
        }

        /// <summary>
        /// Same as the standard S panel except button 1 (remaining distance or end position), which
        /// the large view blanks and disables.
        /// </summary>
        private void PrepareAutoModeSPanelForLargeView(PcNcTerminalCommon.IPCNCPanel sPanel)
        {
            PrepareAutoModeSPanelCommonButtons(sPanel);
            PrepareAutoModeSPanelMeasures(sPanel);
            sPanel.Buttons[1].ButtonText = "";
            sPanel.Buttons[1].ButtonEnabled = false;
        }

        private void PrepareAutoModeSPanelForGraphicsAndInfoView(PcNcTerminalCommon.IPCNCPanel sPanel)
        {
            PrepareAutoModeSPanelCommonButtons(sPanel);
            PrepareAutoModeSPanelMeasures(sPanel);
        }


        /// <summary>
        /// Button 7 opens MeasControlScreen through HandleAutoModeSPanelMeasurements.
        /// </summary>
        private void PrepareAutoModeSPanelMeasures(PcNcTerminalCommon.IPCNCPanel sPanel)
        {
            sPanel.Buttons[7].ButtonText = "Измерения...";
        }

        /// <summary>
        /// The full-screen graphics view skips the common S buttons; it sets only the mm/inch
        /// label, disabled, and the measurements button.
        /// </summary>
        private void PrepareAutoModeSPanelForGraphicsFullScreenView(PcNcTerminalCommon.IPCNCPanel sPanel)
        {
            sPanel.Buttons[2].ButtonText = "мм / дюйм";
            sPanel.Buttons[2].ButtonEnabled = false;
            PrepareAutoModeSPanelMeasures(sPanel);
        }

        /// <summary>
        /// Button 7 switches the active channel between the two selected channels. The other
        /// channel is ch2 when ch1 is active and ch1 otherwise; e.g. with selected channels 2 and 3
        /// and channel 3 active, channel 2 is offered. The button is disabled if that slot is null.
        /// SelectedChannels needs at least two entries.
        /// </summary>
        private void PrepareAutoModeSPanelForTwoChannelView(PcNcTerminalCommon.IPCNCPanel sPanel)
        {
            PrepareAutoModeSPanelCommonButtons(sPanel);

            EvvaVo.AbstractChannel ch1, ch2;
            ch1 = this._ScreenManager.SelectedChannels[0];
            ch2 = this._ScreenManager.SelectedChannels[1];

            EvvaVo.AbstractChannel inactive = this._ScreenManager.ActiveChannel == ch1 ? ch2 : ch1;

            sPanel.Buttons[7].ButtonText = "Смена активного канала";
            sPanel.Buttons[7].ButtonEnabled = inactive != null;
        }

        /// <summary>
        /// Button 1's label names the mode that a press switches to: it reads "show end position"
        /// while remaining distances are shown. Buttons 4 (set zero here) and 5 are enabled only in
        /// UCS, so S button 3 must redraw the panels after it cycles the system.
        /// </summary>
        private void PrepareAutoModeSPanelCommonButtons(PcNcTerminalCommon.IPCNCPanel sPanel)
        {
            sPanel.Buttons[0].ButtonType = PcNcTerminalCommon.PCNCButtonType.Checkbox;
            sPanel.Buttons[0].ButtonText = "Нумерация";
            sPanel.Buttons[0].Checked = ShowNumbers;
            sPanel.Buttons[1].ButtonText = ShowDistanceInsteadEndPosition ? "Показывать кон. позицию" : "Показывать остаток пути";
            sPanel.Buttons[1].ButtonEnabled = true;
            sPanel.Buttons[2].ButtonText = "мм / дюйм";
            sPanel.Buttons[3].ButtonText = "Сменить систему координат";
            sPanel.Buttons[4].ButtonText = "Установить\n\"0\" в текущей\nпозиции";
            sPanel.Buttons[5].ButtonText = "Привязка...";
            if (currentCoordSystem == EvvaVo.CoordinateSystemType.UCS)
            {
                sPanel.Buttons[4].ButtonEnabled = true;
                sPanel.Buttons[5].ButtonEnabled = true;
            }
            else
            {
                sPanel.Buttons[4].ButtonEnabled = false;
                sPanel.Buttons[5].ButtonEnabled = false;
            }
            sPanel.Buttons[6].ButtonText = "Сменить\nединицы\nподачи";
        }

        /// <summary>
        /// Sends an F click in the normal state to the view's handler; each of those handlers runs
        /// the common handler first.
        /// </summary>
        private void HandleAutoModeFPanelButtonForActiveView(PcNcTerminalCommon.IPCNCButton button, int activeViewIndex)
        {
            switch (activeViewIndex)
            {
                case 0:
                    HandleAutoModeFPanelForStandardView(button);
                    break;
                case 1:
                    HandleAutoModeFPanelForLargeView(button);
                    break;
                case 2:
                    HandleAutoModeFPanelForGraphicsAndInfoView(button);
                    break;
                case 3:
                    HandleAutoModeFPanelForGraphicsFullScreenView(button);
                    break;
                case 4:
                    HandleAutoModeFPanelForTwoChannelView(button);
                    break;
            }
        }

        /// <summary>
        /// Actions for the F buttons shared by all views; the views add their own handling for
        /// buttons 2 and 3 after this returns. The last button never reaches here, because
        /// HandleBackButton consumes it.
        /// </summary>
        private void HandleAutoModeFPanelCommonButtons(PcNcTerminalCommon.IPCNCButton button)
        {
            switch (button.Index)
            {
                case 0:
                    {
                        // The file screen is given ReceiveFile as its callback, and ReceiveFile
                        // loads the chosen file into the active channel.
                        FileScreen fScr = (FileScreen)_ScreenManager.NewPersistentScreen(System.Type.GetType("PCNCUserScreens.FileScreen"), true);
                        fScr._DlgFileData = new PcNcTerminalCommon.DlgFileDataCallback(this.ReceiveFile);
                        break;
                    }
                case 1:
                    {
                        // Copies the numbering, distance and coordinate-system choices, so the
                        // simulation shows the same info layout as this screen.
                        PcNcTerminalCommon.BaseUserScreen screen = _ScreenManager.NewPersistentScreen(System.Type.GetType("PCNCUserScreens.CuttingSimulationScreen"), true);
                        if (screen != null && (screen is CuttingSimulationScreen))
                        {
                            ((CuttingSimulationScreen)screen).SetStandardInfoViewSettings(ShowNumbers, ShowDistanceInsteadEndPosition, currentCoordSystem);
                        }
                        break;
                    }
                // Button 2 is view-specific; the graphics and two-channel handlers give it its
                // action.
                case 2:
                    {
                        break;
                    }
                case 3:
                    {
                        _ScreenManager.NewPersistentScreen(System.Type.GetType("PCNCUserScreens.ZeroPointsOffsetScreen"), true);
                        break;
                    }
                case 4:
                    {
                        PCNCUserScreens.ScreenHelper.ShowActiveToolEditScreen(this._Server, this._ScreenManager.ActiveChannel);
                        break;
                    }
                case 5:
                    {
                        // Switches the F panel to the view picker; the next F click handles the
                        // choice and clears the flag.
                        _SelectViewState = true;
                        base.UpdatePanels();
                        break;
                    }

                case 6:
                    {
                        // An empty file name means no loaded program, so nothing opens. Otherwise
                        // the file is looked up, and NCStartPosSelectScreen.ShouldOpen decides
                        // whether the start-position screen applies to it.
                        string fname = this._ScreenManager.ActiveChannel.FilePosition.Filename;
                        if (!string.IsNullOrEmpty(fname))
                        {
                            // Сначала проверяем тип файла.
                            EvvaVo.FileData fd;
                            this._Server.FileManager.FindNcFile(fname, out fd);
                            if (NCStartPosSelectScreen.ShouldOpen(fd))
                            {
                                PcNcTerminalCommon.BaseUserScreen screen = _ScreenManager.NewPersistentScreen(System.Type.GetType("PCNCUserScreens.NCStartPosSelectScreen"), true);
                                if (screen != null && (screen is NCStartPosSelectScreen))
                                {
                                    ((screen as NCStartPosSelectScreen)).SetActiveProgFromChannel(this._ScreenManager.ActiveChannel);
                                }
                            }
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Button 3 goes through the common handler first. It then also flips
        /// ShowDistanceInsteadEndPosition and the shared ShowActualValues setting, and redraws the
        /// views and panels.
        /// </summary>
        private void HandleAutoModeFPanelForStandardView(PcNcTerminalCommon.IPCNCButton button)
        {
            HandleAutoModeFPanelCommonButtons(button);
            if (button.Index == 3)
            {
                ShowDistanceInsteadEndPosition = !ShowDistanceInsteadEndPosition;
                _ScreenManager.SettingsContainer.LayoutSettings.ShowActualValues = !_ScreenManager.SettingsContainer.LayoutSettings.ShowActualValues;
                UpdateView();
                base.UpdatePanels();
            }
        }

        private void HandleAutoModeFPanelForLargeView(PcNcTerminalCommon.IPCNCButton button)
        {
            HandleAutoModeFPanelCommonButtons(button);
        }

        /// <summary>
        /// Button 2 enters graphics control; the F and S panels switch to the graphics pages on the
        /// redraw that follows.
        /// </summary>
        private void HandleAutoModeFPanelForGraphicsAndInfoView(PcNcTerminalCommon.IPCNCButton button)
        {
            HandleAutoModeFPanelCommonButtons(button);
            if (button.Index == 2)
            {
                _GraphChangeParameters = true;
                base.UpdatePanels();
            }
        }

        private void HandleAutoModeFPanelForGraphicsFullScreenView(PcNcTerminalCommon.IPCNCButton button)
        {
            HandleAutoModeFPanelCommonButtons(button);

            if (button.Index == 2)
            {
                _GraphChangeParameters = true;
                base.UpdatePanels();
            }
        }

        /// <summary>
        /// Each press creates a new channel selection dialog, initializes it with the server and
        /// shows it.
        /// </summary>
        private void HandleAutoModeFPanelForTwoChannelView(PcNcTerminalCommon.IPCNCButton button)
        {
            HandleAutoModeFPanelCommonButtons(button);
            if (button.Index == 2)
            {
                ChannelsSelectDialogScreen ds = new ChannelsSelectDialogScreen();
                ((PcNcTerminalCommon.BaseUserControl)ds).InitControl(_Server, true);                
                ds.Show();
            }
        }

        /// <summary>
        /// S clicks outside graphics mode come here; indices outside 0 to 4 are ignored.
        /// </summary>
        private void HandleAutoModeSPanelButtonForActiveView(PcNcTerminalCommon.IPCNCButton button, int activeViewIndex)
        {
            switch (activeViewIndex)
            {
                case 0:
                    HandleAutoModeSPanelForStandardView(button);
                    break;
                case 1:
                    HandleAutoModeSPanelForLargeView(button);
                    break;
                case 2:
                    HandleAutoModeSPanelForGraphicsAndInfoView(button);
                    break;
                case 3:
                    HandleAutoModeSPanelForGraphicsFullScreenView(button);
                    break;
                case 4:
                    HandleAutoModeSPanelForTwoChannelView(button);
                    break;
            }
        }

        private void HandleAutoModeSPanelMeasurements(PcNcTerminalCommon.IPCNCButton button)
        {
            if (button.Index == 7)
            {
                PcNcTerminalCommon.BaseUserScreen screen = _ScreenManager.NewPersistentScreen(System.Type.GetType("PCNCUserScreens.MeasControlScreen"), true);
            }
        }

        private void HandleAutoModeSPanelCommonButtons(PcNcTerminalCommon.IPCNCButton button)
        {
            int buttonIndex = button.Index;
            switch (buttonIndex)
            {
                case 0:
                    {
                        ShowNumbers = !ShowNumbers;
                        UpdateView();
                        break;
                    }
                case 1:
                    {
                        // The panels are redrawn as well, because button 1's label depends on this
                        // flag.
                        ShowDistanceInsteadEndPosition = !ShowDistanceInsteadEndPosition;
                        UpdateView();
                        base.UpdatePanels();
                        break;
                    }
                case 2:
                    {
                        // mm/inch is a global layout setting; FirePropertiesChanged lets listeners
                        // of the settings container pick up the change.
                        _ScreenManager.SettingsContainer.LayoutSettings.UseImperialValues = !_ScreenManager.SettingsContainer.LayoutSettings.UseImperialValues;
                        _ScreenManager.SettingsContainer.FirePropertiesChanged();
                        break;
                    }
                case 3:
                    {
                        // смена система координат
                        if (currentCoordSystem == EvvaVo.CoordinateSystemType.WCS)
                        {
                            // The cycle is WCS → MCS → UCS → WCS; the else branch sends every
                            // other value, UCS included, back to WCS.
                            currentCoordSystem = EvvaVo.CoordinateSystemType.MCS;
                        }
                        else if (currentCoordSystem == EvvaVo.CoordinateSystemType.MCS)
                        {
                            currentCoordSystem = EvvaVo.CoordinateSystemType.UCS;
                        }
                        else
                        {
                            currentCoordSystem = EvvaVo.CoordinateSystemType.WCS;
                        }
                        foreach (var item in this.ScreenViews)
                        {
                            ((IAutoModeView)item).CurrentCoordinateSystem = currentCoordSystem;
                        }
                        // Buttons 4 and 5 are enabled only in UCS, so the panels are rebuilt after
                        // the change.
                        base.UpdatePanels();
                        break;
                    }
                // Each view records its own zero offset at the current position; this screen keeps
                // no offset itself.
                case 4:
                    {
                        // Установка нуля в текущей позиции                        
                        foreach (var item in this.ScreenViews)
                        {
                            ((IAutoModeView)item).SetUserZeroOffset();
                        }                        
                        break;
                    }
                case 6:
                    {
                        // Смена единицы подачи
                        RotateFeedrateUnits();
                        break;
                    }
                case 5:
                    {
                        break;
                    }                    
            }
        }

        /// <summary>
        /// Cycles the feed units MM_Per_Minute → MM_Per_Turn → MM_Per_Tooth → MM_Per_Minute; any
        /// other value resets to per minute. The value lives on the ScreenManager singleton, and
        /// FirePropertiesChanged then notifies listeners of the settings container.
        /// </summary>
        private void RotateFeedrateUnits()
        {
            if (EvvaVo.Singleton<PcNcTerminalCommon.ScreenManager>.Instance.feedUnitsType == EvvaVo.FeedUnitsType.MM_Per_Minute)
            {
                EvvaVo.Singleton<PcNcTerminalCommon.ScreenManager>.Instance.feedUnitsType = EvvaVo.FeedUnitsType.MM_Per_Turn;
            }
            else if (EvvaVo.Singleton<PcNcTerminalCommon.ScreenManager>.Instance.feedUnitsType == EvvaVo.FeedUnitsType.MM_Per_Turn)
            {
                EvvaVo.Singleton<PcNcTerminalCommon.ScreenManager>.Instance.feedUnitsType = EvvaVo.FeedUnitsType.MM_Per_Tooth;
            }
            else
            {
                EvvaVo.Singleton<PcNcTerminalCommon.ScreenManager>.Instance.feedUnitsType = EvvaVo.FeedUnitsType.MM_Per_Minute;
            }
            _ScreenManager.SettingsContainer.FirePropertiesChanged();
        }

        /// <summary>
        /// The standard, large and both graphics views share the same S handling: common buttons
        /// first, then button 7 for measurements.
        /// </summary>
        private void HandleAutoModeSPanelForStandardView(PcNcTerminalCommon.IPCNCButton button)
        {
            HandleAutoModeSPanelCommonButtons(button);
            HandleAutoModeSPanelMeasurements(button);
        }

        private void HandleAutoModeSPanelForLargeView(PcNcTerminalCommon.IPCNCButton button)
        {
            HandleAutoModeSPanelCommonButtons(button);
            HandleAutoModeSPanelMeasurements(button);
        }

        private void HandleAutoModeSPanelForGraphicsAndInfoView(PcNcTerminalCommon.IPCNCButton button)
        {
            HandleAutoModeSPanelCommonButtons(button);
            HandleAutoModeSPanelMeasurements(button);
        }

        private void HandleAutoModeSPanelForGraphicsFullScreenView(PcNcTerminalCommon.IPCNCButton button)
        {
            HandleAutoModeSPanelCommonButtons(button);
            HandleAutoModeSPanelMeasurements(button);
        }

        /// <summary>
        /// The two-channel view puts channel switching on button 7 instead of measurements.
        /// </summary>
        private void HandleAutoModeSPanelForTwoChannelView(PcNcTerminalCommon.IPCNCButton button)
        {
            HandleAutoModeSPanelCommonButtons(button);

            if (button.Index == 7)
            {
                // Смена предполагает смену того канала, который считается активным.
                EvvaVo.AbstractChannel ch1, ch2;
                ch1 = this._ScreenManager.SelectedChannels[0];
                ch2 = this._ScreenManager.SelectedChannels[1];

                EvvaVo.AbstractChannel inactive = this._ScreenManager.ActiveChannel == ch1 ? ch2 : ch1;

                // Both the screen manager and the server's NC panel are pointed at the other
                // channel.
                this._ScreenManager.ActiveChannel = inactive;
                this._Server.NcPanelActChannel = inactive;

                // Writes ch1 and ch2 back into their own slots, so the selected pair keeps its
                // order and only the active channel changes.
                this._ScreenManager.SelectedChannels[0] = ch1;
                this._ScreenManager.SelectedChannels[1] = ch2;

                // The views redraw now. OnNcDataUpdate picks up the new active channel on its next
                // run, and OnGuiUpdate then moves the graphic to it.
                this.UpdateView();
            }
        }

        // - - - - - - - - - Graphics - - - - - - -
        private void PrepareAutoModeFPanelGraphicsControl(PcNcTerminalCommon.IPCNCPanel fPanel)
        {
            // Graphics F panel: every button but the last is first reset to a plain button.
            // Buttons 2 to 5 then become checkboxes that mirror graphicControlState and the
            // plotter options.
            for (int i = 0; i < fPanel.Buttons.Length - 1; i++)
            {
                fPanel.Buttons[i].ButtonType = PcNcTerminalCommon.PCNCButtonType.Button;
            }
            fPanel.Buttons[1].ButtonText = "Очистить графику";
            fPanel.Buttons[2].ButtonText = "Выбор плоскости";
            fPanel.Buttons[2].ButtonType = PcNcTerminalCommon.PCNCButtonType.Checkbox;
            // Checked while either plane-selection page is open.
            fPanel.Buttons[2].Checked = graphicControlState == GraphicMainPanelState.ChangeViewStandart || graphicControlState == GraphicMainPanelState.ChangeViewAdditional;

            fPanel.Buttons[3].ButtonText = "Масштаб";
            fPanel.Buttons[3].ButtonType = PcNcTerminalCommon.PCNCButtonType.Checkbox;
            fPanel.Buttons[3].Checked = graphicControlState == GraphicMainPanelState.Scale;

            fPanel.Buttons[4].ButtonText = "Перемещение изображения";
            fPanel.Buttons[4].ButtonType = PcNcTerminalCommon.PCNCButtonType.Checkbox;
            // Panning is disabled while auto scaling is on, matching the scale page, where the
            // manual buttons are also disabled.
            fPanel.Buttons[4].ButtonEnabled = !graphicScreenSettings.AutoScalling;
            fPanel.Buttons[4].Checked = graphicControlState == GraphicMainPanelState.Moving;

            fPanel.Buttons[5].ButtonText = "Отображать координаты";
            fPanel.Buttons[5].ButtonType = PcNcTerminalCommon.PCNCButtonType.Checkbox;
            fPanel.Buttons[5].Checked = plotterSettings.ShowCoordinatesNearMouse;

            // The label names the action: it reads "disable graphics" while the global
            // GraphMotionManager is enabled.
            fPanel.Buttons[6].ButtonText = EvvaVo.Singleton<PcNcTerminalCommon.GraphMotionManager>.Instance.Enable ? "Отключить графику" : "Включить графику";
            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";
        }

        /// <summary>
        /// Buttons 2 to 4 toggle between their own page and DefaultPanel. Pressing one while
        /// another page is open switches straight to it; e.g. Scale followed by button 4 gives
        /// Moving. The caller redraws the panels afterwards.
        /// </summary>
        private void HandleAutoModeFPanelGraphicsControl(PcNcTerminalCommon.IPCNCButton button)
        {
            bool bExitButton = button.Index == (button.ParentPanel.Buttons.Length - 1);
            switch (button.Index)
            {
                // Clears the stored motion graph of the current graphic channel.
                case 1:
                    ClearGraphics();
                    break;
                case 2:
                    // change view
                    if (graphicControlState == GraphicMainPanelState.ChangeViewStandart)
                    {
                        graphicControlState = GraphicMainPanelState.DefaultPanel;
                    }
                    else
                    {
                        graphicControlState = GraphicMainPanelState.ChangeViewStandart;
                    }
                    break;
                case 3:
                    // scale
                    if (graphicControlState == GraphicMainPanelState.Scale)
                    {
                        graphicControlState = GraphicMainPanelState.DefaultPanel;
                    }
                    else
                    {
                        graphicControlState = GraphicMainPanelState.Scale;
                    }
                    break;
                case 4:
                    if (graphicControlState == GraphicMainPanelState.Moving)
                    {
                        graphicControlState = GraphicMainPanelState.DefaultPanel;
                    }
                    else
                    {
                        graphicControlState = GraphicMainPanelState.Moving;
                    }
                    break;

                case 5:
                    plotterSettings.ShowCoordinatesNearMouse = !plotterSettings.ShowCoordinatesNearMouse;
                    break;
                case 6:
                    // A global switch on the GraphMotionManager singleton, shared by all screens
                    // rather than set per screen.
                    EvvaVo.Singleton<PcNcTerminalCommon.GraphMotionManager>.Instance.Enable = !EvvaVo.Singleton<PcNcTerminalCommon.GraphMotionManager>.Instance.Enable;
                    break;
                default:
                    // Only the last button leaves graphics mode; button 0 and any other unlisted
                    // index do nothing.
                    if (bExitButton)
                    {
                        _GraphChangeParameters = false;
                        graphicControlState = GraphicMainPanelState.DefaultPanel;
                    }
                    break;
            }
        }

        /// <summary>
        /// The Rotate and DefaultPanel pages set nothing here; UpdatePanels calls this only for
        /// states other than DefaultPanel.
        /// </summary>
        private void PrepareAutoModeSPanelGraphicsControl(PcNcTerminalCommon.IPCNCPanel sPanel)
        {
            switch (graphicControlState)
            {
                case GraphicMainPanelState.ChangeViewStandart:
                    PrepareAutoModeSPanelChangeStandartGraphView(sPanel);
                    break;
                case GraphicMainPanelState.ChangeViewAdditional:
                    PrepareChangeAdditionalViewGraphSPanel(sPanel);
                    break;
                case GraphicMainPanelState.Scale:
                    PrepareAutoModeSPanelScallingGraph(sPanel);
                    break;
                case GraphicMainPanelState.Moving:
                    PrepareAutoModeSPanelMovingGraph(sPanel);
                    break;
                case GraphicMainPanelState.SetAxis:
                    PrepareAutoModeSPanelSetAxisGraph(sPanel);
                    break;
                case GraphicMainPanelState.Rotate:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Routes an S click by graphics page. DefaultPanel uses the graphics-and-info view's
        /// normal handling whatever view is active. bExitButton is true for the panel's last
        /// button. OnSPanelButtonClicked redraws the panels after this returns.
        /// </summary>
        private void HandleAutoModeSPanelGraphicsMode(PcNcTerminalCommon.IPCNCButton button)
        {
            bool bExitButton = button.Index == (button.ParentPanel.Buttons.Length - 1);
            switch (graphicControlState)
            {
                case GraphicMainPanelState.ChangeViewStandart:
                    HandleAutoModeSPanelChangeStandartGraphView(button.Index, bExitButton);
                    break;
                case GraphicMainPanelState.ChangeViewAdditional:
                    changeViewAdditionalSPanelClicked(button.Index, bExitButton);
                    break;
                case GraphicMainPanelState.Scale:
                    HandleAutoModeSPanelScallingGraph(button.Index, bExitButton);
                    break;
                case GraphicMainPanelState.Moving:
                    HandleAutoModeSPanelMovingGraph(button.Index, bExitButton);
                    break;
                case GraphicMainPanelState.SetAxis:
                    HandleAutoModeSPanelSetAxisGraph(button.Index, bExitButton);
                    break;
                case GraphicMainPanelState.DefaultPanel:
                    HandleAutoModeSPanelForGraphicsAndInfoView(button);
                    break;
                case GraphicMainPanelState.GraphParameters:
                    // do nothing                
                    break;
                case GraphicMainPanelState.Trajectory:
                    // do nothing                
                    break;
                case GraphicMainPanelState.ChangeChannel:
                    // do nothing                
                    break;
                case GraphicMainPanelState.Rotate:
                    // do nothing                
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Plane page: buttons 0 to 2 show the built planes as checkboxes. A plane is checked when
        /// the plot's axes equal it and manual mode is off, and missing planes are disabled. The
        /// manual-plane button and its two axis buttons need three planes, that is, three or more
        /// axes, and the axis buttons work only while manual mode is on.
        /// </summary>
        private void PrepareAutoModeSPanelChangeStandartGraphView(PcNcTerminalCommon.IPCNCPanel sPanel)
        {
            for (int i = 0; i < sPanel.Buttons.Length - 1; i++)
            {
                sPanel.Buttons[i].ButtonType = PcNcTerminalCommon.PCNCButtonType.Button;
            }

            for (int i = 0; i < 3; i++)
            {
                if (graphPlanes.Count > i)
                {
                    if (graphPlanes[i] != null)
                    {
                        sPanel.Buttons[i].ButtonText = graphPlanes[i].namePlane;
                        sPanel.Buttons[i].ButtonEnabled = true;
                        sPanel.Buttons[i].ButtonType = PcNcTerminalCommon.PCNCButtonType.Checkbox;
                        sPanel.Buttons[i].Checked = !_GraphManualSelectAxis && plotterSettings.HorizontalAxisIndex == graphPlanes[i].indexAxisHorizontal && plotterSettings.VerticalAxisIndex == graphPlanes[i].indexAxisVertical;
                    }
                    else
                    {
                        sPanel.Buttons[i].ButtonEnabled = false;
                    }
                }
                else
                {
                    sPanel.Buttons[i].ButtonEnabled = false;
                }
            }

            if (graphPlanes.Count > 2)
            {
                sPanel.Buttons[3].ButtonText = "Назначенная плоскость";
                sPanel.Buttons[3].ButtonType = PcNcTerminalCommon.PCNCButtonType.Checkbox;
                sPanel.Buttons[3].Checked = _GraphManualSelectAxis;
                sPanel.Buttons[3].ButtonEnabled = true;
            }
            else
            {
                sPanel.Buttons[3].ButtonEnabled = false;
            }

            if (graphPlanes.Count > 2)
            {
                sPanel.Buttons[4].ButtonText = "Горизонтальная ось";
                sPanel.Buttons[4].ButtonType = PcNcTerminalCommon.PCNCButtonType.Button;
                sPanel.Buttons[4].ButtonEnabled = _GraphManualSelectAxis;
            }
            else
            {
                sPanel.Buttons[4].ButtonEnabled = false;
            }

            if (graphPlanes.Count > 2)
            {
                sPanel.Buttons[5].ButtonText = "Вертикальная ось";
                sPanel.Buttons[5].ButtonType = PcNcTerminalCommon.PCNCButtonType.Button;
                sPanel.Buttons[5].ButtonEnabled = _GraphManualSelectAxis;
            }
            else
            {
                sPanel.Buttons[5].ButtonEnabled = false;
            }

            // The trajectory checkboxes mirror the graphicScreenSettings flags but are created
            // disabled.
            sPanel.Buttons[6].ButtonText = "Реальная траектория";
            sPanel.Buttons[6].ButtonType = PcNcTerminalCommon.PCNCButtonType.Checkbox;
            sPanel.Buttons[6].Checked = graphicScreenSettings.ShowCurGraph;
            sPanel.Buttons[6].ButtonEnabled = false;
            sPanel.Buttons[7].ButtonText = "Рассчитанная траектория";
            sPanel.Buttons[7].ButtonType = PcNcTerminalCommon.PCNCButtonType.Checkbox;
            sPanel.Buttons[7].Checked = graphicScreenSettings.ShowCmdGraph;
            sPanel.Buttons[7].ButtonEnabled = false;
        }

        /// <summary>
        /// Buttons 0 to 2 apply a plane and leave manual mode. They index graphPlanes directly, so
        /// they rely on the prepare step disabling buttons past graphPlanes.Count. Button 3 applies
        /// the remembered manual axes, and buttons 4 and 5 open the axis picker. Axis names, plots
        /// and panels are refreshed after every press, exit included.
        /// </summary>
        private void HandleAutoModeSPanelChangeStandartGraphView(int indexButton, bool bExitButton)
        {
            switch (indexButton)
            {
                case 0:
                    if (graphPlanes[0] != null)
                    {
                        _GraphManualSelectAxis = false;
                        plotterSettings.HorizontalAxisIndex = graphPlanes[0].indexAxisHorizontal;
                        plotterSettings.VerticalAxisIndex = graphPlanes[0].indexAxisVertical;
                    }
                    break;
                case 1:
                    if (graphPlanes[1] != null)
                    {
                        _GraphManualSelectAxis = false;
                        plotterSettings.HorizontalAxisIndex = graphPlanes[1].indexAxisHorizontal;
                        plotterSettings.VerticalAxisIndex = graphPlanes[1].indexAxisVertical;
                    }
                    break;
                case 2:
                    if (graphPlanes[2] != null)
                    {
                        _GraphManualSelectAxis = false;
                        plotterSettings.HorizontalAxisIndex = graphPlanes[2].indexAxisHorizontal;
                        plotterSettings.VerticalAxisIndex = graphPlanes[2].indexAxisVertical;
                    }
                    break;
                // With the default remembered indices this plots axis 0 horizontally against axis
                // 1 vertically.
                case 3:
                    _GraphManualSelectAxis = true;
                    plotterSettings.HorizontalAxisIndex = indexHorizontalAxisInManualSelect;
                    plotterSettings.VerticalAxisIndex = indexVerticalAxisInManualSelect;
                    break;
                case 4:
                    //horizontal axis
                    graphicControlState = GraphicMainPanelState.SetAxis;
                    setAxisMode = SettingsAxisMode.Mode2D_HorizontalAxes;
                    break;
                case 5:
                    //Vertical axis
                    graphicControlState = GraphicMainPanelState.SetAxis;
                    setAxisMode = SettingsAxisMode.Mode2D_VerticalAxes;
                    break;
                case 6:
                    graphicScreenSettings.ShowCurGraph = !graphicScreenSettings.ShowCurGraph;
                    break;
                case 7:
                    graphicScreenSettings.ShowCmdGraph = !graphicScreenSettings.ShowCmdGraph;
                    break;
            }
            updateAxesName();
            RefreshGraphics();
            base.UpdatePanels();
        }

        /// <summary>
        /// Axis picker: labels up to seven buttons with axis names of the graphic channel, taken
        /// from EnabledChannelsList at Channel_ID. The axis being edited is checked and the other
        /// plot axis is disabled, so both cannot be the same axis; e.g. editing horizontal with
        /// indices 0 and 1 checks button 0 and disables button 1. Both indices must be below
        /// Buttons.Length.
        /// </summary>
        private void PrepareAutoModeSPanelSetAxisGraph(PcNcTerminalCommon.IPCNCPanel sPanel)
        {
            for (int i = 0; i < sPanel.Buttons.Length - 1; i++)
            {
                sPanel.Buttons[i].ButtonType = PcNcTerminalCommon.PCNCButtonType.Checkbox;
            }
            EvvaVo.AbstractChannel actChannel = this._Server.EnabledChannelsList[graphicScreenSettings.Channel_ID];
            int numButtons = actChannel.AxesListWithoutSpindles.Count;
            if (numButtons > 7)
            {
                numButtons = 7;
            }

            for (int i = 0; i < numButtons; i++)
            {
                sPanel.Buttons[i].ButtonText = actChannel.AxesListWithoutSpindles[i].Name;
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

            }
            sPanel.Buttons[sPanel.Buttons.Length - 1].ButtonText = "Возврат";
        }

        /// <summary>
        /// Exit returns to the plane page without changing any axis. Otherwise the pressed index
        /// becomes the remembered manual axis; it reaches the plot only if manual mode is on, and
        /// otherwise waits for S button 3. The 3D axis modes fall to the default case and only
        /// refresh the axis names.
        /// </summary>
        private void HandleAutoModeSPanelSetAxisGraph(int indexButton, bool bExitButton)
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

                    //change axis in current graph
                    if (_GraphManualSelectAxis)
                    {
                        plotterSettings.HorizontalAxisIndex = indexHorizontalAxisInManualSelect;
                    }
                    graphicControlState = GraphicMainPanelState.ChangeViewStandart;
                    break;
                case SettingsAxisMode.Mode2D_VerticalAxes:
                    indexVerticalAxisInManualSelect = indexButton;

                    //change axis in current graph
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
            base.UpdatePanels();
        }

        /// <summary>
        /// Scale page: button 4 resets the scale to 100% and is checked when the horizontal scale
        /// already equals 100. With auto scaling on, all manual buttons are disabled and unchecked.
        /// It reads the plotter through MainGraphicMotionControl, so the active screen's view must
        /// be a graphic view when this runs.
        /// </summary>
        private void PrepareAutoModeSPanelScallingGraph(PcNcTerminalCommon.IPCNCPanel sPanel)
        {
            for (int i = 0; i < sPanel.Buttons.Length - 1; i++)
            {
                sPanel.Buttons[i].ButtonType = PcNcTerminalCommon.PCNCButtonType.Button;
            }

            float currentScale = 100f;
            sPanel.Buttons[0].ButtonText = "Автомасштаб";
            sPanel.Buttons[1].ButtonText = "Увеличить";
            sPanel.Buttons[2].ButtonText = "Уменьшить";
            sPanel.Buttons[3].ButtonText = "Уменьшить в 2 раза";
            sPanel.Buttons[4].ButtonText = currentScale.ToString() + "%";
            sPanel.Buttons[5].ButtonText = "Увеличить в 2 раза";

            sPanel.Buttons[0].Checked = graphicScreenSettings.AutoScalling;

            sPanel.Buttons[1].ButtonEnabled = !graphicScreenSettings.AutoScalling;
            sPanel.Buttons[2].ButtonEnabled = !graphicScreenSettings.AutoScalling;
            sPanel.Buttons[3].ButtonEnabled = !graphicScreenSettings.AutoScalling;
            sPanel.Buttons[4].ButtonEnabled = !graphicScreenSettings.AutoScalling;
            sPanel.Buttons[5].ButtonEnabled = !graphicScreenSettings.AutoScalling;

            float scaleTxt = MainGraphicMotionControl.GraphPlotter.MainPlotter.PlotterScale.GetScaleAxis(DirectionAxis.Horizontal);
            if (scaleTxt.Equals(currentScale))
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
        /// The buttons act on the plotter of the active view. When that view is not graphic,
        /// MainGraphicMotionControl is null and every button except auto scaling does nothing.
        /// </summary>
        private void HandleAutoModeSPanelScallingGraph(int indexButton, bool bExitButton)
        {
            DravoTra.GraphicMotionControl graphMoveConrol = MainGraphicMotionControl;
            switch (indexButton)
            {
                case 0:
                    graphicScreenSettings.AutoScalling = !graphicScreenSettings.AutoScalling;
                    break;
                case 1:
                    if (graphMoveConrol != null)
                    {
                        graphMoveConrol.GraphPlotter.Increase();
                    }
                    break;
                case 2:
                    if (graphMoveConrol != null)
                    {
                        graphMoveConrol.GraphPlotter.Decrease();
                    }
                    break;
                case 3:
                    if (graphMoveConrol != null)
                    {
                        graphMoveConrol.GraphPlotter.DecreaseByTwo();
                    }
                    break;
                case 4:
                    if (graphMoveConrol != null)
                    {
                        graphMoveConrol.GraphPlotter.SetScale(100);
                    }
                    break;
                case 5:
                    if (graphMoveConrol != null)
                    {
                        graphMoveConrol.GraphPlotter.IncreaseByTwo();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Places the four arrow keys with ButtonHelpers and enables buttons 1 to 4. The handler
        /// expects 1 up, 2 down, 3 right and 4 left, so these positions must agree with where
        /// SetStandartSKey puts the keys.
        /// </summary>
        private void PrepareAutoModeSPanelMovingGraph(PcNcTerminalCommon.IPCNCPanel sPanel)
        {
            for (int i = 0; i < sPanel.Buttons.Length - 1; i++)
            {
                sPanel.Buttons[i].ButtonType = PcNcTerminalCommon.PCNCButtonType.Button;
            }

            PcNcTerminalCommon.ButtonHelpers.SetStandartSKey(sPanel, EvvaVo.StandartSKeys.Left, true);
            PcNcTerminalCommon.ButtonHelpers.SetStandartSKey(sPanel, EvvaVo.StandartSKeys.Right, true);
            PcNcTerminalCommon.ButtonHelpers.SetStandartSKey(sPanel, EvvaVo.StandartSKeys.Up, true);
            PcNcTerminalCommon.ButtonHelpers.SetStandartSKey(sPanel, EvvaVo.StandartSKeys.Down, true);

            sPanel.Buttons[1].ButtonEnabled = true;
            sPanel.Buttons[2].ButtonEnabled = true;
            sPanel.Buttons[3].ButtonEnabled = true;
            sPanel.Buttons[4].ButtonEnabled = true;
        }

        /// <summary>
        /// Each press moves the image one step in the arrow's direction; without a graphic view it
        /// does nothing.
        /// </summary>
        private void HandleAutoModeSPanelMovingGraph(int indexButton, bool bExitButton)
        {
            DravoTra.GraphicMotionControl graphMoveConrol = MainGraphicMotionControl;
            switch (indexButton)
            {
                case 1:
                    if (graphMoveConrol != null)
                    {
                        graphMoveConrol.GraphPlotter.MoveOneStep(MoveDirection.Up);
                    }
                    break;
                case 2:
                    if (graphMoveConrol != null)
                    {
                        graphMoveConrol.GraphPlotter.MoveOneStep(MoveDirection.Down);
                    }
                    break;
                case 3:
                    if (graphMoveConrol != null)
                    {
                        graphMoveConrol.GraphPlotter.MoveOneStep(MoveDirection.Right);
                    }
                    break;
                case 4:
                    if (graphMoveConrol != null)
                    {
                        graphMoveConrol.GraphPlotter.MoveOneStep(MoveDirection.Left);
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region OnControlEvents

        /// <summary>
        /// Rebuilds the F and S panels after base fills them, with the same priority as the click
        /// handlers: graphics control first, then the view picker, then the active view's normal
        /// panels. In graphics mode with DefaultPanel the S panel stays the view's normal one; in
        /// picker mode only the F panel changes.
        /// </summary>
        public override void UpdatePanels(PcNcTerminalCommon.IPCNCPanel fPanel, PcNcTerminalCommon.IPCNCPanel mPanel, PcNcTerminalCommon.IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);
            if (_GraphChangeParameters)
            {
                PrepareAutoModeFPanelGraphicsControl(fPanel);
                if (graphicControlState != GraphicMainPanelState.DefaultPanel)
                {
                    PrepareAutoModeSPanelGraphicsControl(sPanel);
                }
                else
                {
                    PrepareAutoModeSPanelForActiveView(sPanel, base.ActiveViewIndex);
                }
            }
            else if (_SelectViewState)
            {
                PrepareSelectViewStateFPanel(fPanel);
            }
            else
            {
                PrepareAutoModeFPanelForActiveView(fPanel, base.ActiveViewIndex);
                PrepareAutoModeSPanelForActiveView(sPanel, base.ActiveViewIndex);
            }
        }

        /// <summary>
        /// F clicks are ignored while the file-screen flag is set. In graphics mode the panels are
        /// redrawn after each press. In picker mode the flag is cleared before the click is
        /// handled, so any press ends the picker. Otherwise the last button closes the screen and
        /// the others go to the view handler.
        /// </summary>
        public override void OnFPanelButtonClicked(PcNcTerminalCommon.IPCNCButton button)
        {
            if (IsFileScreenActive)
                return;
            if (_GraphChangeParameters)
            {
                HandleAutoModeFPanelGraphicsControl(button);
                base.UpdatePanels();
            }
            else if (_SelectViewState)
            {
                _SelectViewState = false;
                HandleSelectViewStateFPanelButton(button);
            }
            else
            {
                if (HandleBackButton(button))
                {
                    return;
                }
                HandleAutoModeFPanelButtonForActiveView(button, base.ActiveViewIndex);
            }
        }

        /// <summary>
        /// S clicks have no file-screen or picker check; in graphics mode a panel redraw follows
        /// every page handler.
        /// </summary>
        public override void OnSPanelButtonClicked(PcNcTerminalCommon.IPCNCButton button)
        {
            if (_GraphChangeParameters)
            {
                HandleAutoModeSPanelGraphicsMode(button);
                base.UpdatePanels();
            }
            else
            {
                HandleAutoModeSPanelButtonForActiveView(button, base.ActiveViewIndex);
            }
        }

        /// <summary>
        /// Redraws every view, including those not shown, so each one reflects the shared flags
        /// when it becomes active.
        /// </summary>
        private void UpdateView()
        {
            foreach (var item in ScreenViews)
            {
                ((IAutoModeView)item).UpdateView();
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Loads the file by name into whichever channel is active at the moment the call runs.
        /// </summary>
        private void LoadFile(EvvaVo.FileData file)
        {
            this._ScreenManager.ActiveChannel.ExecuteCommand(EvvaVo.ChannelCommandTypes.LoadNcFile, file.FileName);
        }

        /// <summary>
        /// Callback handed to FileScreen; it runs LoadFile synchronously on the calling thread.
        /// </summary>
        public void ReceiveFile(EvvaVo.FileData file)
        {
            new LoadFileDlg(this.LoadFile).Invoke(file);
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Each show resets the coordinate system to WCS and pushes it to all views, so a UCS
        /// choice does not survive leaving the screen. The help text names auto mode.
        /// </summary>
        public override void OnShowUserScreen()
        {
            base.OnShowUserScreen();
            base.HelpText = "Режим Авто";
            currentCoordSystem = EvvaVo.CoordinateSystemType.WCS;
            foreach (var item in ScreenViews)
            {
                ((IAutoModeView)item).CurrentCoordinateSystem = currentCoordSystem;
            }
        }

        #region Settings

        /// <summary>
        /// A layout change replaces view 0 only. The old view is removed and destroyed, and the new
        /// one is inserted at index 0 so that view indices stay the same, then initialized, styled
        /// and added to Controls. Afterwards the plot colours follow the interface settings and all
        /// views redraw.
        /// </summary>
        public override void UpdateInterfaceSettings(PcNcTerminalCommon.InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);
            if (_Layout != EvvaVo.Singleton<PcNcTerminalCommon.SettingsContainer>.Instance.LayoutSettings.PCNCLayout)
            {
                _Layout = EvvaVo.Singleton<PcNcTerminalCommon.SettingsContainer>.Instance.LayoutSettings.PCNCLayout;
                PcNcTerminalCommon.BaseUserScreen toRemove = ScreenViews[0];
                ScreenViews.Remove(toRemove);
                ((PcNcTerminalCommon.BaseUserControl)toRemove).DestroyControl();
                PcNcTerminalCommon.BaseUserScreen view;
                if (_Layout == PcNcTerminalCommon.PCNCLayout.Standard)
                {
                    view = new PCNCUserScreens.AutoModeViews.AutoMode_tuners();
                }
                else
                {
                    view = new PCNCUserScreens.AutoMode.AutoModeTurners2();
                }
                ScreenViews.Insert(0, view);

                ((IAutoModeView)view).InitControl(this._Server, true, this);
                ((PcNcTerminalCommon.BaseUserControl)view).UpdateInterfaceSettings(this._ScreenManager.SettingsContainer.InterfaceSettings);
                this.Controls.Add(view);
            }
            if (plotterSettings != null)
            {
                // The visual settings change between WaitOne and ReleaseMutex on DataMutex, so
                // other code waiting on that mutex sees the whole set at once.
                plotterSettings.VisualSettings.DataMutex.WaitOne();
                plotterSettings.VisualSettings.PlotterBackColor = interfaceSettings.ControlBackColor;
                plotterSettings.VisualSettings.ColorTextCoordinateHint = interfaceSettings.HeaderBackColor;
                plotterSettings.VisualSettings.AxisVisualSettings.ColorAxis = interfaceSettings.HeaderBackColor;
                plotterSettings.VisualSettings.AxisVisualSettings.ColorNameAxis = interfaceSettings.ControlForeColor;
                plotterSettings.VisualSettings.GridVisualSettings.ColorValues = interfaceSettings.ControlForeColor;
                // This assignment replaces the HeaderBackColor set above, so the hint text ends up
                // in ControlForeColor.
                plotterSettings.VisualSettings.ColorTextCoordinateHint = interfaceSettings.ControlForeColor;
                plotterSettings.VisualSettings.FontCoordinateHint = interfaceSettings.ButtonsFont;
                plotterSettings.VisualSettings.DataMutex.ReleaseMutex();
                RefreshGraphics();
            }

            UpdateView();
        }
        #endregion

        #endregion


        #region Search State Objects

        /// <summary>
        /// True while the active channel is in the Search state, as last seen by
        /// WatchChannelSearchMode.
        /// </summary>
        protected bool _bInSearchState;
        /// <summary>
        /// Search data fetched at each search start or end; reset in InitControl.
        /// </summary>
        protected EvvaVo.ChannelSearchData_t _channelSearchData;

        #endregion

        /// <summary>
        /// Builds help-line text about a time-estimation search. It acts only on a transition:
        /// entering Search sets the flag and reports a start, and leaving it clears the flag and
        /// reports the result. Repeated calls with an unchanged state return early. Only the
        /// FromBeginingWithCalculations strategy is reported. It needs a connection, a server with
        /// NC functions and an active channel.
        /// </summary>
        private void WatchChannelSearchMode(EvvaVo.ChannelStates state)
        {
            if (!EvvaVo.Singleton<PcNcTerminalCommon.ConnectionManager>.Instance.Connected ||
                this.Server == null ||
                this.Server.NcFunctions == null ||
                EvvaVo.Singleton<PcNcTerminalCommon.ScreenManager>.Instance.ActiveChannel == null)
            {
                return;
            }
            // E.g. flag false with state Search sets the flag; flag true with any other state
            // clears it; both other combinations return.
            if (this._bInSearchState && state != EvvaVo.ChannelStates.Search)
                this._bInSearchState = false;
            else if (!_bInSearchState && state == EvvaVo.ChannelStates.Search)
                this._bInSearchState = true;
            else return;

            // The flag has already changed at this point, so a failed fetch skips this
            // transition's message without undoing the flag.
            if (this.Server.NcFunctions.GetSearchData(EvvaVo.Singleton<PcNcTerminalCommon.ScreenManager>.Instance.ActiveChannel.Number, out this._channelSearchData) !=
                EvvaVo.ErrorCodes.NoError)
            {
                return;
            }

            if (this._channelSearchData.Strategy != EvvaVo.SearchStrategy.FromBeginingWithCalculations)
            {
                return;
            }

            // A file position of Int32.MaxValue is treated as a search to the end of the program,
            // and no line is looked up for it.
            bool searchingToEnd = this._channelSearchData.fpos.filepos == 2147483647;

            string txt = "Оценка времени на канале " + EvvaVo.Singleton<PcNcTerminalCommon.ScreenManager>.Instance.ActiveChannel.Number;
            txt = txt + ", файл " + this._channelSearchData.Filename;
            if (searchingToEnd)
            {
                txt += ", до конца УП";
            }
            else
            {
                txt = txt + ", позиция " + this._channelSearchData.fpos.filepos;
                // The position is mapped to a program line, whose CR and LF characters are
                // stripped so the help text stays on one line.
                EvvaVo.AbstractProgramFile file = this._Server.FileManager.FindProgramFile(this._channelSearchData.Filename);
                if (file != null && file.LinesList != null)
                {
                    int idx;
                    var lineData = file.LinesList.GetLineDataForPosition((int)this._channelSearchData.fpos.filepos, out idx);
                    string lineString = lineData.Line;
                    if (lineString != null)
                    {
                        lineString = lineString.Replace("\n", "");
                        lineString = lineString.Replace("\r", "");
                        txt = txt + ", строка УП '" + lineString + "'";
                    }
                }
            }
            if (this._bInSearchState)
            {
                txt += " начат";
            }
            else
            {                
                txt += " закончена, время: ";

                EvvaVo.NcInfoChanData chData = null;
                EvvaVo.NC_Channel_Info_Data_t chInfoData = null;
                // Channel numbers are 1-based and the info table is 0-based: channel 1 reads entry
                // 0.
                int chNum = EvvaVo.Singleton<PcNcTerminalCommon.ScreenManager>.Instance.ActiveChannel.Number - 1;
                // A failed call or a missing entry reports "не определено" (undetermined) and
                // returns after setting the text.
                if (this._Server.NcFunctions.GetNcInfoChanData(out chData) != EvvaVo.ErrorCodes.NoError || chData == null)
                {
                    txt += "не определено";
                    base.HelpText = txt;
                    return;
                }
                if ((chInfoData = chData.GetAt(chNum)) == null)
                {
                    txt += "не определено";
                    base.HelpText = txt;
                    return;
                }
                txt += chInfoData.StringTime;
            }
            base.HelpText = txt;
        }

        /// <summary>
        /// Clears only the current graphic channel's stored data, using the 0-based Channel_ID.
        /// </summary>
        private void ClearGraphics()
        {
            EvvaVo.Singleton<PcNcTerminalCommon.GraphMotionManager>.Instance.Clear(graphicScreenSettings.Channel_ID);

        }

        /// <summary>
        /// numberChannel is 1-based, as in channel.Number. Index numberChannel - 1 is taken into
        /// EnabledChannelsList; 0 (no active channel) keeps the graphic's channel.
        /// </summary>
        private void changeActiveChannelInGraphic(int numberChannel)
        {
            // Rebuilds the planes and resets the plot to the first plane for the channel's axes,
            // even when numberChannel is 0 and the channel stays the same. E.g. numberChannel 2
            // selects EnabledChannelsList[1].
            if (this._Server.EnabledChannelsList != null && numberChannel > 0)
                graphicActiveChannel = this._Server.EnabledChannelsList[numberChannel - 1];
            createPlanesForGraph();
            setDefaultGraphPlane();
            changeActiveChannelInGraphic(graphicActiveChannel);
        }

        /// <summary>
        /// Channel_ID becomes channel.Number - 1, e.g. channel 1 → 0; ClearGraphics, the axis
        /// picker and setChannelFPanel all use it as a 0-based index. Names, plots and panels are
        /// then refreshed and each graphic view is told the channel. channel must be non-null.
        /// </summary>
        private void changeActiveChannelInGraphic(EvvaVo.AbstractChannel channel)
        {
            graphicScreenSettings.Channel_ID = channel.Number - 1;
            updateAxesName();
            RefreshGraphics();
            base.UpdatePanels();

            foreach (var item in ScreenViews)
            {
                if (item is IGraphicControl)
                {
                    ((IGraphicControl)item).SetGraphActiveChannel(channel);
                }
            }
        }

        /// <summary>
        /// Asks each graphic view's plotter to resize, skipping views without a motion control.
        /// Used as the general redraw after axis, channel or colour changes.
        /// </summary>
        private void RefreshGraphics()
        {
            foreach (PcNcTerminalCommon.BaseUserScreen item in this.ScreenViews)
            {
                if (item is IGraphicControl)
                {
                    DravoTra.GraphicMotionControl gmc = ((IGraphicControl)item).GraphicMotionControl;
                    if (gmc != null)
                    {
                        gmc.GraphPlotter.ResizePlotter();
                    }
                }
            }
        }

        /// <summary>
        /// Names come from the graphic channel's non-spindle axes, and an index past the list gives
        /// "-". E.g. axes X, Z with indices 1 and 0 give "Z" horizontal and "X" vertical.
        /// </summary>
        private void updateAxesName()
        {
            string horName = graphicActiveChannel.AxesListWithoutSpindles.Count > plotterSettings.HorizontalAxisIndex ? graphicActiveChannel.AxesListWithoutSpindles[plotterSettings.HorizontalAxisIndex].Name : "-";
            string vertName = graphicActiveChannel.AxesListWithoutSpindles.Count > plotterSettings.VerticalAxisIndex ? graphicActiveChannel.AxesListWithoutSpindles[plotterSettings.VerticalAxisIndex].Name : "-";
            plotterSettings.SetAxesNames(horName, vertName);
        }

        /// <summary>
        /// Builds the plane list from the graphic channel's non-spindle axes. Two axes give both
        /// orders, with Z horizontal first when the second axis is named Z: X, Z gives ZX then XZ,
        /// while X, Y gives XY then YX. Three or more axes use the first three: X, Y, Z gives XY,
        /// ZX, YZ. Fewer than two axes give no planes.
        /// </summary>
        private void createPlanesForGraph()
        {
            graphPlanes.Clear();
            if (graphicActiveChannel.AxesListWithoutSpindles.Count == 2)
            {
                if (graphicActiveChannel.AxesListWithoutSpindles[1].Name == "Z")
                {
                    GraphicsPlane plane1 = new GraphicsPlane();
                    plane1.indexAxisHorizontal = 1;
                    plane1.indexAxisVertical = 0;
                    plane1.namePlane = graphicActiveChannel.AxesListWithoutSpindles[plane1.indexAxisHorizontal].Name + graphicActiveChannel.AxesListWithoutSpindles[plane1.indexAxisVertical].Name;
                    graphPlanes.Add(plane1);
                    GraphicsPlane plane2 = new GraphicsPlane();
                    plane2.indexAxisHorizontal = 0;
                    plane2.indexAxisVertical = 1;
                    plane2.namePlane = graphicActiveChannel.AxesListWithoutSpindles[plane2.indexAxisHorizontal].Name + graphicActiveChannel.AxesListWithoutSpindles[plane2.indexAxisVertical].Name;
                    graphPlanes.Add(plane2);
                }
                else
                {
                    GraphicsPlane plane1 = new GraphicsPlane();
                    plane1.indexAxisHorizontal = 0;
                    plane1.indexAxisVertical = 1;
                    plane1.namePlane = graphicActiveChannel.AxesListWithoutSpindles[plane1.indexAxisHorizontal].Name + graphicActiveChannel.AxesListWithoutSpindles[plane1.indexAxisVertical].Name;
                    graphPlanes.Add(plane1);
                    GraphicsPlane plane2 = new GraphicsPlane();
                    plane2.indexAxisHorizontal = 1;
                    plane2.indexAxisVertical = 0;
                    plane2.namePlane = graphicActiveChannel.AxesListWithoutSpindles[plane2.indexAxisHorizontal].Name + graphicActiveChannel.AxesListWithoutSpindles[plane2.indexAxisVertical].Name;
                    graphPlanes.Add(plane2);
                }
            }
            else if (graphicActiveChannel.AxesListWithoutSpindles.Count > 2)
            {
                GraphicsPlane plane1 = new GraphicsPlane();
                plane1.indexAxisHorizontal = 0;
                plane1.indexAxisVertical = 1;
                plane1.namePlane = graphicActiveChannel.AxesListWithoutSpindles[plane1.indexAxisHorizontal].Name + graphicActiveChannel.AxesListWithoutSpindles[plane1.indexAxisVertical].Name;
                graphPlanes.Add(plane1);
                GraphicsPlane plane2 = new GraphicsPlane();
                plane2.indexAxisHorizontal = 2;
                plane2.indexAxisVertical = 0;
                plane2.namePlane = graphicActiveChannel.AxesListWithoutSpindles[plane2.indexAxisHorizontal].Name + graphicActiveChannel.AxesListWithoutSpindles[plane2.indexAxisVertical].Name;
                graphPlanes.Add(plane2);
                GraphicsPlane plane3 = new GraphicsPlane();
                plane3.indexAxisHorizontal = 1;
                plane3.indexAxisVertical = 2;
                plane3.namePlane = graphicActiveChannel.AxesListWithoutSpindles[plane3.indexAxisHorizontal].Name + graphicActiveChannel.AxesListWithoutSpindles[plane3.indexAxisVertical].Name;
                graphPlanes.Add(plane3);
            }
        }

        /// <summary>
        /// With no planes, the plot keeps its previous axis indices.
        /// </summary>
        private void setDefaultGraphPlane()
        {
            if (graphPlanes.Count > 0)
            {
                plotterSettings.HorizontalAxisIndex = graphPlanes[0].indexAxisHorizontal;
                plotterSettings.VerticalAxisIndex = graphPlanes[0].indexAxisVertical;
            }
        }

        /// <summary>
        /// Takes the motion control of the active view of the screen manager's active screen, not
        /// of this screen's own views; returns null when that view is not a graphic view.
        /// </summary>
        public DravoTra.GraphicMotionControl MainGraphicMotionControl
        {
            get
            {
                if (this._ScreenManager.ActiveScreen.ActiveView is IGraphicControl)
                    return ((IGraphicControl)this._ScreenManager.ActiveScreen.ActiveView).GraphicMotionControl;
                return null;
            }
        }

        /// <summary>
        /// Additional axis page: in 3D mode three axis buttons are labelled, in 2D mode two; button
        /// 0 is a checkbox and the rest are plain buttons.
        /// </summary>
        private void PrepareChangeAdditionalViewGraphSPanel(PcNcTerminalCommon.IPCNCPanel sPanel)
        {
            sPanel.Buttons[0].ButtonType = PcNcTerminalCommon.PCNCButtonType.Checkbox;
            for (int i = 1; i < sPanel.Buttons.Length - 1; i++)
            {
                sPanel.Buttons[i].ButtonType = PcNcTerminalCommon.PCNCButtonType.Button;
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
        /// Channel page: up to seven checkboxes labelled with channel numbers from the server's
        /// list, with the graphic channel's button checked. Channel_ID must be below
        /// Buttons.Length.
        /// </summary>
        private void setChannelFPanel(PcNcTerminalCommon.IPCNCPanel sPanel)
        {
            for (int i = 0; i < sPanel.Buttons.Length - 1; i++)
            {
                sPanel.Buttons[i].ButtonType = PcNcTerminalCommon.PCNCButtonType.Checkbox;
                sPanel.Buttons[i].Checked = false;
            }
            int numButtons = this._Server.EnabledChannelsList.Count;
            if (numButtons > 7)
            {
                numButtons = 7;
            }

            for (int i = 0; i < numButtons; i++)
            {
                sPanel.Buttons[i].ButtonText = "Канал " + _ScreenManager.Server.ChanList.GetAt(i).Number;
            }
            sPanel.Buttons[sPanel.Buttons.Length - 1].ButtonText = "Возврат";
            sPanel.Buttons[graphicScreenSettings.Channel_ID].Checked = true;
        }

        /// <summary>
        /// Rotation page: four direction buttons and three step buttons, the step buttons disabled.
        /// </summary>
        private void setRotateFPanel(PcNcTerminalCommon.IPCNCPanel sPanel)
        {
            for (int i = 0; i < sPanel.Buttons.Length - 1; i++)
            {
                sPanel.Buttons[i].ButtonType = PcNcTerminalCommon.PCNCButtonType.Button;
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
        /// Exit returns to graphicFPanelStateLast. A channel button switches only if it differs
        /// from the current channel; button index i maps to channel number i + 1, e.g. button 1 →
        /// number 2 → EnabledChannelsList[1].
        /// </summary>
        private void changeChannelSPanelClicked(int indexButton, bool bExitButton)
        {
            if (bExitButton)
            {
                graphicControlState = graphicFPanelStateLast;
                // уход, меняем на прошлую
            }
            else
            {
                if (graphicScreenSettings.Channel_ID != indexButton)
                {
                    changeActiveChannelInGraphic(indexButton + 1);
                }
            }
        }

        /// <summary>
        /// Opens the SetAxis page and sets which axis it edits. Buttons 0 and 1 pick horizontal and
        /// vertical in 2D, or axes 1 and 2 in 3D. Button 2 sets a mode only in 3D and otherwise
        /// keeps the previous setAxisMode. Exit returns to the plane page.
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
        /// Each direction or step button shows its own label in a message box; exit sets the
        /// Trajectory page.
        /// </summary>
        private void rotateSPanelClicked(int indexButton, bool bExitButton)
        {
            switch (indexButton)
            {
                case 0:
                    // Вверх
                    PcNcTerminalCommon.PCNCMessageBox.Show("Вверх");
                    break;
                case 1:
                    // Вниз
                    PcNcTerminalCommon.PCNCMessageBox.Show("Вниз");
                    break;
                case 2:
                    // Влево
                    PcNcTerminalCommon.PCNCMessageBox.Show("Влево");
                    break;
                case 3:
                    // Вправо
                    PcNcTerminalCommon.PCNCMessageBox.Show("Вправо");
                    break;
                case 4:
                    // Стандартный шаг
                    PcNcTerminalCommon.PCNCMessageBox.Show("Стандартный шаг");
                    break;
                case 5:
                    // Шаг больше
                    PcNcTerminalCommon.PCNCMessageBox.Show("Шаг больше");
                    break;
                case 6:
                    // Шаг меньше
                    PcNcTerminalCommon.PCNCMessageBox.Show("Шаг меньше");
                    break;
                default:
                    if (bExitButton)
                    {
                        graphicControlState = GraphicMainPanelState.Trajectory;
                    }
                    break;
            }
        }
        #region EventChannelStateCatcher
        /// <summary>
        /// Snapshot of the active channel with its mode and state, written by OnNcDataUpdate and
        /// read by OnGuiUpdate. The three flags mark what changed since OnGuiUpdate last ran.
        /// </summary>
        protected EvvaVo.AbstractChannel _active_channel = null;
        /// <summary>
        /// Starts at enum value 0, so a first channel whose mode is 0 raises no mode change.
        /// </summary>
        protected EvvaVo.ChannelModes _active_channel_mode = 0;
        protected EvvaVo.ChannelStates _active_channel_state = 0;
        protected bool _active_channel_changed = false;
        protected bool _active_channel_mode_changed = false;
        protected bool _active_channel_state_changed = false;
        /// <summary>
        /// Compares the live active channel, mode and state with the snapshot and raises a flag for
        /// each difference. It only records changes and leaves panel and graphic work to
        /// OnGuiUpdate. A null active channel counts as mode 0 and state 0. It runs between
        /// _helper.LockGui and UnlockGui, as does OnGuiUpdate, which reads the same fields.
        /// </summary>
        public override void OnNcDataUpdate()
        {
            EvvaVo.ChannelModes mode = 0;
            EvvaVo.ChannelStates state = 0;

            this._helper.LockGui();
            if ((EvvaVo.AbstractChannel)this._active_channel != EvvaVo.Singleton<PcNcTerminalCommon.ScreenManager>.Instance.ActiveChannel)
            {
                this._active_channel = EvvaVo.Singleton<PcNcTerminalCommon.ScreenManager>.Instance.ActiveChannel;
                this._active_channel_changed = true;
            }
            if (_active_channel != null)
            {
                mode = this._active_channel.Mode;
                state = this._active_channel.State;
            }
            if (this._active_channel_mode != mode)
            {
                this._active_channel_mode = mode;
                this._active_channel_mode_changed = true;
            }
            if (this._active_channel_state != state)
            {
                this._active_channel_state = state;
                this._active_channel_state_changed = true;
            }
            this._helper.UnlockGui();

        }
        #endregion
        #region EventChannelStateProcessing
        /// <summary>
        /// Consumes the flags in order. A channel change moves the graphic to the new channel
        /// (number 0 when there is none, which keeps the old one); a mode change redraws the
        /// panels; a state change updates the search help text and the graphics. Each flag is
        /// cleared before its work, and ReloadControls runs once if any flag fired.
        /// </summary>
        public override void OnGuiUpdate()
        {
            this._helper.LockGui();
            bool update = false;
            if (_active_channel_changed)
            {
                this._active_channel_changed = false;
                int new_channel_number = 0;
                if (_active_channel != null)
                {
                    new_channel_number = _active_channel.Number;
                }
                changeActiveChannelInGraphic(new_channel_number);
                update = true;
            }
            if (_active_channel_mode_changed)
            {
                _active_channel_mode_changed = false;
                base.UpdatePanels();
                update = true;
            }
            if (_active_channel_state_changed)
            {
                _active_channel_state_changed = false;
                this.WatchChannelSearchMode(this._active_channel_state);
                RefreshGraphics();
                update = true;
            }
            if (update)
            {
                this.ReloadControls();
            }
            this._helper.UnlockGui();
        }
        #endregion

        #region Designer

        /// <summary>
        /// Designer container, disposed together with the screen.
        /// </summary>
        private IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup: no automatic scaling, double buffering and a fixed size of 531 by 385.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AutoModeScreen
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.DoubleBuffered = true;
            this.Name = "AutoModeScreen";
            this.Size = new System.Drawing.Size(531, 385);
            this.ResumeLayout(false);

        }

        #endregion

    }
}
