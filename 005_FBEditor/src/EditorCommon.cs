using System;
using EvvaVo;

namespace FBEditor
{
    /// <summary>
    /// Общие данные редактора: имя, расширения и фильтры файлов (проект *.fbv, библиотека *.fbl,
    /// оба в формате XML), значения перечислений по описанию
    /// </summary>
    public static class EditorCommon
    {
        public const string NameOfFbViewer = "FBEditor";
        public const string DefaultExt = "fbv";
        public const string ProjectFilesFilter = "Проекты ПЛК (*.fbv)|*.fbv";
        public const string LibraryFilesFilter = "Пользовательские библиотеки (*.fbl)|*.fbl";
        public const string XML_FilesFilter = "Файлы XML (*.xml)|*.xml";
        public const string OpenFilter = "Документы ПЛК (*.fbv;*.fbl;*.xml)|*.fbv;*.fbl;*.xml|" + ProjectFilesFilter + "|" + LibraryFilesFilter + "|" + XML_FilesFilter + "|Все файлы (*.*)|*.*";

        /// <summary>
        /// Значение перечисления по его описанию (EnumUtilities.GetDescription); не найдено - значение по умолчанию
        /// </summary>
        public static T GetEnumValueFromDescription<T>(string description)
        {
            foreach (T value in Enum.GetValues(typeof(T)))
            {
                if (EnumUtilities.GetDescription(value as Enum).Equals(description))
                    return value;
            }
            return default(T);
        }
    }
}
