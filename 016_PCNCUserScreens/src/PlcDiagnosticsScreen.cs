using System;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{
    /// <summary>
    /// Диагностика ПЛК: байты выбранной области памяти ПЛК (входы, выходы, маркеры) с номером,
    /// шестнадцатеричным значением и битами 7..0. Пока экран показан, значения перечитываются
    /// раз в RefreshPeriod мс.
    /// </summary>
    public class PlcDiagnosticsScreen : BaseUserScreen
    {
        private const int RefreshPeriod = 500;
        private const int BytesCount = 64;
        private static readonly string[] Areas = { AddressingType.Inputs, AddressingType.Outputs, AddressingType.Marks };
        private static readonly string[] AreaNames = { "Входы", "Выходы", "Маркеры" };

        private DataGridView _grid = new DataGridView();
        private Timer _timer = new Timer();
        private CommonPlcMemoryWrapper _memory = new CommonPlcMemoryWrapper();
        private int _area;

        public PlcDiagnosticsScreen()
        {
            _grid.Dock = DockStyle.Fill;
            _grid.ReadOnly = true;
            _grid.AllowUserToAddRows = false;
            _grid.RowHeadersVisible = false;
            _grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            _grid.Columns.Add("Address", "Адрес");
            _grid.Columns.Add("Hex", "Значение");
            _grid.Columns.Add("Bits", "Биты 7..0");
            Controls.Add(_grid);
            _CatchFocusControl = _grid;
            _timer.Interval = RefreshPeriod;
            _timer.Tick += (s, e) => ReadArea();
        }

        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            ErrorCodes res = base.InitControl(server, activate);
            _memory.Init(server);
            return res;
        }

        public override void OnShowUserScreen()
        {
            base.OnShowUserScreen();
            ReadArea();
            _timer.Start();
        }

        public override void OnActivateUserScreen(bool bActivating)
        {
            if (!bActivating)
                _timer.Stop();
        }

        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);
            for (int i = 0; i < AreaNames.Length; i++)
            {
                fPanel.Buttons[i].ButtonText = AreaNames[i];
                fPanel.Buttons[i].Checked = i == _area;
            }
            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";
            ButtonHelpers.FillStandartSButtons(sPanel, false, false);
            HelpText = _memory.GetLastError();
        }

        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            if (button.Index < Areas.Length)
            {
                _area = button.Index;
                ReadArea();
                UpdatePanels();
            }
        }

        public override void OnSPanelButtonClicked(IPCNCButton button)
        {
            string keys;
            if (ButtonHelpers.OnStandartSButtonClicked(button, out keys) && keys != "")
            {
                _grid.Focus();
                SendKeys.Send(keys);
            }
        }

        private void ReadArea()
        {
            byte[] data;
            if (_Server == null || _Server.NcFunctions == null || _memory.GetData(Areas[_area], 0, BytesCount, out data) != ErrorCodes.NoError || data == null)
                data = new byte[0];
            if (_grid.Rows.Count != data.Length)
            {
                _grid.Rows.Clear();
                for (int i = 0; i < data.Length; i++)
                    _grid.Rows.Add(Areas[_area] + i, "", "");
            }
            for (int i = 0; i < data.Length; i++)
            {
                _grid.Rows[i].Cells[0].Value = Areas[_area] + i;
                _grid.Rows[i].Cells[1].Value = data[i].ToString("X2");
                _grid.Rows[i].Cells[2].Value = Convert.ToString(data[i], 2).PadLeft(8, '0');
            }
        }

        protected override void OnDestroyControl()
        {
            _timer.Stop();
            _timer.Dispose();
        }
    }
}
