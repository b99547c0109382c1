namespace EvvaVo
{
    /// <summary>
    /// GetInfo through GetNativeFilename take 1 to 10 in order. ClearLogs and DeleteLogs are pinned
    /// at 20 and 21, so adding members before them does not move those two.
    /// </summary>
    public enum SpecFileOp : ulong
    {
        Unknown = 0,

        /// <summary>
        /// Получить актуальную информацию по файлу спец уставок
        /// </summary>
        GetInfo,
        /// <summary>
        /// Создать файл согласно параметру в In
        /// </summary>
        Create,
        /// <summary>
        /// Закрыть файл спец уставок согласно параметру в In
        /// </summary>
        Close,

        /// <summary>
        /// Прочесть блок данных в необхолимом файле
        /// </summary>
        Read,
        /// <summary>
        /// Записать блок данных в необходимый файл
        /// </summary>
        Write,

        /// <summary>
        /// Прочесть блок данных из файла спец уставок
        /// </summary>
        ReadNative,
        /// <summary>
        /// Записать блок данных в файл спец уставок
        /// </summary>
        WriteNative,

        /// <summary>
        /// Удалить файл спец уставок с диска
        /// </summary>
        RemoveNative,
        /// <summary>
        /// Проверить наличие на диске файла спец уставок
        /// </summary>
        IsExistNative,
        /// <summary>
        /// Получить из драйвера имя файла спец уставок, создать его на диске если его нет
        /// </summary>
        GetNativeFilename,

        /// <summary>
        /// Очистить все файлы в местах логирования
        /// </summary>
        ClearLogs = 20, //0x0000000000000014,
        /// <summary>
        /// Удалить все логи
        /// </summary>
        DeleteLogs = 21, //0x0000000000000015,
    }
}
