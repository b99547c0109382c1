using System;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
    /// <summary>
    /// Таблица инструментов и контейнеров: слева все инструменты, справа сверху контейнеры,
    /// снизу позиции выбранного контейнера с занимающими их инструментами. Правки идут в
    /// ToolTableHandler и уходят в ЧПУ по ApplyToolTable. TAB переключает активную таблицу.
    /// </summary>
    public class ToolsControl : BaseUserControl
    {
        public enum ToolsControlView
        {
            Tools,
            Containers,
            ContToolTable
        }

        public delegate void ShowErrorMessageHandler(string msg);

        public event EventHandler SelectedToolChanged;
        public event EventHandler SelectedContChanged;
        public event EventHandler SelectedContToolChanged;
        public event EventHandler ModifiedChanged;
        public event EventHandler SelectedDataGridViewChanged;
        public event ShowErrorMessageHandler ShowErrorMessage;

        private DataGridView _toolsGrid = NewGrid("№", "Номер", "Имя", "Группа", "Контейнер", "Позиция");
        private DataGridView _contGrid = NewGrid("Контейнер", "Ёмкость");
        private DataGridView _contToolsGrid = NewGrid("Позиция", "Инструмент");
        private DataGridView[] _grids;
        private ToolTableHandler _handler;
        private bool _modified;
        private bool _filling;
        private ToolParam_t? _copied;
        private ToolsControlView _view = ToolsControlView.Tools;

        public ToolsControl()
        {
            Panel right = new Panel();
            right.Dock = DockStyle.Right;
            right.Width = 260;
            _contToolsGrid.Dock = DockStyle.Fill;
            _contGrid.Dock = DockStyle.Top;
            _contGrid.Height = 130;
            // Controls dock in reverse order of adding, so the Top grid is placed first and the
            // Fill grid takes the remaining space. The same holds for the tools grid and the right
            // panel below.
            right.Controls.Add(_contToolsGrid);
            right.Controls.Add(_contGrid);
            _toolsGrid.Dock = DockStyle.Fill;
            Controls.Add(_toolsGrid);
            Controls.Add(right);
            // The array order must match ToolsControlView (Tools=0, Containers=1,
            // ContToolTable=2), because a view is cast to an index into _grids and back.
            _grids = new DataGridView[] { _toolsGrid, _contGrid, _contToolsGrid };
            _toolsGrid.SelectionChanged += (s, e) => Raise(SelectedToolChanged);
            // While FillContainers rebuilds rows, selection events are ignored. The positions
            // table is refilled once at the end instead of once per added row.
            _contGrid.SelectionChanged += (s, e) => { if (!_filling) { FillContTools(); Raise(SelectedContChanged); } };
            _contToolsGrid.SelectionChanged += (s, e) => Raise(SelectedContToolChanged);
            for (int i = 0; i < _grids.Length; i++)
            {
                // Copied into a local so each handler captures its own view, not the shared loop
                // variable.
                ToolsControlView view = (ToolsControlView)i;
                _grids[i].Enter += (s, e) => SetView(view);
            }
        }

        private static DataGridView NewGrid(params string[] columns)
        {
            DataGridView grid = new DataGridView();
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.MultiSelect = false;
            grid.RowHeadersVisible = false;
            grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            foreach (string c in columns)
                grid.Columns.Add(c, c);
            return grid;
        }

        public ToolTableHandler ToolTableHandler
        {
            get { return _handler; }
            set { _handler = value; }
        }

        public bool IsModified
        {
            get { return _modified; }
        }

        public ToolsControlView SelectedViewType
        {
            get { return _view; }
        }

        /// <summary>
        /// Инструмент выбранной строки таблицы инструментов.
        /// </summary>
        public ToolHandler SelectedTool
        {
            // The row index equals the tool index, since FillTools adds one row per tool in table
            // order.
            get { return _handler == null || _toolsGrid.CurrentRow == null ? null : _handler.GetToolHandler(_toolsGrid.CurrentRow.Index); }
        }

        public int SelectedContainerIndex
        {
            // Tag holds the index in the container array, not the row index, because Null
            // containers get no row.
            get { return _contGrid.CurrentRow == null ? -1 : (int)_contGrid.CurrentRow.Tag; }
        }

        public bool IsToolInContSelected
        {
            get
            {
                // In the positions view this is true when the selected position is occupied.
                // Otherwise it is true when the selected tool has any container.
                if (_view == ToolsControlView.ContToolTable)
                    return ContToolIndex >= 0;
                ToolHandler tool = SelectedTool;
                return tool != null && _handler._ToolTable.Tools[tool.tool_index].tool_container.type != ToolContainerType.Null;
            }
        }

        public bool CanMoveToolToContainer
        {
            get { return SelectedTool != null && !IsToolInContSelected && SelectedContainerIndex >= 0; }
        }

        public bool CanGoToToolInTable
        {
            get { return ContToolIndex >= 0; }
        }

        public bool CanCopy
        {
            get { return SelectedTool != null; }
        }

        public bool CanPaste
        {
            get { return _copied.HasValue && SelectedTool != null; }
        }

        public bool CanMoveUp
        {
            get { DataGridView g = _grids[(int)_view]; return g.CurrentRow != null && g.CurrentRow.Index > 0; }
        }

        public bool CanMoveDown
        {
            get { DataGridView g = _grids[(int)_view]; return g.CurrentRow != null && g.CurrentRow.Index < g.Rows.Count - 1; }
        }

        public bool CanShiftUp
        {
            get { return CanShift(-1); }
        }

        public bool CanShiftDown
        {
            get { return CanShift(1); }
        }

        /// <summary>
        /// Перечитывает таблицы из ToolTableHandler; правки считаются применёнными.
        /// </summary>
        public void ReloadToolTable()
        {
            FillTools();
            FillContainers();
            SetModified(false);
        }

        public void ApplyToolTable()
        {
            if (_handler == null || _Server == null)
                return;
            _Server.ToolTable.SetToolTable(_handler.GetToolTable());
            if (_Server.ToolTable.SendToKernel() != ErrorCodes.NoError && ShowErrorMessage != null)
                ShowErrorMessage("Не удалось отправить таблицу инструментов в станок");
            SetModified(false);
        }

        public void EraseSelectedTool()
        {
            ToolHandler tool = SelectedTool;
            if (tool == null)
                return;
            // The entry is reset to the entry with the same index from a freshly built default
            // table.
            ToolParam_t empty = ToolTableData.CreateDefaultToolTable().Tools[tool.tool_index];
            _handler._ToolTable.Tools[tool.tool_index] = empty;
            Changed();
        }

        public void ClearContainer()
        {
            int cont = SelectedContainerIndex;
            if (cont < 0)
                return;
            ToolContainerDef_t def = _handler._Containers.Containers[cont].cont_def;
            // Every tool whose container equals the selected one is detached, including tools that
            // span several positions.
            for (int i = 0; i < _handler._ToolTable.Tools.Length; i++)
                if (_handler._ToolTable.Tools[i].tool_container.IsEqualTo(def))
                    _handler._ToolTable.Tools[i].tool_container.Reset();
            Changed();
        }

        public void MoveSelectedToolToFree()
        {
            // In the positions view, the tool occupying the selected position is used. Otherwise
            // the selected row of the tools table is used.
            int index = _view == ToolsControlView.ContToolTable ? ContToolIndex : (SelectedTool == null ? -1 : SelectedTool.tool_index);
            if (index < 0)
                return;
            _handler._ToolTable.Tools[index].tool_container.Reset();
            Changed();
        }

        /// <summary>
        /// Ставит выбранный инструмент в выбранный контейнер: на выбранную позицию, а из таблицы
        /// инструментов - на первую свободную.
        /// </summary>
        public void MoveSelectedToolToContainer()
        {
            ToolHandler tool = SelectedTool;
            int cont = SelectedContainerIndex;
            if (tool == null || cont < 0)
                return;
            ToolContainerObject_t c = _handler._Containers.Containers[cont];
            int pos = -1;
            // A position picked in the positions table is taken as is, even if it is occupied. A
            // conflict is caught by the check below.
            if (_view == ToolsControlView.ContToolTable && _contToolsGrid.CurrentRow != null)
                pos = _contToolsGrid.CurrentRow.Index;
            else
                for (int p = 0; p < c.capacity && pos < 0; p++)
                    if (ToolAt(c.cont_def, p) < 0)
                        pos = p;
            // Kept so the edit can be rolled back if the check fails.
            ToolParam_t old = _handler._ToolTable.Tools[tool.tool_index];
            _handler._ToolTable.Tools[tool.tool_index].tool_container = c.cont_def;
            // A -1 position is stored as 0 only until the check below rejects it.
            _handler._ToolTable.Tools[tool.tool_index].tool_cont_index = (ushort)Math.Max(pos, 0);
            string bad = "";
            ToolTable_t check = _handler._ToolTable;
            // The check runs on its own copy of the Tools array. Only its result is used, so
            // corrections it makes never reach the table being edited.
            check.Tools = (ToolParam_t[])check.Tools.Clone();
            if (pos < 0 || !ToolTableHandler.CheckAndFixTable(ref check, ref bad))
            {
                _handler._ToolTable.Tools[tool.tool_index] = old;
                if (ShowErrorMessage != null)
                    ShowErrorMessage("Позиция в контейнере занята");
                return;
            }
            Changed();
        }

        public void GoToToolInTable()
        {
            int index = ContToolIndex;
            if (index < 0)
                return;
            // The tool index doubles as the row index in the tools grid.
            _toolsGrid.CurrentCell = _toolsGrid.Rows[index].Cells[0];
            _toolsGrid.Focus();
        }

        public void CopyTool()
        {
            if (SelectedTool != null)
                _copied = _handler._ToolTable.Tools[SelectedTool.tool_index];
        }

        /// <summary>
        /// Копирует параметры запомненного инструмента в выбранный; место в контейнере не меняется.
        /// </summary>
        public void PasteTool()
        {
            if (!CanPaste)
                return;
            int index = SelectedTool.tool_index;
            ToolParam_t tool = _copied.Value;
            // Copying the struct copies array references, so the name and cutting edges are
            // cloned. Without this, later edits of the target would change the copied tool.
            tool.tool_name = (byte[])tool.tool_name.Clone();
            tool.cutting_edge = (ToolCuttingEdge_t[])tool.cutting_edge.Clone();
            // The target keeps its own container and position.
            tool.tool_container = _handler._ToolTable.Tools[index].tool_container;
            tool.tool_cont_index = _handler._ToolTable.Tools[index].tool_cont_index;
            _handler._ToolTable.Tools[index] = tool;
            Changed();
        }

        /// <summary>
        /// Сдвигает инструмент выбранной позиции контейнера на одну позицию вверх или вниз.
        /// </summary>
        public void ShiftTool(bool up)
        {
            if (!CanShift(up ? -1 : 1))
                return;
            int index = ContToolIndex;
            int row = _contToolsGrid.CurrentRow.Index;
            // The row index equals the position number, because FillContTools adds one row per
            // position from 0. CanShift has already checked that the target position is free.
            _handler._ToolTable.Tools[index].tool_cont_index = (ushort)(row + (up ? -1 : 1));
            Changed();
            // Changed refilled the grid, so the selection is set again to follow the moved tool.
            _contToolsGrid.CurrentCell = _contToolsGrid.Rows[row + (up ? -1 : 1)].Cells[0];
        }

        /// <summary>
        /// Делает активной таблицу grid (или следующую, если null).
        /// </summary>
        public void ChangeActiveTable(DataGridView grid)
        {
            // With null the views cycle Tools → Containers → ContToolTable → Tools.
            int next = grid == null ? ((int)_view + 1) % _grids.Length : Array.IndexOf(_grids, grid);
            _grids[next].Focus();
            SetView((ToolsControlView)next);
        }

        public override void SendKeysToControl(string keys)
        {
            // The active grid is focused first so that the sent keys reach it.
            _grids[(int)_view].Focus();
            SendKeys.Send(keys);
        }

        private bool CanShift(int delta)
        {
            int index = ContToolIndex;
            if (_view != ToolsControlView.ContToolTable || index < 0)
                return false;
            int row = _contToolsGrid.CurrentRow.Index + delta;
            // The target row must exist and have no Tag. A tool spanning several positions tags
            // every row it covers, so it cannot shift into its own neighbouring rows.
            return row >= 0 && row < _contToolsGrid.Rows.Count && _contToolsGrid.Rows[row].Tag == null;
        }

        private int ContToolIndex
        {
            get { return _contToolsGrid.CurrentRow == null || _contToolsGrid.CurrentRow.Tag == null ? -1 : (int)_contToolsGrid.CurrentRow.Tag; }
        }

        /// <summary>
        /// Инструмент, занимающий позицию pos контейнера, или -1.
        /// </summary>
        private int ToolAt(ToolContainerDef_t def, int pos)
        {
            for (int i = 0; i < _handler._ToolTable.Tools.Length; i++)
            {
                ToolParam_t t = _handler._ToolTable.Tools[i];
                // A tool covers tool_pos_count positions centred on tool_cont_index. With a count
                // of 3, half is 1 and the tool covers index-1..index+1. With a count of 0, 1 or 2,
                // half is 0 and it covers only its own position.
                int half = (Math.Max((int)t.tool_pos_count, 1) - 1) / 2;
                // The first matching tool in table order wins.
                if (t.tool_container.IsEqualTo(def) && pos >= t.tool_cont_index - half && pos <= t.tool_cont_index + half)
                    return i;
            }
            return -1;
        }

        private static string ContainerName(ToolContainerDef_t def)
        {
            if (def.type == ToolContainerType.Null)
                return "";
            return new EnumTypeConverter(typeof(ToolContainerType)).ConvertToString(def.type) + " " + def.number;
        }

        private void FillTools()
        {
            // The current row is remembered and restored after the refill, if that row still
            // exists.
            int row = _toolsGrid.CurrentRow == null ? 0 : _toolsGrid.CurrentRow.Index;
            _toolsGrid.Rows.Clear();
            if (_handler == null)
                return;
            for (int i = 0; i < _handler._ToolTable.Tools.Length; i++)
            {
                ToolParam_t t = _handler._ToolTable.Tools[i];
                bool inCont = t.tool_container.type != ToolContainerType.Null;
                _toolsGrid.Rows.Add(i, t.tool_number, t.ToolName, new EnumTypeConverter(typeof(ToolGroupType)).ConvertToString(t.tool_group),
                    ContainerName(t.tool_container), inCont ? (object)t.tool_cont_index : "");
            }
            if (row < _toolsGrid.Rows.Count)
                _toolsGrid.CurrentCell = _toolsGrid.Rows[row].Cells[0];
        }

        private void FillContainers()
        {
            int row = _contGrid.CurrentRow == null ? 0 : _contGrid.CurrentRow.Index;
            _filling = true;
            _contGrid.Rows.Clear();
            if (_handler != null && _handler._Containers.Containers != null)
            {
                for (int i = 0; i < _handler._Containers.Containers.Length; i++)
                {
                    ToolContainerObject_t c = _handler._Containers.Containers[i];
                    if (c.cont_def.type == ToolContainerType.Null)
                        continue;
                    int r = _contGrid.Rows.Add(ContainerName(c.cont_def), c.capacity);
                    _contGrid.Rows[r].Tag = i;
                }
            }
            if (row < _contGrid.Rows.Count)
                _contGrid.CurrentCell = _contGrid.Rows[row].Cells[0];
            _filling = false;
            // The positions table is filled once, after the container selection is restored.
            FillContTools();
        }

        private void FillContTools()
        {
            int row = _contToolsGrid.CurrentRow == null ? 0 : _contToolsGrid.CurrentRow.Index;
            _contToolsGrid.Rows.Clear();
            int cont = SelectedContainerIndex;
            if (cont < 0)
                return;
            ToolContainerObject_t c = _handler._Containers.Containers[cont];
            for (int p = 0; p < c.capacity; p++)
            {
                int tool = ToolAt(c.cont_def, p);
                int r = _contToolsGrid.Rows.Add(p, tool < 0 ? "" : tool + " " + _handler._ToolTable.Tools[tool].ToolName);
                if (tool >= 0)
                    _contToolsGrid.Rows[r].Tag = tool;
            }
            if (row < _contToolsGrid.Rows.Count)
                _contToolsGrid.CurrentCell = _contToolsGrid.Rows[row].Cells[0];
        }

        private void Changed()
        {
            // Edits here never change containers, so only the tools and positions tables are
            // refilled.
            FillTools();
            FillContTools();
            SetModified(true);
        }

        private void SetModified(bool modified)
        {
            _modified = modified;
            Raise(ModifiedChanged);
        }

        private void SetView(ToolsControlView view)
        {
            // The event is raised only when the view actually changes.
            if (_view == view)
                return;
            _view = view;
            Raise(SelectedDataGridViewChanged);
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
