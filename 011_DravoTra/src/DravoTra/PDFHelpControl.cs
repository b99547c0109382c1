/*
 * Hosts one docked panel with a help caption inside a terminal control, and passes initialization,
 * teardown and interface settings on to that panel. InitControl registers the panel as the only
 * child control, and DestroyControl tears the panel down before the base control.
 */
using EvvaVo;
using PcNcTerminalCommon;
using System;
using System.Windows.Forms;

namespace DravoTra
{
    public partial class PDFHelpControl : BaseAppNcControl
    {
        public PDFHelpControl()
        {
            InitializeComponent();
        }

        //------------ Public methods -------------
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            base.InitControl(server, activate);

            baseControlPanel1.InitControl(server, activate);

            // The list is cleared before the panel is added, so calling InitControl again still
            // leaves exactly one child entry.
            _ChildControls.Clear();
            _ChildControls.Add(baseControlPanel1);

            UpdateLayout();

            return ErrorCodes.NoError;
        }

        public override void DestroyControl()
        {
            baseControlPanel1.DestroyControl();
            base.DestroyControl();
        }

        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);

            // The panel receives the settings only after the base control has applied them.
            baseControlPanel1.UpdateInterfaceSettings(interfaceSettings);      
            
            UpdateLayout();
        }

        //------------- Private methods --------------
        private void UpdateLayout()
        {

        }

        public override void SendKeysToControl(string keys)
        {

        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            UpdateLayout();
        }

        public void LoadMasterPdf()
        {

        }
    }
}
