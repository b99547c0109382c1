/*
 * Byte-backed spindle direction codes with explicit values 0, 1 and 2; Off is the default.
 */
namespace EvvaVo
{
    public enum SpindelMotionDirection : byte
    {
        Off = 0,
        CW = 1,
        CCW = 2,
    }
}
