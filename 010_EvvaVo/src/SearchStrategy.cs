namespace EvvaVo
{
    /// <summary>
    /// Тактика поиска в NC-файлах (ChannelSearchData_t.uint32_strategy, RunSearch).
    /// </summary>
    public enum SearchStrategy : uint
    {
        /// <summary>
        /// тактика не задана
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// поиск кадра без предыстории
        /// </summary>
        WithoutHistory = 1,
        /// <summary>
        /// поиск кадра с предысторией
        /// </summary>
        WithHistory = 2,
        /// <summary>
        /// прогон от начала программы с расчётом времени обработки
        /// </summary>
        FromBeginingWithCalculations = 3,
    }
}
