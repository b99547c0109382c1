using System;
using System.Drawing;
using System.Windows.Forms;

namespace GraphPlotter
{
    /// <summary>
    /// Окно настроек плоттера: GraphPlotterSettingsControl для одного GraphPlotterControl и кнопки
    /// записи настроек в плоттер.
    /// </summary>
    public class FormGraphPlotterSettings : Form
    {
        private GraphPlotterSettingsControl settingsControl;
        private Button buttonOk;
        private Button buttonApply;
        private Button buttonCancel;

        public FormGraphPlotterSettings(GraphPlotterControl graphPlotterControl)
        {
            this.InitializeComponent();
            // Assigned after InitializeComponent, because settingsControl exists only from that
            // call on.
            this.settingsControl.GraphPlotter = graphPlotterControl;
        }

        /// <summary>
        /// OK applies and then closes. Cancel only closes, so anything already written by Применить
        /// stays in the plotter.
        /// </summary>
        private void buttonOkClick(object sender, EventArgs e)
        {
            this.settingsControl.Apply();
            this.Close();
        }

        private void buttonApplyClick(object sender, EventArgs e)
        {
            this.settingsControl.Apply();
        }

        private void buttonCancelClick(object sender, EventArgs e)
        {
            this.Close();
        }

        private void InitializeComponent()
        {
            this.settingsControl = new GraphPlotterSettingsControl();
            this.buttonOk = new Button();
            this.buttonApply = new Button();
            this.buttonCancel = new Button();
            this.SuspendLayout();
            // 
            // settingsControl
            // 
            this.settingsControl.Location = new Point(0, 0);
            this.settingsControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.settingsControl.Size = new Size(553, 226);
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOk.Location = new Point(304, 232);
            this.buttonOk.Size = new Size(75, 23);
            this.buttonOk.Text = "ОК";
            this.buttonOk.Click += this.buttonOkClick;
            // 
            // buttonApply
            // 
            this.buttonApply.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonApply.Location = new Point(385, 232);
            this.buttonApply.Size = new Size(75, 23);
            this.buttonApply.Text = "Применить";
            this.buttonApply.Click += this.buttonApplyClick;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.Location = new Point(466, 232);
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.Text = "Отмена";
            this.buttonCancel.Click += this.buttonCancelClick;
            // 
            // FormGraphPlotterSettings
            // 
            this.AcceptButton = this.buttonOk;
            this.CancelButton = this.buttonCancel;
            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(553, 263);
            this.Controls.Add(this.settingsControl);
            this.Controls.Add(this.buttonOk);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.Name = "FormGraphPlotterSettings";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Настройки плоттера";
            this.ResumeLayout(false);
        }
    }
}
