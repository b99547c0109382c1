using System;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Журналы ядра: список файлов журнала, текст выбранного журнала и кнопки обновления и
    /// очистки журналов в ядре.
    /// </summary>
    public class LabLogControl : AbstractBaseControlLab
    {
        protected ComboBox _comboLogs;
        protected Button _buttonUpdate;
        protected Button _buttonClear;
        protected TextBox _textBox;

        public LabLogControl()
        {
            _comboLogs = new ComboBox();
            _comboLogs.DropDownStyle = ComboBoxStyle.DropDownList;
            _comboLogs.SelectedIndexChanged += delegate { ShowLog(); };

            _buttonUpdate = new Button();
            _buttonUpdate.Text = "Обновить";
            _buttonUpdate.Click += delegate { UpdateLogs(); };

            _buttonClear = new Button();
            _buttonClear.Text = "Очистить";
            _buttonClear.Click += new EventHandler(_buttonClear_Click);

            _textBox = new TextBox();
            _textBox.Multiline = true;
            _textBox.ReadOnly = true;
            _textBox.ScrollBars = ScrollBars.Both;
            _textBox.WordWrap = false;

            Controls.AddRange(new Control[] { _comboLogs, _buttonUpdate, _buttonClear, _textBox });
        }

        protected override void ReallocateControls()
        {
            int w = ClientSize.Width;
            int h = ClientSize.Height;
            int hb = 22;
            int bw = 80;
            _comboLogs.SetBounds(0, 0, Math.Max(0, w - 2 * bw), hb);
            _buttonUpdate.SetBounds(w - 2 * bw, 0, bw, hb);
            _buttonClear.SetBounds(w - bw, 0, bw, hb);
            _textBox.SetBounds(0, hb, w, Math.Max(0, h - hb));
        }

        protected override ErrorCodes InternalInitControl()
        {
            UpdateLogs();
            return ErrorCodes.NoError;
        }

        protected override void InternalChangeConnectState(ConnectStates state)
        {
            if (state == ConnectStates.Connected)
                UpdateLogs();
        }

        protected bool CanBeWork()
        {
            return _Server != null && _Server.ConnectState == ConnectStates.Connected && _Server.NcFunctions != null;
        }

        public void UpdateLogs()
        {
            _comboLogs.Items.Clear();
            _textBox.Text = "";
            string[] names;
            if (!CanBeWork() || SpecFilesHandler.GetMainLog(_Server, out names) != ErrorCodes.NoError || names == null)
                return;
            _comboLogs.Items.AddRange(names);
            if (_comboLogs.Items.Count > 0)
                _comboLogs.SelectedIndex = 0;
        }

        protected void ShowLog()
        {
            string text;
            if (!CanBeWork() || _comboLogs.SelectedItem == null
                || SpecFilesHandler.GetLog(_Server, _comboLogs.SelectedItem.ToString(), out text) != ErrorCodes.NoError)
            {
                _textBox.Text = "";
                return;
            }
            _textBox.Text = text;
        }

        private void _buttonClear_Click(object sender, EventArgs e)
        {
            if (!CanBeWork())
                return;
            SpecFilesHandler.ClearLogs(_Server);
            UpdateLogs();
        }
    }
}
