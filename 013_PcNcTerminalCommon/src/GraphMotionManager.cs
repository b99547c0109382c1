using System;
using System.Collections.Generic;
using System.Threading;
using EvvaVo;
using GraphPlotter;

namespace PcNcTerminalCommon
{
    /// <summary>
    /// Records the motion of the channels' axes for the graphics screens. Each channel (index =
    /// number - 1) owns two graphs: 2 * index holds the drive (actual) positions and 2 * index + 1
    /// the commanded positions; a point holds the positions of the channel's axes without
    /// spindles, in list order. While Enable is set the positions are sampled by a timer and a
    /// point is added only when they changed. AxisUserOffset holds the user zero shifts of the
    /// active channel's axes (see UpdateOffset).
    /// </summary>
    public class GraphMotionManager : Singleton<GraphMotionManager>
    {
        private const int SamplePeriodMs = 100;

        private PlotterDataStorage dataStorage = new PlotterDataStorage();
        private bool enable = true;
        private float[] axisUserOffset = new float[0];
        private Dictionary<int, double[]> lastPositions = new Dictionary<int, double[]>();
        private Timer timer;

        public GraphMotionManager()
        {
            timer = new Timer(TimerTick, null, SamplePeriodMs, SamplePeriodMs);
        }

        public PlotterDataStorage DataStorage
        {
            get { return dataStorage; }
        }

        public bool Enable
        {
            get { return enable; }
            set { enable = value; }
        }

        public float[] AxisUserOffset
        {
            get { return axisUserOffset; }
        }

        /// <summary>
        /// Graph shown for a channel. The coordinate systems share the recorded drive path; they
        /// differ only by the visualization offsets the view applies.
        /// </summary>
        public int GetGraphicId(int channelIndex, CoordinateSystemType cst)
        {
            return channelIndex * 2;
        }

        public void Clear(int channelIndex)
        {
            lock (lastPositions)
            {
                lastPositions.Remove(channelIndex * 2);
                lastPositions.Remove(channelIndex * 2 + 1);
            }
            dataStorage.ClearGraphic(channelIndex * 2);
            dataStorage.ClearGraphic(channelIndex * 2 + 1);
        }

        /// <summary>
        /// Reads the user zero shifts of the active channel's axes for UCS; any other system has
        /// no offsets.
        /// </summary>
        public void UpdateOffset(CoordinateSystemType cst)
        {
            ScreenManager screenManager = Singleton<ScreenManager>.Instance;
            AbstractChannel channel = screenManager.ActiveChannel;
            if (channel == null || channel.AxesListWithoutSpindles == null)
            {
                axisUserOffset = new float[0];
                return;
            }
            List<AbstractAxis> axes = channel.AxesListWithoutSpindles;
            float[] offsets = new float[axes.Count];
            if (cst == CoordinateSystemType.UCS)
            {
                for (int i = 0; i < axes.Count; i++)
                {
                    double offset;
                    TextUtilites.AxZeroShiftString(screenManager.Server, axes[i], out offset);
                    offsets[i] = (float)offset;
                }
            }
            axisUserOffset = offsets;
        }

        private void TimerTick(object state)
        {
            try
            {
                AbstractServer server = Singleton<ScreenManager>.Instance.Server;
                if (!enable || server == null || server.ConnectState != ConnectStates.Connected || server.ChanList == null)
                    return;
                foreach (AbstractChannel channel in server.ChanList)
                {
                    List<AbstractAxis> axes = channel.AxesListWithoutSpindles;
                    if (axes == null || axes.Count == 0)
                        continue;
                    double[] current = new double[axes.Count];
                    double[] command = new double[axes.Count];
                    for (int i = 0; i < axes.Count; i++)
                    {
                        current[i] = axes[i].DrPosition;
                        command[i] = axes[i].Position;
                    }
                    AddIfChanged((channel.Number - 1) * 2, current);
                    AddIfChanged((channel.Number - 1) * 2 + 1, command);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        private void AddIfChanged(int graphicId, double[] positions)
        {
            lock (lastPositions)
            {
                double[] last;
                if (lastPositions.TryGetValue(graphicId, out last) && last.Length == positions.Length)
                {
                    bool same = true;
                    for (int i = 0; i < positions.Length && same; i++)
                        same = (last[i] == positions[i]);
                    if (same)
                        return;
                }
                lastPositions[graphicId] = positions;
            }
            dataStorage.AddPoint(graphicId, new PointData(positions));
        }
    }
}
