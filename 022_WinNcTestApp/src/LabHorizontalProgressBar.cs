/*
 * A ProgressBar subclass that adds nothing and keeps the default orientation.
 */
using System.Windows.Forms;

namespace WinNcTestApp
{
    public class LabHorizontalProgressBar : ProgressBar
    {
    }
}
