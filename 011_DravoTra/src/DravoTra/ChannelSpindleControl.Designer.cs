using PcNcTerminalCommon;
using System.Drawing;
using System.Windows.Forms;

namespace DravoTra
{
    public partial class ChannelSpindleControl
    {
        private void InitializeComponent()
        {
            this.panelHeader = new BaseControlPanel();
            this.SuspendLayout();
            // 
            // panelHeader
            // 
            this.panelHeader.Active = false;
            this.panelHeader.BackColor = SystemColors.Control;
            this.panelHeader.ControlBackColor = SystemColors.Control;
            this.panelHeader.ControlFont = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.panelHeader.ControlFontLargeSize = 1.25F;
            this.panelHeader.ControlFontSmallSize = 0.75F;
            this.panelHeader.ControlForeColor = SystemColors.ControlText;
            this.panelHeader.CurrentCtrlFontSizeKind = FontSizeKind.SmallSize;
            this.panelHeader.Dock = DockStyle.Top;
            this.panelHeader.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(204)));
            this.panelHeader.ForeColor = SystemColors.ControlText;
            this.panelHeader.HeaderBackColor = Color.Empty;
            this.panelHeader.HeaderFont = null;
            this.panelHeader.HeaderForeColor = Color.Empty;
            this.panelHeader.HeaderText = "Init";
            this.panelHeader.Location = new Point(0, 0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new Size(444, 32);
            this.panelHeader.TabIndex = 0;
            this.panelHeader.TabStop = false;
            // 
            // ChannelSpindleControl
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.panelHeader);
            this.Name = "ChannelSpindleControl";
            this.Size = new Size(444, 202);
            this.Resize += new System.EventHandler(this.ChannelSpindleControl_Resize);
            this.ResumeLayout(false);
        }
    }
}
