using System.Windows.Forms;

namespace EvvaVo
{
    /// <summary>
    /// Application-wide helpers used while waiting for the kernel.
    /// </summary>
    public static class NcApplication
    {
        public static void DoEvents()
        {
            Application.DoEvents();
        }

        public static string StartupPath
        {
            get { return Application.StartupPath; }
        }
    }
}
