/*
 * Byte-sized axis choice; Y is 0 and the default, X is 1.
 */
namespace EvvaVo
{
    public enum ToolInclinationAxe : byte
    {
        Y = 0,
        X,
    }
}
