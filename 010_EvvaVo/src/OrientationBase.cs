using System;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Система координат для задания ориентации (G614 ORIWKS, G615 ORIMKS).
    /// </summary>
    public enum OrientationBase : byte
    {
        [Description("Система координат детали (ORIWKS)")]
        Workpiece = 0,
        [Description("Система координат станка (ORIMKS)")]
        Machine = 1,
    }
}
