using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using EvvaVo;
namespace PcNcTerminalCommon
{
    /// <summary>
    /// Screen handled by ScreenManager. Activity, shown state and the active view are read from the
    /// manager. Destroy and interface-setting calls are passed on to the nested views in
    /// ScreenViews.
    /// </summary>
    public class BaseUserScreen : BaseUserControl
    {
        protected Control _CatchFocusControl = null;
        public List<BaseUserScreen> ScreenViews = new List<BaseUserScreen>();
        public bool StandartLastButton=true;
        public bool ShowLogButton=true;
        protected bool _CustomTabHandler = true;
        protected string _HelpText = "";
        protected bool _ShowSPanelInsteadOfMPanel = true;

        /// <summary>
        /// Gets whether this screen uses custom TAB handling.
        /// </summary>
        public bool CustomTabHandler
        {
            get
            {
                return _CustomTabHandler;
            }
        }

        /// <summary>
        /// Gets or sets the help text shown on the help screen.
        /// </summary>
        public String HelpText
        {
            get
            {
                return _HelpText;
            }
            set
            {
                _HelpText = value;
                // Pushed to the manager only while this is the active screen; otherwise it is just
                // stored.
                if(IsActive)
                    _ScreenManager.HelpText = value;
            }
        }

        public bool IsPersistent
        {
            get
            {
                return _ScreenManager.IsPersistentScreen(this);
            }
        }
        public int ActiveViewIndex
        {
            get
            {
                return _ScreenManager.ActiveViewIndex;
            }
        }
        public BaseUserScreen ActiveView
        {
            get
            {
                return _ScreenManager.ActiveView;
            }
        }

        public bool IsActive
        {
            get
            {
                return _ScreenManager.ActiveScreen == this;
            }
        }
        public bool IsShown
        {
            get
            {
                return _ScreenManager.IsShown(this);

            }
        }
        public BaseUserScreen ActiveScreen
        {
            get
            {
                return _ScreenManager.ActiveScreen;
            }
        }

        public bool ShowSPanelInsteadOfMPanel
        {
            get
            {
                return _ShowSPanelInsteadOfMPanel;
            }
        }
        /// <summary>
        /// Destroys this screen and all nested views.
        /// </summary>
        public override void DestroyControl()
        {
            // Nested views are destroyed before the base destroys the children and disposes this
            // screen.
            foreach (BaseUserScreen screen in ScreenViews)
            {
                screen.DestroyControl();
            }
            base.DestroyControl();
        }

        /// <summary>
        /// Requests the screen manager to refresh F/M/S panels based on current screen state.
        /// </summary>
        public void UpdatePanels()
        {
            try
            {
                // Exceptions are logged, so a failed panel update does not leave this call.
                _ScreenManager.UpdatePanels();
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                Trace.WriteLine("Exception BaseUserScreen.UpdatePanels()");
            }
        }

        public virtual void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
        }

        public virtual void OnFPanelButtonClicked(IPCNCButton button)
        {
        }

        public virtual void OnMPanelButtonClicked(IPCNCButton button)
        {
        }

        public virtual void OnSPanelButtonClicked(IPCNCButton button)
        {
        }

        public virtual bool OnBeforeExit()
        {
            return true;
        }

        /// <summary>
        /// Called after transitioning to this screen; also propagates to active child view.
        /// </summary>
        public virtual void OnShowUserScreen()
        {
            // The check against this prevents endless recursion when a screen is its own active
            // view.
            if ((ActiveView != null) && (ActiveView != this))
                ActiveView.OnShowUserScreen();
        }

        public virtual void OnActivateUserScreen(bool bActivating)
        {
        }

        /// <summary>
        /// Requests the screen manager to change the view.
        /// </summary>
        protected void ChangeView()
        {
            _ScreenManager.ChangeView(-1);
        }

        /// <summary>
        /// Shows this screen if it is not active.
        /// </summary>
        public void Show()
        {
            // Skipping when already active keeps the same screen from being pushed twice.
            if (IsActive == false)
                _ScreenManager.NewScreen(this);
        }

        /// <summary>
        /// Closes current screen and returns to previous screen.
        /// </summary>
        public void Close()
        {
            _ScreenManager.PrevScreen();
        }

        /// <summary>
        /// Propagates interface settings to this screen and all nested views.
        /// </summary>
        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);
            foreach (BaseUserScreen screen in ScreenViews)
            {
                screen.UpdateInterfaceSettings(interfaceSettings);
            }
        }

        /// <summary>
        /// Called when TAB button is pressed.
        /// </summary>
        public virtual void TabButtonPress()
        { }

        public virtual void ReturnFocus()
        {
            // With no focus target set, focus is left where it is.
            if(_CatchFocusControl != null)
                _CatchFocusControl.Focus();

        }

        public virtual void ReloadControls()
        {
        }
    }
}
