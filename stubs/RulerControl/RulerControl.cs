// Stand-in for the outside ruler control (Lyquidity.UtilityLibrary.Controls.RulerControl), which no package
// serves: a small ruler with only the members 001_FontToGcode sets. It draws marks from the bottom (horizontal)
// or right (vertical) edge, in millimetres on screen (ActualSize) or pixels, starting at StartValue, scaled by
// ZoomFactor; with MouseTrackingOn it draws a line where the mouse is over it.
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Lyquidity.UtilityLibrary.Controls
{
    public class RulerControl : Control
    {
        private double startValue;
        private int mousePos = -1;

        public RulerControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public bool ActualSize { get; set; } = true;
        public int DivisionMarkFactor { get; set; } = 5;
        public int Divisions { get; set; } = 10;
        public int MajorInterval { get; set; } = 10;
        public int MiddleMarkFactor { get; set; } = 3;
        public bool MouseTrackingOn { get; set; }
        public enumOrientation Orientation { get; set; }
        public enumRulerAlignment RulerAlignment { get; set; }
        public enumScaleMode ScaleMode { get; set; }
        public bool VerticalNumbers { get; set; }
        public double ZoomFactor { get; set; } = 1;

        public double StartValue
        {
            get => startValue;
            set { startValue = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            bool horizontal = Orientation == enumOrientation.orHorizontal;
            int length = horizontal ? Width : Height;
            int depth = horizontal ? Height : Width;
            double pixelsPerUnit = (ActualSize ? (horizontal ? g.DpiX : g.DpiY) / 25.4 : 1.0) * ZoomFactor;
            double step = (double)MajorInterval / Math.Max(Divisions, 1);
            if (pixelsPerUnit <= 0 || step <= 0)
                return;

            using (Pen pen = new Pen(ForeColor))
            using (Brush brush = new SolidBrush(ForeColor))
            {
                g.DrawLine(pen, horizontal ? 0 : depth - 1, horizontal ? depth - 1 : 0,
                    horizontal ? length : depth - 1, horizontal ? depth - 1 : length);
                long first = (long)Math.Ceiling(startValue / step);
                for (long n = first; ; n++)
                {
                    int pos = (int)Math.Round((n * step - startValue) * pixelsPerUnit);
                    if (pos > length)
                        break;
                    int mark;
                    if (n % Divisions == 0)
                        mark = depth;
                    else if (Divisions % 2 == 0 && n % (Divisions / 2) == 0)
                        mark = depth / Math.Max(MiddleMarkFactor, 1);
                    else
                        mark = depth / Math.Max(DivisionMarkFactor, 1);
                    if (horizontal)
                        g.DrawLine(pen, pos, depth - mark, pos, depth);
                    else
                        g.DrawLine(pen, depth - mark, pos, depth, pos);
                    if (n % Divisions == 0)
                        g.DrawString((n * step).ToString(CultureInfo.InvariantCulture), Font, brush,
                            horizontal ? pos + 1 : 0, horizontal ? 0 : pos + 1);
                }
                if (MouseTrackingOn && mousePos >= 0)
                {
                    if (horizontal)
                        g.DrawLine(pen, mousePos, 0, mousePos, depth);
                    else
                        g.DrawLine(pen, 0, mousePos, depth, mousePos);
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            mousePos = Orientation == enumOrientation.orHorizontal ? e.X : e.Y;
            if (MouseTrackingOn)
                Invalidate();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            mousePos = -1;
            Invalidate();
        }
    }
}
