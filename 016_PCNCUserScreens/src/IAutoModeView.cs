/*
 * Contract for auto-mode views: setup with a server and parent screen, view refresh, user zero
 * offset and a write-only coordinate system.
 */
using EvvaVo;

namespace PCNCUserScreens
{
    public interface IAutoModeView
    {
        ErrorCodes InitControl(AbstractServer server, bool activate, AutoModeScreen parentScreen);
        void UpdateView();
        void SetUserZeroOffset();
        CoordinateSystemType CurrentCoordinateSystem { set; }
    }
}
