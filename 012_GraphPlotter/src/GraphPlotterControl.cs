/*
 * Hosts a plotter in a WinForms control and drives it from a background thread. Calls such as
 * RefreshAll, ResizePlotter and InitPlotterSurface only append a PlotterCommands value to
 * plotterCommandsList under its lock. Each cycle the Draw loop drains that list and runs the
 * commands, then, while Ready and idle, feeds newly stored points of active graphics to the
 * Plotter. statePlotter gates the flow: StartDraw sets NotInitialized, Initialize leads to Ready,
 * StopDraw sets None, and failures set Error. Painting copies the GraphicsDevice's layered
 * bitmaps, and mouse drag and wheel pan and zoom in ManualChange scope.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using EvvaVo;
using System.Threading;
using System.Drawing;

namespace GraphPlotter
{
    [Serializable]
    public partial class GraphPlotterControl : UserControl, IGraphPlotter
    {
        #region Поля

        /// <summary>
        /// Created in the constructor and replaced whenever SetSettingsPlotter runs, so a reference
        /// taken earlier through MainPlotter may point to an old instance.
        /// </summary>
        [NonSerialized]
        private Plotter mainPlotter;
        /// <summary>
        /// Its change events are wired to the settingsPlotter handlers below; SetSettingsPlotter
        /// moves these subscriptions to a new instance.
        /// </summary>
        [NonSerialized]
        private PlotterSettings plotterSettings;
        /// <summary>
        /// Null until InitPlotter or the DataManager setter assigns it; the Draw loop checks for
        /// null before polling it.
        /// </summary>
        [NonSerialized]
        private PlotterDataStorage dataManager;
        /// <summary>
        /// Its bitmaps and offsets are read by InternalPaint while holding a lock on this object.
        /// </summary>
        [NonSerialized]
        private GraphicsDevice graphDevice;
        /// <summary>
        /// Written both by the drawing thread and by calls on the caller's thread; RefreshAll,
        /// ResizePlotter and AutoScale ignore requests while it is None, NotInitialized or Error.
        /// </summary>
        [NonSerialized]
        private PlotterState statePlotter;
        
        /// <summary>
        /// Queue shared between callers and the drawing thread; each add and the drain in Draw lock
        /// the list object itself.
        /// </summary>
        [NonSerialized]
        private List<PlotterCommands> plotterCommandsList = new List<PlotterCommands>();
        /// <summary>
        /// Per graphic index, how many points the Draw loop has already handed to the Plotter; the
        /// constructor fills MAX_COUNT_GRAPHICS zeros so a new graphic starts from its first point.
        /// </summary>
        private List<int> lastPointGraphics = new List<int>();
        
        /// <summary>
        /// Background thread running Draw; StopDraw aborts it and StartDraw replaces it once it has
        /// stopped.
        /// </summary>
        private Thread threadGraph;
        /// <summary>
        /// Used only by the drawing thread; being a set, it collapses duplicate commands queued
        /// within one cycle, so ten RefreshAll calls before a drain still redraw once.
        /// </summary>
        private HashSet<PlotterCommands> threadCommands = new HashSet<PlotterCommands>();

        private FormGraphPlotterSettings graphPlotterSettingsForm;
        
        private PlotterDrawingPlane drawingPlane;
        private PlotterScale plotterScale;

        /// <summary>
        /// Drag state: set on a left press in ManualChange scope, cleared on left release or when
        /// the mouse leaves; locationMouseDown is the anchor each move is measured from.
        /// </summary>
        private bool mouseDown = false;
        private Point locationMouseDown;

        #endregion


        #region Свойства

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Plotter MainPlotter
        {
            get { return mainPlotter; }
            set { mainPlotter = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PlotterSettings SettingsPlotter
        {
            get { return plotterSettings; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PlotterDataStorage DataManager
        {
            get { return dataManager; }
            // Moves the GraphicDataChange subscription from the old storage to the new one and
            // hands the storage to the Plotter; the value must not be null because the new
            // subscription dereferences it, which is why InitPlotter checks it first.
            set
            {
                if (dataManager != null)
                {
                    dataManager.GraphicDataChange -= dataManagerGraphicDataChange;
                }
                dataManager = value;
                if (mainPlotter != null) { mainPlotter.DataManager = dataManager; }
                dataManager.GraphicDataChange += dataManagerGraphicDataChange;
            }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GraphicsDevice GraphDevice
        {
            get { return graphDevice; }
            set { graphDevice = value; }
        }
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public PlotterState StatePlotter
        {
            get { return statePlotter; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public List<PlotterCommands> PlotterCommandsList
        {
            get { return plotterCommandsList; }
        }

        #endregion


        #region События

        public delegate void PlotterEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Raised on the calling thread after StartDraw, StopDraw, InitPlotterSurface, RefreshAll
        /// and ResizePlotter; RefreshAll can also run on the drawing thread, so handlers may be
        /// called from either.
        /// </summary>
        public event PlotterEventHandler WasProduced;

        protected void OnProduced()
        {
            WasProduced?.Invoke(this, EventArgs.Empty);
        }

        #endregion


        #region Конструкторы

        /// <summary>
        /// Builds settings, device and plotter in dependency order: the device needs the settings,
        /// the plotter needs both, and drawingPlane and plotterScale are cached from the device for
        /// the coordinate hint. The plotter gets a null storage here; the DataManager setter
        /// supplies one later. No drawing thread starts until StartDraw.
        /// </summary>
        public GraphPlotterControl()
        {
            this.DoubleBuffered = true;
            InitializeComponent();

            plotterSettings = new PlotterSettings();
            plotterSettings.ChangedPlotterType += settingsPlotterChangedPlotterType;
            plotterSettings.ChangedScopeGraph += settingsPlotterChangedScopeGraph;
            plotterSettings.ChangedActiveGraphic += settingsPlotterChangedActiveGraphic;
            plotterSettings.ChangedSettingsGraphic += settingsPlotterChangedSettingsGraphic;
            plotterSettings.NeedRefreshGraphic += settingsPlotterNeedRefreshGraphic;

            graphDevice = new GraphicsDevice(plotterSettings);
            mainPlotter = new Plotter(dataManager, graphDevice, plotterSettings);
            drawingPlane = graphDevice.DrawingPlane;
            plotterScale = graphDevice.PlotterScale;
            OnProduced();

            graphPlotterSettingsForm = new FormGraphPlotterSettings(this);
            this.MouseWheel += GraphPlotterControlMouseWheel;

            for (int i = 0; i < GraphPlotterCommon.MAX_COUNT_GRAPHICS; i++)
            {
                lastPointGraphics.Add(0);
            }
        }

        #endregion


        #region Управление плоттером

        /// <summary>
        /// Detaches the five handlers from the old settings so its events no longer reach this
        /// control, points the device at the new settings, builds a fresh Plotter on the current
        /// storage and device, then reattaches the handlers. ResizePlotter queues a resize only if
        /// the state allows it, while Invalidate repaints in any state.
        /// </summary>
        public void SetSettingsPlotter(PlotterSettings settingsPlotter)
        {
            if (plotterSettings != null)
            {
                plotterSettings.ChangedPlotterType -= settingsPlotterChangedPlotterType;
                plotterSettings.ChangedScopeGraph -= settingsPlotterChangedScopeGraph;
                plotterSettings.ChangedActiveGraphic -= settingsPlotterChangedActiveGraphic;
                plotterSettings.ChangedSettingsGraphic -= settingsPlotterChangedSettingsGraphic;
                plotterSettings.NeedRefreshGraphic -= settingsPlotterNeedRefreshGraphic;
                plotterSettings = null;
            }
            plotterSettings = settingsPlotter;
            graphDevice.PlotterSettings = plotterSettings;
            mainPlotter = new Plotter(dataManager, graphDevice, plotterSettings);
            plotterSettings.ChangedPlotterType += settingsPlotterChangedPlotterType;
            plotterSettings.ChangedScopeGraph += settingsPlotterChangedScopeGraph;
            plotterSettings.ChangedActiveGraphic += settingsPlotterChangedActiveGraphic;
            plotterSettings.ChangedSettingsGraphic += settingsPlotterChangedSettingsGraphic;
            plotterSettings.NeedRefreshGraphic += settingsPlotterNeedRefreshGraphic;
            ResizePlotter();
            this.Invalidate();
        }

        /// <summary>
        /// Always replaces the current storage with a new empty one before initializing.
        /// </summary>
        public void InitPlotter()
        {
            dataManager = new PlotterDataStorage();
            InitPlotter(dataManager);
        }
        /// <summary>
        /// Order matters: StartDraw resets the state to NotInitialized, so InitPlotterSurface must
        /// come after it, otherwise the Initialize command's move to Ready could be overwritten. On
        /// null storage it reports an error and changes nothing.
        /// </summary>
        public void InitPlotter(PlotterDataStorage dataStorage)
        {
            if (dataStorage == null)
            {
                GraphPlotterCommon.ShowErrorMessage("Ошибка инициализации!", "Ошибка инициализации плоттера! Передана пустая ссылка на объект хранилища.");
                return;
            }
            DataManager = dataStorage;
            StartDraw();
            InitPlotterSurface();
        }

        /// <summary>
        /// Ensures a drawing thread exists and sets the state to NotInitialized, which blocks
        /// refresh, resize and auto-scale requests until an Initialize command runs; if starting
        /// throws, the exception is logged and shown, and the state becomes Error.
        /// </summary>
        public void StartDraw()
        {
            try
            {
                // A new thread is started only when there is none or the old one has ended; one in
                // any other state is left running as it is.
                if (threadGraph == null ||
                    (threadGraph.ThreadState & (ThreadState.Aborted | ThreadState.Stopped)) != 0)
                {
                    threadGraph = new Thread(Draw);
                    threadGraph.IsBackground = true;
                    threadGraph.Start();
                }
                else if (threadGraph.ThreadState == (ThreadState.Background | ThreadState.Suspended))
                {
                    threadGraph.Start();
                }
                statePlotter = PlotterState.NotInitialized;
                OnProduced();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                GraphPlotterCommon.ShowErrorMessage("Ошибка!", "Ошибка запуска плоттера: " + ex.Message);
                statePlotter = PlotterState.Error;
            }
        }

        /// <summary>
        /// State None makes RefreshAll, ResizePlotter and AutoScale ignore calls. The thread
        /// reference is kept; StartDraw creates a new thread only once it has ended.
        /// </summary>
        public void StopDraw()
        {
            // Acts only when a thread was ever created; with none, state and event are left as
            // they are.
            if (threadGraph != null)
            {
                threadGraph.Abort();
                statePlotter = PlotterState.None;
                OnProduced();
            }
        }

        /// <summary>
        /// Does nothing while the plotter is Ready or Run. Otherwise it queues Initialize, which
        /// threadInitializePlotter runs on the drawing thread, then blocks the caller for 100 ms
        /// before raising WasProduced.
        /// </summary>
        public void InitPlotterSurface()
        {
            if (statePlotter == PlotterState.Run || statePlotter == PlotterState.Ready)
            {
                return;
            }
            lock (plotterCommandsList) { plotterCommandsList.Add(PlotterCommands.Initialize); }
            Thread.Sleep(100);
            OnProduced();
        }

        /// <summary>
        /// Queues a full redraw; the drawing thread runs threadRefreshPlotter on its next cycle.
        /// </summary>
        public void RefreshAll()
        {
            if (statePlotter == PlotterState.None ||
                statePlotter == PlotterState.NotInitialized ||
                statePlotter == PlotterState.Error)
            { return; }
            lock (plotterCommandsList) { plotterCommandsList.Add(PlotterCommands.Refresh); }
            OnProduced();
        }

        /// <summary>
        /// Queues a resize to whatever the client size is when the drawing thread runs it.
        /// </summary>
        public void ResizePlotter()
        {
            if (statePlotter == PlotterState.None ||
                statePlotter == PlotterState.NotInitialized ||
                statePlotter == PlotterState.Error)
            { return; }

            lock (plotterCommandsList) { plotterCommandsList.Add(PlotterCommands.Resize); }
            OnProduced();
        }


        /// <summary>
        /// Only stores the point; the Draw loop notices the grown point count on a later cycle and
        /// plots it.
        /// </summary>
        public void AddPoint(int idGraphic, float value)
        {
            dataManager.AddPoint(idGraphic, value);
        }
        public void AddPoint(int idGraphic, PointData point)
        {
            dataManager.AddPoint(idGraphic, point);
        }

        /// <summary>
        /// Pans through the Plotter and queues a redraw only when the Plotter returns true.
        /// </summary>
        public void MovingInValues(int deltaX, int deltaY)
        {
            bool needRefresh = mainPlotter.MovingInValues(deltaX, deltaY);
            if (needRefresh) { RefreshAll(); }
        }
        public void MovingInPixels(int deltaX, int deltaY)
        {
            bool needRefresh = mainPlotter.MovingInPixels(deltaX, deltaY);
            if (needRefresh) { RefreshAll(); }
        }

        /// <summary>
        /// Each offset setter changes the Plotter's origin and then queues a redraw, which
        /// RefreshAll drops while the state is None, NotInitialized or Error.
        /// </summary>
        public void SetOffSetValues(float leftOffset, float topOffset)
        {
            mainPlotter.SetNullPointValues(leftOffset, topOffset);
            RefreshAll();
        }
        public void SetOffsetXValue(float leftOffset)
        {
            mainPlotter.SetNullPointHorizontalAxisValue(leftOffset);
            RefreshAll();
        }
        public void SetOffsetYValue(float topOffset)
        {
            mainPlotter.SetNullPointVerticalAxisValue(topOffset);
            RefreshAll();
        }

        public void SetScale(DirectionAxis axis, float scale)
        {
            mainPlotter.SetScale(axis, scale, false);
            RefreshAll();
        }
        /// <summary>
        /// Applies the same scale to every DirectionAxis value and queues one refresh per axis; the
        /// set in Draw merges them when they are drained in the same cycle.
        /// </summary>
        public void SetScale(float scale)
        {
            foreach (DirectionAxis axis in Enum.GetValues(typeof(DirectionAxis)))
            {
                mainPlotter.SetScale(axis, scale, false);
                RefreshAll();
            }
        }

        /// <summary>
        /// Zooms by moving each axis's grid step to ZoomSeries.GetPrevValue and picking the scale
        /// that spans that value over NormalStepPx pixels. If the current step were 10 and
        /// GetPrevValue returned 5, one grid cell would then cover 5 units in the same pixel width.
        /// </summary>
        public void Increase()
        {
            foreach (DirectionAxis axis in Enum.GetValues(typeof(DirectionAxis)))
            {
                mainPlotter.PlotterScale.GetScaleAxis(axis);
                float currentStep = mainPlotter.GridPlotter.StepValueAxis[(int)axis];
                double nextStep = mainPlotter.ZoomSeries.GetPrevValue(currentStep);
                int stepPx = mainPlotter.GridPlotter.NormalStepPx;
                float scale = mainPlotter.PlotterScale.GetScaleFromValueAndPixels((float)nextStep, stepPx);
                mainPlotter.SetScale(axis, scale, false);
                Console.WriteLine("curStep: " + currentStep.ToString() + "; nextStep: " + nextStep.ToString());
                RefreshAll();
            }
        }
        /// <summary>
        /// Doubles each axis's current scale directly, without consulting ZoomSeries; DecreaseByTwo
        /// halves it the same way.
        /// </summary>
        public void IncreaseByTwo()
        {
            foreach (DirectionAxis axis in Enum.GetValues(typeof(DirectionAxis)))
            {
                float scale = mainPlotter.PlotterScale.GetScaleAxis(axis) * 2f;
                mainPlotter.SetScale(axis, scale, false);
                RefreshAll();
            }
        }

        /// <summary>
        /// Mirror of Increase that uses ZoomSeries.GetNextValue, so the grid step moves to the
        /// following entry of the series.
        /// </summary>
        public void Decrease()
        {
            foreach (DirectionAxis axis in Enum.GetValues(typeof(DirectionAxis)))
            {
                mainPlotter.PlotterScale.GetScaleAxis(axis);
                float currentStep = mainPlotter.GridPlotter.StepValueAxis[(int)axis];
                double nextStep = mainPlotter.ZoomSeries.GetNextValue(currentStep);
                int stepPx = mainPlotter.GridPlotter.NormalStepPx;
                float scale = mainPlotter.PlotterScale.GetScaleFromValueAndPixels((float)nextStep, stepPx);
                mainPlotter.SetScale(axis, scale, false);
                RefreshAll();
            }
        }
        public void DecreaseByTwo()
        {
            foreach (DirectionAxis axis in Enum.GetValues(typeof(DirectionAxis)))
            {
                float scale = mainPlotter.PlotterScale.GetScaleAxis(axis) / 2f;
                mainPlotter.SetScale(axis, scale, false);
                RefreshAll();
            }
        }

        public void AddPoint(string nameGraphic, float x, float y, float z) { }

        /// <summary>
        /// Pans by one grid cell (NormalStepPx pixels) only in ManualChange scope; each direction
        /// passes the same signs to MovingInPixels as a one-cell mouse drag that way would, for
        /// example Right passes a negative X just like a rightward drag.
        /// </summary>
        public void MoveOneStep(MoveDirection direction)
        {
            if (plotterSettings.ScopeGraph != ScopeGraph.ManualChange) { return; }
            switch (direction)
            {
                case MoveDirection.Left:
                    MovingInPixels(mainPlotter.GridPlotter.NormalStepPx, 0);
                    break;
                case MoveDirection.Right:
                    MovingInPixels(-mainPlotter.GridPlotter.NormalStepPx, 0);
                    break;
                case MoveDirection.Up:
                    MovingInPixels(0, -mainPlotter.GridPlotter.NormalStepPx);
                    break;
                case MoveDirection.Down:
                    MovingInPixels(0, mainPlotter.GridPlotter.NormalStepPx);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds a new settings form on each call instead of reusing the one made in the
        /// constructor, and shows it modelessly.
        /// </summary>
        public void ShowSettingsForm()
        {
            graphPlotterSettingsForm = null;
            graphPlotterSettingsForm = new FormGraphPlotterSettings(this);
            graphPlotterSettingsForm.Show();
        }

        #endregion


        #region Потоки

        /// <summary>
        /// Runs forever on the drawing thread. Each cycle copies and clears the queue inside the
        /// lock, so callers wait only for the copy, and the commands themselves run outside the
        /// lock.
        /// </summary>
        private void Draw()
        {
            while (true)
            {
                // Cleared at the top of each cycle so commands from the previous cycle are not run
                // again.
                threadCommands.Clear();
                lock (plotterCommandsList)
                {
                    for (int i = 0; i < plotterCommandsList.Count; i++)
                    {
                        threadCommands.Add(plotterCommandsList[i]);
                    }
                    plotterCommandsList.Clear();
                }

                // Sleep length for this cycle; a Resize command switches it to PERIOD_THREAD_INIT.
                int performanceThreadTimeoutInit = GraphPlotterCommon.PERIOD_THREAD_REFRESH;

                // A HashSet does not promise insertion order, so commands queued together may run
                // in any order.
                foreach (PlotterCommands command in threadCommands)
                {
                    switch (command)
                    {
                        case PlotterCommands.Initialize:
                            threadInitializePlotter();
                            break;
                        case PlotterCommands.Refresh:
                            threadRefreshPlotter();
                            break;
                        case PlotterCommands.Resize:
                            threadResizePlotter();
                            performanceThreadTimeoutInit = GraphPlotterCommon.PERIOD_THREAD_INIT;
                            break;
                        case PlotterCommands.AutoScale:
                            threadAutoScale();
                            break;
                    }
                }

                // New points are fed only while Ready and only in a cycle that ran no commands, so
                // after any command they wait at least one more period.
                if (statePlotter == PlotterState.Ready)
                {
                    if (threadCommands.Count == 0 && dataManager != null)
                    {
                        bool needRefreshPlot = false;
                        bool needRenderPlot = false;

                        DrawAction resultDraw = DrawAction.None;

                        for (int i = 0; i < dataManager.CountGraphics; i++)
                        {
                            // Inactive graphics keep their old count, so on reactivation all
                            // points stored meanwhile are handed over in one call.
                            if (plotterSettings.GetGraphSettings(i).Active)
                            {
                                GraphData graphic = dataManager.GetGraphic(i);
                                int pointCount = graphic.AllCountPoints;
                                // Only growth is plotted: with 10 points seen and 15 stored,
                                // AddGraphicPoints gets the range 10 to 15 and the count becomes
                                // 15; if the count shrank, nothing is drawn and the lower count is
                                // simply recorded.
                                if (pointCount - lastPointGraphics[i] > 0)
                                {
                                    // Results from all graphics accumulate in the two flags, so
                                    // one graphic's Render cannot cancel another's Refresh.
                                    resultDraw = mainPlotter.AddGraphicPoints(graphic, lastPointGraphics[i], pointCount);
                                    if (resultDraw == DrawAction.Refresh)
                                    { needRefreshPlot = true; }
                                    else if (resultDraw == DrawAction.Render)
                                    { needRenderPlot = true; }
                                }
                                lastPointGraphics[i] = pointCount;
                            }
                        }

                        // Any Refresh result outranks Render; only when no graphic asked for a
                        // refresh does the device merely re-render and the control repaint.
                        if (needRefreshPlot)
                        {
                            // автовписываем и обновляем плоттер
                            mainPlotter.AutoScaleAndOffset();
                            threadRefreshPlotter();
                        }
                        else if (needRenderPlot)
                        {
                            graphDevice.RenderAndChangeActiveArea();
                            this.Invalidate();
                        }
                    }
                }

                Thread.Sleep(performanceThreadTimeoutInit);
            }
        }
        /// <summary>
        /// During the resize the state is Initialization, so paint skips drawing, and Ready is set
        /// only after it succeeds. Other exceptions are logged and shown and set Error, which stops
        /// later refresh, resize and auto-scale requests from being queued.
        /// </summary>
        private void threadInitializePlotter()
        {
            try
            {
                statePlotter = PlotterState.Initialization;
                mainPlotter.ResizePlotter(this.ClientSize.Width, this.ClientSize.Height);
                statePlotter = PlotterState.Ready;
                this.Invalidate();
            }
            catch (ThreadAbortException)
            {
                // StopDraw ended the thread: no plotter error.
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                GraphPlotterCommon.ShowErrorMessage("Ошибка!", "Ошибка инициализации плоттера: " + ex.Message);
                statePlotter = PlotterState.Error;
            }
        }

        /// <summary>
        /// Redraws every graphic into the device's bitmaps and requests a repaint; errors are
        /// handled as in threadInitializePlotter, with the stack trace added to the message.
        /// </summary>
        private void threadRefreshPlotter()
        {
            try
            {
                mainPlotter.DrawAllGraphics();
                this.Invalidate();
            }
            catch (ThreadAbortException)
            {
                // StopDraw ended the thread: no plotter error.
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                GraphPlotterCommon.ShowErrorMessage("Ошибка!", "Ошибка перерисовки плоттера: " + ex.Message + GraphPlotterCommon.CRLF + ex.StackTrace);
                statePlotter = PlotterState.Error;
            }
        }

        /// <summary>
        /// Resizes to the current client size without changing the state.
        /// </summary>
        private void threadResizePlotter()
        {
            mainPlotter.ResizePlotter(this.ClientSize.Width, this.ClientSize.Height);
            this.Invalidate();
        }

        #endregion


        #region Обработка событий

        /// <summary>
        /// Forwards size changes only once initialization has begun; before that, the Initialize
        /// command reads the client size itself when it runs.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (statePlotter != PlotterState.None &&
                statePlotter != PlotterState.NotInitialized &&
                statePlotter != PlotterState.Error)
            { ResizePlotter(); }
        }

        /// <summary>
        /// Draws only when Ready or Run; paint errors are logged and shown but, unlike the thread
        /// steps, leave the state unchanged.
        /// </summary>
        private void OnGraphPlotterControlPaint(object sender, PaintEventArgs e)
        {
            try
            {
                if (statePlotter == PlotterState.Ready || statePlotter == PlotterState.Run)
                {
                    InternalPaint(e);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                GraphPlotterCommon.ShowErrorMessage("Ошибка!", "Ошибка отрисовки: " + ex.Message);
            }
        }

        /// <summary>
        /// Copies the device's bitmaps unscaled at their stored offsets in a fixed order, each
        /// later layer drawn over the earlier ones: surface, horizontal values, vertical values,
        /// active areas, then point markers. Holding the lock on graphDevice stops any code locking
        /// the same object from changing them mid-paint.
        /// </summary>
        private void InternalPaint(PaintEventArgs e)
        {
            lock (graphDevice)
            {
                // рисуем холст
                int bitmapIndex = graphDevice.AreaPlotterSurfaceIndex;
                e.Graphics.DrawImageUnscaled(graphDevice.Bitmaps[bitmapIndex], graphDevice.PointsOffset[bitmapIndex].X, graphDevice.PointsOffset[bitmapIndex].Y);

                // рисуем горизонтальные значений
                bitmapIndex = graphDevice.AreaHorizontalValuesNum;
                e.Graphics.DrawImageUnscaled(graphDevice.Bitmaps[bitmapIndex], graphDevice.PointsOffset[bitmapIndex].X, graphDevice.PointsOffset[bitmapIndex].Y);

                // рисуем вертикальные значений
                bitmapIndex = graphDevice.AreaVerticalValuesNum;
                e.Graphics.DrawImageUnscaled(graphDevice.Bitmaps[bitmapIndex], graphDevice.PointsOffset[bitmapIndex].X, graphDevice.PointsOffset[bitmapIndex].Y);

                // рисуем активные области
                bitmapIndex = graphDevice.ActiveGraphAreaNum;
                e.Graphics.DrawImageUnscaled(graphDevice.Bitmaps[bitmapIndex], graphDevice.PointsOffset[bitmapIndex].X, graphDevice.PointsOffset[bitmapIndex].Y);

                // рисуем точки графиков
                bitmapIndex = graphDevice.AreaPositionPoint;
                e.Graphics.DrawImageUnscaled(graphDevice.Bitmaps[bitmapIndex], graphDevice.PointsOffset[bitmapIndex].X, graphDevice.PointsOffset[bitmapIndex].Y);
            }
        }

        private void GraphPlotterControlMouseClick(object sender, MouseEventArgs e)
        {
        }
        private void GraphPlotterControlMouseDoubleClick(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// A drag starts only with the left button in ManualChange scope; the press point becomes
        /// the anchor.
        /// </summary>
        private void GraphPlotterControlMouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left &&
                plotterSettings.ScopeGraph == ScopeGraph.ManualChange)
            {
                this.Cursor = Cursors.SizeAll;
                mouseDown = true;
                locationMouseDown = e.Location;
            }
        }
        /// <summary>
        /// Any left release ends the drag and restores the cursor, whatever the scope.
        /// </summary>
        private void GraphPlotterControlMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                this.Cursor = Cursors.Default;
                mouseDown = false;
            }
        }
        private void GraphPlotterControlDoubleClick(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Nothing happens unless Ready; while dragging the view pans, otherwise the coordinate
        /// hint follows the pointer.
        /// </summary>
        private void GraphPlotterControlMouseMove(object sender, MouseEventArgs e)
        {
            if (statePlotter != PlotterState.Ready) { return; }
            if (mouseDown && plotterSettings.ScopeGraph == ScopeGraph.ManualChange)
            {
                PlotterGrid grid = mainPlotter.GridPlotter;
                int deltaPixelX = e.X - locationMouseDown.X;
                // Screen Y grows downward, so the Y delta is anchor minus pointer, making an
                // upward drag positive.
                int deltaPixelY = locationMouseDown.Y - e.Y;

                if (mainPlotter.GridPlotter.StaticGrid)
                {
                    float oPixelValueX, oPixelValueY; // цена 1 точки в значениях координат
                    switch (mainPlotter.PlotterSettings.MovingType)
                    {
                        case TypeMoving.ByValues:
                            // перемещение точками
                            oPixelValueX = mainPlotter.PlotterScale.GetValueInScale(1, DirectionAxis.Horizontal);
                            // The anchor resets only after a move, so smaller motions accumulate
                            // across events. Example: with oPixelValueX 0.5 and a 3-pixel drag,
                            // deltaX is (int)(3 / 0.5) = 6 and MovingInValues gets -6.
                            if (Math.Abs(deltaPixelX) >= oPixelValueX)
                            {
                                int deltaX = (int)(deltaPixelX / oPixelValueX);
                                MovingInValues(-deltaX, 0);
                                locationMouseDown.X = e.X;
                            }
                            oPixelValueY = mainPlotter.PlotterScale.GetValueInScale(1, DirectionAxis.Vertical);
                            if (Math.Abs(deltaPixelY) >= oPixelValueY)
                            {
                                int deltaY = (int)(deltaPixelY / oPixelValueY);
                                MovingInValues(0, -deltaY);
                                locationMouseDown.Y = e.Y;
                            }
                            break;
                        case TypeMoving.ByGrid:
                            // перемещение сеткой
                            if (Math.Abs(deltaPixelX) > grid.NormalStepPx)
                            {
                                // deltaPixelX / NormalStepPx is integer division, so only whole
                                // cells count: with NormalStepPx 50, a 120-pixel drag and a step
                                // value of 10, 120 / 50 = 2 cells times 10 gives 20, passed as
                                // -20. The strict threshold means a drag of exactly 50 does not
                                // move yet.
                                int stepDeltaX = -(int)(deltaPixelX / grid.NormalStepPx * grid.StepValueAxis[plotterSettings.HorizontalAxisIndex]);
                                MovingInValues(stepDeltaX, 0);
                                locationMouseDown.X = e.X;
                            }
                            if (Math.Abs(deltaPixelY) > grid.NormalStepPx)
                            {
                                // Same whole-cell rule vertically, taking the step value at the
                                // vertical axis index.
                                int stepDeltaY = -(int)(deltaPixelY / grid.NormalStepPx * grid.StepValueAxis[plotterSettings.VerticalAxisIndex]);
                                MovingInValues(0, stepDeltaY);
                                locationMouseDown.Y = e.Y;
                            }
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    // Only whole grid steps move the view, so the anchor keeps the rest and small
                    // moves add up across events.
                    MovingInPixels(-deltaPixelX, -deltaPixelY);
                    // Example with NormalStepPx 50: anchor 100 and pointer 170 give deltaPixelX 70
                    // and 70 % 50 = 20, so the anchor becomes 150. C# % keeps the dividend's sign,
                    // so a -70 drag puts the anchor at the pointer plus 20.
                    locationMouseDown.X = e.X - deltaPixelX % grid.NormalStepPx;
                    // Y is mirrored because its delta is anchor minus pointer: anchor 200 and
                    // pointer 130 give 70, remainder 20, new anchor 150.
                    locationMouseDown.Y = e.Y + deltaPixelY % grid.NormalStepPx;
                }
                // скрываем подсказку, иначе она задерживает курсор, загораживая место щелчка
                coordinateLabel.Hide(); 
            }
            else
            {
                // показ подсказки с координатами
                showCoordinateLabel(e.X, e.Y);
            }
        }
        private void GraphPlotterControlMouseEnter(object sender, EventArgs e)
        {

        }
        /// <summary>
        /// Because mouseDown is cleared here, re-entering with the button still held does not
        /// resume panning.
        /// </summary>
        private void GraphPlotterControlMouseLeave(object sender, EventArgs e)
        {
            if (coordinateLabel.Visible) { coordinateLabel.Hide(); }
            mouseDown = false;
        }
        /// <summary>
        /// A positive Delta zooms with Increase and any other value with Decrease, only in
        /// ManualChange scope; the hint is then updated at the pointer in any scope.
        /// </summary>
        private void GraphPlotterControlMouseWheel(object sender, MouseEventArgs e)
        {
            if (plotterSettings.ScopeGraph == ScopeGraph.ManualChange)
            {
                if (e.Delta > 0)
                { Increase(); }
                else
                { Decrease(); }
            }
            showCoordinateLabel(e.X, e.Y);
        }

        // всплывающая подсказка с координатами
        private void showCoordinateLabel(int mouseX, int mouseY)
        {
            // && binds tighter than ||, so the label hides when the setting is off, or when Ready
            // and the pointer lies outside DrawRect shifted by its left and top offsets; in other
            // states the bounds test is skipped.
            if (!plotterSettings.ShowCoordinatesNearMouse ||
                statePlotter == PlotterState.Ready &&
                (
                    mouseX < (graphDevice.DrawingPlane.LeftOffsetDrawRect) ||
                    mouseX > (graphDevice.DrawingPlane.DrawRect.Width + graphDevice.DrawingPlane.LeftOffsetDrawRect) ||
                    mouseY < (graphDevice.DrawingPlane.TopOffsetDrawRect) ||
                    mouseY > (graphDevice.DrawingPlane.DrawRect.Height + graphDevice.DrawingPlane.TopOffsetDrawRect)
                )
                )
            {
                if (coordinateLabel.Visible) { coordinateLabel.Hide(); }
                return;
            }

            // Converts pointer pixels to axis values through the drawingPlane and plotterScale
            // cached from the device in the constructor.
            float hValue = GraphPlotterCommon.GetValueFromCoordinate(mouseX, DirectionAxis.Horizontal, true, true, plotterSettings, drawingPlane, plotterScale, true);
            float vValue = GraphPlotterCommon.GetValueFromCoordinate(mouseY, DirectionAxis.Vertical, true, true, plotterSettings, drawingPlane, plotterScale, true);

            coordinateLabel.Text = plotterSettings.HorizontalAxisName + "=" + hValue.ToString() + "; " +
                                    plotterSettings.VerticalAxisName + "=" + vValue.ToString();

            int delta = 12;
            int x;
            int y;

            // The label sits 12 pixels right of and below the pointer, and flips to 5 pixels left
            // of or above it when it would reach the drawing area's right or bottom edge. Example:
            // pointer X 590, label width 80, edge 650: 602 + 80 >= 650, so Left becomes 590 - 80 -
            // 5 = 505.
            x = mouseX + delta;
            y = mouseY + delta;

            if ((x + coordinateLabel.Width) >= (graphDevice.DrawingPlane.DrawRect.Width + graphDevice.DrawingPlane.LeftOffsetDrawRect))
            {
                coordinateLabel.Left = mouseX - coordinateLabel.Width - 5;
            }
            else
            {
                coordinateLabel.Left = x;
            }
            if ((y + coordinateLabel.Height) >= (graphDevice.DrawingPlane.DrawRect.Height + graphDevice.DrawingPlane.TopOffsetDrawRect))
            {
                coordinateLabel.Top = mouseY - coordinateLabel.Height - 5;
            }
            else
            {
                coordinateLabel.Top = y;
            }

            // Font and colour are read from settings only when the label becomes visible, so
            // changes take effect the next time it appears.
            if (!coordinateLabel.Visible)
            {
                coordinateLabel.Font = plotterSettings.VisualSettings.FontCoordinateHint;
                coordinateLabel.ForeColor = plotterSettings.VisualSettings.ColorTextCoordinateHint;
                coordinateLabel.Show();
            }
        }

        #endregion


        #region Обработка событий configPlotter

        /// <summary>
        /// Switching to FullGraph queues a resize; other scope changes queue nothing here.
        /// </summary>
        void settingsPlotterChangedScopeGraph(object sender, EventArgs e)
        {
            if (plotterSettings.ScopeGraph == ScopeGraph.FullGraph) { ResizePlotter(); }
        }

        void settingsPlotterChangedPlotterType(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Activating or deactivating a graphic recomputes the Plotter's min and max values; no
        /// redraw is queued here.
        /// </summary>
        void settingsPlotterChangedActiveGraphic(object sender, EventArgs e)
        {
            mainPlotter.UpdateMinMaxValuesForGraphics();
        }

        void settingsPlotterChangedSettingsGraphic(object sender, EventArgs e)
        {
        }

        void settingsPlotterNeedRefreshGraphic(object sender, EventArgs e)
        {
            RefreshAll();
        }

        /// <summary>
        /// Adding a graphic queues a resize; other storage actions are ignored here.
        /// </summary>
        void dataManagerGraphicDataChange(object sender, DataStorageEventArgs e)
        {
            if (e.ActionGraphic == GraphicAction.Add)
            {
                ResizePlotter();
            }
        }

        #endregion


        #region Контекстное меню

        /// <summary>
        /// Same start-then-initialize sequence as InitPlotter, but keeps the current storage.
        /// </summary>
        private void InitializationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            StartDraw();
            InitPlotterSurface();
        }

        private void RefreshAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RefreshAll();
        }

        private void SettingsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowSettingsForm();
        }

        #endregion
    }
}
