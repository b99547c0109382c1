/*
 * Builds a screen that pairs one motion graphic with program, axis and spindle views. The
 * constructor lays out the controls and passes the plotter settings to the graphic. InitControl
 * then initializes each child with the same server, registers the children and applies the display
 * flags. OnShowUserScreen and SetGraphActiveChannel point the three info views at a channel, and
 * UpdateView reapplies the view flags later.
 */
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;
using DravoTra;
using GraphPlotter;

namespace PCNCUserScreens
{
    public partial class GraphicAndInfo : StandartLayoutScreen, IGraphicControl
    {
        public GraphicAndInfo(PlotterSettings plotterSettings)
        {
            InitializeComponent();

            // The settings go only to the designer-created graphic, which is also the only entry
            // in the list, so CountGraphic is 1.
            this.graphicMotionControl.SetPlotterSettings(plotterSettings);
            CountGraphic = 1;

            ListGraphicMotionControl = new System.Collections.Generic.List<GraphicMotionControl>();
            ListGraphicMotionControl.Add(this.graphicMotionControl);

        }

        //Количество выводящихся графических объектов на экране.
        public int CountGraphic { get; set; }

        //Список, в котором находятся все графические объекты на экране.
        public System.Collections.Generic.List<GraphicMotionControl> ListGraphicMotionControl { get; set; }

        //Графический объект.
        public GraphicMotionControl GraphicMotionControl
        {
            get { return graphicMotionControl; }
        }

        //Установить активный канал для графического объекта.
        public void SetGraphActiveChannel(AbstractChannel channel)
        {
            // Only the three text views get the channel; the graphic control is left unchanged.
            programViewControl1.ActiveChannel = channel;
            channelAxisControl1.ActiveChannel = channel;
            channelSpindleControl1.ActiveChannel = channel;
        }

        //Графический объект.
        public GraphicMotionControl GraphControl
        {
            // Returns the same instance as GraphicMotionControl.
            get { return graphicMotionControl; }
        }

        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            base.InitControl(server, activate);

            this.programViewControl1.InitControl(server, activate);
            this.channelAxisControl1.InitControl(server, activate);
            this.channelSpindleControl1.InitControl(server, activate);
            this.graphicMotionControl.InitControl(server, activate);

            // Clearing first keeps repeated InitControl calls from registering the same children
            // twice.
            _ChildControls.Clear();
            _ChildControls.Add(this.channelSpindleControl1);
            _ChildControls.Add(this.channelAxisControl1);
            _ChildControls.Add(this.graphicMotionControl);
            _ChildControls.Add(this.programViewControl1);

            // Replaces the designer's false, so the axis view shows distance instead of end
            // position after every init.
            channelAxisControl1.ShowDistanceInsteadEndPosition = true;
            programViewControl1.ShowNumbers = true;

            // UpdateView reads this same setting again, so a later change to it takes effect.
            channelSpindleControl1.ShowActualValues = _ScreenManager.SettingsContainer.LayoutSettings.ShowActualValues;

            return ErrorCodes.NoError;
        }

        public override void OnShowUserScreen()
        {
            base.OnShowUserScreen();
            // Each show sets the three views to the screen manager's current channel again.
            this.channelAxisControl1.ActiveChannel = _ScreenManager.ActiveChannel;
            this.programViewControl1.ActiveChannel = _ScreenManager.ActiveChannel;
            this.channelSpindleControl1.ActiveChannel = _ScreenManager.ActiveChannel;

        }

        public void UpdateView(bool showDistance, bool showNumbers)
        {
            programViewControl1.ShowNumbers = showNumbers;
            channelAxisControl1.ShowDistanceInsteadEndPosition = showDistance;
            channelSpindleControl1.ShowActualValues = _ScreenManager.SettingsContainer.LayoutSettings.ShowActualValues;
        }
    }
}
