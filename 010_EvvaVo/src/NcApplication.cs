using System.Windows.Forms;

namespace EvvaVo
{
    /// <summary>
    /// Приложение, в котором работает клиент ЧПУ: обработка очереди сообщений и каталог запуска.
    /// </summary>
    public static class NcApplication
    {
        /// <summary>
        /// Обработать сообщения, ожидающие в очереди.
        /// </summary>
        public static void DoEvents()
        {
            Application.DoEvents();
        }

        /// <summary>
        /// Каталог исполняемого файла приложения.
        /// </summary>
        public static string StartupPath
        {
            get { return Application.StartupPath; }
        }
    }
}
