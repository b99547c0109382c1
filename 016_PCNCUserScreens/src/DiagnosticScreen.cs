/*
 * Drives the diagnostics screen: it starts and stops the shared DiagnosticManager singleton from
 * the function panel, shows that singleton's state as help text and as a button label, and opens a
 * settings screen. InitControl builds one PlotterSettings object and hands that same instance to
 * the settings container and to the graph view it registers, so both work on one object. The
 * manager's ChangedDiagnosticState event carries state changes back: each change refreshes the
 * panels and rewrites the help text. DestroyControl must run to drop that subscription.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;
using GraphPlotter;

namespace PCNCUserScreens
{
    /// <summary>
    /// Представление "ОТЛАДКА".
    /// </summary>
    public class DiagnosticScreen : BaseUserScreen
    {
        /// <summary>
        /// Created in InitControl and shared by reference with settings and the
        /// DiagnosticSingleGraph view; null until InitControl runs.
        /// </summary>
        private PlotterSettings plotterSettings;
        /// <summary>
        /// Wraps plotterSettings; every settings screen opened from button 3 gets this same
        /// container, so its values outlive each of those screens.
        /// </summary>
        private DiagnosticSettingsContainer settings;
        /// <summary>
        /// Holds only the most recent settings screen, because a new one is created on every press
        /// of button 3.
        /// </summary>
        private BaseUserScreen settingsScreen;

        /// <summary>
        /// Необходимая переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Конструктор.
        /// </summary>
        public DiagnosticScreen()
        {
            InitializeComponent();
        }

        public override EvvaVo.ErrorCodes InitControl(EvvaVo.AbstractServer server, bool activate)
        {
            base.InitControl(server, activate);
            plotterSettings = new PlotterSettings();
            settings = new DiagnosticSettingsContainer(plotterSettings);
            // Registers a graph view with the screen manager; each further call to InitControl
            // adds another one.
            this._ScreenManager.ActiveScreenViews.Add(new DiagnosticSingleGraph(plotterSettings));
            // Every child view is initialised with the server kept by the base call and is always
            // activated, whatever activate was.
            foreach (BaseUserScreen screen in this.ScreenViews)
            {
                screen.InitControl(this._Server, true);
            }
            // Removing before adding keeps a single subscription of this handler even if
            // InitControl runs more than once, because an equal delegate (same target and method)
            // is removed first; removing one that is not attached does nothing.
            Singleton<DiagnosticManager>.Instance.ChangedDiagnosticState -= new EventHandler(diagnosticChangedState);
            Singleton<DiagnosticManager>.Instance.ChangedDiagnosticState += new EventHandler(diagnosticChangedState);
            return EvvaVo.ErrorCodes.NoError;
        }

        /// <summary>
        /// Runs on each state change of the manager: it calls the parameterless UpdatePanels, then
        /// rewrites the help text.
        /// </summary>
        private void diagnosticChangedState(object sender, EventArgs e)
        {
            this.UpdatePanels();
            updateHelpText();
        }
        
        private void updateHelpText()
        {
            // Maps each listed state to a fixed message; a state value with no case here leaves
            // HelpText as it was.
            switch (Singleton<DiagnosticManager>.Instance.DiagnosticState)
            {
                case ExDiagStates.Unknown:
                    this.HelpText = "Состояние диагностики не определено";
                    break;
                case ExDiagStates.Closed:
                    this.HelpText = "Диагностика закрыта";
                    break;
                case ExDiagStates.Destroying:
                    this.HelpText = "Диагностика закрывается...";
                    break;
                case ExDiagStates.Error:
                    this.HelpText = "Ошибка в подсистеме диагностики";
                    break;
                case ExDiagStates.Paused:
                    this.HelpText = "Пауза в работе диагностики";
                    break;
                case ExDiagStates.Run:
                    this.HelpText = "Диагностика запущена";
                    break;
                case ExDiagStates.Started:
                    this.HelpText = "Запуск диагностики...";
                    break;
            }
        }
        
        public override void UpdatePanels(PcNcTerminalCommon.IPCNCPanel fPanel, PcNcTerminalCommon.IPCNCPanel mPanel, PcNcTerminalCommon.IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);
            // Started and Run count as running and offer stop, while every other listed state
            // offers start. This grouping must match the one in OnFPanelButtonClicked so that the
            // label names the action a press will take.
            switch (Singleton<DiagnosticManager>.Instance.DiagnosticState)
            {
                case ExDiagStates.Unknown:
                case ExDiagStates.Destroying:
                case ExDiagStates.Closed:
                case ExDiagStates.Error:
                case ExDiagStates.Paused:
                    fPanel.Buttons[0].ButtonText = "Запуск диагностики";
                    break;
                case ExDiagStates.Started:
                case ExDiagStates.Run:
                    fPanel.Buttons[0].ButtonText = "Останов диагностики";
                    break;
            }
            // Button 3 is labelled here and handled as the settings button in
            // OnFPanelButtonClicked.
            fPanel.Buttons[3].ButtonText = "Настройки";
        }
        
        public override void OnFPanelButtonClicked(PcNcTerminalCommon.IPCNCButton button)
        {
            // Index 0 toggles diagnostics, 3 opens settings and 5 switches the view; any other
            // index is ignored.
            switch (button.Index)
            {
                case 0:
                    // The state is read at the moment of the press, so the action follows the
                    // manager's current state rather than the text on the button.
                    switch (Singleton<DiagnosticManager>.Instance.DiagnosticState)
                    {
                        case ExDiagStates.Unknown:
                        case ExDiagStates.Destroying:
                        case ExDiagStates.Closed:
                        case ExDiagStates.Error:
                        case ExDiagStates.Paused:
                            Singleton<DiagnosticManager>.Instance.Start();
                            break;
                        case ExDiagStates.Started:
                        case ExDiagStates.Run:
                            Singleton<DiagnosticManager>.Instance.Stop();
                            break;
                    }
                    break;
                case 5:
                    this.ChangeView();
                    break;
                case 3:
                    // Each press builds a fresh settings screen around the shared settings
                    // container and hands it to the screen manager.
                    settingsScreen = new DiagnosticSettingsScreen(settings);
                    this._ScreenManager.NewScreen(settingsScreen);
                    break;
            }
        }
        
        public override void OnSPanelButtonClicked(PcNcTerminalCommon.IPCNCButton button)
        {
            base.OnSPanelButtonClicked (button);
        }
        
        public override void OnShowUserScreen()
        {
            base.OnShowUserScreen ();
            // Brings the help text and panels in line with the manager's current state whenever
            // the screen is shown.
            this.updateHelpText();
            this.UpdatePanels();
        }
        
        public override void UpdateInterfaceSettings(PcNcTerminalCommon.InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings (interfaceSettings);
        }

        public override void DestroyControl()
        {
            // Detaches the handler added in InitControl; without this the singleton keeps a
            // reference to this screen and keeps calling it after destruction.
            Singleton<DiagnosticManager>.Instance.ChangedDiagnosticState -= new EventHandler(diagnosticChangedState);
            base.DestroyControl();
        }
        
        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // DiagnosticScreen
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.DoubleBuffered = true;
            this.Name = "DiagnosticScreen";
            this.Size = new System.Drawing.Size(531, 385);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
