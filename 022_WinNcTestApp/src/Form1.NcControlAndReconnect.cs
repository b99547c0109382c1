/*
 * Button, checkbox and callback handlers in this part of the form turn operator clicks into calls
 * on the shared client object, which talks to the NC controller. They cover SERCOS drive commands,
 * emergency and feed stop, password reset, an NC hard reset followed by reconnect, a two-axis jog
 * test, a PE header check of a chosen file, launching or killing an external operator application,
 * and automatic reconnect. Channel-level client calls take a 1-based channel number, while
 * _activeChanIndex and ChanList are 0-based, so calls pass _activeChanIndex + 1. The _reconnecting
 * flag is shared between the restart thread, InternalReconnect and CheckAutoconnect, so automatic
 * reconnect stays idle while a restart is in progress.
 */
using System;
using System.IO;
using System.Threading;
using System.Diagnostics;
using System.Windows.Forms;
using System.Drawing;
using EvvaVo;
using PcNcCommClient;





namespace WinNcTestApp
{
	public partial class Form1 : EvvaVo.BaseNcForm, EvvaVo.IMainNcControlReceiver
	{
		#region Sercos

		/// <summary>
		/// Walks drive indices 0 to 31 and sends one AUTO command to each SERCOS drive whose type
		/// is Sercos2. This handler and the next differ only in the parameter number passed to
		/// Sercans_GetEIDN3.
		/// </summary>
		private void button_sercans_dr_to_PM_Click(object sender, EventArgs e)
		{
			NcDriverDrvStdData drv_data = new NcDriverDrvStdData();
			for (ushort u = 0; u < 32; u++)
			{
				// One buffer is reused for every index, so Reset clears what the previous drive
				// left in it before DriveIndex is set.
				drv_data.Reset();
				drv_data.DriveIndex = u;

				// An index with no readable drive data is skipped, so gaps in the drive list do
				// not stop the loop.
				if (client.NcFunctions.DriverReadDrvStdData(NcDriverType.SERCOS, ref drv_data) != ErrorCodes.NoError)
					continue;

				if (drv_data.DriveType != InterruptHandlerType.Sercos2)
					continue;

				uint eidn = client.Sercans_GetEIDN3(SERCOS_PARAM_TYPE.S, 0, 420, 0, 0);
				// The command is addressed by the DriveAddress read back from the controller, not
				// by the loop index.
				client.Sercans_Hmi_SendCommand3(eidn, drv_data.DriveAddress, SERCANS_COMMAND_TYPE.AUTO);
			}
		}

		/// <summary>
		/// Same loop as the handler above, with 422 instead of 420 as the parameter number.
		/// </summary>
		private void button_sercans_dr_to_OM_Click(object sender, EventArgs e)
		{
			NcDriverDrvStdData drv_data = new NcDriverDrvStdData();
			for (ushort u = 0; u < 32; u++)
			{
				drv_data.Reset();
				drv_data.DriveIndex = u;

				if (client.NcFunctions.DriverReadDrvStdData(NcDriverType.SERCOS, ref drv_data) != ErrorCodes.NoError)
					continue;

				if (drv_data.DriveType != InterruptHandlerType.Sercos2)
					continue;

				uint eidn = client.Sercans_GetEIDN3(SERCOS_PARAM_TYPE.S, 0, 422, 0, 0);
				client.Sercans_Hmi_SendCommand3(eidn, drv_data.DriveAddress, SERCANS_COMMAND_TYPE.AUTO);
			}
		}

		private void button_sercos_dr_act_Click(object sender, EventArgs e)
		{
			// Calls ActivateDrive on all 32 indices without checking the result, so indices with
			// no drive still get the call; the next three handlers follow the same pattern.
			for (ushort u = 0; u < 32; u++)
			{
				client.NcFunctions.ActivateDrive(u, true);
			}
		}

		private void button_sercos_dr_deact_Click(object sender, EventArgs e)
		{
			for (ushort u = 0; u < 32; u++)
			{
				client.NcFunctions.ActivateDrive(u, false);
			}
		}

		private void button_sercos_dr_en_Click(object sender, EventArgs e)
		{
			for (ushort u = 0; u < 32; u++)
			{
				client.NcFunctions.EnableDrive(u, true);
			}
		}

		private void button_sercos_dr_dis_Click(object sender, EventArgs e)
		{
			for (ushort u = 0; u < 32; u++)
			{
				client.NcFunctions.EnableDrive(u, false);
			}
		}

		private void button_sercos_address_connection_Click(object sender, EventArgs e)
		{
			// The selected connection index is scaled by 128 to get the offset, so index 3 gives
			// 384.
			uint sercos_index = (uint)numericUpDown_conn_index.Value;
			SetSercansMemShiftExt(sercos_index * 128u);
		}

		/// <summary>
		/// Applies the same offset as the button above whenever the value changes, so the view
		/// follows the spin box without an extra click.
		/// </summary>
		private void numericUpDown_conn_index_ValueChanged(object sender, EventArgs e)
		{
			uint sercos_index = (uint)numericUpDown_conn_index.Value;
			SetSercansMemShiftExt(sercos_index * 128u);
		}

		/// <summary>
		/// This handler and the next two pass fixed offsets straight to SetSercansMemShiftExt, with
		/// no dependence on the spin box.
		/// </summary>
		private void button_sercos_address_hmi_resp_Click(object sender, EventArgs e)
		{
			SetSercansMemShiftExt(163868u);
		}

		private void button_sercos_address_hmi_reqv_Click(object sender, EventArgs e)
		{
			SetSercansMemShiftExt(163836u);
		}

		private void button_sercos_address_diagn_Click(object sender, EventArgs e)
		{
			SetSercansMemShiftExt(131328u);
		}

		#endregion

		#region Tables

		private void button_show_tooltable_Click(object sender, EventArgs e)
		{
		}

		private void button_show_compenstable_Click(object sender, EventArgs e)
		{
		}

		#endregion

		#region Oscillogram

		private void button_show_x_Click(object sender, EventArgs e)
		{
			try
			{
				// The oscillogram form shares this form's client connection; the checkbox decides
				// whether it opens modally.
				LabOscForm f = new LabOscForm(this.client);
				if (f != null)
				{
					if (checkBox_modal_forms.Checked)
						f.ShowDialog();
					else
						f.Show();
				}
			}
			catch
			{
			}

		}

		#endregion


		#region EmergencyStop button

		// разрешить или запретить кнопку аварийного останова
		private void checkBox_en_emerg_stop_CheckedChanged(object sender, EventArgs e)
		{
			UpdateEmStopButton();
		}

		/// <summary>
		/// Обновить состояние кнопки аварийного останова
		/// </summary>
		private void UpdateEmStopButton()
		{
			// The emergency stop button is active and red only while the NC is usable and the
			// enabling checkbox is ticked; otherwise it is greyed and disabled.
			if (CanBeNcWork() == false || checkBox_en_emerg_stop.Checked == false)
			{
				button_em_stop.BackColor = System.Drawing.SystemColors.Control;
				button_em_stop.Enabled = false;
				return;
			}

			button_em_stop.Enabled = true;
			button_em_stop.BackColor = Color.Red;
		}

		// отменить аварийный останов
		private void button_reset_em_stop_Click(object sender, EventArgs e)
		{
			if (CanBeNcWork() == false)
				return;

			// Resetting the emergency stop needs only a usable NC, not the enabling checkbox.
			client.NcFunctions.ResetEmergencyBlockMotion();
		}

		// включить аварийный останов
		private void button_em_stop_Click(object sender, EventArgs e)
		{
			// Both conditions are checked again on click, because the button state is refreshed
			// only when UpdateEmStopButton runs.
			if (checkBox_en_emerg_stop.Checked == false)
				return;

			if (CanBeNcWork() == false)
				return;

			client.NcFunctions.EmergencyBlockMotion();
		}

		#endregion
		#region Restart NC button

		/// <summary>
		/// Перезапуск NC
		/// </summary>
		private void button_restart_nc_Click(object sender, EventArgs e)
		{
			if (CanBeNcWork() == false)
				return;

			try
			{
				// The hard reset and reconnect run on a worker thread, which receives the form as
				// its argument.
				Thread th = new Thread(new ParameterizedThreadStart(RestartNcThreadFunc));
				th.Start(this);
			}
			catch
			{
			}
		}

		/// <summary>
		/// Поток перезапуска NC
		/// </summary>
		public static void RestartNcThreadFunc(object arg)
		{
			Form1 fm = arg as Form1;

			try
			{
				if (fm == null)
					return;

				// Raised before NcExit so CheckAutoconnect does not start its own Connect while
				// the controller restarts.
				fm._reconnecting = true;
				fm.client.NcExit(NcExitCodes.NcExit_HardReset);

				// From the worker thread InvokeRequired is normally true, so the reconnect is
				// queued onto the UI thread and this thread ends at once.
				if (fm.InvokeRequired)
				{
					EvvaVo.DlgVoid _dlg = new DlgVoid(fm.InternalReconnect);
					fm.BeginInvoke(_dlg);
				}
				else
				{
					fm.InternalReconnect();
				}

			}
			catch
			{
				// If NcExit or queueing throws, InternalReconnect never runs to clear the flag, so
				// it is cleared here instead.
				if (fm != null)
					fm._reconnecting = false;
			}
		}

		/// <summary>
		/// Реконнект
		/// </summary>
		protected virtual void InternalReconnect()
		{
			try
			{
				// Disconnects, pumps messages, waits 500 ms, pumps again, then connects, all on
				// the UI thread.
				Disconnect();
				System.Windows.Forms.Application.DoEvents();
				System.Threading.Thread.Sleep(500);
				System.Windows.Forms.Application.DoEvents();

				Connect();
			}
			catch
			{
			}

			// Placed after the try so the flag clears even when Disconnect or Connect throws and
			// the exception is swallowed.
			_reconnecting = false;
		}
		#endregion

		#region Default passwords
		private void button_clear_pass_Click(object sender, EventArgs e)
		{
			if (CanBeNcWork() == false)
				return;

			// The outcome is shown to the user in a message box with an information or error icon.
			if (client.SetDefault(NcSetDefaultOptions.Passwords) == ErrorCodes.NoError)
				MessageBox.Show(this, "Пароли успешно сброшены", "Сброс паролей", MessageBoxButtons.OK, MessageBoxIcon.Information);
			else
				MessageBox.Show(this, "Ошибка сброса паролей", "Сброс паролей", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
		#endregion

		#region Jetstream test

		private void TestThreadProc1(Object parameter)
		{
			try
			{
				// A parameter that is not a MeasViewHelper arrives as null, which
				// TestThreadProc1_X reports and stops on.
				this.TestThreadProc1_X(parameter as MeasViewHelper);
			}
			catch
			{ }

		}

		private void TestThreadProc1_X(MeasViewHelper mvh)
		{
			AddStringToOutput("Test 1 started");

			if (mvh == null)
			{
				AddStringToOutput("Test 1 - error (MeasViewHelper is null)");
				return;
			}

			// TestJogMotion's error code is not examined here, so the finished line is printed
			// whatever it returns.
			TestJogMotion();

			AddStringToOutput("Test 1 finished (OK)");
		}

		private ErrorCodes TestJogMotion()
		{
			ErrorCodes res = ErrorCodes.NoError;

			if (CanBeNcWork() == false)
				return ErrorCodes.GenericError;

			// установить ручной режим
			ChannelModes mode1;
			// Switches to Manual only when the channel is in another mode, then waits with a limit
			// of 5 for the change to take effect.
			res = client.GetChannelMode(_activeChanIndex + 1, out mode1);
			if (res != ErrorCodes.NoError)
				return res;

			if (mode1 != ChannelModes.Manual)
			{
				res = client.SetChannelMode(_activeChanIndex + 1, ChannelModes.Manual);
				if (res != ErrorCodes.NoError)
					return res;

				// ждем переход в ручник
				res = EvvaVo.ChannelUtilites.WaitForChanMode(client, _activeChanIndex + 1, ChannelModes.Manual, 5);
				if (res != ErrorCodes.NoError)
					return res;
			}

			// построить список осей
			EvvaVo.AbstractAxis ax1 = null;
			EvvaVo.AbstractAxis ax2 = null;
			EvvaVo.AbstractAxis moved_ax = null;

			if (client.ChanList == null)
				return ErrorCodes.GenericError;

			// ChanList and AxesList are indexed from 0, unlike the 1-based channel number passed
			// to the client.
			EvvaVo.AbstractChannel chan = client.ChanList.GetAt(_activeChanIndex);
			if (chan == null || chan.AxesList == null)
				return ErrorCodes.GenericError;

			ax1 = chan.AxesList.GetAt(0);
			ax2 = chan.AxesList.GetAt(1);

			// The test needs at least two axes in the channel, taking the first two.
			if (ax1 == null || ax2 == null)
				return ErrorCodes.GenericError;

			// переместить ось2
			double dist_mm = 0;
			int dist_dis = 0;

			moved_ax = ax2;
			dist_mm = 15;
			// GetAxPosDiscr converts the millimetre distance into the controller's discrete units
			// for the relative jog.
			dist_dis = chan.GetAxPosDiscr(dist_mm);

			// Four relative jogs run in turn: axis 2 by 15 mm, axis 1 by 10 mm, then both again.
			// Each waits for the moved axis to stop, with a limit of 10, before the next starts,
			// and the first wait that fails ends the test with its code.
			client.NcJogRelPos(NcAxAssignment.ChanAx, _activeChanIndex + 1, moved_ax.Index, dist_dis);
			res = WaitForAxStopState(moved_ax, 10);
			if (res != ErrorCodes.NoError)
				return res;

			// переместить ось1
			moved_ax = ax1;
			dist_mm = 10;
			dist_dis = chan.GetAxPosDiscr(dist_mm);

			client.NcJogRelPos(NcAxAssignment.ChanAx, _activeChanIndex + 1, moved_ax.Index, dist_dis);
			res = WaitForAxStopState(moved_ax, 10);
			if (res != ErrorCodes.NoError)
				return res;

			// переместить ось2
			moved_ax = ax2;
			dist_mm = 15;
			dist_dis = chan.GetAxPosDiscr(dist_mm);

			client.NcJogRelPos(NcAxAssignment.ChanAx, _activeChanIndex + 1, moved_ax.Index, dist_dis);
			res = WaitForAxStopState(moved_ax, 10);
			if (res != ErrorCodes.NoError)
				return res;

			// переместить ось1
			moved_ax = ax1;
			dist_mm = 10;
			dist_dis = chan.GetAxPosDiscr(dist_mm);

			client.NcJogRelPos(NcAxAssignment.ChanAx, _activeChanIndex + 1, moved_ax.Index, dist_dis);
			res = WaitForAxStopState(moved_ax, 10);
			if (res != ErrorCodes.NoError)
				return res;

			return ErrorCodes.NoError;
		}

		#endregion

		#region Check file

		private void button_check_file_Click(object sender, EventArgs e)
		{
			string file_name = "";

			try
			{
				using (OpenFileDialog f1 = new OpenFileDialog())
				{
					f1.Filter = "Исполняемые файлы (*.*)|*.*";
					if (f1.ShowDialog() != DialogResult.OK)
						return;

					file_name = f1.FileName;

					LabIoServiceHelper.MachineType mt = LabIoServiceHelper.MachineType.IMAGE_FILE_MACHINE_I386;
					// GetPeMachineType reads the machine field of the PE header; a false result
					// means the file is not an executable it can parse.
					if (LabIoServiceHelper.GetPeMachineType(file_name, out mt) == false)
					{
						MessageBox.Show("Не исполняемый файл", file_name);
						return;
					}

					switch (mt)
					{
						// Any machine type not listed below is reported as "XXX".
						default:
							MessageBox.Show("XXX файл", file_name);
							break;
						case LabIoServiceHelper.MachineType.IMAGE_FILE_MACHINE_UNKNOWN:
							MessageBox.Show("UNKNOWN", file_name);
							break;
						case LabIoServiceHelper.MachineType.IMAGE_FILE_MACHINE_AM33:
							MessageBox.Show("AM33", file_name);
							break;
						case LabIoServiceHelper.MachineType.IMAGE_FILE_MACHINE_AMD64:
							MessageBox.Show("64 bit, AMD64", file_name);
							break;
						case LabIoServiceHelper.MachineType.IMAGE_FILE_MACHINE_ARM:
							MessageBox.Show("32 bit, ARM", file_name);
							break;
						case LabIoServiceHelper.MachineType.IMAGE_FILE_MACHINE_EBC:
							MessageBox.Show("EBC", file_name);
							break;
						case LabIoServiceHelper.MachineType.IMAGE_FILE_MACHINE_I386:
							MessageBox.Show("32 bit, I386", file_name);
							break;
						case LabIoServiceHelper.MachineType.IMAGE_FILE_MACHINE_IA64:
							MessageBox.Show("64 bit, IA64", file_name);
							break;
						case LabIoServiceHelper.MachineType.IMAGE_FILE_MACHINE_M32R:
							MessageBox.Show("M32R", file_name);
							break;
						case LabIoServiceHelper.MachineType.IMAGE_FILE_MACHINE_MIPS16:
							MessageBox.Show("MIPS16", file_name);
							break;
						case LabIoServiceHelper.MachineType.IMAGE_FILE_MACHINE_MIPSFPU:
							MessageBox.Show("MIPSFPU", file_name);
							break;
						case LabIoServiceHelper.MachineType.IMAGE_FILE_MACHINE_MIPSFPU16:
							MessageBox.Show("MIPSFPU16", file_name);
							break;
						case LabIoServiceHelper.MachineType.IMAGE_FILE_MACHINE_POWERPC:
							MessageBox.Show("POWERPC", file_name);
							break;
						case LabIoServiceHelper.MachineType.IMAGE_FILE_MACHINE_POWERPCFP:
							MessageBox.Show("POWERPCFP", file_name);
							break;
						case LabIoServiceHelper.MachineType.IMAGE_FILE_MACHINE_R4000:
							MessageBox.Show("R4000", file_name);
							break;
						case LabIoServiceHelper.MachineType.IMAGE_FILE_MACHINE_SH3:
							MessageBox.Show("SH3", file_name);
							break;
						case LabIoServiceHelper.MachineType.IMAGE_FILE_MACHINE_SH3DSP:
							MessageBox.Show("SH3DSP", file_name);
							break;
						case LabIoServiceHelper.MachineType.IMAGE_FILE_MACHINE_SH4:
							MessageBox.Show("SH4", file_name);
							break;
						case LabIoServiceHelper.MachineType.IMAGE_FILE_MACHINE_SH5:
							MessageBox.Show("SH5", file_name);
							break;
						case LabIoServiceHelper.MachineType.IMAGE_FILE_MACHINE_THUMB:
							MessageBox.Show("THUMB", file_name);
							break;
						case LabIoServiceHelper.MachineType.IMAGE_FILE_MACHINE_WCEMIPSV2:
							MessageBox.Show("WCEMIPSV2", file_name);
							break;
					}
				}
			}
			catch
			{
				// file_name is still empty here if the exception came before a file was chosen.
				MessageBox.Show("Ошибка при чтении файла", file_name);
			}
		}

		#endregion

		#region Callbacks

		private void channel_ChanHandledMFuncNumChanged(object sender, EvvaVo.ChangeChanIntEventArgs args)
		{
			UpdateHandledMfunc(args.int_value);
		}

		private void channel_ChanFeedStopChanged(object sender, EvvaVo.ChangeChanBoolEventArgs args)
		{
			// The flag is stored before the refresh calls, because InternalUpdateFeedStop reads it
			// rather than the event arguments.
			_feed_stop = args.flag;
			UpdateFeedStop();
			UpdateOverInfo();
		}

		#endregion

		// обработка М-функции
		private void UpdateHandledMfunc(int func_num)
		{
			// A negative number means no M function is active.
			if (func_num < 0)
				AddStringToOutput("Нет активной М-функции");
			else
				AddStringToOutput("Обрабатывается М " + func_num.ToString());
		}

		// обновить состояние кнопки ПОДАЧА СТОП
		private void UpdateFeedStop()
		{
			if (InvokeRequired)
			{
				DlgVoid _dlg = new EvvaVo.DlgVoid(InternalUpdateFeedStop);
				// After the form is destroyed nothing is queued, since BeginInvoke would need a
				// live window handle.
				if (_form_destroyed == false)
					BeginInvoke(_dlg);
			}
			else
			{
				InternalUpdateFeedStop();
			}
		}

		// обновить состояние кнопки ПОДАЧА СТОП
		private void InternalUpdateFeedStop()
		{
			if (_feed_stop)
				button_feed_stop.BackColor = System.Drawing.Color.DarkRed;
			else
				button_feed_stop.BackColor = System.Drawing.SystemColors.Control;
		}

		// нажатие кнопки ПОДАЧА СТОП
		private void button_feed_stop_Click(object sender, EventArgs e)
		{
			if (client == null)
				return;

			// Requests the opposite of the last reported state; the button colour changes only
			// when the channel event reports back.
			client.SetChannelFeedStop(_activeChanIndex + 1, !_feed_stop);
		}

		// запуск приложения GARRITO.Operation
		private void button_start_ax_app_Click(object sender, EventArgs e)
		{
			// если приложение запущено то остановить его
			Process p1 = ProcessUtilites.FindProcess(EvvaVo.PcNcDebugConstants.GarriToProcessName);
			if (p1 != null)
			{
				// If the process is already running, the click offers to close and kill it and
				// then returns, so one button both starts and stops the application.
				if (MessageBox.Show("Штатное приложение уже запущено. Прихлопнуть ?", "Операции со штатным приложением", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
				{
					p1.CloseMainWindow();
					p1.Kill();
					p1.Close();
				}
				return;
			}

			// получить путь к GarriTo.Operation.exe
			string dir, base_name, params_str;

			if (ProcessUtilites.GetGarritoFileName(out dir, out base_name, out params_str) == false)
				return;

			// запустить процесс
			p1 = ProcessUtilites.StartProcess(dir, "", ProcessWindowStyle.Normal);
		}

		#region Auto reconnect

		private void checkBox_autoconnect_CheckedChanged(object sender, EventArgs e)
		{
			// Resets the timer so that ticking the box waits the full 3000 ms before the first
			// connect attempt.
			_autoconnect = checkBox_autoconnect.Checked;
			_last_disconnect_ticks = Environment.TickCount;
		}

		/// <summary>
		/// Проверка авто-коннекта
		/// </summary>
		protected void CheckAutoconnect()
		{
			try
			{
				if (_reconnecting == true)
					return;

				if (_autoconnect == false)
					return;

				if (client != null)
				{
					// While connected or connecting, the timestamp keeps moving forward, so the
					// 3000 ms count starts only once the state is Disconnected.
					if (client.ConnectState != ConnectStates.Disconnected)
					{
						_last_disconnect_ticks = Environment.TickCount;
						return;
					}
				}

				// Environment.TickCount is an int, and the subtraction still gives the right
				// interval across wraparound. For example, if the last disconnect was at 10000, a
				// check at 12500 returns and one at 13100 goes on.
				if (Environment.TickCount - _last_disconnect_ticks < 3000)
					return;

				_last_disconnect_ticks = Environment.TickCount;
				// The connect attempt is queued onto the UI thread, and the timestamp is reset
				// first so polls during the attempt do not queue a second one.
				BeginInvoke(new DlgVoid(CheckAutoconnectInternal));
			}
			catch
			{
			}
		}

		/// <summary>
		/// Отработка авто-коннекта
		/// </summary>
		protected void CheckAutoconnectInternal()
		{
			_last_disconnect_ticks = Environment.TickCount;

			string ip_str = comboBox_ip.Text;
			if (string.IsNullOrEmpty(ip_str))
				return;

			// Only the text before the first ';' is used as the address, so "a;b" tries "a".
			string[] ar1 = ip_str.Split(new char[] { ';' });

			if (ar1.Length == 0 || string.IsNullOrEmpty(ar1[0]))
				return;

			// Connect is called only when the NC at that address answers IsNcExist.
			if (AbstractServer.IsNcExist(ar1[0]) == false)
				return;

			Connect();
		}

		#endregion

		// показать файл в MDI
		private void button_view_cur_mdi_Click(object sender, EventArgs e)
		{
			if (CanBeNcWork() == false)
				return;

			string mdi_content = "";
			// The MDI text of the active channel is fetched and shown in a modal text viewer.
			int chan_number = _activeChanIndex + 1;
			if (client.NcFunctions.GetChannelMdiString(chan_number, out mdi_content) != ErrorCodes.NoError)
			{
				System.Windows.Forms.MessageBox.Show("Ошибка получения MDI файла канала " + chan_number.ToString());
				return;
			}

			LabSimpleTextViewForm form1 = new LabSimpleTextViewForm(mdi_content);
			form1.ShowDialog();
		}

		#region IMainNcControlReceiver

		public void OnFormLoad()
		{
			TextControlUtilities.SetEnabled(button_read_cur_file, false);
		}

		// обработка событий контрола дерева ПУ
		public override void OnGuiUpdate()
		{
			// Acts only when the selected entry in the program tree changes; the read button is
			// enabled just for a selected file, never for a directory or no selection.
			if (_selectedFile != ncProgControl1.SelectedFileData)
			{
				_selectedFile = ncProgControl1.SelectedFileData;
				if (_selectedFile != null)
				{
					if (_selectedFile.IsDirectory)
					{
						TextControlUtilities.SetEnabled(button_read_cur_file, false);
					}
					else
					{
						TextControlUtilities.SetEnabled(button_read_cur_file, true);
					}
				}
				else
				{
					TextControlUtilities.SetEnabled(button_read_cur_file, false);
				}
			}
		}

		#endregion IMainNcControlReceiver

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				// The GUI semaphore is released only when disposing and components is not null,
				// before the components container is disposed.
				if (_guiSemaphore != null)
				{
					_guiSemaphore.Dispose();
					_guiSemaphore = null;
				}

				components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
