/*
 * Axis layouts for settings: none, three 3D variants, and 2D with horizontal or vertical axes.
 */
namespace PCNCUserScreens
{
    public enum SettingsAxisMode
    {
        None,
        Mode3D_1,
        Mode3D_2,
        Mode3D_3,
        Mode2D_HorizontalAxes,
        Mode2D_VerticalAxes
    }
}
