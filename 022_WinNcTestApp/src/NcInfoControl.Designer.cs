namespace WinNcTestApp
{
    partial class NcInfoControl
    {
        /// <summary> 
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.TreeView treeView_NcInfo;
        private System.Windows.Forms.Button button_nc_info_reset;
        private System.Windows.Forms.TextBox textBox_NcInfo;
        private System.Windows.Forms.CheckBox checkBox_UpdateNcInfo;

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

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.treeView_NcInfo = new System.Windows.Forms.TreeView();
            this.button_nc_info_reset = new System.Windows.Forms.Button();
            this.textBox_NcInfo = new System.Windows.Forms.TextBox();
            this.checkBox_UpdateNcInfo = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // treeView_NcInfo
            // 
            this.treeView_NcInfo.FullRowSelect = true;
            this.treeView_NcInfo.Location = new System.Drawing.Point(31, 111);
            this.treeView_NcInfo.Name = "treeView_NcInfo";
            this.treeView_NcInfo.Size = new System.Drawing.Size(462, 202);
            this.treeView_NcInfo.TabIndex = 82;
            // 
            // button_nc_info_reset
            // 
            this.button_nc_info_reset.Location = new System.Drawing.Point(168, 87);
            this.button_nc_info_reset.Name = "button_nc_info_reset";
            this.button_nc_info_reset.Size = new System.Drawing.Size(57, 23);
            this.button_nc_info_reset.TabIndex = 83;
            this.button_nc_info_reset.Text = "Очистка";
            this.button_nc_info_reset.UseVisualStyleBackColor = true;
            this.button_nc_info_reset.Click += new System.EventHandler(this.button_nc_info_reset_Click);
            // 
            // textBox_NcInfo
            // 
            this.textBox_NcInfo.Location = new System.Drawing.Point(242, 87);
            this.textBox_NcInfo.Name = "textBox_NcInfo";
            this.textBox_NcInfo.ReadOnly = true;
            this.textBox_NcInfo.Size = new System.Drawing.Size(245, 20);
            this.textBox_NcInfo.TabIndex = 80;
            // 
            // checkBox_UpdateNcInfo
            // 
            this.checkBox_UpdateNcInfo.Location = new System.Drawing.Point(34, 87);
            this.checkBox_UpdateNcInfo.Name = "checkBox_UpdateNcInfo";
            this.checkBox_UpdateNcInfo.Size = new System.Drawing.Size(75, 18);
            this.checkBox_UpdateNcInfo.TabIndex = 81;
            this.checkBox_UpdateNcInfo.Text = "Update";
            this.checkBox_UpdateNcInfo.UseVisualStyleBackColor = true;
            this.checkBox_UpdateNcInfo.CheckedChanged += new System.EventHandler(this.checkBox_UpdateNcInfo_CheckedChanged);
            // 
            // NcInfoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeView_NcInfo);
            this.Controls.Add(this.button_nc_info_reset);
            this.Controls.Add(this.textBox_NcInfo);
            this.Controls.Add(this.checkBox_UpdateNcInfo);
            this.Name = "NcInfoControl";
            this.Size = new System.Drawing.Size(524, 400);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
