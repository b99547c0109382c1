/*
 * Wraps an NCTracksBar that fills the control and copies each of its own range, current and
 * program-limit properties onto that bar. Each setter stores the double in a field and then pushes
 * it to the bar. The numeric values are truncated to int on the way, so 12.7 becomes 12 and -3.9
 * becomes -3. Only CurrentValue is clamped, through UpdateValues, against the stored minimum and
 * maximum, so those two should be set before the current value. Colours and fonts come from
 * UpdateInterfaceSettings, and the units flag from GuiUpdate.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;
using System.ComponentModel;

namespace DravoTra
{
	/// <summary>
	/// Summary description for PositionControl.
	/// </summary>
	public class PositionControl : BaseUserControl
	{
		/// <summary>
		/// These fields start at 0 while InitializeComponent gives the bar a range of 50..100 with
		/// 90 current, so the getters and the bar disagree until each setter has run once.
		/// </summary>
		private double _MinimumValue = 0;
		private double _MaximumValue = 0;
		private double _CurrentValue = 0;
		private double _MaximumProgramValue = 0;
		private double _MinimumProgramValue = 0;
		private bool _bMinimumProgramValueActive = false;
		private bool _bMaximumProgramValueActive = false;

		private System.ComponentModel.IContainer components = null;
        private PcNcTerminalCommon.NCTracksBar trackBarPosition;

		public double MinimumValue
		{
			get { return _MinimumValue; }
			set {
				_MinimumValue = value;
				trackBarPosition.MinimumValue = (int)value;
			} // set
		} // MinimumValue
		
		public double MaximumValue
		{
			get { return _MaximumValue; }
			set {
				_MaximumValue = value;
				trackBarPosition.MaximumValue = (int)value;
			} // set
		} // MaximumValue

		/// <summary>
		/// Setting this clamps the value into the stored range before it reaches the bar; later
		/// changes to MinimumValue or MaximumValue do not clamp it again.
		/// </summary>
		public double CurrentValue
		{
			get { return _CurrentValue; }
			set {
				_CurrentValue = value;
				UpdateValues();
			} // set
		} // CurrentValue

        public void GuiUpdate()
        {
            // The imperial-units flag is read from the screen manager's settings on each call, so
            // a settings change reaches the bar at the next GuiUpdate.
            trackBarPosition.ImperialValues = _ScreenManager.SettingsContainer.LayoutSettings.UseImperialValues;
        }

        public double MaximumProgramValue
		{
			get { return _MaximumProgramValue; }
			set {
				_MaximumProgramValue = value;
				trackBarPosition.MaximumProgramValue = (int)value;
			} // set
		} // MaximumProgramValue

		public double MinimumProgramValue
		{
			get { return _MinimumProgramValue; }
			set {
				_MinimumProgramValue = value;
				trackBarPosition.MinimumProgramValue = (int)value;
			} // set
		} // MinimumProgramValue

		public bool MinimumProgramValueActive {
			get { return _bMinimumProgramValueActive; }
			set {
				_bMinimumProgramValueActive = value;
				trackBarPosition.MinimumProgramValueActive = value;
			} // set
		} // MinimumProgramValueActive

		public bool MaximumProgramValueActive {
			get { return _bMaximumProgramValueActive; }
			set {
				_bMaximumProgramValueActive = value;
				trackBarPosition.MaximumProgramValueActive = value;
			} // set
		} // MaximumProgramValueActive

		public PositionControl()
		{
            InitializeComponent();
		}

        private void PositionControl_Resize(object sender, EventArgs e)
        {

        }

	  
		/// <summary>
		/// The minimum is tested first: with minimum 10 and maximum 100, 4 becomes 10, 250 becomes
		/// 100, and 55.9 passes through and is shown as 55. The clamped value is written back to
		/// _CurrentValue, so the getter returns it rather than what was assigned.
		/// </summary>
		private void UpdateValues() {
			if(_CurrentValue<_MinimumValue)
				_CurrentValue = _MinimumValue;
			else if(_CurrentValue>_MaximumValue)
				_CurrentValue = _MaximumValue;
            
			trackBarPosition.CurrentValue = (int)(_CurrentValue);
		} // UpdateValues

        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);
            trackBarPosition.BackColor = interfaceSettings.ControlBackColor;
            trackBarPosition.Font = interfaceSettings.ControlFont;
            trackBarPosition.ForeColor = interfaceSettings.ControlForeColor;

            // Text, border and cursor all take the control foreground colour, replacing the
            // separate cursor and text colours set in InitializeComponent.
            trackBarPosition.TextColor = interfaceSettings.ControlForeColor;
            trackBarPosition.BorderColor = interfaceSettings.ControlForeColor;
            trackBarPosition.CursorColor = interfaceSettings.ControlForeColor;
        }
        /// <summary>
        /// Write-only; the value goes straight to the bar and no copy is kept here.
        /// </summary>
        public bool Infinite { set { this.trackBarPosition.Infinite = value; } }

		#region Component Designer generated code
	  /// <summary>
	  /// Clean up any resources being used.
	  /// </summary>
		protected override void Dispose( bool disposing)
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.trackBarPosition = new PcNcTerminalCommon.NCTracksBar();
            this.SuspendLayout();
            // 
            // trackBarPosition
            // 
            this.trackBarPosition.BackgroundColor = System.Drawing.Color.White;
            this.trackBarPosition.BorderColor = System.Drawing.Color.Black;
            this.trackBarPosition.BorderWidth = 1;
            this.trackBarPosition.CurrentValue = 90D;
            this.trackBarPosition.CursorColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(109)))), ((int)(((byte)(146)))));
            this.trackBarPosition.Font = new System.Drawing.Font("Verdana", 18F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel);
            this.trackBarPosition.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trackBarPosition.Location = new System.Drawing.Point(0, 0);
            this.trackBarPosition.MaximumValue = 100D;
            this.trackBarPosition.MinimumValue = 50D;
            this.trackBarPosition.Name = "trackBarPosition";
            this.trackBarPosition.Size = new System.Drawing.Size(192, 91);
            this.trackBarPosition.TabIndex = 3;
            this.trackBarPosition.Text = "ncTracksBar1";
            this.trackBarPosition.TextAlign = System.Drawing.StringAlignment.Center;
            this.trackBarPosition.TextColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(102)))));
            // 
            // PositionControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.trackBarPosition);
            this.Name = "PositionControl";
            this.Size = new System.Drawing.Size(192, 91);
            this.Resize += new System.EventHandler(this.PositionControl_Resize);
            this.ResumeLayout(false);

        }
        #endregion
    } // PositionControl
} // DravoTra
