/*
 * Shows a progress bar and message while the server session runs certain kinds of work.
 * InitControl subscribes to the session's state events. The handler only records the state in
 * fields and sets _NeedRefresh. The periodic OnRefresh reads those fields to show, close or redraw
 * the screen. The screen appears only after the session has run past a short delay. Suspend and
 * Resume let other code hide it for a while without ending the session.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using EvvaVo;
using System.Diagnostics;

namespace PcNcTerminalCommon
{
    public class ProgressScreen : BaseUserDialogScreen
    {
        public ProgressScreen()
            : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// True between a Start and an End event for a watched reason; OnRefresh uses it to decide
        /// whether to show or close.
        /// </summary>
        bool _IsSession;
        /// <summary>
        /// Elapsed time since the last Start, Suspend, Resume or close, built up from the screen
        /// manager's refresh interval.
        /// </summary>
        int _MillisecondsPassed = 0;
        /// <summary>
        /// The session must run longer than this many milliseconds before the screen is shown.
        /// </summary>
        const int ShowingDelay = 500;
        uint _CurrentValue = 0;
        uint _MaxValue = uint.MaxValue;
        string _Reason;
        bool _Showing = false;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label labelMessage;
        private NCProgressBar ncProgressBar5;

        /// <summary>
        /// Runs on every refresh tick, and its steps go in this order: count time, honour
        /// suspension, show after the delay, close once the session is over, then redraw the bar.
        /// </summary>
        protected override void OnRefresh()
        {
            // The timer grows even while suspended, but Suspend and Resume reset it to zero.
            _MillisecondsPassed += _ScreenManager.RefreshInterval;

            // While suspended, an active screen is closed and nothing is redrawn, even if the
            // session goes on.
            if (bSuspended)
            {
                if (_IsSession && IsActive)
                {
                    this.Close();
                }
                return;
            }

            // With a 100 ms refresh interval, the screen shows on the sixth tick after Start, at
            // 600 ms. That tick only calls Show, and the bar is drawn on the next tick.
            if (_MillisecondsPassed > ShowingDelay)
            {
                if (_IsSession && !IsActive)
                {
                    Trace.WriteLine("OnRefresh Show " + DateTime.Now.ToString() + " _MillisecondsPassed " + _MillisecondsPassed.ToString() + " _IsSession " + _IsSession.ToString() + " _Showing " + _Showing.ToString());
                    Show();
                    return;
                }
            }
            // After End the screen closes on the next tick, and the timer is reset for the next
            // session.
            if (!_IsSession)
            {
                if (IsActive)
                {
                    _MillisecondsPassed = 0;
                    Close();
                    return;
                }
            }

            ncProgressBar5.MaxValue = (int)_MaxValue;
            ncProgressBar5.CurrentPosition = (int)_CurrentValue;
            // For example, 30 of 120 gives the text "25%". A current value of zero shows no text,
            // which also avoids a division when the maximum is zero, because Update clamps the
            // current value to the maximum.
            if (_CurrentValue > 0)
            {
                ncProgressBar5.PBarText = ((int)((((double)_CurrentValue) / _MaxValue) * 100.0)).ToString() + @"%";
            }
            else
            {
                ncProgressBar5.PBarText = "";
            }
            labelMessage.Text = _Reason;
        }

        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);
            TerminalUtilities.RecalculateFontForLabelText(labelMessage, _Reason, 0.95f, 5);
        }

        /// <summary>
        /// Returns NullPointer without subscribing if there is no server or session. A session
        /// already in progress gets a synthetic Start, so its progress is shown even though it
        /// began before this screen.
        /// </summary>
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            ErrorCodes res = base.InitControl(server, activate);
            if (res != ErrorCodes.NoError)
            {
                return res;
            }
            if (_Server == null)
            {
                return ErrorCodes.NullPointer;
            }
            if (_Server.Session == null)
            {
                return ErrorCodes.NullPointer;
            }
            _Server.Session.NewSessionState += new ChangeSessionState(Session_NewSessionState);
            if (_Server.Session.IsSessionInProgress())
            {
                SessionReasons reason = _Server.Session.GetReason(_Server.Session.ActiveSessionGuid);
                SafeChangeSessionState(SessionUpdateKind.Start, reason, 0, 0);
            }
            return ErrorCodes.NoError;
        }

        public override void DestroyControl()
        {

        }

        void Session_NewSessionState(object sender, ChangeSessionStateEventArgs args)
        {
            SafeChangeSessionState(args.updateKind, args.reason, args.maxValue, args.curValue);
        }

        void SafeChangeSessionState(SessionUpdateKind updateKind, EvvaVo.SessionReasons reason, uint maxValue, uint curValue)
        {
            InternalChangeSessionState(updateKind, reason, maxValue, curValue);
        }

        /// <summary>
        /// Runs on session events and only changes fields and _NeedRefresh. Showing, closing and
        /// drawing are left to OnRefresh.
        /// </summary>
        protected virtual void InternalChangeSessionState(SessionUpdateKind updateKind, EvvaVo.SessionReasons reason, uint maxValue, uint curValue)
        {
            // Events for any reason outside this list are ignored, so other sessions never show
            // this screen.
            if (reason != EvvaVo.SessionReasons.ExecMPA
                && reason != EvvaVo.SessionReasons.TestUpload
                && reason != EvvaVo.SessionReasons.TestMPA
                && reason != EvvaVo.SessionReasons.GetState
                && reason != EvvaVo.SessionReasons.FindRotPercentFirstRange
                && reason != EvvaVo.SessionReasons.FindRotPercentSecondRange
                && reason != EvvaVo.SessionReasons.FindingPermissibleAngle
                )
            {
                return;
            }

            switch (updateKind)
            {
                case SessionUpdateKind.Start:
                    {
                        // A Start restarts the show delay, so each session waits its own delay
                        // before the screen appears.
                        _IsSession = true;
                        _MillisecondsPassed = 0;
                        _NeedRefresh = true;
                        break;
                    }
                case SessionUpdateKind.End:
                    {
                        _IsSession = false;
                        // End also clears suspension, so the next session can be shown without
                        // calling Resume.
                        if( bSuspended )
                        {
                            bSuspended = false;
                        }
                        _NeedRefresh = true;
                        break;
                    }
                case SessionUpdateKind.Update:
                    {
                        // Clamps progress so it never goes past the maximum; for example, 130 of
                        // 120 is shown as 120 of 120.
                        if (curValue > maxValue)
                        {
                            curValue = maxValue;
                        }
                        // The message text is read only when progress actually changes, and an
                        // unchanged update causes no redraw.
                        if (_CurrentValue != curValue || _MaxValue != maxValue)
                        {
                            _CurrentValue = curValue;
                            _MaxValue = maxValue;
                            _Reason = _Server.Session.GetStringReasonValue(reason);
                            _NeedRefresh = true;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Puts the bar back to a range of 0 to 100 at position zero, redraws it and disables it.
        /// </summary>
        protected virtual void ResetState()
        {
            ncProgressBar5.MinValue = 0;
            ncProgressBar5.MaxValue = 100;
            ncProgressBar5.CurrentPosition = 0;
            ncProgressBar5.Invalidate();
            ncProgressBar5.Enabled = false;
        }

        private delegate void DlgChangeSessionState(SessionUpdateKind updateKind, SessionReasons reason, uint maxValue, uint curValue);

        bool bSuspended = false;
        /// <summary>
        /// Clears suspension and restarts the delay, so the screen appears again only after another
        /// full delay.
        /// </summary>
        internal void Resume()
        {
            bSuspended = false;

            _MillisecondsPassed = 0;
            OnRefresh();
        }

        /// <summary>
        /// Refreshes at once, so an active screen closes right away instead of on the next tick.
        /// </summary>
        internal void Suspend()
        {
            bSuspended = true;

            _MillisecondsPassed = 0;
            OnRefresh();
        }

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
            this.labelMessage = new System.Windows.Forms.Label();
            this.ncProgressBar5 = new NCProgressBar();
            this.SuspendLayout();
            // 
            // labelMessage
            // 
            this.labelMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelMessage.Location = new System.Drawing.Point(3, 15);
            this.labelMessage.MaximumSize = new System.Drawing.Size(600, 0);
            this.labelMessage.Name = "labelMessage";
            this.labelMessage.Size = new System.Drawing.Size(198, 14);
            this.labelMessage.TabIndex = 1;
            this.labelMessage.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // ncProgressBar5
            // 
            this.ncProgressBar5.AutoTextScale = true;
            this.ncProgressBar5.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.ncProgressBar5.BarHeigth = 8;
            this.ncProgressBar5.BorderColor = System.Drawing.Color.Black;
            this.ncProgressBar5.BorderWidth = 1;
            this.ncProgressBar5.CurrentPosition = 100;
            this.ncProgressBar5.Dock = System.Windows.Forms.DockStyle.Top;
            this.ncProgressBar5.Font = new System.Drawing.Font("Verdana", 9.6F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic))), System.Drawing.GraphicsUnit.Pixel);
            this.ncProgressBar5.ForeColor = System.Drawing.Color.Red;
            this.ncProgressBar5.LeftSideColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(51)))), ((int)(((byte)(102)))));
            this.ncProgressBar5.Location = new System.Drawing.Point(3, 3);
            this.ncProgressBar5.MaxValue = 150;
            this.ncProgressBar5.MinValue = 0;
            this.ncProgressBar5.Name = "ncProgressBar5";
            this.ncProgressBar5.OverrideColor = System.Drawing.Color.FromArgb(((int)(((byte)(72)))), ((int)(((byte)(109)))), ((int)(((byte)(146)))));
            this.ncProgressBar5.PBarText = "";
            this.ncProgressBar5.ProgressBarMode = true;
            this.ncProgressBar5.RigthSideColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(243)))), ((int)(((byte)(249)))));
            this.ncProgressBar5.Size = new System.Drawing.Size(390, 22);
            this.ncProgressBar5.TabIndex = 1;
            this.ncProgressBar5.Text = "ncProgressBar5";
            this.ncProgressBar5.TextAlign = System.Drawing.StringAlignment.Center;
            this.ncProgressBar5.TextColor = System.Drawing.Color.Silver;
            // 
            // ProgressScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.labelMessage);
            this.Controls.Add(this.ncProgressBar5);
            this.Name = "ProgressScreen";
            this.Padding = new System.Windows.Forms.Padding(5);
            this.Size = new System.Drawing.Size(400, 60);
            this.ResumeLayout(false);

        }
    }
}
