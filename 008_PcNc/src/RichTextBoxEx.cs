using System.Drawing;
using System.Windows.Forms;

namespace PcNc.CodeEditor
{
    /// <summary>
    /// Text area of the NC editor. With SelectFullLine set, the row that holds the caret is framed
    /// across the whole width in SelectLineColor (no frame while the colour is empty).
    /// </summary>
    public class RichTextBoxEx : RichTextBox
    {
        const int WM_PAINT = 0x000F;

        private bool _selectFullLine;
        private Color _selectLineColor = Color.Empty;

        public INcRTBOwner Owner { get; set; }

        public bool SelectFullLine
        {
            get { return _selectFullLine; }
            set { _selectFullLine = value; Invalidate(); }
        }

        public Color SelectLineColor
        {
            get { return _selectLineColor; }
            set { _selectLineColor = value; Invalidate(); }
        }

        protected override void OnSelectionChanged(System.EventArgs e)
        {
            base.OnSelectionChanged(e);
            if (_selectFullLine)
                Invalidate();
        }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == WM_PAINT && _selectFullLine && !_selectLineColor.IsEmpty)
            {
                int y = GetPositionFromCharIndex(GetFirstCharIndexOfCurrentLine()).Y;
                using (Graphics g = CreateGraphics())
                using (Pen pen = new Pen(_selectLineColor))
                    g.DrawRectangle(pen, 0, y, ClientSize.Width - 1, Font.Height);
            }
        }
    }
}
