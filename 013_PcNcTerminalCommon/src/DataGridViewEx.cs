/*
 * Adds Home and End handling to a full-row-selection grid by intercepting the keys in
 * ProcessCmdKey before the grid's own processing.
 */
using System;
using System.Windows.Forms;

namespace PcNcTerminalCommon
{
    //Класс Data Grid View (Таблица) кнопки HOME и END (работают только при фокусе на ней). Метод – ПроцессСомКи.
    public class DataGridViewEx : DataGridView
    {
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // The keys are handled only with FullRowSelect, at least one row and a current row.
            // Otherwise they go to the base grid.
            if (SelectionMode == DataGridViewSelectionMode.FullRowSelect && Rows.Count > 0 && CurrentRow != null)
            {
                if (keyData == Keys.Home)
                {
                    CurrentCell = Rows[0].Cells[0];
                    return true;
                }
                if (keyData == Keys.End)
                {
                    CurrentCell = Rows[Rows.Count - 1].Cells[0];
                    return true;
                }
                // Selects the first cell of each row from the current row up to row 0, and
                // Shift+End from it down to the last row. For example, with 5 rows and current row
                // 2, Shift+End selects rows 2, 3 and 4. The current cell does not move.
                if (keyData == (Keys.Home | Keys.Shift))
                {
                    for (int row = CurrentRow.Index; row >= 0; row--)
                    {
                        base.Rows[row].Cells[0].Selected = true;
                    }
                    return true;
                }
                if (keyData == (Keys.End | Keys.Shift))
                {
                    for (int row = CurrentRow.Index; row <= base.Rows.Count - 1; row++)
                    {
                        base.Rows[row].Cells[0].Selected = true;
                    }
                    return true;
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
