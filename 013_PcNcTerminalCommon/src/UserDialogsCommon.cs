using GraphPlotter;
using System;
using System.Drawing.Imaging;
using System.Windows.Forms;
using PcNcCommClient;
using EvvaVo;
using PcNcUserManager;

namespace PcNcTerminalCommon
{
    /// <summary>
    /// Аргументы события выбора файла из диалога Файл
    /// </summary>
    public class SelectedFileEventArgs : EventArgs
    {
        /// <summary>
        /// Handlers read the chosen file from this public field.
        /// </summary>
        public FileData fileData;
    }

    /// <summary>
    /// Аргументы события редактирования имени файла
    /// </summary>
    public class EditingFileNameEventArgs : EventArgs
    {
        /// <summary>
        /// Если истина, то начинаем редактирование, иначе - заканчиваем
        /// </summary>
        public Boolean BeginEditing;
    }
}
