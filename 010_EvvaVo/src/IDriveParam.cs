using System;
using System.Collections.Generic;
using System.Text;

namespace EvvaVo
{
    /// <summary>
    /// Converts between text lines and the drive parameter model in both directions, reporting
    /// progress through ProcessState.
    /// </summary>
    public interface IDriveParamConvertor
    {
        event ChangeProcessState ProcessState;

        ErrorCodes Convert(List<string> lines, out DriveParameters parameters);
        /// <summary>
        /// Line reached by the last conversion, which is useful for finding where parsing stopped.
        /// </summary>
        UInt32 GetLastLineNumber();
        ErrorCodes Convert(DriveParameters parameters, out List<string> lines);
        /// <summary>
        /// Last parameter handled by the conversion.
        /// </summary>
        DriveParameter GetLastParameter();
    }

    /// <summary>
    /// Keeps both a list of lines and a model, and converts between the two.
    /// </summary>
    public interface IDriveParamEditor
    {
        event ChangeProcessState ProcessState;
        event ConvertFinished ConvertFinished;

        /// <summary>
        /// Clears the loaded content.
        /// </summary>
        void Clear();

        /// <summary>
        /// Text encoding used for reading and writing the files.
        /// </summary>
        Encoding Encoding
        {
            get;
            set;
        }

        /// <summary>
        /// Data of the currently loaded file.
        /// </summary>
        DriveParamFileData FileData { get; }

        // Загружает файл, не конвертируя его содержимое.
        ErrorCodes LoadFile(string fileName);
        // Загружает файл и конвертирует его содержимое в заданный формат (модель/информация для трансляции/тестовый формат)
        ErrorCodes LoadAndConvertFile(string fileName, DriveParametersFormat format);

        // Конвертирует текущий массив строчек в модель
        ErrorCodes ConvertToModel(DriveParametersFormat format);
        // Конвертирует текущую модель в заданный формат. По умолчанию - массив строк
        ErrorCodes ConvertCurrentDataToModel();
        // Конвертирует текущий список строк в заданный формат записывает их в файл
        ErrorCodes ConvertToLineList(string filename, DriveParametersFormat format);
        // Конвертирует текущую модель в заданный формат и записывает полученную информацию в файл
        ErrorCodes SaveModelToFile(string filename, DriveParametersFormat format);

        // Колличество строк
        int LinesCount { get; }
        // Получить строку
        string GetLineValue(int index);
        // Изменить строку
        void SetLineValue(int index, string text);
        // Добавить строку в конец
        void AddLine(string line);
        // Удалить строку
        void DeleteLine(int index);
        // Добавить строку по заданному индексу
        void InsertLine(int index_before, string line);

        /*Задейстовать отдельный трэд для транслирования текущих файлов*/
        bool UseHandleThread { get; set; }
        
    }
}
