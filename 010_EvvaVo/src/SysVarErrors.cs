/*
 * Byte-sized result code: 0 means no error, 1 means an error.
 */
namespace EvvaVo
{
    public enum SysVarErrors : byte
    {
        VarNoError = 0,
        VarError
    }
}
