/*
 * Shows a scrollable list of per-drive diagnostic rows for the connected NC server. InitControl
 * rebuilds the rows: FillDriveList creates one row control and one data holder for each enabled
 * drive, and the Load handler docks the rows into the panel. NcDataUpdate refreshes the holders
 * from the server's operational data and raises _data_changed. GuiUpdate then copies the holders
 * into the row controls; both steps run only while Active and inside LockGui/UnlockGui. Arrow and
 * page keys, whether pressed or sent through SendKeysToControl, move a selected position that
 * SetSelectedDrive highlights and scrolls into view.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;
using System.Drawing;

namespace DravoTra
{
	public class DriveDiagControl : BaseAppNcControl
	{
		/// <summary>
		/// Both dictionaries are keyed by the drive's index in DriveMachParam and hold only enabled
		/// drives, so keys can have gaps (for example 0, 2, 3) and the two always share one key
		/// set.
		/// </summary>
		private Dictionary<int, DriveDiagDriveControl> _driveDiagDriveControls;
		private Dictionary<int, DriveDiagDataHolder> _driveDiagData;
		private int _drivesCount;
        /// <summary>
        /// Position in the dictionary's enumeration order, not a drive index; with keys 0, 2 and 3,
        /// position 1 is drive 2.
        /// </summary>
        private int _selectedDriveIndex;
        /// <summary>
        /// Read once by FillDriveList and reused on every UpdateData for drive type and master
        /// number.
        /// </summary>
        private ALL_DRIVES_BASE_T base_data;

		private IContainer components;
		private TableLayoutPanel tableLegend;
		private Label labelNum;
		private Label labelAxName;
		private Label labelStatus;
		private Label labelMotion;
		private Label labelCmdPos;
		private Label labelCurPos;
		private Label labelCurVel;
		private Panel panelAxes;

		public DriveDiagControl()
		{
			InitializeComponent();
			_driveDiagDriveControls = new Dictionary<int, DriveDiagDriveControl>();
			_driveDiagData = new Dictionary<int, DriveDiagDataHolder>();
		}

		/// <summary>
		/// With no server or no drive parameters, this returns NoError and leaves an empty list.
		/// _drivesCount counts all configured drives, enabled or not. Only the data that does not
		/// change while running (name, number, inversion, motion type, unit, channel) is filled
		/// here.
		/// </summary>
		private ErrorCodes FillDriveList(bool activate)
		{
			ClearDriveList();
			if (_server != null && _server.MachParams != null &&
				_server.MachParams._NcMachParam_t.DriveMachParam != null)
			{
				_drivesCount = _server.MachParams._NcMachParam_t.DriveMachParam.Length;
				if(_drivesCount > 0)
				{
					for(int i =0; i<_drivesCount; i++)
					{
						if (_server.MachParams._NcMachParam_t.DriveMachParam[i].enabled != 0)
						{							
							DriveDiagDriveControl driveDiagDriveControl = new DriveDiagDriveControl();
							driveDiagDriveControl.InitControl(_server,activate);
							// Assumes DataHolder.Drives[i] describes the same drive as
							// DriveMachParam[i].
							DriveMachParamHolder driveParambHolder = _server.MachParams.DataHolder.Drives[i];
							DriveDiagDataHolder driveDiagData = new DriveDiagDataHolder();
							driveDiagData.Name = driveParambHolder.AxisName;
							// Index is zero-based while the displayed number is one-based, so
							// index 0 is shown as 1.
							driveDiagData.DriveNumber = driveParambHolder.Index + 1;
							driveDiagData.IsDriveInverted = driveParambHolder.Inversion;
							AbstractAxis axis = _server.AxesList.GetAt(driveParambHolder.AxIndex);
							if (axis != null)
							{
								driveDiagData.MotionType = EnumUtilities.GetChannelAxisMotionTypeString(
									axis.MotionType);
								driveDiagData.Unit = TextUtilites.GetUnitText(axis.UnitType);
								if(axis.Channel != null)
								{
									driveDiagData.ChanNumber = axis.Channel.Number;
								}
								else
								{
									driveDiagData.ChanNumber = 0;
								}
							}
							driveDiagDriveControl.UpdateData(driveDiagData);
							_driveDiagData.Add(i, driveDiagData);
							_driveDiagDriveControls.Add(i,driveDiagDriveControl);
						}
					}
				}
				// The base data is read after the rows are built, and a failure discards all rows
				// so that no partial list stays on screen.
				base_data = new ALL_DRIVES_BASE_T();
				ErrorCodes err = _server.NcFunctions.DriverGetDrivesBaseData(ref base_data);
				if(err != ErrorCodes.NoError)
				{
					ClearDriveList();
					return err;
				}
			}
			return ErrorCodes.NoError;

		}

		/// <summary>
		/// Each row is removed from the panel and re-initialised with activate false before both
		/// dictionaries are emptied, and the selection returns to the first position.
		/// </summary>
		private void ClearDriveList()
		{
			_driveDiagDriveControls.ToList().ForEach( x=> {
				panelAxes.Controls.Remove(x.Value);
				x.Value.InitControl(_server, false);
			});
			_driveDiagDriveControls.Clear();
			_driveDiagData.Clear();
			_selectedDriveIndex = 0;
		}

		public override ErrorCodes InitControl(AbstractServer server, bool activate)
		{
			ErrorCodes err = base.InitControl(server, activate);
            if (err == ErrorCodes.NoError)
			{
				LockGui();
				err = FillDriveList(activate);
				// Once the control has been created, Load does not fire again, so the handler is
				// called directly to dock the new rows.
				if (Created)
				{
					DriveDiagControl_Load(this, EventArgs.Empty);
				}
				UnlockGui();
			}
			return err;
		}

		public bool ShowDiscr { get; set; }

		/// <summary>
		/// Every holder is recalculated from DriveOperData. Raw discrete values are scaled by the
		/// drive's position and velocity multipliers. Example: cmd_pos 1000, cur_pos 1010 and
		/// multiplier 0.001 give PosErrorDiscr 10 and PosError 0.01. Fields from the base or
		/// operational arrays are skipped when an index lies beyond their Count. If the axis is
		/// missing, the multipliers keep their earlier values.
		/// </summary>
		private ErrorCodes UpdateData()
		{
			if (_server != null && _server.MachParams != null &&
					_server.MachParams._NcMachParam_t.DriveMachParam != null)
			{
				_drivesCount = _server.MachParams._NcMachParam_t.DriveMachParam.Length;
				if (_drivesCount > 0)
				{
					ALL_DRIVES_OPER_T oper_data = _server.DriveOperData;
					_driveDiagData.ToList().ForEach(x =>
					{
						DriveDiagDataHolder data = x.Value;
						int index = x.Key;
						DriveMachParamHolder driveParamHolder = _server.MachParams.DataHolder.Drives[index];
						data.ShowDiscr = ShowDiscr;
						data.Name = driveParamHolder.AxisName;
						data.DriveNumber = driveParamHolder.Index + 1;
						if(base_data.Drives != null && index < base_data.Drives.Count)
                        {
							data.DriveType = EnumUtilities.GetDevHandlerString(base_data.Drives[index].DriveType);
							data.MasterNumber = base_data.Drives[index].master_num;
						}
						AbstractAxis axis = _server.AxesList.GetAt(driveParamHolder.AxIndex);
						if (axis != null)
						{
							data.MotionType = EnumUtilities.GetChannelAxisMotionTypeString(
								axis.MotionType);
							data.PositionDiscrMult = driveParamHolder.GetPosDiscr(axis.MotionType, true);
							data.VelocityDiscrMult = driveParamHolder.GetVelDiscr(axis.MotionType, true);
							data.Unit = TextUtilites.GetUnitText(axis.UnitType);
							if (axis.Channel != null)
							{
								data.ChanNumber = axis.Channel.Number;
							}
							else
							{
								data.ChanNumber = 0;
							}
						}
						if (oper_data.Drives != null && index < oper_data.Drives.Count)
						{
                            data.DriveStatus = oper_data.Drives[index].DriveStatus;
                            data.Active = oper_data.Drives[index].Active;
                            data.Ready = oper_data.Drives[index].Ready;
                            data.Enabled = oper_data.Drives[index].Enabled;
                            data.Referenced = oper_data.Drives[index].Referred;
                            data.IsEmergencyStopped = oper_data.Drives[index].EmergencyStopped;							
							data.CmdPosDiscr = oper_data.Drives[index].cmd_pos;
							data.CurPosDiscr = oper_data.Drives[index].cur_pos;
							// The error is current minus commanded, so a drive lagging behind a
							// positive command gives a negative error.
							data.PosErrorDiscr = data.CurPosDiscr - data.CmdPosDiscr;
							data.CmdVelDiscr = oper_data.Drives[index].cmd_vel;
							data.CurVelDiscr = oper_data.Drives[index].cur_vel;
							data.VelErrorDiscr = data.CurVelDiscr - data.CmdVelDiscr;
							data.CmdPos = data.CmdPosDiscr * data.PositionDiscrMult;
							data.CurPos = data.CurPosDiscr * data.PositionDiscrMult;
							data.PosError = data.PosErrorDiscr * data.PositionDiscrMult;
							data.CmdVel = data.CmdVelDiscr * data.VelocityDiscrMult;
							data.CurVel = data.CurVelDiscr * data.VelocityDiscrMult;
							data.VelError = data.VelErrorDiscr * data.VelocityDiscrMult;
							data.CurTorqueDiscr = oper_data.Drives[index].cur_torq;
							// The raw torque is divided by 10, so 125 becomes 12.5 percent.
							data.CurTorquePercent = ((double)oper_data.Drives[index].cur_torq) / 10;
						}
					});
					
				}
			}
			return ErrorCodes.NoError;
		}

		public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
		{
			base.UpdateInterfaceSettings(interfaceSettings);
			// Only the legend labels take the header colours and font; each row control gets the
			// full settings.
			tableLegend.Controls.OfType<Label>().ToList().ForEach(x => {
				x.BackColor = interfaceSettings.HeaderBackColor;
				x.Font = interfaceSettings.HeaderFont;
				x.ForeColor = interfaceSettings.HeaderForeColor;
			});

			_driveDiagDriveControls.ToList().ForEach(x => x.Value.UpdateInterfaceSettings(
				interfaceSettings));
		}

		private void DriveDiagControl_Load(object sender, EventArgs e)
		{
			// A top-docked control added later sits above those added before it, so adding in
			// reverse order puts the first drive at the top.
			_driveDiagDriveControls.Reverse().ToList().ForEach(x =>
			{
				panelAxes.Controls.Add(x.Value);
				x.Value.Dock = DockStyle.Top;
			});
			SetSelectedDrive();
		}

		public void Activate(bool bActivate)
		{
			Active = bActivate;
        }

		public override void NcDataUpdate()
		{
			if(Active)
			{
				LockGui();
				UpdateData();
				// The flag tells the GUI side that the holders hold new values for GuiUpdate to
				// show.
				_data_changed = true;
				UnlockGui();
			}
		}
		public override void GuiUpdate()
		{
			if (Active)
			{
				LockGui();
				_data_changed = false;
				_driveDiagDriveControls.ToList().ForEach(x =>
				{
					DriveDiagDriveControl control = x.Value;
					int index = x.Key;
					DriveDiagDataHolder data = _driveDiagData[index];
					if (data != null)
					{
						control.UpdateData(data);
					}
				});
				UnlockGui();
			}
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Selection changes here, and the key still goes on to the base handler.
			if (msg.Msg == 0x100 && Active) // WM_KEYDOWN
			{
				if (msg.WParam == (IntPtr)Keys.Down)
				{
					Selection_Down();
				}
				else if (msg.WParam == (IntPtr)Keys.Up)
				{
					Selection_Up();
				}
				else if(msg.WParam == (IntPtr)Keys.PageDown)
				{
					Selection_PageDown();
				}
				else if(msg.WParam == (IntPtr)Keys.PageUp)
                {
					Selection_PageUp();
				}
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Moving past the last row wraps to the first, and Selection_Up wraps from the first to
		/// the last.
		/// </summary>
		private void Selection_Down()
		{
			_selectedDriveIndex++;
			if (_selectedDriveIndex >= _driveDiagDriveControls.Count)
			{
				_selectedDriveIndex = 0;
			}
			SetSelectedDrive();
		}

		private void Selection_Up()
		{
			_selectedDriveIndex--;
			if (_selectedDriveIndex < 0)
			{
				_selectedDriveIndex = _driveDiagDriveControls.Count - 1; 
			}
			SetSelectedDrive();
		}

		/// <summary>
		/// The step is one more than the number of rows that fit in the panel. Example: a 409-pixel
		/// panel with 40-pixel rows gives 409/40+1 = 11. The result is clamped to the last row and
		/// does not wrap.
		/// </summary>
		private void Selection_PageDown()
        {
			var items = _driveDiagDriveControls.ToArray();
			if(items.Count() > 0)
            {
				int height = panelAxes.ClientRectangle.Height / items[_selectedDriveIndex].Value.Height + 1;
				_selectedDriveIndex += height;
				if (_selectedDriveIndex >= _driveDiagDriveControls.Count)
				{
					_selectedDriveIndex = _driveDiagDriveControls.Count - 1;
				}
			}
			SetSelectedDrive();
		}

		private void Selection_PageUp()
		{
			// Uses the same step as page down, but clamps at position 0.
			var items = _driveDiagDriveControls.ToArray();
			if (items.Count() > 0)
			{
				int height = panelAxes.ClientRectangle.Height / items[_selectedDriveIndex].Value.Height + 1;
				_selectedDriveIndex -= height;
				if (_selectedDriveIndex < 0)
				{
					_selectedDriveIndex = 0;
				}
			}
			SetSelectedDrive();
		}

		/// <summary>
		/// Positions follow the dictionary's enumeration order, the same order used to dock the
		/// rows. Exactly one row is marked selected and scrolled into view; an empty list does
		/// nothing.
		/// </summary>
		private void SetSelectedDrive()
		{
			var items = _driveDiagDriveControls.ToArray();
			if (items.Count() > 0)
			{

				for (int i = 0; i < _driveDiagDriveControls.Count; ++i)
				{
					if (i != _selectedDriveIndex)
					{
						items[i].Value.Selected = false;
					}
					else
					{
						items[i].Value.Selected = true;
						panelAxes.ScrollControlIntoView(items[i].Value);
					}
				}
			}
		}

		public override void SendKeysToControl(string keys)
		{
			// These key tokens map to the same navigation as real keystrokes, and any other string
			// is passed on to SendKeys.Send.
			switch (keys)
			{
				case "{UP}":
					Selection_Up();
					break;
				case "{DOWN}":
					Selection_Down();
					break;
				case "{PGUP}":
					Selection_PageUp();
					break;
				case "{PGDN}":
					Selection_PageDown();
					break;
				default:
					SendKeys.Send(keys);
					break;
			}
			return;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			tableLegend = new TableLayoutPanel();
			labelNum = new Label();
			labelAxName = new Label();
			labelStatus = new Label();
			labelMotion = new Label();
			labelCmdPos = new Label();
			labelCurPos = new Label();
			labelCurVel = new Label();
			panelAxes = new Panel();
			tableLegend.SuspendLayout();
			SuspendLayout();
			// tableLegend
			tableLegend.ColumnCount = 7;
			tableLegend.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 40F));
			tableLegend.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 70F));
			tableLegend.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150F));
			tableLegend.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 50F));
			tableLegend.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
			tableLegend.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33334F));
			tableLegend.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 33.33333F));
			tableLegend.Controls.Add(labelNum, 0, 0);
			tableLegend.Controls.Add(labelAxName, 1, 0);
			tableLegend.Controls.Add(labelStatus, 2, 0);
			tableLegend.Controls.Add(labelMotion, 3, 0);
			tableLegend.Controls.Add(labelCmdPos, 4, 0);
			tableLegend.Controls.Add(labelCurPos, 5, 0);
			tableLegend.Controls.Add(labelCurVel, 6, 0);
			tableLegend.Dock = DockStyle.Top;
			tableLegend.Location = new Point(0, 0);
			tableLegend.Name = "tableLegend";
			tableLegend.RowCount = 1;
			tableLegend.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			tableLegend.Size = new Size(757, 40);
			tableLegend.TabIndex = 0;
			// labelNum
			labelNum.Dock = DockStyle.Fill;
			labelNum.Location = new Point(1, 0);
			labelNum.Margin = new Padding(1, 0, 1, 0);
			labelNum.Name = "labelNum";
			labelNum.Size = new Size(38, 40);
			labelNum.TabIndex = 0;
			labelNum.Text = "№";
			labelNum.TextAlign = ContentAlignment.MiddleCenter;
			// labelAxName
			labelAxName.Dock = DockStyle.Fill;
			labelAxName.Location = new Point(41, 0);
			labelAxName.Margin = new Padding(1, 0, 1, 0);
			labelAxName.Name = "labelAxName";
			labelAxName.Size = new Size(68, 40);
			labelAxName.TabIndex = 0;
			labelAxName.Text = "Ось";
			labelAxName.TextAlign = ContentAlignment.MiddleCenter;
			// labelStatus
			labelStatus.Dock = DockStyle.Fill;
			labelStatus.Location = new Point(111, 0);
			labelStatus.Margin = new Padding(1, 0, 1, 0);
			labelStatus.Name = "labelStatus";
			labelStatus.Size = new Size(148, 40);
			labelStatus.TabIndex = 0;
			labelStatus.Text = "Статус";
			labelStatus.TextAlign = ContentAlignment.MiddleCenter;
			// labelMotion
			labelMotion.Dock = DockStyle.Fill;
			labelMotion.Location = new Point(261, 0);
			labelMotion.Margin = new Padding(1, 0, 1, 0);
			labelMotion.Name = "labelMotion";
			labelMotion.Size = new Size(48, 40);
			labelMotion.TabIndex = 0;
			labelMotion.TextAlign = ContentAlignment.MiddleCenter;
			// labelCmdPos
			labelCmdPos.Dock = DockStyle.Fill;
			labelCmdPos.Location = new Point(311, 0);
			labelCmdPos.Margin = new Padding(1, 0, 1, 0);
			labelCmdPos.Name = "labelCmdPos";
			labelCmdPos.Size = new Size(146, 40);
			labelCmdPos.TabIndex = 0;
			labelCmdPos.Text = "Командная";
			labelCmdPos.TextAlign = ContentAlignment.MiddleCenter;
			// labelCurPos
			labelCurPos.Dock = DockStyle.Fill;
			labelCurPos.Location = new Point(459, 0);
			labelCurPos.Margin = new Padding(1, 0, 1, 0);
			labelCurPos.Name = "labelCurPos";
			labelCurPos.Size = new Size(147, 40);
			labelCurPos.TabIndex = 0;
			labelCurPos.Text = "Текущая";
			labelCurPos.TextAlign = ContentAlignment.MiddleCenter;
			// labelCurVel
			labelCurVel.Dock = DockStyle.Fill;
			labelCurVel.Location = new Point(608, 0);
			labelCurVel.Margin = new Padding(1, 0, 1, 0);
			labelCurVel.Name = "labelCurVel";
			labelCurVel.Size = new Size(148, 40);
			labelCurVel.TabIndex = 0;
			labelCurVel.Text = "Скорость";
			labelCurVel.TextAlign = ContentAlignment.MiddleCenter;
			// panelAxes
			panelAxes.AutoScroll = true;
			panelAxes.Dock = DockStyle.Fill;
			panelAxes.Location = new Point(0, 40);
			panelAxes.Name = "panelAxes";
			panelAxes.Size = new Size(757, 409);
			panelAxes.TabIndex = 1;
			// DriveDiagControl
			AutoScaleMode = AutoScaleMode.None;
			Controls.Add(panelAxes);
			Controls.Add(tableLegend);
			Name = "DriveDiagControl";
			Size = new Size(757, 449);
			Load += new EventHandler(DriveDiagControl_Load);
			tableLegend.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
