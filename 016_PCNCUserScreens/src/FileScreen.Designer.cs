namespace PCNCUserScreens
{
    partial class FileScreen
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
            this.ncFileManagerControl1 = new DravoTra.NcFileManagerControl();
            this.SuspendLayout();
            // 
            // ncFileManagerControl1
            // 
            this.ncFileManagerControl1.Active = false;
            this.ncFileManagerControl1.BackColor = System.Drawing.SystemColors.Control;
            this.ncFileManagerControl1.ControlBackColor = System.Drawing.SystemColors.Control;
            this.ncFileManagerControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ncFileManagerControl1.ControlFontLargeSize = 1.25F;
            this.ncFileManagerControl1.ControlFontSmallSize = 0.75F;
            this.ncFileManagerControl1.ControlForeColor = System.Drawing.SystemColors.ControlText;
            this.ncFileManagerControl1.CopyToNcView = false;
            this.ncFileManagerControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.LargeSize;
            this.ncFileManagerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ncFileManagerControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ncFileManagerControl1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ncFileManagerControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.ncFileManagerControl1.HeaderFont = null;
            this.ncFileManagerControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.ncFileManagerControl1.Location = new System.Drawing.Point(0, 0);
            this.ncFileManagerControl1.Name = "ncFileManagerControl1";
            this.ncFileManagerControl1.Size = new System.Drawing.Size(462, 400);
            this.ncFileManagerControl1.TabIndex = 0;
            this.ncFileManagerControl1.EditingFileName += new System.EventHandler<PcNcTerminalCommon.EditingFileNameEventArgs>(this.ncFileManagerControl1_EditingFileName);
            this.ncFileManagerControl1.ChangeSelectedFile += new System.EventHandler<EvvaVo.ChangeSelectedFileEventArgs>(this.ncFileManagerControl1_ChangeSelectedFile);
            // 
            // FileScreen
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.ncFileManagerControl1);
            this.Name = "FileScreen";
            this.Size = new System.Drawing.Size(462, 400);
            this.ResumeLayout(false);

        }

        #endregion

        private DravoTra.NcFileManagerControl ncFileManagerControl1;
    }
}
