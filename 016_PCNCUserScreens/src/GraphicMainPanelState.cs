/*
 * Lists the states of the graphic main panel, from the default panel through view changes to axis
 * setting.
 */
namespace PCNCUserScreens
{
    public enum GraphicMainPanelState
    {
        DefaultPanel,
        GraphParameters,
        Trajectory,
        ChangeChannel,
        ChangeViewStandart,
        ChangeViewAdditional,
        Scale,
        Moving,
        Rotate,
        SetAxis
    }
}
