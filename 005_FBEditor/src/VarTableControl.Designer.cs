namespace FBEditor
{
    partial class VarTableControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.dataGridVarTable = new System.Windows.Forms.DataGridView();
            this.ColumnId = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnReadOnly = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.VarName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.VarDesc = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.VarType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.VarAddressByte = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.VarBit = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.VarValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridVarTable)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridVarTable
            // 
            this.dataGridVarTable.AllowUserToAddRows = false;
            this.dataGridVarTable.AllowUserToDeleteRows = false;
            this.dataGridVarTable.AllowUserToResizeColumns = false;
            this.dataGridVarTable.AllowUserToResizeRows = false;
            this.dataGridVarTable.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridVarTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridVarTable.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnId,
            this.ColumnReadOnly,
            this.VarName,
            this.VarDesc,
            this.VarType,
            this.VarAddressByte,
            this.VarBit,
            this.VarValue});
            this.dataGridVarTable.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridVarTable.Location = new System.Drawing.Point(0, 0);
            this.dataGridVarTable.Name = "dataGridVarTable";
            this.dataGridVarTable.RowHeadersVisible = false;
            this.dataGridVarTable.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridVarTable.Size = new System.Drawing.Size(737, 517);
            this.dataGridVarTable.TabIndex = 3;
            this.dataGridVarTable.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridVarTable_CellEndEdit);
            // 
            // ColumnId
            // 
            this.ColumnId.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.ColumnId.HeaderText = "ID";
            this.ColumnId.Name = "ColumnId";
            this.ColumnId.ReadOnly = true;
            this.ColumnId.Visible = false;
            this.ColumnId.Width = 30;
            // 
            // ColumnReadOnly
            // 
            this.ColumnReadOnly.FillWeight = 17F;
            this.ColumnReadOnly.HeaderText = "Только для чтения";
            this.ColumnReadOnly.Name = "ColumnReadOnly";
            this.ColumnReadOnly.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ColumnReadOnly.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            // 
            // VarName
            // 
            this.VarName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.VarName.HeaderText = "Имя";
            this.VarName.Name = "VarName";
            // 
            // VarDesc
            // 
            this.VarDesc.HeaderText = "Описание переменной";
            this.VarDesc.Name = "VarDesc";
            // 
            // VarType
            // 
            this.VarType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.VarType.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            this.VarType.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.VarType.HeaderText = "Тип значения";
            this.VarType.Items.AddRange(new object[] {
            "Неопределенный",
            "Битовый",
            "Аналоговый",
            "Цифровой"});
            this.VarType.Name = "VarType";
            this.VarType.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.VarType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.VarType.Width = 110;
            // 
            // VarAddressByte
            // 
            this.VarAddressByte.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.VarAddressByte.HeaderText = "Адрес байта";
            this.VarAddressByte.Name = "VarAddressByte";
            this.VarAddressByte.Width = 55;
            // 
            // VarBit
            // 
            this.VarBit.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.VarBit.DisplayStyle = System.Windows.Forms.DataGridViewComboBoxDisplayStyle.ComboBox;
            this.VarBit.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.VarBit.HeaderText = "Индекс бита";
            this.VarBit.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7"});
            this.VarBit.Name = "VarBit";
            this.VarBit.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.VarBit.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.VarBit.Width = 50;
            // 
            // VarValue
            // 
            this.VarValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.VarValue.HeaderText = "Значение";
            this.VarValue.Name = "VarValue";
            this.VarValue.ReadOnly = true;
            this.VarValue.Width = 57;
            // 
            // VarTableControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.dataGridVarTable);
            this.Name = "VarTableControl";
            this.Size = new System.Drawing.Size(737, 517);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridVarTable)).EndInit();
            this.ResumeLayout(false);
        }

        public System.Windows.Forms.DataGridView dataGridVarTable;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnId;
        private System.Windows.Forms.DataGridViewCheckBoxColumn ColumnReadOnly;
        private System.Windows.Forms.DataGridViewTextBoxColumn VarName;
        private System.Windows.Forms.DataGridViewTextBoxColumn VarDesc;
        private System.Windows.Forms.DataGridViewComboBoxColumn VarType;
        private System.Windows.Forms.DataGridViewTextBoxColumn VarAddressByte;
        private System.Windows.Forms.DataGridViewComboBoxColumn VarBit;
        private System.Windows.Forms.DataGridViewTextBoxColumn VarValue;
    }
}
