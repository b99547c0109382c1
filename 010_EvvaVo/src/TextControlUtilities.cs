/*
 * Updates WinForms control properties only when the new value differs from the current one, so
 * unchanged text, enabled state and colors are never reassigned.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EvvaVo
{
    public sealed class TextControlUtilities
    {
        public static void SetEnabled(Control control, bool enabled)
        {
            if (control.Enabled != enabled)
            {
                control.Enabled = enabled;
            }
        }

        public static void SetText(Control control, string text)
        {
            if (control.Text != text)
            {
                control.Text = text;
            }
        }

        /// <summary>
        /// Text and Enabled are compared and set independently, so either can change without the
        /// other.
        /// </summary>
        public static void SetText(Control control, string text, bool enabled)
        {
            if (control.Text != text)
            {
                control.Text = text;
            }
            if (control.Enabled != enabled)
            {
                control.Enabled = enabled;
            }
        }

        /// <summary>
        /// Colors are compared with Color equality, which also looks at how the color was named. A
        /// named color and the same ARGB value from FromArgb therefore count as different, and the
        /// color is assigned.
        /// </summary>
        public static void SetTextAndBackColor(Control control, string text, Color bkColor)
        {
            if (control.Text != text)
            {
                control.Text = text;
            }
            if (control.BackColor != bkColor)
            {
                control.BackColor = bkColor;
            }
        }

        public static void SetTextAndColors(Control control, string text, Color bkColor, Color frColor)
        {
            if (control.Text != text)
            {
                control.Text = text;
            }
            if (control.BackColor != bkColor)
            {
                control.BackColor = bkColor;
            }
            if (control.ForeColor != frColor)
            {
                control.ForeColor = frColor;
            }
        }
    }
}
