/*
 * Hosts a CommonPlcMemControl in a form titled for shared PLC memory and refreshes it from the
 * server on a timer. The constructor stores the server, InternalInitializeControl styles the
 * control and starts the timer, and InitControl binds the control to that server. Each tick asks
 * the control to update only while the server reports it is connected.
 */
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    public class LabCplcmForm : LabBaseForm<CommonPlcMemControl>
    {
        protected AbstractServer _server;
        protected System.Windows.Forms.Timer _timer_GUI;

        public LabCplcmForm(AbstractServer server) : base("CommonPlcMemControl")
        {
            _server = server;
        }

        protected override void InternalInitializeControl(CommonPlcMemControl control)
        {
            _control.Active = false;
            _control.BackColor = System.Drawing.SystemColors.Control;
            _control.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            _control.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)(204));
            _control.ForeColor = System.Drawing.SystemColors.ControlText;
            _control.Text = "CPM";

            Name = "LabCplcmForm";
            Text = "Общая память ПЛК";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new System.Drawing.Size(640, 480);

            // The timer is enabled at once with a 500 ms interval, so polling starts as soon as
            // the control is set up.
            _timer_GUI = new System.Windows.Forms.Timer(components);
            // timer_GUI
            this._timer_GUI.Enabled = true;
            this._timer_GUI.Interval = 500;
            this._timer_GUI.Tick += new System.EventHandler(this.timer_GUI_Tick);
        }

        protected override void InitControl()
        {
            _control.InitControl(_server, true);
        }

        private void timer_GUI_Tick(object sender, System.EventArgs e)
        {
            // With no server, or a server in any state other than Connected, the tick does nothing
            // and the control keeps its last values.
            if (_server == null) return;
            if (_server.ConnectState != ConnectStates.Connected) return;

            _control.UpdateNcInfo();
        }

        protected override void DestroyControl()
        {
            _control.DestroyControl();
        }
    }
}
