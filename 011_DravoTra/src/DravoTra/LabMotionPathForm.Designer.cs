namespace DravoTra
{
    partial class LabMotionPathForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.labMotionPathControl1 = new DravoTra.LabMotionPathControl();
            this.SuspendLayout();
            // 
            // labMotionPathControl1
            // 
            this.labMotionPathControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labMotionPathControl1.Location = new System.Drawing.Point(0, 0);
            this.labMotionPathControl1.Name = "labMotionPathControl1";
            this.labMotionPathControl1.Size = new System.Drawing.Size(632, 453);
            this.labMotionPathControl1.TabIndex = 0;
            // 
            // LabMotionPathForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(632, 453);
            this.Controls.Add(this.labMotionPathControl1);
            this.Name = "LabMotionPathForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Траектория движения";
            this.ResumeLayout(false);

        }

        #endregion

        LabMotionPathControl labMotionPathControl1;
    }
}
