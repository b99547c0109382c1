/*
 * Links a label to a panel and shows a pair of text and image numbers on it. SetParam stores the
 * pair and redraws only when either number differs. UpdateText does the redraw directly on the UI
 * thread, or queues it there with BeginInvoke when called from another thread.
 */
using EvvaVo;
using System;
using System.Windows.Forms;

namespace PcNcCommClient
{
    class InfoString
    {
        public Label label = null;
        public EmbeddedOpPanel panel;
        /// <summary>
        /// Both numbers start at -1, so a first SetParam with any other pair triggers a redraw.
        /// </summary>
        private int text_number = -1;
        private int image_number = -1;
        public InfoString(EmbeddedOpPanel panel, Label label)
        {
            this.panel = panel;
            this.label = label;

            // also use the tag to link the ctrl to this object
            if (this.label != null)
            {
                this.label.Tag = this;
            }
        }



        internal void SetParam(int text_number, int image_number)
        {
            if (this.text_number == text_number &&
                this.image_number == image_number) return;

            this.text_number = text_number;
            this.image_number = image_number;

            // update label visual text
            this.UpdateText();
        }

        internal void UpdateText()
        {
            if (this.label == null) return;

            // cross thread use
            if (this.label.InvokeRequired)
            {
                DlgVoid dlg = new DlgVoid(this.InternalUpdateText);
                this.label.BeginInvoke(dlg);
                return;
            }
            this.InternalUpdateText();
        }

        internal void InternalUpdateText()
        {
            // For example, text 5 and image 2 give ", t5, i2", and the leading comma comes from
            // the first append.
            String s = "";
            s += ", t" + this.text_number.ToString();
            s += ", i" + this.image_number.ToString();

            label.Text = s;
        }

        internal void DestroyData()
        {

        }
    }
  
}
