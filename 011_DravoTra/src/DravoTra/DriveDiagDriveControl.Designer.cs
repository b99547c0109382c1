namespace DravoTra
{
    partial class DriveDiagDriveControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.labelDriveNumber = new System.Windows.Forms.Label();
            this.labelDriveAxisName = new System.Windows.Forms.Label();
            this.driveDiagDriveStateControl1 = new DravoTra.DriveDiagDriveStateControl();
            this.labelDriveType = new System.Windows.Forms.Label();
            this.driveDiagDriveAxisInfoControl1 = new DravoTra.DriveDiagDriveAxisInfoControl();
            this.labelCmdPos = new System.Windows.Forms.Label();
            this.labelPosError = new System.Windows.Forms.Label();
            this.labelCurPos = new System.Windows.Forms.Label();
            this.labelCurVel = new System.Windows.Forms.Label();
            this.labelVelError = new System.Windows.Forms.Label();
            this.driveDiagDriveTorqueControl1 = new DravoTra.DriveDiagDriveTorqueControl();
            this.labelDriveEStop = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 7;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 40F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 70F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 150F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33334F));
            this.tableLayoutPanel1.Controls.Add(this.labelDriveNumber, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.labelDriveAxisName, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.driveDiagDriveStateControl1, 2, 2);
            this.tableLayoutPanel1.Controls.Add(this.labelDriveType, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.driveDiagDriveAxisInfoControl1, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelCmdPos, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelPosError, 5, 2);
            this.tableLayoutPanel1.Controls.Add(this.labelCurPos, 5, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelCurVel, 6, 0);
            this.tableLayoutPanel1.Controls.Add(this.labelVelError, 6, 2);
            this.tableLayoutPanel1.Controls.Add(this.driveDiagDriveTorqueControl1, 4, 2);
            this.tableLayoutPanel1.Controls.Add(this.labelDriveEStop, 2, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(2, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(896, 56);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // labelDriveNumber
            // 
            this.labelDriveNumber.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelDriveNumber.Location = new System.Drawing.Point(3, 18);
            this.labelDriveNumber.Name = "labelDriveNumber";
            this.labelDriveNumber.Size = new System.Drawing.Size(34, 18);
            this.labelDriveNumber.TabIndex = 0;
            this.labelDriveNumber.Text = "1";
            this.labelDriveNumber.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelDriveAxisName
            // 
            this.labelDriveAxisName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelDriveAxisName.Location = new System.Drawing.Point(43, 0);
            this.labelDriveAxisName.Name = "labelDriveAxisName";
            this.tableLayoutPanel1.SetRowSpan(this.labelDriveAxisName, 2);
            this.labelDriveAxisName.Size = new System.Drawing.Size(64, 36);
            this.labelDriveAxisName.TabIndex = 1;
            this.labelDriveAxisName.Text = "X";
            this.labelDriveAxisName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // driveDiagDriveStateControl1
            // 
            this.driveDiagDriveStateControl1.Active = false;
            this.driveDiagDriveStateControl1.BackColor = System.Drawing.SystemColors.Control;
            this.driveDiagDriveStateControl1.ControlBackColor = System.Drawing.SystemColors.Control;
            this.driveDiagDriveStateControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.driveDiagDriveStateControl1.ControlFontLargeSize = 1.25F;
            this.driveDiagDriveStateControl1.ControlFontSmallSize = 0.75F;
            this.driveDiagDriveStateControl1.ControlForeColor = System.Drawing.SystemColors.ControlText;
            this.driveDiagDriveStateControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            this.driveDiagDriveStateControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.driveDiagDriveStateControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.driveDiagDriveStateControl1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.driveDiagDriveStateControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.driveDiagDriveStateControl1.HeaderFont = null;
            this.driveDiagDriveStateControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.driveDiagDriveStateControl1.Location = new System.Drawing.Point(111, 37);
            this.driveDiagDriveStateControl1.Margin = new System.Windows.Forms.Padding(1);
            this.driveDiagDriveStateControl1.Name = "driveDiagDriveStateControl1";
            this.driveDiagDriveStateControl1.Size = new System.Drawing.Size(148, 18);
            this.driveDiagDriveStateControl1.TabIndex = 2;
            this.driveDiagDriveStateControl1.TabStop = false;
            // 
            // labelDriveType
            // 
            this.labelDriveType.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelDriveType.Location = new System.Drawing.Point(43, 36);
            this.labelDriveType.Name = "labelDriveType";
            this.labelDriveType.Size = new System.Drawing.Size(64, 20);
            this.labelDriveType.TabIndex = 3;
            this.labelDriveType.Text = "VRT";
            this.labelDriveType.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // driveDiagDriveAxisInfoControl1
            // 
            this.driveDiagDriveAxisInfoControl1.Active = false;
            this.driveDiagDriveAxisInfoControl1.BackColor = System.Drawing.SystemColors.Control;
            this.driveDiagDriveAxisInfoControl1.ControlBackColor = System.Drawing.SystemColors.Control;
            this.driveDiagDriveAxisInfoControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.driveDiagDriveAxisInfoControl1.ControlFontLargeSize = 1.25F;
            this.driveDiagDriveAxisInfoControl1.ControlFontSmallSize = 0.75F;
            this.driveDiagDriveAxisInfoControl1.ControlForeColor = System.Drawing.SystemColors.ControlText;
            this.driveDiagDriveAxisInfoControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            this.driveDiagDriveAxisInfoControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.driveDiagDriveAxisInfoControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.driveDiagDriveAxisInfoControl1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.driveDiagDriveAxisInfoControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.driveDiagDriveAxisInfoControl1.HeaderFont = null;
            this.driveDiagDriveAxisInfoControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.driveDiagDriveAxisInfoControl1.Location = new System.Drawing.Point(111, 1);
            this.driveDiagDriveAxisInfoControl1.Margin = new System.Windows.Forms.Padding(1);
            this.driveDiagDriveAxisInfoControl1.Name = "driveDiagDriveAxisInfoControl1";
            this.driveDiagDriveAxisInfoControl1.Size = new System.Drawing.Size(148, 16);
            this.driveDiagDriveAxisInfoControl1.TabIndex = 4;
            this.driveDiagDriveAxisInfoControl1.TabStop = false;
            // 
            // labelCmdPos
            // 
            this.labelCmdPos.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelCmdPos.Location = new System.Drawing.Point(313, 0);
            this.labelCmdPos.Name = "labelCmdPos";
            this.tableLayoutPanel1.SetRowSpan(this.labelCmdPos, 2);
            this.labelCmdPos.Size = new System.Drawing.Size(189, 36);
            this.labelCmdPos.TabIndex = 5;
            this.labelCmdPos.Text = "12345.12345";
            this.labelCmdPos.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelPosError
            // 
            this.labelPosError.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelPosError.Location = new System.Drawing.Point(508, 36);
            this.labelPosError.Name = "labelPosError";
            this.labelPosError.Size = new System.Drawing.Size(189, 20);
            this.labelPosError.TabIndex = 6;
            this.labelPosError.Text = "+0.12345";
            this.labelPosError.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelCurPos
            // 
            this.labelCurPos.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelCurPos.Location = new System.Drawing.Point(508, 0);
            this.labelCurPos.Name = "labelCurPos";
            this.tableLayoutPanel1.SetRowSpan(this.labelCurPos, 2);
            this.labelCurPos.Size = new System.Drawing.Size(189, 36);
            this.labelCurPos.TabIndex = 7;
            this.labelCurPos.Text = "12345.12345";
            this.labelCurPos.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelCurVel
            // 
            this.labelCurVel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelCurVel.Location = new System.Drawing.Point(703, 0);
            this.labelCurVel.Name = "labelCurVel";
            this.tableLayoutPanel1.SetRowSpan(this.labelCurVel, 2);
            this.labelCurVel.Size = new System.Drawing.Size(190, 36);
            this.labelCurVel.TabIndex = 8;
            this.labelCurVel.Text = "12345.12345";
            this.labelCurVel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // labelVelError
            // 
            this.labelVelError.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelVelError.Location = new System.Drawing.Point(703, 36);
            this.labelVelError.Name = "labelVelError";
            this.labelVelError.Size = new System.Drawing.Size(190, 20);
            this.labelVelError.TabIndex = 9;
            this.labelVelError.Text = "+0.1245";
            this.labelVelError.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // driveDiagDriveTorqueControl1
            // 
            this.driveDiagDriveTorqueControl1.Active = false;
            this.driveDiagDriveTorqueControl1.BackColor = System.Drawing.SystemColors.Control;
            this.driveDiagDriveTorqueControl1.ControlBackColor = System.Drawing.SystemColors.Control;
            this.driveDiagDriveTorqueControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.driveDiagDriveTorqueControl1.ControlFontLargeSize = 1.25F;
            this.driveDiagDriveTorqueControl1.ControlFontSmallSize = 0.75F;
            this.driveDiagDriveTorqueControl1.ControlForeColor = System.Drawing.SystemColors.ControlText;
            this.driveDiagDriveTorqueControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            this.driveDiagDriveTorqueControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.driveDiagDriveTorqueControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.driveDiagDriveTorqueControl1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.driveDiagDriveTorqueControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.driveDiagDriveTorqueControl1.HeaderFont = null;
            this.driveDiagDriveTorqueControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.driveDiagDriveTorqueControl1.Location = new System.Drawing.Point(313, 36);
            this.driveDiagDriveTorqueControl1.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
            this.driveDiagDriveTorqueControl1.Name = "driveDiagDriveTorqueControl1";
            this.driveDiagDriveTorqueControl1.Size = new System.Drawing.Size(189, 20);
            this.driveDiagDriveTorqueControl1.TabIndex = 10;
            this.driveDiagDriveTorqueControl1.TabStop = false;
            // 
            // labelDriveEStop
            // 
            this.labelDriveEStop.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelDriveEStop.Location = new System.Drawing.Point(111, 19);
            this.labelDriveEStop.Margin = new System.Windows.Forms.Padding(1);
            this.labelDriveEStop.Name = "labelDriveEStop";
            this.labelDriveEStop.Size = new System.Drawing.Size(148, 16);
            this.labelDriveEStop.TabIndex = 11;
            this.labelDriveEStop.Text = "Emergency Stop";
            this.labelDriveEStop.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // DriveDiagDriveControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "DriveDiagDriveControl";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.Size = new System.Drawing.Size(900, 60);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label labelDriveNumber;
        private System.Windows.Forms.Label labelDriveAxisName;
        private DravoTra.DriveDiagDriveStateControl driveDiagDriveStateControl1;
        private System.Windows.Forms.Label labelDriveType;
        private DravoTra.DriveDiagDriveAxisInfoControl driveDiagDriveAxisInfoControl1;
        private System.Windows.Forms.Label labelCmdPos;
        private System.Windows.Forms.Label labelPosError;
        private System.Windows.Forms.Label labelCurPos;
        private System.Windows.Forms.Label labelCurVel;
        private System.Windows.Forms.Label labelVelError;
        private DriveDiagDriveTorqueControl driveDiagDriveTorqueControl1;
        private System.Windows.Forms.Label labelDriveEStop;
    }
}
