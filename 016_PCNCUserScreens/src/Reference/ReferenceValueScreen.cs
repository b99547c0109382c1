using System.Windows.Forms;
using PcNcTerminalCommon;

namespace PCNCUserScreens.Reference
{
    /// <summary>
    /// Ввод смещения оси (привязка, шаг толчка) с единицей измерения оси справа от поля ввода.
    /// </summary>
    public class ReferenceValueScreen : NumericValueScreen
    {
        private Label _unit = new Label();

        public ReferenceValueScreen()
            : base("Введите смещение:", false, 0.0, 0.0, false, false)
        {
            _unit.AutoSize = true;
            _unit.Dock = DockStyle.Left;
            _unit.Padding = new Padding(5);
            Controls.Add(_unit);
            // Пристыковывается последним, то есть справа от поля ввода.
            Controls.SetChildIndex(_unit, 0);
        }

        public double ShiftValue
        {
            get { return Value; }
            set { Value = value; }
        }

        public string Unit
        {
            get { return _unit.Text; }
            set { _unit.Text = value; }
        }
    }
}
