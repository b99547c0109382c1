using System.Reflection;
using System.Windows.Forms;

namespace DravoTra
{
    public static class WinFormsUtilities
    {
        /// <summary>
        /// Включает двойную буферизацию контрола (свойство DoubleBuffered защищённое, поэтому через
        /// отражение), чтобы перерисовка таблиц не мерцала.
        /// </summary>
        public static void SetDoubleBuffered(Control control)
        {
            typeof(Control).InvokeMember("DoubleBuffered",
                BindingFlags.SetProperty | BindingFlags.Instance | BindingFlags.NonPublic,
                null, control, new object[] { true });
        }
    }
}
