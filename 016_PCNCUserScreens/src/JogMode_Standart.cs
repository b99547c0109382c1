using System.Windows.Forms;
using EvvaVo;
using DravoTra;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{
    /// <summary>
    /// Стандартный вид толчкового режима: сверху позиции осей со значками маховиков, снизу
    /// активные функции (G-вектор) и шпиндель с подачей. ChangeView(1) - укрупнённый шрифт
    /// позиций осей, ChangeView(0) - обычный.
    /// </summary>
    public class JogMode_Standart : GOSTLayoutScreen, IJogModeView
    {
        protected ChannelAxisControl _axes = new ChannelAxisControl();
        protected GVectorControl _gVector = new GVectorControl();
        protected ChannelSpindleControl _spindle = new ChannelSpindleControl();

        public JogMode_Standart()
        {
            _axes.IconType = AxisCoordControlIconTypes.Jog;
            Place(panel_Top_Left, _axes);
            Place(panel_Top_Right, _spindle);
            Place(panel_Bottom, _gVector);
        }

        protected static void Place(Panel panel, Control control)
        {
            control.Dock = DockStyle.Fill;
            panel.Controls.Add(control);
        }

        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            base.InitControl(server, activate);
            // Clearing first keeps repeated InitControl calls from listing the same child controls
            // twice.
            _ChildControls.Clear();
            foreach (ICommonControl control in new ICommonControl[] { _axes, _gVector, _spindle })
            {
                control.InitControl(server, activate);
                _ChildControls.Add(control);
            }
            return ErrorCodes.NoError;
        }

        public override void OnShowUserScreen()
        {
            base.OnShowUserScreen();
            // The channel is taken from the screen manager each time the screen is shown, so the
            // screen follows channel changes made while it was hidden.
            _axes.ActiveChannel = _ScreenManager.ActiveChannel;
            _gVector.ActiveChannel = _ScreenManager.ActiveChannel;
            _spindle.ActiveChannel = _ScreenManager.ActiveChannel;
        }

        /// <summary>
        /// Вид 0 - стандартный, 1 - укрупнённый.
        /// </summary>
        public void ChangeView(int view)
        {
            // Any value other than 1 gives the normal size.
            _axes.CurrentCtrlFontSizeKind = view == 1 ? FontSizeKind.LargeSize : FontSizeKind.NormalSize;
        }

        /// <summary>
        /// Отмечает оси, назначенные маховикам (номер оси в канале с 1, 0 - не назначен).
        /// </summary>
        public void UpdateHandweelIcons(AbstractChannelHandwheel[] handwheels)
        {
            // All icons are cleared first, so axes whose handwheel was reassigned lose their old
            // icon.
            for (int i = 0; i < _axes.Icon.Length; i++)
                _axes.Icon[i] = Icons.None;
            if (handwheels != null)
                foreach (AbstractChannelHandwheel hw in handwheels)
                    if (hw != null && hw.ChanAxNumber > 0 && hw.ChanAxNumber <= _axes.Icon.Length && hw.Index < 4)
                        _axes.Icon[hw.ChanAxNumber - 1] = Icons.Jog_HWL1 + (int)hw.Index;
            _axes.Refresh();
        }

        public void SetUserZeroOffset()
        {
            _axes.SetUserZeroOffset();
        }

        public CoordinateSystemType CurrentCoordinateSystem
        {
            set { _axes.CurrentCoordinateSystem = value; }
        }
    }
}
