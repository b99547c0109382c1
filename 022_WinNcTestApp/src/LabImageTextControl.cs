using System.Drawing;
using System.Windows.Forms;

namespace WinNcTestApp
{
    /// <summary>
    /// Key of an image panel: a narrow status column on the left (the key number) and the key's
    /// image with its caption under it. A key without data is shown disabled.
    /// </summary>
    public class LabImageTextControl : UserControl
    {
        protected Image _keyImage = null;
        protected string _keyText = "";
        protected string _statusText = "";
        protected bool _keyEnabled = false;
        protected int _textSize = 10;

        public LabImageTextControl()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        public Image KeyImage
        {
            get { return _keyImage; }
            set { _keyImage = value; Invalidate(); }
        }

        public string KeyText
        {
            get { return _keyText; }
            set { _keyText = value ?? ""; Invalidate(); }
        }

        public string StatusText
        {
            get { return _statusText; }
            set { _statusText = value ?? ""; Invalidate(); }
        }

        public bool KeyEnabled
        {
            get { return _keyEnabled; }
            set { _keyEnabled = value; Invalidate(); }
        }

        public int TextSize
        {
            get { return _textSize; }
            set { _textSize = value; Invalidate(); }
        }

        public void ClearData()
        {
            _keyImage = null;
            _keyText = "";
            _statusText = "";
            _keyEnabled = false;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle rc = ClientRectangle;
            Color fore = _keyEnabled ? ForeColor : SystemColors.GrayText;
            int status_w = rc.Width / 8;

            using (Font small = new Font(Font.FontFamily, 8))
            {
                TextRenderer.DrawText(e.Graphics, _statusText, small, new Rectangle(rc.Left, rc.Top, status_w, rc.Height), fore,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            }

            Rectangle key = new Rectangle(rc.Left + status_w, rc.Top, rc.Width - status_w, rc.Height);
            int text_h = 0;
            if (!string.IsNullOrEmpty(_keyText) && _textSize > 0)
            {
                using (Font font = new Font(Font.FontFamily, _textSize, GraphicsUnit.Pixel))
                {
                    text_h = font.Height;
                    TextRenderer.DrawText(e.Graphics, _keyText, font, new Rectangle(key.Left, key.Bottom - text_h, key.Width, text_h), fore,
                        TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis);
                }
            }

            if (_keyImage != null && key.Width > 0 && key.Height - text_h > 0)
            {
                float scale = System.Math.Min((float)key.Width / _keyImage.Width, (float)(key.Height - text_h) / _keyImage.Height);
                int w = (int)(_keyImage.Width * scale);
                int h = (int)(_keyImage.Height * scale);
                e.Graphics.DrawImage(_keyImage, key.Left + (key.Width - w) / 2, key.Top + (key.Height - text_h - h) / 2, w, h);
            }
        }
    }
}
