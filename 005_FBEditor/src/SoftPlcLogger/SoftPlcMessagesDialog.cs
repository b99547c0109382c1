using System.Windows.Forms;

namespace SoftPlcLogger
{
    /// <summary>
    /// Окно сообщения SoftPLC. wait = false: окно показывается циклом сообщений владельца,
    /// вызывающий не ждёт его закрытия.
    /// </summary>
    public static class SoftPlcMessagesDialog
    {
        public static void Show(string text, string caption, MessageBoxIcon icon, bool wait, IWin32Window owner)
        {
            MethodInvoker show = () => MessageBox.Show(owner, text, caption, MessageBoxButtons.OK, icon);
            Control control = owner as Control;
            if (!wait && control != null && control.IsHandleCreated)
                control.BeginInvoke(show);
            else
                show();
        }
    }
}
