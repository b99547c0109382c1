/*
 * Lays out the plotting rectangle inside fixed margins of a control area, and keeps a per-axis
 * visualization offset split into whole and fractional parts, together with the data values that
 * the rectangle's edges currently show. CalculateCenter must run with the area size first, since
 * UpdateMinMaxScreenValuesOfAxis reads drawRect. Each offset change recomputes that visible range
 * through GraphPlotterCommon with the shared settings and scale, and RectValuesContainPoint tests
 * points against it.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GraphPlotter
{
    public class PlotterDrawingPlane
    {
        /// <summary>
        /// Static, so shared by every plane; a width or height equal to or below these is rejected
        /// by CalculateCenter.
        /// </summary>
        public static int MinWidth = 50;
        public static int MinHeight = 50;

        private Point pointCenter;

        private float minValueX = 0;
        private float minValueY = 0;
        private float maxValueX = 0;
        private float maxValueY = 0;
        /// <summary>
        /// One slot per axis index below MAX_COUNT_AXES. The getters return these arrays
        /// themselves, so writes by callers change the plane's state.
        /// </summary>
        private float[] axisOffsetVisusalization = new float[GraphPlotterCommon.MAX_COUNT_AXES];
        private int[] axisOffsetVisusalizationInt = new int[GraphPlotterCommon.MAX_COUNT_AXES];
        private float[] axisOffsetVisusalizationFraction = new float[GraphPlotterCommon.MAX_COUNT_AXES];

        /// <summary>
        /// Default margins in pixels between the full area and the drawing rectangle: left 40, top
        /// 10, right 10, bottom 30.
        /// </summary>
        private int leftOffsetdrawRect = 40;
        private int topOffsetdrawRect = 10;
        private int rightOffsetDrawRect = 10;
        private int bottomOffsetDrawRect = 30;

        private Rectangle drawRect;
        private Rectangle fullAreaRect;

        private PlotterSettings plotterSettings;
        private PlotterScale plotterScale;

        public Point PointCenter
        {
            get { return pointCenter; }
            set { pointCenter = value; }
        }

        public float MinValueX
        {
            get { return minValueX; }
            set { minValueX = value; }
        }
        public float MinValueY
        {
            get { return minValueY; }
            set { minValueY = value; }
        }
        public float MaxValueX
        {
            get { return maxValueX; }
            set { maxValueX = value; }
        }
        public float MaxValueY
        {
            get { return maxValueY; }
            set { maxValueY = value; }
        }

        public float[] AxisOffsetVisualization
        {
            get { return axisOffsetVisusalization; }
        }

        /// <summary>
        /// The integer part comes from Math.Truncate, which rounds toward zero: 2.75 gives 2 and
        /// -2.75 gives -2. An axis number at or above MAX_COUNT_AXES leaves the arrays as they are,
        /// and the visible range is then recomputed.
        /// </summary>
        public void SetAxisOffsetForVisualization(int axisNum, float offset, bool updateMinMaxScreenValues)
        {
            if (axisNum < GraphPlotterCommon.MAX_COUNT_AXES)
            {
                axisOffsetVisusalization[axisNum] = offset;
                axisOffsetVisusalizationInt[axisNum] = (int)Math.Truncate(offset);
                axisOffsetVisusalizationFraction[axisNum] = GraphPlotterCommon.GetFraction(offset);
            }

            UpdateMinMaxScreenValuesOfAxis();
        }

        public void ResetAllOffsetForVisualization()
        {
            for (int i = 0; i < GraphPlotterCommon.MAX_COUNT_AXES; i++)
            {
                axisOffsetVisusalization[i] = 0;
                axisOffsetVisusalizationInt[i] = 0;
                axisOffsetVisusalizationFraction[i] = 0;
            }

            UpdateMinMaxScreenValuesOfAxis();
        }

        public int[] AxisOffsetVisualizationInt
        {
            get { return axisOffsetVisusalizationInt; }
        }

        public float[] AxisOffsetVisualizationFraction
        {
            get { return axisOffsetVisusalizationFraction; }
        }

        public int LeftOffsetDrawRect
        {
            get { return leftOffsetdrawRect; }
            set { leftOffsetdrawRect = value; }
        }

        public int TopOffsetDrawRect
        {
            get { return topOffsetdrawRect; }
            set { topOffsetdrawRect = value; }
        }

        public int RightOffsetDrawRect
        {
            get { return rightOffsetDrawRect; }
            set { rightOffsetDrawRect = value; }
        }

        public int BottomOffsetDrawRect
        {
            get { return bottomOffsetDrawRect; }
            set { bottomOffsetDrawRect = value; }
        }

        public Rectangle DrawRect
        {
            get { return drawRect; }
            set { drawRect = value; }
        }

        public Rectangle FullAreaRect
        {
            get { return fullAreaRect; }
            set { fullAreaRect = value; }
        }

        //=========================================================================

        public PlotterDrawingPlane(PlotterSettings plotterSettings, PlotterScale plotterScale)
        {
            this.plotterSettings = plotterSettings;
            this.plotterScale = plotterScale;
        }

        //Для визуалтзации части координатной плоскости
        public bool CalculateCenter(int width, int height)
        {
            // Returns false and keeps the previous rectangles and centre when either side is 50 or
            // less.
            if(width <= MinWidth || height <= MinHeight)
            {
                return false;
            }

            fullAreaRect = new Rectangle(0, 0, width, height);
            // drawRect is sized without the margins and placed at (0, 0); screen positions add
            // LeftOffsetDrawRect and TopOffsetDrawRect. Example: 400 by 300 gives a 350 by 260
            // rectangle and centre (175, 130).
            drawRect = new Rectangle(0, 0, width - leftOffsetdrawRect - rightOffsetDrawRect, height - topOffsetdrawRect - bottomOffsetDrawRect);

            pointCenter = new Point(drawRect.Left + drawRect.Width / 2, drawRect.Top + drawRect.Height / 2);

            return true;
        }

        //Определяет, содержится ли точка в отображаемом прямоугольнике
        public bool RectValuesContainPoint(float xPoint, float yPoint)
        {
            // Strict comparisons: a point lying exactly on an edge value counts as outside.
            if(xPoint > minValueX && xPoint < maxValueX && yPoint > minValueY && yPoint < maxValueY)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Converts the rectangle's edge pixels, margins included, back to values. Screen Y grows
        /// downward, so the bottom edge (top margin plus height) yields MinValueY and the top
        /// margin yields MaxValueY.
        /// </summary>
        public void UpdateMinMaxScreenValuesOfAxis()
        {
            //Левый верхний угол - (minValueX, maxValueY)
            MinValueX = GraphPlotterCommon.GetValueFromCoordinate(leftOffsetdrawRect,
                DirectionAxis.Horizontal, true, true, plotterSettings, this, plotterScale);
            MinValueY = GraphPlotterCommon.GetValueFromCoordinate(topOffsetdrawRect + drawRect.Height,
                DirectionAxis.Vertical, true, true, plotterSettings, this, plotterScale);
            
            //Правый нижний угол - (maxValueX, minValueY)
            MaxValueX = GraphPlotterCommon.GetValueFromCoordinate(leftOffsetdrawRect + drawRect.Width,
                DirectionAxis.Horizontal, true, true, plotterSettings, this, plotterScale);
            MaxValueY = GraphPlotterCommon.GetValueFromCoordinate(topOffsetdrawRect,
                DirectionAxis.Vertical, true, true, plotterSettings, this, plotterScale);
        }
    }
}
