using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace PCNCUserScreens.Reference
{
    /// <summary>
    /// Состояние привязки осей активного канала: для каждой оси - привязана ли она (по ядру).
    /// Пока экран показан, состояние перечитывается раз в RefreshPeriod мс.
    /// </summary>
    public class RefScreen : BaseUserScreen
    {
        private const int RefreshPeriod = 500;

        private DataGridView _grid = new DataGridView();
        private Timer _timer = new Timer();

        public RefScreen()
        {
            _grid.Dock = DockStyle.Fill;
            _grid.ReadOnly = true;
            _grid.AllowUserToAddRows = false;
            _grid.RowHeadersVisible = false;
            _grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            _grid.Columns.Add("Axis", "Ось");
            _grid.Columns.Add("Referenced", "Привязка");
            Controls.Add(_grid);
            _CatchFocusControl = _grid;
            HelpText = "Привязка осей";
            _timer.Interval = RefreshPeriod;
            _timer.Tick += (s, e) => UpdateAxes();
            StandartLastButton = false;
        }

        public override void OnShowUserScreen()
        {
            base.OnShowUserScreen();
            UpdateAxes();
            _timer.Start();
        }

        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);
            fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";
        }

        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            if (button.Index == button.ParentPanel.Buttons.Length - 1)
            {
                _timer.Stop();
                Close();
            }
        }

        private void UpdateAxes()
        {
            AbstractChannel channel = _ScreenManager.ActiveChannel;
            if (_Server == null)
                _Server = _ScreenManager.Server;
            if (channel == null || _Server == null || _Server.NcFunctions == null)
                return;
            var axes = channel.AxesListWithoutSpindles;
            if (_grid.Rows.Count != axes.Count)
            {
                _grid.Rows.Clear();
                foreach (AbstractAxis axis in axes)
                    _grid.Rows.Add(axis.Name, "");
            }
            for (int i = 0; i < axes.Count; i++)
            {
                bool referenced;
                _grid.Rows[i].Cells[0].Value = axes[i].Name;
                _grid.Rows[i].Cells[1].Value = _Server.NcFunctions.IsAxisReferenced(axes[i].Index, out referenced) != ErrorCodes.NoError ? "?"
                    : referenced ? "привязана" : "не привязана";
            }
        }

        protected override void OnDestroyControl()
        {
            _timer.Stop();
            _timer.Dispose();
        }
    }
}
