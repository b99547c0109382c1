using System;

namespace EvvaVo
{
    /// <summary>
    /// Флаги состояния оси (DiagDataAxisPoint_t.axStateFlags), по биту на флаг.
    /// </summary>
    [Flags]
    public enum AxStateFlags : byte
    {
        IsVel = 0x1,
        OutJogCmd = 0x2,
        ZeroShiftInProgress = 0x4,
        ActInProgress = 0x8,
        DeactInProgress = 0x10,
        JogCmd = 0x20,
        Stopped = 0x40,
        CanManMov = 0x80
    }
}
