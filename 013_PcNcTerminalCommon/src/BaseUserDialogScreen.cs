/*
 * Runs a screen as a modal dialog by pumping Windows messages until a result is set or the session
 * ends.
 */
using System.Windows.Forms;
using EvvaVo;

namespace PcNcTerminalCommon
{
    public class BaseUserDialogScreen : BaseUserScreen
    {
        protected DialogResult _Result;

        public DialogResult Result
        {
            get
            {
                return _Result;
            }
            set
            {
                _Result = value;
            }
        }

        public DialogResult ShowDialog()
        {
            // The connection state is captured first, so a drop ends the wait only if the link was
            // up when the dialog opened.
            bool connected = Singleton<ConnectionManager>.Instance.ConnectState == ConnectStates.Connected;
            Show();
            // The loop also exits when the app is closing, the main form is missing or the screen
            // is destroyed. _Result may then still be None.
            while(_Result == DialogResult.None)
            {
                if ((Singleton<ConnectionManager>.Instance.ConnectState != ConnectStates.Connected) && connected)
                    break;
                if ((Singleton<ScreenManager>.Instance.AppClosing) || (Singleton<ScreenManager>.Instance.MainForm == null) || (isDestroyed))
                    break;
                Application.DoEvents();
            }
            return _Result;
        }

        public void Show()
        {
            _ScreenManager.NewDialogScreen(this);
        }

        public void Close()
        {
            _ScreenManager.CloseDialogScreen(this);
        }
    }
}
