using System.Drawing;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{
    /// <summary>
    /// Панель хода калибровки щупа на экране измерений: показывает, идёт ли цикл измерения.
    /// OnBeginMeasurement и OnEndMeasurement вызываются из потока измерения.
    /// </summary>
    public class CalibrationProcess : BaseUserControl, IMeasurement
    {
        private Label _state = new Label();

        public CalibrationProcess()
        {
            _state.Dock = DockStyle.Fill;
            _state.TextAlign = ContentAlignment.MiddleCenter;
            _state.Text = "Калибровка не запущена";
            Controls.Add(_state);
        }

        public void OnBeginMeasurement()
        {
            SafeInvoke(() => _state.Text = "Идёт калибровка...");
        }

        public void OnEndMeasurement()
        {
            SafeInvoke(() => _state.Text = "Калибровка завершена");
        }
    }
}
