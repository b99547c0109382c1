/*
 * Byte-sized system variable command: 0 is Unknown, 1 is Read and 2 is Write.
 */
namespace EvvaVo
{
    public enum SysVarCommands : byte
    {
        Unknown = 0,
        Read,
        Write
    }
}
