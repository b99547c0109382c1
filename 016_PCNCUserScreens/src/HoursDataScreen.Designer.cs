namespace PCNCUserScreens
{
    partial class HoursDataScreen
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.hoursControl1 = new DravoTra.HoursControl();
            this.SuspendLayout();
            // 
            // hoursControl1
            // 
            this.hoursControl1.Active = false;
            this.hoursControl1.ControlBackColor = System.Drawing.SystemColors.Control;
            this.hoursControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.hoursControl1.ControlFontLargeSize = 1.25F;
            this.hoursControl1.ControlFontSmallSize = 0.75F;
            this.hoursControl1.ControlForeColor = System.Drawing.SystemColors.ControlText;
            this.hoursControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            this.hoursControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.hoursControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.hoursControl1.HeaderFont = null;
            this.hoursControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.hoursControl1.Location = new System.Drawing.Point(1, 1);
            this.hoursControl1.Name = "hoursControl1";
            this.hoursControl1.Size = new System.Drawing.Size(454, 327);
            this.hoursControl1.TabIndex = 0;
            this.hoursControl1.TabStop = false;
            // 
            // HoursDataScreen
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.hoursControl1);
            this.Name = "HoursDataScreen";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.Size = new System.Drawing.Size(456, 329);
            this.ResumeLayout(false);

        }

        #endregion

        private DravoTra.HoursControl hoursControl1;
    }
}
