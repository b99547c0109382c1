namespace EvvaVo
{
    using System.ComponentModel;

    /// <summary>
    /// Declaration order gives Inactive 0, Normal 1 and Error 2; the type converter supplies the
    /// displayed text.
    /// </summary>
    [TypeConverter(typeof(EnumTypeConverter))]
    public enum WorkState
    {
        /// <summary>
        /// Остановлен
        /// </summary>
        [Description("Останов")]
        Inactive,

        /// <summary>
        /// Работа
        /// </summary>
        [Description("Работа")]
        Normal,

        /// <summary>
        /// Ошибка
        /// </summary>
        [Description("Ошибка")]
        Error
    }
}
