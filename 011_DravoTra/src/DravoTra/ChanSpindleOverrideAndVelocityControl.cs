/*
 * Shows a spindle reading for the active channel. The numeric value is the Axis velocity, scaled
 * by the spindle override when ShowActualVelocity is set. The progress value is the override as a
 * whole-number percentage, and each part is pushed only when it differs from its cached field.
 */
using EvvaVo;

namespace DravoTra
{
    public class ChanSpindleOverrideAndVelocityControl : ChanSpindleOverrideControl
    {

        private bool _ShowActualVelocity;
        private AbstractAxis _Axis;

        public bool ShowActualVelocity
        {
            get
            {
                return _ShowActualVelocity;
            }
            set
            {
                _ShowActualVelocity = value;
            }
        }

        public AbstractAxis Axis
        {
            get
            {
                return _Axis;
            }

            set
            {
                _Axis = value;
            }
        }

        public override void NcDataUpdate()
        {
            double value;
            int int_value;
            if (_activeChannel == null || _activeChannel.SpindleOverride == null)
            {
                value = 0;
                int_value = 0;
            }
            else
            {
                // With ShowActualVelocity false the factor is 1, so the plain axis velocity is
                // shown; velocity 1000 with override 0.8 shows 800 only when the flag is true.
                double factor = (_ShowActualVelocity) ? _activeChannel.SpindleOverride.DoubleData : 1;
                // Without an Axis the value is 0 even though the override is known.
                value = (_Axis != null) ? _Axis.Velocity * factor : 0;
                // The cast truncates, so override 0.876 gives 87.
                int_value = (int)(_activeChannel.SpindleOverride.DoubleData * 100);
            }
            this.LockGui();
            if (_d_data != value)
            {
                _d_data = value;
                SetDoubleValue(value);
            }
            if (_int_progress_value != int_value)
            {
                _int_progress_value = int_value;
                SetProgressValue(int_value);
            }
            this.UnlockGui();
        }

    }
}
