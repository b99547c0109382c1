/*
 * Displays the active channel's spindle override both as a number and as a progress percentage. It
 * uses 0 when there is no channel or override, and pushes both only when the value differs from
 * the cached _d_data.
 */
using EvvaVo;

namespace DravoTra
{
    public class ChanSpindleOverrideControl : ChanOverrideControl
    {
        protected double _d_data;
        public ChanSpindleOverrideControl()
        {
            // NaN never compares equal, so the first update always pushes values, even 0.
            _d_data = double.NaN;
        }

        public override void NcDataUpdate()
        {
            double value;
            if (_activeChannel == null || _activeChannel.SpindleOverride == null)
            {
                value = 0;
            }
            else
            {
                value = _activeChannel.SpindleOverride.DoubleData;
            }
            this.LockGui();
            if (_d_data != value)
            {
                _d_data = value;
                SetDoubleValue(value);
                // For example, override 1.25 gives progress 125.
                SetProgressValue(value * 100);
            }
            this.UnlockGui();
        }

    }
}
