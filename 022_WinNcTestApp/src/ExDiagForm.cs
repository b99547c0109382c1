using System;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace WinNcTestApp
{
    /// <summary>
    /// Управление расширенной диагностикой обработки: состояние подсистемы в ядре (опрос раз в
    /// полсекунды) и команды старта, паузы, продолжения и выхода.
    /// </summary>
    public class ExDiagForm : Form
    {
        protected AbstractServer _server;
        protected Label _labelState;
        protected Timer _timer;

        public ExDiagForm(AbstractServer server)
        {
            _server = server;

            _labelState = new Label();
            _labelState.SetBounds(10, 10, 360, 20);
            Controls.Add(_labelState);

            int x = 10;
            // button_Click casts each button's Tag back to the command, so Tag must hold an
            // ExDiagCommands. With steps of 90 and 85-wide buttons, the last one ends at 10 + 3·90
            // + 85 = 365, inside the 380 width.
            foreach (ExDiagCommands cmd in new ExDiagCommands[] { ExDiagCommands.Start, ExDiagCommands.Pause, ExDiagCommands.Go, ExDiagCommands.Exit })
            {
                Button b = new Button();
                b.Text = cmd.ToString();
                b.Tag = cmd;
                b.SetBounds(x, 40, 85, 25);
                b.Click += new EventHandler(button_Click);
                Controls.Add(b);
                x += 90;
            }

            _timer = new Timer();
            _timer.Interval = 500;
            _timer.Tick += delegate { UpdateState(); };
            // The state is read once on Load, so the label is filled before the first tick 500 ms
            // later.
            Load += delegate { UpdateState(); _timer.Start(); };
            // The timer stops when the form closes, so no later tick writes to its label.
            FormClosed += delegate { _timer.Stop(); _timer.Dispose(); };

            Text = "Расширенная диагностика";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(380, 75);
        }

        private void button_Click(object sender, EventArgs e)
        {
            ExDiagUtilites.SendSimpleCommand(_server, (ExDiagCommands)((Button)sender).Tag);
            // The new state is shown at once instead of on the next tick.
            UpdateState();
        }

        protected void UpdateState()
        {
            ExDiagStates state = ExDiagStates.Unknown;
            // A missing server, a lost connection and a failed query all show the same text.
            if (_server == null || _server.ConnectState != ConnectStates.Connected
                || ExDiagUtilites.GetExDiagState(_server, ref state) != ErrorCodes.NoError)
            {
                _labelState.Text = "Состояние: нет данных";
                return;
            }
            _labelState.Text = "Состояние: " + state.ToString();
        }
    }
}
