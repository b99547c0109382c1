using System;
using System.Drawing;
using System.Windows.Forms;

namespace WinNcTestApp
{
    /// <summary>
    /// Plain text editor dialog: OK returns the edited text in EditText.
    /// </summary>
    public class EditFileForm : Form
    {
        protected TextBox _textBox;
        protected Button _buttonOk;
        protected Button _buttonCancel;

        public EditFileForm()
        {
            _textBox = new TextBox();
            _textBox.Multiline = true;
            _textBox.ScrollBars = ScrollBars.Both;
            _textBox.WordWrap = false;
            // Enter and Tab go into the text instead of pressing OK or moving focus; Escape still
            // cancels through CancelButton.
            _textBox.AcceptsReturn = true;
            _textBox.AcceptsTab = true;
            _textBox.Font = new Font(FontFamily.GenericMonospace, 9);
            _textBox.Dock = DockStyle.Fill;

            _buttonOk = new Button();
            _buttonOk.Text = "OK";
            // A button with a DialogResult closes the modal dialog with that result, so no click
            // handler is needed.
            _buttonOk.DialogResult = DialogResult.OK;
            _buttonCancel = new Button();
            _buttonCancel.Text = "Отмена";
            _buttonCancel.DialogResult = DialogResult.Cancel;

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 30;
            // The panel fills from right to left, so Cancel, added first, sits at the right edge
            // and OK is to its left.
            buttons.Controls.Add(_buttonCancel);
            buttons.Controls.Add(_buttonOk);

            Controls.Add(_textBox);
            Controls.Add(buttons);
            AcceptButton = _buttonOk;
            CancelButton = _buttonCancel;
            Text = "Редактирование файла";
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(640, 480);
        }

        public string EditText
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value; }
        }
    }
}
