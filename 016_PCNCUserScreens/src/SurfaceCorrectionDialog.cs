/*
 * Shows the surface correction settings (filter radius, error threshold and the no-weights flag),
 * loaded from CuttingSimulationScreenSettings in the constructor. The read-only properties read
 * the controls directly. Both function-panel buttons close the dialog without any validation,
 * because the up-down boxes clamp typed input to their ranges; the caller reads the properties
 * when _Result is OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PcNcTerminalCommon;
using VoxelModeling;

namespace PCNCUserScreens
{
	/// <summary>
    /// Диалог задания параметров коррекции поверхности.
	/// </summary>
	public class SurfaceCorrectionDialog : BaseUserDialogScreen
	{
        //###################################################################
        #region Private fields
        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private NumericUpDown numRadius;
        private CheckBox checkNoWeights;
        private NumericUpDown numTreshold;
        private Label label2;
        #endregion
        //###################################################################
        #region Public methods
        public SurfaceCorrectionDialog(CuttingSimulationScreenSettings settings)
        {
            // Must run before the assignments below, which write into the controls it creates.
            InitializeComponent();

            // The radius box accepts 1..15 and the threshold box 5..90; a stored setting outside
            // these ranges makes NumericUpDown throw ArgumentOutOfRangeException.
            numRadius.Value = settings.SurfaceCorrectRadius;
            numTreshold.Value = settings.SurfaceCorrectTreshold;
            checkNoWeights.Checked = settings.SurfaceCorrectNoWeights;
        }

        public int FilterRadius
        {
            get
            {
                // Value is a decimal; the int cast drops any fraction.
                return (int)numRadius.Value;
            }
        }

        public bool NoWeights
        {
            get
            {
                return checkNoWeights.Checked;
            }
        }

        public int ErrorTreshold
        {
            get
            {
                return (int)numTreshold.Value;
            }
        }

        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);

            // Button 0 is handled as OK in OnFPanelButtonClicked, and every other index as Cancel.
            fPanel.Buttons[0].ButtonText = "OK";
            fPanel.Buttons[1].ButtonText = "Отмена";
        }

        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            base.OnFPanelButtonClicked(button);

            if (button.Index == 0)
            {
                _Result = DialogResult.OK;
            }
            else
            {
                _Result = DialogResult.Cancel;
            }

            // Closes for both results; _Result tells the caller whether to read the properties.
            Close();
        }
        #endregion
        //###################################################################
        #region Component Designer generated code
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

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.numRadius = new System.Windows.Forms.NumericUpDown();
            this.checkNoWeights = new System.Windows.Forms.CheckBox();
            this.numTreshold = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.numRadius)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTreshold)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(54, 18);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(119, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Радиус фильтра (1-15)";
            // 
            // numRadius
            // 
            this.numRadius.Location = new System.Drawing.Point(12, 14);
            this.numRadius.Maximum = new decimal(new int[] {
            15,
            0,
            0,
            0});
            this.numRadius.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numRadius.Name = "numRadius";
            this.numRadius.Size = new System.Drawing.Size(39, 20);
            this.numRadius.TabIndex = 1;
            this.numRadius.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // checkNoWeights
            // 
            this.checkNoWeights.AutoSize = true;
            this.checkNoWeights.Location = new System.Drawing.Point(12, 47);
            this.checkNoWeights.Name = "checkNoWeights";
            this.checkNoWeights.Size = new System.Drawing.Size(162, 17);
            this.checkNoWeights.TabIndex = 2;
            this.checkNoWeights.Text = "Агрессивное сглаживание";
            this.checkNoWeights.UseVisualStyleBackColor = true;
            // 
            // numTreshold
            // 
            this.numTreshold.Location = new System.Drawing.Point(12, 76);
            this.numTreshold.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.numTreshold.Minimum = new decimal(new int[] {
            5,
            0,
            0,
            0});
            this.numTreshold.Name = "numTreshold";
            this.numTreshold.Size = new System.Drawing.Size(39, 20);
            this.numTreshold.TabIndex = 4;
            this.numTreshold.Value = new decimal(new int[] {
            60,
            0,
            0,
            0});
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(54, 80);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(117, 13);
            this.label2.TabIndex = 3;
            this.label2.Text = "Порог ошибки (5°-90°)";
            // 
            // SurfaceCorrectionDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.numTreshold);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.checkNoWeights);
            this.Controls.Add(this.numRadius);
            this.Controls.Add(this.label1);
            this.Name = "SurfaceCorrectionDialog";
            this.Size = new System.Drawing.Size(183, 110);
            ((System.ComponentModel.ISupportInitialize)(this.numRadius)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numTreshold)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
