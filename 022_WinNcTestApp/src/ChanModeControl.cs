/*
 * Shows the active channel's mode in the inherited label. NcDataUpdate stores a new mode only when
 * it differs from the current one and raises _data_changed. GuiUpdate clears the flag and writes
 * the mode's display string.
 */
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Отображение режима канала
    /// </summary>
    public class ChanModeControl : ChanLabelControl
    {
        protected ChannelModes _mode; // текущий режим

        public ChanModeControl()
        {
            Name = "ChanModeControlLab";
            // Inactive is also the value NcDataUpdate falls back to when no channel is active, so
            // the label starts in that state.
            _mode = ChannelModes.Inactive;
            SetMode();
        }

        // обновить информацию из NC
        public override void NcDataUpdate()
        {
            ChannelModes mode = ChannelModes.Inactive;
            if (_activeChannel != null)
            {
                mode = _activeChannel.Mode;
            }

            // Returning on an equal mode keeps _data_changed false while the mode is steady.
            if (_mode == mode) return;

            LockGui();
            _mode = mode;
            _data_changed = true;
            UnlockGui();
        }

        // обновить элементы GUI
        public override void GuiUpdate()
        {
            LockGui();
            _data_changed = false;

            // Redraws from _mode even if the flag was already false.
            SetMode();

            UnlockGui();
        }

        /// <summary>
        /// Обновление надписи с режимом канала
        /// </summary>
        protected void SetMode()
        {
            TextControlUtilities
                .SetText(_label, EnumUtilities.GetChannelModeString(_mode));
        }
    }
}
