using GraphPlotter;


namespace PCNCUserScreens
{
    /// <summary>
    /// Класс хранит настройки для графического экрана.
    /// </summary>
    public class GraphicScreenSettings
    {
        /// <summary>
        /// Настройки графика.
        /// </summary>
        private PlotterSettings plotterSettings;

        /// <summary>
        /// Номер текущего канала вывода информации.
        /// </summary>
        private int channelIndex;

        /// <summary>
        /// Номер оси по которой выводится основная информация.
        /// </summary>
        private int axisIndex_1;

        /// <summary>
        /// Номер оси по которой выводится информация 2.
        /// </summary>
        private int axisIndex_2 = 1;

        /// <summary>
        /// Номер оси по которой выводится информация 3.
        /// </summary>
        private int axisIndex_3 = 2;

        /// <summary>
        /// Признак того, что кривые отрисовываются с линиями уровня вокруг.
        /// </summary>
        private bool contoured;

        /// <summary>
        /// Признак того, что выводить графики 3D.
        /// </summary>
        private bool view3D;

        /// <summary>
        /// Признак того, что нужно масштабировать графики верностно.
        /// </summary>
        private bool autoScalling;

        /// <summary>
        /// Признак того, что выводить ли на графике команды.
        /// </summary>
        private bool showCmdGraph;

        /// <summary>
        /// Признак того, что выводить ли на графике текущую информацию.
        /// </summary>
        private bool showCurGraph = true;

        /// <summary>
        /// ID канала позиционирования.
        /// </summary>
        private int channel_ID;

       
        /// <summary>
        /// Иницилизирующий конструктор.
        /// </summary>
        public GraphicScreenSettings(PlotterSettings plotterSettings)
        {
            this.plotterSettings = plotterSettings;
            // Going through the property rather than the field also sets
            // plotterSettings.ScopeGraph, so the plotter starts in Scalling mode. It must follow
            // the assignment above because the setter dereferences plotterSettings.
            AutoScalling = true;
        }

        /// <summary>
        /// Настройки графика.
        /// </summary>
        public PlotterSettings PlotterSettings
        {
            get { return plotterSettings; }
            // Replacing the settings object does not reapply AutoScalling, ShowCmdGraph,
            // ShowCurGraph or Channel_ID to it; the new object keeps whatever scope mode and
            // active slots it already had.
            set { plotterSettings = value; }
        }

        /// <summary>
        /// Номер текущего канала вывода информации.
        /// </summary>
        public int ChannelIndex
        {
            get { return channelIndex; }
            // Unlike Channel_ID, changing this index does not touch which curves are active.
            set { channelIndex = value; }
        }

        /// <summary>
        /// Номер оси по которой выводится основная информация.
        /// </summary>
        public int AxisIndex_1
        {
            get { return axisIndex_1; }
            set { axisIndex_1 = value; }
        }

        /// <summary>
        /// Номер оси по которой выводится информация 2.
        /// </summary>
        public int AxisIndex_2
        {
            get { return axisIndex_2; }
            set { axisIndex_2 = value; }
        }

        /// <summary>
        /// Номер оси по которой выводится информация 3.
        /// </summary>
        public int AxisIndex_3
        {
            get { return axisIndex_3; }
            set { axisIndex_3 = value; }
        }

        /// <summary>
        /// Признак того, что кривые отрисовываются с линиями уровня вокруг.
        /// </summary>
        public bool Contoured
        {
            get { return contoured; }
            set { contoured = value; }
        }

        /// <summary>
        /// Признак того, что выводить графики 3D.
        /// </summary>
        public bool View3D
        {
            get { return view3D; }
            set { view3D = value; }
        }

        /// <summary>
        /// Признак того, что нужно масштабировать графики верностно.
        /// </summary>
        public bool AutoScalling
        {
            get { return autoScalling; }
            set 
            {
                autoScalling = value;
                if (autoScalling)
                {
                    // The flag and the plotter's ScopeGraph are kept in step here; setting
                    // ScopeGraph directly on plotterSettings would let them disagree.
                    plotterSettings.ScopeGraph = ScopeGraph.FullGraph;
                }
                else
                {
                    plotterSettings.ScopeGraph = ScopeGraph.ManualChange;
                }
               
            }
        }

        /// <summary>
        /// Признак того, что выводить ли на графике команды.
        /// </summary>
        public bool ShowCmdGraph
        {
            get { return showCmdGraph; }
            set 
            { 
                showCmdGraph = value;
                // Each channel owns two adjacent graph slots, command at the odd one: channel_ID 2
                // maps to slot 5. Only that slot changes, so flipping this flag leaves other
                // channels' curves as they are.
                int index_channel = channel_ID * 2 + 1;
                plotterSettings.GetGraphSettings(index_channel).Active = value;
            }
        }

        /// <summary>
        /// Признак того, что выводить ли на графике текущую информацию.
        /// </summary>
        public bool ShowCurGraph
        {
            get { return showCurGraph; }
            set 
            { 
                showCurGraph = value; 
                // Actual-value curve sits at the even slot of the channel's pair: channel_ID 2
                // maps to slot 4, and its command curve is slot 5.
                int index_channel = channel_ID * 2;
                plotterSettings.GetGraphSettings(index_channel).Active = value;
            }
        }

        /// <summary>
        /// ID канала позиционирования.
        /// </summary>
        public int Channel_ID
        {
            get { return channel_ID; }
            set 
            { 
                channel_ID = value;
                int index_channel = channel_ID * 2;
                // Every slot is switched off first so curves of the previously selected channel do
                // not stay on screen; only the new channel's pair is switched back on below.
                for (int i = 0; i < GraphPlotterCommon.MAX_COUNT_GRAPHICS; i++)
                {
                    plotterSettings.GetGraphSettings(i).Active = false;
                }
                // The new pair takes the stored toggles, so the command and actual flags carry
                // over across channel changes. Slot channel_ID * 2 + 1 must stay below
                // GraphPlotterCommon.MAX_COUNT_GRAPHICS for GetGraphSettings to reach a configured
                // slot.
                plotterSettings.GetGraphSettings(index_channel).Active = showCurGraph;
                plotterSettings.GetGraphSettings(index_channel + 1).Active = showCmdGraph;
            }
        }
    }
}
