using System;

namespace EvvaVo
{
    /// <summary>
    /// PLC M-command configuration operation, the second 4 bytes of an Xdata request after
    /// NcTxcCodes.NC_XCODE_HAL_SPECIFIC_CMD.
    /// </summary>
    public enum PlcNcCfgCodes : uint
    {
        PLC_CFG_COMMAND_START_CONFIG = 1,
        PLC_CFG_COMMAND_CONFIG_PART_CHANNEL = 2,
        PLC_CFG_COMMAND_CONFIG_PART_M_COMMAND = 3,
        PLC_CFG_COMMAND_GET_CONFIG_INFO = 4,
        PLC_CFG_COMMAND_GET_CONFIG_PART_CHANNEL = 5,
        PLC_CFG_COMMAND_GET_CONFIG_PART_M_COMMAND = 6,
        PLC_CFG_COMMAND_CLEAR_CONFIG = 7,
    }
}
