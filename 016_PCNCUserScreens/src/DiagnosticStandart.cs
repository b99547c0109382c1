/*
 * Builds a diagnostic screen on the standard layout. Two graph controls fill the top-left and
 * top-right panels, and a channel axis control fills the bottom-left panel. InitControl passes the
 * server and activate flag to each child and gives the axis control the screen manager's active
 * channel. It then rebuilds _ChildControls with those three controls. Showing and destroying the
 * screen only defer to the base class.
 */
using System.ComponentModel;
using System.Drawing;
using EvvaVo;
using System.Windows.Forms;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{    
    public class DiagnosticStandart : StandartLayoutScreen
    {
        private System.ComponentModel.IContainer components = null;
        private DravoTra.ChannelAxisControl channelAxisControl1;
        private DravoTra.DiagnosticGraphControl diagnosticGraphControl1;
        private DravoTra.DiagnosticGraphControl diagnosticGraphControl2;
        
        #region Control constructor and destructor

        public DiagnosticStandart()
        {                        
            InitializeComponent();
        }
        #endregion        

        #region My functions
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            channelAxisControl1.InitControl(server, activate);
            // The channel is read once here; nothing in this class reassigns it when the active
            // channel changes later.
            channelAxisControl1.ActiveChannel = _ScreenManager.ActiveChannel;

            diagnosticGraphControl1.InitControl(server, activate);
            diagnosticGraphControl2.InitControl(server, activate);
            // Clearing first means a repeated InitControl call leaves exactly these three entries
            // rather than duplicates.
            _ChildControls.Clear();
            _ChildControls.Add(channelAxisControl1);
            _ChildControls.Add(diagnosticGraphControl1);
            _ChildControls.Add(diagnosticGraphControl2);

            return ErrorCodes.NoError;
        }

        public override void OnShowUserScreen()
        {
            base.OnShowUserScreen();
        }

        public override void DestroyControl()
        {
            base.DestroyControl();
        }
        #endregion
        
        #region Component Designer generated code	

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                // components is never assigned in this class, so this branch is skipped and only
                // base.Dispose runs.
                if(components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// The columns add up to the panel width: left 537, divider 2 at x=537, right 353 starting
        /// at x=539, so 537+2+353 = 892. Vertically, top 357 plus divider at 359 and bottom from
        /// 361 with height 213.
        /// </summary>
        private void InitializeComponent() {
            this.channelAxisControl1 = new DravoTra.ChannelAxisControl();
            this.diagnosticGraphControl1 = new DravoTra.DiagnosticGraphControl();
            this.diagnosticGraphControl2 = new DravoTra.DiagnosticGraphControl();
            this.panel_Top.SuspendLayout();
            this.panel_Bottom.SuspendLayout();
            this.panel_Top_Left.SuspendLayout();
            this.panel_Top_Right.SuspendLayout();
            this.panel_Bottom_Left.SuspendLayout();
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
            this.panel_Top_Left.Controls.Add(this.diagnosticGraphControl1);
            this.panel_Top_Left.Size = new System.Drawing.Size(537, 357);
            // 
            // panel_Top_Divider
            // 
            this.panel_Top_Divider.Location = new System.Drawing.Point(537, 0);
            this.panel_Top_Divider.Size = new System.Drawing.Size(2, 357);
            // 
            // panel_Top_Right
            // 
            this.panel_Top_Right.Controls.Add(this.diagnosticGraphControl2);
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
            this.panel_Bottom_Right.Location = new System.Drawing.Point(539, 0);
            this.panel_Bottom_Right.Size = new System.Drawing.Size(353, 213);
            // 
            // channelAxisControl1
            // 
            this.channelAxisControl1.Active = false;
            this.channelAxisControl1.ActiveChannel = null;
            this.channelAxisControl1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.channelAxisControl1.ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.channelAxisControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.channelAxisControl1.ControlFontLargeSize = 1.25F;
            this.channelAxisControl1.ControlFontSmallSize = 0.75F;
            this.channelAxisControl1.ControlForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.channelAxisControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            this.channelAxisControl1.CurrentValueWidth = 0;
            this.channelAxisControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.channelAxisControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.channelAxisControl1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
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
            // 
            // diagnosticGraphControl1
            // 
            this.diagnosticGraphControl1.Active = false;
            this.diagnosticGraphControl1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.diagnosticGraphControl1.ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.diagnosticGraphControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.diagnosticGraphControl1.ControlFontLargeSize = 1.25F;
            this.diagnosticGraphControl1.ControlFontSmallSize = 0.75F;
            this.diagnosticGraphControl1.ControlForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.diagnosticGraphControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            this.diagnosticGraphControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.diagnosticGraphControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.diagnosticGraphControl1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.diagnosticGraphControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.diagnosticGraphControl1.HeaderFont = null;
            this.diagnosticGraphControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.diagnosticGraphControl1.Location = new System.Drawing.Point(0, 0);
            this.diagnosticGraphControl1.Name = "diagnosticGraphControl1";
            this.diagnosticGraphControl1.Size = new System.Drawing.Size(535, 355);
            this.diagnosticGraphControl1.TabIndex = 0;
            this.diagnosticGraphControl1.TabStop = false;
            // 
            // diagnosticGraphControl2
            // 
            this.diagnosticGraphControl2.Active = false;
            this.diagnosticGraphControl2.ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.diagnosticGraphControl2.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.diagnosticGraphControl2.ControlFontLargeSize = 1.25F;
            this.diagnosticGraphControl2.ControlFontSmallSize = 0.75F;
            this.diagnosticGraphControl2.ControlForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.diagnosticGraphControl2.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            this.diagnosticGraphControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.diagnosticGraphControl2.HeaderBackColor = System.Drawing.Color.Empty;
            this.diagnosticGraphControl2.HeaderFont = null;
            this.diagnosticGraphControl2.HeaderForeColor = System.Drawing.Color.Empty;
            this.diagnosticGraphControl2.Location = new System.Drawing.Point(0, 0);
            this.diagnosticGraphControl2.Name = "diagnosticGraphControl2";
            this.diagnosticGraphControl2.Size = new System.Drawing.Size(351, 355);
            this.diagnosticGraphControl2.TabIndex = 0;
            this.diagnosticGraphControl2.TabStop = false;
            // 
            // DiagnosticStandart
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "DiagnosticStandart";
            this.panel_Top.ResumeLayout(false);
            this.panel_Bottom.ResumeLayout(false);
            this.panel_Top_Left.ResumeLayout(false);
            this.panel_Top_Right.ResumeLayout(false);
            this.panel_Bottom_Left.ResumeLayout(false);
            this.ResumeLayout(false);

        }

    #endregion
    }
}
