/*
 * Defines a set of small vector icons that each draw themselves onto a GDI+ Graphics in their own
 * local coordinates, with ShapeSymbol laying its text out in a 64 by 64 box. Each constructor only
 * copies its offset, scale factors, pen and colors into fields inherited from ShapeBase, and _Draw
 * does all the drawing. Apart from ShapeSymbol, which makes its own font and brush, each _Draw
 * follows the same steps. It saves the Graphics state, applies translate then scale, and
 * counter-scales the caller's pen. It then draws its figures and puts back the pen's transform,
 * and its color where it was changed, and then the Graphics state. This lets the same pen and
 * Graphics be reused for the next shape without leftover settings.
 */
namespace PcNcTerminalCommon

{
    using System.Drawing;
    using System.Drawing.Drawing2D;

    internal class ShapeExclamationMark : ShapeBase
    {
        /// <summary>
        /// xt and yt are the offset and xs and xy the horizontal and vertical scale; this mark
        /// takes its fill color from the pen's brush.
        /// </summary>
        public ShapeExclamationMark(int xt, int yt, float xs, float xy, Pen p)
        {
            _xTran = xt;
            _yTran = yt;
            _xScale = xs;
            _yScale = xy;
            _pen = p;
        }
        protected override void _Draw(Graphics g)
        {
            // Save captures the world transform so Restore at the end undoes both the translate
            // and the scale; the pen's matrix is read first because the Transform getter returns a
            // copy that can be written back afterwards.
            GraphicsState state = g.Save();
            System.Drawing.Drawing2D.Matrix matrix = _pen.Transform;
            // With the default prepend order the scale acts on the shape's points before the
            // offset: for offset (10,5) and scale 0.5, the point (30,22) lands at device (25,16).
            g.TranslateTransform(_xTran, _yTran);
            g.ScaleTransform(_xScale, _yScale);
            // Scaling the pen by the inverse factors keeps the stroke close to the pen's own width
            // instead of growing or shrinking with the icon; at scale 2 the pen is scaled by 0.5.
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);
            // The points form a tapering bar, wide at the top (x 29 to 34) and narrow at the
            // bottom (x 31 to 33).
            PointF[] points = new PointF[] { new PointF(30, 22), new PointF(34, 22), new PointF(33, 37), new PointF(31, 37), new PointF(29, 22)
        };
            g.FillPolygon(_pen.Brush, points);
            // A full 360 degree pie in a 4 by 4 box is a filled dot; it starts at y 38, one unit
            // below the bar's bottom at 37.
            g.FillPie(_pen.Brush, 30, 38, 4, 4, 0, 360);

            // The pen belongs to the caller, so without restoring the copied matrix it would keep
            // the inverse scale for the next shape drawn with it.
            _pen.Transform = matrix;
            g.Restore(state);

        }
    }
    internal class ShapeQuestionMark : ShapeBase
    {
        public ShapeQuestionMark(int xt, int yt, float xs, float xy, Pen p)
        {
            _xTran = xt;
            _yTran = yt;
            _xScale = xs;
            _yScale = xy;
            _pen = p;
        }
        protected override void _Draw(Graphics g)
        {
            GraphicsState state = g.Save();
            System.Drawing.Drawing2D.Matrix matrix = _pen.Transform;
            g.TranslateTransform(_xTran, _yTran);
            g.ScaleTransform(_xScale, _yScale);
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);
            // GDI+ angles run clockwise from the positive x axis, so the first arc sweeps 260
            // degrees from the left side over the top to form the hook; the short second arc
            // continues it toward the stem, and the dot sits below at y 39.
            g.DrawArc(_pen, 26, 22, 12, 12, 180, 260);
            g.DrawArc(_pen, 32, 33, 7, 7, 165, 70);
            g.FillPie(_pen.Brush, 30, 39, 4, 4, 0, 360);
            _pen.Transform = matrix;
            g.Restore(state);


        }
    }
    internal class ShapeJogHandWheel : ShapeBase
    {
        /// <summary>
        /// _fill paints the wheel's disc; the ring, knob and tick marks use the pen recolored to
        /// _color.
        /// </summary>
        private Brush _fill;
        public ShapeJogHandWheel(int xt, int yt, float xs, float xy, Pen p, Color c, Brush b)
        {
            _xTran = xt;
            _yTran = yt;
            _xScale = xs;
            _yScale = xy;
            _pen = p;
            _color = c;
            _fill = b;
        }

        protected override void _Draw(Graphics g)
        {
            GraphicsState state = g.Save();
            System.Drawing.Drawing2D.Matrix matrix = _pen.Transform;
            g.TranslateTransform(_xTran, _yTran);
            g.ScaleTransform(_xScale, _yScale);
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);

            g.FillPie(_fill, 4, 4, 56, 56, 0, 360);

            // The pen color is swapped only for the ring, knob and ticks and is restored before
            // the red dot, since the pen is the caller's.
            Color holdPenColor = _pen.Color;
            _pen.Color = _color;
            g.DrawArc(_pen, 12, 12, 40, 40, 0, 360);
            g.FillPie(_pen.Brush, 16, 16, 10, 10, 0, 360);
            // Ticks start every 24 degrees, giving 15 ticks (0, 24, ... 336), each a 10 degree arc
            // on a circle of diameter 49.
            for (int index = 0; index < 360; index += 24)
            {
                g.DrawArc(_pen, 7, 7, 49, 49, index, 10);
            }
            _pen.Color = holdPenColor;
            // Drawn last so it sits on top of the 10 by 10 knob placed at (16,16).
            g.FillPie(Brushes.Red, 17, 17, 7, 7, 0, 360);
            _pen.Transform = matrix;
            g.Restore(state);

        }

    }


    internal class ShapeSymbol : ShapeBase
    {
        private string _text;
        private string _fontName;
        private FontStyle _style;
        public ShapeSymbol(int xt, int yt, float xs, float xy, string f, FontStyle s, Color c, string text)
        {
            _xTran = xt;
            _yTran = yt;
            _xScale = xs;
            _yScale = xy;
            _fontName = f;
            _style = s;
            _color = c;
            _text = text;

        }
        protected override void _Draw(Graphics g)
        {
            GraphicsState state = g.Save();
            g.TranslateTransform(_xTran, _yTran);
            g.ScaleTransform(_xScale, _yScale);
            // The font is 64 pixels high and the layout box 64 by 64, so the size on screen comes
            // only from the scale transform; a scale of 0.5 gives a 32 pixel glyph.
            using (Font drawFont = new Font(_fontName, 64, _style, GraphicsUnit.Pixel))
            {
                // The font and brush are created for each draw and disposed by the using blocks
                // rather than held in fields.
                using (System.Drawing.Brush brsh = new SolidBrush(_color))
                {
                    StringFormat strFormat = new StringFormat();
                    // Only horizontal alignment is set, so the text is centered across the box but
                    // starts at its top.
                    strFormat.Alignment = StringAlignment.Center;
                    g.DrawString(_text, drawFont, brsh, new RectangleF(0, 0, 64, 64), strFormat);
                }
            }
            g.Restore(state);
        }
    }

	internal class ShapeError : ShapeBase
	{
		public ShapeError(int xt, int yt, float xs, float xy, Pen p, Color c)
		{
			_xTran = xt;
			_yTran = yt;
			_xScale = xs;
			_yScale = xy;
			_pen = p;
			_color = c;
		}
        protected override void _Draw(Graphics g)
        {
            GraphicsState state = g.Save();
            System.Drawing.Drawing2D.Matrix matrix = _pen.Transform;
            g.TranslateTransform(_xTran, _yTran);
            g.ScaleTransform(_xScale, _yScale);
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);
            Color holdPenColor = _pen.Color;
            _pen.Color = _color;
            // The four points form an open zigzag stroked in _color; the polygon below is filled
            // with the same color through the pen's brush.
            PointF[] points = new PointF[] { 
              new PointF(30, 00), 
              new PointF(20, 30), 
              new PointF(40, 20), 
              new PointF(30, 50)};
            g.DrawLines(_pen, points);
            PointF[] points1 = new PointF[]{
              new PointF(28,60), 
              new PointF(28,38), 
              new PointF(39,41), 
              new PointF(27,60)};
            g.FillPolygon(_pen.Brush, points1);
            _pen.Color = holdPenColor;
            _pen.Transform = matrix;
            g.Restore(state);
        }

	}

	internal class ShapeOkMark : ShapeBase
	{
		private Brush _fill;
		public ShapeOkMark(int xt, int yt, float xs, float xy, Pen p, Color c, Brush b)
		{
			_xTran = xt;
			_yTran = yt;
			_xScale = xs;
			_yScale = xy;
			_pen = p;
			_color = c;
			_fill = b;
		}
        protected override void _Draw(Graphics g)
        {
            GraphicsState state = g.Save();
            System.Drawing.Drawing2D.Matrix matrix = _pen.Transform;
            g.TranslateTransform(_xTran, _yTran);
            g.ScaleTransform(_xScale, _yScale);
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);
            // The list repeats its first two points at the end so DrawLines returns to the start
            // and redraws the first segment, joining the corner at (5,28) instead of leaving two
            // loose line ends; for FillPolygon the repeated points add no area.
            PointF[] points = new PointF[] { 
                  new PointF(5,28), 
                  new PointF(16,20), 
                  new PointF(27,36), 
                  new PointF(42,10), 
                  new PointF(55, 16), 
                  new PointF(28,56),
                  new PointF(5,28),
                  new PointF(16,20)};
            // The fill goes down first so the colored outline drawn next lies on top of its edge.
            g.FillPolygon(_fill, points);

            Color holdPenColor = _pen.Color;
            _pen.Color = _color;
            g.DrawLines(_pen, points);
            _pen.Color = holdPenColor;
            _pen.Transform = matrix;
            g.Restore(state);
        }

	}
	internal class Circle : ShapeBase
	{
		public Circle(int xt, int yt, float xs, float xy, Pen p, Color c)
		{
			_xTran = xt;
			_yTran = yt;
			_xScale = xs;
			_yScale = xy;
			_pen = p;
			_color = c;
		}
        protected override void _Draw(Graphics g)
        {
            GraphicsState state = g.Save();
            System.Drawing.Drawing2D.Matrix matrix = _pen.Transform;
            g.TranslateTransform(_xTran, _yTran);
            g.ScaleTransform(_xScale, _yScale);
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);
            Color holdPenColor = _pen.Color;
            _pen.Color = _color;

            // Fill and outline share _color, so the outline only widens the 50 by 50 disc by the
            // pen's stroke.
            g.FillPie(_pen.Brush, 7, 7, 50, 50, 0, 360);
            g.DrawArc(_pen, 7, 7, 50, 50, 0, 360);
            _pen.Color = holdPenColor;
            _pen.Transform = matrix;
            g.Restore(state);

        }

	}
	internal class ContourCircle : ShapeBase
	{
		/// <summary>
		/// _bounds is in the shape's local units, so it is offset and scaled like the fixed
		/// coordinates of the other shapes.
		/// </summary>
		protected RectangleF _bounds;
		public ContourCircle(int xt, int yt, float xs, float xy, Pen p, RectangleF bounds)
		{
			_xTran = xt;
			_yTran = yt;
			_xScale = xs;
			_yScale = xy;
			_pen = p;
			_bounds = bounds;
		}
        protected override void _Draw(Graphics g)
        {
            GraphicsState state = g.Save();
            System.Drawing.Drawing2D.Matrix matrix = _pen.Transform;
            g.TranslateTransform(_xTran, _yTran);
            g.ScaleTransform(_xScale, _yScale);
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);
            // Only an outline in the pen's own color is drawn; this shape holds no fill color.
            g.DrawArc(_pen, _bounds, 0, 360);
            _pen.Transform = matrix;
            g.Restore(state);
        }

	}
	internal class CirclePie : ShapeBase
	{
		/// <summary>
		/// Angles are in degrees and the drawn sweep is _endAngle minus _startAngle: start 30 and
		/// end 120 give a 90 degree wedge clockwise from 30, while an end below the start gives a
		/// negative sweep drawn counterclockwise.
		/// </summary>
		private int _startAngle, _endAngle;
		private RectangleF _bounds;
		public CirclePie(int xt, int yt, float xs, float xy, Pen p, Color c, int startAngle, int endAngle, RectangleF bounds)
		{
			_xTran = xt;
			_yTran = yt;
			_xScale = xs;
			_yScale = xy;
			_pen = p;
			_color = c;
			_startAngle = startAngle;
			_endAngle = endAngle;
			_bounds = bounds;
		}
        protected override void _Draw(Graphics g)
        {
            GraphicsState state = g.Save();
            System.Drawing.Drawing2D.Matrix matrix = _pen.Transform;
            g.TranslateTransform(_xTran, _yTran);
            g.ScaleTransform(_xScale, _yScale);
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);

            // The wedge is filled with a brush of _color made for this draw only, then outlined
            // with the pen in its unchanged color.
            using (Brush brsh = new SolidBrush(_color))
            {
                g.FillPie(brsh, _bounds.Left, _bounds.Top, _bounds.Width, _bounds.Height, _startAngle, _endAngle - _startAngle);
            }
            g.DrawPie(_pen, _bounds, _startAngle, _endAngle - _startAngle);
            _pen.Transform = matrix;
            g.Restore(state);
        }


	}
	internal class ShapeOkMark2 : ShapeBase
	{
		private Brush _fill;
		public ShapeOkMark2(int xt, int yt, float xs, float xy, Pen p, Color c, Brush b)
		{
			_xTran = xt;
			_yTran = yt;
			_xScale = xs;
			_yScale = xy;
			_pen = p;
			_color = c;
			_fill = b;
		}
        protected override void _Draw(Graphics g)
        {
            GraphicsState state = g.Save();
            System.Drawing.Drawing2D.Matrix matrix = _pen.Transform;
            g.TranslateTransform(_xTran, _yTran);
            g.ScaleTransform(_xScale, _yScale);
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);
            // Several points are doubled and the list ends by repeating its first four entries;
            // FillClosedCurve fits a smooth closed spline through the list, while DrawLines joins
            // the same points with straight segments, so the outline follows the points rather
            // than the filled curve.
            PointF[] points = new PointF[] { 
                          new PointF(5,36), 
                          new PointF(5,36),
                          new PointF(18,28), 
                          new PointF(18,28), 
                          new PointF(22,28),
                          new PointF(23,32), 
                          new PointF(26,42), 
                          new PointF(30,33), 
                          new PointF(41,18), 
                          new PointF(55, 8), 
                          new PointF(54, 13), 
                          new PointF(54, 20), 
                          new PointF(56, 27), 
                          new PointF(48,32), 
                          new PointF(40,40), 
                          new PointF(28,56),
                          new PointF(20,50),
                          new PointF(14,44),
                          new PointF(5,36),
                          new PointF(5,36),
                          new PointF(18,28), 
                          new PointF(18,28)
            };
            g.FillClosedCurve(_fill, points);

            Color holdPenColor = _pen.Color;
            _pen.Color = _color;
            g.DrawLines(_pen, points);
            _pen.Color = holdPenColor;
            _pen.Transform = matrix;
            g.Restore(state);
        }

	}
	internal class ShapeReturnToContour : ShapeBase
	{
		public ShapeReturnToContour(int xt, int yt, float xs, float xy, Pen p)
		{
			_xTran = xt;
			_yTran = yt;
			_xScale = xs;
			_yScale = xy;
			_pen = p;
		}

        protected override void _Draw(Graphics g)
        {
            GraphicsState state = g.Save();
            System.Drawing.Drawing2D.Matrix matrix = _pen.Transform;
            g.TranslateTransform(_xTran, _yTran);
            g.ScaleTransform(_xScale, _yScale);
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);


            // Both cardinal splines end at (45,26), and the filled triangle below has a vertex
            // there, so the three parts meet at one point.
            g.DrawCurve(_pen, new PointF[]{
                  new PointF(17,57), 
                  new PointF(28,40), 
                  new PointF(45, 26), 
                  new PointF(60, 21)});
            g.DrawCurve(_pen, new PointF[] { 
                  new PointF(3,16), 
                  new PointF(12,14), 
                  new PointF(26,14), 
                  new PointF(45, 26)});
            g.FillPolygon(_pen.Brush, new PointF[] {
                  new PointF(30,23),
                  new PointF(37,13), 
                  new PointF(45,26)});


            _pen.Transform = matrix;
            g.Restore(state);

        }

	}
	internal class ShapeSpline : ShapeBase
	{
		public ShapeSpline(int xt, int yt, float xs, float xy, Pen p)
		{
			_xTran = xt;
			_yTran = yt;
			_xScale = xs;
			_yScale = xy;
			_pen = p;
		}
        protected override void _Draw(Graphics g)
        {
            GraphicsState state = g.Save();
            System.Drawing.Drawing2D.Matrix matrix = _pen.Transform;
            g.TranslateTransform(_xTran, _yTran);
            g.ScaleTransform(_xScale, _yScale);
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);
            // A cubic Bezier from (10,45) to (55,15); the two control points lie outside the other
            // shapes' coordinate range but only pull the curve toward them, and it does not pass
            // through them.
            g.DrawBezier(_pen, new PointF(10, 45), new PointF(9, -20), new PointF(50, 100), new PointF(55, 15));
            _pen.Transform = matrix;
            g.Restore(state);
        }
	}
}
