/*
 * Runs the terminal's screen system. It keeps a stack of user screens: the top one fills the
 * screen panel, and modal dialog screens sit over a half-transparent overlay form. Screens marked
 * persistent are cached by type and reused. Connection-state events decide the flow: on connect it
 * stores the server, picks the active channel and returns to the start screen, and on disconnect
 * it clears the status bar and pushes a ConnectionScreen. NC data updates are moved to the UI
 * thread and compared with the last snapshot. They then relabel M-panel buttons from key tables
 * loaded from PlcConfig.xml and replay hardware key presses as panel clicks. A UI timer refreshes
 * the visible view, the progress screen and the status bar. Init must run first, because most
 * members use the form, panels and settings it stores.
 */
namespace PcNcTerminalCommon
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;
	using PcNcTerminalCommon;
	using System.IO;
	using EvvaVo;
	using PcNcCommClient;
	using System.Reflection;
	using System.Xml;
	using BrameLia;
	using System.Diagnostics;
	using System.Threading;

	/// <summary>
	/// Callers reach the shared instance through Instance from the Singleton base, as
	/// FPanelEventButtonClicked and ShowLogScreen do; the constructor starts the refresh timer, so
	/// the timer runs from the moment the instance is created.
	/// </summary>
	public class ScreenManager : Singleton<ScreenManager>
	{
		/// <summary>
		/// Wraps _feedUnitsType, which the constructor sets to MM_Per_Minute; the setter stores any
		/// value without checks.
		/// </summary>
		public FeedUnitsType feedUnitsType { get { return _feedUnitsType; } set { _feedUnitsType = value; } }

		#region Константы

		/// <summary>
		/// Делегат изменения подписи внизу экрана
		/// </summary>
		/// <param name="helpText">Новый текст</param>
		public delegate void DlgChangeHelpText(string helpText);

		/// <summary>
		/// Делегат создания объекта постоянного экрана
		/// </summary>
		/// <param name="type">Тип экрана</param>
		/// <param name="show">Флаг показа после создания</param>
		/// <returns>Новый экран</returns>
		public delegate BaseUserScreen DlgNewPersistentScreen(Type type, bool show);

		/// <summary>
		/// Делегат обновления боковой панели
		/// </summary>
		/// <param name="e">Параметры события клавиши</param>
		public delegate void UpdateSidePanelDlg(MKeyEventArgs e);
		#endregion
		/// <summary>
		/// True only during the OnShowUserScreen call that SafeCloseDialogScreen makes on the
		/// screen below a closing dialog. That screen can read DialogShowed to tell a return from a
		/// dialog apart from an ordinary show.
		/// </summary>
		private bool _DialogShowed = false;

		#region Внешние поля

		/// <summary>
		/// Массив картинок, соответствующих каждой клавише
		/// </summary>
		protected Image[] _KeysImageArray;

		/// <summary>
		/// Массив текстовых значений, соответствующих каждой клавише
		/// </summary>
		protected string[] _KeysTextArray;
		/// <summary>
		/// PLC controller address for each key number 0–255. InitializeKeysPropList fills it and
		/// PlcButtonClick reads it by button index; a key whose address fails to read holds 0.
		/// </summary>
		protected UInt32[] _commandAddressArray = null;
		/// <summary>
		/// Command byte for each key number, read next to the address. PlcButtonClick treats the
		/// value 2 as a toggle and writes any other value as it stands.
		/// </summary>
		protected byte[] _commandArray = null;

		/// <summary>
		/// Последние полученные данные операционной панели
		/// </summary>
		protected OpPanelData _OpPanelData;

		/// <summary>
		/// Виджет операционной панели станка
		/// </summary>
		protected GarriToOpPanelControl _operationPanelControl;

		/// <summary>
		/// Окно операционной панели станка
		/// </summary>
		protected GarriToOpPanelForm _operationPanelForm;

		/// <summary>
		/// Backing field of feedUnitsType.
		/// </summary>
		protected FeedUnitsType _feedUnitsType;

		#endregion


		/// <summary>
		///  Текущий открытый канал
		/// </summary>
		private AbstractChannel _ActiveChannel = null;


		/// <summary>
		/// Read-only view of _DialogShowed for screens inside OnShowUserScreen.
		/// </summary>
		public bool DialogShowed
		{
			get
			{
				return _DialogShowed;
			}
		}

		#region Приватные объекты-поля
		/// <summary>
		/// Панель сообщений
		/// </summary>
		private MessagesControl _MessagesControl = null;

		/// <summary>
		/// Панель статуса
		/// </summary>
		private IStatusBarController _StatusBarController = null;

		/// <summary>
		/// Главное окно
		/// </summary>
		private BaseNcForm _MainForm = null;

		/// <summary>
		/// Флаг закрытия приложения
		/// </summary>
		private bool _AppClosing = false;

		/// <summary>
		/// Индекс активного представления постоянного экрана
		/// </summary>
		private int _ActiveViewIndex;

		/// <summary>
		/// Sends both selected-channel slots to the status bar widget. It uses _StatusBarControl,
		/// which is assigned in Init, so it needs Init to have run.
		/// </summary>
		public void UpdateSelectedChannels()
		{
			// update underView
			_StatusBarControl.UpdateSelectedChannels(SelectedChannels[0], SelectedChannels[1]);
		}
		/// <summary>
		/// Two channel slots shown in the status bar. The ActiveChannel setter rewrites the slot
		/// that held the old active channel, and SetDefaultSelectedChannels fills both from the
		/// server's enabled channels after a connect.
		/// </summary>
		public AbstractChannel[] SelectedChannels = new AbstractChannel[2];
		/// <summary>
		/// UI-thread timer that drives RefreshControl on the visible screen; it starts at 30 ms in
		/// the constructor and UpdateRefreshTimer later applies the configured period.
		/// </summary>
		System.Windows.Forms.Timer _Timer = new System.Windows.Forms.Timer();

		/// <summary>
		/// Live F panel; SetFPanel can swap it, moving the click handlers to the new panel.
		/// </summary>
		private PCNCPanelControl _FPanel;
		/// <summary>
		/// Live M panel; SetSPanelVisibility shows either it or _SPanel, never both.
		/// </summary>
		private PCNCPanelControl _MPanel;
		/// <summary>
		/// Live side panel; several paths index its Buttons by the M key index, so it is expected
		/// to have as many buttons as the M panel.
		/// </summary>
		private PCNCPanelControl _SPanel;
		/// <summary>
		/// Host panel whose Controls hold only the current top non-dialog screen.
		/// </summary>
		private Panel _ScreenPanel;

		/// <summary>
		/// Постоянные экраны
		/// </summary>
		private readonly Dictionary<Type, BaseUserScreen> _PersistentScreens = new Dictionary<Type, BaseUserScreen>();

		/// <summary>
		/// Постоянные именованные экраны
		/// </summary>
		private readonly Dictionary<string, BaseUserScreen> _namedPersistentScreens = new Dictionary<string, BaseUserScreen>();

		/// <summary>
		/// Set only from a Connected event; stays at the last server after a disconnect.
		/// </summary>
		private AbstractServer _Server;
		/// <summary>
		/// Stored by Init; settings-change events reapply layout and interface settings from it.
		/// </summary>
		private SettingsContainer _SettingsContainer;
		/// <summary>
		/// Seven F start-button slots; LoadStartButtons skips any F index of 7 or more.
		/// </summary>
		private readonly StartButton[] _StartFButtons = new StartButton[7];

		/// <summary>
		/// Конфигурируемые стартовые кнопки боковой панели
		/// </summary>
		private readonly StartButton[] _StartSButtons = new StartButton[6];

		/// <summary>
		/// Стек экранов
		/// </summary>
		private readonly Stack<BaseUserScreen> _ScreenStack = new Stack<BaseUserScreen>();
		/// <summary>
		/// Progress dialog created in Init and refreshed by every timer tick; other dialogs suspend
		/// it while they are open.
		/// </summary>
		private ProgressScreen _Progress;

		/// <summary>
		/// Список строк статусной панели
		/// </summary>
		private List<string> _statusBarText;
		#endregion

		#region Внешние объекты
		#region Свойства
		/// <summary>
		/// Текущий показ диалогового окна
		/// </summary>
		private readonly Semaphore _DialogSemaphore = new Semaphore(1, 1);

		/// <summary>
		/// Прозрачная форма при показе диалога
		/// </summary>
		private readonly Form _TransparentForm = new Form();

		/// <summary>
		/// Диалог
		/// </summary>
		private readonly Form _DialogForm = new Form();

		/// <summary>
		/// Период обновления окна, в миллисекундах
		/// </summary>
		public int RefreshInterval
		{
			// Returns the timer period, which is at least 30 ms after UpdateRefreshTimer has run.
			get
			{
				return _Timer.Interval;
			}
		}

		/// <summary>
		/// Стартовые кнопки для панели F
		/// </summary>
		public System.Collections.ObjectModel.ReadOnlyCollection<StartButton> StartFButtons
		{
			// Returns a new read-only wrapper over the array on each call. Because it wraps the
			// array itself, a later LoadStartButtons shows through in a wrapper taken earlier.
			get { return new System.Collections.ObjectModel.ReadOnlyCollection<StartButton>(_StartFButtons); }
		}

		/// <summary>
		/// Стартовые кнопки для боковой панели
		/// </summary>
		public System.Collections.ObjectModel.ReadOnlyCollection<StartButton> StartSButtons
		{
			// Same wrapper scheme as StartFButtons, over the six side-panel slots.
			get { return new System.Collections.ObjectModel.ReadOnlyCollection<StartButton>(_StartSButtons); }
		}

		/// <summary>
		/// Объявление события изм. активного канала
		/// </summary>
		public event ActiveChannelChangedEventHandler ActiveChannelChanged;

		/// <summary>
		/// Raised by OnActiveScreenChanged before the screens themselves are told they were
		/// activated or deactivated.
		/// </summary>
		public event ActiveScreenChangedEventHandler ActiveScreenChanged;

		/// <summary>
		/// Флаг закрытия приложения
		/// </summary>
		public bool AppClosing
		{
			// Set by Quit before the NC is shut down, so connection-state handling can skip
			// reconnect screens.
			get { return _AppClosing; }
		}

		/// <summary>
		/// Список представлений постоянного экрана
		/// </summary>
		public List<BaseUserScreen> ActiveScreenViews
		{
			get
			{
				// The views belong to the top of the stack, which is a dialog while one is open;
				// the result is null with an empty stack.
				if (ActiveScreen == null)
					return null;

				return ActiveScreen.ScreenViews;
			}
		}

		/// <summary>
		/// Индекс активного представления постоянного экрана
		/// </summary>
		public int ActiveViewIndex
		{
			// Kept in range by UpdateActiveViewIndex and ChangeView; it only has meaning while the
			// active screen has views.
			get { return _ActiveViewIndex; }
		}

		/// <summary>
		/// Активное представление постоянного экрана
		/// </summary>
		public BaseUserScreen ActiveView
		{
			get
			{
				// Returns null for an empty stack, a screen without views, or an empty view list,
				// so the timer then refreshes the whole screen.
				if (ActiveScreen == null || ActiveScreenViews == null || ActiveScreenViews.Count <= 0)
					return null;

				// For example, with three views and index 1, the middle view is returned.
				return ActiveScreenViews[_ActiveViewIndex];
			}
		}

		/// <summary>
		/// Интерфейс к серверу
		/// </summary>
		public AbstractServer Server
		{
			// Null until the first Connected event.
			get { return _Server; }
		}

		/// <summary>
		/// Окно приложения
		/// </summary>
		public BaseNcForm MainForm
		{
			// Set by Init; NewScreen, PrevScreen and the marshalling code all call through it, so
			// they need Init first.
			get { return _MainForm; }
		}

		/// <summary>
		/// Объект сохранения/загрузки настроек
		/// </summary>
		public SettingsContainer SettingsContainer
		{
			get { return _SettingsContainer; }
		}

		/// <summary>
		/// Помощь
		/// </summary>
		internal string HelpText
		{
			// Returns an empty string before Init gives a messages control.
			get
			{
				if (_MessagesControl == null)
					return "";

				return _MessagesControl.HelpText;
			}
			// Off the UI thread the setter uses Invoke, so the caller waits until the text is set;
			// with no messages control the value is dropped.
			set
			{
				if (_MessagesControl != null)
				{
					if (_MessagesControl.InvokeRequired)
						_MessagesControl.Invoke(new DlgChangeHelpText(ChangeHelpText), new object[] { value });
					else
						_MessagesControl.HelpText = value;
				}

			}
		}

		/// <summary>
		/// Информация текущей программы
		/// </summary>
		public string ProgramText
		{
			// Returns an empty string when no messages control exists.
			get
			{
				if (_MessagesControl == null)
					return "";
				else
					return _MessagesControl.ProgramText;
			}
			// Unlike HelpText, this setter uses BeginInvoke from other threads, so it returns
			// before the text changes; the captured value is applied later.
			set
			{
				if (_MessagesControl != null)
				{
					DlgVoid dlg = delegate
					{
						_MessagesControl.ProgramText = value;
					};
					if (_MessagesControl.InvokeRequired)
						_MessagesControl.BeginInvoke(dlg);
					else
						dlg();
				}
			}
		}

		/// <summary>
		/// Выход из приложения
		/// </summary>
		public void Quit(bool askFirst = true)
		{
			//запрос подтверждения выхода
			if (askFirst)
			{
				// The question gains a second line when KillNcOnExit is set, telling the user the
				// kernel will be switched off.
				string query = "Вы действительно хотите выйти?";
				if (Singleton<SettingsContainer>.Instance.MachineSettings.KillNcOnExit)
					query += "\n(Ядро будет отключено)";
				DialogResult answer = PCNCMessageBox.Show(query, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
				// Any answer other than OK leaves everything untouched.
				if (answer != DialogResult.OK)
				{
					return;
				}
			}

			// The flag is set before the NC is shut down. The disconnect that follows then reaches
			// Instance_ConnectionStateChanged with AppClosing true, so no ConnectionScreen is
			// pushed; automatic reconnect is also switched off.
			_AppClosing = true;
			Singleton<ConnectionManager>.Instance.AutoReconnect = false;
			// NcExit is sent only when no exception was flagged in the machine settings, a server
			// exists and KillNcOnExit is set.
			if (!Singleton<SettingsContainer>.Instance.MachineSettings._bExceptionRaised && _Server != null
				&& Singleton<SettingsContainer>.Instance.MachineSettings.KillNcOnExit)
			{
				// Soft down NC
				_Server.NcFunctions.NcExit(NcExitCodes.NcExit_Shutdown);
			}

			// Shows a splash screen, then waits one second per configured unit while DoEvents
			// keeps the window painting and handling input. For example, a value of 3 gives about
			// three seconds before teardown.
			if (Singleton<SettingsContainer>.Instance.MachineSettings.ShutdownTerminalDelayInSec > 0)
			{
				MessageSplashScreen splash = new MessageSplashScreen();
				splash.Message = "Производится выключение.\nПожалуйста, подождите.";
				NewScreen(splash);
				for (int i = 0; i < Singleton<SettingsContainer>.Instance.MachineSettings.ShutdownTerminalDelayInSec; i++)
				{
					System.Threading.Thread.Sleep(1000);
					System.Windows.Forms.Application.DoEvents();
				}
			}
			// Persistent screens are destroyed and the stack is emptied before the main form
			// closes, so no screen stays referenced afterwards.
			ClearPersistentScreens();
			_ScreenStack.Clear();

			_MainForm.Close();

			// The OS shutdown is requested only after the main form has been closed.
			if (Singleton<SettingsContainer>.Instance.MachineSettings.ShutdownTerminalPCOnExit)
				EvvaVo.OSUtilites.Shutdown();
		}

		/// <summary>
		/// текущий открытый канал
		/// </summary>
		public AbstractChannel ActiveChannel
		{
			get { return _ActiveChannel; }
			// Does nothing when the same channel is assigned again, so no events fire and the
			// server is not told twice.
			set
			{
				if (_ActiveChannel != value)
				{
					// The old channel's handlers are removed before the field changes, so its
					// events stop reaching this manager.
					BreakWatchActiveChannel();

					// Selection trace: slots [A,B], active A, new value C gives [C,B]; if B was
					// active, the result is [A,C]; if C is already in a slot, the slots stay as
					// they are.
					if (SelectedChannels[0] != value &&
						SelectedChannels[1] != value)
					{
						if (SelectedChannels[0] == _ActiveChannel)
						{
							SelectedChannels[0] = value;
						}
						else
						{
							SelectedChannels[1] = value;
						}
					}

					_ActiveChannel = value;

					// Subscribes to the new channel and reports its current message and state at
					// once.
					WatchActiveChannel();
					if (ActiveChannelChanged != null)
						ActiveChannelChanged(this, new ActiveChannelChangedEventArgs(_ActiveChannel.Number));

					// Tells the server which channel this client follows. If the client index
					// cannot be read, the channel is not sent and no error is shown.
					if (_Server != null)
					{
						UInt32 index = 0;
						var err = _Server.NcFunctions.GetClientIndex(out index);
						if (err == ErrorCodes.NoError)
							_Server.NcFunctions.SetClientChannel(index, (uint)_ActiveChannel.Number);
					}
				}
			}
		}

		/// <summary>
		/// Raises the public event first, then calls OnActivateUserScreen(false) on the old screen
		/// and (true) on the new one; either may be null, as when the first screen is pushed.
		/// </summary>
		public void OnActiveScreenChanged(BaseUserScreen deactivatedScreen, BaseUserScreen activatedScreen)
		{
			if (ActiveScreenChanged != null)
				ActiveScreenChanged(this, new ActiveScreenChangedEventArgs(deactivatedScreen, activatedScreen));

			if (deactivatedScreen != null)
				deactivatedScreen.OnActivateUserScreen(false);

			if (activatedScreen != null)
				activatedScreen.OnActivateUserScreen(true);
		}
		/// <summary>
		/// Текущий активный экран
		/// </summary>
		public BaseUserScreen ActiveScreen
		{
			get
			{
				// The top of the stack is the active screen, and that includes an open dialog.
				if (_ScreenStack.Count > 0)
					return _ScreenStack.Peek();
				else
					return null;
			}
		}

		/// <summary>
		/// Показан ли экран
		/// </summary>
		/// <param name="screen">Экран</param>
		/// <returns>Флаг показа</returns>
		public bool IsShown(BaseUserScreen screen)
		{
			// Checks the whole stack, so a screen covered by others still counts as shown.
			return _ScreenStack.Contains(screen);
		}
		#endregion

		#endregion
		#region Статусная панель

		/// <summary>
		/// Виджет панели статуса
		/// </summary>
		public IStatusBarControl StatusBarControl
		{
			get
			{
				return _StatusBarControl;
			}
		}
		/// <summary>
		/// Assigned with an as-cast in Init, so it is null when the widget passed in does not
		/// implement IStatusBarControl; the timer casts it back to BaseUserControl.
		/// </summary>
		IStatusBarControl _StatusBarControl;
		#endregion

		#region Публичные функции

		/// <summary>
		/// Конструктор
		/// </summary>
		public ScreenManager()
		{
			// The four key tables have 256 entries to match the 0–255 loop in
			// InitializeKeysPropList and the range check in PlcButtonClick.
			_feedUnitsType = FeedUnitsType.MM_Per_Minute;
			_OpPanelData = new OpPanelData();
			_KeysImageArray = new Image[256];
			_KeysTextArray = new String[256];
			_commandAddressArray = new UInt32[256];
			_commandArray = new byte[256];

			// The timer starts before Init. Early ticks find an empty stack and null controls, and
			// so refresh nothing.
			_Timer.Tick += new EventHandler(_Timer_Tick);
			_Timer.Interval = 30;
			_Timer.Start();
		}

		/// <summary>
		/// Stops the timer during the refresh and restarts it afterwards, so a refresh that takes
		/// longer than the interval does not queue further ticks.
		/// </summary>
		private void _Timer_Tick(object sender, EventArgs e)
		{
			lock (_Timer)
			{
				_Timer.Stop();

				// A screen with views refreshes only the visible view; otherwise the top screen
				// refreshes itself.
				if (ActiveView != null)
					ActiveView.RefreshControl();
				else if (ActiveScreen != null)
					ActiveScreen.RefreshControl();

				if (_Progress != null)
					_Progress.RefreshControl();

				if (_StatusBarControl != null)
					(_StatusBarControl as BaseUserControl).RefreshControl();

				_Timer.Start();
			}
		}

		/// <summary>
		/// Инициализация менеджера экранов
		/// </summary>
		/// <param name="form">Главное окно</param>
		/// <param name="panel">Панель для экранов</param>
		/// <param name="fPanel">F панель</param>
		/// <param name="mPanel">M панель</param>
		/// <param name="sPanel">Боковая панель</param>
		/// <param name="settingsContainer">Объект настроек</param>
		/// <param name="server">Интерфейс к серверу</param>
		/// <param name="messagesControl">Панель сообщений</param>
		/// <param name="statusBarController">Панель статуса</param>
		/// <param name="statusBarControl">Виджет панели статуса</param>
		public void Init(BaseNcForm form, Panel panel, PCNCPanelControl fPanel, PCNCPanelControl mPanel, PCNCPanelControl sPanel,
			SettingsContainer settingsContainer, AbstractServer server, MessagesControl messagesControl,
			IStatusBarController statusBarController, BaseUserControl statusBarControl)
		{
			// Stores every collaborator the other methods rely on; most public methods need these
			// references.
			_MainForm = form;
			_StatusBarControl = statusBarControl as IStatusBarControl;
			_ScreenPanel = panel;
			_SettingsContainer = settingsContainer;
			_StatusBarController = statusBarController;

			_FPanel = fPanel;
			// Each panel gets a click handler of its own and a shared disabled-click handler; a
			// null panel is skipped.
			if (_FPanel != null)
			{
				_FPanel.eventButtonClicked += new ButtonClicked(FPanelEventButtonClicked);
				_FPanel.eventDisabledButtonClicked += new DisabledButtonClicked(_Panels_eventDisabledButtonClicked);
			}

			_MPanel = mPanel;
			if (_MPanel != null)
			{
				_MPanel.eventButtonClicked += new ButtonClicked(MPanelEventButtonClicked);
				_MPanel.eventDisabledButtonClicked += new DisabledButtonClicked(_Panels_eventDisabledButtonClicked);
			}

			_SPanel = sPanel;
			if (_SPanel != null)
			{
				_SPanel.eventButtonClicked += new ButtonClicked(SPanelEventButtonClicked);
				_SPanel.eventDisabledButtonClicked += new DisabledButtonClicked(_Panels_eventDisabledButtonClicked);
			}

			_MessagesControl = messagesControl;

			// The dialog host is borderless and kept off the taskbar. The overlay is a black form
			// at 50% opacity that SafeNewDialogScreen lays over the screen panel.
			_DialogForm.FormBorderStyle = FormBorderStyle.None;
			_DialogForm.ShowInTaskbar = false;

			_TransparentForm.FormBorderStyle = FormBorderStyle.None;
			_TransparentForm.ShowInTaskbar = false;
			_TransparentForm.Opacity = 0.5;
			_TransparentForm.BackColor = Color.Black;

			_Progress = new ProgressScreen();
			_statusBarText = new List<string>();

			// The key tables load before connection events are subscribed, so data that arrives
			// later always finds them filled.
			InitializeKeysPropList();

			Singleton<ConnectionManager>.Instance.ConnectionStateChanged += new OnChangeConnectionState(Instance_ConnectionStateChanged);
			// LoadStartButtons throws IOException when it cannot write a default startbuttons.xml;
			// the steps after it in Init then do not run.
			LoadStartButtons();
			Singleton<CommonButtonsController>.Instance.Init();
			_SettingsContainer.eventSettingsChanged += new SettingsChanged(_SettingsContainer_eventSettingsChanged);
			Singleton<ConnectionManager>.Instance.CommClientsChanged += new ConnectionManager.CommClientsChangedHandler(Instance_CommClientsChanged);

			// Applies the configured refresh period, with its 30 ms floor, once settings are
			// available.
			UpdateRefreshTimer();
		}

		/// <summary>
		/// Инициализация клавиш из конфигурационного файла
		/// </summary>
		/// <returns>Инициализация прошла без ошибок</returns>
		protected bool InitializeKeysPropList()
		{
			// Returns false only when the XML reader cannot be created. Errors for a single key
			// are logged and turn into a null image, empty text or zero address and command.
			PcNcXMLReader xmlReader = null;

			//Инициализация xml файла
			try
			{
				// Reads StartupPath\plc_config\PlcConfig.xml.
				xmlReader = new PcNcXMLReader(Path.Combine(Application.StartupPath,
														   Path.Combine("plc_config", "PlcConfig.xml")));
			}
			catch (Exception _exc)
			{
				Logger.LogException(_exc);
				return false;
			}

			//Цикл по всем клавишам
			for (int i = 0; i <= 255; i++)
			{
				//Клавиша № 0 - пустая
				if (i == 0)
				{
					// Key 0 gets no image and text, so index 0 in PLC data shows a blank label.
					// Its address and command are read outside any try block, so an error there
					// leaves the method.
					_commandAddressArray[i] = Convert.ToUInt32(xmlReader.ReadCommandAddressByAttribute(i));
					_commandArray[i] = Convert.ToByte(xmlReader.ReadCommandByAttribute(i));
					_KeysImageArray[i] = null;
					_KeysTextArray[i] = string.Empty;
				}
				else							//Для всех остальных клавиш
				{

					//Получить данные о картинке
					//Если произошла ошибка - считать, что картинки нет
					try
					{
						string imgPath = xmlReader.ReadImageByAttribute(Convert.ToString(i));
						// A path of "0" or an empty path means no image; the slot then keeps its
						// default null.
						if (imgPath != "0" && (!string.IsNullOrEmpty(imgPath)))
						{
							var path = Path.Combine(Application.StartupPath, imgPath);
							// A path that points to a missing file also gives null rather than an
							// exception.
							if (File.Exists(path))
								_KeysImageArray[i] = Image.FromFile(path);
							else
								_KeysImageArray[i] = null;

						}
					}
					catch (Exception _exc)
					{
						Logger.LogException(_exc);
						_KeysImageArray[i] = null;
					}


					//Получить данные о тексте
					//Если произошла ошибка - считать, что текста нет
					try
					{
						// A failed text read leaves an empty string, so labels never read a null
						// text from this table.
						_KeysTextArray[i] = xmlReader.ReadTextByAttribute(Convert.ToString(i));
					}
					catch (Exception _exc)
					{
						Logger.LogException(_exc);
						_KeysTextArray[i] = string.Empty;
					}

					//Получить данные о командах

					//Адрес контроллера
					try
					{
						// A value that Convert.ToUInt32 cannot parse is logged and stored as
						// address 0.
						_commandAddressArray[i] = Convert.ToUInt32(xmlReader.ReadCommandAddressByAttribute(i));
					}
					catch (Exception _exc)
					{
						Logger.LogException(_exc);
						_commandAddressArray[i] = 0;
					}

					//Команда
					try
					{
						// The command must fit a byte; a failed conversion stores 0.
						_commandArray[i] = Convert.ToByte(xmlReader.ReadCommandByAttribute(i));
					}
					catch (Exception _exc)
					{
						Logger.LogException(_exc);
						_commandArray[i] = 0;
					}
				}
			}

			return true;
		}
		/// <summary>
		/// Установка F панели
		/// </summary>
		/// <param name="fPanel">Панель</param>
		public void SetFPanel(PCNCPanelControl fPanel)
		{
			// Detaches the handlers from the old panel first. Removing a freshly created delegate
			// works because delegate equality compares the target and the method.
			if (_FPanel != null)
			{
				_FPanel.eventButtonClicked -= new ButtonClicked(FPanelEventButtonClicked);
				_FPanel.eventDisabledButtonClicked -= new DisabledButtonClicked(_Panels_eventDisabledButtonClicked);
			}

			_FPanel = null;
			_FPanel = fPanel;


			// The new panel gets the same pair of handlers that Init attaches; null leaves the
			// manager without an F panel.
			if (_FPanel != null)
			{
				_FPanel.eventButtonClicked += new ButtonClicked(FPanelEventButtonClicked);
				_FPanel.eventDisabledButtonClicked += new DisabledButtonClicked(_Panels_eventDisabledButtonClicked);
			}
		}
		/// <summary>
		/// A click on a disabled button sends focus back to the active screen, so keyboard input
		/// keeps going there.
		/// </summary>
		void _Panels_eventDisabledButtonClicked()
		{
			if (ActiveScreen != null)
				ActiveScreen.ReturnFocus();
		}
		/// <summary>
		/// Any change in communication clients rebuilds the panel labels through UpdatePanels.
		/// </summary>
		void Instance_CommClientsChanged(object sender, EventArgs e)
		{
			UpdatePanels();
		}

		/// <summary>
		/// Обработка изменения настроек
		/// </summary>
		private void _SettingsContainer_eventSettingsChanged()
		{
			// Applies the frame style, dragging and topmost flags to an open virtual panel window,
			// then repositions it.
			if (_operationPanelForm != null)
			{
				if (_SettingsContainer.LayoutSettings.NcPanelFrameless)
					_operationPanelForm.FormBorderStyle = FormBorderStyle.None;
				else
					_operationPanelForm.FormBorderStyle = FormBorderStyle.FixedSingle;
				_operationPanelForm.Draggable = _SettingsContainer.LayoutSettings.NcPanelDraggable;
				_operationPanelForm.TopMost = _SettingsContainer.LayoutSettings.NcPanelTopMost;
				PositionVirtPanel();
			}

			if (ActiveScreen != null)
				ActiveScreen.UpdateInterfaceSettings(_SettingsContainer.InterfaceSettings);

			// Cached persistent screens also get the new settings, so they appear updated when
			// shown again.
			foreach (KeyValuePair<Type, BaseUserScreen> screenEntry in _PersistentScreens)
				screenEntry.Value.UpdateInterfaceSettings(_SettingsContainer.InterfaceSettings);

			// Stack.ToArray lists the top first, so index Count-1 is the bottom (start) screen.
			// For example, pushes Start, A, Dialog give [Dialog, A, Start], and index 2 selects
			// Start.
			_ScreenStack.ToArray()[_ScreenStack.Count - 1].UpdateInterfaceSettings(_SettingsContainer.InterfaceSettings);

			UpdateRefreshTimer();
		}

		/// <summary>
		/// Обновление периода таймера обновления окна
		/// </summary>
		private void UpdateRefreshTimer()
		{
			// Clamps the setting to at least 30 ms and truncates fractions: 10 becomes 30 and
			// 100.7 becomes 100.
			double interval = _SettingsContainer.MachineSettings.RefreshInterval;
			_Timer.Interval = (int)(interval < 30d ? 30d : interval);
		}

		/// <summary>
		/// Обработка изменений
		/// </summary>
		/// <param name="sender">Отправитель</param>
		/// <param name="args">Параметры события</param>
		private void Instance_ConnectionStateChanged(object sender, ConnectEventArgs args)
		{
			// The states come on the threads that change them (the connect worker, the socket's
			// disconnect task); the screens follow them on the UI thread, one after another, in
			// their order.
			if (_MainForm != null && _MainForm.IsHandleCreated && _MainForm.InvokeRequired)
			{
				// Invoke is synchronous, so the thread that reported the state waits until the UI
				// has applied it; the same arguments re-enter on the UI thread.
				_MainForm.Invoke(new OnChangeConnectionState(Instance_ConnectionStateChanged), sender, args);
				return;
			}
			if (args.State == ConnectStates.Connected && args.Server != null)	//Состояние - соединение установлено
			{
				//Сохранение сервера
				AbstractServer server = args.Server;
				// The server is stored before ActiveChannel is set, because that setter uses
				// _Server to tell the server which channel this client follows.
				_Server = server;

				if (_operationPanelControl != null)
					_operationPanelControl.Client = server;

				// The first channel of the list becomes active, which also updates the selection
				// slots and the subscriptions.
				ActiveChannel = server.ChanList.GetAt(0);

				// NC data notifications start flowing into NcDataUpdated_GUI from this point.
				server.NcDataUpdated += new EventHandler<EventArgs>(server_NcDataUpdated);

				_Progress.InitControl(_Server, true);

				PlcInfoData plcInfo = null;
				// The status bar is filled only when the PLC info request succeeds.
				if (server.NcFunctions.GetPlcInfo(out plcInfo) == ErrorCodes.NoError)
					_Initialize_StatusBar();

				// Overwrites the slots the ActiveChannel setter just chose with the first two
				// enabled channels.
				SetDefaultSelectedChannels();
			}
			else if (args.State == ConnectStates.Disconnected && args.Server != null && !args.ConnectFailure)
			{
				// A normal disconnect from a known server clears the collected texts, the message
				// and every status button's image and text. A failed connect attempt skips this
				// step.
				try
				{
					_statusBarText.Clear();
					_StatusBarController.SetMessage(string.Empty, EwiTypes.Info, 1);
					int sz = _StatusBarController.GetButtonsCount();
					for (int index = 0; index < sz; ++index)
					{
						_StatusBarController.ClearImage(index);
						_StatusBarController.ClearText(index);
					}
				}
				catch (System.Exception _exc)
				{
					Logger.LogException(_exc);
					PCNCMessageBox.Show(_exc.ToString());
				}
			}

			switch (args.State)
			{
				case ConnectStates.Connected:
					{
						if (_ScreenStack != null)
						{
							BaseUserScreen activeScr = null;
							if (_ScreenStack.Count > 0)
								activeScr = _ScreenStack.Peek();
							if (activeScr != null)
							{
								// After a connect the manager returns to the start screen. The one
								// exception is a SettingsScreen limited to connection settings at
								// the top, which stays open so the user can go on editing.
								if (!(activeScr is SettingsScreen) || !(activeScr as SettingsScreen).OnlyConnectSettings)
								{
									GoToStartScreen(); //Если соединение установлено, то выходим на стартовый экран
								}
							}
							else
							{
								GoToStartScreen(); //Если соединение установлено, то выходим на стартовый экран
							}
						}
						else
						{
							GoToStartScreen(); //Если соединение установлено, то выходим на стартовый экран
						}
					}
					break;
				case ConnectStates.Disconnected:
				case ConnectStates.ConnectInProgress:
				case ConnectStates.DisconnectInProgress:
					// For disconnect and the in-progress states, unless the app is closing, the
					// manager looks for a ConnectionScreen anywhere in the stack. Only when none
					// is found does it unwind, drop persistent screens and push one, so repeated
					// events add at most one.
					if (!AppClosing && _ScreenStack != null)
					{
						bool alreadyConnected = false;
						foreach (BaseUserScreen screen in _ScreenStack.ToArray())
						{
							if (screen is ConnectionScreen)
								alreadyConnected = true;
						}
						if (!alreadyConnected)
						{
							GoToStartScreen();
							ClearPersistentScreens();
							NewScreen(new ConnectionScreen());
						}
					}
					break;
			}
			// Panels are rebuilt for whatever screen is now on top.
			UpdatePanels();
		}

		/// <summary>
		/// Установка выбранных каналов по умолчанию
		/// </summary>
		void SetDefaultSelectedChannels()
		{
			// Fills at most two slots: enabled channels [1,3,4] give [1,3]. With a single enabled
			// channel, slot 1 keeps its earlier value.
			int i = 0;
			foreach (var ch in _Server.EnabledChannelsList)
			{
				if (i > 1)
					break;
				SelectedChannels[i] = ch;
				i++;
			}
		}

		/// <summary>
		/// Получены новые данные от сервера
		/// </summary>

		private void server_NcDataUpdated(object sender, EventArgs e)
		{
			// BeginInvoke queues the work on the UI thread without blocking the sender; nothing is
			// queued before Init supplies the form.
			if (_MainForm != null)
			{
				DlgVoid a = NcDataUpdated_GUI;
				_MainForm.BeginInvoke(a);
			}
		}
		protected void NcDataUpdated_GUI()
		{
			// A frame equal to the last one stored is ignored, so repeated notifications with
			// unchanged data do no UI work.
			if (_Server == null || _Server.OpPanelData == null || _OpPanelData == null)
				return;
			else if (_OpPanelData.Equals(_Server.OpPanelData))
				return;

			// Loads the server's bytes into the local object, so the next Equals check compares
			// against this frame.
			_OpPanelData.SetBytes(_Server.OpPanelData.GetBytes());

			//if some dialog is active.. update only panel F
			if (Singleton<CommonButtonsController>.Instance != null
				&& (Singleton<CommonButtonsController>.Instance.IsDialogActive()))
			{
				NcDataUpdated_upd_Fkeys();
				return;
			}

			NcDataUpdated_GUI_upd_keys();
			UpdatePanels();
		}
		/// <summary>
		/// Обрабатывает главную панель, выбранного оп. панелью.
		/// </summary>
		/// <returns>Есть ли изменения</returns>
		protected bool NcDataUpdated_GUI_upd_keys()
		{
			// Returns false without changes when there is no M panel, or when the data has fewer
			// entries than the panel has buttons.
			if (_MPanel == null || _MPanel.Buttons == null)
				return false;

			var MKeyValue = _OpPanelData.MKeyData;
			if (MKeyValue == null || MKeyValue.Length < _MPanel.Buttons.Length)
				return false;
			bool changed = false;

			for (int i = 0; i < _MPanel.Buttons.Length; ++i)
			{
				// Each entry carries indexes into the key tables. For example, image_index 5 shows
				// _KeysImageArray[5]; a property is assigned only when it differs, so unchanged
				// frames cause no redraw.
				if (_MPanel.Buttons[i].ButtonImage != _KeysImageArray[MKeyValue[i].image_index])
				{
					_MPanel.Buttons[i].ButtonImage = _KeysImageArray[MKeyValue[i].image_index];
					changed = true;
				}

				if (_MPanel.Buttons[i].ButtonText != _KeysTextArray[MKeyValue[i].text_index])
				{
					_MPanel.Buttons[i].ButtonText = _KeysTextArray[MKeyValue[i].text_index];
					changed = true;
				}

				// A press reported in the data is first acknowledged with SendMKey. Only on
				// success is it dispatched: as a PLC command when the M panel is visible, or as a
				// side-panel click on the same index when the S panel is visible.
				if (ControlPanelUtilites.WasPressed(MKeyValue[i].state))
				{
					var err = ControlPanelUtilites.SendMKey(_Server, (uint)i, true, false);
					if (err == ErrorCodes.NoError)
					{
						if (_MPanel.Visible == true)
							PlcButtonClick(_MPanel.Buttons[i]);
						else if (_SPanel.Visible)
							SPanelEventButtonClicked(_SPanel.Buttons[i]);
					}
				}
			}

			// update F buttons
			NcDataUpdated_upd_Fkeys();

			// Update status bar
			NcDataUpdated_StatusBar();

			return changed;
		}
		/// <summary>
		/// Обновление панели F
		/// </summary>
		protected void NcDataUpdated_upd_Fkeys()
		{
			// Update F buttons
			if (_FPanel == null || _FPanel.Buttons == null)
				return;

			// F presses are read from cur_state; each one is acknowledged with SendFKey and then
			// handled exactly like a click on that F button.
			var FKeyValue = _OpPanelData.FKeyData;
			if (FKeyValue != null && FKeyValue.Length >= _FPanel.Buttons.Length)
			{
				// Update F buttons
				for (int i = 0; i < _FPanel.Buttons.Length; ++i)
				{
					if (ControlPanelUtilites.WasPressed(FKeyValue[i].cur_state))
					{
						var err = ControlPanelUtilites.SendFKey(_Server, (uint)i, true, false);
						if (err == ErrorCodes.NoError)
							FPanelEventButtonClicked(_FPanel.Buttons[i]);
					}
				}
			}
		}

		/// <summary>
		/// Обновление статусной панели
		/// </summary>
		private void NcDataUpdated_StatusBar()
		{
			// Update status bar
			int sz = _StatusBarController.GetButtonsCount();
			// Status entries come straight from the server's SKeyData, not from the _OpPanelData
			// snapshot.
			var SKeyData = _Server.SKeyData;
			if (SKeyData != null && SKeyData.Length >= sz)
			{
				try
				{
					_statusBarText.Clear();
					for (int index = 0; index < sz; ++index)
					{
						// Image index 0 clears the slot image; any other index shows that image,
						// and text is placed in the slot only when there is no image. For example,
						// image 0 with text 7 shows _KeysTextArray[7].
						if (SKeyData[index].image_index == 0)       //Если иконки нет, то убираем метку и очищаем её
							_StatusBarController.ClearImage(index);
						else
							_StatusBarController.SetStatus(index, _KeysImageArray[SKeyData[index].image_index]); //Устанавливаем индикатор

						if (SKeyData[index].image_index == 0)
						{
							if (SKeyData[index].text_index == 0)
								_StatusBarController.SetStatus(index, string.Empty);
							else
								_StatusBarController.SetStatus(index, _KeysTextArray[SKeyData[index].text_index]);   //Устанавливаем индикатор
						}
						// _statusBarText keeps one entry per slot, with "" for text index 0, for
						// later joining into a message.
						if (SKeyData[index].text_index == 0)
							_statusBarText.Add("");
						else
							_statusBarText.Add(_KeysTextArray[SKeyData[index].text_index]);
					}
				}
				catch (System.Exception _exc)
				{
					Logger.LogException(_exc);
					System.Diagnostics.Trace.WriteLine("StatusBar Update error: " + _exc);
				}
			}
		}
		/// <summary>
		/// Инициализация статусной панели
		/// </summary>
		private void _Initialize_StatusBar()
		{
			// Runs only while the connection manager reports Connected.
			if (Singleton<ConnectionManager>.Instance.ConnectState != ConnectStates.Connected)
				return;

			// Update status bar
			int sz = _StatusBarController.GetButtonsCount();
			var SKeyData = _Server.SKeyData;
			if (SKeyData != null && SKeyData.Length >= sz)
			{
				try
				{
					string text;
					_statusBarText.Clear();
					for (int index = 0; index < sz; ++index)
					{
						if (SKeyData[index].image_index == 0)       //Если иконки нет, то убираем метку и очищаем её
							_StatusBarController.ClearImage(index);
						else
							_StatusBarController.SetStatus(index, _KeysImageArray[SKeyData[index].image_index]); //Устанавливаем индикатор

						if (SKeyData[index].image_index == 0)
						{
							if (SKeyData[index].text_index == 0)
								_StatusBarController.SetStatus(index, string.Empty);
							else
								_StatusBarController.SetStatus(index, _KeysTextArray[SKeyData[index].text_index]);   //Устанавливаем индикатор
						}
						if (SKeyData[index].text_index == 0)
							_statusBarText.Add("");
						else
							_statusBarText.Add(_KeysTextArray[SKeyData[index].text_index]);
					}

					// Joins the trimmed, non-empty slot texts with "***". For example, ["A","
					// ","B"] gives "A***B", and ["","B","C"] gives "B***C", because an empty
					// result so far takes the next text without a separator.
					text = string.Empty;
					for (int i = 0; i < _statusBarText.Count; i++)
					{
						if (i == 0 || _statusBarText[i].Trim() == string.Empty || text == string.Empty)
							text += _statusBarText[i].Trim();
						else
							text = text + "***" + _statusBarText[i].Trim();
					}

					_StatusBarController.SetMessage(text, EwiTypes.Info, 1);
				}
				catch (System.Exception _exc)
				{
					Logger.LogException(_exc);
					System.Diagnostics.Trace.WriteLine("_Initialize_StatusBar error: " + _exc);
				}
			}
		}
		/// <summary>
		/// проверки выбора боковых кнопок из startUpPanel из-за лагов IO
		/// состояний кнопок F  и М из ПО станка.
		/// </summary>
		public void _Initialize_Mkeys(IPCNCPanel mPanel)
		{
			// Writes labels into the given panel straight from the server's M data, without the
			// change check used by NcDataUpdated_GUI_upd_keys; it needs a connection and M data.
			if (Singleton<ConnectionManager>.Instance.ConnectState != ConnectStates.Connected
				|| _Server == null || _Server.MKeyData == null)
				return;

			var MKeyValue = _Server.MKeyData;
			if (MKeyValue == null || MKeyValue.Length < _MPanel.Buttons.Length)
				return;
			try
			{
				for (int i = 0; i < _MPanel.Buttons.Length; ++i)
				{
					mPanel.Buttons[i].ButtonImage = _KeysImageArray[MKeyValue[i].image_index];
					// Image index 0 gives the null image from table slot 0, and text index 0 gives
					// an empty label.
					if (MKeyValue[i].text_index == 0)
						mPanel.Buttons[i].ButtonText = string.Empty;
					else
						mPanel.Buttons[i].ButtonText = _KeysTextArray[MKeyValue[i].text_index];
				}
			}
			catch (System.Exception _exc)
			{
				Logger.LogException(_exc);
				Trace.WriteLine("_Initialize_Mkeys error: " + _exc);
			}
		}



		void UpdateSidePanel(MKeyEventArgs e)
		{
			try
			{
				// An out-of-range index raises an exception; the button is then blanked instead of
				// keeping an old label.
				_MPanel.SetButtonImage(e.key_index, _KeysImageArray[e.image_index]);
				_MPanel.SetButtonText(e.key_index, _KeysTextArray[e.text_index]);
			}
			catch (System.Exception _exc)
			{
				Logger.LogException(_exc);
				_MPanel.Buttons[e.key_index].ButtonImage = null;
				_MPanel.Buttons[e.key_index].ButtonText = string.Empty;
			}
		}
		/// <summary>
		/// Нажатия клавиш после отсоединения (клавиши - браузер)
		/// </summary>
		/// <param name="sender">Отправитель</param>
		/// <param name="eventArgs">Параметры события</param>			
		public void _Server_KeyChangedAfterDisconnect(object sender, EventArgs eventArgs)
		{
			if (eventArgs is MKeyEventArgs)							//если события клавиш на панели
			{
				MKeyEventArgs eArgs = eventArgs as MKeyEventArgs;


				// A pressed M key is dispatched at once on the calling thread, to the S panel when
				// it is visible and otherwise to the M panel.
				if (eArgs.key_state == KeyStateFlags.Pressed)
				{

					if (_SPanel.Visible)
						SPanelEventButtonClicked(_SPanel.Buttons[eArgs.key_index]);
					else
						MPanelEventButtonClicked(_MPanel.Buttons[eArgs.key_index]);
				}
				// The label update is queued only when called off the UI thread; a call already on
				// the UI thread does not refresh the label here.
				UpdateSidePanelDlg upd = new UpdateSidePanelDlg(UpdateSidePanel);
				if (_MainForm.InvokeRequired)
					_MainForm.BeginInvoke(upd, new Object[] { eArgs });
			}

			if (eventArgs is FKeyEventArgs)							//если события клавиш на панели
			{
				FKeyEventArgs fKeyArgs = eventArgs as FKeyEventArgs;

				// An F key event clicks the matching F button on the UI thread through
				// BeginInvoke.
				Action act = new Action(() => _FPanel.Buttons[fKeyArgs.key_index].ButtonClick());
				_MainForm.BeginInvoke(act);
			}
		}

		#endregion

		#region   Действия (экшоны)

		/// <summary>
		/// Выход с проверкой
		/// </summary>
		private void ExitWithCheck()
		{
			// Asks the active screen whether it may close; PrevScreen runs only when OnBeforeExit
			// returns true.
			BaseUserScreen activeScr = ActiveScreen;

			if (!activeScr.InvokeRequired)
			{
				if (activeScr.OnBeforeExit() == true)
				{
					PrevScreen();
				}
			}
			else
			{
				// From another thread, the check is queued on the screen's thread, then this
				// thread waits on the handle and reads the bool through EndInvoke; PrevScreen is
				// queued asynchronously afterwards.
				OnBeforeExitDelegate dlgScr = new OnBeforeExitDelegate(activeScr.OnBeforeExit);
				// use AsyncResult to check if delegate invokes no more than ones
				IAsyncResult result = activeScr.BeginInvoke(dlgScr);
				if (result != null)
				{
					// wait invocation ends here
					result.AsyncWaitHandle.WaitOne();

					if ((bool)activeScr.EndInvoke(result) == true)
					{
						DlgVoid act = new DlgVoid(PrevScreen);
						activeScr.BeginInvoke(act);
					}
				}
			}
		}
		#endregion
		/// <summary>
		/// Выбор кнопки на панели F
		/// </summary>
		/// <param name="button">Кнопка</param>
		private void FPanelEventButtonClicked(IPCNCButton button)
		{
			if (!button.ButtonEnabled)
				return;

			BaseUserScreen activeScr = ActiveScreen;
			if (activeScr == null)
				return;

			// The log button exists only on a 10-button F panel, at index 8, and only when the
			// screen enables it.
			if (activeScr.ShowLogButton && button.ParentPanel.Buttons.Length == 10
				&& button.Index == button.ParentPanel.Buttons.Length - 2)
			{
				ScreenManager.Instance.ShowLogScreen();
			}
			else if (button.Index == button.ParentPanel.Buttons.Length - 1 && activeScr.StandartLastButton)
			{
				ExitWithCheck();
			}
			else
			{
				// All other F buttons go to the screen synchronously on the main form's thread,
				// and focus is then returned to the screen.
				OnPanelButtonClickedDelegate dlg = new OnPanelButtonClickedDelegate(activeScr.OnFPanelButtonClicked);
				MainForm.Invoke(dlg,
						new object[] { button });
				DlgVoid act = new DlgVoid(activeScr.ReturnFocus);
				TerminalUtilities.SafeInvoke(activeScr, act);
			}
		}

		/// <summary>
		/// Отправка сообщения на выполнение действия команде PLC.
		/// </summary>
		/// <param name="button"></param>
		public void PlcButtonClick(IPCNCButton button)
		{
			try
			{
				ErrorCodes retVal = ErrorCodes.NoError;
				// The key tables have 256 entries, so any index outside 0–255 is ignored.
				if (button.Index < 0 || button.Index > 255)
					return;
				//Выбор команды и адрес контроллера (для Н3М)
				UInt32 address = _commandAddressArray[button.Index];
				byte command = _commandArray[button.Index];
				//Тип 2 - коммутатор. Сначала получаем текущее его состояние, потом формируем сообщение с состоянием, противоположным текущему
				if (command == 2)
				{
					byte currentBValue = new byte();

					retVal = (ErrorCodes)Server.NcFunctions.GetPlcByte(PlcDeviceTypes.NcPanel, PlcDataKinds.Output, address, out currentBValue);
					if (retVal != ErrorCodes.NoError)
					{
						return;
					}
					//Меняем флаг в битовом Plc
					if (currentBValue > 0)
						currentBValue = 0;
					else
						currentBValue = 1;

					retVal = (ErrorCodes)Server.NcFunctions.SetPlcByte(PlcDeviceTypes.NcPanel, PlcDataKinds.Output, address, currentBValue);
				}
				else							//Тип, отличный от коммутатора - однократное нажатие
				{
					// Any other command byte is written to the address as it stands, as a single
					// press.
					retVal = (ErrorCodes)Server.NcFunctions.SetPlcByte(PlcDeviceTypes.NcPanel, PlcDataKinds.Output, address, command);
				}

				//Полученный код ошибки - 0 - без ошибок, другое число - ошибка
				//Вывод соответствующего диалога
				if (retVal != EvvaVo.ErrorCodes.NoError)
				{
					// A failed write and any exception both show the same M-command error box.
					PCNCMessageBox.Show("Ошибка отправки М комманды!");
				}
			}
			catch (System.Exception _exc)
			{
				Logger.LogException(_exc);
				// error sending M code
				PCNCMessageBox.Show("Ошибка отправки М комманды!");
			}
		}

		/// <summary>
		/// Событие нажатия на главную панель
		/// </summary>
		/// <param name="button"> Нажатая кнопка </param>
		private void MPanelEventButtonClicked(IPCNCButton button)
		{
			BaseUserScreen activeScr = ActiveScreen;
			if (!button.ButtonEnabled || activeScr == null)
			{
				return;
			}

			// The shared common-buttons controller gets the click first; when it reports the click
			// handled, the screen never sees it.
			if (Singleton<CommonButtonsController>.Instance.MPanelEventButtonClicked(button))
				return;

			// Off the UI thread the screen's handler is queued with BeginInvoke, so ReturnFocus
			// may run before the handler.
			if (!activeScr.InvokeRequired)
			{
				activeScr.OnMPanelButtonClicked(button);
			}
			else
			{
				OnPanelButtonClickedDelegate dlg = new OnPanelButtonClickedDelegate(activeScr.OnMPanelButtonClicked);
				activeScr.BeginInvoke(dlg, new object[] { button });
			}
			DlgVoid act = new DlgVoid(activeScr.ReturnFocus);
			TerminalUtilities.SafeInvoke(activeScr, act);
		}


		/// <summary>
		/// Событие нажатия на боковую панель
		/// </summary>
		/// <param name="button"> Нажатая кнопка </param>
		private void SPanelEventButtonClicked(IPCNCButton button)
		{
			BaseUserScreen activeScr = ActiveScreen;
			if (!button.ButtonEnabled || activeScr == null)
			{
				return;
			}

			// Any enabled side-panel click marks an inactive connection manager active, since
			// negating false yields true.
			if (!Singleton<ConnectionManager>.Instance.Active)
				Singleton<ConnectionManager>.Instance.Active = !Singleton<ConnectionManager>.Instance.Active;

			if (Singleton<CommonButtonsController>.Instance.SPanelEventButtonClicked(button))
				return;

			if (!activeScr.InvokeRequired)
			{
				activeScr.OnSPanelButtonClicked(button);
			}
			else
			{
				OnPanelButtonClickedDelegate dlg = new OnPanelButtonClickedDelegate(activeScr.OnSPanelButtonClicked);
				activeScr.BeginInvoke(dlg, new object[] { button });
			}
			DlgVoid act = new DlgVoid(activeScr.ReturnFocus);
			TerminalUtilities.SafeInvoke(activeScr, act);
		}


		/// <summary>
		/// Установка видимости боковой панели в зависимости от текущего экрана
		/// </summary>
		/// <param name="activeScreen">Текущий экран</param>
		private void SetSPanelVisibility(BaseUserScreen activeScreen)
		{
			if (activeScreen == null)
				return;
			// Exactly one of the M and S panels is visible afterwards, as chosen by the screen.
			_MPanel.Visible = !activeScreen.ShowSPanelInsteadOfMPanel;
			_SPanel.Visible = activeScreen.ShowSPanelInsteadOfMPanel;

			AbstractCommClient commClient = (AbstractCommClient)_Server;
			// Multi-click on the active operation panel is allowed only while the side panel is
			// shown.
			if (commClient != null && commClient.PanelHandler != null && commClient.PanelHandler.ActiveOpPanel != null)
			{
				commClient.PanelHandler.ActiveOpPanel.CanMultiClick = _SPanel.Visible;
			}
		}

		/// <summary>
		/// Установка неактивной панели
		/// </summary>
		/// <param name="fPanel">F панель</param>
		/// <param name="mPanel">M панель</param>
		/// <param name="sPanel">боковая панель</param>
		private void SetDeactivePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
		{
			// Blanks all three panels, then offers only activation on side button 7, enabled when
			// activation is possible, and exit on the last F button; the side panel needs at least
			// eight buttons.
			fPanel.Clear();
			mPanel.Clear();
			sPanel.Clear();
			sPanel.Buttons[7].ButtonText = "Активация";
			sPanel.Buttons[7].ButtonEnabled = ConnectionManager.Instance.CanActivate;
			fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Выход";
			Trace.WriteLine(@"SetDeactivePanels() - ConnectionManager.Instance.Active: " + ConnectionManager.Instance.Active + @"; ConnectionManager.Instance.Connected: " + ConnectionManager.Instance.Connected);

			return;
		}

		/// <summary>
		/// Обновление панелей в зависимости от текущего экрана
		/// </summary>
		public void UpdatePanels()
		{
			// With no screen on the stack there is nothing to fill.
			if (ActiveScreen == null) return;
			// Screens fill the panels on the UI thread, one call after another: a screen may leave
			// from inside its UpdatePanels (PrevScreen), and two threads filling at once would both
			// make it leave.
			if (_MainForm != null && _MainForm.IsHandleCreated && _MainForm.InvokeRequired)
			{
				_MainForm.BeginInvoke(new DlgVoid(UpdatePanels));
				return;
			}
			var activeScreen = ActiveScreen;

			// Screens fill working PCNCPanel copies built from the live panels; CopyPanels later
			// writes them back.
			PCNCPanel fPanel = new PCNCPanel(_FPanel);
			PCNCPanel mPanel = new PCNCPanel(_MPanel);

			PCNCPanel sPanel = new PCNCPanel(_SPanel);

			// A connected but inactive terminal that requires activation shows the activation
			// layout instead of the screen's own, except while a dialog is on top.
			if (!ConnectionManager.Instance.Active && ConnectionManager.Instance.Connected && !(activeScreen is BaseUserDialogScreen) && SettingsContainer.MachineSettings.TerminalActivation)  //Для неактивного терминала показываем панели активации
			{
				Trace.WriteLine(@"UpdatePanels() - ConnectionManager.Instance.Active: " + ConnectionManager.Instance.Active + @"; ConnectionManager.Instance.Connected: " + ConnectionManager.Instance.Connected);
				SetDeactivePanels(fPanel, mPanel, sPanel);
			}
			else
			{
				activeScreen.UpdatePanels(fPanel, mPanel, sPanel);
				// A screen that left inside the call (PrevScreen) is not copied: the screen below
				// has set the panels already.
				if (activeScreen != ActiveScreen)
					return;
				// The common-buttons controller edits the panels after the screen, so its settings
				// win.
				Singleton<CommonButtonsController>.Instance.UpdatePanels(fPanel, mPanel, sPanel);
			}

			// Without a created window handle the filled panels are discarded.
			if (_MainForm == null || !_MainForm.IsHandleCreated)
				return;
			// Exceptions while copying are logged so that a bad panel does not stop the caller.
			try
			{
				if (_MainForm.InvokeRequired)
				{
					UpdatePanelsDelegate dlg = new UpdatePanelsDelegate(CopyPanels);
					_MainForm.BeginInvoke(dlg, new object[] { fPanel, mPanel, sPanel });
				}
				else
				{
					CopyPanels(fPanel, mPanel, sPanel);
				}
			}
			catch (System.Exception _exc)
			{
				Logger.LogException(_exc);
			}
		}


		/// <summary>
		/// Копирование кнопок в панели
		/// </summary>
		/// <param name="fPanel">Панель, которую копируем</param>
		/// <param name="mPanel">Панель, под которую копируем</param>
		/// <param name="sPanel">Боковая панель, под которую копируем</param>
		protected virtual void CopyPanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
		{
			try
			{
				// TerminalUtilities.CopyPanels takes the target by ref, so each live panel passes
				// through a local; whatever the call leaves in the local is not stored back in the
				// field.
				IPCNCPanel ipcPanel = _FPanel;
				TerminalUtilities.CopyPanels(fPanel, ref ipcPanel);

				ipcPanel = _MPanel;
				TerminalUtilities.CopyPanels(mPanel, ref ipcPanel);

				ipcPanel = _SPanel;
				TerminalUtilities.CopyPanels(sPanel, ref ipcPanel);
			}
			catch (System.Exception _exc)
			{
				Logger.LogException(_exc);
			}
		}
		#region Внутренние функции
		/// <summary>
		/// Смена подписи внизу экрана
		/// </summary>
		/// <param name="helpText">Новый текст</param>
		private void ChangeHelpText(string helpText)
		{
			_MessagesControl.HelpText = helpText;
		}
		/// <summary>
		/// Делегат создания диалога
		/// </summary>
		private delegate void DialogScreenDelegate(BaseUserDialogScreen screen);

		/// <summary>
		/// Безопасный показ диалога
		/// </summary>
		/// <param name="screen">Экран диалога</param>
		private void SafeNewDialogScreen(BaseUserDialogScreen screen)
		{
			Trace.WriteLine("SafeNewDialogScreen ShowBegin " + DateTime.Now);

			// A dialog that is already on top is not shown twice.
			if (screen == ActiveScreen)	//Если уже показан - то ничего не делаем
				return;

			BaseUserScreen oldActiveScreen = ActiveScreen;
			// The dialog is pushed onto the same stack as normal screens, so ActiveScreen, input
			// routing and UpdatePanels treat it as the top screen.
			_ScreenStack.Push(screen);						//Запихиваем в стек текущий экран
			OnActiveScreenChanged(oldActiveScreen, screen);

			HelpText = "";
			ProgramText = "";
			UpdatePanels();
			screen.UpdateInterfaceSettings(_SettingsContainer.InterfaceSettings);

			// The overlay, owned by the main form, is sized to the screen panel's rectangle in
			// screen coordinates and dims it.
			Rectangle rect1 = _MainForm.RectangleToScreen(_ScreenPanel.Bounds);

			_TransparentForm.Show(_MainForm);
			_TransparentForm.Top = rect1.Top;
			_TransparentForm.Left = rect1.Left;
			_TransparentForm.Width = rect1.Width;
			_TransparentForm.Height = rect1.Height;


			_DialogForm.Controls.Add(screen);
			screen.Dock = DockStyle.None;
			// Centers the dialog in the panel: an 800x600 panel and a 400x200 dialog give top 200
			// and left 200.
			screen.Top = (_ScreenPanel.Height - screen.Height) / 2;
			screen.Left = (_ScreenPanel.Width - screen.Width) / 2;
			// The centered bounds are converted to screen coordinates to place the dialog form,
			// which is owned by the overlay so it stays above it; the screen then moves to 0,0
			// inside that form.
			Rectangle rect = _ScreenPanel.RectangleToScreen(screen.Bounds);
			_DialogForm.Show(_TransparentForm);
			_DialogForm.Top = rect.Top;
			_DialogForm.Left = rect.Left;
			_DialogForm.Width = rect.Width;
			_DialogForm.Height = rect.Height;
			screen.Top = 0;
			screen.Left = 0;


			// Change BorderStyle for Dialog
			screen.BorderStyle = BorderStyle.FixedSingle;

			screen.Invalidate();
			screen.Focus();
			Trace.WriteLine("SafeNewDialogScreen ShowEnd " + DateTime.Now);
		}

		/// <summary>
		/// Создание нового диалога
		/// </summary>
		/// <param name="screen">Экран</param>
		public void NewDialogScreen(BaseUserDialogScreen screen)
		{
			Trace.WriteLine("NewDialogScreen " + DateTime.Now);
			// Every dialog except the progress screen suspends the progress display;
			// CloseDialogScreen resumes it.
			if (!(screen is ProgressScreen))
				_Progress.Suspend();

			new System.Threading.Tasks.Task(() =>
			{
				// The semaphore allows one open dialog. A request that cannot take it within one
				// second is dropped without showing anything.
				if (!_DialogSemaphore.WaitOne(1000))
					return;

				if (screen != null)
				{
					// The task's thread never owns the form, so the dialog is built through Invoke
					// on the UI thread.
					if (_MainForm.InvokeRequired)
					{
						Trace.WriteLine("NewDialogScreen _MainForm.Invoke " + DateTime.Now);
						_MainForm.Invoke(new DialogScreenDelegate(SafeNewDialogScreen), new object[] { screen });
					}
					else
					{
						Trace.WriteLine("NewDialogScreen SafeNewDialogScreen " + DateTime.Now);
						SafeNewDialogScreen(screen);
					}
				}

			}).Start();
		}

		/// <summary>
		/// Безопасное закрытие диалога
		/// </summary>
		/// <param name="screen">Экран диалога</param>
		private void SafeCloseDialogScreen(BaseUserDialogScreen screen)
		{
			Trace.WriteLine("Close SafeCloseDialogScreen!" + Thread.CurrentThread.ManagedThreadId);

			// Only the top screen can close this way; any other screen is ignored.
			if (screen != ActiveScreen)
				return;

			BaseUserScreen oldActiveScreen = _ScreenStack.Pop();
			OnActiveScreenChanged(screen, ActiveScreen);
			UpdateActiveViewIndex();
			HelpText = "";
			ProgramText = "";
			// The dialog is destroyed, not cached, and its host and overlay forms are hidden.
			screen.DestroyControl();


			_DialogForm.Controls.Remove(screen);
			_DialogForm.Hide();
			_TransparentForm.Hide();

			UpdatePanels();
			ActiveScreen.Invalidate();
			ActiveScreen.Focus();
			// DialogShowed is true only around this OnShowUserScreen call on the screen
			// underneath.
			_DialogShowed = true;
			ActiveScreen.OnShowUserScreen();
			_DialogShowed = false;
			// Releasing the semaphore lets the next NewDialogScreen request proceed.
			_DialogSemaphore.Release();
		}

		/// <summary>
		/// Закрытие диалога
		/// </summary>
		/// <param name="screen">Экран диалога</param>
		public void CloseDialogScreen(BaseUserDialogScreen screen)
		{
			if (!(screen is ProgressScreen))
				_Progress.Resume();

			// Closing needs a screen below the dialog; with one item or fewer on the stack,
			// nothing is popped.
			if (screen != null && _ScreenStack.Count > 1)
			{
				if (ActiveScreen == screen)
				{
					if (_MainForm.InvokeRequired)
					{
						Trace.WriteLine("_MainForm.BeginInvoke");
						_MainForm.Invoke(new DialogScreenDelegate(SafeCloseDialogScreen), new object[] { screen });
					}
					else
					{
						SafeCloseDialogScreen(screen);
					}
				}

			}
		}

		private void InitScreen(BaseUserScreen screen)
		{

			// Gives the screen the current server, fills the panel and applies interface settings.
			screen.InitControl(_Server, true);
			screen.Dock = DockStyle.Fill;
			screen.UpdateInterfaceSettings(_SettingsContainer.InterfaceSettings);
			// Views come from the current top of the stack. SafeNewScreen pushes the screen before
			// calling this, so there they are the new screen's own views, hosted inside it and
			// hidden.
			if (ActiveScreenViews.Count > 0)
			{
				foreach (BaseUserScreen view in ActiveScreenViews)
				{
					view.UpdateInterfaceSettings(_SettingsContainer.InterfaceSettings);
					view.Dock = DockStyle.Fill;
					screen.Controls.Add(view);
					view.Visible = false;
				}
				// The layout setting PCNCAutoModeInitialView, as an int, picks the view shown
				// first.
				ActiveScreenViews[(int)_SettingsContainer.LayoutSettings.PCNCAutoModeInitialView].Visible = true;
			}
			UpdateActiveViewIndex();
		}


		/// <summary>
		/// Безопасное открытие нового экрана
		/// </summary>
		/// <param name="screen">Экран</param>
		private void SafeNewScreen(BaseUserScreen screen)
		{
			// Callers reach this through NewScreen, which moves the call to the UI thread.
			Debug.Assert(screen != null);
			Debug.Assert(!_MainForm.InvokeRequired);

			BaseUserScreen oldActiveScreen = ActiveScreen;
			_ScreenStack.Push(screen);
			OnActiveScreenChanged(oldActiveScreen, screen);
			UpdateActiveViewIndex();
			HelpText = "";
			ProgramText = "";
			// Chooses between the M and S panels for the new screen before the panels are
			// refilled.
			SetSPanelVisibility(screen);

			// Drawing of the host panel is suspended while its content is swapped, to avoid
			// flicker; this happens only when the panel has a live handle.
			if (_ScreenPanel != null && !_ScreenPanel.IsDisposed && _ScreenPanel.IsHandleCreated)
				TerminalUtilities.SuspendDrawing(_ScreenPanel.Handle);

			screen.SuspendLayout();

			// Persistent screens are only reactivated, without a new InitControl; other screens
			// are initialized on every show.
			if (screen.IsPersistent)
			{
				screen.Active = true;
			}
			else
			{
				InitScreen(screen);
			}

			UpdatePanels();


			if (_ScreenPanel != null && !_ScreenPanel.IsDisposed && _ScreenPanel.IsHandleCreated)
			{
				_ScreenPanel.SuspendLayout();
				// The host panel holds only the new screen; the previous one stays in the stack,
				// detached.
				_ScreenPanel.Controls.Clear();
				_ScreenPanel.Controls.Add(screen);
			}
			screen.OnShowUserScreen();
			screen.ResumeLayout();

			if(_ScreenPanel != null && !_ScreenPanel.IsDisposed && _ScreenPanel.IsHandleCreated)
            {
				_ScreenPanel.ResumeLayout();
				TerminalUtilities.ResumeDrawing(_ScreenPanel.Handle);
				_ScreenPanel.Refresh();
			}

			// Controls reload after drawing resumes, then the screen's own help text is shown and
			// it takes focus.
			screen.ReloadControls();
			HelpText = screen.HelpText;
			screen.Focus();
		}

		/// <summary>
		/// Создание нового экрана
		/// </summary>
		/// <param name="screen">Новый экран</param>
		public void NewScreen(BaseUserScreen screen)
		{
			if (screen == null)
				return;

			// Invoke blocks the calling thread until the screen is shown.
			if (_MainForm.InvokeRequired)
			{
				_MainForm.Invoke(new ScreenDelegate(SafeNewScreen), new object[] { screen });
			}
			else
			{
				SafeNewScreen(screen);
			}
		}

		/// <summary>
		/// Создание стандартного экрана
		/// </summary>
		/// <param name="type">Тип экрана</param>
		/// <param name="show">Флаг автоматического показа</param>
		/// <returns>Экран</returns>
		public BaseUserScreen NewStandardScreen(Type type, bool show = true)
		{
			// The type needs a public parameterless constructor. With show false the screen is
			// initialized against the current top's views but not pushed.
			BaseUserScreen newScreen = (BaseUserScreen)Activator.CreateInstance(type);
			if (newScreen != null)
			{
				if (show)
				{
					NewScreen(newScreen);
				}
				else
				{
					InitScreen(newScreen);
				}
			}
			return newScreen;
		}

		/// <summary>
		/// Создание постоянного экрана
		/// </summary>
		/// <param name="type">Тип экрана</param>
		/// <param name="show">Флаг автоматического показа</param>
		/// <returns>Экран</returns>
		public BaseUserScreen NewPersistentScreen(Type type, bool show = true)
		{
			BaseUserScreen newScreen;
			// A cached instance of the type is reused, so a second request for LogScreen shows the
			// same object; a new one is cached only after it has been shown or initialized.
			bool isNew = !_PersistentScreens.TryGetValue(type, out newScreen);

			if (isNew)
				newScreen = (BaseUserScreen)Activator.CreateInstance(type);

			if (show)
			{
				NewScreen(newScreen);
			}
			else
			{
				InitScreen(newScreen);
			}

			if (isNew)
				_PersistentScreens.Add(type, newScreen);

			return newScreen;
		}

		/// <summary>
		/// Обновление индекса активного представления постоянного экрана
		/// в соответсвии со значением свойства Visible активного представления
		/// </summary>
		private void UpdateActiveViewIndex()
		{
			if (ActiveScreenViews == null)
				return;

			// Picks the first visible view: [hidden, visible, visible] gives 1; with no visible
			// view the index becomes 0.
			for (int i = 0; i < ActiveScreenViews.Count; ++i)
			{
				if (ActiveScreenViews[i].Visible)
				{
					_ActiveViewIndex = i;
					return;
				}
			}

			// will be indexed only if there are no visible views
			_ActiveViewIndex = 0;
		}

		/// <summary>
		/// Выход для предыдущий экран
		/// </summary>
		public void PrevScreen()
		{
			// A dialog on top is closed; otherwise the top screen is popped on the UI thread; with
			// a single screen left, the app asks whether to quit.
			if (ActiveScreen is BaseUserDialogScreen)
			{
				CloseDialogScreen(ActiveScreen as BaseUserDialogScreen);
			}
			else if (_ScreenStack.Count > 1)
			{
				DlgVoid dlg = new DlgVoid(InternalPrevScreen);
				_MainForm.Invoke(dlg);
			}
			else
			{
				Quit(true);
			}
		}

		protected void InternalPrevScreen()
		{
			//Сброс подписей
			HelpText = "";
			ProgramText = "";

			//Текущий экран - переменная
			BaseUserScreen screen;

			// The popped screen is kept in a local, so it can be destroyed or deactivated after
			// the panel is cleared.
			screen = _ScreenStack.Pop();			//Забираем верхний экран из стека, помещаем в поле

			//Оповещаем о смене активного экрана
			OnActiveScreenChanged(screen, ActiveScreen);

			//Обновление индекса активного представления постоянного экрана
			UpdateActiveViewIndex();
			// Set statusbar visibility
			SetSPanelVisibility(ActiveScreen);


			TerminalUtilities.SuspendDrawing(_ScreenPanel.Handle);      //Убираем отображение предыдущего окна

			_ScreenPanel.Controls.Clear();	//Чистим от предыдущего экрана

			// A non-persistent screen is destroyed; a persistent one is only deactivated and stays
			// in the cache for reuse.
			if (!screen.IsPersistent)
			{
				screen.DestroyControl();		//Удаляем экран
			}
			else
			{
				screen.Active = false;			//Делаем экран невидимым
			}

			UpdatePanels();
			// The new top screen goes back into the host panel after the panels are refilled.
			_ScreenPanel.Controls.Add(ActiveScreen);

			TerminalUtilities.ResumeDrawing(_ScreenPanel.Handle);       //Восстанавливаем отображение окна
			_ScreenPanel.Refresh();


			if (ActiveScreen != null)
			{
				HelpText = ActiveScreen.HelpText;
				ActiveScreen.Focus();
				ActiveScreen.OnShowUserScreen();
			}
			ActiveScreen.ReloadControls();
		}

		/// <summary>
		/// Выйти на главный экран
		/// </summary>
		public void GoToStartScreen()
		{
			// Calls PrevScreen until only the bottom screen remains, closing dialogs on the way.
			while (_ScreenStack.Count > 1)
				PrevScreen();
		}

		/// <summary>
		/// Сдвинуть окно приложения
		/// </summary>
		/// <param name="x">Перемещение по X</param>
		/// <param name="y">Перемещение по Y</param>
		public void Move(int x, int y)
		{
			// The overlay and dialog forms move together with the main window, so an open dialog
			// stays aligned.
			if (_SettingsContainer.InterfaceSettings.Draggable)
			{
				_MainForm.Left += x;
				_MainForm.Top += y;

				_TransparentForm.Left += x;
				_TransparentForm.Top += y;

				_DialogForm.Left += x;
				_DialogForm.Top += y;
			}

			// When the virtual panel sticks to the terminal it is repositioned after every move.
			if (_SettingsContainer.LayoutSettings.NcPanelStickToTerminal)
				PositionVirtPanel();
		}

		/// <summary>
		/// Безопасная смена представления на главном экране
		/// </summary>
		public void ChangeView(int index = -1)
		{
			// Index -1 moves to the next view and wraps around: with three views, index 2 goes to
			// 0; any other index is used directly.
			TerminalUtilities.SuspendDrawing(_ScreenPanel.Handle);	//убираем отображение предыдущего окна
			ActiveScreenViews[_ActiveViewIndex].Visible = false;
			if (index != -1) { _ActiveViewIndex = index; }
			else if (_ActiveViewIndex == ActiveScreenViews.Count - 1)
				_ActiveViewIndex = 0;
			else
				_ActiveViewIndex++;

			ActiveScreenViews[_ActiveViewIndex].Visible = true;

			TerminalUtilities.ResumeDrawing(_ScreenPanel.Handle);
			_ScreenPanel.Refresh();

			UpdatePanels();
			ActiveScreenViews[_ActiveViewIndex].Focus();
			ActiveScreenViews[_ActiveViewIndex].OnShowUserScreen();
			// The screen's controls reload after the new view is shown and focused.
			ActiveScreen?.ReloadControls();
		}
		#endregion
		#region Управление данными каналов



		/// <summary>
		/// Отказ от слежения за активным каналом
		/// </summary>
		private void BreakWatchActiveChannel()
		{
			// Removes the handlers that WatchActiveChannel added, so only one channel feeds the
			// manager's events.
			if (_ActiveChannel != null)
			{
				if (_ActiveChannel.MdiString != null)
				{
					//Убираем старый канал из слежения за изменениями состояния
					_ActiveChannel.Msg.ChangeChannelMsg -= new OnChangeChannelMsg(Msg_ChangeChannelMsg);
				}

				//Убираем старый канал из слежения за изменениями состояния
				_ActiveChannel.ChanStateChanged -= new OnChangeChanState(_ActiveChannel_ChanStateChanged);
				//Убираем старый канал из слежения за изменениями режима
				_ActiveChannel.ChanModeChanged -= new OnChangeChanMode(_ActiveChannel_ChanModeChanged);

				if (_ActiveChannel.MTDVector != null)
				{
					_ActiveChannel.MTDVector.ChangeChannelMTDVector -= new OnChangeChannelMTDVector(ActiveChannelChangeChannelMtdVector);
				}
			}
		}

		/// <summary>
		/// Слежение за активным каналом
		/// </summary>
		private void WatchActiveChannel()
		{
			if (_ActiveChannel != null)
			{
				// A channel with a message subscribes for changes, and a non-empty current message
				// is shown at once.
				if (_ActiveChannel.Msg != null)
				{
					//Добавляем новый канал в слежение за изменениями состояния
					_ActiveChannel.Msg.ChangeChannelMsg += new OnChangeChannelMsg(Msg_ChangeChannelMsg);

					if (_ActiveChannel.Msg.Length > 0)
						ShowMsgString(_ActiveChannel.Number, _ActiveChannel.Msg.Filepos,
							_ActiveChannel.Msg.FileIndex, _ActiveChannel.Msg.StackLevel,
							_ActiveChannel.Msg.Version, _ActiveChannel.Msg.Length,
							_ActiveChannel.Msg.Data);
				}

				//Добавляем новый канал в слежение за изменениями состояния
				_ActiveChannel.ChanStateChanged += new OnChangeChanState(_ActiveChannel_ChanStateChanged);
				//Добавляем новый канал в слежение за изменениями режима
				_ActiveChannel.ChanModeChanged += new OnChangeChanMode(_ActiveChannel_ChanModeChanged);

				_ActiveChannel.MTDVector.ChangeChannelMTDVector += new OnChangeChannelMTDVector(ActiveChannelChangeChannelMtdVector);

				// Sends the new channel's current state as a change event, so subscribers update
				// without waiting for a real change.
				if (ChangeActiveChannelState != null)
					ChangeActiveChannelState(this, new ChangeChanStateEventArgs(_ActiveChannel, _ActiveChannel.State, 0));
			}
		}

		/// <summary>
		/// Обработка изменения режима канала
		/// </summary>
		/// <param name="sender">Отправитель события</param>
		/// <param name="args">Аргументы события</param>
		private void _ActiveChannel_ChanModeChanged(object sender, ChangeChanModeEventArgs args)
		{
			// Re-raises the channel's mode change with the manager as sender.
			if (ChangeActiveChannelMode != null)
				ChangeActiveChannelMode(this, args);
		}

		/// <summary>
		/// Событие изменения состояния активного канала
		/// </summary>
		public event OnChangeChanState ChangeActiveChannelState;

		/// <summary>
		/// Событие изменения режима активного канала
		/// </summary>
		public event OnChangeChanMode ChangeActiveChannelMode;

		/// <summary>
		/// Событие изменения векторов трассы ЧПУ
		/// </summary>
		public event OnChangeChannelMTDVector ChangeChannelMTDVector;

		/// <summary>
		/// Обработка события изменения состояния канала
		/// </summary>
		/// <param name="sender">Отправитель события</param>
		/// <param name="args">Аргументы события</param>
		private void _ActiveChannel_ChanStateChanged(Object sender, ChangeChanStateEventArgs args)
		{
			// Re-raises the channel's state change with the manager as sender.
			if (ChangeActiveChannelState != null)
				ChangeActiveChannelState(this, args);
		}

		/// <summary>
		/// Обработка события изменения msg канала
		/// </summary>
		/// <param name="sender">Объект, вызвавший событие</param>
		/// <param name="args">Аргументы события</param>
		private void Msg_ChangeChannelMsg(object sender, ChangeChannelMsgEventArgs args)
		{
			ShowMsgString(args.chanNum, args.filepos, args.file_index, args.stack_level, args.version, args.data_len, args.data);
		}

		private void ActiveChannelChangeChannelMtdVector(object sender, ChangeChannelGMTDVectorEventArgs args)
		{
			// The start prompt is shown only while the active channel waits for start in Run.
			// Any other vector change clears the info message.
			if (ActiveChannel != null && ActiveChannel.MTDVector != null && ActiveChannel.MTDVector.WaitingForStart
				&& ActiveChannel.State == ChannelStates.Run)
			{
				_StatusBarController.SetMessage("Нажмите кнопку СТАРТ", EwiTypes.Info, 1);
			}
			else
			{
				_StatusBarController.SetMessage("", EwiTypes.Info, 1);
			}
			// Send to dependent objects
			if (ChangeChannelMTDVector != null)
			{
				// Forwards the vector change with the original sender, unlike the state and mode
				// relays.
				ChangeChannelMTDVector(sender, args);
			}
		}

		/// <summary>
		/// Добавление строки в поле ввода Msg
		/// </summary>
		/// <param name="chanNum"></param>
		/// <param name="filepos"></param>
		/// <param name="file_index"></param>
		/// <param name="stack_level"></param>
		/// <param name="version"></param>
		/// <param name="data_len"></param>
		/// <param name="data"></param>
		private void ShowMsgString(int chanNum, System.UInt32 filepos,
								   byte file_index, byte stack_level, int version,
								   System.UInt32 data_len, byte[] data)
		{
			string resString = "";

			// Null data or a zero length leaves an empty string, which clears the program text.
			if (data != null && data_len > 0)
			{
				try
				{
					// One trailing zero byte is dropped before ASCII decoding: a length of 4 whose
					// last byte is 0 gives three characters.
					if (data[data_len - 1] == 0)
						data_len--;


					if (data_len > 0)
					{
						string data_string = System.Text.Encoding.ASCII.GetString(data, 0, (int)data_len);
						resString += data_string;
					}
				}

				catch (System.Exception _exc)
				{
					Logger.LogException(_exc);
				}
			}

			ProgramText = resString;

		}
		#endregion
		#region Внешний виджет

		/// <summary>
		/// Получение объекта внешнего виджета
		/// </summary>
		/// <param name="ScreenName">Имя экрана</param>
		/// <returns>Внешний виджет</returns>
		public BaseUserControl GetExternalScreenControl(string ScreenName)
		{
			// ---------   Чтение конфигурации внешних виджетов ------------------
			string controlsSrc = Application.StartupPath + @"\Settings\ExternalScreenControls.xml";

			// Reads StartupPath\Settings\ExternalScreenControls.xml and walks its
			// ExternalScreenControl elements in order.
			try
			{
				using (XmlTextReader reader = new XmlTextReader(controlsSrc))
				{
					reader.MoveToContent();
					bool res = reader.ReadToFollowing("ExternalScreenControl");
					while (res)
					{
						Type type = null;
						try
						{
							// Entries for other screen names are skipped before any assembly is
							// loaded.
							if (reader["ScreenName"] != ScreenName)
							{
								res = reader.ReadToNextSibling("ExternalScreenControl");
								continue;
							}
							// The Assembly attribute names both the file, as Assembly.dll in the
							// startup folder, and the namespace prefix of ClassName.
							string assemblyName = reader["Assembly"] + ".dll";
							type = Assembly.LoadFile(Path.Combine(Application.StartupPath, assemblyName)).GetType(reader["Assembly"] + "." + reader["ClassName"]);

						}
						catch (System.Exception _exc)
						{
							Logger.LogException(_exc);
							Singleton<global::EvvaVo.MessageLog>.Instance.AddError("Ошибка загрузки ExternalScreenControls");
						}
						// The first matching entry whose type resolves is instantiated; unresolved
						// matches are logged and the search goes on.
						if (type != null)
						{
							return (BaseUserControl)Activator.CreateInstance(type);
						}
						else
						{
							Singleton<global::EvvaVo.MessageLog>.Instance.AddError("Не найден тип");

							res = reader.ReadToNextSibling("ExternalScreenControl");
						}
					}
				}
			}
			catch (System.Exception _exc)
			{
				Logger.LogException(_exc);
				Trace.WriteLine("Ошибка загрузки ExternalScreenControls");
			}
			// Returns null when no entry matches, or when the file cannot be read.
			return null;
		}
		#endregion
		#region Загрузка стартовых экранов
		/// <summary>
		/// Загрузка конфигурации стартовых кнопок
		/// </summary>
		public void LoadStartButtons()
		{
			// --------------- Очистка данных ---------------
			Array.Clear(_StartFButtons, 0, _StartFButtons.Length);
			// Both slot arrays are cleared first, so buttons missing from the file stay null.
			Array.Clear(_StartSButtons, 0, _StartSButtons.Length);

			// ------ Проверка файла настроек ------
			string SettingsFile = Path.Combine(Application.StartupPath, Path.Combine("Settings", "startbuttons.xml"));

			// A missing file is created from the "startbuttons" resource; if it cannot be written,
			// an IOException leaves the method.
			if (!File.Exists(SettingsFile))		//Если файл не существует
			{
				//Дефолтный файл из ресурсов
				object settingsToCopy = Singleton<CommonResourceManager>.Instance.GetObject("startbuttons");

				try
				{
					if (!Directory.Exists(Path.GetDirectoryName(SettingsFile)))
						Directory.CreateDirectory(Path.GetDirectoryName(SettingsFile));

					using (FileStream resFileStream = new FileStream(SettingsFile, FileMode.Create))
					{
						using (StreamWriter resWriter = new StreamWriter(resFileStream))
						{
							//записываем XML в файл
							resWriter.Write(settingsToCopy);
						}
					}
				}
				catch (System.Exception _exc)
				{
					Logger.LogException(_exc);
					throw new System.IO.IOException("Нет доступа к файлу startbuttons.xml");
				}
			}
			//чтение файла настроек
			try
			{
				using (XmlTextReader reader = new XmlTextReader(SettingsFile))
				{
					reader.MoveToContent();
					bool res = reader.ReadToFollowing("StartButton");
					while (res)
					{
						string arguments = "";
						// Tracks whether the reader has already moved past this element, so the
						// loop end does not skip the next one.
						bool moved = false;

						string keyType = reader["KeyType"];
						if (!string.IsNullOrEmpty(keyType))
						{
							StartButton sb = null;
							// A missing Index attribute converts to 0; a non-numeric one throws,
							// and the outer catch then stops loading the rest of the file.
							int index = Convert.ToInt32(reader["Index"]);

							if (index >= 0)
							{
								//Проверка на корректность индекса кнопки
								if ((keyType == "F" && index >= _StartFButtons.Length) ||
									(keyType == "S" && index >= _StartSButtons.Length))
								{
									res = reader.ReadToNextSibling("StartButton");
									continue;
								}

								string actionType = reader["ActionType"];
								if (!string.IsNullOrEmpty(actionType))
								{
									string className;
									StartButtonActionType action;

									// ShowScreen takes ClassName, while RunApp and RunRemoteApp
									// take the App attribute; any other action skips the element.
									switch (actionType)
									{
										case "ShowScreen":
											action = StartButtonActionType.ShowScreen;
											className = reader["ClassName"];
											break;
										case "RunApp":
											action = StartButtonActionType.RunApp;
											className = reader["App"];
											break;
										case "RunRemoteApp":
											action = StartButtonActionType.RunRemoteApp;
											className = reader["App"];
											break;
										default:
											res = reader.ReadToNextSibling("StartButton");
											continue;
									}
									if (!string.IsNullOrEmpty(className))
									{

										string assemblyName = reader["Assembly"];
										// For ShowScreen, the assembly path defaults to
										// PCNCUserScreens.dll in the startup folder, and a given
										// name is resolved against that folder.
										if (action == StartButtonActionType.ShowScreen)
										{
											if (string.IsNullOrEmpty(assemblyName))
												assemblyName = Path.Combine(Application.StartupPath, "PCNCUserScreens.dll");
											else
												assemblyName = Path.Combine(Application.StartupPath, assemblyName);
										}

										string isP = reader["Persistent"];
										bool persistent = false;
										// An unparsable Persistent value leaves false.
										bool.TryParse(isP, out persistent);
										string text = reader["Text"];

										NcUserLevel levelToActivate = NcUserLevel.Operator;
										UInt32 userLevel = 0;

										// Without a numeric UserLevelToActivate the button needs
										// the Operator level.
										if (UInt32.TryParse(reader["UserLevelToActivate"], out userLevel))
										{
											levelToActivate = (NcUserLevel)userLevel;
										}

										if (reader.ReadToDescendant("Argument"))	//Если есть внутренние узлы - то параметры
										{
											while (res)
											{
												arguments += reader["Name"] + " ";
												if (reader["Type"] == "dynamic")
												{
													arguments += ConvertArgValue(reader["Value"]) + " ";
												}
												else
												{
													arguments += reader["Value"] + " ";
												}
												res = reader.ReadToNextSibling("Argument");
											}
											// After the arguments the reader jumps to the next
											// StartButton anywhere ahead, because it is inside the
											// button's children.
											res = reader.ReadToFollowing("StartButton");
										}
										else									//Если их нет, продолжаем дальше
										{
											res = reader.ReadToNextSibling("StartButton");
										}
										moved = true;

										sb = new StartButton(text, action, className, arguments, assemblyName, persistent, levelToActivate);

										if (keyType == "F")
											_StartFButtons[index] = sb;
										else if (keyType == "S")
											_StartSButtons[index] = sb;

										arguments = "";
										text = "";
									}
								}
							}
						}

						if (!moved)
							res = reader.ReadToNextSibling("StartButton");
					}
				}
			}
			catch (System.Exception _exc)
			{
				Logger.LogException(_exc);
				System.Diagnostics.Trace.WriteLine("Ошибка загрузки startbuttons.xml");
			}
		}

		/// <summary>
		/// Convert startup arg value
		/// </summary>
		string ConvertArgValue(string v)
		{
			if (v == "KERNELIP")
			{
				if (!SettingsContainer.MachineSettings.RemoteKernel)
					return "127.0.0.1";
				else
					return SettingsContainer.MachineSettings.NcIpAddress;
			}
			else
				return string.Empty;
		}

		/// <summary>
		/// Является ли экран постоянным
		/// </summary>
		/// <param name="screen">Экран</param>
		/// <returns>Флаг постоянного экрана</returns>
		public bool IsPersistentScreen(BaseUserScreen screen)
		{
			// Persistent is the cached instance itself, not any screen of its type.
			return _PersistentScreens.ContainsValue(screen);
		}

		/// <summary>
		/// Обработка нажатия конфигурируемой кнопки
		/// </summary>
		/// <param name="buttonIndex">Индекс кнопки</param>
		/// <param name="buttonType">Тип панели кнопки</param>
		public void ExecuteConfigurableButton(int buttonIndex, string buttonType)
		{
			// Any panel type other than F or S is ignored; an index past the array raises
			// IndexOutOfRangeException.
			StartButton btn;
			switch (buttonType)
			{
				case "F":
					btn = _StartFButtons[buttonIndex];
					break;
				case "S":
					btn = _StartSButtons[buttonIndex];
					break;
				default:
					return;
			}
			// An empty slot raises ArgumentOutOfRangeException.
			if (btn == null)
			{
				throw new ArgumentOutOfRangeException("Неправильный индекс стартовой кнопки");
			}

			switch (btn.ActionType)
			{
				case StartButtonActionType.ShowScreen:
					// The persistent flag picks cached or fresh creation; both are queued on the
					// main form, so the screen appears after this method returns.
					DlgNewPersistentScreen dlg;
					if (btn.Persistent)
						dlg = NewPersistentScreen;
					else
						dlg = NewStandardScreen;

					_MainForm.BeginInvoke(dlg, new object[] { btn.Type, true });
					break;
				case StartButtonActionType.RunApp:
					try
					{
						// Starts a local process with the configured file and arguments; a failure
						// is logged and reported with the app name.
						var process = new System.Diagnostics.Process();
						process.StartInfo.FileName = btn.StartName;
						process.StartInfo.Arguments = btn.Arguments;
						process.Start();
					}
					catch (Exception _exc)
					{
						Logger.LogException(_exc);
						PCNCMessageBox.Show("Не удалось запустить приложение " + btn.StartName);
					}
					break;
				case StartButtonActionType.RunRemoteApp:
					// The command line is sent to the NC to run, and a failure is shown with the
					// full command.
					if (_Server.NcFunctions.NcRunApp(btn.StartName + " " + btn.Arguments) != ErrorCodes.NoError)
					{
						PCNCMessageBox.Show("Cannot start remote app via command line:" + "\n" +
							btn.StartName + " " + btn.Arguments
							);
					}
					break;
				default:
					return;
			}
		}

		#endregion

		#region Локальный виджет встроенного ПО станка

		/// <summary>
		/// Делегат создания объекта пост. экрана в GUI потоке
		/// </summary>
		/// <param name="newScreen"></param>
		private delegate void ScreenDelegate(BaseUserScreen newScreen);
		#endregion

		/// <summary>
		/// Очистка постоянных экранов
		/// </summary>
		public void ClearPersistentScreens()
		{
			// DestroyControl runs on each screen's own thread through SafeInvoke, and then both
			// caches are emptied.
			foreach (KeyValuePair<Type, BaseUserScreen> screenEntry in _PersistentScreens)
			{
				BaseUserScreen screen = screenEntry.Value;
				TerminalUtilities.SafeInvoke(screen, screen.DestroyControl);
			}

			_PersistentScreens.Clear();

			foreach (KeyValuePair<string, BaseUserScreen> screenEntry in _namedPersistentScreens)
			{
				BaseUserScreen screen = screenEntry.Value;
				TerminalUtilities.SafeInvoke(screen, screen.DestroyControl);
			}

			_namedPersistentScreens.Clear();
		}

		/// <summary>
		/// Показ ошибки
		/// </summary>
		/// <param name="error">Некорректный результат</param>
		/// <param name="ex">Информация об ошибке</param>
		public void ShowError(string error, Exception ex)
		{
			// The log entry includes the exception message, while the dialog shows only the error
			// text.
			EvvaVo.Singleton<EvvaVo.MessageLog>.Instance.AddError(error + ": " + ex.Message);
			PCNCMessageBox.Show(error, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		/// <summary>
		/// Показ успешного сообщения
		/// </summary>
		/// <param name="msg">Сообщение</param>
		public void ShowSuccess(string msg)
		{
			PCNCMessageBox.Show(msg, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		public void ShowLogScreen()
		{
			// Refuses to open over a dialog; otherwise it loads LogScreen from PCNCUserScreens.dll
			// and shows it as a persistent screen.
			if (Singleton<ScreenManager>.Instance.ActiveScreen is BaseUserDialogScreen)
				return;

			Assembly assembly = Assembly.LoadFile(
				Path.Combine(Application.StartupPath, "PCNCUserScreens.dll"));

			NewPersistentScreen(assembly.GetType("PCNCUserScreens.LogScreen"));
		}
		public void ShowDriveDiagScreen()
		{
			// Same scheme as ShowLogScreen, for DriveDiagScreen.
			if (Singleton<ScreenManager>.Instance.ActiveScreen is BaseUserDialogScreen)
				return;

			Assembly assembly = Assembly.LoadFile(
				Path.Combine(Application.StartupPath, "PCNCUserScreens.dll"));

			NewPersistentScreen(assembly.GetType("PCNCUserScreens.DriveDiagScreen"));
		}

		public bool isVirtPanelShown
		{
			get
			{
				// True only when the form and control both exist and the form has a handle and is
				// visible.
				return _operationPanelForm != null && _operationPanelControl != null
					&& _operationPanelForm.IsHandleCreated && _operationPanelForm.Visible;
			}
		}


		public void PositionVirtPanel()
		{
			if (_MainForm != null && _operationPanelForm != null && _SettingsContainer != null)
			{
				// The offsets are used only by the Relative and Absolute modes. For example, a
				// main window at (100,50) with offset (10,20) in Relative mode puts the panel at
				// (110,70).
				int offsetX = _SettingsContainer.LayoutSettings.NcPanelPositionX;
				int offsetY = _SettingsContainer.LayoutSettings.NcPanelPositionY;
				Point mainPos = _MainForm.Location;

				switch (_SettingsContainer.LayoutSettings.NcPanelStartPosition)
				{
					case GarriToVirtPanelPositionType.Default:
						break;
					case GarriToVirtPanelPositionType.Relative:
						_operationPanelForm.Location = new Point(mainPos.X + offsetX, mainPos.Y + offsetY);
						break;
					case GarriToVirtPanelPositionType.Absolute_Screen:
						_operationPanelForm.Location = new Point(offsetX, offsetY);
						break;
					case GarriToVirtPanelPositionType.Absolute_Desktop:
						_operationPanelForm.DesktopLocation = new Point(offsetX, offsetY);
						break;
					case GarriToVirtPanelPositionType.TopLeft:
						// Edge modes align the panel to a side of the main window; TopLeft with
						// the main window at (100,50) and a 200-high panel gives (100,-150).
						_operationPanelForm.Location = new Point(mainPos.X, mainPos.Y - _operationPanelForm.Height);
						break;
					case GarriToVirtPanelPositionType.TopRight:
						_operationPanelForm.Location = new Point(mainPos.X + _MainForm.Width - _operationPanelForm.Width, mainPos.Y - _operationPanelForm.Height);
						break;
					case GarriToVirtPanelPositionType.BottomLeft:
						_operationPanelForm.Location = new Point(mainPos.X, mainPos.Y + _MainForm.Height);
						break;
					case GarriToVirtPanelPositionType.BottomRight:
						_operationPanelForm.Location = new Point(mainPos.X + _MainForm.Width - _operationPanelForm.Width, mainPos.Y + _MainForm.Height);
						break;
					case GarriToVirtPanelPositionType.LeftTop:
						_operationPanelForm.Location = new Point(mainPos.X - _operationPanelForm.Width, mainPos.Y);
						break;
					case GarriToVirtPanelPositionType.LeftBottom:
						_operationPanelForm.Location = new Point(mainPos.X - _operationPanelForm.Width, mainPos.Y + _MainForm.Height - _operationPanelForm.Height);
						break;
					case GarriToVirtPanelPositionType.RightTop:
						_operationPanelForm.Location = new Point(mainPos.X + _MainForm.Width, mainPos.Y);
						break;
					case GarriToVirtPanelPositionType.RightBottom:
						_operationPanelForm.Location = new Point(mainPos.X + _MainForm.Width, mainPos.Y + _MainForm.Height - _operationPanelForm.Height);
						break;
					default:
						break;
				}
			}
		}
		public void PositionMainWindow()
		{
			if (_MainForm != null && _TransparentForm != null && _DialogForm != null && _SettingsContainer != null)
			{
				// The main window, overlay and dialog forms all move to the same configured point;
				// Default leaves them where they are.
				GarriToMainWindowPositionType pos = _SettingsContainer.InterfaceSettings.Position;
				switch (pos)
				{
					case GarriToMainWindowPositionType.Absolute_Screen:
						Point newScreenPos = new Point(_SettingsContainer.InterfaceSettings.PositionX, _SettingsContainer.InterfaceSettings.PositionY);
						_MainForm.Location = newScreenPos;
						_TransparentForm.Location = newScreenPos;
						_DialogForm.Location = newScreenPos;
						break;
					case GarriToMainWindowPositionType.Absolute_Desktop:
						Point newDesktopPos = new Point(_SettingsContainer.InterfaceSettings.PositionX, _SettingsContainer.InterfaceSettings.PositionY);
						_MainForm.DesktopLocation = newDesktopPos;
						_TransparentForm.DesktopLocation = newDesktopPos;
						_DialogForm.DesktopLocation = newDesktopPos;
						break;
					case GarriToMainWindowPositionType.Default:
						break;
				}

				// An open virtual panel follows the main window's new position.
				if (_operationPanelForm != null)
				{
					PositionVirtPanel();
				}
			}
		}

		public void ShowVirtPanel(bool bShow)
		{
			// Show
			if (bShow)
			{
				// The control is built once and configured from the layout settings: a built-in
				// layout loads by its enum name, and UserFile loads the configured file path.
				if (_operationPanelControl == null)
				{
					_operationPanelControl = new GarriToOpPanelControl();
					_operationPanelControl.ScaleModifier = _SettingsContainer.LayoutSettings.NcPanelScale;
					_operationPanelControl.UseThemeColors = _SettingsContainer.LayoutSettings.NcPanelUseThemeColors;
					_operationPanelControl.BackColor = _SettingsContainer.InterfaceSettings.HeaderBackColor;
					if (_SettingsContainer.LayoutSettings.NcPanelLayout != GarriToVirtPanelLayout.UserFile)
					{
						string layoutName = _SettingsContainer.LayoutSettings.NcPanelLayout.ToString();
						if (string.IsNullOrEmpty(layoutName))
							layoutName = "PanelConfig_Micro";
						_operationPanelControl.LoadLocalConfig(layoutName);
					}
					else
					{
						_operationPanelControl.LoadFileConfig(_SettingsContainer.LayoutSettings.NcPanelLayoutFilePath);
					}
					// The control always follows the current server, including on later shows.
					_operationPanelControl.Client = _Server;
				}
				else
				{
					_operationPanelControl.Client = _Server;
				}

				// The form is created once; its FormClosed handler drops the form and disposes the
				// control, so a later show rebuilds both.
				if (_operationPanelForm == null)
				{
					_operationPanelForm = new GarriToOpPanelForm();
					if (_SettingsContainer.LayoutSettings.NcPanelFrameless)
						_operationPanelForm.FormBorderStyle = FormBorderStyle.None;
					_operationPanelForm.Draggable = _SettingsContainer.LayoutSettings.NcPanelDraggable;
					_operationPanelForm.OperationPanelControl = _operationPanelControl;
					_operationPanelForm.FormClosed += (s, ea) =>
					{
						_operationPanelForm = null;
						if (_operationPanelControl != null)
						{
							_operationPanelControl.Client = null;
							_operationPanelControl.Dispose();
							_operationPanelControl = null;
						}
					};
					// The panel is positioned when the form is first shown, once its size is
					// known.
					_operationPanelForm.Shown += (o, ea) => PositionVirtPanel();
				}
				_operationPanelForm.Show();
			}
			// Close
			else
			{
				// Hides and closes the window, then detaches the control from the server and
				// disposes it, so the next show starts fresh.
				if (_operationPanelForm != null)
				{
					_operationPanelForm.Hide();
					_operationPanelForm.Close();
					_operationPanelForm = null;
				}
				if (_operationPanelControl != null)
				{
					_operationPanelControl.Client = null;
					_operationPanelControl.Dispose();
					_operationPanelControl = null;
				}
			}
		}
    }
}
