/*
 * Shows the hours counter in a screen filled by the hours control, and drives that control from
 * the terminal's button panels. InitControl must supply a server first: it attaches the server to
 * the control and stores it in _Server, which OnShowUserScreen and the reset path check before
 * doing anything. s-panel buttons become keystrokes sent to the control. The f-panel re-reads the
 * values, or resets the counter after confirmation. After either action the screen reloads the
 * control, refreshes itself and rebuilds the panels, in that order.
 */
using System;
using System.Windows.Forms;

using EvvaVo;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{
    public partial class HoursDataScreen : BaseUserScreen
    {
        public HoursDataScreen()
        {
            InitializeComponent();

            StandartLastButton = true;
            // Makes the hours control the screen's focus target; it is also the control that every
            // s-panel keystroke is sent to.
            _CatchFocusControl = hoursControl1;
        }

        /// <summary>
        /// Подключает сервер к контролу отработанных часов
        /// </summary>
        /// <param name="server">подключился или отключился сервер</param>
        /// <param name="activate">Если true - сервер подключился. Если false - отключился.</param>
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            // The base call runs even for a null server, and _Server is overwritten before the
            // check, so a null argument clears the stored server and makes OnShowUserScreen return
            // early afterwards.
            base.InitControl(server, activate);
            _Server = server;
            if (_Server == null) return ErrorCodes.BadArgs;
            hoursControl1.AttachServer(_Server);
            _ChildControls.Add(hoursControl1);
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Вызывается из родительского класса, для обновления содержимого s-Панели
        /// </summary>
        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);

            if (fPanel != null)
            {
                // Indices 0 and 1 match the two cases handled in OnFPanelButtonClicked; no other
                // f-buttons are labelled here.
                fPanel.Buttons[0].ButtonText = "Обновить";
                fPanel.Buttons[1].ButtonText = "Сбросить";
            }

            if (sPanel != null)
            {
                // Enables the seven standard s-keys whose presses OnSPanelButtonClicked turns into
                // keystrokes by button index.
                ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Up, true);
                ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Down, true);
                ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Left, true);
                ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Right, true);
                ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.PageUp, true);
                ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.PageDown, true);
                ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Enter, true);
            }
        }

        public override void OnSPanelButtonClicked(IPCNCButton button)
        {
            // Each index from 0 to 6 becomes one keystroke. The control is focused first because
            // SendKeys delivers input to the focused control. Any other index does nothing.
            switch (button.Index)
            {
                case 0:
                    hoursControl1.Focus(); SendKeys.Send("{PGUP}");
                    break;
                case 1:
                    hoursControl1.Focus(); SendKeys.Send("{UP}");
                    break;
                case 2:
                    hoursControl1.Focus(); SendKeys.Send("{LEFT}");
                    break;
                case 3:
                    hoursControl1.Focus(); SendKeys.Send("{RIGHT}");
                    break;
                case 4:
                    hoursControl1.Focus(); SendKeys.Send("{DOWN}");
                    break;
                case 5:
                    hoursControl1.Focus(); SendKeys.Send("{PGDN}");
                    break;
                case 6:
                    hoursControl1.Focus(); SendKeys.Send("{ENTER}");
                    break;
                default:
                    break;
            }
        }

        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            switch (button.Index)
            {
                case 0:
                    // Re-reads the counter values into the control, then redraws and rebuilds the
                    // panels.
                    hoursControl1.UpdateValues();
                    RefreshControl();
                    UpdatePanels();
                    break;
                case 1:
                    DialogResult dialogResult = PCNCMessageBox.Show("Вы уверены, что хотите сбросить показания отработанных часов?" +
                        "\nПосле сброса ядро СЧПУ будет перезапущено!", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    // Cancel leaves the counter untouched.
                    if (dialogResult == DialogResult.OK)
                    {
                        // After the reset, a soft restart of the NC core is requested only when a
                        // server with NC functions is connected; otherwise no restart is requested
                        // here.
                        hoursControl1.ResetHoursData();
                        RefreshControl();
                        UpdatePanels();
                        // Сброс счетчика отработанных часов происходит при выключении ядра, поэтому его нужно перезагрузить после сброса
                        if (_Server != null && _Server.NcFunctions != null && _Server.ConnectState == ConnectStates.Connected)
                            _Server.NcFunctions.NcExit(NcExitCodes.NcExit_SoftReset);
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Вызывается при выборе одного экранов в меню (типа .Show())
        /// </summary>
        public override void OnShowUserScreen()
        {
            // Nothing is loaded until InitControl has stored a server, nor while a dialog is
            // shown.
            if (_Server == null) return;
            if (_ScreenManager.DialogShowed) return;

            // Values are loaded before settings and refresh so the redraw shows current data;
            // panels are rebuilt last.
            hoursControl1.UpdateValues();
            UpdateInterfaceSettings(Singleton<ScreenManager>.Instance.SettingsContainer.InterfaceSettings);
            RefreshControl();

            UpdatePanels();
        }

        /// <summary>
        /// Вызывается перед закрытием экрана
        /// </summary>
        /// <returns></returns>
        public override bool OnBeforeExit()
        {
            // Closing is never blocked from this screen.
            return true;
        }

        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);

            hoursControl1.BackColor = interfaceSettings.ControlBackColor;
            // The control keeps the screen's font family but at a fixed 10 pt, not the settings'
            // control font; each call creates a new Font object.
            hoursControl1.Font = new System.Drawing.Font(this.Font.FontFamily, 10f);
        }

        public override void RefreshControl()
        {
            base.RefreshControl();
        }
    }
}
