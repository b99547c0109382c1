/*
 * Byte-sized system variable kind; implicit values run from 0 (Unknown) to 2.
 */
namespace EvvaVo
{
    public enum SysVarKinds : byte
    {
        Unknown = 0,
        Permanent,
        Channel
    }
}
