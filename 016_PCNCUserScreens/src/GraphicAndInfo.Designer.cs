using System.Drawing;
using DravoTra;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{
    partial class GraphicAndInfo
    {

        #region Component Designer generated code

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        private void InitializeComponent()
        {
            this.graphicMotionControl = new GraphicMotionControl();
            this.channelAxisControl1 = new ChannelAxisControl();
            this.programViewControl1 = new ProgramViewControl();
            this.channelSpindleControl1 = new ChannelSpindleControl();

            this.panel_Top.SuspendLayout();
            this.panel_Bottom.SuspendLayout();
            this.panel_Top_Left.SuspendLayout();
            this.panel_Top_Right.SuspendLayout();
            this.panel_Bottom_Left.SuspendLayout();
            this.panel_Bottom_Right.SuspendLayout();
            this.SuspendLayout();

            // 
            // panel_Top
            // 
            this.panel_Top.Size = new System.Drawing.Size(892, 357);

            // 
            // panel_Divider
            // 
            this.panel_Divider.Location = new System.Drawing.Point(2, 359);

            // 
            // panel_Bottom
            // 
            this.panel_Bottom.Location = new System.Drawing.Point(2, 361);
            this.panel_Bottom.Size = new System.Drawing.Size(892, 213);

            // 
            // panel_Top_Left
            // 
            this.panel_Top_Left.Controls.Add(this.graphicMotionControl);
            this.panel_Top_Left.Size = new System.Drawing.Size(537, 357);

            // 
            // panel_Top_Divider
            // 
            this.panel_Top_Divider.Location = new System.Drawing.Point(537, 0);
            this.panel_Top_Divider.Size = new System.Drawing.Size(2, 357);

            // 
            // panel_Top_Right
            // 
            this.panel_Top_Right.Controls.Add(this.programViewControl1);
            this.panel_Top_Right.Location = new System.Drawing.Point(539, 0);
            this.panel_Top_Right.Size = new System.Drawing.Size(353, 357);

            // 
            // panel_Bottom_Left
            // 
            this.panel_Bottom_Left.Controls.Add(this.channelAxisControl1);
            this.panel_Bottom_Left.Size = new System.Drawing.Size(537, 213);

            // 
            // panel_Bottom_Divider
            // 
            this.panel_Bottom_Divider.Location = new System.Drawing.Point(537, 0);
            this.panel_Bottom_Divider.Size = new System.Drawing.Size(2, 213);

            // 
            // panel_Bottom_Right
            // 
            this.panel_Bottom_Right.Controls.Add(this.channelSpindleControl1);
            this.panel_Bottom_Right.Location = new System.Drawing.Point(539, 0);
            this.panel_Bottom_Right.Size = new System.Drawing.Size(353, 213);

            // 
            // graphicMotionControl
            // 
            this.graphicMotionControl.Active = false;
            this.graphicMotionControl.BackColor = System.Drawing.Color.FromArgb(239, 243, 249);
            this.graphicMotionControl.ChannelIndex = 0;
            this.graphicMotionControl.ControlBackColor = System.Drawing.Color.FromArgb(239, 243, 249);
            this.graphicMotionControl.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.graphicMotionControl.ControlFontLargeSize = 1.25f;
            this.graphicMotionControl.ControlFontSmallSize = 0.75f;
            this.graphicMotionControl.ControlForeColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.graphicMotionControl.CurrentCtrlFontSizeKind = FontSizeKind.NormalSize;
            this.graphicMotionControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.graphicMotionControl.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.graphicMotionControl.ForeColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.graphicMotionControl.HeaderBackColor = System.Drawing.Color.Empty;
            this.graphicMotionControl.HeaderFont = null;
            this.graphicMotionControl.HeaderForeColor = System.Drawing.Color.Empty;
            this.graphicMotionControl.Location = new System.Drawing.Point(0, 0);
            this.graphicMotionControl.Name = "graphicMotionControl";
            this.graphicMotionControl.Size = new System.Drawing.Size(535, 355);
            this.graphicMotionControl.TabIndex = 0;
            this.graphicMotionControl.TabStop = false;

            // 
            // channelAxisControl1
            // 
            this.channelAxisControl1.Active = false;
            this.channelAxisControl1.ActiveAxisIndex = -1;
            this.channelAxisControl1.ActiveChannel = null;
            this.channelAxisControl1.BackColor = System.Drawing.Color.FromArgb(239, 243, 249);
            this.channelAxisControl1.ControlBackColor = System.Drawing.Color.FromArgb(239, 243, 249);
            this.channelAxisControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.channelAxisControl1.ControlFontLargeSize = 1.25f;
            this.channelAxisControl1.ControlFontSmallSize = 0.75f;
            this.channelAxisControl1.ControlForeColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.channelAxisControl1.CurrentCtrlFontSizeKind = FontSizeKind.NormalSize;
            this.channelAxisControl1.CurrentValueWidth = 0;
            this.channelAxisControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.channelAxisControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.channelAxisControl1.ForeColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.channelAxisControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.channelAxisControl1.HeaderFont = null;
            this.channelAxisControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.channelAxisControl1.HeaderWidth = 0;
            this.channelAxisControl1.Icon = new PcNcTerminalCommon.Icons[32];
            this.channelAxisControl1.IconType = DravoTra.AxisCoordControlIconTypes.Axis;
            this.channelAxisControl1.Location = new System.Drawing.Point(0, 0);
            this.channelAxisControl1.MaxAxisNumber = 0;
            this.channelAxisControl1.Name = "channelAxisControl1";
            this.channelAxisControl1.ShowAxisStateIcons = false;
            this.channelAxisControl1.ShowAxShift = false;
            this.channelAxisControl1.ShowChannelHeader = true;
            this.channelAxisControl1.ShowCurrentValue = true;
            this.channelAxisControl1.ShowDistanceInsteadEndPosition = false;
            this.channelAxisControl1.ShowEndValue = true;
            this.channelAxisControl1.ShowHeader = true;
            this.channelAxisControl1.ShowImage = true;
            this.channelAxisControl1.ShowPositionTrackBar = false;
            this.channelAxisControl1.ShowUnit = true;
            this.channelAxisControl1.Size = new System.Drawing.Size(535, 211);
            this.channelAxisControl1.TabIndex = 0;
            this.channelAxisControl1.TabStop = false;
            this.channelAxisControl1.TwoChannelsMode = false;

            // 
            // programViewControl1
            // 
            this.programViewControl1.Active = false;
            this.programViewControl1.ActiveChannel = null;
            this.programViewControl1.BackColor = System.Drawing.Color.FromArgb(239, 243, 249);
            this.programViewControl1.ControlBackColor = System.Drawing.Color.FromArgb(239, 243, 249);
            this.programViewControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.programViewControl1.ControlFontLargeSize = 1.25f;
            this.programViewControl1.ControlFontSmallSize = 0.75f;
            this.programViewControl1.ControlForeColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.programViewControl1.CurrentCtrlFontSizeKind = FontSizeKind.NormalSize;
            this.programViewControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.programViewControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.programViewControl1.ForeColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.programViewControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.programViewControl1.HeaderFont = null;
            this.programViewControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.programViewControl1.Location = new System.Drawing.Point(0, 0);
            this.programViewControl1.Margin = new System.Windows.Forms.Padding(0);
            this.programViewControl1.Name = "programViewControl1";
            this.programViewControl1.ShowNumbers = true;
            this.programViewControl1.Size = new System.Drawing.Size(351, 355);
            this.programViewControl1.TabIndex = 0;
            this.programViewControl1.TabStop = false;
            this.programViewControl1.TwoChannelsMode = false;

            // 
            // channelSpindleControl1
            // 
            this.channelSpindleControl1.Active = false;
            this.channelSpindleControl1.ActiveChannel = null;
            this.channelSpindleControl1.BackColor = System.Drawing.Color.FromArgb(239, 243, 249);
            this.channelSpindleControl1.ControlBackColor = System.Drawing.Color.FromArgb(239, 243, 249);
            this.channelSpindleControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.channelSpindleControl1.ControlFontLargeSize = 1.25f;
            this.channelSpindleControl1.ControlFontSmallSize = 0.75f;
            this.channelSpindleControl1.ControlForeColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.channelSpindleControl1.CurrentCtrlFontSizeKind = FontSizeKind.NormalSize;
            this.channelSpindleControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.channelSpindleControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.channelSpindleControl1.ForeColor = System.Drawing.Color.FromArgb(224, 224, 224);
            this.channelSpindleControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.channelSpindleControl1.HeaderFont = null;
            this.channelSpindleControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.channelSpindleControl1.HeaderWidth = 110;
            this.channelSpindleControl1.Location = new System.Drawing.Point(0, 0);
            this.channelSpindleControl1.Name = "channelSpindleControl1";
            this.channelSpindleControl1.ShowActualValues = false;
            this.channelSpindleControl1.ShowHeader = true;
            this.channelSpindleControl1.ShowImage = true;
            this.channelSpindleControl1.ShowUnit = true;
            this.channelSpindleControl1.Size = new System.Drawing.Size(351, 211);
            this.channelSpindleControl1.TabIndex = 0;
            this.channelSpindleControl1.TabStop = false;
            this.channelSpindleControl1.TwoChannelsMode = false;

            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "GraphicAndInfo";
            
            this.panel_Top.ResumeLayout(false);
            this.panel_Bottom.ResumeLayout(false);
            this.panel_Top_Left.ResumeLayout(false);
            this.panel_Top_Right.ResumeLayout(false);
            this.panel_Bottom_Left.ResumeLayout(false);
            this.panel_Bottom_Right.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private GraphicMotionControl graphicMotionControl;
        private ChannelAxisControl channelAxisControl1;
        private ProgramViewControl programViewControl1;
        private ChannelSpindleControl channelSpindleControl1;
    }
}
