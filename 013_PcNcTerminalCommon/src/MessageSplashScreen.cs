using System.Drawing;
using System.Windows.Forms;

namespace PcNcTerminalCommon
{
    /// <summary>
    /// Экран с одним сообщением по центру (например, при выключении терминала)
    /// </summary>
    public class MessageSplashScreen : BaseUserScreen
    {
        private readonly Label _MessageLabel = new Label();

        public MessageSplashScreen()
        {
            // The label fills the whole screen, so the message is centered on the screen.
            _MessageLabel.Dock = DockStyle.Fill;
            _MessageLabel.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(_MessageLabel);
            StandartLastButton = false;
            ShowLogButton = false;
        }

        /// <summary>
        /// Текст сообщения
        /// </summary>
        public string Message
        {
            get { return _MessageLabel.Text; }
            set { _MessageLabel.Text = value; }
        }

        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);
            // HeaderFont may be null, in which case ControlFont is used.
            _MessageLabel.Font = HeaderFont ?? ControlFont;
        }
    }
}
