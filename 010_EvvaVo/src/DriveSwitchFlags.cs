/*
 * Names six single-bit switch flags in one byte, bits 0x01 through 0x20; the top two bits are
 * unnamed.
 */
using System;

namespace EvvaVo
{
    [Flags]
    public enum DriveSwitchFlags : byte
    {
        None = 0,
        LeftLimitSwitch = 0x01,
        RightLimitSwitch = 0x02,
        ZeroSwitch = 0x04,
        LimitSensor = 0x08,
        LeftProgLimitSwitch = 0x10,
        RightProgLimitSwitch = 0x20
    }
}
