using System.Windows.Forms;
using FBComponents;

namespace FBViewer
{
    /// <summary>
    /// Класс определения типов файлов
    /// </summary>
    public enum FileType
    {
        /// <summary>
        /// Проект/библиотека в формате VPL или VPL_SM
        /// </summary>
        Project_FBV_FBL,

        /// <summary>
        /// формат XML
        /// </summary>
        XML,

        /// <summary>
        /// формат JPEG
        /// </summary>
        JPG,
    }
}
