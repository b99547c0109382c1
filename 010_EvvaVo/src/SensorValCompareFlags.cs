using System;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Флаги сравнения значения датчика x с порогами min/max (по биту на вид сравнения).
    /// </summary>
    [Flags]
    public enum SensorValCompareFlags : byte
    {
        [Description("Нет")]
        Empty = 0,
        [Description("x == 0")]
        EQ0 = 0x01,
        [Description("x != 0")]
        NE0 = 0x02,
        [Description("x < min")]
        L_MIN = 0x04,
        [Description("x >= min")]
        RE_MIN = 0x08,
        [Description("x > max")]
        R_MAX = 0x10,
        [Description("x <= max")]
        LE_MAX = 0x20,
        [Description("x в [min,max]")]
        RANGE = 0x40,
        [Description("x вне [min,max]")]
        RANGE_INV = 0x80,
    }
}
