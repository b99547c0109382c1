/*
 * Byte-sized value type: 0 is Unknown, 1 is SINT_64 and 2 is DOUBLE.
 */
namespace EvvaVo
{
    public enum SysVarTypes : byte
    {
        Unknown = 0,
        SINT_64,
        DOUBLE,
    }
}
