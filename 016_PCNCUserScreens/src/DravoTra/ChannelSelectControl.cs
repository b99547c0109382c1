using System;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
    /// <summary>
    /// Список каналов ЧПУ (номер, режим, состояние, виртуальный режим) для выбора активного канала
    /// терминала. Виртуальный режим канала - его машинный параметр; переключение записывает
    /// машинные параметры в ядро.
    /// </summary>
    public class ChannelSelectControl : BaseUserControl
    {
        public event OnChangeScreenPanel ChangeScreenPanel;

        private DataGridView _grid = new DataGridView();

        public ChannelSelectControl()
        {
            _grid.Dock = DockStyle.Fill;
            _grid.ReadOnly = true;
            _grid.AllowUserToAddRows = false;
            _grid.AllowUserToDeleteRows = false;
            _grid.MultiSelect = false;
            _grid.RowHeadersVisible = false;
            _grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            _grid.Columns.Add("Number", "Канал");
            _grid.Columns.Add("Mode", "Режим");
            _grid.Columns.Add("State", "Состояние");
            _grid.Columns.Add("Virt", "Вирт. режим");
            _grid.Columns.Add("Active", "Активный");
            // Listeners are notified on every selection change because ChannelVirtMode depends on
            // the selected row.
            _grid.SelectionChanged += (s, e) => OnChangeScreenPanel();
            _grid.CellDoubleClick += (s, e) => DoSelectChannel();
            Controls.Add(_grid);
        }

        /// <summary>
        /// Виртуальный режим выбранного канала или null, если машинные параметры не прочитаны.
        /// </summary>
        public bool? ChannelVirtMode
        {
            get
            {
                ChannelMachParamHolder mp = SelectedMachParams;
                return mp == null ? (bool?)null : mp.IsVirtualMode;
            }
        }

        public void UpdateChannelsInfo()
        {
            // The row index is saved before the grid is cleared so that a refresh keeps the
            // operator's selection; -1 means there was no current row.
            int row = _grid.CurrentRow == null ? -1 : _grid.CurrentRow.Index;
            _grid.Rows.Clear();
            if (_Server == null || _Server.ChanList == null)
                return;
            for (int i = 0; i < _Server.ChanList.GetCount(); i++)
            {
                AbstractChannel ch = _Server.ChanList.GetAt(i);
                bool? virt = MachParams(ch);
                int r = _grid.Rows.Add(ch.Number, ch.Mode, ch.State, virt == null ? "" : (virt.Value ? "ВКЛ" : "ВЫКЛ"),
                    ch == _ScreenManager.ActiveChannel ? "*" : "");
                _grid.Rows[r].Tag = ch;
                // The active channel's row becomes current only when no row was selected before
                // the refresh.
                if (row < 0 && ch == _ScreenManager.ActiveChannel)
                    row = r;
            }
            // The saved index is checked against the new row count because the channel list may
            // have shrunk since the last refresh.
            if (row >= 0 && row < _grid.Rows.Count)
                _grid.CurrentCell = _grid.Rows[row].Cells[0];
            OnChangeScreenPanel();
        }

        public void SelectPrevious()
        {
            if (_grid.CurrentRow != null && _grid.CurrentRow.Index > 0)
                _grid.CurrentCell = _grid.Rows[_grid.CurrentRow.Index - 1].Cells[0];
        }

        public void SelectNext()
        {
            if (_grid.CurrentRow != null && _grid.CurrentRow.Index < _grid.Rows.Count - 1)
                _grid.CurrentCell = _grid.Rows[_grid.CurrentRow.Index + 1].Cells[0];
        }

        /// <summary>
        /// Делает выбранный канал активным каналом терминала.
        /// </summary>
        public void DoSelectChannel()
        {
            if (_grid.CurrentRow == null || _grid.CurrentRow.Tag == null)
                return;
            _ScreenManager.ActiveChannel = (AbstractChannel)_grid.CurrentRow.Tag;
            UpdateChannelsInfo();
        }

        public void ToggleChannelVirtMode()
        {
            ChannelMachParamHolder mp = SelectedMachParams;
            if (mp == null)
                return;
            // The flag is inverted in memory first. If ApplyChanges fails it is inverted back, so
            // the holder again matches what the kernel has.
            mp.IsVirtualMode = !mp.IsVirtualMode;
            if (_Server.MachParams.ApplyChanges() != ErrorCodes.NoError)
            {
                mp.IsVirtualMode = !mp.IsVirtualMode;
                PCNCMessageBox.Show("Не удалось записать машинные параметры в ЧПУ");
            }
            UpdateChannelsInfo();
        }

        private ChannelMachParamHolder SelectedMachParams
        {
            get
            {
                AbstractChannel ch = _grid.CurrentRow == null ? null : _grid.CurrentRow.Tag as AbstractChannel;
                if (ch == null || _Server == null || _Server.MachParams == null || !_Server.MachParams.AreDataValid)
                    return null;
                // Channel numbers start at 1 while the parameter list starts at 0, so channel 1
                // maps to Channels[0]. A number outside the list gives null.
                int index = ch.Number - 1;
                var channels = _Server.MachParams.DataHolder.Channels;
                return index >= 0 && index < channels.Count ? channels[index] : null;
            }
        }

        private bool? MachParams(AbstractChannel ch)
        {
            // When the machine parameters are missing or invalid, the "Вирт. режим" cell stays
            // empty.
            if (_Server.MachParams == null || !_Server.MachParams.AreDataValid)
                return null;
            var channels = _Server.MachParams.DataHolder.Channels;
            return ch.Number >= 1 && ch.Number <= channels.Count ? channels[ch.Number - 1].IsVirtualMode : (bool?)null;
        }

        private void OnChangeScreenPanel()
        {
            if (ChangeScreenPanel != null)
                ChangeScreenPanel(this, EventArgs.Empty);
        }
    }
}
