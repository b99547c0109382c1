using System.Drawing;
using System.Windows.Forms;

namespace MeltaLix.TextImageBox
{
    /// <summary>
    /// Прокручиваемая панель с картинкой: область прокрутки равна размеру картинки,
    /// картинка рисуется со сдвигом AutoScrollPosition.
    /// </summary>
    public class TextImageBox : ScrollableControl
    {
        private Image image;

        public TextImageBox()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public Image Image
        {
            get => image;
            set
            {
                image = value;
                // A null image clears the scroll range, so no scrollbars are shown.
                AutoScrollMinSize = image?.Size ?? Size.Empty;
                Invalidate();
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (image != null)
                e.Graphics.DrawImage(image, AutoScrollPosition.X, AutoScrollPosition.Y, image.Width, image.Height);
        }

        protected override void OnScroll(ScrollEventArgs se)
        {
            base.OnScroll(se);
            // The picture is painted by hand, so every scroll must trigger a repaint.
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            Invalidate();
        }
    }
}
