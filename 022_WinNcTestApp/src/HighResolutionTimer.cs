using System;
using System.Diagnostics;
using System.Threading;

namespace WinNcTestApp
{
    /// <summary>
    /// Timer with a sub-millisecond period: a background thread waits on a Stopwatch and raises
    /// Elapsed once per Interval (ms).
    /// </summary>
    public class HighResolutionTimer
    {
        private volatile float _interval;
        private volatile bool _isRunning;
        private Thread _thread;

        public event EventHandler<HighResolutionTimerElapsedEventArgs> Elapsed;

        public HighResolutionTimer(float interval)
        {
            _interval = interval;
        }

        public float Interval
        {
            get { return _interval; }
            set { _interval = value; }
        }

        public bool IsRunning
        {
            get { return _isRunning; }
        }

        public void Start()
        {
            if (_isRunning)
                return;

            _isRunning = true;
            _thread = new Thread(ExecuteTimer);
            _thread.IsBackground = true;
            _thread.Priority = ThreadPriority.Highest;
            _thread.Start();
        }

        public void Stop(bool joinThread)
        {
            _isRunning = false;

            if (joinThread && _thread != null && Thread.CurrentThread != _thread)
                _thread.Join();
        }

        private void ExecuteTimer()
        {
            Stopwatch watch = Stopwatch.StartNew();
            double next = _interval;

            while (_isRunning)
            {
                double left = next - watch.Elapsed.TotalMilliseconds;
                if (left > 1.0)
                {
                    Thread.Sleep((int)(left - 1.0));
                    continue;
                }
                if (left > 0.0)
                {
                    Thread.SpinWait(10);
                    continue;
                }

                next += _interval;

                if (!_isRunning)
                    break;

                EventHandler<HighResolutionTimerElapsedEventArgs> handler = Elapsed;
                if (handler != null)
                    handler(this, new HighResolutionTimerElapsedEventArgs());
            }
        }
    }
}
