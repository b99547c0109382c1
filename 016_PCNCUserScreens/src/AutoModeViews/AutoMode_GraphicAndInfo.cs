using EvvaVo;
using GraphPlotter;

namespace PCNCUserScreens.AutoModeViews
{
    /// <summary>
    /// Вид "графика и информация" автоматического режима: GraphicAndInfo с настройками графики
    /// экрана автоматического режима.
    /// </summary>
    public class AutoMode_GraphicAndInfo : GraphicAndInfo, IAutoModeView
    {
        private AutoModeScreen _ParentScreen;

        /// <summary>
        /// These default plotter settings are replaced in InitControl by the parent screen's
        /// settings.
        /// </summary>
        public AutoMode_GraphicAndInfo() : base(new PlotterSettings())
        {
        }

        public ErrorCodes InitControl(AbstractServer server, bool activate, AutoModeScreen parentScreen)
        {
            // The parent screen must be set here before UpdateView is called, because UpdateView
            // reads its flags.
            _ParentScreen = parentScreen;
            // The screen's plotter settings are applied before the base InitControl runs.
            GraphicMotionControl.SetPlotterSettings(parentScreen.GraphPlotterSettings);
            return InitControl(server, activate);
        }

        public void UpdateView()
        {
            UpdateView(_ParentScreen.ShowDistanceInsteadEndPosition, _ParentScreen.ShowNumbers);
        }

        public void SetUserZeroOffset()
        {
            GraphicMotionControl.SetUserZeroOffset();
        }

        public CoordinateSystemType CurrentCoordinateSystem
        {
            set { GraphicMotionControl.ChangeCoordinateSystem(value); }
        }
    }
}
