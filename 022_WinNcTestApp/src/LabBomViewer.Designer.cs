namespace WinNcTestApp
{
    partial class LabBomViewer
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        protected System.Windows.Forms.Button button_reload;
        protected System.Windows.Forms.Button button_del_bom_utf8;
        protected System.Windows.Forms.CheckBox checkBox_kernel_only;
        protected System.Windows.Forms.DataGridView dataGridView1;
        protected System.Windows.Forms.DataGridViewTextBoxColumn Column_number;
        protected System.Windows.Forms.DataGridViewTextBoxColumn Column_bom;
        protected System.Windows.Forms.DataGridViewTextBoxColumn Column_short_filename;
        protected System.Windows.Forms.DataGridViewTextBoxColumn Column_path;
        protected System.Windows.Forms.CheckBox checkBox_bom_only;
        protected System.Windows.Forms.Button button_open_folder;
        protected System.Windows.Forms.Label label_status;
        protected System.Windows.Forms.ProgressBar progressBar1;
        protected System.Windows.Forms.CheckBox checkBox_cpp;
        protected System.Windows.Forms.CheckBox checkBox_csharp;
        protected System.Windows.Forms.CheckBox checkBox_make;
        protected System.Windows.Forms.CheckBox checkBox_txt;
        protected System.Windows.Forms.CheckBox checkBox_all;
        protected System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_del_bom;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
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
            components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            button_reload = new System.Windows.Forms.Button();
            button_del_bom_utf8 = new System.Windows.Forms.Button();
            checkBox_kernel_only = new System.Windows.Forms.CheckBox();
            dataGridView1 = new System.Windows.Forms.DataGridView();
            Column_number = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column_bom = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column_short_filename = new System.Windows.Forms.DataGridViewTextBoxColumn();
            Column_path = new System.Windows.Forms.DataGridViewTextBoxColumn();
            contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(components);
            toolStripMenuItem_del_bom = new System.Windows.Forms.ToolStripMenuItem();
            checkBox_bom_only = new System.Windows.Forms.CheckBox();
            button_open_folder = new System.Windows.Forms.Button();
            label_status = new System.Windows.Forms.Label();
            progressBar1 = new System.Windows.Forms.ProgressBar();
            checkBox_cpp = new System.Windows.Forms.CheckBox();
            checkBox_csharp = new System.Windows.Forms.CheckBox();
            checkBox_make = new System.Windows.Forms.CheckBox();
            checkBox_txt = new System.Windows.Forms.CheckBox();
            checkBox_all = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)dataGridView1).BeginInit();
            contextMenuStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // button_reload
            // 
            button_reload.Location = new System.Drawing.Point(93, 44);
            button_reload.Name = "button_reload";
            button_reload.Size = new System.Drawing.Size(69, 33);
            button_reload.TabIndex = 0;
            button_reload.Text = "Обновить";
            button_reload.UseVisualStyleBackColor = true;
            button_reload.Click += new System.EventHandler(button_reload_Click);
            // 
            // button_del_bom_utf8
            // 
            button_del_bom_utf8.Location = new System.Drawing.Point(168, 44);
            button_del_bom_utf8.Name = "button_del_bom_utf8";
            button_del_bom_utf8.Size = new System.Drawing.Size(101, 33);
            button_del_bom_utf8.TabIndex = 1;
            button_del_bom_utf8.Text = "Убрать все BOM";
            button_del_bom_utf8.UseVisualStyleBackColor = true;
            button_del_bom_utf8.Click += new System.EventHandler(button_del_bom_utf8_Click);
            // 
            // checkBox_kernel_only
            // 
            checkBox_kernel_only.Checked = true;
            checkBox_kernel_only.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBox_kernel_only.Location = new System.Drawing.Point(275, 53);
            checkBox_kernel_only.Name = "checkBox_kernel_only";
            checkBox_kernel_only.Size = new System.Drawing.Size(93, 24);
            checkBox_kernel_only.TabIndex = 2;
            checkBox_kernel_only.Text = "Только ядро";
            checkBox_kernel_only.UseVisualStyleBackColor = true;
            checkBox_kernel_only.CheckedChanged += new System.EventHandler(checkBox_kernel_only_CheckedChanged);
            // 
            // dataGridView1
            // 
            dataGridView1.AllowUserToAddRows = false;
            dataGridView1.AllowUserToDeleteRows = false;
            dataGridView1.AllowUserToResizeColumns = false;
            dataGridView1.AllowUserToResizeRows = false;
            dataGridView1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView1.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.DisplayedCells;
            dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { Column_number, Column_bom, Column_short_filename, Column_path });
            dataGridView1.ContextMenuStrip = contextMenuStrip1;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 204);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            dataGridView1.DefaultCellStyle = dataGridViewCellStyle1;
            dataGridView1.Location = new System.Drawing.Point(3, 141);
            dataGridView1.MultiSelect = false;
            dataGridView1.Name = "dataGridView1";
            dataGridView1.ReadOnly = true;
            dataGridView1.RowHeadersVisible = false;
            dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.ShowCellErrors = false;
            dataGridView1.ShowCellToolTips = false;
            dataGridView1.ShowEditingIcon = false;
            dataGridView1.ShowRowErrors = false;
            dataGridView1.Size = new System.Drawing.Size(422, 173);
            dataGridView1.TabIndex = 3;
            dataGridView1.VirtualMode = true;
            dataGridView1.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(dataGridView1_CellValueNeeded);
            dataGridView1.SelectionChanged += new System.EventHandler(dataGridView1_SelectionChanged);
            dataGridView1.MouseDown += new System.Windows.Forms.MouseEventHandler(dataGridView1_MouseDown);
            // 
            // Column_number
            // 
            Column_number.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            Column_number.Frozen = true;
            Column_number.HeaderText = "№";
            Column_number.Name = "Column_number";
            Column_number.ReadOnly = true;
            Column_number.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            Column_number.Width = 24;
            // 
            // Column_bom
            // 
            Column_bom.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            Column_bom.Frozen = true;
            Column_bom.HeaderText = "BOM";
            Column_bom.Name = "Column_bom";
            Column_bom.ReadOnly = true;
            Column_bom.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            Column_bom.Width = 37;
            // 
            // Column_short_filename
            // 
            Column_short_filename.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            Column_short_filename.Frozen = true;
            Column_short_filename.HeaderText = "Файл";
            Column_short_filename.Name = "Column_short_filename";
            Column_short_filename.ReadOnly = true;
            Column_short_filename.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            Column_short_filename.Width = 42;
            // 
            // Column_path
            // 
            Column_path.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            Column_path.HeaderText = "Путь";
            Column_path.Name = "Column_path";
            Column_path.ReadOnly = true;
            Column_path.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // contextMenuStrip1
            // 
            contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { toolStripMenuItem_del_bom });
            contextMenuStrip1.Name = "contextMenuStrip1";
            contextMenuStrip1.Size = new System.Drawing.Size(153, 48);
            // 
            // toolStripMenuItem_del_bom
            // 
            toolStripMenuItem_del_bom.Name = "toolStripMenuItem_del_bom";
            toolStripMenuItem_del_bom.Size = new System.Drawing.Size(152, 22);
            toolStripMenuItem_del_bom.Text = "Удалить БОМ";
            toolStripMenuItem_del_bom.Click += new System.EventHandler(toolStripMenuItem_del_bom_Click);
            // 
            // checkBox_bom_only
            // 
            checkBox_bom_only.Checked = true;
            checkBox_bom_only.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBox_bom_only.Location = new System.Drawing.Point(374, 53);
            checkBox_bom_only.Name = "checkBox_bom_only";
            checkBox_bom_only.Size = new System.Drawing.Size(91, 24);
            checkBox_bom_only.TabIndex = 4;
            checkBox_bom_only.Text = "Только BOM";
            checkBox_bom_only.UseVisualStyleBackColor = true;
            checkBox_bom_only.CheckedChanged += new System.EventHandler(checkBox_bom_only_CheckedChanged);
            // 
            // button_open_folder
            // 
            button_open_folder.Location = new System.Drawing.Point(9, 44);
            button_open_folder.Name = "button_open_folder";
            button_open_folder.Size = new System.Drawing.Size(78, 33);
            button_open_folder.TabIndex = 5;
            button_open_folder.Text = "Папка ...";
            button_open_folder.UseVisualStyleBackColor = true;
            button_open_folder.Click += new System.EventHandler(button_open_folder_Click);
            // 
            // label_status
            // 
            label_status.Location = new System.Drawing.Point(9, 15);
            label_status.Name = "label_status";
            label_status.Size = new System.Drawing.Size(337, 23);
            label_status.TabIndex = 6;
            label_status.Text = "Статус";
            label_status.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // progressBar1
            // 
            progressBar1.Location = new System.Drawing.Point(262, 15);
            progressBar1.Name = "progressBar1";
            progressBar1.Size = new System.Drawing.Size(181, 23);
            progressBar1.Step = 1;
            progressBar1.TabIndex = 7;
            // 
            // checkBox_cpp
            // 
            checkBox_cpp.Checked = true;
            checkBox_cpp.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBox_cpp.Location = new System.Drawing.Point(12, 98);
            checkBox_cpp.Name = "checkBox_cpp";
            checkBox_cpp.Size = new System.Drawing.Size(75, 24);
            checkBox_cpp.TabIndex = 8;
            checkBox_cpp.Text = "C++";
            checkBox_cpp.UseVisualStyleBackColor = true;
            checkBox_cpp.CheckedChanged += new System.EventHandler(checkBox_cpp_CheckedChanged);
            // 
            // checkBox_csharp
            // 
            checkBox_csharp.Checked = true;
            checkBox_csharp.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBox_csharp.Location = new System.Drawing.Point(93, 98);
            checkBox_csharp.Name = "checkBox_csharp";
            checkBox_csharp.Size = new System.Drawing.Size(69, 24);
            checkBox_csharp.TabIndex = 9;
            checkBox_csharp.Text = "C#";
            checkBox_csharp.UseVisualStyleBackColor = true;
            checkBox_csharp.CheckedChanged += new System.EventHandler(checkBox_csharp_CheckedChanged);
            // 
            // checkBox_make
            // 
            checkBox_make.Checked = true;
            checkBox_make.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBox_make.Location = new System.Drawing.Point(168, 98);
            checkBox_make.Name = "checkBox_make";
            checkBox_make.Size = new System.Drawing.Size(80, 24);
            checkBox_make.TabIndex = 10;
            checkBox_make.Text = "Makefiles";
            checkBox_make.UseVisualStyleBackColor = true;
            checkBox_make.CheckedChanged += new System.EventHandler(checkBox_make_CheckedChanged);
            // 
            // checkBox_txt
            // 
            checkBox_txt.Checked = true;
            checkBox_txt.CheckState = System.Windows.Forms.CheckState.Checked;
            checkBox_txt.Location = new System.Drawing.Point(275, 98);
            checkBox_txt.Name = "checkBox_txt";
            checkBox_txt.Size = new System.Drawing.Size(81, 24);
            checkBox_txt.TabIndex = 11;
            checkBox_txt.Text = "Тексты";
            checkBox_txt.UseVisualStyleBackColor = true;
            checkBox_txt.CheckedChanged += new System.EventHandler(checkBox_txt_CheckedChanged);
            // 
            // checkBox_all
            // 
            checkBox_all.Location = new System.Drawing.Point(374, 98);
            checkBox_all.Name = "checkBox_all";
            checkBox_all.Size = new System.Drawing.Size(91, 24);
            checkBox_all.TabIndex = 12;
            checkBox_all.Text = "Всё";
            checkBox_all.UseVisualStyleBackColor = true;
            checkBox_all.CheckedChanged += new System.EventHandler(checkBox_all_CheckedChanged);
            // 
            // LabBomViewer
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(checkBox_all);
            Controls.Add(checkBox_txt);
            Controls.Add(checkBox_make);
            Controls.Add(checkBox_csharp);
            Controls.Add(checkBox_cpp);
            Controls.Add(progressBar1);
            Controls.Add(label_status);
            Controls.Add(button_open_folder);
            Controls.Add(checkBox_bom_only);
            Controls.Add(dataGridView1);
            Controls.Add(checkBox_kernel_only);
            Controls.Add(button_del_bom_utf8);
            Controls.Add(button_reload);
            Name = "LabBomViewer";
            Size = new System.Drawing.Size(465, 329);
            Resize += new System.EventHandler(LabTreeBomViewer_Resize);
            ((System.ComponentModel.ISupportInitialize)dataGridView1).EndInit();
            contextMenuStrip1.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion
    }
}
