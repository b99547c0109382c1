using System;
using System.Windows.Forms;

namespace FBViewer
{
    /// <summary>
    /// Окно ввода имени новой области
    /// </summary>
    public class RegionNameDialog : Form
    {
        private TextBox textBoxName;

        public RegionNameDialog()
        {
            Label labelName = new Label();
            labelName.Text = "Имя области:";
            labelName.SetBounds(10, 12, 90, 20);

            textBoxName = new TextBox();
            textBoxName.SetBounds(100, 10, 180, 20);

            Button buttonOk = new Button();
            buttonOk.Text = "OK";
            buttonOk.DialogResult = DialogResult.OK;
            buttonOk.SetBounds(124, 42, 75, 23);

            Button buttonCancel = new Button();
            buttonCancel.Text = "Отмена";
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.SetBounds(205, 42, 75, 23);

            Text = "Новая область";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            // A modal child, so it stays off the taskbar.
            ShowInTaskbar = false;
            ClientSize = new System.Drawing.Size(292, 75);
            // Enter confirms and Esc cancels.
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            Controls.AddRange(new Control[] { labelName, textBoxName, buttonOk, buttonCancel });
        }

        /// <summary>
        /// Имя, введённое пользователем
        /// </summary>
        public string RegionName
        {
            // Returned as typed, with no trimming or check. An empty or blank name reaches the
            // caller, who must validate it.
            get { return textBoxName.Text; }
        }
    }
}
