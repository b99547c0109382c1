/*
 * Hosts an IoConfigControl in a form for device configuration. The constructor stores the server,
 * InternalInitializeControl sets the control's look and the form's title and size, InitControl
 * binds the control to the server, and DestroyControl hands cleanup to the control. Unlike the PLC
 * memory form it has no timer of its own.
 */
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    public class LabIoConfigForm : LabBaseForm<IoConfigControl>
    {
        protected AbstractServer _server;

        public LabIoConfigForm(AbstractServer server) : base("IoConfigControl")
        {
            _server = server;
        }

        /// <summary>
        /// Styles the stored _control rather than the passed parameter.
        /// </summary>
        protected override void InternalInitializeControl(IoConfigControl control)
        {
            _control.Active = false;
            _control.BackColor = System.Drawing.SystemColors.Control;
            _control.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            _control.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)(204));
            _control.ForeColor = System.Drawing.SystemColors.ControlText;
            _control.Text = "IOcfg";

            Name = "LabIoConfigForm";
            Text = "Конфигурация устройств";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new System.Drawing.Size(640, 480);
        }

        protected override void InitControl()
        {
            // The control is bound to the same server the form was built with.
            _control.InitControl(_server, true);
        }

        protected override void DestroyControl()
        {
            _control.DestroyControl();
        }
    }
}
