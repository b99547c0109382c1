using System;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
    /// <summary>
    /// Строка состояния терминала. Сверху: канал(ы) с режимом и состоянием, ячейки индикаторов
    /// S-клавиш (SetStatus, по номеру ячейки) и логотип шириной с правую панель; снизу - строка
    /// сообщений. Сообщения очереди 0 (от ядра) важнее сообщений очереди 1 (подсказки экранов).
    /// </summary>
    public class StatusBarControl : BaseUserControl, IStatusBarControl, IStatusBarController
    {
        private const int UpdatePeriod = 500;

        private SettingsContainer _settingsContainer;
        private Panel _top = new Panel();
        private Label _channels = new Label();
        private Label[] _cells = new Label[PcNcConstants.SKeyCount];
        private PictureBox _logo = new PictureBox();
        private Label _message = new Label();
        private string[] _messages = new string[2];
        private EwiTypes[] _messageTypes = new EwiTypes[2];
        private Timer _timer = new Timer();
        private AbstractChannel[] _selected = new AbstractChannel[2];
        private bool _twoChannelsMode;
        private bool _showServerChannel = true;

        public StatusBarControl()
        {
            _message.Dock = DockStyle.Bottom;
            _message.Height = 24;
            _message.TextAlign = ContentAlignment.MiddleLeft;
            _logo.Dock = DockStyle.Right;
            _logo.SizeMode = PictureBoxSizeMode.Zoom;
            _channels.Dock = DockStyle.Left;
            _channels.Width = 260;
            _channels.TextAlign = ContentAlignment.MiddleLeft;
            TableLayoutPanel cells = new TableLayoutPanel();
            cells.Dock = DockStyle.Fill;
            cells.RowCount = 1;
            cells.ColumnCount = _cells.Length;
            for (int i = 0; i < _cells.Length; i++)
            {
                // All cells get equal widths; with 8 S-keys each one gets 12.5%.
                cells.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / _cells.Length));
                _cells[i] = new Label();
                _cells[i].Dock = DockStyle.Fill;
                _cells[i].TextAlign = ContentAlignment.MiddleCenter;
                _cells[i].ImageAlign = ContentAlignment.MiddleCenter;
                cells.Controls.Add(_cells[i], i, 0);
            }
            _top.Dock = DockStyle.Fill;
            // Dock order follows z-order: the Fill control is added first so that it is laid out
            // last and takes only what _channels (Left) and _logo (Right) leave.
            _top.Controls.Add(cells);
            _top.Controls.Add(_channels);
            _top.Controls.Add(_logo);
            // For the same reason _top (Fill) is added before _message (Bottom).
            Controls.Add(_top);
            Controls.Add(_message);
            _timer.Interval = UpdatePeriod;
            // Channel mode and state are polled every UpdatePeriod (500 ms) while the timer runs,
            // from InitControl until OnDestroyControl.
            _timer.Tick += (s, e) => UpdateChannelsText();
        }

        public SettingsContainer SettingsContainer
        {
            get { return _settingsContainer; }
            set
            {
                _settingsContainer = value;
                // A missing or non-positive MsgControlHeight keeps the 24 px default.
                if (value != null && value.InterfaceSettings != null && value.InterfaceSettings.MsgControlHeight > 0)
                    _message.Height = value.InterfaceSettings.MsgControlHeight;
            }
        }

        public bool ShowLogo
        {
            get { return _logo.Visible; }
            set
            {
                _logo.Visible = value;
                // The logo is loaded once, the first time it is shown, and is kept afterwards.
                if (value && _logo.Image == null)
                    _logo.Image = Singleton<CommonResourceManager>.Instance.GetObject("garrito") as Image;
            }
        }

        /// <summary>
        /// Показывать канал(ы) и их режим и состояние.
        /// </summary>
        public bool ShowServerChannel
        {
            get { return _showServerChannel; }
            set { _showServerChannel = value; UpdateChannelsText(); }
        }

        /// <summary>
        /// Ширина правой части (логотипа), равная ширине правой панели окна.
        /// </summary>
        public int RightPanelWidth
        {
            get { return _logo.Width; }
            set { _logo.Width = value; }
        }

        public bool TwoChannelsMode
        {
            get { return _twoChannelsMode; }
            set { _twoChannelsMode = value; UpdateChannelsText(); }
        }

        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            ErrorCodes res = base.InitControl(server, activate);
            _timer.Start();
            return res;
        }

        protected override void OnDestroyControl()
        {
            _timer.Stop();
        }

        public void UpdateSelectedChannels(AbstractChannel channel1, AbstractChannel channel2)
        {
            _selected[0] = channel1;
            _selected[1] = channel2;
            SafeInvoke(UpdateChannelsText);
        }

        public void ClearImage(int statusPanelNumber)
        {
            // Cell numbers outside 0..SKeyCount-1 are ignored without an error.
            SafeInvoke(() => { if (ValidCell(statusPanelNumber)) _cells[statusPanelNumber].Image = null; });
        }

        public void ClearText(int statusPanelNumber)
        {
            SafeInvoke(() => { if (ValidCell(statusPanelNumber)) _cells[statusPanelNumber].Text = ""; });
        }

        public void SetStatus(int nStatusPanelNumber, Image img)
        {
            SafeInvoke(() => { if (ValidCell(nStatusPanelNumber)) _cells[nStatusPanelNumber].Image = img; });
        }

        public void SetStatus(int nStatusPanelNumber, string text)
        {
            SafeInvoke(() => { if (ValidCell(nStatusPanelNumber)) _cells[nStatusPanelNumber].Text = text; });
        }

        public void SetMessage(string msg, EwiTypes messageType, int queue = 0)
        {
            // Every queue other than 0 maps to slot 1; for example 5 or -1 both go to 1.
            int q = queue == 0 ? 0 : 1;
            // Both slots are stored before SafeInvoke, so the lambda always picks from the latest
            // pair.
            _messages[q] = msg;
            _messageTypes[q] = messageType;
            SafeInvoke(() =>
            {
                // Queue 0 wins whenever it is non-empty. Setting it to null or "" brings back the
                // queue 1 message.
                int shown = string.IsNullOrEmpty(_messages[0]) ? 1 : 0;
                _message.Text = _messages[shown] ?? "";
                EwiTypes type = _messageTypes[shown];
                // Errors and critical errors are shown red, warnings dark orange, and all other
                // types in the control's own ForeColor.
                _message.ForeColor = type == EwiTypes.CriticalError || type == EwiTypes.Error ? Color.Red
                    : type == EwiTypes.Warning ? Color.DarkOrange : ForeColor;
            });
        }

        public int GetButtonsCount()
        {
            return _cells.Length;
        }

        private bool ValidCell(int index)
        {
            return index >= 0 && index < _cells.Length;
        }

        private void UpdateChannelsText()
        {
            // In two-channel mode the label is shown even when ShowServerChannel is false.
            _channels.Visible = _showServerChannel || _twoChannelsMode;
            if (_twoChannelsMode)
                _channels.Text = ChannelText(_selected[0]) + Environment.NewLine + ChannelText(_selected[1]);
            else
                _channels.Text = ChannelText(_ScreenManager.ActiveChannel);
        }

        private static string ChannelText(AbstractChannel channel)
        {
            if (channel == null)
                return "";
            return "Канал " + channel.Number + ": " + channel.Mode + ", " + channel.State;
        }
    }
}
