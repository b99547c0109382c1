/*
 * Shows a measurement as a bitmap drawn by an AbstractMeasureProcessor and lets the user inspect
 * and adjust it with the mouse and a context menu. The control keeps one AbstractMeasure and one
 * processor initialized with it. View changes edit the processor's measureData or time settings
 * and then redraw the bitmap. The processor's InvalidateRequired event triggers a repaint, and
 * Paint copies DrawBmp at the processor's offsets. A right-click rebuilds the menu for the clicked
 * point, and a chosen item passes through a new thread back to the UI thread before
 * ContextMenuFunc acts on it. Left-drag and OnMouseWheel pan or zoom time, or move the active
 * cursor or signal.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
    public class LabMeasProcControl : BaseUserControl
    {
        protected System.ComponentModel.IContainer components;
        protected ContextMenuStrip contextMenuStrip;

        protected Label label_focus;

        /// <summary>
        /// Renders the measure into DrawBmp; null when construction failed or after data has been
        /// destroyed, and every entry point checks for that.
        /// </summary>
        protected AbstractMeasureProcessor _measureProcessor;
        protected AbstractMeasure _measure;

        /// <summary>
        /// Client point of the last right-click; InternalViewContextMenu uses it both to look up
        /// the time and signal under the pointer and to place the menu.
        /// </summary>
        protected Point pt_contextMenu = new Point();

        /// <summary>
        /// Drag state: set by a left MouseDown, cleared by MouseUp and MouseLeave; MouseMove acts
        /// only while it is true.
        /// </summary>
        protected bool isMouseMoveOperaion = false;
        /// <summary>
        /// Pointer position at the previous drag step, so each MouseMove applies only the movement
        /// since the last event.
        /// </summary>
        protected Point pt_MouseMoveOperaion;

        /// <summary>
        /// Action kinds carried by menu item tags; ContextMenuFunc switches on them, and kinds with
        /// no case there, such as Info, do nothing when clicked.
        /// </summary>
        protected enum ContextMenuItemTypes
        {
            Info,
            Value,

            BackColor,
            ScaleColor,
            CoordsColor,

            SignalsToFront,

            ActivateSignal,
            DeactivateSignals,

            HideSignal,
            HideAllSignals,

            InitScaling,
            AutoScaling,
            ShowAxOnly,
            ShowOnlyAxes,
            FilterAxis,

            SetTimeShift,
            ClearTimeShift,
            
            SignalDataToClipboard,
            ShowSignalData
        }

        /// <summary>
        /// Tag stored on each actionable menu item. It holds the owning control so the worker
        /// thread can marshal back to it, and the signal the action targets, which stays null for
        /// general actions.
        /// </summary>
        protected class ContextMenuItemData
        {
            public ContextMenuItemTypes ItemType;
            public AbstractGraphicSignal GraphSignal;
            public LabMeasProcControl Control;

            public ContextMenuItemData(LabMeasProcControl control, ContextMenuItemTypes itemType)
            {
                Control = control;
                ItemType = itemType;
            }

            public ContextMenuItemData(LabMeasProcControl control, ContextMenuItemTypes itemType,
            AbstractGraphicSignal graphSignal)
            {
                Control = control;
                ItemType = itemType;

                GraphSignal = graphSignal;
            }
        }

        /// <summary>
        /// When true, OnDestroyControl releases the measure and processor; when false they survive
        /// until Dispose.
        /// </summary>
        protected bool _autodestroy_data = false;

        /// <summary>
        /// Creates and links the measure and processor eagerly; if any step throws, both are left
        /// null so OnInitControl can rebuild them later.
        /// </summary>
        public LabMeasProcControl()
        {
            InitializeComponent();

            try
            {
                _measureProcessor = new AbstractMeasureProcessor();
                // The processor raises this event when its bitmap changes, which repaints the
                // control.
                _measureProcessor.InvalidateRequired += new EventHandler<EventArgs>(_measureProcessor_InvalidateRequired);

                _measure = new AbstractMeasure();
                _measure.Init();

                // The processor must be initialized with an already initialized measure; this
                // order is repeated in OnInitControl.
                _measureProcessor.Init(_measure);
            }
            catch
            {
                _measureProcessor = null;
                _measure = null;
            }
        }

        /// <summary>
        /// Read-only access to the processor, used by OnMouseWheel and by derived controls.
        /// </summary>
        public AbstractMeasureProcessor Processor { get { return _measureProcessor; } }
        public AbstractMeasure Measure { get { return _measure; } }
        /// <summary>
        /// Exposes _autodestroy_data; see OnDestroyControl.
        /// </summary>
        public bool AutoClearData
        {
            get { return _autodestroy_data; }
            set { _autodestroy_data = value; }
        }

        #region Component Designer generated code

        /// <summary>
        /// Builds the empty context menu, whose items are filled in on each right-click, and the
        /// focus label. It wires the mouse and paint handlers and is called from the constructor
        /// before the measure objects are created.
        /// </summary>
        protected virtual void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);

            this.label_focus = new System.Windows.Forms.Label();

            this.SuspendLayout();

            // contextMenuStrip
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(61, 4);
            this.contextMenuStrip.ItemClicked +=
            new ToolStripItemClickedEventHandler(this.contextMenuStrip_ItemClicked);
            // 
            // label_focus
            // 
            this.label_focus.Location = new System.Drawing.Point(29, 53);
            this.label_focus.Name = "label_focus";
            this.label_focus.Size = new System.Drawing.Size(100, 23);
            this.label_focus.TabIndex = 1;
            this.label_focus.Text = "Ф";

            this.AutoScaleDimensions = new SizeF(6.0f, 13.0f);
            this.AutoScaleMode = AutoScaleMode.Font;

            // 
            // LabMeasProcControl
            //
            this.Controls.Add(this.label_focus);

            this.Name = "LabMeasProcControl";
            this.MouseDown += new MouseEventHandler(this.LabMeasProcControl_MouseDown);
            this.MouseLeave += new EventHandler(this.LabMeasProcControl_MouseLeave);
            this.MouseMove += new MouseEventHandler(this.LabMeasProcControl_MouseMove);
            this.MouseUp += new MouseEventHandler(this.LabMeasProcControl_MouseUp);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.LabMeasProcControl_Paint);
            
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Copies the processor's prebuilt bitmap onto the control; there is no drawing of signals
        /// here. Nothing is painted while the processor or its bitmap is missing.
        /// </summary>
        private void LabMeasProcControl_Paint(object sender, PaintEventArgs e)
        {
            if (_measureProcessor == null || _measureProcessor.DrawBmp == null) return;

            e.Graphics.DrawImage(_measureProcessor.DrawBmp, 
                _measureProcessor.Bmp_x_offset, _measureProcessor.Bmp_y_offset);

            // label_focus has zero size (see ReallocateControls) and takes focus on every mouse
            // press. Its focus state is therefore shown as a cyan frame around the bitmap.
            if (label_focus.Focused)
            {
                using (Pen BlackPen = new Pen(Color.Cyan, 1))
                {
                    e.Graphics.DrawRectangle(BlackPen, _measureProcessor.Bmp_x_offset, _measureProcessor.Bmp_y_offset, 
                        _measureProcessor.DrawBmp.Width - 1, _measureProcessor.DrawBmp.Height - 2);
                }
            }
        }

        /// <summary>
        /// Disposing releases the designer container, then the measure and then the processor;
        /// errors from DestroyData are swallowed so base.Dispose always runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The measure data is destroyed here only on an explicit dispose while the designer
            // container exists.
            if (disposing && (components != null))
            {
                components.Dispose();

                try
                {
                    if (_measure != null)
                    {
                        _measure.DestroyData();
                        _measure = null;
                    }

                    if (_measureProcessor != null)
                    {
                        _measureProcessor.DestroyData();
                        _measureProcessor = null;
                    }
                }
                catch
                {
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Ensures a processor and measure exist and subscribes to server state changes. It returns
        /// GenericError without a server, on any exception, or when processor initialization fails;
        /// a failing measure Init is returned unchanged.
        /// </summary>
        protected override ErrorCodes OnInitControl()
        {
            ErrorCodes res = ErrorCodes.NoError;

            if (_Server == null)
            {
                return ErrorCodes.GenericError;
            }

            try
            {
                // The constructor may have left these null after an exception, so they are
                // recreated here.
                if (_measureProcessor == null)
                {
                    _measureProcessor = new AbstractMeasureProcessor();
                    _measureProcessor.InvalidateRequired += new EventHandler<EventArgs>(_measureProcessor_InvalidateRequired);
                }

                if (_measure == null)
                {
                    _measure = new AbstractMeasure();

                    res = _measure.Init();
                    if (res != ErrorCodes.NoError)
                    {
                        return res;
                    }

                    // The processor is initialized only together with a freshly created measure;
                    // an existing measure is assumed to be linked already.
                    res = _measureProcessor.Init(_measure);
                    if (res != ErrorCodes.NoError)
                    {
                        return ErrorCodes.GenericError;
                    }
                }

                _Server.ChangeServerState += new AbstractServer.OnChangeServerState(server_ChangeServerState);
            }
            catch
            {
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        private void server_ChangeServerState(object sender, AbstractServer.ChangeServerStateArgs args)
        {
        }

        /// <summary>
        /// Enables or disables the control on the UI thread. From another thread the change is
        /// queued with BeginInvoke and applies later, not before this method returns.
        /// </summary>
        private void ChangeEnabled(bool enabled)
        {
            if (InvokeRequired)
            {
                DlgBool newdlg = new DlgBool(InternalChangeEnabled);
                this.BeginInvoke(newdlg, enabled);
            }
            else
            {
                InternalChangeEnabled(enabled);
            }
        }
        private void InternalChangeEnabled(bool enabled)
        {
            this.Enabled = enabled;
            this.Invalidate();
        }

        /// <summary>
        /// Undoes OnInitControl. Removing a new delegate instance works because delegate equality
        /// compares target and method. The data is released only when AutoClearData is set.
        /// </summary>
        protected override void OnDestroyControl()
        {
            if (_Server == null)
            {
                return;
            }

            _Server.ChangeServerState -= new AbstractServer.OnChangeServerState(server_ChangeServerState);

            if (_autodestroy_data)
            {
                if (_measure != null)
                {
                    _measure.DestroyData();
                    _measure = null;
                }

                if (_measureProcessor != null)
                {
                    _measureProcessor.DestroyData();
                    _measureProcessor = null;
                }
            }
        }

        /// <summary>
        /// Guard used by the menu, drag and wheel handlers. It is false when anything from the
        /// measure down to the signal list is missing or uninitialized, or when the list is empty,
        /// so an empty measurement ignores all interaction.
        /// </summary>
        public bool IsMeasureValid()
        {
            if (_measure == null || _measure.isInit == false || _measureProcessor == null || _measureProcessor.measureData == null ||
                _measureProcessor.measureData.signalList == null || _measureProcessor.measureData.signalList.Count <= 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the chosen action on a new thread, which posts it back to the UI thread. The action
        /// therefore executes after this click handler has returned. Items without a
        /// ContextMenuItemData tag, such as disabled placeholders, are ignored.
        /// </summary>
        private void contextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (IsMeasureValid() == false) return;

            ToolStripItem item = e.ClickedItem;
            if (item == null) return;

            ContextMenuItemData ItemData = item.Tag as ContextMenuItemData;
            if (ItemData == null) return;

            try
            {
                System.Threading.Thread t = new System.Threading.Thread(new
                System.Threading.ParameterizedThreadStart(ContextMenuThreadFunc));
                t.Start(ItemData);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Worker-thread entry point. It forwards the item data to ContextMenuFunc on the owning
        /// control's UI thread with BeginInvoke, or calls it directly if no marshalling is needed.
        /// </summary>
        protected void ContextMenuThreadFunc(Object data)
        {
            ContextMenuItemData md = data as ContextMenuItemData;
            if (md == null || md.Control == null) return;

            try
            {
                if (md.Control.InvokeRequired)
                {
                    DlgContextMenu dlg = new DlgContextMenu(md.Control.ContextMenuFunc);
                    md.Control.BeginInvoke(dlg, md);
                }
                else
                {
                    md.Control.ContextMenuFunc(md);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Performs one menu action on cmid.Control's measure data or processor. Actions that
        /// change data rely on the processor to redraw and raise InvalidateRequired. Any exception
        /// is swallowed, so a failed action leaves the view unchanged.
        /// </summary>
        protected void ContextMenuFunc(ContextMenuItemData cmid)
        {
            if (cmid == null || cmid.Control == null) return;

            try
            {
                switch (cmid.ItemType)
                {
                    case ContextMenuItemTypes.BackColor:
                        cmid.Control.ShowOscColorDlg();
                        break;

                    case ContextMenuItemTypes.ScaleColor:
                        cmid.Control.ShowScaleColorDlg();
                        break;

                    case ContextMenuItemTypes.CoordsColor:
                        cmid.Control.ShowCoordsColorDlg();
                        break;

                    case ContextMenuItemTypes.SignalsToFront:
                        // Toggles the flag whose current value InternalViewContextMenu shows as
                        // the check state of the button.
                        cmid.Control._measureProcessor.measureData.SignalsToFront = 
                            !(cmid.Control._measureProcessor.measureData.SignalsToFront);
                        break;

                    case ContextMenuItemTypes.ActivateSignal:
                        cmid.Control._measureProcessor.measureData.ActiveSignal = cmid.GraphSignal;
                        break;

                    case ContextMenuItemTypes.DeactivateSignals:
                        cmid.Control._measureProcessor.measureData.ActiveSignal = null;
                        break;

                    case ContextMenuItemTypes.HideSignal:
                        if (cmid.Control._measureProcessor.measureData.measure != null &&
                            cmid.GraphSignal.meas_signal != null)
                        {
                            // Hiding is done on the underlying measured signal, not on its graphic
                            // wrapper.
                            cmid.GraphSignal.meas_signal.Visible = false;
                        }
                        break;

                    case ContextMenuItemTypes.HideAllSignals:
                        if (cmid.Control._measureProcessor.measureData != null)
                        {
                            cmid.Control._measureProcessor.measureData.HideAllSignals();
                        }
                        break;

                    case ContextMenuItemTypes.InitScaling:
                        // RECALC_AXIS returns to the initial scaling; the colour and drag
                        // paths only need RECALC_NONE.
                        cmid.Control._measureProcessor.RedrawContent(RecalcKind.RECALC_AXIS);
                        break;

                    case ContextMenuItemTypes.AutoScaling:
                        // Unlike InitScaling, which recalculates axes through the processor, this
                        // rescales the signals through the measure data.
                        cmid.Control._measureProcessor.measureData.AutoscaleSignals();
                        break;

                    case ContextMenuItemTypes.ShowAxOnly:
                        if (cmid.Control._measureProcessor.measureData.measure != null &&
                            cmid.GraphSignal.meas_signal != null &&
                            cmid.GraphSignal.meas_signal.axis != null)
                        {
                            // Keeps only signals of the axis identified by axIndex of the clicked
                            // signal's axis.
                            cmid.Control._measureProcessor.measureData.ShowAxOnly(cmid.GraphSignal.meas_signal.axis.axIndex);
                        }
                        break;

                    case ContextMenuItemTypes.ShowOnlyAxes:
                        cmid.Control._measureProcessor.measureData.ShowOnlyAxesSignals();
                        break;

                    case ContextMenuItemTypes.FilterAxis:
                        if (cmid.Control._measureProcessor.measureData.measure != null &&
                            cmid.GraphSignal.meas_signal != null &&
                            cmid.GraphSignal.meas_signal.axis != null)
                        {
                            cmid.Control._measureProcessor.measureData.FilterSignal(cmid.GraphSignal);
                        }
                        break;

                    case ContextMenuItemTypes.SetTimeShift:
                        if (cmid.Control._measureProcessor.measureData.measure != null)
                        {
                            // Passing true starts the auxiliary time scale and false removes it;
                            // the menu enables the false case only while time_shift is non-zero.
                            cmid.Control._measureProcessor.measureData.SetSubTimeShift(true);
                        }
                        break;

                    case ContextMenuItemTypes.ClearTimeShift:
                        cmid.Control._measureProcessor.measureData.SetSubTimeShift(false);
                        break;

                    case ContextMenuItemTypes.SignalDataToClipboard:
                        if (cmid.GraphSignal != null && cmid.GraphSignal.meas_signal != null)
                        {
                            try
                            {
                                // Builds the signal's text in the background behind a progress
                                // form. The continuation may run off the UI thread, so
                                // Clipboard.SetText is marshalled through Invoke, because the
                                // clipboard needs the UI thread. A null result, for example after
                                // cancellation, copies nothing.
                                PopUpProgressFormHelper.ExecWithProgressForm<string>(
                                    new Func<CancellationToken?, Action<int, int>, object[], string>(cmid.GraphSignal.meas_signal.GetStringSignalData), null)
                                    .ContinueWith((result) =>
                                    {
                                        if (result.Result != null)
                                        {
                                            if (InvokeRequired)
                                            {
                                                this.Invoke(new Action(() =>
                                                {
                                                    Clipboard.SetText(result.Result);
                                                }));
                                            }
                                            else
                                            {
                                                Clipboard.SetText(result.Result);
                                            }
                                        }
                                    });
                            }
                            catch (Exception exc)
                            {
                                Logger.LogException(exc);
                            }
                        }
                        break;
                    case ContextMenuItemTypes.ShowSignalData:
                        if (cmid.GraphSignal != null)
                        {
                            try
                            {
                                // Deferred with BeginInvoke so the export and its progress form
                                // start after this menu action returns.
                                DlgAbstractGraphicSignal dlg = new DlgAbstractGraphicSignal(ShowSignalData);
                                this.BeginInvoke(dlg, cmid.GraphSignal);
                            }
                            catch
                            {
                            }
                        }
                        break;

                    default:
                        break;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Delegate matching ShowSignalData, used to post it to the UI thread.
        /// </summary>
        public delegate void DlgAbstractGraphicSignal(AbstractGraphicSignal ags);
        /// <summary>
        /// Exports the signal's data to text behind a progress form, then opens a non-modal
        /// LabSimpleTextForm with it on the UI thread through Invoke. Exceptions raised while
        /// starting the export are swallowed.
        /// </summary>
        protected virtual void ShowSignalData(AbstractGraphicSignal graph_signal)
        {
            if (graph_signal == null || graph_signal.meas_signal == null) return;

            try
            {
                PopUpProgressFormHelper.ExecWithProgressForm<string>(
                    new Func<CancellationToken?, Action<int, int>, object[], string>(graph_signal.meas_signal.GetStringSignalData), null)
                    .ContinueWith((result) =>
                    {
                        this.Invoke(new Action(() =>
                            {
                                LabSimpleTextForm form = new LabSimpleTextForm(result.Result);
                                form.Show();
                            }));
                    });
            }
            catch
            {

            }
        }

        /// <summary>
        /// Delegate matching ContextMenuFunc, used by ContextMenuThreadFunc to marshal onto the UI
        /// thread.
        /// </summary>
        protected delegate void DlgContextMenu(ContextMenuItemData cmid);

        /// <summary>
        /// Modal colour picker for the oscillogram background. It is preset with the current
        /// colour, and on OK stores the choice and re-renders the bitmap without recalculating
        /// axes. The control is invalidated even on cancel.
        /// </summary>
        protected virtual void ShowOscColorDlg()
        {
            try
            {
                using (ColorDialog PenColorDialog = new ColorDialog())
                {
                    PenColorDialog.Color = _measureProcessor.measureData.oscBackColor;

                    if (PenColorDialog.ShowDialog() == DialogResult.OK)
                    {
                        _measureProcessor.measureData.oscBackColor = PenColorDialog.Color;
                        _measureProcessor.RedrawContent(RecalcKind.RECALC_NONE);
                    }
                }
                this.Invalidate();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same flow as ShowOscColorDlg, applied to the colour of the coordinate scale pen.
        /// </summary>
        protected virtual void ShowScaleColorDlg()
        {
            try
            {
                using (ColorDialog PenColorDialog = new ColorDialog())
                {
                    PenColorDialog.Color = _measureProcessor.measureData.oscCoordScalePen.Color;

                    if (PenColorDialog.ShowDialog() == DialogResult.OK)
                    {
                        _measureProcessor.measureData.oscCoordScalePen.Color = PenColorDialog.Color;
                        _measureProcessor.RedrawContent(RecalcKind.RECALC_NONE);
                    }
                }
                this.Invalidate();
            }
            catch
            {
            }
        }

        /// <summary>
        /// On OK, sets the same colour for both the main and the auxiliary coordinate text, then
        /// re-renders without axis recalculation.
        /// </summary>
        protected virtual void ShowCoordsColorDlg()
        {
            try
            {
                using (ColorDialog PenColorDialog = new ColorDialog())
                {
                    PenColorDialog.Color = _measureProcessor.measureData.oscCoordScalePen.Color;

                    if (PenColorDialog.ShowDialog() == DialogResult.OK)
                    {
                        _measureProcessor.CoordsTextColor = PenColorDialog.Color;
                        _measureProcessor.SubCoordsTextColor = PenColorDialog.Color;

                        _measureProcessor.RedrawContent(RecalcKind.RECALC_NONE);
                    }
                }
                this.Invalidate();
            }
            catch
            {
            }
        }

        private void LabMeasProcControl_MouseUp(object sender, MouseEventArgs e)
        {
            isMouseMoveOperaion = false;
        }
        /// <summary>
        /// Focuses the hidden label first so Paint draws the focus frame. A right press opens the
        /// rebuilt context menu at the pointer; a left press starts a drag from that point.
        /// </summary>
        private void LabMeasProcControl_MouseDown(object sender, MouseEventArgs e)
        {
            label_focus.Focus();

            if (e.Button == MouseButtons.Right)
            {
                this.pt_contextMenu = e.Location;
                if (contextMenuStrip == null) return;
                ViewContextMenu();
            }
            else if (e.Button == MouseButtons.Left)
            {
                pt_MouseMoveOperaion = e.Location;
                isMouseMoveOperaion = true;
            }
        }
        /// <summary>
        /// Applies the movement since the previous event. With an active cursor it places the
        /// cursor at the time under the pointer. With an active signal it pans time by dx and
        /// shifts the signal's value by dy. Otherwise it only pans time. Example: moving from X=100
        /// to X=104 gives dx=4, which GetTimeDeltaFromImageX converts to a time step.
        /// </summary>
        private void LabMeasProcControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseMoveOperaion == false) return;
            if (IsMeasureValid() == false) return;

            Int32 dx = e.Location.X - pt_MouseMoveOperaion.X;
            Int32 dy = e.Location.Y - pt_MouseMoveOperaion.Y;

            Double dValue = 0;
            Double dTime = 0;

            AbstractGraphicSignal active_signal = _measureProcessor.measureData.ActiveSignal;
            AbstractGraphicCursor active_Cursor = _measureProcessor.measureData.ActiveCursor;

            // The cursor takes priority over the active signal when both exist.
            if (active_Cursor != null)
            {
                if (dx != 0)
                {
                    // Uses the absolute pointer position, not dx, so the cursor follows the
                    // pointer exactly.
                    dTime = _measureProcessor.measureData.GetTimeFromImageX(e.Location.X);
                    active_Cursor.SetNewPosition(dTime);
                }

                // This redraw happens on every event while a cursor is active, even when only Y
                // changed.
                RedrawContent(RecalcKind.RECALC_NONE);
            }
            else if (active_signal != null)
            {
                if (dx != 0)
                {
                    dValue = _measureProcessor.measureData.GetTimeDeltaFromImageX(dx);
                    _measureProcessor.TimeShift += dValue;
                }

                if (dy != 0)
                {
                    // Converts both Y positions through the signal's own value scale, so the shift
                    // is in signal units. If the two points map to 3.0 and 2.5, value_shift grows
                    // by 0.5.
                    dValue = active_signal.GetValueFromImageY(e.Location.Y) - active_signal.GetValueFromImageY(pt_MouseMoveOperaion.Y);
                    active_signal.value_shift += (float)dValue;
                }

                RedrawContent(RecalcKind.RECALC_NONE);
            }
            else
            {
                if (dx != 0)
                {
                    dValue = _measureProcessor.measureData.GetTimeDeltaFromImageX(dx);
                    _measureProcessor.TimeShift += dValue;
                    RedrawContent(RecalcKind.RECALC_NONE);
                }
            }

            // Saving the point here makes the next event measure only the new movement; without it
            // the shift would accumulate from the drag start.
            pt_MouseMoveOperaion = e.Location;
        }
        private void LabMeasProcControl_MouseLeave(object sender, EventArgs e)
        {
            isMouseMoveOperaion = false;
        }

        /// <summary>
        /// Wrapper that swallows any exception thrown while building or showing the menu.
        /// </summary>
        private void ViewContextMenu()
        {
            try
            {
                InternalViewContextMenu();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Rebuilds every menu item for the point in pt_contextMenu. Items that do not apply are
        /// still added, disabled and without a tag, which keeps the menu layout stable. The copy
        /// and show-data items are the exception and appear only when a signal is under the
        /// pointer.
        /// </summary>
        private void InternalViewContextMenu()
        {
            if (IsMeasureValid() == false) return;

            contextMenuStrip.Items.Clear();
            ToolStripItem item = null;
            String strText = "";

            // Time and signal are resolved once from the click point, and all items below use
            // these values.
            Double durValue = _measureProcessor.measureData.GetTimeFromImageX(pt_contextMenu.X);
            AbstractGraphicSignal ags = _measureProcessor.measureData.FindSignalFromImage(pt_contextMenu.X, pt_contextMenu.Y, true);

            // When TimeTick is false the time is in microseconds and is also shown in seconds with
            // three decimals, so 2500000 is shown as 2.500 s. Otherwise it is shown in ticks.
            if (!_measureProcessor.measureData.TimeTick)
                strText = "Инфо: время - " + (durValue).ToString() + " мкс (" + ((durValue) / 1000000d).ToString("F3") + " с)";
            else
                strText = "Инфо: время - " + (durValue).ToString() + " тиков";

            item = contextMenuStrip.Items.Add(strText);
            item.Tag = new ContextMenuItemData(this, ContextMenuItemTypes.Info);

            Double dval = 0;
            // The value line prefers the signal under the pointer and falls back to the active
            // signal. It shows the signal's formatted value followed by the raw double in
            // parentheses.
            if (ags != null && ags.meas_signal != null)
            {
                dval = ags.GetValueFromImageY(pt_contextMenu.Y);
                strText = ags.meas_signal.GetVisibleValueForDblValue(dval);
                strText = ags.GetFullName() + " " + strText + " ( " + (dval).ToString() + " )";

                item = contextMenuStrip.Items.Add(strText);
                item.Tag = new ContextMenuItemData(this, ContextMenuItemTypes.Info, ags);
            }
            else if (_measureProcessor.measureData.ActiveSignal != null && 
                _measureProcessor.measureData.ActiveSignal.meas_signal != null)
            {
                dval = _measureProcessor.measureData.ActiveSignal.GetValueFromImageY(pt_contextMenu.Y);
                strText = _measureProcessor.measureData.ActiveSignal.meas_signal.GetVisibleValueForDblValue(dval);
                strText = _measureProcessor.measureData.ActiveSignal.GetFullName() + " " + strText + " ( " + (dval).ToString() + " )";

                item = contextMenuStrip.Items.Add(strText);
                item.Tag = new ContextMenuItemData(this, ContextMenuItemTypes.Info,
                    _measureProcessor.measureData.ActiveSignal);
            }
            else
            {
                item = contextMenuStrip.Items.Add("Значение");
                item.Enabled = false;
            }

            item = contextMenuStrip.Items.Add("Цвет фона...");
            item.Tag = new ContextMenuItemData(this, ContextMenuItemTypes.BackColor);

            item = contextMenuStrip.Items.Add("Цвет шкалы...");
            item.Tag = new ContextMenuItemData(this, ContextMenuItemTypes.ScaleColor);

            item = contextMenuStrip.Items.Add("Цвет координат...");
            item.Tag = new ContextMenuItemData(this, ContextMenuItemTypes.CoordsColor);

            // A ToolStripButton is used here so the SignalsToFront state appears as a checked
            // state.
            System.Windows.Forms.ToolStripButton button = new System.Windows.Forms.ToolStripButton();
            if (_measureProcessor.measureData.SignalsToFront)
                button.Checked = true;
            else
                button.Checked = false;

            button.Text = "Сигналы сверху";
            button.Tag = new ContextMenuItemData(this, ContextMenuItemTypes.SignalsToFront);
            contextMenuStrip.Items.Add(button);

            if (ags != null)
            {
                item = contextMenuStrip.Items.Add("Активировать сигнал " + ags.GetFullName());
                item.Tag = new ContextMenuItemData(this, ContextMenuItemTypes.ActivateSignal, ags);
            }
            else
            {
                item = contextMenuStrip.Items.Add("Активировать сигнал");
                item.Enabled = false;
            }
            item = contextMenuStrip.Items.Add("Деактивировать сигналы");
            // The deactivate item gets a tag only when a signal is active, so clicking it
            // otherwise does nothing.
            if (_measureProcessor.measureData.ActiveSignal == null)
            {
                item.Enabled = false;
            }
            else
            {
                item.Tag = new ContextMenuItemData(this, ContextMenuItemTypes.DeactivateSignals);
            }

            if (ags != null && ags.meas_signal != null)
            {
                item = contextMenuStrip.Items.Add("Скрыть сигнал " + ags.GetFullName());
                item.Tag = new ContextMenuItemData(this, ContextMenuItemTypes.HideSignal, ags);
            }
            else
            {
                item = contextMenuStrip.Items.Add("Скрыть сигнал");
                item.Enabled = false;
            }
            item = contextMenuStrip.Items.Add("Скрыть все сигналы");
            item.Tag = new ContextMenuItemData(this, ContextMenuItemTypes.HideAllSignals,
                null);

            item = contextMenuStrip.Items.Add("Начальный масштаб");
            item.Tag = new ContextMenuItemData(this, ContextMenuItemTypes.InitScaling);

            item = contextMenuStrip.Items.Add("Автоматический масштаб");
            item.Tag = new ContextMenuItemData(this, ContextMenuItemTypes.AutoScaling);

            // The axis item is offered only when the clicked signal belongs to an axis;
            // axis.Number is shown, while ContextMenuFunc later uses axis.axIndex.
            if (ags != null && ags.meas_signal != null && ags.meas_signal.axis != null)
            {
                item = contextMenuStrip.Items.Add("Оставить сигналы только оси " + ags.meas_signal.axis.Number);
                item.Tag = new ContextMenuItemData(this, ContextMenuItemTypes.ShowAxOnly, ags);
            }
            else
            {
                item = contextMenuStrip.Items.Add("Оставить сигналы только оси");
                item.Enabled = false;
            }

            item = contextMenuStrip.Items.Add("Оставить только сигналы осей");
            item.Tag = new ContextMenuItemData(this, ContextMenuItemTypes.ShowOnlyAxes);

            // Filtering is offered only for the computed position and velocity differences of an axis.
            if (ags != null && ags.meas_signal != null && ags.meas_signal.axis != null)
            {
                switch (ags.meas_signal.type)
                {
                    case SignalType.CompAxPos_DrCur_DrCmd:
                    case SignalType.CompAxPos_DrEnc_DrCmd:
                    case SignalType.CompAxPos_DrCur_DrEnc:
                    case SignalType.CompAxVel_DrCur_DrCmd:
                    case SignalType.CompAxVel_DrCalc_DrCmd:
                    case SignalType.CompAxVel_DrReg_DrCmd:
                        item = contextMenuStrip.Items.Add("Отфильтровать сигнал " + ags.GetFullName());
                        item.Tag = new ContextMenuItemData(this, ContextMenuItemTypes.FilterAxis, ags);
                        break;

                    default:
                        item = contextMenuStrip.Items.Add("Отфильтровать сигнал");
                        item.Enabled = false;
                        break;
                }

            }
            else
            {
                item = contextMenuStrip.Items.Add("Отфильтровать сигнал");
                item.Enabled = false;
            }

            // Offered whenever measure data exists; the clear item that follows is enabled only
            // while time_shift is non-zero.
            item = contextMenuStrip.Items.Add("Обнулить доп. шкалу времени");
            if (_measureProcessor != null && _measureProcessor.measureData != null)
            {
                item.Tag = new ContextMenuItemData(this, ContextMenuItemTypes.SetTimeShift);
            }
            else
            {
                item.Enabled = false;
            }

            item = contextMenuStrip.Items.Add("Скрыть доп. шкалу времени");
            if (_measureProcessor != null && _measureProcessor.measureData != null && 
                _measureProcessor.measureData.time_shift != 0)
            {
                item.Tag = new ContextMenuItemData(this, ContextMenuItemTypes.ClearTimeShift);
            }
            else
            {
                item.Enabled = false;
            }

            if (ags != null && ags.meas_signal != null)
            {
                item = contextMenuStrip.Items.Add("Скопировать данные " + ags.GetFullName() + " в БО");
                item.Tag = new ContextMenuItemData(this, 
                    ContextMenuItemTypes.SignalDataToClipboard, ags);
                item.Enabled = true;
            }

            if (ags != null && ags.meas_signal != null)
            {
                item = contextMenuStrip.Items.Add("Показать данные " + ags.GetFullName() + " текстом");
                item.Tag = new ContextMenuItemData(this, 
                    ContextMenuItemTypes.ShowSignalData, ags);
                item.Enabled = true;
            }

            // Shown at the right-click point with the default drop-down direction.
            contextMenuStrip.Show(this, pt_contextMenu, System.Windows.Forms.ToolStripDropDownDirection.Default);
        }

        #region EventHandlers
        /// <summary>
        /// Repaints the control whenever the processor reports a changed bitmap.
        /// </summary>
        private void _measureProcessor_InvalidateRequired(object sender, EventArgs e)
        {
            this.Invalidate();
        }
        #endregion

        /// <summary>
        /// Hides the focus label by giving it zero size while it can still hold focus. It then
        /// recreates the processor bitmap at the client size with no offset and renders it without
        /// recalculating axes.
        /// </summary>
        protected override void ReallocateControls()
        {
            label_focus.SetBounds(0, 0, 0, 0, BoundsSpecified.All);

            if (_measureProcessor == null) return;

            int Width = this.ClientSize.Width;
            int Height = this.ClientSize.Height;

            _measureProcessor.Bmp_x_offset = 0;
            _measureProcessor.Bmp_y_offset = 0;

            _measureProcessor.ReCreateBitmap(Width, Height);

            _measureProcessor.RedrawContent(RecalcKind.RECALC_NONE);
        }

        /// <summary>
        /// Redraws with the control disabled for the duration. Called on the UI thread, the disable
        /// and enable take effect immediately around the render.
        /// </summary>
        public void RedrawContent(RecalcKind kind)
        {
            ChangeEnabled(false);
            if (_measureProcessor != null)
            {
                _measureProcessor.RedrawContent(kind);
            }
            ChangeEnabled(true);
        }

        /// <summary>
        /// Takes client coordinates and the wheel delta, where a delta of zero counts as a backward
        /// step. With neither an active signal nor an active cursor it zooms time. With a cursor it
        /// moves the cursor. With an active signal it zooms that signal's value scale.
        /// </summary>
        public virtual void OnMouseWheel(int client_x, int client_y, int delta)
        {
            if (IsMeasureValid() == false) return;

            AbstractGraphicSignal active_signal = Processor.measureData.ActiveSignal;
            AbstractGraphicCursor active_Cursor = Processor.measureData.ActiveCursor;

            Double dValue = 0;
            Double dValue1 = 0;

            Double dTime = 0;
            Double dTime1 = 0;

            if (active_signal == null && active_Cursor == null)
            {
                // The time under the pointer is sampled before and after the zoom, and the
                // difference is added to TimeShift so that point stays anchored. For example, 500
                // before and 450 after adds -50.
                dTime = Processor.measureData.GetTimeFromImageX(client_x);

                if (delta > 0)
                {
                    Processor.TimeKoeff = Processor.TimeNextCoeff;
                }
                else
                {
                    Processor.TimeKoeff = Processor.TimePrevCoeff;
                }

                dTime1 = Processor.measureData.GetTimeFromImageX(client_x);

                Processor.TimeShift += (float)(dTime1 - dTime);

                RedrawContent(RecalcKind.RECALC_NONE);
            }
            else
            {
                if (active_Cursor != null)
                {
                    switch (active_Cursor.Kind)
                    {
                        // SignalPoints cursors step to the neighbouring data point, forward for a
                        // positive delta.
                        case CursorKind.SignalPoints:
                            active_Cursor.SetNearPoint(delta > 0);
                            break;

                        case CursorKind.TimePoints:
                            // TimePoints cursors move by delta pixels from the pointer: a delta of
                            // 120 places the cursor at the time 120 pixels right of client_x.
                            dTime1 = Processor.measureData.GetTimeFromImageX(client_x + delta);
                            active_Cursor.SetNewPosition(dTime1);
                            break;

                        default:
                            break;
                    }
                    RedrawContent(RecalcKind.RECALC_NONE);
                }
                else
                {
                    // Same anchoring as the time zoom: the value under client_y before and after
                    // changing value_mul_koeff gives the value_shift correction. For example, 10
                    // before and 8 after adds -2.
                    dValue = active_signal.GetValueFromImageY(client_y);

                    if (delta > 0)
                    {
                        active_signal.value_mul_koeff = (float)Processor.GetNextCoeff(active_signal.value_mul_koeff);
                    }
                    else
                    {
                        active_signal.value_mul_koeff = (float)Processor.GetPrevCoeff(active_signal.value_mul_koeff);
                    }

                    dValue1 = active_signal.GetValueFromImageY(client_y);
                    active_signal.value_shift += (float)(dValue1 - dValue);

                    RedrawContent(RecalcKind.RECALC_NONE);
                }
            }
        }
    }
}
