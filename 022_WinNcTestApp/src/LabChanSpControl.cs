/*
 * Drives spindle 1 of the active channel from three buttons: clockwise start, stop and
 * counter-clockwise start, matching the M3, M5 and M4 labels. The buttons are enabled only while a
 * channel is set, the server is connected and NcFunctions is available. InternalSetChannel stores
 * the channel and refreshes that state, and each click handler checks the same conditions again
 * before calling NcFunctions.
 */
using System;
using EvvaVo;

namespace WinNcTestApp
{
	public class LabChanSpControl : AbstractChanControlLab
	{
		protected System.Windows.Forms.Button button_cw_m3;
		protected System.Windows.Forms.Button button_stop;
		protected System.Windows.Forms.Button button_ccw_m4;

		protected System.ComponentModel.IContainer components = null;
	
		public LabChanSpControl()
		{
			InitializeComponent();
			ReallocateControls();
			// Runs after layout, so the buttons start disabled unless a channel and a connected
			// server are already present.
			UpdateButtons();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.button_cw_m3 = new System.Windows.Forms.Button ();
			this.button_stop = new System.Windows.Forms.Button ();
			this.button_ccw_m4 = new System.Windows.Forms.Button ();
			this.SuspendLayout ();
			// 
			// button_cw_m3
			// 
			this.button_cw_m3.Font = new System.Drawing.Font ("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.button_cw_m3.Location = new System.Drawing.Point (3, 3);
			this.button_cw_m3.Name = "button_cw_m3";
			this.button_cw_m3.Size = new System.Drawing.Size (75, 23);
			this.button_cw_m3.TabIndex = 0;
			this.button_cw_m3.Text = "CW (M3)";
			this.button_cw_m3.UseVisualStyleBackColor = true;
			this.button_cw_m3.Click += new System.EventHandler (this.button_cw_m3_Click);
			// 
			// button_stop
			// 
			this.button_stop.Font = new System.Drawing.Font ("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.button_stop.Location = new System.Drawing.Point (84, 3);
			this.button_stop.Name = "button_stop";
			this.button_stop.Size = new System.Drawing.Size (75, 23);
			this.button_stop.TabIndex = 1;
			this.button_stop.Text = "ST (M5)";
			this.button_stop.UseVisualStyleBackColor = true;
			this.button_stop.Click += new System.EventHandler (this.button_stop_Click);
			// 
			// button_ccw_m4
			// 
			this.button_ccw_m4.Font = new System.Drawing.Font ("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(204)));
			this.button_ccw_m4.Location = new System.Drawing.Point (165, 3);
			this.button_ccw_m4.Name = "button_ccw_m4";
			this.button_ccw_m4.Size = new System.Drawing.Size (75, 23);
			this.button_ccw_m4.TabIndex = 2;
			this.button_ccw_m4.Text = "CCW (M4)";
			this.button_ccw_m4.UseVisualStyleBackColor = true;
			this.button_ccw_m4.Click += new System.EventHandler (this.button_ccw_m4_Click);
			// 
			// LabChanSpControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add (this.button_ccw_m4);
			this.Controls.Add (this.button_stop);
			this.Controls.Add (this.button_cw_m3);
			this.Name = "LabChanSpControl";
			this.Size = new System.Drawing.Size (244, 31);
			this.ResumeLayout (false);
			
         	
		}
		
		/// <summary>
		/// Размещение компонентов управления.
		/// Все расчеты выполняются в системе координат контрола.
		/// </summary>
		protected override void ReallocateControls()
		{
			int width = ClientSize.Width;
            int height = ClientSize.Height;

            // Integer division leaves a remainder that the last button absorbs: with a width of
            // 244 each button is 81 wide, placed at x 0, 81 and 162, and the third button gets 244
            // - 162 = 82.
            int button_width = width / 3;

			int x_pos = 0;
			button_cw_m3.SetBounds (x_pos, 0, button_width, height);
			x_pos += button_width;
			button_stop.SetBounds (x_pos, 0, button_width, height);
			x_pos += button_width;
			button_ccw_m4.SetBounds (x_pos, 0, width - x_pos, height);

		}
		
		
		//---------------------------------------------------------------------
		protected override void InternalSetChannel(AbstractChannel channel)
		{
         	// The enabled state depends on the channel, so it is recomputed whenever the channel
         	// changes.
         	this._activeChannel = channel;
         	UpdateButtons();
		}
        
        //---------------------------------------------------------------------
        public void UpdateButtons()
		{
			// Any exception, such as BeginInvoke failing while no window handle exists yet, is
			// swallowed and leaves the buttons as they were.
			try
			{
				// Control properties must be set on the thread that owns the handle. From another
				// thread, the update is queued with BeginInvoke and this call returns before it
				// runs.
				if (this.InvokeRequired)
				{
					DlgVoid d2 = new DlgVoid(InternalUpdateButtons);
					this.BeginInvoke(d2);
					return;
				}
				else
				{
					InternalUpdateButtons();
					return;
				}
			}
			catch{}
		}
		
		//---------------------------------------------------------------------
		public void InternalUpdateButtons()
		{
			// All three buttons are switched together, never individually.
			if (_activeChannel == null || 
                _Server == null || 
                _Server.NcFunctions == null ||
                _Server.ConnectState != ConnectStates.Connected)
			{
				button_cw_m3.Enabled = false;
				button_stop.Enabled  = false;
				button_ccw_m4.Enabled= false;
				return;
			}
			button_cw_m3.Enabled = true;
			button_stop.Enabled = true;
			button_ccw_m4.Enabled = true;
           
		}
		
		
		//---------------------------------------------------------------------
		private void button_cw_m3_Click (object sender, EventArgs e)
		{
			// Rechecked at click time because the enabled state changes only when UpdateButtons
			// runs, so the connection may have dropped since; if any check fails the click does
			// nothing.
			if (_activeChannel == null || _Server == null || _Server.NcFunctions == null || 
                _Server.ConnectState != ConnectStates.Connected)
				return;
            // The 1 selects spindle 1 of the active channel; the stop and CCW handlers use the
            // same spindle number.
            _Server.NcFunctions.StartChannelSpindel (_activeChannel.Number, 1, SpindelMotionDirection.CW);
		}
		
		//---------------------------------------------------------------------
		private void button_stop_Click (object sender, EventArgs e)
		{
			if (_activeChannel == null || 
                _Server == null || 
                _Server.NcFunctions == null || 
                _Server.ConnectState != ConnectStates.Connected)
				return;
            _Server.NcFunctions.StopChannelSpindel (_activeChannel.Number, 1);
		}
		
		//---------------------------------------------------------------------
		private void button_ccw_m4_Click (object sender, EventArgs e)
		{
			if (_activeChannel == null ||
                _Server == null ||
                _Server.NcFunctions == null ||
                _Server.ConnectState != ConnectStates.Connected)
				return;
            _Server.NcFunctions.StartChannelSpindel (_activeChannel.Number, 1, SpindelMotionDirection.CCW);
		}
    }
}
