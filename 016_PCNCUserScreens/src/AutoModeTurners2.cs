/*
 * Builds the auto-mode screen for the turners layout by placing an axis panel, a spindle panel, a
 * header panel, a G-vector panel and a program view into panels inherited from the base screen.
 * The constructor only lays out the controls. InitControl must run before UpdateView, because it
 * stores the parent screen that UpdateView reads, connects each control to the server and rebuilds
 * the shared _ChildControls list. OnShowUserScreen points the channel-bound controls at the screen
 * manager's active channel and switches the status bar to single-channel mode. UpdateView copies
 * display flags from the parent screen and the layout settings into the controls.
 */
using EvvaVo;
using DravoTra;
using PcNcTerminalCommon;
using PcNcCommClient;
using System.Windows.Forms;
using GraphPlotter;
using VoxelModeling;
using System.Drawing;
using System.ComponentModel;
namespace PCNCUserScreens
{
    internal enum ActiveCycle
    {
        AxisDeviation,
        RadiusOfBall,
        ProbeLength
    }
    public delegate void BeginMeasurement();
    public delegate void EndMeasurement();
}

namespace PCNCUserScreens.AutoMode
{
    public class AutoModeTurners2 : TurnersLayoutScreen,
        IAutoModeView
    {
        private AutoModeScreen _ParentScreen;
        private IContainer components;
        ProgramViewControl programViewControl1;
        ChannelAxisControl channelAxisControl1;
        GVectorControl gVectorControl1;
        BaseControlPanel baseControlPanel3;
        ChannelSpindleControl channelSpindleControl1;

		/// <summary>
		/// Starts at MCS; the setter stores the value and forwards it to the axis control, and no
		/// other member reads this field.
		/// </summary>
		CoordinateSystemType _currentCoordinateSystem = CoordinateSystemType.MCS;

        public AutoModeTurners2()
        {
            InitializeComponent();
        }
        public CoordinateSystemType CurrentCoordinateSystem
        {
            set
            {
                _currentCoordinateSystem = value;
				if (this.channelAxisControl1 != null)
				{
					this.channelAxisControl1.CurrentCoordinateSystem = value;
				}
            }
        }
        public void SetUserZeroOffset()
        {
			this.channelAxisControl1.SetUserZeroOffset();
        }
        /// <summary>
        /// Clearing _ChildControls first means a repeated call replaces the list instead of adding
        /// the same controls twice; this always returns NoError.
        /// </summary>
        public ErrorCodes InitControl(AbstractServer server, bool activate, AutoModeScreen parentScreen)
        {
            base.InitControl(server, activate);
            _ParentScreen = parentScreen;

			this.channelAxisControl1.InitControl(server, activate);
			this.channelSpindleControl1.InitControl(server, activate);
            _ChildControls.Clear();

			this._ChildControls.Add(this.channelSpindleControl1);
			this._ChildControls.Add(this.channelAxisControl1);
			this._ChildControls.Add(this.baseControlPanel3);

            this.programViewControl1.InitControl(server, activate);
            // The program view and the G-vector panel are switched from their designer LargeSize
            // to SmallSize only after their own InitControl has run.
            this.programViewControl1.CurrentCtrlFontSizeKind = FontSizeKind.SmallSize;
			this._ChildControls.Add(this.programViewControl1);
            this.gVectorControl1.InitControl(server, activate);
            this.gVectorControl1.CurrentCtrlFontSizeKind = FontSizeKind.SmallSize;
            this._ChildControls.Add(this.gVectorControl1);
            return ErrorCodes.NoError;
        }
		public void UpdateView()
		{
			bool showLenField = this._ParentScreen.ShowDistanceInsteadEndPosition;
			this.channelAxisControl1.ShowDistanceInsteadEndPosition = showLenField;
            this.programViewControl1.ShowNumbers = this._ParentScreen.ShowNumbers;
			this.channelSpindleControl1.ShowActualValues = _ScreenManager.SettingsContainer.LayoutSettings.ShowActualValues;
		}
        /// <summary>
        /// The base call runs first; then each of the four channel-bound controls follows the
        /// manager's active channel, while the header panel has no channel to set.
        /// </summary>
        public override void OnShowUserScreen()
        {
            base.OnShowUserScreen();
            this.gVectorControl1.ActiveChannel = _ScreenManager.ActiveChannel;
            this.channelAxisControl1.ActiveChannel = _ScreenManager.ActiveChannel;
            this.channelSpindleControl1.ActiveChannel = _ScreenManager.ActiveChannel;
            this.programViewControl1.ActiveChannel = _ScreenManager.ActiveChannel;
            ((DravoTra.StatusBarControl)(object)base._ScreenManager.StatusBarControl).TwoChannelsMode = false;
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// The left column is 537 pixels wide and split by 2-pixel dividers at y 230 and 358: the
        /// axes take 0–230, the spindle takes 232–358, and the bottom takes 360–572. In the bottom
        /// part a 32-pixel header is docked above the G-vector panel at y 32, and the 353-pixel
        /// right column holds only the program view.
        /// </summary>
        private void InitializeComponent()
        {
            this.channelAxisControl1 = new ChannelAxisControl();
            this.channelSpindleControl1 = new DravoTra.ChannelSpindleControl();
            this.gVectorControl1 = new DravoTra.GVectorControl();
            this.baseControlPanel3 = new DravoTra.BaseControlPanel();
            this.programViewControl1 = new DravoTra.ProgramViewControl();
            this.panel_Left.SuspendLayout();
            this.panel_Right.SuspendLayout();
            this.panel_Left_Top1.SuspendLayout();
            this.panel_Left_Top2.SuspendLayout();
            this.panel_Left_Bottom.SuspendLayout();
            this.panel_Right_ALL.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_Left
            // 
            this.panel_Left.Size = new System.Drawing.Size(537, 572);
            // 
            // panel_Divider
            // 
            this.panel_Divider.Location = new System.Drawing.Point(539, 2);
            // 
            // panel_Right
            // 
            this.panel_Right.Location = new System.Drawing.Point(541, 2);
            this.panel_Right.Size = new System.Drawing.Size(353, 572);
            // 
            // panel_Left_Top1
            // 
            this.panel_Left_Top1.Controls.Add(this.channelAxisControl1);
            this.panel_Left_Top1.Size = new System.Drawing.Size(537, 230);
            // 
            // panel_Left_Top2
            // 
            this.panel_Left_Top2.Controls.Add(this.channelSpindleControl1);
            this.panel_Left_Top2.Location = new System.Drawing.Point(0, 232);
            this.panel_Left_Top2.Size = new System.Drawing.Size(537, 126);
            // 
            // panel_Left_Divider1
            // 
            this.panel_Left_Divider1.Location = new System.Drawing.Point(0, 230);
            this.panel_Left_Divider1.Size = new System.Drawing.Size(537, 2);
            // 
            // panel_Left_Divider2
            // 
            this.panel_Left_Divider2.Location = new System.Drawing.Point(0, 358);
            this.panel_Left_Divider2.Size = new System.Drawing.Size(537, 2);
            // 
            // panel_Left_Bottom
            // 
            this.panel_Left_Bottom.Controls.Add(this.gVectorControl1);
            this.panel_Left_Bottom.Controls.Add(this.baseControlPanel3);
            this.panel_Left_Bottom.Location = new System.Drawing.Point(0, 360);
            this.panel_Left_Bottom.Size = new System.Drawing.Size(537, 212);
            // 
            // panel_Right_ALL
            // 
            this.panel_Right_ALL.Controls.Add(this.programViewControl1);
            this.panel_Right_ALL.Size = new System.Drawing.Size(353, 572);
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
            this.channelAxisControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.LargeSize;
            this.channelAxisControl1.CurrentValueWidth = 0;
            this.channelAxisControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.channelAxisControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.channelAxisControl1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.channelAxisControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.channelAxisControl1.HeaderFont = null;
            this.channelAxisControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.channelAxisControl1.HeaderWidth = 110;
            this.channelAxisControl1.Icon = new PcNcTerminalCommon.Icons[32];
            this.channelAxisControl1.IconType = DravoTra.AxisCoordControlIconTypes.Axis;
            this.channelAxisControl1.Location = new System.Drawing.Point(0, 0);
            this.channelAxisControl1.MaxAxisNumber = 0;
            this.channelAxisControl1.Name = "channelAxisControl1";
            this.channelAxisControl1.ShowAxShift = false;
            this.channelAxisControl1.ShowChannelHeader = true;
            this.channelAxisControl1.ShowCurrentValue = true;
            this.channelAxisControl1.ShowDistanceInsteadEndPosition = false;
            this.channelAxisControl1.ShowEndValue = true;
            this.channelAxisControl1.ShowHeader = true;
            this.channelAxisControl1.ShowImage = true;
            this.channelAxisControl1.ShowPositionTrackBar = false;
            this.channelAxisControl1.ShowUnit = true;
            this.channelAxisControl1.Size = new System.Drawing.Size(535, 228);
            this.channelAxisControl1.TabIndex = 7;
            this.channelAxisControl1.TabStop = false;
            // 
            // channelSpindleControl1
            // 
            this.channelSpindleControl1.Active = false;
            this.channelSpindleControl1.ActiveChannel = null;
            this.channelSpindleControl1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.channelSpindleControl1.ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.channelSpindleControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.channelSpindleControl1.ControlFontLargeSize = 1.25F;
            this.channelSpindleControl1.ControlFontSmallSize = 0.75F;
            this.channelSpindleControl1.ControlForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.channelSpindleControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.LargeSize;
            this.channelSpindleControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.channelSpindleControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.channelSpindleControl1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.channelSpindleControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.channelSpindleControl1.HeaderFont = null;
            this.channelSpindleControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.channelSpindleControl1.HeaderWidth = 110;
            this.channelSpindleControl1.Location = new System.Drawing.Point(0, 0);
            this.channelSpindleControl1.Name = "channelSpindleControl1";
            this.channelSpindleControl1.ShowHeader = true;
            this.channelSpindleControl1.ShowImage = true;
            this.channelSpindleControl1.ShowUnit = true;
            this.channelSpindleControl1.Size = new System.Drawing.Size(535, 124);
            this.channelSpindleControl1.TabIndex = 8;
            this.channelSpindleControl1.TabStop = false;
            // 
            // gVectorControl1
            // 
            this.gVectorControl1.Active = false;
            this.gVectorControl1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.gVectorControl1.ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.gVectorControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.gVectorControl1.ControlFontLargeSize = 1.25F;
            this.gVectorControl1.ControlFontSmallSize = 0.75F;
            this.gVectorControl1.ControlForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.gVectorControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.LargeSize;
            this.gVectorControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gVectorControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.gVectorControl1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.gVectorControl1.GVectorVisible = true;
            this.gVectorControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.gVectorControl1.HeaderFont = null;
            this.gVectorControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.gVectorControl1.Location = new System.Drawing.Point(0, 32);
            this.gVectorControl1.Name = "gVectorControl1";
            this.gVectorControl1.Padding = new System.Windows.Forms.Padding(5);
            this.gVectorControl1.Size = new System.Drawing.Size(535, 178);
            this.gVectorControl1.TabIndex = 5;
            this.gVectorControl1.TabStop = false;
            // 
            // baseControlPanel3
            // 
            this.baseControlPanel3.Active = false;
            this.baseControlPanel3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.baseControlPanel3.ControlBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.baseControlPanel3.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.baseControlPanel3.ControlFontLargeSize = 1.25F;
            this.baseControlPanel3.ControlFontSmallSize = 0.75F;
            this.baseControlPanel3.ControlForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.baseControlPanel3.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.LargeSize;
            this.baseControlPanel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.baseControlPanel3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.baseControlPanel3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.baseControlPanel3.HeaderBackColor = System.Drawing.Color.Empty;
            this.baseControlPanel3.HeaderFont = null;
            this.baseControlPanel3.HeaderForeColor = System.Drawing.Color.Empty;
            this.baseControlPanel3.HeaderText = "Активные функции";
            this.baseControlPanel3.Location = new System.Drawing.Point(0, 0);
            this.baseControlPanel3.Name = "baseControlPanel3";
            this.baseControlPanel3.Size = new System.Drawing.Size(535, 32);
            this.baseControlPanel3.TabIndex = 4;
            this.baseControlPanel3.TabStop = false;
            // 
            // programViewControl1
            // 
            this.programViewControl1.Active = false;
            this.programViewControl1.BackColor = System.Drawing.Color.FromArgb(239, 243, 249);
            this.programViewControl1.ControlBackColor = System.Drawing.Color.FromArgb(239, 243, 249);
            this.programViewControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.programViewControl1.ControlFontLargeSize = 1.25F;
            this.programViewControl1.ControlFontSmallSize = 0.75F;
            this.programViewControl1.ControlForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.programViewControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.LargeSize;
            this.programViewControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.programViewControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.programViewControl1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.programViewControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.programViewControl1.HeaderFont = null;
            this.programViewControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.programViewControl1.Location = new System.Drawing.Point(0, 0);
            this.programViewControl1.Margin = new System.Windows.Forms.Padding(0);
            this.programViewControl1.Name = "programViewControl1";
            this.programViewControl1.ShowNumbers = true;
            this.programViewControl1.Size = new System.Drawing.Size(351, 570);
            this.programViewControl1.TabIndex = 3;
            this.programViewControl1.TabStop = false;
            // 
            // AutoModeTurners2
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Name = "AutoModeTurners2";
            this.panel_Left.ResumeLayout(false);
            this.panel_Right.ResumeLayout(false);
            this.panel_Left_Top1.ResumeLayout(false);
            this.panel_Left_Top2.ResumeLayout(false);
            this.panel_Left_Bottom.ResumeLayout(false);
            this.panel_Right_ALL.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
