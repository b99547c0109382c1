using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
    /// <summary>
    /// Сведения об источнике бесперебойного питания и его состояние: таблица "параметр - значение".
    /// UpdateState может вызываться не из потока интерфейса.
    /// </summary>
    public class UPSStateControl : BaseUserControl
    {
        private DataGridView _grid = new DataGridView();
        private NcUPSInformation_t _info;
        private NcUPSStateData_t _state;

        public UPSStateControl()
        {
            _grid.Dock = DockStyle.Fill;
            _grid.ReadOnly = true;
            _grid.AllowUserToAddRows = false;
            _grid.RowHeadersVisible = false;
            _grid.ColumnHeadersVisible = false;
            _grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            _grid.Columns.Add("Name", "");
            _grid.Columns.Add("Value", "");
            Controls.Add(_grid);
        }

        public void UpdateInfo(NcUPSInformation_t info)
        {
            _info = info;
            // Info and state each replace only their own field, and every update rebuilds the
            // whole table from the latest values of both.
            SafeInvoke(Fill);
        }

        public void UpdateState(NcUPSStateData_t state)
        {
            _state = state;
            SafeInvoke(Fill);
        }

        private void Fill()
        {
            // The table is rebuilt from scratch with a fixed row order; rows are never updated in
            // place.
            _grid.Rows.Clear();
            // The raw field is checked for null, and the row shows an empty string until info has
            // been received.
            _grid.Rows.Add("Производитель", _info.company == null ? "" : _info.Company);
            _grid.Rows.Add("Модель", _info.model == null ? "" : _info.Model);
            _grid.Rows.Add("Версия", _info.version == null ? "" : _info.Version);
            _grid.Rows.Add("Входное напряжение, В", _state.fInputVoltage);
            _grid.Rows.Add("Напряжение отказа входа, В", _state.fInputFaultVoltage);
            _grid.Rows.Add("Выходное напряжение, В", _state.fOutputVoltage);
            _grid.Rows.Add("Частота сети, Гц", _state.fInputFrequency);
            _grid.Rows.Add("Напряжение батареи, В", _state.fBatteryVoltage);
            _grid.Rows.Add("Температура, °C", _state.fTemperature);
            // Output current is shown in percent, not in amperes.
            _grid.Rows.Add("Выходной ток, %", _state.nOutputCurrent);
            _grid.Rows.Add("Сбой сети", YesNo(_state.UtilityFail));
            _grid.Rows.Add("Батарея разряжена", YesNo(_state.BatteryLow));
            _grid.Rows.Add("Байпас", YesNo(_state.BBBActive));
            _grid.Rows.Add("Отказ ИБП", YesNo(_state.UPSFailed));
            _grid.Rows.Add("Режим ожидания", YesNo(_state.UPSStandby));
            _grid.Rows.Add("Идёт тест", YesNo(_state.TestInProgress));
            _grid.Rows.Add("Выключение", YesNo(_state.ShutdownActive));
            _grid.Rows.Add("Звуковой сигнал", YesNo(_state.BeeperOn));
        }

        private static string YesNo(bool value)
        {
            return value ? "да" : "нет";
        }
    }
}
