using System;
using System.Drawing;
using System.Windows.Forms;

namespace PcNcTerminalCommon
{
    /// <summary>
    /// Строка подсказки внизу главного окна. Показывает подсказку экрана и текст сообщения
    /// программы (MSG): когда заданы оба, они сменяют друг друга каждые Interval секунд.
    /// Справа - текущая раскладка клавиатуры.
    /// </summary>
    public class MessagesControl : BaseUserControl
    {
        private readonly Label _TextLabel = new Label();
        private readonly Label _LayoutLabel = new Label();
        private readonly Timer _Timer = new Timer();
        private string _HelpText;
        private string _ProgramText;
        private bool _ShowProgram;
        private bool _ShowKeyboardLayout = true;

        public MessagesControl()
        {
            _TextLabel.Dock = DockStyle.Fill;
            _TextLabel.TextAlign = ContentAlignment.MiddleLeft;
            _LayoutLabel.Dock = DockStyle.Right;
            _LayoutLabel.Width = 40;
            _LayoutLabel.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(_TextLabel);
            Controls.Add(_LayoutLabel);
            // 3000 ms, so Interval reads 3 until it is set.
            _Timer.Interval = 3000;
            _Timer.Tick += Timer_Tick;
            _Timer.Start();
        }

        /// <summary>
        /// Подсказка активного экрана
        /// </summary>
        public string HelpText
        {
            get { return _HelpText; }
            set { _HelpText = value; UpdateText(); }
        }

        /// <summary>
        /// Текст сообщения программы (MSG)
        /// </summary>
        public string ProgramText
        {
            get { return _ProgramText; }
            // A non-empty message is shown immediately. Null or empty switches back to the help
            // text.
            set { _ProgramText = value; _ShowProgram = !string.IsNullOrEmpty(value); UpdateText(); }
        }

        /// <summary>
        /// Период смены подсказки и сообщения программы, в секундах
        /// </summary>
        public int Interval
        {
            // Integer division. The setter stores only whole seconds, so this returns them
            // exactly.
            get { return _Timer.Interval / 1000; }
            // Values below 1 become 1 second, e.g. 0 gives 1000 ms. Values above 2147483 overflow
            // the multiplication.
            set { _Timer.Interval = Math.Max(1, value) * 1000; }
        }

        /// <summary>
        /// Показывать текущую раскладку клавиатуры
        /// </summary>
        public bool ShowKeyboardLayout
        {
            get { return _ShowKeyboardLayout; }
            set { _ShowKeyboardLayout = value; _LayoutLabel.Visible = value; }
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            // Alternate only when both texts exist; otherwise keep the current choice.
            if (!string.IsNullOrEmpty(_HelpText) && !string.IsNullOrEmpty(_ProgramText))
                _ShowProgram = !_ShowProgram;
            UpdateText();
            // The layout is read only on ticks, so a change shows up to one Interval later.
            if (_ShowKeyboardLayout && InputLanguage.CurrentInputLanguage != null)
                _LayoutLabel.Text = InputLanguage.CurrentInputLanguage.Culture.TwoLetterISOLanguageName.ToUpper();
        }

        private void UpdateText()
        {
            // Falls back to the help text when the program text is empty, even if _ShowProgram is
            // set.
            _TextLabel.Text = _ShowProgram && !string.IsNullOrEmpty(_ProgramText) ? _ProgramText : _HelpText;
        }

        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);
            _TextLabel.Font = ControlFont;
            _LayoutLabel.Font = ControlFont;
        }

        protected override void Dispose(bool disposing)
        {
            // Stops the ticks, which would otherwise keep updating the labels after disposal.
            if (disposing)
                _Timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
