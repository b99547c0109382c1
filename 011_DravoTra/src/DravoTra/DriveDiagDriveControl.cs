/*
 * Shows one drive's diagnostic row. UpdateData copies a DriveDiagDataHolder into the labels, picks
 * one status banner by severity, formats the position and velocity values, and passes the same
 * data to the three embedded child controls. UpdateInterfaceSettings sizes each label's font in
 * pixels from the label's current height. The Selected flag adds a thick border, which is drawn in
 * OnPaintBackground.
 */
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
    public partial class DriveDiagDriveControl : BaseUserControl
    {
        public DriveDiagDriveControl()
        {
            InitializeComponent();

            // This runs after InitializeComponent because the three child fields are only created
            // there. The children are added to the base class's _ChildControls list.
            _ChildControls.Add(driveDiagDriveStateControl1);
            _ChildControls.Add(driveDiagDriveAxisInfoControl1);
            _ChildControls.Add(driveDiagDriveTorqueControl1);
        }

        #region Paint

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            using (Brush backgroundBrush = new SolidBrush(ControlBackColor))
                e.Graphics.FillRectangle(backgroundBrush, ClientRectangle);

            if (Selected)
            {
                // Integer division makes halfWidth 1. The 3-pixel stroke is centred on the
                // rectangle's edge, so the rectangle is inset to keep the stroke inside the client
                // area. For a 100x50 client the rectangle is (1,1,97,47), and its stroke covers
                // pixels 0 to 99 horizontally.
                int penWidth = 3;
                int halfWidth = penWidth / 2;
                using (Pen p = new Pen(ControlForeColor, penWidth))
                    e.Graphics.DrawRectangle(p, new Rectangle(halfWidth, halfWidth, ClientSize.Width - penWidth, ClientSize.Height - penWidth));
            }
        }

        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);
            ForeColor = interfaceSettings.ControlForeColor;

            // Each font size is the label's current pixel height minus a margin, so the layout
            // must already have sized the labels. For example, a 16 px E-stop label gets a 10 px
            // italic font. A label no taller than its margin gives a size of zero or less, and the
            // Font constructor rejects such a size.
            Font labelFont = new Font(ControlFont.FontFamily, labelDriveEStop.ClientRectangle.Height - 6, FontStyle.Italic, GraphicsUnit.Pixel);
            labelDriveEStop.Font = labelFont;

            Font labelDriveNumberFont = new Font(ControlFont.FontFamily, labelDriveNumber.ClientRectangle.Height - 2, ControlFont.Style, GraphicsUnit.Pixel);
            labelDriveNumber.Font = labelDriveNumberFont;

            // The axis name uses HeaderFont's family and style, unlike the other labels, which use
            // ControlFont.
            Font labelDriveAxisNameFont = new Font(HeaderFont.FontFamily, labelDriveAxisName.ClientRectangle.Height - 6, HeaderFont.Style, GraphicsUnit.Pixel);
            labelDriveAxisName.Font = labelDriveAxisNameFont;

            Font labelDriveTypeFont = new Font(ControlFont.FontFamily, labelDriveType.ClientRectangle.Height - 6, ControlFont.Style, GraphicsUnit.Pixel);
            labelDriveType.Font = labelDriveTypeFont;
            
            // One font is shared by the three values that span two rows. A 36 px label gives 36 -
            // 12 = 24 px. The error labels are one row tall, so a 20 px row gives 14 px.
            Font labelPosFont = new Font(ControlFont.FontFamily, labelCmdPos.ClientRectangle.Height - 12, ControlFont.Style, GraphicsUnit.Pixel);
            labelCmdPos.Font = labelPosFont;
            labelCurPos.Font = labelPosFont;
            labelCurVel.Font = labelPosFont;

            Font labelErrFont = new Font(ControlFont.FontFamily, labelPosError.ClientRectangle.Height - 6, ControlFont.Style, GraphicsUnit.Pixel);
            labelPosError.Font = labelErrFont;
            labelVelError.Font = labelErrFont;
        }

        #endregion

        #region Methods

        public void UpdateData(DriveDiagDataHolder data)
        {
            labelDriveAxisName.Text = data.Name;
            labelDriveNumber.Text = data.DriveNumber.ToString();
            labelDriveType.Text = data.DriveType;

            // Only the most severe class is shown: error wins over warning, and warning wins over
            // info.
            bool error = data.IsEmergencyStopped || data.DriveStatus.HasFlag(DriveStatusFlags.EmStop) || data.DriveStatus.HasFlag(DriveStatusFlags.Error);
            bool warning = data.DriveStatus.HasFlag(DriveStatusFlags.Warning) || data.DriveStatus.HasFlag(DriveStatusFlags.LLimSw) || data.DriveStatus.HasFlag(DriveStatusFlags.RLimSw)
                || data.DriveStatus.HasFlag(DriveStatusFlags.LProgLimSw) || data.DriveStatus.HasFlag(DriveStatusFlags.RProgLimSw) || data.DriveStatus.HasFlag(DriveStatusFlags.TempMax) || data.DriveStatus.HasFlag(DriveStatusFlags.TorqMax);
            bool info = data.DriveStatus.HasFlag(DriveStatusFlags.ProbeSensor) || data.DriveStatus.HasFlag(DriveStatusFlags.ZeroSw);

            if (error)
            {
                labelDriveEStop.BackColor = Color.OrangeRed;
                // The banner names the first matching cause in this order. A global emergency stop
                // is named ahead of the drive's own EmStop flag, and EmStop is named ahead of
                // Error.
                if (data.IsEmergencyStopped)
                    labelDriveEStop.Text = "Emergency Stop";
                else if (data.DriveStatus.HasFlag(DriveStatusFlags.EmStop))
                    labelDriveEStop.Text = "Drive E-Stop";
                else if (data.DriveStatus.HasFlag(DriveStatusFlags.Error))
                    labelDriveEStop.Text = "Drive Error";
                else
                    labelDriveEStop.Text = "Error";
            }
            else if (warning)
            {
                labelDriveEStop.BackColor = Color.Gold;

                // Every active warning is listed in this fixed order. For example, TorqMax together
                // with LLimSw gives "Torque, L-".
                List<string> items = new List<string>();
                if (data.DriveStatus.HasFlag(DriveStatusFlags.Warning))
                    items.Add("Warning");
                if (data.DriveStatus.HasFlag(DriveStatusFlags.TorqMax))
                    items.Add("Torque");
                if (data.DriveStatus.HasFlag(DriveStatusFlags.TempMax))
                    items.Add("t°");
                if (data.DriveStatus.HasFlag(DriveStatusFlags.LLimSw))
                    items.Add("L-");
                if (data.DriveStatus.HasFlag(DriveStatusFlags.LProgLimSw))
                    items.Add("PL-");
                if (data.DriveStatus.HasFlag(DriveStatusFlags.RLimSw))
                    items.Add("L+");
                if (data.DriveStatus.HasFlag(DriveStatusFlags.RProgLimSw))
                    items.Add("PL+");

                labelDriveEStop.Text = string.Join(", ", items);
            }
            else if (info)
            {
                labelDriveEStop.BackColor = Color.YellowGreen;

                // Both info flags together give "Probe, Home".
                List<string> items = new List<string>();
                if (data.DriveStatus.HasFlag(DriveStatusFlags.ProbeSensor))
                    items.Add("Probe");
                if (data.DriveStatus.HasFlag(DriveStatusFlags.ZeroSw))
                    items.Add("Home");

                labelDriveEStop.Text = string.Join(", ", items);
            }
            else
            {
                // With no flags set, the banner is cleared and given the normal background colour.
                labelDriveEStop.BackColor = ControlBackColor;
                labelDriveEStop.Text = "";
            }

            // When ShowDiscr is set, the discrete values are printed with their default
            // formatting. Otherwise the values get four decimals, so 12.3 becomes "12.3000", using
            // the current culture's decimal separator.
            if (data.ShowDiscr)
            {
                labelPosError.Text = data.PosErrorDiscr.ToString();
                labelCmdPos.Text = data.CmdPosDiscr.ToString();
                labelCurPos.Text = data.CurPosDiscr.ToString();
                labelVelError.Text = data.VelErrorDiscr.ToString();
                labelCurVel.Text = data.CurVelDiscr.ToString();
            }
            else
            {
                labelPosError.Text = data.PosError.ToString("F4");
                labelCmdPos.Text = data.CmdPos.ToString("F4");
                labelCurPos.Text = data.CurPos.ToString("F4");
                labelVelError.Text = data.VelError.ToString("F4");
                labelCurVel.Text = data.CurVel.ToString("F4");
            }

            // The child controls are updated after the labels, all from the same data object.
            driveDiagDriveStateControl1.UpdateData(data);
            driveDiagDriveAxisInfoControl1.UpdateData(data);
            driveDiagDriveTorqueControl1.UpdateData(data);
        }

        #endregion

        #region Properties

        bool _selected;
        public bool Selected
        {
            get => _selected;
            set
            {
                // Invalidate is called only when the value actually changes, which forces
                // OnPaintBackground to draw or erase the border.
                if (value != _selected)
                {
                    _selected = value;
                    Invalidate();
                }
                else
                    _selected = value;
            }
        }

        #endregion
    }
}
