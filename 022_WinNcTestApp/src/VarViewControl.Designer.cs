using System.ComponentModel;
using System.Windows.Forms;

namespace WinNcTestApp
{
	partial class VarViewControl
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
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
			this.components = new System.ComponentModel.Container();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.dataGridView_permVars = new System.Windows.Forms.DataGridView();
			this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.contextMenuStrip_variables = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolStripMenuItem_VarAdd = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_VarEdit = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_VarDel = new System.Windows.Forms.ToolStripMenuItem();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.treeView_vars = new System.Windows.Forms.TreeView();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridView_permVars)).BeginInit();
			this.contextMenuStrip_variables.SuspendLayout();
			this.SuspendLayout();
			// 
			// splitContainer1
			// 
			this.splitContainer1.Location = new System.Drawing.Point(16, 32);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.dataGridView_permVars);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.treeView_vars);
			this.splitContainer1.Size = new System.Drawing.Size(472, 348);
			this.splitContainer1.SplitterDistance = 150;
			this.splitContainer1.TabIndex = 0;
			// 
			// dataGridView_permVars
			// 
			this.dataGridView_permVars.AllowUserToAddRows = false;
			this.dataGridView_permVars.AllowUserToDeleteRows = false;
			this.dataGridView_permVars.AllowUserToResizeRows = false;
			this.dataGridView_permVars.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridView_permVars.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2});
			this.dataGridView_permVars.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridView_permVars.Location = new System.Drawing.Point(0, 0);
			this.dataGridView_permVars.MultiSelect = false;
			this.dataGridView_permVars.Name = "dataGridView_permVars";
			this.dataGridView_permVars.RowHeadersVisible = false;
			this.dataGridView_permVars.Size = new System.Drawing.Size(472, 150);
			this.dataGridView_permVars.TabIndex = 1;
			this.dataGridView_permVars.VirtualMode = true;
			this.dataGridView_permVars.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_permVars_CellValueChanged);
			this.dataGridView_permVars.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dataGridView_permVars_CellValueNeeded);
			// 
			// dataGridViewTextBoxColumn1
			// 
			this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.dataGridViewTextBoxColumn1.HeaderText = "Имя";
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			this.dataGridViewTextBoxColumn1.ReadOnly = true;
			this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.dataGridViewTextBoxColumn1.Width = 35;
			// 
			// dataGridViewTextBoxColumn2
			// 
			this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.dataGridViewTextBoxColumn2.HeaderText = "Значение";
			this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
			this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			// 
			// contextMenuStrip_variables
			// 
			this.contextMenuStrip_variables.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem_VarAdd,
            this.toolStripMenuItem_VarEdit,
            this.toolStripMenuItem_VarDel});
			this.contextMenuStrip_variables.Name = "contextMenuStrip_variables";
			this.contextMenuStrip_variables.Size = new System.Drawing.Size(153, 70);
			this.contextMenuStrip_variables.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip_variables_Opening);
			this.contextMenuStrip_variables.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip_variables_ItemClicked);
			// 
			// toolStripMenuItem_VarAdd
			// 
			this.toolStripMenuItem_VarAdd.Name = "toolStripMenuItem_VarAdd";
			this.toolStripMenuItem_VarAdd.Size = new System.Drawing.Size(152, 22);
			this.toolStripMenuItem_VarAdd.Text = "Add variable ...";
			// 
			// toolStripMenuItem_VarEdit
			// 
			this.toolStripMenuItem_VarEdit.Name = "toolStripMenuItem_VarEdit";
			this.toolStripMenuItem_VarEdit.Size = new System.Drawing.Size(152, 22);
			this.toolStripMenuItem_VarEdit.Text = "Edit variable ...";
			// 
			// toolStripMenuItem_VarDel
			// 
			this.toolStripMenuItem_VarDel.Name = "toolStripMenuItem_VarDel";
			this.toolStripMenuItem_VarDel.Size = new System.Drawing.Size(152, 22);
			this.toolStripMenuItem_VarDel.Text = "Delete";
			// 
			// checkBox1
			// 
			this.checkBox1.Checked = true;
			this.checkBox1.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBox1.Location = new System.Drawing.Point(3, 0);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(485, 26);
			this.checkBox1.TabIndex = 0;
			this.checkBox1.Text = "Обновлять значения переменных";
			this.checkBox1.UseVisualStyleBackColor = true;
			this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
			// 
			// treeView_vars
			// 
			this.treeView_vars.ContextMenuStrip = this.contextMenuStrip_variables;
			this.treeView_vars.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeView_vars.Location = new System.Drawing.Point(0, 0);
			this.treeView_vars.Name = "treeView_vars";
			this.treeView_vars.Size = new System.Drawing.Size(472, 194);
			this.treeView_vars.TabIndex = 2;
			this.treeView_vars.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView_vars_MouseDown);
			// 
			// VarViewControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.checkBox1);
			this.Controls.Add(this.splitContainer1);
			this.Name = "VarViewControl";
			this.Size = new System.Drawing.Size(505, 383);
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridView_permVars)).EndInit();
			this.contextMenuStrip_variables.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.DataGridView dataGridView_permVars;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip_variables;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_VarAdd;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_VarEdit;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_VarDel;
		private System.Windows.Forms.CheckBox checkBox1;
		private System.Windows.Forms.TreeView treeView_vars;
	}
}
