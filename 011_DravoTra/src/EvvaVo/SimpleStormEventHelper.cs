using System;
using System.Windows.Forms;

namespace EvvaVo
{
    /// <summary>
    /// Гасит поток ("шторм") частых событий: первый Start() взводит таймер, повторные Start() до его
    /// срабатывания ничего не добавляют; по истечении интервала действие выполняется один раз.
    /// Таймер оконный, поэтому действие выполняется в потоке, создавшем помощник.
    /// </summary>
    public class SimpleStormEventHelper
    {
        private Timer _timer;
        private DlgVoid _action;

        public void Init(double interval_ms, DlgVoid action)
        {
            Destroy();
            _action = action;
            _timer = new Timer();
            _timer.Interval = Math.Max(1, (int)interval_ms);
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
            _action = null;
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            _timer.Stop();
            if (_action != null)
                _action();
        }
    }
}
