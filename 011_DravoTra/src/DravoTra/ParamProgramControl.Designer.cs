namespace DravoTra
{
    partial class ParamProgramControl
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
            this.cycleExampleImageBox = new System.Windows.Forms.PictureBox();
            this.cycleParamsDataGridView = new System.Windows.Forms.DataGridView();
            this.paramNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.valueColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.unitColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.baseControlPanel1 = new DravoTra.BaseControlPanel();
            ((System.ComponentModel.ISupportInitialize)(this.cycleExampleImageBox)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cycleParamsDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // cycleExampleImageBox
            // 
            this.cycleExampleImageBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.cycleExampleImageBox.Location = new System.Drawing.Point(3, 27);
            this.cycleExampleImageBox.Name = "cycleExampleImageBox";
            this.cycleExampleImageBox.Size = new System.Drawing.Size(100, 50);
            this.cycleExampleImageBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.cycleExampleImageBox.TabIndex = 1;
            this.cycleExampleImageBox.TabStop = false;
            // 
            // cycleParamsDataGridView
            // 
            this.cycleParamsDataGridView.AllowUserToAddRows = false;
            this.cycleParamsDataGridView.AllowUserToDeleteRows = false;
            this.cycleParamsDataGridView.AllowUserToResizeColumns = false;
            this.cycleParamsDataGridView.AllowUserToResizeRows = false;
            this.cycleParamsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.cycleParamsDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.paramNameColumn,
            this.valueColumn,
            this.unitColumn});
            this.cycleParamsDataGridView.Location = new System.Drawing.Point(206, 27);
            this.cycleParamsDataGridView.MultiSelect = false;
            this.cycleParamsDataGridView.Name = "cycleParamsDataGridView";
            this.cycleParamsDataGridView.RowHeadersVisible = false;
            this.cycleParamsDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.cycleParamsDataGridView.Size = new System.Drawing.Size(181, 150);
            this.cycleParamsDataGridView.TabIndex = 2;
            this.cycleParamsDataGridView.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.cycleParamsDataGridView_CellEndEdit);
            this.cycleParamsDataGridView.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.cycleParamsDataGridView_CellValidating);
            this.cycleParamsDataGridView.SelectionChanged += new System.EventHandler(this.cycleParamsDataGridView_SelectionChanged);
            // 
            // paramNameColumn
            // 
            this.paramNameColumn.Frozen = true;
            this.paramNameColumn.HeaderText = "Параметр";
            this.paramNameColumn.Name = "paramNameColumn";
            this.paramNameColumn.ReadOnly = true;
            // 
            // valueColumn
            // 
            this.valueColumn.Frozen = true;
            this.valueColumn.HeaderText = "Значение";
            this.valueColumn.Name = "valueColumn";
            // 
            // unitColumn
            // 
            this.unitColumn.Frozen = true;
            this.unitColumn.HeaderText = "Ед.изм.";
            this.unitColumn.Name = "unitColumn";
            this.unitColumn.ReadOnly = true;
            // 
            // descriptionLabel
            // 
            this.descriptionLabel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.descriptionLabel.Location = new System.Drawing.Point(96, 270);
            this.descriptionLabel.Name = "descriptionLabel";
            this.descriptionLabel.Size = new System.Drawing.Size(100, 23);
            this.descriptionLabel.TabIndex = 3;
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.Frozen = true;
            this.dataGridViewTextBoxColumn1.HeaderText = "Параметр";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.Frozen = true;
            this.dataGridViewTextBoxColumn2.HeaderText = "Значение";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.Frozen = true;
            this.dataGridViewTextBoxColumn3.HeaderText = "Ед.изм.";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            // 
            // baseControlPanel1
            // 
            this.baseControlPanel1.Active = false;
            this.baseControlPanel1.BackColor = System.Drawing.SystemColors.Control;
            this.baseControlPanel1.ControlBackColor = System.Drawing.SystemColors.Control;
            this.baseControlPanel1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.baseControlPanel1.ControlFontLargeSize = 1.25F;
            this.baseControlPanel1.ControlFontSmallSize = 0.75F;
            this.baseControlPanel1.ControlForeColor = System.Drawing.SystemColors.ControlText;
            this.baseControlPanel1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            this.baseControlPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.baseControlPanel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.baseControlPanel1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.baseControlPanel1.HeaderBackColor = System.Drawing.Color.Empty;
            this.baseControlPanel1.HeaderFont = null;
            this.baseControlPanel1.HeaderForeColor = System.Drawing.Color.Empty;
            this.baseControlPanel1.HeaderText = "Вставка параметрической подпрограммы";
            this.baseControlPanel1.Location = new System.Drawing.Point(0, 0);
            this.baseControlPanel1.Name = "baseControlPanel1";
            this.baseControlPanel1.Size = new System.Drawing.Size(390, 293);
            this.baseControlPanel1.TabIndex = 0;
            this.baseControlPanel1.TabStop = false;
            // 
            // ParamProgramControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.descriptionLabel);
            this.Controls.Add(this.cycleParamsDataGridView);
            this.Controls.Add(this.cycleExampleImageBox);
            this.Controls.Add(this.baseControlPanel1);
            this.Name = "ParamProgramControl";
            this.Size = new System.Drawing.Size(390, 293);
            ((System.ComponentModel.ISupportInitialize)(this.cycleExampleImageBox)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cycleParamsDataGridView)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private BaseControlPanel baseControlPanel1;
        private System.Windows.Forms.PictureBox cycleExampleImageBox;
        private System.Windows.Forms.DataGridView cycleParamsDataGridView;
        private System.Windows.Forms.Label descriptionLabel;
        private System.Windows.Forms.DataGridViewTextBoxColumn paramNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn valueColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn unitColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
    }
}
