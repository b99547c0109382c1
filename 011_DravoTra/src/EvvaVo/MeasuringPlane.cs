/*
 * Names measuring planes with fixed values; Unknown is 0, so an unset MeasuringPlane field reads
 * as Unknown.
 */
namespace EvvaVo
{
    public enum MeasuringPlane
    {
        Unknown = 0,
        XY = 1,
        ZX = 2,
        YZ = 3,
    }
}
