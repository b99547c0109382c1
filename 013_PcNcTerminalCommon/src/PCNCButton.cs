using System.Drawing;

namespace PcNcTerminalCommon
{
    /// <summary>
    /// Кнопка панели PCNCPanel: хранит только состояние кнопки, без виджета
    /// </summary>
    public class PCNCButton : IPCNCButton
    {
        /// <summary>
        /// Parent and index are fixed at construction. Screens address buttons by this index, e.g.
        /// fPanel.Buttons[0].
        /// </summary>
        private readonly IPCNCPanel _ParentPanel;
        private readonly int _Index;

        public PCNCButton(IPCNCPanel parentPanel, int index)
        {
            _ParentPanel = parentPanel;
            _Index = index;
            // The text starts empty rather than null, and the button starts enabled.
            ButtonText = "";
            ButtonEnabled = true;
        }

        public IPCNCPanel ParentPanel { get { return _ParentPanel; } }
        public int Index { get { return _Index; } }
        public PCNCButtonType ButtonType { get; set; }
        public Image ButtonImage { get; set; }
        public string ButtonText { get; set; }
        public bool Checked { get; set; }
        public bool ButtonEnabled { get; set; }
        public object Tag { get; set; }
        public bool MultiClick { get; set; }
    }
}
