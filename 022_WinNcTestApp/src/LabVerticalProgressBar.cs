/*
 * Subclasses ProgressBar only to OR style bit 0x04 into its create parameters, so the bit applies
 * when the native window is created.
 */
using System.Windows.Forms;

namespace WinNcTestApp
{
    public class LabVerticalProgressBar : ProgressBar
    {
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams p = base.CreateParams;
                p.Style = p.Style | 0x04;
                return p;
            }
        }
    }
}
