namespace WinNcTestApp
{
    partial class NcProgControl
    {
        /// <summary> 
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected System.Windows.Forms.Button button_prog_select;
        protected System.Windows.Forms.Button button_start;
        protected System.Windows.Forms.Button button_stop;
        protected NcFileTreeControl ncFileTreeControl1;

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
            this.button_prog_select = new System.Windows.Forms.Button();
            this.button_start = new System.Windows.Forms.Button();
            this.button_stop = new System.Windows.Forms.Button();
            this.ncFileTreeControl1 = new WinNcTestApp.NcFileTreeControl();
            this.SuspendLayout();
            // 
            // button_prog_select
            // 
            this.button_prog_select.Location = new System.Drawing.Point(16, 3);
            this.button_prog_select.Name = "button_prog_select";
            this.button_prog_select.Size = new System.Drawing.Size(67, 23);
            this.button_prog_select.TabIndex = 15;
            this.button_prog_select.Text = "Выб. УП";
            this.button_prog_select.UseVisualStyleBackColor = true;
            this.button_prog_select.Click += new System.EventHandler(this.button_prog_select_Click);
            // 
            // button_start
            // 
            this.button_start.Location = new System.Drawing.Point(87, 3);
            this.button_start.Name = "button_start";
            this.button_start.Size = new System.Drawing.Size(73, 23);
            this.button_start.TabIndex = 16;
            this.button_start.Text = "██ Старт";
            this.button_start.UseVisualStyleBackColor = true;
            this.button_start.Click += new System.EventHandler(this.button_start_Click);
            // 
            // button_stop
            // 
            this.button_stop.Location = new System.Drawing.Point(162, 3);
            this.button_stop.Name = "button_stop";
            this.button_stop.Size = new System.Drawing.Size(59, 23);
            this.button_stop.TabIndex = 17;
            this.button_stop.Text = "██ Стоп";
            this.button_stop.UseVisualStyleBackColor = true;
            this.button_stop.Click += new System.EventHandler(this.button_stop_Click);
            // 
            // ncFileTreeControl1
            // 
            this.ncFileTreeControl1.BackColor = System.Drawing.SystemColors.Control;
            this.ncFileTreeControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.ncFileTreeControl1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.ncFileTreeControl1.IsControlVisible = true;
            this.ncFileTreeControl1.Location = new System.Drawing.Point(11, 28);
            this.ncFileTreeControl1.Name = "ncFileTreeControl1";
            this.ncFileTreeControl1.Server = null;
            this.ncFileTreeControl1.Size = new System.Drawing.Size(225, 298);
            this.ncFileTreeControl1.TabIndex = 18;
            this.ncFileTreeControl1.TabStop = false;
            // 
            // NcProgControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ncFileTreeControl1);
            this.Controls.Add(this.button_prog_select);
            this.Controls.Add(this.button_start);
            this.Controls.Add(this.button_stop);
            this.Name = "NcProgControl";
            this.Size = new System.Drawing.Size(239, 329);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
