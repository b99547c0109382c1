namespace PCNCUserScreens
{
    partial class SensorsScreen
    {
        /// <summary>
        /// Контейнер компонентов
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освобождение ресурсов
        /// </summary>
        /// <param name="disposing">True, если управляемые ресурсы должны быть освобождены</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.sensorsControl1 = new DravoTra.SensorsControl();
            this.SuspendLayout();
            // 
            // sensorsControl1
            // 
            this.sensorsControl1.Active = false;
            this.sensorsControl1.ControlBackColor = System.Drawing.SystemColors.Control;
            this.sensorsControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.sensorsControl1.ControlFontLargeSize = 1.25F;
            this.sensorsControl1.ControlFontSmallSize = 0.75F;
            this.sensorsControl1.ControlForeColor = System.Drawing.SystemColors.ControlText;
            this.sensorsControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            this.sensorsControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sensorsControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.sensorsControl1.HeaderFont = null;
            this.sensorsControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.sensorsControl1.Location = new System.Drawing.Point(0, 0);
            this.sensorsControl1.Name = "sensorsControl1";
            this.sensorsControl1.Size = new System.Drawing.Size(532, 381);
            this.sensorsControl1.TabIndex = 0;
            this.sensorsControl1.TabStop = false;
            // 
            // SensorsScreen
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.sensorsControl1);
            this.Name = "SensorsScreen";
            this.Size = new System.Drawing.Size(532, 381);
            this.ResumeLayout(false);
        }

        #endregion

        private DravoTra.SensorsControl sensorsControl1;
    }
}
