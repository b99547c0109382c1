namespace PCNCUserScreens
{
    partial class FileDialogScreen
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
			this.fileManagerControl1 = new DravoTra.FileManagerControl();
			this.panelName = new DravoTra.BaseControlPanel();
			this.SuspendLayout();
			// 
			// fileManagerControl1
			// 
			this.fileManagerControl1.Active = false;
			this.fileManagerControl1.BackColor = System.Drawing.SystemColors.Control;
			this.fileManagerControl1.ControlBackColor = System.Drawing.SystemColors.Control;
			this.fileManagerControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.fileManagerControl1.ControlFontLargeSize = 1.25F;
			this.fileManagerControl1.ControlFontSmallSize = 0.75F;
			this.fileManagerControl1.ControlForeColor = System.Drawing.SystemColors.ControlText;
			this.fileManagerControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
			this.fileManagerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.fileManagerControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.fileManagerControl1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.fileManagerControl1.HeaderBackColor = System.Drawing.Color.Empty;
			this.fileManagerControl1.HeaderFont = null;
			this.fileManagerControl1.HeaderForeColor = System.Drawing.Color.Empty;
			this.fileManagerControl1.Location = new System.Drawing.Point(0, 32);
			this.fileManagerControl1.Name = "fileManagerControl1";
			this.fileManagerControl1.ShowFileName = true;
			this.fileManagerControl1.ShowFiles = true;
			this.fileManagerControl1.Size = new System.Drawing.Size(647, 340);
			this.fileManagerControl1.TabIndex = 0;
			// 
			// panelName
			// 
			this.panelName.Active = false;
			this.panelName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
			this.panelName.ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
			this.panelName.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.panelName.ControlFontLargeSize = 1.25F;
			this.panelName.ControlFontSmallSize = 0.75F;
			this.panelName.ControlForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.panelName.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
			this.panelName.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelName.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.panelName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			this.panelName.HeaderBackColor = System.Drawing.Color.Empty;
			this.panelName.HeaderFont = null;
			this.panelName.HeaderForeColor = System.Drawing.Color.Empty;
			this.panelName.HeaderText = "Выберите файл";
			this.panelName.Location = new System.Drawing.Point(0, 0);
			this.panelName.Name = "panelName";
			this.panelName.Size = new System.Drawing.Size(647, 32);
			this.panelName.TabIndex = 6;
			this.panelName.TabStop = false;
			// 
			// FileDialogScreen
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.fileManagerControl1);
			this.Controls.Add(this.panelName);
			this.Name = "FileDialogScreen";
			this.Size = new System.Drawing.Size(647, 372);
			this.ResumeLayout(false);

        }

        #endregion

		protected DravoTra.FileManagerControl fileManagerControl1;
        protected DravoTra.BaseControlPanel panelName;
    }
}
