/*
 * Hosts a LabMultiParamControl in a 960x400 window centered on screen. InitControl hands the
 * server to the control, closes the form when the server raises ServerDestroyed, and routes the
 * control's work-state changes to UpdateButtons.
 */
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
	public class LabMultiParamForm : LabBaseForm<LabMultiParamControl>
	{
		protected AbstractServer _server;
		protected WorkState _state;

		public LabMultiParamForm(AbstractServer server) : base("LabMultiParamControl")
		{
			_server = server;
			_state = WorkState.Inactive;
		}

		protected override void InternalInitializeControl(LabMultiParamControl control)
		{
			_control.Active = false;
			_control.BackColor = SystemColors.Control;
			_control.BorderStyle = BorderStyle.FixedSingle;
			_control.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)(204));
			_control.ForeColor = SystemColors.ControlText;

			this.Name = "LabMultiParamForm";
			this.Text = "Настройка параметров приводов";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.ClientSize = new Size(960, 400);
		}

		protected override void InitControl()
		{
			_control.InitControl(_server, true);

			if (_server != null)
				_server.ServerDestroyed += new OnServerDestroyed(_server_ServerDestroyed);

			_control.WorkStateChanged += new WorkStateChangedEvent(_control_WorkStateChanged);
		}

		private void _control_WorkStateChanged(object sender, WorkStateChangedArgs args)
		{
			UpdateButtons();
		}
		private void _server_ServerDestroyed(object sender, System.EventArgs args)
		{
			Close();
		}

		protected override void DestroyControl()
		{
			_control.DestroyControl();
		}

		/// <summary>
		/// InvokeRequired detects a call from another thread; BeginInvoke then queues
		/// InternalUpdateButtons on the UI thread and returns without waiting.
		/// </summary>
		protected virtual void UpdateButtons()
		{
			if (this.InvokeRequired)
			{
				DlgVoid d = new DlgVoid(InternalUpdateButtons);
				this.BeginInvoke(d);
				return;
			}

			InternalUpdateButtons();
		}
		protected void InternalUpdateButtons()
		{
			if (_state != WorkState.Normal)
				return;

		}
	}
}
