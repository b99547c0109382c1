namespace WinNcTestApp
{
	partial class CheckMotionControl
	{
		/// <summary> 
		/// Обязательная переменная конструктора.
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

		#region Код, автоматически созданный конструктором компонентов

		/// <summary> 
		/// Требуемый метод для поддержки конструктора — не изменяйте 
		/// содержимое этого метода с помощью редактора кода.
		/// </summary>
		private void InitializeComponent()
		{
			this.dataGridView1 = new System.Windows.Forms.DataGridView();
			this.label_title = new System.Windows.Forms.Label();
			this.button_clear_max_values = new System.Windows.Forms.Button();
			this.col_channel = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.col_drive = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.col_ax_name = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.col_pos = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.col_vel = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.col_torq = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.col_range = new System.Windows.Forms.DataGridViewTextBoxColumn();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
			this.SuspendLayout();
			// 
			// dataGridView1
			// 
			this.dataGridView1.AllowUserToAddRows = false;
			this.dataGridView1.AllowUserToDeleteRows = false;
			this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.col_channel,
            this.col_drive,
            this.col_ax_name,
            this.col_pos,
            this.col_vel,
            this.col_torq,
            this.col_range});
			this.dataGridView1.Location = new System.Drawing.Point(46, 36);
			this.dataGridView1.MultiSelect = false;
			this.dataGridView1.Name = "dataGridView1";
			this.dataGridView1.ReadOnly = true;
			this.dataGridView1.RowHeadersVisible = false;
			this.dataGridView1.ShowCellErrors = false;
			this.dataGridView1.ShowEditingIcon = false;
			this.dataGridView1.ShowRowErrors = false;
			this.dataGridView1.Size = new System.Drawing.Size(210, 101);
			this.dataGridView1.TabIndex = 0;
			// 
			// label_title
			// 
			this.label_title.Location = new System.Drawing.Point(3, 0);
			this.label_title.Name = "label_title";
			this.label_title.Size = new System.Drawing.Size(204, 23);
			this.label_title.TabIndex = 1;
			this.label_title.Text = "Контроль движения";
			this.label_title.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// button_clear_max_values
			// 
			this.button_clear_max_values.Location = new System.Drawing.Point(213, 4);
			this.button_clear_max_values.Name = "button_clear_max_values";
			this.button_clear_max_values.Size = new System.Drawing.Size(160, 23);
			this.button_clear_max_values.TabIndex = 2;
			this.button_clear_max_values.Text = "Сброс макс. значений";
			this.button_clear_max_values.UseVisualStyleBackColor = true;
			this.button_clear_max_values.Click += new System.EventHandler(this.button_clear_max_values_Click);
			// 
			// col_channel
			// 
			this.col_channel.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
			this.col_channel.Frozen = true;
			this.col_channel.HeaderText = "Кан";
			this.col_channel.Name = "col_channel";
			this.col_channel.ReadOnly = true;
			this.col_channel.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.col_channel.Width = 32;
			// 
			// col_drive
			// 
			this.col_drive.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
			this.col_drive.Frozen = true;
			this.col_drive.HeaderText = "Пр";
			this.col_drive.Name = "col_drive";
			this.col_drive.ReadOnly = true;
			this.col_drive.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.col_drive.Width = 27;
			// 
			// col_ax_name
			// 
			this.col_ax_name.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
			this.col_ax_name.Frozen = true;
			this.col_ax_name.HeaderText = "Ось";
			this.col_ax_name.Name = "col_ax_name";
			this.col_ax_name.ReadOnly = true;
			this.col_ax_name.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.col_ax_name.Width = 33;
			// 
			// col_pos
			// 
			this.col_pos.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.col_pos.Frozen = true;
			this.col_pos.HeaderText = "Порог поз.";
			this.col_pos.Name = "col_pos";
			this.col_pos.ReadOnly = true;
			this.col_pos.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.col_pos.Width = 68;
			// 
			// col_vel
			// 
			this.col_vel.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.col_vel.Frozen = true;
			this.col_vel.HeaderText = "Порог скор.";
			this.col_vel.Name = "col_vel";
			this.col_vel.ReadOnly = true;
			this.col_vel.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.col_vel.Width = 74;
			// 
			// col_torq
			// 
			this.col_torq.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.col_torq.Frozen = true;
			this.col_torq.HeaderText = "Порог мом.";
			this.col_torq.Name = "col_torq";
			this.col_torq.ReadOnly = true;
			this.col_torq.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.col_torq.Width = 72;
			// 
			// col_range
			// 
			this.col_range.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.col_range.HeaderText = "Позиция";
			this.col_range.Name = "col_range";
			this.col_range.ReadOnly = true;
			this.col_range.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// CheckMotionControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.button_clear_max_values);
			this.Controls.Add(this.label_title);
			this.Controls.Add(this.dataGridView1);
			this.Name = "CheckMotionControl";
			this.Size = new System.Drawing.Size(396, 150);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.DataGridView dataGridView1;
		private System.Windows.Forms.Label label_title;
		protected CheckMotionControl.AllAxData _allAxData;
		private System.Windows.Forms.Button button_clear_max_values;
		private System.Windows.Forms.DataGridViewTextBoxColumn col_channel;
		private System.Windows.Forms.DataGridViewTextBoxColumn col_drive;
		private System.Windows.Forms.DataGridViewTextBoxColumn col_ax_name;
		private System.Windows.Forms.DataGridViewTextBoxColumn col_pos;
		private System.Windows.Forms.DataGridViewTextBoxColumn col_vel;
		private System.Windows.Forms.DataGridViewTextBoxColumn col_torq;
		private System.Windows.Forms.DataGridViewTextBoxColumn col_range;
	}
}
