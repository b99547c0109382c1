/*
 * Polls the NC server for each drive's motion-check data and shows it as one grid row per axis,
 * with channel, drive, axis name, position, velocity and torque deviation in percent, and the axis
 * position. NcDataUpdate builds fresh rows in tempAxDataList, carries the running maxima over from
 * curAxDataList by axis index, then copies the rows into curAxDataList and sets _data_changed.
 * GuiUpdate draws curAxDataList into the grid and clears _data_changed. The writers and the reader
 * each wrap their work in a LockGui/UnlockGui pair. The reset button zeroes the stored maxima in
 * place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
	public partial class CheckMotionControl : AbstractNcChanControl
	{
	//
	// objects
	//
		public class AxData
		{
			//
			// members
			//
			public AbstractAxis ax;
			/// <summary>
			/// Each column has a text and a colour pair, and GuiUpdate writes the pair into one
			/// cell.
			/// </summary>
			public string str_channel;
			public Color cr_channel;
			public string str_drive;
			public Color cr_drive;
			public string str_ax_name;
			public Color cr_ax_name;
			public string str_pos;
			public Color cr_pos;
			public string str_vel;
			public Color cr_vel;
			public string str_torq;
			public Color cr_torq;
			public string str_range;
			public Color cr_range;
			/// <summary>
			/// Running maxima of the absolute percentages. They persist across polls only through
			/// FindCurAxData, and the reset button sets them back to zero.
			/// </summary>
			public double max_pos_percent;
			public double max_vel_percent;
			public double max_torq_percent;

			public AxData() {}

			/// <summary>
			/// Field-by-field copy. The axis reference is shared with the source, while strings and
			/// Color values need no deep copy.
			/// </summary>
			public AxData(AxData data)
			{
				this.ax = data.ax;
				this.str_channel = data.str_channel;
				this.cr_channel = data.cr_channel;
				this.str_drive = data.str_drive;
				this.cr_drive = data.cr_drive;
				this.str_ax_name = data.str_ax_name;
				this.cr_ax_name = data.cr_ax_name;
				this.str_pos = data.str_pos;
				this.cr_pos = data.cr_pos;
				this.str_vel = data.str_vel;
				this.cr_vel = data.cr_vel;
				this.str_torq = data.str_torq;
				this.cr_torq = data.cr_torq;
				this.str_range = data.str_range;
				this.cr_range = data.cr_range;
				this.max_pos_percent = data.max_pos_percent;
				this.max_vel_percent = data.max_vel_percent;
				this.max_torq_percent = data.max_torq_percent;
			}
		}
		
		/// <summary>
		/// Holds two row lists. curAxDataList is what GuiUpdate draws, and tempAxDataList is
		/// rebuilt on every poll.
		/// </summary>
		public class AllAxData
		{
			public List<AxData> curAxDataList;
			public List<AxData> tempAxDataList;
			/// <summary>
			/// False while the server is not connected or has no axes or drives. GuiUpdate then
			/// disables the grid.
			/// </summary>
			public bool isEnabled;

			public AllAxData()
			{
				isEnabled = true;
				curAxDataList = new List<AxData>();
				tempAxDataList = new List<AxData>();
			}
		//
		// методы
		//
			public AxData FindCurAxData(int ax_index)
			{
				if ((curAxDataList == null) || (curAxDataList.Count <= 0)) return null;
				foreach (AxData one_axdata in curAxDataList)
				{
					if (one_axdata.ax.Index == ax_index) return one_axdata;
				}
				return null;
			}
		}

	//
	// constructors
	//
		public CheckMotionControl() : base()
		{
			// Created before InitializeComponent so the data holder exists before any control code
			// runs. ReallocateControls must follow InitializeComponent because it sizes the
			// created controls.
			_allAxData = new AllAxData();
			InitializeComponent();
			LabDataGridViewUtilities.InitLabGridViewCompact(dataGridView1);
			ReallocateControls();	
		}

	//
	// методы
	//
		//---------------------------------------------------------------------------
		// (согл. AbstractControl-метод)
		//---------------------------------------------------------------------------
		public override void NcDataUpdate()
		{
			if ((_server == null) ||
				(_server.ConnectState != ConnectStates.Connected) ||
				(_server.AxesList == null) ||
				(_server.AxesList.GetCount() <= 0) ||
				(_server.DrivesList == null) ||
				(_server.DrivesList.GetCount() <= 0))
			{
				// Acts only on the transition into the disabled state, so repeated polls while
				// disconnected do not keep requesting a redraw. curAxDataList is left as it was.
				if (_allAxData.isEnabled != false)
				{
					LockGui();
					_allAxData.isEnabled = false;
					_data_changed = true;
					UnlockGui();
				}
				return;
			}

			NcDriverAllDrivesMotData all_drives_data = new NcDriverAllDrivesMotData();
			// On a driver error the previous rows stay in place unchanged.
			if (_server.NcFunctions.DriverGetDrivesMotData(ref all_drives_data) != ErrorCodes.NoError) return;

			AbstractAxis ax = null;
			NcDriverDriveMotionData drive_mot_data = null;
			AbstractDrive drive = null;
			bool is_drive_enable = false;
			
			Color cr_white = Color.LightGray;
			Color cr_gray = Color.DarkGray;
			Color cr_color;
			Color cr_color_alert = Color.Red;
		
			_allAxData.tempAxDataList.Clear();
			if ((_server == null) ||
				(_server.ConnectState != ConnectStates.Connected) ||
				(_server.AxesList == null) ||
				(_server.AxesList.GetCount() <= 0) ||
				(_server.DrivesList == null) ||
				(_server.DrivesList.GetCount() <= 0)) return;
		
			for (int i = 0; i < _server.AxesList.GetCount(); i++)
			{
				ax = _server.AxesList.GetAt(i);

				// Axes with a negative DriveIndex, and axes whose drive is missing or disabled,
				// get no row.
				if ((ax == null) || (ax.DriveIndex < 0)) continue;

				drive = _server.DrivesList.GetAt(ax.DriveIndex);

				if ((drive == null) || (!drive.IsEnabled)) continue;

				AxData one_axdata = null;
				// With no active channel every axis qualifies. Otherwise only axes whose channel
				// number matches the active channel qualify, and axes without a channel are
				// skipped.
				if (_activeChannel == null)
				{
					one_axdata = new AxData();
					one_axdata.ax = ax;
				}
				else if ((ax.Channel != null) && (ax.Channel.Number == _activeChannel.Number))
				{
					one_axdata = new AxData();
					one_axdata.ax = ax;
				}
				if (one_axdata == null) continue;

				drive_mot_data = all_drives_data.GetOscData(ax.DriveIndex);
				if (drive_mot_data == null) continue;

				cr_color = cr_white;

				is_drive_enable = false;

				// is_drive_enable is true only when the machine parameters for this drive have
				// enable_emerg_stop nonzero. It is distinct from is_drive_enabled below.
				if ((_server != null)
					&& (_server.MachParams != null)
					&& (_server.MachParams._NcMachParam_t.DriveMachParam != null)
					&& (_server.MachParams._NcMachParam_t.DriveMachParam[ax.DriveIndex].check_motion_params.enable_emerg_stop != 0))
				{
					is_drive_enable = true;
				}

				bool is_drive_enabled = drive_mot_data.IsChecked;

				// A drive whose EnabledKinds is Unknown is treated as not checked, which greys its
				// name and all three deviation cells.
				if (drive_mot_data.EnabledKinds == CheckMotionStopReason.Unknown) 
					is_drive_enabled = false;
			
				bool is_drive_checked = drive_mot_data.IsEmergStopped;
				// Deviations are fractions scaled to percent. For example, PosDeviation 0.123
				// becomes 12.3 and is shown as "012.3".
				double pos_percent = drive_mot_data.PosDeviation * 100.0;
				double vel_percent = drive_mot_data.VelDeviation * 100.0;
				double torq_percent = drive_mot_data.Torq * 100.0;
			
				//
				// channel
				//
				if (ax.Channel == null) one_axdata.str_channel = "-";
				else one_axdata.str_channel = ax.Channel.Number.ToString();
				one_axdata.cr_channel = cr_white;
				//
				// drive
				//
				one_axdata.str_drive = (ax.DriveIndex + 1).ToString();
				one_axdata.cr_drive = cr_color;
				//
				// axis name
				//			
				cr_color = cr_white;
				// Gray means checking is off and red means emergency stopped. Otherwise the
				// largest absolute deviation chooses the colour: pos 12, vel -40 and torq 25 give
				// 40, which is passed to GetPercentColor.
				if (is_drive_enabled == false) cr_color = cr_gray;
				else if (is_drive_checked == true) cr_color = cr_color_alert;
				else
				{
					double max_percent = Math.Abs(pos_percent);
					if (max_percent < Math.Abs(vel_percent)) max_percent = Math.Abs(vel_percent);
					if (max_percent < Math.Abs(torq_percent)) max_percent = Math.Abs(torq_percent);
					cr_color = LabGuiUtilities.GetPercentColor(max_percent);
				}
				one_axdata.str_ax_name = ax.Name;
				one_axdata.cr_ax_name = cr_color;
				
				AxData cur_axdata = null;
				if (one_axdata.ax != null)
				{
					// The previous maxima for the same axis index are copied in, so the maximum
					// survives the rebuild. A new axis starts from zero.
					cur_axdata = _allAxData.FindCurAxData(one_axdata.ax.Index);
					if (cur_axdata != null)
					{
						one_axdata.max_pos_percent = cur_axdata.max_pos_percent;
						one_axdata.max_vel_percent = cur_axdata.max_vel_percent;
						one_axdata.max_torq_percent = cur_axdata.max_torq_percent;
					}
				}
				//
				// position
				//
				cr_color = cr_white;
				// The cell is greyed when checking is off, when emergency stop is not enabled in
				// the machine parameters, or when position is not among EnabledKinds. It turns red
				// only if the drive is stopped with Pos in StopReason. Unlike the axis name, these
				// cells use no percentage colour.
				if ((!is_drive_enabled) || (!is_drive_enable) ||
					((drive_mot_data.EnabledKinds & CheckMotionStopReason.Pos) != CheckMotionStopReason.Pos))
				{
					cr_color = cr_gray;
				}
				else if ((is_drive_checked) && ((drive_mot_data.StopReason & CheckMotionStopReason.Pos) == CheckMotionStopReason.Pos))
				{
					cr_color = cr_color_alert;
				}
				// The maximum tracks the absolute value while the current value keeps its sign.
				// For example, -5 after a maximum of 3 shows "-005.0% (м.005.0%)".
				if (one_axdata.max_pos_percent < Math.Abs(pos_percent)) one_axdata.max_pos_percent = Math.Abs(pos_percent);
				one_axdata.str_pos = pos_percent.ToString("000.0") + "% (м." + one_axdata.max_pos_percent.ToString("000.0") + "%)";
				one_axdata.cr_pos = cr_color;
				//
				// velocity
				//
				cr_color = cr_white;
				// Same colour rule as position, applied to the Vel flag.
				if ((!is_drive_enabled) || (!is_drive_enable) ||
					((drive_mot_data.EnabledKinds & CheckMotionStopReason.Vel) != CheckMotionStopReason.Vel))
				{
					cr_color = cr_gray;
				}
				else if ((is_drive_checked) && ((drive_mot_data.StopReason & CheckMotionStopReason.Vel) == CheckMotionStopReason.Vel))
				{
					cr_color = cr_color_alert;
				}
				if (one_axdata.max_vel_percent < Math.Abs(vel_percent)) one_axdata.max_vel_percent = Math.Abs(vel_percent);
				one_axdata.str_vel = vel_percent.ToString("000.0") + " % (м." + one_axdata.max_vel_percent.ToString("000.0") + "%)";
				one_axdata.cr_vel = cr_color;
				//
				// torque
				//
				cr_color = cr_white;
				// Same colour rule as position, applied to the Torq flag.
				if ((!is_drive_enabled) || (!is_drive_enable) ||
					((drive_mot_data.EnabledKinds & CheckMotionStopReason.Torq) != CheckMotionStopReason.Torq))
				{
					cr_color = cr_gray;
				}
				else if ((is_drive_checked) && ((drive_mot_data.StopReason & CheckMotionStopReason.Torq) == CheckMotionStopReason.Torq))
				{
					cr_color = cr_color_alert;
				}
				if (one_axdata.max_torq_percent < Math.Abs(torq_percent)) one_axdata.max_torq_percent = Math.Abs(torq_percent);
				one_axdata.str_torq = torq_percent.ToString("000.0") + " % (м." + one_axdata.max_torq_percent.ToString("000.0") + "%)";
				one_axdata.cr_torq = cr_color;
				//
				// range
				//
				one_axdata.str_range = ax.Position.ToString();
				one_axdata.cr_range = cr_white;
				
				_allAxData.tempAxDataList.Add(one_axdata);
			}
			
			if (_allAxData.isEnabled && Object.Equals(_allAxData.curAxDataList,_allAxData.tempAxDataList)) return;
			LockGui();
			_allAxData.isEnabled = true;
			// Rows are copied into new AxData objects, so curAxDataList holds its own entries
			// while tempAxDataList is cleared and refilled on the next poll.
			_allAxData.curAxDataList.Clear();
			if (_allAxData.tempAxDataList.Count > 0) 
			{
				foreach (AxData one_axdata in _allAxData.tempAxDataList)
				{
					_allAxData.curAxDataList.Add(new AxData(one_axdata));
				}
			}
			_data_changed = true;
			UnlockGui();
		}

		//---------------------------------------------------------------------------
		// (согл. AbstractControl-метод)
		//---------------------------------------------------------------------------
		public override void GuiUpdate()
		{
			LockGui();
			_data_changed = false;
		
		
			// With no rows the grid is emptied, so a server that returns zero qualifying axes
			// shows an empty grid.
			if ((_allAxData == null) || (_allAxData.curAxDataList == null) || 
				(_allAxData.curAxDataList.Count <= 0)) 
			{
				dataGridView1.Rows.Clear();
				UnlockGui();
				return;
			}
		
			if (dataGridView1.Enabled != _allAxData.isEnabled) 
			{
				dataGridView1.Enabled = _allAxData.isEnabled;
			}

			// While disabled the cells are not refreshed, so the last drawn values stay visible in
			// the greyed grid.
			if (!_allAxData.isEnabled) { UnlockGui(); return; }
		
			// The rows are rebuilt only when the count differs. Otherwise existing cells are
			// updated in place by row index.
			if (dataGridView1.RowCount != _allAxData.curAxDataList.Count) 
			{
				dataGridView1.Rows.Clear();
				dataGridView1.RowCount = _allAxData.curAxDataList.Count;
			}

			for (int i = 0; i < _allAxData.curAxDataList.Count; i++)
			{
				AxData one_axdata = _allAxData.curAxDataList[i];
				LabDataGridViewUtilities.ChangeCell(dataGridView1,i,col_channel,one_axdata.cr_channel,one_axdata.str_channel);
				LabDataGridViewUtilities.ChangeCell(dataGridView1,i,col_drive,one_axdata.cr_drive,one_axdata.str_drive);
				LabDataGridViewUtilities.ChangeCell(dataGridView1,i,col_ax_name,one_axdata.cr_ax_name,one_axdata.str_ax_name);
				LabDataGridViewUtilities.ChangeCell(dataGridView1,i,col_pos,one_axdata.cr_pos,one_axdata.str_pos);
				LabDataGridViewUtilities.ChangeCell(dataGridView1,i,col_vel,one_axdata.cr_vel,one_axdata.str_vel);
				LabDataGridViewUtilities.ChangeCell(dataGridView1,i,col_torq,one_axdata.cr_torq,one_axdata.str_torq);
				LabDataGridViewUtilities.ChangeCell(dataGridView1,i,col_range,one_axdata.cr_range,one_axdata.str_range);
			}
			UnlockGui();
		}

		//---------------------------------------------------------------------------
		// перераспределяет активные контролы 
		//---------------------------------------------------------------------------
		protected override void ReallocateControls()
		{
			int width = this.ClientSize.Width;
			int height = this.ClientSize.Height;
			
			int title_height = 20;
			
			// The title takes the left half and the button the rest, so odd widths go to the
			// button: a width of 397 gives 198 for the title and 199 for the button. The grid
			// fills everything below the 20-pixel header.
			int half_width = width / 2;
			//title label
			label_title.SetBounds(0,0,half_width,title_height);
			//reset max values button
			button_clear_max_values.SetBounds(half_width,0,width - half_width,title_height);
			//datagridview
			dataGridView1.SetBounds(0,title_height,width,height-title_height);
			
			Invalidate();

		}

		//---------------------------------------------------------------------------
		// resets max values
		//---------------------------------------------------------------------------
		private void button_clear_max_values_Click(object sender, EventArgs e)
		{
			LockGui();
			// Zeroing the maxima in curAxDataList means the next NcDataUpdate carries zeros
			// forward, so each maximum restarts from the current reading. The displayed strings
			// keep their old text until that poll rebuilds them.
			for (int i = 0; i < _allAxData.curAxDataList.Count; i++)
			{
				AxData one_axdata = _allAxData.curAxDataList[i];
				one_axdata.max_pos_percent = 0.0;
				one_axdata.max_vel_percent = 0.0;
				one_axdata.max_torq_percent = 0.0;
			}
			_data_changed = true;
			UnlockGui();
		}
	}
}
