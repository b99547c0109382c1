/*
 * Wraps a Windows Forms button as a numbered function key that belongs to a panel and carries a
 * set of key-state flags. SetKeyState stores a new state, then refreshes the button text and
 * raises ChangeKeyState, but only when the state really changes. UpdateText runs on the button's
 * UI thread, and when called from another thread it queues the work there with BeginInvoke. The
 * button's Tag points back to this object, so handlers on the control can find it.
 */
using EvvaVo;
using System;
using System.Windows.Forms;

namespace PcNcCommClient
{
    class FKeyButton
    {
        public Button button = null;
        public EmbeddedOpPanel panel;
        /// <summary>
        /// Zero-based index, so index 0 is shown and numbered as "F 1".
        /// </summary>
        private int btn_index = -1;
        public FKeyButton(EmbeddedOpPanel panel, Button button, int btn_index)
        {
            this.panel = panel;
            this.btn_index = btn_index;
            this.button = button;

            // also use the tag to link the ctrl to this object
            if (this.button != null)
            {
                this.button.Tag = this;
            }
        }

        public event EventHandler<EventArgs> ChangeKeyState;
        private KeyStateFlags state = KeyStateFlags.Empty;
        public KeyStateFlags State
        {
            get { return this.state; }
        }

        public IOpPanel OpKeyPanel
        {
            get { return this.panel; }
        }

        public int Number
        {
            get { return (int)this.btn_index + 1; }
        }

        /// <summary>
        /// Only reports whether the key accepts a press: false when the Disabled bit is set,
        /// whatever other flags are present, and true otherwise.
        /// </summary>
        public bool Click()
        {
            if ((this.state & KeyStateFlags.Disabled) == KeyStateFlags.Disabled)
            {
                return false;
            }

            return true;
        }

        internal void SetKeyState(KeyStateFlags state)
        {
            // Comparing the whole flag value skips the redraw and the event when nothing changed.
            if (this.state == state) return;
            this.state = state;

            // update button visual state
            this.UpdateText();

            // call event
            if (ChangeKeyState != null)
            {
                ChangeKeyState(this, null);
            }
        }

        internal void UpdateText()
        {
            if (this.button == null) return;

            // cross thread use
            if (this.button.InvokeRequired)
            {
                DlgVoid dlg = new DlgVoid(this.InternalUpdateText);
                // BeginInvoke returns without waiting, so the text may change after this method
                // has returned.
                this.button.BeginInvoke(dlg);
                return;
            }
            this.InternalUpdateText();
        }

        internal void InternalUpdateText()
        {
            this.button.Text = "F " + (String)this.Number.ToString();
        }

        internal void DestroyData()
        {

        }
    }
}
