/*
 * Simulates material removal on a voxel workpiece from live NC channel data. A high-priority
 * kernel-data thread samples the active channel's programmed position, orientation and tool and
 * adds CuttingPoints to a bounded blocking queue. A simulation thread takes those points one by
 * one and cuts the model along each segment from the previous point, holding the view's model
 * lock. Start sets m_bCycleActive and Stop or AsyncStop clears it; that flag switches both threads
 * between working and idling, and while idle each thread sets its ManualResetEventSlim so
 * AsyncStop can wait for both. Function keys load, save, rebuild or clear the model on background
 * tasks, and a 500 ms timer can restart the simulation when the NC publishes new workpiece
 * parameters. Settings are read from a DataContract file and clamped at construction and written
 * back in DestroyControl; the model is kept in a static field so instances share it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Drawing;
using EvvaVo;
using DravoTra;
using PcNcTerminalCommon;
using VoxelModeling;

namespace PCNCUserScreens
{
    /// <summary>
    /// Lifecycle: the constructor loads settings, starts both worker threads and attaches the
    /// shared model. InitControl binds the child controls to the server, OnShowUserScreen binds
    /// them to the active channel and enables the watching timer, and DestroyControl stops the
    /// threads, disposes the model and saves the settings.
    /// </summary>
    public class CuttingSimulationScreen : StandartLayoutScreen
    {
        /// <summary>
        /// Static, so the model is shared by every instance of this screen. The first instance
        /// adopts the model its view created; later instances reuse it until DestroyControl
        /// disposes it. A model built or loaded anew takes its place.
        /// </summary>
        private static VoxelModeling.VoxelModel s_Model = null;

        /// <summary>
        /// Gates both worker threads on every loop pass and disables most function keys while true.
        /// Only Start sets it; Stop and AsyncStop clear it.
        /// </summary>
        private bool m_bCycleActive = false;
        /// <summary>
        /// Toggled by ToggleFullscreenMode; UpdatePanels uses it to choose the caption of S-key 6.
        /// </summary>
        private bool m_bFullScreen = false;
        /// <summary>
        /// Chooses which of the two F-key layouts UpdatePanels draws and which handler
        /// OnFPanelButtonClicked dispatches to.
        /// </summary>
        private bool m_bSpecialFunctions = false;
        /// <summary>
        /// Set while a background model operation (load, save, create, normal correction or
        /// rebuild) runs, so UpdatePanels disables the keys that would start another one on the
        /// same model.
        /// </summary>
        private bool m_bSaveLoadInProgress = false;
        /// <summary>
        /// Runs KernelDataThreadFunc from the constructor until DestroyControl cancels the shared
        /// token.
        /// </summary>
        private Thread m_KernelDataThread = null;
        /// <summary>
        /// Runs SimulationThreadFunc from the constructor until DestroyControl cancels the shared
        /// token.
        /// </summary>
        private Thread m_SimulationThread = null;
        /// <summary>
        /// Restarted and stopped around each MakeProcessingStep, so its elapsed time is the
        /// duration of the last step, shown as SimCycleTime.
        /// </summary>
        private Stopwatch m_simulationWatch;
        /// <summary>
        /// Measures the time between consecutive passes of the kernel-data loop;
        /// KernelDataThreadFunc stops, reports and restarts it once per pass.
        /// </summary>
        private Stopwatch m_kernelDataWatch;
        /// <summary>
        /// Polls the NC workpiece parameters; OnShowUserScreen enables it and the close path
        /// disables it.
        /// </summary>
        private System.Windows.Forms.Timer m_WatchingTimer;
        // Опрашивает контролы ЧПУ экрана (оси, программу, шпиндель), как помощник BaseMainScreen.
        private NcControlHelper m_NcHelper;
        /// <summary>
        /// A single token shared by both threads, every background task and the wait inside
        /// AsyncStop; cancelling it in DestroyControl ends all of them.
        /// </summary>
        private CancellationTokenSource m_ThreadCancelationSource = new CancellationTokenSource();
        /// <summary>
        /// Channel feed limit divided by 60, so a per-minute figure becomes per-second; Start
        /// refreshes it from the machine parameters, and CheckCuttingPoint turns it into a maximum
        /// step length. Stays at 5000 until Start finds an active channel.
        /// </summary>
        private float m_MaxChannelFeed = 5000.0f;

        /// <summary>
        /// Applies one milling or turning step to the model; called only from MakeProcessingStep
        /// while the model lock is held.
        /// </summary>
        private CuttingHelper m_CuttingHelper = new CuttingHelper();

        /// <summary>
        /// Reset by the simulation thread while it works and set when it idles and at the end of
        /// every pass; AsyncStop waits on it.
        /// </summary>
        private ManualResetEventSlim simThreadMonitor = new ManualResetEventSlim();
        /// <summary>
        /// Same protocol as simThreadMonitor, but for the kernel-data thread.
        /// </summary>
        private ManualResetEventSlim kernelDataThreadMonitor = new ManualResetEventSlim();

        /// <summary>
        /// Start of the next cut segment. Start seeds it with the current tool position, and the
        /// simulation thread replaces it after every taken point, even one whose step failed.
        /// </summary>
        private CuttingPoint m_PrevPoint;
        /// <summary>
        /// Capacity of m_CuttingPointsBlocked: once this many points are queued, the kernel-data
        /// thread's Add blocks until a point is taken or the token is cancelled.
        /// </summary>
        private const int MAX_POINTS_COUNT = 30000;
        /// <summary>
        /// FIFO backing store of m_CuttingPointsBlocked; all other code reaches it through the
        /// blocking wrapper.
        /// </summary>
        private ConcurrentQueue<CuttingPoint> m_CuttingPoints;
        private BlockingCollection<CuttingPoint> m_CuttingPointsBlocked;

        /// <summary>
        /// True while a modal dialog or message box is open, so OnShowUserScreen ignores the show
        /// events the dialog causes. Every setter saves the old value and restores it, so nested
        /// dialogs keep it set.
        /// </summary>
        private bool bSuppressOnShowEvent = false;
        /// <summary>
        /// 0 means the arrow keys shift the view, 1 means they rotate it, and any other value means
        /// they scale it; S-key 0 cycles 0, 1, 2, 0.
        /// </summary>
        int m_ViewChangeMode = 0;

        /// <summary>
        /// Read by both worker threads while the UI thread may change it through the dialogs and
        /// UpdateWPSettings.
        /// </summary>
        private CuttingSimulationScreenSettings m_Settings;
        /// <summary>
        /// Last workpiece parameters read from the NC; the timer compares its version counters with
        /// each fresh read.
        /// </summary>
        private WorkpieceParams_t m_WParams;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// ReceiveFile calls LoadFile through this delegate on the caller's own thread.
        /// </summary>
        private delegate void LoadFileDlg(FileData file);

        public CuttingSimulationScreen()
        {
            // Creates modelView and the other child controls, which the rest of the constructor
            // configures.
            InitializeComponent();
            m_NcHelper = new NcControlHelper(this, null);
            // Must run before the threads start: KernelDataThreadFunc reads ThreadPeriod on entry,
            // and SimulationThreadFunc reads DrawingPeriod and the queue count on every pass, even
            // when idle.
            LoadSettings();

            // The queue must exist before the threads start, because the simulation thread reads
            // its Count on its first pass.
            m_CuttingPoints = new ConcurrentQueue<CuttingPoint>();
            m_CuttingPointsBlocked = new BlockingCollection<CuttingPoint>(m_CuttingPoints, MAX_POINTS_COUNT);

            m_kernelDataWatch = new System.Diagnostics.Stopwatch();
            m_KernelDataThread = new Thread(KernelDataThreadFunc);
            m_KernelDataThread.Priority = ThreadPriority.Highest;
            // The token is passed as the thread argument, and the thread function casts it back
            // from object.
            m_KernelDataThread.Start(m_ThreadCancelationSource.Token);

            m_simulationWatch = new System.Diagnostics.Stopwatch();
            m_SimulationThread = new Thread(SimulationThreadFunc);
            m_SimulationThread.Priority = ThreadPriority.AboveNormal;
            m_SimulationThread.Start(m_ThreadCancelationSource.Token);

            // Left disabled here; OnShowUserScreen enables it once the screen has a server and an
            // active channel.
            m_WatchingTimer = new System.Windows.Forms.Timer();
            m_WatchingTimer.Enabled = false;
            m_WatchingTimer.Interval = 500;
            m_WatchingTimer.Tick += new EventHandler(OnWatchingTimerTick);

            // SuspendDraw brackets the batch of view settings so the view is not repainted once
            // per property; it is cleared below and followed by one Invalidate.
            modelView.SuspendDraw = true;
            // The first instance adopts the model its view created; later instances give the
            // existing model to their view.
            if (s_Model != null)
            {
                modelView.Model = s_Model;
            }
            else
            {
                s_Model = modelView.Model;
            }

            modelView.DrawAxis = m_Settings.DrawAxis;
            modelView.ComplexLighting = m_Settings.ComplexLighting;
            modelView.ScalingSensitivity = m_Settings.ScalingSensitivity;
            modelView.RotationSensitivity = m_Settings.RotationSensitivity;
            modelView.BackgroundColor = m_Settings.BackgroundColor;
            modelView.AxisColor = m_Settings.AxisColor;
            modelView.ModelColor = m_Settings.ModelColor;
            modelView.ModelProcessedColor = m_Settings.ModelProcessedColor;
            modelView.AmbientLightLevel = m_Settings.AmbientLightLevel;
            modelView.DrawGrid = m_Settings.DrawGrid;
            modelView.GridIntervals = m_Settings.GridIntervals;
            modelView.RedrawInterval = m_Settings.DrawingPeriod;
            modelView.ShowStatistics = m_Settings.ShowStatistics;

            // Also resets the model position, so the view opens at the default orientation for the
            // saved cutting mode.
            SetDefaultCameraOri(m_Settings.CuttingMode);
            modelView.SuspendDraw = false;
            modelView.Invalidate();

            StandartLastButton = false;
        }

        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            // Each child control gets the server before it is listed in _ChildControls, and
            // base.InitControl runs last, after the list is complete.
            programViewControl1.InitControl(server, activate);
            channelAxisControl1.InitControl(server, activate);
            channelSpindleControl1.InitControl(server, activate);
            modelView.InitControl(server, activate);

            // Cleared first so a repeated InitControl does not list the controls twice.
            _ChildControls.Clear();
            _ChildControls.Add(channelSpindleControl1);
            _ChildControls.Add(channelAxisControl1);
            _ChildControls.Add(modelView);
            _ChildControls.Add(programViewControl1);
            channelAxisControl1.ShowDistanceInsteadEndPosition = false;
            programViewControl1.ShowNumbers = true;
            channelSpindleControl1.ShowActualValues = _ScreenManager.SettingsContainer.LayoutSettings.ShowActualValues;
            // The helper also needs the server, because ReloadControls delegates to it.
            m_NcHelper.Server = server;

            return base.InitControl(server, activate);
        }

        public override void ReloadControls()
        {
            // Reloading is left entirely to the NC helper, which receives this screen as the owner
            // of the controls.
            m_NcHelper.ReloadControls(this);
        }

        public void SetStandardInfoViewSettings(bool bShowNumbers, bool bShowDistance, CoordinateSystemType cs)
        {
            // ShowActualValues comes from the layout settings, not from a parameter, so the
            // spindle control follows the global choice.
            programViewControl1.ShowNumbers = bShowNumbers;
            channelSpindleControl1.ShowActualValues = _ScreenManager.SettingsContainer.LayoutSettings.ShowActualValues;

            channelAxisControl1.ShowDistanceInsteadEndPosition = bShowDistance;
            channelAxisControl1.CurrentCoordinateSystem = cs;
        }

        public override void OnShowUserScreen()
        {
            // Returns early while one of this screen's dialogs is open, so closing a dialog does
            // not rebind channels or reread the workpiece.
            if (bSuppressOnShowEvent) return;

            base.OnShowUserScreen();

            // All three channel controls follow whichever channel the screen manager has active at
            // show time.
            channelAxisControl1.ActiveChannel = _ScreenManager.ActiveChannel;
            programViewControl1.ActiveChannel = _ScreenManager.ActiveChannel;
            channelSpindleControl1.ActiveChannel = _ScreenManager.ActiveChannel;
            ((DravoTra.StatusBarControl)_ScreenManager.StatusBarControl).TwoChannelsMode = false;
            // On success the parameters are copied into the settings and kept in m_WParams as the
            // baseline for the timer's version checks; on failure both stay as they were.
            if (_Server.NcFunctions.GetChannelWorkpieceParams(_ScreenManager.ActiveChannel.Number, out m_WParams) == ErrorCodes.NoError)
            {
                UpdateWPSettings(m_WParams);
                SetDefaultCameraOri(m_Settings.CuttingMode);
            }
            // The timer starts only after the baseline parameters have been read.
            m_WatchingTimer.Enabled = true;

        }

        public override void OnActivateUserScreen(bool bActivating)
        {
            // Every child control follows the screen's activation before the base class handles
            // it.
            modelView.Active = bActivating;
            channelAxisControl1.Active = bActivating;
            programViewControl1.Active = bActivating;
            channelSpindleControl1.Active = bActivating;

            base.OnActivateUserScreen(bActivating);
        }

        public override void DestroyControl()
        {
            // Shutdown order: cancel the token, then join each thread for up to one second and
            // abort it if it is still running, and only after that dispose the queue both threads
            // use.
            m_NcHelper.DestroyMainNcControl();
            m_ThreadCancelationSource.Cancel();
            if (!m_SimulationThread.Join(1000))
            {
                m_SimulationThread.Abort();
            }
            m_SimulationThread = null;
            if (!m_KernelDataThread.Join(1000))
            {
                m_KernelDataThread.Abort();
            }
            m_KernelDataThread = null;

            try
            {
                // The queue is disposed only after both threads have been joined or aborted, so
                // neither thread can still be taking or adding points.
                if (m_CuttingPointsBlocked != null) m_CuttingPointsBlocked.Dispose();
                m_CuttingPointsBlocked = null;
                m_CuttingPoints = null;
            }
            catch (ObjectDisposedException) { }

            // Disposing the shared model and clearing s_Model means the next instance adopts the
            // fresh model of its own view.
            if (modelView.Model != null)
            {
                modelView.Model.Dispose();
            }
            modelView.Model = null;
            s_Model = null;

            // Settings are written here only; any change made since the constructor is lost if
            // this method is never reached.
            SaveSettings();

            base.DestroyControl();
        }

        public DialogResult ShowMessageBox(string message, MessageBoxButtons btns, MessageBoxIcon icon)
        {
            // Works from any thread that calls it; the old suppression value is restored after the
            // box closes, so a caller that already set it keeps it.
            bool temp = bSuppressOnShowEvent;
            bSuppressOnShowEvent = true;
            DialogResult res = PCNCMessageBox.Show(message, btns, icon);
            bSuppressOnShowEvent = temp;
            return res;
        }

        public void ToggleFullscreenMode()
        {
            // Moves modelView between panel_Top_Left and the screen's own Controls, hiding the
            // other panels while the view is full-screen.
            m_bFullScreen = !m_bFullScreen;
            // KeepRelativeScale is set only while the view is being reparented and resized.
            modelView.KeepRelativeScale = true;
            if (m_bFullScreen)
            {
                // panel_Top_Left holds only modelView, so clearing it detaches the view before it
                // is added to the screen.
                panel_Top_Left.Controls.Clear();
                panel_Top.Visible = false;
                panel_Bottom.Visible = false;
                panel_Divider.Visible = false;

                Controls.Add(modelView);
            }
            else
            {
                // Detaching from the screen first lets the view be added back to its original
                // panel.
                Controls.Remove(modelView);

                panel_Top_Left.Controls.Add(modelView);
                panel_Top.Visible = true;
                panel_Bottom.Visible = true;
                panel_Divider.Visible = true;
            }
            modelView.KeepRelativeScale = false;
        }

        /// <summary>
        /// Builds the default camera quaternion for the cutting mode and then resets the model
        /// position. Angles are converted from degrees to radians, so 135 degrees becomes about
        /// 2.356.
        /// </summary>
        private void SetDefaultCameraOri(CuttingSimulationMode mode)
        {
            if (modelView != null)
            {
                if (mode == CuttingSimulationMode.Milling)
                {
                    // Milling view: 135 degrees about X composed with -135 degrees about Z.
                    // DemoMode is left as it is, because only milling offers the demo key.
                    Quaternion q = new Quaternion(new OriVectorF(1.0f, 0.0f, 0.0f), (float)(135 * Math.PI / 180));
                    Quaternion p = new Quaternion(new OriVectorF(0.0f, 0.0f, 1.0f), (float)(-135 * Math.PI / 180));

                    modelView.DefaultCameraOri = q.Multiply(p);
                }
                else if (mode == CuttingSimulationMode.Turning)
                {
                    // Turning view: 90 degrees about Y, then 30 degrees about Z, then 30 degrees
                    // about Y; demo mode is switched off.
                    Quaternion q = new Quaternion(new OriVectorF(0.0f, 1.0f, 0.0f), (float)(90 * Math.PI / 180));
                    Quaternion p = new Quaternion(new OriVectorF(0.0f, 0.0f, 1.0f), (float)(30 * Math.PI / 180));
                    Quaternion r = new Quaternion(new OriVectorF(0.0f, 1.0f, 0.0f), (float)(30 * Math.PI / 180));
                    modelView.DefaultCameraOri = q.Multiply(p).Multiply(r);
                    modelView.DemoMode = false;
                }
                else
                {
                    // Any other mode gets a half turn about X, with demo mode off.
                    modelView.DefaultCameraOri = new Quaternion(new OriVectorF(1.0f, 0.0f, 0.0f),
                        (float)Math.PI);
                    modelView.DemoMode = false;
                }

                // Runs after DefaultCameraOri is set, so the reset uses the new orientation.
                modelView.ResetModelPosition();
            }
        }

        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            // Special-function layout: keys that change the model are disabled during a cycle or a
            // background operation, and the demo checkbox is enabled only in milling mode.
            if (m_bSpecialFunctions)
            {
                fPanel.Buttons[0].ButtonText = "Коррекция\nповерхностей";
                fPanel.Buttons[0].ButtonEnabled = !m_bCycleActive && !m_bSaveLoadInProgress;

                fPanel.Buttons[1].ButtonText = "Перестройка\nповерхностей";
                fPanel.Buttons[1].ButtonEnabled = !m_bCycleActive && !m_bSaveLoadInProgress;

                // Keys with empty captions have no action; OnFPanelButtonClickedSpecialFuncMode
                // ignores indices 2, 4 and 6.
                fPanel.Buttons[2].ButtonText = "";

                fPanel.Buttons[3].ButtonText = "Очистить\nмодель";
                fPanel.Buttons[3].ButtonEnabled = !m_bCycleActive && !m_bSaveLoadInProgress;

                fPanel.Buttons[4].ButtonText = "";

                fPanel.Buttons[5].ButtonText = "Демо\nрежим";
                fPanel.Buttons[5].ButtonType = PCNCButtonType.Checkbox;
                fPanel.Buttons[5].Checked = modelView.DemoMode;
                fPanel.Buttons[5].ButtonEnabled = m_Settings.CuttingMode == CuttingSimulationMode.Milling;

                fPanel.Buttons[6].ButtonText = "";
                fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";
            }
            else
            {
                // Without an active channel the mode stays Manual, so program selection is
                // disabled.
                ChannelModes chanMode = ChannelModes.Manual;
                if (_ScreenManager.ActiveChannel != null) chanMode = _ScreenManager.ActiveChannel.Mode;

                fPanel.Buttons[0].ButtonText = _Resources.GetString("SelectProgram");
                // Selecting a program needs Auto mode and an inactive cycle.
                fPanel.Buttons[0].ButtonEnabled = !m_bCycleActive && chanMode == ChannelModes.Auto;

                fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";

                fPanel.Buttons[1].ButtonText = "Загрузить\nмодель...";
                fPanel.Buttons[1].ButtonEnabled = !m_bCycleActive && !m_bSaveLoadInProgress;

                fPanel.Buttons[2].ButtonText = "Сохранить\nмодель...";
                fPanel.Buttons[2].ButtonEnabled = !m_bCycleActive && !m_bSaveLoadInProgress;

                fPanel.Buttons[3].ButtonText = "Установить\nзаготовку...";
                fPanel.Buttons[3].ButtonType = PCNCButtonType.Button;
                fPanel.Buttons[3].ButtonEnabled = !m_bCycleActive && !m_bSaveLoadInProgress;

                fPanel.Buttons[4].ButtonText = "Параметры\nсимуляции...";
                // Parameters may be changed during a background operation, but not during a cycle.
                fPanel.Buttons[4].ButtonEnabled = !m_bCycleActive;

                // One key both starts and stops the cycle; its caption follows m_bCycleActive, and
                // it is never disabled.
                fPanel.Buttons[5].ButtonText = m_bCycleActive ? "Остановить\nпроцесс" : "Запустить\nпроцесс";
                fPanel.Buttons[5].ButtonEnabled = true;

                fPanel.Buttons[6].ButtonText = "Специальные\nфункции >>";
                fPanel.Buttons[6].ButtonEnabled = true;
            }

            // The caption of S-key 0 shows what the arrow keys do in the current m_ViewChangeMode.
            switch (m_ViewChangeMode)
            {
                case 0:
                    sPanel.Buttons[0].ButtonText = "Cмещение <>";
                    break;
                case 1:
                    sPanel.Buttons[0].ButtonText = "Вращение <>";
                    break;
                default:
                    sPanel.Buttons[0].ButtonText = "Масштаб <>";
                    break;
            }

            ButtonHelpers.SetStandartSKey(sPanel.Buttons[1], StandartSKeys.Up, true);
            ButtonHelpers.SetStandartSKey(sPanel.Buttons[2], StandartSKeys.Left, true);
            ButtonHelpers.SetStandartSKey(sPanel.Buttons[3], StandartSKeys.Right, true);
            ButtonHelpers.SetStandartSKey(sPanel.Buttons[4], StandartSKeys.Down, true);

            sPanel.Buttons[5].ButtonText = "Сброс вида";
            sPanel.Buttons[6].ButtonText = m_bFullScreen ? "Стандартный\nвид" : "Полноэкранный\nвид";
            sPanel.Buttons[7].ButtonText = "Параметры\nотображения...";
            // View parameters can be edited only while no cycle runs.
            sPanel.Buttons[7].ButtonEnabled = !m_bCycleActive;
        }

        private void LoadFile(FileData file)
        {
            // Asks the active channel to load the chosen NC file by name.
            _ScreenManager.ActiveChannel.ExecuteCommand(ChannelCommandTypes.LoadNcFile, file.FileName);
        }

        public void ReceiveFile(FileData file)
        {
            LoadFileDlg dlg = new LoadFileDlg(LoadFile);

            // This is the delegate's own Invoke, not Control.Invoke, so LoadFile runs
            // synchronously on whatever thread FileScreen calls back on.
            dlg.Invoke(file);
        }

        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            if (m_bSpecialFunctions)
            {
                OnFPanelButtonClickedSpecialFuncMode(button);
            }
            else
            {
                switch (button.Index)
                {
                    case 0:
                        // Opens the persistent file screen and registers ReceiveFile as the
                        // callback for the file the user picks.
                        FileScreen fscr = (FileScreen)_ScreenManager.NewPersistentScreen(Type.GetType("PCNCUserScreens.FileScreen"), true);
                        fscr._DlgFileData = new DlgFileDataCallback(ReceiveFile);
                        break;
                    case 1:
                        LoadModel();
                        break;
                    case 2:
                        SaveModel();
                        break;
                    case 3:
                        SetWorkpiece();
                        break;
                    case 4:
                        SetCuttingParams();
                        break;
                    case 5:
                        // Start can fail and leave the cycle off; UpdatePanels then shows the
                        // state that resulted.
                        if (m_bCycleActive) Stop();
                        else Start();
                        UpdatePanels();
                        break;
                    case 6:
                        m_bSpecialFunctions = true;
                        UpdatePanels();
                        break;
                    default:
                        {
                            // Only the last key acts here: it closes the screen. During a cycle,
                            // Yes stops the cycle and closes, No closes with the cycle still
                            // running, and Cancel keeps the screen open.
                            if (button.Index == button.ParentPanel.Buttons.Length - 1)
                            {
                                if (m_bCycleActive)
                                {
                                    DialogResult res = ShowMessageBox("Остановить процесс?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Asterisk);
                                    if (res == DialogResult.Yes)
                                    {
                                        Stop();
                                    }
                                    else if (res == DialogResult.Cancel)
                                    {
                                        // break leaves the switch, skipping the timer shutdown and
                                        // Close.
                                        break;
                                    }
                                }

                                // The timer is disabled before Close, so no tick runs on a closing
                                // screen.
                                m_WatchingTimer.Enabled = false;
                                Close();
                            }
                            break;
                        }
                }
            }
        }

        public void OnFPanelButtonClickedSpecialFuncMode(IPCNCButton button)
        {
            // Indices 2, 4 and 6 are blank keys and do nothing; the last key returns to the normal
            // layout.
            switch (button.Index)
            {
                case 0:
                    SurfaceCorrection();
                    break;
                case 1:
                    SurfaceRebuild();
                    break;
                case 3:
                    ClearWorkpiece();
                    break;
                case 5:
                    // Toggles the view's demo mode directly; UpdatePanels is not called, so the
                    // checkbox state comes from the key itself.
                    modelView.DemoMode = !modelView.DemoMode;
                    break;
                case 2:
                case 4:
                case 6:
                    break;
                default:
                    {
                        if (button.Index == button.ParentPanel.Buttons.Length - 1)
                        {
                            m_bSpecialFunctions = false;
                            UpdatePanels();
                        }
                        break;
                    }
            }
        }

        public override void OnSPanelButtonClicked(IPCNCButton button)
        {
            switch (button.Index)
            {
                case 0:
                    // Cycles shift, rotate and scale: 0, 1, 2, then back to 0.
                    m_ViewChangeMode++;
                    if (m_ViewChangeMode > 2) m_ViewChangeMode = 0;
                    UpdatePanels();
                    break;
                case 1:
                    // Each arrow key passes a unit step (h, v): Up (0, 1), Left (-1, 0), Right (1,
                    // 0), Down (0, -1).
                    ChangeView(0, 1);
                    break;
                case 2:
                    ChangeView(-1, 0);
                    break;
                case 3:
                    ChangeView(1, 0);
                    break;
                case 4:
                    ChangeView(0, -1);
                    break;
                case 5:
                    modelView.ResetModelPosition();
                    break;
                case 6:
                    ToggleFullscreenMode();
                    break;
                case 7:
                    SetViewParams();
                    break;
            }
        }

        private void SurfaceCorrection()
        {
            // Asks for the filter settings, then asks for confirmation because the change cannot
            // be undone, and then runs CorrectNormals on a pool task under the model lock.
            SurfaceCorrectionDialog dlg = new SurfaceCorrectionDialog(m_Settings);

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                DialogResult res = ShowMessageBox("Операция может занять несколько минут.\n" +
                                                  "Изменения будут необратимы. Продолжить?",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);

                if (res == DialogResult.OK)
                {
                    // The dialog values are stored in the settings before the task starts, so the
                    // task reads them from m_Settings.
                    m_Settings.SurfaceCorrectRadius = dlg.FilterRadius;
                    m_Settings.SurfaceCorrectNoWeights = dlg.NoWeights;
                    m_Settings.SurfaceCorrectTreshold = dlg.ErrorTreshold;

                    // The task gets the shared token, so a task that has not started yet when the
                    // token is cancelled will not run.
                    Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            m_bSaveLoadInProgress = true;
                            UpdatePanels();
                            // Locking the model keeps the simulation thread out while the normals
                            // change. The timer redraw shows progress until the finally block
                            // switches it off and marks the data changed.
                            modelView.LockModel();
                            modelView.TimerRedrawEnabled = true;
                            // The threshold in degrees is passed as its cosine: 60 degrees becomes
                            // 0.5 and 90 degrees becomes 0, within the 5 to 90 degree range that
                            // CheckAndRepairSettings keeps.
                            modelView.Model.CorrectNormals(
                                m_Settings.SurfaceCorrectRadius,
                                m_Settings.SurfaceCorrectNoWeights,
                                (float)Math.Cos(m_Settings.SurfaceCorrectTreshold * Math.PI / 180));
                        }
                        finally
                        {
                            modelView.UnlockModel();
                            m_bSaveLoadInProgress = false;
                            modelView.TimerRedrawEnabled = false;
                            modelView.SetDataChanged();
                            UpdatePanels();
                        }
                    }, m_ThreadCancelationSource.Token
                    );
                }
            }
        }

        private void SurfaceRebuild()
        {
            // Same flow as SurfaceCorrection, but RebuildNormals takes only a radius and the
            // weights flag.
            SurfaceRebuildDialog dlg = new SurfaceRebuildDialog(m_Settings);

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                DialogResult res = ShowMessageBox("Операция может занять несколько минут.\n" +
                                                  "Изменения будут необратимы. Продолжить?",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk);

                if (res == DialogResult.OK)
                {
                    m_Settings.SurfaceRebuildRadius = dlg.FilterRadius;
                    m_Settings.SurfaceRebuildNoWeights = dlg.NoWeights;

                    Task.Factory.StartNew(() =>
                    {
                        try
                        {
                            m_bSaveLoadInProgress = true;
                            UpdatePanels();
                            modelView.LockModel();
                            modelView.TimerRedrawEnabled = true;
                            modelView.Model.RebuildNormals(
                                m_Settings.SurfaceRebuildRadius,
                                m_Settings.SurfaceRebuildNoWeights);
                        }
                        finally
                        {
                            modelView.UnlockModel();
                            m_bSaveLoadInProgress = false;
                            modelView.TimerRedrawEnabled = false;
                            modelView.SetDataChanged();
                            UpdatePanels();
                        }
                    }, m_ThreadCancelationSource.Token
                    );
                }
            }
        }

        private void LoadModel()
        {
            // Only the file dialog is covered by the suppression flag; it is restored right after
            // the load task is queued, not when the task ends.
            bool temp = bSuppressOnShowEvent;
            bSuppressOnShowEvent = true;
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Filter = "Файлы моделей (*.vxmodel)|*.vxmodel";

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Runs on a pool task with the model locked, so no processing step can use the
                // model while it is swapped.
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        m_bSaveLoadInProgress = true;
                        modelView.LockModel();

                        // The current model is disposed before the file is read, so the old and
                        // the new model are not held at once. Every failure path installs a
                        // default 100 x 100 x 100 model instead.
                        VoxelModel model = modelView.Model;

                        if (model != null)
                        {
                            model.Dispose();
                            model = null;
                        }

                        FileStream fs = File.OpenRead(dlg.FileName);
                        if (fs != null)
                        {
                            model = VoxelModel.Deserialize(fs);
                            fs.Close();

                            if (model == null)
                            {
                                modelView.Model = new VoxelModel(new Point3DF(100.0f, 100.0f, 100.0f));
                                ShowMessageBox("Ошибка при загрузке модели",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                            else
                            {
                                modelView.Model = model;
                            }
                        }
                        else
                        {
                            modelView.Model = new VoxelModel(new Point3DF(100.0f, 100.0f, 100.0f));
                            ShowMessageBox("Ошибка при открытии файла",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    catch (Exception ex)
                    {
                        modelView.Model = new VoxelModel(new Point3DF(100.0f, 100.0f, 100.0f));
                        // InsufficientMemoryException derives from OutOfMemoryException, so it
                        // must be tested first or it would get the out-of-memory message.
                        if (ex is InsufficientMemoryException)
                        {
                            ShowMessageBox("Ошибка при загрузке модели: малый объем доступной памяти",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        if (ex is OutOfMemoryException)
                        {
                            ShowMessageBox("Ошибка при загрузке модели: недостаточно памяти",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            ShowMessageBox("Ошибка при загрузке модели: \n" + ex.Message,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                    finally
                    {
                        // Publishing the result to s_Model before unlocking keeps the static field
                        // and the view pointing at the same model.
                        s_Model = modelView.Model;
                        modelView.UnlockModel();
                        m_bSaveLoadInProgress = false;
                        UpdatePanels();
                    }
                }, m_ThreadCancelationSource.Token
                );
            }
            bSuppressOnShowEvent = temp;
        }

        private void SaveModel()
        {
            // Does nothing when there is no model to write.
            if (modelView.Model == null) return;

            bool temp = bSuppressOnShowEvent;
            bSuppressOnShowEvent = true;
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Файлы воксельных моделей (*.vxmodel)|*.vxmodel|Файлы STL (*.stl)|*.stl";

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                Task.Factory.StartNew(() =>
                {
                    try
                    {
                        m_bSaveLoadInProgress = true;

                        // FilterIndex is 1-based, so 2 is the second entry of the filter string,
                        // the STL format; any other index writes the native format through
                        // Serialize.
                        if (dlg.FilterIndex == 2)
                        {
                            STLConverter converter = new STLConverter();
                            if (!converter.SaveToFile(dlg.FileName, modelView.Model))
                            {
                                ShowMessageBox("Ошибка при сохранении модели",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        else
                        {
                            FileStream fs = File.Create(dlg.FileName);
                            if (fs != null)
                            {
                                if (!modelView.Model.Serialize(fs))
                                {
                                    ShowMessageBox("Ошибка при сохранении модели",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                }
                                fs.Close();
                            }
                            else
                            {
                                ShowMessageBox("Ошибка при создании файла",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ShowMessageBox("Произошло исключение: \n" + ex.Message,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    finally
                    {
                        m_bSaveLoadInProgress = false;
                    }
                }, m_ThreadCancelationSource.Token
                );
            }
            bSuppressOnShowEvent = temp;
        }

        private void SetWorkpiece()
        {
            // The suppression flag stays set until the model has been built, because the
            // continuation restores it, unless the dialog is cancelled.
            bool temp = bSuppressOnShowEvent;
            bSuppressOnShowEvent = true;
            WorkpieceSettingsDialog dlg = new WorkpieceSettingsDialog(m_Settings);

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                Cursor cur = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;

                // Buttons are disabled before the model task starts, and the continuation enables
                // them again.
                m_bSaveLoadInProgress = true;
                UpdatePanels();

                CreateModel(dlg.WorkpieceSize, dlg.Shape, dlg.ModelScale, dlg.Parameters).ContinueWith(t =>
                {
                    Cursor.Current = cur;
                    // A result of 0 stores the dialog values as the new defaults, keeping only the
                    // first shape parameter as I1. Any other result is passed to Stop, which
                    // clears the cycle and shows the matching message.
                    if (t.Result == 0)
                    {
                        m_Settings.WorkpieceSize = dlg.WorkpieceSize;
                        m_Settings.ModelScale = dlg.ModelScale;
                        m_Settings.Shape = dlg.Shape;
                        m_Settings.I1 = dlg.Parameters[0];
                    }
                    else
                    {
                        Stop(t.Result);
                    }
                    bSuppressOnShowEvent = temp;
                    m_bSaveLoadInProgress = false;
                    UpdatePanels();
                });
            }
            else
            {
                bSuppressOnShowEvent = temp;
            }
        }

        private void ClearWorkpiece()
        {
            // Replaces the model with a default 100 x 100 x 100 parallelepiped at scale 8. The
            // result is not checked, and the stored workpiece settings stay unchanged.
            m_bSaveLoadInProgress = true;
            UpdatePanels();

            CreateModel(new Point3DF(100.0f, 100.0f, 100.0f)).ContinueWith(t =>
            {
                m_bSaveLoadInProgress = false;
                UpdatePanels();
            });
        }

        private void SetCuttingParams()
        {
            bool temp = bSuppressOnShowEvent;
            bSuppressOnShowEvent = true;
            // The values are copied into the settings that the worker threads read. A new
            // ThreadPeriod reaches the kernel-data thread only after its next successful sample.
            CuttingParamsDialog dlg = new CuttingParamsDialog(m_Settings);

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                m_Settings.ZeroShift.X = dlg.X;
                m_Settings.ZeroShift.Y = dlg.Y;
                m_Settings.ZeroShift.Z = dlg.Z;
                m_Settings.Orientation.Phi = dlg.Phi;
                m_Settings.Orientation.Theta = dlg.Theta;
                m_Settings.Orientation.Psi = dlg.Psi;
                m_Settings.CuttingMode = dlg.CuttingMode;
                m_Settings.ThreadPeriod = dlg.DataThreadPeriod;
                m_Settings.WatchProgrammedStart = dlg.WatchPrgStart;
                m_Settings.StopOnErrors = dlg.StopOnErrors;
                m_Settings.Optimization5D = dlg.Optimization5D;
                m_Settings.CollisionDetectionMode = dlg.CollisionDetectionMode;
                m_Settings.DataFiltration = dlg.DataFiltration;

                // The camera is reset because the cutting mode may have changed.
                SetDefaultCameraOri(m_Settings.CuttingMode);
            }
            bSuppressOnShowEvent = temp;
        }

        private void SetViewParams()
        {
            bool temp = bSuppressOnShowEvent;
            bSuppressOnShowEvent = true;
            VoxelViewParamsDialog dlg = new VoxelViewParamsDialog(m_Settings);

            if (dlg.ShowDialog() == DialogResult.OK)
            {
                modelView.SuspendDraw = true;

                // Each chained assignment writes the dialog value to the settings and to the view
                // in one statement; SuspendDraw makes the batch repaint once.
                modelView.DrawAxis = m_Settings.DrawAxis = dlg.DrawAxis;
                modelView.ComplexLighting = m_Settings.ComplexLighting = dlg.ComplexLighting;
                modelView.ScalingSensitivity = m_Settings.ScalingSensitivity = dlg.ScalingSensitivity;
                modelView.RotationSensitivity = m_Settings.RotationSensitivity = dlg.RotationSensitivity;
                modelView.BackgroundColor = m_Settings.BackgroundColor = dlg.BackgroundColor;
                modelView.AxisColor = m_Settings.AxisColor = dlg.AxisColor;
                modelView.ModelColor = m_Settings.ModelColor = dlg.ModelColor;
                modelView.ModelProcessedColor = m_Settings.ModelProcessedColor = dlg.ModelProcessedColor;
                modelView.AmbientLightLevel = m_Settings.AmbientLightLevel = dlg.AmbientLightLevel;

                modelView.DrawGrid = m_Settings.DrawGrid = dlg.DrawGrid;
                modelView.GridIntervals = m_Settings.GridIntervals = dlg.GridIntervals;
                modelView.RedrawInterval = m_Settings.DrawingPeriod = dlg.DrawingPeriod;
                modelView.ShowStatistics = m_Settings.ShowStatistics = dlg.ShowStatistics;

                modelView.SuspendDraw = false;
                modelView.Invalidate();
            }
            bSuppressOnShowEvent = temp;
        }

        /// <summary>
        /// Creates and starts a task that swaps in a new model under the model lock and returns an
        /// error code. An exception leaves a default 100 x 100 x 100 model and maps to
        /// InsufficientMemory, OutOfMemory or GenericException.
        /// </summary>
        private Task<CuttingSimulationError> CreateModel(Point3DF size, WorkpieceShape shape = WorkpieceShape.Parallelepiped,
            int scale = 8, int[] param = null)
        {
            Task<CuttingSimulationError> t = new Task<CuttingSimulationError>(() =>
            {
                try
                {
                    modelView.LockModel();

                    VoxelModel model = modelView.Model;
                    // The old model is disposed before the new one is allocated, so both are never
                    // held at once.
                    if (model != null)
                    {
                        model.Dispose();
                        model = null;
                    }

                    model = new VoxelModel(size, shape, scale, param);
                    modelView.Model = model;
                }
                catch (Exception ex)
                {
                    modelView.Model = new VoxelModel(new Point3DF(100.0f, 100.0f, 100.0f));

                    CuttingSimulationError res = CuttingSimulationError.GenericException;
                    // Tested before OutOfMemoryException because InsufficientMemoryException
                    // derives from it.
                    if (ex is InsufficientMemoryException)
                    {
                        res = CuttingSimulationError.InsufficientMemory;
                    }
                    else
                    if (ex is OutOfMemoryException)
                    {
                        res = CuttingSimulationError.OutOfMemory;
                    }

                    // The finally block runs before this value reaches the caller, so s_Model is
                    // updated and the lock released on both the error path and the success path.
                    return res;
                }
                finally
                {
                    s_Model = modelView.Model;
                    modelView.UnlockModel();
                }

                return CuttingSimulationError.OK;
            },
            m_ThreadCancelationSource.Token
            );

            // Started explicitly because it was built with the constructor; callers chain
            // ContinueWith or Wait on the returned task.
            t.Start();

            return t;
        }

        private void ChangeView(int h_step, int v_step)
        {
            // Shift mode moves 20 units per step, with the vertical sign inverted: Up (0, 1)
            // shifts by (0, -20).
            if(m_ViewChangeMode == 0)
            {
                modelView.ShiftView(h_step * 20, -v_step * 20);
            }
            else
            if (m_ViewChangeMode == 1)
            {
                // Rotate mode turns 10 degrees per step about (-v, -h, 0): Left (-1, 0) turns 10
                // degrees about (0, 1, 0), and Up (0, 1) turns 10 degrees about (-1, 0, 0).
                OriVectorF axis = new OriVectorF(-v_step, -h_step, 0.0f);
                modelView.RotateView(axis, 10.0f * Math.Abs(h_step + v_step));
            }
            else
            {
                // Scale mode passes h + v, so Right and Up give +1 and Left and Down give -1.
                modelView.ScaleView(h_step + v_step);
            }
        }

        /// <summary>
        /// Restarts the simulation from workpiece parameters published by the NC. Drawing is
        /// suspended until the model task and its continuation have finished.
        /// </summary>
        private async Task AsyncStart(WorkpieceParams_t w_params)
        {
            try
            {
                modelView.SuspendDraw = true;
                // Waits until both worker threads are idle, so no step uses the model that is
                // about to be replaced.
                await AsyncStop();

                int[] param = new int[1];
                param[0] = w_params.param;

                Point3DF size = new Point3DF(w_params.size1, w_params.size2, w_params.size3);
                // The resolution is turned into a power-of-two scale: 256 gives log2 = 8, and 300
                // gives about 8.23, which rounds to 8.
                int scale = (int)Math.Round(Math.Log(w_params.resolution, 2.0));
                m_Settings.CuttingMode = (CuttingSimulationMode)w_params.mode;
                // If the model cannot be created, the continuation stops the cycle that Start
                // opened below and shows the error.
                Task createTask = CreateModel(size, (WorkpieceShape)w_params.shape, scale, param).ContinueWith(t =>
                {
                    if (t.Result != CuttingSimulationError.OK)
                    {
                        Stop(t.Result);
                        UpdatePanels();
                    }
                });

                // Start runs without waiting for the model task; awaiting the task afterwards
                // keeps drawing suspended until it has finished.
                Start();
                UpdatePanels();
                await createTask;
            }
            finally
            {
                modelView.SuspendDraw = false;
            }
        }

        private void Start()
        {
            // Channel numbers are 1-based, hence the -1 when indexing the machine parameter
            // channels.
            AbstractChannel channel = _ScreenManager.ActiveChannel;
            if (channel != null)
            {
                m_MaxChannelFeed = _Server.MachParams.DataHolder.Channels[channel.Number - 1].MotionParams.MaxFeedProp / 60.0f;
            }

            m_PrevPoint = new CuttingPoint();
            // The first segment must begin at the tool's current position. If it cannot be read,
            // the cycle is not started and nothing else changes.
            if (!GetActualCuttingPoint(ref m_PrevPoint))
            {
                ShowMessageBox("Не удалось получить данные осей из ядра",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            modelView.SuspendControlEventsDraw = true;
            CuttingPoint pt;
            // Leftover points are drained before the flag is set. The kernel-data thread adds
            // points only while the flag is true, so after this the queue fills with fresh samples
            // only.
            while (m_CuttingPointsBlocked.TryTake(out pt)) { }
            m_bCycleActive = true;
            // The error counters in the statistics restart with every cycle.
            modelView.Statistics.DataCycleErrors = 0;
            modelView.Statistics.TrajectoryErrors = 0;
            modelView.Statistics.GetCuttingPointErrors = 0;
        }

        /// <summary>
        /// Clears the flag and drains the queue without waiting for the threads to go idle;
        /// AsyncStop is the variant that waits. Any error code is shown through DisplayError.
        /// </summary>
        private void Stop(CuttingSimulationError error = CuttingSimulationError.OK)
        {
            m_bCycleActive = false;
            modelView.SuspendControlEventsDraw = false;

            DisplayError(error);

            CuttingPoint pt;
            while (m_CuttingPointsBlocked.TryTake(out pt)) { };

            modelView.Invalidate();
            UpdatePanels();
        }

        private async Task AsyncStop(CuttingSimulationError error = CuttingSimulationError.OK)
        {
            m_bCycleActive = false;
            modelView.SuspendControlEventsDraw = false;

            // The waits run on a pool task so the caller is not blocked. They end when each thread
            // sets its monitor, or with OperationCanceledException when the shared token is
            // cancelled.
            Task wtask = Task.Run(() =>
            {
                simThreadMonitor.Wait(m_ThreadCancelationSource.Token);
                kernelDataThreadMonitor.Wait(m_ThreadCancelationSource.Token);
            });

            // The message is posted before the wait, so it can appear while the threads are still
            // finishing their current pass.
            DisplayError(error);

            await wtask;

            CuttingPoint pt;
            while (m_CuttingPointsBlocked.TryTake(out pt)) { };

            modelView.Invalidate();
            UpdatePanels();
        }

        /// <summary>
        /// Error messages are posted to the UI thread with BeginInvoke, because this is called from
        /// worker threads. OK and unlisted codes show nothing.
        /// </summary>
        private void DisplayError(CuttingSimulationError error)
        {
            // Nothing is shown while the screen is hidden.
            if (IsShown)
            {
                BeginInvoke(new Action(() =>
                {
                    switch (error)
                    {
                        case CuttingSimulationError.ParamError:
                            ShowMessageBox("Процесс обработки прерван: заданы ошибочные параметры функции",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;

                        case CuttingSimulationError.WrongToolType:
                            ShowMessageBox("Процесс обработки прерван: выбран инструмент,\nтип которого не подходит для заданного вида обработки",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;

                        case CuttingSimulationError.ToolNotReady:
                            ShowMessageBox("Процесс обработки прерван: инструмент не выбран\n" +
                                          "или неправильно сконфигурирован",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;

                        case CuttingSimulationError.SmallRadius:
                            // The minimum radius is MaxSize times 0.5 to the power of Scale:
                            // MaxSize 100 at Scale 8 gives 100 / 256 = 0.390625 mm.
                            string res = ((modelView.Model.MaxSize) * (float)Math.Pow((0.5), modelView.Model.Scale)).ToString() + " мм";
                            ShowMessageBox("Процесс обработки прерван: выбран инструмент с малым радиусом.\n"
                                         + "Для текущего разрешения и размера модели мин. радиус " + res,
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;

                        case CuttingSimulationError.TrajectoryError:
                            ShowMessageBox("Процесс обработки прерван: слишком большое перемещение\n" +
                                          "между точками траектории",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;

                        case CuttingSimulationError.OutOfMemory:
                            ShowMessageBox("Процесс обработки прерван: недостаточно памяти",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;

                        case CuttingSimulationError.InsufficientMemory:
                            ShowMessageBox("Процесс обработки прерван: малый объем доступной памяти",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);

                            break;

                        case CuttingSimulationError.GenericException:
                            ShowMessageBox("Процесс обработки прерван: исключение в процессе обработки",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            break;
                    }
                }));
            }
        }

        private void OnWatchingTimerTick(object sender, EventArgs e)
        {
            // Acts only when watching programmed starts is enabled and the screen is shown.
            if (m_Settings.WatchProgrammedStart && IsShown)
            {
                WorkpieceParams_t w_params;
                try
                {
                    // The timer is stopped while the handler runs and restarted in finally, even
                    // on the early return, so ticks never overlap.
                    m_WatchingTimer.Enabled = false;
                    w_params = new WorkpieceParams_t();
                    if (_Server.NcFunctions.GetChannelWorkpieceParams(_ScreenManager.ActiveChannel.Number, out w_params) != ErrorCodes.NoError)
                    {
                        return;
                    }
                    // Any newer version refreshes the settings and the camera; only a newer
                    // set_wp_version also restarts the simulation. For example, a stored 3/1
                    // against a read 4/2 restarts and updates, while against 4/1 it only updates.
                    if (m_WParams.version < w_params.version)
                    {
                        if (m_WParams.set_wp_version < w_params.set_wp_version)
                        {
                            // The parameters are copied into a local before the lambda captures
                            // them; AsyncStart then runs on the thread pool, off the timer's
                            // thread.
                            WorkpieceParams_t start_params = w_params;
                            Task.Run(async () =>
                            {
                                await AsyncStart(start_params);
                            });
                        }
                        UpdateWPSettings(w_params);
                        // Becomes the new baseline, so the same version does not trigger again on
                        // the next tick.
                        m_WParams = w_params;
                        SetDefaultCameraOri(m_Settings.CuttingMode);
                    }
                }
                finally
                {
                    m_WatchingTimer.Enabled = true;
                }
            }
        }

        private void SimulationThreadFunc(object obj)
        {
            // Loops until cancellation. While active it takes one point at a time, waiting up to
            // DrawingPeriod ms for one, and cuts from m_PrevPoint to it; while idle it sleeps for
            // DrawingPeriod.
            CancellationToken ct = (CancellationToken)obj;
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    if (m_bCycleActive)
                    {
                        // Reset while a point may be processed, so AsyncStop keeps waiting until
                        // this pass ends.
                        simThreadMonitor.Reset();
                        CuttingPoint pt;
                        // Returns false after DrawingPeriod ms without a point, and throws
                        // OperationCanceledException when the token is cancelled; the catch below
                        // turns that into a loop exit.
                        if (m_CuttingPointsBlocked.TryTake(out pt, m_Settings.DrawingPeriod, ct))
                        {
                            CuttingSimulationError res = CuttingSimulationError.OK;
                            try
                            {
                                // MemoryFailPoint reserves 16 MB up front. If that much is not
                                // available it throws InsufficientMemoryException before the model
                                // is touched, instead of failing partway through a step. Mono has
                                // no MemoryFailPoint, so there the step runs without it.
                                using (MemoryFailPoint m = OSUtilites.IsRunningMono() ? null : new MemoryFailPoint(16))
                                {
                                    res = MakeProcessingStep(m_PrevPoint, pt);
                                }
                            }
                            catch (InsufficientMemoryException)
                            {
                                res = CuttingSimulationError.InsufficientMemory;
                            }

                            // Advanced even after a failed step, so the next segment starts from
                            // the point just taken.
                            m_PrevPoint = pt;

                            // Memory and generic failures stop the cycle and replace the model
                            // with a default cube. The Wait blocks this thread until the
                            // replacement exists.
                            if (res == CuttingSimulationError.OutOfMemory ||
                                res == CuttingSimulationError.GenericException ||
                                res == CuttingSimulationError.InsufficientMemory)
                            {
                                Stop(res);
                                CreateModel(new Point3DF(100.0f, 100.0f, 100.0f)).Wait();
                            }
                            else
                            if (res != CuttingSimulationError.OK && m_Settings.StopOnErrors)
                            {
                                Stop(res);
                            }
                        }
                    }
                    else
                    {
                        simThreadMonitor.Set();
                        // Waiting on the token's handle rather than sleeping lets cancellation end
                        // the idle wait at once.
                        ct.WaitHandle.WaitOne(m_Settings.DrawingPeriod);
                    }

                    // A backlog over 30 points raises RedrawScaling linearly: 130 queued points
                    // give 1 + 100 / 100 = 2.0.
                    if (m_CuttingPointsBlocked.Count > 30)
                    {
                        modelView.RedrawScaling = 1.0 + (m_CuttingPointsBlocked.Count - 30) / 100.0;
                    }
                    else
                    {
                        modelView.RedrawScaling = 1.0;
                    }

                    modelView.Statistics.BufferLen = m_CuttingPointsBlocked.Count;
                    modelView.Statistics.SimCycleTime = m_simulationWatch.Elapsed.TotalMilliseconds;
                }
                catch (OperationCanceledException)
                {
                    continue;
                }
                finally
                {
                    // Set at the end of every pass, active or idle, so a waiter in AsyncStop is
                    // released once the pass in progress finishes.
                    simThreadMonitor.Set();
                }
            }
        }

        private void KernelDataThreadFunc(object obj)
        {
            // Samples at a fixed rate. start_time is the next scheduled time in ms, and each pass
            // sleeps until it; if the loop is more than one period late, the missed periods are
            // skipped rather than caught up.
            CancellationToken ct = (CancellationToken)obj;
            var watch = Stopwatch.StartNew();
            double start_time = 0.0;
            double cycle_period = m_Settings.ThreadPeriod;
            // Milliseconds per Stopwatch tick; ElapsedTicks times this gives the elapsed
            // milliseconds.
            double frequencyMs = 1000.0 / Stopwatch.Frequency;

            while (!ct.IsCancellationRequested)
            {
                try
                {
                    if (m_bCycleActive)
                    {
                        kernelDataThreadMonitor.Reset();
                        CuttingPoint pt = new CuttingPoint();
                        if (GetActualCuttingPoint(ref pt))
                        {
                            // Blocks while MAX_POINTS_COUNT points are queued, until the
                            // simulation thread takes one; cancellation ends the wait with
                            // OperationCanceledException.
                            m_CuttingPointsBlocked.Add(pt, ct);
                            modelView.Statistics.BufferLen = m_CuttingPointsBlocked.Count;
                            // The period is refreshed from the settings only after a successful
                            // sample.
                            cycle_period = m_Settings.ThreadPeriod;
                        }
                        else
                        {
                            modelView.Statistics.GetCuttingPointErrors++;
                            // A failed sample is counted and retried at once: continue skips the
                            // sleep and the cycle-time statistics, but still runs the finally
                            // block.
                            continue;
                        }
                    }
                    else
                    {
                        kernelDataThreadMonitor.Set();
                        // While idle the loop runs every 100 ms.
                        cycle_period = 100.0;
                    }

                    double actual_time = watch.ElapsedTicks * frequencyMs;
                    start_time += cycle_period;
                    double wait = start_time - actual_time;
                    if (wait > 0)
                    {
                        Thread.Sleep((int)Math.Floor(wait));
                    }
                    else
                    if (Math.Abs(wait) > cycle_period)
                    {
                        start_time += cycle_period * Math.Floor(Math.Abs(wait) / cycle_period);
                    }


                    // Every hour the stopwatch and the schedule restart from zero, so the
                    // accumulated start_time does not keep growing.
                    if (watch.Elapsed.TotalHours >= 1)
                    {
                        watch.Restart();
                        start_time = 0;
                    }

                    m_kernelDataWatch.Stop();
                    modelView.Statistics.DataCycleTime = m_kernelDataWatch.Elapsed.TotalMilliseconds;
                    // A pass is counted as late when it took more than 1.15 periods; with a 30 ms
                    // period that means over 34.5 ms.
                    if (m_kernelDataWatch.Elapsed.TotalMilliseconds > cycle_period * 1.15)
                    {
                        modelView.Statistics.DataCycleErrors++;
                    }
                    m_kernelDataWatch.Restart();
                }
                catch (OperationCanceledException)
                {
                    continue;
                }
                finally
                {
                    kernelDataThreadMonitor.Set();
                }
            }
        }

        private CuttingSimulationError MakeProcessingStep(CuttingPoint p0, CuttingPoint p1)
        {
            // The jump check runs before the model is locked, so a rejected point costs no lock.
            if (m_Settings.DataFiltration && !CheckCuttingPoint(p0, p1))
            {
                return CuttingSimulationError.TrajectoryError;
            }

            CuttingSimulationError res = CuttingSimulationError.OK;

            try
            {
                modelView.LockModel();

                m_simulationWatch.Restart();

                // Modes other than turning and milling leave the model untouched and return OK.
                switch (m_Settings.CuttingMode)
                {
                    case CuttingSimulationMode.Turning:
                        res = m_CuttingHelper.MakeTurningStep(
                            modelView.Model,
                            p0,
                            p1,
                            m_Settings.ZeroShift,
                            m_Settings.Orientation,
                            m_Settings.Optimization5D,
                            m_Settings.CollisionDetectionMode);
                        break;
                    case CuttingSimulationMode.Milling:
                        res = m_CuttingHelper.MakeMillingStep(
                            modelView.Model,
                            p0,
                            p1,
                            m_Settings.ZeroShift,
                            m_Settings.Orientation,
                            m_Settings.Optimization5D,
                            m_Settings.CollisionDetectionMode);
                        break;
                }

                // A collision is only shown in the view. It is turned into OK here, so it
                // never stops the cycle, not even when StopOnErrors is set.
                if (res == CuttingSimulationError.Collision)
                {
                    modelView.IndicateCollision = true;
                    res = CuttingSimulationError.OK;
                }

                // The tool marker is drawn only while the screen is shown. Its position is taken
                // back into the workpiece frame: the zero shift is subtracted, then the reverse
                // ZVW Euler transform is applied when any angle is non-zero.
                if (IsShown)
                {
                    CuttingPoint tool_pos = new CuttingPoint();
                    tool_pos = p1;
                    tool_pos.pos.X -= m_Settings.ZeroShift.X;
                    tool_pos.pos.Y -= m_Settings.ZeroShift.Y;
                    tool_pos.pos.Z -= m_Settings.ZeroShift.Z;
                    if (m_Settings.Orientation.Phi != 0.0f || m_Settings.Orientation.Theta != 0.0f || m_Settings.Orientation.Psi != 0.0f)
                    {
                        TransformMatrix tm = TransformMatrix.GetEulerMatrixZVW(m_Settings.Orientation.ConvertToRadians());
                        tool_pos.pos = tm.ReverseTransform(tool_pos.pos);
                        tool_pos.ori = tm.ReverseTransform(tool_pos.ori);
                    }
                    modelView.ToolPoint = tool_pos;
                }
            }
            catch (OutOfMemoryException)
            {
                return CuttingSimulationError.OutOfMemory;
            }
            catch
            {
                return CuttingSimulationError.GenericException;
            }
            finally
            {
                // Runs on every exit, so the step time is always recorded and the model lock is
                // always released.
                m_simulationWatch.Stop();
                modelView.UnlockModel();
            }

            return res;
        }

        private bool GetActualCuttingPoint(ref CuttingPoint p)
        {
            // Returns false when there is no connection, no NC functions, no active channel, or
            // when the position and orientation cannot be read; a tool that is not ready still
            // yields a point.
            if (_Server == null || _Server.ConnectState != ConnectStates.Connected || _Server.NcFunctions == null)
                return false;

            AbstractChannel chan = _ScreenManager.ActiveChannel;
            if (chan == null) return false;

            uint tool_index = chan.IpoParams.tool_index;
            uint tool_edge_index = chan.IpoParams.tool_edge_index;
            // Edge indices 4 and above mark the tool as not ready and are never used to index
            // cutting_edge.
            if (tool_edge_index >= 4)
            {
                p.tool_ready = false;
            }

            ToolParam_t tool = new ToolParam_t();
            if (tool_edge_index >= 4 || !_Server.ToolTable.GetTool((int)tool_index, ref tool))
            {
                p.tool_ready = false;
            }
            else
            {
                // With a valid edge and a tool found in the table, readiness is whatever Prepare
                // reports for that cutting edge and tool group.
                p.tool_ready = p.tool.Prepare(ref tool.cutting_edge[tool_edge_index], tool.tool_group);
            }

            NcChannelToolPosAndOriData data = new NcChannelToolPosAndOriData();

            if (_Server.NcFunctions.GetChannelToolPosAndOriData(chan.Number, CoordinateSystemType.MCS, out data)
                != ErrorCodes.NoError)
            {
                return false;
            }


            // The programmed position is read in machine coordinates.
            p.pos = new Point3DF((float)data.prg_pos.x, (float)data.prg_pos.y, (float)data.prg_pos.z);

            // A ready milling cutter in turning mode gets the fixed orientation (0, pi/2, 0);
            // every other case uses the programmed Euler angles.
            if (p.tool_ready && p.tool.tool_group == ToolGroupType.MillingCutters
                && m_Settings.CuttingMode == CuttingSimulationMode.Turning)
            {
                OriAnglesF ori = new OriAnglesF(0.0f, (float)Math.PI / 2, 0.0f);
                p.ori = ori.ToVector();
            }
            else
            {
                OriAnglesF ori = new OriAnglesF(
                    (float)data.prg_angles.phi,
                    (float)data.prg_angles.theta,
                    (float)data.prg_angles.psi);
                p.ori = ori.ToVector();
            }

            // Stopwatch ticks; CheckCuttingPoint compares these stamps between consecutive points.
            p.timestamp = Stopwatch.GetTimestamp();

            return true;
        }

        private bool CheckCuttingPoint(CuttingPoint p0, CuttingPoint p1)
        {
            // Compares squared lengths, so no square root is needed: the step passes when its
            // length is at most three times max_dist.
            Point3DF dist = p1.pos - p0.pos;
            float dd = dist.X * dist.X + dist.Y * dist.Y + dist.Z * dist.Z;

            // The tick difference is divided by 10000 and floored at the larger of ThreadPeriod
            // and 50. With ThreadPeriod 30 and a difference of 300000 ticks, this gives max(30,
            // 50) = 50.
            float proc_time = Math.Max((p1.timestamp - p0.timestamp) / 10000.0f, Math.Max(m_Settings.ThreadPeriod, 50));
            // Example: a MaxFeedProp of 6000 gives m_MaxChannelFeed 100, so with proc_time 50
            // max_dist is 5 and steps up to 15 long pass (dd up to 225).
            float max_dist = m_MaxChannelFeed * proc_time / 1000.0f;

            bool bRes = dd <= 9.0f * max_dist * max_dist;
            if (!bRes)
            {
                modelView.Statistics.TrajectoryErrors++;
            }
            return bRes;
        }

        public bool SaveSettings()
        {
            // The settings are written with DataContractSerializer to a relative path, which
            // resolves against the process's current directory; a failure is logged and reported
            // as false.
            DataContractSerializer formatter = new DataContractSerializer(typeof(CuttingSimulationScreenSettings));
            try
            {
                using (Stream fStream = new FileStream("3dsimsettings.bin", FileMode.Create, FileAccess.Write, FileShare.None))
                {
                    formatter.WriteObject(fStream, m_Settings);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }
            return true;
        }

        public bool LoadSettings()
        {
            // Any failure, including a missing file, is logged and replaced by the defaults of
            // ResetSettings. Only settings actually read from the file are clamped by
            // CheckAndRepairSettings.
            DataContractSerializer formatter = new DataContractSerializer(typeof(CuttingSimulationScreenSettings));
            try
            {
                using (FileStream fs = new FileStream("3dsimsettings.bin", FileMode.Open, FileAccess.Read))
                {
                    m_Settings = (CuttingSimulationScreenSettings)formatter.ReadObject(fs);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                ResetSettings();
                return false;
            }
            CheckAndRepairSettings();
            return true;
        }

        /// <summary>
        /// Clamps the loaded values to the ranges the rest of the screen relies on. For example,
        /// ThreadPeriod of at least 1 keeps the kernel loop's period positive, and DrawingPeriod of
        /// at least 20 bounds how often the idle simulation loop wakes up.
        /// </summary>
        public void CheckAndRepairSettings()
        {
            if(m_Settings.ThreadPeriod < 1)
            {
                m_Settings.ThreadPeriod = 1;
            }
            if(m_Settings.DrawingPeriod < 20)
            {
                m_Settings.DrawingPeriod = 20;
            }
            if(m_Settings.WorkpieceSize.X < 0.001f)
            {
                m_Settings.WorkpieceSize.X = 0.001f;
            }
            if (m_Settings.WorkpieceSize.Y < 0.001f)
            {
                m_Settings.WorkpieceSize.Y = 0.001f;
            }
            if (m_Settings.WorkpieceSize.Z < 0.001f)
            {
                m_Settings.WorkpieceSize.Z = 0.001f;
            }
            if(m_Settings.ModelScale < 2)
            {
                m_Settings.ModelScale = 2;
            }
            else
            if(m_Settings.ModelScale > 16)
            {
                m_Settings.ModelScale = 16;
            }
            if(m_Settings.ScalingSensitivity < 0)
            {
                m_Settings.ScalingSensitivity = 0;
            }
            else
            if (m_Settings.ScalingSensitivity > 100)
            {
                m_Settings.ScalingSensitivity = 100;
            }
            if (m_Settings.RotationSensitivity < 0)
            {
                m_Settings.RotationSensitivity = 0;
            }
            else
            if (m_Settings.RotationSensitivity > 100)
            {
                m_Settings.RotationSensitivity = 100;
            }
            if (m_Settings.AmbientLightLevel < 0)
            {
                m_Settings.AmbientLightLevel = 0;
            }
            else
            if (m_Settings.AmbientLightLevel > 90)
            {
                m_Settings.AmbientLightLevel = 90;
            }
            if(m_Settings.SurfaceRebuildRadius < 1)
            {
                m_Settings.SurfaceRebuildRadius = 1;
            }
            else
            if (m_Settings.SurfaceRebuildRadius > 15)
            {
                m_Settings.SurfaceRebuildRadius = 15;
            }
            if (m_Settings.SurfaceCorrectRadius < 1)
            {
                m_Settings.SurfaceCorrectRadius = 1;
            }
            else
            if (m_Settings.SurfaceCorrectRadius > 15)
            {
                m_Settings.SurfaceCorrectRadius = 15;
            }
            // Keeps the correction threshold between 5 and 90 degrees, so the cosine passed to
            // CorrectNormals stays between 0 and about 0.996.
            if (m_Settings.SurfaceCorrectTreshold < 5)
            {
                m_Settings.SurfaceCorrectTreshold = 5;
            }
            else
            if (m_Settings.SurfaceCorrectTreshold > 90)
            {
                m_Settings.SurfaceCorrectTreshold = 90;
            }
            if(m_Settings.GridIntervals < 2)
            {
                m_Settings.GridIntervals = 2;
            }
            else
            if(m_Settings.GridIntervals > 50)
            {
                m_Settings.GridIntervals = 50;
            }

            // An unknown mode falls back to milling, so MakeProcessingStep always has a branch to
            // run.
            if(m_Settings.CuttingMode != CuttingSimulationMode.Turning &&
                m_Settings.CuttingMode != CuttingSimulationMode.Milling)
            {
                m_Settings.CuttingMode = CuttingSimulationMode.Milling;
            }
        }

        /// <summary>
        /// Defaults used when no settings file can be read: filtering of trajectory jumps on,
        /// watching programmed starts off, and a 100 x 100 x 100 parallelepiped at scale 8.
        /// </summary>
        public void ResetSettings()
        {
            m_Settings.ThreadPeriod = 30;
            m_Settings.CuttingMode = CuttingSimulationMode.Milling;
            m_Settings.ZeroShift.X = 0;
            m_Settings.ZeroShift.Y = 0;
            m_Settings.ZeroShift.Z = 0;
            m_Settings.Orientation.Phi = 0;
            m_Settings.Orientation.Theta = 0;
            m_Settings.Orientation.Psi = 0;
            m_Settings.WorkpieceSize.X = 100.0f;
            m_Settings.WorkpieceSize.Y = 100.0f;
            m_Settings.WorkpieceSize.Z = 100.0f;
            m_Settings.ModelScale = 8;
            m_Settings.I1 = 2;
            m_Settings.DrawAxis = true;
            m_Settings.ComplexLighting = true;
            m_Settings.ScalingSensitivity = 50;
            m_Settings.RotationSensitivity = 50;
            m_Settings.BackgroundColor = Color.Black;
            m_Settings.AxisColor = Color.Green;
            m_Settings.ModelColor = Color.Azure;
            m_Settings.ModelProcessedColor = Color.Azure;
            m_Settings.ToolPosColor = Color.Red;
            m_Settings.AmbientLightLevel = 10;
            m_Settings.DrawingPeriod = 100;
            m_Settings.ShowStatistics = false;
            m_Settings.SurfaceRebuildRadius = 1;
            m_Settings.SurfaceRebuildNoWeights = false;
            m_Settings.SurfaceCorrectRadius = 1;
            m_Settings.SurfaceCorrectTreshold = 60;
            m_Settings.SurfaceCorrectNoWeights = false;
            m_Settings.WatchProgrammedStart = false;
            m_Settings.StopOnErrors = false;
            m_Settings.DrawGrid = false;
            m_Settings.GridIntervals = 4;
            m_Settings.Optimization5D = false;
            m_Settings.CollisionDetectionMode = false;
            m_Settings.DataFiltration = true;
        }

        private void UpdateWPSettings(WorkpieceParams_t w_params)
        {
            // Copies the NC workpiece parameters without clamping. Mode and shape are cast
            // directly, and the resolution becomes a rounded log2 scale: 256 gives 8.
            m_Settings.CuttingMode = (CuttingSimulationMode)w_params.mode;
            m_Settings.Shape = (WorkpieceShape)w_params.shape;
            m_Settings.ModelScale = (int)Math.Round(Math.Log(w_params.resolution, 2.0));
            m_Settings.WorkpieceSize = new Point3DF(w_params.size1, w_params.size2, w_params.size3);
            m_Settings.ZeroShift.X = w_params.zero_x;
            m_Settings.ZeroShift.Y = w_params.zero_y;
            m_Settings.ZeroShift.Z = w_params.zero_z;
            m_Settings.Orientation.Phi = w_params.phi;
            m_Settings.Orientation.Theta = w_params.theta;
            m_Settings.Orientation.Psi = w_params.psi;
            m_Settings.I1 = w_params.param;
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes only the designer container; the worker threads and the model are released
            // in DestroyControl.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Code generated by the Windows Form Designer

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.modelView = new VoxelModeling.VoxelModelView();
            this.channelAxisControl1 = new DravoTra.ChannelAxisControl();
            this.programViewControl1 = new DravoTra.ProgramViewControl();
            this.channelSpindleControl1 = new DravoTra.ChannelSpindleControl();
            this.panel_Top.SuspendLayout();
            this.panel_Bottom.SuspendLayout();
            this.panel_Top_Left.SuspendLayout();
            this.panel_Top_Right.SuspendLayout();
            this.panel_Bottom_Left.SuspendLayout();
            this.panel_Bottom_Right.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_Top
            // 
            this.panel_Top.Size = new System.Drawing.Size(892, 357);
            // 
            // panel_Divider
            // 
            this.panel_Divider.Location = new System.Drawing.Point(2, 359);
            // 
            // panel_Bottom
            // 
            this.panel_Bottom.Location = new System.Drawing.Point(2, 361);
            this.panel_Bottom.Size = new System.Drawing.Size(892, 213);
            // 
            // panel_Top_Left
            // 
            this.panel_Top_Left.Controls.Add(this.modelView);
            this.panel_Top_Left.Size = new System.Drawing.Size(537, 357);
            // 
            // panel_Top_Divider
            // 
            this.panel_Top_Divider.Location = new System.Drawing.Point(537, 0);
            this.panel_Top_Divider.Size = new System.Drawing.Size(2, 357);
            // 
            // panel_Top_Right
            // 
            this.panel_Top_Right.Controls.Add(this.programViewControl1);
            this.panel_Top_Right.Location = new System.Drawing.Point(539, 0);
            this.panel_Top_Right.Size = new System.Drawing.Size(353, 357);
            // 
            // panel_Bottom_Left
            // 
            this.panel_Bottom_Left.Controls.Add(this.channelAxisControl1);
            this.panel_Bottom_Left.Size = new System.Drawing.Size(537, 213);
            // 
            // panel_Bottom_Divider
            // 
            this.panel_Bottom_Divider.Location = new System.Drawing.Point(537, 0);
            this.panel_Bottom_Divider.Size = new System.Drawing.Size(2, 213);
            // 
            // panel_Bottom_Right
            // 
            this.panel_Bottom_Right.Controls.Add(this.channelSpindleControl1);
            this.panel_Bottom_Right.Location = new System.Drawing.Point(539, 0);
            this.panel_Bottom_Right.Size = new System.Drawing.Size(353, 213);
            // 
            // modelView
            // 
            this.modelView.Active = false;
            this.modelView.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.modelView.ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.modelView.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.modelView.ControlFontLargeSize = 1.25F;
            this.modelView.ControlFontSmallSize = 0.75F;
            this.modelView.ControlForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.modelView.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.LargeSize;
            this.modelView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.modelView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.modelView.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.modelView.HeaderBackColor = System.Drawing.Color.Empty;
            this.modelView.HeaderFont = null;
            this.modelView.HeaderForeColor = System.Drawing.Color.Empty;
            this.modelView.Location = new System.Drawing.Point(0, 0);
            this.modelView.Name = "modelView";
            this.modelView.Size = new System.Drawing.Size(535, 355);
            this.modelView.TabIndex = 0;
            this.modelView.TabStop = false;
            // 
            // channelAxisControl1
            // 
            this.channelAxisControl1.Active = false;
            this.channelAxisControl1.ActiveAxisIndex = -1;
            this.channelAxisControl1.ActiveChannel = null;
            this.channelAxisControl1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.channelAxisControl1.ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.channelAxisControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.channelAxisControl1.ControlFontLargeSize = 1.25F;
            this.channelAxisControl1.ControlFontSmallSize = 0.75F;
            this.channelAxisControl1.ControlForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.channelAxisControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.LargeSize;
            this.channelAxisControl1.CurrentValueWidth = 0;
            this.channelAxisControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.channelAxisControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.channelAxisControl1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.channelAxisControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.channelAxisControl1.HeaderFont = null;
            this.channelAxisControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.channelAxisControl1.HeaderWidth = 0;
            this.channelAxisControl1.Icon = new PcNcTerminalCommon.Icons[32];
            this.channelAxisControl1.IconType = DravoTra.AxisCoordControlIconTypes.Axis;
            this.channelAxisControl1.Location = new System.Drawing.Point(0, 0);
            this.channelAxisControl1.MaxAxisNumber = 0;
            this.channelAxisControl1.Name = "channelAxisControl1";
            this.channelAxisControl1.ShowAxisStateIcons = false;
            this.channelAxisControl1.ShowAxShift = false;
            this.channelAxisControl1.ShowChannelHeader = true;
            this.channelAxisControl1.ShowCurrentValue = true;
            this.channelAxisControl1.ShowDistanceInsteadEndPosition = false;
            this.channelAxisControl1.ShowEndValue = true;
            this.channelAxisControl1.ShowHeader = true;
            this.channelAxisControl1.ShowImage = true;
            this.channelAxisControl1.ShowPositionTrackBar = false;
            this.channelAxisControl1.ShowUnit = true;
            this.channelAxisControl1.Size = new System.Drawing.Size(535, 211);
            this.channelAxisControl1.TabIndex = 0;
            this.channelAxisControl1.TabStop = false;
            this.channelAxisControl1.TwoChannelsMode = false;
            // 
            // programViewControl1
            // 
            this.programViewControl1.Active = false;
            this.programViewControl1.ActiveChannel = null;
            this.programViewControl1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.programViewControl1.ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.programViewControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.programViewControl1.ControlFontLargeSize = 1.25F;
            this.programViewControl1.ControlFontSmallSize = 0.75F;
            this.programViewControl1.ControlForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.programViewControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.LargeSize;
            this.programViewControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.programViewControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.programViewControl1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.programViewControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.programViewControl1.HeaderFont = null;
            this.programViewControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.programViewControl1.Location = new System.Drawing.Point(0, 0);
            this.programViewControl1.Margin = new System.Windows.Forms.Padding(0);
            this.programViewControl1.Name = "programViewControl1";
            this.programViewControl1.ShowNumbers = true;
            this.programViewControl1.Size = new System.Drawing.Size(351, 355);
            this.programViewControl1.TabIndex = 0;
            this.programViewControl1.TabStop = false;
            this.programViewControl1.TwoChannelsMode = false;
            // 
            // channelSpindleControl1
            // 
            this.channelSpindleControl1.Active = false;
            this.channelSpindleControl1.ActiveChannel = null;
            this.channelSpindleControl1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.channelSpindleControl1.ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.channelSpindleControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.channelSpindleControl1.ControlFontLargeSize = 1.25F;
            this.channelSpindleControl1.ControlFontSmallSize = 0.75F;
            this.channelSpindleControl1.ControlForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.channelSpindleControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.LargeSize;
            this.channelSpindleControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.channelSpindleControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.channelSpindleControl1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.channelSpindleControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.channelSpindleControl1.HeaderFont = null;
            this.channelSpindleControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.channelSpindleControl1.HeaderWidth = 110;
            this.channelSpindleControl1.Location = new System.Drawing.Point(0, 0);
            this.channelSpindleControl1.Name = "channelSpindleControl1";
            this.channelSpindleControl1.ShowActualValues = false;
            this.channelSpindleControl1.ShowHeader = true;
            this.channelSpindleControl1.ShowImage = true;
            this.channelSpindleControl1.ShowUnit = true;
            this.channelSpindleControl1.Size = new System.Drawing.Size(351, 211);
            this.channelSpindleControl1.TabIndex = 0;
            this.channelSpindleControl1.TabStop = false;
            this.channelSpindleControl1.TwoChannelsMode = false;
            // 
            // CuttingSimulationScreen
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.panel_Top.ResumeLayout(false);
            this.panel_Bottom.ResumeLayout(false);
            this.panel_Top_Left.ResumeLayout(false);
            this.panel_Top_Right.ResumeLayout(false);
            this.panel_Bottom_Left.ResumeLayout(false);
            this.panel_Bottom_Right.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// The voxel view whose LockModel and UnlockModel pair guards every read and replacement of
        /// the model, on both the worker threads and the background tasks.
        /// </summary>
        private VoxelModelView modelView;
        /// <summary>
        /// Bound to the active channel in OnShowUserScreen and registered as a child control in
        /// InitControl.
        /// </summary>
        private ChannelAxisControl channelAxisControl1;
        private ProgramViewControl programViewControl1;
        private ChannelSpindleControl channelSpindleControl1;
    }
}
