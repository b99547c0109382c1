/*
 * Refreshes the feedrate-override display text. It takes the active channel's override, or 0 when
 * there is no channel or override, formats it with GetDoubleValue, and marks the data changed only
 * when the text differs.
 */
using EvvaVo;
using PcNcTerminalCommon;
using System.Windows.Forms;

namespace DravoTra
{
    public class ChanFeedOverrideControl : ChanOverrideControl
    {
        public override void NcDataUpdate()
        {
            string value;
            if (_activeChannel == null || _activeChannel.FeedrateOverride == null)
            {
                value = GetDoubleValue(0);
            }
            else
            {
                value = GetDoubleValue(_activeChannel.FeedrateOverride.DoubleData);
            }

            this.LockGui();
            if (_str_value != value)
            {
                _str_value = value;
                _data_changed = true;
            }
            this.UnlockGui();

        }
    }
}
