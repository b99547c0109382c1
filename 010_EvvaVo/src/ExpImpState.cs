/*
 * Declares a handler signature for ExpImpState changes, taking a sender and an
 * ExpImpStateChangedArgs, and the four-value ExpImpState enum, which has a Description on each
 * member and EnumTypeConverter attached as its type converter.
 */
using System;

namespace EvvaVo
{
    #region Files
    public delegate void ExpImpStateChangedEvent(object sender, ExpImpStateChangedArgs args);

    [System.ComponentModel.TypeConverterAttribute(typeof(EnumTypeConverter))]
    public enum ExpImpState
    {
        [System.ComponentModel.Description("Нет данных")]
        Empty,
        [System.ComponentModel.Description("Обработка")]
        Progress,
        [System.ComponentModel.Description("Данные == ЧПУ")]
        Sync,
        [System.ComponentModel.Description("Данные != ЧПУ")]
        Edit,
    }
    #endregion
}
