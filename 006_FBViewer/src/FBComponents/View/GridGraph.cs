/*
 * Renders a background grid into a bitmap the size of the visible area, shifting the lines by the
 * scroll positions so the grid moves with the content. The bitmap is kept between calls and
 * replaced only when the screen size changes. Each call clears it to white and then draws
 * horizontal lines before vertical ones. Nothing is drawn when the settings hide the grid, and any
 * exception is logged rather than thrown.
 */
using System;
using System.Drawing;
using FBViewer;
using EvvaVo;

namespace FBComponents.View
{
    [Serializable]
    public class GridGraph
    {
        protected Bitmap bmpObject;
        public Bitmap BmpObject 
        { 
            get { return bmpObject; } 
            set { bmpObject = value; } 
        }

        private int _step = 10;
        public int Step
        {
            get { return _step; }
            set { _step = value; }
        }
        public void Draw(double scaleFactor, FBViewerSettings settings, int widthScreen, int heightScreen, int vertScrollBarValue, int horizScrollBarValue)
        {
            if (!settings.ShowGrid)
            {
                return;
            }

            try
            {
                // Reusing the bitmap avoids an allocation on each redraw, and the old one is
                // disposed before it is replaced.
                if (bmpObject == null || bmpObject.Width != widthScreen || bmpObject.Height != heightScreen)
                {
                    // Очищаю ресурсы, занятые под рисунок
                    if (bmpObject != null)
                    {
                        bmpObject.Dispose();
                    }
                    bmpObject = new Bitmap(widthScreen, heightScreen);
                }
                Graphics g = Graphics.FromImage(BmpObject);
                Pen penLineGrid = new Pen(settings.ColorLineGrid, (float)settings.WidthLineGrid);

                g.Clear(Color.White);

                int intStep = FBComponentsCommon.GetIntValueScale(_step, scaleFactor);
                // The remainder of the scroll position is the phase of the grid, negated so the
                // lines start at or before the edge. For example, a scroll of 25 with a step of 10
                // gives -5, so the first vertical line lands at x = 5.
                int xStep = (horizScrollBarValue % intStep) * -1;
                int yStep = (vertScrollBarValue % intStep) * -1;
                while (yStep < heightScreen)
                {
                    // The step is added before drawing, so the lines fall at the offset plus whole
                    // multiples of the step.
                    yStep += intStep;
                    Point pStart = new Point(0, yStep);
                    Point pEnd = new Point(widthScreen, yStep);
                    g.DrawLine(penLineGrid, pStart, pEnd);
                }
                while (xStep < widthScreen)
                {
                    xStep += intStep;
                    Point pStart = new Point(xStep, 0);
                    Point pEnd = new Point(xStep, heightScreen);
                    g.DrawLine(penLineGrid, pStart, pEnd);
                }
                penLineGrid.Dispose();
                g.Dispose();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

        }
    }
}
