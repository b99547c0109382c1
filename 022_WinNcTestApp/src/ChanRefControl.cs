/*
 * Hosts the per-channel reference and jog panel. The upper grid lists each feed axis of the active
 * channel that has a drive index from 0 to 31, with its drive data and reference state. The lower
 * tabs offer direct position setting, jogging, MDI, home positions, SERCOS III referencing and
 * handwheels. InternalSetChannel swaps the active channel and rebuilds the grid, and the 500 ms
 * GUI timer refreshes it through InternalUpdateInfo. Selecting a row runs OnSelectionChanged,
 * which fills the parameter grid and caches the drive's SERCOS III address and homing word; the S3
 * buttons, captioned with step numbers 1 to 4, and the background drive-controlled referencing
 * task all read those shared fields. Jog, MDI and handwheel handlers first check that the
 * channel's server is connected before issuing any NC call.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace WinNcTestApp
{
    public partial class ChanRefControl : AbstractChanControlLab
    {
        /// <summary>
        /// Sets up the designer layout, the jog step display and the look of the four handwheels;
        /// no server or channel is attached here, that happens in InitControl.
        /// </summary>
        public ChanRefControl()
        {
            // Must run first, because every control touched below is created by it.
            InitializeComponent();
            // Shows the field default 1.0 on the step button as "1.0000" before the text box is
            // touched.
            SetJogValueText();
            // Copies the toggle's initial state so the jog handlers do not depend on a
            // CheckedChanged event having fired.
            _jog_cont = checkBox_JogCont.Checked;

            // Assigning the text raises TextChanged, which runs SetJogValueFromEdit and sets
            // _jog_value to 1 again, so the box, the field and the button caption start in step.
            textBox_JogValue.Text = "1";

            // Fixes the wheel count at four, the same bound used by the styling loop here and by
            // the event wiring in InitControl and DestroyControl.
            labHandwheelsControl1.Count = 4;
            int i = 0;
            // The empty catch means that if ControlsArr has fewer than four entries, the wheels
            // styled so far keep their style and the rest are skipped without an error.
            try
            {
                for (i = 0; i < 4; i++)
                {
                    LabHandwheelControl hc = labHandwheelsControl1.ControlsArr[i];
                    // Colours and percentages are only appearance settings handed to each
                    // LabHandwheelControl.
                    hc.MarkColor = Color.Black;
                    hc.MarkPercent = 20;
                    hc.FillPercent = 90;
                    hc.TextColor = Color.DarkBlue;
                    hc.ForeColorActive = Color.DarkGreen;
                }
            }
            catch { }
        }
        //..............................................................................................................
        public override EvvaVo.ErrorCodes InitControl(EvvaVo.AbstractServer server, bool activate)
        {
            // Runs the base setup first; any error from it is returned before handlers are
            // attached, so a failed init leaves no subscriptions behind.
            EvvaVo.ErrorCodes er = base.InitControl(server, activate);
            if (er != EvvaVo.ErrorCodes.NoError) return er;

            // Listens for connection changes so the active channel is dropped when the server
            // leaves the Connected state; DestroyControl removes this handler again.
            if (_Server != null) _Server.ChangeConnectState += new EvvaVo.OnChangeConnectState(_Server_ChangeConnectState);

            try
            {
                // Each wheel's move event goes to lhc_HandwheelMove, which finds the moved wheel
                // through GetIndex; a missing wheel ends the loop silently through the catch.
                for (int i = 0; i < 4; i++)
                {
                    labHandwheelsControl1.ControlsArr[i].HandwheelMove += new EventHandler<LabHandwheelControl.MoveEventArgs>(lhc_HandwheelMove);
                }
            }
            catch { }

            // Eight home-position buttons; labButtonsControl_hp_ButtonClickNum accepts exactly the
            // button numbers 1 to 8 to match this count.
            labButtonsControl_hp.Count = 8;
            // Overrides the 22-pixel row height set in the designer.
            labHpControl1.RowHeigth = 16;

            // The drives view is initialised first and then made active only if its tab is the one
            // currently selected.
            labChannelDrivesControl1.InitControl(server, activate);
            ActivateChanDrivesControlIfNecessary();


            // The results of the drives and handwheel-assignment inits are discarded; the caller
            // receives only the home-position control's error code.
            labHandweelAssignControl1.InitControl(server, activate);
            return labHpControl1.InitControl(server, activate);
        }
        //..............................................................................................................
        private void _Server_ChangeConnectState(object sender, EvvaVo.ChangeConnectStateArgs args)
        {
            // Any state other than Connected clears the channel, which empties the reference grid
            // and detaches the mode-change handler from the old channel.
            if (args.state != EvvaVo.ConnectStates.Connected)
            {
                InternalSetChannel(null);
            }
        }
        //..............................................................................................................
        public override void DestroyControl()
        {
            // Unsubscribes with a fresh delegate; this removes the earlier one because delegates
            // compare equal when their target and method match.
            if (_Server != null) _Server.ChangeConnectState -= new EvvaVo.OnChangeConnectState(_Server_ChangeConnectState);

            try
            {
                // Mirrors the subscription loop in InitControl over the same four wheels, with the
                // same silent catch.
                for (int i = 0; i < 4; i++)
                {
                    labHandwheelsControl1.ControlsArr[i].HandwheelMove -= new EventHandler<LabHandwheelControl.MoveEventArgs>(lhc_HandwheelMove);
                }
            }
            catch { }


            // Child controls are destroyed before the base class cleanup runs.
            labChannelDrivesControl1.DestroyControl();
            labHpControl1.DestroyControl();
            labHandweelAssignControl1.DestroyControl();
            base.DestroyControl();
        }
        //..............................................................................................................
        protected override void InternalSetChannel(EvvaVo.AbstractChannel channel)
        {
            // Detaches the mode handler from the old channel first, so a replaced channel no
            // longer pushes updates into this control.
            if (_activeChannel != null)
            {
                _activeChannel.ChanModeChanged -= new EvvaVo.OnChangeChanMode(activeChannel_ChanModeChanged);
            }
            _activeChannel = channel;

            // Auto is what UpdateChannel receives when no channel is set; InternalUpdateChannel as
            // shown does not read the mode argument.
            EvvaVo.ChannelModes ch_mode = EvvaVo.ChannelModes.Auto;
            if (_activeChannel != null)
            {
                ch_mode = _activeChannel.Mode;

                _activeChannel.ChanModeChanged += new EvvaVo.OnChangeChanMode(activeChannel_ChanModeChanged);
            }
            // Rebuilds the grid, queued to the UI thread if this call came from another thread.
            UpdateChannel(_activeChannel, ch_mode);
            // BeginInvoke needs a window handle, so before the handle exists the selection refresh
            // is skipped. Queuing it also lets a grid rebuild that UpdateChannel queued run first,
            // so the selection is read from the new rows.
            if (this.IsHandleCreated)
            {
                EvvaVo.DlgVoid dlg = new EvvaVo.DlgVoid(UpdateSelectedData);
                this.BeginInvoke(dlg);
            }
        }
        //..............................................................................................................
        private void UpdateSelectedData()
        {
            // Re-runs the selection logic for whatever row is now selected, which may be null
            // after a rebuild.
            OnSelectionChanged(GetSelectedRow());
        }
        //..............................................................................................................
        private void activeChannel_ChanModeChanged(object sender, EvvaVo.ChangeChanModeEventArgs args)
        {
            // Mode changes rebuild the grid through the same path as a channel switch; the event's
            // channel is rebuilt, while the child views still receive _activeChannel.
            UpdateChannel(args.channel, args.mode);
        }
        //..............................................................................................................
        protected virtual string GetAxInfo(EvvaVo.AbstractAxis ax)
        {
            // Returns an empty string for a null axis, for any motion type other than the four
            // handled, and for an axis with a negative drive index.
            String addr = "";

            if (ax == null) return addr;
            if (ax.MotionType != EvvaVo.CommonMotionType.Linear &&
                ax.MotionType != EvvaVo.CommonMotionType.Rotation &&
                ax.MotionType != EvvaVo.CommonMotionType.VelSpindle &&
                ax.MotionType != EvvaVo.CommonMotionType.VelNotSpindle)
            {
                return addr;
            }

            if (ax.DriveIndex < 0) return addr;

            // Example: a Linear axis in Metric units gives "LIN, mm" and a VelSpindle axis in Vel
            // units gives "SP, rpm"; a unit type not listed adds nothing, leaving for instance
            // just "LIN".
            switch (ax.MotionType)
            {
                case EvvaVo.CommonMotionType.Linear:
                    addr += "LIN";
                    break;
                case EvvaVo.CommonMotionType.Rotation:
                    addr += "ROT";
                    break;
                case EvvaVo.CommonMotionType.VelSpindle:
                    addr += "SP";
                    break;
                case EvvaVo.CommonMotionType.VelNotSpindle:
                    addr += "VEL";
                    break;
            }

            switch (ax.UnitType)
            {
                case EvvaVo.CommonUnitType.Metric:
                    addr += ", mm";
                    break;
                case EvvaVo.CommonUnitType.Inch:
                    addr += ", inch";
                    break;
                case EvvaVo.CommonUnitType.Degree:
                    addr += ", grad";
                    break;
                case EvvaVo.CommonUnitType.Vel:
                    addr += ", rpm";
                    break;
            }
            return addr;
        }
        //..............................................................................................................
        protected virtual string GetDrInfo(EvvaVo.AbstractAxis ax, EvvaVo.ALL_DRIVES_OPER_T oper_data)
        {
            // Only drive indexes 0 to 31 are looked up, the range used against the drives array
            // everywhere in this class.
            String addr = "";

            if (ax == null) return addr;
            if (ax.DriveIndex < 0) return addr;
            if (ax.DriveIndex >= 32) return addr;

            // Delegates to the per-drive overload with that drive's entry and its index.
            return GetDrInfo(oper_data.drives[ax.DriveIndex], ax.DriveIndex);
        }
        //..............................................................................................................
        protected virtual string GetDrInfo(EvvaVo.DRIVE_OPER_DATA_T oper_data, int dr_index)
        {
            // The drive type text comes from the server's drive list and is left out when the
            // list, the drive or its machine parameters are missing; the enable and active flags
            // are appended in every case.
            String addr = "";
            if (_Server != null && _Server.DrivesList != null)
            {
                EvvaVo.AbstractDrive drive = _Server.DrivesList.GetAt(dr_index);
                if (drive != null && drive.DriveMP != null)
                    addr += EvvaVo.EnumUtilities.GetDevHandlerString(drive.DriveMP.DrvType);
            }

            // Example: an enabled but inactive drive yields its type text followed by "+E-A"; a
            // drive that is neither gives "-E-A".
            if (oper_data.Enabled) addr += "+E";
            else addr += "-E";

            if (oper_data.Active) addr += "+A";
            else addr += "-A";

            return addr;
        }
        //..............................................................................................................
        protected virtual string AxZeroShiftString(EvvaVo.AbstractAxis ax, EvvaVo.DRIVE_OPER_DATA_T oper_data, out double ax_zero_shift)
        {
            // The out value stays zero and an empty string is returned for drive indexes outside 0
            // to 31.
            ax_zero_shift = 0.0;
            if (ax.DriveIndex < 0) return "";
            if (ax.DriveIndex >= 32) return "";

            EvvaVo.DriveMachParamHolder drivePar = _Server.MachParams.DataHolder.Drives[ax.DriveIndex];
            // Converts the drive zero shift from drive increments to axis units: a zero shift of
            // 1000 with a position discretisation of 0.001 gives 1.0, shown as "1.0000".
            ax_zero_shift = drivePar.GetPosDiscr(true) * (double)oper_data.zero_shift;
            return ax_zero_shift.ToString("F4"); ;
        }
        //..............................................................................................................
        protected virtual string DrvAxPosString(EvvaVo.AbstractAxis ax, int drvPos, out double ax_pos)
        {
            // Raw drive position times the drive's position discretisation, shown with four
            // decimals and the position unit text for the axis motion type; a null axis or a drive
            // index outside 0 to 31 gives an empty string.
            ax_pos = 0.0;
            String addr = "";
            if (ax == null) return addr;
            if (ax.DriveIndex < 0) return addr;
            if (ax.DriveIndex >= 32) return addr;

            // Any exception here, for instance from a missing parameter holder, turns into an
            // empty cell instead of reaching the timer handler.
            try
            {
                EvvaVo.DriveMachParamHolder drivePar = _Server.MachParams.DataHolder.Drives[ax.DriveIndex];
                // Example: cur_pos 12345 with a discretisation of 0.0001 gives 1.2345.
                ax_pos = drvPos * drivePar.GetPosDiscr(true);
                string aposunit = EvvaVo.EnumUtilities.GetPosUnit(ax.MotionType);

                addr = ax_pos.ToString("F4") + " " + aposunit;
            }
            catch { return ""; }

            return addr;
        }
        //..............................................................................................................
        protected virtual string DrvAxVelString(EvvaVo.AbstractAxis ax, int drvVel, out double ax_vel)
        {
            // Velocity counterpart of DrvAxPosString: raw drive velocity times the velocity
            // discretisation, three decimals plus the velocity unit text, and an empty string on a
            // bad index or any exception.
            ax_vel = 0.0;
            String addr = "";
            if (ax == null) return addr;
            if (ax.DriveIndex < 0) return addr;
            if (ax.DriveIndex >= 32) return addr;

            try
            {
                EvvaVo.DriveMachParamHolder drivePar = _Server.MachParams.DataHolder.Drives[ax.DriveIndex];
                // Example: cur_vel 2500 with a discretisation of 0.01 gives 25.000.
                ax_vel = drvVel * drivePar.GetVelDiscr(true);
                string aposunit = EvvaVo.EnumUtilities.GetVelUnit(ax.MotionType);

                addr = ax_vel.ToString("F3") + " " + aposunit;
            }
            catch { return ""; }

            return addr;
        }

        //..............................................................................................................
        protected virtual void UpdateChannel(EvvaVo.AbstractChannel channel, EvvaVo.ChannelModes mode)
        {
            // Called from server events that may arrive on other threads; the grid work is then
            // queued to the UI thread with BeginInvoke and this call does not wait for it.
            if (this.InvokeRequired)
            {
                DlgUpdateChannel dlg = new DlgUpdateChannel(InternalUpdateChannel);
                this.BeginInvoke(dlg, new object[] { channel, mode });
            }
            else
            {
                InternalUpdateChannel(channel, mode);
            }
        }
        //..............................................................................................................
        protected delegate void DlgUpdateChannel(EvvaVo.AbstractChannel channel, EvvaVo.ChannelModes mode);
        //--------------------------------------------------------------------------------------------------------------
        protected virtual void InternalUpdateChannelGrid(EvvaVo.AbstractChannel channel)
        {
            // Rebuilds the reference grid from scratch. Rows are cleared before the early returns,
            // so a missing channel, axis list or server leaves the grid empty.
            try
            {
                dataGridView1.Rows.Clear();
                int ind = 0;
                if (channel == null || channel.AxesList == null || channel.AxesList.GetCount() < 0) return;
                if (_Server == null) return;

                // One snapshot of the drives' operating data serves the whole rebuild.
                EvvaVo.ALL_DRIVES_OPER_T alldrivedataoper = _Server.DriveOperData;

                foreach (EvvaVo.AbstractAxis ax in channel.AxesList)
                {
                    // Same filter as GetAxCount: only feed axes with one of the four motion types
                    // and a drive index from 0 to 31 get a row. InternalUpdateInfo compares the
                    // two counts to decide when to rebuild, so both filters must stay identical.
                    if (ax.Type != EvvaVo.CommonAxisType.Feed)
                        continue;

                    if (ax.MotionType != EvvaVo.CommonMotionType.Linear &&
                        ax.MotionType != EvvaVo.CommonMotionType.Rotation &&
                        ax.MotionType != EvvaVo.CommonMotionType.VelSpindle &&
                        ax.MotionType != EvvaVo.CommonMotionType.VelNotSpindle)
                    {
                        continue;
                    }

                    if (ax.DriveIndex < 0) continue;
                    if (ax.DriveIndex >= 32) continue;


                    double ax_zero_shift_tmp = 0.0;


                    // Rows.Add returns the new row's index; the shown row number is that index
                    // plus one.
                    ind = dataGridView1.Rows.Add();
                    if (ind >= 0)
                    {
                        DataGridViewRow row = dataGridView1.Rows[ind];
                        // The row Tag holds the axis for the timer refresh, and the axis-name and
                        // drive cell Tags are what GetRefDriveDataForRow reads back on selection.
                        row.Tag = ax;
                        int row_num = ind + 1;

                        row.HeaderCell.Value = row_num.ToString();
                        row.HeaderCell.Tag = row_num;
                        row.Cells["Column_Number"].Value = row_num.ToString();
                        row.Cells["Column_AxName"].Value = ax.Name;
                        row.Cells["Column_AxName"].Tag = ax;
                        row.Cells["Column_AxProp"].Value = GetAxInfo(ax);
                        row.Cells["Column_AxPos"].Value = ax.Position.ToString("F4");
                        row.Cells["Column_AxDrive"].Value = GetDrInfo(ax, alldrivedataoper);
                        row.Cells["Column_AxDrive"].Tag = ax.DriveIndex;
                        // The zero-shift and drive cells index the drives array by DriveIndex,
                        // which the filter above has already limited to 0 to 31.
                        row.Cells["Column_AxZeroShift"].Value = AxZeroShiftString(ax, alldrivedataoper.drives[ax.DriveIndex], out ax_zero_shift_tmp);
                        row.Cells["Column_DrZeroShift"].Value = alldrivedataoper.drives[ax.DriveIndex].zero_shift.ToString();
                        row.Cells["Column_DrvPos"].Value = alldrivedataoper.drives[ax.DriveIndex].cur_pos.ToString();
                        row.Cells["Column_DrvVel"].Value = alldrivedataoper.drives[ax.DriveIndex].cur_vel.ToString();
                        // The reference check box mirrors the drive's Referred flag.
                        row.Cells["Column_Ref"].Value = alldrivedataoper.drives[ax.DriveIndex].Referred;
                    }
                }

            }
            catch { }
        }
        //--------------------------------------------------------------------------------------------------------------
        protected virtual void InternalUpdateChannel(EvvaVo.AbstractChannel channel, EvvaVo.ChannelModes mode)
        {
            // Rebuilds the grid for the passed channel, then hands _activeChannel to the
            // handwheel-assignment and drives views; each hand-off has its own catch so one
            // failing does not stop the other.
            InternalUpdateChannelGrid(channel);
            try
            {
                if (labHandweelAssignControl1 != null) labHandweelAssignControl1.ActiveChannel = _activeChannel;
            }
            catch { }
            try
            {
                if (labChannelDrivesControl1 != null) labChannelDrivesControl1.ActiveChannel = _activeChannel;
            }
            catch { }
        }

        /// <summary>
        /// Raised from OnSelectionChanged with the axis and drive index of the newly selected row,
        /// or with a null axis when nothing is selected.
        /// </summary>
        public event EventHandler<RefDriveData> SelectedRefDriveDataChanged;

        /// <summary>
        /// Reading returns the data of the selected row. Writing moves the current cell to the row
        /// whose axis index matches and whose stored drive index equals value.driveNum minus one.
        /// </summary>
        public RefDriveData SelectedRefDriveData
        {
            get
            {
                return GetRefDriveDataForRow(GetSelectedRow());
            }

            set
            {
                // A null axis, a driveNum of zero or less, or an empty grid leaves the selection
                // as it is.
                if (value.ax == null || value.driveNum <= 0) return;
                if (dataGridView1.RowCount <= 0) return;
                try
                {
                    foreach (DataGridViewRow row in dataGridView1.Rows)
                    {
                        EvvaVo.AbstractAxis row_ax = row.Cells["Column_AxName"].Tag as EvvaVo.AbstractAxis;
                        int row_drivenum = (int)row.Cells["Column_AxDrive"].Tag;
                        // Example: value.driveNum 3 selects the row whose drive cell Tag is 2.
                        // Every matching row sets the current cell, so with duplicates the last
                        // match wins.
                        if (row_ax.Index == value.ax.Index && row_drivenum == value.driveNum - 1)
                        {
                            // Setting CurrentCell in this full-row grid moves the selection, which
                            // raises SelectionChanged and refreshes the lower panel.
                            dataGridView1.CurrentCell = row.Cells[0];
                        }
                    }
                }
                catch { }
            }
        }
        //..............................................................................................................
        protected override void ReallocateControls()
        {
            // Splits the client area into equal upper and lower halves: with a height of 339 each
            // tab control gets 169 pixels and the last pixel row stays uncovered.
            int w = this.ClientSize.Width;
            int h = this.ClientSize.Height;
            Rectangle rt1 = new Rectangle(0, 0, w, h / 2);
            Rectangle rt2 = new Rectangle(0, h / 2, w, h / 2);
            try
            {
                tabControl_drives.Bounds = rt1;
                tabControl1.Bounds = rt2;
            }
            catch { }
            this.Invalidate();

        }
        //..............................................................................................................
        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
            // Every selection change, including one caused by a rebuild or by the
            // SelectedRefDriveData setter, refreshes the parameter grid and the S3 state.
            OnSelectionChanged(GetSelectedRow());
        }
        protected virtual DataGridViewRow GetSelectedRow()
        {
            // The grid is set to single, full-row selection, so the first selected row is the only
            // one; null when nothing is selected.
            if (dataGridView1.SelectedRows == null || dataGridView1.SelectedRows.Count <= 0)
            {
                return null;
            }
            return dataGridView1.SelectedRows[0];
        }
        //..............................................................................................................
        protected virtual RefDriveData GetRefDriveDataForRow(DataGridViewRow row)
        {
            // Never returns null: a missing row, missing cell Tags or a failed cast give
            // RefDriveData with a null axis and drive number 0.
            try
            {
                if (row == null ||
                    row.Cells["Column_AxName"].Tag == null ||
                    row.Cells["Column_AxDrive"].Tag == null)
                {
                    return new RefDriveData(null, 0);
                }
                // The drive number here is the zero-based DriveIndex stored in the drive cell Tag,
                // not a one-based number.
                return new RefDriveData(
                    row.Cells["Column_AxName"].Tag as EvvaVo.AbstractAxis,
                    (int)row.Cells["Column_AxDrive"].Tag
                );
            }
            catch { return new RefDriveData(null, 0); }
        }
        //..............................................................................................................
        protected virtual void OnSelectionChanged(DataGridViewRow row)
        {
            // Listeners are notified first; an exception from a listener is swallowed so the
            // parameter grid is still rebuilt.
            try
            {
                if (SelectedRefDriveDataChanged != null)
                {
                    SelectedRefDriveDataChanged(this, GetRefDriveDataForRow(row));
                }
            }
            catch { }
            try
            {
                // The parameter grid is cleared before the null check, so losing the selection
                // leaves it empty.
                dataGridView2.Rows.Clear();
                if (row == null) return;
                DataGridViewRow newRow = null;
                EvvaVo.AbstractAxis ax = null;
                // The axis is taken from the name cell Tag only when that cell is a text cell; a
                // missing or uncastable drive Tag leaves driveNum at -1.
                DataGridViewTextBoxCell cell = row.Cells["Column_AxName"] as DataGridViewTextBoxCell;
                if (cell != null) ax = row.Cells["Column_AxName"].Tag as EvvaVo.AbstractAxis;
                int driveNum = -1;
                try
                {
                    cell = row.Cells["Column_AxDrive"] as DataGridViewTextBoxCell;
                    if (cell != null && row.Cells["Column_AxDrive"].Tag != null)
                    {
                        driveNum = (int)row.Cells["Column_AxDrive"].Tag;
                    }
                }
                catch { driveNum = -1; }

                int ind = 0;

                // Adds the axis position row. Current and new values both start as the position
                // with three decimals, so pressing OK without editing writes the same position
                // back.
                if (ax != null)
                {
                    ind = dataGridView2.Rows.Add();
                    if (ind >= 0)
                    {
                        newRow = dataGridView2.Rows[ind];
                        // The row Tag tells InternalUpdateInfo2 and the Apply handler how to treat
                        // the row; the header cell Tag carries the axis itself.
                        newRow.Tag = RowTypes.AxCurPos_ax_unit;
                        newRow.HeaderCell.Tag = ax;
                        newRow.Cells["Column_Param"].Value = "Позиция оси";
                        newRow.Cells["Column_CurValue"].Value = ax.Position.ToString("F3");
                        newRow.Cells["Column_NewValue"].Value = ax.Position.ToString("F3");
                        newRow.Cells["Column_Apply"].Value = "OK";
                    }
                }

                // Without a drive index only the axis row is shown and the S3 controls are not
                // refreshed.
                if (driveNum < 0) return;

                var drivePar = _Server.MachParams._NcMachParam_t.DriveMachParam[driveNum];
                // Reads the drive's standard data through the SERCOS driver; if the read fails,
                // the method returns without the drive row and without calling S3RefOnAxisChanged.
                EvvaVo.NcDriverDrvStdData cur_drive_data = new EvvaVo.NcDriverDrvStdData();
                cur_drive_data.Reset();
                cur_drive_data.DriveIndex = (ushort)driveNum;
                if (_Server.NcFunctions.DriverReadDrvStdData(EvvaVo.NcDriverType.SERCOS, ref cur_drive_data) != EvvaVo.ErrorCodes.NoError)
                {
                    return;
                }

                // Adds the commanded drive position row in drive increments; its header cell Tag
                // holds the drive index that the Apply handler uses.
                ind = dataGridView2.Rows.Add();
                if (ind >= 0)
                {
                    newRow = dataGridView2.Rows[ind];
                    newRow.Tag = RowTypes.DrCurPos_dr_unit;
                    newRow.HeaderCell.Tag = driveNum;
                    newRow.Cells["Column_Param"].Value = "Кмд. поз. привода";
                    newRow.Cells["Column_CurValue"].Value = cur_drive_data.CmdData.CmdPos.ToString();
                    newRow.Cells["Column_NewValue"].Value = newRow.Cells["Column_CurValue"].Value;
                    newRow.Cells["Column_Apply"].Value = "OK";
                }

                // Refreshes the SERCOS III controls and cached fields for the drive of the
                // selected row.
                S3RefOnAxisChanged();

            }
            catch { }
        }
        //..............................................................................................................
        private void timer_GUI_Tick(object sender, EventArgs e)
        {
            // The designer timer fires every 500 ms on the UI thread; while the control is hidden
            // the refresh is skipped.
            if (this.Visible)
            {
                InternalUpdateInfo();
            }
        }
        //..............................................................................................................
        protected virtual void UpdateInfo()
        {
            // Entry to InternalUpdateInfo that may be called from any thread; off the UI thread
            // the refresh is queued with BeginInvoke.
            if (this.InvokeRequired)
            {
                EvvaVo.DlgVoid dlg = new EvvaVo.DlgVoid(InternalUpdateInfo);
                this.BeginInvoke(dlg);
            }
            else
            {
                InternalUpdateInfo();
            }
        }
        //..............................................................................................................
        protected virtual int GetAxCount()
        {
            // Counts the axes InternalUpdateChannelGrid would list; returns 0 when there is no
            // channel or axis list.
            if (_activeChannel == null || _activeChannel.AxesList == null) return 0;
            int ax_count = 0;
            {
                foreach (EvvaVo.AbstractAxis ax in _activeChannel.AxesList)
                {
                    if (ax.Type != EvvaVo.CommonAxisType.Feed)
                        continue;

                    if (ax.MotionType != EvvaVo.CommonMotionType.Linear &&
                        ax.MotionType != EvvaVo.CommonMotionType.Rotation &&
                        ax.MotionType != EvvaVo.CommonMotionType.VelSpindle &&
                        ax.MotionType != EvvaVo.CommonMotionType.VelNotSpindle)
                    {
                        continue;
                    }

                    if (ax.DriveIndex < 0) continue;
                    if (ax.DriveIndex >= 32) continue;

                    ax_count++;
                }
            }
            return ax_count;
        }
        //.................................................
        //..............................................................................................................
        protected virtual void InternalUpdateInfo()
        {
            // Periodic refresh: empties the grid when there is nothing to show, rebuilds it when
            // the axis count no longer matches its rows, then updates each row, the parameter grid
            // and the manual tab.
            if (_activeChannel == null || _activeChannel.AxesList == null ||
                _Server == null)
            {
                dataGridView1.Rows.Clear();
                return;
            }

            int ax_count = GetAxCount();
            if (ax_count <= 0)
            {
                dataGridView1.Rows.Clear();
                return;
            }
            try
            {
                // A count mismatch, for example after the channel's axis list changes, triggers a
                // full rebuild before the values are updated.
                if (ax_count != dataGridView1.Rows.Count)
                {
                    InternalUpdateChannelGrid(_activeChannel);
                }
            }
            catch { return; }

            try
            {
                int rows_count = dataGridView1.Rows.Count;
                int i = 0;

                DataGridViewRow row = null;
                EvvaVo.AbstractAxis ax = null;
                double ax_zero_shift_tmp = 0.0;
                double ax_vel_tmp = 0.0;
                // One snapshot of drive data serves all rows of this pass.
                EvvaVo.ALL_DRIVES_OPER_T alldrivedataoper = _Server.DriveOperData;
                for (i = 0; i < rows_count; i++)
                {
                    row = dataGridView1.Rows[i];
                    // Rows are matched back to their axes through the row Tag set during the
                    // rebuild.
                    ax = row.Tag as EvvaVo.AbstractAxis;
                    if (ax == null) continue;
                    if (ax.DriveIndex < 0) continue;
                    if (ax.DriveIndex >= 32) continue;
                    row.Cells["Column_AxProp"].Value = GetAxInfo(ax);
                    row.Cells["Column_AxPos"].Value = ax.Position.ToString("F3");
                    row.Cells["Column_AxZeroShift"].Value = AxZeroShiftString(ax, alldrivedataoper.drives[ax.DriveIndex], out ax_zero_shift_tmp);

                    // Reference strategy and state are filled only by this refresh, so after a
                    // rebuild these cells stay empty until the next timer pass.
                    row.Cells["Column_RefStrat"].Value = EvvaVo.EnumUtilities.GetRefStratShortString(alldrivedataoper.drives[ax.DriveIndex].ref_strat);
                    row.Cells["Column_RefState"].Value = EvvaVo.EnumUtilities.GetRefStateShortString(alldrivedataoper.drives[ax.DriveIndex].ref_state);

                    row.Cells["Column_DrZeroShift"].Value = alldrivedataoper.drives[ax.DriveIndex].zero_shift.ToString();
                    row.Cells["Column_DrvPos"].Value = alldrivedataoper.drives[ax.DriveIndex].cur_pos.ToString();
                    row.Cells["Column_DrvVel"].Value = alldrivedataoper.drives[ax.DriveIndex].cur_vel.ToString();
                    row.Cells["Column_Ref"].Value = alldrivedataoper.drives[ax.DriveIndex].Referred;

                    double ax_pos_tmp = 0.0;
                    // The drive position and velocity are also shown converted into axis units
                    // next to their raw values.
                    row.Cells["Column_DrvAxPos"].Value = DrvAxPosString(ax, alldrivedataoper.drives[ax.DriveIndex].cur_pos, out ax_pos_tmp);

                    row.Cells["Column_DrvAxVel"].Value = DrvAxVelString(ax, alldrivedataoper.drives[ax.DriveIndex].cur_vel, out ax_vel_tmp);
                }

                // Refreshes the current-value column of the parameter grid.
                InternalUpdateInfo2();
            }
            catch { }

            // Ручной
            try
            {
                // Manual tab: without a connected server both axis name boxes are cleared and
                // their Tags reset, and the return also skips the jog pad repaint.
                if (_activeChannel == null || _activeChannel.Server == null ||
                    _activeChannel.Server.ConnectState != EvvaVo.ConnectStates.Connected ||
                    _activeChannel.Server.NcFunctions == null)
                {
                    textBox_manual_ax_1.Text = "";
                    textBox_manual_ax_1.Tag = null;
                    textBox_manual_ax_2.Text = "";
                    textBox_manual_ax_2.Tag = null;
                    return;
                }

                EvvaVo.AbstractAxis ax = null;
                // Shows the names of the axes chosen by the two numeric selectors; an index with
                // no axis leaves the previous name and Tag in place.
                ax = _activeChannel.AxesList.GetAt(_ax_1_index);
                if (ax != null)
                {
                    textBox_manual_ax_1.Text = ax.Name;
                    textBox_manual_ax_1.Tag = ax;
                }
                ax = _activeChannel.AxesList.GetAt(_ax_2_index);
                if (ax != null)
                {
                    textBox_manual_ax_2.Text = ax.Name;
                    textBox_manual_ax_2.Tag = ax;
                }

            }
            catch { }
            // Forces the jog pad to repaint so its position marker follows the axes.
            pictureBox_Manual.Invalidate();
        }
        //..............................................................................................................
        protected virtual void InternalUpdateInfo2()
        {
            // Needs the channel, server, drive machine parameters and NC functions; otherwise the
            // parameter grid keeps its old values.
            if (_activeChannel == null ||
                _Server == null ||
                _Server.MachParams == null ||
                _Server.MachParams._NcMachParam_t.DriveMachParam == null ||
                _Server.NcFunctions == null)
            {
                return;
            }
            int rows_count = dataGridView1.Rows.Count;
            int i = 0;

            DataGridViewRow row = null;
            EvvaVo.AbstractAxis ax = null;
            int drv_num = -1;

            try
            {
                EvvaVo.ALL_DRIVES_OPER_T alldrivedataoper = _Server.DriveOperData;
                // The loops below walk the parameter grid, so the count is taken from it.
                rows_count = dataGridView2.Rows.Count;
                RowTypes row_type = RowTypes.None;
                // First pass finds the drive index: an axis row gives its axis's DriveIndex, a
                // drive row its stored index, and the loop stops at the first non-negative value;
                // rows with other types are skipped.
                for (i = 0; i < rows_count; i++)
                {
                    row = dataGridView2.Rows[i];
                    row_type = (RowTypes)row.Tag;
                    switch (row_type)
                    {
                        case RowTypes.AxCurPos_ax_unit:
                            ax = row.HeaderCell.Tag as EvvaVo.AbstractAxis;
                            if (ax != null) drv_num = ax.DriveIndex;
                            break;
                        case RowTypes.DrCurPos_dr_unit:
                            drv_num = (int)row.HeaderCell.Tag;
                            break;
                        default:
                            continue;
                    }
                    if (drv_num >= 0) break;
                }

                // No drive, or a drive index of 32 or more, leaves the values unchanged.
                if (drv_num < 0) return;
                if (drv_num >= 32) return;

                // Second pass writes the current values: the axis position with three decimals,
                // and the commanded position from the drive snapshot.
                for (i = 0; i < rows_count; i++)
                {
                    row = dataGridView2.Rows[i];
                    row_type = (RowTypes)row.Tag;
                    switch (row_type)
                    {
                        case RowTypes.AxCurPos_ax_unit:
                            ax = row.HeaderCell.Tag as EvvaVo.AbstractAxis;
                            if (ax == null) continue;
                            row.Cells["Column_CurValue"].Value = ax.Position.ToString("F3");
                            break;
                        case RowTypes.DrCurPos_dr_unit:
                            row.Cells["Column_CurValue"].Value = alldrivedataoper.drives[drv_num].cmd_pos.ToString();
                            break;
                    }
                }

            }
            catch { }
        }
        //..............................................................................................................
        private void dataGridView2_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Writes an edited value back to the NC when OK is clicked in the Apply column, then
            // re-reads the values.
            if (_activeChannel == null ||
                _Server == null ||
                _Server.MachParams == null ||
                _Server.MachParams._NcMachParam_t.DriveMachParam == null ||
                _Server.NcFunctions == null)
            {
                return;
            }
            try
            {
                DataGridViewRow row = dataGridView2.Rows[e.RowIndex];
                RowTypes row_type = (RowTypes)row.Tag;

                EvvaVo.AbstractAxis ax = null;
                double _new_pos = 0.0;
                // Clicks in any column other than Apply do nothing; the row type decides which
                // call is made.
                if (e.ColumnIndex != dataGridView2.Columns["Column_Apply"].Index) return;

                int driveNum = 0;
                int _new_pos_drive = 0;
                switch (row_type)
                {
                    case RowTypes.AxCurPos_ax_unit:
                        ax = row.HeaderCell.Tag as EvvaVo.AbstractAxis;
                        if (ax == null) return;
                        // The axis row's new value is parsed as a double in the current culture
                        // and sent with SetRefAxPos for the axis index; text that does not parse
                        // sends nothing.
                        if (double.TryParse((string)row.Cells["Column_NewValue"].Value, out _new_pos))
                        {
                            _Server.NcFunctions.SetRefAxPos(ax.Index, _new_pos);
                        }
                        else return;
                        break;
                    case RowTypes.DrCurPos_dr_unit:
                        driveNum = (int)row.HeaderCell.Tag;
                        if (driveNum < 0) return;
                        // The drive row's new value must be a whole number of drive increments and
                        // goes to SetRefDrPos for the stored drive index.
                        if (int.TryParse((string)row.Cells["Column_NewValue"].Value, out _new_pos_drive))
                        {
                            _Server.NcFunctions.SetRefDrPos(driveNum, _new_pos_drive);
                        }
                        else return;
                        break;
                    default:
                        return;
                }

                // Считываем новые данные
                InternalUpdateInfo2();
            }
            catch { }

        }
        //..............................................................................................................
        private void button_Start_MDI_Click(object sender, EventArgs e)
        {
            // Same connection guard as the other NC buttons: no channel, no server, a state other
            // than Connected or no NC functions means nothing is sent.
            if (_activeChannel == null || _activeChannel.Server == null ||
            _activeChannel.Server.ConnectState != EvvaVo.ConnectStates.Connected ||
            _activeChannel.Server.NcFunctions == null)
            {
                return;
            }
            // Switches the channel to MDI if needed, passing 2000 as the wait limit; any error
            // stops here.
            if (_activeChannel.ChangeChannelModeIfNecessary(EvvaVo.ChannelModes.MDI, 2000) != EvvaVo.ErrorCodes.NoError) return;

            // The whole text box, up to its 512-character limit, is sent as the channel's MDI
            // program.
            _activeChannel.Server.NcFunctions.SetChannelMdiString(_activeChannel.Number, textBox_MDI.Text);

            // Starts the program only once the channel reports Ready, waiting with a limit of
            // 5000.
            if (_activeChannel.WaitForState(EvvaVo.ChannelStates.Ready, 5000) != EvvaVo.ErrorCodes.NoError) return;

            _activeChannel.Server.NcFunctions.ProcessStart(_activeChannel.Number);

        }
        //..............................................................................................................
        private void button_NcStop_Click(object sender, EventArgs e)
        {
            if (_activeChannel == null || _activeChannel.Server == null ||
            _activeChannel.Server.ConnectState != EvvaVo.ConnectStates.Connected ||
            _activeChannel.Server.NcFunctions == null)
            {
                return;
            }
            // Stops processing on the active channel.
            _activeChannel.Server.NcFunctions.ProcessStop(_activeChannel.Number);
        }
        //..............................................................................................................
        private void button_clear_MDI_Click(object sender, EventArgs e)
        {
            // Empties the MDI text; nothing is sent to the NC.
            textBox_MDI.Text = "";
        }
        //..............................................................................................................
        private void button_set_MDI_Click(object sender, EventArgs e)
        {
            // Alternates between two fixed test blocks: the first block is replaced by the return
            // move, and any other text, including the default, is replaced by the first block.
            if (textBox_MDI.Text == "G01 X200 F100")
            {
                textBox_MDI.Text = "G01 X0 F100";
            }else
            {
                textBox_MDI.Text = "G01 X200 F100";
            }
        }
        //..............................................................................................................
        private double _jog_value = 1.0;
        /// <summary>
        /// Mirrors the Jog cont. toggle: when true, the plus and minus buttons jog by velocity and
        /// lhc_HandwheelMove ignores wheel moves.
        /// </summary>
        private bool _jog_cont;
        //..............................................................................................................
        private int GetAxDist()
        {
            // Converts _jog_value into channel increments through GetAxPosDiscr, or returns 0 when
            // not connected.
            if (_activeChannel == null || _activeChannel.Server == null ||
                _activeChannel.Server.ConnectState != EvvaVo.ConnectStates.Connected ||
                _activeChannel.Server.NcFunctions == null)
            {
                return 0;
            }
            return _activeChannel.GetAxPosDiscr(_jog_value);
        }
        //..............................................................................................................
        private void SetJogValueText()
        {
            // The step button shows the current jog value with four decimals, whether it came from
            // the cycle button or the text box.
            button_RapidMulti.Text = _jog_value.ToString("F4");
        }
        //..............................................................................................................
        private void button_minus_Click(object sender, EventArgs e)
        {
            // Jogs the axis chosen by the first selector in the negative direction, after
            // switching the channel to Jog mode.
            if (_activeChannel == null || _activeChannel.Server == null ||
                _activeChannel.Server.ConnectState != EvvaVo.ConnectStates.Connected ||
                _activeChannel.Server.NcFunctions == null)
            {
                return;
            }
            // Mode change uses 2000 as the wait limit; any error cancels the jog.
            if (_activeChannel.ChangeChannelModeIfNecessary(EvvaVo.ChannelModes.Jog, 2000) != EvvaVo.ErrorCodes.NoError) return;

            EvvaVo.AbstractAxis ax = null;
            // The first selector's index is used for both the lookup and the jog call; the second
            // selector is used only by the jog pad.
            ax = _activeChannel.AxesList.GetAt(_ax_1_index);
            if (ax == null) return;

            int jog_offset = 0;
            double AxisDiscrLinRot = 0, SpindleDiscr = 0, AxisDiscrVel = 0;
            // GetAxDiscr fills three discretisation values; the step jog uses the first and the
            // continuous jog the second, and a failed read cancels the jog.
            if (_activeChannel.Server.NcFunctions.GetAxDiscr(ax.Index,
                out AxisDiscrLinRot, out SpindleDiscr, out AxisDiscrVel) != EvvaVo.ErrorCodes.NoError)
            {
                return;
            }

            if (!_jog_cont)
            {
                if (AxisDiscrLinRot <= 0) return;
                // Rounds the step to the nearest increment with halves rounding down: 5 at 0.001
                // gives ceil(4999.5) = 5000, while 2.5 increments become 2. The negated offset is
                // sent as a relative move.
                jog_offset = (int)Math.Ceiling(_jog_value / AxisDiscrLinRot - 0.5);
                _activeChannel.Server.NcFunctions.NcJogRelPos(EvvaVo.NcAxAssignment.ChanAx,_activeChannel.Number, _ax_1_index, -jog_offset);
            }
            else
            {
                // Continuous mode treats _jog_value as a velocity, scales it by the second
                // discretisation value and sends it negated to NcJogVel.
                jog_offset = (int)Math.Ceiling(_jog_value / SpindleDiscr - 0.5);
                _activeChannel.Server.NcFunctions.NcJogVel(EvvaVo.NcAxAssignment.ChanAx, _activeChannel.Number, _ax_1_index, -jog_offset);

            }
        }
        //..............................................................................................................
        private void button_plus_Click(object sender, EventArgs e)
        {
            // Same as button_minus with a positive offset; the mode switch, axis choice and
            // rounding are identical.
            if (_activeChannel == null || _activeChannel.Server == null ||
                _activeChannel.Server.ConnectState != EvvaVo.ConnectStates.Connected ||
                _activeChannel.Server.NcFunctions == null)
            {
                return;
            }
            if (_activeChannel.ChangeChannelModeIfNecessary(EvvaVo.ChannelModes.Jog, 2000) != EvvaVo.ErrorCodes.NoError) return;

            EvvaVo.AbstractAxis ax = null;
            ax = _activeChannel.AxesList.GetAt(_ax_1_index);
            if (ax == null) return;

            int jog_offset = 0;
            double AxisDiscrLinRot = 0, SpindleDiscr = 0, AxisDiscrVel = 0;
            if (_activeChannel.Server.NcFunctions.GetAxDiscr(ax.Index,
                out AxisDiscrLinRot, out SpindleDiscr, out AxisDiscrVel) != EvvaVo.ErrorCodes.NoError)
            {
                return;
            }

            if (!_jog_cont)
            {
                if (AxisDiscrLinRot <= 0) return;
                jog_offset = (int)Math.Ceiling(_jog_value / AxisDiscrLinRot - 0.5);
                _activeChannel.Server.NcFunctions.NcJogRelPos(EvvaVo.NcAxAssignment.ChanAx, _activeChannel.Number, _ax_1_index, jog_offset);
            }
            else
            {
                jog_offset = (int)Math.Ceiling(_jog_value / SpindleDiscr - 0.5);
                _activeChannel.Server.NcFunctions.NcJogVel(EvvaVo.NcAxAssignment.ChanAx, _activeChannel.Number, _ax_1_index, jog_offset);
            }
        }
        //..............................................................................................................
        private void checkBox_JogCont_CheckedChanged(object sender, EventArgs e)
        {
            // Keeps _jog_cont in step with the toggle.
            _jog_cont = checkBox_JogCont.Checked;

        }
        //..............................................................................................................
        private void button_RapidMulti_Click(object sender, EventArgs e)
        {
            // Cycles the step through 1, 2, 5, 10, 20, 50, 100 and back to 1; any value typed into
            // the text box that is not on this list, such as 3, restarts the cycle at 1.
            if (_jog_value == 1.0) _jog_value = 2.0;
            else if (_jog_value == 2.0) _jog_value = 5.0;
            else if (_jog_value == 5.0) _jog_value = 10.0;
            else if (_jog_value == 10.0) _jog_value = 20.0;
            else if (_jog_value == 20.0) _jog_value = 50.0;
            else if (_jog_value == 50.0) _jog_value = 100.0;
            else _jog_value = 1.0;
            SetJogValueText();
        }
        //..............................................................................................................

        private void button_mode_Manual_Click(object sender, EventArgs e)
        {
            if (_activeChannel == null || _activeChannel.Server == null ||
            _activeChannel.Server.ConnectState != EvvaVo.ConnectStates.Connected ||
            _activeChannel.Server.NcFunctions == null)
            {
                return;
            }
            // Requests Manual mode directly; the jog pad sends velocities only while the channel
            // is in Manual.
            _activeChannel.Server.NcFunctions.SetChannelMode(_activeChannel.Number, EvvaVo.ChannelModes.Manual);
        }
        //..............................................................................................................
        private void pictureBox_Manual_MouseMove(object sender, MouseEventArgs e)
        {
            // Only drags with the left button update the pad, and UpdateManualMove ignores them
            // until MouseDown has started the pad.
            if (e.Button != MouseButtons.Left) return;
            _manual_mouse_pt = e.Location;
            UpdateManualMove();
        }
        //..............................................................................................................
        private void pictureBox_Manual_MouseLeave(object sender, EventArgs e)
        {
            // Leaving the pad stops both axes, even while the button is still held.
            StopManualMove();
        }
        //..............................................................................................................
        private void pictureBox_Manual_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            // The pad starts only with a connected server; it turns green and sends a first
            // velocity for the press point.
            if (_activeChannel == null || _activeChannel.Server == null ||
            _activeChannel.Server.ConnectState != EvvaVo.ConnectStates.Connected ||
            _activeChannel.Server.NcFunctions == null)
            {
                return;
            }
            pictureBox_Manual.BackColor = Color.Green;
            _manual_mouse_pt = e.Location;
            _manual_mode_started = true;
            UpdateManualMove();
        }
        //..............................................................................................................
        private void pictureBox_Manual_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left) return;
            // Releasing the left button stops both axes.
            StopManualMove();
        }
        //..............................................................................................................
        private Point _manual_mouse_pt;
        /// <summary>
        /// Offset of the pointer from the pad centre in pixels, X to the right and Y upward; reset
        /// to zero when the pad stops.
        /// </summary>
        private Point _manual_pt_value;
        /// <summary>
        /// True between a valid left press and the stop; it gates UpdateManualMove, StopManualMove
        /// and the text drawn in Paint.
        /// </summary>
        private bool _manual_mode_started;
        private void pictureBox_Manual_Paint(object sender, PaintEventArgs e)
        {
            // The two diagonals form a fixed background through the pad centre.
            using (Pen pen2 = new Pen(Color.Black, 1.0f))
            {
                e.Graphics.DrawLine(pen2, 0, 0, pictureBox_Manual.ClientRectangle.Width, pictureBox_Manual.ClientRectangle.Height);
                e.Graphics.DrawLine(pen2, pictureBox_Manual.ClientRectangle.Width, 0, 0, pictureBox_Manual.ClientRectangle.Height);
            }

            // While idle only the position marker is drawn.
            if (!_manual_mode_started)
            {
                PictureBoxPaintAxes(e.Graphics);
                return;
            }

            // Shows the scaled pad values, before the factor of 1000 applied when they are sent.
            int mx = GetNonLinearValue(_manual_pt_value.X);
            int my = GetNonLinearValue(_manual_pt_value.Y);
            string s = "X = " + mx.ToString() + "\r\nY = " + my.ToString();
            using (Font arial = new Font("Arial", 10))
            {
                using (Brush mybrush = new SolidBrush(Color.White))
                {
                    e.Graphics.DrawString(s, arial, mybrush, e.ClipRectangle);
                }
            }
            PictureBoxPaintAxes(e.Graphics);
        }
        //..............................................................................................................
        private void PictureBoxPaintAxes(Graphics gr)
        {
            // Draws a red cross at the positions of the two selected axes, scaled so the pad spans
            // each axis from its left to its right end position.
            if (_activeChannel == null ||
                _activeChannel.AxesList == null ||
                _activeChannel.Server == null ||
                _activeChannel.Server.ConnectState != EvvaVo.ConnectStates.Connected ||
                _activeChannel.Server.NcFunctions == null)
            {
                return;
            }
            EvvaVo.MachParamData mp = _activeChannel.Server.MachParams;
            if (mp == null)
            {
                return;
            }


            // The first selected axis maps to the horizontal and the second to the vertical; both
            // must exist.
            EvvaVo.AbstractAxis ax1 = _activeChannel.AxesList.GetAt(_ax_1_index);
            EvvaVo.AbstractAxis ax2 = _activeChannel.AxesList.GetAt(_ax_2_index);
            if (ax1 == null || ax2 == null) return;



            double PosDiscr = 0.0;
            double AxLeftPos = 0.0;
            double AxRightPos = 0.0;
            double AyBottomPos = 0.0;
            double AyUpPos = 0.0;
            try
            {
                int AxLeftPosDiscr = 0;
                int AxRightPosDiscr = 0;
                int AyBottomPosDiscr = 0;
                int AyUpPosDiscr = 0;
                // The channel's position discretisation is stored in millionths, so 1000 gives
                // 0.001; the channel number is one-based, hence the minus one.
                PosDiscr = (1.0f * (float)mp.Data.ChannelMachParam[_activeChannel.Number - 1].pos_discr) / 1000000.0f;

                // End positions are in increments; with 0.001 an end of -500000 becomes -500 in
                // axis units.
                AxLeftPosDiscr = mp.Data.AxesMachParam[ax1.Index].m_LeftEndPos;
                AxRightPosDiscr = mp.Data.AxesMachParam[ax1.Index].m_RightEndPos;
                AyBottomPosDiscr = mp.Data.AxesMachParam[ax2.Index].m_LeftEndPos;
                AyUpPosDiscr = mp.Data.AxesMachParam[ax2.Index].m_RightEndPos;

                AxLeftPos = PosDiscr * AxLeftPosDiscr;
                AxRightPos = PosDiscr * AxRightPosDiscr;
                AyBottomPos = PosDiscr * AyBottomPosDiscr;
                AyUpPos = PosDiscr * AyUpPosDiscr;
            }
            catch { return; }

            // Empty or reversed ranges are not drawn, which also keeps both scale factors below
            // from being zero.
            if (AxRightPos <= AxLeftPos || AyUpPos <= AyBottomPos) return;



            // Axis units per pixel: a travel from -500 to 500 across 362 pixels gives about 2.76.
            double PixDiscr_x = (AxRightPos - AxLeftPos) / pictureBox_Manual.ClientRectangle.Width;
            double PixDiscr_y = (AyUpPos - AyBottomPos) / pictureBox_Manual.ClientRectangle.Height; ;

            double Ax = ax1.Position;
            double Ay = ax2.Position;
            // Example: position 0 on that range maps to pixel 500 / 2.76, about 181, the centre. Y
            // is flipped so larger positions appear higher.
            float pix_x = (float)((Ax - AxLeftPos) / PixDiscr_x);
            float pix_y = pictureBox_Manual.ClientRectangle.Height - (float)((Ay - AyBottomPos) / PixDiscr_y);

            using (Pen pen2 = new Pen(Color.Red, 1.0f))
            {
                DrawPoint(gr, pen2, pix_x, pix_y);
            }

        }
        //..............................................................................................................
        private void DrawPoint(Graphics gr, Pen pen, float pix_x, float pix_y)
        {
            // Draws a cross of two diagonals reaching 3 pixels each way from the point.
            float d_pix_x = 3f;
            gr.DrawLine(pen, pix_x - d_pix_x, pix_y - d_pix_x, pix_x + d_pix_x, pix_y + d_pix_x);
            gr.DrawLine(pen, pix_x - d_pix_x, pix_y + d_pix_x, pix_x + d_pix_x, pix_y - d_pix_x);
        }
        //..............................................................................................................
        private void StopManualMove()
        {
            // Acts only if the pad was started, so a MouseUp after a MouseLeave does not send the
            // zero velocities twice.
            if (!_manual_mode_started) return;
            _manual_mode_started = false;
            _manual_pt_value.X = 0;
            _manual_pt_value.Y = 0;
            pictureBox_Manual.BackColor = Color.Gray;
            // Sends velocity 0 to both axes; SetChannelManualMove drops this if the channel is no
            // longer in Manual.
            SetChannelManualMove(0, 0);
        }
        //..............................................................................................................
        private void SetChannelManualMove(int x, int y)
        {
            // Sends jog velocities to the two selected axes; nothing is sent unless the server is
            // connected and the channel is in Manual mode.
            if (_activeChannel == null ||
                _activeChannel.AxesList == null ||
                _activeChannel.Server == null ||
                _activeChannel.Server.ConnectState != EvvaVo.ConnectStates.Connected ||
                _activeChannel.Server.NcFunctions == null)
            {
                return;
            }
            if (_activeChannel.Mode != EvvaVo.ChannelModes.Manual) return;

            try
            {
                // The two calls are independent; an exception from either is swallowed.
                _activeChannel.Server.NcFunctions.NcJogVel(EvvaVo.NcAxAssignment.ChanAx, _activeChannel.Number, _ax_1_index, x);
                _activeChannel.Server.NcFunctions.NcJogVel(EvvaVo.NcAxAssignment.ChanAx, _activeChannel.Number, _ax_2_index, y);
            }
            catch { }

        }
        //..............................................................................................................
        private int GetNonLinearValue(int value)
        {
            // Squares the pixel offset to give finer control near the centre. The first division
            // is an integer division, so offsets from -9 to 9 give 0. Example: 55 → 5 → 25 / 10 =
            // 2.5 → 3; -55 gives -3; 100 gives 10.
            if (value == 0)
                return value;
            bool isNeg = false;
            if (value < 0) isNeg = true;
            double dVal = value / 10;
            dVal = (dVal * dVal) / 10;
            dVal = Math.Ceiling(dVal);
            if (isNeg) dVal = -dVal;
            return (int)dVal;
        }
        //..............................................................................................................
        private void UpdateManualMove()
        {
            if (!_manual_mode_started) return;

            // Offset from the pad centre, with Y inverted so moving the pointer up gives a
            // positive value.
            _manual_pt_value.X = _manual_mouse_pt.X - (pictureBox_Manual.ClientRectangle.Width / 2);
            _manual_pt_value.Y = (pictureBox_Manual.ClientRectangle.Height / 2) - _manual_mouse_pt.Y;
            // Example on a 362 × 164 pad: the pointer at (281, 22) gives offsets 100 and 60,
            // scaled to 10 and 4, and sent as velocities 10000 and 4000.
            int xval = GetNonLinearValue(_manual_pt_value.X);
            int yval = GetNonLinearValue(_manual_pt_value.Y);

            xval = xval * 1000;
            yval = yval * 1000;

            SetChannelManualMove(xval, yval);
        }
        //..............................................................................................................
        private void button_MDI_reset_Click(object sender, EventArgs e)
        {
            if (_activeChannel == null || _activeChannel.Server == null ||
            _activeChannel.Server.ConnectState != EvvaVo.ConnectStates.Connected ||
            _activeChannel.Server.NcFunctions == null)
            {
                return;
            }
            // Resets the active channel.
            _activeChannel.Server.NcFunctions.ChannelReset(_activeChannel.Number);
        }
        //..............................................................................................................
        private void button_MDI_stop_Click(object sender, EventArgs e)
        {
            if (_activeChannel == null || _activeChannel.Server == null ||
            _activeChannel.Server.ConnectState != EvvaVo.ConnectStates.Connected ||
            _activeChannel.Server.NcFunctions == null)
            {
                return;
            }
            // Stops processing on the active channel, the same call as the manual tab's NC stop.
            _activeChannel.Server.NcFunctions.ProcessStop(_activeChannel.Number);
        }
        //..............................................................................................................
        private int _ax_1_index;
        /// <summary>
        /// Index into the channel axis list for the pad's vertical axis; it starts at 1 to match
        /// the second selector's designer value, while the first index starts at 0.
        /// </summary>
        private int _ax_2_index = 1;
        private void numericUpDown_manual_ax1_ValueChanged(object sender, EventArgs e)
        {
            // The selectors range from 0 to 15; an index with no axis makes the jog buttons and
            // the pad do nothing.
            _ax_1_index = (int)numericUpDown_manual_ax1.Value;
        }
        //..............................................................................................................
        private void numericUpDown_manual_ax2_ValueChanged(object sender, EventArgs e)
        {
            _ax_2_index = (int)numericUpDown_manual_ax2.Value;
        }
        //..............................................................................................................
        private void SetJogValueFromEdit()
        {
            // Accepts only text that parses in the current culture to a value of zero or more;
            // anything else leaves _jog_value and the step button unchanged.
            double jog_val = _jog_value;
            try
            {
                if (double.TryParse(textBox_JogValue.Text, out jog_val) && jog_val >= 0.0)
                {
                    _jog_value = jog_val;
                    SetJogValueText();
                }
            }
            catch { }
        }
        //..............................................................................................................
        private void textBox_JogValue_TextChanged(object sender, EventArgs e)
        {
            // Runs on every keystroke, so each intermediate text that parses becomes the jog value
            // at once.
            SetJogValueFromEdit();
        }
        //..............................................................................................................
        private void textBox_JogValue_Enter(object sender, EventArgs e)
        {
            // Re-applies the box text when it gets focus, which brings the field back in step
            // after the cycle button changed it.
            SetJogValueFromEdit();
        }
        //..............................................................................................................
        protected enum RowTypes
        {
            /// <summary>
            /// Stored in the Tag of each parameter-grid row to choose how InternalUpdateInfo2 and
            /// the Apply handler treat it.
            /// </summary>
            None = 0,
            AxCurPos_ax_unit = 1,
            DrCurPos_dr_unit = 2,
            AxZeroShift_ax_unit = 3,
            DrZeroShift_dr_unit = 4,
        }
        //..............................................................................................................
        private void labButtonsControl_hp_ButtonClickNum(object sender, ControlClickData<Button> e)
        {
            // Button numbers 1 to 8 map to home positions 0 to 7; any other number is ignored.
            if (e.controlNum <= 0 || e.controlNum > 8) return;
            if (_activeChannel == null || _activeChannel.Server == null ||
            _activeChannel.Server.ConnectState != EvvaVo.ConnectStates.Connected ||
            _activeChannel.Server.NcFunctions == null)
            {
                return;
            }
            _activeChannel.Server.NcFunctions.ChannelGoToHomePosition(_activeChannel.Number, (uint)(e.controlNum - 1));
        }

        //..............................................................................................................
        private void tabControl_drives_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Activates the drives view only while its tab is shown.
            ActivateChanDrivesControlIfNecessary();
        }
        //..............................................................................................................
        private bool PrepareSercansData(ref EvvaVo.NcDriverSercansData sercansData)
        {
            // Requires a connected server whose SERCOS driver wrapper has been created.
            if (_Server == null || _Server.ConnectState != EvvaVo.ConnectStates.Connected || _Server.NcFunctions == null ||
                _Server.NcFunctions.IsDriverWrapperCreated(EvvaVo.NcDriverType.SERCOS) != EvvaVo.ErrorCodes.NoError)
            {
                return false;
            }

            sercansData.Reset();
            // Sends Get_Sercans_3 for the Sercos3 handler; the reply must succeed and carry a
            // non-zero mapped address.
            sercansData.Command = EvvaVo.SercansCommands.Get_Sercans_3;
            sercansData.SercansType = EvvaVo.InterruptHandlerType.Sercos3;

            if (_Server.NcFunctions.DriverHandleSercansData(EvvaVo.NcDriverType.SERCOS,
                ref sercansData) != EvvaVo.ErrorCodes.NoError ||
                sercansData.MappedAddress == 0)
            {
                return false;
            }

            // Clears the reply but keeps the mapped address, so the caller only fills in the
            // command, data and size.
            UInt64 mappedAddress = sercansData.MappedAddress;
            sercansData.Reset();
            sercansData.MappedAddress = mappedAddress;

            return true;
        }
        //..............................................................................................................
        private bool S3RefIsDriveSercos3 = false;
        /// <summary>
        /// Homing word read from S-0-0147 of the selected drive. Bit 0 selects the negative
        /// direction and bit 3 the optional encoder; the movement step also uses bit 0 for the sign
        /// of the distance.
        /// </summary>
        private ushort S3RefDriveHomingParameter = 0;
        /// <summary>
        /// Address of the selected SERCOS III drive, taken from its standard data and used by every
        /// S3 command.
        /// </summary>
        private ushort S3RefDriveAddress = 0;
        /// <summary>
        /// Refreshes S3RefIsDriveSercos3, the drive address, the homing word and the S3 controls
        /// for the selected row's drive.
        /// </summary>
        private void S3RefOnAxisChanged()
        {
            // Re-reads the selected row, so the result follows the current selection regardless of
            // the caller.
            RefDriveData data = GetRefDriveDataForRow(GetSelectedRow());
            if (data == null)
            {
                return;
            }

            EvvaVo.NcDriverDrvStdData cur_drive_data = new EvvaVo.NcDriverDrvStdData();
            cur_drive_data.Reset();
            cur_drive_data.DriveIndex = (ushort)data.ax.DriveIndex;
            // A failed read returns early and keeps the previous flag, address and homing word.
            if (_Server.NcFunctions.DriverReadDrvStdData(EvvaVo.NcDriverType.SERCOS, ref cur_drive_data)
                != EvvaVo.ErrorCodes.NoError)
            {
                return;
            }
            // Only a SERCOS III drive enables the direction and encoder groups and the
            // drive-controlled button; any other type disables them and clears the flag that the
            // S3 handlers check.
            if (cur_drive_data.DriveType == EvvaVo.InterruptHandlerType.Sercos3)
            {
                groupBox1.Enabled = true;
                groupBox2.Enabled = true;
                S3RefIsDriveSercos3 = true;
                S3RefDriveAddress = cur_drive_data.DriveAddress;

                button_SIIIRef_DriveControlled.Enabled = true;
            }
            else
            {
                groupBox1.Enabled = false;
                groupBox2.Enabled = false;
                S3RefIsDriveSercos3 = false;

                button_SIIIRef_DriveControlled.Enabled = false;
                return;
            }

            EvvaVo.HMI_SERVICE_CHN parValue;
            // Опорная точка S-0-0147
            if (_Server.Sercans_Hmi_ReadSimpleValue(EvvaVo.InterruptHandlerType.Sercos3,
                EvvaVo.SERCOS_PARAM_TYPE.S, 0, 147,
                0, 0, cur_drive_data.DriveAddress, out parValue) != EvvaVo.ErrorCodes.NoError) return;

            // Caches the first word of S-0-0147 for the prepare and movement steps.
            S3RefDriveHomingParameter = parValue.Data.uWord[0];

            // Bit 0 set selects the negative direction; clear selects the positive one.
            if ((S3RefDriveHomingParameter & 0x00000001) > 0)
            {
                radioButton_RefDirectionNegative.Checked = true;
            }
            else
            {
                radioButton_RefDirectionPositive.Checked = true;                
            }
            // Bit 3 set selects the optional encoder; clear selects the motor encoder.
            if ((S3RefDriveHomingParameter & 0x00000008) > 0)
            {
                radioButton_OptionalEncoder.Checked = true;
            }
            else
            {
                radioButton_MotorEncoder.Checked = true;
            }
        }
        //..............................................................................................................
        private void button_SIIIRefPrapare_Click(object sender, EventArgs e)
        {

            // Step 1: writes S-0-0407 through the NC driver, reads S-0-0408, then writes the
            // cached homing word back to S-0-0147. Each driver call must succeed before the next
            // one runs; the first failure returns.
            RefDriveData data = GetRefDriveDataForRow(GetSelectedRow());
            if (data == null)
            {
                return;
            }

            if (!S3RefIsDriveSercos3)
            {
                return;
            }

            UInt32 eidn3 = 0;

            // Опорная точка S-0-0407
            eidn3 = _Server.Sercans_GetEIDN3(EvvaVo.SERCOS_PARAM_TYPE.S, 0, 407, 0, 0);
            EvvaVo.NcDriverSercansData sercansData = new EvvaVo.NcDriverSercansData();
            if (!PrepareSercansData(ref sercansData))
            {
                return;
            }
            sercansData.Command = EvvaVo.SercansCommands.Nc_Write;
            sercansData.SercansType = EvvaVo.InterruptHandlerType.Sercos3;
            // Адрес привода, который указан в конфигу.файле PcNcConfig.cfg раздел sercos
            sercansData.Data[0] = (byte)data.ax.DriveIndex;
            // Request layout: byte 0 the drive index, byte 1 zero, bytes 2 to 5 the 32-bit EIDN in
            // the machine's byte order, byte 6 zero, seven bytes in all.
            sercansData.Data[1] = 0;
            Array.Copy(BitConverter.GetBytes(eidn3), 0, sercansData.Data, 2, 4);
            sercansData.Data[6] = 0;
            sercansData.Size = 7;
            if (_Server.NcFunctions.DriverHandleSercansData(EvvaVo.NcDriverType.SERCOS,
                ref sercansData) != EvvaVo.ErrorCodes.NoError)
            {
                return;
            }

            // Опорная точка S-0-0408
            eidn3 = _Server.Sercans_GetEIDN3(EvvaVo.SERCOS_PARAM_TYPE.S, 0, 408, 0, 0);
            // A new buffer and a freshly fetched mapped address are used for the second request.
            sercansData = new EvvaVo.NcDriverSercansData();
            if (!PrepareSercansData(ref sercansData))
            {
                return;
            }
            // Same layout as the write, sent as a read; only the error code of the reply is
            // checked.
            sercansData.Command = EvvaVo.SercansCommands.Nc_Read;
            sercansData.SercansType = EvvaVo.InterruptHandlerType.Sercos3;
            sercansData.Data[0] = (byte)data.ax.DriveIndex;
            sercansData.Data[1] = 0;
            Array.Copy(BitConverter.GetBytes(eidn3), 0, sercansData.Data, 2, 4);
            sercansData.Data[6] = 0;
            sercansData.Size = 7;
            if (_Server.NcFunctions.DriverHandleSercansData(EvvaVo.NcDriverType.SERCOS,
                ref sercansData) != EvvaVo.ErrorCodes.NoError)
            {
                return;
            }

            EvvaVo.HMI_SERVICE_CHN parValue = new EvvaVo.HMI_SERVICE_CHN();
            // The word written back is the one cached by S3RefOnAxisChanged, with a length of two
            // bytes.
            parValue.Data.uWord[0] = S3RefDriveHomingParameter;
            parValue.ActLen = 2;
            // Опорная точка S-0-0147
            _Server.Sercans_Hmi_WriteSimpleValue(EvvaVo.InterruptHandlerType.Sercos3,
                EvvaVo.SERCOS_PARAM_TYPE.S, 0, 147,
                0, 0, S3RefDriveAddress, parValue);
        }
        //..............................................................................................................
        private void button_SIIIRefMovement_Click(object sender, EventArgs e)
        {
            // Step 2: sets the S-0-0146 command on the drive, clears a drive error, then loads a
            // relative MDI move of the entered distance.
            RefDriveData data = GetRefDriveDataForRow(GetSelectedRow());
            if (data == null)
            {
                return;
            }

            if (!S3RefIsDriveSercos3)
            {
                return;
            }

            int distance = 0;
            // The distance must be a whole number; bit 0 of the homing word flips its sign so the
            // move follows the configured direction.
            if (!int.TryParse(textBox_RefDistance.Text, out distance))
            {
                return;
            }
            else
            {
                if ((S3RefDriveHomingParameter & 0x00000001) > 0)
                {
                    distance = -distance;
                }
            }
            data.ax.Channel.GetAxPosDiscr(distance);


            UInt32 eidn3 = _Server.Sercans_GetEIDN3(
                EvvaVo.SERCOS_PARAM_TYPE.S,
                0, 146, 0, 0);

            // Sets the S-0-0146 command on the drive address cached from the selection, then
            // pauses the UI thread for one second.
            if (_Server.Sercans_Hmi_SendCommand3(eidn3, S3RefDriveAddress,
                EvvaVo.SERCANS_COMMAND_TYPE.SET) !=
                EvvaVo.ErrorCodes.NoError)
            {
                return;
            }
            System.Threading.Thread.Sleep(1000);

            // Sends ClearA022 with the two data bytes 0 and 1; both the transport result and the
            // drive's own error code must be NoError.
            var drv_cmd = new EvvaVo.NcDriverDriveCommand();
            drv_cmd.DriveIndex = (ushort)data.ax.DriveIndex;
            drv_cmd.Command = EvvaVo.DriveCmdCodes.ClearA022;
            drv_cmd.Size = 2;
            drv_cmd.Data[0] = 0;
            drv_cmd.Data[1] = 1;
            if (_Server.DriverHandleDriveCommand(EvvaVo.NcDriverType.SERCOS, ref drv_cmd) !=
                EvvaVo.ErrorCodes.NoError
                || drv_cmd.CmdErrorCode != EvvaVo.DriveCmdErrorCodes.NoError)
            {
                return;
            }

            // Example: axis X with distance 20 and bit 0 clear gives "G91 G01 X20 F200". The
            // string is only set as the channel's MDI program; nothing here starts it.
            string str0 = string.Format("G91 G01 {0}{1} F{2}", data.ax.Name, distance, 200);
            _Server.NcFunctions.SetChannelMdiString(data.ax.Channel.Number, str0);
        }
        //..............................................................................................................
        private void button_SIIIRefDisplacement_Click(object sender, EventArgs e)
        {
            // Step 3: sets the S-0-0171 command on the cached drive address and pauses one second;
            // it does not check the selection or the SERCOS III flag.
            UInt32 eidn3 = _Server.Sercans_GetEIDN3(
                EvvaVo.SERCOS_PARAM_TYPE.S,
                0, 171, 0, 0);
            if (_Server.Sercans_Hmi_SendCommand3(eidn3, S3RefDriveAddress,
                EvvaVo.SERCANS_COMMAND_TYPE.SET) !=
                EvvaVo.ErrorCodes.NoError)
            {
                return;
            }
            System.Threading.Thread.Sleep(1000);
        }
        //..............................................................................................................
        private void button_Refresh_Click(object sender, EventArgs e)
        {
            // Reads S-0-0173, S-0-0174, S-0-0176 and S-0-0178 from the cached drive as signed
            // 32-bit values into the four boxes; the first failed read stops the sequence and
            // leaves the later boxes as they were.
            EvvaVo.HMI_SERVICE_CHN parValue;
            // "Позиция метки 1"  S-0-0173
            if (_Server.Sercans_Hmi_ReadSimpleValue(EvvaVo.InterruptHandlerType.Sercos3,
                EvvaVo.SERCOS_PARAM_TYPE.S, 0, 173,
                0, 0, S3RefDriveAddress, out parValue) != EvvaVo.ErrorCodes.NoError) return;
            Int32 markerPosA = parValue.Data.sLong[0];
            textBox_MarkerA.Text = markerPosA.ToString();


            // "Позиция метки 2"  S-0-0174
            if (_Server.Sercans_Hmi_ReadSimpleValue(EvvaVo.InterruptHandlerType.Sercos3,
                EvvaVo.SERCOS_PARAM_TYPE.S, 0, 174,
                0, 0, S3RefDriveAddress, out parValue) != EvvaVo.ErrorCodes.NoError) return;
            Int32 markerPosB = parValue.Data.sLong[0];
            textBox_MarkerB.Text = markerPosB.ToString();


            // "Смещение отработанное приводом"  S-0-0176
            if (_Server.Sercans_Hmi_ReadSimpleValue(EvvaVo.InterruptHandlerType.Sercos3,
                EvvaVo.SERCOS_PARAM_TYPE.S, 0, 176,
                0, 0, S3RefDriveAddress, out parValue) != EvvaVo.ErrorCodes.NoError) return;
            Int32 displacement = parValue.Data.sLong[0];
            textBox_Displacement.Text = displacement.ToString();


            // "Смещение нулевой отметки"  S-0-0178
            if (_Server.Sercans_Hmi_ReadSimpleValue(EvvaVo.InterruptHandlerType.Sercos3,
                EvvaVo.SERCOS_PARAM_TYPE.S, 0, 178,
                0, 0, S3RefDriveAddress, out parValue) != EvvaVo.ErrorCodes.NoError) return;
            Int32 drvOffset = parValue.Data.sLong[0];
            textBox_DriveOffset.Text = drvOffset.ToString();
        }
        //..............................................................................................................
        private void button_SIIIRefFinalize_Click(object sender, EventArgs e)
        {
            // Step 4: switches the drive off, starts S-0-0172, waits five seconds, ends it, waits
            // one more second, then switches the drive on. A failure in either command returns
            // before the last step, leaving the drive switched off.
            RefDriveData data = GetRefDriveDataForRow(GetSelectedRow());
            if (data == null)
            {
                return;
            }

            // Выключить привод
            if (_Server.NcFunctions.ActivateDrive(data.driveNum, false) != EvvaVo.ErrorCodes.NoError)
            {
                return;
            }

            // sercos_command Referiermarke setzen (START_PROCEDURE) S-0-0172
            UInt32 eidn3 = _Server.Sercans_GetEIDN3(
                EvvaVo.SERCOS_PARAM_TYPE.S,
                0, 172, 0, 0);
            if (_Server.Sercans_Hmi_SendCommand3(eidn3, S3RefDriveAddress,
                EvvaVo.SERCANS_COMMAND_TYPE.START_PROCEDURE) !=
                EvvaVo.ErrorCodes.NoError)
            {
                return;
            }
            // Together the two pauses block the UI thread for about six seconds.
            System.Threading.Thread.Sleep(5000);

            // sercos_command Referiermarke setzen (END_PROCEDURE) S-0-0172
            eidn3 = _Server.Sercans_GetEIDN3(
                EvvaVo.SERCOS_PARAM_TYPE.S,
                0, 172, 0, 0);
            if (_Server.Sercans_Hmi_SendCommand3(eidn3, S3RefDriveAddress,
                EvvaVo.SERCANS_COMMAND_TYPE.END_PROCEDURE) !=
                EvvaVo.ErrorCodes.NoError)
            {
                return;
            }
            // ждать 1 сек. чтобы маркер успел обновиться
            System.Threading.Thread.Sleep(1000);

            // Включить привод
            _Server.NcFunctions.ActivateDrive(data.driveNum, true);
        }
        //..............................................................................................................
        private void button_ActDeact_Click(object sender, EventArgs e)
        {
            // Switches the drive off and, one second later, on again; if switching off fails
            // nothing else happens.
            RefDriveData data = GetRefDriveDataForRow(GetSelectedRow());
            if (data == null)
            {
                return;
            }

            // Выключить привод
            if (_Server.NcFunctions.ActivateDrive(data.driveNum, false) != EvvaVo.ErrorCodes.NoError)
            {
                return;
            }
            System.Threading.Thread.Sleep(1000);

            // Включить привод
            _Server.NcFunctions.ActivateDrive(data.driveNum, true);
        }
        //..............................................................................................................
        private void checkBox_SIIIRef_MovetoCoord_CheckedChanged(object sender, EventArgs e)
        {
           // The target box is editable only while the move after referencing is requested.
           textBox_SIIIRef_MovetoCoord.Enabled = (sender as CheckBox).Checked;
        }
        //..............................................................................................................
        private void button_SIIIRef_DriveControlled_Click(object sender, EventArgs e)
        {
            // Starts drive-controlled referencing for the selected drive on a background task,
            // after checking the connection, the SERCOS III flag and that the channel is Ready.
            if (_activeChannel == null || _activeChannel.Server == null ||
            _activeChannel.Server.ConnectState != EvvaVo.ConnectStates.Connected ||
            _activeChannel.Server.NcFunctions == null)
            {
                return;
            }

            RefDriveData drData = GetRefDriveDataForRow(GetSelectedRow());
            if (drData == null)
            {
                return;
            }

            if (!S3RefIsDriveSercos3)
            {
                return;
            }

            if (_activeChannel.State != EvvaVo.ChannelStates.Ready)
            {
                return;
            }

            double movetoPos = 0.0;
            bool bMovetoPos = checkBox_SIIIRef_MovetoCoord.Checked;
            // Text that does not parse turns the follow-up move off instead of cancelling the
            // referencing.
            if (bMovetoPos && !double.TryParse(textBox_SIIIRef_MovetoCoord.Text, out movetoPos))
            {
                bMovetoPos = false;
            }

            // The row data, the checkbox choice and the target are captured as locals; the drive
            // address field is read when the task body runs.
            System.Threading.Tasks.Task _taskSIIIRef_DriveControlled = new System.Threading.Tasks.Task(() =>
            {
                // Locking the control serialises runs: a second click while one is running waits
                // for it instead of overlapping.
                lock (this)
                {
                    SIIIRef_DriveControlled(
                        new RefDriveData(drData.ax, drData.driveNum),
                        S3RefDriveAddress, bMovetoPos, movetoPos);
                }
                return;
            });
            _taskSIIIRef_DriveControlled.Start();
        }
        //..............................................................................................................
        private void SIIIRef_DriveControlled(RefDriveData drData, ushort driveAddress,
            bool bMovetoPos, double movetoPos)
        {
            // Runs off the UI thread and touches no controls. Reads the drive's regulator
            // settings; a failure aborts before anything is changed.
            var drvRegData = new EvvaVo.BaseDrvRegulator();
            if (EvvaVo.DrvCommandUtilites.GetRegulator(_Server.NcFunctions,
                (ushort)(drData.ax.DriveIndex), ref drvRegData) != EvvaVo.ErrorCodes.NoError)
            {
                return;
            }
            // The original regulator type is saved so the finally block restores it on every exit
            // after this point, including the early returns.
            EvvaVo.DriveRegulatorTypes oldDriveRegType = drvRegData.type;
            try
            {
                // Switches the drive to the RefZeroVel regulator type for the referencing run.
                drvRegData.type = EvvaVo.DriveRegulatorTypes.RefZeroVel;
                if (EvvaVo.DrvCommandUtilites.SetRegulator(_Server.NcFunctions,
                    (ushort)(drData.ax.DriveIndex), ref drvRegData) !=
                    EvvaVo.ErrorCodes.NoError)
                {
                    return;
                }

                UInt32 eidn3 = _Server.Sercans_GetEIDN3(
                    EvvaVo.SERCOS_PARAM_TYPE.S,
                    0, 148, 0, 0);
                // Sets the S-0-0148 command on the drive.
                if (_Server.Sercans_Hmi_SendCommand3(eidn3, driveAddress,
                    EvvaVo.SERCANS_COMMAND_TYPE.SET) !=
                    EvvaVo.ErrorCodes.NoError)
                {
                    return;
                }

                // Polls every 0.5 s for at most 30 s; a read error or bit 0 of S-0-0403 (0x193 is
                // 403) ends the wait. A timeout falls through the same way, so the command is
                // cleared in every case.
                double timeoutMs = 30.0 * 1.0e3;
                DateTime t1 = DateTime.Now;
                EvvaVo.HMI_SERVICE_CHN parValue;
                while ((DateTime.Now - t1).TotalMilliseconds < timeoutMs)
                {
                    // wait 0.5s
                    System.Threading.Thread.Sleep(500);

                    // Read S-0-0403, stop when bit 0 is set
                    var hmiErr = _Server.Sercans_Hmi_ReadSimpleValue(
                        EvvaVo.InterruptHandlerType.Sercos3,
                        EvvaVo.SERCOS_PARAM_TYPE.S, 0, 0x193,
                        0, 0, driveAddress, out parValue);
                    if (hmiErr != EvvaVo.ErrorCodes.NoError)
                        break;
                    if ((parValue.Data.uWord[0] & 0x0001) > 0)
                        break;
                }

                // Writes a two-byte zero to S-0-0148 to end the command; a failure skips the
                // follow-up move, but the regulator is still restored.
                parValue = new EvvaVo.HMI_SERVICE_CHN();
                parValue.Data.uWord[0] = 0;
                parValue.ActLen = 2;
                // Write 0 to S-0-0148
                if (_Server.Sercans_Hmi_WriteSimpleValue(
                    EvvaVo.InterruptHandlerType.Sercos3,
                    EvvaVo.SERCOS_PARAM_TYPE.S, 0, 148,
                    0, 0, driveAddress, parValue) != EvvaVo.ErrorCodes.NoError)
                {
                    return;
                }
            }
            finally
            {
                // return oldparams
                drvRegData.type = oldDriveRegType;
                // Restores the saved type together with the other regulator settings as read at
                // the start.
                EvvaVo.DrvCommandUtilites.SetRegulator(_Server.NcFunctions,
                    (ushort)(drData.ax.DriveIndex), ref drvRegData);
            }

            // Optional follow-up: the target is rounded to increments as in the jog buttons and
            // sent as an absolute jog using the physical axis index, unlike the channel axis index
            // used by the jog buttons; a first discretisation value of zero or less sends nothing.
            if (bMovetoPos)
            {
                int jog_offset = 0;
                double AxisDiscrLinRot = 0, SpindleDiscr = 0, AxisDiscrVel = 0;
                if (_activeChannel.Server.NcFunctions.GetAxDiscr(drData.ax.Index,
                    out AxisDiscrLinRot, out SpindleDiscr, out AxisDiscrVel) != EvvaVo.ErrorCodes.NoError)
                {
                    return;
                }
                if (AxisDiscrLinRot > 0.0)
                {
                    jog_offset = (int)Math.Ceiling(movetoPos / AxisDiscrLinRot - 0.5);
                    _activeChannel.Server.NcFunctions.NcJogAbsPos(EvvaVo.NcAxAssignment.PhisAx,
                        _activeChannel.Number, drData.ax.Index, jog_offset);
                }

            }
        }
        //..............................................................................................................

        //..............................................................................................................
        //..............................................................................................................

        //..............................................................................................................
        private void lhc_HandwheelMove(object sender, LabHandwheelControl.MoveEventArgs e)
        {
            try
            {
                // Turns a wheel's detent count into a relative jog of the channel axis assigned to
                // that wheel.
                LabHandwheelControl lhc = sender as LabHandwheelControl;
                if (lhc == null || labHandwheelsControl1 == null) return;
                if (e.delta == 0) return;
                // Wheel moves are ignored while continuous jog is on.
                if (_jog_cont) return;

                if (_activeChannel == null || _activeChannel.Server == null ||
                _activeChannel.Server.ConnectState != EvvaVo.ConnectStates.Connected ||
                _activeChannel.Server.NcFunctions == null)
                {
                    return;
                }

                // Position of the wheel in the strip, used as the index into the channel's
                // handwheel table.
                int hwIndex = labHandwheelsControl1.GetIndex(lhc);
                if (hwIndex < 0) return;

                // Only Jog, Manual, Reference and Step modes accept wheel moves.
                EvvaVo.ChannelModes chanMode = _activeChannel.Mode;
                if (chanMode != EvvaVo.ChannelModes.Jog &&
                    chanMode != EvvaVo.ChannelModes.Manual &&
                    chanMode != EvvaVo.ChannelModes.Manual &&
                    chanMode != EvvaVo.ChannelModes.Reference &&
                    chanMode != EvvaVo.ChannelModes.Step)
                    return;


                if (_activeChannel.ChannelHandwheels == null || _activeChannel.ChannelHandwheels.Length <= hwIndex) return;
                EvvaVo.AbstractChannelHandwheel chanHandw = _activeChannel.ChannelHandwheels[hwIndex];
                // A handwheel with ChanAxNumber 0 is skipped. The axis lookup and the jog call
                // below both use ChanAxNumber − 1.
                if (chanHandw == null || chanHandw.ChanAxNumber == 0) return;

                EvvaVo.AbstractAxis ax = _activeChannel.AxesList.GetAt((int)chanHandw.ChanAxNumber - 1);
                if (ax == null) return;

                // Only linear and rotary axes are jogged; spindles and velocity axes are skipped.
                if (ax.MotionType != EvvaVo.CommonMotionType.Linear &&
                    ax.MotionType != EvvaVo.CommonMotionType.Rotation) return;

                int jog_offset = 0;
                double AxisDiscrLinRot = 0, SpindleDiscr = 0, AxisDiscrVel = 0;
                // A failed discretisation read cancels the move.
                if (_activeChannel.Server.NcFunctions.GetAxDiscr(ax.Index,
                    out AxisDiscrLinRot, out SpindleDiscr, out AxisDiscrVel) != EvvaVo.ErrorCodes.NoError)
                {
                    return;
                }

                int jog_value;
                try
                {
                    if (_activeChannel.Server.MachParams == null) return;

                    // While control panel key 23 is highlighted the per-axis accelerated step is
                    // used, otherwise the normal step.
                    if (EvvaVo.ControlPanelUtilites.IsNcKeyHighlighted(_activeChannel.Server, 23))
                    {
                        jog_value = (int)_activeChannel.Server.MachParams._NcMachParam_t.AxesMachParam[ax.Index].uint32_default_acc_imp_jog_value;
                    }
                    else
                    {
                        jog_value = (int)_activeChannel.Server.MachParams._NcMachParam_t.AxesMachParam[ax.Index].uint32_default_imp_jog_value;
                    }
                    // Example: delta 3 with a step of 10 gives a relative move of 30 increments; a
                    // negative delta moves the other way.
                    jog_offset = (int)e.delta * jog_value;
                }
                catch { return; }
                // A step of zero from the parameters sends nothing.
                if (jog_offset == 0) return;

                _activeChannel.Server.NcFunctions.NcJogRelPos(EvvaVo.NcAxAssignment.ChanAx, _activeChannel.Number, (int)chanHandw.ChanAxNumber - 1, jog_offset);
            }
            catch { }
        }
        //..............................................................................................................
        protected void ActivateChanDrivesControlIfNecessary()
        {
            // Called after init and on every tab change of the upper tab control.
            labChannelDrivesControl1.Active = tabPage_drives.Equals(tabControl_drives.SelectedTab);
        }
    }
    //...................................................................................................................
    //...................................................................................................................
}
