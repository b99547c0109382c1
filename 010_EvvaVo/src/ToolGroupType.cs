/*
 * Byte-sized tool group purposes with display captions. Values are explicit and Null (0) is the
 * default.
 */
namespace EvvaVo
{
    using System.ComponentModel;

    /// <summary>
    /// назначения групп инструментов
    /// </summary>
    public enum ToolGroupType : byte
    {
        [Description("Не определена")]
        Null = 0,
        [Description("Фрезерная")]
        MillingCutters = 1,   
        [Description("Сверлильная")]
        Drills =2,       
        /// <summary>
        /// The numbering skips 3 here and 6 before SpecialTools, so casting either number gives a
        /// value with no member name.
        /// </summary>
        [Description("Шлифовальная")]
        GrindingTools = 4,   
        [Description("Токарная")]
        TurningTools = 5,
        [Description("Специальная")]
        SpecialTools =7,
        [Description("Щупы")]
        ProbeTools = 8,
        [Description("Дисковая фреза")]
        Mill = 9,
        [Description("Коническая фреза")]
        BellMill = 10,
        [Description("Гравировальная")]
        Engraving = 11,
        [Description("Резьбонарезная")]
        Threading = 12,
        [Description("Канавочная")]
        Grooving = 13,
    }
}
