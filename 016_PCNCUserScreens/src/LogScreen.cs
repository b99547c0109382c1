/*
 * Shows the message log in one of two modes, active messages or message history, and lets the F
 * panel switch the mode, set the message-type filter and save the shown list to CSV. UpdatePanels
 * derives every label, the checked filter button and the history-only S buttons from the log
 * control's current mode and filter. It reruns after each F button press and each selection change
 * in the log. A one-second timer rewrites the help line with the kernel's running time, taken from
 * the server connection.
 */
using System;
using EvvaVo;
using PcNcTerminalCommon;
using System.Collections.Generic;
using DravoTra;
using System.Windows.Forms;

namespace PCNCUserScreens
{
	/// <summary>
	/// Class LogScreen.
	/// </summary>
	public partial class LogScreen : BaseUserScreen
	{
		/// <summary>
		/// Конструктор
		/// </summary>
		public LogScreen()
		{
			InitializeComponent();
			// Focus requests for the screen are passed on to the log control.
			_CatchFocusControl = logControl1;
		}

		public override ErrorCodes InitControl(AbstractServer server, bool activate)
		{
			base.InitControl(server, activate);
			logControl1.InitControl(server, activate);

			// The log button is switched off on this screen.
			ShowLogButton = false;

			_ChildControls.Add(logControl1);

			// A change of selection in the log reruns UpdatePanels, so labels and enabled states
			// follow it.
			logControl1.LogSelectionChanged += logControl1_LogSelectionChanged;

			return ErrorCodes.NoError;
		}

		private void logControl1_LogSelectionChanged(object sender, EventArgs e)
		{
			UpdatePanels();
		}

		/// <summary>
		/// Обновление всех управляющих элементов на вызванном экране.
		/// </summary>
		/// <param name = "fPanel">The f panel.</param>
		/// <param name = "mPanel">The m panel.</param>
		/// <param name = "sPanel">The s panel.</param>
		public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
		{
			base.UpdatePanels(fPanel, mPanel, sPanel);

			// Button 0 shows the name of the mode a press switches to, not the current one.
			fPanel.Buttons[0].ButtonText = logControl1.LogMode == MessageLogs.ActiveMessages ? "Журнал сообщений" :
				"Активные сообщения";
			// Only the developer user level sees a label on button 1; for other levels it is
			// blank, and its click handler checks the level again.
			if (Singleton<ConnectionManager>.Instance.userManager.CurrentLevel != NcUserLevel.NcDeveloper)
				fPanel.Buttons[1].ButtonText = "";
			else
				fPanel.Buttons[1].ButtonText = "Отладочные сообщения";
			fPanel.Buttons[2].ButtonText = "Сохранить...";
			fPanel.Buttons[3].ButtonText = "Все";
			fPanel.Buttons[4].ButtonText = "Ошибки";
			fPanel.Buttons[5].ButtonText = "Предупрежд.";
			fPanel.Buttons[6].ButtonText = "Сообщения";
			fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Выход";

			// Maps the active filter to the button that shows as checked: All→3, DevInfo→1,
			// Error→4, Warning→5, Info→6. A value not listed leaves the default 3.
			int ind = 3;
			switch (logControl1.EwiTypeFilter)
			{
				case LogControl.EwiFilter.All:
					ind = 3;
					break;
				case LogControl.EwiFilter.DevInfo:
					ind = 1;
					break;
				case LogControl.EwiFilter.Error:
					ind = 4;
					break;
				case LogControl.EwiFilter.Info:
					ind = 6;
					break;
				case LogControl.EwiFilter.Warning:
					ind = 5;
					break;
			}
			fPanel.Buttons[ind].Checked = true;
			ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Up, true);
			ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Down, true);
			// S buttons 2, 6 and 7 are relabelled only in history mode, and their click handlers
			// check the same mode. Clear is enabled only when the shared MessageLog history holds
			// at least one message.
			if (logControl1.LogMode == MessageLogs.MessageHistory)
			{
				sPanel.Buttons[2].ButtonText = "Очистить журнал";
				sPanel.Buttons[2].ButtonEnabled = Singleton<MessageLog>.Instance.MessageList.Count != 0;
				sPanel.Buttons[6].ButtonText = "Фильтр по номерам...";
				sPanel.Buttons[7].ButtonText = logControl1.UseFilter ? "Выключить фильтр" : "Включить фильтр";
			}
			ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.PageUp, true);
			ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Enter, true);
		}

		/// <summary>
		/// Определение действия при нажатии на кнопку.
		/// Каждый вызываемый экран должен переопределить этот метод
		/// </summary>
		/// <param name="button">Нажатая кнопка</param>
		public override void OnFPanelButtonClicked (IPCNCButton button)
		{
			switch (button.Index)
			{
				case 0: //Режим отображения
					// Toggles between MessageHistory and ActiveMessages; the UpdatePanels call at
					// the end of the method then relabels button 0.
					logControl1.LogMode = logControl1.LogMode == MessageLogs.MessageHistory ? MessageLogs.ActiveMessages :
						MessageLogs.MessageHistory;
					break;
				case 1: //Отображение отладочных сообщений
					if (Singleton<ConnectionManager>.Instance.userManager.CurrentLevel == NcUserLevel.NcDeveloper)
						logControl1.EwiTypeFilter = logControl1.EwiTypeFilter = LogControl.EwiFilter.DevInfo;
					break;
				case 2:
					SaveFileDialog dialog = new SaveFileDialog();
					dialog.Filter = "Файлы csv (*.csv)|*.csv";
					// The default CSV name and the list that is written both follow the current
					// mode.
					dialog.FileName =
						logControl1.LogMode == MessageLogs.ActiveMessages ? "Активные сообщения.csv" : "Журнал сообщений.csv";
					if (dialog.ShowDialog() == DialogResult.OK)
					{
						List<AbstractEWI> list = logControl1.LogMode == MessageLogs.ActiveMessages
						                         	? Singleton<MessageLog>.Instance.ActiveMessagesList
						                         	: Singleton<MessageLog>.Instance.MessageList;
						foreach (AbstractEWI ewi in list)
						{
							// For each message not marked Cached, the server's EWI handler is
							// asked for its description before the list is written. The out values
							// are not used here.
							if (!ewi.Cached)
							{
								string msg;
								string hint;
								ErrorHint emtFlag;
								_Server.EwiHandler.GetEwiDescription(ewi, out msg, out hint, out emtFlag);
							}
						}
						PcNcSaveCsv.SaveCsv(list, dialog.FileName);
					}
					break;
				case 3:
					logControl1.EwiTypeFilter = logControl1.EwiTypeFilter = LogControl.EwiFilter.All;
					break;
				case 4:
					logControl1.EwiTypeFilter = logControl1.EwiTypeFilter = LogControl.EwiFilter.Error;
					break;
				case 5:
					logControl1.EwiTypeFilter = logControl1.EwiTypeFilter = LogControl.EwiFilter.Warning;
					break;
				case 6:
					logControl1.EwiTypeFilter = logControl1.EwiTypeFilter = LogControl.EwiFilter.Info;
					break;
			}

			UpdatePanels();
		}

		/// <summary>
		/// Определение действия при нажатии на кнопку.
		/// Каждый вызываемый экран должен переопределить этот метод
		/// </summary>
		/// <param name = "button">Нажатая кнопка</param>
		public override void OnSPanelButtonClicked(IPCNCButton button)
		{
			switch (button.Index)
			{
				case 2:
					if (logControl1.LogMode == MessageLogs.MessageHistory)
						logControl1.ClearLogMessagesIfLogActive();
					// Handled buttons return directly, so they never reach the standard S-button
					// handling in the default case.
					return;
				case 6:
					if (logControl1.LogMode == MessageLogs.MessageHistory)
						ShowFilterDialog();
					return;
				case 7: //включить/выключить фильтр
					if (logControl1.LogMode == MessageLogs.MessageHistory)
					{
						logControl1.UseFilter = !logControl1.UseFilter;
						UpdatePanels();
					}
					return;
				default:
					String buttonText;
					if (ButtonHelpers.OnStandartSButtonClicked(button, out buttonText))
					{
						// An empty key string is not sent to the control.
						if (buttonText != "")
							logControl1.SendKeysToControl(buttonText);
					}
					break;
			}
		}

		/// <summary>
		/// Показать диалоговое окно фильтра
		/// </summary>
		private void ShowFilterDialog()
		{
			// The dialog gets this screen as its argument and is initialised with the same server
			// before it is shown.
			LogFilterDialogScreen dialog = new LogFilterDialogScreen(this);
			dialog.InitControl(_Server, true);
			dialog.Show();
		}


		public override void OnShowUserScreen()
		{
			// Shows the running time as soon as the screen appears, without waiting for the first
			// timer tick, and binds the shared MessageLog to the control.
			ShowNcTime();
			logControl1.MessageLog = EvvaVo.Singleton<MessageLog>.Instance;
		}

		public override void OnActivateUserScreen(bool bActivating)
		{
			// When the screen is activated, SuspendReceiveData is called on the control; when it
			// is deactivated, FreezeReceiveData is called.
			if (bActivating)
				logControl1.SuspendReceiveData();
			else
				logControl1.FreezeReceiveData();
		}

		/// <summary>
		/// The timer is created enabled with a 1000 ms interval, so the help line is refreshed once
		/// a second.
		/// </summary>
		private void timerSeconds_Tick(object sender, EventArgs e)
		{
			ShowNcTime();
		}

		/// <summary>
		/// показать в строке помощи время работы ядра
		/// </summary>
		private void ShowNcTime()
		{
			String text = "";
			// Without a server, a live connection or NcFunctions, no time is queried and the help
			// line reports that there is no connection.
			if (_Server == null || _Server.ConnectState != ConnectStates.Connected || _Server.NcFunctions==null)
				text = "Нет соединения";
			else
			{
				DateTime dt;
				if (_Server.NcFunctions.GetNcTime(out dt) != ErrorCodes.NoError)
					text = "Ошибка получения NcTime";
				else
				{
					// Running time is the NC clock minus the recorded start: for example, a start
					// at 10:00 and an NC time of 12:30 give 2:30, which TimeHelper.GetTimeString
					// formats.
					TimeSpan t = dt - _Server.NcStartDateTime;
					text = "Время работы ядра: " + TimeHelper.GetTimeString(t);
				}
			}
			HelpText = text;
		}

        /// <summary>
        /// Использование фильтра
        /// </summary>
        public bool UseFilter
        {
            get
            {
                // Both properties pass straight through to the log control; the screen keeps no
                // copy of the filter state.
                return logControl1.UseFilter;
            }
            set
            {
                logControl1.UseFilter = value;
            }
        }

        /// <summary>
        /// Список фильтруемых номеров сообщений
        /// </summary>
        public List<int> FilterValues
        {
            get
            {
                return logControl1.FilterValues;
            }
            set
            {
                logControl1.FilterValues = value;
            }
        }
    }
}
