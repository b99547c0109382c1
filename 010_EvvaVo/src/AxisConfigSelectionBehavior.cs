using System;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Выбор пути движения для ориентации, запрограммированной в обобщённых координатах (параметр кинематики 8).
    /// </summary>
    public enum AxisConfigSelectionBehavior : byte
    {
        [Description("Любая возможная конфигурация, кроме режима векторов")]
        AnyPossibleExceptVectMode = 0,
        [Description("Любая возможная конфигурация")]
        AnyPossible = 1,
        [Description("Только текущая конфигурация")]
        KeepCurrent = 2,
    }
}
