/*
 * Shows one LabDriveControl for each axis of the active channel, inside a LabDrivesControlBase.
 * Setting a channel rebuilds the list on the UI thread and subscribes to each axis's name and
 * motion-type events. Those events, and MachParams updates, call SetMP, which attaches drive
 * machine parameters and the captions. A 100 ms System.Timers.Timer polls the server's drive
 * operation data and pushes positions and velocities into each drive control. InitControl starts
 * the timer and the subscriptions, and DestroyControl tears them down.
 */
using System;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    public class LabChannelDrivesControl: AbstractChanControlLab
    {
        /// <summary>
        /// Used to move InternalUpdateChannel onto the UI thread.
        /// </summary>
        protected delegate void DlgUpdateChannel(AbstractChannel channel);

        #region Window Controls


        protected System.ComponentModel.IContainer components;
        protected LabDrivesControlBase drives_control;
        #endregion Window Controls
        /// <summary>
        /// Created in InitControl. Its Elapsed event runs on a thread-pool thread, not the UI
        /// thread.
        /// </summary>
        protected System.Timers.Timer _timer;

        public LabChannelDrivesControl()
        {
            InitializeComponent();
            ReallocateControls();
            // Starts with an empty drive list until a channel is set.
            InternalUpdateChannel(null);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.drives_control = new WinNcTestApp.LabDrivesControlBase();
            // 
            // drives_control
            // 
            this.drives_control.Location = new System.Drawing.Point(3, 0);
            this.drives_control.Name = "label1";
            this.drives_control.Size = new System.Drawing.Size(85, 85);
            this.drives_control.TabIndex = 0;
            this.drives_control.Vert = false;
            // 
            // ChannelDrivesControl
            // 
            this.SuspendLayout();
            this.Controls.Add(this.drives_control);
            this.Name = "LabChannelDrivesControl";
            this.Size = new System.Drawing.Size(100, 100);
            this.ResumeLayout(false);
        }
        #endregion Component Designer generated code
        protected override void ReallocateControls()
        {
            int _clientWidth = this.ClientSize.Width;
            int _clientHeight = this.ClientSize.Height;
            try
            {
                drives_control.SetBounds(0, 0, _clientWidth, _clientHeight);
            }
            catch { }

            this.Invalidate();
        }

        public override ErrorCodes InitControl(EvvaVo.AbstractServer server, bool activate)
        {
            ErrorCodes ret = base.InitControl(server, activate);
            if (ret != ErrorCodes.NoError)
                return ret;

            if (_Server != null)
            {
                _Server.ChangeConnectState += new OnChangeConnectState(_Server_ChangeConnectState);
                _Server.MachParams.OnUpdate += new EventHandler(MachParams_OnUpdate);
            } 

            // With AutoReset set, the timer fires every 100 ms until DestroyControl disables it.
            _timer = new System.Timers.Timer();
            if(_timer == null)
                return ErrorCodes.Error_mem_alloc;
            _timer.AutoReset = true;
            _timer.Interval = 100;
            _timer.Enabled = true;
            _timer.Elapsed += new System.Timers.ElapsedEventHandler(_timer_Elapsed); 

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// On any state other than Connected the channel is dropped and the drive list cleared. A
        /// later reconnect does not restore it here.
        /// </summary>
        void _Server_ChangeConnectState(object sender, ChangeConnectStateArgs args)
        {
            if (args.state != ConnectStates.Connected)
            {
                InternalSetChannel(null);
            }
        }

        /// <summary>
        /// The timer is stopped and disposed first, then the server events are detached, then the
        /// base teardown runs. Exceptions are swallowed, so the call always returns.
        /// </summary>
        public override void DestroyControl()
        {
            try
            {
                if (_timer != null)
                {
                    _timer.Enabled = false;
                    _timer.Elapsed -= new System.Timers.ElapsedEventHandler(_timer_Elapsed);
                    _timer.Dispose();
                    _timer = null;
                }

                if (_Server != null)
                {
                    _Server.ChangeConnectState -= new OnChangeConnectState(_Server_ChangeConnectState);
                    
                    if (_Server.MachParams != null)
                    {
                        _Server.MachParams.OnUpdate -= new EventHandler(MachParams_OnUpdate);
                    }
                }
                base.DestroyControl();
            }
            catch
            {
            }
        }

        /// <summary>
        /// There is no same-channel check, so every call rebuilds the drive list.
        /// </summary>
        protected override void InternalSetChannel(AbstractChannel channel)
        {
            _activeChannel = channel;
            UpdateChannel(_activeChannel);
        }


        #region UpdateChannel
        /// <summary>
        /// Can be called from any thread; off the UI thread the rebuild is queued.
        /// </summary>
        protected virtual void UpdateChannel(AbstractChannel channel)
        {
            if (this.InvokeRequired)
            {
                DlgUpdateChannel InvDlg = new DlgUpdateChannel(InternalUpdateChannel);
                this.BeginInvoke(InvDlg, new object[] { channel });
            }
            else
                InternalUpdateChannel(channel);
        }
        /// <summary>
        /// First detaches the handlers from the axes currently shown, so the old channel's axes
        /// stop calling SetMP. Count is set to the axis count before ControlsArr is indexed.
        /// </summary>
        protected virtual void InternalUpdateChannel(AbstractChannel channel)
        {
            try
            {
                AbstractAxis ax = null;
                int i = 0;
                if (drives_control.ControlsArr == null)
                    return;

                for (i = 0; i < drives_control.ControlsArr.Length; i++)
                {
                    ax = drives_control.ControlsArr[i].Axis;
                    if (ax != null)
                    {
                        ax.ChangeAxisName -= new OnChangeAxisName(ax_ChangeAxisName);
                        ax.ChangeAxisMotionType -= OnChangeAxisMotionType_Control;
                    }
                }

                // снимаем все оси при отмене канала
                if (channel == null || channel.AxesList.GetCount() <= 0)
                {
                    // No channel, or a channel without axes, leaves the list empty and SetMP is
                    // not called.
                    drives_control.Count = 0;
                    return;
                }

                drives_control.Count = channel.AxesList.GetCount();
                for (i = 0; i < channel.AxesList.GetCount(); i++)
                {
                    ax = channel.AxesList.GetAt(i);
                    drives_control.ControlsArr[i].Axis = ax;
                    ax.ChangeAxisName += new OnChangeAxisName(ax_ChangeAxisName);
                    ax.ChangeAxisMotionType += OnChangeAxisMotionType_Control;
                }
                SetMP();
            }
            catch { }
        }
        #endregion UpdateChannel


        private void ax_ChangeAxisName(object sender, ChangeAxisNameEventArgs args)
        {
            SetMP();
        }
        protected void OnChangeAxisMotionType_Control(object sender, ChangeAxisMotionTypeEventArgs args)
        {
            SetMP();
        }


        void MachParams_OnUpdate(object sender, EventArgs e)
        {
            SetMP();
        }


        /// <summary>
        /// Can be called from any thread, including axis and MachParams events; off the UI thread
        /// it is queued.
        /// </summary>
        protected virtual void SetMP()
        {
            if (this.InvokeRequired)
            {
                DlgVoid InvDlg = new DlgVoid(InternalSetMP);
                this.BeginInvoke(InvDlg);
            }
            else
                InternalSetMP();
        }

        /// <summary>
        /// For each control that has an axis, a DriveIndex of 0 or more attaches
        /// DataHolder.Drives[index]; a negative index attaches null. The caption becomes "dr. 3",
        /// or "X, dr. 3" when the axis has a name. A negative index shows as "dr. -1".
        /// </summary>
        protected virtual void InternalSetMP()
        {
            if (drives_control.ControlsArr == null || drives_control.ControlsArr.Length == 0 ||
                _Server == null || _Server.MachParams == null)
                return;

            AbstractAxis ax = null;
            LabDriveControl control = null;
            int drive_index = -1;
            DriveMachParamHolder dmp = null;
            try
            {
                string _txt;
                for (int i = 0; i < drives_control.ControlsArr.Length; i++)
                {
                    dmp = null;
                    control = drives_control.ControlsArr[i];
                    if (control == null)
                        continue;
                    ax = control.Axis;
                    if (ax == null)
                        continue;
                    drive_index = ax.DriveIndex;
                    if (drive_index >= 0)
                        dmp = _Server.MachParams.DataHolder.Drives[drive_index];
                    control.DriveMP = dmp;
                    
                    _txt = "dr. " + drive_index.ToString();
                    if (!string.IsNullOrEmpty(ax.Name))
                        _txt = ax.Name + ", " + _txt;
                    drives_control.ControlsArr[i].TextTop = _txt;
                }
            }
            catch
            {
            }
        }


        /// <summary>
        /// Runs on a pool thread. It does nothing unless the server is connected, the control is
        /// active and the channel has axes.
        /// </summary>
        private void _timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            if (_Server == null ||
                _Server.ConnectState != ConnectStates.Connected ||
                _Server.NcFunctions == null || !_IsActive ||
                _activeChannel == null || _activeChannel.AxesList == null ||
                _activeChannel.AxesList.GetCount() == 0 ||
                drives_control.ControlsArr == null || drives_control.ControlsArr.Length == 0)
                return;

            AbstractAxis ax = null;
            // Read once per tick, so every drive control gets values from the same data.
            ALL_DRIVES_OPER_T drv_data = _Server.DriveOperData;
            LabDriveControl ld_control = null;
            for (int i = 0; i < drives_control.ControlsArr.Length; i++)
            {
                ld_control = drives_control.ControlsArr[i];
                if (ld_control == null)
                    continue;
                ax = ld_control.Axis;
                if (ax == null)
                    continue;

                // моделируемый драйв
                if (ax.DriveIndex < 0)
                {
                    // For a drive with a negative index, the actual and command values are both
                    // filled from the axis's PosDiscr and VelDiscr, converted by LabConvertor, not
                    // from drive data.
                    try
                    {
                        NcDriverDrvValue pos = new NcDriverDrvValue();
                        NcDriverDrvValue vel = new NcDriverDrvValue();
                        pos.Position = LabConvertor.GetIntValue(ax.PosDiscr);
                        pos.Velocity = LabConvertor.GetIntValue(ax.VelDiscr);

                        vel.Position = pos.Position;
                        vel.Velocity = pos.Velocity;

                        ld_control.UpdateData(vel.Position, vel.Velocity, pos.Position, pos.Velocity);
                        continue;
                    }
                    catch
                    {
                        continue;
                    }
                }

                // Other indices are read from drv_data as cur_pos, cur_vel, cmd_pos and cmd_vel,
                // in that order.
                if (ax.DriveIndex < 0 || ax.DriveIndex > 32)
                    continue;
                ld_control.UpdateData(drv_data.drives[ax.DriveIndex].cur_pos,
                                      drv_data.drives[ax.DriveIndex].cur_vel,
                                      drv_data.drives[ax.DriveIndex].cmd_pos,
                                      drv_data.drives[ax.DriveIndex].cmd_vel);
            }
        }
    }
}
