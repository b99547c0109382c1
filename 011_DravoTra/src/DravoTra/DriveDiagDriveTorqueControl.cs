/*
 * Shows drive torque as a bar and a text value. UpdateData writes either the discrete torque or
 * the percent with one decimal into the label, and always sets the bar from the absolute percent,
 * capped at the bar's Maximum of 400. Each resize rebuilds the label font from the control height.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DravoTra
{
    public class DriveDiagDriveTorqueControl : PcNcTerminalCommon.BaseUserControl
    {
        private IContainer components;
        private ProgressBar progressBar1;
        private TableLayoutPanel tableLayoutPanel1;
        private Label labelTorque;

        public DriveDiagDriveTorqueControl()
        {
            InitializeComponent();
        }

        protected override void SetControlFont(Font font)
        {
            this.Font = font;
            if (this.ClientRectangle.Height - 6 <= 0)
            {
                return;
            }
            // Unlike the italic state strip, this keeps the incoming font's style; the text height
            // is the client height minus 6 pixels.
            var labelFont = new Font(font.FontFamily, this.ClientRectangle.Height - 6, font.Style, GraphicsUnit.Pixel);

            this.labelTorque.Font = labelFont;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // This passes the base class's ControlFont rather than this.Font, so the family and
            // style come from that property.
            SetControlFont(this.ControlFont);

            base.OnSizeChanged(e);
        }

        public void UpdateData(DriveDiagDataHolder data)
        {
            if (data.ShowDiscr)
            {
                labelTorque.Text = data.CurTorqueDiscr.ToString();
            } else
            {
                labelTorque.Text = data.CurTorquePercent.ToString("F1") + "%";
            }
            // The percent is made positive, capped at 400, then rounded up: -123.45 becomes 124
            // and 512 becomes 400, which keeps the value inside the 0–400 range the bar accepts.
            progressBar1.Value = (int)Math.Ceiling((Math.Abs(data.CurTorquePercent) > 400) ? 400 : Math.Abs(data.CurTorquePercent));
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
        /// The bar fills the left 60% and the right-aligned torque label fills the right 40% of a
        /// single row.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressBar1 = new ProgressBar();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.labelTorque = new Label();
            this.tableLayoutPanel1.SuspendLayout();
            base.SuspendLayout();
            this.progressBar1.Dock = DockStyle.Fill;
            this.progressBar1.Location = new Point(1, 1);
            this.progressBar1.Margin = new System.Windows.Forms.Padding(1);
            this.progressBar1.MarqueeAnimationSpeed = 1;
            this.progressBar1.Maximum = 400;
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new Size(292, 55);
            this.progressBar1.Step = 1;
            this.progressBar1.Style = ProgressBarStyle.Continuous;
            this.progressBar1.TabIndex = 0;
            this.progressBar1.Value = 24;
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60f));
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40f));
            this.tableLayoutPanel1.Controls.Add(this.progressBar1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelTorque, 1, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel1.Size = new Size(490, 57);
            this.tableLayoutPanel1.TabIndex = 1;
            this.labelTorque.Dock = DockStyle.Fill;
            this.labelTorque.Location = new Point(295, 0);
            this.labelTorque.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
            this.labelTorque.Name = "labelTorque";
            this.labelTorque.Size = new Size(194, 57);
            this.labelTorque.TabIndex = 1;
            this.labelTorque.Text = "123.4%";
            this.labelTorque.TextAlign = ContentAlignment.MiddleRight;
            base.AutoScaleMode = AutoScaleMode.None;
            base.Controls.Add(this.tableLayoutPanel1);
            base.Name = "DriveDiagDriveTorqueControl";
            base.Size = new Size(490, 57);
            this.tableLayoutPanel1.ResumeLayout(false);
            base.ResumeLayout(false);
        }
    }
}
