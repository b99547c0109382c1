/*
 * Fills and refreshes a per-drive grid of command, actual and difference values read from the
 * connected numerical controller, and converts the amplitude the user types into drive discretes
 * and back. It also stops a drive, closes a measurement and shows its signals, and writes log text
 * for the SERCANS tab. StartRegulatorsInfo builds the grid columns and rows and sets
 * _drives_count; UpdateRegulatorsInfo, Reg_Update_Unit_And_Values, StopDrive and EndMeasure do
 * nothing while that count is zero. StopRegulatorsInfo clears the grid and resets the count. The
 * SERCANS helpers first fetch the card's mapped address through PrepareSercansData and then send
 * one command through the SERCOS driver.
 */
using EvvaVo;
using DravoTra;
using PcNcCommClient;
using System;
using System.Windows.Forms;

namespace WinNcTestApp
{
	// main test application form
	public partial class Form1 : BaseNcForm, IMainNcControlReceiver
	{
		/// <summary>
		/// Builds the regulator grid from the machine parameters: one frozen name column, then one
		/// column per drive, then one row per displayed quantity. Returns early, leaving the grid
		/// empty and _drives_count unchanged, when there is no connection or no drives. Each call
		/// adds one RegulatorTypeChanged subscription, so calls should pair with
		/// StopRegulatorsInfo.
		/// </summary>
		private void StartRegulatorsInfo()
		{
			if (client == null || client.NcFunctions == null || client.IsConnected == false)
			{
				return;
			}

			dataGridView_Regulators.Columns.Clear();
			comboBox_regulator_select_drive.Items.Clear();

			// The combo box is refilled only when its item count differs from the number of
			// RegulatorActionTypes values. The order of the three entries sets the index meaning
			// used elsewhere: 0 position, 1 velocity, 2 torque. The default selection is velocity.
			if (comboBox_regulator_action_type.Items.Count != Enum.GetValues(typeof(RegulatorActionTypes)).Length)
			{
				comboBox_regulator_action_type.Items.Clear();
				comboBox_regulator_action_type.Items.Add("Полож.");
				comboBox_regulator_action_type.Items.Add("Скор.");
				comboBox_regulator_action_type.Items.Add("Момент");
				comboBox_regulator_action_type.SelectedIndex = 1;
			}

			int drives_count = client.MachParams._NcMachParam_t.DriveMachParam.Length;

			if (drives_count <= 0)
			{
				return;
			}

			DataGridViewColumn column_main = new DataGridViewColumn(new DataGridViewTextBoxCell());
			column_main.HeaderText = "Парам";
			dataGridView_Regulators.Columns.Add(column_main);
			// Header tag -1 marks the name column, so UpdateRegulatorsInfo skips it. Drive columns
			// carry their zero-based drive index instead.
			column_main.HeaderCell.Tag = -1;
			column_main.Frozen = true;

			for (int num_drive = 0; num_drive < drives_count; num_drive++)
			{
				try
				{
					DataGridViewColumn column = new DataGridViewColumn(new DataGridViewTextBoxCell());
					column.HeaderText = "Привод " + (num_drive + 1);
					dataGridView_Regulators.Columns.Add(column);
					column.HeaderCell.Tag = num_drive;
					// The column tag holds the drive's DriveMachParamHolder, which
					// UpdateRegulatorsInfo casts back to pass to the unit formatters.
					column.Tag = client.MachParams.DataHolder.Drives[num_drive];
					// Items are added in drive order, so the combo's selected index is later used
					// directly as the drive index.
					comboBox_regulator_select_drive.Items.Add("Прив. " + (num_drive + 1));
				}
				catch (Exception)
				{
				}
			}

			if (comboBox_regulator_select_drive.Items.Count > 0)
			{
				comboBox_regulator_select_drive.SelectedIndex = 0;
			}

			int row_index = 0;

			row_index = dataGridView_Regulators.Rows.Add();
			// The row tag, not the row position, picks what UpdateRegulatorsInfo writes into each
			// cell, so rows can be reordered or added here as long as the switch there handles the
			// new tag.
			dataGridView_Regulators.Rows[row_index].Tag = RegulatorsRowsTypes.driveAx;
			dataGridView_Regulators[0, row_index].Value = "Ось";

			row_index = dataGridView_Regulators.Rows.Add();
			dataGridView_Regulators.Rows[row_index].Tag = RegulatorsRowsTypes.driveType;
			dataGridView_Regulators[0, row_index].Value = "Тип";

			row_index = dataGridView_Regulators.Rows.Add();
			dataGridView_Regulators.Rows[row_index].Tag = RegulatorsRowsTypes.driveMode;
			dataGridView_Regulators[0, row_index].Value = "Режим";

			row_index = dataGridView_Regulators.Rows.Add();
			dataGridView_Regulators.Rows[row_index].Tag = RegulatorsRowsTypes.driveCmdPos;
			dataGridView_Regulators[0, row_index].Value = "CmdPos";
			dataGridView_Regulators[0, row_index].ToolTipText = "В дискретах привода (в скобках, если есть ось - мм)";

			row_index = dataGridView_Regulators.Rows.Add();
			dataGridView_Regulators.Rows[row_index].Tag = RegulatorsRowsTypes.driveCurPos;
			dataGridView_Regulators[0, row_index].Value = "CurPos";
			dataGridView_Regulators[0, row_index].ToolTipText = "В дискретах привода (в скобках, если есть ось - мм)";

			row_index = dataGridView_Regulators.Rows.Add();
			dataGridView_Regulators.Rows[row_index].Tag = RegulatorsRowsTypes.driveDeltaPos;
			dataGridView_Regulators[0, row_index].Value = "DeltaPos";
			dataGridView_Regulators[0, row_index].ToolTipText = "В дискретах привода (в скобках, если есть ось - мм)";

			row_index = dataGridView_Regulators.Rows.Add();
			dataGridView_Regulators.Rows[row_index].Tag = RegulatorsRowsTypes.driveCmdVel;
			dataGridView_Regulators[0, row_index].Value = "CmdVel";
			dataGridView_Regulators[0, row_index].ToolTipText = "В дискретах привода (в скобках, если есть ось - мм в секунду)";

			row_index = dataGridView_Regulators.Rows.Add();
			dataGridView_Regulators.Rows[row_index].Tag = RegulatorsRowsTypes.driveCurVel;
			dataGridView_Regulators[0, row_index].Value = "CurVel";
			dataGridView_Regulators[0, row_index].ToolTipText = "В дискретах привода (в скобках, если есть ось - мм в секунду)";

			row_index = dataGridView_Regulators.Rows.Add();
			dataGridView_Regulators.Rows[row_index].Tag = RegulatorsRowsTypes.driveDeltaVel;
			dataGridView_Regulators[0, row_index].Value = "DeltaVel";
			dataGridView_Regulators[0, row_index].ToolTipText = "В дискретах привода (в скобках, если есть ось - мм в секунду)";

			row_index = dataGridView_Regulators.Rows.Add();
			dataGridView_Regulators.Rows[row_index].Tag = RegulatorsRowsTypes.driveIntCmdVel;
			dataGridView_Regulators[0, row_index].Value = "IntCmdVel";
			dataGridView_Regulators[0, row_index].ToolTipText = "В дискретах привода (в скобках, если есть ось - мм в секунду)";

			row_index = dataGridView_Regulators.Rows.Add();
			dataGridView_Regulators.Rows[row_index].Tag = RegulatorsRowsTypes.driveCmdAcc;
			dataGridView_Regulators[0, row_index].Value = "CmdAcc";
			dataGridView_Regulators[0, row_index].ToolTipText = "В дискретах привода (в скобках, если есть ось - мм в секунду^2)";

			row_index = dataGridView_Regulators.Rows.Add();
			dataGridView_Regulators.Rows[row_index].Tag = RegulatorsRowsTypes.driveCurAcc;
			dataGridView_Regulators[0, row_index].Value = "CurAcc";
			dataGridView_Regulators[0, row_index].ToolTipText = "В дискретах привода (в скобках, если есть ось - мм в секунду^2)";

			row_index = dataGridView_Regulators.Rows.Add();
			dataGridView_Regulators.Rows[row_index].Tag = RegulatorsRowsTypes.driveIntCmdTorq;
			dataGridView_Regulators[0, row_index].Value = "IntCmdTorq";
			dataGridView_Regulators[0, row_index].ToolTipText = "В дискретах привода";

			row_index = dataGridView_Regulators.Rows.Add();
			dataGridView_Regulators.Rows[row_index].Tag = RegulatorsRowsTypes.driveZeroShift;
			dataGridView_Regulators[0, row_index].Value = "ZeroShift";
			dataGridView_Regulators[0, row_index].ToolTipText = "В дискретах привода (в скобках, если есть ось - мм)";

			row_index = dataGridView_Regulators.Rows.Add();
			dataGridView_Regulators.Rows[row_index].Tag = RegulatorsRowsTypes.driveExtEnc;
			dataGridView_Regulators[0, row_index].Value = "ExtEnc";
			dataGridView_Regulators[0, row_index].ToolTipText = "В дискретах энкодера";

			// Set last: a nonzero count is what allows the refresh, measurement and amplitude code
			// to run.
			_drives_count = drives_count;

			labRegControl1.Regulators.RegulatorTypeChanged += new EventHandler<ChangeRegulatorTypeEventData>(Regulators_RegulatorTypeChanged);
		}

		void Regulators_RegulatorTypeChanged(object sender, ChangeRegulatorTypeEventData e)
		{
			SetPictureForRegulator(e.regulator, e.type);
		}

		/// <summary>
		/// Refreshes every drive column from a fresh snapshot of drive data. If the base data
		/// cannot be read, the refresh is skipped and the grid keeps its previous values. Errors
		/// for a single column are swallowed, so the other columns still update.
		/// </summary>
		private void UpdateRegulatorsInfo()
		{
			if (client == null || client.NcFunctions == null || client.AxesList == null || _drives_count == 0)
			{
				return;
			}

			labRegControl1.UpdateData();

			ALL_DRIVES_OPER_T drives_oper_data = client.DriveOperData;

			ALL_DRIVES_BASE_T drives_base_data = new ALL_DRIVES_BASE_T();
			if (client.DriverGetDrivesBaseData(ref drives_base_data) != ErrorCodes.NoError)
			{
				return;
			}

			for (int col = 0; col < dataGridView_Regulators.Columns.Count; ++col)
			{
				try
				{
					DataGridViewColumn current_column = dataGridView_Regulators.Columns[col];

					int drive_index = (int)current_column.HeaderCell.Tag;

					// Skips the name column (tag -1) and any tag outside 0..31 before that tag is
					// used to index the drives arrays.
					if (drive_index < 0 || drive_index >= 32)
					{
						continue;
					}

					RegulatorsRowsTypes regt = RegulatorsRowsTypes.none;

					DriveMachParamHolder mach_info = (DriveMachParamHolder)current_column.Tag;

					AbstractAxis axis_by_drive = client.AxesList.GetAt(mach_info.AxIndex);

					string cell_text = String.Empty;

					// The motion type chosen for unit conversion starts from the drive's command
					// mode: both position modes map to Linear, and other modes keep the enum's
					// default. A bound axis overrides it with its own motion type.
					CommonMotionType common_mot_type = default(CommonMotionType);
					switch (drives_oper_data.drives[drive_index].CmdMode)
					{
						case DriveCmdMode.VelPos:
						case DriveCmdMode.CmdPos:
							common_mot_type = CommonMotionType.Linear;
							break;
						case DriveCmdMode.VelSpindle:
							common_mot_type = CommonMotionType.VelSpindle;
							break;
						case DriveCmdMode.VelNotSpindle:
							common_mot_type = CommonMotionType.VelNotSpindle;
							break;
					}

					if (axis_by_drive != null)
					{
						common_mot_type = axis_by_drive.MotionType;
					}

					for (int row = 0; row < dataGridView_Regulators.Rows.Count; row++)
					{
						// Reset for every row, so a row whose tag matches no case is written as an
						// empty cell.
						cell_text = String.Empty;

						regt = (RegulatorsRowsTypes)dataGridView_Regulators.Rows[row].Tag;

						switch (regt)
						{
							case RegulatorsRowsTypes.driveAx:
								if (axis_by_drive != null && !String.IsNullOrEmpty(axis_by_drive.Name))
								{
									cell_text = axis_by_drive.Name;
								}
								break;
							case RegulatorsRowsTypes.driveType:
								cell_text = drives_base_data.drives[drive_index].DriveType.ToString();
								break;
							case RegulatorsRowsTypes.driveMode:
								DriveCmdMode md = drives_oper_data.drives[drive_index].CmdMode;
								cell_text = md.ToString();
								break;
							case RegulatorsRowsTypes.driveCmdPos:
								// "D9" pads the integer to nine digits. For example, 1234 becomes
								// "000001234" and -1234 becomes "-000001234". The value in axis
								// units is appended in parentheses only when the drive has an
								// axis.
								cell_text = drives_oper_data.drives[drive_index].cmd_pos.ToString("D9");
								if (axis_by_drive != null)
								{
									cell_text = cell_text + " (" + PcNcFormatUtilities.GetFormattedPos(mach_info, common_mot_type, drives_oper_data.drives[drive_index].cmd_pos) + ")";
								}
								break;
							case RegulatorsRowsTypes.driveCurPos:
								cell_text = drives_oper_data.drives[drive_index].cur_pos.ToString("D9");
								if (axis_by_drive != null)
								{
									cell_text = cell_text + " (" + PcNcFormatUtilities.GetFormattedPos(mach_info, common_mot_type, drives_oper_data.drives[drive_index].cur_pos) + ")";
								}
								break;
							case RegulatorsRowsTypes.driveDeltaPos:
								// The difference is command minus actual. For example, cmd_pos
								// 1000 and cur_pos 990 show "000000010", and a lagging drive
								// moving negative shows a negative value.
								cell_text = (drives_oper_data.drives[drive_index].cmd_pos - drives_oper_data.drives[drive_index].cur_pos).ToString("D9");
								if (axis_by_drive != null)
								{
									cell_text = cell_text + " (" + PcNcFormatUtilities.GetFormattedPos(mach_info, common_mot_type, drives_oper_data.drives[drive_index].cmd_pos - drives_oper_data.drives[drive_index].cur_pos) + ")";
								}
								break;
							case RegulatorsRowsTypes.driveCmdVel:
								cell_text = drives_oper_data.drives[drive_index].cmd_vel.ToString("D9");
								if (axis_by_drive != null)
								{
									cell_text = cell_text + " (" + PcNcFormatUtilities.GetFormattedVel(mach_info, common_mot_type, drives_oper_data.drives[drive_index].cmd_vel) + ")";
								}
								break;
							case RegulatorsRowsTypes.driveCurVel:
								cell_text = drives_oper_data.drives[drive_index].cur_vel.ToString("D9");
								if (axis_by_drive != null)
								{
									cell_text = cell_text + " (" + PcNcFormatUtilities.GetFormattedVel(mach_info, common_mot_type, drives_oper_data.drives[drive_index].cur_vel) + ")";
								}
								break;
							case RegulatorsRowsTypes.driveDeltaVel:
								cell_text = (drives_oper_data.drives[drive_index].cmd_vel - drives_oper_data.drives[drive_index].cur_vel).ToString("D9");
								if (axis_by_drive != null)
								{
									cell_text = cell_text + " (" + PcNcFormatUtilities.GetFormattedVel(mach_info, common_mot_type, drives_oper_data.drives[drive_index].cmd_vel - drives_oper_data.drives[drive_index].cur_vel) + ")";
								}
								break;
							case RegulatorsRowsTypes.driveIntCmdVel:
								cell_text = drives_oper_data.drives[drive_index].dr_cmd_vel.ToString("D9");
								if (axis_by_drive != null)
								{
									cell_text = cell_text + " (" + PcNcFormatUtilities.GetFormattedVel(mach_info, common_mot_type, drives_oper_data.drives[drive_index].dr_cmd_vel) + ")";
								}
								break;
							case RegulatorsRowsTypes.driveCmdAcc:
								// Acceleration and torque come from the base data fetched above,
								// not from the operating snapshot used by the position and
								// velocity rows.
								cell_text = drives_base_data.drives[drive_index].cmd_acc.ToString("D9");
								if (axis_by_drive != null)
								{
									cell_text = cell_text + " (" + PcNcFormatUtilities.GetFormattedVel(mach_info, common_mot_type, drives_base_data.drives[drive_index].cmd_acc) + ")";
								}
								break;
							case RegulatorsRowsTypes.driveCurAcc:
								cell_text = drives_base_data.drives[drive_index].cur_acc.ToString("D9");
								if (axis_by_drive != null)
								{
									cell_text = cell_text + " (" + PcNcFormatUtilities.GetFormattedVel(mach_info, common_mot_type, drives_base_data.drives[drive_index].cur_acc) + ")";
								}
								break;
							case RegulatorsRowsTypes.driveIntCmdTorq:
								cell_text = drives_base_data.drives[drive_index].cmd_torq.ToString("D9");
								break;
							case RegulatorsRowsTypes.driveZeroShift:
								cell_text = drives_oper_data.drives[drive_index].zero_shift.ToString("D9");
								if (axis_by_drive != null)
								{
									cell_text = cell_text + " (" + PcNcFormatUtilities.GetFormattedPos(mach_info, common_mot_type, drives_oper_data.drives[drive_index].zero_shift) + ")";
								}
								break;
							case RegulatorsRowsTypes.driveExtEnc:
								cell_text = drives_oper_data.drives[drive_index].enc_pos.ToString("D9");
								if (axis_by_drive != null)
								{
									cell_text = cell_text + " (" + PcNcFormatUtilities.GetFormattedPos(mach_info, common_mot_type, drives_oper_data.drives[drive_index].enc_pos) + ")";
								}
								break;
						}

						// Written through the column's own Index, so the value lands in that
						// drive's column whatever its position in the loop.
						dataGridView_Regulators[current_column.Index, row].Value = cell_text;
					}
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Can be called from any thread. Off the UI thread the cleanup is posted with BeginInvoke
		/// and runs later, after this method has returned.
		/// </summary>
		private void StopRegulatorsInfo()
		{
			if (this.InvokeRequired)
			{
				DlgVoid dele = new DlgVoid(InternalStopRegulatorsInfo);
				this.BeginInvoke(dele);
				return;
			}
			InternalStopRegulatorsInfo();
		}

		private void InternalStopRegulatorsInfo()
		{
			// Removing a new delegate instance works because delegates compare equal by target and
			// method. It runs even when the count is already zero, which undoes a subscription
			// left by a Start that ended early.
			labRegControl1.Regulators.RegulatorTypeChanged -= new EventHandler<ChangeRegulatorTypeEventData>(Regulators_RegulatorTypeChanged);

			if (_drives_count == 0)
			{
				return;
			}

			_drives_count = 0;

			dataGridView_Regulators.Columns.Clear();
			comboBox_regulator_select_drive.Items.Clear();
		}

		/// <summary>
		/// Returns true with the combo's selected index when a drive is selected within
		/// 0.._drives_count-1. Otherwise it returns false with index 0, so callers must check the
		/// result before using index.
		/// </summary>
		private bool GetCurDriveIndex(out UInt16 index)
		{
			index = 0;

			// нет осей - выход
			if (comboBox_regulator_select_drive.Items.Count <= 0)
			{
				return false;
			}

			// не выбран - выход
			if (comboBox_regulator_select_drive.SelectedIndex < 0 || comboBox_regulator_select_drive.SelectedIndex >= _drives_count)
			{
				return false;
			}

			try
			{
				index = (UInt16)comboBox_regulator_select_drive.SelectedIndex;
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Stops the measurement on the controller before the results are read. Reading them and
		/// showing the form always happen on the UI thread, posted there when the caller is on
		/// another thread.
		/// </summary>
		private void EndMeasure(string title)
		{
			if (client == null || client.NcFunctions == null || client.AxesList == null || _drives_count == 0)
			{
				return;
			}

			// завершим измерения на Панели
			client.NcFunctions.SetMeasControl(DiagMeasureControl.Stop);

			if (this.InvokeRequired)
			{
				// запущенно в потоке дриверного класса связи
				DlgString dele = new DlgString(ShowDialogThreadProc);
				// запускаем наш делегат в потоке формы
				this.BeginInvoke(dele, new object[] { title });
				return;
			}

			ShowDialogThreadProc(title);
		}

		/// <summary>
		/// Loads the measurement through KgNcMeasure and opens a MeasViewForm with its points. Any
		/// exception is swallowed, so a failure shows nothing beyond the message boxes below.
		/// </summary>
		private void ShowDialogThreadProc(string title)
		{
			try
			{
				KgNcMeasure measure = new KgNcMeasure();

				if (measure.Init(this.client) != ErrorCodes.NoError)
				{
					return;
				}

				ErrorCodes err = measure.ReadMeasure(null);
				if (err != ErrorCodes.NoError)
				{
					// A timeout means the data is only partly read: the user is warned and the
					// partial points are still shown. Any other error stops here.
					if (err == ErrorCodes.TimeoutError)
					{
						MessageBox.Show("Не удалось прочитать часть данных измерения; результаты могут быть недостоверны", "Чтение данных из ядра", MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
					else
					{
						MessageBox.Show("Не удалось прочитать данные измерения", "Чтение данных из ядра", MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
				}

				MeasViewForm m = new MeasViewForm(client);
				m.MeasureFilter.Clear();
				m.MeasureFilter.Enabled = false;

				// НОМЕР ОСИ
				int axn = comboBox_regulator_select_drive.SelectedIndex;

				// The filter follows the action type index: 0 shows the command and actual
				// position signals, 1 the drive and actual velocity signals. For torque, the
				// filter stays disabled, so all recorded signals are shown.
				if (comboBox_regulator_action_type.SelectedIndex == 0)
				{
					m.MeasureFilter.AddAx(axn);
					m.MeasureFilter.AddSignalType(SignalType.DrCmdPos);
					m.MeasureFilter.AddSignalType(SignalType.AxDrPos);
					m.MeasureFilter.Enabled = true;
				}
				else if (comboBox_regulator_action_type.SelectedIndex == 1)
				{
					m.MeasureFilter.AddAx(axn);
					m.MeasureFilter.AddSignalType(SignalType.AxDrVel);
					m.MeasureFilter.AddSignalType(SignalType.AxActVel);

					m.MeasureFilter.Enabled = true;
				}

				// назначим заголовок формы и данные измерения
				m.Text = title;
				m.PointsList = measure.PointsList;
				m.Show();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Halts a drive by reading back its current command values and rewriting them with only
		/// the velocity zeroed, so position and torque commands stay as they were. If the read
		/// fails, nothing is written, and exceptions are swallowed.
		/// </summary>
		private void StopDrive(UInt16 drive_index)
		{
			if (client == null || client.NcFunctions == null || client.AxesList == null || _drives_count == 0)
			{
				return;
			}

			Int32 velocity = 0;
			Int32 position = 0;
			Int32 torque = 0;

			try
			{
				if (DrvCommandUtilites.GetCmdValues(client.NcFunctions, drive_index, ref position, ref velocity, ref torque) != ErrorCodes.NoError)
				{
					return;
				}

				velocity = 0;

				DrvCommandUtilites.SetCmdValues(client.NcFunctions, drive_index, ref position, ref velocity, ref torque);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Handlers that take their value from the text box pass true, which converts the typed
		/// amount into discretes. Only the spinner handler passes false, which converts discretes
		/// back into text.
		/// </summary>
		private void comboBox_regulator_select_drive_SelectionChangeCommitted(object sender, EventArgs e)
		{
			Reg_Update_Unit_And_Values(true);
		}

		private void comboBox_regulator_action_type_SelectionChangeCommitted(object sender, EventArgs e)
		{
			Reg_Update_Unit_And_Values(true);
		}

		private void checkBox_reg_autoset_ampl_CheckedChanged(object sender, EventArgs e)
		{
			// Unchecking the box does nothing: only turning it on recalculates the amplitude.
			if (checkBox_reg_autoset_ampl.Checked == true)
			{
				Reg_Update_Unit_And_Values(true);
			}
		}

		private void textBox_reg_text_value_TextChanged(object sender, EventArgs e)
		{
			Reg_Update_Unit_And_Values(true);
		}

		private void numericUpDown_regulator_ampl_ValueChanged(object sender, EventArgs e)
		{
			Reg_Update_Unit_And_Values(false);
		}

		/// <summary>
		/// Keeps the text box, in turns or turns per second, and the spinner, in drive discretes,
		/// consistent for the selected drive. The conversion factor comes from the drive's machine
		/// parameters, and a zero factor stops without changes. With text_value_changed false, an
		/// unparsable text is ignored because the value is then recomputed from the spinner.
		/// </summary>
		private void Reg_Update_Unit_And_Values(bool text_value_changed)
		{
			if (client == null || client.ConnectState != ConnectStates.Connected || client.NcFunctions == null || _drives_count == 0)
			{
				return;
			}

			UInt16 drive_index = 0;
			if (GetCurDriveIndex(out drive_index) == false)
			{
				return;
			}

			// Both the raw parameter struct and its holder are needed. The struct supplies the
			// conversion factors, and a missing holder or an exception while indexing stops the
			// update.
			DriveMachParam_t mach_info = new DriveMachParam_t();
			DriveMachParamHolder mach_info_holder = null;
			try
			{
				mach_info = client.MachParams.Data.DriveMachParam[drive_index];

				if (client.MachParams.DataHolder != null && client.MachParams.DataHolder.Drives != null &&
					client.MachParams.DataHolder.Drives.Count >= drive_index)
				{
					mach_info_holder = client.MachParams.DataHolder.Drives[drive_index];
				}
			}
			catch (Exception)
			{
				return;
			}

			if (mach_info_holder == null)
			{
				return;
			}

			double value = 0;

			if (double.TryParse(textBox_reg_text_value.Text, out value) == false)
			{
				if (text_value_changed)
				{
					return;
				}
			}

			double disrt_per_trans_unit = 1;
			Int32 num_discr = 0;


			switch (comboBox_regulator_action_type.SelectedIndex)
			{
				case 0: // полож.

					label_unit.Text = "обор.";
					disrt_per_trans_unit = (mach_info.hedgehogs_per_turn);
					if (disrt_per_trans_unit == 0)
					{
						return;
					}

					if (text_value_changed)
					{
						// Rounds to the nearest discrete, with exact halves going down. For
						// example, 1.25 turns at 4000 discretes per turn gives ceil(5000 - 0.5) =
						// 5000; a product of 10.5 gives 10 and 10.6 gives 11.
						num_discr = (Int32)Math.Ceiling(value * disrt_per_trans_unit - 0.5);
						SetRegDriveDiscrValue(num_discr);
					}
					else
					{
						num_discr = (Int32)numericUpDown_regulator_ampl.Value;
						// Integer divided by double gives a fractional result. For example, 5000
						// discretes at 4000 per turn shows "1.25000" turns.
						value = num_discr / disrt_per_trans_unit;
						SetRegTextValue(value);
					}

					break;
				case 1: // скор.

					label_unit.Text = "об/сек";
					disrt_per_trans_unit = (mach_info.hedgehogs_per_turn_in_second);
					if (disrt_per_trans_unit == 0)
					{
						return;
					}

					if (text_value_changed)
					{
						num_discr = (Int32)Math.Ceiling(value * disrt_per_trans_unit - 0.5);
						SetRegDriveDiscrValue(num_discr);
					}
					else
					{
						num_discr = (Int32)numericUpDown_regulator_ampl.Value;
						value = num_discr / disrt_per_trans_unit;
						SetRegTextValue(value);
					}

					break;
				case 2: // момент
					// Torque only changes the unit label: no conversion is done and the spinner
					// and text are left as they are.
					label_unit.Text = "Н*м";
					break;
				default:
					return;
			}
		}

		/// <summary>
		/// The handler is detached while writing, because setting Text raises TextChanged. That
		/// would call Reg_Update_Unit_And_Values(true) and re-round the spinner value just
		/// converted. "F5" writes five decimals, for example 1.25 as "1.25000".
		/// </summary>
		private void SetRegTextValue(double value)
		{
			textBox_reg_text_value.TextChanged -= new EventHandler(textBox_reg_text_value_TextChanged);
			textBox_reg_text_value.Text = value.ToString("F5");
			textBox_reg_text_value.TextChanged += new EventHandler(textBox_reg_text_value_TextChanged);

			textBox_reg_text_value.Refresh();
		}

		private void SetRegDriveDiscrValue(Int32 discr)
		{
			// Detached for the same reason as in SetRegTextValue: setting Value would otherwise
			// trigger the reverse conversion and overwrite the text the user is typing.
			numericUpDown_regulator_ampl.ValueChanged -= new EventHandler(numericUpDown_regulator_ampl_ValueChanged);
			// Setting NumericUpDown.Value outside Minimum..Maximum throws
			// ArgumentOutOfRangeException. Such an amplitude leaves the spinner as it is, like
			// unparsable text, so the range set on the spinner limits how large an amplitude can be typed.
			if (discr >= numericUpDown_regulator_ampl.Minimum && discr <= numericUpDown_regulator_ampl.Maximum)
				numericUpDown_regulator_ampl.Value = discr;
			numericUpDown_regulator_ampl.ValueChanged += new EventHandler(numericUpDown_regulator_ampl_ValueChanged);
		}

		private void pictureBox1_DoubleClick(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Shows the block diagram image for the regulator type reported by the event. Unknown
		/// types show the None image, and errors while loading resources are ignored.
		/// </summary>
		private void SetPictureForRegulator(Regulator reg, DriveRegulatorTypes type)
		{
			try
			{
				switch (type)
				{
					case DriveRegulatorTypes.PosVelSimple:
						this.pictureBox1.Image = WinNcTestApp.Properties.Resources.PosVelSimple;
						break;
					case DriveRegulatorTypes.PosVelPid:
						this.pictureBox1.Image = WinNcTestApp.Properties.Resources.PosVelPid;
						break;
					case DriveRegulatorTypes.PosSimple:
						this.pictureBox1.Image = WinNcTestApp.Properties.Resources.PosSimple;
						break;
					case DriveRegulatorTypes.PosPid:
						this.pictureBox1.Image = WinNcTestApp.Properties.Resources.PosPid;
						break;
					default:
						this.pictureBox1.Image = WinNcTestApp.Properties.Resources.None;
						break;
				}
			}
			catch (Exception)
			{
				return;
			}
		}

		/// <summary>
		/// Public entry for log lines, possibly from the communication thread. Off the UI thread
		/// the append is queued with BeginInvoke and happens asynchronously, in posting order.
		/// </summary>
		public void AddStringToSercosOutput(string text)
		{
			if (this.InvokeRequired)
			{
				DlgString dele = new DlgString(InternalAddStringToSercosOutput);
				this.BeginInvoke(dele, text);
				return;
			}
			InternalAddStringToSercosOutput(text);
		}

		public void InternalAddStringToSercosOutput(string text)
		{
			// Does nothing until the form's window exists, so lines sent before that are dropped.
			if (!this.IsHandleCreated)
			{
				return;
			}

			text += "\r\n";

			string str = this.textBoxSercosOutput.Text;

			// The log is trimmed before appending: once it is over 65536 characters, its first
			// 1024 are dropped. For example, 70000 characters become 68976 plus the new line, so
			// the box shrinks gradually over many appends rather than being cleared.
			if (!String.IsNullOrEmpty(str) && str.Length > 65536)
			{
				str = str.Substring(1024);
			}

			this.textBoxSercosOutput.Text = str + text;


			// Places the caret at the end of the text, so ScrollToCaret keeps the newest line
			// visible.
			this.textBoxSercosOutput.Select(this.textBoxSercosOutput.Text.Length, this.textBoxSercosOutput.Text.Length);
			this.textBoxSercosOutput.ScrollToCaret();
		}

		/// <summary>
		/// Unlike AddStringToSercosOutput, this does not switch threads; the text is set directly,
		/// and nothing is set before the window handle exists.
		/// </summary>
		public void SetSercosInfo(string text)
		{
			InternalSetSercosInfo(text);
		}

		public void InternalSetSercosInfo(string text)
		{
			if (!this.IsHandleCreated)
			{
				return;
			}

			this.textBox_SercosInfo.Text = text;
		}

		/// <summary>
		/// True only when the page is visible, its parent is a TabControl, and that control's
		/// selected tab is this page.
		/// </summary>
		public bool IsTabActive(TabPage tp)
		{
			if (tp == null || tp.Visible == false)
			{
				return false;
			}

			TabControl current_tab_param = tp.Parent as TabControl;
			if (current_tab_param == null || current_tab_param.SelectedTab.Equals(tp) == false)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Clamps the shift to _sercans_max_mem_shift - 1. For example, with a maximum of 4096 a
		/// request of 5000 stores 4095 and also moves the spinner to show it. An unclamped value is
		/// stored without touching the spinner, and an unchanged value returns at once.
		/// </summary>
		private void SetSercansMemShift(UInt32 shift)
		{
			if (this._sercans_mem_shift == shift)
			{
				return;
			}

			if (shift > (this._sercans_max_mem_shift - 1))
			{
				shift = this._sercans_max_mem_shift - 1;
				this._sercans_mem_shift = shift;
				this.numericUpDownSercos.Value = shift;
			}
			else
			{
				this._sercans_mem_shift = shift;
			}
		}

		/// <summary>
		/// Sets both the spinner and the stored shift without clamping. Setting NumericUpDown.Value
		/// throws if the shift lies outside the spinner's Minimum..Maximum, and in that case the
		/// field is not updated.
		/// </summary>
		private void SetSercansMemShiftExt(UInt32 shift)
		{
			if (this._sercans_mem_shift == shift)
			{
				return;
			}

			this.numericUpDownSercos.Value = shift;
			this._sercans_mem_shift = shift;
		}

		/// <summary>
		/// Checks that the SERCOS driver wrapper exists and asks it, with Get_Sercans_2, for the
		/// card's mapped address. A zero address counts as no card. On success the structure is
		/// reset but keeps only that address, so each caller adds just its own command and type
		/// before sending.
		/// </summary>
		private bool PrepareSercansData(ref NcDriverSercansData sercansData)
		{
			if (client == null || !client.IsConnected || client.NcFunctions == null || client.NcFunctions.IsDriverWrapperCreated(NcDriverType.SERCOS) != ErrorCodes.NoError)
			{
				this.AddStringToSercosOutput("Нет драйвера");
				return false;
			}

			sercansData.Reset();
			sercansData.Command = SercansCommands.Get_Sercans_2;
			sercansData.SercansType = InterruptHandlerType.Sercos2;

			if ((client.NcFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref sercansData) != ErrorCodes.NoError) || sercansData.MappedAddress == 0)
			{
				this.AddStringToSercosOutput("Нет SERCANSа");
				return false;
			}

			UInt64 addr = sercansData.MappedAddress;
			sercansData.Reset();
			sercansData.MappedAddress = addr;

			return true;
		}

		private void SetPhase(UInt16 phase)
		{
			NcDriverSercansData SercData = new NcDriverSercansData();

			if (!PrepareSercansData(ref SercData))
			{
				return;
			}

			SercData.Command = SercansCommands.SysChan_SetPhase;
			SercData.SercansType = InterruptHandlerType.Sercos2;

			// The phase is passed as its two bytes in machine byte order, matching
			// BitConverter.ToUInt16 in GetPhase.
			SercData.WriteData(BitConverter.GetBytes(phase), 0, 2);

			if (client.NcFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref SercData) != ErrorCodes.NoError)
			{
				this.AddStringToSercosOutput("Error of " + SercData.Command.ToString());
			}
		}

		/// <summary>
		/// On any failure, including a reply whose size is not two bytes, the error is logged and
		/// phase keeps the caller's value, so callers cannot tell a failure from an unchanged
		/// phase.
		/// </summary>
		private void GetPhase(ref UInt16 phase)
		{
			NcDriverSercansData SercData = new NcDriverSercansData();

			if (!PrepareSercansData(ref SercData))
			{
				return;
			}

			SercData.Command = SercansCommands.SysChan_GetPhase;
			SercData.SercansType = InterruptHandlerType.Sercos2;

			if (client.NcFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref SercData) != ErrorCodes.NoError || SercData.Size != 2)
			{
				this.AddStringToSercosOutput("error of SysChan_GetPhase");
				return;
			}

			phase = BitConverter.ToUInt16(SercData.Data, 0);
		}

		/// <summary>
		/// Sends a parameterless command to the card. Returns GenericError if the address cannot be
		/// obtained, otherwise the driver's own result, and logs the command name on failure.
		/// </summary>
		private ErrorCodes HandleSercansCommand(SercansCommands command)
		{
			NcDriverSercansData SercData = new NcDriverSercansData();

			if (!PrepareSercansData(ref SercData))
			{
				return ErrorCodes.GenericError;
			}

			SercData.Command = command;
			SercData.SercansType = InterruptHandlerType.Sercos2;

			ErrorCodes err = client.NcFunctions.DriverHandleSercansData(NcDriverType.SERCOS, ref SercData);
			if (err != ErrorCodes.NoError)
			{
				this.AddStringToSercosOutput("Error of " + SercData.Command.ToString());
			}

			return err;
		}
	}
}
