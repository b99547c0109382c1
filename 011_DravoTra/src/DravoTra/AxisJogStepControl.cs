/*
 * Displays the default jog step of the currently active jog axis, read from the machine
 * parameters, in a label. The label is refreshed whenever the server reports an NC key change.
 * InitControl subscribes to that event and fills the label once, and DestroyControl unsubscribes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using EvvaVo;
using PcNcTerminalCommon;

namespace DravoTra
{
	public partial class AxisJogStepControl : BaseUserControl
	{
		public AxisJogStepControl()
		{
			InitializeComponent();
		}


		public override ErrorCodes InitControl(AbstractServer server, bool activate)
		{
			ErrorCodes eResult = base.InitControl(server, activate);

			_Server.NcKeyChanged += new EventHandler<NcKeyEventArgs>(_Server_NcKeyChanged);

			UpdateJogStep();

			return eResult;
		}

		private void _Server_NcKeyChanged(object sender, NcKeyEventArgs e)
		{
			UpdateJogStep();
		}

		public override void DestroyControl()
		{
			// A newly created delegate still removes the earlier handler, because delegates
			// compare equal by target and method.
			_Server.NcKeyChanged -= new EventHandler<NcKeyEventArgs>(_Server_NcKeyChanged);

			base.DestroyControl();
		}

		public void UpdateJogStep()
		{
			int iJogAxisNumber = ControlPanelUtilites.GetActiveJogAxisNumber(_Server);
			// -1 means no active jog axis, and in that case the label keeps its last text.
			if (iJogAxisNumber == -1)
				return;
			double dVal = _Server.MachParams.DataHolder.Axes[iJogAxisNumber].DefaultJogImpValueDbl;

			DlgVoid d = delegate()
			{
				this.labelStep.Text = dVal.ToString();
			};

			base.SafeInvoke(d);
		}

		public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
		{
			// Unlike AxisVelocityControl, base.UpdateInterfaceSettings is not called here, so
			// every colour and font is set directly.
			ControlBackColor = interfaceSettings.ControlBackColor;
			ControlForeColor = interfaceSettings.ControlForeColor;


			nameAndUnitControlStep.ForeColor = interfaceSettings.HeaderForeColor;
			nameAndUnitControlStep.BackColor = interfaceSettings.HeaderBackColor;
			nameAndUnitControlStep.Font = interfaceSettings.HeaderFont;

			// The unit font comes from the screen manager's settings rather than from the
			// interfaceSettings argument.
			nameAndUnitControlStep.UnitFont = _ScreenManager.SettingsContainer.InterfaceSettings.HeaderUnitFont;

			labelStep.ForeColor = interfaceSettings.ControlForeColor;
			labelStep.BackColor = interfaceSettings.ControlBackColor;
			labelStep.Font = interfaceSettings.ControlFont;
		}

	}
}
