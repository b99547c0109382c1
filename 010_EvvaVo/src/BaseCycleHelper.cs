using System.Windows.Forms;
using System;
using System.Threading;

namespace EvvaVo
{
    // class that called periodically the give method in separeted thread
    // thread cycle time is cyc_time in ms
    // start(dlg_bool_void, cyc_mc, priority)
    // dlg_bool_void:	cyclic part of thread - return true - go in cycle
    // false - stop
    // priority:		normal, hightes, above normal, 
    // below normal,lovest
    public class BaseCycleHelper : IDisposable
    {
        // event for starting/stoping process
        public event EventHandler<ChangeBoolEventArgs> StartStop;

        /// <summary>
        /// Written only by this class, never under a lock; it is read from the caller's thread and
        /// from the cycle thread.
        /// </summary>
        protected bool _is_active;
        protected SafeCycleThread _safeCycleThread;
        protected DlgBoolVoid _action;
        protected string _thread_name;

        public BaseCycleHelper(string thread_name)
        {
            _is_active = false;
            _safeCycleThread = null;
            _action = null;
            _thread_name = thread_name;
        }

        /// <summary>
        /// Exceptions thrown by StartStop handlers are logged and swallowed, so a faulty listener
        /// cannot end the cycle thread or abort Start/Stop.
        /// </summary>
        protected virtual void FireStartStop(bool start)
        {
            try
            {
                if (StartStop != null)
                {
                    StartStop(this, new ChangeBoolEventArgs(start));
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        /// <summary>
        /// Runs once per cycle on the SafeCycleThread. If there is no action, it stops the cycle
        /// and reports a stop.
        /// </summary>
        protected void ThreadCycle()
        {
            if (_action == null)
            {
                this.Stop();
                _is_active = false;
                FireStartStop(false);
                return;
            }

            // A false return or an exception both end the cycle. Stop already fires
            // StartStop(false), so listeners can receive the stop notification twice.
            try
            {
                if (_action() == false)
                {
                    this.Stop();
                    _is_active = false;
                    FireStartStop(false);
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                this.Stop();
                _is_active = false;
                FireStartStop(false);
            }
        }

        // start cyclic action
        public virtual ErrorCodes Start(
            DlgBoolVoid action,
            int cycle_time_ms,
            ThreadPriority prio = ThreadPriority.Normal)
        {
            // stop thread if active
            if (_is_active)
            {
                // A running cycle is torn down before the new action and cycle time take effect.
                this.Stop();
            }

            // if thread is still active return error
            if (_is_active)
            {
                return ErrorCodes.StopError;
            }


            _action = action;
            _is_active = true;

            // Start is reported before the thread object exists. If construction fails, the catch
            // below follows it with a stop notification.
            FireStartStop(true);
            try
            {
                _safeCycleThread =
                    new SafeCycleThread(this.ThreadCycle, _thread_name);
                _safeCycleThread.CycleTimeMs = cycle_time_ms;
                _safeCycleThread.Priority = prio;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                _is_active = false;
                FireStartStop(false);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        #region IDisposable Members

        /// <summary>
        /// Disposing only stops the cycle. The helper can be started again afterwards.
        /// </summary>
        public virtual void Dispose()
        {
            this.Stop();
        }    
        #endregion

        // stop action thread
        public virtual ErrorCodes Stop()
        {
            // Returns without firing StartStop, so calling Stop on an idle helper produces no stop
            // event.
            if (_is_active == false)
            {
                return ErrorCodes.NoError;
            }

            try
            {
                // dispose thread object
                // stop will be done here
                if (_safeCycleThread != null)
                {
                    // Stop and Destroy run in this order, and the reference is cleared so a later
                    // Start builds a fresh thread.
                    _safeCycleThread.Stop();
                    _safeCycleThread.Destroy();
                    _safeCycleThread = null;
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                _is_active = false;
                FireStartStop(false);
                return ErrorCodes.ExceptionError;
            }

            _is_active = false;
            FireStartStop(false);
            return ErrorCodes.NoError;
        }

        // true if cycle action is running
        public bool IsActive
        {
            get { return _is_active; }
        }

        // function for cyclic call
        public DlgBoolVoid Function
        {
            get
            {
                return _action;
            }
            set
            {
                _action = value;
            }
        }

        /// <summary>
        /// Reads 0 and ignores writes while no thread exists, so a cycle time set before Start is
        /// lost. Pass it to Start instead.
        /// </summary>
        public int CycleTimeMs
        {
            get
            {
                if (_safeCycleThread == null)
                {
                    return 0;
                }

                return _safeCycleThread.CycleTimeMs;
            }
            set
            {
                if (_safeCycleThread == null)
                {
                    return;
                }

                _safeCycleThread.CycleTimeMs = value;
            }
        }
    }
}
