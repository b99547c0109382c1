/*
 * Implements a two-beam oscilloscope panel that samples drive, motion-check, register and debug
 * signals from a connected server on a timer and plots them against time. Each timer tick reads
 * two values through GetCurSignalData, or synthetic sine/cosine values in test mode, and appends
 * them as a TimedPoint to a shared list guarded by lock. After enough ticks, UpdateList trims
 * points older than the visible window and redraws into an off-screen bitmap. The bitmap is then
 * blitted in the Paint handler of button_draw. Pixel geometry from SetMainRect, vertical scale and
 * shift from Autoscale or mouse input, and per-beam multipliers together map each point onto the
 * screen. Combo selections are saved to and restored from an XML file when the control is
 * destroyed and initialized.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EvvaVo;
using DravoTra;

namespace WinNcTestApp
{
    /// <summary>
    /// Oscilloscope control with two independently configured beams, each having its own drive,
    /// signal type, multiplier, colour and on/off switch.
    /// </summary>
    public class LabOscControl : AbstractBaseControlLab
    {
        /// <summary>
        /// Buffers refreshed from the server in GetCurSignalData and read back in
        /// GetDriveSignalValue and GetDbgSignalValue; the two register buffers keep beam 1 and beam
        /// 2 register reads apart.
        /// </summary>
        protected NcDriverAllDrivesOscData _osc_data;
        protected NcDriverAllDrivesMotData _alldmd;
        protected DRIVE_REG_INFO_DATA_T _dbg_reg_1_data;
        protected DRIVE_REG_INFO_DATA_T _dbg_reg_2_data;
        protected AllDbgData_t _dbg_data;

        /// <summary>
        /// Off-screen drawing surface sized to button_draw by ReCreateBitmap; every redraw paints
        /// here and button_draw_Paint copies it to the screen.
        /// </summary>
        protected Bitmap _draw_bmp;
        protected Graphics _draw_gr;
        protected bool _is_focused;
        protected Pen _focused_framePen;
        protected Pen _pen_signal_1;
        protected SolidBrush _brush_signal_1;
        protected Pen _pen_signal_2;
        protected SolidBrush _brush_signal_2;
        /// <summary>
        /// Blank border around the plot rectangle; SetMainRect subtracts it from every side, so a
        /// bitmap no wider or taller than twice this value shows only the placeholder message.
        /// </summary>
        protected float _oscFrameMargin = 20; //in pixels
        /// <summary>
        /// Fraction of the plot height where the time labels are drawn; 1 puts them on the bottom
        /// edge, 0 would put them on the top edge.
        /// </summary>
        public float _oscCoordScalePen_VertRelShift = 1f;
        /// <summary>
        /// Fraction of the plot width where value labels are drawn; 0 places them on the left edge.
        /// </summary>
        public float _oscCoordScalePen_HorRelShift = 0f;
        /// <summary>
        /// Plot rectangle in bitmap pixels, recomputed by SetMainRect on every redraw; width and
        /// height stay 0 when the bitmap is too small.
        /// </summary>
        public float _pix_left = 0;
        public float _pix_top = 0;
        public float _pix_right = 0;
        public float _pix_bottom = 0;
        public float _pix_width = 0;
        public float _pix_height = 0;
        /// <summary>
        /// Horizontal scale in pixels per microsecond of sample age, and vertical scale in pixels
        /// per signal unit after the beam multiplier is applied.
        /// </summary>
        public float _pix_per_mks = 1;
        public float _pix_per_value = 1;
        /// <summary>
        /// Vertical offset in pixels added to the plot centre line; Autoscale, mouse drag and the
        /// wheel change it to pan the trace.
        /// </summary>
        public float _pix_y_shift = 0; //сдвиг в пикселях
        /// <summary>
        /// Pixel positions at which axis labels are drawn, derived from the relative shift fields
        /// in SetMainRect.
        /// </summary>
        public float _x_CoordScale = 0;
        public float _y_CoordScale = 0;
        /// <summary>
        /// Passed to the zoom series as the wanted number of grid divisions when the grid step is
        /// chosen.
        /// </summary>
        public byte _x_CoordScale_points_for_screen = 3;//number of points on horizontal coordinate axis on screen 
        public byte _y_CoordScale_points_for_screen = 3;//number of points on vertical coordinate axis on screen 
        protected Font _coords_font = null;
        protected SolidBrush _coords_brush = null;
        protected Pen _coords_pen = null;
        protected Font _msg_font = null;
        protected SolidBrush _msg_brush = null;

        /// <summary>
        /// One sample holding both beam values; rel_time_mks counts from the first sample after the
        /// last clear, and rev_time_mks is the age relative to the newest sample, filled in only by
        /// UpdateList.
        /// </summary>
        public class TimedPoint
        {
            public double d_value_1;
            public double d_value_2;
            public ulong rel_time_mks; //time relative of the beginning of measuring
            public ulong rev_time_mks; //time relative of the end of measuring
        };

        protected Color _oscBackColor = Color.DarkGreen;
        protected LabOscSignalType _signal_type_1 = LabOscSignalType.CmdPos;
        /// <summary>
        /// Drive number as shown in the combo: 0 means no drive selected, and a value n selects
        /// DrivesList entry n - 1.
        /// </summary>
        protected ushort _active_drive_number_1 = 0; // start index = 0
        protected LabOscSignalType _signal_type_2 = LabOscSignalType.CurPos;
        protected ushort _active_drive_number_2 = 0; // start index = 0
        /// <summary>
        /// Sampling period in milliseconds, copied from numericUpDown_ms and pushed to the timer
        /// interval.
        /// </summary>
        protected ushort _period_ms = 0;
        protected bool _is_stopped = true;
        /// <summary>
        /// Series of 1, 2 and 5 used to step multipliers and to pick rounded grid steps and scale
        /// ranges.
        /// </summary>
        protected DoubleSeries _zoom_series; 
        /// <summary>
        /// Shared between the timer callback, which appends, and the drawing and trimming code;
        /// every reader and writer that iterates or changes it takes lock on the list itself.
        /// </summary>
        List<TimedPoint> _points_list = null;
        protected AbstractDrive _cur_drive_1 = null;
        protected AbstractDrive _cur_drive_2 = null;
        /// <summary>
        /// Redraw throttle: the timer adds its interval to the counter on each tick and triggers
        /// UpdateList when the counter reaches this period.
        /// </summary>
        protected uint _invalidate_period_ms = 500; // in milliseconds
        protected int _invalidate_ms_counter = 0; // in milliseconds
        /// <summary>
        /// Length of the visible time window in milliseconds, set from comboBox_time_s; 15000
        /// matches the default selection of 15 seconds.
        /// </summary>
        protected uint _time_len_ms = 15000; // in milliseconds
        /// <summary>
        /// Raw timestamp of the first sample after a clear; subtracted from every later timestamp
        /// so that times start at 0.
        /// </summary>
        protected ulong _first_time_mks = 0; // in microseconds
        protected bool _test_mode = false;
        protected bool _autoscale_mode = false;
        /// <summary>
        /// True between a left-button press and its release on the plot; MouseMove uses it to pan
        /// vertically.
        /// </summary>
        protected bool _isMouseMoveOperaion = false;
        protected Point _pt_MouseMoveOperaion;
        /// <summary>
        /// Per-beam display multipliers parsed from the multiplier combos; values are multiplied
        /// before plotting and grid labels are divided back by them.
        /// </summary>
        protected double _multiplier_1 = 1.0;
        protected double _multiplier_2 = 1.0;
        /// <summary>
        /// Beam visibility switches mirrored from checkBox_on_1 and checkBox_on_2.
        /// </summary>
        protected bool _beam_on_1 = false;
        protected bool _beam_on_2 = false;


        /// <summary>
        /// Sampling timer; its Elapsed handler does acquisition and triggers the throttled redraw.
        /// </summary>
        protected HighResolutionTimer _timer;
        private System.ComponentModel.IContainer components;
        protected NumericUpDown numericUpDown_ms;
        protected Label label_ms;
        protected CheckBox checkBox_stop;
        protected CheckBox checkBox_autoscale;
        protected Label label_drive;
        private ComboBox comboBox_drive_1;
        private ComboBox comboBox_signal_1;
        protected Label label_signal;
        private Button button_draw;
        private Button button_autoscale;
        private ComboBox comboBox_time_s;
        protected Label label_time_sec;
        protected Label label_gui;
        private ComboBox comboBox_gui;
        private ComboBox comboBox_signal_2;
        protected Label label_signal_2;
        private ComboBox comboBox_drive_2;
        protected Label label_drive_2;
        protected Label label_beam_1;
        protected Label label_beam_2;
        protected Label label_color;
        private Button button_color;
        private Button button_color_2;
        protected Label label_color_2;
        private ComboBox comboBox_mul_1;
        protected Label label_mul;
        private ComboBox comboBox_mul_2;
        protected Label label_mul_2;
        protected CheckBox checkBox_on_1;
        protected CheckBox checkBox_on_2;

        /// <summary>
        /// Builds drawing resources and designer controls, then seeds every setting from the
        /// control defaults. Several steps depend on the order: pens must exist before button
        /// colours are read from them, and combo selections fire handlers that use fields
        /// initialised earlier.
        /// </summary>
        public LabOscControl()
        {
            _dbg_reg_1_data = new DRIVE_REG_INFO_DATA_T();
            _dbg_reg_2_data = new DRIVE_REG_INFO_DATA_T();
            _dbg_data = new AllDbgData_t();
            // The timer is created with a zero interval; the real period is applied from
            // numericUpDown_ms further down.
            _timer = new HighResolutionTimer((float)(_period_ms));
			_osc_data = new NcDriverAllDrivesOscData();
			_alldmd = new NcDriverAllDrivesMotData();
            _points_list = new List<TimedPoint>();
            // Must run before InitializeComponent and the colour-button setup because
            // _pen_signal_1 and _pen_signal_2 are read from it below.
            CreateGraph();
			InitializeComponent();
			// Index 4 selects "15" from the designer list; this also fires
			// comboBox_time_s_SelectedIndexChanged, so the explicit call below repeats the same
			// update.
			comboBox_time_s.SelectedIndex = 4;
            _beam_on_1 = checkBox_on_1.Checked;
            _beam_on_2 = checkBox_on_2.Checked;
            // Sets _time_len_ms from the combo text; with "15" it becomes 15000 ms.
            SetMaxTimeFromCombo();
			// Index 0 selects "25", so redraws are throttled to every 25 ms of accumulated timer
			// interval.
			comboBox_gui.SelectedIndex = 0;
            SetGuiTimeFromCombo();
            // Lays out controls and creates the bitmap; the point list is still empty, so the
            // redraw it causes only draws the placeholder text and never touches _zoom_series yet.
            ReallocateControls();
            _zoom_series = new DoubleSeries();
            _zoom_series.AddItem(1.0);
            _zoom_series.AddItem(2.0);
            _zoom_series.AddItem(5.0);
            // The designer default of 25 gives a 25 ms sampling period.
            _period_ms = (ushort)(numericUpDown_ms.Value);
            _timer.Interval = (float)(_period_ms);
            _is_stopped = checkBox_stop.Checked;
            // Signal combos are filled in enum order, and the SelectedIndexChanged handlers cast
            // the selected index straight back to LabOscSignalType, so positions must line up with
            // enum values counted from 0.
            foreach (LabOscSignalType s in Enum.GetValues(typeof(LabOscSignalType)))
            {
                comboBox_signal_1.Items.Add(EnumUtilities.GetDescription(s));
                comboBox_signal_2.Items.Add(EnumUtilities.GetDescription(s));
            }
            // Defaults put the first enum value on beam 1 and the second on beam 2.
            comboBox_signal_1.SelectedIndex = 0;
            comboBox_signal_2.SelectedIndex = 1;

            // The designer does not wire MouseWheel, so the zoom handler is attached here.
            button_draw.MouseWheel += button_draw_MouseWheel;
            _autoscale_mode = checkBox_autoscale.Checked;

            button_color.ForeColor = _pen_signal_1.Color;
            button_color_2.ForeColor = _pen_signal_2.Color;
            // Fills both multiplier combos with descending values, starting at 1000 and stepping
            // down through the zoom series until the value is no longer above 0.00007; q ends up
            // as the combo index of the entry "1", or -1 if none was produced.
            double d = 1000.0;
            string s1 = "";
            int q = -1;
            while (d > 0.00007)
            {
                // Invariant culture makes 1.0 format as "1", which the IndexOf lookup relies on,
                // and keeps the decimal point independent of the system locale.
                s1 = d.ToString("G", System.Globalization.CultureInfo.InvariantCulture);
                
                comboBox_mul_1.Items.Add(s1);
                comboBox_mul_2.Items.Add(s1);

                q = comboBox_mul_1.Items.IndexOf("1");
                d = _zoom_series.GetPrevValue(d);
            }
            
            {
                // Both beams start at a multiplier of 1 when it exists, otherwise at the first
                // (largest) entry.
                if (q >= 0)
                {
                    comboBox_mul_1.SelectedIndex = q;
                    comboBox_mul_2.SelectedIndex = q;
                }
                else
                {
                    comboBox_mul_1.SelectedIndex = 0;
                    comboBox_mul_2.SelectedIndex = 0;
                }
            }
            // Both combos hold the same index at this point, so beam 2 copies beam 1's parsed
            // multiplier instead of parsing again.
            BaseInvariantDataParser.TryParseDouble(comboBox_mul_1.Text, out _multiplier_1);
            _multiplier_2 = _multiplier_1;

            // Subscribed last so that no tick can run before the lists, series and multipliers are
            // ready.
            _timer.Elapsed += _timer_Elapsed;
        }
        
        /// <summary>
        /// Each tick appends one sample, unless sampling is paused, then counts elapsed interval
        /// toward the redraw throttle. With a 25 ms interval and a 500 ms redraw period, trimming
        /// and redrawing happen every 20 ticks.
        /// </summary>
        private void _timer_Elapsed(object sender, HighResolutionTimerElapsedEventArgs e)
        {
            if (_is_stopped)
                return;

            if (_test_mode)
            {
                AddTestData();
            }
            else
            {
                // Outside test mode nothing is sampled while neither beam has a drive selected;
                // the redraw counter does not advance either.
                if (_active_drive_number_1 == 0 && _active_drive_number_2 == 0)
                    return;
                AddData();
            }

            {
                // The interval is truncated to whole milliseconds before it is added to the
                // counter.
                _invalidate_ms_counter += (int)(_timer.Interval);
                if (_invalidate_ms_counter >= _invalidate_period_ms)
                {
                    _invalidate_ms_counter = 0;
                    UpdateList();
                    button_draw.Invalidate();
                }
            }
        }
        
        /// <summary>
        /// Switching test mode on starts the timer so synthetic data flows without a server;
        /// switching it off leaves the timer state unchanged.
        /// </summary>
        public bool TestMode
        {
            get { return _test_mode; }
            set 
            {
                _test_mode = value;
                if (value)
                    StartTimer();
            }
        }

        /// <summary>
        /// Creates fonts, pens and brushes used for drawing; both signal brushes take the colour of
        /// their pens so legend squares match the traces.
        /// </summary>
        protected virtual void CreateGraph()
        {
            try
            {
                _coords_font = new Font("Arial", 10);
                _coords_brush = new SolidBrush(Color.Cyan);
                _coords_pen = new Pen(Color.DarkGray, 1);
                _msg_font = new Font("Arial", 8);
                _msg_brush = new SolidBrush(Color.Red);
                _focused_framePen = new Pen(Color.Cyan, 1);
                _pen_signal_1 = new Pen(Color.SpringGreen, 1);
                _pen_signal_2 = new Pen(Color.LightCyan, 1);
                _brush_signal_1 = new SolidBrush(_pen_signal_1.Color);
                _brush_signal_2 = new SolidBrush(_pen_signal_2.Color);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Releases every GDI resource, the zoom series and the bitmap; it runs from Dispose after
        /// the base class has disposed.
        /// </summary>
        protected virtual void DestroyGraph()
        {
			LabObjUtilites.Destroy(ref _zoom_series);
            LabObjUtilites.Destroy(ref _draw_bmp);
            LabObjUtilites.Destroy(ref _draw_gr);
			LabObjUtilites.Destroy(ref _coords_font);
            LabObjUtilites.Destroy(ref _coords_brush);
            LabObjUtilites.Destroy(ref _coords_pen);
            LabObjUtilites.Destroy(ref _msg_font);
            LabObjUtilites.Destroy(ref _msg_brush);
            LabObjUtilites.Destroy(ref _focused_framePen);
            LabObjUtilites.Destroy(ref _pen_signal_1);
            LabObjUtilites.Destroy(ref _pen_signal_2);
            LabObjUtilites.Destroy(ref _brush_signal_1);
            LabObjUtilites.Destroy(ref _brush_signal_2);

        }

        /// <summary>
        /// Arranges the settings controls as label/control pairs in two columns, one 20 px row per
        /// pair, and gives the rest of the client area to the plot. Overrides the designer
        /// positions each time the base class asks for a relayout.
        /// </summary>
        protected override void ReallocateControls()
        {
            int client_width = ClientSize.Width;
            int client_height = ClientSize.Height;
            int height = 20;
            
            // For a very short client area the row height shrinks to a quarter of it; a 40 px tall
            // client gives 10 px rows.
            if (client_height < 3 * height)
            {
                height = client_height / 4;
            }

            int width = 80;
            
            // Same rule for width: a 200 px wide client gives 50 px columns instead of 80.
            if (client_width < 3 * width)
            {
                width = client_width / 4;
            }
            int y = 0;
            int x = 0;
			try
            {
				checkBox_stop.SetBounds(x, y, width, height, BoundsSpecified.All);
                y += height;

                label_beam_1.SetBounds(x, y, width, height, BoundsSpecified.All);
                x += width;
                checkBox_on_1.SetBounds(x, y, width, height, BoundsSpecified.All);
                y += height;

                x = 0;
                label_drive.SetBounds(x, y, width, height, BoundsSpecified.All);
                x += width;
		        comboBox_drive_1.SetBounds(x, y, width, height, BoundsSpecified.All);
                y += height;

                x = 0;
                label_signal.SetBounds(x, y, width, height, BoundsSpecified.All);
                x += width;
                comboBox_signal_1.SetBounds(x, y, width, height, BoundsSpecified.All);
                y += height;

                x = 0;
                label_mul.SetBounds(x, y, width, height, BoundsSpecified.All);
                x += width;
                comboBox_mul_1.SetBounds(x, y, width, height, BoundsSpecified.All);
                y += height;

                x = 0;
                label_color.SetBounds(x, y, width, height, BoundsSpecified.All);
                x += width;
                button_color.SetBounds(x, y, width, height, BoundsSpecified.All);
                y += height;

                x = 0;
                label_beam_2.SetBounds(x, y, width, height, BoundsSpecified.All);
                x += width;
                checkBox_on_2.SetBounds(x, y, width, height, BoundsSpecified.All);
                y += height;

                x = 0;
                label_drive_2.SetBounds(x, y, width, height, BoundsSpecified.All);
                x += width;
                comboBox_drive_2.SetBounds(x, y, width, height, BoundsSpecified.All);
                y += height;

                x = 0;
                label_signal_2.SetBounds(x, y, width, height, BoundsSpecified.All);
                x += width;
                comboBox_signal_2.SetBounds(x, y, width, height, BoundsSpecified.All);
                y += height;

                x = 0;
                label_mul_2.SetBounds(x, y, width, height, BoundsSpecified.All);
                x += width;
                comboBox_mul_2.SetBounds(x, y, width, height, BoundsSpecified.All);
                y += height;

                x = 0;
                label_color_2.SetBounds(x, y, width, height, BoundsSpecified.All);
                x += width;
                button_color_2.SetBounds(x, y, width, height, BoundsSpecified.All);
                y += height;

                x = 0;
                checkBox_autoscale.SetBounds(x, y, width, height, BoundsSpecified.All);
                x += width;
                button_autoscale.SetBounds(x, y, width, height, BoundsSpecified.All);
                y += height;

                x = 0;
				label_time_sec.SetBounds(x, y, width, height, BoundsSpecified.All);
                x += width;
				comboBox_time_s.SetBounds(x, y, width, height, BoundsSpecified.All);
                y += height;
                
				x = 0;
				label_gui.SetBounds(x, y, width, height, BoundsSpecified.All);
                x += width;
				comboBox_gui.SetBounds(x, y, width, height, BoundsSpecified.All);
                y += height;

                x = 0;
				label_ms.SetBounds(x, y, width, height, BoundsSpecified.All);
                x += width;
                numericUpDown_ms.SetBounds(x, y, width, height, BoundsSpecified.All);

				// The plot fills everything right of the two columns; with an 80 px column width
				// and a 551 px client it starts at x = 160 and is 391 px wide.
				button_draw.SetBounds(width * 2, 0, client_width - width * 2, client_height);
				// The bitmap must match the new plot size, otherwise the drawn image would be
				// clipped or leave uncovered area.
				ReCreateBitmap(client_width - width * 2, client_height);

                RedrawContent();
				button_draw.Invalidate();
			}
            catch
            {
			}

            // Repaints the whole control even when a layout step threw and was swallowed.
            this.Invalidate();
        }

		/// <summary>
		/// Replaces the drawing surface with a new 32-bit ARGB bitmap of the given size and a
		/// Graphics bound to it; if creation throws, for example with a zero or negative size, both
		/// fields stay null and later redraws return early.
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
				if (_draw_bmp == null)
					return;
			}
			catch
			{
				return;
			}
			// Only reached when the bitmap was created, so _draw_gr is never bound to a null
			// image.
			_draw_gr = Graphics.FromImage(_draw_bmp);
		}
	
        /// <summary>
        /// Runs base initialization, subscribes to connection changes and then runs SafeInitControl
        /// on the UI thread, since it fills combo boxes.
        /// </summary>
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            ErrorCodes retValue = base.InitControl(server, activate);
            if (retValue != 0) return retValue;
            if (_Server != null)
            {
                // Lets the control stop sampling whenever the server leaves the Connected state.
                _Server.ChangeConnectState += new OnChangeConnectState(_Server_ChangeConnectState);
            }
            if (this.InvokeRequired)
            {
                DlgVoid d = new DlgVoid(SafeInitControl);
                if (d != null)
                    this.BeginInvoke(d);
            }
            else
            {
                SafeInitControl();
            }
            return (0);
        }

        /// <summary>
        /// Fills the drive combos from the server's enabled drives, selects the first real drive on
        /// both beams, restores saved settings and starts sampling. Does nothing unless the server
        /// is connected and has at least one drive.
        /// </summary>
        protected virtual void SafeInitControl()
        {
            if (_Server == null || _Server.ConnectState != ConnectStates.Connected ||
                _Server.DrivesList == null || _Server.DrivesList.GetCount() <= 0)
                return;

            // Only the first drive combo is cleared here; the second one keeps whatever items it
            // already holds.
            comboBox_drive_1.Items.Clear();
            int i = 0;
            try
            {
                // Item "0" always comes first and stands for "no drive"; enabled drives follow as
                // Index + 1, so drive Index 2 appears as "3".
                comboBox_drive_1.Items.Add(i.ToString());
                comboBox_drive_2.Items.Add(i.ToString());
                foreach (AbstractDrive drive in _Server.DrivesList)
                {
                    if (drive.IsEnabled)
                    {
                        i = drive.Index + 1;
                        comboBox_drive_1.Items.Add(i.ToString());
                        comboBox_drive_2.Items.Add(i.ToString());
                    }
                }

                _cur_drive_1 = null;
                i = 0;
                _active_drive_number_1 = 0;
                // Index 1 selects the first enabled drive listed after the "0" entry.
                if (comboBox_drive_1.Items.Count <= 0)
                {
                    comboBox_drive_1.SelectedIndex = 0;
                }
                else
                {
                    comboBox_drive_1.SelectedIndex = 1;
                }

                if (comboBox_drive_2.Items.Count <= 0)
                {
                    comboBox_drive_2.SelectedIndex = 0;
                }
                else
                {
                    comboBox_drive_2.SelectedIndex = 1;
                }

                // Resolves the selected text back to a drive: 0 leaves the beam without a drive, n
                // picks DrivesList entry n - 1.
                if (int.TryParse(comboBox_drive_1.SelectedItem.ToString(), out i))
                {
                    _active_drive_number_1 = (ushort)i;
                    if (i > 0)
                        _cur_drive_1 = _Server.DrivesList.GetAt(i - 1);
                    else
                        _cur_drive_1 = null;
                }
                else
                {
                    _cur_drive_1 = null;
                }

                if (int.TryParse(comboBox_drive_2.SelectedItem.ToString(), out i))
                {
                    _active_drive_number_2 = (ushort)i;
                    if (i > 0)
                        _cur_drive_2 = _Server.DrivesList.GetAt(i - 1);
                    else
                        _cur_drive_2 = null;
                }
                else
                {
                    _cur_drive_2 = null;
                }
            }
            catch
            {
            }

            // Loading settings may change combo selections, and their handlers reset data and
            // drives before the timer starts.
            InternalControlSettings(true);
            StartTimer();
        }


        /// <summary>
        /// Only disconnection is acted on; reconnecting does not restart the timer here.
        /// </summary>
        private void _Server_ChangeConnectState(object sender, ChangeConnectStateArgs args)
        {
            if (args.state != ConnectStates.Connected)
                StopTimer();
        }

        /// <summary>
        /// Saves (load = false) or restores (load = true) the combo indexes and beam switches in an
        /// XML file next to the application. Indexes are stored rather than texts, so restoring
        /// assumes the combos hold the same item lists as when they were saved.
        /// </summary>
        protected void InternalControlSettings(bool load)
        {
            string app_dir = "";
            string xml_path = "";
            if (!LabFileUtilities.GetAppDir(out app_dir))
                return;
            // The file lives in the application directory; if the directory cannot be determined,
            // nothing is saved or loaded.
            xml_path = app_dir + "\\osc_settings.osc";
            System.Xml.XmlDocument document = null;
            System.Xml.XmlElement docElem = null, chanElem = null;
            string str = "";
            int dr1 = 0;
            int dr2 = 0;
            int sig1 = 0;
            int sig2 = 0;
            int mul1 = 0;
            int mul2 = 0;
            bool show1 = false;
            bool show2 = false;
            try
            {
                document = new System.Xml.XmlDocument();
                if (!load)
                {
                    // Each save builds a fresh document with a single Settings element,
                    // overwriting any previous file.
                    document.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><CircleDiagram></CircleDiagram>");
                    docElem = document.DocumentElement;
                    chanElem = XmlUtils.AddChildElement(document, docElem, "Settings");

                    // A combo with no selection stores -1, which the loader then skips.
                    dr1 = comboBox_drive_1.SelectedIndex;
                    dr2 = comboBox_drive_2.SelectedIndex;
                    sig1 = comboBox_signal_1.SelectedIndex;
                    sig2 = comboBox_signal_2.SelectedIndex;
                    mul1 = comboBox_mul_1.SelectedIndex;
                    mul2 = comboBox_mul_2.SelectedIndex;
                    show1 = checkBox_on_1.Checked;
                    show2 = checkBox_on_2.Checked;

                    chanElem.SetAttribute("Dr1", dr1.ToString());
                    chanElem.SetAttribute("Dr2", dr2.ToString());
                    chanElem.SetAttribute("Sign1", sig1.ToString());
                    chanElem.SetAttribute("Sign2", sig2.ToString());
                    chanElem.SetAttribute("Mul1", mul1.ToString());
                    chanElem.SetAttribute("Mul2", mul2.ToString());
                    chanElem.SetAttribute("Show1", show1.ToString());
                    chanElem.SetAttribute("Show2", show2.ToString());

                    document.Save(xml_path);
                }
                else
                {

                    // With no saved file the defaults set by the constructor and SafeInitControl
                    // stay in effect.
                    if (!System.IO.File.Exists(xml_path))
                        return;
                    document.Load(xml_path);
                    docElem = document.DocumentElement;
                    chanElem = XmlUtils.FindChildElement(docElem, "Settings");
                    if (chanElem == null)
                        return;

                    // Missing or empty attributes keep the zero or false defaults; a malformed
                    // number throws, and the catch below abandons the remaining settings.
                    str = XmlUtils.GetAttributeValue(chanElem, "Dr1") as string;
                    if (!String.IsNullOrEmpty(str))
                        dr1 = Int32.Parse(str);
                    str = XmlUtils.GetAttributeValue(chanElem, "Dr2") as string;
                    if (!String.IsNullOrEmpty(str))
                        dr2 = Int32.Parse(str);
                    str = XmlUtils.GetAttributeValue(chanElem, "Sign1") as string;
                    if (!String.IsNullOrEmpty(str))
                        sig1 = Int32.Parse(str);
                    str = XmlUtils.GetAttributeValue(chanElem, "Sign2") as string;
                    if (!String.IsNullOrEmpty(str))
                        sig2 = Int32.Parse(str);
                    str = XmlUtils.GetAttributeValue(chanElem, "Mul1") as string;
                    if (!String.IsNullOrEmpty(str))
                        mul1 = Int32.Parse(str);
                    str = XmlUtils.GetAttributeValue(chanElem, "Mul2") as string;
                    if (!String.IsNullOrEmpty(str))
                        mul2 = Int32.Parse(str);

                    str = XmlUtils.GetAttributeValue(chanElem, "Show1") as string;
                    if (!String.IsNullOrEmpty(str))
                        show1 = Boolean.Parse(str);
                    str = XmlUtils.GetAttributeValue(chanElem, "Show2") as string;
                    if (!String.IsNullOrEmpty(str))
                        show2 = Boolean.Parse(str);


                    // Switches are applied first; each assignment raises its CheckedChanged
                    // handler and redraws.
                    checkBox_on_1.Checked = show1;
                    checkBox_on_2.Checked = show2;
                    // Setting SelectedIndex fires the matching handler, so drives, signal types
                    // and multipliers are refreshed and the point list is cleared; an index past
                    // the end of the item list throws into the catch.
                    if (dr1 >= 0)
                    {
                        comboBox_drive_1.SelectedIndex = dr1;
                    }

                    if (dr2 >= 0)
                    {
                        comboBox_drive_2.SelectedIndex = dr2;
                    }

                    if (sig1 >= 0)
                    {
                        comboBox_signal_1.SelectedIndex = sig1;
                    }

                    if (sig2 >= 0)
                    {
                        comboBox_signal_2.SelectedIndex = sig2;
                    }

                    if (mul1 >= 0)
                    {
                        comboBox_mul_1.SelectedIndex = mul1;
                    }

                    if (mul2 >= 0)
                    {
                        comboBox_mul_2.SelectedIndex = mul2;
                    }

                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Stops sampling, detaches from connection events and saves the current settings in that
        /// order.
        /// </summary>
        protected override void InternalDestroyControl()
        {
            StopTimer();
            if (_Server != null)
            {
                _Server.ChangeConnectState -= new OnChangeConnectState(_Server_ChangeConnectState);
            }
            InternalControlSettings(false);
        }

        /// <summary>
        /// Timer start and stop go through the UI thread because they also clear data and redraw.
        /// </summary>
        protected virtual void StartTimer()
        {
            if (this.InvokeRequired)
            {
                DlgVoid d = new DlgVoid(InternalStartTimer);
                if (d != null)
                    this.BeginInvoke(d);
            }
            else
            {
                InternalStartTimer();
            }

        }
        
        /// <summary>
        /// A second start while already running is ignored, so repeated calls do not clear
        /// collected data.
        /// </summary>
        protected virtual void InternalStartTimer()
        {
            if (_timer.IsRunning)
                return;
            _timer.Start();
            // Each start begins a new trace with an empty list and a zero base time.
            ClearData();
            RedrawContent();
            button_draw.Invalidate();
        }

        protected virtual void StopTimer()
        {
            if (this.InvokeRequired)
            {
                DlgVoid d = new DlgVoid(InternalStopTimer);
                if (d != null)
                    this.BeginInvoke(d);
            }
            else
            {
                InternalStopTimer();
            }
        }

        /// <summary>
        /// Stops the timer and redraws the last trace; the stop is skipped when the timer is not
        /// running.
        /// </summary>
        protected virtual void InternalStopTimer()
        {
            _cur_drive_1 = null;
            
            if (!_timer.IsRunning)
                return;
            _timer.Stop(true);
            RedrawContent();
            button_draw.Invalidate();
        }
        
        /// <summary>
        /// The designer limits this control to 1..1000, so the cast to ushort cannot overflow.
        /// </summary>
        private void numericUpDown_ms_ValueChanged(object sender, EventArgs e)
        {
            _period_ms = (ushort)(numericUpDown_ms.Value);
            _timer.Interval = (float)(_period_ms);
        }

        /// <summary>
        /// Resuming from pause clears old points so the trace restarts at time 0 instead of
        /// bridging the gap.
        /// </summary>
        private void checkBox_stop_CheckedChanged(object sender, EventArgs e)
        {
            _is_stopped = checkBox_stop.Checked;
            if (!_is_stopped)
                ClearData();
        }

        private void checkBox_autoscale_CheckedChanged(object sender, EventArgs e)
        {
            _autoscale_mode = checkBox_autoscale.Checked;
        }

        /// <summary>
        /// Generates a synthetic sample from the system tick count: beam 1 is sine and beam 2 is
        /// cosine of the fractional second, giving one full period per second.
        /// </summary>
        protected void AddTestData()
        {
            int time_val = System.Environment.TickCount;
            double dx = (double)time_val / 1000.0;
            // At a TickCount of 12250 ms, dx is 12.25 and phi is 0.25 × 2π, so the values are sin
            // = 1 and cos ≈ 0.
            double phi = (dx - Math.Truncate(dx)) * 2.0 * Math.PI;
            double sin_val = Math.Sin(phi);
            double cos_val = Math.Cos(phi);

            double d_value_1 = sin_val;
            double d_value_2 = cos_val;
            // Milliseconds are converted to microseconds to match the timestamps used for server
            // data.
            ulong rel_time_mks_ulong = (ulong)(time_val) * 1000; 
            // The first sample after a clear sets the base time, so its own relative time is 0.
            if (_points_list.Count == 0)
            {
                _first_time_mks = rel_time_mks_ulong;
            }

            TimedPoint tp = new TimedPoint();
            tp.d_value_1 = d_value_1;
            tp.d_value_2 = d_value_2;
            tp.rel_time_mks = rel_time_mks_ulong - _first_time_mks;
            try
            {
                // Locked because drawing and trimming iterate the same list from the UI thread.
                lock (_points_list)
                {
                    _points_list.Add(tp);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Resolves the newly selected beam 1 drive and clears the trace so samples from different
        /// drives are never mixed.
        /// </summary>
        private void comboBox_drive_SelectedIndexChanged(object sender, EventArgs e)
        {
            int i = 0;
            try
            {
                // A non-numeric or missing selection resets the beam to "no drive"; a null
                // SelectedItem throws into the catch, leaving the previous drive in place.
                if (int.TryParse(comboBox_drive_1.SelectedItem.ToString(), out i))
                {
                    _active_drive_number_1 = (ushort)i;
                    if (i > 0)
                        _cur_drive_1 = _Server.DrivesList.GetAt(i - 1);
                    else
                        _cur_drive_1 = null;
                }
                else
                {
                    _cur_drive_1 = null;
                    _active_drive_number_1 = 0;

                }
            }
            catch
            {
            }
            ClearData();
        }

        /// <summary>
        /// Relies on the combo positions matching LabOscSignalType values, as filled in the
        /// constructor; clearing afterwards avoids drawing two different signals as one trace.
        /// </summary>
        private void comboBox_signal_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                _signal_type_1 = (LabOscSignalType)comboBox_signal_1.SelectedIndex;
            }
            catch
            {
            }
            ClearData();
        }

        private void comboBox_drive_2_SelectedIndexChanged(object sender, EventArgs e)
        {
            int i = 0;
            try
            {
                if (int.TryParse(comboBox_drive_2.SelectedItem.ToString(), out i))
                {
                    _active_drive_number_2 = (ushort)i;
                    if (i > 0)
                        _cur_drive_2 = _Server.DrivesList.GetAt(i - 1);
                    else
                        _cur_drive_2 = null;
                }
                else
                {
                    _cur_drive_2 = null;
                    _active_drive_number_2 = 0;

                }
            }
            catch
            {
            }
            ClearData();
        }

        private void comboBox_signal_2_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                _signal_type_2 = (LabOscSignalType)comboBox_signal_2.SelectedIndex;
            }
            catch
            {

            }

            ClearData();
        }

        /// <summary>
        /// Signals taken from the bulk oscilloscope block of all drives, fetched through
        /// DriverGetDrivesOscData.
        /// </summary>
        protected virtual bool IsOscDataSignal(LabOscSignalType st)
        {
            switch (st)
            {
                case LabOscSignalType.CmdPos:
                case LabOscSignalType.CurPos:
                case LabOscSignalType.EncPos:
                case LabOscSignalType.CmdVel:
                case LabOscSignalType.CurVel:
                case LabOscSignalType.CurCalcVel:
                case LabOscSignalType.CmdAcc:
                case LabOscSignalType.RegOut:
                case LabOscSignalType.CurTorq:
                case LabOscSignalType.CmdTorq:
                case LabOscSignalType.RegTorq:
                case LabOscSignalType.Comp_CurPos_CmdPos:
                case LabOscSignalType.Comp_EncPos_CmdPos:
                case LabOscSignalType.Comp_CurPos_EncPos:
                case LabOscSignalType.Comp_CurVel_CmdVel:
                case LabOscSignalType.Comp_RegVel_CmdVel:
                case LabOscSignalType.Comp_CalcVel_CmdVel:

                    return (true);
                default:
                    break;
            }
            return (false);
        }

        /// <summary>
        /// Signals taken from the per-drive motion-check block, fetched through
        /// DriverGetDrivesMotData.
        /// </summary>
        protected virtual bool IsCheckMotionSignal(LabOscSignalType st)
        {
            switch (st)
            {
                case LabOscSignalType.CheckPosDeviation:
                case LabOscSignalType.CheckVelDeviation:
                case LabOscSignalType.CheckTorq:
                case LabOscSignalType.ResSign_1:
                case LabOscSignalType.ResSign_2:
                case LabOscSignalType.DrAct:
                case LabOscSignalType.DrEn:
                case LabOscSignalType.DrPowOn:
                case LabOscSignalType.DrRdy:
                case LabOscSignalType.DrErr:
                    return (true);
                default:
                    break;
            }
            return (false);
        }

        /// <summary>
        /// Register signals read per drive with GetDrvRegInfo for the drive selected on that beam.
        /// </summary>
        protected virtual bool IsDbgRegSignal(LabOscSignalType st)
        {
            switch (st)
            {
                case LabOscSignalType.DbgReg_1:
                case LabOscSignalType.DbgReg_2:
                case LabOscSignalType.DbgReg_3:
                case LabOscSignalType.DbgReg_4:
                case LabOscSignalType.DbgReg_5:
                case LabOscSignalType.DbgReg_6:
                case LabOscSignalType.DbgReg_7:
                case LabOscSignalType.DbgReg_8:
                case LabOscSignalType.DbgReg_9:
                case LabOscSignalType.DbgReg_10:
                case LabOscSignalType.DbgReg_11:
                case LabOscSignalType.DbgReg_12:
                case LabOscSignalType.DbgReg_13:
                case LabOscSignalType.DbgReg_14:
                case LabOscSignalType.DbgReg_15:
                case LabOscSignalType.DbgReg_16:
                    return (true);
                default:
                    break;
            }
            return (false);
        }

        /// <summary>
        /// Controller-wide debug signals that do not depend on a selected drive; they come from
        /// GetAllDebugData.
        /// </summary>
        protected virtual bool IsDbgSignal(LabOscSignalType st)
        {
            switch (st)
            {
                case LabOscSignalType.DbgTickTime:
                case LabOscSignalType.DbgWorkTime:
                case LabOscSignalType.DbgSig1:
                case LabOscSignalType.DbgSig2:
                case LabOscSignalType.DbgSig3:
                case LabOscSignalType.DbgSig4:
                case LabOscSignalType.DbgSig5:
                case LabOscSignalType.DbgSig6:
                case LabOscSignalType.DbgSig7:
                case LabOscSignalType.DbgSig8:
                case LabOscSignalType.DbgSig9:
                case LabOscSignalType.DbgSig10:
                case LabOscSignalType.SoftPlcTickTime:
                case LabOscSignalType.SoftPlcWorkTime:
                case LabOscSignalType.SoftPlcIoReadTime:
                case LabOscSignalType.SoftPlcIoWriteTime:
                case LabOscSignalType.SoftPlcSig1:
                case LabOscSignalType.SoftPlcSig2:
                case LabOscSignalType.SoftPlcSig3:
                case LabOscSignalType.SoftPlcSig4:
                case LabOscSignalType.SoftPlcSig5:
                case LabOscSignalType.SoftPlcSig6:
                case LabOscSignalType.SoftPlcSig7:
                case LabOscSignalType.SoftPlcSig8:
                case LabOscSignalType.NcTickTime:
                case LabOscSignalType.NcWorkTime:
                case LabOscSignalType.NcSig1:
                case LabOscSignalType.NcSig2:
                case LabOscSignalType.NcSig3:
                case LabOscSignalType.NcSig4:
                case LabOscSignalType.NcSig5:
                case LabOscSignalType.NcSig6:
                    return (true);
                default:
                    break;
            }
            return (false);
        }

        /// <summary>
        /// Maps one drive status flag to 1 or 0 so it can be plotted as a step trace.
        /// </summary>
        protected virtual double GetDriveStatusValue(DriveStatusFlags flag, ushort drive_status)
        {
            if (NcUtilities.HasDriveStatusFlag(flag, drive_status))
                return (1);
            else
                return (0);
        }

        /// <summary>
        /// Converts the raw buffered data of one drive into a plotted value for the chosen signal
        /// type; a null drive gives 0. The buffers must have been refreshed by GetCurSignalData
        /// beforehand, otherwise the previous sample's values are returned.
        /// </summary>
        protected virtual double GetDriveSignalValue(AbstractDrive drive, LabOscSignalType st, DRIVE_REG_INFO_DATA_T dbg_reg_data)
        {
            if (drive == null)
                return (0);
            try
            {
                // Both blocks are looked up by the drive's Index; only the one that matches the
                // signal type holds fresh data for this sample.
                NcDriverDriveOscData data = _osc_data.GetOscData(drive.Index);
                NcDriverDriveMotionData mot_data = _alldmd.GetOscData(drive.Index);
                switch (st)
                {
                    case LabOscSignalType.CmdPos:
                        // Positions, velocities and accelerations are raw counts scaled by the
                        // drive's discrete step factor for that quantity.
                        return (drive.PosDiscr * data.CmdPos);
                    case LabOscSignalType.CurPos:
                        return (drive.PosDiscr * data.CurPos);
                    case LabOscSignalType.EncPos:
                        return (drive.PosDiscr * data.EncPos);
                    case LabOscSignalType.CmdVel:
                        return (drive.VelDiscr * data.CmdVel);
                    case LabOscSignalType.CurVel:
                        return (drive.VelDiscr * data.CurVel);
                    case LabOscSignalType.CurCalcVel:
                        return (drive.VelDiscr * data.CurCalcVel);
                    case LabOscSignalType.CmdAcc:
                        return (drive.AccDiscr * data.CmdAcc);
                    case LabOscSignalType.RegOut:
                        return (drive.VelDiscr * data.CmdRegVel);
                    case LabOscSignalType.CurTorq:
                        // Current torque is divided by 100, while commanded and regulator torque
                        // are returned unscaled.
                        return (data.CurTorq / 100.0);
                    case LabOscSignalType.CmdTorq:
                        return (data.CmdTorq);
                    case LabOscSignalType.RegTorq:
                        return (data.CmdRegTorq);
                    case LabOscSignalType.Comp_CurPos_CmdPos:
                        // The Comp_ signals are differences of two raw values scaled once, so a
                        // current position 5 counts ahead of the command gives 5 × PosDiscr.
                        return (drive.PosDiscr * (data.CurPos - data.CmdPos));
                    case LabOscSignalType.Comp_EncPos_CmdPos:
                        return (drive.PosDiscr * (data.EncPos - data.CmdPos));
                    case LabOscSignalType.Comp_CurPos_EncPos:
                        return (drive.PosDiscr * (data.CurPos - data.EncPos));
                    case LabOscSignalType.Comp_CurVel_CmdVel:
                        return (drive.VelDiscr * (data.CurVel - data.CmdVel));
                    case LabOscSignalType.Comp_RegVel_CmdVel:
                        return (drive.VelDiscr * (data.CmdRegVel - data.CmdVel));
                    case LabOscSignalType.Comp_CalcVel_CmdVel:
                        return (drive.VelDiscr * (data.CurCalcVel - data.CmdVel));
                    case LabOscSignalType.CheckPosDeviation:
                        // Motion-check values are multiplied by 100 before plotting.
                        return (100.0 * mot_data.PosDeviation);
                    case LabOscSignalType.CheckVelDeviation:
                        return (100.0 * mot_data.VelDeviation);
                    case LabOscSignalType.CheckTorq:
                        return (100.0 * mot_data.Torq);
                    case LabOscSignalType.ResSign_1:
                        return (mot_data.DbgSign1);
                    case LabOscSignalType.ResSign_2:
                        return (mot_data.DbgSign2);
                    case LabOscSignalType.DrAct:
                        return (GetDriveStatusValue(DriveStatusFlags.Active, mot_data.DriveStatus));
                    case LabOscSignalType.DrEn:
                        return (GetDriveStatusValue(DriveStatusFlags.Enable, mot_data.DriveStatus));
                    case LabOscSignalType.DrPowOn:
                        return (GetDriveStatusValue(DriveStatusFlags.PowerOn, mot_data.DriveStatus));
                    case LabOscSignalType.DrRdy:
                        return (GetDriveStatusValue(DriveStatusFlags.Ready, mot_data.DriveStatus));
                    case LabOscSignalType.DrErr:
                        return (GetDriveStatusValue(DriveStatusFlags.Error, mot_data.DriveStatus));
                    // Register values come from the buffer passed in, so each beam reads the
                    // registers of its own drive.
                    case LabOscSignalType.DbgReg_1:
                        return (dbg_reg_data.reg_diag_data.sint64_1);
                    case LabOscSignalType.DbgReg_2:
                        return (dbg_reg_data.reg_diag_data.sint64_2);
                    case LabOscSignalType.DbgReg_3:
                        return (dbg_reg_data.reg_diag_data.sint64_3);
                    case LabOscSignalType.DbgReg_4:
                        return (dbg_reg_data.reg_diag_data.sint64_4);
                    case LabOscSignalType.DbgReg_5:
                        return (dbg_reg_data.reg_diag_data.sint64_5);
                    case LabOscSignalType.DbgReg_6:
                        return (dbg_reg_data.reg_diag_data.sint64_6);
                    case LabOscSignalType.DbgReg_7:
                        return (dbg_reg_data.reg_diag_data.sint64_7);
                    case LabOscSignalType.DbgReg_8:
                        return (dbg_reg_data.reg_diag_data.sint64_8);
                    case LabOscSignalType.DbgReg_9:
                        return (dbg_reg_data.reg_diag_data.sint64_9);
                    case LabOscSignalType.DbgReg_10:
                        return (dbg_reg_data.reg_diag_data.sint64_10);
                    case LabOscSignalType.DbgReg_11:
                        return (dbg_reg_data.reg_diag_data.sint64_11);
                    case LabOscSignalType.DbgReg_12:
                        return (dbg_reg_data.reg_diag_data.sint64_12);
                    case LabOscSignalType.DbgReg_13:
                        return (dbg_reg_data.reg_diag_data.sint64_13);
                    case LabOscSignalType.DbgReg_14:
                        return (dbg_reg_data.reg_diag_data.sint64_14);
                    case LabOscSignalType.DbgReg_15:
                        return (dbg_reg_data.reg_diag_data.sint64_15);
                    case LabOscSignalType.DbgReg_16:
                        return (dbg_reg_data.reg_diag_data.sint64_16);

                    default:
                        break;
                }
            }
            catch
            {
            }
            return (0);
        }

        /// <summary>
        /// Fetches only the server data blocks that the two selected signals need, then derives one
        /// value per beam and a timestamp in microseconds. Returns false, and no sample is added,
        /// when the server is not connected or any fetch fails.
        /// </summary>
        protected virtual bool GetCurSignalData(out double data_1, out double data_2, out ulong time_mks)
        {
            data_1 = 0;
            data_2 = 0;
            time_mks = 0;
            if (_Server == null || _Server.ConnectState != ConnectStates.Connected)
                return (false);


            bool get_osc_data_1 = false;
            bool get_alldmd_1 = false;
            bool get_dbg_reg_data_1 = false;
            bool get_dbg_reg_data_2 = false;
            bool get_dbg_data = false;

            // Beam 1 picks at most one block to fetch, according to which category its signal
            // belongs to.
            if (_cur_drive_1 != null)
            {
                if (IsOscDataSignal(_signal_type_1))
                    get_osc_data_1 = true;
                else if (IsCheckMotionSignal(_signal_type_1))
                    get_alldmd_1 = true;
                else if (IsDbgRegSignal(_signal_type_1))
                    get_dbg_reg_data_1 = true;
            }

            if (_cur_drive_2 != null)
            {
                // Beam 2 adds its own block; both drive-block flags serve both beams, while
                // register data for beam 2 is fetched into its own buffer for the second drive's
                // index.
                if (!get_osc_data_1 && IsOscDataSignal(_signal_type_2))
                    get_osc_data_1 = true;
                else if (!get_alldmd_1 && IsCheckMotionSignal(_signal_type_2))
                    get_alldmd_1 = true;
                else if (IsDbgRegSignal(_signal_type_2))
                    get_dbg_reg_data_2 = true;
            }

            // Debug signals need no drive, so they are checked regardless of the drive selections.
            if (IsDbgSignal(_signal_type_1) || IsDbgSignal(_signal_type_2))
                get_dbg_data = true;

            if (get_osc_data_1)
            {
                if (NcUtilities.DriverGetDrivesOscData(_Server, ref _osc_data) != ErrorCodes.NoError)
                    return (false);
            }

            if (get_alldmd_1)
            {
                if (_Server.NcFunctions.DriverGetDrivesMotData(ref _alldmd) != ErrorCodes.NoError)
                    return (false);
            }

            if (get_dbg_reg_data_1)
            {
                if (DrvCommandUtilites.GetDrvRegInfo(_Server.NcFunctions, (ushort)(_cur_drive_1.Index), ref _dbg_reg_1_data) != ErrorCodes.NoError)
                    return (false);
            }

            if (get_dbg_reg_data_2)
            {
                if (DrvCommandUtilites.GetDrvRegInfo(_Server.NcFunctions, (ushort)(_cur_drive_2.Index), ref _dbg_reg_2_data) != ErrorCodes.NoError)
                    return (false);
            }

            // The oscilloscope block carries its own timestamp; otherwise the tick count in
            // milliseconds is converted to microseconds.
            if (get_osc_data_1)
                time_mks = _osc_data.TimeMks;
            else
                time_mks = (ulong)(System.Environment.TickCount) * 1000;


            // When either beam shows a debug signal, both beam values are taken through
            // GetDbgSignalValue.
            if (get_dbg_data)
            {
                if (_Server.NcFunctions.GetAllDebugData(ref _dbg_data) != ErrorCodes.NoError)
                    return (false);
                data_1 = GetDbgSignalValue(_signal_type_1);
                data_2 = GetDbgSignalValue(_signal_type_2);
                return (true);
            }
            else
            {
                data_1 = GetDriveSignalValue(_cur_drive_1, _signal_type_1, _dbg_reg_1_data);
                data_2 = GetDriveSignalValue(_cur_drive_2, _signal_type_2, _dbg_reg_2_data);
                return (true);
            }
        }

        /// <summary>
        /// Picks one field out of the debug block fetched by GetAllDebugData; types not listed, and
        /// a null block, give 0.
        /// </summary>
        protected virtual double GetDbgSignalValue(LabOscSignalType type)
        {
            double ret_val = 0;
            if (_dbg_data == null)
                return (ret_val);


            switch (type)
            {
                case LabOscSignalType.DbgTickTime:
                    ret_val = _dbg_data.drvDbgData.signals.meas_nc_tick;
                    break;
                case LabOscSignalType.DbgWorkTime:
                    ret_val = _dbg_data.drvDbgData.signals.meas_nc_worktime;
                    break;
                case LabOscSignalType.DbgSig1:
                    ret_val = _dbg_data.drvDbgData.signals.signals[0];
                    break;
                case LabOscSignalType.DbgSig2:
                    ret_val = _dbg_data.drvDbgData.signals.signals[1];
                    break;
                case LabOscSignalType.DbgSig3:
                    ret_val = _dbg_data.drvDbgData.signals.signals[2];
                    break;
                case LabOscSignalType.DbgSig4:
                    ret_val = _dbg_data.drvDbgData.signals.signals[3];
                    break;
                case LabOscSignalType.DbgSig5:
                    ret_val = _dbg_data.drvDbgData.signals.signals[4];
                    break;
                case LabOscSignalType.DbgSig6:
                    ret_val = _dbg_data.drvDbgData.signals.signals[5];
                    break;
                case LabOscSignalType.DbgSig7:
                    ret_val = _dbg_data.drvDbgData.signals.signals[6];
                    break;
                case LabOscSignalType.DbgSig8:
                    ret_val = _dbg_data.drvDbgData.signals.signals[7];
                    break;
                case LabOscSignalType.DbgSig9:
                    ret_val = _dbg_data.drvDbgData.signals.signals[8];
                    break;
                case LabOscSignalType.DbgSig10:
                    ret_val = _dbg_data.drvDbgData.signals.signals[9];
                    break;
                case LabOscSignalType.SoftPlcTickTime:
                    ret_val = _dbg_data.softPlcDbgData.signals.tick_mks;
                    break;
                case LabOscSignalType.SoftPlcWorkTime:
                    ret_val = _dbg_data.softPlcDbgData.signals.worktime_mks;
                    break;
                case LabOscSignalType.SoftPlcIoReadTime:
                    ret_val = _dbg_data.softPlcDbgData.signals.io_read_mks;
                    break;
                case LabOscSignalType.SoftPlcIoWriteTime:
                    ret_val = _dbg_data.softPlcDbgData.signals.io_write_mks;
                    break;
                case LabOscSignalType.SoftPlcSig1:
                    ret_val = _dbg_data.softPlcDbgData.signals.signals[0];
                    break;
                case LabOscSignalType.SoftPlcSig2:
                    ret_val = _dbg_data.softPlcDbgData.signals.signals[1];
                    break;
                case LabOscSignalType.SoftPlcSig3:
                    ret_val = _dbg_data.softPlcDbgData.signals.signals[2];
                    break;
                case LabOscSignalType.SoftPlcSig4:
                    ret_val = _dbg_data.softPlcDbgData.signals.signals[3];
                    break;
                case LabOscSignalType.SoftPlcSig5:
                    ret_val = _dbg_data.softPlcDbgData.signals.signals[4];
                    break;
                case LabOscSignalType.SoftPlcSig6:
                    ret_val = _dbg_data.softPlcDbgData.signals.signals[5];
                    break;
                case LabOscSignalType.SoftPlcSig7:
                    ret_val = _dbg_data.softPlcDbgData.signals.signals[6];
                    break;
                case LabOscSignalType.SoftPlcSig8:
                    ret_val = _dbg_data.softPlcDbgData.signals.signals[7];
                    break;
                case LabOscSignalType.NcTickTime:
                    ret_val = _dbg_data.ncDbgData.signals.tick_mks;
                    break;
                case LabOscSignalType.NcWorkTime:
                    ret_val = _dbg_data.ncDbgData.signals.worktime_mks;
                    break;
                case LabOscSignalType.NcSig1:
                    ret_val = _dbg_data.ncDbgData.signals.signals[0];
                    break;
                case LabOscSignalType.NcSig2:
                    ret_val = _dbg_data.ncDbgData.signals.signals[1];
                    break;
                case LabOscSignalType.NcSig3:
                    ret_val = _dbg_data.ncDbgData.signals.signals[2];
                    break;
                case LabOscSignalType.NcSig4:
                    ret_val = _dbg_data.ncDbgData.signals.signals[3];
                    break;
                case LabOscSignalType.NcSig5:
                    ret_val = _dbg_data.ncDbgData.signals.signals[4];
                    break;
                case LabOscSignalType.NcSig6:
                    ret_val = _dbg_data.ncDbgData.signals.signals[5];
                    break;

            }

            return(ret_val);
        }

        /// <summary>
        /// Takes one sample from the server and appends it with a time relative to the first sample
        /// in the list.
        /// </summary>
        protected virtual void AddData()
        {
            if (_points_list == null)
                return;
            double val_1 = 0;
            double val_2 = 0;
            ulong rel_time_mks_ulong = 0;
            //Получаем текущий сигнал
            if (!GetCurSignalData(out val_1, out val_2, out rel_time_mks_ulong))
                return;

            // An empty list means the trace was just cleared, so this sample becomes the time
            // origin.
            if (_points_list.Count == 0)
            {
                _first_time_mks = rel_time_mks_ulong;
            }


            TimedPoint tp = new TimedPoint();
            tp.d_value_1 = val_1;
            tp.d_value_2 = val_2;
            // With a first timestamp of 5,000,000 µs and a current one of 5,040,000 µs, the stored
            // relative time is 40,000 µs.
            tp.rel_time_mks = rel_time_mks_ulong - _first_time_mks;
            try
            {
                lock (_points_list)
                {
                    _points_list.Add(tp);
                }
            }
            catch
            {
            }
        }

        
        /// <summary>
        /// Resets the time origin and drops all samples; the next AddData or AddTestData starts a
        /// new origin.
        /// </summary>
        protected virtual void ClearData()
        {
            _first_time_mks = 0;
            try
            {
                lock (_points_list)
                {
                    _points_list.Clear();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Recomputes each sample's age relative to the newest one and drops samples that are too
        /// old, then redraws. Runs from the timer callback on the redraw throttle and whenever the
        /// time window changes.
        /// </summary>
        protected virtual void UpdateList()
        {
            if (_points_list == null)
            {
                RedrawContent();
                return ;
            }

            lock (_points_list)
            {
                if (_points_list.Count <= 0)
                {
                    RedrawContent();
                    return ;
                }

                // The newest sample sets the age reference, so its rev_time_mks is 0.
                ulong max_time = _points_list.Last().rel_time_mks;

                // Trim limit in microseconds is 90 % of the window: a 15000 ms window gives
                // 13,500,000 µs.
                ulong range_max = ((ulong)(_time_len_ms) * 900);

                int i = 0;
                // Walks from newest to oldest; the first sample whose age reaches the limit is
                // kept, and everything older than it is removed in one RemoveRange call.
                for (i = _points_list.Count - 1; i >= 0; i--)
                {
                    _points_list[i].rev_time_mks = max_time - _points_list[i].rel_time_mks;
                    if (_points_list[i].rev_time_mks >= range_max)
                    {
                        _points_list.RemoveRange(0, i);
                        break;
                    }
                }
            }
            RedrawContent();

        }

        /// <summary>
        /// Redraw entry point that can be called from any thread; off the UI thread it posts the
        /// work through BeginInvoke instead of drawing directly.
        /// </summary>
        public void RedrawContent()
        {
            if (this.InvokeRequired)
            {
                DlgVoid d = new DlgVoid(InternalRedrawContent);
                if (d != null)
                    this.BeginInvoke(d);
            }
            else
            {
                InternalRedrawContent();
            }

        }

        /// <summary>
        /// Draws into the off-screen bitmap, then asks button_draw to repaint from it.
        /// </summary>
        protected void InternalRedrawContent()
        {
            RedrawContent(_draw_gr, _draw_bmp);
            button_draw.Invalidate();
        }

        /// <summary>
        /// Computes the plot rectangle inside the margin, label positions and the horizontal scale
        /// from the bitmap size. For a 400 × 300 bitmap the plot spans x 20..380 and y 20..280, so
        /// width 360 and height 260.
        /// </summary>
        public void SetMainRect(int widthInPix, int heightInPix)
        {
            _pix_left = _oscFrameMargin;
            _pix_top = _oscFrameMargin;
            _pix_right = widthInPix - _oscFrameMargin;
            _pix_bottom = heightInPix - _oscFrameMargin;
            // A bitmap too small for the margins leaves width and height at 0, and the scale
            // fields keep their previous values.
            if (_pix_right <= _pix_left || _pix_bottom <= _pix_top)
            {
                _pix_width = 0;
                _pix_height = 0;
                return;
            }
            _pix_width = _pix_right - _pix_left;
            _pix_height = _pix_bottom - _pix_top;
            // With the default shifts, value labels sit at x = 20 and time labels at y = 280 in
            // the example above.
            _x_CoordScale = _pix_left + (_pix_width) * _oscCoordScalePen_HorRelShift;
            _y_CoordScale = _pix_top + (_pix_height) * _oscCoordScalePen_VertRelShift;
            // 360 px over a 15000 ms window gives 360 / 15,000,000 = 0.000024 px per µs.
            _pix_per_mks = _pix_width / (_time_len_ms * 1000);
        }

        /// <summary>
        /// Age 0 maps to the right edge and an age equal to the window length maps to the left
        /// edge: with the example scale, 15,000,000 µs gives 380 − 360 = 20.
        /// </summary>
        protected float GetXimageFromTime(ulong rev_time_mks)
        {
            return (_pix_right - ((float)(rev_time_mks) * _pix_per_mks));
        }

        /// <summary>
        /// Inverse of GetXimageFromTime; returns 0 when the scale has never been set.
        /// </summary>
        protected ulong GetTimeFromXimage(float pix)
        {
            if (_pix_per_mks == 0)
                return (0);
            return((ulong)((_pix_right - pix) / _pix_per_mks));
        }

        /// <summary>
        /// Value 0 sits at the vertical centre plus the pan offset, and larger values go up; centre
        /// 150, shift 0 and 1 px per unit put value 10 at y = 140.
        /// </summary>
        protected float GetYimageFromValue(double data)
        {
            return ((_pix_top + _pix_bottom) / 2.0f + _pix_y_shift - (float)(data * _pix_per_value));
        }

        /// <summary>
        /// Inverse of GetYimageFromValue; used to find the value range visible between the top and
        /// bottom edges.
        /// </summary>
        protected double GetValueFromYimage(float pix)
        {
            if (_pix_per_value == 0.0)
                return (0);
            return ((((_pix_top + _pix_bottom) / 2.0f  + _pix_y_shift) - pix) / _pix_per_value);
        }

        /// <summary>
        /// Draws each visible beam as a polyline from the newest sample back to the oldest; needs
        /// at least two samples.
        /// </summary>
        protected void DrawSignals(Graphics gr)
        {
            if( _points_list == null || _points_list.Count < 2)
                return;
            PointF pt_1 = new PointF();
            PointF pt_tmp_1 = new PointF();
            PointF pt_2 = new PointF();
            PointF pt_tmp_2 = new PointF();
            int i = 0;
            bool is_first_bem = _beam_on_1;
            bool is_second_bem = _beam_on_2;
            // Outside test mode a beam with no drive selected is never drawn, even when its switch
            // is on.
            if(_active_drive_number_1 == 0 && !_test_mode)
                is_first_bem = false;
            if (_active_drive_number_2 == 0 && !_test_mode)
                is_second_bem = false;

            // Both polylines start at the newest sample, whose x lies on the right edge because
            // its age is 0.
            pt_1.X = GetXimageFromTime(_points_list.Last().rev_time_mks);
            pt_1.Y = GetYimageFromValue(_points_list.Last().d_value_1 * _multiplier_1);

            pt_2.X = GetXimageFromTime(_points_list.Last().rev_time_mks);
            pt_2.Y = GetYimageFromValue(_points_list.Last().d_value_2 * _multiplier_2);
            // Each step connects the previous point to the next older one, multiplying by the beam
            // multiplier before the value-to-pixel mapping.
            for (i = _points_list.Count - 2; i >=0 ; i--)
            {
                pt_tmp_1.X = GetXimageFromTime(_points_list[i].rev_time_mks);
                pt_tmp_1.Y = GetYimageFromValue(_points_list[i].d_value_1 * _multiplier_1);

                pt_tmp_2.X = GetXimageFromTime(_points_list[i].rev_time_mks);
                pt_tmp_2.Y = GetYimageFromValue(_points_list[i].d_value_2 * _multiplier_2);
                if (is_first_bem)
                {
                    gr.DrawLine(_pen_signal_1, pt_1, pt_tmp_1);
                    pt_1 = pt_tmp_1;
                }

                if (is_second_bem)
                {
                    gr.DrawLine(_pen_signal_2, pt_2, pt_tmp_2);
                    pt_2 = pt_tmp_2;
                }
            }
        }

        /// <summary>
        /// Full redraw into the given bitmap: background, then a placeholder message or grid and
        /// traces. Exceptions are swallowed so a failed draw leaves the previous bitmap content.
        /// </summary>
        protected void RedrawContent(Graphics gr, Bitmap bmp)
        {
            try
            {
                if (bmp == null || gr == null)
                    return;
                // Geometry is refreshed first so scaling always matches the current bitmap size.
                SetMainRect(bmp.Width, bmp.Height);
                gr.Clear(_oscBackColor);
                // Nothing is plotted with a too-small bitmap, a zero window, fewer than two
                // samples or missing pens; only the message is drawn.
                if ((bmp.Width <= (2.0f * _oscFrameMargin)) ||
                    (bmp.Height <= (2.0f * _oscFrameMargin)) ||
                    _time_len_ms <= 0 || _points_list == null || _points_list.Count <= 1 ||
                    _pen_signal_1 == null|| _pen_signal_2 == null)
                {
                    gr.DrawString("Нечего показывать", _msg_font, _msg_brush, 0, 0);
                    return;
                }
                if(_active_drive_number_1 == 0 && _active_drive_number_2 == 0 && !_test_mode)
                {
                    gr.DrawString("Нечего показывать", _msg_font, _msg_brush, 0, 0);
                    return;
                }
                
                // Autoscale takes its own lock on the list before the drawing lock below is taken.
                if (_autoscale_mode)
                {
                    Autoscale();
                }

                // Grid labels and traces read the list and the ages from UpdateList, so the list
                // stays locked while they are drawn.
                lock (_points_list)
                {
                    DrawXscale(gr);
                    DrawYscale(gr);
                    DrawSignals(gr);

                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Draws vertical grid lines with time labels in seconds, where 0 is the newest sample and
        /// larger values are older. The grid step comes from the zoom series for the visible window
        /// and the wanted number of divisions.
        /// </summary>
        protected void DrawXscale(Graphics gr)
        {
            double t_sec_max = 0;
			double t_sec_min = 0;
			float pos;
            // t_sec_max is the age at the right edge, 0, and t_sec_min the age at the left edge,
            // for example 15 s with a 15000 ms window.
            t_sec_max = (double)GetTimeFromXimage(_pix_right) / 1000000.0;
            t_sec_min = (double)GetTimeFromXimage(_pix_left) / 1000000.0;
            
            // The range passed is left age minus right age, so it is positive.
            double step = _zoom_series.GetRoundStep(t_sec_min - t_sec_max, _x_CoordScale_points_for_screen);
            string form = PcNcFormatUtilities.GetFloatFormat(step);
            if (step > 0)
            {
                double t_sec_tmp = _zoom_series.GetLeftRoundValue(t_sec_min - t_sec_max, step); ;
                // Steps from the starting rounded value toward 0, drawing only lines strictly
                // inside the plot.
                while (t_sec_tmp >= t_sec_max)
                {
                    pos = GetXimageFromTime((ulong)(t_sec_tmp * 1000000));
                    if (pos > _pix_left && pos < _pix_right) // вывод только видимых координат координат
                    {
                        gr.DrawLine(_coords_pen, pos, _pix_top, pos, _pix_bottom);
                        gr.DrawString(t_sec_tmp.ToString(form), _coords_font, _coords_brush, pos, _y_CoordScale);
                    }
                    t_sec_tmp -= step;
                }
            }
        }

        /// <summary>
        /// Draws horizontal grid lines with value labels for both beams, plus a legend showing each
        /// beam's colour and its per-division step.
        /// </summary>
        protected void DrawYscale(Graphics gr)
        {
            double min_val = 0;
            double max_val = 0;

            // The value at the top edge is the largest visible value and the value at the bottom
            // edge is the smallest.
            max_val = GetValueFromYimage(_pix_top);
            min_val = GetValueFromYimage(_pix_bottom);

            double step = _zoom_series.GetRoundStep(max_val - min_val, _y_CoordScale_points_for_screen);
            if(step <=0)
                return;
            string form = PcNcFormatUtilities.GetFloatFormat(step);
            // Grid lines start from a rounded value derived from the top value and go down one
            // step at a time.
            double main_val_tmp = _zoom_series.GetLeftRoundValue(max_val, step); ;
            float pos = 0;

            // Legend square one font height in size, placed two font heights left of the plot's
            // horizontal centre at the top edge.
            RectangleF rect = new RectangleF((_pix_left + _pix_right) / 2 - 2 * _coords_font.Height,
                    _pix_top, _coords_font.Height, _coords_font.Height);
            // Values are plotted multiplied, so one step on screen equals step / multiplier in raw
            // units: a step of 0.5 with a multiplier of 10 labels as 0.05.
            string str_rel = (step / _multiplier_1).ToString(form) + " на деление";
            gr.FillRectangle(_brush_signal_1, rect);
            gr.DrawString(str_rel, _coords_font, _coords_brush, (_pix_left + _pix_right) / 2, _pix_top);
            rect.Offset(0, _coords_font.Height);
            gr.FillRectangle(_brush_signal_2, rect);
            str_rel = (step / _multiplier_2).ToString(form) + " на деление";
            gr.DrawString(str_rel, _coords_font, _coords_brush, (_pix_left + _pix_right) / 2, _pix_top + _coords_font.Height);

            // Lines outside the plot are skipped but the loop keeps stepping down until it passes
            // the bottom value.
            while (main_val_tmp >= min_val)
            {
                pos = GetYimageFromValue(main_val_tmp);

                if (pos > _pix_top && pos < _pix_bottom)
                {
                    gr.DrawLine(_coords_pen, _pix_left, pos, _pix_right, pos);
                    // Each line carries two labels, one per beam, each converted back by that
                    // beam's multiplier and drawn in its colour one font height apart.
                    gr.DrawString((main_val_tmp / _multiplier_1).ToString(form), _coords_font, _brush_signal_1, _x_CoordScale, pos);
                    pos += _coords_font.Height;
                    gr.DrawString((main_val_tmp / _multiplier_2).ToString(form), _coords_font, _brush_signal_2, _x_CoordScale, pos);
                }
                main_val_tmp -= step;
            }
        }

        /// <summary>
        /// Focus entering or leaving the plot toggles the focus frame drawn in button_draw_Paint.
        /// </summary>
        private void button_draw_Enter(object sender, EventArgs e)
        {
            _is_focused = true;
            Invalidate();
        }

        private void button_draw_Leave(object sender, EventArgs e)
        {
            _is_focused = false;
            Invalidate();
        }

        /// <summary>
        /// Copies the prepared bitmap to the screen and adds a frame while the plot has focus.
        /// </summary>
        private void button_draw_Paint(object sender, PaintEventArgs e)
        {
            if (_draw_bmp == null)
                return;
            e.Graphics.DrawImage(_draw_bmp, 0, 0);
            if (_is_focused && _focused_framePen != null)
            {
                e.Graphics.DrawRectangle(_focused_framePen, 0, 0, _draw_bmp.Width - 1, _draw_bmp.Height - 2);
            }
        }

		private void LabOscControl_Click(object sender, EventArgs e)
		{
			label_drive.Focus();
		}

        /// <summary>
        /// Fits the vertical scale so the min-to-max range of one beam fills the plot with some
        /// headroom, and centres that range vertically. Beam 1 is used when it has a drive or test
        /// mode is on, otherwise beam 2.
        /// </summary>
        protected void Autoscale()
        {
            if (_points_list == null || _points_list.Count < 2)
                return ;
            
            double min_val = 0;
            double max_val = min_val;
            double value_amplitude = 0;
            lock (_points_list)
            {
                // The first sample seeds both min and max so the scan needs no sentinel values.
                if(_active_drive_number_1 != 0 || _test_mode)
                    min_val = _points_list[0].d_value_1 * _multiplier_1;
                else
                    min_val = _points_list[0].d_value_2 * _multiplier_2;

                max_val = min_val;
                int i = 0;
                for (i = 0; i < _points_list.Count; i++)
                {
                    if (_active_drive_number_1 != 0 || _test_mode)
                    {
                        if (min_val > _points_list[i].d_value_1 * _multiplier_1)
                            min_val = _points_list[i].d_value_1 * _multiplier_1;
                        if (max_val < _points_list[i].d_value_1 * _multiplier_1)
                            max_val = _points_list[i].d_value_1 * _multiplier_1;
                    }
                    else
                    {
                        if (min_val > _points_list[i].d_value_2 * _multiplier_2)
                            min_val = _points_list[i].d_value_2 * _multiplier_2;
                        if (max_val < _points_list[i].d_value_2 * _multiplier_2)
                            max_val = _points_list[i].d_value_2 * _multiplier_2;
                    }
                }
            }

            // A flat signal would divide by zero below, so a range of 0 becomes 1.
            value_amplitude = max_val - min_val;
            if (value_amplitude == 0)
            {
                value_amplitude = 1;
            }
            else
            {
                // The range is widened by half and rounded through the zoom series, leaving a
                // margin above and below the trace.
                value_amplitude = _zoom_series.GetRoundedValueMax(value_amplitude * 1.5);
            }
            _pix_per_value = _pix_height / (float)(value_amplitude);
            // The shift moves the range midpoint to the plot centre: with min 2 and max 6 the
            // midpoint is 4, and GetYimageFromValue(4) equals the centre line.
            _pix_y_shift = _pix_per_value * ((float)(max_val + min_val) / 2.0f);

        }

        /// <summary>
        /// Zooms the value axis by a factor of 1.2 per wheel notch while keeping the value under
        /// the cursor at the same pixel; disabled while autoscale is on, since autoscale would
        /// overwrite the scale.
        /// </summary>
        private void button_draw_MouseWheel(object sender, MouseEventArgs e)
        {
            if (_autoscale_mode)
                return;
            float y = e.Location.Y;

            // Value under the cursor, read before the scale changes.
            double dx = GetValueFromYimage(y);
            if (e.Delta > 0)
            {
                _pix_per_value *= 1.2f;
            }
            else
            {
                _pix_per_value /= 1.2f;
            }

            // After rescaling the same value has moved; the shift below moves it back under the
            // cursor. If it now sits at y = 130 with the cursor at 100, the shift grows by −30.
            float dy_pix = GetYimageFromValue(dx);
            float delta_y = y - dy_pix;
            _pix_y_shift += delta_y;
            RedrawContent();
        }

        private void button_draw_MouseUp(object sender, MouseEventArgs e)
        {
            _isMouseMoveOperaion = false;
        }

        /// <summary>
        /// Pans the trace vertically by the mouse movement since the last event while the left
        /// button is held.
        /// </summary>
        private void button_draw_MouseMove(object sender, MouseEventArgs e)
        {
            if (_autoscale_mode)
                return;
            if (!_isMouseMoveOperaion)
                return;

            // Moving the mouse 12 px down adds 12 to the shift, moving the trace 12 px down.
            int dy = e.Location.Y - _pt_MouseMoveOperaion.Y;
            _pix_y_shift += dy;

            _pt_MouseMoveOperaion = e.Location;
            RedrawContent();
        }

        /// <summary>
        /// Only the left button starts a drag; the position is stored as the reference for the
        /// first MouseMove.
        /// </summary>
        private void button_draw_MouseDown(object sender, MouseEventArgs e)
        {
			if (e.Button == MouseButtons.Right)
				return;
			if (e.Button != MouseButtons.Left)
				return;

			_pt_MouseMoveOperaion = e.Location;

            _isMouseMoveOperaion = true;
        }

        /// <summary>
        /// One-off autoscale on demand, usable while automatic scaling is off.
        /// </summary>
        private void button_autoscale_Click(object sender, EventArgs e)
        {
            Autoscale();
            RedrawContent();
        }

        private void comboBox_time_s_SelectedIndexChanged(object sender, EventArgs e)
        {
            
            SetMaxTimeFromCombo();
        }
        /// <summary>
        /// Reads the window length in seconds from the combo and recomputes the horizontal scale
        /// and the trim; non-numeric text in the combo throws.
        /// </summary>
        protected void SetMaxTimeFromCombo()
        {
            uint time_sec = UInt32.Parse(comboBox_time_s.Text);
            _time_len_ms = time_sec * 1000;
            // Recalculated here as well because SetMainRect may not run until the next successful
            // redraw.
            _pix_per_mks = (_pix_right - _pix_left) / (_time_len_ms * 1000);

            UpdateList();
        }

        private void comboBox_gui_SelectedIndexChanged(object sender, EventArgs e)
        {
            SetGuiTimeFromCombo();
        }

        /// <summary>
        /// The combo values are used directly as milliseconds for the redraw throttle, matching the
        /// unit of _invalidate_ms_counter.
        /// </summary>
        protected void SetGuiTimeFromCombo()
        {
            uint time_sec = UInt32.Parse(comboBox_gui.Text);
            _invalidate_period_ms = time_sec;
        }

        /// <summary>
        /// Lets the user pick beam 1's colour; pen and brush are recreated together so trace and
        /// legend stay the same colour, and the button's text colour shows the choice.
        /// </summary>
        private void button_color_Click(object sender, EventArgs e)
        {
            try
            {
                using (ColorDialog col_dlg = new ColorDialog())
                {
                    // The dialog opens with the button background colour, not the current trace
                    // colour.
                    col_dlg.Color = button_color.BackColor;
                    if (col_dlg.ShowDialog(this) != DialogResult.OK)
                        return;
                    button_color.ForeColor = col_dlg.Color;
                    // Old GDI objects are released before replacement so each colour change does
                    // not leak a pen and a brush.
                    LabObjUtilites.Destroy(ref _pen_signal_1);
                    LabObjUtilites.Destroy(ref _brush_signal_1);
                    _pen_signal_1 = new Pen(button_color.ForeColor, 1);
                    _brush_signal_1 = new SolidBrush(_pen_signal_1.Color);
                    RedrawContent();

                }
                
                Invalidate();

            }
            catch
            {
            }
        }

        private void button_color_2_Click(object sender, EventArgs e)
        {
            try
            {
                using (ColorDialog col_dlg = new ColorDialog())
                {
                    col_dlg.Color = button_color_2.BackColor;
                    if (col_dlg.ShowDialog(this) != DialogResult.OK)
                        return;
                    button_color_2.ForeColor = col_dlg.Color;
                    LabObjUtilites.Destroy(ref _pen_signal_2);
                    LabObjUtilites.Destroy(ref _brush_signal_2);
                    _pen_signal_2 = new Pen(button_color_2.ForeColor, 1);
                    _brush_signal_2 = new SolidBrush(_pen_signal_2.Color);
                    RedrawContent();


                }

                Invalidate();

            }
            catch
            {
            }
        }

        /// <summary>
        /// A parse failure leaves whatever value TryParseDouble writes into the out parameter.
        /// </summary>
        private void comboBox_mul_SelectedIndexChanged(object sender, EventArgs e)
        {
            BaseInvariantDataParser.TryParseDouble(comboBox_mul_1.Text, out _multiplier_1);
            RedrawContent();
        }

        

        private void comboBox_mul_2_SelectedIndexChanged(object sender, EventArgs e)
        {
            BaseInvariantDataParser.TryParseDouble(comboBox_mul_2.Text, out _multiplier_2);
            RedrawContent();
        }

        /// <summary>
        /// Toggling a beam takes effect on the next redraw, which is requested immediately.
        /// </summary>
        private void checkBox_on_1_CheckedChanged(object sender, EventArgs e)
        {
            _beam_on_1 = checkBox_on_1.Checked;
            RedrawContent();
        }

        private void checkBox_on_2_CheckedChanged(object sender, EventArgs e)
        {
            _beam_on_2 = checkBox_on_2.Checked;
            RedrawContent();
        }

        /// <summary>
        /// Designer components go first, then base disposal, then the drawing resources created by
        /// CreateGraph.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
			DestroyGraph();
		}
		/// <summary>
		/// Designer-generated setup of child controls, fixed list contents, the sampling range of
		/// 1..1000 ms with a default of 25, and event wiring; positions set here are overridden by
		/// ReallocateControls.
		/// </summary>
		private void InitializeComponent()
		{
			this.numericUpDown_ms = new System.Windows.Forms.NumericUpDown();
			this.label_ms = new System.Windows.Forms.Label();
			this.checkBox_stop = new System.Windows.Forms.CheckBox();
			this.checkBox_autoscale = new System.Windows.Forms.CheckBox();
			this.label_drive = new System.Windows.Forms.Label();
			this.comboBox_drive_1 = new System.Windows.Forms.ComboBox();
			this.comboBox_signal_1 = new System.Windows.Forms.ComboBox();
			this.label_signal = new System.Windows.Forms.Label();
			this.button_draw = new System.Windows.Forms.Button();
			this.button_autoscale = new System.Windows.Forms.Button();
			this.comboBox_time_s = new System.Windows.Forms.ComboBox();
			this.label_time_sec = new System.Windows.Forms.Label();
			this.label_gui = new System.Windows.Forms.Label();
			this.comboBox_gui = new System.Windows.Forms.ComboBox();
            this.comboBox_signal_2 = new System.Windows.Forms.ComboBox();
            this.label_signal_2 = new System.Windows.Forms.Label();
            this.comboBox_drive_2 = new System.Windows.Forms.ComboBox();
            this.label_drive_2 = new System.Windows.Forms.Label();
            this.label_beam_1 = new System.Windows.Forms.Label();
            this.label_beam_2 = new System.Windows.Forms.Label();
            this.label_color = new System.Windows.Forms.Label();
            this.button_color = new System.Windows.Forms.Button();
            this.button_color_2 = new System.Windows.Forms.Button();
            this.label_color_2 = new System.Windows.Forms.Label();
            this.comboBox_mul_1 = new System.Windows.Forms.ComboBox();
            this.label_mul = new System.Windows.Forms.Label();
            this.comboBox_mul_2 = new System.Windows.Forms.ComboBox();
            this.label_mul_2 = new System.Windows.Forms.Label();
            this.checkBox_on_1 = new System.Windows.Forms.CheckBox();
            this.checkBox_on_2 = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDown_ms)).BeginInit();
			this.SuspendLayout();
			// 
			// numericUpDown_ms
			// 
			this.numericUpDown_ms.Location = new System.Drawing.Point(90, 352);
			this.numericUpDown_ms.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
			this.numericUpDown_ms.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDown_ms.Name = "numericUpDown_ms";
			this.numericUpDown_ms.Size = new System.Drawing.Size(66, 20);
            this.numericUpDown_ms.TabIndex = 11;
			this.numericUpDown_ms.Value = new decimal(new int[] {
            25,
            0,
            0,
            0});
			this.numericUpDown_ms.ValueChanged += new System.EventHandler(this.numericUpDown_ms_ValueChanged);
			// 
			// label_ms
			// 
			this.label_ms.Location = new System.Drawing.Point(13, 352);
			this.label_ms.Name = "label_ms";
			this.label_ms.Size = new System.Drawing.Size(71, 16);
            this.label_ms.TabIndex = 10;
			this.label_ms.Text = "Цикл, мсек";
			this.label_ms.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// checkBox_stop
			// 
			this.checkBox_stop.Location = new System.Drawing.Point(6, 9);
			this.checkBox_stop.Name = "checkBox_stop";
			this.checkBox_stop.Size = new System.Drawing.Size(63, 24);
            this.checkBox_stop.TabIndex = 1;
			this.checkBox_stop.Text = "Стоп";
			this.checkBox_stop.UseVisualStyleBackColor = true;
			this.checkBox_stop.CheckedChanged += new System.EventHandler(this.checkBox_stop_CheckedChanged);
			// 
			// checkBox_autoscale
			// 
			this.checkBox_autoscale.Location = new System.Drawing.Point(13, 268);
			this.checkBox_autoscale.Name = "checkBox_autoscale";
			this.checkBox_autoscale.Size = new System.Drawing.Size(63, 22);
            this.checkBox_autoscale.TabIndex = 6;
			this.checkBox_autoscale.Text = "Авто";
			this.checkBox_autoscale.UseVisualStyleBackColor = true;
			this.checkBox_autoscale.CheckedChanged += new System.EventHandler(this.checkBox_autoscale_CheckedChanged);
			// 
			// label_drive
			// 
			this.label_drive.Location = new System.Drawing.Point(0, 54);
			this.label_drive.Name = "label_drive";
			this.label_drive.Size = new System.Drawing.Size(69, 23);
            this.label_drive.TabIndex = 2;
			this.label_drive.Text = "Привод";
			this.label_drive.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// comboBox_drive_1
			// 
			this.comboBox_drive_1.FormattingEnabled = true;
			this.comboBox_drive_1.Location = new System.Drawing.Point(63, 56);
			this.comboBox_drive_1.Name = "comboBox_drive_1";
			this.comboBox_drive_1.Size = new System.Drawing.Size(84, 21);
            this.comboBox_drive_1.TabIndex = 3;
			this.comboBox_drive_1.SelectedIndexChanged += new System.EventHandler(this.comboBox_drive_SelectedIndexChanged);
			// 
			// comboBox_signal_1
			// 
			this.comboBox_signal_1.FormattingEnabled = true;
			this.comboBox_signal_1.Location = new System.Drawing.Point(63, 78);
			this.comboBox_signal_1.Name = "comboBox_signal_1";
			this.comboBox_signal_1.Size = new System.Drawing.Size(84, 21);
            this.comboBox_signal_1.TabIndex = 5;
			this.comboBox_signal_1.SelectedIndexChanged += new System.EventHandler(this.comboBox_signal_SelectedIndexChanged);
			// 
			// label_signal
			// 
			this.label_signal.Location = new System.Drawing.Point(6, 80);
			this.label_signal.Name = "label_signal";
			this.label_signal.Size = new System.Drawing.Size(58, 19);
            this.label_signal.TabIndex = 4;
			this.label_signal.Text = "Сигнал";
			this.label_signal.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// button_draw
			// 
			this.button_draw.Location = new System.Drawing.Point(300, 59);
			this.button_draw.Name = "button_draw";
			this.button_draw.Size = new System.Drawing.Size(221, 201);
			this.button_draw.TabIndex = 0;
			this.button_draw.UseVisualStyleBackColor = true;
			this.button_draw.Paint += new System.Windows.Forms.PaintEventHandler(this.button_draw_Paint);
			this.button_draw.Enter += new System.EventHandler(this.button_draw_Enter);
			this.button_draw.Leave += new System.EventHandler(this.button_draw_Leave);
			this.button_draw.MouseDown += new System.Windows.Forms.MouseEventHandler(this.button_draw_MouseDown);
			this.button_draw.MouseMove += new System.Windows.Forms.MouseEventHandler(this.button_draw_MouseMove);
			this.button_draw.MouseUp += new System.Windows.Forms.MouseEventHandler(this.button_draw_MouseUp);
			// 
			// button_autoscale
			// 
			this.button_autoscale.Location = new System.Drawing.Point(75, 268);
			this.button_autoscale.Name = "button_autoscale";
			this.button_autoscale.Size = new System.Drawing.Size(75, 23);
            this.button_autoscale.TabIndex = 7;
			this.button_autoscale.Text = "Авто";
			this.button_autoscale.UseVisualStyleBackColor = true;
			this.button_autoscale.Click += new System.EventHandler(this.button_autoscale_Click);
			// 
			// comboBox_time_s
			// 
			this.comboBox_time_s.FormattingEnabled = true;
			this.comboBox_time_s.Items.AddRange(new object[] {
            "1",
            "2",
            "5",
            "10",
            "15",
            "30",
            "60",
            "100",
            "200",
            "500"});
			this.comboBox_time_s.Location = new System.Drawing.Point(78, 293);
			this.comboBox_time_s.Name = "comboBox_time_s";
			this.comboBox_time_s.Size = new System.Drawing.Size(81, 21);
			this.comboBox_time_s.TabIndex = 9;
			this.comboBox_time_s.SelectedIndexChanged += new System.EventHandler(this.comboBox_time_s_SelectedIndexChanged);
			// 
			// label_time_sec
			// 
			this.label_time_sec.Location = new System.Drawing.Point(10, 294);
			this.label_time_sec.Name = "label_time_sec";
			this.label_time_sec.Size = new System.Drawing.Size(69, 16);
            this.label_time_sec.TabIndex = 8;
			this.label_time_sec.Text = "Время, сек";
			this.label_time_sec.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// label_gui
			// 
			this.label_gui.Location = new System.Drawing.Point(0, 326);
			this.label_gui.Name = "label_gui";
			this.label_gui.Size = new System.Drawing.Size(84, 16);
            this.label_gui.TabIndex = 12;
			this.label_gui.Text = "Граф., мсек";
			this.label_gui.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// comboBox_gui
			// 
			this.comboBox_gui.FormattingEnabled = true;
			this.comboBox_gui.Items.AddRange(new object[] {
            "25",
            "50",
            "100",
            "300",
            "500",
            "1000",
            "2000",
            "5000",
            "10000"});
			this.comboBox_gui.Location = new System.Drawing.Point(90, 325);
			this.comboBox_gui.Name = "comboBox_gui";
			this.comboBox_gui.Size = new System.Drawing.Size(81, 21);
			this.comboBox_gui.TabIndex = 13;
			this.comboBox_gui.SelectedIndexChanged += new System.EventHandler(this.comboBox_gui_SelectedIndexChanged);
            // 
            // comboBox_signal_2
            // 
            this.comboBox_signal_2.FormattingEnabled = true;
            this.comboBox_signal_2.Location = new System.Drawing.Point(78, 188);
            this.comboBox_signal_2.Name = "comboBox_signal_2";
            this.comboBox_signal_2.Size = new System.Drawing.Size(84, 21);
            this.comboBox_signal_2.TabIndex = 17;
            this.comboBox_signal_2.SelectedIndexChanged += new System.EventHandler(this.comboBox_signal_2_SelectedIndexChanged);
            // 
            // label_signal_2
            // 
            this.label_signal_2.Location = new System.Drawing.Point(9, 190);
            this.label_signal_2.Name = "label_signal_2";
            this.label_signal_2.Size = new System.Drawing.Size(63, 19);
            this.label_signal_2.TabIndex = 16;
            this.label_signal_2.Text = "Сигнал";
            this.label_signal_2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox_drive_2
            // 
            this.comboBox_drive_2.FormattingEnabled = true;
            this.comboBox_drive_2.Location = new System.Drawing.Point(78, 167);
            this.comboBox_drive_2.Name = "comboBox_drive_2";
            this.comboBox_drive_2.Size = new System.Drawing.Size(84, 21);
            this.comboBox_drive_2.TabIndex = 15;
            this.comboBox_drive_2.SelectedIndexChanged += new System.EventHandler(this.comboBox_drive_2_SelectedIndexChanged);
            // 
            // label_drive_2
            // 
            this.label_drive_2.Location = new System.Drawing.Point(3, 167);
            this.label_drive_2.Name = "label_drive_2";
            this.label_drive_2.Size = new System.Drawing.Size(69, 23);
            this.label_drive_2.TabIndex = 14;
            this.label_drive_2.Text = "Привод";
            this.label_drive_2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_beam_1
            // 
            this.label_beam_1.Location = new System.Drawing.Point(3, 36);
            this.label_beam_1.Name = "label_beam_1";
            this.label_beam_1.Size = new System.Drawing.Size(58, 17);
            this.label_beam_1.TabIndex = 18;
            this.label_beam_1.Text = "Луч 1";
            this.label_beam_1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_beam_2
            // 
            this.label_beam_2.Location = new System.Drawing.Point(6, 150);
            this.label_beam_2.Name = "label_beam_2";
            this.label_beam_2.Size = new System.Drawing.Size(55, 17);
            this.label_beam_2.TabIndex = 19;
            this.label_beam_2.Text = "Луч 2";
            this.label_beam_2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_color
            // 
            this.label_color.Location = new System.Drawing.Point(3, 126);
            this.label_color.Name = "label_color";
            this.label_color.Size = new System.Drawing.Size(58, 19);
            this.label_color.TabIndex = 20;
            this.label_color.Text = "Цвет";
            this.label_color.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // button_color
            // 
            this.button_color.Location = new System.Drawing.Point(63, 124);
            this.button_color.Name = "button_color";
            this.button_color.Size = new System.Drawing.Size(84, 23);
            this.button_color.TabIndex = 21;
            this.button_color.Text = "██";
            this.button_color.UseVisualStyleBackColor = true;
            this.button_color.Click += new System.EventHandler(this.button_color_Click);
            // 
            // button_color_2
            // 
            this.button_color_2.Location = new System.Drawing.Point(75, 237);
            this.button_color_2.Name = "button_color_2";
            this.button_color_2.Size = new System.Drawing.Size(84, 23);
            this.button_color_2.TabIndex = 23;
            this.button_color_2.Text = "██";
            this.button_color_2.UseVisualStyleBackColor = true;
            this.button_color_2.Click += new System.EventHandler(this.button_color_2_Click);
            // 
            // label_color_2
            // 
            this.label_color_2.Location = new System.Drawing.Point(12, 241);
            this.label_color_2.Name = "label_color_2";
            this.label_color_2.Size = new System.Drawing.Size(58, 19);
            this.label_color_2.TabIndex = 22;
            this.label_color_2.Text = "Цвет";
            this.label_color_2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox_mul_1
            // 
            this.comboBox_mul_1.FormattingEnabled = true;
            this.comboBox_mul_1.Location = new System.Drawing.Point(63, 100);
            this.comboBox_mul_1.Name = "comboBox_mul_1";
            this.comboBox_mul_1.Size = new System.Drawing.Size(84, 21);
            this.comboBox_mul_1.TabIndex = 25;
            this.comboBox_mul_1.SelectedIndexChanged += new System.EventHandler(this.comboBox_mul_SelectedIndexChanged);
            // 
            // label_mul
            // 
            this.label_mul.Location = new System.Drawing.Point(6, 102);
            this.label_mul.Name = "label_mul";
            this.label_mul.Size = new System.Drawing.Size(58, 19);
            this.label_mul.TabIndex = 24;
            this.label_mul.Text = "Множитель";
            this.label_mul.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // comboBox_mul_2
            // 
            this.comboBox_mul_2.FormattingEnabled = true;
            this.comboBox_mul_2.Location = new System.Drawing.Point(75, 210);
            this.comboBox_mul_2.Name = "comboBox_mul_2";
            this.comboBox_mul_2.Size = new System.Drawing.Size(84, 21);
            this.comboBox_mul_2.TabIndex = 27;
            this.comboBox_mul_2.SelectedIndexChanged += new System.EventHandler(this.comboBox_mul_2_SelectedIndexChanged);
            // 
            // label_mul_2
            // 
            this.label_mul_2.Location = new System.Drawing.Point(18, 212);
            this.label_mul_2.Name = "label_mul_2";
            this.label_mul_2.Size = new System.Drawing.Size(58, 19);
            this.label_mul_2.TabIndex = 26;
            this.label_mul_2.Text = "Множитель";
            this.label_mul_2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBox_on_1
            // 
            this.checkBox_on_1.Checked = true;
            this.checkBox_on_1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_on_1.Location = new System.Drawing.Point(63, 33);
            this.checkBox_on_1.Name = "checkBox_on_1";
            this.checkBox_on_1.Size = new System.Drawing.Size(84, 24);
            this.checkBox_on_1.TabIndex = 28;
            this.checkBox_on_1.Text = "Включить";
            this.checkBox_on_1.UseVisualStyleBackColor = true;
            this.checkBox_on_1.CheckedChanged += new System.EventHandler(this.checkBox_on_1_CheckedChanged);
            // 
            // checkBox_on_2
            // 
            this.checkBox_on_2.Location = new System.Drawing.Point(78, 147);
            this.checkBox_on_2.Name = "checkBox_on_2";
            this.checkBox_on_2.Size = new System.Drawing.Size(84, 24);
            this.checkBox_on_2.TabIndex = 29;
            this.checkBox_on_2.Text = "Включить";
            this.checkBox_on_2.UseVisualStyleBackColor = true;
            this.checkBox_on_2.CheckedChanged += new System.EventHandler(this.checkBox_on_2_CheckedChanged);
            // 
            // LabOscControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.checkBox_on_2);
            this.Controls.Add(this.checkBox_on_1);
            this.Controls.Add(this.comboBox_mul_2);
            this.Controls.Add(this.label_mul_2);
            this.Controls.Add(this.comboBox_mul_1);
            this.Controls.Add(this.label_mul);
            this.Controls.Add(this.button_color_2);
            this.Controls.Add(this.label_color_2);
            this.Controls.Add(this.button_color);
            this.Controls.Add(this.label_color);
            this.Controls.Add(this.label_beam_2);
            this.Controls.Add(this.label_beam_1);
            this.Controls.Add(this.comboBox_signal_2);
            this.Controls.Add(this.label_signal_2);
            this.Controls.Add(this.comboBox_drive_2);
            this.Controls.Add(this.label_drive_2);
            this.Controls.Add(this.comboBox_gui);
            this.Controls.Add(this.label_gui);
            this.Controls.Add(this.label_time_sec);
            this.Controls.Add(this.comboBox_time_s);
            this.Controls.Add(this.button_autoscale);
            this.Controls.Add(this.button_draw);
            this.Controls.Add(this.comboBox_signal_1);
            this.Controls.Add(this.label_signal);
            this.Controls.Add(this.comboBox_drive_1);
            this.Controls.Add(this.label_drive);
            this.Controls.Add(this.checkBox_autoscale);
            this.Controls.Add(this.checkBox_stop);
            this.Controls.Add(this.label_ms);
            this.Controls.Add(this.numericUpDown_ms);
            this.Name = "LabOscControl";
            this.Size = new System.Drawing.Size(551, 375);
            this.Click += new System.EventHandler(this.LabOscControl_Click);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_ms)).EndInit();
            this.ResumeLayout(false);

		}
	}
}
