using System.Windows.Forms;

namespace DravoTra
{
    /// <summary>
    /// Столбец номеров строк таблицы программы (текстовые ячейки, номера пишет владелец таблицы).
    /// </summary>
    public class DataGridViewNumbersColumn : DataGridViewTextBoxColumn
    {
    }
}
