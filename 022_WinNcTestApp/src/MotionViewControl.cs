/*
 * Records and plots the trajectory of up to three machine axes as a flat or oblique three-axis
 * view. Samples (position, velocity, time) go into _pointsList from two sources: gui_timer ticks
 * that poll the active channel's axes and, optionally, drive oscillation data while RunState is
 * Run, or XML and measurement files loaded from disk. Each change ends in UpdateControl, which
 * redraws the whole picture into the off-screen _draw_bmp under _dataMutex and then refreshes
 * buttons on the UI thread; the Paint handler only copies that bitmap to the screen. Scale (_k_X,
 * _k_Y), pan (_shift_posX, _shift_posY) and _rotateState are shared view state that mouse drag,
 * wheel, context menu and double-click change. The constructor must call ReallocateControls before
 * any redraw, since that call creates the bitmap and Graphics that InternalRedraw draws into.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using EvvaVo;
using DravoTra;

namespace WinNcTestApp
{
    /// <summary>
    /// Channel-bound control that overrides InternalSetChannel and ReallocateControls from its base
    /// and uses the inherited _activeChannel and _Server to poll axis and drive data.
    /// </summary>
    public class MotionViewControl : AbstractChanControlLab
    {
        /// <summary>
        /// Default capacity of _pointsList; HandleTick drops the oldest sample whenever the count
        /// goes above the current capacity.
        /// </summary>
        protected const int DEFAULT_MAX_POINTS_COUNt = 10000;
        /// <summary>
        /// One recorded sample: positions and velocities of the three plotted coordinates plus a
        /// timestamp in microseconds (HandleTick stores TickCount × 1000; the Info menu divides by
        /// 1,000,000 to get seconds).
        /// </summary>
        public struct MotionPointData_t
        {
            public double posX;
            public double velX;
            public double posY;
            public double velY;
            public double posZ;
            public double velZ;
            public double time_mks;
        }
        /// <summary>
        /// Three-letter values select the oblique view, where the letters name the coordinates
        /// drawn vertically, up-right and down-right; two-letter values select a flat view with the
        /// first letter horizontal and the second vertical.
        /// </summary>
        public enum RotateState { ZXY, ZYX, XYZ, XZY, YZX, YXZ , ZX , ZY , XY , XZ , YZ , YX }
        /// <summary>
        /// Init means no usable channel, Ready means a channel is set but not recording, and Run
        /// means HandleTick appends samples on every timer tick.
        /// </summary>
        public enum RunState { Init, Ready, Run }
        /// <summary>
        /// Samples in arrival order, oldest first; every read or write must hold _dataMutex because
        /// the timer, paint and file loaders all touch it.
        /// </summary>
        protected List<MotionPointData_t> _pointsList = new List<MotionPointData_t>();
        /// <summary>
        /// Height of one control row in pixels; it also serves as the margin (bmpRest) around the
        /// axes and as the x offset of the status text.
        /// </summary>
        protected int _btn_height = 20;
        /// <summary>
        /// Current capacity, changed only through SetMaxPointsCount, which keeps it between 3 and
        /// 1,000,000.
        /// </summary>
        protected int _maxPointsCount = DEFAULT_MAX_POINTS_COUNt;
        /// <summary>
        /// Target number of grid divisions passed to GetRoundStep by each axis painter.
        /// </summary>
        protected uint _ax_scale_points_count = 5;
        /// <summary>
        /// True between a left-button press and the release or leave; while set, MouseMove pans the
        /// view.
        /// </summary>
        protected bool _isMouseMoveOperaion;
        /// <summary>
        /// Last mouse position seen during a drag; each move pans by the difference from it and
        /// then replaces it.
        /// </summary>
        protected Point _pt_MouseMoveOperaion;
        protected Point _pt_contextMenu;
        /// <summary>
        /// Fixed diameter of the cyan start marker; the red end marker replaces its diameter with
        /// the scaled velocity magnitude.
        /// </summary>
        protected float _startPointDiam = 4.0f;
        protected float _endPointDiam = 4.0f;
        /// <summary>
        /// Pixels per data unit horizontally; the wheel multiplies or divides it by 1.1.
        /// </summary>
        public float _k_X = 1.0f;
        public float _k_Y = 1.0f;
        /// <summary>
        /// Pan in pixels added to the centre of the graph area; reset by Null Shift, by
        /// SetMaxPointsCount and when a channel is prepared.
        /// </summary>
        public float _shift_posX = 0.0f;
        public float _shift_posY = 0.0f;
        /// <summary>
        /// Scale from velocity magnitude to end-circle diameter in pixels.
        /// </summary>
        public float _vel_koeff = 1.0f;
        /// <summary>
        /// Guards _pointsList and the off-screen bitmap. A System.Threading.Mutex can be taken
        /// again by the thread that owns it, so the nested WaitOne calls through SetState and
        /// UpdateControl do not block.
        /// </summary>
        protected Mutex _dataMutex;
        protected ContextMenuStrip _contextmenuStrip;
        #region Current State
        protected RunState _runState = RunState.Init;
        protected RotateState _rotateState = RotateState.XY;
        /// <summary>
        /// Tick count of the last redraw that HandleTick triggered, used to space timer redraws at
        /// least 200 ms apart.
        /// </summary>
        private int _lastRedrawTime = Environment.TickCount;
        #endregion
        /// <summary>
        /// Black pen for segments, blue for axis lines, green for grid lines, cyan for the start
        /// marker and red for end markers; all are released in Dispose.
        /// </summary>
        private Pen _line_pen = new Pen(Color.Black, 1.0f);
        private Pen _axis_pen = new Pen(Color.Blue, 1.0f);
        private Pen _coord_pen = new Pen(System.Drawing.Color.Green, 1.0f);
        private Font _textFont = new Font("Arial", 8.0f, FontStyle.Bold);
        private Pen _start_pen = new Pen(Color.Cyan, 1.0f);
        private Pen _end_pen = new Pen(Color.Red, 1.0f);
        private SolidBrush _textBrush = new SolidBrush(System.Drawing.Color.Black);
        /// <summary>
        /// Drives HandleTick; the context menu can set its interval to one of seven values between
        /// 10 and 1000 ms.
        /// </summary>
        private System.Windows.Forms.Timer gui_timer;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Off-screen image of the graph area, rebuilt by ReCreateBitmap on each relayout and drawn
        /// to by InternalRedraw through _draw_gr.
        /// </summary>
        protected Bitmap _draw_bmp;
        protected Graphics _draw_gr;
        private Button button_start;
        private Button button_stop;
        private Button button_save;
        private Button button_load;
        /// <summary>
        /// Holds 1, 2, 4, 5 after construction; the axis painters use it to choose grid step and
        /// start value.
        /// </summary>
        protected DoubleSeries _multiplier_series = new DoubleSeries();
        private CheckBox checkBox_axes_only;
        /// <summary>
        /// When true, HandleTick keeps the axis positions and skips the drive oscillation query.
        /// </summary>
        protected bool _axes_only;
        private CheckBox checkBox_cmd_drv_val;
        /// <summary>
        /// Selects command values (true) or current values (false) in GetDriveData.
        /// </summary>
        protected bool _drv_cmd_val;
        private Button button_k_vel_plus;
        private Button button_k_vel_minus;
        private CheckBox checkBox_points_only;
        /// <summary>
        /// When true, both Paint_Line overloads draw only a small circle per segment end instead of
        /// a line.
        /// </summary>
        protected bool _points_only;
        private CheckBox checkBox_show_vel;
        /// <summary>
        /// When true, every segment end gets a red circle sized by its velocity, not only the last
        /// one.
        /// </summary>
        protected bool _show_vel;
        private ComboBox comboBox_x;
        private ComboBox comboBox_y;
        private ComboBox comboBox_z;
        private Label label_x;
        private Label label_y;
        private Label label_z;
        /// <summary>
        /// Index into the channel's AxesList of the axis plotted as X, or -1 for none; the matching
        /// combo index is one higher because entry 0 is the " --- " placeholder.
        /// </summary>
        protected int _ax_x_index = -1;
        protected int _ax_y_index = -1;
        protected int _ax_z_index = -1;
        /// <summary>
        /// Builds the control, lays out its controls and bitmap, and seeds a short demonstration
        /// path.
        /// </summary>
        public MotionViewControl()
        {
            // Created first, because AddPoint and every redraw wait on it.
            _dataMutex = new Mutex();
            
            // Multipliers for grid steps: spacing is chosen from these values scaled by powers of
            // ten.
            _multiplier_series.AddItem(1);
            _multiplier_series.AddItem(2);
            _multiplier_series.AddItem(4);
            _multiplier_series.AddItem(5);
            _lastRedrawTime = Environment.TickCount;

            // Must run before ReallocateControls, which positions the controls created here.
            InitializeComponent();
            _contextmenuStrip = new ContextMenuStrip();
            this.BackColor = Color.WhiteSmoke;
                _contextmenuStrip.ItemClicked += new ToolStripItemClickedEventHandler(_contextmenuStrip_ItemClicked);
            // Also creates the bitmap and Graphics, so redraws after this point have a surface to
            // draw on.
            ReallocateControls();
            // The first two fields push their values into the checkboxes, while the next two read
            // theirs back, so fields and checkboxes start in step either way.
            checkBox_axes_only.Checked = _axes_only;
            checkBox_cmd_drv_val.Checked = _drv_cmd_val;
            _points_only = checkBox_points_only.Checked;
            _show_vel = checkBox_show_vel.Checked;
            // Twenty-one demo samples with zero velocity and timestamps 10 to 210: along X to 50,
            // along Y to 40, up Z to 10, back along X to 0 and back along Y to 0. AddPoint does
            // not redraw, so they appear at the UpdateControl in the Load handler.
            AddPoint(0, 0, 0, 0, 0, 0, 10);
            AddPoint(10, 0, 0, 0, 0, 0, 20);
            AddPoint(20, 0, 0, 0, 0, 0, 30);
            AddPoint(30, 0, 0, 0, 0, 0, 40);
            AddPoint(40, 0, 0, 0, 0, 0, 50);
            AddPoint(50, 0, 0, 0, 0, 0, 60);
            AddPoint(50, 0, 10, 0, 0, 0, 70);
            AddPoint(50, 0, 20, 0, 0, 0, 80);
            AddPoint(50, 0, 30, 0, 0, 0, 90);
            AddPoint(50, 0, 40, 0, 0, 0, 100);
            AddPoint(50, 0, 40, 0, 5, 0, 110);
            AddPoint(50, 0, 40, 0, 10, 0, 120);
            AddPoint(40, 0, 40, 0, 10, 0, 130);
            AddPoint(30, 0, 40, 0, 10, 0, 140);
            AddPoint(20, 0, 40, 0, 10, 0, 150);
            AddPoint(10, 0, 40, 0, 10, 0, 160);
            AddPoint(0, 0, 40, 0, 10, 0, 170);
            AddPoint(0, 0, 30, 0, 10, 0, 180);
            AddPoint(0, 0, 20, 0, 10, 0, 190);
            AddPoint(0, 0, 10, 0, 10, 0, 200);
            AddPoint(0, 0, 0, 0, 10, 0, 210);

        }
        /// <summary>
        /// Replaces the off-screen bitmap and its Graphics with new ones of the given size. The old
        /// pair is disposed first; if the Bitmap constructor throws (for example on a zero width or
        /// height), both fields stay null and later drawing fails inside the try blocks of
        /// UpdateControl and the Paint handler.
        /// </summary>
        public void ReCreateBitmap(int width, int height)
        {
            if (_draw_bmp != null)
            {
                _draw_bmp.Dispose();
                _draw_bmp = null;
            }
            if (_draw_gr != null)
            {
                _draw_gr.Dispose();
                _draw_gr = null;
            }
            try
            {
                _draw_bmp = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                if (_draw_bmp == null) return;
            }
            catch
            {
                return;
            }
            // The Graphics is bound to this specific bitmap, so it must be rebuilt together with
            // it.
            _draw_gr = Graphics.FromImage(_draw_bmp);

        }
        /// <summary>
        /// Hooks wheel zoom through the parent's MouseWheel event, then does the first full redraw;
        /// with no parent at load time, wheel zoom stays unhooked.
        /// </summary>
        private void MotionViewControl_Load(object sender, EventArgs e)
        {
            Control parent = this.Parent;
            if (parent != null)
                parent.MouseWheel += new MouseEventHandler(parentControl_MouseWheel);
            UpdateControl();
        }
        /// <summary>
        /// Right button opens the context menu at the click point; left button starts a pan drag.
        /// Other buttons are ignored.
        /// </summary>
        private void MotionViewControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                _pt_contextMenu = e.Location;
                this.ViewContextMenu();

                return;
            }
            if (e.Button != System.Windows.Forms.MouseButtons.Left) return;
            _pt_MouseMoveOperaion = e.Location;
            _isMouseMoveOperaion = true;
        }
        private void MotionViewControl_MouseLeave(object sender, EventArgs e)
        {
            _isMouseMoveOperaion = false;
        }

        /// <summary>
        /// Pans by the cursor movement since the last event. Example: moving from (100, 50) to
        /// (110, 45) adds 10 to _shift_posX and -5 to _shift_posY, followed by a full redraw.
        /// </summary>
        private void MotionViewControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_isMouseMoveOperaion) return;
            int offsetX = e.Location.X - _pt_MouseMoveOperaion.X;
            int offsetY = e.Location.Y - _pt_MouseMoveOperaion.Y;
            _shift_posX += offsetX;
            _shift_posY += offsetY;
            _pt_MouseMoveOperaion = e.Location;
            UpdateControl();
            this.Invalidate();
        }
        private void MotionViewControl_MouseUp(object sender, MouseEventArgs e)
        {
            _isMouseMoveOperaion = false;
        }
        /// <summary>
        /// Zooms by a factor of 1.1 around the cursor: it finds the data value under the cursor,
        /// changes the scale, then shifts the pan so the same value lands under the cursor again.
        /// </summary>
        private void parentControl_MouseWheel(object sender, MouseEventArgs e)
        {
            // Centres without pan, matching the graph area that InternalRedraw uses (client height
            // minus one control row).
            float yC = ((float)(this.ClientSize.Height - _btn_height)) / 2.0f;
            float xC = ((float)this.ClientSize.Width) / 2.0f;
            // Removing the pan here and using the unshifted centre gives the same value as
            // converting through the shifted centre.
            float pos_Y = e.Location.Y - _shift_posY;
            double val_Y = GetYAxValueFromImage(pos_Y, yC, _k_Y);
            float pos_X = e.Location.X - _shift_posX;
            double val_X = GetXAxValueFromImage(pos_X, xC, _k_X);

            if (e.Delta > 0)
            {
                _k_X *= 1.1f;
                _k_Y *= 1.1f;
            }
            else
            {
                _k_X /= 1.1f;
                _k_Y /= 1.1f;
            }
            // Example: centre 100, pan 0, cursor y 60, k 1 gives value 40; after zoom-in k is 1.1,
            // value 40 maps to 56, so the pan grows by 4 and value 40 is drawn at 100 + 4 − 44 =
            // 60 again.
            float yPosition = this.GetYAxImageFromValue(val_Y, yC, _k_Y);
            float yDif = pos_Y - yPosition;
            _shift_posY += yDif;
            float xPosition = this.GetXAxImageFromValue(val_X, xC, _k_X);
            // The same correction for the horizontal direction, reusing yDif.
            yDif = pos_X - xPosition;
            _shift_posX += yDif;
            UpdateControl();
            this.Invalidate();
        }
        /// <summary>
        /// Tags for context menu entries. Info, NullShift and Clear are handled in
        /// _contextmenuStrip_ItemClicked; the four combo entries have their own
        /// SelectedIndexChanged handlers.
        /// </summary>
        protected enum ContextMenuItemTypes
        {
            Info,
            Clear,
            View,
            VelKoeff,
            MaxPointsCount,
            Timer,
            NullShift
        }
        /// <summary>
        /// Rebuilds the whole menu on each right-click, so the Clear entry's enabled state and the
        /// combo contents always reflect the current moment. The combos start showing their
        /// caption, not the current setting.
        /// </summary>
        private void ViewContextMenu()
        {
            _contextmenuStrip.Items.Clear();
            ToolStripItem item = null;
            item = _contextmenuStrip.Items.Add("Info");
            item.Tag = ContextMenuItemTypes.Info;
            item = _contextmenuStrip.Items.Add("Null Shift");
            item.Tag = ContextMenuItemTypes.NullShift;
            item = _contextmenuStrip.Items.Add("Clear");
            item.Tag = ContextMenuItemTypes.Clear;
            // Clear is greyed out when there is nothing to clear.
            if ((_pointsList == null) || (_pointsList.Count <= 0))
            {
                item.Enabled = false;
            }
            else
            {
                item.Enabled = true;
            }
            ToolStripComboBox box = new ToolStripComboBox();
            box.Text = "View";
            // These strings must match the literals compared in combo_SelectedIndexChanged.
            box.Items.AddRange(new object[] { "ZXY", "ZYX", "XYZ", "XZY", "YZX", "YXZ", "XY", "YX", "XZ", "ZX", "YZ", "ZY" });
            box.Tag = ContextMenuItemTypes.View;
            _contextmenuStrip.Items.Add(box);
            box.SelectedIndexChanged += new EventHandler(combo_SelectedIndexChanged);

            ToolStripComboBox boxV = new ToolStripComboBox();
            boxV.Text = "Vel. koeff.";
            // The decimal comma is part of the literal text that combo_vel_SelectedIndexChanged
            // compares, not a parsed number.
            boxV.Items.AddRange(new object[] { "0", "0,1", "0,5",  "1",  "5", "10", "50", "100" });
            boxV.Tag = ContextMenuItemTypes.VelKoeff;
            _contextmenuStrip.Items.Add(boxV);
            boxV.SelectedIndexChanged += new EventHandler(combo_vel_SelectedIndexChanged);

            ToolStripComboBox boxPoints = new ToolStripComboBox();
            boxPoints.Text = "Max points";
            boxPoints.Items.AddRange(new object[] { "1000", "10000", "50000", "100000", "500000" , "1000000" });
            boxPoints.Tag = ContextMenuItemTypes.MaxPointsCount;
            _contextmenuStrip.Items.Add(boxPoints);
            boxPoints.SelectedIndexChanged += new EventHandler(combo_maxPoints_SelectedIndexChanged);

            ToolStripComboBox boxTimer = new ToolStripComboBox();
            boxTimer.Text = "Timer, ms";
            boxTimer.Items.AddRange(new object[] { "10", "20", "50", "100", "200", "500", "1000" });
            boxTimer.Tag = ContextMenuItemTypes.Timer;
            _contextmenuStrip.Items.Add(boxTimer);
            boxTimer.SelectedIndexChanged += new EventHandler(combo_timer_SelectedIndexChanged);
            // Shown at the point stored by MouseDown, relative to this control.
            _contextmenuStrip.Show(this, _pt_contextMenu, ToolStripDropDownDirection.Default);
        }
        /// <summary>
        /// Maps the chosen text to a timer interval in ms. With no selection, SelectedItem is null,
        /// and the resulting exception is swallowed. Invalidate repaints the existing bitmap; the
        /// interval in the status line changes at the next UpdateControl.
        /// </summary>
        private void combo_timer_SelectedIndexChanged(object sender, EventArgs e)
        {
            ToolStripComboBox box = sender as ToolStripComboBox;
            if( box == null) return;
            try
            {
                string val = box.SelectedItem.ToString();
                if (val == "10") gui_timer.Interval = 10;
                else if (val == "20") gui_timer.Interval = 20;
                else if (val == "50") gui_timer.Interval = 50;
                else if (val == "100") gui_timer.Interval = 100;
                else if (val == "200") gui_timer.Interval = 200;
                else if (val == "500") gui_timer.Interval = 500;
                else if (val == "1000") gui_timer.Interval = 1000;
            }
            catch
            {
            }
            this.Invalidate();
        }
        /// <summary>
        /// Maps the chosen text to a capacity; SetMaxPointsCount trims the oldest samples if the
        /// list is already longer.
        /// </summary>
        private void combo_maxPoints_SelectedIndexChanged(object sender, EventArgs e)
        {
            ToolStripComboBox box = sender as ToolStripComboBox;
            if( box == null) return;
            string val = box.SelectedItem.ToString();
            if (val == "1000") SetMaxPointsCount(1000);
            else if (val == "10000") SetMaxPointsCount(10000);
            else if (val == "50000") SetMaxPointsCount(50000);
            else if (val == "100000") SetMaxPointsCount(100000);
            else if (val == "500000") SetMaxPointsCount(500000);
            else if (val == "1000000") SetMaxPointsCount(1000000);
        }
        /// <summary>
        /// Maps the chosen text to the velocity coefficient; any text without a branch leaves the
        /// coefficient unchanged. The redraw resizes the end circles right away.
        /// </summary>
        private void combo_vel_SelectedIndexChanged(object sender, EventArgs e)
        {
            ToolStripComboBox box = sender as ToolStripComboBox;
            if( box == null) return;
            string val = box.SelectedItem.ToString();
            if (val == "0,1") _vel_koeff = 0.1f;
            else if (val == "0,5") _vel_koeff = 0.5f;
            else if (val == "1") _vel_koeff = 1.0f;
            else if (val == "5") _vel_koeff = 5.0f;
            else if (val == "10") _vel_koeff = 10.0f;
            else if (val == "50") _vel_koeff = 50.0f;
            else if (val == "100") _vel_koeff = 100.0f;
            this.UpdateControl();
        }
        /// <summary>
        /// Maps the chosen text to a RotateState of the same name and redraws in that projection.
        /// </summary>
        private void combo_SelectedIndexChanged(object sender, EventArgs e)
        {
            ToolStripComboBox box = sender as ToolStripComboBox;
            if( box == null) return;
            string val = box.SelectedItem.ToString();
            if (val == "ZXY")
            {
                _rotateState = RotateState.ZXY;
            }
            else if (val == "ZYX")
            {
                _rotateState = RotateState.ZYX;
            }
            else if (val == "XYZ")
            {
                _rotateState = RotateState.XYZ;
            }
            else if (val == "XZY")
            {
                _rotateState = RotateState.XZY;
            }
            else if (val == "YZX")
            {
                _rotateState = RotateState.YZX;
            }
            else if (val == "YXZ")
            {
                _rotateState = RotateState.YXZ;
            }
            else if (val == "XY")
            {
                _rotateState = RotateState.XY;
            }
            else if (val == "YX")
            {
                _rotateState = RotateState.YX;
            }
            else if (val == "YZ")
            {
                _rotateState = RotateState.YZ;
            }
            else if (val == "ZY")
            {
                _rotateState = RotateState.ZY;
            }
            else if (val == "ZX")
            {
                _rotateState = RotateState.ZX;
            }
            else if (val == "XZ")
            {
                _rotateState = RotateState.XZ;
            }
            this.UpdateControl();
        }

        /// <summary>
        /// Handles the plain menu entries. Each item added in ViewContextMenu carries a
        /// ContextMenuItemTypes tag, so the cast holds; tags with no case here are ignored.
        /// </summary>
        private void _contextmenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            ToolStripItem item = e.ClickedItem;
            if (item == null) return;
            string itemInfo = "";
            ContextMenuItemTypes typeClicked = (ContextMenuItemTypes)item.Tag;
            switch (typeClicked)
            {
                case ContextMenuItemTypes.Info:
                    // The list is read under the mutex so the timer cannot add or drop samples
                    // while first, last and count are taken.
                    _dataMutex.WaitOne();
                    // At least two samples are needed for a duration.
                    if (_pointsList.Count <= 1)
                    {
                        itemInfo += "Маловато данных";
                    }
                    else
                    {
                        try
                        {
                            #region Количество точек
                            itemInfo += "Ёмкость списка " + _maxPointsCount.ToString() + " точек, коэфф. скорости " + _vel_koeff.ToString() +"\r\n";
                            MotionPointData_t first = _pointsList[0];
                            MotionPointData_t last = _pointsList[_pointsList.Count - 1];
                            itemInfo += "Точек: " + _pointsList.Count.ToString() + "; ";
                            // Duration from the first to the last timestamp, made positive in case
                            // the order is reversed. Example with the demo data: 210 − 10 = 200
                            // µs.
                            double dMks = last.time_mks - first.time_mks;
                            dMks = System.Math.Abs(dMks);
                            double dSec = dMks / 1000000.0;
                            // Splits whole seconds into minutes and seconds, for example 125.7 s
                            // gives 2 min 5 s. When both are zero, the raw microseconds are
                            // appended so short recordings still show a length.
                            int min = ((int)dSec)/60;
                            int sec =((int)dSec) - (min * 60);
                            itemInfo += "время " + min.ToString() + " мин. " + sec.ToString() + " сек.";
                            if( min == 0 && sec == 0) itemInfo += " (" + dMks.ToString() + " мкс)";
                            if ((_pointsList.Count > 0) && (dSec > 0.0))
                            {
                                try
                                {
                                    // Average sampling rate; for the 21 demo samples over 0.0002 s
                                    // this gives 105000.000.
                                    double P_s = _pointsList.Count / dSec;
                                    itemInfo += "\r\n" + P_s.ToString("F3") + " точек в секунду";
                                }
                                catch { }
                            }
                            #endregion
                        }
                        catch
                        {
                        }
                    }
                    // Released before the message box is shown, so a modal dialog never blocks the
                    // timer's access to the list. BeginInvoke posts the box so this handler
                    // returns first.
                    _dataMutex.ReleaseMutex();
                    DlgString showInfo = new DlgString(ShowInfoMessageBox);
                    this.BeginInvoke(showInfo, new object[] { itemInfo });
                    break;
                // Puts the data origin back at the centre of the graph area without touching the
                // scale.
                case ContextMenuItemTypes.NullShift:
                    _shift_posX = 0.0f;
                    _shift_posY = 0.0f;
                    this.UpdateControl();
                    break;
                case ContextMenuItemTypes.Clear:
                    ClearPointsList();
                    break;
            }
        }
        protected void ShowInfoMessageBox(string text)
        {
            MessageBox.Show(this, text, "Info");
        }
        #region AbstractChanControlLab implementation
        /// <summary>
        /// Moves the ChannelDestroyed subscription from the old channel to the new one and sets
        /// Ready or Init. Then it rebuilds the axis combos on the UI thread. _activeChannel is
        /// assigned only after SetState, so the buttons are refreshed again at the end of
        /// InternalPrepareChannel, once the new channel is visible.
        /// </summary>
        protected override void InternalSetChannel(AbstractChannel channel)
        {
            try
            {
                if (_activeChannel != null)
                    _activeChannel.ChannelDestroyed -= new OnChannelDestroyed(channel_ChannelDestroyed);
                if (channel != null)
                {
                    channel.ChannelDestroyed += new OnChannelDestroyed(channel_ChannelDestroyed);
                    SetState(RunState.Ready);
                }
                else
                {
                    SetState(RunState.Init);
                }
            }
            catch { }
            _activeChannel = channel;
            try
            {
                if (this.InvokeRequired)
                {
                    DlgVoid dlg = new DlgVoid(InternalPrepareChannel);
                    this.BeginInvoke(dlg);
                }
                else
                {
                    InternalPrepareChannel();
                }
            }
            catch { }
        }
        /// <summary>
        /// Refills the three axis combos from the active channel, with " --- " as entry 0, and
        /// preselects the axes named X, Y and Z. It also clears the pan and redraws. Combos stay
        /// disabled when there is no channel or the channel has no axes.
        /// </summary>
        protected virtual void InternalPrepareChannel()
        {
            comboBox_x.Enabled = false;
            comboBox_y.Enabled = false;
            comboBox_z.Enabled = false;
            comboBox_x.Items.Clear();
            comboBox_y.Items.Clear();
            comboBox_z.Items.Clear();
            _ax_x_index = -1;
            _ax_y_index = -1;
            _ax_z_index = -1;
            _shift_posX = 0.0f;
            _shift_posY = 0.0f;

            if ((_activeChannel == null) ||
                (_activeChannel.AxesList == null) ||
                (_activeChannel.AxesList.GetCount() <= 0))
            {
                UpdateControl();
                return;
            }
            string itemName = " --- ";
            comboBox_x.Items.Add(itemName);
            comboBox_y.Items.Add(itemName);
            comboBox_z.Items.Add(itemName);
            for (int ai = 0; ai < _activeChannel.AxesList.GetCount(); ai++)
            {
                AbstractAxis ax = _activeChannel.AxesList.GetAt(ai);
                if (ax == null) continue;
                itemName = "Ось " + ax.Name;
                comboBox_x.Items.Add(itemName);
                comboBox_y.Items.Add(itemName);
                comboBox_z.Items.Add(itemName);
                // If several axes share one of these names, the last one wins.
                switch (ax.Name)
                {
                    case "X": _ax_x_index = ai; break;
                    case "Y": _ax_y_index = ai; break;
                    case "Z": _ax_z_index = ai; break;
                }
            }
            // The fields are set before SelectedIndex, so the SelectedIndexChanged handlers see no
            // change and do not clear the recorded points.
            if (_ax_x_index >= 0) comboBox_x.SelectedIndex = _ax_x_index + 1;
            if (_ax_y_index >= 0) comboBox_y.SelectedIndex = _ax_y_index + 1;
            if (_ax_z_index >= 0) comboBox_z.SelectedIndex = _ax_z_index + 1;
            comboBox_x.Enabled = true;
            comboBox_y.Enabled = true;
            comboBox_z.Enabled = true;
            UpdateControl();
        }
        /// <summary>
        /// Drops back to Init when the channel goes away and stops listening to it; exceptions are
        /// swallowed.
        /// </summary>
        private void channel_ChannelDestroyed(object sender, EventArgs args)
        {
            try
            {
                SetState(RunState.Init);
                if (_activeChannel != null)
                {
                    _activeChannel.ChannelDestroyed -= new OnChannelDestroyed(channel_ChannelDestroyed);
                }
            }
            catch { }
        }
        /// <summary>
        /// Every state change is written to the trace output and triggers a full refresh.
        /// </summary>
        protected void SetState(RunState runState)
        {
            
            _runState = runState;
            System.Diagnostics.Trace.WriteLine("state = " + _runState.ToString());
            this.UpdateControl();
        }
        /// <summary>
        /// Can be called from any thread. It redraws the bitmap on the calling thread under the
        /// mutex, then updates button states and invalidates on the UI thread. Exceptions in either
        /// part are swallowed.
        /// </summary>
        public virtual void UpdateControl()
        {
            _dataMutex.WaitOne();
            try
            {
                InternalRedraw();
            }
            catch { }
            _dataMutex.ReleaseMutex();
            try
            {
                if (this.InvokeRequired)
                {
                    DlgVoid dlg = new DlgVoid(InternalUpdateControl);
                    this.BeginInvoke(dlg);
                }
                else
                {
                    InternalUpdateControl();
                }
            }
            catch { }
        }
        /// <summary>
        /// Draws the status line, axes and all segments into _draw_gr. Callers must hold
        /// _dataMutex, because the point list is read without further locking.
        /// </summary>
        protected void InternalRedraw()
        {
            Graphics gr = _draw_gr;
            gr.Clear(this.BackColor);
            int bmp_width = this.ClientSize.Width;
            // Graph height is the client height minus one control row. Example: a 494 × 297 client
            // gives a centre of (247, 138.5) before panning.
            int bmp_height = this.ClientSize.Height - _btn_height;
            if (bmp_height <= 0) return;
            Rectangle rect = new Rectangle(0, 0, bmp_width, bmp_height);
            float xCenter = ((float)bmp_width) / 2.0f;
            float yCenter = ((float)bmp_height) / 2.0f;
            xCenter += _shift_posX;
            yCenter += _shift_posY;
            float width = (float)bmp_width; // ширину используем как обычно
            float height = (float)bmp_height; // этой высоты, по ней строим графики
            // Margin kept around axes and grid lines, equal to one control row.
            float bmpRest = (float)_btn_height;
            System.Drawing.Rectangle drawRect = new System.Drawing.Rectangle(0, 0, (int)width, (int)height);
            if ((_textFont != null) && (_textBrush != null))
            {
                string text = "";
                // The status line reads, for example, "R, XY, Timer = 100 ms, Vk = 1" followed by
                // the count and fill ratio; 21 of 10000 samples shows as 0.21%.
                if (_runState == RunState.Run)
                {
                    text += "R, ";
                }
                text += _rotateState.ToString() + ", ";
                try
                {
                    if ((gui_timer != null))
                    {
                        text += "Timer = " + gui_timer.Interval.ToString() + " ms, ";
                    }
                }
                catch { }
                text += "Vk = " + _vel_koeff.ToString() + ". Точек (макс. " + _maxPointsCount.ToString() + " ): " + _pointsList.Count.ToString();
                // Guards the percentage against division by zero.
                if (_maxPointsCount > 1)
                {
                    double pCore = _pointsList.Count * 100.0;
                    pCore /= (double)_maxPointsCount;
                    text += " ( " + pCore.ToString("G3") + "% )";
                }
                gr.DrawString(text, _textFont, _textBrush, ((float)_btn_height), 0);
            }

            // In oblique views, Paint_Z_axis labels the vertical line, Paint_X_axis the up-right
            // diagonal and Paint_Y_axis the down-right diagonal. In flat views, Paint_X_axis draws
            // vertical grid lines for the horizontal coordinate and Paint_Y_axis horizontal grid
            // lines for the vertical one.
            switch (_rotateState)
            {
                case RotateState.ZXY:
                    Paint_Z_axis(xCenter, yCenter, width, height, bmpRest, _k_Y, gr, _axis_pen, _textFont, _textBrush, "Z");
                    Paint_X_axis(xCenter, yCenter, width, height, bmpRest, _k_X, gr, _axis_pen, _textFont, _textBrush, "X");
                    Paint_Y_axis(xCenter, yCenter, width, height, bmpRest, _k_Y, gr, _axis_pen, _textFont, _textBrush, "Y");
                    break;
                case RotateState.ZYX:
                    Paint_Z_axis(xCenter, yCenter, width, height, bmpRest, _k_Y, gr, _axis_pen, _textFont, _textBrush, "Z");
                    Paint_X_axis(xCenter, yCenter, width, height, bmpRest, _k_X, gr, _axis_pen, _textFont, _textBrush, "Y");
                    Paint_Y_axis(xCenter, yCenter, width, height, bmpRest, _k_Y, gr, _axis_pen, _textFont, _textBrush, "X");
                    break;
                case RotateState.XYZ:
                    Paint_Z_axis(xCenter, yCenter, width, height, bmpRest, _k_Y, gr, _axis_pen, _textFont, _textBrush, "X");
                    Paint_X_axis(xCenter, yCenter, width, height, bmpRest, _k_X, gr, _axis_pen, _textFont, _textBrush, "Y");
                    Paint_Y_axis(xCenter, yCenter, width, height, bmpRest, _k_Y, gr, _axis_pen, _textFont, _textBrush, "Z");
                    break;
                case RotateState.XZY:
                    Paint_Z_axis(xCenter, yCenter, width, height, bmpRest, _k_Y, gr, _axis_pen, _textFont, _textBrush, "X");
                    Paint_X_axis(xCenter, yCenter, width, height, bmpRest, _k_X, gr, _axis_pen, _textFont, _textBrush, "Z");
                    Paint_Y_axis(xCenter, yCenter, width, height, bmpRest, _k_Y, gr, _axis_pen, _textFont, _textBrush, "Y");
                    break;
                case RotateState.YZX:
                    Paint_Z_axis(xCenter, yCenter, width, height, bmpRest, _k_Y, gr, _axis_pen, _textFont, _textBrush, "Y");
                    Paint_X_axis(xCenter, yCenter, width, height, bmpRest, _k_X, gr, _axis_pen, _textFont, _textBrush, "Z");
                    Paint_Y_axis(xCenter, yCenter, width, height, bmpRest, _k_Y, gr, _axis_pen, _textFont, _textBrush, "X");
                    break;
                case RotateState.YXZ:
                    Paint_Z_axis(xCenter, yCenter, width, height, bmpRest, _k_Y, gr, _axis_pen, _textFont, _textBrush, "Y");
                    Paint_X_axis(xCenter, yCenter, width, height, bmpRest, _k_X, gr, _axis_pen, _textFont, _textBrush, "X");
                    Paint_Y_axis(xCenter, yCenter, width, height, bmpRest, _k_Y, gr, _axis_pen, _textFont, _textBrush, "Z");
                    break;
                case RotateState.ZX:
                    Paint_X_axis(xCenter, yCenter, width, height, bmpRest, _k_X, gr, _axis_pen, _textFont, _textBrush, "Z");
                    Paint_Y_axis(xCenter, yCenter, width, height, bmpRest, _k_Y, gr, _axis_pen, _textFont, _textBrush, "X");
                    break;
                case RotateState.ZY:
                    Paint_X_axis(xCenter, yCenter, width, height, bmpRest, _k_X, gr, _axis_pen, _textFont, _textBrush, "Z");
                    Paint_Y_axis(xCenter, yCenter, width, height, bmpRest, _k_Y, gr, _axis_pen, _textFont, _textBrush, "Y");
                    break;
                case RotateState.XY:
                    Paint_X_axis(xCenter, yCenter, width, height, bmpRest, _k_X, gr, _axis_pen, _textFont, _textBrush, "X");
                    Paint_Y_axis(xCenter, yCenter, width, height, bmpRest, _k_Y, gr, _axis_pen, _textFont, _textBrush, "Y");
                    break;
                case RotateState.XZ:
                    Paint_X_axis(xCenter, yCenter, width, height, bmpRest, _k_X, gr, _axis_pen, _textFont, _textBrush, "X");
                    Paint_Y_axis(xCenter, yCenter, width, height, bmpRest, _k_Y, gr, _axis_pen, _textFont, _textBrush, "Z");
                    break;
                case RotateState.YZ:
                    Paint_X_axis(xCenter, yCenter, width, height, bmpRest, _k_X, gr, _axis_pen, _textFont, _textBrush, "Y");
                    Paint_Y_axis(xCenter, yCenter, width, height, bmpRest, _k_Y, gr, _axis_pen, _textFont, _textBrush, "Z");
                    break;
                case RotateState.YX:
                    Paint_X_axis(xCenter, yCenter, width, height, bmpRest, _k_X, gr, _axis_pen, _textFont, _textBrush, "Y");
                    Paint_Y_axis(xCenter, yCenter, width, height, bmpRest, _k_Y, gr, _axis_pen, _textFont, _textBrush, "X");
                    break;
            }
            // At least two samples are needed to form a segment.
            if (_pointsList.Count < 2) return;
            // Each pass draws the segment from sample i to sample i+1, so n samples give n − 1
            // segments.
            for (int i = 0; i < (_pointsList.Count - 1); i++)
            {
                MotionPointData_t pr_data = _pointsList[i];
                MotionPointData_t nx_data = _pointsList[i + 1];
                bool drawVel = false;
                bool drawCrc = false;
                float start_diam = _startPointDiam;
                float end_diam = _endPointDiam;
                // The last segment always gets an end circle; the first gets the fixed-size start
                // marker; the Vel checkbox adds an end circle to every segment.
                if (i == (_pointsList.Count - 2)) drawCrc = true;
                if (i == 0) drawVel = true;
                if (_show_vel) drawCrc = true;
                if (drawCrc)
                {
                    // The end circle's diameter is the speed of the segment's end sample times
                    // _vel_koeff. Example: velocity (3, 4, 0) with coefficient 5 gives 25 px; zero
                    // speed is raised to 2 px in Paint_Point.
                    double d_pos_X = nx_data.velX;
                    double d_pos_Y = nx_data.velY;
                    double d_pos_Z = nx_data.velZ;
                    end_diam = (float)Math.Sqrt(d_pos_X * d_pos_X + d_pos_Y * d_pos_Y + d_pos_Z * d_pos_Z);
                    end_diam *= _vel_koeff;
                }

                // Reorders the coordinates to match _rotateState. The three-coordinate overloads
                // take (up-right, down-right, vertical) and the two-coordinate ones take
                // (horizontal, vertical). Paint_Point centres its circle on the second sample of
                // the pair, so the cyan marker sits at sample 1.
                switch (_rotateState)
                {
                    case RotateState.ZXY:
                        Paint_Line((float)pr_data.posX, (float)pr_data.posY, (float)pr_data.posZ, (float)nx_data.posX, (float)nx_data.posY, (float)nx_data.posZ, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _line_pen);
                        if (drawVel) Paint_Point((float)pr_data.posX, (float)pr_data.posY, (float)pr_data.posZ, (float)nx_data.posX, (float)nx_data.posY, (float)nx_data.posZ, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _start_pen, start_diam);
                        if (drawCrc) Paint_Point((float)pr_data.posX, (float)pr_data.posY, (float)pr_data.posZ, (float)nx_data.posX, (float)nx_data.posY, (float)nx_data.posZ, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _end_pen, end_diam);
                        break;
                    case RotateState.ZYX:
                        Paint_Line((float)pr_data.posY, (float)pr_data.posX, (float)pr_data.posZ, (float)nx_data.posY, (float)nx_data.posX, (float)nx_data.posZ, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _line_pen);
                        if (drawVel) Paint_Point((float)pr_data.posY, (float)pr_data.posX, (float)pr_data.posZ, (float)nx_data.posY, (float)nx_data.posX, (float)nx_data.posZ, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _start_pen, start_diam);
                        if (drawCrc) Paint_Point((float)pr_data.posY, (float)pr_data.posX, (float)pr_data.posZ, (float)nx_data.posY, (float)nx_data.posX, (float)nx_data.posZ, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _end_pen, end_diam);
                        break;
                    case RotateState.XYZ:
                        Paint_Line((float)pr_data.posY, (float)pr_data.posZ, (float)pr_data.posX, (float)nx_data.posY, (float)nx_data.posZ, (float)nx_data.posX, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _line_pen);
                        if (drawVel) Paint_Point((float)pr_data.posY, (float)pr_data.posZ, (float)pr_data.posX, (float)nx_data.posY, (float)nx_data.posZ, (float)nx_data.posX, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _start_pen, start_diam);
                        if (drawCrc) Paint_Point((float)pr_data.posY, (float)pr_data.posZ, (float)pr_data.posX, (float)nx_data.posY, (float)nx_data.posZ, (float)nx_data.posX, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _end_pen, end_diam);
                        break;
                    case RotateState.XZY:
                        Paint_Line((float)pr_data.posZ, (float)pr_data.posY, (float)pr_data.posX, (float)nx_data.posZ, (float)nx_data.posY, (float)nx_data.posX, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _line_pen);
                        if (drawVel) Paint_Point((float)pr_data.posZ, (float)pr_data.posY, (float)pr_data.posX, (float)nx_data.posZ, (float)nx_data.posY, (float)nx_data.posX, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _start_pen, start_diam);
                        if (drawCrc) Paint_Point((float)pr_data.posZ, (float)pr_data.posY, (float)pr_data.posX, (float)nx_data.posZ, (float)nx_data.posY, (float)nx_data.posX, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _end_pen, end_diam);
                        break;
                    case RotateState.YZX:
                        Paint_Line((float)pr_data.posZ, (float)pr_data.posX, (float)pr_data.posY, (float)nx_data.posZ, (float)nx_data.posX, (float)nx_data.posY, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _line_pen);
                        if (drawVel) Paint_Point((float)pr_data.posZ, (float)pr_data.posX, (float)pr_data.posY, (float)nx_data.posZ, (float)nx_data.posX, (float)nx_data.posY, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _start_pen, start_diam);
                        if (drawCrc) Paint_Point((float)pr_data.posZ, (float)pr_data.posX, (float)pr_data.posY, (float)nx_data.posZ, (float)nx_data.posX, (float)nx_data.posY, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _end_pen, end_diam);
                        break;
                    case RotateState.YXZ:
                        Paint_Line((float)pr_data.posX, (float)pr_data.posZ, (float)pr_data.posY, (float)nx_data.posX, (float)nx_data.posZ, (float)nx_data.posY, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _line_pen);
                        if (drawVel) Paint_Point((float)pr_data.posX, (float)pr_data.posZ, (float)pr_data.posY, (float)nx_data.posX, (float)nx_data.posZ, (float)nx_data.posY, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _start_pen, start_diam);
                        if (drawCrc) Paint_Point((float)pr_data.posX, (float)pr_data.posZ, (float)pr_data.posY, (float)nx_data.posX, (float)nx_data.posZ, (float)nx_data.posY, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _end_pen, end_diam);
                        break;
                    case RotateState.ZX:
                        Paint_Line((float)pr_data.posZ, (float)pr_data.posX, (float)nx_data.posZ, (float)nx_data.posX, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _line_pen);
                        if (drawVel) Paint_Point((float)pr_data.posZ, (float)pr_data.posX, (float)nx_data.posZ, (float)nx_data.posX, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _start_pen, start_diam);
                        if (drawCrc) Paint_Point((float)pr_data.posZ, (float)pr_data.posX, (float)nx_data.posZ, (float)nx_data.posX, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _end_pen, end_diam);
                        break;
                    case RotateState.ZY:
                        Paint_Line((float)pr_data.posZ, (float)pr_data.posY, (float)nx_data.posZ, (float)nx_data.posY, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _line_pen);
                        if (drawVel) Paint_Point((float)pr_data.posZ, (float)pr_data.posY, (float)nx_data.posZ, (float)nx_data.posY, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _start_pen, start_diam);
                        if (drawCrc) Paint_Point((float)pr_data.posZ, (float)pr_data.posY, (float)nx_data.posZ, (float)nx_data.posY, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _end_pen, end_diam);
                        break;
                    case RotateState.XY:
                        Paint_Line((float)pr_data.posX, (float)pr_data.posY, (float)nx_data.posX, (float)nx_data.posY, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _line_pen);
                        if (drawVel) Paint_Point((float)pr_data.posX, (float)pr_data.posY, (float)nx_data.posX, (float)nx_data.posY, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _start_pen, start_diam);
                        if (drawCrc) Paint_Point((float)pr_data.posX, (float)pr_data.posY, (float)nx_data.posX, (float)nx_data.posY, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _end_pen, end_diam);
                        break;
                    case RotateState.XZ:
                        Paint_Line((float)pr_data.posX, (float)pr_data.posZ, (float)nx_data.posX, (float)nx_data.posZ, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _line_pen);
                        if (drawVel) Paint_Point((float)pr_data.posX, (float)pr_data.posZ, (float)nx_data.posX, (float)nx_data.posZ, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _start_pen, start_diam);
                        if (drawCrc) Paint_Point((float)pr_data.posX, (float)pr_data.posZ, (float)nx_data.posX, (float)nx_data.posZ, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _end_pen, end_diam);
                        break;
                    case RotateState.YZ:
                        Paint_Line((float)pr_data.posY, (float)pr_data.posZ, (float)nx_data.posY, (float)nx_data.posZ, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _line_pen);
                        if (drawVel) Paint_Point((float)pr_data.posY, (float)pr_data.posZ, (float)nx_data.posY, (float)nx_data.posZ, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _start_pen, start_diam);
                        if (drawCrc) Paint_Point((float)pr_data.posY, (float)pr_data.posZ, (float)nx_data.posY, (float)nx_data.posZ, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _end_pen, end_diam);
                        break;
                    case RotateState.YX:
                        Paint_Line((float)pr_data.posY, (float)pr_data.posX, (float)nx_data.posY, (float)nx_data.posX, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _line_pen);
                        if (drawVel) Paint_Point((float)pr_data.posY, (float)pr_data.posX, (float)nx_data.posY, (float)nx_data.posX, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _start_pen, start_diam);
                        if (drawCrc) Paint_Point((float)pr_data.posY, (float)pr_data.posX, (float)nx_data.posY, (float)nx_data.posX, xCenter, yCenter, _k_X, _k_Y, drawRect, gr, _end_pen, end_diam);
                        break;
                }
            }
        }
        /// <summary>
        /// Sets button states from connection and run state. Without a connected server or a
        /// channel, both buttons are disabled. With one, Start is enabled except in Run, and Stop
        /// only in Run.
        /// </summary>
        private void InternalUpdateControl()
        {
            try
            {
                if ((_Server == null) || (_Server.ConnectState != ConnectStates.Connected) || (_activeChannel == null))
                {
                    button_start.Enabled = false;
                    button_stop.Enabled = false;
                    this.Invalidate();
                    return;
                }
                button_start.Enabled = true;
                switch (_runState)
                {
                    case RunState.Ready:
                        button_stop.Enabled = false;
                        break;
                    case RunState.Run:
                        button_start.Enabled = false;
                        button_stop.Enabled = true;
                        break;
                    default:
                        button_stop.Enabled = false;
                        break;
                }
                this.Invalidate();
            }
            catch { }
        }
        #endregion
        #region Reallocate controls
        /// <summary>
        /// Lays out two rows of controls, each _btn_height high, under the graph and resizes the
        /// bitmap to the graph area. If the graph would be shorter than one row, the rows get zero
        /// height and the graph takes the whole client area.
        /// </summary>
        protected override void ReallocateControls()
        {
            int width = this.ClientSize.Width;
            int height = this.ClientSize.Height;
            int controlH = _btn_height;
            int graphsH = height - 2 * controlH;
            if (graphsH < controlH)
            {
                controlH = 0;
                graphsH = height;
            }
            int top = graphsH;
            int left = 0;
            // Eight slots per row; the last control in a row takes whatever width is left.
            int btnCount = 8;

            // Example: width 494 gives 61 px per slot, so the Vel checkbox starts at 427 and is 67
            // px wide.
            int godBtn = width / btnCount;
            button_start.SetBounds(left, top, godBtn, controlH);
            left += godBtn;
            button_stop.SetBounds(left, top, godBtn, controlH);
            left += godBtn;
            button_k_vel_minus.SetBounds(left, top, godBtn, controlH);
            left += godBtn;
            button_k_vel_plus.SetBounds(left, top, godBtn, controlH);
            left += godBtn;
            checkBox_axes_only.SetBounds(left, top, godBtn, controlH);
            left += godBtn;
            checkBox_cmd_drv_val.SetBounds(left, top, godBtn, controlH);
            left += godBtn;
            checkBox_points_only.SetBounds(left, top, godBtn, controlH);
            left += godBtn;
            godBtn = width - left;
            checkBox_show_vel.SetBounds(left, top, godBtn, controlH);

            // The second row starts with godBtn still holding the first row's remainder width (67
            // in the example), so each control there has that width and Load gets the rest: 494 −
            // 7 × 67 = 25 px.
            top += controlH ;
            left = 0;
            label_x.SetBounds(left, top, godBtn, controlH);
            left += godBtn;
            comboBox_x.SetBounds( left, top, godBtn, controlH );
            left += godBtn;
            label_y.SetBounds(left, top, godBtn, controlH);
            left += godBtn;
            comboBox_y.SetBounds(left, top, godBtn, controlH);
            left += godBtn;
            label_z.SetBounds(left, top, godBtn, controlH);
            left += godBtn;
            comboBox_z.SetBounds(left, top, godBtn, controlH);
            left += godBtn;
            button_save.SetBounds(left, top, godBtn, controlH);
            left += godBtn;
            godBtn = width - left;
            button_load.SetBounds(left, top, godBtn, controlH);


            // Sized to the graph area only, so the control rows are never painted over.
            ReCreateBitmap(width, graphsH);
        }
        #endregion
        #region Button Handlers
        /// <summary>
        /// Starts a new recording: the old samples are dropped and the state becomes Run under the
        /// same lock, so no tick can add to the old list in between.
        /// </summary>
        private void button_start_Click(object sender, EventArgs e)
        {
            _dataMutex.WaitOne();
            _pointsList.Clear();
            SetState(RunState.Run);
            _dataMutex.ReleaseMutex();
            UpdateControl();
        }
        /// <summary>
        /// Stops recording but keeps the samples for viewing, saving or the Info summary.
        /// </summary>
        private void button_stop_Click(object sender, EventArgs e)
        {
            _dataMutex.WaitOne();
            SetState(RunState.Ready);
            _dataMutex.ReleaseMutex();
            UpdateControl();
        }
        /// <summary>
        /// Public entry used by the context menu and the axis combos; it redraws after clearing.
        /// </summary>
        public void ClearPointsList()
        {
            _dataMutex.WaitOne();
            _pointsList.Clear();
            _dataMutex.ReleaseMutex();
            UpdateControl();
        }
        /// <summary>
        /// Accepts capacities from 3 to 1,000,000 and returns false otherwise without changing
        /// anything. Shrinking drops the oldest samples first; for example 50000 samples at a new
        /// limit of 10000 loses the first 40000. The pan is reset as well.
        /// </summary>
        private bool SetMaxPointsCount(int newPointsCount)
        {
            if (newPointsCount <= 2) return false;
            if (newPointsCount > 1000000) return false;
            _shift_posX = 0.0f;
            _shift_posY = 0.0f;
            _dataMutex.WaitOne();
            _maxPointsCount = newPointsCount;
            try
            {
                while (_pointsList.Count > _maxPointsCount)
                {
                    _pointsList.RemoveAt(0);
                }
            }
            catch { }
            _dataMutex.ReleaseMutex();
            UpdateControl();
            return true;
        }
        /// <summary>
        /// Appends one sample under the mutex. It neither enforces _maxPointsCount nor redraws, so
        /// callers must call UpdateControl to see new points.
        /// </summary>
        public void AddPoint(double posX, double velX, double posY, double velY, double posZ, double velZ, double time_mks)
        {
            _dataMutex.WaitOne();
            MotionPointData_t data = new MotionPointData_t();
            data.posX = posX;
            data.velX = velX;
            data.posY = posY;
            data.velY = velY;
            data.posZ = posZ;
            data.velZ = velZ;
            data.time_mks = time_mks;
            _pointsList.Add(data);
            _dataMutex.ReleaseMutex();
        }

        /// <summary>
        /// Any failure while copying the bitmap, such as a missing bitmap, is swallowed so painting
        /// never throws.
        /// </summary>
        private void MotionViewControl_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                InternalPaint(e);
            }
            catch { }
        }
        /// <summary>
        /// Copies the finished off-screen image; holding the mutex keeps this from reading the
        /// bitmap while InternalRedraw is writing it.
        /// </summary>
        protected virtual void InternalPaint(PaintEventArgs e)
        {
            _dataMutex.WaitOne();
            try
            {
                e.Graphics.DrawImage(_draw_bmp, 0, 0);
            }
            finally
            {
                _dataMutex.ReleaseMutex();
            }
        }


        /// <summary>
        /// Draws the vertical axis line and horizontal grid lines for the vertical coordinate in
        /// oblique views. The value range comes from converting the top and bottom margins back to
        /// data values. Grid lines start at a rounded value at or below the maximum and step down
        /// until they pass the minimum.
        /// </summary>
        protected virtual void Paint_Z_axis(float xCenter, float yCenter, float bmp_width, float bmp_height, float bmp_rest,
            float k_Y, Graphics gr, Pen pen, Font textFont, SolidBrush textBrush, string axName)
        {
            if ((gr == null) || (pen == null) || (textFont == null)) return;
            // The axis line is drawn only when the origin lies horizontally inside the image.
            if ((xCenter > 0) && (xCenter < bmp_width))
            {
                gr.DrawLine(pen, xCenter, bmp_height - bmp_rest, xCenter, bmp_rest);
                if (textBrush != null)
                {
                    gr.DrawString(axName, textFont, textBrush, xCenter, bmp_rest);
                }

            }
            double max_val = 0;
            double min_val = 0;
            float posY = 0.0F;
            try
            {
                // Example: centre y 128.5, k 1, margin 20, height 257 gives min −108.5 and max
                // 108.5, a span of 217 for GetRoundStep.
                min_val = GetZAxValueFromImage(bmp_height - bmp_rest, yCenter, k_Y);
                max_val = GetZAxValueFromImage( bmp_rest, yCenter, k_Y );
                double dif = max_val - min_val;
                double imgStep = _multiplier_series.GetRoundStep(dif, _ax_scale_points_count);
                if (imgStep > 0)
                {
                    string format = EvvaVo.PcNcFormatUtilities.GetFloatFormat(imgStep);
                    double start = _multiplier_series.GetLeftRoundValue(max_val, imgStep);
                    double dVal = start;
                    while (dVal >= min_val)
                    {
                        posY = GetZAxImageFromValue(dVal, yCenter, k_Y);
                        // Only lines well inside the image are drawn, leaving twice the margin
                        // free at top and bottom for labels.
                        if (posY > (2.0f * bmp_rest) && posY < bmp_height - (2.0f * bmp_rest))
                        {
                            gr.DrawLine(_coord_pen, bmp_rest, posY, bmp_width - bmp_rest, posY);
                            gr.DrawString(dVal.ToString(format), textFont, Brushes.DarkGreen,
                                bmp_rest, posY);
                        }
                        dVal -= imgStep;
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// In oblique views, draws only the down-right diagonal, whose length is half the smaller
        /// image side, with its label near the end. In flat views, draws horizontal grid lines for
        /// the vertical coordinate, the same way as Paint_Z_axis.
        /// </summary>
        protected virtual void Paint_Y_axis(float xCenter, float yCenter, float bmp_width, float bmp_height, float bmp_rest,
            float k_Y, Graphics gr, Pen pen, Font textFont, SolidBrush textBrush, string axName)
        {
            if ((gr == null) || (pen == null) || (textFont == null)) return;
            if ((_rotateState == RotateState.ZXY) || (_rotateState == RotateState.ZYX) || (_rotateState == RotateState.XYZ) || (_rotateState == RotateState.XZY) || (_rotateState == RotateState.YZX) || (_rotateState == RotateState.YXZ))
            {
                // Example: a 494 × 257 image ends the diagonal 128.5 px right and 128.5 px below
                // the centre.
                if (bmp_width >= bmp_height)
                {
                    gr.DrawLine(pen, xCenter,yCenter, xCenter + bmp_height / 2, yCenter + bmp_height / 2);
                    if (textBrush != null)
                    {
                        gr.DrawString(axName, textFont, textBrush, xCenter + bmp_height / 2, yCenter + (bmp_height / 2 - bmp_rest));
                    }
                }
                else
                {
                    gr.DrawLine(pen, xCenter, yCenter, xCenter + bmp_width / 2, yCenter + bmp_width / 2);
                    if (textBrush != null)
                    {
                        gr.DrawString(axName, textFont, textBrush, xCenter + bmp_width / 2, yCenter + (bmp_width/2 - bmp_rest));
                    }
                }
                return;
            }
            double max_val = 0.0;
            double min_val = 0.0;
            float posY = 0.0F;
            try
            {
                min_val = GetYAxValueFromImage(bmp_height - bmp_rest, yCenter, k_Y);
                max_val = GetYAxValueFromImage(bmp_rest, yCenter, k_Y);
                double dif = max_val - min_val;
                double imgStep = _multiplier_series.GetRoundStep(dif, _ax_scale_points_count);
                if (imgStep > 0)
                {
                    string format = PcNcFormatUtilities.GetFloatFormat(imgStep);
                    double start = _multiplier_series.GetLeftRoundValue(max_val, imgStep);
                    double dVal = start;
                    while (dVal >= min_val)
                    {
                        posY = GetYAxImageFromValue(dVal, yCenter, k_Y);
                        if (posY > (2.0f * bmp_rest) && posY < bmp_height - (2.0f * bmp_rest))
                        {
                            gr.DrawLine(_coord_pen, bmp_rest, posY, bmp_width - bmp_rest, posY);
                            gr.DrawString(dVal.ToString(format), textFont, Brushes.DarkGreen,
                                bmp_rest, posY);
                        }
                        dVal -= imgStep;
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// In oblique views, draws only the up-right diagonal and its label. In flat views, draws
        /// vertical grid lines labelled with horizontal values, stepping from a rounded value near
        /// the right margin down to the left margin.
        /// </summary>
        protected virtual void Paint_X_axis(float xCenter, float yCenter, float bmp_width, float bmp_height, float bmp_rest,
            float k_X, Graphics gr, Pen pen, Font textFont, SolidBrush textBrush, string axName)
        {
            if ((gr == null) || (pen == null) || (textFont == null)) return;
            if ((_rotateState == RotateState.ZXY) || (_rotateState == RotateState.ZYX) || (_rotateState == RotateState.XYZ) || (_rotateState == RotateState.XZY) || (_rotateState == RotateState.YZX) || (_rotateState == RotateState.YXZ))
            {
                if (bmp_width >= bmp_height)
                {
                    gr.DrawLine(pen, xCenter,yCenter, xCenter + bmp_height / 2, yCenter - bmp_height / 2);
                    if (textBrush != null)
                    {
                        gr.DrawString(axName, textFont, textBrush, xCenter + bmp_height / 2, yCenter - bmp_height / 2);
                    }
                }
                else
                {
                    gr.DrawLine(pen, xCenter, yCenter, xCenter + bmp_width / 2, yCenter - bmp_width/ 2);
                    if (textBrush != null)
                    {
                        gr.DrawString(axName, textFont, textBrush, xCenter + bmp_width / 2, yCenter - bmp_width / 2);
                    }
                }
                return;
            }
            double max_val = 0.0;
            double min_val = 0.0;
            float posY = 0.0F;
            try
            {
                // The left margin gives the minimum and the right margin the maximum, since x
                // grows with value.
                min_val = GetXAxValueFromImage(bmp_rest, xCenter, k_X);
                max_val = GetXAxValueFromImage(bmp_width - bmp_rest,  xCenter, k_X);
                double dif = max_val - min_val;
                double imgStep = _multiplier_series.GetRoundStep(dif, _ax_scale_points_count);
                string format = PcNcFormatUtilities.GetFloatFormat(imgStep);
                if (imgStep > 0)
                {
                    double start = _multiplier_series.GetLeftRoundValue(max_val, imgStep);
                    double dVal = start;
                    while (dVal >= min_val)
                    {
                        // posY holds a horizontal pixel position here.
                        posY = GetXAxImageFromValue(dVal, xCenter, k_X);
                        if (posY > (2.0f * bmp_rest) && posY < bmp_width - (bmp_rest))
                        {
                            gr.DrawLine(_coord_pen,  posY, bmp_rest, posY, bmp_height - bmp_rest);
                            gr.DrawString(dVal.ToString(format), textFont, Brushes.DarkGreen,
                                posY, bmp_rest);
                        }
                        dVal -= imgStep;
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Oblique projection: the screen x comes from px + py and the screen height from pz + (px
        /// − py). So (10, 0, 0) maps to 10 right and 10 up, (0, 10, 0) to 10 right and 10 down, and
        /// (0, 0, 10) to 10 straight up, matching the axis diagonals.
        /// </summary>
        protected virtual void Paint_Line(float px1, float py1, float pz1, float px2, float py2, float pz2, float xCenter, float yCenter,float k_X, float k_Y, Rectangle drawRect, Graphics gr, Pen pen)
        {
            if (_points_only)
            {
                // Points-only mode draws a circle at the second sample in the line pen; the 1 px
                // size is raised to 2 px.
                Paint_Point(px1, py1, pz1, px2, py2, pz2, xCenter, yCenter, k_X, k_Y, drawRect, gr, pen, 1f);
                return;
            }
            if ((gr == null) || (pen == null)) return;
            int p1x = (int)GetXAxImageFromValue(px1 + py1, xCenter, k_X);
            int p1y = (int)GetYAxImageFromValue(pz1 + (px1 - py1), yCenter, k_Y);
            int p2x = (int)GetXAxImageFromValue(px2 + py2, xCenter, k_X);
            int p2y = (int)GetYAxImageFromValue(pz2 + (px2 - py2), yCenter, k_Y);
            // A segment is skipped only when both ends fall outside the image, so segments that
            // cross the border are still drawn and clipped by GDI+.
            if( !drawRect.Contains(p1x, p1y) && !drawRect.Contains(p2x, p2y)) return;
            // Ends that round to the same pixel would draw nothing useful, so they are skipped.
            if ((p1x == p2x) && (p1y == p2y)) return;
            gr.DrawLine(pen, p1x, p1y, p2x, p2y);
        }
        /// <summary>
        /// Draws a circle centred on the projected second sample, using the same projection as
        /// Paint_Line. It is skipped when both projected samples are outside the image. A negative
        /// diameter is made positive and anything under 2 px becomes 2 px.
        /// </summary>
        protected virtual void Paint_Point(float px1, float py1, float pz1, float px2, float py2, float pz2, float xCenter, float yCenter, float k_X, float k_Y, Rectangle drawRect, Graphics gr, Pen pen, float diam)
        {
            if ((gr == null) || (pen == null)) return;
            float p1x = GetXAxImageFromValue(px1 + py1, xCenter, k_X);
            float p1y = GetYAxImageFromValue(pz1 + (px1 - py1), yCenter, k_Y);
            float xImg = GetXAxImageFromValue(px2 + py2, xCenter, k_X);
            float yImg = GetYAxImageFromValue(pz2 + (px2 - py2), yCenter, k_Y);
            if (!drawRect.Contains((int)p1x, (int)p1y) && !drawRect.Contains((int)xImg, (int)yImg)) return;
            diam = Math.Abs(diam);
            if (diam < 2) diam = 2;
            gr.DrawEllipse(pen, xImg - (diam/2.0f),
                yImg - ( diam/2.0f), 
                diam, diam);
        }

        /// <summary>
        /// Flat-view segment: the first coordinate maps to screen x and the second to screen
        /// height, with the same visibility and same-pixel checks as the three-coordinate overload.
        /// </summary>
        private void Paint_Line(  float px1, float py1, float px2, float py2, float xCenter, float yCenter, float k_X, float k_Y, Rectangle drawRect, Graphics gr, Pen pen)
        {
            if (_points_only)
            {
                Paint_Point( px1, py1, px2, py2, xCenter, yCenter, k_X, k_Y, drawRect, gr, pen, 1f);
                return;
            }
            if ((gr == null) || (pen == null)) return;
            int p1x = (int)GetXAxImageFromValue(px1, xCenter, k_X);
            int p1y = (int)GetYAxImageFromValue(py1, yCenter, k_Y);
            int p2x = (int)GetXAxImageFromValue(px2, xCenter, k_X);
            int p2y = (int)GetYAxImageFromValue(py2, yCenter, k_Y);
            if (!drawRect.Contains(p1x, p1y) && !drawRect.Contains(p2x, p2y)) return;
            if ((p1x == p2x) && (p1y == p2y)) return;
            gr.DrawLine(pen, p1x, p1y, p2x, p2y);
        }

        /// <summary>
        /// Flat-view circle centred on the second sample, with the same visibility and diameter
        /// rules as the three-coordinate overload.
        /// </summary>
        protected virtual void Paint_Point(float px1, float py1, float px2, float py2, float xCenter, float yCenter, float k_X, float k_Y, Rectangle drawRect,
            Graphics gr, Pen pen, float diam)
        {
            if ((gr == null) || (pen == null)) return;
            float p1x = GetXAxImageFromValue(px1, xCenter, k_X);
            float p1y = GetYAxImageFromValue(py1, yCenter, k_Y);
            float xImg = GetXAxImageFromValue(px2, xCenter, k_X);
             float yImg = GetYAxImageFromValue(py2, yCenter, k_Y);

            if (!drawRect.Contains((int)p1x, (int)p1y) && !drawRect.Contains((int)xImg, (int)yImg)) return;
            diam = Math.Abs(diam);
            if (diam < 2) diam = 2;
            gr.DrawEllipse(pen, xImg - (diam / 2.0f),
                yImg - (diam / 2.0f),
                diam, diam);
            return;
        }
        /// <summary>
        /// Inverse of GetZAxImageFromValue; a zero scale returns 0 instead of dividing. Example:
        /// centre 100, k 2, y 60 gives 20.
        /// </summary>
        protected virtual double GetZAxValueFromImage(float y, float yCenter, float kY)
        {
            if (kY == 0) return 0;
            try
            {
                return ((double)(yCenter - y)) / ((double)kY);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Screen y grows downward, so larger values are drawn higher by subtracting from the
        /// centre.
        /// </summary>
        protected virtual float GetYAxImageFromValue(double val, float yCenter, float kY)
        {
            return yCenter - ((float)val) * kY;
        }
        /// <summary>
        /// Inverse of GetYAxImageFromValue; a zero scale returns 0.
        /// </summary>
        protected virtual double GetYAxValueFromImage(float y, float yCenter , float kY)
        {
            if( kY == 0 ) return 0;
            try
            {
                return ((double)(yCenter - y)) / ((double)kY);
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// Example: value 10, k 2, centre 247 gives x = 267.
        /// </summary>
        protected virtual float GetXAxImageFromValue(double val, float xCenter, float kX)
        {
            return ((float)val) * kX + xCenter;
        }
        /// <summary>
        /// Inverse of GetXAxImageFromValue; a zero scale returns 0.
        /// </summary>
        protected virtual double GetXAxValueFromImage(float x, float xCenter, float kX)
        {
            if (kX == 0) return 0;
            try
            {
                return ((double)(x - xCenter)) / ((double)kX);
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// Same mapping as the Y axis, kept as a separate virtual so the vertical axis of oblique
        /// views can be changed on its own.
        /// </summary>
        protected virtual float GetZAxImageFromValue(double val, float yCenter, float kY)
        {
            return yCenter - ((float)val) * kY;
        }
        #endregion

        /// <summary>
        /// Asks for a target file and writes the samples as XML; a false result or an exception
        /// both show the same error box.
        /// </summary>
        protected virtual void button_save_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dlg = new SaveFileDialog())
            {
                dlg.Filter = "Файлы данных (*.xml)|*.xml";
                dlg.OverwritePrompt = true;
                DialogResult res = dlg.ShowDialog();
                if (res != DialogResult.OK) return;
                try
                {
                    if (!SaveList(dlg.FileName))
                    {
                        MessageBox.Show("Ошибка при сохранении данных");
                    }
                }
                catch
                {
                    MessageBox.Show("Ошибка при сохранении данных");
                }
            }
        }
        /// <summary>
        /// The chosen filter decides the reader. Entry 1 is the XML format from SaveList; entries 2
        /// to 5 read the same .ncmeas format but take different position and velocity fields.
        /// FilterIndex is 1-based.
        /// </summary>
        protected virtual void button_load_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "Файлы данных (*.xml)|*.xml|Файлы изм. ActAxPos (*.ncmeas)|*.ncmeas|Файлы изм. CurDrPos (*.ncmeas)|*.ncmeas|Файлы изм. CmdDrPos (*.ncmeas)|*.ncmeas|Файлы изм. EncDrPos (*.ncmeas)|*.ncmeas";

                DialogResult res = dlg.ShowDialog();
                if (res != DialogResult.OK) return;
                try
                {
                    switch (dlg.FilterIndex)
                    {
                        case 1:
                            if (!LoadList(dlg.FileName))
                            {
                                MessageBox.Show("Ошибка при загрузке данных");
                            }
                            break;
                        case 2:
                            if (!LoadMeasure(dlg.FileName, AxDataKind.ACTUAL))
                            {
                                MessageBox.Show("Ошибка при загрузке данных");
                            }
                            break;
                        case 3:
                            if (!LoadMeasure(dlg.FileName, AxDataKind.DRVASS))
                            {
                                MessageBox.Show("Ошибка при загрузке данных");
                            }
                            break;
                        case 4:
                            if (!LoadMeasure(dlg.FileName, AxDataKind.COMMAND))
                            {
                                MessageBox.Show("Ошибка при загрузке данных");
                            }
                            break;
                        case 5:
                            if (!LoadMeasure(dlg.FileName, AxDataKind.ENCODER))
                            {
                                MessageBox.Show("Ошибка при загрузке данных");
                            }
                            break;
                        default:
                            MessageBox.Show("Несъедобный формат данных");
                            break;
                    }
                }
                catch
                {
                    MessageBox.Show("Ошибка при загрузке данных");
                }
            }
        }

        /// <summary>
        /// Writes a Points root with one Point element per sample, holding all six values and the
        /// timestamp as attributes. Numbers are written with the current culture, and LoadList
        /// parses them with the current culture too. The lock covers only building the document;
        /// the file is written after it is released.
        /// </summary>
        protected virtual bool SaveList(string filename)
        {
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            document.LoadXml( "<?xml version=\"1.0\" encoding=\"utf-8\"?><Points></Points>");
            System.Xml.XmlElement nodeData = document.DocumentElement;
            _dataMutex.WaitOne();
            try
            {
                for (int i = 0; i < _pointsList.Count; i++)
                {
                    MotionPointData_t data = _pointsList[i];
                    System.Xml.XmlElement nD = XmlUtils.AddChildElement(document, nodeData, "Point");
                    nD.SetAttribute("posX", data.posX.ToString());
                    nD.SetAttribute("posY", data.posY.ToString());
                    nD.SetAttribute("posZ", data.posZ.ToString());
                    nD.SetAttribute("velX", data.velX.ToString());
                    nD.SetAttribute("velY", data.velY.ToString());
                    nD.SetAttribute("velZ", data.velZ.ToString());
                    nD.SetAttribute("Mks", data.time_mks.ToString());
                }

            }
            finally
            {
                _dataMutex.ReleaseMutex();
            }
            document.Save(filename);
            return true;
        }
        /// <summary>
        /// Picks the position and velocity pair for the requested data kind from one diagnostic
        /// sample and copies the sample's relative time. Non-axis samples and kinds without a case
        /// return false.
        /// </summary>
        protected virtual bool GetAxPointValue(DiagPointData_t point, AxDataKind kind, ref int pos, ref int vel, ref uint time_mks)
        {
            if (point.header.data_type != DiagDataType.AxisPoint) return false;
            time_mks = point.header.rel_time_mks;
            switch (kind)
            {
                case AxDataKind.ACTUAL:
                    pos = point.ax_data.axActPos;
                    vel = point.ax_data.axActVel;
                    return true;
                case AxDataKind.DRVASS:
                    pos = point.ax_data.axDrPos;
                    vel = point.ax_data.axDrVel;
                    return true;
                case AxDataKind.COMMAND:
                    pos = point.ax_data.cmd_dr_pos;
                    vel = point.ax_data.cmd_dr_vel;
                    return true;
                case AxDataKind.ENCODER:
                    pos = point.ax_data.axEncPos;
                    vel = point.ax_data.axDrVel;
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Replaces the samples with the measurement in the file, using axis indices 0, 1 and 2 as
        /// X, Y and Z. The list is cleared first, so on failure it stays empty. The redraw at the
        /// end runs only on success.
        /// </summary>
        public virtual bool LoadMeasure(string filename, AxDataKind kind)
        {
            _dataMutex.WaitOne();
            try
            {
                _pointsList.Clear();
                try
                {
                    NcMeasure meas = new NcMeasure();
                    FilterSettings filSettings = new FilterSettings();
                    // Enables the same three axis indices that the loops below map to X, Y and Z.
                    filSettings.Axes[0].Enabled = true;
                    filSettings.Axes[1].Enabled = true;
                    filSettings.Axes[2].Enabled = true;
                    filSettings.On = PlusMinus.Plus;
                    ErrorCodes res = meas.ReadRawData(filename, filSettings);
                    // Fewer than two samples counts as failure.
                    if ((res != ErrorCodes.NoError) || (meas.PointsList == null) || (meas.PointsList.Count <= 1)) return false;
                    double pos_discr = 0;
                    double vel_discr = 0;
                    bool commonDiscrFounded = false;
                    int lastPos0 = 0, lastVel0 = 0;
                    bool ax0Founded = false;
                    int lastPos1 = 0, lastVel1 = 0;
                    bool ax1Founded = false;
                    int lastPos2 = 0, lastVel2 = 0;
                    bool ax2Founded = false;
                    int pointsCount = meas.PointsList.Count;
                    for( int pointI = 0; pointI < pointsCount; pointI++)
                    {
                        if (meas.PointsList[pointI].header.data_type != DiagDataType.AxisPoint) continue;
                        // The position and velocity scale factors of the first axis sample are
                        // used for all three axes.
                        if (!commonDiscrFounded)
                        {
                            pos_discr = meas.PointsList[pointI].ax_data.pos_discr;
                            vel_discr = meas.PointsList[pointI].ax_data.vel_discr;
                            commonDiscrFounded = true;
                        }
                        // The first pass records each axis's first value, so output samples carry
                        // real values for axes that have not reported yet at that point in the
                        // second pass.
                        if ((!ax0Founded) && (meas.PointsList[pointI].ax_data.axIndex == 0))
                        {
                            int pos = 0, vel = 0;
                            uint mks = 0;
                            if (!GetAxPointValue(meas.PointsList[pointI], kind, ref pos, ref vel, ref mks)) continue;
                            lastPos0 = pos; lastVel0 = vel;
                            ax0Founded = true;
                        }
                        if ((!ax1Founded) && (meas.PointsList[pointI].ax_data.axIndex == 1))
                        {
                            int pos = 0, vel = 0;
                            uint mks = 0;
                            if (!GetAxPointValue(meas.PointsList[pointI], kind, ref pos, ref vel, ref mks)) continue;
                            lastPos1 = pos; lastVel1 = vel;
                            ax1Founded = true;
                        }
                        if ((!ax2Founded) && (meas.PointsList[pointI].ax_data.axIndex == 2))
                        {
                            int pos = 0, vel = 0;
                            uint mks = 0;
                            if (!GetAxPointValue(meas.PointsList[pointI], kind, ref pos, ref vel, ref mks)) continue;
                            lastPos2 = pos; lastVel2 = vel;
                            ax2Founded = true;
                        }
                    }
                    // A file without any axis sample fails here.
                    if (!commonDiscrFounded) return false;
                    // The second pass emits one output sample per axis sample, updating that
                    // axis's latest value and keeping the others. Example: axis 0 = 100, axis 1 =
                    // 50, axis 0 = 110 with scale 0.001 gives X, Y of (0.1, 0.05), (0.1, 0.05) and
                    // (0.11, 0.05).
                    for (int pointI = 0; pointI < pointsCount; pointI++)
                    {
                        int pos = 0, vel = 0;
                        uint mks = 0;
                        if (meas.PointsList[pointI].header.data_type != DiagDataType.AxisPoint) continue;
                        if (!GetAxPointValue(meas.PointsList[pointI], kind, ref pos, ref vel, ref mks)) continue;
                        switch (meas.PointsList[pointI].ax_data.axIndex)
                        {
                            case 0:
                                lastPos0 = pos; lastVel0 = vel;
                                break;
                            case 1:
                                lastPos1 = pos; lastVel1 = vel;
                                break;
                            case 2:
                                lastPos2 = pos; lastVel2 = vel;
                                break;
                            // Axis indices above 2 add no sample; continue here moves on to the
                            // next measurement entry.
                            default:
                                continue;
                        }
                        MotionPointData_t pData = new MotionPointData_t();
                        pData.posX = pos_discr * lastPos0;
                        pData.posY = pos_discr * lastPos1;
                        pData.posZ = pos_discr * lastPos2;
                        pData.velX = vel_discr * lastVel0;
                        pData.velY = vel_discr * lastVel1;
                        pData.velZ = vel_discr * lastVel2;
                        // The relative time from the sample header is stored unscaled.
                        pData.time_mks = mks;
                        _pointsList.Add(pData);

                    }
                    
                }
                catch { return false; }
            }
            finally
            {
                _dataMutex.ReleaseMutex();
            }
            this.UpdateControl();
            return true;
        }
        /// <summary>
        /// Replaces the samples with the Point elements of an XML file written by SaveList. The
        /// document is read before taking the lock, so file errors leave the list untouched. A
        /// missing or malformed attribute makes double.Parse throw; the list then keeps the samples
        /// parsed so far, and the caller reports the error.
        /// </summary>
        public virtual bool LoadList(string filename)
        {
            System.Xml.XmlDocument document = new System.Xml.XmlDocument();
            // With no resolver, the loader does not fetch external DTDs or entities named in the
            // file.
            document.XmlResolver = null;
            document.Load(filename);
            System.Xml.XmlElement nodeData = document.DocumentElement;
            _dataMutex.WaitOne();
            try
            {
                _pointsList.Clear();
                System.Xml.XmlNodeList nodeList = nodeData.ChildNodes;
                // An empty root still counts as success; the list is already cleared, and this
                // return skips the redraw at the end.
                if ((nodeList == null) || (nodeList.Count <= 0)) return true;
                foreach (System.Xml.XmlNode node in nodeList)
                {
                    if (node == null) continue;
                    MotionPointData_t data = new MotionPointData_t();
                    string strA = "";
                    strA = XmlUtils.GetAttributeValue(node, "posX") as string;
                    data.posX = double.Parse(strA);
                    strA = XmlUtils.GetAttributeValue(node, "posY") as string;
                    data.posY = double.Parse(strA);
                    strA = XmlUtils.GetAttributeValue(node, "posZ") as string;
                    data.posZ = double.Parse(strA);
                    strA = XmlUtils.GetAttributeValue(node, "velX") as string;
                    data.velX = double.Parse(strA);
                    strA = XmlUtils.GetAttributeValue(node, "velY") as string;
                    data.velY = double.Parse(strA);
                    strA = XmlUtils.GetAttributeValue(node, "velZ") as string;
                    data.velZ = double.Parse(strA);
                    strA = XmlUtils.GetAttributeValue(node, "Mks") as string;
                    data.time_mks = double.Parse(strA);
                    _pointsList.Add(data);
                }
            }
            finally
            {
                _dataMutex.ReleaseMutex();
            }
            this.UpdateControl();
            return true;
        }

        /// <summary>
        /// Exceptions from sampling are swallowed so one bad tick does not stop the timer.
        /// </summary>
        private void gui_timer_Tick(object sender, EventArgs e)
        {
            try
            {
                HandleTick();
            }
            catch { }
        }




        /// <summary>
        /// Virtual wrapper around the drive oscillation query so a derived control can supply its
        /// own data.
        /// </summary>
        public virtual ErrorCodes DriverGetDrivesOscData(ref NcDriverAllDrivesOscData data)
        {
            return NcUtilities.DriverGetDrivesOscData(_Server, ref data);
        }
        /// <summary>
        /// Takes one sample per tick while recording. It reads the three selected axes, optionally
        /// overwrites them with drive data, timestamps the sample, skips it if it repeats the last
        /// one, appends it within capacity and redraws at most every 200 ms.
        /// </summary>
        protected virtual void HandleTick()
        {
            if ((_runState != RunState.Run) ||
                _Server == null ||
                (_Server.NcFunctions == null) ||
                (_activeChannel == null) ||
                (_activeChannel.AxesList == null) ||
                (_Server.MachParams == null))
                return;
            // When GetAt yields null for an axis, that coordinate and velocity stay 0.
            AbstractAxis axX = _activeChannel.AxesList.GetAt(_ax_x_index);
            AbstractAxis axY = _activeChannel.AxesList.GetAt(_ax_y_index);
            AbstractAxis axZ = _activeChannel.AxesList.GetAt(_ax_z_index);
            MotionPointData_t pnt = new MotionPointData_t();
            // While the channel is moving, the end position and velocity are used; otherwise the
            // current ones.
            bool isMotionState = (_activeChannel.State == ChannelStates.Run);
            if (axX != null)
            {
                if (isMotionState)
                {
                    pnt.posX = axX.EndPosition;
                    pnt.velX = axX.EndVelocity;
                }
                else
                {
                    pnt.posX = axX.Position;
                    pnt.velX = axX.Velocity;
                }
            }
            if (axY != null)
            {
                if (isMotionState)
                {
                    pnt.posY = axY.EndPosition;
                    pnt.velY = axY.EndVelocity;
                }
                else
                {
                    pnt.posY = axY.Position;
                    pnt.velY = axY.Velocity;
                }
            }
            if (axZ != null)
            {
                if (isMotionState)
                {
                    pnt.posZ = axZ.EndPosition;
                    pnt.velZ = axZ.EndVelocity;
                }
                else
                {
                    pnt.posZ = axZ.Position;
                    pnt.velZ = axZ.Velocity;
                }
            }
            if (!_axes_only)
            {
                NcDriverAllDrivesOscData osc_data = new NcDriverAllDrivesOscData();
                // If the drive data cannot be read, the whole sample is dropped for this tick.
                if (this.DriverGetDrivesOscData(ref osc_data) != ErrorCodes.NoError) return;
                int drCount = _Server.MachParams._NcMachParam_t.DriveMachParam.Length;
                // Each drive bound to a plotted axis overwrites that axis's values; a drive for
                // which GetDriveData fails, for example a disabled one, leaves the axis values
                // read above in place.
                for (ushort i = 0; i < drCount; i++)
                {
                    EvvaVo.DriveMachParamHolder drHoldr = _Server.MachParams.DataHolder.Drives[i];
                    if ((axX != null) && (drHoldr.AxIndex == axX.Index))
                    {
                        GetDriveData(osc_data, drHoldr, i, ref pnt.posX, ref pnt.velX);
                    }
                    if ((axY != null) && (drHoldr.AxIndex == axY.Index))
                    {
                        GetDriveData(osc_data, drHoldr, i, ref pnt.posY, ref pnt.velY);
                    }
                    if ((axZ != null) && (drHoldr.AxIndex == axZ.Index))
                    {
                        GetDriveData(osc_data, drHoldr, i, ref pnt.posZ, ref pnt.velZ);
                    }
                }

            }
            // Milliseconds times 1000 gives the microsecond timestamp used everywhere else.
            pnt.time_mks = Environment.TickCount * 1000.0;
            _dataMutex.WaitOne();
            // A sample identical to the last one in all positions and velocities is skipped, so a
            // machine at rest does not fill the list; the timestamp is ignored in this comparison.
            if (_pointsList.Count > 0)
            {
                MotionPointData_t lstPnt = _pointsList[_pointsList.Count - 1];
                if ((lstPnt.posX == pnt.posX) &&
                    (lstPnt.posY == pnt.posY) &&
                    (lstPnt.posZ == pnt.posZ) &&
                    (lstPnt.velX == pnt.velX) &&
                    (lstPnt.velY == pnt.velY) &&
                    (lstPnt.velZ == pnt.velZ))
                {
                    _dataMutex.ReleaseMutex();
                    return;
                }
            }
            _pointsList.Add(pnt);
            // One removal per append is enough because SetMaxPointsCount already trims when the
            // capacity shrinks.
            if (_pointsList.Count > _maxPointsCount)
            {
                _pointsList.RemoveAt(0);
            }
            _dataMutex.ReleaseMutex();
            int tickCount = Environment.TickCount;
            // Integer subtraction still gives the right difference when TickCount wraps. With a 50
            // ms timer, this redraws on about every fifth tick.
            if ((tickCount - _lastRedrawTime) > 200)
            {
                _lastRedrawTime = tickCount;
                this.UpdateControl();
            }
        }
        /// <summary>
        /// Takes effect at the next tick; already recorded samples are unchanged.
        /// </summary>
        protected virtual void checkBox_axes_only_CheckedChanged(object sender, EventArgs e)
        {
            _axes_only = this.checkBox_axes_only.Checked;
        }
        protected virtual void checkBox_cmd_drv_val_CheckedChanged(object sender, EventArgs e)
        {
            _drv_cmd_val = this.checkBox_cmd_drv_val.Checked;
        }
        /// <summary>
        /// Converts one drive's raw command or current position and velocity to axis units using
        /// the drive's discretes. A disabled drive, missing data or any exception returns
        /// GenericError and leaves pos and vel as they were.
        /// </summary>
        protected virtual ErrorCodes GetDriveData(NcDriverAllDrivesOscData osc_data, DriveMachParamHolder dpmh, ushort drIndex, ref double pos, ref double vel)
        {
            try
            {
                if (!dpmh.Enabled || osc_data == null) return ErrorCodes.GenericError;
                NcDriverDriveOscData data = osc_data.GetOscData(drIndex);
                if (_drv_cmd_val)
                {
                    pos = data.CmdPos * dpmh.GetPosDiscr(true);
                    vel = data.CmdVel * dpmh.GetVelDiscr(true);
                }
                else
                {
                    pos = data.CurPos * dpmh.GetPosDiscr(true);
                    vel = data.CurVel * dpmh.GetVelDiscr(true);
                }
            }
            catch
            {
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Steps the velocity coefficient up along a series built from 1, 2 and 5, then redraws so
        /// the end circles resize.
        /// </summary>
        protected virtual void button_k_vel_plus_Click(object sender, EventArgs e)
        {
            DoubleSeries kVSeries = new DoubleSeries();
            kVSeries.AddItem(1);
            kVSeries.AddItem(2);
            kVSeries.AddItem(5);
            _vel_koeff = (float)kVSeries.GetNextValue(_vel_koeff);
            this.UpdateControl();
        }

        /// <summary>
        /// Steps the velocity coefficient down along the same 1, 2, 5 series and redraws.
        /// </summary>
        protected virtual void button_k_vel_minus_Click(object sender, EventArgs e)
        {
            DoubleSeries kVSeries = new DoubleSeries();
            kVSeries.AddItem(1);
            kVSeries.AddItem(2);
            kVSeries.AddItem(5);
            _vel_koeff = (float)kVSeries.GetPrevValue(_vel_koeff);
            this.UpdateControl();
        }

        /// <summary>
        /// Toggles between the flat XY view and the oblique ZYX view; any other view also switches
        /// to XY.
        /// </summary>
        protected virtual void MotionViewControl_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (_rotateState == RotateState.XY) _rotateState = RotateState.ZYX;
            else _rotateState = RotateState.XY;
            this.UpdateControl();
        }

        protected virtual void checkBox_points_only_CheckedChanged(object sender, EventArgs e)
        {
            
            // Invalidate only repaints the current bitmap; segments change to points at the next
            // UpdateControl.
            _points_only = this.checkBox_points_only.Checked;
            this.Invalidate();
        }

        private void checkBox_show_vel_CheckedChanged(object sender, EventArgs e)
        {
            // As with the Pt checkbox, the extra circles appear at the next UpdateControl.
            _show_vel = this.checkBox_show_vel.Checked;
            this.Invalidate();
        }

        /// <summary>
        /// Subtracting one maps the " --- " entry to -1, meaning no axis. Choosing a different axis
        /// clears the samples, since they describe the old axis; choosing the current one does
        /// nothing.
        /// </summary>
        private void comboBox_x_SelectedIndexChanged(object sender, EventArgs e)
        {
            int newIndex = comboBox_x.SelectedIndex - 1;
            if (_ax_x_index == newIndex) return;
            _ax_x_index = newIndex;
            ClearPointsList();
        
        }

        private void comboBox_y_SelectedIndexChanged(object sender, EventArgs e)
        {
            int newIndex = comboBox_y.SelectedIndex - 1;
            if (_ax_y_index == newIndex) return;
            _ax_y_index = newIndex;
            ClearPointsList();

        }

        private void comboBox_z_SelectedIndexChanged(object sender, EventArgs e)
        {
            int newIndex = comboBox_z.SelectedIndex - 1;
            if (_ax_z_index == newIndex) return;
            _ax_z_index = newIndex;
            ClearPointsList();
        }
        /// <summary>
        /// Releases the bitmap, its Graphics and all pens, the font and the brush on any dispose
        /// call, then the container's components only when disposing is true, and finally the base
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            LabObjUtilites.Destroy(ref _draw_bmp);
            LabObjUtilites.Destroy(ref _draw_gr);
            GuiUtilites.DisposeGuiObject(ref _line_pen);
            GuiUtilites.DisposeGuiObject(ref _axis_pen);
            GuiUtilites.DisposeGuiObject(ref _coord_pen);
            GuiUtilites.DisposeGuiObject(ref _start_pen);
            GuiUtilites.DisposeGuiObject(ref _end_pen);
            GuiUtilites.DisposeGuiObject(ref _textFont);
            GuiUtilites.DisposeGuiObject(ref _textBrush);
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.gui_timer = new System.Windows.Forms.Timer(this.components);
            this.button_start = new System.Windows.Forms.Button();
            this.button_stop = new System.Windows.Forms.Button();
            this.button_save = new System.Windows.Forms.Button();
            this.button_load = new System.Windows.Forms.Button();
            this.checkBox_axes_only = new System.Windows.Forms.CheckBox();
            this.checkBox_cmd_drv_val = new System.Windows.Forms.CheckBox();
            this.button_k_vel_plus = new System.Windows.Forms.Button();
            this.button_k_vel_minus = new System.Windows.Forms.Button();
            this.checkBox_points_only = new System.Windows.Forms.CheckBox();
            this.checkBox_show_vel = new System.Windows.Forms.CheckBox();
            this.comboBox_x = new System.Windows.Forms.ComboBox();
            this.comboBox_y = new System.Windows.Forms.ComboBox();
            this.comboBox_z = new System.Windows.Forms.ComboBox();
            this.label_x = new System.Windows.Forms.Label();
            this.label_y = new System.Windows.Forms.Label();
            this.label_z = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // gui_timer
            // 
            this.gui_timer.Enabled = true;
            this.gui_timer.Tick += new System.EventHandler(this.gui_timer_Tick);
            // 
            // button_start
            // 
            this.button_start.Location = new System.Drawing.Point(5, 233);
            this.button_start.Name = "button_start";
            this.button_start.Size = new System.Drawing.Size(46, 23);
            this.button_start.TabIndex = 1;
            this.button_start.Text = "Start";
            this.button_start.UseVisualStyleBackColor = true;
            this.button_start.Click += new System.EventHandler(this.button_start_Click);
            // 
            // button_stop
            // 
            this.button_stop.Location = new System.Drawing.Point(53, 233);
            this.button_stop.Name = "button_stop";
            this.button_stop.Size = new System.Drawing.Size(43, 23);
            this.button_stop.TabIndex = 2;
            this.button_stop.Text = "Stop";
            this.button_stop.UseVisualStyleBackColor = true;
            this.button_stop.Click += new System.EventHandler(this.button_stop_Click);
            // 
            // button_save
            // 
            this.button_save.Location = new System.Drawing.Point(363, 271);
            this.button_save.Name = "button_save";
            this.button_save.Size = new System.Drawing.Size(60, 23);
            this.button_save.TabIndex = 9;
            this.button_save.Text = "Save ...";
            this.button_save.UseVisualStyleBackColor = true;
            this.button_save.Click += new System.EventHandler(this.button_save_Click);
            // 
            // button_load
            // 
            this.button_load.Location = new System.Drawing.Point(429, 271);
            this.button_load.Name = "button_load";
            this.button_load.Size = new System.Drawing.Size(60, 23);
            this.button_load.TabIndex = 10;
            this.button_load.Text = "Load ...";
            this.button_load.UseVisualStyleBackColor = true;
            this.button_load.Click += new System.EventHandler(this.button_load_Click);
            // 
            // checkBox_axes_only
            // 
            this.checkBox_axes_only.Location = new System.Drawing.Point(197, 237);
            this.checkBox_axes_only.Name = "checkBox_axes_only";
            this.checkBox_axes_only.Size = new System.Drawing.Size(49, 17);
            this.checkBox_axes_only.TabIndex = 5;
            this.checkBox_axes_only.Text = "Ax";
            this.checkBox_axes_only.UseVisualStyleBackColor = true;
            this.checkBox_axes_only.CheckedChanged += new System.EventHandler(this.checkBox_axes_only_CheckedChanged);
            // 
            // checkBox_cmd_drv_val
            // 
            this.checkBox_cmd_drv_val.Location = new System.Drawing.Point(231, 237);
            this.checkBox_cmd_drv_val.Name = "checkBox_cmd_drv_val";
            this.checkBox_cmd_drv_val.Size = new System.Drawing.Size(47, 17);
            this.checkBox_cmd_drv_val.TabIndex = 6;
            this.checkBox_cmd_drv_val.Text = "Cmd";
            this.checkBox_cmd_drv_val.UseVisualStyleBackColor = true;
            this.checkBox_cmd_drv_val.CheckedChanged += new System.EventHandler(this.checkBox_cmd_drv_val_CheckedChanged);
            // 
            // button_k_vel_plus
            // 
            this.button_k_vel_plus.Location = new System.Drawing.Point(141, 233);
            this.button_k_vel_plus.Name = "button_k_vel_plus";
            this.button_k_vel_plus.Size = new System.Drawing.Size(46, 23);
            this.button_k_vel_plus.TabIndex = 4;
            this.button_k_vel_plus.Text = "KV +";
            this.button_k_vel_plus.UseVisualStyleBackColor = true;
            this.button_k_vel_plus.Click += new System.EventHandler(this.button_k_vel_plus_Click);
            // 
            // button_k_vel_minus
            // 
            this.button_k_vel_minus.Location = new System.Drawing.Point(95, 233);
            this.button_k_vel_minus.Name = "button_k_vel_minus";
            this.button_k_vel_minus.Size = new System.Drawing.Size(46, 23);
            this.button_k_vel_minus.TabIndex = 3;
            this.button_k_vel_minus.Text = "KV -";
            this.button_k_vel_minus.UseVisualStyleBackColor = true;
            this.button_k_vel_minus.Click += new System.EventHandler(this.button_k_vel_minus_Click);
            // 
            // checkBox_points_only
            // 
            this.checkBox_points_only.Location = new System.Drawing.Point(274, 237);
            this.checkBox_points_only.Name = "checkBox_points_only";
            this.checkBox_points_only.Size = new System.Drawing.Size(36, 17);
            this.checkBox_points_only.TabIndex = 7;
            this.checkBox_points_only.Text = "Pt";
            this.checkBox_points_only.UseVisualStyleBackColor = true;
            this.checkBox_points_only.CheckedChanged += new System.EventHandler(this.checkBox_points_only_CheckedChanged);
            // 
            // checkBox_show_vel
            // 
            this.checkBox_show_vel.Location = new System.Drawing.Point(316, 237);
            this.checkBox_show_vel.Name = "checkBox_show_vel";
            this.checkBox_show_vel.Size = new System.Drawing.Size(43, 17);
            this.checkBox_show_vel.TabIndex = 8;
            this.checkBox_show_vel.Text = "Vel";
            this.checkBox_show_vel.UseVisualStyleBackColor = true;
            this.checkBox_show_vel.CheckedChanged += new System.EventHandler(this.checkBox_show_vel_CheckedChanged);
            // 
            // comboBox_x
            // 
            this.comboBox_x.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.comboBox_x.FormattingEnabled = true;
            this.comboBox_x.Location = new System.Drawing.Point(53, 271);
            this.comboBox_x.Name = "comboBox_x";
            this.comboBox_x.Size = new System.Drawing.Size(68, 20);
            this.comboBox_x.TabIndex = 11;
            this.comboBox_x.SelectedIndexChanged += new System.EventHandler(this.comboBox_x_SelectedIndexChanged);
            // 
            // comboBox_y
            // 
            this.comboBox_y.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.comboBox_y.FormattingEnabled = true;
            this.comboBox_y.Location = new System.Drawing.Point(178, 271);
            this.comboBox_y.Name = "comboBox_y";
            this.comboBox_y.Size = new System.Drawing.Size(68, 20);
            this.comboBox_y.TabIndex = 12;
            this.comboBox_y.SelectedIndexChanged += new System.EventHandler(this.comboBox_y_SelectedIndexChanged);
            // 
            // comboBox_z
            // 
            this.comboBox_z.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.comboBox_z.FormattingEnabled = true;
            this.comboBox_z.Location = new System.Drawing.Point(289, 273);
            this.comboBox_z.Name = "comboBox_z";
            this.comboBox_z.Size = new System.Drawing.Size(68, 20);
            this.comboBox_z.TabIndex = 13;
            this.comboBox_z.SelectedIndexChanged += new System.EventHandler(this.comboBox_z_SelectedIndexChanged);
            // 
            // label_x
            // 
            this.label_x.Location = new System.Drawing.Point(14, 269);
            this.label_x.Name = "label_x";
            this.label_x.Size = new System.Drawing.Size(33, 23);
            this.label_x.TabIndex = 14;
            this.label_x.Text = "X";
            this.label_x.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label_y
            // 
            this.label_y.Location = new System.Drawing.Point(138, 269);
            this.label_y.Name = "label_y";
            this.label_y.Size = new System.Drawing.Size(33, 23);
            this.label_y.TabIndex = 15;
            this.label_y.Text = "Y";
            this.label_y.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label_z
            // 
            this.label_z.Location = new System.Drawing.Point(250, 271);
            this.label_z.Name = "label_z";
            this.label_z.Size = new System.Drawing.Size(33, 23);
            this.label_z.TabIndex = 16;
            this.label_z.Text = "Z";
            this.label_z.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // MotionViewControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label_z);
            this.Controls.Add(this.label_y);
            this.Controls.Add(this.label_x);
            this.Controls.Add(this.comboBox_z);
            this.Controls.Add(this.comboBox_y);
            this.Controls.Add(this.comboBox_x);
            this.Controls.Add(this.checkBox_show_vel);
            this.Controls.Add(this.checkBox_points_only);
            this.Controls.Add(this.button_k_vel_minus);
            this.Controls.Add(this.button_k_vel_plus);
            this.Controls.Add(this.checkBox_cmd_drv_val);
            this.Controls.Add(this.checkBox_axes_only);
            this.Controls.Add(this.button_load);
            this.Controls.Add(this.button_save);
            this.Controls.Add(this.button_stop);
            this.Controls.Add(this.button_start);
            this.DoubleBuffered = true;
            this.Name = "MotionViewControl";
            this.Size = new System.Drawing.Size(494, 297);
            this.Load += new System.EventHandler(this.MotionViewControl_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.MotionViewControl_Paint);
            this.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.MotionViewControl_MouseDoubleClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MotionViewControl_MouseDown);
            this.MouseLeave += new System.EventHandler(this.MotionViewControl_MouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MotionViewControl_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MotionViewControl_MouseUp);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
