namespace PCNCUserScreens
{
    partial class LogFilterDialogScreen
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
            this.baseControlPanel1 = new DravoTra.BaseControlPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // baseControlPanel1
            // 
            this.baseControlPanel1.Active = false;
            this.baseControlPanel1.BackColor = System.Drawing.SystemColors.Control;
            this.baseControlPanel1.ControlBackColor = System.Drawing.SystemColors.Control;
            this.baseControlPanel1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.baseControlPanel1.ControlFontLargeSize = 1.25F;
            this.baseControlPanel1.ControlFontSmallSize = 0.75F;
            this.baseControlPanel1.ControlForeColor = System.Drawing.SystemColors.ControlText;
            this.baseControlPanel1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            this.baseControlPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.baseControlPanel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.baseControlPanel1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.baseControlPanel1.HeaderBackColor = System.Drawing.Color.Empty;
            this.baseControlPanel1.HeaderFont = null;
            this.baseControlPanel1.HeaderForeColor = System.Drawing.Color.Empty;
            this.baseControlPanel1.HeaderText = "Фильтр сообщений";
            this.baseControlPanel1.Location = new System.Drawing.Point(0, 0);
            this.baseControlPanel1.Name = "baseControlPanel1";
            this.baseControlPanel1.Size = new System.Drawing.Size(478, 33);
            this.baseControlPanel1.TabIndex = 1;
            this.baseControlPanel1.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 36);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(110, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Номера сообщений:";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(0, 52);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(475, 249);
            this.textBox1.TabIndex = 3;
            this.textBox1.TextChanged += new System.EventHandler(this.textBox1_TextChanged);
            // 
            // LogFilterDialogScreen
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.baseControlPanel1);
            this.Name = "LogFilterDialogScreen";
            this.Size = new System.Drawing.Size(478, 317);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private DravoTra.BaseControlPanel baseControlPanel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox1;
    }
}
