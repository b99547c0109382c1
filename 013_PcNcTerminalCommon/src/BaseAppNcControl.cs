using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using EvvaVo;
using System.Threading;

namespace PcNcTerminalCommon
{
    /// <summary>
    /// Base for controls that show controller data. It keeps its own server reference, an optional
    /// GUI mutex and the list of ICommonControl children that font, colour and refresh calls are
    /// passed on to.
    /// </summary>
    public class BaseAppNcControl : UserControl, ICommonControl, ITerminalUIControl, INcControl
    {
        /// <summary>
        /// Set once by DestroyControl. After that, IsServerConnected reports false and further
        /// DestroyControl calls do nothing.
        /// </summary>
        private bool _is_destroyed;

        protected List<ICommonControl> _ChildControls = new List<ICommonControl>();
        protected CommonResourceManager _Resources = Singleton<CommonResourceManager>.Instance;
        protected ScreenManager _ScreenManager = Singleton<ScreenManager>.Instance;
        protected AbstractServer _server = null;
        protected bool _is_visible;
        private FontSizeKind _CurrentCtrlFontSizeKind = FontSizeKind.NormalSize;
        protected Mutex _gui_mutex = null;
        protected bool _data_changed = false;
        protected IMainNcControl _iMainNcControl = null;
        //--------- Fonts -------------
        protected Font _HeaderFont;
        private Font _HeaderFontOrigin;
        /// <summary>
        /// Nesting depth of SuspendDrawing calls. Drawing is suspended at the first call and
        /// resumed only when the count returns to zero.
        /// </summary>
        internal int suspendCounter = 0;
        private Font _CurrenCtrlFont;
        /// <summary>
        /// Default scale factors for the small and large font kinds. The constructor sets the same
        /// values again before building the first control font.
        /// </summary>
        private float _ControlFontSmallSize = 0.75f;
        private float _ControlFontLargeSize = 1.25f;
        //---------- Colors -----------
        private Color _HeaderBackColor;
        private Color _HeaderForeColor;
        protected bool _NeedRefresh = false;
        protected bool _AlwaysRefresh = false;
        /// <summary>
        /// Constructs the control and subscribes to size and visibility changes.
        /// </summary>
        public BaseAppNcControl()
        {
            _iMainNcControl = null;
            SizeChanged += new EventHandler(_SizeChanged);
            VisibleChanged += new EventHandler(_VisibleChanged);
            _server = null;
            // Starts from the current Visible value, and _VisibleChanged keeps it in step
            // afterwards. IsControlVisible may overwrite it until the next visibility change.
            _is_visible = Visible;
            _gui_mutex = null;
            _is_destroyed = false;
            _data_changed = false;
            TabStop = false;
            _ControlFontSmallSize = 0.75f;
            _ControlFontLargeSize = 1.25f;
            // Built from the inherited font at this point, since no font has been assigned yet.
            RefreshControlFont();
        }
        /// <summary>
        /// Gets the parent main NC control.
        /// </summary>
        public IMainNcControl MainNcControl
        {
            get
            {
                return _iMainNcControl;
            }
        }

        /// <summary>
        /// Gets the GUI mutex used to lock/unlock GUI updates.
        /// </summary>
        public Mutex GuiMutex
        {
            get
            {
                return _gui_mutex;
            }
        }

        private void _VisibleChanged(Object sender, EventArgs e)
        {
            _is_visible = Visible;
        }

        /// <summary>
        /// Gets whether the NC data has changed.
        /// </summary>
        public bool DataChanged
        {
            get
            {
                return _data_changed;
            }
        }

        private void _SizeChanged(Object sender, EventArgs e)
        {
            // Exceptions from layout are logged here rather than leaving the SizeChanged event.
            try
            {
                ReallocateControls();
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
        }

        protected virtual void ReallocateControls()
        { }

        /// <summary>
        /// Gets or sets whether the control is visible and should be updated.
        /// </summary>
        public bool IsControlVisible
        {
            get
            {
                return _is_visible;
            }
            set
            {
                _is_visible = value;
            }
        }

        /// <summary>
        /// Gets whether the connection to the NC server is active.
        /// </summary>
        public bool IsServerConnected
        {
            get
            {
                try
                {
                    // Connected means the handle exists, the control is not destroyed, a server is
                    // set, its state is exactly ConnectStates.Connected and it exposes NcFunctions. Any
                    // exception while reading these counts as not connected.
                    if ((!IsHandleCreated) || (_server == null) || (_server.ConnectState != ConnectStates.Connected) ||
                        (_server.NcFunctions == null) || (_is_destroyed == true))
                        return false;
                }
                catch
                {
                    return false;
                }
                return true;

            }
        }

        /// <summary>
        /// Loads the control with the main NC control and optional GUI mutex.
        /// </summary>
        public virtual void LoadControl(IMainNcControl iMainNcControl, Mutex gui_mutex)
        {
            // Both are stored before OnLoadControl runs, so overrides can use MainNcControl and
            // GuiMutex. A null mutex turns LockGui and UnlockGui into no-ops.
            _iMainNcControl = iMainNcControl;
            _gui_mutex = gui_mutex;
            OnLoadControl();
        }

        /// <summary>
        /// Unloads the control.
        /// </summary>
        public virtual void UnloadControl()
        {
            OnUnloadControl();
        }

        /// <summary>
        /// Called when the control is loaded (with main NC control and GUI mutex).
        /// </summary>
        protected virtual void OnLoadControl()
        { }

        /// <summary>
        /// Called when the control is unloaded.
        /// </summary>
        protected virtual void OnUnloadControl()
        { }

        /// <summary>
        /// Gets or sets the NcServer for this control; calls OnChangeServer handler.
        /// </summary>
        public virtual AbstractServer Server
        {
            get
            {
                return _server;
            }
            set
            {
                // Only stores the server and notifies. The ServerDestroyed subscription is made in
                // InitControl, not here.
                _server = value;
                OnChangeServer();
            }
        }

        /// <summary>
        /// Handler called when the server changes; subordinates should re-subscribe.
        /// </summary>
        public virtual void OnChangeServer()
        {
        }

        /// <summary>
        /// Locks GUI updates via GuiMutex.
        /// </summary>
        public virtual void LockGui()
        {
            // A Mutex belongs to the thread that acquired it, so UnlockGui has to run on the same
            // thread, once for each LockGui.
            if (_gui_mutex != null)
                _gui_mutex.WaitOne();
        }

        /// <summary>
        /// Unlocks GUI updates via GuiMutex.
        /// </summary>
        public virtual void UnlockGui()
        {
            if (_gui_mutex != null)
                _gui_mutex.ReleaseMutex();
        }

        /// <summary>
        /// Handler for GUI update by timer; override to update something on GUI from timer.
        /// </summary>
        public virtual void GuiUpdate()
        {
        }

        /// <summary>
        /// Handler for NC data updates from the main NC control.
        /// </summary>
        public virtual void NcDataUpdate()
        {
        }

        /// <summary>
        /// Invokes a delegate safely from any thread.
        /// </summary>
        protected void SafeInvoke(DlgVoid d)
        {
            TerminalUtilities.SafeInvoke(this, d);
        }

        /// <summary>
        /// Suspends drawing for a subtree.
        /// </summary>
        public void SuspendDrawing()
        {
            // Only the outermost call suspends the native window. Example: Suspend, Suspend,
            // Resume, Resume suspends once, then resumes and repaints only on the last Resume.
            if (suspendCounter == 0)
            {
                TerminalUtilities.SuspendDrawing(Handle);
            }
            suspendCounter++;
        }

        /// <summary>
        /// Resumes drawing for a subtree.
        /// </summary>
        public void ResumeDrawing()
        {
            // Calls must pair with SuspendDrawing. The repaint with Refresh runs only when the
            // outermost call ends.
            suspendCounter--;
            if (suspendCounter == 0)
            {
                TerminalUtilities.ResumeDrawing(Handle);
                Refresh();
            }
        }

        /// <summary>
        /// Calculating of a font for current ControlFontSizeKind
        /// </summary>
        private void RefreshControlFont()
        {
            // Example: a 12 pt font gives 9 pt with the default small factor 0.75 and 15 pt with
            // the large factor 1.25. Normal size reuses the Font object itself.
            if (_CurrentCtrlFontSizeKind == FontSizeKind.SmallSize)
            {
                _CurrenCtrlFont = new Font(Font.FontFamily, Font.Size * _ControlFontSmallSize);
            }
            else if (_CurrentCtrlFontSizeKind == FontSizeKind.NormalSize)
            {
                _CurrenCtrlFont = Font;
            }
            else if (_CurrentCtrlFontSizeKind == FontSizeKind.LargeSize)
            {
                _CurrenCtrlFont = new Font(Font.FontFamily, Font.Size * _ControlFontLargeSize);
            }
        }

        private void RefreshHeaderFont()
        {
            // Nothing is built until a header font has been set, so _HeaderFont keeps its current
            // value until then.
            if (_HeaderFontOrigin != null)
            {
                if (_CurrentCtrlFontSizeKind == FontSizeKind.SmallSize)
                    _HeaderFont = new Font(_HeaderFontOrigin.FontFamily, _HeaderFontOrigin.Size * _ControlFontSmallSize, _HeaderFontOrigin.Style);
                else if (_CurrentCtrlFontSizeKind == FontSizeKind.NormalSize)
                    _HeaderFont = _HeaderFontOrigin;
                else if (_CurrentCtrlFontSizeKind == FontSizeKind.LargeSize)
                    _HeaderFont = new Font(_HeaderFontOrigin.FontFamily, _HeaderFontOrigin.Size * _ControlFontLargeSize, _HeaderFontOrigin.Style);
            }
        }


        /// <summary>
        /// Gets or sets the current control font size kind.
        /// </summary>
        public virtual FontSizeKind CurrentCtrlFontSizeKind
        {
            get
            {
                return _CurrentCtrlFontSizeKind;
            }
            set
            {
                if (_CurrentCtrlFontSizeKind == value)
                    return;
                // Only the control font is rebuilt here. The header font keeps its previous scale
                // until HeaderFont is set again.
                _CurrentCtrlFontSizeKind = value;
                // Set font
                RefreshControlFont();
            }
        }

        /// <summary>
        /// Gets or sets the normal font; also refreshes the current control font.
        /// </summary>
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                // Skipping an unchanged font avoids rebuilding the scaled control font.
                if (Font == value)
                    return;
                base.Font = value;
                RefreshControlFont();
            }
        }

        /// <summary>
        /// Gets or sets the small font size ratio for the control.
        /// </summary>
        public float ControlFontSmallSize
        {
            get
            {
                return _ControlFontSmallSize;
            }
            set
            {
                // Zero or negative factors are ignored, since a Font cannot be built with a
                // non-positive size.
                if ((value <= 0) || (_ControlFontSmallSize == value))
                    return;
                _ControlFontSmallSize = value;
                RefreshControlFont();
            }
        }

        /// <summary>
        /// Gets or sets the large font size ratio for the control.
        /// </summary>
        public float ControlFontLargeSize
        {
            get
            {
                return _ControlFontLargeSize;
            }
            set
            {
                if ((value <= 0) || (_ControlFontLargeSize == value))
                    return;
                _ControlFontLargeSize = value;
                RefreshControlFont();
            }
        }

        /// <summary>
        /// Initializes the control with server and activation flag.
        /// </summary>
        public virtual ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            _server = server;
            Active = activate;
            // ServerDestroyed is subscribed here and removed in DestroyControl.
            if (_server != null)
                _server.ServerDestroyed += _server_ServerDestroyed;

            return OnInitControl();
        }

        void _server_ServerDestroyed(object sender, EventArgs args)
        {
            OnServerDestroyed();
        }

        protected virtual ErrorCodes OnInitControl()
        {
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Destroys the control and unsubscribes events.
        /// </summary>
        public virtual void DestroyControl()
        {
            // OnDestroyControl runs before the unsubscribe, so overrides still see the server.
            if (_is_destroyed)
                return;
            OnDestroyControl();
            if (_server != null)
                _server.ServerDestroyed -= _server_ServerDestroyed;

            _is_destroyed = true;
        }

        protected virtual void OnDestroyControl()
        {
        }

        /// <summary>
        /// Gets or sets whether the control is active.
        /// </summary>
        public bool Active { get; set; }


        /// <summary>
        /// Gets or sets the header font, scaled for the current font size kind.
        /// </summary>
        public Font HeaderFont
        {
            get
            {
                return GetHeaderFont();
            }
            set
            {
                SetHeaderFont(value);
            }
        }

        /// <summary>
        /// Gets or sets the control font.
        /// </summary>
        public Font ControlFont
        {
            get
            {
                return GetControlFont();
            }
            set
            {
                SetControlFont(value);
            }
        }

        /// <summary>
        /// Gets or sets the control foreground color.
        /// </summary>
        public Color ControlForeColor
        {
            get
            {
                return ForeColor;
            }
            set
            {
                ForeColor = value;
                SetForeColor();
            }
        }

        /// <summary>
        /// Gets or sets the control background color.
        /// </summary>
        public Color ControlBackColor
        {
            get
            {
                return BackColor;
            }
            set
            {
                BackColor = value;
                SetBackColor();
            }
        }

        /// <summary>
        /// Gets or sets the header foreground color.
        /// </summary>
        public Color HeaderForeColor
        {
            get
            {
                return _HeaderForeColor;
            }
            set
            {
                _HeaderForeColor = value;
                UpdateHeader();
            }
        }

        /// <summary>
        /// Gets or sets the header background color.
        /// </summary>
        public Color HeaderBackColor
        {
            get
            {
                return _HeaderBackColor;
            }
            set
            {
                _HeaderBackColor = value;
                UpdateHeader();
            }
        }

        protected virtual Font GetHeaderFont()
        {
            return _HeaderFont;
        }

        protected virtual void SetHeaderFont(Font font)
        {
            // The unscaled font is kept so the header can be rescaled from it. Passing the same
            // font again rebuilds the scaled copy.
            _HeaderFontOrigin = font;
            RefreshHeaderFont();
            UpdateHeader();
        }
        protected virtual Font GetControlFont()
        {
            return _CurrenCtrlFont;

        }

        protected virtual void SetControlFont(Font font)
        {
            // The Font setter returns early for an unchanged font, so the control font is
            // refreshed again here to cover that case.
            Font = font;
            RefreshControlFont();

        }

        protected virtual void SetForeColor()
        { }

        protected virtual void SetBackColor()
        { }

        protected virtual void OnRefresh()
        {
        }

        protected void FillChildControls(Control ctrl)
        {

            // Collection stops at the first ICommonControl on each branch, since that control
            // handles its own children. Nothing is deduplicated, so a second call adds the same
            // controls again.
            foreach (Control control in ctrl.Controls)
            {
                if (control is ICommonControl)
                    _ChildControls.Add(control as ICommonControl);
                else if (control.HasChildren)
                    FillChildControls(control);
            }
        }

        public virtual void RefreshControl()
        {
            // Children refresh first. OnRefresh runs only when a refresh was requested or
            // _AlwaysRefresh is set, and each request is consumed by one call.
            _ChildControls.ForEach( c => c.RefreshControl());

            if (_NeedRefresh || _AlwaysRefresh)
            {
                OnRefresh();
            }
            _NeedRefresh = false;
        }

        /// <summary>
        /// Applies global interface colors and fonts to the control and its children.
        /// </summary>
        public virtual void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            // The scale factors are applied before the fonts, so HeaderFont and ControlFont below
            // are scaled with the new values.
            ControlFontSmallSize = interfaceSettings.ControlFontSmallSize;
            ControlFontLargeSize = interfaceSettings.ControlFontLargeSize;

            // Set global colors
            ControlBackColor = interfaceSettings.ControlBackColor;
            ControlForeColor = interfaceSettings.ControlForeColor;
            HeaderBackColor = interfaceSettings.HeaderBackColor;
            HeaderForeColor = interfaceSettings.HeaderForeColor;
            HeaderFont = interfaceSettings.HeaderFont;
            ControlFont = interfaceSettings.ControlFont;
            // Apply to childs
            foreach (ICommonControl control in _ChildControls)
            {
                control.UpdateInterfaceSettings(interfaceSettings);
            }
        }

        protected virtual void OnServerDestroyed()
        {
        }

        protected virtual void UpdateHeader()
        {
        }

        public virtual void SendKeysToControl(string keys)
        { }

        /// <summary>
        /// The interface reports Control.Visible, not IsControlVisible.
        /// </summary>
        bool INcControl.Visible
        {
            get { return Visible; }
        }
    }
}
