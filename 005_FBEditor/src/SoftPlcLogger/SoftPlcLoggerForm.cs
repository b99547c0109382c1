using System;
using System.Windows.Forms;

namespace SoftPlcLogger
{
    /// <summary>
    /// Окно лога SoftPLC: накопленные сообщения и новые по мере поступления
    /// </summary>
    public class SoftPlcLoggerForm : Form
    {
        protected IPlcLoggerHandler plcLogger;
        protected ListView listViewLog;

        public SoftPlcLoggerForm()
        {
            listViewLog = new ListView();
            listViewLog.Dock = DockStyle.Fill;
            listViewLog.View = View.Details;
            listViewLog.FullRowSelect = true;
            listViewLog.Columns.Add("Время", 120);
            listViewLog.Columns.Add("Источник", 80);
            listViewLog.Columns.Add("Тип", 70);
            listViewLog.Columns.Add("Заголовок", 200);
            listViewLog.Columns.Add("Сообщение", 400);
            Controls.Add(listViewLog);
            ClientSize = new System.Drawing.Size(880, 360);
            Text = "Лог SoftPLC";
            // Unsubscribing on close stops the handler from calling into a closed form.
            FormClosed += (s, e) => SetPlcLoggerHandler(null);
        }

        public void SetPlcLoggerHandler(IPlcLoggerHandler handler)
        {
            // The old subscription is dropped first, so switching handlers never doubles the
            // event.
            if (plcLogger != null)
                plcLogger.OnAddLogMessage -= plcLoggerOnAddLogMessage;
            plcLogger = handler;
            listViewLog.Items.Clear();
            if (plcLogger == null)
                return;
            // Stored messages are listed first, then new ones arrive through the event.
            foreach (PlcLogMessage msg in plcLogger.GetMessages())
                AddItem(msg);
            plcLogger.OnAddLogMessage += plcLoggerOnAddLogMessage;
        }

        void plcLoggerOnAddLogMessage(object sender, LogMessageEventArgs e)
        {
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(() => AddItem(e.LogMessage)));
            else
                AddItem(e.LogMessage);
        }

        protected void AddItem(PlcLogMessage msg)
        {
            // The full text wins. The short text shows only when the full one is null or empty.
            string text = String.IsNullOrEmpty(msg.Message.FullMessage) ? msg.Message.ShortMessage : msg.Message.FullMessage;
            ListViewItem item = listViewLog.Items.Add(msg.MsgHeader.Time.ToString("dd.MM.yyyy HH:mm:ss"));
            item.SubItems.Add(msg.MsgHeader.Sender.ToString());
            item.SubItems.Add(msg.MsgHeader.MsgType.ToString());
            item.SubItems.Add(msg.MsgHeader.TextHeader);
            item.SubItems.Add(text);
            // Scrolls to the newest row.
            item.EnsureVisible();
        }
    }
}
