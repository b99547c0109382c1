namespace PCNCUserScreens
{
    partial class LogScreen
    {
        /// <summary> 
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary> 
        /// Обязательный метод для поддержки конструктора - не изменяйте 
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.logControl1 = new DravoTra.LogControl();
            this.timerSeconds = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            // 
            // logControl1
            // 
            this.logControl1.Active = false;
            this.logControl1.BackColor = System.Drawing.SystemColors.Control;
            this.logControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.logControl1.ControlBackColor = System.Drawing.SystemColors.Control;
            this.logControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.logControl1.ControlFontLargeSize = 1.25F;
            this.logControl1.ControlFontSmallSize = 0.75F;
            this.logControl1.ControlForeColor = System.Drawing.SystemColors.ControlText;
            this.logControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.LargeSize;
            this.logControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.logControl1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.logControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.logControl1.HeaderFont = null;
            this.logControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.logControl1.Location = new System.Drawing.Point(1, 1);
            this.logControl1.MessageLog = null;
            this.logControl1.Name = "logControl1";
            this.logControl1.Size = new System.Drawing.Size(527, 319);
            this.logControl1.TabIndex = 0;
            this.logControl1.TabStop = false;
            // 
            // timerSeconds
            // 
            this.timerSeconds.Enabled = true;
            this.timerSeconds.Interval = 1000;
            this.timerSeconds.Tick += new System.EventHandler(this.timerSeconds_Tick);
            // 
            // LogScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.logControl1);
            this.Name = "LogScreen";
            this.Padding = new System.Windows.Forms.Padding(1);
            this.Size = new System.Drawing.Size(529, 321);
            this.ResumeLayout(false);



        }

		#endregion

		private DravoTra.LogControl logControl1;
		private System.Windows.Forms.Timer timerSeconds;
	}
}
