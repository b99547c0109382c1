using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Regulators of all drives in a table (LabRegControl2), with its own undo and file buttons;
    /// the form's apply and file buttons stay disabled.
    /// </summary>
    public class LabReg2Form : LabServerForm<LabRegControl2>
    {
        public LabReg2Form(AbstractServer server) : base(server, "LabRegControl2")
        {
        }

        protected override void InternalInitializeControl(LabRegControl2 control)
        {
            Name = "LabReg2Form";
            Text = "Регуляторы приводов";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new System.Drawing.Size(800, 600);
        }

        protected override void InitControl()
        {
            button_OK.Enabled = false;
            button_Load.Enabled = false;
            button_Save.Enabled = false;
            button_Load_xml.Enabled = false;
            button_Save_xml.Enabled = false;
            _control.InitControl(_server, true);
        }

        protected override void DestroyControl()
        {
            _control.DestroyControl();
        }
    }
}
