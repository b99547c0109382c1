using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
    /// <summary>
    /// Редактор одного инструмента: сверху общие параметры (ToolHandlerEdit), снизу значения и
    /// коррекции текущей режущей кромки (по строке ToolValueHandler на параметр). Кромки
    /// нумеруются с 1. Правится копия инструмента, забираемая через GetTool.
    /// </summary>
    public class ToolEditControl : BaseUserControl
    {
        public class FocusedControlChangedEventArgs : EventArgs
        {
            public Control Control;
        }

        public delegate void ToolEditChanged();
        public event ToolEditChanged eventOnToolEditChanged;
        public event ToolEditChanged eventOnToolEditDataError;
        public event EventHandler<FocusedControlChangedEventArgs> FocusedControlChanged;

        private PropertyGrid _toolGrid = new PropertyGrid();
        private DataGridView _valuesGrid = new DataGridView();
        /// <summary>
        /// A placeholder tool so that the editor has data before the first SetTool.
        /// </summary>
        private ToolHandlerEdit _toolEdit = new ToolHandlerEdit(new ToolParam_t());
        private List<ToolValueHandler> _values = new List<ToolValueHandler>();
        private int _cuttingEdgeNumber = 1;
        private bool _onlyActiveTool;
        private Control _focused;

        public ToolEditControl()
        {
            _toolGrid.Dock = DockStyle.Top;
            _toolGrid.Height = 150;
            _toolGrid.ToolbarVisible = false;
            _toolGrid.HelpVisible = false;
            _toolGrid.PropertySort = PropertySort.NoSort;
            _valuesGrid.Dock = DockStyle.Fill;
            _valuesGrid.AllowUserToAddRows = false;
            _valuesGrid.AllowUserToDeleteRows = false;
            _valuesGrid.RowHeadersVisible = false;
            _valuesGrid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            _valuesGrid.DataError += (s, e) => { if (eventOnToolEditDataError != null) eventOnToolEditDataError(); };
            Controls.Add(_valuesGrid);
            Controls.Add(_toolGrid);
            _toolEdit.eventOnToolHandlerChanged += OnChanged;
            _focused = _valuesGrid;
        }

        public bool OnlyActiveTool
        {
            get { return _onlyActiveTool; }
            // When only the active tool is edited, the general parameters are locked and just the
            // edge values stay editable.
            set { _onlyActiveTool = value; _toolGrid.Enabled = !value; }
        }

        public int CuttingEdgeNumber
        {
            get { return _cuttingEdgeNumber; }
            set { _cuttingEdgeNumber = value; }
        }

        public int CuttingEdgeCount
        {
            get { return _toolEdit._ToolParam.cutting_edge_count; }
        }

        /// <summary>
        /// Элемент, в котором сейчас работает оператор (ChangeGroup переключает между ними).
        /// </summary>
        public Control FocusedControl
        {
            get { return _focused; }
        }

        public void SetTool(ToolParam_t tool, int toolIndex, ToolTableHandler toolTableHandler)
        {
            _toolEdit.SetTool(ref tool);
            _toolEdit._tool_index = toolIndex;
            _toolEdit._toolTableHandler = toolTableHandler;
            // The remembered edge number is applied before ShowCuttingEdge, so the same edge stays
            // shown when the tool changes.
            _toolEdit.SetCuttingEdgeNumber(_cuttingEdgeNumber);
            _toolGrid.SelectedObject = _toolEdit;
            ShowCuttingEdge();
        }

        public ToolParam_t GetTool()
        {
            return _toolEdit._ToolParam;
        }

        /// <summary>
        /// Переносит значения из таблицы в кромку edgeIndex (с 0) инструмента.
        /// </summary>
        public void GetToolParamByGroup(int edgeIndex)
        {
            // _values is filled by ShowCuttingEdge in the fixed order L1, L2, L3, R, R1 (indices
            // 0..4). An empty list means no edge is shown yet, and nothing is copied.
            if (_values.Count == 0 || edgeIndex < 0 || edgeIndex >= _toolEdit._ToolParam.cutting_edge.Length)
                return;
            ToolCuttingEdge_t edge = _toolEdit._ToolParam.cutting_edge[edgeIndex];
            edge.lenght1 = _values[0].GetValue(); edge.wlenght1 = _values[0].Correction;
            edge.lenght2 = _values[1].GetValue(); edge.wlenght2 = _values[1].Correction;
            edge.lenght3 = _values[2].GetValue(); edge.wlenght3 = _values[2].Correction;
            edge.radius = _values[3].GetValue(); edge.wradius = _values[3].Correction;
            edge.radius1 = _values[4].GetValue(); edge.wradius1 = _values[4].Correction;
            // The filled edge is stored back into the tool's edge array.
            _toolEdit._ToolParam.cutting_edge[edgeIndex] = edge;
        }

        /// <summary>
        /// Делает текущей кромку number (с 1); при save значения прежней кромки сохраняются.
        /// </summary>
        public void SetCurrentCuttingEdge(int number, bool save)
        {
            // The edited values belong to the old edge, so they are saved before the number
            // changes; otherwise they would be lost. The edge index is the number minus 1.
            if (save)
                GetToolParamByGroup(_cuttingEdgeNumber - 1);
            _cuttingEdgeNumber = number;
            _toolEdit.SetCuttingEdgeNumber(number);
            _toolGrid.Refresh();
            ShowCuttingEdge();
        }

        public void AddCuttingEdge()
        {
            // At most 4 edges. The current edge is saved first, then the new edge goes into the
            // first free slot; for example with count 2 it goes to cutting_edge[2] and the count
            // becomes 3.
            if (CuttingEdgeCount >= 4)
                return;
            GetToolParamByGroup(_cuttingEdgeNumber - 1);
            int index = CuttingEdgeCount;
            _toolEdit._ToolParam.cutting_edge[index] = new ToolCuttingEdge_t();
            _toolEdit.EdgeCount = (byte)(index + 1);
        }

        /// <summary>
        /// Удаляет кромку number (с 1), следующие сдвигаются на её место.
        /// </summary>
        public void DeleteCuttingEdge(int number)
        {
            int count = CuttingEdgeCount;
            // The last remaining edge cannot be deleted.
            if (count <= 1 || number < 1 || number > count)
                return;
            ToolCuttingEdge_t[] edges = _toolEdit._ToolParam.cutting_edge;
            // Deleting edge 2 of 3: [1] = [2], [2] is cleared and the count becomes 2.
            for (int i = number - 1; i < count - 1; i++)
                edges[i] = edges[i + 1];
            edges[count - 1] = new ToolCuttingEdge_t();
            _toolEdit.EdgeCount = (byte)(count - 1);
        }

        /// <summary>
        /// Переключает ввод между общими параметрами и значениями кромки.
        /// </summary>
        public void ChangeGroup()
        {
            // Focus alternates between the two editors, starting from the values grid.
            _focused = _focused == _valuesGrid ? (Control)_toolGrid : _valuesGrid;
            _focused.Focus();
            if (FocusedControlChanged != null)
                FocusedControlChanged(this, new FocusedControlChangedEventArgs() { Control = _focused });
        }

        public override void SendKeysToControl(string keys)
        {
            _focused.Focus();
            SendKeys.Send(keys);
        }

        private void ShowCuttingEdge()
        {
            // The number is clamped to the indices 0..3; number 0 shows edge 0 and number 7 shows
            // edge 3.
            int edgeIndex = Math.Max(0, Math.Min(_cuttingEdgeNumber - 1, 3));
            ToolParam_t tool = _toolEdit._ToolParam;
            if (tool.cutting_edge == null)
                return;
            ToolCuttingEdge_t edge = tool.cutting_edge[edgeIndex];
            _values = new List<ToolValueHandler>();
            AddValue(tool, edgeIndex, "L1", "Длина 1", edge.lenght1, edge.wlenght1);
            AddValue(tool, edgeIndex, "L2", "Длина 2", edge.lenght2, edge.wlenght2);
            AddValue(tool, edgeIndex, "L3", "Длина 3", edge.lenght3, edge.wlenght3);
            AddValue(tool, edgeIndex, "R", "Радиус", edge.radius, edge.wradius);
            AddValue(tool, edgeIndex, "R1", "Радиус 1", edge.radius1, edge.wradius1);
            // A BindingList: under Mono the grid leaves a plain list's rows read-only.
            _valuesGrid.DataSource = new System.ComponentModel.BindingList<ToolValueHandler>(_values);
        }

        private void AddValue(ToolParam_t tool, int edgeIndex, string name, string rName, float value, float correction)
        {
            ToolValueHandler h = new ToolValueHandler();
            h.SetTool(ref tool, (uint)edgeIndex, name, rName, ref value, ref correction, "мм");
            h.eventOnToolValueHandlerChanged += () =>
            {
                // Any single value change copies the whole table back into the current edge before
                // listeners are notified.
                GetToolParamByGroup(_cuttingEdgeNumber - 1);
                OnChanged();
            };
            _values.Add(h);
        }

        private void OnChanged()
        {
            if (eventOnToolEditChanged != null)
                eventOnToolEditChanged();
        }
    }
}
