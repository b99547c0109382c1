namespace PCNCUserScreens
{
  partial class ChannelSelectScreen
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    private DravoTra.ChannelSelectControl channelSelectControl1;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support.
    /// </summary>
    private void InitializeComponent()
    {
      this.channelSelectControl1 = new DravoTra.ChannelSelectControl();
      this.SuspendLayout();
      //
      // channelSelectControl1
      //
      this.channelSelectControl1.Active = false;
      this.channelSelectControl1.BackColor = System.Drawing.SystemColors.Control;
      this.channelSelectControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.channelSelectControl1.ControlBackColor = System.Drawing.SystemColors.Control;
      this.channelSelectControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.channelSelectControl1.ControlFontLargeSize = 1.25F;
      this.channelSelectControl1.ControlFontSmallSize = 0.75F;
      this.channelSelectControl1.ControlForeColor = System.Drawing.SystemColors.ControlText;
      this.channelSelectControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
      this.channelSelectControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.channelSelectControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
      this.channelSelectControl1.ForeColor = System.Drawing.SystemColors.ControlText;
      this.channelSelectControl1.HeaderBackColor = System.Drawing.Color.Empty;
      this.channelSelectControl1.HeaderFont = null;
      this.channelSelectControl1.HeaderForeColor = System.Drawing.Color.Empty;
      this.channelSelectControl1.Location = new System.Drawing.Point(1, 1);
      this.channelSelectControl1.Name = "channelSelectControl1";
      this.channelSelectControl1.Size = new System.Drawing.Size(650, 442);
      this.channelSelectControl1.TabIndex = 0;
      this.channelSelectControl1.TabStop = false;
      //
      // ChannelSelectScreen
      //
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.Controls.Add(this.channelSelectControl1);
      this.Name = "ChannelSelectScreen";
      this.Padding = new System.Windows.Forms.Padding(1);
      this.Size = new System.Drawing.Size(652, 444);
      this.ResumeLayout(false);
    }
  }
}
