using System.Windows.Forms;

namespace WinNcTestApp
{
    /// <summary>
    /// Задний фон панели-обёртки
    /// </summary>
    public class LabPanelTail : LabTailControl<LabImageTextControl>
    {
        #region Construction

        /// <summary>
        /// Конструктор
        /// </summary>
        public LabPanelTail()
        {
            // Each key gets a border and forwards its MouseDown to ClientMouseDown with the key
            // itself as sender, so the handler can tell which key was pressed.
            SetControlsCount(4, 2);
            // Общие опции
            for (int i = 0; i < _controls.Count; i++)
            {
                _controls[i].BorderStyle = BorderStyle.FixedSingle;
                // Добавляем обработчик нажатия на картинку
                _controls[i].MouseDown += delegate(object seander, MouseEventArgs e) { ClientMouseDown(seander, e); };
            }
        }
        #endregion




    }
}
