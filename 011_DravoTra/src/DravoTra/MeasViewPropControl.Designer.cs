namespace DravoTra
{
  partial class MeasViewPropControl
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if(disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.dataGridView1 = new System.Windows.Forms.DataGridView();
      this.Number_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Prop_NameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.Value_Column = new System.Windows.Forms.DataGridViewTextBoxColumn();
      ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
      this.SuspendLayout();
      // 
      // dataGridView1
      // 
      this.dataGridView1.AllowUserToAddRows = false;
      this.dataGridView1.AllowUserToDeleteRows = false;
      this.dataGridView1.AllowUserToOrderColumns = true;
      this.dataGridView1.AllowUserToResizeRows = false;
      this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Number_Column,
            this.Prop_NameColumn,
            this.Value_Column});
      this.dataGridView1.Location = new System.Drawing.Point(3, 0);
      this.dataGridView1.Name = "dataGridView1";
      this.dataGridView1.RowHeadersVisible = false;
      this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.dataGridView1.ShowCellErrors = false;
      this.dataGridView1.ShowEditingIcon = false;
      this.dataGridView1.ShowRowErrors = false;
      this.dataGridView1.Size = new System.Drawing.Size(231, 108);
      this.dataGridView1.TabIndex = 0;
      // 
      // Number_Column
      // 
      this.Number_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
      this.Number_Column.HeaderText = "№";
      this.Number_Column.Name = "Number_Column";
      this.Number_Column.ReadOnly = true;
      this.Number_Column.Width = 43;
      // 
      // Prop_NameColumn
      // 
      this.Prop_NameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
      this.Prop_NameColumn.HeaderText = "Свойство";
      this.Prop_NameColumn.Name = "Prop_NameColumn";
      this.Prop_NameColumn.ReadOnly = true;
      this.Prop_NameColumn.Width = 80;
      // 
      // Value_Column
      // 
      this.Value_Column.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.Value_Column.HeaderText = "Значение";
      this.Value_Column.Name = "Value_Column";
      // 
      // MeasViewPropControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.dataGridView1);
      this.Name = "MeasViewPropControl";
      this.Size = new System.Drawing.Size(369, 150);
      this.Resize += new System.EventHandler(this.MeasViewPropControl_Resize);
      ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
      this.ResumeLayout(false);
    }

    private System.Windows.Forms.DataGridView dataGridView1;
    private System.Windows.Forms.DataGridViewTextBoxColumn Number_Column;
    private System.Windows.Forms.DataGridViewTextBoxColumn Prop_NameColumn;
    private System.Windows.Forms.DataGridViewTextBoxColumn Value_Column;
  }
}
