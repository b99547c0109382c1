using System.Windows.Forms;
using EvvaVo;
using DravoTra;
using PcNcTerminalCommon;

namespace PCNCUserScreens.AutoModeViews
{
    /// <summary>
    /// Стандартный вид автоматического режима: сверху позиции осей и программа, снизу активные
    /// функции (G-вектор) и шпиндель с подачей. Все элементы показывают активный канал.
    /// </summary>
    public class AutoMode_tuners : AutoModeView
    {
        /// <summary>
        /// These fields are protected so that derived views can move or reuse the controls.
        /// </summary>
        protected ChannelAxisControl _axes = new ChannelAxisControl();
        protected ProgramViewControl _program = new ProgramViewControl();
        protected GVectorControl _gVector = new GVectorControl();
        protected ChannelSpindleControl _spindle = new ChannelSpindleControl();

        public AutoMode_tuners()
        {
            Place(panel_Top_Left, _axes);
            Place(panel_Top_Right, _program);
            Place(panel_Bottom_Left, _gVector);
            Place(panel_Bottom_Right, _spindle);
            _axes.ShowChannelHeader = true;
        }

        /// <summary>
        /// Fill docking makes the control take the whole area of its panel.
        /// </summary>
        protected static void Place(Panel panel, Control control)
        {
            control.Dock = DockStyle.Fill;
            panel.Controls.Add(control);
        }

        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            base.InitControl(server, activate);
            // The list is cleared first so that a repeated InitControl does not register the
            // children twice.
            _ChildControls.Clear();
            foreach (ICommonControl control in new ICommonControl[] { _axes, _program, _gVector, _spindle })
            {
                control.InitControl(server, activate);
                _ChildControls.Add(control);
            }
            // NoError is returned no matter what the base or the children returned.
            return ErrorCodes.NoError;
        }

        public override void OnShowUserScreen()
        {
            base.OnShowUserScreen();
            // The active channel is read each time the screen is shown. All four controls get the
            // same channel.
            _axes.ActiveChannel = _ScreenManager.ActiveChannel;
            _program.ActiveChannel = _ScreenManager.ActiveChannel;
            _gVector.ActiveChannel = _ScreenManager.ActiveChannel;
            _spindle.ActiveChannel = _ScreenManager.ActiveChannel;
        }

        public override void UpdateView()
        {
            _axes.ShowDistanceInsteadEndPosition = _ParentScreen.ShowDistanceInsteadEndPosition;
            _program.ShowNumbers = _ParentScreen.ShowNumbers;
            // The spindle flag comes from the layout settings, not from the parent screen like the
            // other two.
            _spindle.ShowActualValues = _ScreenManager.SettingsContainer.LayoutSettings.ShowActualValues;
        }

        public override void SetUserZeroOffset()
        {
            // Only the axes control takes the user zero offset in this view.
            _axes.SetUserZeroOffset();
        }

        public override CoordinateSystemType CurrentCoordinateSystem
        {
            set
            {
                base.CurrentCoordinateSystem = value;
                // Only the axes control shows coordinates here, so it is the only child updated.
                _axes.CurrentCoordinateSystem = value;
            }
        }
    }
}
