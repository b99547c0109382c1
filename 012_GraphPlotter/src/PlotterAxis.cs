/*
 * Draws the two axis lines of the plot onto the surface area, along the edges of the drawing
 * rectangle. Each PlotterAxis keeps one direction plus the device, settings, plane and scale
 * handed over by the Plotter, and Draw chooses the line by that direction.
 */
using System.Drawing;

namespace GraphPlotter
{
	public class PlotterAxis
	{
        GraphicsDevice graphDevice;
        PlotterSettings plotterSettings;    // Drawing settings
        PlotterDrawingPlane drawingPlane;
        PlotterScale plotterScale;

        bool showAxis = true;
        public bool ShowAxis { get => showAxis; set => showAxis = value; }
        string nameAxis = "?";
        public string NameAxis { get => nameAxis; set => nameAxis = value; }
        string dimension = "?";
        public string Dimension { get => dimension; set => dimension = value; }
        DirectionAxis axisDirection;
        public DirectionAxis AxisDirection { get => axisDirection; set => axisDirection = value; }

        public PlotterAxis(DirectionAxis axis, GraphicsDevice graphicsDevice, PlotterSettings plotterSettings, PlotterScale plotterScale)
        {
            graphDevice = graphicsDevice;
            this.plotterSettings = plotterSettings;
            this.drawingPlane = graphicsDevice.DrawingPlane;
            this.plotterScale = plotterScale;
            axisDirection = axis;
        }

        public void Draw()
        {
            // Only TimeDiagram and Motion2D plotters get axis lines; for any other type Draw does
            // nothing.
            if (plotterSettings.PlotterType == PlotterType.TimeDiagram || plotterSettings.PlotterType == PlotterType.Motion2D)
            {
                // The border pen width is added at both ends of the horizontal line, so it reaches
                // past the drawing rectangle on either side.
                int penWidth = (int)plotterSettings.VisualSettings.DrawingPlaneVisualSettings.PenBorder.Width;
                if (axisDirection == DirectionAxis.Horizontal)
                {
                    // showAxis is set to true each time the horizontal line is drawn.
                    showAxis = true;
                    int yPos = GraphPlotterCommon.GetCoordinateFromValue(0, DirectionAxis.Vertical, false, true, plotterSettings, drawingPlane, plotterScale);
                    // The horizontal axis is always placed on the bottom edge of the drawing
                    // rectangle, at TopOffsetDrawRect plus its height.
                    yPos = drawingPlane.TopOffsetDrawRect + drawingPlane.DrawRect.Height;

                    var startPort = new Point(drawingPlane.LeftOffsetDrawRect - penWidth, yPos);
                    var endPort = new Point(drawingPlane.LeftOffsetDrawRect + drawingPlane.DrawRect.Width + penWidth, yPos);
                    graphDevice.DrawLine(plotterSettings.VisualSettings.AxisVisualSettings.PenAxis, startPort,
                        endPort, graphDevice.AreaPlotterSurfaceIndex);
                }
                else if (axisDirection == DirectionAxis.Vertical)
                {
                    showAxis = true;
                    int xPos = GraphPlotterCommon.GetCoordinateFromValue(0, DirectionAxis.Horizontal, true, true, plotterSettings, drawingPlane, plotterScale);
                    // The vertical axis is always placed on the left edge, running from the top
                    // offset down to the bottom of the drawing rectangle.
                    xPos = drawingPlane.LeftOffsetDrawRect;
                    var startPort = new Point(xPos, drawingPlane.TopOffsetDrawRect);
                    var endPort = new Point(xPos, drawingPlane.TopOffsetDrawRect + drawingPlane.DrawRect.Height);
                    graphDevice.DrawLine(plotterSettings.VisualSettings.AxisVisualSettings.PenAxis, startPort,
                    endPort, graphDevice.AreaPlotterSurfaceIndex);
                }
			}
        }
    }
}
