/*
 * Reads and writes the machine parameter block as byte ranges by address and count, with its size
 * and version queried separately.
 */
using System;

namespace EvvaVo
{
    public interface IMachParamFunctions
    {
        ErrorCodes GetMachParamDataSize(out UInt32 size, out UInt32 majVer, out UInt32 minVer);
        ErrorCodes GetMachParamData(UInt32 address, UInt32 count, ref byte[] data);
        ErrorCodes SetMachParamData(UInt32 address, UInt32 count, byte[] pdata);
        ErrorCodes GetDebugMp(ref DebugNcMachParam_t dnmp);
        ErrorCodes SetDebugMp(DebugNcMachParam_t dnmp);
    }
}
