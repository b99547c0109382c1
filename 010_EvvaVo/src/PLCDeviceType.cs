using System;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Тип ПЛК (plc_type_usage); определяет только цветовую схему и внешний вид интерфейса.
    /// </summary>
    public enum PLCDeviceType : byte
    {
        [Description("Omron")]
        Omron = 0,
        [Description("Soft ПЛК")]
        SoftPlc = 1,
    }
}
