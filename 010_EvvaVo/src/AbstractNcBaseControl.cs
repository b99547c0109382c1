/*
 * Base WinForms user control for the host's two update loops. A host calls LoadControl to pass in
 * itself and a shared mutex, then assigns Server. After that it calls NcDataUpdate and GuiUpdate
 * again and again, and subclasses override these. The control keeps its own visibility flag, which
 * VisibleChanged sets and the host clears when the control is hidden. Size changes are passed on
 * to ReallocateControls. LockGui and UnlockGui use the mutex received in LoadControl, so before
 * loading they do nothing.
 */
using System;
using System.Windows.Forms;

namespace EvvaVo
{
    public class AbstractNcBaseControl : System.Windows.Forms.UserControl, INcControl
    {
        protected bool _is_destroyed = false;
        protected AbstractServer? _server;
        protected bool _is_visible;
        protected System.Threading.Mutex? _gui_mutex;
        protected bool _data_changed;
        protected IMainNcControl? _iMainNcControl;

        public AbstractNcBaseControl() : base()
        {
            _iMainNcControl = null;
            this.SizeChanged += new EventHandler(_SizeChanged);
            this.VisibleChanged += new EventHandler(_VisibleChanged);
            _server = null;
            _is_visible = this.Visible;
            _gui_mutex = null;
            _is_destroyed = false;
            _data_changed = false;
        }

        private void _VisibleChanged(object? sender, EventArgs e)
        {
            // Sets the flag again after the host has cleared it for a hidden control, so both
            // update loops include the control once it is shown again.
            _is_visible = this.Visible;
        }

        public bool DataChanged
        {
            get { return _data_changed; }
        }

        private void _SizeChanged(object? sender, EventArgs e)
        {
            // Errors from a subclass layout are logged here so they never escape the SizeChanged
            // event.
            try
            {
                ReallocateControls();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                System.Diagnostics.Debug.Write(Logger.GetExceptionString(ex));
            }
        }

        protected virtual void ReallocateControls()
        {
        } 

        public bool IsControlVisible
        {
            get { return _is_visible; }
            set { _is_visible = value; }
        }

        public bool IsServerConnected
        {
            get
            {
                try
                {
                    // Counts as connected only if a window handle exists, a server is set, it
                    // reports Connected, it exposes NcFunctions and the control is not marked
                    // destroyed; any exception while checking counts as not connected.
                    if (!this.IsHandleCreated ||
                        _server == null ||
                        _server.ConnectState != ConnectStates.Connected ||
                        _server.NcFunctions == null || _is_destroyed)
                    {
                        return false;
                    }
                    return true;
                }
                catch { return false; }
            }
        }

        public virtual void LoadControl(IMainNcControl iMainNcControl, System.Threading.Mutex? gui_mutex)
        {
            // Host and mutex are stored before InternalLoadControl runs, so an override can
            // already call LockGui and reach the host.
            _iMainNcControl = iMainNcControl;
            _gui_mutex = gui_mutex;
            InternalLoadControl();
        }

        public virtual void UnloadControl()
        {
            InternalUnloadControl();
        }

        protected virtual void InternalLoadControl()
        {
        }

        public virtual void InternalUnloadControl()
        {
        }

        public virtual AbstractServer Server
        {
            get { return _server; }
            // OnChangeServer runs after the field is set, so overrides see the new server,
            // including null when the host clears it before unloading.
            set { _server = value; OnChangeServer(); }
        }

        public virtual void OnChangeServer()
        {
        }


        public virtual void LockGui()
        {
            // Without a mutex (before LoadControl, or when null was passed in) locking is skipped.
            if (_gui_mutex != null)
                _gui_mutex.WaitOne();
        }

        public virtual void UnlockGui()
        {
            if (_gui_mutex != null)
                _gui_mutex.ReleaseMutex();
        }

        public virtual void GuiUpdate()
        {
        }

        public virtual void NcDataUpdate()
        {
        }

        bool INcControl.Visible
        {
            // Control.Visible reads false when any parent is hidden, so the host sees the
            // control's effective visibility, not just its own setting.
            get { return this.Visible; }
        }
    }
}
