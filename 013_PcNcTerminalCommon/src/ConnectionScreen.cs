using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace PcNcTerminalCommon
{
    /// <summary>
    /// Экран, показываемый без соединения с ядром СЧПУ: состояние соединения, повторное
    /// соединение и настройки соединения. С установкой соединения ScreenManager уходит
    /// с этого экрана на стартовый.
    /// </summary>
    public class ConnectionScreen : BaseUserScreen
    {
        private readonly Label _StateLabel = new Label();

        public ConnectionScreen()
        {
            _StateLabel.Dock = DockStyle.Fill;
            _StateLabel.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(_StateLabel);
            _AlwaysRefresh = true;
            ShowLogButton = false;
            HelpText = "Нет соединения с ядром СЧПУ";
        }

        protected override void OnRefresh()
        {
            ConnectStates state = Singleton<ConnectionManager>.Instance.ConnectState;
            MachineSettings ms = Singleton<SettingsContainer>.Instance.MachineSettings;
            // With a local kernel the loopback address is shown instead of NcIpAddress.
            string text = "Соединение с ядром СЧПУ (" + (ms.RemoteKernel ? ms.NcIpAddress : "127.0.0.1") + "): " + GetDescription(state);
            // Assigning only when the text changed avoids redrawing the label on every refresh.
            if (_StateLabel.Text != text)
                _StateLabel.Text = text;
        }

        private static string GetDescription(ConnectStates state)
        {
            // GetField looks the member up by name. The state must be a named member of
            // ConnectStates, or this returns null and the chained call throws.
            var attrs = (DescriptionAttribute[])typeof(ConnectStates).GetField(state.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            // Members without a Description attribute show their identifier.
            return attrs.Length > 0 ? attrs[0].Description : state.ToString();
        }

        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);
            // Button indices 0 and 1 must match the cases in OnFPanelButtonClicked.
            fPanel.Buttons[0].ButtonText = "Соединить";
            fPanel.Buttons[1].ButtonText = "Настройки";
        }

        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            switch (button.Index)
            {
                case 0:
                    Singleton<ConnectionManager>.Instance.AutoReconnect = true;
                    Singleton<ConnectionManager>.Instance.Connect();
                    break;
                case 1:
                    _ScreenManager.NewScreen(new SettingsScreen(true));
                    break;
            }
        }

        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);
            // HeaderFont may be null, in which case ControlFont is used.
            _StateLabel.Font = HeaderFont ?? ControlFont;
        }
    }
}
