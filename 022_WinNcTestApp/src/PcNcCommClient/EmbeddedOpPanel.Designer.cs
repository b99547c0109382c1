namespace PcNcCommClient
{
    partial class EmbeddedOpPanel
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
            this.SuspendLayout();
            // 
            // EmbeddedOpPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(514, 70);
            this.ControlBox = false;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "EmbeddedOpPanel";
            this.Text = "Встроенная виртуальная панель оператора";
            this.Load += new System.EventHandler(this.OpVirtualPanel_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OpVirtualPanel_FormClosing);
            this.Resize += new System.EventHandler(this.OpVirtualPanel_Resize);
            this.ResumeLayout(false);
        }
    }
}
