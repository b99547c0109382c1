/*
 * Calls a ThreadStart delegate over and over on its own named thread, waiting _cycle_time_ms
 * between calls, until the token source made by Start is cancelled. Start creates the thread and
 * token only when no thread is alive; otherwise it only records the new period. Stop and Destroy
 * cancel, wait for the thread to end, and clear both references so a later Start builds a fresh
 * thread. The loop reads _cycle_time_ms on every pass, so a new period applies from the next wait.
 */
using System;
using System.Linq;
using System.Threading;

namespace EvvaVo
{
    public class SafeCycleThread
    {
        protected Thread _thread;
        protected System.Threading.ThreadStart _start_arg;
        protected Int32 _cycle_time_ms;
        protected string _name;
        protected ThreadPriority _priority;
        protected CancellationTokenSource _tokenSource;

        public SafeCycleThread(System.Threading.ThreadStart start_arg, string name)
        {
            this._thread = null;
            this._cycle_time_ms = 0;
            this._name = name;
            this._priority = System.Threading.ThreadPriority.Normal;
            this._tokenSource = null;
            _start_arg = start_arg;
        }

        /// <summary>
        /// The loop exits on cancellation, on a period of zero or less, or on a null delegate. An
        /// exception from the delegate is logged and ends the thread without a restart.
        /// </summary>
        protected virtual void ThreadFunc(object arg)
        {
            CancellationToken token = (CancellationToken)arg;
            try
            {
                while(!token.IsCancellationRequested) 
                {
                    if (_cycle_time_ms <= 0 || _start_arg == null)
                    {
                        break;
                    }
                    _start_arg();
                    // Waiting on the token's handle returns as soon as Cancel is called, so
                    // stopping does not have to sit out a full cycle.
                    token.WaitHandle.WaitOne(_cycle_time_ms);
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        public static Thread CurrentThread
        {
            get
            {
                return System.Threading.Thread.CurrentThread;
            }
        }

        public virtual Int32 ThreadId
        {
            get
            {
                if (this._thread != null)
                {
                    return this._thread.ManagedThreadId;
                }
                return -1;
            }
        }

        /// <summary>
        /// A value set before Start is applied when the thread is created; a value set while a
        /// thread exists is applied to it at once.
        /// </summary>
        public virtual ThreadPriority Priority
        {
            get
            {
                return this._priority;
            }
            set
            {
                this._priority = value;
                if (this._thread != null)
                {
                    this._thread.Priority = value;
                }
            }
        }

        public virtual void Start(Int32 cycle_time_ms)
        {
            this._cycle_time_ms = cycle_time_ms;
            if (this.IsActive)
            {
                return;
            }
            this._thread = new Thread(this.ThreadFunc);
            this._thread.Name = this._name;
            this._thread.Priority = this._priority;
            this._tokenSource = new CancellationTokenSource();
            this._thread.Start(_tokenSource.Token);
        }

        public virtual void Stop()
        {
            this.Destroy();
        }

        public virtual Boolean IsActive
        {
            get
            {
                if (this._thread != null)
                {
                    return this._thread.IsAlive;
                }
                return false;
            }
        }

        /// <summary>
        /// A value of zero or less stops the thread but leaves the stored period unchanged. A
        /// positive value is stored and starts the thread if it is idle.
        /// </summary>
        public virtual Int32 CycleTimeMs
        {
            set
            {
                if (value <= 0)
                {
                    this.Stop();
                    return;
                }
                this._cycle_time_ms = value;

                if (!this.IsActive)
                {
                    this.Start(this._cycle_time_ms);
                }
            }
            get
            {
                return _cycle_time_ms;
            }
        }

        /// <summary>
        /// Even on the early return, the finally block still clears the thread and token
        /// references.
        /// </summary>
        public virtual void Destroy()
        {
            try
            {
                if (!this.IsActive || this._tokenSource == null || this._thread == null)
                {
                    return;
                }
                this._tokenSource.Cancel();
                // The grace period is ten cycles: with a 100 ms period the Join waits up to 1000
                // ms before Abort is called.
                if (!this._thread.Join(_cycle_time_ms*10))
                {
                    _thread.Abort();
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
            finally
            {
                this._thread = null;
                this._tokenSource = null;
            }
        }
    }
}
