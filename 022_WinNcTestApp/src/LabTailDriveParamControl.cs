/*
 * Shows a grid of editable labeled values, each bound through its Tag to a DriveParamDataEx
 * describing one interface parameter of the drive chosen by DriveNumber. NcDataUpdate, the
 * SafeCycleThread callback, reads each parameter from the server into read_data and marks it read;
 * the 500 ms timer's OnTick copies read values into controls not being edited. An edit raises
 * ValueChanged, which writes the new text through WriteIfaceData or sets args.escape on failure.
 * The timer also sets WorkState from _error_counter, which both paths update, raising
 * WorkStateChanged on each change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using EvvaVo;


namespace WinNcTestApp
{
	public class LabTailDriveParamControl : LabTailControl<LabLabelEditControl>
	{
		public class DriveParamDataEx : DriveParamData
		{
			/// <summary>
			/// Buffer filled by the last successful read; isReaded says whether its contents may be
			/// shown.
			/// </summary>
			public IFACE_DATA_T read_data;
			public bool isReaded;

			public DriveParamDataEx()
			{
				read_data = new IFACE_DATA_T();
				isReaded = false;
			}

			public string GetStringValue()
			{
				if (!isReaded)
					return "";

				return GetStringValue(ref read_data);
			}

			public bool UpdatePhisValue(AbstractServer server)
			{
				// Cleared first so that any failed read hides the previous buffer from
				// GetStringValue instead of showing stale data.
				isReaded = false;
				// защита от ошибок клиента.
				if (server == null || server.NcFunctions == null || server.ConnectState != ConnectStates.Connected
						|| iface == IfaceDevTypes.None || driveNumber == 0
						|| server.DrivesList == null || server.DrivesList.GetCount() < driveNumber)
				{
					isReaded = false;
					return false;
				}

				// driveNumber is 1-based: the guard rejects 0 and numbers past GetCount, and drive
				// 1 maps to list entry 0.
				AbstractDrive drive = server.DrivesList.GetAt(driveNumber - 1);
				if (drive == null || drive.DriveMP == null || !SetIfaceData(ref read_data, (ushort)drive.DriveMP.Addr))
				{
					isReaded = false;
					return false;
				}

				if (server.NcFunctions.ReadIfaceData(ref read_data) != ErrorCodes.NoError)
				{
					isReaded = false;
					return false;
				}
				isReaded = true;
				return true;
			}

		}
		public class DriveParamDataList : List<DriveParamDataEx>
		{
			public DriveParamDataList() : base() { }
		}

		protected ushort _driveNumber;
		protected bool _isActive;

		protected AbstractServer _server;

		protected Timer _timer;
		protected int _error_counter;
		protected int _tick_counter;

		protected WorkState _state;
		public event EventHandler<WorkStateChangedArgs> WorkStateChanged;

		protected SafeCycleThread _nc_upd_thread;
		protected DriveParamDataList _param_data_list;

		public LabTailDriveParamControl() : base()
		{
			_server = null;
			_driveNumber = 0;
			_isActive = false;
			_error_counter = 0;
			_state = WorkState.Inactive;
			// Must exist before SetControlsCount below, which clears and refills it.
			_param_data_list = new DriveParamDataList();

			this.SetControlsCount(5, 4);

			// таймер обновления
			_timer = new Timer();
			_timer.Tick += new EventHandler(_timer_Tick);
			_timer.Interval = 500; // 0.5 сек
			_timer.Enabled = true;

			OnDriveNumberChanged();


			_nc_upd_thread = new SafeCycleThread(NcDataUpdate, this.Name);
			_nc_upd_thread.CycleTimeMs = 300;
		}
		protected virtual void NcDataUpdate()
		{
			if (_state != WorkState.Normal || _param_data_list == null || _param_data_list.Count <= 0)
				return;

			foreach (DriveParamDataEx param in _param_data_list)
			{
				// время на апдейты исчерпано
				if (_state != WorkState.Normal)
					return;

				if (param.UpdatePhisValue(_server))
				{
					_error_counter = 0;
				}
				else
				{
					if (_error_counter < 4)
						_error_counter += 1;
				}

				Application.DoEvents();
			}
		}

		private void _timer_Tick(object sender, EventArgs e)
		{
			// Nothing to service: the state becomes Inactive and the counter is left as it is.
			if (!CanBeWork)
			{
				UpdateState(WorkState.Inactive);
				return;
			}

			if (OnTick())
			{
				_error_counter = 0;
			}
			else
			{
				// Capped at 4: three failed ticks leave 3 and Normal, the fourth gives 4 and
				// Error, later failures stay at 4, and one success drops it back to 0.
				if (_error_counter < 4)
					_error_counter += 1;
			}

			if (_error_counter > 3)
			{
				UpdateState(WorkState.Error);
			}
			else
			{
				UpdateState(WorkState.Normal);
			}
		}

		public WorkState WorkState { get { return _state; } }
		protected void UpdateState(WorkState state)
		{
			// WorkStateChanged is raised only on a real change; handler exceptions are swallowed
			// so the timer keeps running.
			if (_state == state)
				return;

			_state = state;
			try
			{
				if (WorkStateChanged != null)
					WorkStateChanged(this, new WorkStateChangedArgs(_state));
			}
			catch { }
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				if (_nc_upd_thread != null)
				{
					_nc_upd_thread.Stop();
					_nc_upd_thread.Destroy();
					_nc_upd_thread = null;
				}

				if (_timer != null)
				{
					_timer.Stop();
					_timer.Dispose();
					_timer = null;
				}
			}
			base.Dispose(disposing);
		}

		public override bool SetControlsCount(uint hor_count, uint vert_count)
		{
			if (!base.SetControlsCount(hor_count, vert_count))
				return false;

			// Rebuilding the grid discards all parameter bindings: each new control gets a fresh
			// DriveParamDataEx carrying only the current drive number, and the list follows the
			// order of _controls.
			_param_data_list.Clear();
			for (int i = 0; i < _controls.Count; ++i)
			{
				DriveParamDataEx ddexi = new DriveParamDataEx();
				ddexi.driveNumber = _driveNumber;
				_controls[i].Tag = ddexi;
				_controls[i].ValueChanged += new ValueChangedEvent(OnValueChanged);

				_param_data_list.Add(ddexi);
			}

			UpdateConnectState();

			return true;
		}

		protected override void OnAddControl(LabLabelEditControl control)
		{
			control.BackColor = this.BackColor;
			control.ForeColor = this.ForeColor;
		}

		public virtual void EmptyTail()
		{
			for (int i = 0; i < _controls.Count; ++i)
			{
				_controls[i].Title = "";
				DriveParamDataEx ddexi = _controls[i].Tag as DriveParamDataEx;
				if (ddexi != null)
					ddexi.Reset();
				_controls[i].Text = "";
			}
		}

		/// <summary>
		/// Можно обрабатывать таймаут.
		/// </summary>
		public virtual bool CanBeWork
		{
			get
			{
				// True once any control has a drive, an interface and a nonzero data size;
				// otherwise the timer treats the tail as idle.
				if (!_isActive || !this.Visible || _controls == null || _controls.Count <= 0)
					return false;

				for (int i = 0; i < _controls.Count; ++i)
				{
					DriveParamDataEx ddexi = _controls[i].Tag as DriveParamDataEx;
					if (ddexi == null || ddexi.driveNumber == 0 || ddexi.iface == IfaceDevTypes.None || ddexi.size_of_data == 0)
						continue;

					return true;
				}

				return false;
			}
		}
		public virtual bool IsActive
		{
			get { return _isActive; }
			set
			{
				_isActive = value;
				UpdateConnectState();
			}
		}

		public virtual void SetServer(AbstractServer server)
		{
			if (_server != null)
				_server.ChangeConnectState -= new OnChangeConnectState(_server_ChangeConnectState);

			_server = server;
			if (_server != null)
				_server.ChangeConnectState += new OnChangeConnectState(_server_ChangeConnectState);

			UpdateConnectState();
		}

		public virtual void UpdateConnectState()
		{
			if (_controls.Count <= 0)
				return;

			bool up_active = true;
			// Controls are editable only while the server is connected and the tail is active.
			if (_server == null || _server.ConnectState != ConnectStates.Connected || !_isActive)
				up_active = false;

			for (int i = 0; i < _controls.Count; ++i)
			{
				_controls[i].IsActive = up_active;
			}
			this.Refresh();
		}

		private void _server_ChangeConnectState(object sender, ChangeConnectStateArgs args)
		{
			UpdateConnectState();
		}

		public virtual ushort DriveNumber
		{
			get { return _driveNumber; }
			set
			{
				// Deactivates around the change so the controls go inactive while their tags are
				// retargeted, then restores the earlier state; clearing isReaded keeps the old
				// drive's values from being shown.
				bool cur_state = IsActive;
				if (cur_state)
					IsActive = false;
				_driveNumber = value;
				if (_controls.Count > 0)
				{
					for (int i = 0; i < _controls.Count; ++i)
					{
						DriveParamDataEx ddexi = (DriveParamDataEx)_controls[i].Tag;
						ddexi.driveNumber = _driveNumber;
						ddexi.isReaded = false;
					} // for
				} // if _controls.Count > 0
				if (cur_state)
					IsActive = true;

				OnDriveNumberChanged();
			}
		}

		protected virtual void OnDriveNumberChanged()
		{

		}

		protected void OnValueChanged(object sender, ValueChangedArgs args)
		{
			OnInternalValueChanged((LabLabelEditControl)sender, args);
		}
		protected virtual void OnInternalValueChanged(LabLabelEditControl control, ValueChangedArgs args)
		{
			if (control == null)
				return;

			DriveParamDataEx cont_ddex = (DriveParamDataEx)control.Tag;
			// args.escape rejects the edit when the control has no bound parameter or the write
			// fails.
			if (cont_ddex.iface == IfaceDevTypes.None || cont_ddex.driveNumber == 0)
			{
				args.escape = true;
				return;
			}

			if (!ChangeValue(control, args.text))
				args.escape = true;
		}

		public virtual bool ChangeValue(LabLabelEditControl control, string newValue)
		{
			if (control == null)
			{
				return false;
			}

			DriveParamDataEx cont_ddex = (DriveParamDataEx)control.Tag;
			// неверные входные параметры.
			if (cont_ddex.iface == IfaceDevTypes.None || cont_ddex.driveNumber == 0
					|| _server == null || _server.DrivesList == null || _server.DrivesList.GetCount() < cont_ddex.driveNumber)
			{
				return false;
			}

			AbstractDrive drive = _server.DrivesList.GetAt(cont_ddex.driveNumber - 1);
			if (drive == null)
				return false;
			DriveMachParamHolder mp = drive.DriveMP;
			if (mp == null)
				return false;

			// установить buffer.
			IFACE_DATA_T buffer = new IFACE_DATA_T();
			// A fresh buffer is built from the parameter description and the drive address, then
			// filled from the text; a parse or write failure returns false.
			if (!cont_ddex.SetIfaceData(ref buffer, (ushort)mp.Addr))
			{
				return false;
			}

			if (!cont_ddex.SetStringValue(newValue, ref buffer))
				return false;

			// запись
			if (_server.NcFunctions.WriteIfaceData(ref buffer) != ErrorCodes.NoError)
				return false;

			return true;
		}

		protected virtual bool OnTick()
		{
			if (_controls == null || _controls.Count <= 0 || _driveNumber == 0 || !_isActive)
				return false;

			bool ret_val = true;
			for (int i = 0; i < _controls.Count; ++i)
			{
				// Controls in edit mode are skipped so a background read never overwrites text
				// being typed.
				if (_controls[i].EditState)
					continue;

				DriveParamDataEx cont_ddex = (DriveParamDataEx)_controls[i].Tag;
				if (cont_ddex.iface == IfaceDevTypes.None ||
						cont_ddex.driveNumber == 0 || !cont_ddex.isReaded)
					continue;

				string text_wr = cont_ddex.GetStringValue();
				if (!string.Equals(_controls[i].Text, text_wr))
					_controls[i].Text = text_wr;
			} // for

			// True whenever the guard passes, so errors here come only from the guard and from the
			// read cycle.
			return ret_val;
		}
	}
}
