/*
 * Declares a 32-bit flag set where UNK means no bits set and STEP_DIR is bit 0.
 */
using System;

namespace EvvaVo
{
    #region Enums

    [Flags]
    public enum DriverIoDbgStates : uint
    {
        UNK      = 0x00000000,
        STEP_DIR = 0x00000001
    }

    #endregion
}
