/*
 * Draws data series into a rectangular plotting area and keeps that area's visible value range and
 * scale in step with the data. A Plotter takes its drawing plane, scale and settings from the
 * GraphicsDevice and reads points from a PlotterDataStorage. ResizePlotter rebuilds the drawing
 * areas, then rescales and redraws the surface and all series. The surface (background, border,
 * grid, axes) goes to its own area, while series are drawn into the inactive graph area, which
 * DrawAllGraphics renders and swaps with the active one. AddGraphicPoints draws only new segments
 * and reports through DrawAction whether a full refresh is needed, and running minima and maxima
 * kept in shared arrays drive the automatic scaling and shifting.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace GraphPlotter
{
	/// <summary>
	/// Scale values here are 100 times the pixels per value unit: getScaleForShowCountPoints
	/// returns pixels * 100 / values, and GetRoundScale returns NormalStepPx / step * 100.
	/// </summary>
	public class Plotter
	{
        PlotterGrid gridPlotter;            // What to do with the grid
        PlotterSettings plotterSettings;    // Drawing settings
        /// <summary>
        /// Holds the visible value bounds (MinValueX/MaxValueX, MinValueY/MaxValueY) and the pixel
        /// offsets and size of the drawing rectangle.
        /// </summary>
        PlotterDrawingPlane drawingPlane;
        PlotterScale plotterScale;
        PlotterDataStorage dataManager;
        /// <summary>
        /// Ordered list of grid step values that RoundScaleAndUpdateStep uses to turn a raw step
        /// into a rounded one.
        /// </summary>
        public EvvaVo.DoubleSeries ZoomSeries;

        /// <summary>
        /// Holds one axis object per DirectionAxis value, filled in the constructor;
        /// DrawPlotterSurface reads the Horizontal and Vertical entries directly.
        /// </summary>
        private Dictionary<DirectionAxis, PlotterAxis> axisList = new Dictionary<DirectionAxis, PlotterAxis>();
        public Dictionary<DirectionAxis, PlotterAxis> AxisList { get => axisList; set => axisList = value; }
        public PlotterGrid GridPlotter { get => gridPlotter; set => gridPlotter = value; }
        public PlotterSettings PlotterSettings { get => plotterSettings; set => plotterSettings = value; }	// Drawing settings
        public PlotterDrawingPlane DrawingPlane { get => drawingPlane; set => drawingPlane = value; }
        public PlotterScale PlotterScale { get => plotterScale; set => plotterScale = value; }
        public PlotterDataStorage DataManager { get => dataManager; set => dataManager = value; }

        /// <summary>
        /// Owns all drawing areas; every draw call names its target area by an index property of
        /// this device.
        /// </summary>
        GraphicsDevice graphDevice;
        /// <summary>
        /// Running maxima, indexed by data component (HorizontalAxisIndex or VerticalAxisIndex) and
        /// already multiplied by AdditionalFactor; AddGraphicPoints and
        /// UpdateMinMaxValuesForGraphics write them and the auto-scaling methods read them.
        /// </summary>
        float[] maxValues;
        /// <summary>
        /// Point position at which each maximum was found; AutoScaleAndOffset compares these
        /// positions with the visible horizontal minimum.
        /// </summary>
        float[] posMaxValues;

        /// <summary>
        /// Running minima, with the same indexing and factor as maxValues.
        /// </summary>
        float[] minValues;
        /// <summary>
        /// Point position of each minimum, paired with minValues.
        /// </summary>
        float[] posMinValues;

        /// <summary>
        /// Settings, drawing plane and scale are all taken from graphicsDevice, so the Plotter, its
        /// grid and its axes work on the device's objects.
        /// </summary>
        public Plotter(PlotterDataStorage dataManager, GraphicsDevice graphicsDevice, PlotterSettings plotterSettings)
        {
            // Init zoom series (maginfy current settings in next values)
            ZoomSeries = new EvvaVo.DoubleSeries();
            // The zoom series holds six values, from 1.0 up to 5.0.
            ZoomSeries.AddItem(1.0);
            ZoomSeries.AddItem(1.5);
            ZoomSeries.AddItem(2.0);
            ZoomSeries.AddItem(3.0);
            ZoomSeries.AddItem(4.0);
            ZoomSeries.AddItem(5.0);

            graphDevice = graphicsDevice;
            this.plotterSettings = graphDevice.PlotterSettings;
            drawingPlane = graphDevice.DrawingPlane;
            this.dataManager = dataManager;
            this.plotterScale = graphDevice.PlotterScale;

            // The grid is created before the axes and uses the same device and scale.
            this.gridPlotter = new PlotterGrid(this.graphDevice, this.plotterScale);

            axisList.Clear();
            // The dictionary is cleared before the Add calls because Dictionary.Add throws on a
            // key that is already present.
            foreach (DirectionAxis axis in Enum.GetValues(typeof(DirectionAxis)))
            {
                axisList.Add(axis, new PlotterAxis(axis, graphDevice, this.plotterSettings, this.plotterScale));
            }

            // The arrays are sized by MAX_COUNT_AXES, so HorizontalAxisIndex and VerticalAxisIndex
            // must stay below that count.
            var maxSize = GraphPlotterCommon.MAX_COUNT_AXES;
            maxValues = new float[maxSize];
            minValues = new float[maxSize];

            posMaxValues = new float[maxSize];
            posMinValues = new float[maxSize];
        }

        /// <summary>
        /// Must run whenever the client size changes and before any drawing, because it creates the
        /// areas that every draw call writes to. It ends by rescaling and redrawing everything.
        /// </summary>
        public void ResizePlotter(int clientWidth, int clientHeight)
        {
            // Plane geometry is recomputed first, because the offsets and DrawRect read below come
            // from it.
            drawingPlane.CalculateCenter(clientWidth, clientHeight);

            // The device is reinitialised after the plane changes and before any area is created.
            graphDevice.Init();

            var LEFT_OFFSET_RECT = drawingPlane.LeftOffsetDrawRect;
            var BOTTOM_OFFSET_RECT = drawingPlane.BottomOffsetDrawRect;
            var TOP_OFFSET_RECT = drawingPlane.TopOffsetDrawRect;

            // Pen widths are read while holding the settings mutex, the same one
            // DrawPlotterSurface holds, and the mutex is released before the areas are created.
            plotterSettings.VisualSettings.DataMutex.WaitOne();
            // The axis line width, less one pixel, shifts the curve area right of the vertical
            // axis line.
            int widthAxisPen = (int)plotterSettings.VisualSettings.AxisVisualSettings.WidthLineAxis - 1;
            int heightAxisPen = (int)plotterSettings.VisualSettings.AxisVisualSettings.WidthLineAxis;
            int widthCurveAreaPen = (int)plotterSettings.VisualSettings.DrawingPlaneVisualSettings.PenBorder.Width;
            plotterSettings.VisualSettings.DataMutex.ReleaseMutex();

            // Example: client width 800, left offset 50, right offset 20 and axis width 2 give 800
            // - 50 - 20 - 1 = 729 pixels.
            var widthCurveArea = clientWidth - LEFT_OFFSET_RECT - drawingPlane.RightOffsetDrawRect - widthAxisPen;
            // Example: client height 600, top offset 10, bottom offset 40 and axis width 2 give
            // 600 - 10 - 40 - 2 + 1 = 549 pixels.
            var heightCurveArea = clientHeight - drawingPlane.TopOffsetDrawRect - BOTTOM_OFFSET_RECT - heightAxisPen + 1;

            // Create area for drawing graphics - INACTIVE
            graphDevice.CreateGraphicDevice(widthCurveArea, heightCurveArea, LEFT_OFFSET_RECT + widthAxisPen, TOP_OFFSET_RECT + widthCurveAreaPen, graphDevice.InactiveGraphAreaNum);

            // Create area for drawing graphics - ACTIVE
            graphDevice.CreateGraphicDevice(widthCurveArea, heightCurveArea, LEFT_OFFSET_RECT + widthAxisPen, TOP_OFFSET_RECT + widthCurveAreaPen, graphDevice.ActiveGraphAreaNum);

            // Create area for drawing plotter surface
            graphDevice.CreateGraphicDevice(clientWidth, clientHeight, 0, 0, graphDevice.AreaPlotterSurfaceIndex);

            // Strip for the horizontal value labels: full client width, starting 20 pixels above
            // the bottom of the drawing rectangle and covering the bottom offset below it.
            int widthHorizontalValues = 20;
            graphDevice.CreateGraphicDevice(clientWidth, BOTTOM_OFFSET_RECT + widthHorizontalValues, 0, TOP_OFFSET_RECT + drawingPlane.DrawRect.Height - widthHorizontalValues, graphDevice.AreaHorizontalValuesNum);

            // Strip for the vertical value labels: full client height and left offset plus 20
            // pixels wide, from the top-left corner.
            int widthVerticalValues = 20;
            graphDevice.CreateGraphicDevice(LEFT_OFFSET_RECT + widthVerticalValues, clientHeight, 0, 0, graphDevice.AreaVerticalValuesNum);

            int sizePositionPoint = plotterSettings.SizePositionPoint;
            // Small square area for the red position marker that DrawPlotterSurface draws.
            graphDevice.CreateGraphicDevice(sizePositionPoint, sizePositionPoint, 0, 0, graphDevice.AreaPositionPoint);

			// In FixCountPoints mode the horizontal scale is set so that CountVisiblePoints values
			// fill the drawing width.
			if (plotterSettings.ScopeGraph == ScopeGraph.FixCountPoints)
			{
                var scale = getScaleForShowCountPoints(DirectionAxis.Horizontal, plotterSettings.CountVisiblePoints);
                SetScale(DirectionAxis.Horizontal, scale, true);
            }
			// The visible value bounds are recomputed for the new size before AutoScaleAndOffset
			// reads them.
			drawingPlane.UpdateMinMaxScreenValuesOfAxis();
            // При этом будет автоматически пересчитаны граничные значения видимой области
            AutoScaleAndOffset();
            // The surface is drawn first and the series after it, both with the scale that was
            // just set.
            DrawPlotterSurface();
            DrawAllGraphics();
        }
        /// <summary>
        /// Draw plotter surface (background, grid, axes)
        /// </summary>
        public void DrawPlotterSurface()
        {
            // The mutex is held for all of the surface drawing, so the visual settings it reads
            // stay the same until ReleaseMutex at the end.
            plotterSettings.VisualSettings.DataMutex.WaitOne();
            
            // Only the surface area is cleared; the series areas are left as they are.
            graphDevice.ClearGraphicsDevice(graphDevice.AreaPlotterSurfaceIndex);
            
            // The background fills FullAreaRect, then the border of DrawRect is drawn shifted by
            // the left and top offsets.
            graphDevice.DrawFillRectangle(drawingPlane.FullAreaRect, plotterSettings.VisualSettings.PlotterBackColor, false, false, graphDevice.AreaPlotterSurfaceIndex);
            
            graphDevice.DrawRectangle(drawingPlane.DrawRect.X + drawingPlane.LeftOffsetDrawRect, drawingPlane.DrawRect.Y + drawingPlane.TopOffsetDrawRect, drawingPlane.DrawRect.Width, drawingPlane.DrawRect.Height, plotterSettings.VisualSettings.DrawingPlaneVisualSettings.PenBorder, false, false, graphDevice.AreaPlotterSurfaceIndex);

            // Grid drawing
            gridPlotter.DrawGrid();

            // The marker is drawn at (0, 0) in its own AreaPositionPoint area, not onto the
            // surface.
            graphDevice.DrawFillEllipse(Color.Red, 0, 0, plotterSettings.SizePositionPoint, plotterSettings.SizePositionPoint, graphDevice.AreaPositionPoint);

            // Axes drawing
            if (plotterSettings.PlotterType != PlotterType.Motion3D)
            {
                axisList[DirectionAxis.Horizontal].Draw();
                axisList[DirectionAxis.Vertical].Draw();
            }

            plotterSettings.VisualSettings.DataMutex.ReleaseMutex();
        }

		/// <summary>
		/// Full redraw of every active series: refreshes the grid values and axis names, clears the
		/// inactive area, draws each series into it, then renders it and makes it the active area.
		/// </summary>
		public void DrawAllGraphics()
		{
            if (dataManager != null)
			{
                gridPlotter.UpdateValues();

                gridPlotter.UpdateNameAxes();

                // Drawing goes to the inactive area, so the active one keeps the old picture until
                // RenderAndChangeActiveArea swaps them.
                graphDevice.ClearInactiveGraphicsDevice();

                for (int indexGraphic = 0; indexGraphic < dataManager.CountGraphics; indexGraphic++)
                {
                    GraphData data = dataManager.GetGraphic(indexGraphic);
                    // Series with one point or none are skipped, since a segment needs two points.
                    if (data != null && (data.AllCountPoints > 1) && plotterSettings.GetGraphSettings(indexGraphic).Active)
                    {
                        // Visible indices 1 to CountVisiblePoints - 1 are drawn, each as a segment
                        // back to the previous visible point.
                        drawGraphLines(data, 1, data.CountVisiblePoints, false);
                    }
                }

                // Rendering and the area swap happen once, after all series have been drawn.
                graphDevice.RenderAndChangeActiveArea();
            }
        }

        /// <summary>
        /// Add new points to graphic
        /// </summary>
        /// <param name="firstPoint">Index of first point</param>
        /// <param name="lastPoint">Index of last point</param>
        /// <returns></returns>
        public DrawAction AddGraphicPoints(int idGraphic, int firstPoint, int lastPoint)
        {
            // Negative ids pass this check; GetGraphic returns null for them and the other
            // overload then returns None. lastPoint must be above 1 and not below firstPoint.
            if (dataManager.CountGraphics <= idGraphic || lastPoint <= 1 || lastPoint < firstPoint)
                return DrawAction.None;

            GraphData graphData = dataManager.GetGraphic(idGraphic);

            return AddGraphicPoints(graphData, firstPoint, lastPoint);
        }

        /// <summary>
        /// Add new points to graphic
        /// </summary>
        /// <param name="graphData"></param>
        /// <param name="firstPoint">Index of first point</param>
        /// <param name="lastPoint">Index of last point</param>
        /// <returns></returns>
        public DrawAction AddGraphicPoints(GraphData graphData, int firstPoint, int lastPoint)
        {
            // Draws segments for points firstPoint to lastPoint - 1 straight onto the device while
            // updating the running extremes. It returns Refresh when a full redraw is needed,
            // Render when segments were drawn and None otherwise.
            DrawAction dAction = DrawAction.None;
            // Null data or an inactive series returns None before any extreme is touched.
            if (graphData == null || !plotterSettings.GetGraphSettings(graphData.IndexGraphic).Active)
                return dAction;

            bool pointsIsAdded = false;
            bool needUpdateScreen = false;
            // X comes from the component at HorizontalAxisIndex and Y from the component at
            // VerticalAxisIndex.
            var vIndex = plotterSettings.HorizontalAxisIndex;
            var vHIndex = plotterSettings.VerticalAxisIndex;
            for (int it = firstPoint; it < lastPoint; it++)
            {
                PointData point = graphData.GetPointFromStorage(it);
                // A point with no value array is skipped, but a value array too short for either
                // index ends the loop.
                if (point.Values == null)
                    continue;
                if (point.Values.Length == 0 || point.Values.Length <= vIndex || point.Values.Length <= vHIndex)
                    break;
                // Values are multiplied by AdditionalFactor before any comparison, so extremes and
                // visibility tests all use factored values.
                var pointValueX = point.Values[vIndex] * plotterSettings.AdditionalFactor;
                var pointValueY = point.Values[vHIndex] * plotterSettings.AdditionalFactor;
                // Position 0 resets all four extremes and their positions to this point, so a call
                // that starts at 0 drops extremes left by earlier calls.
                if (it == 0)
                {
                    maxValues[vIndex] = point.Values[vIndex] * plotterSettings.AdditionalFactor;
                    posMaxValues[vIndex] = 0;
                    minValues[vIndex] = point.Values[vIndex] * plotterSettings.AdditionalFactor;
                    posMinValues[vIndex] = 0;
                    maxValues[vHIndex] = point.Values[vHIndex] * plotterSettings.AdditionalFactor;
                    posMaxValues[vHIndex] = 0;
                    minValues[vHIndex] = point.Values[vHIndex] * plotterSettings.AdditionalFactor;
                    posMinValues[vHIndex] = 0;
                }
                else
                {
                    PointData pointBefore;

                    // For a Column series the segment starts at a base point built from the
                    // horizontal value and 0, instead of at the previous stored point.
                    if (plotterSettings.GetGraphSettings(graphData.IndexGraphic).GraphicType == GraphicType.Column)
                        pointBefore = new PointData(point.Values[vIndex], 0);
                    else
                        pointBefore = graphData.GetPointFromStorage(it - 1);

                    // A missing or too-short previous point ends the loop in the same way.
                    if (pointBefore.Values == null || pointBefore.Values.Length == 0 || pointBefore.Values.Length <= vIndex || pointBefore.Values.Length <= vHIndex)
                        break;
                    var pointBeforeValueX = pointBefore.Values[vIndex] * plotterSettings.AdditionalFactor;
                    var pointBeforeValueY = pointBefore.Values[vHIndex] * plotterSettings.AdditionalFactor;

                    // Extremes are updated even when the point lies outside the visible range, so
                    // AutoScaleAndOffset can take it into account later.
                    if (pointValueX > maxValues[vIndex])
                    {
                        maxValues[vIndex] = pointValueX;
                        posMaxValues[vIndex] = it;
                    }
                    if (pointValueX < minValues[vIndex])
                    {
                        minValues[vIndex] = pointValueX;
                        posMinValues[vIndex] = it;
                    }
                    if (pointValueY > maxValues[vHIndex])
                    {
                        maxValues[vHIndex] = pointValueY;
                        posMaxValues[vHIndex] = it;
                    }
                    if (pointValueY < minValues[vHIndex])
                    {
                        minValues[vHIndex] = pointValueY;
                        posMinValues[vHIndex] = it;
                    }

                    // A point outside the visible value range sets needUpdateScreen unless the
                    // scope is ManualChange. Once set, it stays set and no further segments are
                    // drawn in this call.
                    if (!drawingPlane.RectValuesContainPoint(pointValueX, pointValueY))
                    {
                        if (plotterSettings.ScopeGraph != ScopeGraph.ManualChange)
                            needUpdateScreen = true;
                        if (!drawingPlane.RectValuesContainPoint(pointBeforeValueX, pointBeforeValueY))
                        {
                            if (plotterSettings.ScopeGraph != ScopeGraph.ManualChange)
                                needUpdateScreen = true;
                        }
                    }

                    if (!needUpdateScreen)
                    {
                        var origPen = plotterSettings.GetGraphSettings(graphData.IndexGraphic).PenGraphic;
                        Pen newPen = null;
                        // The pen is copied while locked on the shared settings pen, and only the
                        // copy goes to the device before it is disposed here.
                        lock (origPen)
                        {
                            newPen = new Pen(origPen.Color, origPen.Width);
                        }
                        // DrawGraphLine receives the current point first and the previous point
                        // second.
                        graphDevice.DrawGraphLine(point, pointBefore, newPen, true, true);
                        pointsIsAdded = true;

                        if (newPen != null)
                            newPen.Dispose();
                    }
                }
            }
            
            // Example: firstPoint 3 always gives Refresh, even when every segment was drawn;
            // firstPoint 10 with every point inside the visible range gives Render.
            if (needUpdateScreen || (firstPoint <= 5))
            {
                dAction = DrawAction.Refresh;
            }
            else
			{
                if (pointsIsAdded)
                    dAction = DrawAction.Render;
            }

            return dAction;
        }

        /// <summary>
        /// Update zoom and offset of drawing area
        /// </summary>
        public void AutoScaleAndShiftTrajectory()
        {
            // Fits the visible points of all active series into view with one shared scale for
            // both axes, then centres them. The extremes are recomputed first so that only visible
            // points count.
            UpdateMinMaxValuesForGraphics();

            var vIndex = plotterSettings.HorizontalAxisIndex;
            var vHIndex = plotterSettings.VerticalAxisIndex;
            // Each range is widened by 20 percent before its scale is computed.
            var percent = 20.0f;
            // Horizontal axis
            var xmax = maxValues[vIndex];
            var xmin = minValues[vIndex];
            var xd = xmax - xmin;
            // Example: xmin 0 and xmax 100 give xd 100, xoffset 20 and 120 visible values; a
            // 600-pixel width then gives 600 * 100 / 120 = 500.
            int xoffset = (int)(xd * (percent / 100.0f));
            float xscale = 0;
            int visibleHValues = (int)(xd + xoffset);
            // A range under one unit gives zero visible values and leaves the scale at 0, which
            // also avoids dividing by zero in getScaleForShowCountPoints.
            if (visibleHValues != 0)
            {
                xscale = getScaleForShowCountPoints(DirectionAxis.Horizontal, visibleHValues);
            }
            // Vertical axis
            var ymax = maxValues[vHIndex];
            var ymin = minValues[vHIndex];
            var yd = ymax - ymin;
            int yoffset = (int)(yd * (percent / 100.0f));
            float yscale = 0;
            int visibleVValues = (int)(yd + yoffset);
            if (visibleVValues != 0)
            {
                yscale = getScaleForShowCountPoints(DirectionAxis.Vertical, visibleVValues);
            }
            float scale = 0;
            // When both scales are 0 there is nothing to fit, and the view is left unchanged.
            if (xscale == 0 && yscale == 0)
                return;

            // The smaller non-zero scale wins, so the range that needs more room still fits; a
            // zero scale on one axis gives way to the other. Example: xscale 500 and yscale 300
            // choose 300.
            if (xscale < yscale && xscale != 0)
            {
                scale = xscale;
            }
            else if (yscale < xscale && yscale != 0)
            {
                scale = yscale;
            }
            else if (xscale < yscale && xscale == 0)
            {
                scale = yscale;
            }
            else if (yscale < xscale && yscale == 0)
            {
                scale = xscale;
            }
            else if (xscale == yscale)
            {
                scale = xscale;
            }
            if (scale == 0)
                return;

            // The chosen scale is rounded through the zoom series and applied to both axes, so one
            // value unit has the same length on each.
            var absoluteScale = RoundScaleAndUpdateStep(scale);
            plotterScale.SetScaleAxis(DirectionAxis.Horizontal, absoluteScale);
            plotterScale.SetScaleAxis(DirectionAxis.Vertical, absoluteScale);

            drawingPlane.UpdateMinMaxScreenValuesOfAxis();
            // После вызова предыдущей функции будут автоматически обновлены максимальные и минимальные значения 
            // видимых координат, исходя из которых можно получить смещение центра чтобы траектория была посередине

            xmax = maxValues[vIndex];
            xmin = minValues[vIndex];

            ymax = maxValues[vHIndex];
            ymin = minValues[vHIndex];

            var horRange = drawingPlane.MaxValueX - drawingPlane.MinValueX;
            var trjHorRange = xmax - xmin;
            // Half of the unused visible range goes on each side. Example: a visible width of 150
            // values for a 100-value trajectory gives xspare 25, so the view starts 25 below xmin.
            var xspare = (horRange - trjHorRange) / 2;

            var valueNullPointXAxis = xmin - xspare;

            var verRange = drawingPlane.MaxValueY - drawingPlane.MinValueY;
            var trjVerRange = ymax - ymin;
            var yspare = (verRange - trjVerRange) / 2;
            var valueNullPointYAxis = ymin - yspare;

            // The new minima are truncated to whole numbers before they are set.
            SetNullPointValues((int)valueNullPointXAxis, (int)valueNullPointYAxis);
        }

        /// <summary>
        /// Returns true when the visible range or the scale was changed in FixCountPoints mode. The
        /// FullGraph path always returns false, even when it rescales.
        /// </summary>
        public bool AutoScaleAndOffset()
        {
            bool result = false;
            // Only FixCountPoints and FullGraph rescale; any other scope leaves the view alone and
            // returns false.
            if (plotterSettings.ScopeGraph == ScopeGraph.FixCountPoints)
            {
                var vIndex = plotterSettings.HorizontalAxisIndex;
                var vHIndex = plotterSettings.VerticalAxisIndex;
                var hMaxXValue = maxValues[vIndex];
                var maxXValue = drawingPlane.MaxValueX;
                // When the horizontal maximum passes the visible right edge, the view scrolls
                // right by whole grid steps.
                if (hMaxXValue > maxXValue)
                {
                    var step = gridPlotter.StepValueAxis[vIndex];
                    // Example: maximum 105, visible maximum 100 and step 10 give ((int)0.5 + 2) *
                    // 10 = 20, so the view moves 20 and leaves room beyond the data.
                    var newVisibleKUOffset = ((int)((hMaxXValue - maxXValue) / step) + 2) * step;
                    MovingInValues(newVisibleKUOffset, 0);
                    result = true;
                }

                // The stored positions are point indices, compared here with the visible
                // horizontal minimum. When the position of a vertical extreme lies left of it, the
                // extremes are recomputed over the visible points only.
                if (posMaxValues[vHIndex] < drawingPlane.MinValueX || posMinValues[vHIndex] < drawingPlane.MinValueX)
                {
                    UpdateMinMaxValuesForGraphics();
                }
                var maxYValue = maxValues[vHIndex];
                var minYValue = minValues[vHIndex];
                // The height is truncated to whole units and extended by 6 percent. Example:
                // minimum 10 and maximum 60 give 50 plus 3, so the scale shows 53 values and the
                // bottom is set to 7.
                var verticalHeightKU = (int)(maxYValue - minYValue);
                var addValueKU = (int)(verticalHeightKU * 0.06);
                // A flat series, with a height under one unit, leaves the vertical scale and
                // offset as they are.
                if (verticalHeightKU != 0)
                {
                    float autoScale = getScaleForShowCountPoints(DirectionAxis.Vertical, verticalHeightKU + addValueKU);
                    // The scale is written only when it differs from the current one.
                    if (
                            autoScale != plotterScale.GetScaleAxis(DirectionAxis.Vertical)
                        )
                    {
                        plotterScale.SetScaleAxis(DirectionAxis.Vertical, autoScale);
                    }

                    // The bottom edge sits the 6 percent margin below the minimum;
                    // SetNullPointVerticalAxisValue then works out the top from the scale.
                    var newYValue = minYValue - addValueKU;
                    SetNullPointVerticalAxisValue(newYValue);
                    
                    result = true;

                    // Screen bounds are updated only after both the scale and the minimum have
                    // been set.
                    drawingPlane.UpdateMinMaxScreenValuesOfAxis();
                }
            }
            else if (plotterSettings.ScopeGraph == ScopeGraph.FullGraph)
            {
                AutoScaleAndShiftTrajectory();
            }
            return result;
        }
        /// <summary>
        /// Update min and max values for all graphics
        /// </summary>
        public void UpdateMinMaxValuesForGraphics()
        {
            // Recomputes the shared extremes over the last CountVisiblePoints stored points of all
            // active series together, so one set of minima and maxima covers them all. If no
            // series qualifies, the arrays keep their old values.
            GraphData graphData = null;
            bool has = false;

            var vIndex = plotterSettings.HorizontalAxisIndex;
            var vHIndex = plotterSettings.VerticalAxisIndex;
            for (int indexGraphic = 0; indexGraphic < dataManager.CountGraphics; indexGraphic++)
            {
                graphData = dataManager.GetGraphic(indexGraphic);
                if (!plotterSettings.GetGraphSettings(indexGraphic).Active || graphData.CountVisiblePoints == 0)
                    continue;
                // Example: 500 stored points with 200 visible start at position 300; with 50
                // stored and 200 visible the start is clamped to 0.
                int firstPointNum = graphData.AllCountPoints - graphData.CountVisiblePoints;
                int toPos = graphData.AllCountPoints;

                if (firstPointNum < 0)
                    firstPointNum = 0;
                for (int position = firstPointNum; position < toPos; position++)
                {
                    PointData pointData = graphData.GetPointFromStorage(position);

                    // A missing value array or component counts as 0, so such points still take
                    // part and can pull an extreme to 0.
                    float valueX = 0;
                    float valueY = 0;
                    if (pointData.Values != null)
                    {
                        if (pointData.Values.Length > vIndex)
                            valueX = pointData.Values[vIndex] * plotterSettings.AdditionalFactor;
                        if (pointData.Values.Length > vHIndex)
                            valueY = pointData.Values[vHIndex] * plotterSettings.AdditionalFactor;
                    }
                    
                    // The first qualifying point of the first qualifying series seeds all extremes
                    // and their positions.
                    if (!has)
                    {
                        maxValues[vIndex] = valueX;
                        minValues[vIndex] = valueX;
                        maxValues[vHIndex] = valueY;
                        minValues[vHIndex] = valueY;
                        posMaxValues[vIndex] = position;
                        posMaxValues[vHIndex] = position;
                        posMinValues[vIndex] = position;
                        posMinValues[vHIndex] = position;
                        has = true;
                    }
                    else
                    {
                        if (valueY > maxValues[vHIndex])
                        {
                            maxValues[vHIndex] = valueY;
                            posMaxValues[vHIndex] = position;
                        }
                        if (valueY < minValues[vHIndex])
                        {
                            minValues[vHIndex] = valueY;
                            posMinValues[vHIndex] = position;
                        }
                        if (valueX > maxValues[vIndex])
                        {
                            maxValues[vIndex] = valueX;
                            posMaxValues[vIndex] = position;
                        }
                        if (valueX < minValues[vIndex])
                        {
                            minValues[vIndex] = valueX;
                            posMinValues[vIndex] = position;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Setting the scale factor in graphic units/cm.
        /// The scale is automatically adjusted to be rounded to an understandable value for drawing.
        /// By default, the scale is applied to both axes, and the offset is changed
        /// to see the change coordinates specified relative to the center of the coordinate system.
        /// </summary>
        /// <param name="minValues"></param>
        /// <param name="maxValues"></param>
        public void SetScaleForShowing(DirectionAxis axis, float minValues, float maxValues)
        {
            // Sets the axis so that the range from minValues to maxValues fills the drawing
            // rectangle. The parameters hide the fields of the same names, so the arrays are not
            // touched.
            if (minValues.Equals(maxValues))
                return;

            // The range is truncated; for example 0.2 to 0.9 gives 0, and the call does nothing.
            int sizeRange = (int)(maxValues - minValues);
            if (sizeRange == 0)
                return;

            int pixSizeRange = 0;

            // Only Horizontal and Vertical are handled; any other axis value returns without a
            // change.
            if ((axis != DirectionAxis.Horizontal) && (axis != DirectionAxis.Vertical))
                return;

            if (axis == DirectionAxis.Horizontal)
			{
                // The requested minimum is stored and the screen bounds are updated before the
                // scale is set.
                drawingPlane.MinValueX = minValues;
                drawingPlane.UpdateMinMaxScreenValuesOfAxis();
                pixSizeRange = drawingPlane.DrawRect.Width;
            }
            else
            {
                drawingPlane.MinValueY = minValues;
                drawingPlane.UpdateMinMaxScreenValuesOfAxis();
                pixSizeRange = drawingPlane.DrawRect.Height;
            }

            // Integer arithmetic: a 600-pixel width over a range of 300 gives 60000 / 300 = 200,
            // which is 2 pixels per value unit.
            float newScale = (pixSizeRange * 100) / sizeRange;

            // SetScale may round this value further when the grid is static, and it ignores the
            // value if it is out of range.
            SetScale(axis, newScale, true);
        }

        /// <summary>
        /// Setting the scale factor in cm/unit of graphic.
        /// The scale is automatically adjusted to be rounded to an understandable value for drawing.
        /// By default, the scale is applied to both axes, and the offset is changed
        /// to see the change coordinates specified relative to the center of the coordinate system.
        /// </summary>
        /// <param name="scale"></param>
        /// <returns></returns>
        public void SetScale(DirectionAxis axis, float scale, bool autoScale)
        {
            // Scales equal to four decimal places count as unchanged, and the method returns
            // before any bounds or steps are touched.
            double dx = Math.Round(scale, 4);
            double dy = Math.Round(plotterScale.GetScaleAxis(axis), 4);

            if (dx == dy)
                return;

            // An out-of-range scale is ignored and the previous scale stays.
            if (scale < GraphPlotterCommon.MIN_SCALE || scale > GraphPlotterCommon.MAX_SCALE)
                return;

            // With a static grid the scale is snapped to one at which a rounded grid step spans
            // NormalStepPx, and GetRoundScale also stores that step.
            if (gridPlotter.StaticGrid)
            {
                plotterScale.SetScaleAxis(axis, GetRoundScale(axis, scale, autoScale));
            }
            else
            {
                plotterScale.SetScaleAxis(axis, scale);
            }

            // The half-ranges are captured before the bounds are recomputed for the new scale.
            var rangeX = (drawingPlane.MaxValueX - drawingPlane.MinValueX) / 2;
            var rangeY = (drawingPlane.MaxValueY - drawingPlane.MinValueY) / 2;

            drawingPlane.UpdateMinMaxScreenValuesOfAxis();

            if (plotterSettings.PlotterType == PlotterType.Motion2D)
			{
                var rangeXi = (drawingPlane.MaxValueX - drawingPlane.MinValueX) / 2;
                var rangeYi = (drawingPlane.MaxValueY - drawingPlane.MinValueY) / 2;

                // In Motion2D both bounds move by the floored difference of the half-ranges.
                // Example: a half-range of 100 before and 50 after moves both bounds up by 50;
                // zooming out gives a negative shift.
                var dValuesX = Math.Floor(rangeX - rangeXi);
                var dValuesY = Math.Floor(rangeY - rangeYi);
                MovingInValues((float)dValuesX, (float)dValuesY);

                drawingPlane.UpdateMinMaxScreenValuesOfAxis();
            }
        }

        /// <summary>
        /// Snaps a requested scale to one whose grid step is a rounded value. The raw value spanned
        /// by NormalStepPx at the new scale goes to RoundNewStep with the current step, the zoom
        /// direction and autoScale, and the new step is written for the axis even when it is 0.
        /// </summary>
        public float GetRoundScale(DirectionAxis axis, float scale, bool autoScale)
        {
            // pos is true when the scale grows and false when it shrinks or stays the same.
            bool pos = (scale - plotterScale.GetScaleAxis(axis)) > 0;
            double stepValue = plotterScale.GetRealValueFromPixels(gridPlotter.NormalStepPx, scale);
            int axisInt = (int)axis;
            float newStep = GraphPlotterCommon.RoundNewStep(gridPlotter.StepValueAxis[axisInt], stepValue, pos, autoScale);
            gridPlotter.StepValueAxis[axisInt] = newStep;
            if (newStep == 0)
                return 0;
            // The returned scale puts exactly one rounded step across NormalStepPx; a zero step
            // returns 0 instead of being divided by.
            return (float)((gridPlotter.NormalStepPx / newStep) * 100);
         }

        /// <summary>
        /// Shared-scale variant used by AutoScaleAndShiftTrajectory: the raw step at the given
        /// scale passes through ZoomSeries.GetNextValue twice, is written as the step of both axes
        /// 0 and 1, and is turned back into a scale for NormalStepPx.
        /// </summary>
        private float RoundScaleAndUpdateStep(float scale)
        {
            double stepValue = plotterScale.GetRealValueFromPixels(gridPlotter.NormalStepPx, scale);
            float newValue = (float)ZoomSeries.GetNextValue(stepValue);
            newValue = (float)ZoomSeries.GetNextValue(newValue);
            // A zero step returns 0 before any grid step is changed.
            if (newValue == 0)
                return 0;

            var newScale = PlotterScale.GetScaleFromValueAndPixels((float)newValue, GridPlotter.NormalStepPx);
            gridPlotter.StepValueAxis[0] = newValue;
            gridPlotter.StepValueAxis[1] = newValue;
            return (float)newScale;
        }
        /// <summary>
        /// Single-axis variant: one GetNextValue pass, and only the step of the given axis changes.
        /// </summary>
        private float RoundScaleAndUpdateStep(DirectionAxis directionAxis, float scale)
        {
            double stepValue = plotterScale.GetRealValueFromPixels(gridPlotter.NormalStepPx, scale);
            float newValue = (float)ZoomSeries.GetNextValue(stepValue);
            if (newValue == 0)
                return 0;

            var newScale = PlotterScale.GetScaleFromValueAndPixels((float)newValue, GridPlotter.NormalStepPx);
            var intAxis = (int)directionAxis;
            gridPlotter.StepValueAxis[intAxis] = newValue;
            return (float)newScale;
        }

        /// <summary>
        /// Move the visible area in pixels.
        /// </summary>
        /// <param name="deltaX"></param>
        /// <param name="deltaY"></param>
        public bool MovingInPixels(int deltaX, int deltaY)
		{
            if (deltaX == 0 && deltaY == 0)
                return false;

            // Pixels are turned into grid steps and then into values. Example: 100 pixels with
            // NormalStepPx 50 and a step value of 2 move the view by 4 value units.
            float dValueX = (deltaX / gridPlotter.NormalStepPx) * gridPlotter.StepValueAxis[plotterSettings.HorizontalAxisIndex];
            float dValueY = (deltaY / gridPlotter.NormalStepPx) * gridPlotter.StepValueAxis[plotterSettings.VerticalAxisIndex];
            
            MovingInValues(dValueX, dValueY);
            return true;
        }


        /// <summary>
        /// Move the visible area in values.
        /// </summary>
        /// <param name="deltaX"></param>
        /// <param name="deltaY"></param>
        public bool MovingInValues(float deltaX, float deltaY)
		{
            // All four bounds shift by the same amounts, so the scale is unchanged; the result is
            // false only when both deltas are 0.
            if (deltaX == 0 && deltaY == 0)
                return false;
            drawingPlane.MinValueX += deltaX;
            drawingPlane.MinValueY += deltaY;
            drawingPlane.MaxValueX += deltaX;
            drawingPlane.MaxValueY += deltaY;

            return true;
        }

            /// <summary>
            /// Set the values of the point from
            /// which the axis will be drawn
            /// </summary>
            /// <param name="valueNullPointHorizontal">X coordinate</param>
            /// <param name="valueNullPointVertical">Y coordinate</param>
            public void SetNullPointValues(float valueNullPointHorizontal, float valueNullPointVertical)
		{
			SetNullPointHorizontalAxisValue(valueNullPointHorizontal);
			SetNullPointVerticalAxisValue(valueNullPointVertical);
		}
		public void SetNullPointVerticalAxisValue(float valueNullPointVertical)
		{
			// The minimum is stored first, because the maximum is then computed with the drawing
			// plane that now holds it, by converting the top pixel offset of the drawing rectangle
			// into a value.
			drawingPlane.MinValueY = valueNullPointVertical;
			drawingPlane.MaxValueY = GraphPlotterCommon.GetValueFromCoordinate(drawingPlane.TopOffsetDrawRect, DirectionAxis.Vertical, true, true, plotterSettings, drawingPlane, plotterScale);
		}
		public void SetNullPointHorizontalAxisValue(float valueNullPointHorizontal)
		{
			// After the minimum is stored, the horizontal maximum comes from the right edge of the
			// drawing rectangle, the left offset plus the width.
			drawingPlane.MinValueX = valueNullPointHorizontal;
			drawingPlane.MaxValueX = GraphPlotterCommon.GetValueFromCoordinate(drawingPlane.LeftOffsetDrawRect + drawingPlane.DrawRect.Width, DirectionAxis.Horizontal, true, true, plotterSettings, drawingPlane, plotterScale);
		}

        /// <summary>
        /// Draw graph lines
        /// </summary>
        /// <param name="graphData">Graph data</param>
        /// <param name="firstPoint">First point</param>
        /// <param name="lastPoint">Second point</param>
        /// <param name="facticPositionInGraphic">Take points by their position in the whole storage instead of the visible part</param>
        /// <returns>Status of drawing points</returns>
        private bool drawGraphLines(GraphData graphData, int firstPoint, int lastPoint, bool facticPositionInGraphic)
        {
            // Draws segments for indices firstPoint to lastPoint - 1, each from the previous point
            // or, for Column series, from a base point at 0. It returns true if at least one
            // segment was drawn.
            if (graphData == null || !plotterSettings.GetGraphSettings(graphData.IndexGraphic).Active)
                return false;

            PointData pointData, curPointData;

            bool new_value = false;
            var vIndex = plotterSettings.HorizontalAxisIndex;
            var vHIndex = plotterSettings.VerticalAxisIndex;

            GraphSettings graphSettings = plotterSettings.GetGraphSettings(graphData.IndexGraphic);

            for (int i = firstPoint; i < lastPoint; i++)
            {
                // Index 0 has no previous point, so it is skipped.
                if (i == 0)
                    continue;
                if (facticPositionInGraphic)
                {
                    curPointData = graphData.GetPointFromStorage(i);
                    // Column base points take the first value component, not the one at
                    // HorizontalAxisIndex.
                    if (graphSettings.GraphicType == GraphicType.Column && curPointData.Values != null)
                        pointData = new PointData(curPointData.Values[0], 0);
                    else
                        pointData = graphData.GetPointFromStorage(i - 1);
                }
                else
                {
                    // Here indices count within the visible points instead of the whole storage.
                    curPointData = graphData.GetVisiblePointFromStorage(i);
                    if (graphSettings.GraphicType == GraphicType.Column && curPointData.Values != null)
                        pointData = new PointData(curPointData.Values[0], 0);
                    else
                        pointData = graphData.GetVisiblePointFromStorage(i - 1);
                }

                // The first pair with missing or too-short values stops the loop and returns
                // false, even if earlier segments were already drawn.
                if (pointData.Values == null || curPointData.Values == null || vIndex >= pointData.Values.Length || vHIndex >= pointData.Values.Length || vIndex >= curPointData.Values.Length || vHIndex >= curPointData.Values.Length)
                    return false;

                float value1 = curPointData.Values[vIndex] * plotterSettings.AdditionalFactor;
                float value2 = curPointData.Values[vHIndex] * plotterSettings.AdditionalFactor;
                float value3 = pointData.Values[vIndex] * plotterSettings.AdditionalFactor;
                float value4 = pointData.Values[vHIndex] * plotterSettings.AdditionalFactor;
                // A segment is skipped only when both ends lie outside the visible value range;
                // one visible end is enough to draw it.
                if (!drawingPlane.RectValuesContainPoint(value1, value2))
                    if (!drawingPlane.RectValuesContainPoint(value3, value4))
                        continue;

                var origPen = plotterSettings.GetGraphSettings(graphData.IndexGraphic).PenGraphic;
                Pen newPen = null;
                // The pen is copied the same way as in AddGraphicPoints, once per segment.
                lock (origPen)
                {
                    newPen = new Pen(origPen.Color, origPen.Width);
                }
                graphDevice.DrawGraphLine(curPointData, pointData, newPen, true, true);
                
                new_value = true;

                if (newPen != null)
                    newPen.Dispose();
            }
            return new_value;
        }


        /// <summary>
        /// Get the scale for which the specified number of points will
        /// be displayed on the plotter along the given axis.
        /// </summary>
        /// <param name="countPoints">Count visible points on plotter</param>
        /// <returns>Zoom value</returns>
        public float getScaleForShowCountPoints(DirectionAxis directionAxis, int countPoints)
		{
			// Any axis other than Horizontal or Vertical returns 0.
			int countPixels = 0;
			if (directionAxis == DirectionAxis.Horizontal)
				countPixels = drawingPlane.DrawRect.Width;
			else if (directionAxis == DirectionAxis.Vertical)
				countPixels = drawingPlane.DrawRect.Height;
			else
				return 0;
			// Integer arithmetic: 600 pixels for 120 points gives 500. A countPoints of 0 throws
			// DivideByZeroException, and a result below 1 truncates to 0.
			return countPixels * 100 / countPoints;
		}
	}
}
