/*
 * Shows the state of a server session as text and a background color on one docked label.
 * NcDataUpdate works out the current text and color through GetData. It stores them only when they
 * differ from the held values, and then sets _data_changed. GuiUpdate later copies the held values
 * into label1 and clears the flag. Both take the GUI lock around the shared fields. The Get
 * methods are virtual so subclasses can change how the display is derived.
 */
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp {
    public class LabSessionControl : AbstractNcChanControl {
        #region construction and destruction
        public LabSessionControl() {
            { // init
                components = null;
                this.InitializeComponent();
                _text = "";
                // These starting values equal GetEmptyData's result, so a first NcDataUpdate with
                // no session finds no change and leaves _data_changed untouched.
                _bk_color = Color.Gray;
            }
        }

        private void InitializeComponent() {
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(195, 48);
            this.label1.TabIndex = 0;
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LabSessionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Name = "LabSessionControl";
            this.Size = new System.Drawing.Size(195, 48);
            this.ResumeLayout(false);
        }


        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region member data
        protected string _text;
        protected Color _bk_color;
        protected System.ComponentModel.IContainer components;
        protected System.Windows.Forms.Label label1;
        #endregion

        #region utility functions
        /// <summary>
        /// Yields the empty look (blank text, gray) when there is no server, no session, or a
        /// session counter of zero or less; only otherwise does it defer to GetSessionData.
        /// </summary>
        protected virtual void GetData(out string text, out Color bk_color) {
            if ((_server == null) || (_server.Session == null)) {
                GetEmptyData(out text, out bk_color);
                return;
            }
            if (_server.Session.GetSessionCounter() <= 0) {
                GetEmptyData(out text, out bk_color);
                return;
            }
            GetSessionData(out text, out bk_color);
            return;
        }

        protected virtual void GetEmptyData(out string text, out Color bkColor) {
            text = "";
            bkColor = Color.Gray;
        }

        protected virtual void GetSessionData(out string text, out Color bkColor) {
            if ((_server == null) || (_server.Session == null) || !_server.Session.IsSessionInProgress()) {
                text = "";
                bkColor = Color.Gray;
                return;
            }
            // add information
            SessionReasons reason;
            uint total, remain;
            // A failed state read or a zero total also gives the empty look, which keeps the
            // division below away from zero.
            if (!(_server.Session.GetLastSessionState(out reason, out total, out remain)) || total == 0) {
                text = "";
                bkColor = Color.Gray;
                return;
            }
            uint percent = 0;
            if (total != 0) {
                // Integer division truncates: remain 19 of total 100 gives 19, and remain 1 of 3
                // gives 33.
                percent = remain * 100 / total;
            }
            // upload file: <19 %>
            text = _server.Session.GetStringReasonValue(reason) + " (" + percent.ToString() + " %)";
            if (string.IsNullOrEmpty(text)) {
                bkColor = Color.Gray;
                return;
            }
            // Cyan marks a session in progress whose state could be read.
            bkColor = Color.Cyan;
        }
        #endregion

        #region change management functions

        /// <summary>
        /// upadte the internal data based on the ncdata data values.
        /// called under lock
        /// </summary>
        public override void NcDataUpdate() {
            // get the data
            string cur_text; Color cur_bk_color;
            GetData(out cur_text, out cur_bk_color);
            // check if changed
            if (_text == cur_text
                && _bk_color == cur_bk_color) {
                // When nothing changed, the lock is skipped and _data_changed keeps its value, so
                // a repaint still pending is not cancelled.
                return;
            }
            // Both fields and the flag change under the GUI lock, so GuiUpdate never pairs a new
            // text with an old color.
            LockGui();
            _text = cur_text;
            _bk_color = cur_bk_color;
            _data_changed = true;
            UnlockGui();
        }

        public override void GuiUpdate() {
            LockGui();
            _data_changed = false;
            TextControlUtilities.SetTextAndBackColor(label1, _text, _bk_color);
            UnlockGui();
        }
        #endregion
    }
}
