namespace EvvaVo
{
    /// <summary>
    /// Unknown is 0, MainLog is 1, Log is 2, Mp is 3, by declaration order.
    /// </summary>
    public enum SpecFileCreateOp : ulong
    {
        Unknown = 0,

        /// <summary>
        /// Открыть наиболее свежий файл диагностики (если файлов нет - создать новый) 
        /// и перейти в конец файла для записи
        /// </summary>
        MainLog,
        /// <summary>
        /// Создать и открыть новый файл диагностики с переходом в его конец
        /// </summary>
        Log,
        /// <summary>
        /// Заместить ручные уставки текущими уставками
        /// </summary>
        Mp,
    }
}
