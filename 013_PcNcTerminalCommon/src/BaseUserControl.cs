/*
 * Base WinForms user control that keeps scaled fonts, colors, an activation state, a server
 * subscription and a list of common child controls in step. Both fonts are derived values: the
 * control font comes from Font, and the header font from the last assigned header font. Each is
 * scaled by the small or large ratio for the current size kind. InitControl attaches the server
 * and sets activation, and UpdateInterfaceSettings pushes colors and fonts down to registered
 * children. RefreshControl visits the children before this control's own hook, and DestroyControl
 * tears down the hook, the subscription, the children and the control, once. Subclasses extend it
 * through the empty virtual On and Set hooks.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using EvvaVo;
namespace PcNcTerminalCommon
{
    public class BaseUserControl : UserControl, ICommonControl, ITerminalUIControl
    {
        /// <summary>
        /// Scaled header font returned by HeaderFont. It stays null until SetHeaderFont receives a
        /// non-null font.
        /// </summary>
        protected Font _HeaderFont;
        /// <summary>
        /// Unscaled header font as last assigned. Every rescale starts from it, so repeated size
        /// changes do not compound.
        /// </summary>
        private Font _HeaderFontOrigin;
        protected bool _IsActive = false;
        protected AbstractServer _Server = null;
        /// <summary>
        /// Nesting depth for SuspendDrawing and ResumeDrawing. Only the step away from 0 and the
        /// step back to 0 reach the window. Example: two Suspend calls give 2, the first Resume
        /// gives 1 with no redraw, and the second gives 0, which resumes drawing and repaints.
        /// </summary>
        internal int suspendCounter = 0;
        /// <summary>
        /// Font returned by ControlFont. It is Font itself for NormalSize, otherwise a new font
        /// scaled by one of the two ratios.
        /// </summary>
        private Font _CurrenCtrlFont;
        private float _ControlFontSmallSize;
        private float _ControlFontLargeSize;
        private Color _HeaderBackColor;
        private Color _HeaderForeColor;
        /// <summary>
        /// Makes DestroyControl run only once. InitControl clears it, and the dialog loop in
        /// BaseUserDialogScreen stops when it is set.
        /// </summary>
        protected bool isDestroyed = false;
        protected bool _NeedRefresh = false;
        protected bool _AlwaysRefresh = false;
        /// <summary>
        /// Children that receive RefreshControl, UpdateInterfaceSettings and DestroyControl from
        /// this control. It is filled by FillChildControls.
        /// </summary>
        protected List<ICommonControl> _ChildControls = new List<ICommonControl>();
        protected CommonResourceManager _Resources = Singleton<CommonResourceManager>.Instance; 
        protected ScreenManager _ScreenManager = Singleton<ScreenManager>.Instance;
        private FontSizeKind _CurrentCtrlFontSizeKind = FontSizeKind.NormalSize;
        public BaseUserControl()
        {
            TabStop = false;
            // The ratios are set before RefreshControlFont runs. The size kind starts as
            // NormalSize, so the first control font is simply Font.
            _ControlFontSmallSize = 0.75f;
            _ControlFontLargeSize = 1.25f;
            RefreshControlFont();
            this.SizeChanged += BaseUserControl_SizeChanged;
        }

        void BaseUserControl_SizeChanged(object sender, EventArgs e)
        {
            // Layout hook for subclasses, run on every size change. Exceptions from an override
            // propagate to whatever raised SizeChanged.
            ReallocateControls();
        }

        protected virtual void ReallocateControls()
        { }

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
            if (suspendCounter == 0)
            {
                // Only the outermost call suspends drawing on the window handle.
                TerminalUtilities.SuspendDrawing(Handle);
            }
            suspendCounter++;
        }

        /// <summary>
        /// Resumes drawing for a subtree.
        /// </summary>
        public void ResumeDrawing()
        {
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
            if (_CurrentCtrlFontSizeKind == FontSizeKind.SmallSize)
            {
                // The control font keeps only family and size, so it takes the regular style.
                // Example: a 10 pt Font gives 7.5 pt with ratio 0.75 and 12.5 pt with ratio 1.25.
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
            if (_HeaderFontOrigin != null)
            {
                // The header font keeps the origin's style as well as its family. For NormalSize
                // the origin object itself is reused.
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
                // Only the control font is rebuilt here. The header font keeps its old scale until
                // SetHeaderFont runs again.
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
                // Assigning the current font returns early without rebuilding the control font.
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
                // Zero or negative ratios are ignored, leaving the previous ratio in force. A new
                // ratio changes the control font only while the current kind is SmallSize.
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
                // Same rule as the small ratio. A new value changes the control font only while
                // the kind is LargeSize.
                if ((value <= 0) || (_ControlFontLargeSize == value))
                    return;
                _ControlFontLargeSize = value;
                RefreshControlFont();
            }
        }

        /// <summary>
        /// Gets the current server instance.
        /// </summary>
        public AbstractServer Server
        {
            get
            {
                return _Server;
            }
        }

        /// <summary>
        /// Initializes the control with server and activation flag.
        /// </summary>
        public virtual ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            _Server = server;
            Active = activate;
            // Clearing the flag lets a control that was destroyed be set up again and destroyed
            // again later.
            isDestroyed = false;
            // The subscription lets _Server_ServerDestroyed forward the server's teardown to
            // OnServerDestroyed.
            if (_Server != null)
                _Server.ServerDestroyed += _Server_ServerDestroyed;

            // The value from OnInitControl is not passed on. This method returns NoError whenever
            // it completes.
            OnInitControl();
            return ErrorCodes.NoError;
        }

        protected virtual ErrorCodes OnInitControl()
        {
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Destroys the control, its child controls and unsubscribes events.
        /// </summary>
        public virtual void DestroyControl()
        {
            if (isDestroyed)
                return;
            // The subclass hook runs first, while the server subscription and the children are
            // still in place.
            OnDestroyControl();
            if (_Server != null)
                _Server.ServerDestroyed -= _Server_ServerDestroyed;
            // Children are destroyed after the hook and before this control is disposed.
            foreach (ICommonControl child in _ChildControls)
            {
                child.DestroyControl();
            }
            Dispose();
            isDestroyed = true;
        }

        protected virtual void OnDestroyControl()
        { 
        }

        /// <summary>
        /// Gets or sets whether the control is active.
        /// </summary>
        public bool Active
        {
            get
            {
                return _IsActive;
            }
            set
            {
                // Setting Active goes through the virtual SetActive, so overrides see every
                // assignment, including the one made by InitControl.
                SetActive(value);
            }
        }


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


        protected virtual bool GetActive()
        {
            return _IsActive;
        }
        protected virtual void SetActive(bool value)
        {
            // These two checks skip assignments that do not change the state. OnActivate and
            // OnDeactivate therefore fire only on a real change from false to true or from true to
            // false.
            if (_IsActive & value)
                return;

            if ((!_IsActive) && (!value))
                return;

            _IsActive = value;

            if (value)
                OnActivate();
            else
                OnDeactivate();
        }

        protected virtual void OnActivate()
        { }

        protected virtual void OnDeactivate()
        { }




        //----------- Fonts -------------

        protected virtual Font GetHeaderFont()
        {
            return _HeaderFont;
        }

        protected virtual void SetHeaderFont(Font font)
        {
            // Stores the unscaled font, rescales it for the current kind, then lets the subclass
            // redraw its header.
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
            // RefreshControlFont is called again because the Font setter returns early for an
            // unchanged font, and new ratios still have to be applied.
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
            // Recursion stops at the first ICommonControl on each branch. Controls nested inside
            // it are left to that child's own list.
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
            // Children refresh first. The own hook runs only when a refresh was requested or
            // _AlwaysRefresh is set, and the request flag is cleared on every call.
            _ChildControls.ForEach(c => c.RefreshControl());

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
            // Ratios are applied before the fonts, so HeaderFont and ControlFont below are scaled
            // with the new ratios.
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
                // Each child gets the same settings object and applies it to its own children in
                // turn.
                control.UpdateInterfaceSettings(interfaceSettings);
            }
        }

        void _Server_ServerDestroyed(object sender, EventArgs args)
        {
            // The handler detaches itself, so OnServerDestroyed runs once per subscription. The
            // later removal in DestroyControl then finds nothing to remove.
            _Server.ServerDestroyed -= _Server_ServerDestroyed;
            OnServerDestroyed();
        }

        protected virtual void OnServerDestroyed()
        {
        }

        protected virtual void UpdateHeader()
        {
        }

        public virtual void SendKeysToControl(string keys)
        { }
    }
}
