using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace PCNCUserScreens
{
	partial class CompensationTableScreen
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
			DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
			label1 = new Label();
			panel1 = new Panel();
			dataGridValues = new DataGridView();
			valuePosition = new DataGridViewTextBoxColumn();
			valueValue1 = new DataGridViewTextBoxColumn();
			valueValue2 = new DataGridViewTextBoxColumn();
			label2 = new Label();
			dataGridTables = new DataGridView();
			tableType = new DataGridViewTextBoxColumn();
			tableAxis = new DataGridViewTextBoxColumn();
			tableStart = new DataGridViewTextBoxColumn();
			tableIncrement = new DataGridViewTextBoxColumn();
			tableActive = new DataGridViewTextBoxColumn();
			panel1.SuspendLayout();
			((ISupportInitialize)dataGridValues).BeginInit();
			((ISupportInitialize)dataGridTables).BeginInit();
			SuspendLayout();
			// 
			// label1
			// 
			label1.Dock = DockStyle.Top;
			label1.Location = new Point(0, 0);
			label1.Name = "label1";
			label1.Size = new Size(852, 32);
			label1.TabIndex = 1;
			label1.Text = "Таблицы компенсаций";
			label1.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// panel1
			// 
			panel1.BorderStyle = BorderStyle.FixedSingle;
			panel1.Controls.Add(dataGridValues);
			panel1.Controls.Add(label2);
			panel1.Controls.Add(dataGridTables);
			panel1.Controls.Add(label1);
			panel1.Dock = DockStyle.Fill;
			panel1.Location = new Point(1, 1);
			panel1.Name = "panel1";
			panel1.Size = new Size(854, 469);
			panel1.TabIndex = 2;
			// 
			// dataGridValues
			// 
			dataGridValues.AllowUserToAddRows = false;
			dataGridValues.AllowUserToDeleteRows = false;
			dataGridValues.AllowUserToResizeColumns = false;
			dataGridValues.AllowUserToResizeRows = false;
			dataGridValues.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
			dataGridValues.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			dataGridValues.Columns.AddRange(new DataGridViewColumn[] { valuePosition, valueValue1, valueValue2 });
			dataGridValues.Dock = DockStyle.Fill;
			dataGridValues.EnableHeadersVisualStyles = false;
			dataGridValues.Location = new Point(0, 164);
			dataGridValues.MultiSelect = false;
			dataGridValues.Name = "dataGridValues";
			dataGridValues.RowHeadersVisible = false;
			dataGridValues.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
			dataGridValues.Size = new Size(852, 303);
			dataGridValues.TabIndex = 4;
			dataGridValues.CellEndEdit += dataGridValues_CellEndEdit;
			dataGridValues.CellFormatting += dataGridValues_CellFormatting;
			dataGridValues.CellValidated += dataGridValues_CellValidated;
			dataGridValues.CellValidating += dataGridValues_CellValidating;
			dataGridValues.CellValueChanged += dataGridValues_CellValueChanged;
			// 
			// valuePosition
			// 
			valuePosition.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			valuePosition.HeaderText = "Точка измерения";
			valuePosition.Name = "valuePosition";
			valuePosition.ReadOnly = true;
			valuePosition.SortMode = DataGridViewColumnSortMode.NotSortable;
			// 
			// valueValue1
			// 
			valueValue1.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			dataGridViewCellStyle1.NullValue = null;
			valueValue1.DefaultCellStyle = dataGridViewCellStyle1;
			valueValue1.HeaderText = "Величина компенсации в положительную сторону";
			valueValue1.Name = "valueValue1";
			valueValue1.SortMode = DataGridViewColumnSortMode.NotSortable;
			valueValue1.Width = 265;
			// 
			// valueValue2
			// 
			valueValue2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			valueValue2.HeaderText = "Величина компенсации в отрицательную сторону";
			valueValue2.Name = "valueValue2";
			valueValue2.SortMode = DataGridViewColumnSortMode.NotSortable;
			// 
			// label2
			// 
			label2.Dock = DockStyle.Top;
			label2.Location = new Point(0, 132);
			label2.Name = "label2";
			label2.Size = new Size(852, 32);
			label2.TabIndex = 3;
			label2.Text = "Значения выбранной таблицы";
			label2.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// dataGridTables
			// 
			dataGridTables.AllowUserToAddRows = false;
			dataGridTables.AllowUserToDeleteRows = false;
			dataGridTables.AllowUserToResizeColumns = false;
			dataGridTables.AllowUserToResizeRows = false;
			dataGridTables.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.None;
			dataGridTables.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
			dataGridTables.Columns.AddRange(new DataGridViewColumn[] { tableType, tableAxis, tableStart, tableIncrement, tableActive });
			dataGridTables.Dock = DockStyle.Top;
			dataGridTables.EnableHeadersVisualStyles = false;
			dataGridTables.Location = new Point(0, 32);
			dataGridTables.MultiSelect = false;
			dataGridTables.Name = "dataGridTables";
			dataGridTables.RowHeadersVisible = false;
			dataGridTables.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
			dataGridTables.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			dataGridTables.Size = new Size(852, 100);
			dataGridTables.TabIndex = 3;
			dataGridTables.CellFormatting += dataGridTables_CellFormatting;
			dataGridTables.CellValueChanged += dataGridTables_CellValueChanged;
			dataGridTables.SelectionChanged += dataGridTables_SelectionChanged;
			// 
			// tableType
			// 
			tableType.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			tableType.HeaderText = "Тип таблицы                    ";
			tableType.Name = "tableType";
			tableType.ReadOnly = true;
			tableType.SortMode = DataGridViewColumnSortMode.NotSortable;
			tableType.Width = 136;
			// 
			// tableAxis
			// 
			tableAxis.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			tableAxis.HeaderText = "Задействованные оси      ";
			tableAxis.Name = "tableAxis";
			tableAxis.ReadOnly = true;
			tableAxis.SortMode = DataGridViewColumnSortMode.NotSortable;
			tableAxis.Width = 142;
			// 
			// tableStart
			// 
			tableStart.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			tableStart.HeaderText = "Начало отсчета          ";
			tableStart.Name = "tableStart";
			tableStart.ReadOnly = true;
			tableStart.SortMode = DataGridViewColumnSortMode.NotSortable;
			tableStart.Width = 120;
			// 
			// tableIncrement
			// 
			tableIncrement.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			tableIncrement.HeaderText = "Шаг сетки          ";
			tableIncrement.Name = "tableIncrement";
			tableIncrement.ReadOnly = true;
			tableIncrement.SortMode = DataGridViewColumnSortMode.NotSortable;
			tableIncrement.Width = 93;
			// 
			// tableActive
			// 
			tableActive.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			tableActive.HeaderText = "Активность таблицы";
			tableActive.Name = "tableActive";
			tableActive.SortMode = DataGridViewColumnSortMode.NotSortable;
			// 
			// CompensationTableScreen
			// 
			AutoScaleMode = AutoScaleMode.None;
			Controls.Add(panel1);
			Name = "CompensationTableScreen";
			Padding = new Padding(1);
			Size = new Size(856, 471);
			panel1.ResumeLayout(false);
			((ISupportInitialize)dataGridValues).EndInit();
			((ISupportInitialize)dataGridTables).EndInit();
			ResumeLayout(false);
		}

		#endregion
		private System.Windows.Forms.Panel panel1;
		protected Label label1;
		private DataGridView dataGridTables;
		private DataGridView dataGridValues;
		protected Label label2;
		private DataGridViewTextBoxColumn tableType;
		private DataGridViewTextBoxColumn tableStart;
		private DataGridViewTextBoxColumn tableIncrement;
		private DataGridViewTextBoxColumn tableActive;
		private DataGridViewTextBoxColumn tableAxis;
		private DataGridViewTextBoxColumn valuePosition;
		private DataGridViewTextBoxColumn valueValue1;
		private DataGridViewTextBoxColumn valueValue2;
	}
}
