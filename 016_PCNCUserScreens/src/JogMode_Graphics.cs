using EvvaVo;
using DravoTra;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{
    /// <summary>
    /// Вид толчкового режима с графикой: слева сверху траектория (настройки графики - экрана
    /// JogScreen), справа позиции осей, снизу активные функции.
    /// </summary>
    public class JogMode_Graphics : JogMode_Standart, IGraphicControl, IJogModeView
    {
        private GraphicMotionControl _graphic = new GraphicMotionControl();

        public JogMode_Graphics()
        {
            // The axes move to the top-right in place of the spindle, and the graphic takes the
            // top-left. The spindle control is still initialised by the base class.
            panel_Top_Left.Controls.Remove(_axes);
            panel_Top_Right.Controls.Remove(_spindle);
            Place(panel_Top_Left, _graphic);
            Place(panel_Top_Right, _axes);
        }

        public JogScreen ParentScreen { get; set; }

        public GraphicMotionControl GraphicMotionControl
        {
            get { return _graphic; }
        }

        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            base.InitControl(server, activate);
            // ParentScreen must be set before InitControl. The plotter settings are applied before
            // the graphic is initialised.
            _graphic.SetPlotterSettings(ParentScreen.GraphPlotterSettings);
            _graphic.InitControl(server, activate);
            // The base InitControl has already cleared the child list and added its three
            // controls, so the graphic is appended after them.
            _ChildControls.Add(_graphic);
            return ErrorCodes.NoError;
        }

        public void SetGraphActiveChannel(AbstractChannel channel)
        {
            _graphic.UpdateViewByActiveChannelAndCoordinateSystem();
        }

        public new CoordinateSystemType CurrentCoordinateSystem
        {
            set
            {
                base.CurrentCoordinateSystem = value;
                _graphic.ChangeCoordinateSystem(value);
            }
        }

        public new void SetUserZeroOffset()
        {
            base.SetUserZeroOffset();
            _graphic.SetUserZeroOffset();
        }

        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);
            _graphic.GraphPlotter.ResizePlotter();
        }
    }
}
