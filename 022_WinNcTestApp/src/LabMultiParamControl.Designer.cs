namespace WinNcTestApp
{
	partial class LabMultiParamControl
	{
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.label_drive_num = new System.Windows.Forms.Label();
			this.comboBox_drive_num = new System.Windows.Forms.ComboBox();
			this.label_slave_type = new System.Windows.Forms.Label();
			this.comboBox_slave_type = new System.Windows.Forms.ComboBox();
			this.button_save = new System.Windows.Forms.Button();
			this.button_load = new System.Windows.Forms.Button();
			this.button_correct_nc = new System.Windows.Forms.Button();
			this.label_cycle = new System.Windows.Forms.Label();
			this.labTailDriveParamControl1 = new WinNcTestApp.LabTailDriveParamControl();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.SuspendLayout();
			// 
			// label_drive_num
			// 
			this.label_drive_num.Location = new System.Drawing.Point(130, 2);
			this.label_drive_num.Name = "label_drive_num";
			this.label_drive_num.Size = new System.Drawing.Size(62, 23);
			this.label_drive_num.TabIndex = 2;
			this.label_drive_num.Text = "Drive #";
			this.label_drive_num.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// comboBox_drive_num
			// 
			this.comboBox_drive_num.FormattingEnabled = true;
			this.comboBox_drive_num.Location = new System.Drawing.Point(208, 2);
			this.comboBox_drive_num.Name = "comboBox_drive_num";
			this.comboBox_drive_num.Size = new System.Drawing.Size(67, 21);
			this.comboBox_drive_num.TabIndex = 3;
			this.comboBox_drive_num.SelectedIndexChanged += new System.EventHandler(this.comboBox_drive_num_SelectedIndexChanged);
			// 
			// label_slave_type
			// 
			this.label_slave_type.Location = new System.Drawing.Point(249, -3);
			this.label_slave_type.Name = "label_slave_type";
			this.label_slave_type.Size = new System.Drawing.Size(59, 23);
			this.label_slave_type.TabIndex = 4;
			this.label_slave_type.Text = "Тип";
			this.label_slave_type.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// comboBox_slave_type
			// 
			this.comboBox_slave_type.FormattingEnabled = true;
			this.comboBox_slave_type.Location = new System.Drawing.Point(314, -1);
			this.comboBox_slave_type.Name = "comboBox_slave_type";
			this.comboBox_slave_type.Size = new System.Drawing.Size(67, 21);
			this.comboBox_slave_type.TabIndex = 5;
			this.comboBox_slave_type.SelectedIndexChanged += new System.EventHandler(this.comboBox_slave_type_SelectedIndexChanged);
			// 
			// button_save
			// 
			this.button_save.Location = new System.Drawing.Point(387, -1);
			this.button_save.Name = "button_save";
			this.button_save.Size = new System.Drawing.Size(87, 21);
			this.button_save.TabIndex = 6;
			this.button_save.Text = "Сохранить ...";
			this.button_save.UseVisualStyleBackColor = true;
			this.button_save.Click += new System.EventHandler(this.button_save_Click);
			// 
			// button_load
			// 
			this.button_load.Location = new System.Drawing.Point(480, 0);
			this.button_load.Name = "button_load";
			this.button_load.Size = new System.Drawing.Size(87, 21);
			this.button_load.TabIndex = 7;
			this.button_load.Text = "Загрузить ...";
			this.button_load.UseVisualStyleBackColor = true;
			this.button_load.Click += new System.EventHandler(this.button_load_Click);
			// 
			// button_correct_nc
			// 
			this.button_correct_nc.Location = new System.Drawing.Point(573, 0);
			this.button_correct_nc.Name = "button_correct_nc";
			this.button_correct_nc.Size = new System.Drawing.Size(71, 21);
			this.button_correct_nc.TabIndex = 8;
			this.button_correct_nc.Text = "Корректировать СЧПУ";
			this.button_correct_nc.UseVisualStyleBackColor = true;
			this.button_correct_nc.Click += new System.EventHandler(this.button_correct_nc_Click);
			// 
			// label_cycle
			// 
			this.label_cycle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.label_cycle.Location = new System.Drawing.Point(19, 2);
			this.label_cycle.Name = "label_cycle";
			this.label_cycle.Size = new System.Drawing.Size(62, 23);
			this.label_cycle.TabIndex = 1;
			this.label_cycle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// labTailDriveParamControl1
			// 
			this.labTailDriveParamControl1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.labTailDriveParamControl1.DriveNumber = 0;
			this.labTailDriveParamControl1.IsActive = true;
			this.labTailDriveParamControl1.Location = new System.Drawing.Point(37, 61);
			this.labTailDriveParamControl1.Name = "labTailDriveParamControl1";
			this.labTailDriveParamControl1.Size = new System.Drawing.Size(300, 199);
			this.labTailDriveParamControl1.TabIndex = 9;
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(153, 26);
			// 
			// LabMultiParamControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.MediumAquamarine;
			this.Controls.Add(this.label_cycle);
			this.Controls.Add(this.label_drive_num);
			this.Controls.Add(this.comboBox_drive_num);
			this.Controls.Add(this.label_slave_type);
			this.Controls.Add(this.comboBox_slave_type);
			this.Controls.Add(this.button_save);
			this.Controls.Add(this.button_load);
			this.Controls.Add(this.button_correct_nc);
			this.Controls.Add(this.labTailDriveParamControl1);
			this.Name = "LabMultiParamControl";
			this.Size = new System.Drawing.Size(742, 278);
			this.ResumeLayout(false);
		}

		protected LabTailDriveParamControl labTailDriveParamControl1;
		protected System.Windows.Forms.ComboBox comboBox_drive_num;
		protected System.Windows.Forms.Label label_drive_num;
		protected System.Windows.Forms.Label label_slave_type;
		protected System.Windows.Forms.ComboBox comboBox_slave_type;
		protected System.Windows.Forms.Button button_save;
		protected System.Windows.Forms.Button button_load;
		protected System.Windows.Forms.Button button_correct_nc;
		protected System.Windows.Forms.Label label_cycle;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
	}
}
