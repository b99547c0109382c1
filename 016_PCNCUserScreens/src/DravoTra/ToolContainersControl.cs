using System;
using System.ComponentModel;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
    /// <summary>
    /// Таблица контейнеров инструмента: строка на контейнер (ToolContainerHandler), столбец на
    /// его свойство. Значения вводятся в ячейки через конвертеры свойств, перечисления и флаги
    /// перебираются ToggleValue. Правки уходят в ЧПУ по ApplyTable.
    /// </summary>
    public class ToolContainersControl : BaseUserControl
    {
        public event EventHandler ModifiedChanged;
        public event EventHandler TableSelectionChanged;

        private DataGridView _grid = new DataGridView();
        /// <summary>
        /// Column i maps to _props[i]. FillRow, CurrentProperty and Grid_CellEndEdit all rely on
        /// this order.
        /// </summary>
        private PropertyDescriptorCollection _props = TypeDescriptor.GetProperties(typeof(ToolContainerHandler));
        private ToolContainerTableHandler _handler;
        private bool _modified;
        private bool _filling;

        public ToolContainersControl()
        {
            _grid.Dock = DockStyle.Fill;
            _grid.AllowUserToAddRows = false;
            _grid.AllowUserToDeleteRows = false;
            _grid.RowHeadersVisible = false;
            _grid.MultiSelect = false;
            _grid.SelectionMode = DataGridViewSelectionMode.CellSelect;
            foreach (PropertyDescriptor p in _props)
            {
                int c = _grid.Columns.Add(p.Name, p.DisplayName);
                // Enum and bool columns cannot be typed into; they change only through
                // ToggleValue.
                _grid.Columns[c].ReadOnly = p.IsReadOnly || p.PropertyType.IsEnum || p.PropertyType == typeof(bool);
                _grid.Columns[c].SortMode = DataGridViewColumnSortMode.NotSortable;
            }
            _grid.CellEndEdit += Grid_CellEndEdit;
            // _filling suppresses TableSelectionChanged while rows are rebuilt or rewritten.
            _grid.CurrentCellChanged += (s, e) => { if (!_filling && TableSelectionChanged != null) TableSelectionChanged(this, EventArgs.Empty); };
            Controls.Add(_grid);
        }

        public ToolContainerTableHandler TableHandler
        {
            get { return _handler; }
            set { _handler = value; ReloadTable(); }
        }

        public bool IsModified
        {
            get { return _modified; }
        }

        /// <summary>
        /// Текущая ячейка - перечисление или флаг, которые меняет ToggleValue.
        /// </summary>
        public bool CanToggleValue
        {
            get
            {
                PropertyDescriptor p = CurrentProperty;
                return p != null && !p.IsReadOnly && (p.PropertyType.IsEnum || p.PropertyType == typeof(bool));
            }
        }

        public void ReloadTable()
        {
            _filling = true;
            // The cell position is kept across the reload and restored only if that row still
            // exists.
            int row = _grid.CurrentCell == null ? 0 : _grid.CurrentCell.RowIndex;
            int col = _grid.CurrentCell == null ? 0 : _grid.CurrentCell.ColumnIndex;
            _grid.Rows.Clear();
            if (_handler != null)
            {
                // Grid row i is Handlers[i]; ToggleValue and Grid_CellEndEdit index handlers by
                // grid row.
                foreach (ToolContainerHandler h in _handler.Handlers)
                    FillRow(_grid.Rows[_grid.Rows.Add()], h);
                if (row < _grid.Rows.Count)
                    _grid.CurrentCell = _grid.Rows[row].Cells[col];
            }
            _filling = false;
            // A reload discards pending edits, so the table is marked unmodified. ResetTable sets
            // the flag only after this call for that reason.
            SetModified(false);
        }

        public void ApplyTable()
        {
            if (_handler == null || _Server == null)
                return;
            _Server.ToolContainersTable.SetTable(_handler.GetTable());
            if (_Server.ToolContainersTable.SendToKernel() != ErrorCodes.NoError)
                PCNCMessageBox.Show("Не удалось отправить таблицу контейнеров в станок");
            SetModified(false);
        }

        public void ResetTable()
        {
            if (_handler == null)
                return;
            _handler.InitTable();
            ReloadTable();
            SetModified(true);
        }

        /// <summary>
        /// Следующее значение перечисления (по кругу) или обратное значение флага.
        /// </summary>
        public void ToggleValue()
        {
            if (!CanToggleValue)
                return;
            PropertyDescriptor p = CurrentProperty;
            ToolContainerHandler h = _handler.Handlers[_grid.CurrentCell.RowIndex];
            object value = p.GetValue(h);
            if (p.PropertyType == typeof(bool))
                value = !(bool)value;
            else
            {
                Array values = Enum.GetValues(p.PropertyType);
                // This steps to the next enum value and wraps around, so the last value goes to
                // the first. A value that is not a member gives IndexOf -1 and becomes the first
                // value.
                value = values.GetValue((Array.IndexOf(values, value) + 1) % values.Length);
            }
            SetValue(h, p, value);
        }

        public override void SendKeysToControl(string keys)
        {
            _grid.Focus();
            SendKeys.Send(keys);
        }

        private PropertyDescriptor CurrentProperty
        {
            get { return _handler == null || _grid.CurrentCell == null ? null : _props[_grid.CurrentCell.ColumnIndex]; }
        }

        private void FillRow(DataGridViewRow row, ToolContainerHandler h)
        {
            for (int i = 0; i < _props.Count; i++)
                row.Cells[i].Value = _props[i].Converter.ConvertToString(_props[i].GetValue(h));
        }

        private void Grid_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            ToolContainerHandler h = _handler.Handlers[e.RowIndex];
            PropertyDescriptor p = _props[e.ColumnIndex];
            try
            {
                SetValue(h, p, p.Converter.ConvertFromString(Convert.ToString(_grid.Rows[e.RowIndex].Cells[e.ColumnIndex].Value)));
            }
            catch (Exception)
            {
                // Text that does not convert is discarded, and the row is redrawn from the
                // handler's current values.
                FillRow(_grid.Rows[e.RowIndex], h);
            }
        }

        private void SetValue(ToolContainerHandler h, PropertyDescriptor p, object value)
        {
            p.SetValue(h, value);
            _filling = true;
            // The row is located by h.table_index, which must equal the handler's grid row.
            FillRow(_grid.Rows[h.table_index], h);
            _filling = false;
            SetModified(true);
        }

        private void SetModified(bool modified)
        {
            _modified = modified;
            if (ModifiedChanged != null)
                ModifiedChanged(this, EventArgs.Empty);
        }
    }
}
