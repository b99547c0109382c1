using System;
using System.Windows.Forms;
using EvvaVo;

namespace PcNcTerminalCommon
{
    /// <summary>
    /// Окно сообщения терминала. Показывается поверх главного окна в его потоке; до создания
    /// главного окна - как самостоятельное окно.
    /// </summary>
    public static class PCNCMessageBox
    {
        public static DialogResult Show(string text, MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None)
        {
            Form owner = Singleton<ScreenManager>.Instance.MainForm;
            string caption = Application.ProductName;
            if (owner == null || owner.IsDisposed || !owner.IsHandleCreated)
                return MessageBox.Show(text, caption, buttons, icon);
            if (owner.InvokeRequired)
                return (DialogResult)owner.Invoke(new Func<DialogResult>(() => MessageBox.Show(owner, text, caption, buttons, icon)));
            return MessageBox.Show(owner, text, caption, buttons, icon);
        }
    }
}
