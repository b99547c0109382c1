using System;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Тип датчика привода (байт в описании датчика).
    /// </summary>
    public enum SensorTypes : byte
    {
        /// <summary>
        /// The values are the byte in the sensor description. The extended kinds 8 to 11 follow the
        /// order of 2 to 5 at an offset of 6.
        /// </summary>
        [Description("Нет")]
        Empty = 0,
        [Description("Логический")]
        Bool = 1,
        [Description("Позиция, вращение")]
        PosRot = 2,
        [Description("Скорость, вращение")]
        VelRot = 3,
        [Description("Позиция, линейный")]
        PosLin = 4,
        [Description("Скорость, линейный")]
        VelLin = 5,
        [Description("Целое со знаком")]
        Int = 6,
        [Description("Целое без знака")]
        UInt = 7,
        [Description("Позиция, вращение (расш.)")]
        PosRotEx = 8,
        [Description("Скорость, вращение (расш.)")]
        VelRotEx = 9,
        [Description("Позиция, линейный (расш.)")]
        PosLinEx = 10,
        [Description("Скорость, линейный (расш.)")]
        VelLinEx = 11,
    }
}
