/*
 * Text box that cancels any keystroke TerminalUtilities.IsAllowedNextCharForNumericString rejects
 * for the current text, and turns an accepted comma into a period.
 */
using System.Windows.Forms;

namespace PcNcTerminalCommon
{
    /// <summary>
    /// Позволяет ввести строку, содержащую только число
    /// </summary>
    public class NumericTextBox : TextBox
    {
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (TerminalUtilities.IsAllowedNextCharForNumericString(e.KeyChar, this.Text))
            {
                if (e.KeyChar == ',')
                    e.KeyChar = '.';
                base.OnKeyPress(e);
                return;
            }
            e.Handled = true;
        }
    }
}
