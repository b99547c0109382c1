using System;
using System.Windows.Forms;
using PcNcTerminalCommon;

namespace DravoTra
{
    /// <summary>
    /// Экран необработанного исключения: текст исключения с трассировкой стека. Кнопка
    /// "Возврат" возвращает к предыдущему экрану.
    /// </summary>
    public class ExceptionScreen : BaseUserScreen
    {
        private TextBox _text = new TextBox();
        private Exception _exception;

        public ExceptionScreen()
        {
            _text.Multiline = true;
            _text.ReadOnly = true;
            _text.ScrollBars = ScrollBars.Both;
            _text.WordWrap = false;
            _text.Dock = DockStyle.Fill;
            Controls.Add(_text);
            _CatchFocusControl = _text;
            HelpText = "Ошибка в программе";
        }

        public Exception Exception
        {
            get { return _exception; }
            set
            {
                _exception = value;
                // Bare "\n" breaks are converted to Environment.NewLine so the multiline TextBox
                // shows the stack trace line by line. A null exception clears the text.
                _text.Text = value == null ? "" : value.ToString().Replace("\n", Environment.NewLine);
            }
        }

        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);
            // The last F-key becomes "Возврат". The panel must have at least one button.
            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";
        }
    }
}
