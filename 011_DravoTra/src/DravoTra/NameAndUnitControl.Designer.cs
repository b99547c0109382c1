namespace DravoTra
{
  partial class NameAndUnitControl
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if(disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.labelName = new System.Windows.Forms.Label();
      this.labelUnit = new System.Windows.Forms.Label();
      this.labelAxisSpindle = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // labelName
      // 
      this.labelName.Dock = System.Windows.Forms.DockStyle.Left;
      this.labelName.Location = new System.Drawing.Point(0, 0);
      this.labelName.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
      this.labelName.Name = "labelName";
      this.labelName.Padding = new System.Windows.Forms.Padding(3, 0, 0, 3);
      this.labelName.Size = new System.Drawing.Size(59, 53);
      this.labelName.TabIndex = 0;
      this.labelName.Text = "Header";
      this.labelName.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
      // 
      // labelUnit
      // 
      this.labelUnit.Dock = System.Windows.Forms.DockStyle.Fill;
      this.labelUnit.Location = new System.Drawing.Point(59, 27);
      this.labelUnit.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
      this.labelUnit.Name = "labelUnit";
      this.labelUnit.Padding = new System.Windows.Forms.Padding(0, 0, 0, 3);
      this.labelUnit.Size = new System.Drawing.Size(91, 26);
      this.labelUnit.TabIndex = 0;
      this.labelUnit.Text = "Unit";
      this.labelUnit.TextAlign = System.Drawing.ContentAlignment.BottomRight;
      // 
      // labelAxisSpindle
      // 
      this.labelAxisSpindle.Dock = System.Windows.Forms.DockStyle.Top;
      this.labelAxisSpindle.Location = new System.Drawing.Point(59, 0);
      this.labelAxisSpindle.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
      this.labelAxisSpindle.Name = "labelAxisSpindle";
      this.labelAxisSpindle.Padding = new System.Windows.Forms.Padding(0, 2, 0, 0);
      this.labelAxisSpindle.Size = new System.Drawing.Size(91, 27);
      this.labelAxisSpindle.TabIndex = 1;
      this.labelAxisSpindle.TextAlign = System.Drawing.ContentAlignment.TopRight;
      // 
      // NameAndUnitControl
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      this.Controls.Add(this.labelUnit);
      this.Controls.Add(this.labelAxisSpindle);
      this.Controls.Add(this.labelName);
      this.Name = "NameAndUnitControl";
      this.Size = new System.Drawing.Size(150, 53);
      this.FontChanged += new System.EventHandler(this.NameAndUnitControl_FontChanged);
      this.SizeChanged += new System.EventHandler(this.NameAndUnitControl_SizeChanged);
      this.ResumeLayout(false);
    }

    private System.Windows.Forms.Label labelName;
    private System.Windows.Forms.Label labelUnit;
    private System.Windows.Forms.Label labelAxisSpindle;
  }
}
