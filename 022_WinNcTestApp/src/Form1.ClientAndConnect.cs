using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using EvvaVo;
using PcNcCommClient;
using PcNcUserManager;
using BrameLia;

namespace WinNcTestApp
{
	public partial class Form1 : BaseNcForm, IMainNcControlReceiver
	{
		#region Клиент ядра и состояние окна

		protected LabAbstractCommClient client = null;
		protected INcClient iNcClient = null;
		protected UserManager userManager = null;
		protected bool isClientConnected = false;

		/// <summary>
		/// 0-based index of the active channel; channel calls take _activeChanIndex + 1.
		/// </summary>
		protected int _activeChanIndex = 0;

		protected string _output_text = "";
		protected bool _form_destroyed = false;
		protected bool _autoconnect = false;
		protected bool _reconnecting = false;
		protected int _last_disconnect_ticks = Environment.TickCount;
		protected int _last_kernel_op_time_ms = 0;
		protected bool check_uac = false;
		protected ILabTestForm _LabTestForm = null;

		protected SafeCycleThread _nc_update_thread = null;
		protected SafeCycleThread _drv_update_thread = null;
		protected int _nc_update_req_counter = 0;
		protected int _drv_update_req_counter = 0;
		protected Semaphore _guiSemaphore = new Semaphore(1, 1);
		protected NcUpdatedData _ncUpdatedData = new NcUpdatedData();

		protected uint _oldFuncCounter = 0;
		protected uint _oldIntCounter = 0;
		protected uint _oldTimerCounter = 0;
		protected uint _oldThreadCounter = 0;
		protected uint _oldTickCounter = 0;
		protected ulong _oldKernelMks = 0;

		protected int _drives_count = 0;
		protected bool _feed_stop = false;
		protected bool _is_search_state = false;
		protected ChannelSearchData_t _search_data;
		protected AbstractChannel _nc_panel_channel = null;
		protected FileData _selectedFile = null;
		protected ALL_DEV_DATA_T _dev_info;
		protected ALL_OUT_IFACE_DATA_T _iface_info;

		protected JoystickHandlerSimple _joystickHandler = null;
		protected bool _manual_mode_started = false;
		protected Point _manual_mouse_pt = Point.Empty;
		protected Point _manual_pt_value = Point.Empty;

		protected GarriToOpPanelControl _operationPanelControl = null;
		protected Form _operationPanelForm = null;

		protected SERCOS_PARAM_TYPE _param_type = SERCOS_PARAM_TYPE.S;
		protected UInt32 _sercans_mem_shift = 0;
		/// <summary>
		/// Size of the SERCANS memory window mapped by button_sercos_ON_Click.
		/// </summary>
		protected UInt32 _sercans_max_mem_shift = 0x400000u;

		/// <summary>
		/// Общая память CAN в RTX.
		/// </summary>
		protected NamedSharedMemortyHandler _can_sm = new NamedSharedMemortyHandler();

		#endregion

		public Form1()
		{
			InitializeComponent();

			// Адреса ядер: строки файла hosts.txt рядом с программой ("адрес;имя").
			string appdir;
			// hosts.txt is optional. Lines are trimmed and blank ones are skipped.
			if (LabFileUtilities.GetAppDir(out appdir) && File.Exists(Path.Combine(appdir, "hosts.txt")))
			{
				foreach (string line in File.ReadAllLines(Path.Combine(appdir, "hosts.txt")))
				{
					if (!String.IsNullOrEmpty(line.Trim()))
						comboBox_ip.Items.Add(line.Trim());
				}
			}
			// The list is never left empty, because SelectedIndex = 0 on an empty ComboBox throws.
			if (comboBox_ip.Items.Count == 0)
				comboBox_ip.Items.Add(System.Net.IPAddress.Loopback.ToString());
			comboBox_ip.SelectedIndex = 0;

			UpdateParamTypeButton();
			UpdateButtons();
		}

		#region RTX

		[DllImport("rtapi_w32.dll", CharSet = CharSet.Unicode)]
		internal static extern IntPtr RtOpenSharedMemory(UInt32 DesiredAccess, bool bInheritHandle, string lpName, ref IntPtr location);

		[DllImport("rtapi_w32.dll")]
		internal static extern bool RtUnmapSharedMemory(IntPtr lpBaseAddress);

		[DllImport("rtapi_w32.dll")]
		internal static extern bool RtCloseHandle(IntPtr hObject);

		private void DestroyCAN_SM()
		{
			_can_sm.Destroy();
		}

		#endregion

		/// <summary>
		/// Клиент подключён к ядру.
		/// </summary>
		protected bool CanBeNcWork()
		{
			// A connected client alone is not enough; NcFunctions must also be present.
			return client != null && client.ConnectState == ConnectStates.Connected && client.NcFunctions != null;
		}

		/// <summary>
		/// Подключение к ядру по адресу из списка адресов ("адрес;имя").
		/// </summary>
		private bool Connect()
		{
			PcNcDebugConstants.TraceConnectInfo("Connect - begin");
			bool res = false;
			// An exception inside InternalConnect is only traced, and res stays false, so the
			// cleanup below still runs.
			try
			{
				res = InternalConnect();
			}
			catch (Exception e)
			{
				PcNcDebugConstants.TraceConnectInfo("Connect - end - EXCEPTION " + e.ToString());
			}
			// A failed attempt leaves no client behind, so the next one starts afresh.
			if (!res && !isClientConnected)
			{
				if (client != null)
					client.DestroyServer();
				client = null;
				if (iNcClient != null)
					iNcClient.DestroyData();
				iNcClient = null;
				if (userManager != null)
					userManager.UserLevelChanged -= new EventHandler<UserLevelChangedEventArgs>(userManager_UserLevelChanged);
				userManager = null;
			}
			PcNcDebugConstants.TraceConnectInfo("Connect - end");
			// This is stamped after every attempt, whether it failed or succeeded.
			_last_disconnect_ticks = Environment.TickCount;
			// Buttons are refreshed after the cleanup, so they reflect client == null.
			UpdateButtons();
			return res;
		}

		private bool InternalConnect()
		{
			// A client left over without a connection also returns false here, and Connect then
			// destroys it.
			if (isClientConnected || client != null)
				return false;

			// Only the text before the first ';' is used: "addr;name" gives "addr". Empty text or
			// ";name" stops before any object is created.
			string target = comboBox_ip.Text.Split(new char[] { ';' })[0].Trim();
			if (String.IsNullOrEmpty(target))
				return false;

			// These objects exist before InitServer. If it fails, Connect's cleanup destroys them
			// and removes the UserLevelChanged handler.
			iNcClient = new AbstractCommTcpClient();
			client = new LabAbstractCommClient(iNcClient);
			AddStringToOutput("Создан терминальный клиент");

			userManager = new UserManager();
			userManager.Client = client;
			userManager.UserLevelChanged += new EventHandler<UserLevelChangedEventArgs>(userManager_UserLevelChanged);

			if (client.InitServer(target) != ErrorCodes.NoError)
			{
				AddStringToOutput("Ошибка при инициализации терминального клиента или ошибка соединения (" + target + ")");
				return false;
			}
			AddStringToOutput("Соединение с " + target + " установлено");

			// Подписка на события сервера; InternalDisconnect снимает их в обратном порядке.
			client.ChangeServerState += new AbstractServer.OnChangeServerState(client_ChangeServerState);
			client.ServerExit += new EventHandler<EventArgs>(client_ServerExit);
			// The EWI handler is subscribed only when the client has one.
			if (client.EwiHandler != null)
				client.EwiHandler.EwiMessage += new OnEwiEvent(client_EwiMessage);
			client.DrivesStateChanged += new EventHandler<ChangeDrivesStateEventArgs>(client_DrivesStateChanged);
			// Each initial state is read after its handler is attached, so a change in between is
			// not lost.
			UpdateDrivesState(client.DrivesState);
			client.MotionBlockChanged += new EventHandler<ChangeMotionBlockEventArgs>(client_MotionBlockChanged);
			UpdateMotionBlock(client.GetMotionBlockState());
			client.NcKeyChanged += new EventHandler<NcKeyEventArgs>(client_NcKeyChanged);
			client.NcPanelActiveChannelChanged += new OnChangeChannel(client_NcPanelActiveChannelChanged);
			UpdateNcPanelActChannel(client.NcPanelActChannel);
			client.ChangeXdata += new OnChangeXdata(client_ChangeXdata);
			if (_operationPanelControl != null)
				_operationPanelControl.Client = client;

			Server = client;

			AbstractChannel channel = null;
			// ChanList may be null; a null channel is then passed to the calls below. GetAt takes
			// the 0-based index.
			if (client.ChanList != null)
				channel = client.ChanList.GetAt(_activeChanIndex);
			AdviseChannelEvents(channel);

			ShowClientInfo();
			AddStringToOutput("Текущий уровень пользователя: " + userManager.CurrentLevel.ToString());

			InternalInitControls(channel);
			AddDriverInfoToOutput();
			StartRegulatorsInfo();
			UpdateMTDVector(channel);
			// The result is isClientConnected, not the InitServer result; this method never sets
			// that flag itself.
			return isClientConnected;
		}

		/// <summary>
		/// Закрытие окна: остановка циклов обновления, отключение от ядра и освобождение джойстика и
		/// виртуальной панели.
		/// </summary>
		public void Destroy()
		{
			// Repeated calls do nothing after the first.
			if (_form_destroyed)
				return;
			_form_destroyed = true;

			// Update cycles are destroyed before Disconnect, so none of them runs while the client
			// is torn down.
			if (_nc_update_thread != null)
			{
				_nc_update_thread.Destroy();
				_nc_update_thread = null;
			}
			if (_drv_update_thread != null)
			{
				_drv_update_thread.Destroy();
				_drv_update_thread = null;
			}

			Disconnect();

			if (_joystickHandler != null)
			{
				_joystickHandler.Destroy();
				_joystickHandler = null;
			}
			if (_operationPanelForm != null)
			{
				_operationPanelForm.Close();
				_operationPanelForm = null;
			}
		}

		/// <summary>
		/// Надписи и доступность кнопок по состоянию соединения и уровню пользователя; вызывается из
		/// любого потока.
		/// </summary>
		private void UpdateButtons()
		{
			if (InvokeRequired)
			{
				// Calls from other threads are queued without waiting. Once the form is destroyed,
				// nothing is queued, because BeginInvoke on a closed form's handle throws.
				if (!_form_destroyed)
					BeginInvoke(new DlgVoidVoid(UpdateButtons));
				return;
			}

			bool connected = CanBeNcWork();
			button_Connect.Text = connected ? "Отключить" : "Подключить";
			// Login, logout and password change also need userManager.
			button1.Enabled = connected && userManager != null;
			button2.Enabled = connected && userManager != null;
			button3.Enabled = connected && userManager != null;
			button_clear_pass.Enabled = connected;
			button_restart_nc.Enabled = connected;
			UpdateEmStopButton();
			UpdateFeedStop();
		}

		/// <summary>
		/// Проверка прав администратора (нужны для загрузки драйверов); запускается отдельным потоком.
		/// </summary>
		private void CheckAdminRigths()
		{
			if (LabAdminUtilities.IsRunAsAdmin)
				AddStringToOutput("Приложение запущено с правами администратора");
			else
				AddStringToOutput("Приложение запущено без прав администратора");
		}
	}
}
