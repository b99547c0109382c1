using System.ComponentModel;

namespace PCNCUserScreens
{
    partial class ZeroPointsOffsetScreen
    {
        private IContainer components = null;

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
            this.zeroPointsOffsetControl1 = new DravoTra.ZeroPointsOffsetControl();
            this.baseControlPanel1 = new DravoTra.BaseControlPanel();
            this.SuspendLayout();
            // 
            // zeroPointsOffsetControl1
            // 
            this.zeroPointsOffsetControl1.Active = false;
            this.zeroPointsOffsetControl1.ActiveChannel = null;
            this.zeroPointsOffsetControl1.BackColor = System.Drawing.SystemColors.Control;
            this.zeroPointsOffsetControl1.ControlBackColor = System.Drawing.SystemColors.Control;
            this.zeroPointsOffsetControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.zeroPointsOffsetControl1.ControlFontLargeSize = 1.25F;
            this.zeroPointsOffsetControl1.ControlFontSmallSize = 0.75F;
            this.zeroPointsOffsetControl1.ControlForeColor = System.Drawing.SystemColors.ControlText;
            this.zeroPointsOffsetControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            this.zeroPointsOffsetControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.zeroPointsOffsetControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.zeroPointsOffsetControl1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.zeroPointsOffsetControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.zeroPointsOffsetControl1.HeaderFont = null;
            this.zeroPointsOffsetControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.zeroPointsOffsetControl1.Location = new System.Drawing.Point(0, 32);
            this.zeroPointsOffsetControl1.Name = "zeroPointsOffsetControl1";
            this.zeroPointsOffsetControl1.Size = new System.Drawing.Size(449, 300);
            this.zeroPointsOffsetControl1.TabIndex = 0;
            this.zeroPointsOffsetControl1.TabStop = false;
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
            this.baseControlPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.baseControlPanel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.baseControlPanel1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.baseControlPanel1.HeaderBackColor = System.Drawing.Color.Empty;
            this.baseControlPanel1.HeaderFont = null;
            this.baseControlPanel1.HeaderForeColor = System.Drawing.Color.Empty;
            this.baseControlPanel1.HeaderText = "Таблица смещений программного нуля";
            this.baseControlPanel1.Location = new System.Drawing.Point(0, 0);
            this.baseControlPanel1.Name = "baseControlPanel1";
            this.baseControlPanel1.Size = new System.Drawing.Size(449, 32);
            this.baseControlPanel1.TabIndex = 1;
            this.baseControlPanel1.TabStop = false;
            // 
            // ZeroPointsOffsetScreen
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.zeroPointsOffsetControl1);
            this.Controls.Add(this.baseControlPanel1);
            this.Name = "ZeroPointsOffsetScreen";
            this.Size = new System.Drawing.Size(449, 332);
            this.ResumeLayout(false);

        }

        private global::DravoTra.ZeroPointsOffsetControl zeroPointsOffsetControl1;
        private global::DravoTra.BaseControlPanel baseControlPanel1;
    }
}
