using System.Windows.Forms;
using EvvaVo;

namespace PcNcTerminalCommon
{
    /// <summary>
    /// Экран настроек терминала: настройки интерфейса, стойки и компоновки в PropertyGrid.
    /// С OnlyConnectSettings показываются только настройки стойки (соединение с ядром).
    /// Изменения вступают в силу и записываются в файлы кнопкой "Сохранить".
    /// </summary>
    public class SettingsScreen : BaseUserScreen
    {
        private readonly PropertyGrid _PropertyGrid = new PropertyGrid();
        private readonly bool _OnlyConnectSettings;

        public SettingsScreen() : this(false)
        {
        }

        public SettingsScreen(bool onlyConnectSettings)
        {
            _OnlyConnectSettings = onlyConnectSettings;
            _PropertyGrid.Dock = DockStyle.Fill;
            _PropertyGrid.ToolbarVisible = false;
            Controls.Add(_PropertyGrid);
            _CatchFocusControl = _PropertyGrid;
            ShowLogButton = false;
            HelpText = "Настройки терминала";
        }

        /// <summary>
        /// Экран открыт только для настроек соединения
        /// </summary>
        public bool OnlyConnectSettings
        {
            get { return _OnlyConnectSettings; }
        }

        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            // Each InitControl reopens the machine settings. They are the only group shown in both
            // modes.
            _PropertyGrid.SelectedObject = Singleton<SettingsContainer>.Instance.MachineSettings;
            return base.InitControl(server, activate);
        }

        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);
            // Buttons 1-3 are labelled only in full mode. Their indexes match the cases in
            // OnFPanelButtonClicked, so the panel needs at least four buttons.
            fPanel.Buttons[0].ButtonText = "Сохранить";
            if (!_OnlyConnectSettings)
            {
                fPanel.Buttons[1].ButtonText = "Стойка";
                fPanel.Buttons[2].ButtonText = "Интерфейс";
                fPanel.Buttons[3].ButtonText = "Компоновка";
            }
        }

        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            SettingsContainer settings = Singleton<SettingsContainer>.Instance;
            switch (button.Index)
            {
                case 0:
                    // Save() сам сообщает об ошибке записи
                    if (settings.MachineSettings.Save() && settings.InterfaceSettings.Save() && settings.LayoutSettings.Save())
                        settings.FireSettingsChanged();
                    break;
                case 1:
                    // Machine settings are allowed in both modes, so no mode check is needed.
                    _PropertyGrid.SelectedObject = settings.MachineSettings;
                    break;
                case 2:
                    // Unlabelled buttons still deliver clicks, so the mode is checked here as
                    // well.
                    if (!_OnlyConnectSettings)
                        _PropertyGrid.SelectedObject = settings.InterfaceSettings;
                    break;
                case 3:
                    if (!_OnlyConnectSettings)
                        _PropertyGrid.SelectedObject = settings.LayoutSettings;
                    break;
            }
        }

        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);
            _PropertyGrid.ViewBackColor = interfaceSettings.ControlBackColor;
            _PropertyGrid.ViewForeColor = interfaceSettings.ControlForeColor;
            // A null font keeps the current grid font.
            if (interfaceSettings.PropertyGridFont != null)
                _PropertyGrid.Font = interfaceSettings.PropertyGridFont;
        }
    }
}
