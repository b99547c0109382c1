namespace WinNcTestApp
{
    partial class ActivePointsControl
    {
        /// <summary> 
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Visible_Column;
        private System.Windows.Forms.DataGridViewCheckBoxColumn Active_Column;
        private System.Windows.Forms.DataGridViewTextBoxColumn Number_Column;
        private System.Windows.Forms.DataGridViewTextBoxColumn Ax_Column;
        private System.Windows.Forms.DataGridViewTextBoxColumn Chan_Column;
        private System.Windows.Forms.DataGridViewTextBoxColumn Name_Column;
        private System.Windows.Forms.DataGridViewComboBoxColumn Kind_Column;
        private System.Windows.Forms.DataGridViewTextBoxColumn Point_Column;
        private System.Windows.Forms.DataGridViewTextBoxColumn Time_Column;
        private System.Windows.Forms.DataGridViewTextBoxColumn Tick_Column;
        private System.Windows.Forms.DataGridViewTextBoxColumn Value_Column;

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if ( disposing && ( components != null ) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.Visible_Column = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Active_Column = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.Number_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Ax_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Chan_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Name_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Kind_Column = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.Point_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Time_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Tick_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Value_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ( (System.ComponentModel.ISupportInitialize)( this.dataGridView1 ) ).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToOrderColumns = true;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange( new System.Windows.Forms.DataGridViewColumn[] {
            this.Visible_Column,
            this.Active_Column,
            this.Number_Column,
            this.Ax_Column,
            this.Chan_Column,
            this.Name_Column,
            this.Kind_Column,
            this.Point_Column,
            this.Time_Column,
            this.Tick_Column,
            this.Value_Column} );
            this.dataGridView1.Location = new System.Drawing.Point( 3, 3 );
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.ShowCellErrors = false;
            this.dataGridView1.ShowEditingIcon = false;
            this.dataGridView1.ShowRowErrors = false;
            this.dataGridView1.Size = new System.Drawing.Size( 343, 112 );
            this.dataGridView1.TabIndex = 0;
            // 
            // Visible_Column
            // 
            this.Visible_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Visible_Column.HeaderText = "+";
            this.Visible_Column.Name = "Visible_Column";
            this.Visible_Column.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Visible_Column.Width = 38;
            // 
            // Active_Column
            // 
            this.Active_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Active_Column.HeaderText = "Акт";
            this.Active_Column.Name = "Active_Column";
            this.Active_Column.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Active_Column.Width = 50;
            // 
            // Number_Column
            // 
            this.Number_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Number_Column.HeaderText = "№";
            this.Number_Column.Name = "Number_Column";
            this.Number_Column.ReadOnly = true;
            this.Number_Column.Width = 43;
            // 
            // Ax_Column
            // 
            this.Ax_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Ax_Column.HeaderText = "Ось";
            this.Ax_Column.Name = "Ax_Column";
            this.Ax_Column.ReadOnly = true;
            this.Ax_Column.Width = 52;
            // 
            // Chan_Column
            // 
            this.Chan_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Chan_Column.HeaderText = "Кан";
            this.Chan_Column.Name = "Chan_Column";
            this.Chan_Column.ReadOnly = true;
            this.Chan_Column.Width = 51;
            // 
            // Name_Column
            // 
            this.Name_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Name_Column.HeaderText = "Сигнал";
            this.Name_Column.Name = "Name_Column";
            this.Name_Column.ReadOnly = true;
            this.Name_Column.Width = 68;
            // 
            // Kind_Column
            // 
            this.Kind_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Kind_Column.HeaderText = "Курсор";
            this.Kind_Column.Name = "Kind_Column";
            this.Kind_Column.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.Kind_Column.Width = 68;
            // 
            // Point_Column
            // 
            this.Point_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Point_Column.HeaderText = "тчк";
            this.Point_Column.Name = "Point_Column";
            this.Point_Column.Width = 48;
            // 
            // Time_Column
            // 
            this.Time_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Time_Column.HeaderText = "сек";
            this.Time_Column.Name = "Time_Column";
            this.Time_Column.Width = 50;
            // 
            // Tick_Column
            // 
            this.Tick_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Tick_Column.HeaderText = "тик";
            this.Tick_Column.Name = "Tick_Column";
            this.Tick_Column.Width = 49;
            // 
            // Value_Column
            // 
            this.Value_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Value_Column.HeaderText = "Значение";
            this.Value_Column.Name = "Value_Column";
            this.Value_Column.ReadOnly = true;
            // 
            // ActivePointsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( this.dataGridView1 );
            this.Name = "ActivePointsControl";
            this.Size = new System.Drawing.Size( 399, 150 );
            this.Resize += new System.EventHandler( this.ActivePointsControl_Resize );
            ( (System.ComponentModel.ISupportInitialize)( this.dataGridView1 ) ).EndInit();
            this.ResumeLayout( false );

        }

        #endregion

    }
}
