using System;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Пара осей станка, вдоль которых направлены оси вращения R1 и R2 в базовом положении (параметр кинематики 0).
    /// </summary>
    public enum OrthogonalHeadAxisArrangement : byte
    {
        [Description("R1 вдоль Z, R2 вдоль Y")]
        ZY = 0,
        [Description("R1 вдоль Z, R2 вдоль X")]
        ZX = 1,
        [Description("R1 вдоль Y, R2 вдоль X")]
        YX = 2,
        [Description("R1 вдоль Y, R2 вдоль Z")]
        YZ = 3,
        [Description("R1 вдоль X, R2 вдоль Y")]
        XY = 4,
        [Description("R1 вдоль X, R2 вдоль Z")]
        XZ = 5,
    }
}
