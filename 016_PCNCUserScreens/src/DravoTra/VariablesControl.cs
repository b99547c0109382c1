using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
    /// <summary>
    /// Перманентные переменные ЧПУ ($iPerm, $dPerm) с текущими значениями, читаемыми из ядра при
    /// инициализации и обновлении. После заполнения сообщает UpdatePanels.
    /// </summary>
    public class VariablesControl : BaseUserControl
    {
        public event DlgVoid UpdatePanels;

        private DataGridView _grid = new DataGridView();

        public VariablesControl()
        {
            _grid.Dock = DockStyle.Fill;
            _grid.ReadOnly = true;
            _grid.AllowUserToAddRows = false;
            _grid.RowHeadersVisible = false;
            _grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            _grid.Columns.Add("Name", "Переменная");
            _grid.Columns.Add("Value", "Значение");
            Controls.Add(_grid);
            _NeedRefresh = true;
        }

        protected override void OnRefresh()
        {
            // Rows are rebuilt on every refresh: integer variables first, then double variables,
            // each numbered from 0.
            _grid.Rows.Clear();
            for (uint i = 0; i < PcNcConstants.PERM_INT_VARS_COUNT_C; i++)
            {
                long value = 0;
                // A failed read leaves an empty cell instead of showing the 0 the value was
                // initialised with.
                bool ok = SysVarUtilites.ReadIntPermVar(_Server, i, ref value) == ErrorCodes.NoError;
                _grid.Rows.Add("$iPerm[" + i + "]", ok ? value.ToString() : "");
            }
            for (uint i = 0; i < PcNcConstants.PERM_DBL_VARS_COUNT_C; i++)
            {
                double value = 0;
                bool ok = SysVarUtilites.ReadDblPermVar(_Server, i, ref value) == ErrorCodes.NoError;
                _grid.Rows.Add("$dPerm[" + i + "]", ok ? value.ToString() : "");
            }
            // Raised only after both tables of variables are filled.
            if (UpdatePanels != null)
                UpdatePanels();
        }

        public override void SendKeysToControl(string keys)
        {
            _grid.Focus();
            SendKeys.Send(keys);
        }
    }
}
