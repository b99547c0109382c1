using System.Windows.Forms;

namespace WinNcTestApp
{
    /// <summary>
    /// Vertical LabeledScrollbar: caption on top, bar below it.
    /// </summary>
    public class LabeledVertScrollbar : LabeledScrollbar
    {
        public LabeledVertScrollbar() : base(new VScrollBar())
        {
        }

        protected override void ReallocateControls()
        {
            int w = ClientSize.Width;
            int h = ClientSize.Height;
            int lh = 20;
            _label.SetBounds(0, 0, w, lh);
            _bar.SetBounds(0, lh, w, h - lh);
        }
    }
}
