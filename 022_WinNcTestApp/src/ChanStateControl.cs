/*
 * Shows the active channel's state as short text with a state-dependent background color.
 * NcDataUpdate reads the state, stores it and raises _data_changed only when it changes. GuiUpdate
 * clears the flag and repaints the label from the stored state.
 */
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Элемент отображения состояния канала
    /// </summary>
    public class ChanStateControl : ChanLabelControl
    {
        protected ChannelStates _state; // текущее состояние

        /// <summary>
        /// Конструктор
        /// </summary>
        public ChanStateControl()
        {
            Name = "ChanStateControlLab";

            // Unknown matches the fallback NcDataUpdate uses when there is no active channel, so
            // the first paint and a missing channel look the same.
            _state = ChannelStates.Unknown;
            SetState();
        }

        /// <summary>
        /// Обновить данные по состоянию для отображения
        /// </summary>
        protected void SetState()
        {
            // Text and background color both come from the same state value, so they always change
            // together.
            TextControlUtilities
                .SetTextAndBackColor(_label, EnumUtilities.GetChannelStateStringShort(_state),
                    EnumUtilities.GetChannelStateColor(_state));
        }

        // обновить информацию из NC
        public override void NcDataUpdate()
        {
            ChannelStates state = ChannelStates.Unknown;
            if (_activeChannel != null)
            {
                state = _activeChannel.State;
            }

            // Equal state returns early, leaving the label and flag untouched.
            if (_state == state) return;

            LockGui();
            _state = state;
            _data_changed = true;
            UnlockGui();
        }

        // обновить элементы GUI
        public override void GuiUpdate()
        {
            LockGui();
            _data_changed = false;

            SetState();

            UnlockGui();
        }
    }
}
