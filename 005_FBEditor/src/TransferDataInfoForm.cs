using System;
using System.Windows.Forms;

namespace FBEditor
{
    /// <summary>
    /// Окно с текстом о передаче данных между редактором и ядром. Закрытие окна его только скрывает,
    /// так что один экземпляр служит всё время работы редактора.
    /// </summary>
    public class TransferDataInfoForm : Form
    {
        private TextBox textBoxInfo;

        public TransferDataInfoForm()
        {
            textBoxInfo = new TextBox();
            textBoxInfo.Dock = DockStyle.Fill;
            textBoxInfo.Multiline = true;
            textBoxInfo.ReadOnly = true;
            textBoxInfo.ScrollBars = ScrollBars.Both;
            Controls.Add(textBoxInfo);
            ClientSize = new System.Drawing.Size(600, 300);
            Text = "Передача данных";
            FormClosing += (s, e) =>
            {
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    Hide();
                }
            };
        }

        public void AddText(string text)
        {
            textBoxInfo.AppendText(DateTime.Now.ToString("HH:mm:ss") + " " + text + Environment.NewLine);
        }
    }
}
