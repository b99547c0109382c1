/*
 * A Windows Forms control for viewing one measurement, with a signal tree on the left, the
 * plotting control `labMeasProcControl` at the top right and a tab area below holding the signal
 * grid, the cursor list and the time-axis properties. `ViewMeasure` moves loading to the UI
 * thread, where `InternalSafeViewMeasure` does the work. It runs `InternalDataEnd` to drop the
 * previous data and event subscriptions, loads the points into `Measure`, rebuilds the tree and
 * initialises `Processor`. It then calls `InternalDataStart`, which subscribes to processor and
 * measure-data events, fills the grid, applies the filter and loads the sub-controls. A signal's
 * visibility lives in its `Visible` flag: tree checkboxes, grid cells and the context menu write
 * it, and `VisibleSignalChanged` handlers copy it back into the grid and the tree. Redraws go
 * through `RedrawContent`, which does nothing while `_b_lock_redraw` is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using EvvaVo;
using PcNcTerminalCommon;
using PcNc.CodeEditor;

namespace DravoTra
{
    public partial class MeasViewer : BaseUserControl
    {
        #region delegates
        /// <summary>
        /// Used by the context-menu handler to post `ShowSignalData` and `ChangeSignalColor`
        /// through `BeginInvoke`, so they run after that handler returns.
        /// </summary>
        public delegate void DlgAbstractGraphicSignal(AbstractGraphicSignal ags);
        /// <summary>
        /// Used to move `OnVisibleSignalChanged` onto the UI thread when a signal raises its
        /// visibility event from another thread.
        /// </summary>
        public delegate void DlgAbstractMeasureSignal(AbstractMeasureSignal ams);
        /// <summary>
        /// Used to post the filter-less `InternalViewMeasure` overload through `BeginInvoke` when
        /// `ViewMeasure` is called off the UI thread.
        /// </summary>
        public delegate void DlgPointDataList(List<DiagPointData_t> pointsList);
        #endregion // delegates

        #region enums
        /// <summary>
        /// Action chosen by a tree context-menu item; `treeView_Signals_NodeMouseClick` stores it
        /// in the item's tag and `contextMenuStrip_tree_signals_ItemClicked` switches on it.
        /// </summary>
        protected enum menu_item_types
        {
            Activate,
            Deactivate,
            ShowAxOnly,
            ShowAx,
            SignalDataToClipboard,
            ShowSignalData,
            HideAll,
            ChangeSignalColor,
        }

        /// <summary>
        /// Payload kept in each context-menu item's `Tag`: the action, the graphic signal the menu
        /// was opened for, and the processor current when the menu was built.
        /// </summary>
        protected class MenuItemData
        {
            public menu_item_types item_type;
            public AbstractGraphicSignal graphSignal;
            public AbstractMeasureProcessor processor;

            public MenuItemData()
            {
            }
        }

        /// <summary>
        /// Last point list handed to `InternalSafeViewMeasure`; it is kept after `Measure.LoadData`
        /// has consumed it.
        /// </summary>
        protected List<DiagPointData_t> pointsList;
        /// <summary>
        /// Guards the grid's `CellContentClick` subscription so that repeated fill/clear cycles
        /// never attach the handler twice: `FillSignalList` sets it and subscribes, and
        /// `ClearSignalList` clears it and unsubscribes.
        /// </summary>
        protected bool isSignalGridSubscribed = false;
        #endregion // enums

        /// <summary>
        /// Raised by `TreeSignalsShow` on every real change and by `TreeSignalsWidth` only when the
        /// splitter moves to or away from zero width.
        /// </summary>
        public event EventHandler<EventArgs> TreeSignalsVisibleChanged;
        /// <summary>
        /// Raised only by the `InfoShow` setter when the lower panel's collapsed state actually
        /// changes.
        /// </summary>
        public event EventHandler<EventArgs> InfoVisibleChanged;

        /// <summary>
        /// Row height shared by the grid, the tree and the two sub-controls; it starts at 20 and is
        /// changed only through `RowHeight`.
        /// </summary>
        protected int row_height = 20;
        #region properties
        /// <summary>
        /// Every time-axis input starts disabled because no processor is loaded yet;
        /// `InternalDataStart` enables them and `InternalDataEnd` disables them again.
        /// </summary>
        public MeasViewer()
        {
            InitializeComponent();

            // The generic signal property control is relabelled here for the X (time) axis; its
            // buttons are wired to this class's time handlers rather than to a signal.
            signPropControl_time.label_koeff.Text = "Усиление по X";
            signPropControl_time.label_shift.Text = "Смещение по X";
            signPropControl_time.textBox_koeff.Enabled = false;
            signPropControl_time.button_koeff_minus.Enabled = false;
            signPropControl_time.button_koeff_minus.Click += new EventHandler(button_time_koeff_minus_Click);
            signPropControl_time.button_koeff_plus.Enabled = false;
            signPropControl_time.button_koeff_plus.Click += new EventHandler(button_time_koeff_plus_Click);
            signPropControl_time.textBox_shift.Enabled = false;
            signPropControl_time.button_shift_minus.Enabled = false;
            signPropControl_time.button_shift_minus.Click += new EventHandler(button_time_shift_minus_Click);
            signPropControl_time.button_shift_plus.Enabled = false;
            signPropControl_time.button_shift_plus.Click += new EventHandler(button_time_shift_plus_Click);
            signPropControl_time.button_koeff_set.Enabled = false;
            signPropControl_time.button_koeff_set.Click += new EventHandler(button_time_koeff_set_Click);
            signPropControl_time.button_shift_set.Enabled = false;
            signPropControl_time.button_shift_set.Click += new EventHandler(button_time_shift_set_Click);

            // The session exists for the control's whole life: `FillSignalList` reports per-row
            // state to it and `Dispose` destroys it.
            _session = new UserSession();
            _session.Init();

            this.Invalidate();
        }

        #region session
        /// <summary>
        /// Created and initialised in the constructor, destroyed and set to null in `Dispose`;
        /// `FillSignalList` checks for null before each use.
        /// </summary>
        protected UserSession _session = null;
        public AbstractSession Session { get { return _session; } }
        #endregion // session
        
        /// <summary>
        /// Applies the starting visibility to every graphic signal in the processor's list. The
        /// checks run in a fixed order, and the first one that matches decides. The listed axis
        /// position, velocity and torque types, any signal on channel 1, any axis signal and any
        /// sensor signal take `IsDefaultVisible`. A signal tied only to the measure is hidden, and
        /// any other signal keeps its current flag. For example, a channel 2 signal with no axis or
        /// sensor but a non-null measure is hidden.
        /// </summary>
        public void SetVisibleSignalsDefault()
        {
            // Nothing to do without a loaded processor and at least one graphic signal; the same
            // guard appears in `FillSignalList`.
            if (Processor == null ||
                Processor.measure == null ||
                Processor.measureData == null ||
                Processor.measureData.signalList == null ||
                Processor.measureData.signalList.Count <= 0)
                return;

            AbstractGraphicSignal ags = null;
            for (int index = 0; index < Processor.measureData.signalList.Count; index++)
            {
                // Entries that cannot be fetched, or that have no measure signal, are skipped and
                // keep their current visibility.
                if (Processor.measureData.signalList.GetAt(index, ref ags) != ErrorCodes.NoError || ags.meas_signal == null)
                    continue;

                SignalType st = ags.meas_signal.Type;

                // These types take their default visibility no matter which axis, channel or
                // sensor they belong to, because this test runs before the ownership tests.
                if (st == SignalType.AxActPos ||
                    st == SignalType.AxEndPos ||
                    st == SignalType.AxDrPos ||
                    st == SignalType.CompAxPos_DrCur_DrCmd ||
                    st == SignalType.DrRelTorq ||
                    st == SignalType.AxDrVel ||
                    st == SignalType.DrCmdVel ||
                    st == SignalType.DrCalcVel ||
                    st == SignalType.AxActVel ||
                    st == SignalType.AxProgVel)
                {
                    ags.meas_signal.Visible = ags.meas_signal.IsDefaultVisible;
                    continue;
                }

                // Only channel 1 is singled out; signals on other channels fall through to the
                // axis, sensor and measure tests below.
                if (ags.meas_signal.channel != null && ags.meas_signal.channel.chanNum == 1)
                {
                    ags.meas_signal.Visible = ags.meas_signal.IsDefaultVisible;
                    continue;
                }

                if (ags.meas_signal.axis != null)
                {
                    ags.meas_signal.Visible = ags.meas_signal.IsDefaultVisible;
                    continue;
                }

                if (ags.meas_signal.sensor != null)
                {
                    ags.meas_signal.Visible = ags.meas_signal.IsDefaultVisible;
                    continue;
                }

                // Reached only by signals with no axis or sensor and not on channel 1, so
                // measure-level signals always start hidden.
                if (ags.meas_signal.measure != null)
                {
                    ags.meas_signal.Visible = false;
                    continue;
                }
            }
        }

        /// <summary>
        /// Null until the designer has created the plotting control; every handler here checks for
        /// null before using it.
        /// </summary>
        public AbstractMeasureProcessor Processor
        {
            get
            {
                if (labMeasProcControl == null)
                    return null;
                return labMeasProcControl.Processor;
            }
        }

        /// <summary>
        /// The measurement that `InternalSafeViewMeasure` clears and reloads; it comes from the
        /// plotting control, like `Processor`.
        /// </summary>
        public AbstractMeasure Measure
        {
            get
            {
                if (labMeasProcControl == null)
                    return null;
                return labMeasProcControl.Measure;
            }
        }

        /// <summary>
        /// Width of the tree panel, set through `splitContainer1`'s splitter distance.
        /// </summary>
        public int TreeSignalsWidth
        {
            get
            {
                return splitContainer1.SplitterDistance;
            }
            // The value is clamped to [0, client width]. The visibility event fires only when the
            // old or new distance is zero: from 158 to 0 fires it, but from 158 to 200 does not.
            // Any exception from the split container is swallowed, and then no event is raised.
            set
            {
                try
                {
                    int n = value;
                    if (n < 0)
                        n = 0;
                    if (n > this.ClientSize.Width)
                        n = this.ClientSize.Width;

                    if (splitContainer1.SplitterDistance == n)
                        return;

                    bool b = false;
                    if (splitContainer1.SplitterDistance == 0 || n == 0)
                        b = true;

                    splitContainer1.SplitterDistance = n;
                    if (b && this.TreeSignalsVisibleChanged != null)
                        this.TreeSignalsVisibleChanged(this, new EventArgs());
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Tree panel shown means `Panel1` is not collapsed; the setter does nothing when the
        /// requested state already holds.
        /// </summary>
        public bool TreeSignalsShow
        {
            get
            {
                return !splitContainer1.Panel1Collapsed;
            }
            set
            {
                try
                {
                    if (Object.Equals(!splitContainer1.Panel1Collapsed, value))
                        return;

                    splitContainer1.Panel1Collapsed = !value;
                    if (this.TreeSignalsVisibleChanged != null)
                        this.TreeSignalsVisibleChanged(this, new EventArgs());
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Height of the lower tab area, derived as client height minus the splitter distance. With
        /// a client height of 527 and a distance of 350 it reads 177.
        /// </summary>
        public int InfoShowHeight
        {
            get
            {
                return this.ClientSize.Height - splitContainer2.SplitterDistance;
            }
            // The height is converted to a distance and clamped: a value of 177 with height 527
            // gives distance 350, a value over 527 gives 0, and a negative value gives the full
            // height. Unlike the tree setters, this raises no event and catches nothing.
            set
            {
                int n = this.ClientSize.Height - value;
                if (n < 0)
                    n = 0;
                if (n > this.ClientSize.Height)
                    n = this.ClientSize.Height;

                if (splitContainer2.SplitterDistance == n)
                    return;

                splitContainer2.SplitterDistance = n;
            }
        }

        /// <summary>
        /// Lower panel shown means `splitContainer2.Panel2` is not collapsed; the setter raises
        /// `InfoVisibleChanged` only on a real change.
        /// </summary>
        public bool InfoShow
        {
            get
            {
                return !splitContainer2.Panel2Collapsed;
            }
            set
            {
                try
                {
                    if (Object.Equals(!splitContainer2.Panel2Collapsed, value))
                        return;

                    splitContainer2.Panel2Collapsed = !value;
                    if (this.InfoVisibleChanged != null)
                        this.InfoVisibleChanged(this, new EventArgs());
                }
                catch
                {
                }
            }
        }
        #endregion // properties

        #region methods
        /// <summary>
        /// Hands the server to the plotting control, which supplies `Processor` and `Measure`. It
        /// fails with `GenericError` when no server is set and otherwise returns the plotting
        /// control's result unchanged.
        /// </summary>
        protected ErrorCodes InternalInitControl()
        {
            if (_Server == null)
                return ErrorCodes.GenericError;

            ErrorCodes res = ErrorCodes.NoError;

            res = labMeasProcControl.InitControl(this._Server, true);
            if (res != ErrorCodes.NoError)
                return res;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Off the UI thread the change is only posted with `BeginInvoke`, so it happens after this
        /// call returns; on the UI thread it happens at once.
        /// </summary>
        void ChangeEnabled(bool enabled)
        {
            if (InvokeRequired)
            {
                DlgBool dlg = new DlgBool(InternalChangeEnabled);
                this.BeginInvoke(dlg, new object[] { enabled });
                return;
            }
            InternalChangeEnabled(enabled);
        }

        /// <summary>
        /// Invalidate repaints the control in its new enabled or disabled look.
        /// </summary>
        void InternalChangeEnabled(bool enabled)
        {
            this.Enabled = enabled;
            this.Invalidate();
        }

        /// <summary>
        /// Counterpart of `InternalInitControl`; it does nothing when no server was ever set.
        /// </summary>
        protected void InternalDestroyControl()
        {
            if (_Server == null)
                return;

            labMeasProcControl.DestroyControl();
        }

        /// <summary>
        /// Высота строчек в списках сигналов и курсоров
        /// </summary>
        public int RowHeight
        {
            get
            {
                return row_height;
            }
            // Negative values are ignored and zero is accepted. The grid's row template affects
            // only rows created afterwards, so existing grid rows keep their height until the next
            // `FillSignalList`.
            set
            {
                if (value < 0)
                    return;

                row_height = value;
                this.dataGridView_signals.RowTemplate.Height = row_height;
                this.treeView_Signals.ItemHeight = row_height;
                measViewPropControl1.SetRowHeight(row_height);
                this.activePointsControl1.SetRowHeight(row_height);

                ReallocateControls();
            }
        }

        /// <summary>
        /// The returned code is always `NoError`, even when loading is only posted to the UI thread
        /// or fails inside the swallowed `try`. This overload also disables the control while
        /// loading.
        /// </summary>
        public ErrorCodes ViewMeasure(List<DiagPointData_t> pointsList, MeasureFilter filter)
        {
            if (InvokeRequired)
            {
                Action<List<DiagPointData_t>, MeasureFilter> dlg = new Action<List<DiagPointData_t>, MeasureFilter>(InternalViewMeasure);
                this.BeginInvoke(dlg, new object[] { pointsList, filter });
                return ErrorCodes.NoError;
            }
            InternalViewMeasure(pointsList, filter);
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Same as the overload with a filter, but it passes a null filter and does not disable the
        /// control while loading.
        /// </summary>
        public ErrorCodes ViewMeasure(List<DiagPointData_t> pointsList)
        {
            if (InvokeRequired)
            {
                DlgPointDataList dlg = new DlgPointDataList(InternalViewMeasure);
                this.BeginInvoke(dlg, new object[] { pointsList });
                return ErrorCodes.NoError;
            }
            InternalViewMeasure(pointsList);
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Connects a freshly initialised processor to the UI. `Processor` must already be
        /// initialised with the measure, as `InternalSafeViewMeasure` does just before calling
        /// this.
        /// </summary>
        protected void InternalDataStart(MeasureFilter filter)
        {
            // Redraw requests are suppressed while subscriptions and visibility are set up, so the
            // handlers called below do not redraw part-way through; a single full redraw follows
            // at the end.
            this._b_lock_redraw = true;
            try
            {
                Processor.TimeKoeffChanged += new EventHandler<DoubleEventArgs>(measureProcessor_TimeKoeffChanged);
                Processor.TimeShiftChanged += new EventHandler<DoubleEventArgs>(measureProcessor_TimeShiftChanged);

                signPropControl_time.textBox_koeff.Enabled = true;
                signPropControl_time.button_koeff_minus.Enabled = true;
                signPropControl_time.button_koeff_plus.Enabled = true;
                signPropControl_time.button_koeff_set.Enabled = true;
                signPropControl_time.textBox_shift.Enabled = true;
                signPropControl_time.button_shift_minus.Enabled = true;
                signPropControl_time.button_shift_plus.Enabled = true;
                signPropControl_time.button_shift_set.Enabled = true;
                // G5 shows five significant digits, so a coefficient of 0.123456 appears as
                // 0.12346.
                signPropControl_time.textBox_koeff.Text = Processor.TimeKoeff.ToString("G5");
                signPropControl_time.textBox_shift.Text = Processor.TimeShift.ToString("G5");

                // `AfterCheck` is attached only now, after the tree and its checkboxes are built,
                // so the initial `Checked` assignments in `InternalSafeViewMeasure` do not change
                // any signal's visibility.
                treeView_Signals.AfterCheck += new TreeViewEventHandler(treeView_Signals_AfterCheck);

                Processor.measureData.signalList.ContentChanged += new EventHandler<ChangeContentEventArgs<AbstractGraphicSignal>>(signalList_ContentChanged);
                Processor.measureData.ActiveSignalChanged += new EventHandler<ChangeActiveObjectEventArgs>(measureData_ActiveSignalChanged);
                // The handlers are called once by hand with the current active signal and cursor,
                // because subscribing alone does not deliver the present state.
                measureData_ActiveSignalChanged(this, new ChangeActiveObjectEventArgs(Processor.measureData.ActiveSignal));
                Processor.measureData.ActiveCursorChanged += new EventHandler<ChangeActiveCursorEventArgs>(measureData_ActiveCursorChanged);
                measureData_ActiveCursorChanged(this, new ChangeActiveCursorEventArgs(Processor.measureData.ActiveCursor));

                // `FillSignalList` applies the default visibility, and `AcceptFilter` runs after
                // it, so an enabled filter overrides those defaults.
                FillSignalList();

                AcceptFilter(filter);

                this.measViewPropControl1.LoadData(Processor);
                this.activePointsControl1.LoadData(Processor);
            }
            catch
            {
            }
            // The lock is cleared even when setup threw, and `RECALC_AXIS` asks the plotting
            // control for a full recalculation including axes.
            this._b_lock_redraw = false;
            RedrawContent(RecalcKind.RECALC_AXIS);
        }

        /// <summary>
        /// Undoes `InternalDataStart`. It also runs before the first load, where removing a handler
        /// that was never added has no effect. Removing with a new delegate instance works because
        /// delegate equality compares target and method.
        /// </summary>
        protected void InternalDataEnd()
        {
            int n = 0;
            AbstractGraphicCursor cursor = null;
            // Cursor sub-controls release their data before the cursors themselves are destroyed
            // and removed from the list below.
            activePointsControl1.DestroyData();
            try
            {
                // A failure while destroying cursors is swallowed so that the remaining teardown
                // still runs; the list is cleared only when the loop finishes.
                n = Processor.measureData.cursorList.Count;
                for (int i = 0; i < n; i++)
                {
                    cursor = Processor.measureData.cursorList[i];
                    if (cursor == null)
                        continue;
                    cursor.DestroyData();
                }
                Processor.measureData.cursorList.Clear();
            }
            catch
            {
            }

            this.measViewPropControl1.DestroyData();

            ClearSignalList();

            // Only the content-change subscription is removed here; the per-signal
            // `VisibleSignalChanged` handlers attached in `FillSignalList` are not touched by this
            // method.
            Processor.measureData.signalList.ContentChanged -= new EventHandler<ChangeContentEventArgs<AbstractGraphicSignal>>(signalList_ContentChanged);

            signPropControl_time.textBox_koeff.Enabled = false;
            signPropControl_time.button_koeff_minus.Enabled = false;
            signPropControl_time.button_koeff_plus.Enabled = false;
            signPropControl_time.textBox_shift.Enabled = false;
            signPropControl_time.button_shift_minus.Enabled = false;
            signPropControl_time.button_shift_plus.Enabled = false;
            signPropControl_time.button_koeff_set.Enabled = false;
            signPropControl_time.button_shift_set.Enabled = false;
            Processor.TimeKoeffChanged -= new EventHandler<DoubleEventArgs>(measureProcessor_TimeKoeffChanged);
            Processor.TimeShiftChanged -= new EventHandler<DoubleEventArgs>(measureProcessor_TimeShiftChanged);

            // `AfterCheck` must be detached before `InternalSafeViewMeasure` rebuilds the tree,
            // otherwise each `node.Checked` assignment there would run
            // `treeView_Signals_AfterCheck`.
            treeView_Signals.AfterCheck -= new TreeViewEventHandler(treeView_Signals_AfterCheck);

            // Null is pushed to both handlers before they are unsubscribed, so the grid shows no
            // active signal; this happens after the grid rows were already cleared above.
            measureData_ActiveSignalChanged(this, new ChangeActiveObjectEventArgs(null));
            measureData_ActiveCursorChanged(this, new ChangeActiveCursorEventArgs(null));
            Processor.measureData.ActiveSignalChanged -= new EventHandler<ChangeActiveObjectEventArgs>(measureData_ActiveSignalChanged);
            Processor.measureData.ActiveCursorChanged -= new EventHandler<ChangeActiveCursorEventArgs>(measureData_ActiveCursorChanged);
        }

        /// <summary>
        /// Loads without a filter and without disabling the control; any exception during loading
        /// is swallowed.
        /// </summary>
        protected void InternalViewMeasure(List<DiagPointData_t> pointsList)
        {
            try
            {
                InternalSafeViewMeasure(pointsList, null);
            }
            catch
            {
            }
        }

        /// <summary>
        /// The control is disabled for the whole load. Re-enabling sits outside the `try`, so it
        /// runs even when loading throws.
        /// </summary>
        protected void InternalViewMeasure(List<DiagPointData_t> pointsList, MeasureFilter filter)
        {
            try
            {
                ChangeEnabled(false);
                InternalSafeViewMeasure(pointsList, filter);
            }
            catch
            {
            }

            ChangeEnabled(true);
        }

        /// <summary>
        /// Rebuilds the signal tree from the new points. It returns quietly when there is no
        /// processor or measure, and it must run on the UI thread because it touches the tree
        /// directly.
        /// </summary>
        protected void InternalSafeViewMeasure(List<DiagPointData_t> pointsList, MeasureFilter filter)
        {
            if (Processor == null || Measure == null)
                return;

            // The processor lets go of the old measure before `InternalDataEnd` unsubscribes and
            // the measure is cleared and reloaded.
            Processor.ReleaseMeasure();

            AbstractMeasureSignal meas_signal = null;
            int n = 0;

            InternalDataEnd();

            // `BeginUpdate` stops the tree repainting for each added node; the `finally` below
            // guarantees the matching `EndUpdate` even if loading throws.
            treeView_Signals.BeginUpdate();
            TreeNode nodeAxes = null;

            try
            {
                Measure.Clear();
                this.pointsList = pointsList;

                /// Заполнение
                treeView_Signals.Nodes.Clear();

                // The tree is built from what `LoadData` produces: non-axis signals first at top
                // level, then fixed group nodes for axes, channels and sensors.
                Measure.LoadData(this.pointsList);

                TreeNode node = null;

                // No-axes signals
                n = (Measure.nc_signMap != null) ? Measure.nc_signMap.Count : 0;
                // Non-axis signals become top-level nodes tagged with the signal itself, which is
                // what `FindNodeForSignal` and the tree handlers look for.
                if (n > 0)
                {
                    foreach (var it in Measure.nc_signMap.Values)
                    {
                        if (it == null)
                            continue;

                        node = treeView_Signals.Nodes.Add(it.GetName());
                        if (node == null)
                            continue;
                        node.Tag = it;
                        // `Visible` and `Checked` are set provisionally here. `InternalDataStart`
                        // later overwrites `Visible` through `SetVisibleSignalsDefault` and
                        // `AcceptFilter`, and the tree checkbox follows when the signal raises
                        // `VisibleSignalChanged`.
                        it.Visible = false;
                        node.Checked = it.Visible;

                        // `DoEvents` keeps the window responsive during long loads, but it lets
                        // other queued UI events run in the middle of the rebuild.
                        Application.DoEvents();
                    }
                }

                AbstractMeasureAxis axis = null;
                TreeNode nodeAxis = null;

                // The axes group node is added even when the measure has no axes list; its tag is
                // set only when the list exists.
                nodeAxes = treeView_Signals.Nodes.Add("Оси");

                n = (Measure.axesList != null) ? Measure.axesList.GetCount() : 0;
                if (nodeAxes != null && Measure.axesList != null)
                {
                    nodeAxes.Tag = Measure.axesList;
                    for (int axIndex = 0; axIndex < n; axIndex++)
                    {
                        if (Measure.axesList.GetAt(axIndex, ref axis) != ErrorCodes.NoError)
                            continue;

                        // Each axis node is labelled with the axis number and tagged with the
                        // axis, so a check on it reaches `SetVisibleAllSignals` in the
                        // `AfterCheck` handler.
                        nodeAxis = nodeAxes.Nodes.Add(axis.Number.ToString());
                        if (nodeAxis == null)
                            continue;

                        nodeAxis.Tag = axis;

                        if (axis.signalList != null)
                        {
                            int nj = axis.signalList.GetCount();
                            for (int aIndex = 0; aIndex < nj; aIndex++)
                            {
                                if (axis.signalList.GetAt(aIndex, ref meas_signal) != ErrorCodes.NoError)
                                    continue;

                                node = nodeAxis.Nodes.Add(meas_signal.GetName());
                                node.Tag = meas_signal;
                                meas_signal.Visible = false;
                                node.Checked = meas_signal.Visible;

                                Application.DoEvents();
                            }
                        }
                    }
                    nodeAxes.ExpandAll();
                }

                // Channel nodes are labelled with the channel number; checking one hides or shows
                // all its signals, but the handler does not update its child checkboxes.
                TreeNode nodeChannels = treeView_Signals.Nodes.Add("Каналы");

                AbstractMeasureChannel chan = null;
                TreeNode nodeChan = null;

                n = (Measure.chanList != null) ? Measure.chanList.GetCount() : 0;
                if (Measure.chanList != null)
                {
                    nodeChannels.Tag = Measure.chanList;
                    for (int chanIndex = 0; chanIndex < n; chanIndex++)
                    {
                        if (Measure.chanList.GetAt(chanIndex, ref chan) != ErrorCodes.NoError)
                            continue;

                        nodeChan = nodeChannels.Nodes.Add(chan.chanNum.ToString());
                        nodeChan.Tag = chan;

                        if (chan.signalList != null)
                        {
                            int nj = chan.signalList.GetCount();
                            for (int aIndex = 0; aIndex < nj; aIndex++)
                            {
                                if (chan.signalList.GetAt(aIndex, ref meas_signal) != ErrorCodes.NoError)
                                    continue;

                                node = nodeChan.Nodes.Add(meas_signal.GetName());
                                node.Tag = meas_signal;
                                meas_signal.Visible = false;
                                node.Checked = meas_signal.Visible;

                                Application.DoEvents();
                            }
                        }

                    }
                    nodeChannels.ExpandAll();
                }

                // Each sensor can contribute up to three child nodes. Only the typed signal starts
                // checked here; the 32-bit and bool signals start unchecked.
                TreeNode nodeSensors = treeView_Signals.Nodes.Add("Датчики");

                AbstractMeasureSensor sens = null;
                TreeNode nodeSens = null;

                n = (Measure.sensList != null) ? Measure.sensList.GetCount() : 0;
                if (Measure.sensList != null)
                {
                    nodeSensors.Tag = Measure.sensList;
                    for (int sensIndex = 0; sensIndex < n; sensIndex++)
                    {
                        if (Measure.sensList.GetAt(sensIndex, ref sens) != ErrorCodes.NoError)
                            continue;

                        nodeSens = nodeSensors.Nodes.Add(sens.sensorNum.ToString());
                        nodeSens.Tag = sens;

                        if (sens.signal_typed != null)
                        {
                            meas_signal = sens.signal_typed;
                            node = nodeSens.Nodes.Add(meas_signal.GetName());
                            node.Tag = meas_signal;
                            meas_signal.Visible = true;
                            node.Checked = meas_signal.Visible;
                        }

                        if (sens.signal_32 != null)
                        {
                            meas_signal = sens.signal_32;
                            node = nodeSens.Nodes.Add(meas_signal.GetName());
                            node.Tag = meas_signal;
                            meas_signal.Visible = false;
                            node.Checked = meas_signal.Visible;
                        }

                        if (sens.signal_bool != null)
                        {
                            meas_signal = sens.signal_bool;
                            node = nodeSens.Nodes.Add(meas_signal.GetName());
                            node.Tag = meas_signal;
                            meas_signal.Visible = false;
                            node.Checked = meas_signal.Visible;
                        }

                        Application.DoEvents();
                    }
                    nodeSensors.ExpandAll();
                }
            }
            finally
            {
                treeView_Signals.EndUpdate();
            }

            // If initialisation fails, the tree stays built but nothing is subscribed and the grid
            // stays empty.
            if (Processor.Init(Measure) != ErrorCodes.NoError)
                return;

            // Selecting the axes group node raises `AfterSelect`, which returns early because the
            // node's tag is not a signal.
            if (nodeAxes != null)
                treeView_Signals.SelectedNode = nodeAxes;

            // `Refresh` forces an immediate repaint once the new data and the final redraw are in
            // place.
            InternalDataStart(filter);
            this.Refresh();
        }

        /// <summary>
        /// Overwrites signal visibility from the filter. A null filter, a disabled filter or a
        /// missing measure changes nothing. Otherwise every examined signal ends up visible only if
        /// its owner passes the filter and its type is in the filter.
        /// </summary>
        protected virtual void AcceptFilter(MeasureFilter filter)
        {
            if (filter == null || !filter.Enabled || Measure == null)
                return;

            int n = 0;

            n = (Measure.nc_signMap != null) ? Measure.nc_signMap.Count : 0;
            if (n > 0)
            {
                foreach (var it in Measure.nc_signMap.Values)
                {
                    if (it == null)
                        continue;

                    // Non-axis signals have no owner to test, so the signal type alone decides.
                    if (!filter.ContainsSignalType(it.Type))
                    {
                        it.Visible = false;
                        continue;
                    }
                    else
                    {
                        it.Visible = true;
                    }
                }
            }

            if (Measure.axesList != null && Measure.axesList.Count > 0)
            {
                foreach (AbstractMeasureAxis it in Measure.axesList)
                {
                    if (it == null)
                        continue;

                    int nm = (it.ax_signMap != null) ? it.ax_signMap.Count : 0;
                    if (nm > 0)
                    {
                        foreach (var jt in it.ax_signMap.Values)
                        {
                            // The filter's axis test is zero-based while `Number` is one-based:
                            // axis number 3 is looked up as `ContainsAx(2)`. This pass walks
                            // `ax_signMap`, not the `signalList` used to build the tree.
                            if (!filter.ContainsAx(it.Number - 1))
                            {
                                jt.Visible = false;
                                continue;
                            }
                            if (!filter.ContainsSignalType(jt.Type))
                            {
                                jt.Visible = false;
                                continue;
                            }
                            jt.Visible = true;
                        }
                    }
                }
            }

            if (Measure.chanList != null && Measure.chanList.Count > 0)
            {
                foreach (AbstractMeasureChannel it in Measure.chanList)
                {
                    if (it == null)
                        continue;

                    int nm = (it.signalList != null) ? it.signalList.Count : 0;
                    if (nm > 0)
                    {
                        foreach (AbstractMeasureSignal jt in it.signalList)
                        {
                            // Channels are looked up by `chanNum` exactly as stored, with no
                            // offset, unlike axes.
                            if (!filter.ContainsChannel(it.chanNum))
                            {
                                jt.Visible = false;
                                continue;
                            }
                            if (!filter.ContainsSignalType(jt.Type))
                            {
                                jt.Visible = false;
                                continue;
                            }
                            jt.Visible = true;
                        }
                    }
                }
            }

            if (Measure.sensList != null && Measure.sensList.Count > 0)
            {
                foreach (AbstractMeasureSensor it in Measure.sensList)
                {
                    if (it == null)
                        continue;

                    // A sensor missing from the filter hides all three of its signals whatever
                    // their type; otherwise each present signal's visibility is its type test.
                    if (!filter.ContainsSensor(it.sensorNum))
                    {
                        if (it.signal_32 != null)
                        {
                            it.signal_32.Visible = false;
                        }
                        if (it.signal_bool != null)
                        {
                            it.signal_bool.Visible = false;
                        }
                        if (it.signal_typed != null)
                        {
                            it.signal_typed.Visible = false;
                        }
                        continue;
                    }
                    if (it.signal_32 != null)
                    {
                        it.signal_32.Visible = filter.ContainsSignalType(it.signal_32.Type);
                    }
                    if (it.signal_bool != null)
                    {
                        it.signal_bool.Visible = filter.ContainsSignalType(it.signal_bool.Type);
                    }
                    if (it.signal_typed != null)
                    {
                        it.signal_typed.Visible = filter.ContainsSignalType(it.signal_typed.Type);
                    }
                }
            }
        }

        /// <summary>
        /// The processor may raise this off the UI thread, so the text-box update is posted with
        /// `BeginInvoke` when needed.
        /// </summary>
        void measureProcessor_TimeKoeffChanged(object sender, DoubleEventArgs e)
        {
            if (this.InvokeRequired)
            {
                DlgDouble dlg = new DlgDouble(InternalTimeKoeffChanged);
                this.BeginInvoke(dlg, new object[] { e.value });
                return;
            }
            InternalTimeKoeffChanged(e.value);
        }

        /// <summary>
        /// Same marshalling as the coefficient handler, for the time shift value.
        /// </summary>
        void measureProcessor_TimeShiftChanged(object sender, DoubleEventArgs e)
        {
            if (this.InvokeRequired)
            {
                DlgDouble dlg = new DlgDouble(InternalTimeShiftChanged);
                this.BeginInvoke(dlg, new object[] { e.value });
                return;
            }
            InternalTimeShiftChanged(e.value);
        }

        /// <summary>
        /// Layout hook called after row-height changes and splitter moves; this class adds nothing
        /// to it.
        /// </summary>
        protected override void ReallocateControls()
        {
        }

        /// <summary>
        /// Depth-first search from each root for the first node whose tag equals the signal. Each
        /// node is checked before its children, so the first match in tree order wins. A null
        /// signal or an empty tree gives null.
        /// </summary>
        protected TreeNode FindNodeForSignal(AbstractMeasureSignal signal)
        {
            if (treeView_Signals == null ||
                treeView_Signals.Nodes == null ||
                treeView_Signals.Nodes.Count <= 0 ||
                signal == null)
                return null;

            TreeNode node = null;
            AbstractMeasureSignal res = null;
            for (int index = 0; index < treeView_Signals.Nodes.Count; index++)
            {
                node = treeView_Signals.Nodes[index];
                if (node == null)
                    continue;
                res = node.Tag as AbstractMeasureSignal;
                if (res != null)
                {
                    if (res.Equals(signal))
                        return node;
                }
                node = FindNodeForSignal(node, signal);
                if (node != null)
                    return node;
            }
            return null;
        }

        /// <summary>
        /// Recursive helper for the search above; it examines the children of `parent_node` and
        /// then their children.
        /// </summary>
        protected TreeNode FindNodeForSignal(TreeNode parent_node, AbstractMeasureSignal signal)
        {
            if (parent_node == null || parent_node.Nodes == null)
                return null;

            TreeNode node = null;
            AbstractMeasureSignal res = null;
            for (int index = 0; index < parent_node.Nodes.Count; index++)
            {
                node = parent_node.Nodes[index];
                if (node == null)
                    continue;
                res = node.Tag as AbstractMeasureSignal;
                if (res != null)
                {
                    if (res.Equals(signal))
                        return node;
                }
                node = FindNodeForSignal(node, signal);
                if (node != null)
                    return node;
            }
            return null;
        }

        /// <summary>
        /// Set only during `InternalDataStart`; while it is true, `RedrawContent` drops requests
        /// instead of queueing them.
        /// </summary>
        protected bool _b_lock_redraw = false;
        /// <summary>
        /// Every redraw request in this class goes through here except `OnVisibleSignalChanged` and
        /// `ChangeSignalColor`, which call the processor or plotting control directly and bypass
        /// the lock.
        /// </summary>
        void RedrawContent(RecalcKind kind)
        {
            if (_b_lock_redraw)
                return;

            this.labMeasProcControl.RedrawContent(kind);
        }

        /// <summary>
        /// Keeps signal visibility and parent checkboxes in step with a checkbox change. Nodes
        /// whose tag is a group list, such as the axes list, match none of the casts, so only
        /// parent syncing and the redraw apply to them.
        /// </summary>
        void treeView_Signals_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (e == null || e.Node == null || e.Node.Tag == null)
                return;

            AbstractMeasureSignal signal = null;
            AbstractMeasureChannel channel = null;
            AbstractMeasureAxis axis = null;
            signal = e.Node.Tag as AbstractMeasureSignal;
            channel = e.Node.Tag as AbstractMeasureChannel;
            axis = e.Node.Tag as AbstractMeasureAxis;

            int count = 0;
            int index = 0;
            bool by_parent = true;
            if (signal != null)
            {
                signal.Visible = e.Node.Checked;
            }
            else if (axis != null)
            {
                // Checking an axis sets every one of its signals and then copies the state to each
                // child checkbox. Every child that actually changes raises this handler again for
                // that child.
                axis.SetVisibleAllSignals(e.Node.Checked);

                count = e.Node.Nodes.Count;
                index = 0;
                for (; index < count; index++)
                {
                    if (e.Node.Nodes[index].Checked != e.Node.Checked)
                        e.Node.Nodes[index].Checked = e.Node.Checked;
                }
            }
            else if (channel != null)
            {
                channel.SetVisibleAllSignals(e.Node.Checked);
            }

            // When all siblings now share this node's state, the parent takes it, which can
            // cascade upward. For example, unchecking the last checked signal of axis 2 unchecks
            // the axis node; if every other axis is unchecked too, the axes group node is
            // unchecked as well.
            if (e.Node != null && e.Node.Parent != null && e.Node.Parent.Nodes != null)
            {
                count = e.Node.Parent.Nodes.Count;
                index = 0;

                for (; index < count; index++)
                {
                    if (e.Node.Checked != e.Node.Parent.Nodes[index].Checked)
                    {
                        by_parent = false;
                        break;
                    }
                }

                if (by_parent)
                    e.Node.Parent.Checked = e.Node.Checked;
            }

            // A visibility change needs `RECALC_SUBMEASURES`, which is more than the `RECALC_NONE`
            // used for purely visual changes.
            RedrawContent(RecalcKind.RECALC_SUBMEASURES);
        }

        /// <summary>
        /// Owner-draws signal nodes with a coloured dot. Nodes that are not signals, or signals
        /// with no graphic data, fall back to default drawing.
        /// </summary>
        void treeView_Signals_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            if (e == null || e.Node == null)
                return;
            if (Processor == null || Processor.measureData == null || e.Node.Tag == null)
            {
                e.DrawDefault = true;
                return;
            }

            AbstractMeasureSignal meas_signal = null;
            meas_signal = e.Node.Tag as AbstractMeasureSignal;
            if (meas_signal == null)
            {
                e.DrawDefault = true;
                return;
            }
            AbstractGraphicSignal signal = Processor.measureData.FindSignalGraphicData(meas_signal);
            if (signal == null)
            {
                e.DrawDefault = true;
                return;
            }

            Font nodeFont = e.Node.NodeFont;
            if (nodeFont == null)
                nodeFont = e.Node.TreeView.Font;

            // A square as wide as the row height is cut from the left of the node bounds for the
            // dot, and the text starts at its right edge. With bounds X=40 and a height of 16, the
            // dot spans 40–56 and the text starts at 56.
            Rectangle rectBefore = e.Node.Bounds;
            Rectangle rectAfter = e.Node.Bounds;
            rectBefore.Width = e.Bounds.Height;
            rectAfter.X = rectBefore.Right;

            

            // Only the text area gets the green selection fill; the dot keeps the signal colour.
            if ((e.State & TreeNodeStates.Selected) != 0)
            {
                e.Graphics.FillRectangle(Brushes.Green, rectAfter);
            }
            
            // The dot uses `signal.Pen`, which is also what the grid's number cell shows;
            // `ChangeSignalColor` edits `oscSignalPen` instead.
            using (SolidBrush myBrush = new SolidBrush(signal.Pen.Color))
            {
                e.Graphics.FillEllipse(myBrush, rectBefore);
            }

            using (SolidBrush textBrush = new SolidBrush(e.Node.TreeView.ForeColor))
            {
                e.Graphics.DrawString(e.Node.Text, nodeFont, textBrush, rectAfter.Left, rectAfter.Top);
            }
            
            
        }

        /// <summary>
        /// Posted updates can arrive when the control has no window handle, for example after it
        /// was destroyed; they are dropped then.
        /// </summary>
        void InternalTimeKoeffChanged(double value)
        {
            if (!IsHandleCreated)
                return;
            signPropControl_time.textBox_koeff.Text = value.ToString("G5");
        }

        void InternalTimeShiftChanged(double value)
        {
            if (!IsHandleCreated)
                return;
            signPropControl_time.textBox_shift.Text = value.ToString("G5");
        }

        /// <summary>
        /// The processor supplies the previous gain step, so this button moves to the next smaller
        /// step rather than subtracting a fixed amount. The text box changes only when the
        /// processor raises `TimeKoeffChanged`.
        /// </summary>
        void button_time_koeff_minus_Click(object sender, System.EventArgs e)
        {
            if (Processor == null)
                return;
            Processor.TimeKoeff = Processor.TimePrevCoeff;
            RedrawContent(RecalcKind.RECALC_NONE);
        }

        void button_time_koeff_plus_Click(object sender, System.EventArgs e)
        {
            if (Processor == null)
                return;
            Processor.TimeKoeff = Processor.TimeNextCoeff;
            RedrawContent(RecalcKind.RECALC_NONE);
        }

        /// <summary>
        /// The minus button adds `TimeShiftStep` to the shift and the plus button subtracts it, so
        /// the sign runs opposite to the button names.
        /// </summary>
        void button_time_shift_minus_Click(object sender, System.EventArgs e)
        {
            if (Processor == null)
                return;
            Processor.TimeShift += Processor.TimeShiftStep;
            RedrawContent(RecalcKind.RECALC_NONE);
        }

        void button_time_shift_plus_Click(object sender, System.EventArgs e)
        {
            if (Processor == null)
                return;
            Processor.TimeShift -= Processor.TimeShiftStep;
            RedrawContent(RecalcKind.RECALC_NONE);
        }
        
        /// <summary>
        /// Parses the text box with `Double.TryParse` under the current culture, so the decimal
        /// separator depends on the system settings. Empty or unparsable text changes nothing, and
        /// an unchanged value skips the redraw.
        /// </summary>
        void button_time_koeff_set_Click(object sender, System.EventArgs e)
        {
            if (Processor == null)
                return;
            double new_val = 0.0;
            try
            {
                if (string.IsNullOrEmpty(signPropControl_time.textBox_koeff.Text))
                    return;

                if (!Double.TryParse(signPropControl_time.textBox_koeff.Text, out new_val))
                    return;
            }
            catch
            {
                return;
            }

            if (Processor.TimeKoeff == new_val)
                return;

            Processor.TimeKoeff = new_val;

            RedrawContent(RecalcKind.RECALC_NONE);
        }

        /// <summary>
        /// Same parse-and-compare flow as the gain, applied to the time shift; for example, typing
        /// 12.5 when the shift is already 12.5 does nothing.
        /// </summary>
        void button_time_shift_set_Click(object sender, System.EventArgs e)
        {
            if (Processor == null)
                return;
            double new_val = 0.0;
            try
            {
                if (string.IsNullOrEmpty(signPropControl_time.textBox_shift.Text))
                    return;

                if (!Double.TryParse(signPropControl_time.textBox_shift.Text, out new_val))
                    return;
            }
            catch
            {
                return;
            }

            if (Processor.TimeShift == new_val)
                return;

            Processor.TimeShift = new_val;

            RedrawContent(RecalcKind.RECALC_NONE);
        }

        /// <summary>
        /// Mouse-wheel events reach the parent rather than this control, so the parent's event is
        /// hooked once, when the control loads.
        /// </summary>
        private void MeasViewer_Load(object sender, EventArgs e)
        {
            Control vc = this.Parent;
            if (vc != null)
            {
                vc.MouseWheel += new MouseEventHandler(parentControl_MouseWheel);
            }
        }

        /// <summary>
        /// The event location is treated as relative to this control, turned into screen
        /// coordinates, and then made relative to the plotting control. With this control at screen
        /// (200,100), location (100,50) and the plotting control at screen (250,110), the forwarded
        /// point is (50,40).
        /// </summary>
        void parentControl_MouseWheel(object sender, MouseEventArgs e)
        {
            Point pt_client = this.PointToScreen(e.Location);
            Point pt = labMeasProcControl.PointToScreen(new Point(0, 0));
            int x = pt_client.X - pt.X;
            int y = pt_client.Y - pt.Y;
            int delta = e.Delta;
            labMeasProcControl.OnMouseWheel(x, y, delta);
        }

        /// <summary>
        /// Unsubscribing before clearing the rows means clicks are no longer handled once the grid
        /// is empty.
        /// </summary>
        void ClearSignalList()
        {
            if (this.isSignalGridSubscribed == true)
            {
                this.isSignalGridSubscribed = false;
                this.dataGridView_signals.CellContentClick -= this.dataGridView_signals_CellContentClick;
            }

            this.dataGridView_signals.Rows.Clear();
        }

        /// <summary>
        /// The grid is in virtual mode: `Rows.Add(n)` creates `n` empty rows, each tagged with its
        /// graphic signal, and `CellValueNeeded` supplies every cell value from that tag.
        /// </summary>
        void FillSignalList()
        {
            if (Processor == null || Processor.measure == null ||
                Processor.measureData == null || Processor.measureData.signalList == null ||
                Processor.measureData.signalList.Count <= 0)
                return;

            int i = 0;
            int n = 0;
            AbstractGraphicSignal signal = null;

            if (this.isSignalGridSubscribed == false)
            {
                this.isSignalGridSubscribed = true;
                this.dataGridView_signals.CellContentClick += this.dataGridView_signals_CellContentClick;
            }
            Guid sessionId = Guid.Empty;
            try
            {
                // The grid is hidden while rows are added; the `finally` makes it visible again
                // even on early return or an exception.
                this.dataGridView_signals.Visible = false;

                n = Processor.measureData.signalList.Count;
                this.dataGridView_signals.Rows.Add(n);
                for (int index = 0; index < n; index++)
                {
                    i = index;
                    // The first entry that cannot be fetched clears the whole grid and stops, so
                    // the grid is never left partly filled.
                    if (Processor.measureData.signalList.GetAt(index, ref signal) != ErrorCodes.NoError)
                    {
                        this.ClearSignalList();
                        return;
                    }

                    // Progress is reported as index out of `n` under an empty session id, and the
                    // `finally` below ends the session with the same id.
                    if (this._session != null)
                    this._session.UpdateSessionState(sessionId, (uint)n, (uint)index);

                    this.dataGridView_signals.Rows[i].Tag = signal;
                    // The header holds the zero-based index while the number column shows
                    // `sign_index + 1`, so index 0 appears as 1. Row headers are hidden by the
                    // designer.
                    this.dataGridView_signals.Rows[i].HeaderCell.Value = signal.sign_index.ToString();
                    this.dataGridView_signals.Rows[i].Cells[this.Column_Number.Index].Style.BackColor = signal.Pen.Color;
                    // Each signal's visibility event is wired to keep grid and tree in step; this
                    // method does not remove it.
                    signal.meas_signal.VisibleSignalChanged += new EventHandler<EventArgs>(signal_VisibleSignalChanged);
                }

                // Defaults are applied after the rows exist, so visibility events raised here find
                // matching rows in the grid.
                SetVisibleSignalsDefault();
            }
            finally
            {
                this.dataGridView_signals.Visible = true;
                if (this._session != null)
                this._session.EndOfSession(sessionId);
            }

        }

        /// <summary>
        /// The sender must be the measure signal, since the cast throws on any other type; the
        /// event may come from a non-UI thread, so handling is posted when needed.
        /// </summary>
        void signal_VisibleSignalChanged(object sender, EventArgs e)
        {
            AbstractMeasureSignal signal = (AbstractMeasureSignal)sender;
            if (signal == null)
                return;

            if (this.InvokeRequired)
            {
                DlgAbstractMeasureSignal dlg = new DlgAbstractMeasureSignal(OnVisibleSignalChanged);
                this.BeginInvoke(dlg, new object[] { signal });
                return;
            }
            OnVisibleSignalChanged(signal);
        }

        /// <summary>
        /// Copies a signal's visibility into its grid row and tree node. Each side is compared
        /// first and written only when it differs, which avoids feedback loops with the check and
        /// click handlers.
        /// </summary>
        protected virtual void OnVisibleSignalChanged(AbstractMeasureSignal signal)
        {
            AbstractGraphicSignal graph_sign = null;
            int n = 0;
            bool checked_value = false;
            n = dataGridView_signals.Rows.Count;
            for (int index = 0; index < n; index++)
            {
                graph_sign = this.dataGridView_signals.Rows[index].Tag as AbstractGraphicSignal;
                if (graph_sign == null || graph_sign.meas_signal == null)
                    continue;
                if (graph_sign.meas_signal != signal)
                    continue;

                // `EditedFormattedValue` includes an edit still in progress, so a checkbox the
                // user just clicked already reads as its new state.
                checked_value = (bool)(dataGridView_signals[Column_Visible.Index, index].EditedFormattedValue);
                if ((checked_value && signal.Visible) ||
                    (!checked_value && !signal.Visible))
                    break;
                // The search stops as soon as the matching row already agrees; a row that differs
                // is written, and the search goes on to later rows.
                this.dataGridView_signals[Column_Visible.Index, index].Value = signal.Visible;
            }

            TreeNode tn = FindNodeForSignal(signal);
            if (tn == null)
                return;

            if (tn.Checked && signal.Visible)
                return;

            if (tn.Checked == false && signal.Visible == false)
                return;

            // Setting `Checked` raises `AfterCheck` while it is subscribed, which writes the same
            // visibility back and syncs the parent node.
            tn.Checked = signal.Visible;

            // This path redraws through the processor directly, so `_b_lock_redraw` does not
            // suppress it.
            if (Processor != null)
                Processor.RedrawContent(RecalcKind.RECALC_NONE);

            Invalidate();
        }

        /// <summary>
        /// Handles clicks on the clipboard button column and the two checkbox columns, choosing by
        /// column name. Clicks outside the row range and rows without a graphic signal are ignored.
        /// </summary>
        void dataGridView_signals_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            bool actChanged = false;
            bool newValue = false;
            AbstractGraphicSignal graph_signal = null;
            DataGridViewColumn spec_column = null;

            spec_column = this.dataGridView_signals.Columns[e.ColumnIndex];
            if (e.RowIndex < 0 || e.RowIndex >= this.dataGridView_signals.Rows.Count)
                return;

            graph_signal = this.dataGridView_signals.Rows[e.RowIndex].Tag as AbstractGraphicSignal;
            if (graph_signal == null)
                return;

            switch (spec_column.Name)
            {
                case "Clipboard_Column":
                    {
                        try
                        {
                            if (graph_signal.meas_signal != null)
                            {
                                // The signal text is built in the background behind a progress
                                // form. The clipboard is then set on the UI thread, since
                                // clipboard access needs the STA thread; a null result leaves the
                                // clipboard unchanged.
                                PopUpProgressFormHelper.ExecWithProgressForm(
                                    graph_signal.meas_signal.GetStringSignalData, null).ContinueWith((result) =>
                                    {
                                        if (result.Result != null)
                                        {
                                            if (InvokeRequired)
                                            {
                                                Invoke((Action)(() =>
                                                {
                                                    System.Windows.Forms.Clipboard.SetText(result.Result);
                                                }));
                                                return;
                                            }
                                            System.Windows.Forms.Clipboard.SetText(result.Result);
                                        }
                                    });  
                            }
                        }
                        catch (Exception ex)
                        {
                            Logger.LogException(ex);
                        }
                        break;
                    }
                case "Column_Visible":
                case "Act_Column":
                    // The same checkbox logic serves both columns; the column name decides whether
                    // the new state means active or visible.
                    actChanged = spec_column.Name == "Act_Column";
                    try
                    {
                        // The edited value is the state after the click; a cell that does not
                        // yield a bool ends the handling without changes.
                        newValue = (bool)(dataGridView_signals[e.ColumnIndex, e.RowIndex].EditedFormattedValue);
                    }
                    catch
                    {
                        break;
                    }
                    if (actChanged)
                    {
                        ActivateSignalFromGridView(graph_signal, newValue);
                        break;
                    }
                    VisibleSignalFromGridView(graph_signal, newValue);
                    break;
            }
        }

        void signalList_ContentChanged(object sender, ChangeContentEventArgs<AbstractGraphicSignal> e)
        {
        }

        void measureData_ActiveCursorChanged(object sender, ChangeActiveCursorEventArgs e)
        {
        }

        /// <summary>
        /// Marks the active signal's row in the activity column and unmarks the others. A null
        /// active signal unmarks every row.
        /// </summary>
        void measureData_ActiveSignalChanged(object sender, ChangeActiveObjectEventArgs e)
        {
            if (Processor == null ||
                Processor.measure == null || Processor.measureData == null ||
                Processor.measureData.signalList == null ||
                Processor.measureData.signalList.Count <= 0)
                return;

            AbstractGraphicSignal active_signal = e.signal;

            if (active_signal == null)
            {
                int n_ = dataGridView_signals.Rows.Count;
                int j_ = 0;
                for (j_ = 0; j_ < n_; j_++)
                    dataGridView_signals[this.Act_Column.Name, j_].Value = false;
                this.RedrawContent(RecalcKind.RECALC_NONE);
                return;
            }


            AbstractGraphicSignal signal__ = null;
            int n = dataGridView_signals.Rows.Count;
            int j = 0;
            for (j = 0; j < n; j++)
            {
                signal__ = dataGridView_signals.Rows[j].Tag as AbstractGraphicSignal;
                if (signal__ == null)
                    continue;
                if (signal__ == active_signal)
                {
                    dataGridView_signals[this.Act_Column.Name, j].Value = true;
                    continue;
                }
                // Only rows currently marked true are rewritten; the cast assumes every activity
                // cell holds a bool.
                if ((bool)dataGridView_signals[this.Act_Column.Name, j].Value)
                    dataGridView_signals[this.Act_Column.Name, j].Value = false;
            }
            this.RedrawContent(RecalcKind.RECALC_NONE);
        }

        /// <summary>
        /// Visibility changes from the grid use `RECALC_SUBMEASURES`, matching the tree checkbox
        /// path.
        /// </summary>
        void VisibleSignalFromGridView(AbstractGraphicSignal graphic_signal, bool visible)
        {
            if (graphic_signal == null)
                return;
            graphic_signal.meas_signal.Visible = visible;
            RedrawContent(RecalcKind.RECALC_SUBMEASURES);
        }

        /// <summary>
        /// Ticking a row makes it the active signal unless it already is. Unticking any row clears
        /// the active signal even when another row is the active one: with signal 3 active,
        /// unticking row 5 leaves no signal active.
        /// </summary>
        void ActivateSignalFromGridView(AbstractGraphicSignal graphic_signal, bool activate)
        {
            if (activate)
            {
                if (Processor.measureData.ActiveSignal == graphic_signal)
                    return;
                Processor.measureData.ActiveSignal = graphic_signal;
            }
            else
            {
                if (Processor.measureData.ActiveSignal == null)
                    return;
                Processor.measureData.ActiveSignal = null;
            }

            RedrawContent(RecalcKind.RECALC_NONE);
        }

        /// <summary>
        /// Builds the signal's text in the background behind a progress form, then opens a
        /// non-modal text window on the UI thread with `Invoke`.
        /// </summary>
        protected virtual void ShowSignalData(AbstractGraphicSignal graph_signal)
        {
            if (graph_signal == null || graph_signal.meas_signal == null)
                return;

            try
            {
                PopUpProgressFormHelper.ExecWithProgressForm(
                    graph_signal.meas_signal.GetStringSignalData, null).ContinueWith((result) =>
                    {
                        this.Invoke((Action)(() =>
                    {
                        LabSimpleTextForm lab_frm = new LabSimpleTextForm(result.Result);
                        lab_frm.Show();
                    }));
                    });
            }
            catch
            {

            }

        }

        /// <summary>
        /// Opens a modal colour dialog seeded with the signal's oscilloscope pen. Cancelling keeps
        /// the old colour, but the redraw and invalidate below run either way.
        /// </summary>
        protected virtual void ChangeSignalColor(AbstractGraphicSignal graph_signal)
        {
            if (graph_signal == null || graph_signal.meas_signal == null)
                return;

            try
            {
                using (ColorDialog cd = new ColorDialog())
                {
                    cd.Color = graph_signal.oscSignalPen.Color;
                    if (cd.ShowDialog() == DialogResult.OK)
                    {
                        graph_signal.oscSignalPen.Color = cd.Color;
                    }
                }
            }
            catch
            {

            }

            labMeasProcControl.RedrawContent(RecalcKind.RECALC_NONE);
            this.Invalidate();
        }

        /// <summary>
        /// The refresh is posted rather than run at once, so it happens after focus has finished
        /// moving into the tab area.
        /// </summary>
        private void tabControl_hor_Enter(object sender, EventArgs e)
        {
            this.BeginInvoke(new DlgVoid(this.Refresh));
        }

        private void tabControl_hor_Leave(object sender, EventArgs e)
        {
            this.BeginInvoke(new DlgVoid(this.Refresh));
        }

        #endregion // methods

        /// <summary>
        /// Splitter moves rerun the layout hook, just as row-height changes do.
        /// </summary>
        private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            ReallocateControls();
        }

        /// <summary>
        /// Right-click on a signal node builds a new context menu each time. Activate or deactivate
        /// depends on whether this signal is the active one. The axis items appear only for axis
        /// signals, the data and colour items only when a measure signal is present, and "hide all"
        /// always appears. Nodes that are not signals get no menu.
        /// </summary>
        private void treeView_Signals_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            try
            {
                if (e.Button != MouseButtons.Right)
                    return;

                if (Processor == null ||
                    Processor.measureData == null)
                    return;

                AbstractMeasureSignal meas_signal = e.Node.Tag as AbstractMeasureSignal;
                if (meas_signal == null)
                    return;

                AbstractGraphicSignal sign_data = Processor.measureData.FindSignalGraphicData(meas_signal);
                if (sign_data == null)
                    return;

                contextMenuStrip_tree_signals.Items.Clear();

                string text = "";
                // Each item gets its own `MenuItemData`, because the click handler reads its
                // action and signal from the clicked item's tag.
                MenuItemData menu_item_data = new MenuItemData();
                menu_item_data.graphSignal = sign_data;
                menu_item_data.processor = Processor;
                if ((Processor.measureData.ActiveSignal == sign_data) && (Processor.measureData.ActiveSignal != null))
                {
                    text = "Деактивировать " + Processor.measureData.ActiveSignal.GetFullName();
                    menu_item_data.item_type = menu_item_types.Deactivate;
                }
                else
                {
                    text = "Активировать " + sign_data.GetFullName();
                    menu_item_data.item_type = menu_item_types.Activate;
                }
                ToolStripItem ti = contextMenuStrip_tree_signals.Items.Add(text);
                ti.Tag = menu_item_data;
                ti.Enabled = true;

                if (sign_data.meas_signal != null && sign_data.meas_signal.axis != null)
                {
                    text = "Показать только ось " + sign_data.meas_signal.axis.Number.ToString();
                    menu_item_data = new MenuItemData();
                    menu_item_data.graphSignal = sign_data;
                    menu_item_data.processor = Processor;
                    menu_item_data.item_type = menu_item_types.ShowAxOnly;
                    ti = contextMenuStrip_tree_signals.Items.Add(text);
                    ti.Tag = menu_item_data;
                    ti.Enabled = true;

                    text = "Показать ось " + sign_data.meas_signal.axis.Number.ToString();
                    menu_item_data = new MenuItemData();
                    menu_item_data.graphSignal = sign_data;
                    menu_item_data.processor = Processor;
                    menu_item_data.item_type = menu_item_types.ShowAx;
                    ti = contextMenuStrip_tree_signals.Items.Add(text);
                    ti.Tag = menu_item_data;
                    ti.Enabled = true;
                }

                if (sign_data.meas_signal != null)
                {
                    text = "Скопировать в БО " + sign_data.GetFullName();
                    menu_item_data = new MenuItemData();
                    menu_item_data.graphSignal = sign_data;
                    menu_item_data.processor = Processor;
                    menu_item_data.item_type = menu_item_types.SignalDataToClipboard;
                    ti = contextMenuStrip_tree_signals.Items.Add(text);
                    ti.Tag = menu_item_data;
                    ti.Enabled = true;

                    text = "Показать данные " + sign_data.GetFullName() + " текстом";
                    menu_item_data = new MenuItemData();
                    menu_item_data.graphSignal = sign_data;
                    menu_item_data.processor = Processor;
                    menu_item_data.item_type = menu_item_types.ShowSignalData;
                    ti = contextMenuStrip_tree_signals.Items.Add(text);
                    ti.Tag = menu_item_data;
                    ti.Enabled = true;

                    text = "Изменить цвет сигнала...";
                    menu_item_data = new MenuItemData();
                    menu_item_data.graphSignal = sign_data;
                    menu_item_data.processor = Processor;
                    menu_item_data.item_type = menu_item_types.ChangeSignalColor;
                    ti = contextMenuStrip_tree_signals.Items.Add(text);
                    ti.Tag = menu_item_data;
                    ti.Enabled = true;
                }

                text = "Скрыть все сигналы";
                menu_item_data = new MenuItemData();
                menu_item_data.graphSignal = sign_data;
                menu_item_data.processor = Processor;
                menu_item_data.item_type = menu_item_types.HideAll;
                ti = contextMenuStrip_tree_signals.Items.Add(text);
                ti.Tag = menu_item_data;
                ti.Enabled = true;

                // контекстное меню
                contextMenuStrip_tree_signals.Show((Control)treeView_Signals, e.Location, ToolStripDropDownDirection.Default);
            }
            catch
            {

            }

        }

        /// <summary>
        /// Runs the action stored in the clicked item and then redraws with `RECALC_NONE`. An
        /// unknown action returns without redrawing, and exceptions are swallowed.
        /// </summary>
        private void contextMenuStrip_tree_signals_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                MenuItemData item_data = e.ClickedItem.Tag as MenuItemData;
                if (item_data == null ||
                    item_data.processor.measureData == null ||
                    item_data.processor == null ||
                    item_data.graphSignal == null ||
                    item_data.graphSignal.meas_signal == null)
                    return;

                switch (item_data.item_type)
                {
                    case menu_item_types.Activate:
                        // Activating a hidden signal makes it visible first, so the active signal
                        // is always drawn.
                        if (!item_data.graphSignal.meas_signal.Visible)
                            item_data.graphSignal.meas_signal.Visible = true;
                        item_data.processor.measureData.ActiveSignal = item_data.graphSignal;
                        break;
                    case menu_item_types.Deactivate:
                        item_data.processor.measureData.ActiveSignal = null;
                        break;
                    case menu_item_types.ShowAxOnly:
                        if (item_data.graphSignal != null &&
                            item_data.processor.measureData.measure != null &&
                            item_data.graphSignal.meas_signal != null &&
                            item_data.graphSignal.meas_signal.axis != null)
                        {
                            // Axis operations take `axIndex`, not the displayed `Number` used in
                            // the menu text.
                            item_data.processor.measureData.ShowAxOnly(item_data.graphSignal.meas_signal.axis.axIndex);
                        }
                        break;
                    case menu_item_types.ShowAx:
                        if (item_data.graphSignal != null &&
                            item_data.processor.measureData.measure != null &&
                            item_data.graphSignal.meas_signal != null &&
                            item_data.graphSignal.meas_signal.axis != null)
                        {
                            item_data.processor.measureData.ShowAx(item_data.graphSignal.meas_signal.axis.axIndex);
                        }
                        break;
                    case menu_item_types.SignalDataToClipboard:

                        if (item_data.graphSignal != null && item_data.graphSignal.meas_signal != null)
                        {
                            try
                            {
                                if (item_data.graphSignal.meas_signal != null)
                                {
                                    PopUpProgressFormHelper.ExecWithProgressForm(
                                        item_data.graphSignal.meas_signal.GetStringSignalData, null).ContinueWith((result) =>
                                        {
                                            if (result.Result != null)
                                            {
                                                if (InvokeRequired)
                                                {
                                                    Invoke((Action)(() =>
                                                    {
                                                        System.Windows.Forms.Clipboard.SetText(result.Result);
                                                    }));
                                                    return;
                                                }
                                                System.Windows.Forms.Clipboard.SetText(result.Result);
                                            }
                                        });  
                                }
                            }
                            catch (Exception ex)
                            {
                                Logger.LogException(ex);
                            }
                        }
                        break;
                    case menu_item_types.ShowSignalData:
                        if (item_data.graphSignal != null)
                        {
                            try
                            {
                                // Posted with `BeginInvoke`, so the text window opens after this
                                // handler and the menu have finished.
                                DlgAbstractGraphicSignal dlg = new DlgAbstractGraphicSignal(ShowSignalData);
                                BeginInvoke(dlg, new object[] { item_data.graphSignal });
                            }
                            catch
                            {

                            }
                        }
                        break;
                    case menu_item_types.ChangeSignalColor:
                        if (item_data.graphSignal != null)
                        {
                            try
                            {
                                DlgAbstractGraphicSignal dlg = new DlgAbstractGraphicSignal(ChangeSignalColor);
                                BeginInvoke(dlg, new object[] { item_data.graphSignal });
                            }
                            catch
                            {
                            }
                        }
                        break;
                    case menu_item_types.HideAll:
                        if (item_data.processor.measureData != null)
                        {
                            // Hiding all signals then goes through the shared `RECALC_NONE` redraw
                            // after the switch.
                            item_data.processor.measureData.HideAllSignals();
                        }
                        break;
                    default:
                        return;
                }
                RedrawContent(RecalcKind.RECALC_NONE);
            }
            catch
            {

            }

        }

        /// <summary>
        /// Selecting a signal node selects its grid row and scrolls it to the top. Nodes that are
        /// not signals, or signals without graphic data, leave the grid unchanged.
        /// </summary>
        private void treeView_Signals_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                if (e.Node == null)
                    return;
                if (Processor == null ||
                    Processor.measureData == null)
                    return;

                AbstractMeasureSignal meas_signal = e.Node.Tag as AbstractMeasureSignal;
                if (meas_signal == null)
                    return;

                AbstractGraphicSignal sign_data = Processor.measureData.FindSignalGraphicData(meas_signal);
                if (sign_data == null)
                    return;

                int index = 0;
                for (index = 0; index < dataGridView_signals.Rows.Count; index++)
                {
                    if ((dataGridView_signals.Rows[index].Tag as AbstractGraphicSignal) == sign_data)
                    {
                        dataGridView_signals.Rows[index].Selected = true;

                        dataGridView_signals.FirstDisplayedScrollingRowIndex = index;
                    }
                }
            }
            catch
            {

            }

        }

        /// <summary>
        /// The tree is owner-drawn, so it is repainted in full after expand and collapse to keep
        /// the dots and selection fills correct.
        /// </summary>
        private void treeView_Signals_AfterCollapse(object sender, TreeViewEventArgs e)
        {
            this.treeView_Signals.Refresh();
        }

        private void treeView_Signals_AfterExpand(object sender, TreeViewEventArgs e)
        {
            this.treeView_Signals.Refresh();
        }

        /// <summary>
        /// Supplies every grid cell value in virtual mode from the row's graphic signal. Missing
        /// axis, channel or sensor shows "-", and any exception yields an empty cell instead of an
        /// error.
        /// </summary>
        private void dataGridView_signals_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                AbstractGraphicSignal graph_signal = this.dataGridView_signals.Rows[e.RowIndex].Tag as AbstractGraphicSignal;
                if (graph_signal == null)
                {
                    e.Value = String.Empty;
                    return;
                }
                if (e.ColumnIndex == this.Column_Visible.Index)
                {
                    e.Value = graph_signal.meas_signal.Visible;
                }
                else if (e.ColumnIndex == this.Act_Column.Index)
                {
                    // The activity column is computed from the processor on every request, so it
                    // stays correct even without `measureData_ActiveSignalChanged`.
                    if (graph_signal == Processor.measureData.ActiveSignal)
                    {
                        e.Value = true;
                    }
                    else
                    {
                        e.Value = false;
                    }
                }
                else if (e.ColumnIndex == this.Column_Number.Index)
                {
                    // One-based display number; `sign_index` 0 is shown as 1.
                    e.Value = graph_signal.sign_index + 1;
                }
                else if (e.ColumnIndex == this.Ax_Column.Index)
                {
                    if (graph_signal.meas_signal != null && graph_signal.meas_signal.axis != null)
                    {
                        e.Value = graph_signal.meas_signal.axis.Number.ToString();
                    }
                    else
                    {
                        e.Value = "-";
                    }
                }
                else if (e.ColumnIndex == this.Channel_Column.Index)
                {
                    if (graph_signal.meas_signal != null && graph_signal.meas_signal.channel != null)
                    {
                        e.Value = graph_signal.meas_signal.channel.chanNum.ToString();
                    }
                    else
                    {
                        e.Value = "-";
                    }
                }
                else if (e.ColumnIndex == this.Column_Sensor.Index)
                {
                    if (graph_signal.meas_signal != null && graph_signal.meas_signal.sensor != null)
                    {
                        e.Value = graph_signal.meas_signal.sensor.sensorNum.ToString();
                    }
                    else
                    {
                        e.Value = "-";
                    }
                }
                else if (e.ColumnIndex == this.Kind_Column.Index)
                {
                    e.Value = graph_signal.meas_signal.kind.ToString();
                }
                else if (e.ColumnIndex == this.Column_Name.Index)
                {
                    e.Value = graph_signal.meas_signal.SignalTypeString;
                }
                else
                {
                    e.Value = String.Empty;
                }
            }
            catch
            {
                e.Value = String.Empty;
            }
        }

        /// <summary>
        /// The session is destroyed only during explicit disposal and only when the designer
        /// container exists; the base class disposes the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();

                if (_session != null)
                {
                    _session.Destroy();
                    _session = null;
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Designer container; it owns the context menu strip created in `InitializeComponent`.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            this.dataGridView_signals = new System.Windows.Forms.DataGridView();
            this.Column_Visible = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Act_Column = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Column_Number = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Ax_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Channel_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_Sensor = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Kind_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Clipboard_Column = new System.Windows.Forms.DataGridViewButtonColumn();
            this.Column_Name = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabControl_hor = new System.Windows.Forms.TabControl();
            this.tabPage_signals = new System.Windows.Forms.TabPage();
            this.tabPage_cursors = new System.Windows.Forms.TabPage();
            this.activePointsControl1 = new DravoTra.ActivePointsControl();
            this.tabPage_Properties = new System.Windows.Forms.TabPage();
            this.signPropControl_time = new SignPropControl();
            this.measViewPropControl1 = new DravoTra.MeasViewPropControl();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.treeView_Signals = new System.Windows.Forms.TreeView();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.labMeasProcControl = new LabMeasProcControl();
            this.contextMenuStrip_tree_signals = new System.Windows.Forms.ContextMenuStrip(this.components);

            ((System.ComponentModel.ISupportInitialize)this.dataGridView_signals).BeginInit();

            this.tabControl_hor.SuspendLayout();
            this.tabPage_signals.SuspendLayout();
            this.tabPage_cursors.SuspendLayout();
            this.tabPage_Properties.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();

            this.SuspendLayout();

            this.dataGridView_signals.AllowUserToAddRows = false;
            this.dataGridView_signals.AllowUserToDeleteRows = false;
            this.dataGridView_signals.AllowUserToResizeRows = false;
            this.dataGridView_signals.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView_signals.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_signals.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column_Visible,
            this.Act_Column,
            this.Column_Number,
            this.Ax_Column,
            this.Channel_Column,
            this.Column_Sensor,
            this.Kind_Column,
            this.Clipboard_Column,
            this.Column_Name});
            this.dataGridView_signals.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView_signals.Location = new System.Drawing.Point(3, 3);
            this.dataGridView_signals.MultiSelect = false;
            this.dataGridView_signals.Name = "dataGridView_signals";
            this.dataGridView_signals.RowHeadersVisible = false;
            this.dataGridView_signals.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dataGridView_signals.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView_signals.ShowCellErrors = false;
            this.dataGridView_signals.ShowEditingIcon = false;
            this.dataGridView_signals.ShowRowErrors = false;
            this.dataGridView_signals.Size = new System.Drawing.Size(824, 141);
            this.dataGridView_signals.TabIndex = 13;
            this.dataGridView_signals.VirtualMode = true;
            this.dataGridView_signals.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dataGridView_signals_CellValueNeeded);

            this.Column_Visible.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Column_Visible.HeaderText = "+";
            this.Column_Visible.Name = "Column_Visible";
            this.Column_Visible.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column_Visible.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Column_Visible.Width = 38;

            this.Act_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Act_Column.HeaderText = "Акт";
            this.Act_Column.Name = "Act_Column";
            this.Act_Column.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Act_Column.Width = 50;

            this.Column_Number.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Column_Number.HeaderText = "№";
            this.Column_Number.Name = "Column_Number";
            this.Column_Number.ReadOnly = true;
            this.Column_Number.Width = 43;

            this.Ax_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Ax_Column.HeaderText = "Ось";
            this.Ax_Column.Name = "Ax_Column";
            this.Ax_Column.ReadOnly = true;
            this.Ax_Column.Width = 52;

            this.Channel_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Channel_Column.HeaderText = "Канал";
            this.Channel_Column.Name = "Channel_Column";
            this.Channel_Column.ReadOnly = true;
            this.Channel_Column.Width = 63;

            this.Column_Sensor.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Column_Sensor.HeaderText = "Датчик";
            this.Column_Sensor.Name = "Column_Sensor";
            this.Column_Sensor.ReadOnly = true;
            this.Column_Sensor.Width = 69;

            this.Kind_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Kind_Column.HeaderText = "Вид";
            this.Kind_Column.Name = "Kind_Column";
            this.Kind_Column.ReadOnly = true;
            this.Kind_Column.Width = 51;

            this.Clipboard_Column.HeaderText = "БО";
            this.Clipboard_Column.Name = "Clipboard_Column";
            this.Clipboard_Column.ReadOnly = true;
            this.Clipboard_Column.Width = 28;

            this.Column_Name.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column_Name.HeaderText = "Имя";
            this.Column_Name.Name = "Column_Name";
            this.Column_Name.ReadOnly = true;

            this.tabControl_hor.Controls.Add(this.tabPage_signals);
            this.tabControl_hor.Controls.Add(this.tabPage_cursors);
            this.tabControl_hor.Controls.Add(this.tabPage_Properties);
            this.tabControl_hor.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl_hor.Location = new System.Drawing.Point(0, 0);
            this.tabControl_hor.Name = "tabControl_hor";
            this.tabControl_hor.SelectedIndex = 0;
            this.tabControl_hor.Size = new System.Drawing.Size(838, 173);
            this.tabControl_hor.TabIndex = 18;
            this.tabControl_hor.Enter += new System.EventHandler(this.tabControl_hor_Enter);
            this.tabControl_hor.Leave += new System.EventHandler(this.tabControl_hor_Leave);

            this.tabPage_signals.Controls.Add(this.dataGridView_signals);
            this.tabPage_signals.Location = new System.Drawing.Point(4, 22);
            this.tabPage_signals.Name = "tabPage_signals";
            this.tabPage_signals.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_signals.Size = new System.Drawing.Size(830, 147);
            this.tabPage_signals.TabIndex = 0;
            this.tabPage_signals.Text = "Сигналы";
            this.tabPage_signals.UseVisualStyleBackColor = true;

            this.tabPage_cursors.Controls.Add(this.activePointsControl1);
            this.tabPage_cursors.Location = new System.Drawing.Point(4, 22);
            this.tabPage_cursors.Name = "tabPage_cursors";
            this.tabPage_cursors.Padding = new System.Windows.Forms.Padding(3);
            this.tabPage_cursors.Size = new System.Drawing.Size(830, 147);
            this.tabPage_cursors.TabIndex = 1;
            this.tabPage_cursors.Text = "Курсоры";
            this.tabPage_cursors.UseVisualStyleBackColor = true;

            this.activePointsControl1.AutoScroll = true;
            this.activePointsControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.activePointsControl1.Location = new System.Drawing.Point(3, 3);
            this.activePointsControl1.Name = "activePointsControl1";
            this.activePointsControl1.Size = new System.Drawing.Size(849, 141);
            this.activePointsControl1.TabIndex = 17;

            this.tabPage_Properties.Controls.Add(this.signPropControl_time);
            this.tabPage_Properties.Controls.Add(this.measViewPropControl1);
            this.tabPage_Properties.Location = new System.Drawing.Point(4, 22);
            this.tabPage_Properties.Name = "tabPage_Properties";
            this.tabPage_Properties.Size = new System.Drawing.Size(830, 147);
            this.tabPage_Properties.TabIndex = 2;
            this.tabPage_Properties.Text = "Свойства";
            this.tabPage_Properties.UseVisualStyleBackColor = true;

            this.signPropControl_time.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top
                        | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.signPropControl_time.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.signPropControl_time.Location = new System.Drawing.Point(0, 0);
            this.signPropControl_time.Name = "signPropControl_time";
            this.signPropControl_time.Size = new System.Drawing.Size(249, 147);
            this.signPropControl_time.TabIndex = 15;

            this.measViewPropControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top
                        | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.measViewPropControl1.Location = new System.Drawing.Point(255, 0);
            this.measViewPropControl1.Name = "measViewPropControl1";
            this.measViewPropControl1.Size = new System.Drawing.Size(245, 144);
            this.measViewPropControl1.TabIndex = 16;

            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";

            this.splitContainer1.Panel1.Controls.Add(this.treeView_Signals);
            this.splitContainer1.Panel1MinSize = 0;
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Panel2MinSize = 0;
            this.splitContainer1.Size = new System.Drawing.Size(1000, 527);
            this.splitContainer1.SplitterDistance = 158;
            this.splitContainer1.TabIndex = 19;
            this.splitContainer1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer1_SplitterMoved);

            this.treeView_Signals.CheckBoxes = true;
            this.treeView_Signals.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView_Signals.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.treeView_Signals.FullRowSelect = true;
            this.treeView_Signals.HideSelection = false;
            this.treeView_Signals.Location = new System.Drawing.Point(0, 0);
            this.treeView_Signals.Name = "treeView_Signals";
            this.treeView_Signals.Size = new System.Drawing.Size(158, 527);
            this.treeView_Signals.TabIndex = 1;
            this.treeView_Signals.AfterCollapse += new System.Windows.Forms.TreeViewEventHandler(this.treeView_Signals_AfterCollapse);
            this.treeView_Signals.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeView_Signals_AfterExpand);
            this.treeView_Signals.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.treeView_Signals_DrawNode);
            this.treeView_Signals.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_Signals_AfterSelect);
            this.treeView_Signals.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView_Signals_NodeMouseClick);

            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.splitContainer2.Panel1.Controls.Add(this.labMeasProcControl);
            this.splitContainer2.Panel1MinSize = 0;
            this.splitContainer2.Panel2.Controls.Add(this.tabControl_hor);
            this.splitContainer2.Panel2MinSize = 0;
            this.splitContainer2.Size = new System.Drawing.Size(838, 527);
            this.splitContainer2.SplitterDistance = 350;
            this.splitContainer2.TabIndex = 0;

            this.labMeasProcControl.Active = false;
            this.labMeasProcControl.AutoClearData = false;
            this.labMeasProcControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labMeasProcControl.Location = new System.Drawing.Point(0, 0);
            this.labMeasProcControl.Name = "labMeasProcControl";
            this.labMeasProcControl.Size = new System.Drawing.Size(838, 350);
            this.labMeasProcControl.TabIndex = 2;
            //
            // contextMenuStrip_tree_signals
            //
            this.contextMenuStrip_tree_signals.Name = "contextMenuStrip_tree_signals";
            this.contextMenuStrip_tree_signals.Size = new System.Drawing.Size(61, 4);
            this.contextMenuStrip_tree_signals.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip_tree_signals_ItemClicked);

            //
            // MeasViewer
            //
            this.Active = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.splitContainer1);
            this.DoubleBuffered = true;
            this.Name = "MeasViewer";
            this.Size = new System.Drawing.Size(1000, 527);
            this.Load += new System.EventHandler(this.MeasViewer_Load);

            ((System.ComponentModel.ISupportInitialize)this.dataGridView_signals).EndInit();

            this.tabControl_hor.ResumeLayout(false);
            this.tabPage_signals.ResumeLayout(false);
            this.tabPage_cursors.ResumeLayout(false);
            this.tabPage_Properties.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);

            this.ResumeLayout(false);
        }

        #endregion // component designer methods
        /// <summary>
        /// Runs in virtual mode: rows carry only their graphic signal as a tag, and values come
        /// from `dataGridView_signals_CellValueNeeded`.
        /// </summary>
        private System.Windows.Forms.DataGridView dataGridView_signals;
        private SignPropControl signPropControl_time;
        private MeasViewPropControl measViewPropControl1;
        private ActivePointsControl activePointsControl1;
        private System.Windows.Forms.TabControl tabControl_hor;
        private System.Windows.Forms.TabPage tabPage_signals;
        private System.Windows.Forms.TabPage tabPage_cursors;
        private System.Windows.Forms.TabPage tabPage_Properties;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Column_Visible;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Act_Column;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_Number;
        private System.Windows.Forms.DataGridViewTextBoxColumn Ax_Column;
        private System.Windows.Forms.DataGridViewTextBoxColumn Channel_Column;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_Sensor;
        private System.Windows.Forms.DataGridViewTextBoxColumn Kind_Column;
        private System.Windows.Forms.DataGridViewButtonColumn Clipboard_Column;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column_Name;
        /// <summary>
        /// Splits the tree (`Panel1`) from the plot and tab area; its splitter distance is the tree
        /// width exposed by `TreeSignalsWidth`.
        /// </summary>
        private System.Windows.Forms.SplitContainer splitContainer1;
        /// <summary>
        /// Shows checkboxes and owner-drawn text; node tags hold signals, axes, channels, sensors
        /// or group lists.
        /// </summary>
        private System.Windows.Forms.TreeView treeView_Signals;
        /// <summary>
        /// Horizontal split between the plot (`Panel1`) and the tab area (`Panel2`), whose height
        /// is exposed by `InfoShowHeight`.
        /// </summary>
        private System.Windows.Forms.SplitContainer splitContainer2;
        /// <summary>
        /// Source of `Processor` and `Measure`; every redraw request ends up in its
        /// `RedrawContent`.
        /// </summary>
        private LabMeasProcControl labMeasProcControl;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip_tree_signals;
    }
}
