/*
 * Event handlers and helpers for a test form that drives an NC client and shows what it reads
 * back. Button handlers first check CanBeNcWork, and for driver work also that a SERCOS driver
 * wrapper exists and is loaded; they then fill tree views with memory maps, drive data or combined
 * drive, channel and axis info. NcUpdateThreadCycle runs off the UI thread: it reads the NC time
 * and a microsecond counter into _ncUpdatedData under _guiSemaphore, then queues
 * safe_timer_nc_update_Tick on the UI thread, which formats that snapshot and refreshes the active
 * tab. The jog test methods put the active channel into Jog mode, wait for Ready and then command
 * the channel's first axis. _activeChanIndex, set from the channel spinner, is zero-based for list
 * lookups and gets 1 added wherever a channel is addressed through the client.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

using EvvaVo;
using PcNcCommClient;

namespace WinNcTestApp
{
	public partial class Form1: EvvaVo.BaseNcForm, EvvaVo.IMainNcControlReceiver
	{
		/// <summary>
		/// Lists every SERCOS memory-map structure the driver returns as a node showing size,
		/// physical address and mapped address in hex.
		/// </summary>
		private void button_update_memmap_tree_Click(object sender, EventArgs e)
		{
			// The tree is cleared before the checks, so a failed check leaves it empty rather than
			// showing stale data.
			treeViewPci.Nodes.Clear();

			if (!CanBeNcWork())
			{
				return;
			}

			if (client.NcFunctions.IsDriverWrapperCreated(EvvaVo.NcDriverType.SERCOS) != ErrorCodes.NoError)
			{
				AddStringToDriverOutput("Враппер SERCOS драйвера не создан");
				return;
			}

			Int32 drv_load_count = 0;
			if (client.NcFunctions.IsDriverLoaded(EvvaVo.NcDriverType.SERCOS, out drv_load_count) != ErrorCodes.NoError ||
				drv_load_count <= 0)
			{
				AddStringToDriverOutput("SERCOS драйвер не загружен");
				return;
			}

			EvvaVo.NcDriverMemMap mem_map = new EvvaVo.NcDriverMemMap();
			string item_str = "";

			// Hiding the tree while nodes are added avoids a repaint per node; Show runs after the
			// try/catch, so the tree is visible again even if a call throws.
			treeViewPci.Hide();
			try
			{
				// Structure numbers are 1-based and MaxStructNumber is inclusive; a structure
				// whose query fails is skipped without a node or message.
				for (uint struct_num = 1; struct_num <= mem_map.MaxStructNumber; struct_num++)
				{
					// One mem_map instance is reused and passed by ref, so it is re-initialised
					// for each number before the driver fills it.
					mem_map.InitForStructNumber(struct_num);

					if (client.NcFunctions.DriverGetMemMap(EvvaVo.NcDriverType.SERCOS, ref mem_map) == EvvaVo.ErrorCodes.NoError)
					{
						TreeNode ut_node = treeViewPci.Nodes.Add("Struct " + struct_num.ToString());
						item_str = "Size = 0x" + mem_map.MemorySize.ToString("X");
						ut_node.Nodes.Add(item_str);

						item_str = "Phys. Address = 0x" + mem_map.PhysicalAddress.ToString("X");
						ut_node.Nodes.Add(item_str);

						item_str = "Map. Address = 0x" + mem_map.MappedAddress.ToString("X");
						ut_node.Nodes.Add(item_str);
					}
				}
			}
			catch
			{
				// Any exception ends the whole loop; structures already added stay in the tree and
				// a message goes to the driver output.
				AddStringToDriverOutput("Птичка вылетела");
			}

			treeViewPci.Show();
		}

		/// <summary>
		/// Builds one node per drive index 0 to 31 whose standard data the SERCOS driver returns,
		/// with its position, velocity, limit-switch, command and cycle fields as child nodes.
		/// </summary>
		private void button_update_drv_tree_Click(object sender, EventArgs e)
		{
			treeViewPci.Nodes.Clear();

			if (!CanBeNcWork())
			{
				return;
			}

			if (client.NcFunctions.IsDriverWrapperCreated(EvvaVo.NcDriverType.SERCOS) != ErrorCodes.NoError)
			{
				AddStringToDriverOutput("Враппер SERCOS драйвера не создан");
				return;
			}

			Int32 drv_load_count = 0;
			if (client.NcFunctions.IsDriverLoaded(EvvaVo.NcDriverType.SERCOS, out drv_load_count) != ErrorCodes.NoError ||
				drv_load_count <= 0)
			{
				AddStringToDriverOutput("SERCOS драйвер не загружен");
				return;
			}

			EvvaVo.NcDriverDrvStdData drv_data = new EvvaVo.NcDriverDrvStdData();

			treeViewPci.Hide();
			try
			{
				TreeNode ut_node = null;

				for (ushort drv_index = 0; drv_index < 32; drv_index++)
				{
					// Reset clears what the previous drive wrote into the reused structure before
					// the index for this read is set.
					drv_data.Reset();
					drv_data.DriveIndex = drv_index;

					if (client.NcFunctions.DriverReadDrvStdData(EvvaVo.NcDriverType.SERCOS, ref drv_data) == EvvaVo.ErrorCodes.NoError)
					{
						// A node is added only on NoError, so indexes with no drive leave no gap
						// node.
						ut_node = treeViewPci.Nodes.Add("Drive " + drv_data.DriveIndex.ToString());
						ut_node.Nodes.Add("Address = " + drv_data.DriveAddress.ToString());
						ut_node.Nodes.Add("DriveType = " + drv_data.DriveType.ToString());

						ut_node.Nodes.Add("Ready = " + drv_data.CurData.IsDriveReady.ToString());
						ut_node.Nodes.Add("Active = " + drv_data.CmdData.Active.ToString());
						ut_node.Nodes.Add("Enable = " + drv_data.CmdData.Enable.ToString());

						ut_node.Nodes.Add("CmdMode = " + drv_data.CmdMode.ToString());

						ut_node.Nodes.Add("CurPos = " + drv_data.CurData.CurPos.ToString());
						ut_node.Nodes.Add("CurVel = " + drv_data.CurData.CurVel.ToString());

						ut_node.Nodes.Add("CmdPos = " + drv_data.CmdData.CmdPos.ToString());
						ut_node.Nodes.Add("CmdVel = " + drv_data.CmdData.CmdVel.ToString());

						ut_node.Nodes.Add("CycleTimeMks = " + drv_data.CycleTimeMks.ToString());
						// The cyclic read and write addresses are shown in hex, with no 0x prefix
						// unlike the memory-map tree.
						ut_node.Nodes.Add("CycleReadAddress = " + drv_data.CycleReadAddress.ToString("X"));
						ut_node.Nodes.Add("CycleWriteAddress = " + drv_data.CycleWriteAddress.ToString("X"));

						// The three switch-flag sets are turned into text by EnumUtilities rather
						// than printed as raw numbers.
						ut_node.Nodes.Add("Phys. lim. = " + EvvaVo.EnumUtilities.GetDriveSwitchFlagsString(drv_data.CurData.PhysSwitchFlags));
						ut_node.Nodes.Add("Cur. lim. = " + EvvaVo.EnumUtilities.GetDriveSwitchFlagsString(drv_data.CurData.CurSwitchFlags));
						ut_node.Nodes.Add("ON lim. = " + EvvaVo.EnumUtilities.GetDriveSwitchFlagsString(drv_data.CurData.OnSwitchFlags));

						if (drv_data.CurData.IsCmdRun)
							ut_node.Nodes.Add("Cmd state = RUN");
						else
							ut_node.Nodes.Add("Cmd state = READY");

						ut_node.Nodes.Add("Cur. cmd = " + drv_data.CurData.CurCmdCode.ToString());

						ut_node.Nodes.Add("Last cmd err. = " + drv_data.CurData.LastCmdErrorCode.ToString());

						ut_node.Nodes.Add("SensPos = " + drv_data.CurData.SensorPos.ToString());

						ut_node.Nodes.Add("MinPos = " + drv_data.MinPosition.ToString());
						ut_node.Nodes.Add("MaxPos = " + drv_data.MaxPosition.ToString());
						ut_node.Nodes.Add("ZeroShift = " + drv_data.ZeroShift.ToString());

						ut_node.Nodes.Add("Channel = " + drv_data.ChanNumber.ToString());

						// bool
						if (drv_data.IsInverted)
							ut_node.Nodes.Add("Inverted");

						// bool
						if (drv_data.IsEmergencyStopped)
							ut_node.Nodes.Add("EmergencyStopped");

						ut_node.Nodes.Add("FrequencyReached = " + drv_data.CurData.IsFrequencyReached.ToString());
						ut_node.Nodes.Add("StopReached = " + drv_data.CurData.IsStopReached.ToString());
					}
				}
			}
			catch
			{
				// An exception ends the loop; drives already added stay visible and a message goes
				// to the driver output.
				AddStringToDriverOutput("Птичка вылетела");
			}

			treeViewPci.Show();
		}


		// ============== Update functionality ==============
		private void NcUpdateThreadCycle()
		{
			// One pass of the background update: it runs on a non-UI thread, so it only writes
			// shared data under the semaphore and marshals display work to the form's thread.
			ErrorCodes ec = ErrorCodes.NoError;

			try
			{
				// A null thread reference stops the pass before any NC call is made.
				if (_nc_update_thread == null)
				{
					return;
				}

				// ! динамическое создание клиента
				CheckAutoconnect();

				if (!CanBeNcWork())
				{
					return;
				}

				bool is_ok = true;
				DateTime dt_nc;

				ec = client.NcFunctions.GetNcTime(out dt_nc);
				// A timeout on the NC time returns at once, so neither the snapshot nor the
				// display is touched in that pass.
				if (ec != ErrorCodes.NoError && ec == ErrorCodes.TimeoutError)
					return;

				// Any other failure marks the pass as bad; the old snapshot is kept but the GUI
				// refresh still gets queued.
				if (ec != ErrorCodes.NoError)
					is_ok = false;

				UInt64 mks;
				Int32 drv_load_count = 0;
				// With a loaded SERCOS driver the counter is the driver's kernel time; otherwise
				// it falls back to the NC work time, so the displayed counter source can switch
				// between passes.
				if (client.NcFunctions.IsDriverLoaded(EvvaVo.NcDriverType.SERCOS, out drv_load_count) == ErrorCodes.NoError &&
					drv_load_count > 0)
				{
					ec = client.NcFunctions.DriverGetKernelTime(EvvaVo.NcDriverType.SERCOS, out mks);
					if (ec != ErrorCodes.NoError)
						is_ok = false;
				}
				else
				{
					ec = client.NcFunctions.GetNcWorkTimeMks(out mks);
					if (ec != ErrorCodes.NoError)
						is_ok = false;
				}

				// The semaphore pairs with the one in Internal_timer_nc_update_Tick so dt_nc and
				// mks are always written and read together, never half-updated.
				if (_guiSemaphore != null)
					_guiSemaphore.WaitOne();

				if (is_ok)
				{
					_ncUpdatedData.dt_nc = dt_nc;
					_ncUpdatedData.mks = mks;
				}

				if (_guiSemaphore != null)
					_guiSemaphore.Release();

				// When the client does not update itself, this thread polls it once per pass.
				if (client != null && client.Autoupdated == false)
				{
					client.CheckUpdates();
				}

				// The counter limits queued GUI refreshes: it goes up here and down in
				// safe_timer_nc_update_Tick after the refresh runs, so at most two are pending and
				// a slow UI thread does not build a backlog.
				if (_nc_update_req_counter > 1)
					return;

				_nc_update_req_counter++;

				if (this.InvokeRequired)
				{
					DlgVoid handler = new DlgVoid(safe_timer_nc_update_Tick);
					// BeginInvoke is skipped once the form is destroyed; the counter has already
					// been raised, so that refresh will never lower it.
					if (_form_destroyed == false)
						this.BeginInvoke(handler);
				}
				else
				{
					// Called directly when already on the UI thread, which still runs the same
					// counter decrement.
					safe_timer_nc_update_Tick();
				}

			}
			catch
			{

			}
		}

		/// <summary>
		/// Runs the refresh on the UI thread and swallows its exceptions so the decrement below
		/// always happens and the pending count cannot stay stuck.
		/// </summary>
		private void safe_timer_nc_update_Tick()
		{
			try
			{
				Internal_timer_nc_update_Tick();
			}
			catch
			{

			}

			if (_nc_update_req_counter > 0)
				_nc_update_req_counter--;
		}

		/// <summary>
		/// Shows two durations in the time box: NC time since the client's NcStartDateTime, and the
		/// microsecond counter.
		/// </summary>
		protected void Internal_timer_nc_update_Tick()
		{
			if (!CanBeNcWork())
			{
				textBox_nc_time.Text = "Нет соединения";
				return;
			}

			string str_time = "";
			UInt64 mks = 0;
			// Only the copy from the shared snapshot is done under the semaphore; the formatting
			// after it works on local values.
			if (_guiSemaphore != null) _guiSemaphore.WaitOne();

			DateTime dt_nc = _ncUpdatedData.dt_nc;
			mks = _ncUpdatedData.mks;

			if (_guiSemaphore != null) _guiSemaphore.Release();

			TimeSpan ts = dt_nc - client.NcStartDateTime;
			// Hours are total hours (Days*24 + Hours) padded to three digits; e.g. 1 day 2 h 3 min
			// 4 s prints as 026:03:04.
			str_time =	"tm: " + (ts.Days * 24 + ts.Hours).ToString("d3") + ":" +
				ts.Minutes.ToString("d2") + ":" +
				ts.Seconds.ToString("d2");

			// One TimeSpan tick is 100 ns, so microseconds times 10 gives ticks; e.g. mks =
			// 3,723,000,000 is 3723 s and prints as 001:02:03.
			TimeSpan ts2 = new TimeSpan((Int64)mks * 10);
			str_time +=	", cnt: " + (ts2.Days * 24 + ts2.Hours).ToString("d3") + ":" +
				ts2.Minutes.ToString("d2") + ":" +
				ts2.Seconds.ToString("d2");

			textBox_nc_time.Text = str_time;
			UpdateNcInfo();
		}

		/// <summary>
		/// Sends an X data request filling the largest payload that fits in the transmit buffer and
		/// checks that the reply echoes the data after the first four bytes.
		/// </summary>
		private void button_testXdata_Click(object sender, EventArgs e)
		{
			if (!CanBeNcWork())
			{
				return;
			}

			EvvaVo.NcRequest nc_request = new EvvaVo.NcRequest();
			nc_request.SetObjectType_Server(EvvaVo.NcServerRequestType.NcXdata);
			nc_request.AutoComplete();

			// The payload size is the transmit buffer less the request header; it must be larger
			// than the 4-byte prefix, or no test data would follow it.
			Int32 req_size = PcNcConstants.TransmitBufferSize - nc_request.GetSize();
			if (req_size <= sizeof(UInt32))
			{
				AddStringToOutput("Ошибка получения размера запроса X data (TEST_X_DATA_ID_C)");
				return;
			}

			byte[] Xdata_snd = null;
			try
			{
				Xdata_snd = new byte[req_size];
			}
			catch
			{
				AddStringToOutput("Ошибка распределения памяти при запросе X data (TEST_X_DATA_ID_C)");
				return;
			}

			int i = 0;
			byte xChar = 0;
			UInt32 rec_size = 0;

			// The first four bytes hold the UInt32 value 13 in the platform's byte order.
			Array.Copy(BitConverter.GetBytes((UInt32)13), Xdata_snd, 4);

			// заполняем данные
			for (i = sizeof(UInt32); i < req_size; i++)
			{
				Xdata_snd[i] = xChar;
				xChar++;
			}

			// A reply is valid only if it is exactly four bytes shorter than the request, i.e. the
			// payload without the prefix.
			if (client.NcFunctions.HandleXdata((UInt32)req_size, Xdata_snd, out byte[] Xdata_rec, out rec_size) != ErrorCodes.NoError ||
				rec_size != req_size - 4)
			{
				AddStringToOutput("Ошибка запроса X data (TEST_X_DATA_ID_C)");
				return;
			}

			for (i = 0; i < rec_size; i++)
			{
				// Reply byte i is compared with sent byte i + 4, since the reply carries no
				// prefix.
				if (Xdata_snd[i + 4] != Xdata_rec[i])
				{
					AddStringToOutput("При запросе X data (TEST_X_DATA_ID_C) не сошлись отправленные и полученные данные");
					return;
				}
			}

			AddStringToOutput("Запрос X data (TEST_X_DATA_ID_C) прошёл успешно");
		}

		/// <summary>
		/// Hands a MeasViewHelper built from the client and this form to TestThreadProc1 on a new
		/// thread and returns without waiting for it.
		/// </summary>
		private void OnTest()
		{
			MeasViewHelper mHelp = new MeasViewHelper(client, this);

			Thread t = new Thread(new ParameterizedThreadStart(TestThreadProc1));
			t.Start(mHelp);
		}

		/// <summary>
		/// Jogs the first axis of the active channel at a set velocity for jog_time_ms
		/// milliseconds, stops the channel and waits for it to be Ready again.
		/// </summary>
		private ErrorCodes RunTestJogVel(int jog_value, int jog_time_ms)
		{
			if (!CanBeNcWork())
			{
				return ErrorCodes.GenericError;
			}

			ErrorCodes err_code = ErrorCodes.NoError;

			EvvaVo.ChannelModes mode = EvvaVo.ChannelModes.Auto;
			// Channel numbers passed to the client are 1-based, hence _activeChanIndex + 1.
			err_code = client.GetChannelMode(_activeChanIndex + 1, out mode);
			if (err_code != ErrorCodes.NoError)
				return err_code;

			// The mode is changed only when it is not already Jog, and the wait for the mode
			// change runs only in that case.
			if (mode != EvvaVo.ChannelModes.Jog)
			{
				err_code = client.SetChannelMode(_activeChanIndex + 1, EvvaVo.ChannelModes.Jog);
				if (err_code != ErrorCodes.NoError)
					return err_code;

				err_code = ChannelUtilites.WaitForChanMode(client, _activeChanIndex + 1, ChannelModes.Jog, 5);
				if (err_code != ErrorCodes.NoError)
					return err_code;
			}

			// Ready is required before any jog command is sent, whether or not the mode was
			// changed.
			err_code = ChannelUtilites.WaitForChanState(client, _activeChanIndex + 1, ChannelStates.Ready, 5);
			if (err_code != ErrorCodes.NoError)
				return err_code;

			AbstractAxis ac_axis = null;

			if (client.ChanList == null)
				return ErrorCodes.GenericError;

			// The channel list takes the zero-based index; axis 0 of that channel is the one whose
			// scale factors are read.
			AbstractChannel ac_chan = client.ChanList.GetAt(_activeChanIndex);
			if (ac_chan == null || ac_chan.AxesList == null)
				return ErrorCodes.GenericError;

			ac_axis = ac_chan.AxesList.GetAt(0);
			if (ac_axis == null)
				return ErrorCodes.GenericError;


			int jog_value_discr = 0;
			double ax_freq_hz = 0;
			double ax_k_coord = 0;
			double ax_k_disp = 0;


			err_code = client.GetAxDiscr(
					ac_axis.Index,
					out ax_freq_hz,
					out ax_k_coord,
					out ax_k_disp);
			if (err_code != ErrorCodes.NoError)
				return ErrorCodes.GenericError;

			// The value is divided by the axis coordinate factor and rounded to the nearest whole
			// step, with exact halves going down; e.g. 100 / 0.3 = 333.33 becomes Ceiling(332.83)
			// = 333, and 2.5 becomes 2.
			jog_value_discr = (int)(Math.Ceiling(jog_value / ax_k_coord - 0.5));

			err_code = client.NcJogVel(NcAxAssignment.ChanAx, _activeChanIndex + 1, 0, jog_value_discr);
			if (err_code != ErrorCodes.NoError)
				return ErrorCodes.GenericError;

			// The jog time is waited in 100 ms sleeps while pumping window messages, so the form
			// keeps repainting while on the UI thread.
			int end_time = Environment.TickCount + jog_time_ms;
			while (Environment.TickCount < end_time)
			{
				Thread.Sleep(100);
				Application.DoEvents();
			}

			err_code = client.ProcessStop(_activeChanIndex + 1);
			// Success depends on the channel returning to Ready after the stop request.
			err_code = ChannelUtilites.WaitForChanState(client, _activeChanIndex + 1, ChannelStates.Ready, 5);
			if (err_code != ErrorCodes.NoError)
				return err_code;

			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Polls the axis motion state every 100 ms for up to time_s seconds, pumping messages, and
		/// succeeds once the axis is Stopped or at either end.
		/// </summary>
		private ErrorCodes WaitForAxStopState(AbstractAxis ax, int time_s)
		{
			if (client == null || client.ConnectState != ConnectStates.Connected)
			{
				return ErrorCodes.GenericError;
			}

			if (ax == null)
			{
				return ErrorCodes.GenericError;
			}

			// Without this pause the first poll could read Stopped before the axis has begun to
			// move and return at once.
			Thread.Sleep(300);

			int end_time = Environment.TickCount + time_s * 1000;
			while (Environment.TickCount < end_time)
			{
				CommonAxisMotionState ax_state = ax.MotionState;
				if (ax_state == CommonAxisMotionState.Stopped || ax_state == CommonAxisMotionState.Minus_End ||
					ax_state == CommonAxisMotionState.Plus_End)
				{
					return ErrorCodes.NoError;
				}
				Thread.Sleep(100);
				Application.DoEvents();
			}

			// Reaching the deadline without a stop or end state counts as a failure.
			return ErrorCodes.GenericError;
		}

		/// <summary>
		/// Moves the active channel's first axis by rel_pos_mm with one relative jog and waits up
		/// to jog_time_s seconds for it to stop.
		/// </summary>
		private ErrorCodes RunTestJogPos(double rel_pos_mm, int jog_time_s)
		{
			if (!CanBeNcWork())
			{
				return ErrorCodes.GenericError;
			}

			ErrorCodes err_code = ErrorCodes.NoError;

			EvvaVo.ChannelModes mode = EvvaVo.ChannelModes.Auto;
			err_code = client.GetChannelMode(_activeChanIndex + 1, out mode);
			if (err_code != ErrorCodes.NoError)
				return err_code;

			if (mode != EvvaVo.ChannelModes.Jog)
			{
				err_code = client.SetChannelMode(_activeChanIndex + 1, EvvaVo.ChannelModes.Jog);
				if (err_code != ErrorCodes.NoError)
					return err_code;

				err_code = ChannelUtilites.WaitForChanMode(client, _activeChanIndex + 1, ChannelModes.Jog, 5);
				if (err_code != ErrorCodes.NoError)
					return err_code;
			}

			err_code = ChannelUtilites.WaitForChanState(client, _activeChanIndex + 1, ChannelStates.Ready, 5);
			if (err_code != ErrorCodes.NoError)
				return err_code;

			AbstractAxis ac_axis = null;

			if (client.ChanList == null)
				return ErrorCodes.GenericError;

			AbstractChannel ac_chan = client.ChanList.GetAt(_activeChanIndex);
			if (ac_chan == null || ac_chan.AxesList == null)
				return ErrorCodes.GenericError;

			ac_axis = ac_chan.AxesList.GetAt(0);
			if (ac_axis == null)
				return ErrorCodes.GenericError;

			// The channel converts millimetres into the discrete units the relative-jog command
			// takes.
			int jog_pos_discr = ac_chan.GetAxPosDiscr(rel_pos_mm);

			err_code = client.NcJogRelPos(NcAxAssignment.ChanAx, _activeChanIndex + 1, 0, jog_pos_discr);
			if (err_code != ErrorCodes.NoError)
				return ErrorCodes.GenericError;

			err_code = WaitForAxStopState(ac_axis, jog_time_s);
			if (err_code != ErrorCodes.NoError)
				return err_code;

			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Sends count identical relative jogs of rel_pos_mm to the active channel's first axis, 10
		/// ms apart, without waiting for motion or checking each result.
		/// </summary>
		private ErrorCodes RunTestJogPos_HandWheel(double rel_pos_mm, int count)
		{
			if (!CanBeNcWork())
			{
				return ErrorCodes.GenericError;
			}

			ErrorCodes err_code = ErrorCodes.NoError;

			EvvaVo.ChannelModes mode = EvvaVo.ChannelModes.Auto;
			err_code = client.GetChannelMode(_activeChanIndex + 1, out mode);
			if (err_code != ErrorCodes.NoError)
				return err_code;

			if (mode != EvvaVo.ChannelModes.Jog)
			{
				err_code = client.SetChannelMode(_activeChanIndex + 1, EvvaVo.ChannelModes.Jog);
				if (err_code != ErrorCodes.NoError)
					return err_code;

				err_code = ChannelUtilites.WaitForChanMode(client, _activeChanIndex + 1, ChannelModes.Jog, 5);
				if (err_code != ErrorCodes.NoError)
					return err_code;
			}

			err_code = ChannelUtilites.WaitForChanState(client, _activeChanIndex + 1, ChannelStates.Ready, 5);
			if (err_code != ErrorCodes.NoError)
				return err_code;

			if (client.ChanList == null)
				return ErrorCodes.GenericError;

			AbstractChannel ac_chan = client.ChanList.GetAt(_activeChanIndex);
			if (ac_chan == null || ac_chan.AxesList == null)
				return ErrorCodes.GenericError;

			if (ac_chan.AxesList.GetAt(0) == null)
				return ErrorCodes.GenericError;

			int jog_pos_discr = ac_chan.GetAxPosDiscr(rel_pos_mm);
			// A count of zero or less sends nothing and still returns NoError.
			while (count > 0)
			{
				count--;
				client.NcJogRelPos(NcAxAssignment.ChanAx, _activeChanIndex + 1, 0, jog_pos_discr);
				Thread.Sleep(10);
			}

			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Sends ChangePhaseTo4 to the SERCOS driver; unlike the tree buttons, every failed check
		/// returns silently with no output message.
		/// </summary>
		private void button_Driver0_Click(object sender, EventArgs e)
		{
			if (client == null || client.NcFunctions == null)
				return;

			if (client.NcFunctions.IsDriverWrapperCreated(EvvaVo.NcDriverType.SERCOS) != ErrorCodes.NoError)
				return;

			Int32 drv_load_count = 0;
			if (client.NcFunctions.IsDriverLoaded(EvvaVo.NcDriverType.SERCOS, out drv_load_count) != ErrorCodes.NoError ||
				drv_load_count <= 0)
				return;

			EvvaVo.NcDriverNcCommand cmd_data = new EvvaVo.NcDriverNcCommand();

			cmd_data.Command = EvvaVo.NcCmdCodes.ChangePhaseTo4;
			client.NcFunctions.DriverHandleNcCommand(EvvaVo.NcDriverType.SERCOS, ref cmd_data);
		}

		/// <summary>
		/// Refreshes only the controls on the active tab; the checks are in order and the first
		/// active tab found ends the call.
		/// </summary>
		private void UpdateNcInfo()
		{
			if (client == null)
				return;

			if (IsTabActive(tabPage_var_cplcm))
			{
				commonPlcMemControl1.UpdateNcInfo();
				labCplmTestControl1.UpdateData();
				return;
			}

			if (IsTabActive(tabPage_settings))
			{
				ncSettingsControl1.UpdateNcInfo();
				return;
			}

			if (IsTabActive(tabPage_info))
			{
				InternalUpdateNcInfo();
				return;
			}
		}

		/// <summary>
		/// Rebuilds the info tree from client, channel, drive and base data; if any of these reads
		/// fails, the tree is cleared instead of showing partial data.
		/// </summary>
		private void InternalUpdateNcInfo()
		{
			if (client == null)
				return;

			int count = 0;
			if (client.NcFunctions.IsDriverLoaded(
					EvvaVo.NcDriverType.SERCOS,
					out count) != ErrorCodes.NoError ||
				count <= 0)
			{
				// драйвер не загружен
				treeView_Info.Nodes.Clear();
				return;
			}

			NcInfoClientsData client_info_data = null;
			if (client.GetNcInfoClientsData(out client_info_data) != ErrorCodes.NoError)
			{
				treeView_Info.Nodes.Clear();
				return;
			}

			NcInfoChanData chan_info_data = null;
			if (client.GetNcInfoChanData(out chan_info_data) != ErrorCodes.NoError)
			{
				treeView_Info.Nodes.Clear();
				return;
			}

			NcDrivesInfoData drv_info_data = new NcDrivesInfoData();
			if (client.GetNcDrivesInfoData(out drv_info_data) != ErrorCodes.NoError)
			{
				treeView_Info.Nodes.Clear();
				return;
			}

			ALL_DRIVES_BASE_T all_drives_base = new ALL_DRIVES_BASE_T();
			if (client.DriverGetDrivesBaseData(ref all_drives_base) != ErrorCodes.NoError)
			{
				treeView_Info.Nodes.Clear();
				return;
			}

			int drive_count = 0;
			int chan_count = 0;
			int ax_count = 0;

			// BeginUpdate is matched by EndUpdate in finally, so drawing resumes even on the early
			// return inside try or after an exception.
			treeView_Info.BeginUpdate();

			try
			{
				drive_count = client.MachParams._NcMachParam_t.DriveMachParam.Length;
				chan_count = client.ChanList.GetCount();
				ax_count = client.AxesList.GetCount();

				// Any empty count clears the tree, because the node keys below depend on all
				// three.
				if (drive_count <= 0 || chan_count <= 0 || ax_count <= 0)
				{
					treeView_Info.Nodes.Clear();
					return;
				}

				ushort i = 0;
				int j = 0;
				int k = 0;

				int tot_count = drive_count + chan_count + ax_count;

				// Top-level nodes are rebuilt only when the total changes; e.g. 2 drives, 1
				// channel and 3 axes give 6 nodes, and while the total stays 6 the existing nodes
				// are reused and only their contents refreshed.
				if (treeView_Info.Nodes.Count != tot_count)
				{
					// Old nodes are cleared first, so a count change leaves only the new ones.
					treeView_Info.Nodes.Clear();
					for (i = 0; i < drive_count; i++)
					{
						treeView_Info.Nodes.Add("drive_key_" + i.ToString(), "Привод " + i.ToString());
					}

					for (j = 1; j <= chan_count; j++)
					{
						treeView_Info.Nodes.Add("chan_key_" + j.ToString(), "Канал " + j.ToString());
					}

					for (k = 0; k < ax_count; k++)
					{
						treeView_Info.Nodes.Add("ax_key_" + k.ToString(), "Ось " + k.ToString());
					}
				}

				// Per-drive operational data comes from the client, and base data from the driver
				// call above, both indexed by the same drive number.
				ALL_DRIVES_OPER_T all_drives_oper = client.DriveOperData;

				int node_index = 0;

				for (i = 0; i < drive_count; i++)
				{
					// Nodes are found by key, not position, so a lookup that misses is skipped.
					node_index = treeView_Info.Nodes.IndexOfKey("drive_key_" + i.ToString());
					if (node_index >= 0)
					{
						LabTreeViewUtilities.SetDriveInfoToTree(
							treeView_Info.Nodes[node_index],
							i,
							all_drives_oper.drives[i],
							all_drives_base.drives[i],
							client);

						LabTreeViewUtilities.SetDriveNcInfoToTree(
							treeView_Info.Nodes[node_index],
							drv_info_data.drives[i]);
					}
				}

				for (j = 1; j <= chan_count; j++)
				{
					node_index = treeView_Info.Nodes.IndexOfKey("chan_key_" + j.ToString());
					if (node_index >= 0)
					{
						// Channel data is zero-based, so key number j maps to entry j - 1.
						LabTreeViewUtilities.SetChanInfoToTree(treeView_Info.Nodes[node_index], chan_info_data.GetAt(j - 1));
					}
				}

				for (k = 0; k < ax_count; k++)
				{
					node_index = treeView_Info.Nodes.IndexOfKey("ax_key_" + k.ToString());
					if (node_index >= 0)
					{
						AddAxInfo(treeView_Info.Nodes[node_index], k, all_drives_oper, all_drives_base);
					}
				}
			}
			catch
			{
				treeView_Info.Nodes.Clear();
			}
			finally
			{
				treeView_Info.EndUpdate();
			}
		}

		private void AddAxInfo(TreeNode parentNode, int axIndex, ALL_DRIVES_OPER_T oper_data, ALL_DRIVES_BASE_T base_data)
		{
		}

		private void button_DriverTest2_Click(object sender, EventArgs e)
		{
		}

		private void button_show_dbg_MP_Click(object sender, EventArgs e)
		{
			try
			{
				// Any exception while creating or showing the dialog is swallowed.
				LabServerDbgMpForm f = new LabServerDbgMpForm(client);
				f.ShowDialog();
			}
			catch
			{
			}
		}

		private void treeView_vars_MouseClick(object sender, MouseEventArgs e)
		{
		}

		private void numericUpDown_channel_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				// The spinner is 1-based while _activeChanIndex is zero-based; e.g. spinner value
				// 2 selects ChanList entry 1, which is addressed as channel 2.
				_activeChanIndex = (int)numericUpDown_channel.Value - 1;
			}
			catch
			{
			}
		}

		
		private void button_NcStop_Click(object sender, EventArgs e)
		{
			if (!CanBeNcWork())
				return;

			// Stop is sent as a control-panel key press through the client, not as a direct
			// process stop.
			ControlPanelUtilites.PressNcKey(client, (UInt32)EvvaVo.NcButtonAssignment.Stop);
		}

		private void button_circle_diag_Click(object sender, EventArgs e)
		{
			try
			{
				CircleDiagForm frm = new CircleDiagForm();
				if (frm != null)
				{
					// The checkbox decides between a modeless window owned by this form and a
					// modal dialog.
					if (checkBox_modal_forms.Checked == false)
					{
						frm.Show(this);
					}
					else
					{
						frm.ShowDialog(this);
					}
				}
			}
			catch
			{

			}
		}

		private void client_NcKeyChanged(object sender, NcKeyEventArgs e)
		{
		}
		
		/// <summary>
		/// Reads three bytes at the PLC outputs offset, sets the first two to 0xFF, then steps the
		/// third byte through 0 to 15 every 100 ms and finally writes 0 to it.
		/// </summary>
		private void button_test_io_Click(object sender, EventArgs e)
		{
			if (!CanBeNcWork())
			{
				return;
			}

			EvvaVo.CommonPlcMemInfoData comPlcMemInfo = null;
			if (client.GetCommonPlcMemInfo(out comPlcMemInfo) != EvvaVo.ErrorCodes.NoError)
				return;

			uint mem_offset = 0;
			mem_offset = comPlcMemInfo.OutputsMemOffset;

			byte[] test_buf = null;
			if (client.GetCommonPlcMemData(mem_offset, 3, out test_buf) != EvvaVo.ErrorCodes.NoError)
				return;

			// The first two bytes keep the value written here through every later write, since the
			// same buffer is sent each time.
			test_buf[0] = 0xFF;
			test_buf[1] = 0xFF;

			for (byte i = 0; i < 16; i++)
			{
				test_buf[2] = i;
				client.SetCommonPlcMemData(mem_offset, 3, test_buf);
				Thread.Sleep(100);
				Application.DoEvents();
			}

			test_buf[2] = 0;
			client.SetCommonPlcMemData(mem_offset, 3, test_buf);
		}

		private void button_regulator_0_vel_all_drives_Click(object sender, EventArgs e)
		{
			// StopDrive is called for each index from 0 to _drives_count - 1.
			if (_drives_count <= 0)
				return;

			for (ushort i = 0; i < _drives_count; i++)
				StopDrive(i);
		}

		private void button_regulator_0_vel_Click(object sender, EventArgs e)
		{
			ushort drvIndex = 0;
			// Nothing is stopped when no current drive index can be found.
			if (!GetCurDriveIndex(out drvIndex))
				return;

			StopDrive(drvIndex);
		}

		private void button_regulator_test_hz_Click(object sender, EventArgs e)
		{
			if (!CanBeNcWork())
			{
				return;
			}

			if (client.AxesList == null)
				return;
			if (_drives_count <= 0)
				return;
		}
	}
}
