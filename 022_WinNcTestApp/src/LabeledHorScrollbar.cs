using System.Windows.Forms;

namespace WinNcTestApp
{
    /// <summary>
    /// Horizontal LabeledScrollbar: caption on the left, bar on the right.
    /// </summary>
    public class LabeledHorScrollbar : LabeledScrollbar
    {
        public LabeledHorScrollbar() : base(new HScrollBar())
        {
        }

        protected override void ReallocateControls()
        {
            int w = ClientSize.Width;
            int h = ClientSize.Height;
            int lw = w / 4;
            _label.SetBounds(0, 0, lw, h);
            _bar.SetBounds(lw, 0, w - lw, h);
        }
    }
}
