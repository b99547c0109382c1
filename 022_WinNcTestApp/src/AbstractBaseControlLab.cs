/*
 * Ties a WinForms user control's lifecycle to an AbstractServer. InitControl stores the server,
 * subscribes to its destroyed and connect-state events and runs the InternalInitControl hook.
 * Server events may arrive on other threads, so the handlers use BeginInvoke to reach the UI
 * thread and then call the On... methods, which run the Internal... hooks that subclasses
 * override. Flags guard activation and destruction so that repeated requests do nothing. Each hook
 * call is wrapped so that its exceptions are logged instead of propagating to the caller.
 */
using System;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
	/// <summary>
	/// Base class for Lab controls that are bound to a server
	/// </summary>
	public class AbstractBaseControlLab : UserControl
	{
        /// <summary>
        /// Signature used to pass OnChangeConnectState through BeginInvoke with the new state as
        /// its single argument.
        /// </summary>
        public delegate void DlgConnectState(ConnectStates state);

        /// <summary>
        /// Set by DestroyControl so teardown runs once per InitControl; InitControl clears it
        /// again.
        /// </summary>
        protected bool _isDestroyed = false;
        /// <summary>
        /// Holds the requested activation; SetActive updates it before the hook runs, so it can be
        /// ahead of a still queued OnSetActive.
        /// </summary>
        protected bool _IsActive = false;
        protected AbstractServer _Server = null;
        /// <summary>
        /// Copy of Visible, refreshed on every VisibleChanged event.
        /// </summary>
        protected bool _IsVisible = false;

		public AbstractBaseControlLab()
		{
            this.SizeChanged += new EventHandler(AbstractBaseControlLab_SizeChanged);
            this.VisibleChanged += new EventHandler(AbstractBaseControlLab_VisibleChanged);
		}

        private void AbstractBaseControlLab_VisibleChanged(object sender, EventArgs e)
        {
            _IsVisible = this.Visible;
        }

        private void AbstractBaseControlLab_SizeChanged(object sender, EventArgs e)
        {
            try
            {
                // Exceptions from a subclass layout override are logged so a resize never throws
                // out of the event handler.
                ReallocateControls();
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
        }

        protected virtual void ReallocateControls()
        {
        }

        public bool IsControlVisible
        {
            get
            {
                return _IsVisible;
            }
        }

        /// <summary>
        /// Stores the activation flag without calling InternalSetActive, so subclasses see the
        /// initial state only through _IsActive. Returns the hook's code, or GenericError if the
        /// hook throws.
        /// </summary>
        public virtual ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            _Server = server;
            _IsActive = activate;
            _isDestroyed = false;

            // With a null server no events are hooked and only the init hook runs.
            if (server != null)
            {
                _Server.ServerDestroyed += new OnServerDestroyed(_Server_ServerDestroyed);
                _Server.ChangeConnectState += new OnChangeConnectState(_Server_ChangeConnectState);
            }

            try
            {
                return InternalInitControl();
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }
        }

        private void _Server_ServerDestroyed(object sender, EventArgs args)
        {
            try
            {
                if (_Server != null)
                {
                    // Removing a fresh delegate instance works because delegates with the same
                    // target and method compare equal.
                    _Server.ServerDestroyed -= new OnServerDestroyed(_Server_ServerDestroyed);
                }

                // BeginInvoke queues OnServerDestroyed on the UI thread and returns without
                // waiting for it.
                if (this.InvokeRequired)
                {
                    DlgVoid d = new DlgVoid(OnServerDestroyed);
                    this.BeginInvoke(d, null);
                }
                else
                {
                    OnServerDestroyed();
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
        }

        private void _Server_ChangeConnectState(object sender, ChangeConnectStateArgs args)
        {
            try
            {
                // The state is boxed into the argument array and unpacked by the DlgConnectState
                // signature on the UI thread.
                if (this.InvokeRequired)
                {
                    DlgConnectState d = new DlgConnectState(OnChangeConnectState);
                    this.BeginInvoke(d, new object[] { args.state });
                }
                else
                {
                    OnChangeConnectState(args.state);
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
        }

        // shall only be called from within the right thread context
        protected virtual void OnChangeConnectState(ConnectStates state)
        {
            try
            {
                InternalChangeConnectState(state);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
        }

        public virtual void OnServerDestroyed()
        {
            try
            {
                DestroyControl();
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
            // Cleared even when DestroyControl failed, so the control drops its reference to the
            // destroyed server.
            _Server = null;
        }

        public virtual void DestroyControl()
        {
            // Second and later calls return here until InitControl resets the flag.
            if (_isDestroyed)
            {
                return;
            }
            _isDestroyed = true;

            try
            {
                InternalDestroyControl();
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
        }

        public virtual bool Active
        {
            get
            {
                return _IsActive;
            }
            set
            {
                try
                {
                    SetActive(value);
                }
                catch (Exception exc)
                {
                    Logger.LogException(exc);
                }
            }
        }

        protected virtual void SetActive(bool value)
        {
            // Only a real change goes on; for example, with Active already true, setting true
            // returns here with no hook call.
            if (_IsActive && value)
            {
                return;
            }
            if (!_IsActive && !value)
            {
                return;
            }
            // Updated before the hook is queued so the Active getter reports the new value at
            // once.
            _IsActive = value;

            try
            {
                if (this.InvokeRequired)
                {
                    DlgBool d = new DlgBool(OnSetActive);
                    this.BeginInvoke(d, new object[] { value });
                }
                else
                {
                    OnSetActive(value);
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
        }

        // shall only be called from within the right thread context
        protected virtual void OnSetActive(bool value)
        {
            try
            {
                InternalSetActive(value);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
        }

        /// <summary>
        /// Override to build the control; any exception is logged and InitControl returns
        /// ErrorCodes.GenericError.
        /// </summary>
        protected virtual ErrorCodes InternalInitControl()
        {
            return ErrorCodes.NoError;
        }

        protected virtual void InternalDestroyControl()
        {
        }

        protected virtual void InternalChangeConnectState(ConnectStates state)
        {
        }

        protected virtual void InternalSetActive(bool bActive)
        {
        }
	}
}
