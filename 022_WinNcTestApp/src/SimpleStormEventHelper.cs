using System;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Folds a storm of events into one call: Start arms a one-shot timer, and further Starts
    /// before it fires are absorbed, so the handler runs at most once per period.
    /// </summary>
    public class SimpleStormEventHelper
    {
        protected System.Windows.Forms.Timer _timer = null;
        protected DlgVoid _handler = null;

        public void Init(double period_ms, DlgVoid handler)
        {
            Destroy();
            _handler = handler;
            _timer = new System.Windows.Forms.Timer();
            _timer.Interval = Math.Max(1, (int)period_ms);
            _timer.Tick += new EventHandler(_timer_Tick);
        }

        public void Start()
        {
            if (_timer != null && !_timer.Enabled)
                _timer.Start();
        }

        public void Destroy()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer.Dispose();
                _timer = null;
            }
            _handler = null;
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            _timer.Stop();
            if (_handler != null)
                _handler();
        }
    }
}
