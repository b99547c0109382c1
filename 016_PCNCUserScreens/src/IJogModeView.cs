/*
 * Jog-mode view contract: user zero offset and a write-only coordinate system.
 */
using EvvaVo;

namespace PCNCUserScreens
{
    public interface IJogModeView
    {
        void SetUserZeroOffset();
        CoordinateSystemType CurrentCoordinateSystem { set; }
    }
}
