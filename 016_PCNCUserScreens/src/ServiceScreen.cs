/*
 * Service menu screen with two F-panel levels, a main menu and a diagnostics submenu, whose
 * buttons open other screens. The S panel handles login, logout, password change, UPS status and
 * toggling the connection manager's Active flag. UpdatePanels redraws captions and enabled states
 * from three inputs: the current menu level, the user level held by the connection manager's user
 * manager, and the UPS flag captured in InitControl. F clicks either call ChangeMode to open a
 * screen, or switch _currentMenuLevel and ask the screen manager to redraw. S clicks go through
 * UserManagerHandler, and the panels are refreshed afterwards.
 */
namespace PCNCUserScreens {
	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using System.ComponentModel;
	using EvvaVo;
	using PcNcTerminalCommon;
	#region ServiceScreen
	public class ServiceScreen : BaseUserScreen {
		// если департамент работает на ИБП в начале сеанса, то пункт UPS->Состояние ИБП должен всегда быть дающупен для просмотра !!!
		private bool bUPSInUseAtStart;

		/// <summary>
		/// The first four values equal main-menu button indexes, so OnFPanelButtonClicked compares
		/// button indexes against casts of them. ChangeMode throws for LOGIN, LOGOUT, CHANPSWD and
		/// BACK.
		/// </summary>
		public enum ServiceModes {
			CHANNEL = 0,
			MACHPARAM = 1,
			LOG = 2,
			SETTINGS = 3,
			PLCLOG = 4,
			DRIVEDIAGNOSTICS = 5,
			PLCDIAGNOSTICS = 6,
			VARIABLES = 7,
			LOGIN = 8,
			LOGOUT = 9,
			CHANPSWD = 10,
			BACK = 11
		}
		public enum ServiceScreenMenuLevel {
			MainMenu = 0,
			Diagnostics = 1
		}
		/// <summary>
		/// Selects the caption set in UpdatePanels and the click mapping in OnFPanelButtonClicked.
		/// </summary>
		private ServiceScreenMenuLevel _currentMenuLevel;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Result of the most recent password dialog.
		/// </summary>
		private DialogResult res;

		public ServiceScreen() {
			InitializeComponent();
			this.BackgroundImage = (Image)Singleton<CommonResourceManager>.Instance.GetObject("garrito");
			bUPSInUseAtStart = false;
			ShowLogButton = false;
			_currentMenuLevel = ServiceScreenMenuLevel.MainMenu;
		}

		public override ErrorCodes InitControl(AbstractServer server, bool activate) {
			var errCode = base.InitControl(server, activate);
			// A null server or a zero UPS flag gives false; any nonzero value gives true.
			if(server == null || server.MachParams._NcMachParam_t.HardwareMachParam.bool_use_UPS == 0) {
				bUPSInUseAtStart = false;
			}
			else {
				bUPSInUseAtStart = true;
			}
			return errCode;
		}

		public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel) {
			base.UpdatePanels(fPanel, mPanel, sPanel);
			HelpText = "Текущий уровень пользователя: " + Singleton<ConnectionManager>.Instance.userManager.GetMaskForCurLevel();

			if(_currentMenuLevel == ServiceScreenMenuLevel.MainMenu) {
				fPanel.Buttons[0].ButtonText = "Выбор активного канала";
				fPanel.Buttons[1].ButtonText = "Маш. параметры";
				// Machine parameters stay enabled only for levels ordered at or below
				// MachineDeveloper in NcUserLevel.
				if(Singleton<ConnectionManager>.Instance.userManager.CurrentLevel > NcUserLevel.MachineDeveloper) {
					fPanel.Buttons[1].ButtonEnabled = false;
				}
				else {
					fPanel.Buttons[1].ButtonEnabled = true;
				}
				fPanel.Buttons[2].ButtonText = "Лог";
				fPanel.Buttons[3].ButtonText = "Настройки терминала";
				fPanel.Buttons[4].ButtonText = "Диагностика";
				fPanel.Buttons[5].ButtonText = "Обновление ядра...";
				fPanel.Buttons[6].ButtonText = "Управление настройками";
				//стрелку назад закидываем на последнюю кнопку
				fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Выход";
				// The main level keeps the standard last button. The diagnostics level turns it
				// off, and OnFPanelButtonClicked itself returns to the main menu on that button.
				StandartLastButton = true;
			}
			else if(_currentMenuLevel == ServiceScreenMenuLevel.Diagnostics) {
				fPanel.Buttons[0].ButtonText = "Диагностика приводов";
				fPanel.Buttons[1].ButtonText = "Диагностика ПЛК";
				fPanel.Buttons[2].ButtonText = "Сообщения ПЛК";
				fPanel.Buttons[3].ButtonText = "Переменные станка";
				fPanel.Buttons[4].ButtonText = "Информация о моточасах";
				//стрелку назад закидываем на последнюю кнопку
				fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";
				StandartLastButton = false;
			}

			sPanel.Buttons[0].ButtonText = "Ввод пароля";
			sPanel.Buttons[1].ButtonText = "Сброс пароля";
			sPanel.Buttons[2].ButtonText = "Смена пароля";
			sPanel.Buttons[4].ButtonText = "Состояние ИБП...";
			sPanel.Buttons[4].ButtonEnabled = bUPSInUseAtStart; // делаем кнопку с ИБП доступной только в том случае, если в начале работы использовался ИБП
			// Button 3 is enabled only for levels ordered at or below Spectator;
			// UserManagerHandler does nothing for it.
			if(Singleton<ConnectionManager>.Instance.userManager.CurrentLevel > NcUserLevel.Spectator) {
				sPanel.Buttons[3].ButtonEnabled = false;
			}
			else {
				sPanel.Buttons[3].ButtonEnabled = true;
			}

			// At the NcDeveloper level, logout and password change are both disabled.
			if(Singleton<ConnectionManager>.Instance.userManager.CurrentLevel == NcUserLevel.NcDeveloper) {
				sPanel.Buttons[1].ButtonEnabled = sPanel.Buttons[2].ButtonEnabled = false;
			}
			else {
				sPanel.Buttons[1].ButtonEnabled = sPanel.Buttons[2].ButtonEnabled = true;
			}

			sPanel.Buttons[7].ButtonText = "Деактивация";
		}

		public override void OnSPanelButtonClicked(IPCNCButton button) {
			// Button 7 flips the connection manager's Active flag; every other button goes to
			// UserManagerHandler. Either way the panels are redrawn.
			if(button.Index == 7) {
				Singleton<ConnectionManager>.Instance.Active = !Singleton<ConnectionManager>.Instance.Active;
			}
			else {
				UserManagerHandler(button.Index);
			}
			base.UpdatePanels();
		}

		public override void OnFPanelButtonClicked(IPCNCButton button) {
			// The singleton redraws panels after a level change, while _ScreenManager opens the
			// target screens.
			ScreenManager sm = Singleton<ScreenManager>.Instance;
			if(_currentMenuLevel == ServiceScreenMenuLevel.MainMenu) {
				switch(button.Index) {
					case (int)ServiceModes.CHANNEL: {
						ChangeMode(ServiceModes.CHANNEL);
						break;
					}
					case (int)ServiceModes.MACHPARAM: {
						ChangeMode(ServiceModes.MACHPARAM);
						break;
					}
					case (int)ServiceModes.LOG: {
						ChangeMode(ServiceModes.LOG);
						break;
					}
					case (int)ServiceModes.SETTINGS: {
						ChangeMode(ServiceModes.SETTINGS);
						break;
					}
					case 4: {
						_currentMenuLevel = ServiceScreenMenuLevel.Diagnostics;
						sm.UpdatePanels();
						break;
					}
					case 5: { // Обновление ядра
						// The firmware update screen is shown as a non-modal form, outside the
						// screen manager.
						var scr = new UpdateFirmwareScreen();
						scr.Show();
						break;
					}
					case 6: { // Управление настройками
						_ScreenManager.NewPersistentScreen(Type.GetType("PCNCUserScreens.BatchSettingsScreen"), true);
						break;
					}
				}

			}
			else if(_currentMenuLevel == ServiceScreenMenuLevel.Diagnostics) {
				switch(button.Index) {
					case 0: {
						ChangeMode(ServiceModes.DRIVEDIAGNOSTICS);
						break;
					}
					case 1: {
						ChangeMode(ServiceModes.PLCDIAGNOSTICS);
						break;
					}
					case 2: {
						ChangeMode(ServiceModes.PLCLOG);
						break;
					}
					case 3: {
						ChangeMode(ServiceModes.VARIABLES);
						break;
					}
					case 4: {
						_ScreenManager.NewPersistentScreen(Type.GetType("PCNCUserScreens.HoursDataScreen"), true);
						break;
					}
					case 5: {
						_currentMenuLevel = ServiceScreenMenuLevel.Diagnostics;
						sm.UpdatePanels();
						break;
					}
				}
				// Any panel length works. With eight buttons, index 7 returns to the main menu.
				if(button.Index == button.ParentPanel.Buttons.Length - 1) {
					_currentMenuLevel = ServiceScreenMenuLevel.MainMenu;
					sm.UpdatePanels();
				}
			}
		}

		/// <summary>
		/// Most modes open a persistent screen resolved by type name. SETTINGS builds a new
		/// SettingsScreen on each call.
		/// </summary>
		public void ChangeMode(ServiceModes mode) {
			var sm = Singleton<ScreenManager>.Instance;
			switch(mode) {
				case ServiceModes.CHANNEL: {
					_ScreenManager.NewPersistentScreen(Type.GetType("PCNCUserScreens.ChannelSelectScreen"), true);
					break;
				}
				case ServiceModes.MACHPARAM: {
					_ScreenManager.NewPersistentScreen(Type.GetType("PCNCUserScreens.MachParamScreen"), true);
					break;
				}
				case ServiceModes.LOG: {
					_ScreenManager.NewPersistentScreen(Type.GetType("PCNCUserScreens.LogScreen"), true);
					break;
				}
				case ServiceModes.SETTINGS: {
					_ScreenManager.NewScreen(new SettingsScreen());
					break;
				}
				case ServiceModes.DRIVEDIAGNOSTICS: {
					_ScreenManager.NewPersistentScreen(Type.GetType("PCNCUserScreens.DriveDiagScreen"), true);
					break;
				}
				case ServiceModes.PLCLOG: {
					_ScreenManager.NewPersistentScreen(Type.GetType("PCNCUserScreens.PlcDiagnocticsViews.PlcDiagnostics_Messages"), true);
					break;
				}
				case ServiceModes.PLCDIAGNOSTICS: {
					_ScreenManager.NewPersistentScreen(Type.GetType("PCNCUserScreens.PlcDiagnosticsScreen"), true);
					break;
				}
				case ServiceModes.VARIABLES: {
					_ScreenManager.NewPersistentScreen(Type.GetType("PCNCUserScreens.VariablesScreen"), true);
					break;
				}
				default: {
					// Reached by LOGIN, LOGOUT, CHANPSWD, BACK and any value outside the enum.
					throw new ArgumentOutOfRangeException("mode");
				}
			}
		}

		/// <summary>
		/// Index is the S-panel button index; each branch reports the resulting user level through
		/// HelpText.
		/// </summary>
		public void UserManagerHandler(int Index) {
			switch(Index) {
				case 0: { //логин
					// вызываем форму ввода пароля
					var uScrn = new UMPasswordValueScreen();
					// Modal password dialog; the password is used only on OK, and the dialog is
					// closed in every case.
					res = uScrn.ShowDialog();
					if(res == DialogResult.OK) {
						if(!Singleton<ConnectionManager>.Instance.userManager.Login(uScrn.PassValue)) {
							HelpText = "Пароль не принят. Текущий уровень пользователя: " + Singleton<ConnectionManager>.Instance.userManager.GetMaskForCurLevel();
						}
						else {
							HelpText = "Текущий уровень пользователя: " + Singleton<ConnectionManager>.Instance.userManager.GetMaskForCurLevel();
						}
					}
					uScrn.Close();
					break;
				}
				case 1: { //логаут
					Singleton<ConnectionManager>.Instance.userManager.Logout();
					HelpText = "Текущий уровень пользователя: " + Singleton<ConnectionManager>.Instance.userManager.GetMaskForCurLevel();
					break;
				}
				case 2: { //смена пароля для текущего уровня
					// вызываем форму ввода пароля
					var uScrn = new UMPasswordValueScreen();
					res = uScrn.ShowDialog();
					if(res == DialogResult.OK) {
						// Sets the new password for the level that is current at the moment of the
						// call.
						if(!Singleton<ConnectionManager>.Instance.userManager.SetPasswordForUserLevel(Singleton<ConnectionManager>.Instance.userManager.CurrentLevel, uScrn.PassValue)) {
							HelpText = "Пароль не принят. Изменения не приняты. Текущий уровень пользователя: " + Singleton<ConnectionManager>.Instance.userManager.GetMaskForCurLevel();
						}
						else {
							HelpText = "Изменения приняты. Текущий уровень пользователя: " + Singleton<ConnectionManager>.Instance.userManager.GetMaskForCurLevel();
						}
					}
					uScrn.Close();
					break;
				}
				case 3: {
					break;
				}
				case 4: { //Нажали на "Состояние ИБП"
					// The UPS state screen is non-modal, so this returns at once.
					var uScrn = new UPSStateScreen();
					uScrn.Show();
					break;
				}
			}
		}

		#region <Component Designer generated code>
		/// <summary> 
		/// Освободить все используемые ресурсы.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Требуемый метод для поддержки конструктора - не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent() {
			// 
			// ServiceScreen
			// 
			this.SuspendLayout();
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.White;
			this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.ControlBackColor = System.Drawing.Color.White;
			this.DoubleBuffered = true;
			this.Name = "ServiceScreen";
			this.Size = new System.Drawing.Size(892, 561);
			this.ResumeLayout(false);

		}
		#endregion
	}
	#endregion
}
