/*
 * Part of the main test form that refreshes diagnostic views and drives the SERCOS driver through
 * the NC client. A GUI timer copies buffered output text into the output box. DrvUpdThreadCycle
 * keeps at most one refresh request pending and runs it on the UI thread, where DrvUpdCycle picks
 * what to refresh from the active tab. GetDriverInfoTtext keeps the previous counter readings in
 * fields so that each refresh can show per-second rates. The button handlers load and unload the
 * driver, fill the PCI and interrupt trees and read a value at a hex address, and they report
 * through AddStringToDriverOutput, which moves the work to the UI thread when called from another
 * thread.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace WinNcTestApp
{
public partial class Form1 : EvvaVo.BaseNcForm, EvvaVo.IMainNcControlReceiver
	{
	/// <summary>
	/// Each tick does cheap, conditional UI work. The manual picker is repainted only while its tab
	/// is visible. The timeouts grid is redrawn only when the debug constant has changed. The
	/// output box is rewritten only when the buffered text differs from what it shows.
	/// </summary>
	private void timer_GUI_refresh_Tick(object sender, System.EventArgs e)
		{
		// показать новые данные пикера ручного перемещения
		if (tabPage_add_motion.Visible && this.pictureBox_Manual != null && this.pictureBox_Manual.IsHandleCreated)
			this.pictureBox_Manual.Refresh();

		// The cached copy in _last_kernel_op_time_ms makes the grid redraw once per change rather
		// than on every tick.
		if (tabPage_settings_timeouts.Visible && _last_kernel_op_time_ms != PcNcDebugConstants.max_cur_kernel_op_wait_ms)
			{
			_last_kernel_op_time_ms = PcNcDebugConstants.max_cur_kernel_op_wait_ms;
			this.propertyGrid_timeouts.Refresh();
			}

		// While output is locked the box is frozen, but _output_text keeps growing elsewhere. The
		// first tick after unlocking shows everything that was gathered meanwhile, because the
		// comparison below is made against the field.
		if (!this.IsHandleCreated || this.checkBox_lockOutput.Checked)
			return;

		// Assigning Text resets the caret and scroll position, so the box is only touched when the
		// content actually changed.
		if (this.textBox_Output.Text != _output_text)
			{
			this.textBox_Output.Text = _output_text;
			// Selecting from the end of the text places the caret after the last character, and
			// ScrollToCaret then brings the newest line into view.
			this.textBox_Output.Select(textBox_Output.Text.Length, textBox_Output.Text.Length);
			this.textBox_Output.ScrollToCaret();
			}
		}
		/// <summary>
		/// Builds one output line from a channel message: channel, file position, file index, stack
		/// level, length and, if there is data, its UTF-8 text in brackets.
		/// </summary>
		private void AddChannelMsg(int chanNum, uint filepos, byte file_index, byte stack_level, int version, uint data_len, byte[] data)
			{
			string str_from_data = "MSG: ";
			str_from_data += "Ch. " + chanNum.ToString();
			str_from_data += ", filepos " + filepos.ToString();
			str_from_data += ", file_index " + file_index.ToString();
			str_from_data += ", stack_level " + stack_level.ToString();
			str_from_data += ", data_len " + data_len.ToString();
			// A null array or a zero length takes the else branch, which appends a marker word
			// instead of a bracketed payload.
			if (data != null && data_len > 0)
				{
				str_from_data += ", [";
				try
					{
					// data_len is at least 1 here, so the index cannot wrap. A trailing NUL is
					// dropped so the terminator is not printed: "hello\0" with data_len 6 decodes
					// 5 bytes to "hello".
					if (data[data_len-1] == '\0')
						data_len--;
					// A payload made of nothing but a single NUL leaves data_len at 0. The
					// brackets are then printed empty.
					if (data_len > 0)
						{
						string data_str = LabConst.utf8_encoding.GetString(data, 0, (int)data_len);
						str_from_data += data_str;
						}
					}
				catch
					{ }
				// Any exception while decoding, for example a data_len larger than the array, is
				// swallowed. The bracket is still closed around whatever was appended before the
				// failure.
				str_from_data +="]";
				}
			else
				{
				str_from_data += ", удалено ";
				}

			AddStringToOutput(str_from_data);
			}
		/// <summary>
		/// Formats an MDI report for a channel and sends it to the output.
		/// </summary>
		private void AddChannelMdi(int chanNum, int version, string mdiString)
			{
			// A null string is printed as empty brackets rather than throwing.
			if (mdiString == null)
				mdiString = "";
			string str_from_mdi = "Mdi: ";
			str_from_mdi += "Ch. " + chanNum.ToString();
			str_from_mdi += ", version " + version.ToString();
			str_from_mdi += ", mdi string is [" + mdiString + "]";
			AddStringToOutput(str_from_mdi);
			}

		/// <summary>
		/// Paints either a fallback message, when there is no handler or its joystick is not valid,
		/// or the current X, Y and Z axis values.
		/// </summary>
		void pictureBox_Joystick_Paint(object sender, PaintEventArgs e)
		{
			string s;
			if (_joystickHandler == null || !_joystickHandler.IsJoystickValid)
			{
				s = "Нетути джойстика";
			}
			else
			{
				s = "Дж: X = " + _joystickHandler.X.ToString();
				s += ", Y = " + _joystickHandler.Y.ToString();
				s += ", Z = " + _joystickHandler.Z.ToString();
			}

			// The font and brush are created and disposed on every paint through using blocks.
			using (Font font = new Font("Arial", 8)) {
				using (Brush brush = new SolidBrush(Color.Black)) {
					// The text is laid out in e.ClipRectangle. On a partial repaint it is drawn
					// into the invalidated area only.
					e.Graphics.DrawString(s, font, brush, e.ClipRectangle);
				}
			}
		}

		/// <summary>
		/// Opens the extended diagnostics window modally on the same client.
		/// </summary>
		void button_ShowExDiagForm_Click(object sender, System.EventArgs e)
			{
			// создание и отображение окна расширенной диагностики
			ExDiagForm frm = new ExDiagForm(this.client);
			if (frm != null)
				frm.ShowDialog(this);
			// Runs only after the modal dialog has closed, so the buttons reflect whatever state
			// the dialog left behind.
			UpdateButtons();
			}

		/// <summary>
		/// Returns an empty string and a null channel when the NC cannot work or there is no
		/// channel at _activeChanIndex. Otherwise it lists the spindle, feed and external feed
		/// overrides as whole percentages, then the feedrate.
		/// </summary>
		private string GetOverInfoTtext(out AbstractChannel channel)
			{
			channel = null;
			string ret_str = "";

			if (!this.CanBeNcWork())
				return ret_str;

			channel = this.client.ChanList.GetAt(this._activeChanIndex);
			if (channel == null)
				return ret_str;

			int percent = 0;

			if (channel.SpindleOverride == null)
				ret_str += "SO=null";
			else
				{
				// The int cast truncates. A DoubleData of 0.857 gives 85.7 and prints "SO=85%". A
				// missing override prints "=null" instead, so the field order stays the same.
				percent = (int)(channel.SpindleOverride.DoubleData * 100);
				ret_str += "SO=" + percent.ToString() + "%";
				}

			if (channel.FeedrateOverride == null)
				ret_str += ", FO=null";
			else
				{
				percent = (int)(channel.FeedrateOverride.DoubleData * 100);
				ret_str += ", FO=" + percent.ToString() + "%";
				}

			if (channel.FeedrateExternalOverride == null)
				ret_str += ", FEO=null";
			else
				{
				percent = (int)(channel.FeedrateExternalOverride.DoubleData * 100);
				ret_str += ", FEO=" + percent.ToString() + "%";
				}

			if (channel.Feedrate == null)
				ret_str += ", F=null";
			else
				ret_str += ", F=" + channel.Feedrate.DoubleData.ToString("g");

			// "Fst" is appended only while feed is stopped. When feed is running nothing is added.
			if (channel.IsFeedStopped)
				ret_str += ", Fst";

			return ret_str;
			}
		/// <summary>
		/// обновление информации об оверах и подаче
		/// </summary>
		private void UpdateOverInfo()
			{
			// 1) получить текст на основной нити
			AbstractChannel channel = null;
			// The text is built on the calling thread. Only the assignment to the text box is
			// moved to the UI thread.
			string text = GetOverInfoTtext(out channel);

			// 2) обновить на нити управления
			if (this.InvokeRequired)
				{
				// BeginInvoke does not wait. InternalSetOverInfo therefore checks CanBeNcWork
				// again, because the connection may have dropped before the delegate runs.
				DlgOverInfo d = new DlgOverInfo(InternalSetOverInfo);
				this.BeginInvoke(d, new object[] { channel, text });
				}
			else
				InternalSetOverInfo(channel, text);
			}

		/// <summary>
		/// Must run on the UI thread. It writes the text only while the NC can still work.
		/// </summary>
		public void InternalSetOverInfo(AbstractChannel channel, string text)
			{
			if (!this.CanBeNcWork())
				return;

			textBox_overs.Text = text;
			}

		void button_ExDiagStart_Click(object sender, System.EventArgs e)
			{
			// Sends the Start diagnostics command to the client, then refreshes the buttons.
			ExDiagUtilites.SendSimpleCommand(client, ExDiagCommands.Start);
			this.UpdateButtons();
			}

		void button_testExtDiag_Click(object sender, System.EventArgs e)
			{
			// тестирование передачи данных для расширенной диагностики обработки
			string err_string;
			// The payload is the four bytes of Environment.TickCount, so each press sends a
			// different value.
			byte[] data = System.BitConverter.GetBytes(Environment.TickCount);
			ErrorCodes err = ExDiagUtilites.SendXdata(this.client, 0, data, (uint)data.Length, out err_string);
			// The error string is always printed, even on success. UpdateButtons runs only when
			// the send succeeded.
			this.AddStringToOutput(err_string);
			if (err != ErrorCodes.NoError)
				return;
			
			// напоследок обновить информацию в окне
			UpdateButtons();
			}

		/// <summary>
		/// Channel numbers passed to the client are 1-based, so the zero-based _activeChanIndex is
		/// incremented.
		/// </summary>
		private void button_state_Ext_Click(object sender, System.EventArgs e)
			{
			// вывод управляющей программы на исполнение для целей расширенной диагностики
			if (this.client != null)
				this.client.SetChannelState(_activeChanIndex+1, ChannelStates.ExtOp);
			}

		private void button_state_ExtOff_Click(object sender, System.EventArgs e)
			{
			// вывод программы ЧПУ из состояния исполнения для целей расширенной диагностики
			if (this.client != null)
				this.client.SetChannelState(_activeChanIndex+1, ChannelStates.Ready);
			}
		
		private void button_Extern_int_test_Click(object sender, System.EventArgs e)
			{
			}

		//=============================================================================
		// информация о преобразователях
		//=============================================================================

		/// <summary>
		/// вызывается циклически потоком обновления, проверяет состояние активности
		/// драйвера и обновлят информацию о состоянии ядра в драйвере
		/// </summary>
		private void DrvUpdThreadCycle()
			{
			// Throttles refreshes to at most one pending request. The counter is raised before
			// posting and lowered by Internal_timer_DriverInfo_Tick once DrvUpdCycle has run.
			try
				{
				if (_drv_update_thread == null)
					return;
				// иначе долгие затыки в работе из-за того, что express не успевает отработать вызвавав запросов
				// и надо остановить обработку с заглушкой
				if (!this.CanBeNcWork())
					return;

				// не составлять очередь из более чем одного запроса на обновление
				if (_drv_update_req_counter > 0)
					return;
				// Incremented before BeginInvoke so that the next cycle sees the slot as taken
				// even if the UI thread has not yet run the request.
				_drv_update_req_counter++;

				// delegate to function in correct thread (delegates are thread-safe)
				if (this.InvokeRequired)
					{
					DlgVoid d = new DlgVoid(this.Internal_timer_DriverInfo_Tick);
					// When the form is destroyed nothing is posted, and the counter stays raised.
					// After that, every later cycle returns at the counter check.
					if (!_form_destroyed)
						this.BeginInvoke(d);
					}
				else
					Internal_timer_DriverInfo_Tick();
				}
			catch
				{
				// If posting throws, the decrement gives the slot back so that later cycles can
				// post again.
				_drv_update_req_counter--;
				}
			}
		/// <summary>
		/// Runs on the UI thread. Errors from DrvUpdCycle are swallowed, so the counter below is
		/// always lowered. The check against zero keeps the counter from going negative.
		/// </summary>
		void Internal_timer_DriverInfo_Tick()
			{
			try
				{
				DrvUpdCycle();
				}
			catch
				{ }
			if (_drv_update_req_counter > 0)
				_drv_update_req_counter--;
			}
		/// <summary>
		/// Refreshes the view of the first matching outer tab and, within it, the active inner tab.
		/// Only one view is updated per cycle, and several tabs update nothing. Any exception is
		/// swallowed, so one failing view does not stop the update cycle.
		/// </summary>
		protected virtual void DrvUpdCycle()
			{
				if (!this.CanBeNcWork())
					return;

				try
				{
					if (this.IsTabActive(tabPage_settings_ecat))
					{
						labEcatControl1.UpdateNcInfo();
					}
					else if (this.IsTabActive(tabPage_drives))
					{
						if (this.IsTabActive(tabPage_drives_switch))
							labChanDrivesSwitchControl1.UpdateSwitchInfo();
						else if (this.IsTabActive(tabPage_drives_reg))
							this.UpdateRegulatorsInfo();
					}
					else if (this.IsTabActive(tabPage_driver))
					{
						if (this.IsTabActive(tabPage_driver_all))
							this.UpdateDriverInfo();
						else if (this.IsTabActive(tabPage_driver_sercos))
							this.UpdateSercansInfo();
					}
					else if (IsTabActive(tabPage_info))
					{
						if (IsTabActive(tabPage_info_clients))
							UpdateNcInfo();
						else if (IsTabActive(tabPage_info_devices))
							this.UpdateDevicesInfo();
						else if (IsTabActive(tabPage_info_hours))
							labNcHours1.ExternalClock();

					}
					else if (IsTabActive(tabPage_test))
					{
					}
					else if (IsTabActive(tabPage_motion))
					{
					}
					else if (IsTabActive(tabPage_settings))
					{
						if (IsTabActive(tabPage_settings_sensors))
						{
							this.labSensorControl1.UpdateData();
						}
					}
					else if (IsTabActive(tabPage_other))
					{						
					}
				}
				catch
				{ }
			}

		private void button_DriverStart_Click(object sender, System.EventArgs e)
			{
			if (!this.CanBeNcWork())
				return;

			int links = 0;

			string str = "";
			NcDriverType driver_type = EvvaVo.NcDriverType.SERCOS;

			// links receives the driver's reference count from the call. It is printed whether or
			// not loading succeeded.
			ErrorCodes err = this.client.NcFunctions.LoadDriver(driver_type, out links);
			if (err != ErrorCodes.NoError)
				{
				str = "SERCOS драйвер не загружен, счётчик ссылок = " + links.ToString();
				this.AddStringToDriverOutput(str);
				return;
				}
			else
				{
				str = "SERCOS драйвер загружен, счётчик ссылок = " + links.ToString();
				this.AddStringToDriverOutput(str);
				}
			}
		private void button_DriverStop_Click(object sender, System.EventArgs e)
			{
			if (!this.CanBeNcWork())
				return;

			int links = 0;

			string str = "";
			NcDriverType driver_type = EvvaVo.NcDriverType.SERCOS;

			// Mirrors the load handler. The reference count is printed after the unload attempt in
			// either outcome.
			ErrorCodes err = this.client.NcFunctions.UnloadDriver(driver_type, out links);
			if (err != ErrorCodes.NoError)
				{
				str = "SERCOS драйвер не выгружен, счётчик ссылок = " + links.ToString();
				this.AddStringToDriverOutput(str);
				return;
				}
			else
				{
				str = "SERCOS драйвер выгружен, счётчик ссылок = " + links.ToString();
				this.AddStringToDriverOutput(str);
				}
			}
		private void button_DriverTest_Click(object sender, System.EventArgs e)
			{
			if (!this.CanBeNcWork())
				return;

			NcDriverType driver_type = EvvaVo.NcDriverType.SERCOS;
			NcDriverDiagData data;
			ErrorCodes err = this.client.NcFunctions.DriverTest(driver_type, out data);
			}

		/// <summary>
		/// Casts the raw state word to drv_channel_MHS and formats it. Any exception yields an
		/// empty string, so the CMHS field is then printed blank.
		/// </summary>
		private string GetCmhsString(uint chan_mcmd_state)
			{
			try
				{
				return EnumUtilities.GetCmhsString((drv_channel_MHS)chan_mcmd_state);
				}
			catch
				{
				return "";
				}
			}
		/// <summary>
		/// Builds a list of short tags for the set flags, each with a leading space, in a fixed
		/// order. Preprocessor|Driver, for example, gives " Pre Drv".
		/// </summary>
		private string GetPipesFlagsString(ChannelPipesFlags pf)
			{
			string ret = "";
			
			if ((pf & ChannelPipesFlags.Reserved) == ChannelPipesFlags.Reserved)
				ret += " Res";

			if ((pf & ChannelPipesFlags.Preprocessor) == ChannelPipesFlags.Preprocessor)
				ret += " Pre";

			if ((pf & ChannelPipesFlags.Interpreter) == ChannelPipesFlags.Interpreter)
				ret += " Iso";

			if ((pf & ChannelPipesFlags.Translator) == ChannelPipesFlags.Translator)
				ret += " Trs";

			if ((pf & ChannelPipesFlags.Interpolator) == ChannelPipesFlags.Interpolator)
				ret += " Ipl";

			if ((pf & ChannelPipesFlags.Driver) == ChannelPipesFlags.Driver)
				ret += " Drv";

			if ((pf & ChannelPipesFlags.Feedback) == ChannelPipesFlags.Feedback)
				ret += " Fdb";

			return ret;
			}

		/// <summary>
		/// Builds the SERCOS driver status text. Each failed step returns the text gathered so far.
		/// The checks run in this order: no NC, wrapper not created, driver not loaded or links
		/// &lt;= 0, and no diagnostic data. After that come the counters with rates, the kernel
		/// time, the channel-state reply and the pipe flags.
		/// </summary>
		string GetDriverInfoTtext()
			{
			string str = "";

			if (!this.CanBeNcWork())
				return "Нет подключенного ядра";

			// этот метод отображает состояние привода sercos

			// проверка того, что Враппер драйвера создан
			if (this.client.NcFunctions.IsDriverWrapperCreated(NcDriverType.SERCOS) != ErrorCodes.NoError)
				{
				str = "Враппер драйвера не создан";
				return str;
				}

			// проверка того, что драйвер загружен - нулевой результат означает, что проблемы со связью
			// поэтому тоже ошибка
			int links = 0;
			ErrorCodes err;
			err = this.client.NcFunctions.IsDriverLoaded(NcDriverType.SERCOS, out links);
			// A successful call that reports zero or fewer links is treated as not loaded, the
			// same as an error.
			if (err != ErrorCodes.NoError || links <= 0)
				{
				str += "Драйвер не загружен, ссылок " + links.ToString();
				return str;
				}
			str += "Драйвер загр., ссылок = " + links.ToString();


			// диагностика драйвера
			NcDriverDiagData data;
			err = this.client.NcFunctions.GetDriverDiagData(NcDriverType.SERCOS, out data);
			if (err != ErrorCodes.NoError)
				{
				str += "\r\nНе удалось получить данные драйвера";
				return str;
				}

			str += "\r\nтекст : " + data.Text;
			str += "\r\nфункций : " + data.FuncCounter.ToString();
			// A rate is shown only when a previous reading exists and the update thread is active
			// with a non-zero cycle. It is computed as the change × 1000 / CycleTimeMs:
			// FuncCounter rising by 250 over a 500 ms cycle prints "( 500 /сек.)". The figure
			// treats the gap between two readings as exactly one cycle.
			if (_oldFuncCounter > 0 && _drv_update_thread != null && _drv_update_thread.IsActive && _drv_update_thread.CycleTimeMs != 0)
				{
				int diff = (int)(data.FuncCounter - _oldFuncCounter);
				diff *= 1000;
				diff = diff / _drv_update_thread.CycleTimeMs;
				str += " ( " + diff.ToString() + " /сек.)";
				}
			// The previous value is stored on every call. The first call after start only primes
			// it and shows no rate.
			_oldFuncCounter = data.FuncCounter;
			//==========================
			str += "\r\nпрерываний : " + data.InterruptCounter.ToString();
			// The interrupt, timer, thread and tick counters below use the same rate formula and
			// the same priming rule as the function counter.
			if (_oldIntCounter > 0 && _drv_update_thread != null && _drv_update_thread.IsActive && _drv_update_thread.CycleTimeMs != 0)
				{
				int diff = (int)(data.InterruptCounter - _oldIntCounter);
				diff *= 1000;
				diff = diff / _drv_update_thread.CycleTimeMs;
				str += ( " ( " + diff.ToString() + " /сек.)");
				}
			_oldIntCounter = data.InterruptCounter;
			//==========================
			str += "\r\nтаймер : " + data.TimerCounter.ToString();
			if (_oldTimerCounter > 0 && _drv_update_thread != null && _drv_update_thread.IsActive && _drv_update_thread.CycleTimeMs != 0)
				{
				int diff = (int)(data.TimerCounter - _oldTimerCounter);
				diff *= 1000;
				diff = diff / _drv_update_thread.CycleTimeMs;
				str += (" ( " + diff.ToString() + " /сек.)");
				}
			_oldTimerCounter = data.TimerCounter;
			//==========================
			str += "\r\nпоток : " + data.ThreadCounter.ToString();
			if (_oldThreadCounter > 0 && _drv_update_thread != null && _drv_update_thread.IsActive && _drv_update_thread.CycleTimeMs != 0)
				{
				int diff = (int)(data.ThreadCounter - _oldThreadCounter);
				diff *= 1000;
				diff = diff / _drv_update_thread.CycleTimeMs;
				str += (" ( " + diff.ToString() + " /сек.)");
				}
			_oldThreadCounter = data.ThreadCounter;
			//==========================
			str += "\r\nтиков : " + data.TickCounter.ToString();
			if (_oldTickCounter > 0 && _drv_update_thread != null && _drv_update_thread.IsActive && _drv_update_thread.CycleTimeMs != 0)
				{
				int diff = (int)(data.TickCounter - _oldTickCounter);
				diff *= 1000;
				diff = diff / _drv_update_thread.CycleTimeMs;
				str += (" ( " + diff.ToString() + " /сек.)");
				}
			_oldTickCounter = data.TickCounter;
			//==========================

			str += "\r\nu32_6: " + data.UInt32_6.ToString("D9")
				+" (0x" + data.UInt32_6.ToString("X8")
				+"), " + BaseInvariantDataConvertor.UintToInt32(data.UInt32_6).ToString("D9");
			// Each raw u32 field is printed three ways: as zero-padded decimal of at least 9
			// digits, as 8-digit hex, and as the result of BaseInvariantDataConvertor.UintToInt32.
			str += "\r\nu32_7: " + data.UInt32_7.ToString("D9")
				+ " (0x" + data.UInt32_7.ToString("X8")
				+ "), " + BaseInvariantDataConvertor.UintToInt32(data.UInt32_7).ToString("D9");
			str += "\r\nu32_8: " + data.UInt32_8.ToString("D9")
				+" (0x" + data.UInt32_8.ToString("X8")
				+"), " + BaseInvariantDataConvertor.UintToInt32(data.UInt32_8).ToString("D9");
			str += "\r\nu32_9: " + data.UInt32_9.ToString("D9")
				+" (0x" + data.UInt32_9.ToString("X8")
				+"), " + BaseInvariantDataConvertor.UintToInt32(data.UInt32_9).ToString("D9");
			str += "\r\nu32_10: " + data.UInt32_10.ToString("D9")
				+" (0x" + data.UInt32_10.ToString("X8")
				+"), " + BaseInvariantDataConvertor.UintToInt32(data.UInt32_10).ToString("D9");
			str += "\r\nu32_11: " + data.UInt32_11.ToString("D9")
				+" (0x" + data.UInt32_11.ToString("X8")
				+"), " + BaseInvariantDataConvertor.UintToInt32(data.UInt32_11).ToString("D9");
			str += "\r\nu32_12: " + data.UInt32_12.ToString("D9")
				+" (0x" + data.UInt32_12.ToString("X8")
				+"), " + BaseInvariantDataConvertor.UintToInt32(data.UInt32_12).ToString("D9");
			str += "\r\nu32_13: " + data.UInt32_13.ToString("D9")
				+" (0x" + data.UInt32_13.ToString("X8")
				+"), " + BaseInvariantDataConvertor.UintToInt32(data.UInt32_13).ToString("D9");
			str += "\r\nu32_14: " + data.UInt32_14.ToString("D9")
				+" (0x" + data.UInt32_14.ToString("X8")
				+"), " + BaseInvariantDataConvertor.UintToInt32(data.UInt32_14).ToString("D9");
			str += "\r\nu32_15: " + data.UInt32_15.ToString("D9")
				+" (0x" + data.UInt32_15.ToString("X8")
				+"), " + BaseInvariantDataConvertor.UintToInt32(data.UInt32_15).ToString("D9");
			str += "\r\nu32_16: " + data.UInt32_16.ToString("D9")
				+" (0x" + data.UInt32_16.ToString("X8")
				+"), " + BaseInvariantDataConvertor.UintToInt32(data.UInt32_16).ToString("D9");

			// диагностика драйвера - ядра
			ulong ker_time = 0;
			// The kernel time is requested separately. A failure adds a note but does not end the
			// text.
			err = this.client.NcFunctions.DriverGetKernelTime(NcDriverType.SERCOS, out ker_time);
			if (err != ErrorCodes.NoError)
				{
				str += "\r\nНе удалось получить mks ядра";
				}
			else
				{
				str += "\r\nвремя ядра ";
				if (_oldKernelMks > 0 && _drv_update_thread != null && _drv_update_thread.IsActive && _drv_update_thread.CycleTimeMs != 0)
					{
					// The cast to int is applied to the difference before the multiply by 1000.
					// The result is then divided by the cycle time to give a per-second rate.
					int diff = (int)(ker_time - _oldKernelMks) * 1000;
					diff = diff / (int)_drv_update_thread.CycleTimeMs;
					// ker_time / 1000000 is an integer division on ulong, done before the
					// conversion to double. 2,500,000 gives 2, and the result is labelled in
					// seconds.
					double sec = ker_time / 1000000;
					double make_sec = diff;
					str += sec.ToString("g4") + " с (" + make_sec.ToString("g4") + "/сек.)";
					}
				// On the first successful reading only the label is printed, and the value is
				// stored for the next call.
				_oldKernelMks = ker_time;
				}

			// посылка команды для получения состояния активного канала
			EvvaVo.NcDriverNcCommand com;
			// The command payload is the value 1 written as four bytes. The call fills com.Data
			// with the reply.
			com = new EvvaVo.NcDriverNcCommand();
			com.Command = NcCmdCodes.GetChannelState;
			com.WriteData(System.BitConverter.GetBytes((UInt32)1), 0, 4);
			// и разобраться с результатом
			if (this.client.DriverHandleNcCommand(NcDriverType.SERCOS, ref com) != ErrorCodes.NoError
				|| com.Data == null || com.Data.Length == 0)
				{
				str += ("\r\n error of Driver::GetChannelState");
				return str;
				}
			// The reply is read as six 4-byte fields followed by one byte at offset 24, so at
			// least 25 bytes are needed. A shorter non-empty reply makes BitConverter or the
			// indexer throw. DrvUpdCycle's catch absorbs this, and the box keeps its old text.
			int index = 0;  // индекс для чтения данных из буфера com результата
			uint in_sp = System.BitConverter.ToUInt32(com.Data, index);	index += 4;
			uint out_sp = System.BitConverter.ToUInt32(com.Data, index);	index += 4;
			uint mcmh = System.BitConverter.ToUInt32(com.Data, index);	index += 4;
			uint mode = System.BitConverter.ToUInt32(com.Data, index);	index += 4;
			int Mw = System.BitConverter.ToInt32(com.Data, index);	index += 4;
			int Mpos = System.BitConverter.ToInt32(com.Data, index);	index += 4;
			byte step_flag = com.Data[index];

			str += "\r\n";
			str += "in: "+in_sp.ToString();
			str += ", out: "+out_sp.ToString();
			str += ", CMHS: "+GetCmhsString(mcmh);
			str += ", mode: "+mode.ToString();
			str += "\r\nM wait: "+Mw.ToString();
			str += " (M"+Mpos.ToString()+")";
			str += ", step flag: " + step_flag.ToString();
			//--------------- состояние трубы ЧПУ --------------
			ChannelPipesFlags pipes_empty = ChannelPipesFlags.Reserved;
			ChannelPipesFlags pipes_busy = ChannelPipesFlags.Reserved;
			// The pipe state is queried for the active channel using the 1-based number.
			if (this.client.NcFunctions.GetChannelPipesState(_activeChanIndex + 1, out pipes_empty, out pipes_busy) != ErrorCodes.NoError)
				{
				str += "\r\nError of GetChannelPipesState()";
				}
			else
				{
				str += "\r\nPipes empty:" + GetPipesFlagsString(pipes_empty);
				str += "\r\nPipes busy:" + GetPipesFlagsString(pipes_busy);
				}
			//---------------

			return str;
			}
		/// <summary>
		/// обновление информации о драйвере
		/// </summary>
		void UpdateDriverInfo()
			{
			// With the checkbox cleared no driver calls are made at all, and the stored previous
			// counters stop updating.
			if (!this.checkBox_UpdateDriverInfo.Checked)
				return;

			// 1) получить текст на основной нити
			string text = GetDriverInfoTtext();

			// 2) обновить на нити управления
			InternalSetDriverInfo(text);
			}
		/// <summary>
		/// Writes the text only once the window handle exists. It assigns the control directly, so
		/// the caller must already be on the UI thread.
		/// </summary>
		public void InternalSetDriverInfo(string text)
			{
			if (!this.IsHandleCreated)
				return;

			this.textBox_DriverInfo.Text = text;
			}

		private void button_driverOutputClear_Click(object sender, System.EventArgs e)
			{
			textBox_DriverOutput.Text = "";
			}
		/// <summary>
		/// Safe to call from any thread. Off the UI thread the append is posted with BeginInvoke
		/// and happens later.
		/// </summary>
		public void AddStringToDriverOutput(string text)
			{
			if (this.InvokeRequired)
				{
				DlgString d = new DlgString(InternalAddStringToDriverOutput);
				this.BeginInvoke(d, new object[] { text });
				}
			else
				{
				InternalAddStringToDriverOutput(text);
				}
			}
		/// <summary>
		/// Appends one line and scrolls to it. While output is locked the line is discarded rather
		/// than buffered, unlike the main output.
		/// </summary>
		public void InternalAddStringToDriverOutput(string text)
			{
			if (!this.IsHandleCreated || this.checkBox_lockOutput.Checked)
				return;
			text += "\r\n";
			string curr = this.textBox_DriverOutput.Text;
			if (!string.IsNullOrEmpty(curr))
				{
				// Once the text exceeds 65536 characters, the first 1024 are dropped: 65600
				// characters become 64576 plus the new line. The cut may fall in the middle of a
				// line.
				if (curr.Length > 65536)
					{
					// отбросить начало текста
					curr = curr.Substring(1024);
					}
				}
			this.textBox_DriverOutput.Text = curr + text;
			// Moves the caret to the end so that ScrollToCaret shows the newest line.
			this.textBox_DriverOutput.Select(textBox_DriverOutput.Text.Length, textBox_DriverOutput.Text.Length);
			this.textBox_DriverOutput.ScrollToCaret();
			}

		private void button_update_pci_tree_Click(object sender, System.EventArgs e)
			{
			// The tree is cleared before the checks, so a refresh that fails leaves it empty.
			treeViewPci.Nodes.Clear();

			// проверить соединение с ядром
			if (!this.CanBeNcWork())
				return;

			// проверки состояния драйвера
			// проверка того, что Враппер драйвера создан
			if (this.client.NcFunctions.IsDriverWrapperCreated(NcDriverType.SERCOS) != ErrorCodes.NoError)
			{
				AddStringToDriverOutput("Враппер SERCOS драйвера не создан");
				return;
			}
			// проверка того, что драйвер загружен - нулевой результат означает, что проблемы со связью
			// поэтому тоже ошибка
			int links = 0;
			if (this.client.NcFunctions.IsDriverLoaded(NcDriverType.SERCOS, out links) != ErrorCodes.NoError
				|| links <= 0)
			{
				AddStringToDriverOutput("SERCOS драйвер не загружен");
				return;
			}

			NcDriverPciData data = new NcDriverPciData();

			// The tree is hidden while nodes are added and shown again after the catch, so it
			// reappears even when the scan throws.
			treeViewPci.Hide();

			try
			{
				System.Windows.Forms.TreeNode bus_node=null;
				// The loop counters start at 1 and are passed to InitForBusNum as they are. The
				// labels use the zero-based bus, slot and function numbers.
				for (uint b = 1; b <= data.maxBusNum; b++)
				{
					// структура узла - шина может быть только одна !
					bool is_bus_created = false;

					bool is_bus_valid = true;
					uint busNum = (uint)(b - 1);

					// Once a query fails or reports an invalid bus, is_bus_valid ends the slot
					// loop. Scanning then moves on to the next bus.
					for (uint s = 1; s <= data.maxSlotNum && is_bus_valid; s++)
					{
						bool is_slot_created = false;
						System.Windows.Forms.TreeNode slot_node = null;
						uint slotNum = (uint)(s - 1);
						for (uint f = 1; f <= data.maxFuncNum; f++)
						{
							// структура узла шина:слот
							uint funNum = (uint)(f - 1);
							data.InitForBusNum(b, s, f);
							// Each function is queried with DriverFindPci using the same data
							// object, which was re-initialised just above.
							if (this.client.NcFunctions.DriverFindPci(NcDriverType.SERCOS, ref data) != ErrorCodes.NoError
								|| !data.IsBusValid)
							{
								is_bus_valid = false;
								break;
							}
							// A function is listed only if its vendor ID, interrupt number and
							// interrupt pin are all non-zero.
							if (data.VendorID != 0 && data.InterruptNumber != 0 && data.InterruptPin != 0)
							{
								// Bus and slot nodes are created when the first listed function
								// needs them, so buses and slots without listed functions do not
								// appear.
								if (is_slot_created == false)
								{
									// создать узел для слота
										if (!is_bus_created)
										{
											bus_node = this.treeViewPci.Nodes.Add("Bus " + busNum.ToString());
											is_bus_created = true;
										}
										slot_node = bus_node.Nodes.Add("Slot " + slotNum.ToString());
									is_slot_created = true;
								}

								String str = "";

								// структура узла шина:слот:функция
								System.Windows.Forms.TreeNode func_node = slot_node.Nodes.Add("Func " + funNum.ToString());

								str = "vendorID = 0x" + data.VendorID.ToString("X");
								func_node.Nodes.Add(str);

								str = "deviceID = 0x" + data.DeviceID.ToString("X");
								func_node.Nodes.Add(str);

								str = "deviceClass = 0x" + data.DeviceClass.ToString("X");
								func_node.Nodes.Add(str);

								str = "deviceRevision = " + data.DeviceRevision.ToString();
								func_node.Nodes.Add(str);

								str = "interrupt = " + data.InterruptNumber.ToString();
								func_node.Nodes.Add(str);

								str = "int. pin = " + data.InterruptPin.ToString();
								func_node.Nodes.Add(str);

								str = "trans. address = 0x" + data.TranslatedBaseAddress.ToString("X");
								func_node.Nodes.Add(str);

								// One child node is added per entry of BaseAddresses, labelled
								// with its index.
								uint[] addrList = data.BaseAddresses;
								for (int i = 0; i < addrList.Length; i++)
								{
									str = "base address[" + i.ToString() + "] = 0x" + addrList[i].ToString("X");
									func_node.Nodes.Add(str);
								}

								str = "headerType = " + data.HeaderType.ToString();
								func_node.Nodes.Add(str);
								str = "BIST = " + data.BIST.ToString();
								func_node.Nodes.Add(str);

							}

						}

					}
				}

			}
			catch
			{
				// Any exception during the scan is reported as a single output line. The nodes
				// added so far stay in the tree.
				AddStringToDriverOutput("Птичка вылетела");
			}

			treeViewPci.Show();
			}

		private void button_update_interrupts_tree_Click(object sender, System.EventArgs e)
			{
			// The interrupt view reuses treeViewPci, so it replaces whatever the PCI scan showed.
			treeViewPci.Nodes.Clear();

			// проверить соединение с ядром
			if (!this.CanBeNcWork())
				return;

			// проверки состояния драйвера
			// проверка того, что Враппер драйвера создан
			if (this.client.NcFunctions.IsDriverWrapperCreated(NcDriverType.SERCOS) != ErrorCodes.NoError)
			{
				AddStringToDriverOutput("Враппер SERCOS драйвера не создан");
				return;
			}
			// проверка того, что драйвер загружен - нулевой результат означает, что проблемы со связью
			// поэтому тоже ошибка
			int links = 0;
			if (this.client.NcFunctions.IsDriverLoaded(NcDriverType.SERCOS, out links) != ErrorCodes.NoError
				|| links <= 0)
			{
				AddStringToDriverOutput("SERCOS драйвер не загружен");
				return;
			}

			NcDriverInterruptData data = new NcDriverInterruptData();
			string str = "";

			treeViewPci.Hide();

			try
			{
				System.Windows.Forms.TreeNode key_node = null;
				// Structures are numbered from 1 to MaxStructNumber. A structure whose query fails
				// is skipped without a node.
				for (uint k = 1; k <= data.MaxStructNumber; k++)
				{
					data.InitForStructNumber(k);

					// получение данных из драйвера
					if (this.client.NcFunctions.DriverGetInterrupt(NcDriverType.SERCOS, ref data) != ErrorCodes.NoError)
						continue;

					// анализ того, что получилось
					key_node = this.treeViewPci.Nodes.Add("Struct " + k.ToString());

					// Each structure node starts with its Active or Passive state, followed by its
					// interrupt and driver fields.
					if (data.IsActive)
						key_node.Nodes.Add("Active");
					else
						key_node.Nodes.Add("Passive");


					str = "Int. number " + data.InterruptNumber.ToString();
					key_node.Nodes.Add(str);

					str = "Int. pin " + data.InterruptPin.ToString();
					key_node.Nodes.Add(str);

					str = "Int. counter " + data.InterruptCounter.ToString();
					key_node.Nodes.Add(str);

					str = "Int. address 0x" + data.Address.ToString("X");
					key_node.Nodes.Add(str);

					str = "Int. dr. data 0x" + data.DriverData.ToString("X");
					key_node.Nodes.Add(str);

					str = "Int. handler " + data.HandlerType.ToString();
					key_node.Nodes.Add(str);

					str = "Struct. number " + data.StructNumber.ToString();
					key_node.Nodes.Add(str);

					str = "DriverData1 = 0x" + data.DriverData1.ToString("X");
					key_node.Nodes.Add(str);
					str = "DriverData2 = 0x" + data.DriverData2.ToString("X");
					key_node.Nodes.Add(str);
					str = "DriverData3 = 0x" + data.DriverData3.ToString("X");
					key_node.Nodes.Add(str);
					str = "DriverData4 = 0x" + data.DriverData4.ToString("X");
					key_node.Nodes.Add(str);
				}

			}
			catch
			{
				AddStringToDriverOutput("Птичка вылетела");
			}

			treeViewPci.Show();
			}

		/// <summary>
		/// Reads the value at a hex address through the driver and prints it, followed by its
		/// individual bytes.
		/// </summary>
		private void button_readDWORD_Click(object sender, System.EventArgs e)
			{
			string str;

			// проверить соединение с ядром
			if (!this.CanBeNcWork())
				{
				AddStringToDriverOutput("Нет клиента или соединения");
				return;
				}
			
			// проверки состояния драйвера
			// проверка того, что Враппер драйвера создан
			if (this.client.NcFunctions.IsDriverWrapperCreated(NcDriverType.SERCOS) != ErrorCodes.NoError)
			{
				AddStringToDriverOutput("Враппер SERCOS драйвера не создан");
				return;
			}
			// проверка того, что драйвер загружен - нулевой результат означает, что проблемы со связью
			// поэтому тоже ошибка
			int links = 0;
			if (this.client.NcFunctions.IsDriverLoaded(NcDriverType.SERCOS, out links) != ErrorCodes.NoError
				|| links <= 0)
			{
				AddStringToDriverOutput("SERCOS драйвер не загружен");
				return;
			}
		
			// проверка корректности введённого значения
			UInt64 val = 0;
			// NumberStyles.HexNumber accepts bare hex digits only, so an input with a "0x" prefix
			// fails to parse. Empty, invalid and zero addresses are all rejected.
			if ( !UInt64.TryParse(textBox_Address.Text, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out val)
				|| val == 0)
				{
				AddStringToDriverOutput("НЕкорректный адрес");
				return;
				}
						
			NcDriverPortData portData = new NcDriverPortData();
			portData.Address = val;
			portData.Dword = 0;

			// DriverRead fills portData.Dword on success.
			if (this.client.NcFunctions.DriverRead(NcDriverType.SERCOS, ref portData) != ErrorCodes.NoError)
				{
				AddStringToDriverOutput("Не удалось прочитать то, что находится по заданному адресу");
				return;
				}

			// преобразование данных в строку
			byte[] data = System.BitConverter.GetBytes(portData.Dword);
			
			// число по адресу
			str = "По адресу 0x" + val.ToString("X");
			// BitConverter gives the bytes in machine order. On a little-endian machine a 32-bit
			// value 0x12345678 prints as "78 56 34 12".
			str += "лежит 0x" + portData.Dword.ToString("X") + "\r\n";
			
			// байты числа
			for (int i = 0; i < data.Length; i++)
				str += data[i].ToString("X2") + " ";

			AddStringToDriverOutput(str);
			}
		}
}
