/*
 * Draws a grid at a fixed pixel step into one GraphicsDevice buffer and labels it. DrawGrid
 * records the pixel positions of the lines it draws in two lists, and UpdateValues reads those
 * lists to write axis values into the vertical and horizontal value buffers, so DrawGrid must run
 * first after any resize or move. In static mode the grid starts at the drawing rectangle's edges
 * on the plotter-surface buffer; in dynamic mode lines are aligned to the pixel of value zero on
 * the inactive swap buffer. UpdateNameAxes writes into the same value buffers, which UpdateValues
 * clears, so names are drawn after values.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

namespace GraphPlotter
{
    public class PlotterGrid
    {
        private GraphicsDevice graphDevice;
        private PlotterSettings plotterSettings;
        private PlotterDrawingPlane drawingPlane;
        private PlotterScale plotterScale;

        private bool showLinesGrid = true;
        private bool showValues = true;

        /// <summary>
        /// Pixel distance between grid lines, also used as the initial value step for every axis in
        /// stepValueAxis.
        /// </summary>
        private int defaultStepPx = 50;
        private bool staticGrid = true;
        /// <summary>
        /// Value added per grid line for static labels, indexed by DirectionAxis. It is filled from
        /// defaultStepPx once in the constructor, so a later NormalStepPx change does not alter it.
        /// </summary>
        private float[] stepValueAxis;

        //Поверхность, где будет отрисована сетка
        private int gridNumberGraphArea;

        /// <summary>
        /// Snapshot of the drawing plane's margins and size, refreshed by updateDrawRect at the
        /// start of each DrawGrid; UpdateValues reuses the values from the last DrawGrid.
        /// </summary>
        private int drawRectLeft;
        private int drawRectTop;
        private int drawRectWidth;
        private int drawRectHeight;

        /// <summary>
        /// Border pen width truncated to int; horizontal lines stop this many pixels short of the
        /// right edge and vertical lines start this far below the top.
        /// </summary>
        private int widthBorder;

        /// <summary>
        /// vertCoordinates holds the Y positions of horizontal lines, labelled on the vertical
        /// axis; horizCoordinates holds the X positions of vertical lines, labelled on the
        /// horizontal axis.
        /// </summary>
        private List<int> vertCoordinates = new List<int>();
        private List<int> horizCoordinates = new List<int>();

        public GraphicsDevice GraphDevice
        {
            get { return graphDevice; }
            set { graphDevice = value; }
        }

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

        public bool ShowLinesGrid
        {
            get { return showLinesGrid; }
            set { showLinesGrid = value; }
        }

        public bool ShowValues
        {
            get { return showValues; }
            set { showValues = value; }
        }

        public bool StaticGrid
        {
            get { return staticGrid; }
            set 
            { 
                staticGrid = value;
                // Switching mode also switches the target buffer: the plotter surface for static,
                // the current inactive swap buffer for dynamic.
                gridNumberGraphArea = (staticGrid) ? graphDevice.AreaPlotterSurfaceIndex : graphDevice.InactiveGraphAreaNum;
            }
        }

        public int NormalStepPx
        {
            get { return defaultStepPx; }
            set { defaultStepPx = value; }
        }

        public float[] StepValueAxis
        {
            get { return stepValueAxis; }
            set { stepValueAxis = value; }
        }

        enum OrientLines { Horizontal, Vertical }

        public PlotterGrid(GraphicsDevice graphicsDevice, PlotterScale plotterScale)
        {
            graphDevice = graphicsDevice;
            plotterSettings = graphicsDevice.PlotterSettings;
            drawingPlane = graphDevice.DrawingPlane;
            this.plotterScale = plotterScale;

            stepValueAxis = new float[Enum.GetValues(typeof(DirectionAxis)).Length];
            for(int i = 0; i < stepValueAxis.Length; i++)
            {
                stepValueAxis[i] = defaultStepPx;
            }

            gridNumberGraphArea = (staticGrid) ? graphDevice.AreaPlotterSurfaceIndex : graphDevice.InactiveGraphAreaNum;
        }

        private void updateDrawRect()
        {
            drawRectLeft = drawingPlane.LeftOffsetDrawRect;
            drawRectTop = drawingPlane.TopOffsetDrawRect;
            drawRectWidth = drawingPlane.DrawRect.Width;
            drawRectHeight = drawingPlane.DrawRect.Height;

            widthBorder = (int)plotterSettings.VisualSettings.DrawingPlaneVisualSettings.PenBorder.Width;
        }

        public void DrawGrid()
        {
            // 3D motion plotters get no grid, and the coordinate lists keep their earlier
            // contents, so a following UpdateValues labels the old positions.
            if(plotterSettings.PlotterType == PlotterType.Motion3D)
            {
                return;
            }

            updateDrawRect();

            // Picked again on every call because the inactive swap index flips after each
            // RenderAndChangeActiveArea.
            gridNumberGraphArea = (staticGrid) ? graphDevice.AreaPlotterSurfaceIndex : graphDevice.InactiveGraphAreaNum;

            if(staticGrid)
            {
                //Рисуем статичную нулевую сетку
                drawGridLines(OrientLines.Vertical, drawRectLeft, drawRectLeft + drawRectWidth, defaultStepPx);
                // Horizontal lines run from the bottom edge upward, so vertCoordinates lists them
                // bottom to top, matching static labels that start at MinValueY and grow by the
                // step.
                drawGridLines(OrientLines.Horizontal, drawRectTop + drawRectHeight, drawRectTop, defaultStepPx);            
            }
            else
            {
                //Рисуем динамичную сетку
                int verticalZeroPx = GraphPlotterCommon.GetCoordinateFromValue(0, DirectionAxis.Horizontal, true, true, plotterSettings, drawingPlane, plotterScale);
                int horizontalZeroPx = GraphPlotterCommon.GetCoordinateFromValue(0, DirectionAxis.Vertical, true, true, plotterSettings, drawingPlane, plotterScale);

                //Вертикальные линии
                int startVerticalDiff = verticalZeroPx - drawRectLeft;
                
                int startVerticaResidue = (Math.Abs(startVerticalDiff) > defaultStepPx) ? startVerticalDiff % defaultStepPx : startVerticalDiff;
                
                int startVertical = drawRectLeft + startVerticaResidue + ((startVerticalDiff < 0) ? defaultStepPx : 0);
                int finishVertical = drawRectLeft + drawRectWidth;
                
                //Горизонтальные линии
                int startHorizontalDiff = horizontalZeroPx - drawRectTop;

                // The same alignment measured from the top edge. These lines run downward, so in
                // dynamic mode vertCoordinates is ordered top to bottom, which suits the dynamic
                // labels because each coordinate is converted on its own.
                int startHorizontalResidue = (Math.Abs(startHorizontalDiff) > defaultStepPx) ? startHorizontalDiff % defaultStepPx : startHorizontalDiff;
                
                int startHorizontal = drawRectTop + startHorizontalResidue + ((startHorizontalDiff < 0) ? defaultStepPx : 0);
                int finishHorizontal = drawRectTop + drawRectHeight;
                
                //Рисуем вертикальные линии
                drawGridLines(OrientLines.Vertical, startVertical, finishVertical, defaultStepPx);               

                //Рисуем горизонтальные линии
                drawGridLines(OrientLines.Horizontal, startHorizontal, finishHorizontal, defaultStepPx);
            }
        }

        /// <summary>
        /// Clears both value buffers, then writes one label per recorded grid coordinate. Static
        /// labels count from the visible minimum by stepValueAxis and are rounded to 3 decimals;
        /// dynamic labels convert each pixel back to a value and are rounded to 2.
        /// </summary>
        public void UpdateValues()
        {
            //Очищаем и рисуем буфер с значениями вертикальной оси
            graphDevice.ClearGraphicsDevice(graphDevice.AreaVerticalValuesNum);

            //Очищаем и рисуем буфер с значениями горизонтальной оси
            graphDevice.ClearGraphicsDevice(graphDevice.AreaHorizontalValuesNum);

            Font font = plotterSettings.VisualSettings.GridVisualSettings.FontValues;
            int pointX = 0;
            int pointY = 0;

            SolidBrush brushGridValuesText = new SolidBrush(Color.Black);

            if (staticGrid)
            {
                float stepValueHorizontal = stepValueAxis[(int)DirectionAxis.Horizontal];
                float stepValueVertical = stepValueAxis[(int)DirectionAxis.Vertical];

                double startValueVertical = drawingPlane.MinValueY - drawingPlane.AxisOffsetVisualizationInt[plotterSettings.VerticalAxisIndex];

                //Вертикальная ось значений
                foreach (int vertCoordinate in vertCoordinates)
                {
                    //Округляем отображаемый текст до трех знаков после запятой
                    double textValue = Math.Round(startValueVertical, 3);

                    Size sizeText = graphDevice.GetSizeOfText(textValue.ToString(), font).ToSize();
                    // Vertical labels end 3 px left of the drawing rectangle and are centred on
                    // their line's Y.
                    pointX = drawRectLeft - sizeText.Width - 3;
                    pointY = vertCoordinate - sizeText.Height / 2;

                    graphDevice.DrawText(textValue.ToString(), font, brushGridValuesText, pointX, pointY, false, false, graphDevice.AreaVerticalValuesNum);
                    startValueVertical += stepValueVertical;
                }

                double startValueHorizontal = drawingPlane.MinValueX - drawingPlane.AxisOffsetVisualizationInt[plotterSettings.HorizontalAxisIndex];

                //Горизонтальная ось значений
                foreach (int horizCoordinate in horizCoordinates)
                {
                    //Округляем отображаемый текст до трех знаков после запятой
                    double textValue = Math.Round(startValueHorizontal, 3);

                    Size sizeText = graphDevice.GetSizeOfText(textValue.ToString(), font).ToSize();
                    pointX = horizCoordinate - sizeText.Width / 2;
                    // Horizontal labels are centred on their line's X and set one text height
                    // below the rectangle's bottom.
                    pointY = drawRectTop + drawRectHeight + sizeText.Height;

                    graphDevice.DrawText(textValue.ToString(), font, brushGridValuesText, pointX, pointY, false, false, graphDevice.AreaHorizontalValuesNum);
                    startValueHorizontal += stepValueHorizontal;
                }
            }
            else
            {
                //Динамическая нулевая линия сетки

                //Вертикальная ось значений
                foreach (int vertCoordinate in vertCoordinates)
                {
                    //Определяем значение оси, соотв. данной вертикальной координате, округляем отображаемый текст до двух знаков после запятой
                    double textValue = Math.Round(GraphPlotterCommon.GetValueFromCoordinate(vertCoordinate, DirectionAxis.Vertical, true, true, plotterSettings, drawingPlane, plotterScale), 2);

                    Size sizeText = graphDevice.GetSizeOfText(textValue.ToString(), font).ToSize();
                    pointX = drawingPlane.LeftOffsetDrawRect - 3 - sizeText.Width;
                    pointY = vertCoordinate - sizeText.Height / 2;

                    graphDevice.DrawText(textValue.ToString(), font, brushGridValuesText, pointX, pointY,  false, false, graphDevice.AreaVerticalValuesNum);
                }

                //Горизонтальная ось значений
                foreach (int horizCoordinate in horizCoordinates)
                {
                    //Определяем значение оси, соотв. данной горизонтальной координате, округляем отображаемый текст до двух знаков после запятой
                    double textValue = Math.Round(GraphPlotterCommon.GetValueFromCoordinate(horizCoordinate, DirectionAxis.Horizontal, true, true, plotterSettings, drawingPlane, plotterScale), 2);

                    Size sizeText = graphDevice.GetSizeOfText(textValue.ToString(), font).ToSize();
                    pointX = horizCoordinate - sizeText.Width / 2;
                    pointY = drawingPlane.TopOffsetDrawRect + drawingPlane.DrawRect.Height + sizeText.Height;

                    graphDevice.DrawText(textValue.ToString(), font, brushGridValuesText, pointX, pointY, false, false, graphDevice.AreaHorizontalValuesNum);
                }
            }
        }

        /// <summary>
        /// Draws nothing when axis names are hidden, and holds the settings' DataMutex for the
        /// whole pass. The horizontal name is right-aligned at the drawing rectangle's right edge
        /// plus border width and sits just above the bottom line, with its dimension just below it;
        /// the vertical name sits 2 px inside the top-left corner, with its dimension to the left
        /// of that corner and above it.
        /// </summary>
        public void UpdateNameAxes()
        {
            if (!plotterSettings.ShowNameAxes)
            {
                return;
            }

            plotterSettings.VisualSettings.DataMutex.WaitOne();

            Font font = plotterSettings.VisualSettings.AxisVisualSettings.FontNameAxis;
            Font fontDimensionAxis = plotterSettings.VisualSettings.AxisVisualSettings.FontDimensionAxis;

            SolidBrush brush = new SolidBrush(plotterSettings.VisualSettings.AxisVisualSettings.ColorNameAxis);

            int pointY = drawingPlane.TopOffsetDrawRect + drawingPlane.DrawRect.Height;
            Point pointText = new Point(drawingPlane.LeftOffsetDrawRect + drawingPlane.DrawRect.Width + (int)plotterSettings.VisualSettings.DrawingPlaneVisualSettings.PenBorder.Width, pointY);
            Size sizeText = graphDevice.GetSizeOfText(plotterSettings.HorizontalAxisName, font).ToSize();

            graphDevice.DrawText(plotterSettings.HorizontalAxisName, font, brush, pointText.X - sizeText.Width - 1, pointText.Y - sizeText.Height, false, false, graphDevice.AreaHorizontalValuesNum);

            pointY = drawingPlane.TopOffsetDrawRect + drawingPlane.DrawRect.Height;
            Point pointDimensionTextAxisX = new Point(drawingPlane.LeftOffsetDrawRect + drawingPlane.DrawRect.Width + (int)plotterSettings.VisualSettings.DrawingPlaneVisualSettings.PenBorder.Width, pointY);
            sizeText = graphDevice.GetSizeOfText(plotterSettings.HorizontalAxisDimension, fontDimensionAxis).ToSize();

            graphDevice.DrawText(plotterSettings.HorizontalAxisDimension, fontDimensionAxis, brush, pointDimensionTextAxisX.X - sizeText.Width + 8, pointDimensionTextAxisX.Y + 1, false, false, graphDevice.AreaHorizontalValuesNum);


            int pointX = drawingPlane.LeftOffsetDrawRect;
            Point pointTextAxisY = new Point(pointX, drawingPlane.TopOffsetDrawRect);
            sizeText = graphDevice.GetSizeOfText(plotterSettings.VerticalAxisName, font).ToSize();

            graphDevice.DrawText(plotterSettings.VerticalAxisName, font, brush, pointTextAxisY.X + 2, pointTextAxisY.Y + 1, false, false, graphDevice.AreaVerticalValuesNum);

            pointX = drawingPlane.LeftOffsetDrawRect;
            Point pointDimensionTextAxisY = new Point(pointX, drawingPlane.TopOffsetDrawRect);
            sizeText = graphDevice.GetSizeOfText(plotterSettings.VerticalAxisDimension, fontDimensionAxis).ToSize();

            graphDevice.DrawText(plotterSettings.VerticalAxisDimension, fontDimensionAxis, brush, pointDimensionTextAxisY.X - sizeText.Width - 2, pointDimensionTextAxisY.Y - 7, false, false, graphDevice.AreaVerticalValuesNum);

            plotterSettings.VisualSettings.DataMutex.ReleaseMutex();
        }

        /// <summary>
        /// Clears only the list for the given orientation, then steps from start toward finish in
        /// either direction, stopping before the finish coordinate itself. Equal start and finish
        /// draw nothing; stepPx must be positive for the loops to end.
        /// </summary>
        private void drawGridLines(OrientLines orientLines, int startPointPx, int finishPointPx, int stepPx)
        {
            //Очищаем коллекции координат сетки
            if (orientLines == OrientLines.Horizontal)
            {
                vertCoordinates.Clear();
            }
            else
            {
                horizCoordinates.Clear();
            }


            bool start0Finish = true;

            if (finishPointPx < startPointPx)
            {
                start0Finish = false;
            }

            if (start0Finish)
            {
                for (int point = startPointPx; point < finishPointPx; point += stepPx)
                {
                    drawLine(orientLines, point);
                }
            }
            else
            {
                for (int point = startPointPx; point > finishPointPx; point -= stepPx)
                {
                    drawLine(orientLines, point);
                }
            }
        }

        /// <summary>
        /// Holds the settings' DataMutex per line while reading PenGrid and drawing. Coordinates
        /// are full-area pixels; the device shifts them into the target buffer. Each drawn
        /// coordinate is recorded for UpdateValues.
        /// </summary>
        private void drawLine(OrientLines orientLines, int coordinate)
        {
            plotterSettings.VisualSettings.DataMutex.WaitOne();


            //Рисуем горизонтальную линию
            if (orientLines == OrientLines.Horizontal)
            {
                int posX1 = drawRectLeft;
                int posY1 = coordinate;
                int posX2 = (drawRectLeft + drawRectWidth) - widthBorder;
                int posY2 = coordinate;

                graphDevice.DrawLine(plotterSettings.VisualSettings.GridVisualSettings.PenGrid, posX1, posY1, posX2, posY2, gridNumberGraphArea);

                vertCoordinates.Add(coordinate);
            }
            //Рисуем вертикальную линию
            else if (orientLines == OrientLines.Vertical)
            {
                int posX1 = coordinate;
                int posY1 = (drawRectTop) + widthBorder;
                int posX2 = coordinate;
                int posY2 = drawRectTop + drawRectHeight;

                graphDevice.DrawLine(plotterSettings.VisualSettings.GridVisualSettings.PenGrid, posX1, posY1, posX2, posY2, gridNumberGraphArea);

                horizCoordinates.Add(coordinate);
            }

            plotterSettings.VisualSettings.DataMutex.ReleaseMutex();
        }
    }
}
