/*
 * Owns six Bitmap/Graphics pairs, each with a pixel origin in pointsOffset, and draws into them in
 * buffer-local coordinates by subtracting that origin from the whole-area coordinates callers
 * pass. Slots 0 and 1 form a swap pair: graph lines go into the inactive slot, and
 * RenderAndChangeActiveArea swaps the roles and copies the finished frame into the new inactive
 * slot so drawing continues on top of it. The other slots hold the plotter surface, the vertical
 * and horizontal value labels and the position marker. Buffers must be created by a
 * CreateGraphicDevice overload before any draw, clear or measure call, since those index the
 * arrays directly.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using EvvaVo;

namespace GraphPlotter
{
    public class GraphicsDevice
    {
        /// <summary>
        /// Slot layout: 0 and 1 are the swap pair, 2 the plotter surface, 3 vertical values, 4
        /// horizontal values, 5 the position marker; the index fields below start at these numbers.
        /// </summary>
        private const int COUNT_GRAPHIC_AREA = 6;
        
        private PlotterSettings plotterSettings;
        private PlotterDrawingPlane drawingPlane;
        private PlotterScale plotterScale;

        private Graphics[] graphs = new Graphics[COUNT_GRAPHIC_AREA];
        private Bitmap[] bitmaps = new Bitmap[COUNT_GRAPHIC_AREA];

        /// <summary>
        /// Top-left of each buffer inside the full area. Drawing methods subtract it, so a buffer
        /// with origin (40, 10) receives a caller's point (90, 60) at (50, 50). Entries stay (0, 0)
        /// until the five-argument CreateGraphicDevice sets them.
        /// </summary>
        private Point[] pointsOffset = new Point[COUNT_GRAPHIC_AREA];

        /// <summary>
        /// The active and inactive indexes are kept complementary (0 and 1) by the two setters
        /// below, which are the only places in this class that write them.
        /// </summary>
        private int activeGraphAreaNum = 0;
        private int inActiveGraphAreaNum = 1;
        private int areaPlotterSurfaceNum = 2;
        private int areaVerticalValuesNum = 3;
        private int areaHorizontalValuesNum = 4;
        private int areaPositionPoint = 5;

        public PlotterSettings PlotterSettings
        {
            get { return plotterSettings; }
            set { plotterSettings = value; }
        }

        public PlotterDrawingPlane DrawingPlane
        {
            get { return drawingPlane; }
            set { drawingPlane = value; }
        }

        public PlotterScale PlotterScale
        {
            get { return plotterScale; }
            set { plotterScale = value; }
        }

        public Graphics[] Graphs
        {
            get { return graphs; }
            set { graphs = value; }
        }

        public Bitmap[] Bitmaps
        {
            get { return bitmaps; }
            set { bitmaps = value; }
        }

        public Point[] PointsOffset
        {
            get { return pointsOffset; }
            set { pointsOffset = value; }
        }

        public int ActiveGraphAreaNum
        {
            get { return activeGraphAreaNum; }
            set 
            {
                // Only 0 or 1 is accepted; any other value shows an error and leaves both indexes
                // as they were.
                if (value != 0 && value != 1)
                {
                    GraphPlotterCommon.ShowErrorMessage("Ошибка!", "Ошибка при указании номера неактивной плоскости, номер может быть равен 0 или 1. Указанный номер: " + value);
                    return;
                }

                activeGraphAreaNum = value;
                // Choosing the active slot implicitly makes the other one inactive, e.g. value 1
                // sets the inactive index to 0.
                inActiveGraphAreaNum = (activeGraphAreaNum == 0) ? 1 : 0;
            }
        }

        public int InactiveGraphAreaNum
        {
            get { return inActiveGraphAreaNum; }
            set
            {
                // Mirror of ActiveGraphAreaNum: the same 0/1 check, then the active index becomes
                // the other slot.
                if (value != 0 && value != 1)
                {
                    GraphPlotterCommon.ShowErrorMessage("Ошибка!", "Ошибка при указании номера неактивной плоскости, номер может быть равен 0 или 1. Указанный номер: " + value);
                    return;
                }
                
                inActiveGraphAreaNum = value;
                activeGraphAreaNum = (inActiveGraphAreaNum == 0) ? 1 : 0;
            }
        }

        //Графическая поверхность активного буфера
        public Graphics ActiveGraphics
        {
            get { return graphs[activeGraphAreaNum]; }
        }

        //Графическая поверхность неактивного буфера
        public Graphics InactiveGraphics
        {
            get { return graphs[inActiveGraphAreaNum]; }
        }

        public Bitmap ActiveGraphicsImage
        {
            get { return bitmaps[activeGraphAreaNum]; }
        }

        public Bitmap InactiveGraphicsImage
        {
            get { return bitmaps[inActiveGraphAreaNum]; }
        }

        /// <summary>
        /// The index setters for slots 2 to 5 take any int; the matching Graphics and Bitmap
        /// getters then index the arrays with it, so it must stay within 0..5.
        /// </summary>
        public int AreaPlotterSurfaceIndex
        {
            get { return areaPlotterSurfaceNum; }
            set { areaPlotterSurfaceNum = value; }
        }

        public Graphics GraphicsPlotterSurface
        {
            get { return graphs[areaPlotterSurfaceNum]; }
        }

        public Bitmap ImagePlotterSurface
        {
            get { return bitmaps[areaPlotterSurfaceNum]; }
        }

        public int AreaVerticalValuesNum
        {
            get { return areaVerticalValuesNum; }
            set { areaVerticalValuesNum = value; }
        }

        public Graphics GraphicsVerticalValues
        {
            get { return graphs[areaVerticalValuesNum]; }
        }

        public Bitmap ImageVerticalValues
        {
            get { return bitmaps[areaVerticalValuesNum]; }
        }

        public int AreaHorizontalValuesNum
        {
            get { return areaHorizontalValuesNum; }
            set { areaHorizontalValuesNum = value; }
        }

        public Graphics GraphicsHorizontalValues
        {
            get { return graphs[areaHorizontalValuesNum]; }
        }

        public Bitmap ImageHorizontalValues
        {
            get { return bitmaps[areaHorizontalValuesNum]; }
        }

        public int AreaPositionPoint
        {
            get { return areaPositionPoint; }
            set { areaPositionPoint = value; }
        }

        public Graphics GraphicsPositionPoint
        {
            get { return graphs[areaPositionPoint]; }
        }

        public Bitmap ImagePositionPoint
        {
            get { return bitmaps[areaPositionPoint]; }
        }

        /// <summary>
        /// The drawing plane is bound to the same settings and to the scale created here, so scale
        /// changes are seen both by the plane's conversions and by DrawGraphLine.
        /// </summary>
        public GraphicsDevice(PlotterSettings plotterSettings)
        {
            this.plotterSettings = plotterSettings;
            plotterScale = new PlotterScale();
            drawingPlane = new PlotterDrawingPlane(plotterSettings, plotterScale);          
        }

        public void Init()
        {
            
        }

        /// <summary>
        /// Allocates all six buffers at one size with anti-aliased text; pointsOffset is not
        /// touched, so each origin keeps what the five-argument overload last set, (0, 0)
        /// initially.
        /// </summary>
        public void CreateGraphicDevice(int width, int height)
        {
            for (int i = 0; i < COUNT_GRAPHIC_AREA; i++)
            {
                bitmaps[i] = new Bitmap(width, height);
                graphs[i] = Graphics.FromImage(bitmaps[i]);
                graphs[i].TextRenderingHint = TextRenderingHint.AntiAlias;
            }
        }

        /// <summary>
        /// Recreates a single buffer at its own size and origin. An index of COUNT_GRAPHIC_AREA or
        /// more shows an error and returns; a zero or negative size returns silently and keeps the
        /// old buffer.
        /// </summary>
        public void CreateGraphicDevice(int width, int height, int leftOffset, int topOffset, int numGraphicArea)
        {
            if (numGraphicArea >= COUNT_GRAPHIC_AREA)
            {
                GraphPlotterCommon.ShowErrorMessage("Ошибка!", "Попытка пересоздать поверхность рисования с номером " + numGraphicArea + ", когда общее количество поверхностей равно " + COUNT_GRAPHIC_AREA);
                return;
            }

            if (width <= 0 || height <= 0) return;

            // Locked on the instance, as RenderAndChangeActiveArea is, so a buffer swap and a
            // buffer replacement do not run at the same time.
            lock (this)
            {
                if (graphs[numGraphicArea] != null) graphs[numGraphicArea].Dispose();
                if (bitmaps[numGraphicArea] != null) bitmaps[numGraphicArea].Dispose();
                bitmaps[numGraphicArea] = null;
                graphs[numGraphicArea] = null;

                bitmaps[numGraphicArea] = new Bitmap(width, height);
                graphs[numGraphicArea] = Graphics.FromImage(bitmaps[numGraphicArea]);
                graphs[numGraphicArea].TextRenderingHint = TextRenderingHint.AntiAlias;
                
                pointsOffset[numGraphicArea].X = leftOffset;
                pointsOffset[numGraphicArea].Y = topOffset;
            }
        }

        /// <summary>
        /// Clears to Color.Transparent, so every pixel not drawn afterwards stays fully
        /// transparent.
        /// </summary>
        public void ClearGraphicsDevice(int numGraphicArea)
        {
            graphs[numGraphicArea].Clear(Color.Transparent);
        }

        public void ClearActiveGraphicsDevice()
        {
            //Очищаем активный буфер
            ActiveGraphics.Clear(Color.Transparent);
        }

        public void ClearInactiveGraphicsDevice()
        {
            //Очищаем неактивный буфер
            InactiveGraphics.Clear(Color.Transparent);
        }

        /// <summary>
        /// After the swap, the buffer that was being drawn into becomes active; the new inactive
        /// buffer, the previous active one, is cleared and receives a copy of it, so both hold the
        /// same frame and further drawing accumulates on top. Errors are logged and shown, not
        /// rethrown.
        /// </summary>
        public void RenderAndChangeActiveArea()
        {
            try
            {
                lock (this)
                {
                    //Делаем activeArea неактивной
                    ActiveGraphAreaNum = inActiveGraphAreaNum;

                    //Рисуем
                    ClearInactiveGraphicsDevice();
                    // Copied pixel for pixel at (0, 0), so the two swap buffers are expected to
                    // share size and origin.
                    InactiveGraphics.DrawImageUnscaled(ActiveGraphicsImage, 0, 0);
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                GraphPlotterCommon.ShowErrorMessage("Ошибка!", "Ошибка при отрисовке в методе RenderAndChangeActiveArea в GraphicsDevice: " + exc.Message);
            }
        }

        /// <summary>
        /// Maps two data points into the inactive buffer. Each point's horizontal and vertical
        /// values are chosen by the axis indexes in the settings, multiplied by AdditionalFactor
        /// and converted by GetCoordinateFromValue with the scale and offset flags, then shifted by
        /// the inactive buffer's origin.
        /// </summary>
        public void DrawGraphLine(PointData point1, PointData point2, Pen pen, bool scale, bool offset)
        {           
            int ha = plotterSettings.HorizontalAxisIndex;
            int va = plotterSettings.VerticalAxisIndex;

            int bufferOriginX = pointsOffset[inActiveGraphAreaNum].X;
            int bufferOriginY = pointsOffset[inActiveGraphAreaNum].Y;

            int p1X = GraphPlotterCommon.GetCoordinateFromValue(point1.Values[ha] * plotterSettings.AdditionalFactor, DirectionAxis.Horizontal, scale, offset, plotterSettings, drawingPlane, plotterScale) - bufferOriginX;
            int p1Y = GraphPlotterCommon.GetCoordinateFromValue(point1.Values[va] * plotterSettings.AdditionalFactor, DirectionAxis.Vertical, scale, offset, plotterSettings, drawingPlane, plotterScale) - bufferOriginY;

            int p2X = GraphPlotterCommon.GetCoordinateFromValue(point2.Values[ha] * plotterSettings.AdditionalFactor, DirectionAxis.Horizontal, scale, offset, plotterSettings, drawingPlane, plotterScale) - bufferOriginX;
            int p2Y = GraphPlotterCommon.GetCoordinateFromValue(point2.Values[va] * plotterSettings.AdditionalFactor, DirectionAxis.Vertical, scale, offset, plotterSettings, drawingPlane, plotterScale) - bufferOriginY;

            Graphs[inActiveGraphAreaNum].DrawLine(pen, p1X, p1Y, p2X, p2Y);

            //Перемещаем метку на первую точку линии
            pointsOffset[areaPositionPoint].X = p1X + drawingPlane.LeftOffsetDrawRect;
            // The marker origin is the line's start in buffer coordinates plus the drawing plane's
            // left and top margins, not the inactive buffer's own origin.
            pointsOffset[areaPositionPoint].Y = p1Y + drawingPlane.TopOffsetDrawRect;
        }

        /// <summary>
        /// Fills at the coordinates as given, with no buffer-origin shift; a new SolidBrush is
        /// built on each call.
        /// </summary>
        public void DrawFillEllipse(System.Drawing.Color color, int x, int y, int width, int height, int numberGraphicArea)
        {
            Graphs[numberGraphicArea].FillEllipse(new SolidBrush(color), x, y, width, height);
        }

        /// <summary>
        /// Both DrawLine overloads take full-area coordinates and translate them into the target
        /// buffer by its origin.
        /// </summary>
        public void DrawLine(Pen pen, int x1, int y1, int x2, int y2, int numberGraphicArea)
        {
            int x = pointsOffset[numberGraphicArea].X;
            int y = pointsOffset[numberGraphicArea].Y;

            Graphs[numberGraphicArea].DrawLine(pen, x1 - x, y1 - y, x2 - x, y2 - y);
        }

        public void DrawLine(Pen pen, Point p1, Point p2, int numberGraphicArea)
        {
            int x = pointsOffset[numberGraphicArea].X;
            int y = pointsOffset[numberGraphicArea].Y;

            Graphs[numberGraphicArea].DrawLine(pen, p1.X - x, p1.Y - y, p2.X - x, p2.Y - y);
        }

        // Plotters measure and draw their text on their own threads, one at a time: on mono, text from
        // several threads at once corrupts libgdiplus's shared font state (and at times crashes).
        static readonly object TextLock = new object();

        /// <summary>
        /// Measures with the inactive buffer's Graphics, so the swap buffers must exist before
        /// labels are sized.
        /// </summary>
        public SizeF GetSizeOfText(string text, Font font)
        {
            lock (TextLock)
                return InactiveGraphics.MeasureString(text, font);
        }

        /// <summary>
        /// The text position is shifted by the target buffer's origin, as in DrawLine.
        /// </summary>
        public void DrawText(string text, Font font, Brush brush, int pointX, int pointY, bool scale, bool offset, int numberGraphicArea)
        {
            lock (TextLock)
                Graphs[numberGraphicArea].DrawString(text, font, brush, pointX - pointsOffset[numberGraphicArea].X, pointY - pointsOffset[numberGraphicArea].Y);
        }

        /// <summary>
        /// Both DrawRectangle overloads and DrawFillRectangle use coordinates exactly as passed,
        /// with no buffer-origin shift, so callers give buffer-local positions.
        /// </summary>
        public void DrawRectangle(Rectangle rectangle, Pen pen, bool scale, bool offset, int numberGraphicArea)
        {
            Graphs[numberGraphicArea].DrawRectangle(pen, rectangle);
        }

        public void DrawRectangle(int x, int y, int width, int height, Pen pen, bool scale, bool offset, int numberGraphicArea)
        {
            Graphs[numberGraphicArea].DrawRectangle(pen, x, y, width, height);
        }

        public void DrawFillRectangle(Rectangle rectangle, Color color, bool scale, bool offset, int numberGraphicArea)
        {
            SolidBrush br = new SolidBrush(color);

            Graphs[numberGraphicArea].FillRectangle(br, rectangle);

            br = null;
        }
    }
}
