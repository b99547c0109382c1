using System;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Тип задания углов ориентации инструмента (G605 ORIEULER, G606 ORIRPY).
    /// </summary>
    public enum OrientationAnglesType : byte
    {
        [Description("Углы Эйлера (ORIEULER)")]
        Euler = 0,
        [Description("Углы RPY (ORIRPY)")]
        RPY = 1,
    }
}
