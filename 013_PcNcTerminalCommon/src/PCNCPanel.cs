namespace PcNcTerminalCommon
{
    /// <summary>
    /// Панель кнопок вне окна: экран заполняет её, и ScreenManager переносит её кнопки на
    /// виджет панели в потоке окна. Новая панель пуста и имеет столько же кнопок, сколько
    /// панель-образец.
    /// </summary>
    public class PCNCPanel : IPCNCPanel
    {
        private readonly IPCNCButton[] _Buttons;

        public PCNCPanel(IPCNCPanel pattern)
        {
            _Buttons = new IPCNCButton[pattern.Buttons.Length];
            for (int i = 0; i < _Buttons.Length; i++)
                _Buttons[i] = new PCNCButton(this, i);
        }

        public IPCNCButton[] Buttons
        {
            get { return _Buttons; }
        }

        public void Clear()
        {
            foreach (IPCNCButton bt in _Buttons)
            {
                bt.ButtonText = "";
                bt.Checked = false;
            }
        }

        /// <summary>
        /// Нажатия приходят только от виджетов панелей
        /// </summary>
        public event ButtonClicked eventButtonClicked;
    }
}
