using System;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Вид сравнения скорости привода при определении достижения заданного значения (uint8_vel_compare_kind).
    /// </summary>
    public enum ReachDriveParamKinds : byte
    {
        [Description("Текущая скорость с заданной")]
        CurVel_CmdVel = 0,
        [Description("Текущая скорость со скоростью датчика цели")]
        CurVel_TargetVel = 1,
    }
}
