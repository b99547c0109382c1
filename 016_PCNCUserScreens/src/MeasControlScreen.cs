/*
 * Hosts a measurement control and drives the NC diagnostic measurement cycle from the F-panel. It
 * caches the NC's measurement state and the size of collected data. These are read once through
 * GetMeasInfo in InitControl and then refreshed by NcMeasChanged events. Each change, and each
 * server state change, re-runs UpdatePanels, which enables the start, clear, stop and fetch
 * buttons to fit the cached state. Buttons 0–2 send control commands to the NC, while 3–5 hand
 * work to the measurement control.
 */
using System;
using EvvaVo;
using System.Windows.Forms;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{
	class MeasControlScreen : BaseUserScreen
	{
		private DravoTra.MeasControl measControl1;
		
		private void InitializeComponent()
		{
			this.measControl1 = new DravoTra.MeasControl();
			this.SuspendLayout();
			// 
			// measControl1
			// 
			this.measControl1.Active = false;
			this.measControl1.AutoSize = true;
			this.measControl1.BackColor = System.Drawing.SystemColors.Control;
			this.measControl1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.measControl1.ControlBackColor = System.Drawing.SystemColors.Control;
			this.measControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.measControl1.ControlFontLargeSize = 1.25F;
			this.measControl1.ControlFontSmallSize = 0.75F;
			this.measControl1.ControlForeColor = System.Drawing.SystemColors.ControlText;
			this.measControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
			this.measControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.measControl1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.measControl1.ForeColor = System.Drawing.SystemColors.ControlText;
			this.measControl1.HeaderBackColor = System.Drawing.Color.Empty;
			this.measControl1.HeaderFont = null;
			this.measControl1.HeaderForeColor = System.Drawing.Color.Empty;
			this.measControl1.Location = new System.Drawing.Point(0, 0);
			this.measControl1.Name = "measControl1";
			this.measControl1.Size = new System.Drawing.Size(477, 362);
			this.measControl1.TabIndex = 0;
			this.measControl1.TabStop = false;
			// 
			// MeasControlScreen
			// 
			this.Controls.Add(this.measControl1);
			this.Name = "MeasControlScreen";
			this.Size = new System.Drawing.Size(477, 362);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Cached copies of the NC measurement state and data size; the buttons' enabled states are
		/// worked out from these rather than by querying the NC.
		/// </summary>
		private DiagMeasureState measureState;
		private uint diagDataSize;

		public MeasControlScreen() : base()
		{
			InitializeComponent();
		}

		public override ErrorCodes InitControl(AbstractServer server, bool activate)
		{
			ErrorCodes errorCode = base.InitControl(server, activate);
			measControl1.InitControl(server, activate);
			if (server != null)
			{
				server.ChangeServerState += new AbstractServer.OnChangeServerState(server_ChangeServerState);
				server.NcMeasChanged += new EventHandler<NcMeasEventArgs>(server_NcMeasChanged);
			}
			// Обновить состояние измерений
			DiagMeasInfo_t measInfo;
			// The cached values are updated only when NC functions are available; otherwise they
			// keep their earlier or default values.
			if ((_Server != null) && (_Server.NcFunctions != null))
			{
				Server.NcFunctions.GetMeasInfo(out measInfo);
				measureState = measInfo.meas_state;
				diagDataSize = measInfo.cur_meas_size;
			}
			UpdatePanels();
			return errorCode;
		}

		public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
		{
			base.UpdatePanels(fPanel, mPanel, sPanel);
			fPanel.Buttons[0].ButtonText = "Старт";
			fPanel.Buttons[1].ButtonText = "Очистка";
			fPanel.Buttons[2].ButtonText = "Стоп";
			fPanel.Buttons[3].ButtonText = "Получить из ЧПУ";
			fPanel.Buttons[4].ButtonText = "Файл...";
			fPanel.Buttons[5].ButtonText = "Фильтр...";
			// Without a connected server, the start, clear, stop and fetch buttons are disabled,
			// and the method returns before looking at the measurement state. Buttons 4 and 5 are
			// never enabled or disabled here, so file loading and filtering stay available
			// offline.
			if (_Server == null || _Server.ConnectState != ConnectStates.Connected)
			{
				fPanel.Buttons[0].ButtonEnabled = false;
				fPanel.Buttons[1].ButtonEnabled = false;
				fPanel.Buttons[2].ButtonEnabled = false;
				fPanel.Buttons[3].ButtonEnabled = false;
				Invalidate();
				return;
			}
			// Fetching is offered only in End or Ready with data present. For example, Ready with
			// a size of 0 enables start and clear but not fetch, while Run enables only stop.
			switch (measureState)
			{
			case DiagMeasureState.End:
				fPanel.Buttons[0].ButtonEnabled = false;
				fPanel.Buttons[1].ButtonEnabled = true;
				fPanel.Buttons[2].ButtonEnabled = false;
				if (diagDataSize > 0)
				{
					fPanel.Buttons[3].ButtonEnabled = true;
				}
				else
				{
					fPanel.Buttons[3].ButtonEnabled = false;
				}
				break;
			case DiagMeasureState.Ready:
				fPanel.Buttons[0].ButtonEnabled = true;
				fPanel.Buttons[1].ButtonEnabled = true;
				fPanel.Buttons[2].ButtonEnabled = false;
				if (diagDataSize > 0)
				{
					fPanel.Buttons[3].ButtonEnabled = true;
				}
				else
				{
					fPanel.Buttons[3].ButtonEnabled = false;
				}
				break;
			case DiagMeasureState.Run:
				fPanel.Buttons[0].ButtonEnabled = false;
				fPanel.Buttons[1].ButtonEnabled = false;
				fPanel.Buttons[2].ButtonEnabled = true;
				fPanel.Buttons[3].ButtonEnabled = false;
				break;
			default:
				fPanel.Buttons[0].ButtonEnabled = false;
				fPanel.Buttons[1].ButtonEnabled = false;
				fPanel.Buttons[2].ButtonEnabled = false;
				fPanel.Buttons[3].ButtonEnabled = false;
				break;
			}
			fPanel.Buttons[fPanel.Buttons.Length - 1].ButtonText = "Возврат";
		}

		public override void OnFPanelButtonClicked(IPCNCButton button)
		{
			switch (button.Index)
			{
			case 0:
				// The NC commands silently do nothing when there is no server or no NC functions.
				if ((_Server == null) || (_Server.NcFunctions == null))
					return;
				Server.NcFunctions.SetMeasControl(DiagMeasureControl.Start);
				break;
			case 1:
				if ((_Server == null) || (_Server.NcFunctions == null))
					return;
				Server.NcFunctions.SetMeasControl(DiagMeasureControl.Clear);
				break;
			case 2:
				if ((_Server == null) || (_Server.NcFunctions == null))
					return;
				Server.NcFunctions.SetMeasControl(DiagMeasureControl.Stop);
				break;
			case 3:
				measControl1.ReadMeasDataFromNc();
				break;
			case 4:
				measControl1.ReadMeasuresFile();
				break;
			case 5:
				measControl1.ApplyFilter();
				break;
			}
		}

		void server_ChangeServerState(object sender, AbstractServer.ChangeServerStateArgs args)
		{
			UpdatePanels();
		}

		void server_NcMeasChanged(object sender, NcMeasEventArgs e)
		{
			// The event values replace the cache before the panel is redrawn, so the buttons show
			// the new state.
			measureState = e.measState;
			diagDataSize = e.diag_data_size;
			UpdatePanels();
		}
	}
}
