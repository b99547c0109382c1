/*
 * Shows PLC diagnostic messages in one docked control and drives it from the S panel. The standard
 * navigation keys are enabled there, and each press is turned into a control string that is sent
 * to the message table.
 */
using EvvaVo;
using DravoTra;
using PcNcTerminalCommon;

namespace PCNCUserScreens.PlcDiagnocticsViews
{
    public partial class PlcDiagnostics_Messages : BaseUserScreen
    {
        public PlcDiagnostics_Messages()
        {
            InitializeComponent();
        }

        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            base.InitControl(server, activate);
            _plcDiagnosticMessageControl.InitControl(server, activate);
            _ChildControls.Add(_plcDiagnosticMessageControl);
            return ErrorCodes.NoError;
        }



        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            // Enables the six navigation keys and Enter on the S panel; the F and M panels are
            // left untouched.
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.PageUp, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Up, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Left, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Right, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Down, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.PageDown, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Enter, true);
        }

        /// <summary>
        /// F panel presses have no effect on this screen.
        /// </summary>
        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
        }

        public override void OnSPanelButtonClicked(IPCNCButton button)
        {
            string control;
            // A control string comes back only for buttons that ButtonHelpers recognises as
            // standard keys; any other button is ignored.
            if (ButtonHelpers.OnStandartSButtonClicked(button, out control))
            {
                _plcDiagnosticMessageControl.SendKeysToControl(control);
            }
        }

        public override void OnShowUserScreen()
        {
            base.OnShowUserScreen();
            // Focus moves to the message table after the base show logic, so key presses go to it.
            _plcDiagnosticMessageControl.FocusOnTable();
        }


    }
}
