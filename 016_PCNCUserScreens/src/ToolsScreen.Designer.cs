namespace PCNCUserScreens
{
    partial class ToolsScreen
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
            this.toolsControl1 = new DravoTra.ToolsControl();
            this.SuspendLayout();
            // 
            // toolsControl1
            // 
            this.toolsControl1.Active = false;
            this.toolsControl1.ControlBackColor = System.Drawing.SystemColors.Control;
            this.toolsControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.toolsControl1.ControlFontLargeSize = 1.25F;
            this.toolsControl1.ControlFontSmallSize = 0.75F;
            this.toolsControl1.ControlForeColor = System.Drawing.SystemColors.ControlText;
            this.toolsControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            this.toolsControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.toolsControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.toolsControl1.HeaderFont = null;
            this.toolsControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.toolsControl1.Location = new System.Drawing.Point(0, 0);
            this.toolsControl1.Name = "toolsControl1";
            this.toolsControl1.Padding = new System.Windows.Forms.Padding(1);
            this.toolsControl1.Size = new System.Drawing.Size(447, 331);
            this.toolsControl1.TabIndex = 0;
            this.toolsControl1.TabStop = false;
            // 
            // ToolsScreen
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.toolsControl1);
            this.Name = "ToolsScreen";
            this.Size = new System.Drawing.Size(447, 331);
            this.ResumeLayout(false);

        }

        private DravoTra.ToolsControl toolsControl1;
    }
}
