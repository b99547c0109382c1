using EvvaVo;

namespace DravoTra
{
    /// <summary>
    /// Подача канала: число - подача (с ShowActualFeedRate умноженная на коррекцию подачи),
    /// полоса - коррекция подачи в процентах.
    /// </summary>
    public class ChanFeedrateControl : ChanOverrideControl
    {
        protected double _d_data;
        private bool _ShowActualFeedRate;

        public bool ShowActualFeedRate
        {
            get { return _ShowActualFeedRate; }
            set { _ShowActualFeedRate = value; }
        }

        public override void NcDataUpdate()
        {
            double value;
            int int_value;
            // Any missing source shows zero for both the number and the bar.
            if (_activeChannel == null || _activeChannel.Feedrate == null || _activeChannel.FeedrateOverride == null)
            {
                value = 0;
                int_value = 0;
            }
            else
            {
                // The override is a factor where 1.0 is 100%. With ShowActualFeedRate on, feed
                // 2000 at override 0.5 shows 1000 and a bar of 50.
                double factor = (_ShowActualFeedRate) ? _activeChannel.FeedrateOverride.DoubleData : 1;
                value = _activeChannel.Feedrate.DoubleData * factor;
                int_value = (int)(_activeChannel.FeedrateOverride.DoubleData * 100);
            }
            this.LockGui();
            // Comparing with the last shown value skips reformatting and marking a change on every
            // cycle.
            if (_d_data != value)
            {
                _d_data = value;
                SetDoubleValue(value);
            }
            if (_int_progress_value != int_value)
                SetProgressValue(int_value);
            this.UnlockGui();
        }
    }
}
