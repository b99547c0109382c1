using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace PCNCUserScreens
{
    /// <summary>
    /// Окно трассировки: показывает сообщения Trace, пока открыто.
    /// </summary>
    public class TraceLogForm : Form
    {
        private TextBox _text = new TextBox();
        private Listener _listener;

        public TraceLogForm()
        {
            Text = "Trace";
            Width = 640;
            Height = 400;
            _text.Multiline = true;
            _text.ReadOnly = true;
            _text.ScrollBars = ScrollBars.Both;
            _text.WordWrap = false;
            _text.Dock = DockStyle.Fill;
            Controls.Add(_text);
            _listener = new Listener(this);
            Trace.Listeners.Add(_listener);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            Trace.Listeners.Remove(_listener);
            base.OnFormClosed(e);
        }

        private void Append(string message)
        {
            if (IsDisposed)
                return;
            if (InvokeRequired)
            {
                if (IsHandleCreated)
                    BeginInvoke(new Action<string>(Append), message);
                return;
            }
            _text.AppendText(message);
        }

        private class Listener : TraceListener
        {
            private TraceLogForm _form;

            public Listener(TraceLogForm form)
            {
                _form = form;
            }

            public override void Write(string message)
            {
                _form.Append(message);
            }

            public override void WriteLine(string message)
            {
                _form.Append(message + Environment.NewLine);
            }
        }
    }
}
