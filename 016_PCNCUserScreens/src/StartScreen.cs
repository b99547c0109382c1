using System;
using System.ComponentModel;
using System.Windows.Forms;
using PcNcCommClient;
using EvvaVo;
using DravoTra;
using GraphPlotter;
using PcNcTerminalCommon;
using VoxelModeling;
using System.Drawing;

namespace PCNCUserScreens
{
    /// <summary>
    /// Главный экран работы пульта.
    /// </summary>
    public class StartScreen : BaseMainScreen
    {
        #region Конструктор

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        public StartScreen()
        {
            // Вызов метода для инициализации компонентов, который выполнен в дизайнере.
            InitializeComponent();
            // The background image is loaded by resource key after InitializeComponent, and the
            // designer sets its layout to Zoom.
            BackgroundImage = (Image)CommonResourceManager.Instance.GetObject("garrito");
        }
        #endregion

        #region Основные методы

        /// <summary>
        /// Обновить всю информацию на панелях, связанную с текущим режимом и текущим окном.
        /// </summary>
        /// <param name="fPanel">Панель с кнопками F.</param>
        /// <param name="mPanel">Панель с кнопками M.</param>
        /// <param name="sPanel">Панель с кнопками S.</param>
        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            // The base sets the common panel state first, so the loops below only override the
            // buttons that have a configured entry.
            base.UpdatePanels(fPanel, mPanel, sPanel);
            if (fPanel != null)
            {
                // A configured entry at index i drives panel button i, so StartFButtons.Count must
                // not exceed the number of panel buttons.
                for (int i = 0; i < _ScreenManager.StartFButtons.Count; i++)
                {
                    // A null entry leaves that button as the base call set it.
                    if (_ScreenManager.StartFButtons[i] != null)
                    {
                        fPanel.Buttons[i].ButtonText = _ScreenManager.StartFButtons[i].Text;
                        // Without a user manager the enabled state is not touched.
                        if (ConnectionManager.Instance.userManager != null)
                        {
                            // A lower CurrentLevel means more access. With a required level of 2,
                            // a user at level 1 or 2 gets the button enabled and a user at level 3
                            // does not.
                            fPanel.Buttons[i].ButtonEnabled = (ConnectionManager.Instance.userManager.CurrentLevel <= _ScreenManager.StartFButtons[i].UserLevelForActivate);                           
                        }
                    }
                }
                // This is written after the loop, so the last F button always reads "Выход", even
                // when a configured entry uses that slot.
                fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Выход";
            }

            if (sPanel != null)
            {
                // The same rules as the F loop apply: the index matches the panel button, and null
                // entries are skipped.
                for (int i = 0; i < _ScreenManager.StartSButtons.Count; i++)
                {
                    if (_ScreenManager.StartSButtons[i] != null)
                    {
                        sPanel.Buttons[i].ButtonText = _ScreenManager.StartSButtons[i].Text;
                        if (ConnectionManager.Instance.userManager != null)
                        {
                            sPanel.Buttons[i].ButtonEnabled = (ConnectionManager.Instance.userManager.CurrentLevel <= _ScreenManager.StartSButtons[i].UserLevelForActivate);                       
                        }
                    }
                }


                // S button 7 is kept for the virtual panel toggle. It is written after the loop,
                // so it overrides any configured text at index 7.
                if (_ScreenManager.isVirtPanelShown)
                {
                    sPanel.Buttons[7].ButtonText = "Скрыть вирт. панель";
                }
                else
                {
                    sPanel.Buttons[7].ButtonText = "Показать вирт. панель";
                }
            }

        }

        /// <summary>
        /// Перечисление, содержащее информацию о режимах работы, которые может вызвать базовый экран
        /// </summary>
        public enum BaseModes
        {
            /// <summary>
            /// Совместный режим работы (обобщённые оф-лайн задачи)
            /// </summary>
            MAIN = -1,
            /// <summary>
            /// Режим АВТО
            /// </summary>
            AUTO = 0,
            /// <summary>
            /// Режим MDI
            /// </summary>
            MDI = 1,
            /// <summary>
            /// Режим Jog
            /// </summary>
            JOG = 2,
            /// <summary>
            /// Режим Диагностики
            /// </summary>
            DIAG = 3,
            /// <summary>
            /// Режим ввода параметров станка
            /// </summary>
            MACHPARAMS = 4,
            /// <summary>
            /// Режим работы с логом ошибок
            /// </summary>
            LOG = 5,
            /// <summary>
            /// Сервисный режим
            /// </summary>
            SERVICE = 6,
        }

        /// <summary>
        /// Обрабатывает событие, возникающее при нажатии кнопки панели F.
        /// Метод может быть переопределен в производном классе, чтобы обеспечить нестандартное поведение
        /// кнопок панели F.
        /// </summary>
        /// <param name="button">Нажатая кнопка.</param>
        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            // The button index together with the panel letter selects the configured action.
            _ScreenManager.ExecuteConfigurableButton(button.Index,"F");
        }

        /// <summary>
        /// Обработка нажатий кнопок на панели S.
        /// </summary>
        /// <param name="button">Нажатая кнопка.</param>
        public override void OnSPanelButtonClicked(IPCNCButton button)
        {
            base.OnSPanelButtonClicked(button);

            // Index 7 is handled here and never reaches ExecuteConfigurableButton, which matches
            // the label forced in UpdatePanels.
            if (button.Index == 7)
            {
                //обработаем кнопку "Скрыть виртуальную панель"
                _ScreenManager.ShowVirtPanel(!_ScreenManager.isVirtPanelShown);
            }
            else
            {
                //обработаем остальные кнопки
                _ScreenManager.ExecuteConfigurableButton(button.Index, "S");
            }
        }

        #endregion

        #region Код, автоматически сгенерированный конструктором компонентов

        /// <summary>
        /// Освобождает все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">Значение true, если управляемые ресурсы должны быть удалены; иначе — false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // StartScreen
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            BackColor = System.Drawing.Color.White;
            BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            ControlBackColor = System.Drawing.Color.White;
            DoubleBuffered = true;
            Name = "StartScreen";
            Size = new System.Drawing.Size(892, 561);
            ResumeLayout(false);

        }

        private IContainer components;

        #endregion
    }
}
