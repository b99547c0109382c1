/*
 * Connects this test form to an NC server client and keeps its controls, channel event handlers
 * and output log in step with that connection. InternalInitControls gives the client and the
 * active channel to each tab control and reports progress through a server session.
 * AdviseChannelEvents and UnAdviseChannelEvents attach and detach the same handlers on one
 * channel, and those handlers write lines to the output log or refresh the displayed info.
 * InternalDisconnect detaches everything and destroys the client, resetting the shared fields
 * client and isClientConnected. Button handlers send commands to the channel numbered
 * _activeChanIndex + 1.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using EvvaVo;
using PcNcCommClient;
using BrameLia;

namespace WinNcTestApp
{
	public partial class Form1 : BaseNcForm, IMainNcControlReceiver
	{
		/// <summary>
		/// Инициализация всех контролов, находящихся на закладках окна
		/// </summary>
		private void InternalInitControls( AbstractChannel channel)
		{
            // Without a client no session is opened, so returning here leaves nothing to close
            // with EndOfSession.
            if (client == null)
            {
                return;
            }

            _sessionControl.ActiveChannel = channel;

            System.Guid session_id = System.Guid.Empty;
            // The session id is needed by every UpdateSessionState call below and by EndOfSession
            // at the end, so the Empty value set just above is only a placeholder.
            session_id = client.AddSession(SessionReasons.S_REASON_BOARD_PIP);
            // percent counts finished steps and is reported against the fixed total in steps;
            // adding or removing progress reports does not change steps, so the reported ratio
            // drifts if the total is not updated too.
            uint percent = 0;
            uint steps = 30;
            client.UpdateSessionState(session_id, steps, percent);
            percent++;

            // For controls that need both, InitControl gives the control the client first, and
            // ActiveChannel is set after it.
            labChanFSoverVertControl1.InitControl(client, true);
            labChanFSoverVertControl1.ActiveChannel = channel;

            outerInfoControl1.InitControl(client, true);

            // The font is set before InitControl, so anything the control lays out during
            // initialisation already uses it.
            labPanelsControl1.Font = new System.Drawing.Font("Arial", 8);
            labPanelsControl1.InitControl(client, true);
            client.UpdateSessionState(session_id, steps, percent);
            percent++;

            measControl1.InitControl(client, true);
            client.UpdateSessionState(session_id, steps, percent);
            percent++;

			chanStateControl1.ActiveChannel = channel;

            ncProgControl1.ActiveChannel = channel;
			// percent is not advanced here; the next increment comes after labNotesControl1 is
			// initialised, so that control's report carries the following step.
			client.UpdateSessionState( session_id, steps, percent);

			labNotesControl1.InitControl( client, true);
			percent ++;

			chanModeControl1.ActiveChannel = channel;
			client.UpdateSessionState( session_id, steps, percent);
			percent ++;

            chanMHSControlLab1.ActiveChannel = channel;
            client.UpdateSessionState(session_id, steps, percent);
            percent++;

            chanProgramControl1.ActiveChannel = channel;
			client.UpdateSessionState( session_id, steps, percent);
			percent ++;

			_chanAxesControl1.ActiveChannel = channel;
            ChanAxesControlHor1.ActiveChannel = channel;

            chanGVectorControl1.ActiveChannel = channel;

			client.UpdateSessionState( session_id, steps, percent);
			percent ++;

            chanIpdBufferControlLab1.ActiveChannel = channel;
            client.UpdateSessionState(session_id, steps, percent);
            percent++;

            ipoDataControl1.ActiveChannel = channel;
            client.UpdateSessionState( session_id, steps, percent);
            percent++;

			motionViewControl1.InitControl( client, true);
			motionViewControl1.ActiveChannel = channel;
			client.UpdateSessionState( session_id, steps, percent);
			percent ++;

            chanRefControl1.InitControl( client, true);
            chanRefControl1.ActiveChannel = channel;
			client.UpdateSessionState( session_id, steps, percent);
			percent ++;

			labChanStopDataControl1.InitControl( client, true);
            labChanStopDataControl1.ActiveChannel = channel;
			client.UpdateSessionState( session_id, steps, percent);
			percent ++;

            commonPlcMemControl1.InitControl( client, true);
            labCplmTestControl1.InitControl( client, true);
			client.UpdateSessionState( session_id, steps, percent);
			percent ++;

			ncSettingsControl1.InitControl( client, true);
			client.UpdateSessionState( session_id, steps, percent);
			percent ++;

			labJogControl1.InitControl( client, true);
			labJogControl1.ActiveChannel = channel;
			client.UpdateSessionState( session_id, steps, percent);
			percent ++;

			labDebugChanMdiControl1.InitControl( client, true);
			labDebugChanMdiControl1.ActiveChannel = channel;
			client.UpdateSessionState( session_id, steps, percent);
			percent ++;

            labChanDrivesSwitchControl1.InitControl(client, true);
            labChanDrivesSwitchControl1.ActiveChannel = channel;

			client.UpdateSessionState( session_id, steps, percent);
			percent ++;

			labChanHpControlEx1.InitControl( client, true);
			labChanHpControlEx1.ActiveChannel = channel;
			client.UpdateSessionState( session_id, steps, percent);
			percent ++;

			labHpControl1.InitControl( client, true);
			client.UpdateSessionState( session_id, steps, percent);
			percent ++;

			labRegControl1.InitControl( client, true);
			client.UpdateSessionState( session_id, steps, percent);
			percent ++;

			chanContourControlLab1.InitControl( client, true);
			chanContourControlLab1.ActiveChannel = channel;
			// Two reports run back to back here, so progress moves on by two steps with no work
			// between them.
			client.UpdateSessionState( session_id, steps, percent);
			percent ++;
			client.UpdateSessionState( session_id, steps, percent);
			percent ++;

			chanStackControl1.InitControl( client, true);
			chanStackControl1.ActiveChannel = channel;

            labProgramControlDebugEx1.InitControl(client, true);
            labProgramControlDebugEx1.ActiveChannel = channel;

			client.UpdateSessionState( session_id, steps, percent);
			percent ++;

			labMinMaxCycleControl1.InitControl( client, true);
			labMinMaxCycleControl1.ActiveChannel = channel;

			chanStackControlLab1_add.InitControl( client, true);
			chanStackControlLab1_add.ActiveChannel = channel;

			client.UpdateSessionState( session_id, steps, percent);
			percent ++;

			actEwiControl1.InitControl( client, true);
			client.UpdateSessionState( session_id, steps, percent);
			percent ++;

			ioConfigControl1.InitControl( client, true);
			client.UpdateSessionState( session_id, steps, percent);
			percent ++;

			clnCtrl1.InitControl( client, true);
			client.UpdateSessionState( session_id, steps, percent);
			percent ++;

			labNcUsageControl1.InitControl( client, true);
		
			labNcUsageControlVert1.InitControl( client, true);

			client.UpdateSessionState( session_id, steps, percent);
			percent ++;
            // This control receives the client through SetServer instead of InitControl;
            // InternalDisconnect passes null through the same call.
            cycleTimeTestControl1.SetServer(client);
			client.UpdateSessionState( session_id, steps, percent);
			percent ++;

            labSensorControl1.InitControl( client, true);

			driveParamEditor1.InitControl( client, true);

            simpleStepDirTestControl1.InitControl( client,true);
            ioDbgStepDirControl1.InitControl( client,true);

            labEcatControl1.InitControl(client, true);

            progTableControl1.InitControl(client, true);
            labMsgControl1.InitControl(client, true);
            labChanSpControl1.InitControl(client, true);
            labChanSpControl1.ActiveChannel = channel;
            labNcHours1.InitControl(client, true);
            labNcHours1.ExternalClocking = true;
            labLogControl1.InitControl(client, true);

            mpDiffControl1.InitControl(client, true);

            labExpImpControl1.InitControl(client, true);

            miscServerInfoControlLab1.InitControl(client, true);

			messageTestControl1.InitControl( client,true);
            
            // actToolControl1 gets only the channel and a smaller font, with no InitControl call.
            actToolControl1.ActiveChannel = channel;
            actToolControl1.Font = new Font("Arial", 6.75f);

            testMotionControl1.InitControl(client, true);
            testMotionControl1.ActiveChannel = channel;
			client.UpdateSessionState( session_id, steps, percent);
			percent ++;

			// The connected flag is raised only after every control is initialised;
			// channel_ChanStateChanged and InternalDisconnect test it, so state events that arrive
			// earlier are ignored.
			isClientConnected = true;

			AddStringToOutput ("Терминальный клиент готов");
			// Buttons are refreshed while the session is still open; EndOfSession is the last
			// server call, so reported progress lasts until the form is ready.
			UpdateButtons ();
			client.EndOfSession (session_id);

			Refresh ();
		}

		private void AddDriverInfoToOutput ()
		{
			// Each check below logs one message and stops at the first failure, in this order:
			// work allowed, wrapper created, driver loaded, diagnostic data read.
			if (!CanBeNcWork ()) {
				return;
			}
			if (client.NcFunctions.IsDriverWrapperCreated (NcDriverType.SERCOS) != ErrorCodes.NoError) {
				AddStringToOutput ("Враппер драйвера не создан");
				return;
			}
			int driverState = 0;
			// The driver counts as loaded only when the call succeeds and driverState is positive;
			// a state of zero or below is reported as not loaded even when the call itself
			// succeeds.
			if (client.NcFunctions.IsDriverLoaded (
				NcDriverType.SERCOS, 
				out driverState) != ErrorCodes.NoError || 
				driverState <= 0) {
				AddStringToOutput ("Драйвер не загружен");
				return;
			}
			NcDriverDiagData diagData;
			if (client.NcFunctions.GetDriverDiagData (
				NcDriverType.SERCOS, 
				out diagData) != ErrorCodes.NoError) {
				AddStringToOutput ("Не удалось получить данные драйвера");
				return;
			}
			// An empty diagnostic text still means the driver is loaded, so a generic line is
			// written instead of an empty one.
			if (String.IsNullOrEmpty (diagData.Text)) {
				AddStringToOutput ("Драйвер загружен");
			} else {
				AddStringToOutput ("Дрв: " + diagData.Text);
			}
			return;
		}

		private void client_ChangeXdata (object sender, ChangeXdataEventArgs args)
		{
			// Only notifications for data id 13 produce a log line; every other id returns
			// silently.
			const uint TEST_X_DATA_ID_C = 13;
			if (args.data_ID != TEST_X_DATA_ID_C) {
				return;
			}
			AddStringToOutput ("Пришло уведомление об изменении X data (TEST_X_DATA_ID_C)");
		}

		/// <summary>
		/// Подключение к событиям сервера
		/// </summary>
		private void AdviseChannelEvents (AbstractChannel channel)
		{
            // A null channel means nothing is subscribed, which matches UnAdviseChannelEvents also
            // doing nothing for null.
            if (channel == null)
            {
                return;
            }
			channel.ChanHandledMFuncNumChanged += 
				new OnChangeChanInt (channel_ChanHandledMFuncNumChanged);
			channel.ChanFeedStopChanged += 
				new OnChangeChanBool (channel_ChanFeedStopChanged);
			channel.ChanAutoProgReselectChanged += 
				new OnChangeChanBool (channel_ChanAutoProgReselectChanged);
			channel.ChanAutoProgStartChanged += 
				new OnChangeChanBool (channel_ChanAutoProgStartChanged);
			// The sub-objects of the channel can be null, so each subscription to them is guarded;
			// the channel's own events are attached directly.
			if (channel.MdiString != null) {
				channel.MdiString.ChangeChanMdiString += 
					new OnChangeChannelMdiString (MdiString_ChangeChanMdiString);
			}
			if (channel.Msg != null) {
				channel.Msg.ChangeChannelMsg += 
					new OnChangeChannelMsg (Msg_ChangeChannelMsg);
			}
			channel.ChanProbeMsg += 
				new OnChannelProbeMsg (channel_ChanProbeMsg);
            if (channel.MTDVector != null)
            {
                channel.MTDVector.ChangeChannelMTDVector +=
                    new OnChangeChannelMTDVector(MTDVector_ChangeChannelMTDVector);
            }
			// Called once here so the displayed feed and override values are current before the
			// first change event arrives.
			UpdateOverInfo ();
			if (channel.Feedrate != null) {
				channel.Feedrate.ChangeChannelDoubleData += 
					new OnChangeChannelDoubleData (Feedrate_ChangeChannelDoubleData);
			}
			if (channel.FeedrateOverride != null) {
				channel.FeedrateOverride.ChangeChannelDoubleData += 
					new OnChangeChannelDoubleData (FeedrateOverride_ChangeChannelDoubleData);
			}
			if (channel.FeedrateExternalOverride != null) {
				channel.FeedrateExternalOverride.ChangeChannelDoubleData += 
					new OnChangeChannelDoubleData (FeedrateExternalOverride_ChangeChannelDoubleData);
			}
			if (channel.SpindleOverride != null) {
				channel.SpindleOverride.ChangeChannelDoubleData += 
					new OnChangeChannelDoubleData (SpindleOverride_ChangeChannelDoubleData);
			}
			channel.ChanModeChanged += 
				new OnChangeChanMode (channel_ChanModeChanged);
			channel.ChanStateChanged += 
				new OnChangeChanState (channel_ChanStateChanged);
		}

		/// <summary>
		/// Builds one log line from the channel number, file name, position, whether the probe was
		/// triggered, and the time.
		/// </summary>
		private void channel_ChanProbeMsg (Object sender, ChannelProbeMsgEventArgs args)
		{
			string	info = "Касание: ";
			info += "Кан. " + args.channel.Number.ToString ();
			info += ", файл " + args.msg.Filepos.FileName;
			info += ", поз " + args.msg.Filepos.Pos.ToString ();
			info += (args.msg.Triggered) ? ", сраб. было " : ", сраб. не было ";
			info += " " + args.msg.Time.ToString ();
			AddStringToOutput (info);
		}

		private void channel_ChanStateChanged(Object sender, ChangeChanStateEventArgs args)
		{
			if (!isClientConnected || client == null || client.NcFunctions == null || args.channel == null)
				return;
			// _is_search_state turns state changes into edges: a line is logged only when the
			// channel enters Search and when it leaves it. For example Auto then Search logs a
			// start, a second Search logs nothing, and a later Auto logs the end.
			if (_is_search_state)
			{
				if (args.state == ChannelStates.Search )
					return;
				else
					_is_search_state = false;
			}
			else
			{
				if (args.state != ChannelStates.Search  )
					return;
				else
					_is_search_state = true;
			}
			// The flag is already toggled when this read happens, so if GetSearchData fails no
			// line is written, but the next edge is still tracked correctly.
			if (client.NcFunctions.GetSearchData(args.channel.Number, out _search_data) != ErrorCodes.NoError)
				return;

			// The value 2147483647 in filepos selects the end-of-program wording; any other value
			// is printed as a position.
			bool whole = _search_data.fpos.filepos == 2147483647u;
			string info = "Поиск на канале " + args.channel.Number.ToString ();
			info += ", режим " + _search_data.Strategy.ToString ();
			info += ", файл " + _search_data.Filename;
			if (whole)
				info += ", до конца УП";
			else
				info += ", позиция " + _search_data.fpos.filepos.ToString ();
			if (_is_search_state)
				info += " начат";
			else
				info += " закончен";
			AddStringToOutput (info);
		}

		private void channel_ChanModeChanged (object sender, ChangeChanModeEventArgs args)
		{
			// The joystick is enabled only in Jog mode and disabled in every other mode.
			bool newJoystickEnabled = false;
			if (args.mode == ChannelModes.Jog)
			{
				newJoystickEnabled = true;
			}

			// The property is written only when the value really changes, and a missing joystick
			// handler is ignored.
			if (null != _joystickHandler && _joystickHandler.Enabled != newJoystickEnabled)
			{
				_joystickHandler.Enabled = newJoystickEnabled;
			}
		}

		/// <summary>
		/// All four feed and override handlers ignore their arguments and just redraw the whole
		/// info through UpdateOverInfo.
		/// </summary>
		private void SpindleOverride_ChangeChannelDoubleData(Object sender, ChangeChannelDoubleDataEventArgs args)
		{
			UpdateOverInfo ();
		}

		private void FeedrateExternalOverride_ChangeChannelDoubleData(Object sender, ChangeChannelDoubleDataEventArgs args)
		{
			UpdateOverInfo ();
		}

		private void Feedrate_ChangeChannelDoubleData(Object sender, ChangeChannelDoubleDataEventArgs args)
		{
			UpdateOverInfo ();
		}

		private void FeedrateOverride_ChangeChannelDoubleData(Object sender, ChangeChannelDoubleDataEventArgs args)
		{
			UpdateOverInfo ();
		}

		/// <summary>
		/// Отключение от событий сервера
		/// </summary>
		private void UnAdviseChannelEvents (AbstractChannel channel)
		{
			// Each -= builds a new delegate, which still removes the handler added earlier because
			// C# delegates compare equal by target and method; the handler names must match
			// AdviseChannelEvents exactly.
			if (channel == null) {
				return;
			}
			channel.ChanHandledMFuncNumChanged -= 
				new OnChangeChanInt (channel_ChanHandledMFuncNumChanged);
			channel.ChanFeedStopChanged -= 
				new OnChangeChanBool (channel_ChanFeedStopChanged);
			channel.ChanModeChanged -= 
				new OnChangeChanMode (channel_ChanModeChanged);
			channel.ChanStateChanged -= 
				new OnChangeChanState (channel_ChanStateChanged);
			channel.ChanAutoProgReselectChanged -= 
				new OnChangeChanBool (channel_ChanAutoProgReselectChanged);
			channel.ChanAutoProgStartChanged -= 
				new OnChangeChanBool (channel_ChanAutoProgStartChanged);
			if (channel.MdiString != null) {
				channel.MdiString.ChangeChanMdiString -= 
					new OnChangeChannelMdiString (MdiString_ChangeChanMdiString);
			}
			if (channel.Msg != null) {
				channel.Msg.ChangeChannelMsg -= 
					new OnChangeChannelMsg (Msg_ChangeChannelMsg);
			}
			channel.ChanProbeMsg -= 
				new OnChannelProbeMsg (channel_ChanProbeMsg);
            if (channel.MTDVector != null)
            {
                channel.MTDVector.ChangeChannelMTDVector -=
                    new OnChangeChannelMTDVector(MTDVector_ChangeChannelMTDVector);
            }
			if (channel.Feedrate != null) {
				channel.Feedrate.ChangeChannelDoubleData -= 
					new OnChangeChannelDoubleData (Feedrate_ChangeChannelDoubleData);
			}
			if (channel.FeedrateOverride != null) {
				channel.FeedrateOverride.ChangeChannelDoubleData -= 
					new OnChangeChannelDoubleData (FeedrateOverride_ChangeChannelDoubleData);
			}
			if (channel.FeedrateExternalOverride != null) {
				channel.FeedrateExternalOverride.ChangeChannelDoubleData -= 
					new OnChangeChannelDoubleData (FeedrateExternalOverride_ChangeChannelDoubleData);
			}
			if (channel.SpindleOverride != null) {
				channel.SpindleOverride.ChangeChannelDoubleData -= 
					new OnChangeChannelDoubleData (SpindleOverride_ChangeChannelDoubleData);
			}
		}

		private void MdiString_ChangeChanMdiString (object sender, ChangeChannelMdiEventArgs args)
		{
			// Passes the channel number, version and MDI text straight through to AddChannelMdi.
			AddChannelMdi (args.chanNum, args.version, args.mdiString);
		}

		private void Msg_ChangeChannelMsg (object sender, ChangeChannelMsgEventArgs args)
		{
			AddChannelMsg (args.chanNum, args.filepos, 
				args.file_index, args.stack_level, args.version, 
				args.data_len, args.data);
		}

		/// <summary>
		/// Обработчик сообщения об изменении активного канала
		/// </summary>
		private void client_NcPanelActiveChannelChanged(Object sender, ChangeChannelEventArgs args)
		{
			// Null args are ignored, but a null args.channel is passed on to
			// UpdateNcPanelActChannel unchanged.
			if (args == null) {
				return;
			}
			UpdateNcPanelActChannel (args.channel);
		}

		private void MTDVector_ChangeChannelMTDVector (object sender, ChangeChannelGMTDVectorEventArgs args)
		{
            // Only channel number 1 is handled; the number is 1-based, so GetAt receives index 0.
            if (client == null || client.ChanList == null || args.chanNum != 1)
            {
                return;
            }
            AbstractChannel channel = client.ChanList.GetAt(args.chanNum - 1);
            if (channel == null)
			{
				return;
			}
			UpdateMTDVector (channel);
		}

		private void userManager_UserLevelChanged(Object sender, UserLevelChangedEventArgs e)
		{
			AddStringToOutput ("Установлен уровень пользователя: " + userManager.CurrentLevel.ToString ());
			UpdateButtons ();
		}


		private void Disconnect()
		{
			// Any exception from InternalDisconnect is written to the trace and swallowed, so the
			// title and the disconnect time below are always updated.
			PcNcDebugConstants.TraceConnectInfo ("Disconnect - begin");
			try
			{
				InternalDisconnect();
			}
			catch(Exception e)
			{
				PcNcDebugConstants.TraceConnectInfo ("Disconnect - end - EXCEPTION " + e.ToString ());
			}
			PcNcDebugConstants.TraceConnectInfo ("Disconnect - end");
			SetTitle ("Тест NC сервера, не подключен");
			_last_disconnect_ticks = Environment.TickCount;
		}

		private void InternalDisconnect()
		{
			// Nothing is torn down unless the form counts as connected and still holds a client.
			if (!isClientConnected || client == null)
				return;
			Server = null;
			client.NcKeyChanged -= 
				new EventHandler<NcKeyEventArgs>(client_NcKeyChanged);
			StopRegulatorsInfo ();
			// The flag drops early in the teardown, so handlers that test it ignore events raised
			// while the rest is being detached.
			isClientConnected = false;
            cycleTimeTestControl1.SetServer(null);
			client.MotionBlockChanged -= 
				new EventHandler<ChangeMotionBlockEventArgs>(client_MotionBlockChanged);
			// After unsubscribing, the motion block and drive state displays are reset to fixed
			// values, because no further change events will update them.
			UpdateMotionBlock (PlcMotionBlockReason.ProgramLoaded_MovementDisabled);
			client.DrivesStateChanged -= 
				new EventHandler<ChangeDrivesStateEventArgs> (client_DrivesStateChanged);
			UpdateDrivesState (NcDrivesStates.Init);
			if (client.EwiHandler != null) {
				client.EwiHandler.EwiMessage -= 
					new OnEwiEvent (client_EwiMessage);
			}
			client.ChangeServerState -= 
				new AbstractServer.OnChangeServerState(client_ChangeServerState);
			AbstractChannel	channel = null;
			if (client.ChanList != null)
			{
				// The channel is looked up by the current _activeChanIndex, which must still point
				// at the channel that AdviseChannelEvents was given, or its handlers stay
				// attached.
				channel = client.ChanList.GetAt (_activeChanIndex);
			}
			UnAdviseChannelEvents (channel);
			if (userManager != null)
			{
				userManager.UserLevelChanged -= 
					new EventHandler<UserLevelChangedEventArgs>(userManager_UserLevelChanged);
				userManager = null;
			}
			if (_operationPanelControl != null)
			{
				_operationPanelControl.Client = null; // отключили со стороны устройства
			}
			client.NcPanelActiveChannelChanged -= 
				new OnChangeChannel (client_NcPanelActiveChannelChanged);
			UpdateNcPanelActChannel (null);

			client.ChangeXdata -= 
				new OnChangeXdata(client_ChangeXdata);


			// The client's data objects are destroyed before DestroyServer, and the client
			// reference is cleared last, after DestroyCAN_SM.
			if (client.NcClient != null)
				client.NcClient.DestroyData ();
			if (client != null)
				client.DestroyServer ();
			if (iNcClient != null)
			{
				iNcClient.DestroyData ();
				iNcClient = null;
			}
			DestroyCAN_SM ();
			client = null;
			AddStringToOutput ("Терминальный клиент уничтожен");
			UpdateButtons ();
		}

		private void client_ChangeServerState (object sender, AbstractServer.ChangeServerStateArgs args)
		{
			// Any state other than Connected marks the form as disconnected, but client is kept,
			// so button_Connect_Click decides by ConnectState.
			if (client.ConnectState != ConnectStates.Connected) {
				isClientConnected = false;
			}
			AddStringToOutput ("состояние сервера - " + args.state.ToString ());
            // UpdateButtons is queued onto the form's thread with BeginInvoke instead of being
            // called from the thread that raised the event.
            DlgVoidVoid d = new DlgVoidVoid(UpdateButtons);
            this.BeginInvoke(d);
		}

		/// <summary>
		/// Writes the type, kind, channel number, message number, text and time of one EWI event on
		/// a single line.
		/// </summary>
		private void client_EwiMessage (object sender, EwiEventArgs args)
		{
			string info = "EWI";
			info += ", type " + args.type.ToString ();
			info += ", kind " + args.kind.ToString ();
			info += ", chanNum " + args.chanNum.ToString ();
			info += ", ewiNum " + args.ewiNum.ToString ();
			info += ", text " + args.text;
			info += ", time " + args.dateTime.ToString ();
			AddStringToOutput (info);
		}

		private void ShowClientInfo ()
		{
			// Stops at the first missing part and logs which part is missing, so the title is only
			// set when client, axes and channels all exist.
			if (client == null)
			{
				AddStringToOutput ("Нет клиента");
				return;
			}
			if (client.AxesList == null)
			{
				AddStringToOutput ("Нет списка осей");
				return;
			}
			if (client.ChanList == null)
			{
				AddStringToOutput ("Нет списка каналов");
				return;
			}
			string	text = "";
			text = "client ID = " + client.ClientID.ToString ();
			AddStringToOutput (text);
			text = "Тест NC сервера, подключен с идентификатором " + client.ClientID.ToString ();
			// The title shows the 1-based channel number, so index 0 appears as channel 1.
			text += ", канал " + (_activeChanIndex + 1).ToString ();
			SetTitle (text);
			text = "Версия ядра = " + client.MajorNcVersion.ToString () + "." + client.MinorNcVersion.ToString ();
			AddStringToOutput (text);
		}

		public void SetTitle (string text)
		{
			// Calls from other threads are queued to the form's thread; InternalSetTitle then
			// skips the update if the window handle does not exist yet or no longer exists.
			if (InvokeRequired)
			{
				DlgString d = new DlgString (InternalSetTitle);
				BeginInvoke (d, new object [] {text});
				return;
			}
			InternalSetTitle (text);
		}
		public void InternalSetTitle (string text)
		{
            if (!IsHandleCreated)
            {
                return;
            }
			Text = text;
		}
		public void AddStringToOutput (string text)
		{
			// Each line is preceded by a line break, so the log begins with an empty line.
			_output_text += "\r\n";
			_output_text += text;
			const int MAX_OUT_TEXT_SIZE = 65536;
			// When the log grows past 65536 characters, the first 1024 are dropped once per call;
			// for example 65600 characters become 64576. The cut can fall in the middle of a line.
			if (!String.IsNullOrEmpty (_output_text) && _output_text.Length > MAX_OUT_TEXT_SIZE)
			{
				_output_text = _output_text.Substring (1024);
			}
		}

		private void button_Clear_Click(object sender, System.EventArgs e)
		{
			_output_text = "";
		}

		private void button_Connect_Click(object sender, System.EventArgs e)
		{
			// A missing or disconnected client starts Connect and a connected one starts
			// Disconnect; any other connect state does nothing. In every case the disconnect
			// timestamp is updated.
			if (client == null || client.ConnectState == ConnectStates.Disconnected)
			{
				// BeginInvoke queues the call, so the click handler returns before the connection
				// work starts.
				DlgBoolVoid d = new DlgBoolVoid (Connect);
				BeginInvoke (d);
			}
			else
			if (client.ConnectState == ConnectStates.Connected)
			{
				DlgVoid d = new DlgVoid (Disconnect);
				BeginInvoke (d);
			}
			_last_disconnect_ticks = Environment.TickCount;
		}

		private void Form1_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
		{
			Destroy ();
		}

		private void button_mode_Auto_Click(object sender, System.EventArgs e)
		{
			if (client != null)
			{
				// Channel commands use the 1-based channel number _activeChanIndex + 1; Reference,
				// Step, Start and Stop below follow the same pattern.
				client.SetChannelMode (_activeChanIndex + 1, ChannelModes.Auto);
			}
		}

		private void button_chan_reset_Click (object sender, EventArgs e)
		{
			int chan_num = _activeChanIndex + 1;
			// The reset goes through LTOHelper with the same 1-based channel number.
			LTOHelper.RunCommand (LTOHelper.LTH_OP.chan_reset, client, chan_num, null);
		}

		private void button_mode_Reference_Click(object sender, System.EventArgs e)
		{
			if (client != null)
			{
				client.SetChannelMode (_activeChanIndex + 1, ChannelModes.Reference);
			}
		}

		private void checkBox_hideCP_CheckedChanged(object sender, System.EventArgs e)
		{
			// Checked hides the panel: the host form is closed, and the control is detached from
			// the client before it is disposed.
			if (checkBox_hideNcP.Checked)
			{
				if (null != _operationPanelForm)
				{
					_operationPanelForm.Hide();
					_operationPanelForm.Close();
					_operationPanelForm = null;
				}
				if (null != _operationPanelControl)
				{
					_operationPanelControl.Client = null;	// отключение серверной части
					_operationPanelControl.Dispose();
					_operationPanelControl = null;
				}
			}
			else
			{
				if (null == _operationPanelControl)
				{
					// The panel control is created once with its local configuration; later
					// showings only attach the current client again.
					_operationPanelControl = new GarriToOpPanelControl();
					_operationPanelControl.LoadLocalConfig("PanelConfig_Micro");
					_operationPanelControl.Client = client;
				}
				else
				{
					_operationPanelControl.Client = client; // установка серверной части
				}
				if (null == _operationPanelForm)
				{
					// The host form sizes itself to the panel control and cannot be maximised or
					// resized.
					_operationPanelForm = new Form ();
					_operationPanelForm.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
					_operationPanelForm.AutoSize = true;
					_operationPanelForm.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
					_operationPanelForm.Text = "Виртуальная станочная панель";
					_operationPanelForm.FormBorderStyle = FormBorderStyle.FixedSingle;
					_operationPanelForm.MaximizeBox = false;
					_operationPanelForm.Controls.Add(_operationPanelControl);

					// When the user closes the panel window, the form reference is cleared and the
					// box is checked again; that change runs this handler with Checked true, which
					// then disposes the control, since the form is already null.
					_operationPanelForm.FormClosed += new FormClosedEventHandler ((s, ea) =>
					{
						_operationPanelForm = null;
						checkBox_hideNcP.Checked = true;
					});
				}
				_operationPanelForm.Show ();
			}
		}

		private void button_Start_Click(object sender, System.EventArgs e)
		{
			if (client != null)
			{
				client.ProcessStart (_activeChanIndex + 1);
			}
		}

		private void button_Stop_Click(object sender, System.EventArgs e)
		{
			if (client != null)
			{
				client.ProcessStop (_activeChanIndex + 1);
			}
		}

		private void button_Step_Click (object sender, EventArgs e)
		{
			if (client != null)
			{
				client.SetChannelMode (_activeChanIndex + 1, ChannelModes.Step);
			}
		}

		private void button_Test_Click (object sender, EventArgs e)
		{
			// Any exception from OnTest is swallowed, and the form is redrawn in every case.
			try {
				OnTest ();
			} catch {
			}
			Invalidate ();
		}
	}
}
