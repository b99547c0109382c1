/*
 * Shows the progress of the server's current session on an NCProgressBar. OnInitControl subscribes
 * to the session's state events and to server destruction, and OnDestroyControl removes the same
 * handlers. Every event passes through SafeChangeSessionState, which posts to the UI thread with
 * BeginInvoke when needed, and then to InternalChangeSessionState. There, Start enables the bar
 * and shows the reason, Update moves the bar and its percentage text, and End restores the idle
 * bar through ResetState.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
	public class SessionStateControl : BaseUserControl
	{

		/// <summary>
		/// Matches InternalChangeSessionState so that the call can be queued with BeginInvoke.
		/// </summary>
		private delegate void DlgChangeSessionState(SessionUpdateKind updateKind, SessionReasons reason, uint maxValue, uint curValue);	  
      
		/// <summary>
		/// Set by Start and cleared by End; Update events that arrive while it is false change
		/// nothing.
		/// </summary>
		private bool bIsSession = false;
	  
		private System.ComponentModel.IContainer components = null;
	    private PcNcTerminalCommon.NCProgressBar ncProgressBar4;

		public SessionStateControl()
		{
            InitializeComponent();
        }

        protected override void ReallocateControls()
        {
            Invalidate();
        }
      

		protected override ErrorCodes OnInitControl() 
		{
			// Either null returns an error before the bar is reset or any handler is subscribed.
			if (_Server == null)
				return ErrorCodes.NullPointer;

			if (_Server.Session == null)
				return ErrorCodes.NullPointer;

            ncProgressBar4.MinValue = 0;
		    
            // Replaces the full bar set in InitializeComponent with an empty, disabled one.
            ResetState();
            
			_Server.Session.NewSessionState += new ChangeSessionState(Session_NewSessionState);
            _Server.ServerDestroyed += new OnServerDestroyed(_Server_ServerDestroyed);
			// A session already running when the control initialises gets a synthetic
			// Start. The bar stays at 0 until the next Update event.
			if (_Server.Session.IsSessionInProgress())
			{
				SessionReasons reason = _Server.Session.GetReason(_Server.Session.ActiveSessionGuid);
				SafeChangeSessionState(SessionUpdateKind.Start, reason, 0, 0);
			} // if

			return (ErrorCodes.NoError);
		} 

        void _Server_ServerDestroyed(object sender, EventArgs args)
        {
            // End ignores the reason and the values, so these arguments only fill the
            // signature.
            SafeChangeSessionState(SessionUpdateKind.End, SessionReasons.FromFile, 0, 0);
        }

		protected override void OnDestroyControl()
		{
			if (_Server == null)
				return;
			
			if (_Server.Session != null)
				_Server.Session.NewSessionState -= new ChangeSessionState(Session_NewSessionState);
			// Removing a new delegate instance works because delegates compare equal by target and
			// method.
			_Server.ServerDestroyed -= new OnServerDestroyed(_Server_ServerDestroyed);
		} 

		private void Session_NewSessionState(object sender, ChangeSessionStateEventArgs args)
		{
			SafeChangeSessionState(args.updateKind, args.reason, args.maxValue, args.curValue);
		} 

		private void SafeChangeSessionState(SessionUpdateKind updateKind, SessionReasons reason, uint maxValue, uint curValue)
		{
			if (this.InvokeRequired)
			{
				DlgChangeSessionState d = new DlgChangeSessionState(InternalChangeSessionState);
				// BeginInvoke queues the call and returns at once, so the event source does not
				// wait for the UI thread.
				this.BeginInvoke(d, new object[] { updateKind, reason, maxValue, curValue });
			} // if
			else
			{
				InternalChangeSessionState(updateKind, reason, maxValue, curValue);
            }
		} 

        protected virtual void InternalChangeSessionState(SessionUpdateKind updateKind, SessionReasons reason, uint maxValue, uint curValue)
		{
            switch (updateKind)
			{
				case SessionUpdateKind.Start:
				{
					bIsSession = true;
                    ncProgressBar4.Enabled = true;
                    ncProgressBar4.Text = reason.ToString();
					break;
				}
				case SessionUpdateKind.End:
				{
					bIsSession = false;
					ResetState();
					break;
				}
				case SessionUpdateKind.Update:
				{
					if (bIsSession)
					{
						// Clamping first keeps the bar in range. With maxValue 0 the current value
						// also becomes 0, so the percentage branch never divides by zero.
						if (curValue > maxValue)
                            curValue = maxValue;
                        ncProgressBar4.MaxValue = (int)maxValue;
                        ncProgressBar4.CurrentPosition = (int)curValue;
						// Example: curValue 30 of maxValue 120 gives 0.25, times 100, so the text
						// reads 25%. The int cast truncates, so 119 of 120 shows 99%.
						if (curValue!=0)
                            ncProgressBar4.PBarText = ((int)((double)curValue / (double)maxValue * 100)).ToString() + "%";
						else
                            ncProgressBar4.PBarText = "";
						// The reason's name is shown for every reason except FromFile, which
						// clears the label.
						if (reason == SessionReasons.FromFile)
						{
                            ncProgressBar4.Text = "";
                        }
						else
						{
                            ncProgressBar4.Text = reason.ToString();
                        } // if
					} // if
					break;
				}
			} // switch
		} // InternalChangeSessionState

        /// <summary>
        /// Puts the bar back to a range of 0..100 at position 0, clears its label and disables it;
        /// Invalidate forces a repaint.
        /// </summary>
        protected virtual void ResetState()
        {
            ncProgressBar4.Text = "";
            ncProgressBar4.MaxValue = 100;
            ncProgressBar4.MinValue = 0;
            ncProgressBar4.CurrentPosition = 0;
            ncProgressBar4.Invalidate();
            ncProgressBar4.Enabled = false;
        }

		#region Component Designer generated code
		protected override void Dispose( bool disposing)
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

        

        private void InitializeComponent()
        {
            this.ncProgressBar4 = new PcNcTerminalCommon.NCProgressBar();
            this.SuspendLayout();
            // 
            // ncProgressBar4
            // 
            this.ncProgressBar4.AutoTextScale = true;
            this.ncProgressBar4.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.ncProgressBar4.BarHeigth = 8;
            this.ncProgressBar4.BorderColor = System.Drawing.Color.Black;
            this.ncProgressBar4.BorderWidth = 1;
            this.ncProgressBar4.CurrentPosition = 100;
            this.ncProgressBar4.Dock = System.Windows.Forms.DockStyle.Top;
            this.ncProgressBar4.Font = new System.Drawing.Font("Verdana", 9.6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.ncProgressBar4.ForeColor = System.Drawing.Color.Red;
            this.ncProgressBar4.LeftSideColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(102)))));
            this.ncProgressBar4.Location = new System.Drawing.Point(10, 10);
            this.ncProgressBar4.MaxValue = 100;
            this.ncProgressBar4.MinValue = 0;
            this.ncProgressBar4.Name = "ncProgressBar4";
            this.ncProgressBar4.OverrideColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(109)))), ((int)(((byte)(146)))));
            this.ncProgressBar4.PBarText = "";
            this.ncProgressBar4.ProgressBarMode = true;
            this.ncProgressBar4.RigthSideColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.ncProgressBar4.Size = new System.Drawing.Size(255, 12);
            this.ncProgressBar4.TabIndex = 1;
            this.ncProgressBar4.Text = "ncProgressBar4";
            this.ncProgressBar4.TextAlign = System.Drawing.StringAlignment.Center;
            this.ncProgressBar4.TextColor = System.Drawing.Color.DimGray;
            // 
            // SessionStateControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.ncProgressBar4);
            this.Name = "SessionStateControl";
            this.Padding = new System.Windows.Forms.Padding(10);
            this.Size = new System.Drawing.Size(275, 80);
            this.ResumeLayout(false);

        }
	  
	  
		#endregion
	} // SessionStateControl
}
