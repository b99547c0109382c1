/*
 * Shows a drive's state as five colored cells. UpdateData colors En, A, R and Pwr from the
 * DriveStatus flags, green when the flag is set and orange-red when it is clear, and colors Ref
 * from the Referenced boolean, green or gold. Each resize calls OnSizeChanged, which calls
 * SetControlFont to rebuild the italic label font so the text tracks the control height.
 */
using EvvaVo;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DravoTra
{
    public class DriveDiagDriveStateControl : PcNcTerminalCommon.BaseUserControl
    {
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Label labelEnabled;
        private Label labelActive;
        private Label labelReady;
        private Label labelReferenced;
        private Label labelPower;

        public DriveDiagDriveStateControl()
        {
            InitializeComponent();
        }

        protected override void SetControlFont(Font font)
        {
            this.Font = font;
            // Text height follows the control: client height minus 6 pixels, so a 74-pixel control
            // gets 68-pixel text. A height of 6 or less leaves the label fonts as they are.
            if (this.ClientRectangle.Height - 6 <= 0)
            {
                return;
            }
            // One new Font is built on every call, including every resize, and all five labels
            // share that same instance.
            var labelFont = new Font(font.FontFamily, this.ClientRectangle.Height - 6, FontStyle.Italic, GraphicsUnit.Pixel);

            this.labelEnabled.Font = labelFont;
            this.labelActive.Font = labelFont;
            this.labelReady.Font = labelFont;
            this.labelPower.Font = labelFont;

            this.labelReferenced.Font = labelFont;
        }

        public void UpdateData(DriveDiagDataHolder data)
        {
            // Each flag is tested on its own: a status with Enable and Ready set but Active and
            // PowerOn clear turns En and R green and turns A and Pwr orange-red.
            this.labelEnabled.BackColor = data.DriveStatus.HasFlag(DriveStatusFlags.Enable) ? Color.ForestGreen : Color.OrangeRed;
            this.labelActive.BackColor = data.DriveStatus.HasFlag(DriveStatusFlags.Active) ? Color.ForestGreen : Color.OrangeRed;
            this.labelReady.BackColor = data.DriveStatus.HasFlag(DriveStatusFlags.Ready) ? Color.ForestGreen : Color.OrangeRed;
            this.labelPower.BackColor = data.DriveStatus.HasFlag(DriveStatusFlags.PowerOn) ? Color.ForestGreen : Color.OrangeRed;

            // Ref is not read from the status flags, and its unset color is gold, the same color
            // InitializeComponent starts it with.
            this.labelReferenced.BackColor = data.Referenced ? Color.ForestGreen : Color.Gold;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // The font is recomputed before the base handler raises SizeChanged, so listeners see
            // labels already sized for the new height.
            SetControlFont(this.Font);

            base.OnSizeChanged(e);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// There are five equal 20% columns; the column index in Controls.Add sets the order En, A,
        /// R, Pwr, Ref, not the order the labels are added.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.labelEnabled = new Label();
            this.labelActive = new Label();
            this.labelReady = new Label();
            this.labelReferenced = new Label();
            this.labelPower = new Label();
            this.tableLayoutPanel1.SuspendLayout();
            base.SuspendLayout();
            this.tableLayoutPanel1.ColumnCount = 5;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20f));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20f));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20f));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20f));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20f));
            this.tableLayoutPanel1.Controls.Add(this.labelPower, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelEnabled, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelActive, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelReady, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelReferenced, 4, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel1.Size = new Size(498, 74);
            this.tableLayoutPanel1.TabIndex = 0;
            this.labelEnabled.BackColor = Color.OrangeRed;
            this.labelEnabled.Dock = DockStyle.Fill;
            this.labelEnabled.Location = new Point(1, 0);
            this.labelEnabled.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.labelEnabled.Name = "labelEnabled";
            this.labelEnabled.Size = new Size(97, 74);
            this.labelEnabled.TabIndex = 0;
            this.labelEnabled.Text = "En";
            this.labelEnabled.TextAlign = ContentAlignment.MiddleCenter;
            this.labelActive.BackColor = Color.ForestGreen;
            this.labelActive.Dock = DockStyle.Fill;
            this.labelActive.Location = new Point(100, 0);
            this.labelActive.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.labelActive.Name = "labelActive";
            this.labelActive.Size = new Size(97, 74);
            this.labelActive.TabIndex = 0;
            this.labelActive.Text = "A";
            this.labelActive.TextAlign = ContentAlignment.MiddleCenter;
            this.labelReady.BackColor = Color.ForestGreen;
            this.labelReady.Dock = DockStyle.Fill;
            this.labelReady.Location = new Point(199, 0);
            this.labelReady.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.labelReady.Name = "labelReady";
            this.labelReady.Size = new Size(97, 74);
            this.labelReady.TabIndex = 0;
            this.labelReady.Text = "R";
            this.labelReady.TextAlign = ContentAlignment.MiddleCenter;
            this.labelReferenced.BackColor = Color.Gold;
            this.labelReferenced.Dock = DockStyle.Fill;
            this.labelReferenced.Location = new Point(397, 0);
            this.labelReferenced.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.labelReferenced.Name = "labelReferenced";
            this.labelReferenced.Size = new Size(100, 74);
            this.labelReferenced.TabIndex = 0;
            this.labelReferenced.Text = "Ref";
            this.labelReferenced.TextAlign = ContentAlignment.MiddleCenter;
            this.labelPower.BackColor = Color.ForestGreen;
            this.labelPower.Dock = DockStyle.Fill;
            this.labelPower.Location = new Point(298, 0);
            this.labelPower.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.labelPower.Name = "labelPower";
            this.labelPower.Size = new Size(97, 74);
            this.labelPower.TabIndex = 1;
            this.labelPower.Text = "Pwr";
            this.labelPower.TextAlign = ContentAlignment.MiddleCenter;
            base.AutoScaleMode = AutoScaleMode.None;
            base.Controls.Add(this.tableLayoutPanel1);
            base.Name = "DriveDiagDriveStateControl";
            base.Size = new Size(498, 74);
            this.tableLayoutPanel1.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
