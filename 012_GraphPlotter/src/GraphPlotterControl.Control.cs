/*
 * Queues an auto-scale request that the drawing thread later runs through threadAutoScale, which
 * fits the trajectory and then queues a full redraw through RefreshAll.
 */
using System.Windows.Forms;

namespace GraphPlotter
{
    public partial class GraphPlotterControl : UserControl
    {
        public void AutoScale()
        {
            if (statePlotter == PlotterState.None ||
                statePlotter == PlotterState.NotInitialized ||
                statePlotter == PlotterState.Error)
            { return; }

            lock (plotterCommandsList) { plotterCommandsList.Add(PlotterCommands.AutoScale); }
        }

        private void threadAutoScale()
        {
            mainPlotter.AutoScaleAndShiftTrajectory();
            RefreshAll();
        }
    }
}
