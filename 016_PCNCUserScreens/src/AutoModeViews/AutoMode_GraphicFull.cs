/*
 * Hosts one motion graphic control that fills the whole auto-mode area and passes user-zero,
 * coordinate-system and channel updates on to it. InitControl must run first, because the parent
 * auto-mode screen supplies the plotter settings there.
 */
using EvvaVo;
using DravoTra;
using GraphPlotter;
using PcNcTerminalCommon;

namespace PCNCUserScreens.AutoModeViews
{
    public partial class AutoMode_GraphicFull : BaseUserScreen, IGraphicControl, IAutoModeView
    {
        protected AutoModeScreen _ParentScreen;

        public void SetUserZeroOffset()
        {
            graphicMotionControl.SetUserZeroOffset();
        }

		public GraphicMotionControl GraphicMotionControl => graphicMotionControl;

		private CoordinateSystemType _currentCoordinateSystem = CoordinateSystemType.MCS;

		public AutoMode_GraphicFull()
        {
            InitializeComponent();
        }
        public ErrorCodes InitControl(AbstractServer server, bool activate, AutoModeScreen parentScreen)
        {
            base.InitControl(server, activate);
            // The parent is stored before the next line reads its plotter settings, so a null
            // parentScreen fails at that read.
            _ParentScreen = parentScreen;
            // Plotter settings are applied before the graphic control's own InitControl runs.
            graphicMotionControl.SetPlotterSettings(_ParentScreen.GraphPlotterSettings);
            graphicMotionControl.InitControl(server, activate);
            // Clearing first means a repeated InitControl does not list the graphic control twice.
            _ChildControls.Clear();
			_ChildControls.Add(graphicMotionControl);

			return ErrorCodes.NoError;
        }
        /// <summary>
        /// When shown, this view turns off the status bar's two-channel mode, since the graphic
        /// covers a single area.
        /// </summary>
        public override void OnShowUserScreen()
        {
            base.OnShowUserScreen();
            ((StatusBarControl)(object)_ScreenManager.StatusBarControl).TwoChannelsMode = false;
        }
        public override void UpdateInterfaceSettings(InterfaceSettings InterfaceSettings)
        {
            base.UpdateInterfaceSettings(InterfaceSettings);
            // The plotter is resized only after the base has applied the new interface settings.
            graphicMotionControl.GraphPlotter.ResizePlotter();
        }

        public void UpdateView()
        {

        }
        public CoordinateSystemType CurrentCoordinateSystem
        {
            set
            {
                // The value is stored and passed straight to the graphic control; the property has
                // no getter.
                _currentCoordinateSystem = value; graphicMotionControl.ChangeCoordinateSystem(_currentCoordinateSystem);
            }
        }
        public void SetGraphActiveChannel(AbstractChannel channel)
        {
            graphicMotionControl.UpdateViewByActiveChannelAndCoordinateSystem();
        }
    }
}
