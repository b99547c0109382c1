using System.Windows.Forms;
using EvvaVo;
using DravoTra;
using PcNcTerminalCommon;

namespace PCNCUserScreens.AutoModeViews
{
    /// <summary>
    /// Двухканальный вид автоматического режима: слева оси и программа первого выбранного канала,
    /// справа - второго (ScreenManager.SelectedChannels).
    /// </summary>
    public class AutoMode_Split : AutoModeView
    {
        /// <summary>
        /// Index 0 is the left half and index 1 the right. Each index pairs with
        /// SelectedChannels[i].
        /// </summary>
        private ChannelAxisControl[] _axes = { new ChannelAxisControl(), new ChannelAxisControl() };
        private ProgramViewControl[] _programs = { new ProgramViewControl(), new ProgramViewControl() };

        public AutoMode_Split()
        {
            // Axes go in the top row and programs in the bottom row, with the same index for the
            // same channel.
            Panel[] top = { panel_Top_Left, panel_Top_Right };
            Panel[] bottom = { panel_Bottom_Left, panel_Bottom_Right };
            for (int i = 0; i < 2; i++)
            {
                _axes[i].Dock = DockStyle.Fill;
                _axes[i].TwoChannelsMode = true;
                top[i].Controls.Add(_axes[i]);
                _programs[i].Dock = DockStyle.Fill;
                _programs[i].TwoChannelsMode = true;
                bottom[i].Controls.Add(_programs[i]);
            }
        }

        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            base.InitControl(server, activate);
            // The list is cleared first so that a repeated InitControl does not register the
            // children twice.
            _ChildControls.Clear();
            for (int i = 0; i < 2; i++)
            {
                _axes[i].InitControl(server, activate);
                _programs[i].InitControl(server, activate);
                _ChildControls.Add(_axes[i]);
                _ChildControls.Add(_programs[i]);
            }
            // NoError is returned no matter what the base or the children returned.
            return ErrorCodes.NoError;
        }

        public override void OnShowUserScreen()
        {
            base.OnShowUserScreen();
            // The status bar is switched to two-channel mode on every show.
            _ScreenManager.StatusBarControl.TwoChannelsMode = true;
            for (int i = 0; i < 2; i++)
            {
                // SelectedChannels must hold at least two entries. Channels are reread each time
                // the screen is shown.
                _axes[i].ActiveChannel = _ScreenManager.SelectedChannels[i];
                _programs[i].ActiveChannel = _ScreenManager.SelectedChannels[i];
            }
        }

        public override void UpdateView()
        {
            for (int i = 0; i < 2; i++)
            {
                // Both halves take the same display flags from the parent screen.
                _axes[i].ShowDistanceInsteadEndPosition = _ParentScreen.ShowDistanceInsteadEndPosition;
                _programs[i].ShowNumbers = _ParentScreen.ShowNumbers;
            }
        }

        public override void SetUserZeroOffset()
        {
            // Each channel has its own axes, so the offset is applied on both.
            _axes[0].SetUserZeroOffset();
            _axes[1].SetUserZeroOffset();
        }

        public override CoordinateSystemType CurrentCoordinateSystem
        {
            set
            {
                // The base and both axis controls get the same system, so the halves stay
                // consistent.
                base.CurrentCoordinateSystem = value;
                _axes[0].CurrentCoordinateSystem = value;
                _axes[1].CurrentCoordinateSystem = value;
            }
        }
    }
}
