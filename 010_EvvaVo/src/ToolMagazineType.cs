namespace EvvaVo
{
    using System.ComponentModel;

    /// <summary>
    /// типы магазинов
    /// </summary>
    public enum ToolMagazineType : byte
    {	[Description("Револьв. гол.")]
        TurnRevolver   = 0, /* мек. обработка смены - смена револьверной головки */
        /// <summary>
        /// Values are the byte stored in ToolContainerObject_t.mag_type; MillManipul is 2.
        /// </summary>
        [Description("Дисковый")]
        MillDisk       = 1, /* мек. обработка смены - смена на диске */
        [Description("Манипулятор")]
        MillManipul    = 2, /* мек. обработка смены - смена через манипулятор */
    }
}
