/*
 * Shows the state of the uninterruptible power supply in a child control that fills the screen.
 * When the screen is shown, it reads the supply's information once through the connection
 * manager's client. It then starts a timer that fetches fresh state data at a fixed interval, and
 * leaving the screen disposes that timer. The function panel only relabels its last key, and
 * clicks on function keys do nothing here.
 */
using System;
using System.Windows.Forms;
using System.Threading;

using EvvaVo;
using DravoTra;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{
	public class UPSStateScreen : BaseUserScreen
	{
		private System.Threading.Timer timer;
		private System.ComponentModel.IContainer components = null;
		private UPSStateControl upsStateControl = new UPSStateControl();

		public UPSStateScreen()
		{
			InitializeComponent();
			upsStateControl.Left = 0;
			upsStateControl.Top = 0;
			upsStateControl.Dock = DockStyle.Fill;
			upsStateControl.Parent = this;
		}

		public override ErrorCodes InitControl(AbstractServer server, bool activate)
		{
			base.InitControl(server, activate);

			upsStateControl.InitControl(server, activate);

			_ChildControls.Clear();
			_ChildControls.Add(upsStateControl);

			return ErrorCodes.NoError;
		}

		public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
		{
			base.UpdatePanels(fPanel, mPanel, sPanel);
			if (fPanel != null)
			{
				// Назад
				fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Назад";
			}
		}

		public override void OnFPanelButtonClicked(IPCNCButton button)
		{
		}

		public override void OnShowUserScreen()
		{
			HelpText = "Состояние источника бесперебойного питания";
			TimerCallback time_cb = new TimerCallback(UpdateData);
			// Due time and period are both 2000 ms, so the first state refresh comes two seconds
			// after the screen appears, while the info call below fills the control meanwhile.
			timer = new System.Threading.Timer(time_cb, Server, 2000, 2000);
			NcUPSInformation_t info = new NcUPSInformation_t();
			ConnectionManager.Instance._Client.GetNcUPSInfoData(out info);
			upsStateControl.UpdateInfo(info);
		}

		public override bool OnBeforeExit()
		{
			timer.Dispose();
			return true;
		}

		public override void UpdateInterfaceSettings(InterfaceSettings InterfaceSettings)
		{
			base.UpdateInterfaceSettings(InterfaceSettings);
		}

		private void UpdateData(Object obj)
		{
			NcUPSStateData_t upsData = new NcUPSStateData_t();
			ConnectionManager.Instance._Client.GetNcUPSStateData(out upsData);
			upsStateControl.UpdateState(upsData);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
		}
	}
}
