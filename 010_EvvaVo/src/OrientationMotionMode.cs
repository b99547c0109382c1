using System;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Режим программируемой ориентации инструмента (G608 ORIAXIS, G609 ORIVECT).
    /// </summary>
    public enum OrientationMotionMode : byte
    {
        [Description("Интерполяция осей (ORIAXIS)")]
        Axes = 0,
        [Description("Интерполяция вектора (ORIVECT)")]
        Vector = 1,
    }
}
