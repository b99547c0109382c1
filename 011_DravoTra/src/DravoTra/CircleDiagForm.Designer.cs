namespace DravoTra
{

    partial class CircleDiagForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labCircleDiagControl1 = new DravoTra.LabCircleDiagControl();
            this.SuspendLayout();
            // 
            // labCircleDiagControl1
            // 
            this.labCircleDiagControl1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labCircleDiagControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labCircleDiagControl1.Location = new System.Drawing.Point(0, 0);
            this.labCircleDiagControl1.Name = "labCircleDiagControl1";
            this.labCircleDiagControl1.Size = new System.Drawing.Size(649, 458);
            this.labCircleDiagControl1.TabIndex = 0;
            // 
            // CircleDiagForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(649, 458);
            this.Controls.Add(this.labCircleDiagControl1);
            this.Name = "CircleDiagForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = const_title_text;
            this.ResumeLayout(false);

        }
        #endregion

        LabCircleDiagControl labCircleDiagControl1;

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
    }
}
