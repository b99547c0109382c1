using System.Windows.Forms;
using EvvaVo;
using DravoTra;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{
    /// <summary>
    /// Полноэкранная графика толчкового режима (настройки графики - экрана JogScreen).
    /// </summary>
    public class JogMode_GraphicsFull : BaseUserScreen, IJogModeView, IGraphicControl
    {
        private GraphicMotionControl _graphic = new GraphicMotionControl();

        public JogMode_GraphicsFull()
        {
            _graphic.Dock = DockStyle.Fill;
            Controls.Add(_graphic);
        }

        public JogScreen ParentScreen { get; set; }

        public GraphicMotionControl GraphicMotionControl
        {
            get { return _graphic; }
        }

        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            base.InitControl(server, activate);
            // ParentScreen must be set before InitControl.
            _graphic.SetPlotterSettings(ParentScreen.GraphPlotterSettings);
            _graphic.InitControl(server, activate);
            // Clearing first keeps repeated InitControl calls from adding the graphic twice.
            _ChildControls.Clear();
            _ChildControls.Add(_graphic);
            return ErrorCodes.NoError;
        }

        public void SetGraphActiveChannel(AbstractChannel channel)
        {
            _graphic.UpdateViewByActiveChannelAndCoordinateSystem();
        }

        public CoordinateSystemType CurrentCoordinateSystem
        {
            set { _graphic.ChangeCoordinateSystem(value); }
        }

        public void SetUserZeroOffset()
        {
            _graphic.SetUserZeroOffset();
        }

        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);
            _graphic.GraphPlotter.ResizePlotter();
        }
    }
}
