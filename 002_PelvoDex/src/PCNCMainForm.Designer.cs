namespace PelvoDex
{
    partial class PCNCMainForm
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PCNCMainForm));
            this.panelBottom = new System.Windows.Forms.Panel();
            this.panelStatusBar = new System.Windows.Forms.Panel();
            this.panelRight = new System.Windows.Forms.Panel();
            this.panelHelpString = new System.Windows.Forms.Panel();
            this.panelMain = new System.Windows.Forms.Panel();
            this.messagesControl1 = new PcNcTerminalCommon.MessagesControl();
            this.panelHelpString.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelBottom
            // 
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 536);
            this.panelBottom.Margin = new System.Windows.Forms.Padding(0);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(951, 64);
            this.panelBottom.TabIndex = 0;
            // 
            // panelStatusBar
            // 
            this.panelStatusBar.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelStatusBar.Location = new System.Drawing.Point(0, 0);
            this.panelStatusBar.Margin = new System.Windows.Forms.Padding(0);
            this.panelStatusBar.Name = "panelStatusBar";
            this.panelStatusBar.Size = new System.Drawing.Size(951, 96);
            this.panelStatusBar.TabIndex = 1;
            // 
            // panelRight
            // 
            this.panelRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelRight.Location = new System.Drawing.Point(823, 96);
            this.panelRight.Margin = new System.Windows.Forms.Padding(0);
            this.panelRight.Name = "panelRight";
            this.panelRight.Size = new System.Drawing.Size(128, 408);
            this.panelRight.TabIndex = 2;
            // 
            // panelHelpString
            // 
            this.panelHelpString.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelHelpString.Controls.Add(this.messagesControl1);
            this.panelHelpString.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelHelpString.Location = new System.Drawing.Point(0, 504);
            this.panelHelpString.Name = "panelHelpString";
            this.panelHelpString.Size = new System.Drawing.Size(951, 32);
            this.panelHelpString.TabIndex = 4;
            // 
            // panelMain
            // 
            this.panelMain.BackColor = System.Drawing.SystemColors.Control;
            this.panelMain.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMain.Location = new System.Drawing.Point(0, 96);
            this.panelMain.Margin = new System.Windows.Forms.Padding(0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Size = new System.Drawing.Size(823, 408);
            this.panelMain.TabIndex = 5;
            // 
            // messagesControl1
            // 
            this.messagesControl1.Active = false;
            this.messagesControl1.BackColor = System.Drawing.SystemColors.Control;
            this.messagesControl1.ControlBackColor = System.Drawing.SystemColors.Control;
            this.messagesControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.messagesControl1.ControlFontLargeSize = 1.25F;
            this.messagesControl1.ControlFontSmallSize = 0.75F;
            this.messagesControl1.ControlForeColor = System.Drawing.SystemColors.ControlText;
            this.messagesControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            this.messagesControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.messagesControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.messagesControl1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.messagesControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.messagesControl1.HeaderFont = null;
            this.messagesControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.messagesControl1.HelpText = null;
            this.messagesControl1.Interval = 3;
            this.messagesControl1.Location = new System.Drawing.Point(0, 0);
            this.messagesControl1.Name = "messagesControl1";
            this.messagesControl1.ProgramText = null;
            this.messagesControl1.ShowKeyboardLayout = true;
            this.messagesControl1.Size = new System.Drawing.Size(949, 30);
            this.messagesControl1.TabIndex = 0;
            this.messagesControl1.TabStop = false;
            // 
            // PCNCMainForm
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(951, 600);
            this.Controls.Add(this.panelMain);
            this.Controls.Add(this.panelRight);
            this.Controls.Add(this.panelHelpString);
            this.Controls.Add(this.panelStatusBar);
            this.Controls.Add(this.panelBottom);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "PCNCMainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "GarriTo Control";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PCNCMainForm_FormClosing);
            this.Load += new System.EventHandler(this.PCNCMainForm_Load);
            this.Shown += new System.EventHandler(this.PCNCMainForm_Shown);
            this.SizeChanged += new System.EventHandler(this.Form1_SizeChanged);
            this.panelHelpString.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.Panel panelStatusBar;
        private System.Windows.Forms.Panel panelRight;
        private System.Windows.Forms.Panel panelHelpString;
        private System.Windows.Forms.Panel panelMain;
        private PcNcTerminalCommon.MessagesControl messagesControl1;
    }
}
