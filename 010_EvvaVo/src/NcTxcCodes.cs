using System;

namespace EvvaVo
{
    /// <summary>
    /// Service code in the first 4 bytes of an Xdata request: the request goes to the kernel's
    /// hardware layer (the PLC M-command configuration of PlcConfigHandler). 1 is
    /// DevServiceCodes.DEV_SERVICE_OTHER_C.
    /// </summary>
    public enum NcTxcCodes : uint
    {
        NC_XCODE_HAL_SPECIFIC_CMD = 2,
    }
}
