/*
 * Shows a DiagnosticSettingsContainer in a PropertyGrid that fills the screen and maps
 * function-panel buttons to loading and saving it. The container comes in through the constructor
 * and is bound to the grid in InitControl. Because a PropertyGrid edits the selected object's
 * properties in place, changes land directly in the container the caller passed, and no copy is
 * made.
 */
using GraphPlotter;
using EvvaVo;
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace PCNCUserScreens
{
    public class DiagnosticSettingsScreen : PcNcTerminalCommon.BaseUserScreen
    {
        /// <summary>
        /// Set once by the constructor; it is the caller's object, so it may be shared with other
        /// screens.
        /// </summary>
        private DiagnosticSettingsContainer settings;

        /// <summary> 
        /// Необходимая переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private PropertyGrid propertyGrid;

        public DiagnosticSettingsScreen(DiagnosticSettingsContainer settings)
        {
            // Обязательный вызов для конструктора
            InitializeComponent();
            this.settings = settings;
        }

        /// <summary>
        /// Метод инициализации родительского класса.
        /// </summary>
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            // Binding happens here, not in the constructor, so the grid stays empty until
            // InitControl is called.
            this.propertyGrid.SelectedObject = settings;
            return base.InitControl(server, activate);
        }

        public override void UpdatePanels(PcNcTerminalCommon.IPCNCPanel fPanel, PcNcTerminalCommon.IPCNCPanel mPanel, PcNcTerminalCommon.IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);
            // Labels buttons 0 to 2; OnFPanelButtonClicked passes presses of 1 and 2 to Load and
            // Save on the container.
            fPanel.Buttons[0].ButtonText = "Применить";
            fPanel.Buttons[1].ButtonText = "Загрузить...";
            fPanel.Buttons[2].ButtonText = "Сохранить...";
        }

        public override void OnFPanelButtonClicked(PcNcTerminalCommon.IPCNCButton button)
        {
            switch (button.Index)
            {
                case 0:
                    break;
                case 1:
                    // Load and Save act on the same object the grid displays.
                    settings.Load();
                    break;
                case 2:
                    settings.Save();
                    break;
            }
        }

        public override void UpdateInterfaceSettings(PcNcTerminalCommon.InterfaceSettings interfaceSettings)
        {
            // Applies the theme colours to both the grid frame and its value area; the font keeps
            // the screen's family but is always set to 10 points, whatever interfaceSettings
            // holds.
            propertyGrid.BackColor = interfaceSettings.ControlBackColor;
            propertyGrid.ViewBackColor = interfaceSettings.ControlBackColor;
            propertyGrid.ViewForeColor = interfaceSettings.ControlForeColor;
            propertyGrid.Font = new System.Drawing.Font(this.Font.FontFamily, 10);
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
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.SuspendLayout();
            // 
            // propertyGrid
            // 
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid.Location = new System.Drawing.Point(0, 0);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.Size = new System.Drawing.Size(462, 353);
            this.propertyGrid.TabIndex = 0;
            // 
            // DiagnosticSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.propertyGrid);
            this.Name = "DiagnosticSettings";
            this.Size = new System.Drawing.Size(462, 353);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
