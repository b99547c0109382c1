using System;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Editor of an MDI block for the active channel: the button sends the text as the channel's
    /// MDI string and starts it in MDI mode.
    /// </summary>
    public class ChanMdiControl : UserControl
    {
        protected TextBox _textBox;
        protected Button _button;
        protected AbstractChannel _activeChannel = null;

        public ChanMdiControl()
        {
            _textBox = new TextBox();
            _textBox.Multiline = true;
            _textBox.ScrollBars = ScrollBars.Both;
            _textBox.WordWrap = false;
            _textBox.Dock = DockStyle.Fill;

            _button = new Button();
            _button.Text = "MDI";
            _button.Dock = DockStyle.Right;
            _button.Width = 50;
            _button.Click += new EventHandler(_button_Click);

            Controls.Add(_textBox);
            Controls.Add(_button);
        }

        public AbstractChannel ActiveChannel
        {
            get { return _activeChannel; }
            set { _activeChannel = value; }
        }

        public string MdiString
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value; }
        }

        private void _button_Click(object sender, EventArgs e)
        {
            if (_activeChannel == null || _activeChannel.Server == null || _activeChannel.Server.NcFunctions == null
                || _activeChannel.Server.ConnectState != ConnectStates.Connected)
                return;

            INcFunctions nc = _activeChannel.Server.NcFunctions;
            if (_activeChannel.ChangeChannelModeIfNecessary(ChannelModes.MDI, 2000) != ErrorCodes.NoError)
                return;
            if (nc.SetChannelMdiString(_activeChannel.Number, MdiString) != ErrorCodes.NoError)
                return;
            nc.ProcessStart(_activeChannel.Number);
        }
    }
}
