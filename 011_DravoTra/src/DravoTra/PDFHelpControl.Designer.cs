namespace DravoTra
{
    partial class PDFHelpControl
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
            this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.baseControlPanel1 = new DravoTra.BaseControlPanel();
            this.SuspendLayout();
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
            this.baseControlPanel1.HeaderText = "Справка";
            this.baseControlPanel1.Location = new System.Drawing.Point(0, 0);
            this.baseControlPanel1.Name = "baseControlPanel1";
            this.baseControlPanel1.Size = new System.Drawing.Size(390, 293);
            this.baseControlPanel1.TabIndex = 0;
            this.baseControlPanel1.TabStop = false;
            // 
            // PDFHelpControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.baseControlPanel1);
            this.Name = "PDFHelpControl";
            this.Size = new System.Drawing.Size(390, 293);
            this.ResumeLayout(false);

        }

        #endregion

        private BaseControlPanel baseControlPanel1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
    }
}
