using EvvaVo;
using PcNcTerminalCommon;
using System;
using System.Windows.Forms;

namespace PCNCUserScreens
{
    /// <summary>
    /// Экран состояния дискретных входов
    /// </summary>
    public partial class SensorsScreen : BaseUserScreen
    {
        #region Методы

        /// <summary>
        /// Конструктор
        /// </summary>
        public SensorsScreen()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Инициализация экрана
        /// </summary>
        /// <param name="server">Ссылка на сервер</param>
        /// <param name="activate">Флаг активации экрана</param>
        /// <returns>ErrorCodes.NoError - в случае успешной инициализации, != 0 - код ошибки</returns>
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            base.InitControl(server, activate);

            sensorsControl1.InitControl(server, activate);
            // Registering the control as a child lets the base class pass activation and
            // deactivation on to it.
            _ChildControls.Add(sensorsControl1);

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Загрузка параметров датчиков из XML
        /// </summary>
        public void LoadFromXml()
        {
            // The using block disposes the dialog. Cancelling leaves the current sensor settings
            // unchanged.
            using (var dlg = new OpenFileDialog())
            {
                // Only files with the .sens_xml extension are offered. The same filter is used
                // when saving.
                dlg.Filter = "Файлы настройки датчиков (*.sens_xml)|*.sens_xml";
                if (dlg.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                sensorsControl1.LoadFromXml(dlg.FileName);
            }
        }

        /// <summary>
        /// Сохранение параметров датчиков в XML
        /// </summary>
        public void SaveToXml()
        {
            using (var dlg = new SaveFileDialog())
            {
                dlg.Filter = "Файлы настройки датчиков (*.sens_xml)|*.sens_xml";
                if (dlg.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                sensorsControl1.SaveToXml(dlg.FileName);
            }
        }

        /// <summary>
        /// Обновление панелей F, M, S
        /// </summary>
        /// <param name="fPanel">Панель F</param>
        /// <param name="mPanel">Панель M</param>
        /// <param name="sPanel">Панель S</param>
        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            // Button indices 1-3 must match the cases in OnFPanelButtonClicked. The last button is
            // labelled here but handled nowhere in this screen's click handler.
            fPanel.Buttons[1].ButtonText = "Загрузить...";
            fPanel.Buttons[2].ButtonText = "Сохранить...";
            fPanel.Buttons[3].ButtonText = "Загрузить из ЧПУ";
            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";

            ButtonHelpers.FillStandartSButtons(sPanel, true, false);
        }

        /// <summary>
        /// Нажатие кнопки на панели F
        /// </summary>
        /// <param name="button">Нажатая кнопка</param>
        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            switch (button.Index)
            {
                case 1:
                    LoadFromXml();
                    break;
                case 2:
                    SaveToXml();
                    break;
                case 3:
                    // Reads the current values from the controller instead of a file.
                    sensorsControl1.UpdateValues();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Нажатие кнопки на панели S
        /// </summary>
        /// <param name="button">Нажатая кнопка</param>
        public override void OnSPanelButtonClicked(IPCNCButton button)
        {
            string data;
            // Only standard S buttons that produce key data are forwarded. Any other button is
            // ignored.
            if (ButtonHelpers.OnStandartSButtonClicked(button, out data))
            {
                sensorsControl1.SendKeysToControl(data);
            }
        }

        /// <summary>
        /// Показ экрана: применение текущих настроек интерфейса
        /// </summary>
        public override void OnShowUserScreen()
        {
            base.OnShowUserScreen();
            // Settings are reapplied on every show, so changes made while the screen was hidden
            // take effect.
            UpdateInterfaceSettings(Singleton<ScreenManager>.Instance.SettingsContainer.InterfaceSettings);
        }

        #endregion Методы
    }
}
