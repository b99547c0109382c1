using System;
using System.Collections.Generic;

namespace EvvaVo
{
    /// <summary>
    /// Abstract class for handling panels.
    /// </summary>
    public class AbstractPanelHandler
    {
        /// <summary>
        /// Operator panels, that are connected to abstract server.
        /// </summary>
        protected AbstractTypedList<IOpPanel> opPanelList;

        /// <summary>
        /// Handled abstract server.
        /// </summary>
        protected AbstractServer server;

        // active operator panel: key activities are currently connected with this panel
        protected IOpPanel activeOpPanel;

        // event for the state of active operator panel
        public event EventHandler<ChangeOpPanelEventArgs> ActiveOpKeyPanelChanged;

        /// <summary>
        /// Custom constructor.
        /// </summary>
        /// <param name="server"></param>
        public AbstractPanelHandler(AbstractServer server)
        {
            this.server = server;
        }
        
        /// <summary>
        /// Init operator panel handler object.
        /// </summary>
        /// <returns>Error code.</returns>
        internal ErrorCodes Init()
        {
           // 1 - init vars
            opPanelList = new AbstractTypedList<IOpPanel>();
            // The panel list drives every other method: Add, Remove and GetOpPanel return an error
            // or null while it is null.
            if (opPanelList == null)
            {
                this.DestroyData();
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        } // Init

        /// <summary>
        /// Destroy all data, deinitialize abstract operator panel handler object.
        /// </summary>
        internal void DestroyData()
        {
            // The active panel is cleared first so handlers get the deactivation event before
            // panels are hidden and destroyed.
            if (activeOpPanel != null)
                this.ActivateOpPanel(null);

            if (opPanelList != null)
            {
                if (opPanelList.GetCount() > 0)
                {
                    foreach (IOpPanel kp in opPanelList)
                    {
                        if (kp != null)
                        {
                            kp.HidePanel();
                            kp.Destroy();
                        }
                    }
                }
                // After the list is destroyed and nulled, Add and Remove return GenericError until
                // Init runs again.
                opPanelList.DestroyData();
                opPanelList = null;
            }
        }// DestroyData

        /// <summary>
        /// Activates opertor panel.
        /// </summary>
        public ErrorCodes ActivateOpPanel(IOpPanel panel)
        {
            // доп. безопасность
            if (panel == activeOpPanel)
                return ErrorCodes.NoError;

            // The old panel's deactivation is raised (old, null) before the field changes, and the
            // new one's activation (null, new) after, so handlers see two separate events.
            if (activeOpPanel != null)
            {
                try
                {
                    if (this.ActiveOpKeyPanelChanged != null)
                        this.ActiveOpKeyPanelChanged(this, new ChangeOpPanelEventArgs(activeOpPanel, null));
                }
                catch (Exception e)
                {
                    // Handler exceptions are logged and not rethrown, so the active panel still
                    // changes even if a subscriber fails.
                    Logger.LogException(e);
                }
            }

            // change
            activeOpPanel = panel;

            if (activeOpPanel != null)
            {
                try
                {
                    if (this.ActiveOpKeyPanelChanged != null)
                        this.ActiveOpKeyPanelChanged(this, new ChangeOpPanelEventArgs(null, activeOpPanel));
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                }
            }

            return ErrorCodes.NoError;
        } // ActivateOpPanel

        /// <summary>
        /// Gets active operator panel .
        /// </summary>
        public IOpPanel ActiveOpPanel
        {
            get { return activeOpPanel; }
        }

        public ErrorCodes AddOpPanel(IOpPanel panel)
        {
            if (opPanelList == null)
                return ErrorCodes.GenericError;
            return opPanelList.Add(panel);
        }

        /// <summary>
        /// Returns the first non-null panel of the given kind in list order, or null when the list
        /// is absent, empty or has no match.
        /// </summary>
        public IOpPanel GetOpPanel(NcPanelKind kind)
        {
            if (opPanelList == null || opPanelList.GetCount() <= 0)
                return null;

            IOpPanel panel = null;
            Int32 opPanelCount = opPanelList.GetCount();
            for (int i = 0; i < opPanelCount; i++)
            {
                // panel is reused by ref across iterations; the null check guards entries that
                // GetAt leaves as null.
                opPanelList.GetAt(i, ref panel);
                if (panel != null)
                    if (panel.Kind == kind)
                        return panel;
            }
            return null;
        }

        /// <summary>
        /// Removing the active panel does not clear activeOpPanel; ActivateOpPanel(null) must be
        /// called separately.
        /// </summary>
        public ErrorCodes RemoveOpPanel(IOpPanel panel)
        {
            if (opPanelList == null)
                return ErrorCodes.GenericError;
            return opPanelList.Remove(panel);
        }
    }
}
