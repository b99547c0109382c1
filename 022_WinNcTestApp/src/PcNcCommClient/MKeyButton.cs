/*
 * Wraps a button as an indexed key that belongs to a panel and holds a state flag value and a pair
 * of text and image numbers. SetKeyState and SetKeyParam each store their values and redraw only
 * on change. UpdateText moves the redraw onto the button's UI thread when needed. The setters and
 * InternalUpdateText are virtual so a subclass can change what is stored or shown, while the base
 * text shows only the one-based index.
 */
using EvvaVo;
using System;
using System.Windows.Forms;

namespace PcNcCommClient
{
    class MKeyButton
    {
        public Button button = null;
        public EmbeddedOpPanel panel;
        /// <summary>
        /// Protected so subclasses can read the index and parameters when building their own text.
        /// </summary>
        protected int btn_index = -1;
        protected int text_number = -1;
        protected int image_number = -1;
        public MKeyButton(EmbeddedOpPanel panel, Button button, int btn_index)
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

        internal int Index
        {
            get { return this.btn_index; }
        }

        protected KeyStateFlags state = KeyStateFlags.Empty;
        /// <summary>
        /// Unlike the function key, this raises no event; a state change only triggers a text
        /// refresh.
        /// </summary>
        internal virtual void SetKeyState(KeyStateFlags state)
        {
            if (this.state == state) return;
            this.state = state;

            // update button visual state
            this.UpdateText();
        }

        internal virtual void SetKeyParam(int text_number, int image_number)
        {
            // The pair counts as unchanged only when both numbers match, so changing either one
            // redraws.
            if (this.text_number == text_number &&
                this.image_number == image_number) return;

            this.text_number = text_number;
            this.image_number = image_number;

            this.UpdateText();
        }

        internal void UpdateText()
        {
            if (this.button == null) return;

            // cross thread use
            if (this.button.InvokeRequired)
            {
                DlgVoid dlg = new DlgVoid(this.InternalUpdateText);
                this.button.BeginInvoke(dlg);
                return;
            }
            this.InternalUpdateText();
        }

        internal virtual void InternalUpdateText()
        {
            // Index 2 gives "MS 3"; state and the text and image numbers do not appear in this
            // base text.
            this.button.Text = "MS " + (String)(this.btn_index + 1).ToString();
        }

        internal void DestroyData()
        {

        }
    }
}
