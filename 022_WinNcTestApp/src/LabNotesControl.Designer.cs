namespace WinNcTestApp
{
    partial class LabNotesControl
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
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.labButtonsControl1 = new WinNcTestApp.LabButtonsControl();
            this.SuspendLayout();
            // 
            // richTextBox1
            // 
            this.richTextBox1.AcceptsTab = true;
            this.richTextBox1.AutoWordSelection = true;
            this.richTextBox1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.richTextBox1.Location = new System.Drawing.Point(13, 21);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.Size = new System.Drawing.Size(186, 111);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = "Для заметок";
            this.richTextBox1.WordWrap = false;
            this.richTextBox1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.richTextBox1_MouseUp);
            // 
            // labButtonsControl1
            // 
            this.labButtonsControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.labButtonsControl1.Count = 0;
            this.labButtonsControl1.FillLastItem = true;
            this.labButtonsControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.labButtonsControl1.Location = new System.Drawing.Point(13, 3);
            this.labButtonsControl1.Name = "labButtonsControl1";
            this.labButtonsControl1.Size = new System.Drawing.Size(186, 18);
            this.labButtonsControl1.TabIndex = 4;
            this.labButtonsControl1.Vert = false;
            // 
            // LabNotesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.labButtonsControl1);
            this.Controls.Add(this.richTextBox1);
            this.Name = "LabNotesControl";
            this.Size = new System.Drawing.Size(215, 140);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.RichTextBox richTextBox1;
        private LabButtonsControl labButtonsControl1;
    }
}
