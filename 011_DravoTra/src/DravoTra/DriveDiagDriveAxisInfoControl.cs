/*
 * Shows one drive row's axis details in a four-column table: channel number, motion type, unit and
 * master number. UpdateData copies these fields from a DriveDiagDataHolder. Each resize rebuilds
 * an italic pixel font sized to the control's height.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
	public class DriveDiagDriveAxisInfoControl : BaseUserControl
	{
		private IContainer components;
		private TableLayoutPanel tableLayoutPanel1;
		private Label labelChannelNumber;
		private Label labelMotionType;
		private Label labelUnit;
		private Label labelMaster;

		public DriveDiagDriveAxisInfoControl()
		{
			InitializeComponent();
		}

		protected override void SetControlFont(Font font)
		{
			this.Font = font;
			// Sets the text height to the client height minus 6 pixels, never less than 1, so a
			// 74-pixel control uses 68-pixel text.
			int fontHeight = Math.Max(1, ClientRectangle.Height - 6);
			Font f = new Font(font.FontFamily, fontHeight, FontStyle.Italic, GraphicsUnit.Pixel);
			labelMotionType.Font = f;
			labelUnit.Font = f;
			labelChannelNumber.Font = f;
			labelMaster.Font = f;
		}

		public void UpdateData(DriveDiagDataHolder data)
		{
			labelMotionType.Text = data.MotionType;
			labelUnit.Text = data.Unit;
			labelChannelNumber.Text = data.ChanNumber.ToString();
			// A master number of zero or less is shown as "M".
			labelMaster.Text = data.MasterNumber > 0 ? data.MasterNumber.ToString() : "M";
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			SetControlFont(this.Font);
			base.OnSizeChanged(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			tableLayoutPanel1 = new TableLayoutPanel();
			labelChannelNumber = new Label();
			labelMotionType = new Label();
			labelUnit = new Label();
			labelMaster = new Label();
			tableLayoutPanel1.SuspendLayout();
			SuspendLayout();
			// tableLayoutPanel1
			tableLayoutPanel1.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
			tableLayoutPanel1.ColumnCount = 4;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 45F));
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 15F));
			tableLayoutPanel1.Controls.Add(labelChannelNumber, 0, 0);
			tableLayoutPanel1.Controls.Add(labelMotionType, 1, 0);
			tableLayoutPanel1.Controls.Add(labelUnit, 2, 0);
			tableLayoutPanel1.Controls.Add(labelMaster, 3, 0);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.Location = new Point(0, 0);
			tableLayoutPanel1.Margin = new Padding(0);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 1;
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			tableLayoutPanel1.Size = new Size(498, 74);
			tableLayoutPanel1.TabIndex = 0;
			// labelChannelNumber
			labelChannelNumber.Dock = DockStyle.Fill;
			labelChannelNumber.Location = new Point(2, 1);
			labelChannelNumber.Margin = new Padding(1, 0, 1, 0);
			labelChannelNumber.Name = "labelChannelNumber";
			labelChannelNumber.Size = new Size(71, 72);
			labelChannelNumber.TabIndex = 0;
			labelChannelNumber.Text = "1";
			labelChannelNumber.TextAlign = ContentAlignment.MiddleCenter;
			// labelMotionType
			labelMotionType.Dock = DockStyle.Fill;
			labelMotionType.Location = new Point(76, 1);
			labelMotionType.Margin = new Padding(1, 0, 1, 0);
			labelMotionType.Name = "labelMotionType";
			labelMotionType.Size = new Size(121, 72);
			labelMotionType.TabIndex = 0;
			labelMotionType.Text = "Ln";
			labelMotionType.TextAlign = ContentAlignment.MiddleCenter;
			// labelUnit
			labelUnit.Dock = DockStyle.Fill;
			labelUnit.Location = new Point(200, 1);
			labelUnit.Margin = new Padding(1, 0, 1, 0);
			labelUnit.Name = "labelUnit";
			labelUnit.Size = new Size(219, 72);
			labelUnit.TabIndex = 0;
			labelUnit.Text = "mm";
			labelUnit.TextAlign = ContentAlignment.MiddleCenter;
			// labelMaster
			labelMaster.Dock = DockStyle.Fill;
			labelMaster.Location = new Point(422, 1);
			labelMaster.Margin = new Padding(1, 0, 1, 0);
			labelMaster.Name = "labelMaster";
			labelMaster.Size = new Size(74, 72);
			labelMaster.TabIndex = 0;
			labelMaster.Text = "M";
			labelMaster.TextAlign = ContentAlignment.MiddleCenter;
			// DriveDiagDriveAxisInfoControl
			AutoScaleMode = AutoScaleMode.None;
			Controls.Add(tableLayoutPanel1);
			Name = "DriveDiagDriveAxisInfoControl";
			Size = new Size(498, 74);
			tableLayoutPanel1.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
