/*
 * Draws small vector icons with GDI+ from fixed local coordinates. A ShapeBase holds a list of
 * child shapes and paints them in list order, and each subclass draws one icon part. A child is
 * built from an integer offset, two scale factors and a caller-supplied Pen; some also take an
 * outline Color and a fill Brush, and a few take an angle. When drawn, a child saves the Graphics
 * state and the pen transform, moves and scales the surface, and shrinks the pen by the inverse
 * scale. It then draws its fixed points and restores both, so children that share one Graphics and
 * one Pen pass no transform or color on to the next.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PcNcTerminalCommon
{
    /// <summary>
    /// Acts as both container and base: an instance with a filled Childs list paints those children
    /// through Draw, while subclasses supply their own figure in _Draw.
    /// </summary>
    class ShapeBase
    {
        /// <summary>
        /// Drawing order equals list order, so later entries paint over earlier ones. The foreach
        /// in Draw casts each entry to ShapeBase, so any other object type stored here throws
        /// InvalidCastException when Draw runs.
        /// </summary>
        public ArrayList Childs = new System.Collections.ArrayList();
        /// <summary>
        /// Supplied by the caller and changed temporarily inside _Draw (its transform, and in some
        /// subclasses its color). The same Pen object can be handed to several shapes because every
        /// override puts those settings back before returning.
        /// </summary>
        protected Pen _pen;
        /// <summary>
        /// Outline color that subclasses taking a Color argument swap onto _pen while they stroke;
        /// other subclasses never set it.
        /// </summary>
        protected Color _color;
        /// <summary>
        /// Offset in surface units where the figure's local (0,0) lands. It is applied outside the
        /// scale, so it is not multiplied: xt 100 with xs 2 puts local x 7 at 114.
        /// </summary>
        protected int _xTran;
        protected int _yTran;
        /// <summary>
        /// Scale factors must be nonzero, because every override divides 1 by them to scale the
        /// pen, and 1/0 in float is infinite.
        /// </summary>
        protected float _xScale;
        protected float _yScale;
        /// <summary>
        /// Defaults give an identity placement (no offset, scale 1) and leave _pen null until a
        /// subclass constructor assigns one.
        /// </summary>
        public ShapeBase()
        {
            _xTran = 0;
            _yTran = 0;
            _xScale = 1.0f;
            _yScale = 1.0f;
        }
        /// <summary>
        /// Empty here, so a plain ShapeBase draws nothing of its own; each subclass overrides it
        /// with one icon part.
        /// </summary>
        protected virtual void _Draw(Graphics g){}
        /// <summary>
        /// Calls _Draw directly on each child, so only one level is painted: a child's own Childs
        /// list is not visited, and this object's own _Draw is not called.
        /// </summary>
        public void Draw(Graphics g)
        {
            foreach (ShapeBase obj in Childs)
            {
                obj._Draw(g);
            }
        }
    }
    //--------------------------------------------------------
    // 轉軸
    //--------------------------------------------------------
    // 轉軸 (空心圓)
    internal class ShapeSpindleSolidArc : ShapeBase
    {
        /// <summary>
        /// The parameter xy is stored as the vertical scale; the pen reference is kept as given, so
        /// later changes by the caller show up when drawing.
        /// </summary>
        public ShapeSpindleSolidArc(int xt, int yt, float xs, float xy, Pen p)
        {
            _xTran = xt;
            _yTran = yt;
            _xScale = xs;
            _yScale = xy;
            _pen = p;

        }
        /// <summary>
        /// Order matters: the pen transform is captured before it is scaled and written back before
        /// Graphics.Restore. Both restores must finish before the next child runs, or that child
        /// would inherit this offset and scale.
        /// </summary>
        protected override void _Draw(Graphics g)
        {
            GraphicsState oldGraphicState = g.Save();               // 保存繪圖表面狀態
            Matrix savePenMatrix = _pen.Transform;                  // 保存畫筆狀態
            g.TranslateTransform(_xTran, _yTran);                   // 設定原點
            g.ScaleTransform(_xScale, _yScale);                     // 設定比例
            // With xs = ys = 2 and a 1-unit pen, the scaled surface alone would stroke 2 units
            // wide; scaling the pen by 0.5 brings the stroke back to 1, so line width stays the
            // same at any icon size.
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);          // 設定筆刷比例，避免放大失真
            // The bounding box from 7 to 57 gives a full circle centered at (32,32) with radius 25
            // in local units.
            g.DrawArc(_pen, 7, 7, 50, 50, 0, 360);                  // 繪製圓圈
            _pen.Transform = savePenMatrix;                         // 恢復畫筆狀態
            g.Restore(oldGraphicState);                             // 恢復繪圖表面狀態
        }
    }
    // 轉軸 (Coolant)
    internal class ShapeSpindleCoolant : ShapeBase
    {
        public ShapeSpindleCoolant(int xt, int yt, float xs, float xy, Pen p)
        {
            _xTran = xt;
            _yTran = yt;
            _xScale = xs;
            _yScale = xy;
            _pen = p;
        }
        protected override void _Draw(Graphics g)
        {
            GraphicsState oldGraphicState = g.Save();               // 保存繪圖表面狀態
            Matrix savePenMatrix = _pen.Transform;                  // 保存畫筆狀態
            g.TranslateTransform(_xTran, _yTran);                   // 設定原點
            g.ScaleTransform(_xScale, _yScale);                     // 設定比例
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);          // 設定筆刷比例，避免放大失真

            // Rounded bottom of a droplet: box x 24..40, y 28..44 (center (32,36), radius 8),
            // swept 180° clockwise from (40,36) through the bottom to (24,36).
            g.DrawArc(_pen, 24, 28, 16, 16, 0, 180);                // 繪製圖形
            // The two lines rise from the arc's ends at (40,36) and (24,36) and meet at the tip
            // (32,19), closing the outline.
            g.DrawLine(_pen, new PointF(32, 19), new PointF(40, 36));
            g.DrawLine(_pen, new PointF(24, 36), new PointF(32, 19));

            _pen.Transform = savePenMatrix;                         // 恢復畫筆狀態
            g.Restore(oldGraphicState);                             // 恢復繪圖表面狀態
        }
    }
    // 轉軸 (STOP圓形背景圖)
    internal class ShapeSpindleStopArc : ShapeBase
    {
        public ShapeSpindleStopArc(int xt, int yt, float xs, float xy, Pen p)
        {
            _xTran = xt;
            _yTran = yt;
            _xScale = xs;
            _yScale = xy;
            _pen = p;
        }
        protected override void _Draw(Graphics g)
        {
            GraphicsState oldGraphicState = g.Save();               // 保存繪圖表面狀態
            Matrix savePenMatrix = _pen.Transform;                  // 保存畫筆狀態
            g.TranslateTransform(_xTran, _yTran);                   // 設定原點
            g.ScaleTransform(_xScale, _yScale);                     // 設定比例
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);          // 設定筆刷比例，避免放大失真
            // Starts at -50° and sweeps 280° clockwise, ending at 230°. This leaves an 80° gap
            // around 270°, which is the top of the circle because GDI+ y runs downward. The gap
            // spans about x 16..48 above y 13, where the stop triangle (y 4..16) and stop square
            // (y 5..17) coordinates fall.
            g.DrawArc(_pen, 7, 7, 50, 50, -50, 280);                // 繪製圖形
            _pen.Transform = savePenMatrix;                         // 恢復畫筆狀態
            g.Restore(oldGraphicState);                             // 恢復繪圖表面狀態
        }
    }
    // 轉軸 (STOP紅色三角形牌)
    internal class ShapeSpindleStopTriangle : ShapeBase
    {
        private float _rotate;
        private Brush _fill;
        /// <summary>
        /// The fill comes from b and the outline color from c; the pen supplies only width and
        /// transform for the outline.
        /// </summary>
        public ShapeSpindleStopTriangle(int xt, int yt, float xs, float xy, float r, Pen p, Color c, Brush b)
        {
            _xTran = xt;
            _yTran = yt;
            _xScale = xs;
            _yScale = xy;
            _rotate = r;
            _pen = p;
            _color = c;
            _fill = b;

        }
        protected override void _Draw(Graphics g)
        {
            GraphicsState oldGraphicState = g.Save();               // 保存繪圖表面狀態
            Matrix savePenMatrix = _pen.Transform;                  // 保存畫筆狀態
            g.TranslateTransform(_xTran, _yTran);                   // 設定原點
            g.ScaleTransform(_xScale, _yScale);                     // 設定比例
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);          // 設定筆刷比例，避免放大失真

            // Vertices (20,4), (45,4) and apex (32,16) form a downward-pointing triangle, 25 wide
            // and 12 tall. The first two points are repeated at the end, so the top edge is traced
            // again before DrawPolygon closes back to the start.
            PointF[] points = new PointF[5];                        // 三角形
            points[0] = new PointF(20, 4);
            points[1] = new PointF(45, 4);
            points[2] = new PointF(32, 16);
            points[3] = new PointF(20, 4);
            points[4] = new PointF(45, 4);

            // The fill is painted first so the outline stroke lies on top of the fill's edge and
            // stays visible.
            g.FillPolygon(_fill, points);
            // The pen color is saved and put back around the outline, so a pen shared with other
            // shapes keeps its caller color.
            Color c1 = _pen.Color;
            _pen.Color = _color;
            g.DrawPolygon(_pen, points);                            // 繪製圖形
            _pen.Color = c1;

            _pen.Transform = savePenMatrix;                         // 恢復畫筆狀態
            g.Restore(oldGraphicState);                             // 恢復繪圖表面狀態
        }
    }
    // 轉軸 (STOP紅色矩形)
    internal class ShapeSpindleStopSquare : ShapeBase
    {
        private Brush _fill;
        public ShapeSpindleStopSquare(int xt, int yt, float xs, float xy, Pen p, Color c, Brush b)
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
            GraphicsState oldGraphicState = g.Save();               // 保存繪圖表面狀態
            Matrix savePenMatrix = _pen.Transform;                  // 保存畫筆狀態
            g.TranslateTransform(_xTran, _yTran);                   // 設定原點
            g.ScaleTransform(_xScale, _yScale);                     // 設定比例
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);          // 設定筆刷比例，避免放大失真

            // A 12 by 12 square from (26,5) to (38,17); the last point repeats the first, and
            // DrawPolygon closes the outline in any case.
            PointF[] points = new PointF[5];                        // 矩形
            points[0] = new PointF(26, 5);
            points[1] = new PointF(38, 5);
            points[2] = new PointF(38, 17);
            points[3] = new PointF(26, 17);
            points[4] = new PointF(26, 5);

            g.FillPolygon(_fill, points);
            Color c1 = _pen.Color;
            _pen.Color = _color;
            g.DrawPolygon(_pen, points);                            // 繪製圖形
            _pen.Color = c1;

            _pen.Transform = savePenMatrix;                         // 恢復畫筆狀態
            g.Restore(oldGraphicState);                             // 恢復繪圖表面狀態
        }
    }
    // 轉軸 (Setup Arrows 綠色三角形箭頭 )
    internal class ShapeSpindleSetupArrows : ShapeBase
    {
        private Brush _fill;
        public ShapeSpindleSetupArrows(int xt, int yt, float xs, float xy, Pen p, Color c, Brush b)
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
            GraphicsState oldGraphicState = g.Save();               // 保存繪圖表面狀態
            Matrix savePenMatrix = _pen.Transform;                  // 保存畫筆狀態
            g.TranslateTransform(_xTran, _yTran);                   // 設定原點
            g.ScaleTransform(_xScale, _yScale);                     // 設定比例
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);          // 設定筆刷比例，避免放大失真

            // Triangle (55,7), (40,8), (43,22) with a fourth point at (54,7). FillPolygon closes
            // the area by itself, while DrawLines below does not, so the outline ends at (54,7),
            // one unit from the start.
            PointF[] points = new PointF[4];                        // 三角形
            points[0] = new PointF(55, 7);
            points[1] = new PointF(40, 8);
            points[2] = new PointF(43, 22);
            points[3] = new PointF(54, 7);

            g.FillPolygon(_fill, points);
            Color c1 = _pen.Color;
            _pen.Color = _color;
            g.DrawLines(_pen, points);                              // 繪製圖形
            _pen.Color = c1;

            _pen.Transform = savePenMatrix;                         // 恢復畫筆狀態
            g.Restore(oldGraphicState);                             // 恢復繪圖表面狀態
        }
    }
    // 轉軸 Spring底座
    internal class ShapeSpindleSpringBase : ShapeBase
    {
        private float _rotate;
        public ShapeSpindleSpringBase(int xt, int yt, float xs, float xy, float rotate, Pen p)
        {
            _xTran = xt;
            _yTran = yt;
            _xScale = xs;
            _yScale = xy;
            _pen = p;
            _rotate = rotate;
        }
        protected override void _Draw(Graphics g)
        {
            GraphicsState oldGraphicState = g.Save();               // 保存繪圖表面狀態
            Matrix savePenMatrix = _pen.Transform;                  // 保存畫筆狀態
            g.TranslateTransform(_xTran, _yTran);                   // 設定原點
            g.ScaleTransform(_xScale, _yScale);                     // 設定比例
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);          // 設定筆刷比例，避免放大失真
            // Composed after the scale, so each point is rotated about local (0,0) first, then
            // scaled, then offset. The zigzag pivots around its local origin, not its middle. The
            // pen's inverse scale is a separate transform and is unaffected by this call.
            g.RotateTransform(_rotate);

            // Three segments over x 0..20: up from y 30 to 10, down across to 50, and back up to
            // 30.
            PointF[] points = new PointF[4];                        // A,S底座下面三角形
            points[0] = new PointF(0, 30);
            points[1] = new PointF(5, 10);
            points[2] = new PointF(15, 50);
            points[3] = new PointF(20, 30);

            g.DrawLines(_pen, points);                              // 繪製圖形
            _pen.Transform = savePenMatrix;                         // 恢復畫筆狀態
            g.Restore(oldGraphicState);                             // 恢復繪圖表面狀態
        }
    }
    // 轉軸 持續
    internal class ShapeInterpolation : ShapeBase
    {
        public ShapeInterpolation(int xt, int yt, float xs, float xy, Pen p)
        {
            _xTran = xt;
            _yTran = yt;
            _xScale = xs;
            _yScale = xy;
            _pen = p;
        }
        protected override void _Draw(Graphics g)
        {
            GraphicsState oldGraphicState = g.Save();               // 保存繪圖表面狀態
            Matrix savePenMatrix = _pen.Transform;                  // 保存畫筆狀態
            g.TranslateTransform(_xTran, _yTran);                   // 設定原點
            g.ScaleTransform(_xScale, _yScale);                     // 設定比例
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);          // 設定筆刷比例，避免放大失真

            // Same x span as the spring zigzag but mirrored vertically (y 50, then y 10), and
            // drawn without any rotation.
            PointF[] points = new PointF[4];                        
            points[0] = new PointF(0, 30);
            points[1] = new PointF(5, 50);
            points[2] = new PointF(15, 10);
            points[3] = new PointF(20, 30);

            g.DrawLines(_pen, points);                              // 繪製圖形
            _pen.Transform = savePenMatrix;                         // 恢復畫筆狀態
            g.Restore(oldGraphicState);                             // 恢復繪圖表面狀態
        }
    }
    // 轉軸 Screw底座
    internal class ShapeSpindleScrewBase : ShapeBase
    {
        public ShapeSpindleScrewBase(int xt, int yt, float xs, float xy, Pen p)
        {
            _xTran = xt;
            _yTran = yt;
            _xScale = xs;
            _yScale = xy;
            _pen = p;
        }
        protected override void _Draw(Graphics g)
        {
            GraphicsState oldGraphicState = g.Save();               // 保存繪圖表面狀態
            Matrix savePenMatrix = _pen.Transform;                  // 保存畫筆狀態
            g.TranslateTransform(_xTran, _yTran);                   // 設定原點
            g.ScaleTransform(_xScale, _yScale);                     // 設定比例
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);          // 設定筆刷比例，避免放大失真
            // Two posts 14 units apart, each running from y 15 down to y 30.
            g.DrawLine(_pen, 1, 15, 1, 30);
            g.DrawLine(_pen, 15, 15, 15, 30);
            // Cubic Bézier joining the post tops. With both control points at y 7, its midpoint is
            // at (15 + 3·7 + 3·7 + 15) / 8 = 9, so the arch reaches y 9, not 7.
            g.DrawBezier(_pen, new PointF(1, 15), new PointF(1, 7), new PointF(15, 7), new PointF(15, 15));

            _pen.Transform = savePenMatrix;                         // 恢復畫筆狀態
            g.Restore(oldGraphicState);                             // 恢復繪圖表面狀態
        }
    }
    // 轉軸 尚未Home (紅叉叉)
    internal class ShapeSpindleNotHomed : ShapeBase
    {
        /// <summary>
        /// Fill for the two opposite quadrants; _color is used only for the final diagonal.
        /// </summary>
        private Brush _fill;
        public ShapeSpindleNotHomed(int xt, int yt, float xs, float xy, Pen p, Color c, Brush b)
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
            GraphicsState oldGraphicState = g.Save();               // 保存繪圖表面狀態
            Matrix savePenMatrix = _pen.Transform;                  // 保存畫筆狀態
            g.TranslateTransform(_xTran, _yTran);                   // 設定原點
            g.ScaleTransform(_xScale, _yScale);                     // 設定比例
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);          // 設定筆刷比例，避免放大失真
            // A start of 360 equals 0°, so with a 360° sweep this is a full circle centered at
            // (30,30) with radius 15.
            g.DrawArc(_pen, 15, 15, 30, 30, 360, 360);              // 繪製圖形
            // Crosshair through the circle center: the vertical line runs from 25 above to 15
            // below it, and the horizontal line from the left edge at x 15 out to x 55.
            g.DrawLine(_pen, 30, 5, 30, 45);
            g.DrawLine(_pen, 15, 30, 55, 30);
            // Angles run clockwise with y downward, so 90° to 180° is the lower-left quarter and
            // 270° to 360° the upper-right quarter: two opposite filled quadrants.
            g.FillPie(_fill, 15, 15, 30, 30, 90, 90);
            g.FillPie(_fill, 15, 15, 30, 30, 270, 90);

            // The diagonal from (10,50) to (55,5) is drawn last, in _color, so it crosses over the
            // circle, the lines and the filled quadrants.
            Color c1 = _pen.Color;
            _pen.Color = _color;
            g.DrawLine(_pen, 10, 50, 55, 5);

            _pen.Color = c1;
            _pen.Transform = savePenMatrix;                         // 恢復畫筆狀態
            g.Restore(oldGraphicState);                             // 恢復繪圖表面狀態
        }
    }
    // 轉軸 已Home (打勾勾)
    internal class ShapeSpindleHomed : ShapeBase
    {
        private Brush _fill;
        public ShapeSpindleHomed(int xt, int yt, float xs, float xy, Pen p, Brush b)
        {
            _xTran = xt;
            _yTran = yt;
            _xScale = xs;
            _yScale = xy;
            _pen = p;
            _fill = b;
        }
        protected override void _Draw(Graphics g)
        {
            GraphicsState oldGraphicState = g.Save();               // 保存繪圖表面狀態
            Matrix savePenMatrix = _pen.Transform;                  // 保存畫筆狀態
            g.TranslateTransform(_xTran, _yTran);                   // 設定原點
            g.ScaleTransform(_xScale, _yScale);                     // 設定比例
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);          // 設定筆刷比例，避免放大失真

            // The vertical line (x 15, y 10..33) and the horizontal line (y 45, x 27..50) each
            // stop 4 units short of the disc centered at (15,45) with radius 8, which sits in the
            // corner where they would meet.
            g.DrawLine(_pen, 15, 10, 15, 33);                      
            g.DrawLine(_pen, 27, 45, 50, 45);
            g.FillEllipse(_fill, 7, 37, 16, 16);

            _pen.Transform = savePenMatrix;                         // 恢復畫筆狀態
            g.Restore(oldGraphicState);                             // 恢復繪圖表面狀態
        }
    }
    //--------------------------------------------------------
    // 編輯
    //--------------------------------------------------------
    // 編輯
    internal class ShapeEdit : ShapeBase
    {
        public ShapeEdit(int xt, int yt, float xs, float xy, Pen p)
        {
            _xTran = xt;
            _yTran = yt;
            _xScale = xs;
            _yScale = xy;
            _pen = p;
        }
        protected override void _Draw(Graphics g)
        {
            GraphicsState oldGraphicState = g.Save();               // 保存繪圖表面狀態
            Matrix savePenMatrix = _pen.Transform;                  // 保存畫筆狀態
            g.TranslateTransform(_xTran, _yTran);                   // 設定原點
            g.ScaleTransform(_xScale, _yScale);                     // 設定比例
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);          // 設定筆刷比例，避免放大失真

            // Two 60° arcs on one circle centered at (32,32) with radius 15, on opposite sides:
            // 90° to 150° lower-left and 270° to 330° upper-right.
            g.DrawArc(_pen, 17, 17, 30, 30, 90, 60);
            g.DrawArc(_pen, 17, 17, 30, 30, 270, 60);
            // Two parallel strokes, each 22 across and 24 down; the second is offset from the
            // first by (6,8).
            g.DrawLine(_pen, 40, 16, 18, 40);
            g.DrawLine(_pen, 46, 24, 24, 48);

            _pen.Transform = savePenMatrix;                         // 恢復畫筆狀態
            g.Restore(oldGraphicState);                             // 恢復繪圖表面狀態
        }
    }
    //--------------------------------------------------------
    // in Program MakCon
    //--------------------------------------------------------
    // in Program MakCon
    internal class ShapeInProgram : ShapeBase
    {
        public ShapeInProgram(int xt, int yt, float xs, float xy, Pen p)
        {
            _xTran = xt;
            _yTran = yt;
            _xScale = xs;
            _yScale = xy;
            _pen = p;
        }
        protected override void _Draw(Graphics g)
        {
            GraphicsState oldGraphicState = g.Save();               // 保存繪圖表面狀態
            Matrix savePenMatrix = _pen.Transform;                  // 保存畫筆狀態
            g.TranslateTransform(_xTran, _yTran);                   // 設定原點
            g.ScaleTransform(_xScale, _yScale);                     // 設定比例
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);          // 設定筆刷比例，避免放大失真
            // Five-point open outline: top edge at y 12, a point at (57,32) and bottom edge at y
            // 52. DrawLines does not close the path, so no left side from (7,52) to (7,12) is
            // drawn.
            PointF[] points = new PointF[5];
            points[0] = new PointF(7, 12);
            points[1] = new PointF(47, 12);
            points[2] = new PointF(57, 32);
            points[3] = new PointF(47, 52);
            points[4] = new PointF(7, 52);
            g.DrawLines(_pen, points);                              // 繪製圖形
            _pen.Transform = savePenMatrix;                         // 恢復畫筆狀態
            g.Restore(oldGraphicState);                             // 恢復繪圖表面狀態
        }
    }
    // Execting Arrow
    internal class ShapeArrowFill : ShapeBase
    {
        /// <summary>
        /// Brush for the arrow body; _color strokes its outline.
        /// </summary>
        private Brush _fill;
        public ShapeArrowFill(int xt, int yt, float xs, float xy, Pen p, Color c, Brush b)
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
            GraphicsState oldGraphicState = g.Save();               // 保存繪圖表面狀態
            Matrix savePenMatrix = _pen.Transform;                  // 保存畫筆狀態
            g.TranslateTransform(_xTran, _yTran);                   // 設定原點
            g.ScaleTransform(_xScale, _yScale);                     // 設定比例
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);          // 設定筆刷比例，避免放大失真

            // Right-pointing arrow: the shaft is 10 tall (y 27..37) from x 22 to 32, and the head
            // spans y 22..42 with its tip at (42,32). Both fill and outline close back from
            // (22,37) to (22,27).
            PointF[] points = new PointF[7];                        // 箭頭
            points[0] = new PointF(22, 27);
            points[1] = new PointF(32, 27);
            points[2] = new PointF(32, 22);
            points[3] = new PointF(42, 32);
            points[4] = new PointF(32, 42);
            points[5] = new PointF(32, 37);
            points[6] = new PointF(22, 37);
            g.FillPolygon(_fill, points);
            Color c1 = _pen.Color;
            _pen.Color = _color;
            g.DrawPolygon(_pen, points);                            // 繪製圖形
            _pen.Color = c1;
            _pen.Transform = savePenMatrix;                         // 恢復畫筆狀態
            g.Restore(oldGraphicState);                             // 恢復繪圖表面狀態
        }
    }
    // Triangle
    internal class ShapeTriangleFill : ShapeBase
    {
        private float _rotate;
        private Brush _fill;
        /// <summary>
        /// Unlike the spring base, this shape both rotates and takes a Color and Brush for outline
        /// and fill.
        /// </summary>
        public ShapeTriangleFill(int xt, int yt, float xs, float xy, float rotate, Pen p, Color c, Brush b)
        {
            _xTran = xt;
            _yTran = yt;
            _xScale = xs;
            _yScale = xy;
            _pen = p;
            _rotate = rotate;
            _color = c;
            _fill = b;

        }
        protected override void _Draw(Graphics g)
        {
            GraphicsState oldGraphicState = g.Save();               // 保存繪圖表面狀態
            Matrix savePenMatrix = _pen.Transform;                  // 保存畫筆狀態
            g.TranslateTransform(_xTran, _yTran);                   // 設定原點
            g.ScaleTransform(_xScale, _yScale);                     // 設定比例
            // Called before the pen is scaled, the reverse of the spring base, which gives the
            // same result because the pen and the surface hold separate transforms. Rotation turns
            // about local (0,0): with xt 100, yt 50, scale 2 and rotate 90, the apex (5,0) goes to
            // (0,5), then (0,10), then (100,60).
            g.RotateTransform(_rotate);
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);          // 設定筆刷比例，避免放大失真

            // Apex pointing up at (5,0), with the base along y 10 from x 0 to x 10.
            PointF[] points = new PointF[3];                        // 三角形
            points[0] = new PointF(5, 0);
            points[1] = new PointF(10, 10);
            points[2] = new PointF(0, 10);

            g.FillPolygon(_fill, points);
            Color c1 = _pen.Color;
            _pen.Color = _color;
            g.DrawPolygon(_pen, points);                            // 繪製圖形
            _pen.Color = c1;

            _pen.Transform = savePenMatrix;                         // 恢復畫筆狀態
            g.Restore(oldGraphicState);                             // 恢復繪圖表面狀態
        }
    }
    // JobHand
    internal class ShapeJogHand : ShapeBase
    {
        public ShapeJogHand(int xt, int yt, float xs, float xy, Pen p)
        {
            _xTran = xt;
            _yTran = yt;
            _xScale = xs;
            _yScale = xy;
            _pen = p;
        }
        protected override void _Draw(Graphics g)
        {
            GraphicsState oldGraphicState = g.Save();               // 保存繪圖表面狀態
            Matrix savePenMatrix = _pen.Transform;                  // 保存畫筆狀態
            g.TranslateTransform(_xTran, _yTran);                   // 設定原點
            g.ScaleTransform(_xScale, _yScale);                     // 設定比例
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);          // 設定筆刷比例，避免放大失真

            // Left edge of the hand: from the wrist at (20,53) up the side of the palm to the
            // first fingertip at (18,18).
            PointF[] points = new PointF[4];
            points[0] = new PointF(20, 53);
            points[1] = new PointF(20, 45);
            points[2] = new PointF(18, 43);
            points[3] = new PointF(18, 18);

            g.DrawLines(_pen, points);                              // 繪製圖形
            // Each fingertip is a Bézier cap with control points 3 above its ends, so the cap
            // rises 3·3/4 = 2.25 above them; this one, from (18,18) to (23,18), peaks at y 15.75.
            g.DrawBezier(_pen, new PointF(18, 18), new PointF(18, 15), new PointF(23, 15), new PointF(23, 18));
            // Vertical lines at x 23, 28, 33 and 38 mark the boundaries between neighboring
            // fingers, and each is followed by the cap of the next finger.
            g.DrawLine(_pen, 23, 13, 23, 28);
            g.DrawBezier(_pen, new PointF(23, 13), new PointF(23, 10), new PointF(28, 10), new PointF(28, 13));
            g.DrawLine(_pen, 28, 10, 28, 28);
            g.DrawBezier(_pen, new PointF(28, 10), new PointF(28, 8), new PointF(33, 8), new PointF(33, 10));
            g.DrawLine(_pen, 33, 10, 33, 28);
            g.DrawBezier(_pen, new PointF(33, 13), new PointF(33, 10), new PointF(38, 10), new PointF(38, 13));
            g.DrawLine(_pen, 38, 13, 38, 35);
            g.DrawBezier(_pen, new PointF(38, 23), new PointF(38, 20), new PointF(43, 20), new PointF(43, 23));

            // Right edge of the hand: from the last fingertip at (43,23) down to the wrist at
            // (38,53).
            PointF[] points1 = new PointF[4];
            points1[0] = new PointF(43, 23);
            points1[1] = new PointF(43, 40);
            points1[2] = new PointF(38, 45);
            points1[3] = new PointF(38, 53);
            g.DrawLines(_pen, points1);                              // 繪製圖形

            _pen.Transform = savePenMatrix;                         // 恢復畫筆狀態
            g.Restore(oldGraphicState);                             // 恢復繪圖表面狀態
        }

    }
    //--------------------------------------------------------
    // 其他
    //--------------------------------------------------------
    // in memory
    internal class ShapeInMemory : ShapeBase
    {
        public ShapeInMemory(int xt, int yt, float xs, float xy, Pen p)
        {
            _xTran = xt;
            _yTran = yt;
            _xScale = xs;
            _yScale = xy;
            _pen = p;
        }

        protected override void _Draw(Graphics g)
        {
            GraphicsState oldGraphicState = g.Save();               // 保存繪圖表面狀態
            Matrix savePenMatrix = _pen.Transform;                  // 保存畫筆狀態
            g.TranslateTransform(_xTran, _yTran);                   // 設定原點
            g.ScaleTransform(_xScale, _yScale);                     // 設定比例
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);          // 設定筆刷比例，避免放大失真
            // Open path from (18,18) up to (32,3), right to (60,31), down to (32,60) and back to
            // (18,47); the left side between (18,47) and (18,18) stays open because DrawLines does
            // not close.
            PointF[] points = new PointF[5];
            points[0] = new PointF(18, 18);
            points[1] = new PointF(32, 3);
            points[2] = new PointF(60, 31);
            points[3] = new PointF(32, 60);
            points[4] = new PointF(18, 47);
            g.DrawLines(_pen, points);                              // 繪製圖形
            _pen.Transform = savePenMatrix;                         // 恢復畫筆狀態
            g.Restore(oldGraphicState);                             // 恢復繪圖表面狀態
        }
    }
    //--------------------------------------------------------
    // machine
    //--------------------------------------------------------
    // machine
    internal class ShapeMachine : ShapeBase
    {
        public ShapeMachine(int xt, int yt, float xs, float xy, Pen p)
        {
            _xTran = xt;
            _yTran = yt;
            _xScale = xs;
            _yScale = xy;
            _pen = p;
        }
        protected override void _Draw(Graphics g)
        {
            GraphicsState oldGraphicState = g.Save();               // 保存繪圖表面狀態
            Matrix savePenMatrix = _pen.Transform;                  // 保存畫筆狀態
            g.TranslateTransform(_xTran, _yTran);                   // 設定原點
            g.ScaleTransform(_xScale, _yScale);                     // 設定比例
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);          // 設定筆刷比例，避免放大失真
            // Eight-point open path that starts at (27,20) and ends at (32,10); the arc below
            // joins these two ends.
            PointF[] points = new PointF[8];
            points[0] = new PointF(27, 20);
            points[1] = new PointF(40, 20);
            points[2] = new PointF(40, 34);
            points[3] = new PointF(10, 34);
            points[4] = new PointF(10, 50);
            points[5] = new PointF(50, 50);
            points[6] = new PointF(50, 10);
            points[7] = new PointF(32, 10);
            g.DrawLines(_pen, points);                              // 繪製圖形
            // Quarter of the ellipse in box x 27..37, y 10..30 (center (32,20)), from 180° at
            // (27,20) clockwise to 270° at (32,10), closing the path with a curved corner.
            g.DrawArc(_pen, 27, 10, 10, 20, 180, 90);
            // Short stub from (30,20) down to (30,23), inside the curved corner.
            g.DrawLine(_pen, 30, 20, 30, 23);
            _pen.Transform = savePenMatrix;                         // 恢復畫筆狀態
            g.Restore(oldGraphicState);                             // 恢復繪圖表面狀態
        }

    }
    //--------------------------------------------------------
    // Joystick
    //--------------------------------------------------------
    // Joystick
    internal class ShapeJoystick : ShapeBase
    {
        private Brush _fill;
        public ShapeJoystick(int xt, int yt, float xs, float xy, Pen p, Brush b)
        {
            _xTran = xt;
            _yTran = yt;
            _xScale = xs;
            _yScale = xy;
            _pen = p;
            _fill = b;

        }
        protected override void _Draw(Graphics g)
        {
            GraphicsState oldGraphicState = g.Save();               // 保存繪圖表面狀態
            Matrix savePenMatrix = _pen.Transform;                  // 保存畫筆狀態
            g.TranslateTransform(_xTran, _yTran);                   // 設定原點
            g.ScaleTransform(_xScale, _yScale);                     // 設定比例
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);          // 設定筆刷比例，避免放大失真

            // One stroke traces the base rectangle x 20..40, y 37..41, returns to (20,37), runs
            // along the top to (28,37), then draws the stick up to y 25 and back down at x 32.
            PointF[] points1 = new PointF[9];                       // Joystick
            points1[0] = new PointF(20, 37);
            points1[1] = new PointF(40, 37);
            points1[2] = new PointF(40, 41);
            points1[3] = new PointF(20, 41);
            points1[4] = new PointF(20, 37);
            points1[5] = new PointF(28, 37);
            points1[6] = new PointF(28, 25);
            points1[7] = new PointF(32, 25);
            points1[8] = new PointF(32, 37);
            g.DrawLines(_pen, points1);                             // 繪製圖形
            // Knob centered at (30,23) with radius 5; its lower part covers the stick's top at y
            // 25, so the knob and stick join.
            g.FillEllipse(_fill, 25f, 18f, 10f, 10f);               // 繪製實心圓

            _pen.Transform = savePenMatrix;                         // 恢復畫筆狀態
            g.Restore(oldGraphicState);                             // 恢復繪圖表面狀態
        }
    }
    //--------------------------------------------------------
    // 通道
    //--------------------------------------------------------
    // 通道 圓形
    internal class ShapeChannelSolidArc : ShapeBase
    {
        public ShapeChannelSolidArc(int xt, int yt, float xs, float xy, Pen p)
        {
            _xTran = xt;
            _yTran = yt;
            _xScale = xs;
            _yScale = xy;
            _pen = p;

        }
        protected override void _Draw(Graphics g)
        {
            GraphicsState oldGraphicState = g.Save();               // 保存繪圖表面狀態
            Matrix savePenMatrix = _pen.Transform;                  // 保存畫筆狀態
            g.TranslateTransform(_xTran, _yTran);                   // 設定原點
            g.ScaleTransform(_xScale, _yScale);                     // 設定比例
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);          // 設定筆刷比例，避免放大失真
            // Sweeps 300° clockwise from 300° and ends at 240°, leaving a 60° gap centered on 270°
            // at the top of the circle (center (32,32), radius 20).
            g.DrawArc(_pen, 12, 12, 40, 40, 300, 300);              // 繪製圖形
            _pen.Transform = savePenMatrix;                         // 恢復畫筆狀態
            g.Restore(oldGraphicState);                             // 恢復繪圖表面狀態
        }
    }
    // 執行部分
    internal class ShapeADD : ShapeBase
    {
        private Brush _fill;
        public ShapeADD(int xt, int yt, float xs, float xy, Pen p, Color c, Brush b)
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
            GraphicsState oldGraphicState = g.Save();               // 保存繪圖表面狀態
            Matrix savePenMatrix = _pen.Transform;                  // 保存畫筆狀態
            g.TranslateTransform(_xTran, _yTran);                   // 設定原點
            g.ScaleTransform(_xScale, _yScale);                     // 設定比例
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);          // 設定筆刷比例，避免放大失真

            // A start of 360 with a sweep of 360 gives a full disc centered at (8,8) with radius
            // 8, filling the 16-unit box.
            g.FillPie(_fill, 0, 0, 16, 16, 360, 360);
            Color c1 = _pen.Color;
            _pen.Color = _color;
            // Plus sign in _color: both bars are 10 long and cross at the disc center (8,8).
            g.DrawLine(_pen, 3, 8, 13, 8);
            g.DrawLine(_pen, 8, 3, 8, 13);

            _pen.Color = c1;
            _pen.Transform = savePenMatrix;                         // 恢復畫筆狀態
            g.Restore(oldGraphicState);                             // 恢復繪圖表面狀態
        }
    }
    internal class ShapeSUB : ShapeBase
    {
        private Brush _fill;
        public ShapeSUB(int xt, int yt, float xs, float xy, Pen p, Color c, Brush b)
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
            GraphicsState oldGraphicState = g.Save();               // 保存繪圖表面狀態
            Matrix savePenMatrix = _pen.Transform;                  // 保存畫筆狀態
            g.TranslateTransform(_xTran, _yTran);                   // 設定原點
            g.ScaleTransform(_xScale, _yScale);                     // 設定比例
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);          // 設定筆刷比例，避免放大失真

            // Same full disc as ShapeADD, centered at (8,8) with radius 8.
            g.FillPie(_fill, 0, 0, 16, 16, 360, 360);
            Color c1 = _pen.Color;
            _pen.Color = _color;
            // Only the horizontal bar through the center is drawn, which is all that sets this
            // apart from ShapeADD.
            g.DrawLine(_pen, 3, 8, 13, 8);

            _pen.Color = c1;
            _pen.Transform = savePenMatrix;                         // 恢復畫筆狀態
            g.Restore(oldGraphicState);                             // 恢復繪圖表面狀態
        }
    }
    // 通道 部分
    internal class ShapeChannelDashesArc : ShapeBase
    {
        public ShapeChannelDashesArc(int xt, int yt, float xs, float xy, Pen p)
        {
            _xTran = xt;
            _yTran = yt;
            _xScale = xs;
            _yScale = xy;
            _pen = p;

        }
        protected override void _Draw(Graphics g)
        {
            GraphicsState oldGraphicState = g.Save();               // 保存繪圖表面狀態
            Matrix savePenMatrix = _pen.Transform;                  // 保存畫筆狀態
            g.TranslateTransform(_xTran, _yTran);                   // 設定原點
            g.ScaleTransform(_xScale, _yScale);                     // 設定比例
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);          // 設定筆刷比例，避免放大失真
            // Six 25° dashes start every 55° from 300° (300, 355, 50, 105, 160 and 215), leaving
            // 30° gaps between them. The last dash ends at 240°, so on the same radius-20 circle
            // as ShapeChannelSolidArc the 60° span around the top stays empty.
            g.DrawArc(_pen, 12, 12, 40, 40, 300, 25);               // 繪製圖形
            g.DrawArc(_pen, 12, 12, 40, 40, 355, 25);
            g.DrawArc(_pen, 12, 12, 40, 40, 50, 25);
            g.DrawArc(_pen, 12, 12, 40, 40, 105, 25);
            g.DrawArc(_pen, 12, 12, 40, 40, 160, 25);
            g.DrawArc(_pen, 12, 12, 40, 40, 215, 25);
            _pen.Transform = savePenMatrix;                         // 恢復畫筆狀態
            g.Restore(oldGraphicState);                             // 恢復繪圖表面狀態
        }
    }
    // 通道 整線火
    internal class ShapeChannelFault : ShapeBase
    {
        public ShapeChannelFault(int xt, int yt, float xs, float xy, Pen p)
        {
            _xTran = xt;
            _yTran = yt;
            _xScale = xs;
            _yScale = xy;
            _pen = p;

        }
        protected override void _Draw(Graphics g)
        {
            GraphicsState oldGraphicState = g.Save();                   // 保存繪圖表面狀態
            Matrix savePenMatrix = _pen.Transform;                      // 保存畫筆狀態
            g.TranslateTransform(_xTran, _yTran);                       // 設定原點
            g.ScaleTransform(_xScale, _yScale);                         // 設定比例
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);              // 設定筆刷比例，避免放大失真
            // Step line: down along x 30 from y 10 to 27, right 4 units, then down along x 34 to y
            // 44.
            PointF[] points = new PointF[4];                            // 整線火
            points[0] = new PointF(30, 10);
            points[1] = new PointF(30, 27);
            points[2] = new PointF(34, 27);
            points[3] = new PointF(34, 44);
            g.DrawLines(_pen, points);                                  // 繪製圖形
            _pen.Transform = savePenMatrix;                             // 恢復畫筆狀態
            g.Restore(oldGraphicState);                                 // 恢復繪圖表面狀態
        }
    }

    // 通道 平行
    internal class ShapeChannelParallel : ShapeBase
    {
        public ShapeChannelParallel(int xt, int yt, float xs, float xy, Pen p)
        {
            _xTran = xt;
            _yTran = yt;
            _xScale = xs;
            _yScale = xy;
            _pen = p;

        }
        protected override void _Draw(Graphics g)
        {
            GraphicsState oldGraphicState = g.Save();                   // 保存繪圖表面狀態
            Matrix savePenMatrix = _pen.Transform;                      // 保存畫筆狀態
            g.TranslateTransform(_xTran, _yTran);                       // 設定原點
            g.ScaleTransform(_xScale, _yScale);                         // 設定比例
            _pen.ScaleTransform(1 / _xScale, 1 / _yScale);              // 設定筆刷比例，避免放大失真
            // Both strokes run 17 across and 20 up, so they are parallel and 7 units apart
            // horizontally.
            g.DrawLine(_pen, 20, 42, 37, 22);                           // 繪製圖形
            g.DrawLine(_pen, 27, 42, 44, 22);                           // 繪製圖形

            _pen.Transform = savePenMatrix;                             // 恢復畫筆狀態
            g.Restore(oldGraphicState);                                 // 恢復繪圖表面狀態
        }

    }

}
