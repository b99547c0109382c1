using System.Collections.Generic;
using System.Windows.Forms;
using EvvaVo;
namespace PcNcTerminalCommon
{
    /// <summary>
    /// Main screen that registers NC controls and hands server, GUI lock and update handling to an
    /// NcControlHelper. The parameterless constructor makes this screen its own receiver.
    /// </summary>
    public class BaseMainScreen : BaseUserScreen, IMainNcControl, IMainNcControlReceiver
    {
        protected NcControlHelper _helper;

        public BaseMainScreen()
        {
            _helper = new NcControlHelper(this, this);
        }

        public BaseMainScreen(IMainNcControlReceiver receiver)
        {
            _helper = new NcControlHelper(this, receiver);
        }

        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            // The helper gets the server only after base initialisation succeeded.
            ErrorCodes result = base.InitControl(server, activate);
            if (result != ErrorCodes.NoError)
            {
                return result;
            }
            _helper.Server = server;
            return result;
        }

        public override void DestroyControl()
        {
            // The helper is detached from the server first. Views and the main NC control are then
            // torn down before the base disposes this screen. The base walks ScreenViews again,
            // and the isDestroyed check in BaseUserControl makes those repeat calls end without
            // effect.
            _helper.Server = null;
            foreach (BaseUserScreen screen in ScreenViews)
            {
                screen.DestroyControl();
            }
            DestroyMainNcControl();
            base.DestroyControl();
        }

        public virtual void InitMainNcControl()
        {
            _helper.InitMainNcControl();
        }

        public virtual void DestroyMainNcControl()
        {
            _helper.DestroyMainNcControl();
        }

        /// <summary>
        /// Gets or sets the current NC server for this screen; updates helper and base.
        /// </summary>
        public new AbstractServer Server
        {
            get
            {
                return _helper.Server;
            }
            set
            {
                // Sets both the helper and the field read through BaseUserControl.Server, and
                // neither is subscribed to ServerDestroyed. This property hides rather than
                // overrides, so a BaseUserControl reference reads _Server.
                _helper.Server = value;
                _Server = value;
            }
        }

        public override void ReloadControls()
        {
            _helper.ReloadControls(this);
        }

        /// <summary>
        /// Adds an NC control to the helper.
        /// </summary>
        public virtual void AddControl(INcControl control)
        {
            _helper.AddControl(control);
        }

        /// <summary>
        /// Removes an NC control from the helper.
        /// </summary>
        public virtual void RemoveControl(INcControl control)
        {
            _helper.RemoveControl(control);
        }

        /// <summary>
        /// Gets the list of registered NC controls.
        /// </summary>
        public virtual List<INcControl> GetNcControlsList()
        {
            return _helper.GetNcControlsList();
        }

        /// <summary>
        /// Overridable handler invoked after MainNcControl initialization.
        /// </summary>
        public virtual void OnInitMainNcControl()
        {
        }

        /// <summary>
        /// Overridable handler invoked before MainNcControl destruction.
        /// </summary>
        public virtual void OnDestroyMainNcControl()
        {
        }

        /// <summary>
        /// Overridable handler for periodic GUI updates from helper.
        /// </summary>
        public virtual void OnGuiUpdate()
        { }

        /// <summary>
        /// Overridable handler for NC data changed from helper.
        /// </summary>
        public virtual void OnNcDataUpdate()
        { }

        /// <summary>
        /// Locks GUI updates via the helper.
        /// </summary>
        public virtual void LockGui()
        {
            if (_helper != null)
                _helper.LockGui();
        }

        /// <summary>
        /// Unlocks GUI updates via the helper.
        /// </summary>
        public virtual void UnlockGui()
        {
            if (_helper != null)
                _helper.UnlockGui();
        }

    }
}
