/*
 * A WinForms user control that shows switch and motion status for each axis of the active channel
 * and lets the user set or clear a drive's current switch flags. An axis is shown only if its
 * motion type is linear, rotation, or one of the two velocity kinds, and its drive index is 0
 * through 31. UpdateSwitchInfo may be called from any thread; it moves the refresh onto the UI
 * thread, where the status grid is filled from machine parameters and live drive data. The
 * SelectionChanged handler records which status row is selected. The button grid's click handler
 * uses that row's Tag, which holds the drive index, to choose which drive receives the Set or
 * Clear command.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;
using PcNcCommClient;
namespace WinNcTestApp
{
    public class LabChanDrivesSwitchControl : AbstractChanControlLab
    {
        protected IContainer components;
        protected SplitContainer splitContainer1;
        protected DataGridViewTextBoxColumn Column_AxName;
        protected DataGridViewTextBoxColumn Column_Phys;
        protected DataGridViewTextBoxColumn Column_En;
        protected DataGridViewTextBoxColumn Column_Cur;
        protected DataGridViewTextBoxColumn Column_AxCoords;
        protected DataGridViewTextBoxColumn Column_DrCoords;
        protected DataGridViewTextBoxColumn Column_DrvPosInAxUnit;
        protected DataGridViewTextBoxColumn Column_DrType;
        protected DataGridViewTextBoxColumn Column_AxVel;
        protected DataGridViewTextBoxColumn Column_DrFlags;
        protected DataGridView dataGridView_Switch;
        protected DataGridView dataGridView_SwChange;
        protected DataGridViewButtonColumn dataGridViewTextBoxColumn1;
        protected DataGridViewButtonColumn dataGridViewTextBoxColumn2;
        protected DataGridViewButtonColumn dataGridViewTextBoxColumn3;
        protected DataGridViewButtonColumn dataGridViewTextBoxColumn4;
        protected DataGridViewButtonColumn dataGridViewTextBoxColumn5;
        protected DataGridViewButtonColumn dataGridViewTextBoxColumn6;

        /// <summary>
        /// Index of the selected status row, or -1 when no row is selected. Button clicks are
        /// ignored while it is negative.
        /// </summary>
        protected int _activeSwitchRowIndex = -1;

        public LabChanDrivesSwitchControl()
        {
            InitializeComponent();

            // Row 0 holds "Set" buttons and row 1 holds "Clear" buttons. Each cell's Tag carries
            // the switch flag for its column, in the same order as the headers L, LP, Z, PR, RP,
            // R. The click handler reads only the Tag and the row index.
            dataGridView_SwChange.RowCount = 2;
            for (int i = 0; i < dataGridView_SwChange.ColumnCount; ++i)
            {
                try
                {
                    // A column index above 5 would match no case and keep a zero mask.
                    DriveSwitchFlags flagMask = 0;
                    switch (i)
                    {
                        case 0: flagMask = DriveSwitchFlags.LeftLimitSwitch; break;
                        case 1: flagMask = DriveSwitchFlags.LeftProgLimitSwitch; break;
                        case 2: flagMask = DriveSwitchFlags.ZeroSwitch;  break;
                        case 3: flagMask = DriveSwitchFlags.LimitSensor; break;
                        case 4: flagMask = DriveSwitchFlags.RightProgLimitSwitch;  break;
                        case 5: flagMask = DriveSwitchFlags.RightLimitSwitch;  break;
                    }

                    dataGridView_SwChange[i, 0].Tag = flagMask;
                    dataGridView_SwChange[i, 1].Tag = flagMask;
                    dataGridView_SwChange[i, 0].Value = "Set";
                    dataGridView_SwChange[i, 1].Value = "Clear";
                }
                catch { }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a horizontal split: the read-only status grid is on top and the button grid is
        /// below. It also wires SelectionChanged and CellContentClick to the handlers that share
        /// _activeSwitchRowIndex.
        /// </summary>
        protected void InitializeComponent()
        {
            this.splitContainer1              = new System.Windows.Forms.SplitContainer();
            this.Column_AxName                = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_Phys                  = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_En                    = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_Cur                   = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_AxCoords              = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_DrCoords              = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_DrvPosInAxUnit        = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_DrType                = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_AxVel                 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_DrFlags               = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dataGridView_Switch          = new System.Windows.Forms.DataGridView();
            this.dataGridView_SwChange        = new System.Windows.Forms.DataGridView();
            this.dataGridViewTextBoxColumn1   = new System.Windows.Forms.DataGridViewButtonColumn();
            this.dataGridViewTextBoxColumn2   = new System.Windows.Forms.DataGridViewButtonColumn();
            this.dataGridViewTextBoxColumn3   = new System.Windows.Forms.DataGridViewButtonColumn();
            this.dataGridViewTextBoxColumn4   = new System.Windows.Forms.DataGridViewButtonColumn();
            this.dataGridViewTextBoxColumn5   = new System.Windows.Forms.DataGridViewButtonColumn();
            this.dataGridViewTextBoxColumn6   = new System.Windows.Forms.DataGridViewButtonColumn();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Switch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_SwChange)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.dataGridView_Switch);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.AutoScroll = true;
            this.splitContainer1.Panel2.Controls.Add(this.dataGridView_SwChange);
            this.splitContainer1.Size = new System.Drawing.Size(593, 439);
            this.splitContainer1.SplitterDistance = 295;
            this.splitContainer1.TabIndex = 0;
            // 
            // dataGridView_Switch
            // 
            this.dataGridView_Switch.AllowUserToAddRows = false;
            this.dataGridView_Switch.AllowUserToDeleteRows = false;
            this.dataGridView_Switch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.dataGridView_Switch.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView_Switch.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            this.dataGridView_Switch.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_Switch.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column_AxName,
            this.Column_Phys,
            this.Column_En,
            this.Column_Cur,
            this.Column_AxCoords,
            this.Column_DrCoords,
            this.Column_DrvPosInAxUnit,
            this.Column_DrType,
            this.Column_AxVel,
            this.Column_DrFlags});
            this.dataGridView_Switch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView_Switch.Location = new System.Drawing.Point(0, 0);
            this.dataGridView_Switch.MultiSelect = false;
            this.dataGridView_Switch.Name = "dataGridView_Switch";
            this.dataGridView_Switch.ReadOnly = true;
            this.dataGridView_Switch.RowHeadersVisible = false;
            this.dataGridView_Switch.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridView_Switch.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView_Switch.Size = new System.Drawing.Size(593, 295);
            this.dataGridView_Switch.TabIndex = 0;
            this.dataGridView_Switch.SelectionChanged += new System.EventHandler(this.dataGridView_Switch_SelectionChanged);
            // 
            // Column_AxName
            // 
            this.Column_AxName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCellsExceptHeader;
            this.Column_AxName.HeaderText = "Ось";
            this.Column_AxName.Name = "Column_AxName";
            this.Column_AxName.ReadOnly = true;
            this.Column_AxName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_AxName.Width = 5;
            // 
            // Column_Phys
            // 
            this.Column_Phys.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCellsExceptHeader;
            this.Column_Phys.HeaderText = "Физ. датч.";
            this.Column_Phys.Name = "Column_Phys";
            this.Column_Phys.ReadOnly = true;
            this.Column_Phys.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_Phys.Width = 5;
            // 
            // Column_En
            // 
            this.Column_En.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCellsExceptHeader;
            this.Column_En.HeaderText = "Разр. датч.";
            this.Column_En.Name = "Column_En";
            this.Column_En.ReadOnly = true;
            this.Column_En.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_En.Width = 5;
            // 
            // Column_Cur
            // 
            this.Column_Cur.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCellsExceptHeader;
            this.Column_Cur.HeaderText = "Тек. Сост.";
            this.Column_Cur.Name = "Column_Cur";
            this.Column_Cur.ReadOnly = true;
            this.Column_Cur.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_Cur.Width = 5;
            // 
            // Column_AxCoords
            // 
            this.Column_AxCoords.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCellsExceptHeader;
            this.Column_AxCoords.HeaderText = "Коорд. оси";
            this.Column_AxCoords.Name = "Column_AxCoords";
            this.Column_AxCoords.ReadOnly = true;
            this.Column_AxCoords.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_AxCoords.Width = 5;
            // 
            // Column_DrCoords
            // 
            this.Column_DrCoords.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCellsExceptHeader;
            this.Column_DrCoords.HeaderText = "Коорд. привода";
            this.Column_DrCoords.Name = "Column_DrCoords";
            this.Column_DrCoords.ReadOnly = true;
            this.Column_DrCoords.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_DrCoords.Width = 5;
            // 
            // Column_DrvPosInAxUnit
            // 
            this.Column_DrvPosInAxUnit.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCellsExceptHeader;
            this.Column_DrvPosInAxUnit.HeaderText = "Коорд. привода в ед. оси";
            this.Column_DrvPosInAxUnit.Name = "Column_DrvPosInAxUnit";
            this.Column_DrvPosInAxUnit.ReadOnly = true;
            this.Column_DrvPosInAxUnit.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_DrvPosInAxUnit.Width = 5;
            // 
            // Column_DrType
            // 
            this.Column_DrType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCellsExceptHeader;
            this.Column_DrType.HeaderText = "Тип прив.";
            this.Column_DrType.Name = "Column_DrType";
            this.Column_DrType.ReadOnly = true;
            this.Column_DrType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_DrType.Width = 5;
            // 
            // Column_AxVel
            // 
            this.Column_AxVel.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCellsExceptHeader;
            this.Column_AxVel.HeaderText = "Скор. оси";
            this.Column_AxVel.Name = "Column_AxVel";
            this.Column_AxVel.ReadOnly = true;
            this.Column_AxVel.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_AxVel.Width = 5;
            // 
            // Column_DrFlags
            // 
            this.Column_DrFlags.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Column_DrFlags.HeaderText = "Флаги";
            this.Column_DrFlags.Name = "Column_DrFlags";
            this.Column_DrFlags.ReadOnly = true;
            this.Column_DrFlags.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // dataGridView_SwChange
            // 
            this.dataGridView_SwChange.AllowUserToAddRows = false;
            this.dataGridView_SwChange.AllowUserToDeleteRows = false;
            this.dataGridView_SwChange.AllowUserToResizeRows = false;
            this.dataGridView_SwChange.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right));
            this.dataGridView_SwChange.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView_SwChange.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            this.dataGridView_SwChange.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_SwChange.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dataGridViewTextBoxColumn1,
            this.dataGridViewTextBoxColumn2,
            this.dataGridViewTextBoxColumn3,
            this.dataGridViewTextBoxColumn4,
            this.dataGridViewTextBoxColumn5,
            this.dataGridViewTextBoxColumn6});
            this.dataGridView_SwChange.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView_SwChange.Size = new System.Drawing.Size(593, 140);
            this.dataGridView_SwChange.MultiSelect = false;
            this.dataGridView_SwChange.Name = "dataGridView_SwChange";
            this.dataGridView_SwChange.ReadOnly = true;
            this.dataGridView_SwChange.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridView_SwChange.ShowCellErrors = false;
            this.dataGridView_SwChange.ShowEditingIcon = false;
            this.dataGridView_SwChange.Size = new System.Drawing.Size(306, 139);
            this.dataGridView_SwChange.TabIndex = 0;
            this.dataGridView_SwChange.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_SwChange_CellContentClick);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn1.HeaderText = "L";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn2.HeaderText = "LP";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            this.dataGridViewTextBoxColumn2.ReadOnly = true;
            this.dataGridViewTextBoxColumn2.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // dataGridViewTextBoxColumn3
            // 
            this.dataGridViewTextBoxColumn3.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn3.HeaderText = "Z";
            this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            this.dataGridViewTextBoxColumn3.ReadOnly = true;
            this.dataGridViewTextBoxColumn3.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // dataGridViewTextBoxColumn4
            // 
            this.dataGridViewTextBoxColumn4.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn4.HeaderText = "PR";
            this.dataGridViewTextBoxColumn4.Name = "dataGridViewTextBoxColumn4";
            this.dataGridViewTextBoxColumn4.ReadOnly = true;
            this.dataGridViewTextBoxColumn4.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // dataGridViewTextBoxColumn5
            // 
            this.dataGridViewTextBoxColumn5.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn5.HeaderText = "RP";
            this.dataGridViewTextBoxColumn5.Name = "dataGridViewTextBoxColumn5";
            this.dataGridViewTextBoxColumn5.ReadOnly = true;
            this.dataGridViewTextBoxColumn5.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // dataGridViewTextBoxColumn6
            // 
            this.dataGridViewTextBoxColumn6.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn6.HeaderText = "R";
            this.dataGridViewTextBoxColumn6.Name = "dataGridViewTextBoxColumn6";
            this.dataGridViewTextBoxColumn6.ReadOnly = true;
            this.dataGridViewTextBoxColumn6.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            // 
            // LabDrivesSwitchControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(splitContainer1);
            this.Name = "LabDrivesSwitchControl";
            this.Size = new System.Drawing.Size(593, 439);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_Switch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_SwChange)).EndInit();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// With FullRowSelect and MultiSelect off, at most one row is selected. The index falls
        /// back to -1 when nothing is selected or the lookup throws.
        /// </summary>
        protected void dataGridView_Switch_SelectionChanged(object sender, EventArgs e)
        {
            int iActSw = -1;

            try
            {
                if (dataGridView_Switch.SelectedRows.Count > 0)
                {
                    iActSw = dataGridView_Switch.SelectedRows[0].Index;
                }
            }
            catch { }

            _activeSwitchRowIndex = iActSw;
        }

        protected void dataGridView_SwChange_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // подключиться можно только при подключении к логу
            if (_Server == null || _Server.ConnectState != ConnectStates.Connected || e.ColumnIndex < 0 || e.RowIndex < 0
                || _activeSwitchRowIndex < 0)
            {
                return;
            }

            DriveSwitchFlags flagMask = 0;

            try
            {
                // Unboxing fails if the cell has no flag Tag, and the click is then dropped.
                flagMask = (DriveSwitchFlags)dataGridView_SwChange[e.ColumnIndex, e.RowIndex].Tag;
            }
            catch { return; }

            try
            {
                // The Tag was boxed as a ushort by InternalUpdateSwitchInfo, so this unbox
                // matches. If the rows were rebuilt and the stored index no longer exists, the
                // exception is swallowed and nothing is sent.
                ushort drvIndex = (ushort)(dataGridView_Switch.Rows[_activeSwitchRowIndex].Tag);

                // For example, clicking "Clear" under "Z" sends ClearCurSwitchFlags with
                // ZeroSwitch for the selected drive.
                if (e.RowIndex == 0)
                {
                    DrvCommandUtilites.SetCurSwitchFlags(_Server.NcFunctions, drvIndex, flagMask);
                }
                else
                {
                    DrvCommandUtilites.ClearCurSwitchFlags(_Server.NcFunctions, drvIndex, flagMask);
                }
            }
            catch { }
        }

        public void UpdateSwitchInfo()
        {
            try
            {
                // BeginInvoke queues the refresh and returns at once, so callers on a worker
                // thread do not wait for it. Failures, such as a control without a handle, are
                // swallowed.
                if (InvokeRequired)
                {
                    DlgVoid dlg = new DlgVoid(InternalUpdateSwitchInfo);
                    BeginInvoke(dlg);
                }
                else
                {
                    InternalUpdateSwitchInfo();
                }
            }
            catch { }
        }

        protected void InternalUpdateSwitchInfo()
        {
            try
            {
                // Selection is captured before rows may be cleared, so it can be re-applied at the
                // end.
                int iActSw = -1;

                if (dataGridView_Switch.SelectedRows != null && dataGridView_Switch.SelectedRows.Count > 0 && dataGridView_Switch.SelectedRows[0] != null)
                {
                    iActSw = dataGridView_Switch.SelectedRows[0].Index;
                }

                if (_Server == null || _Server.MachParams == null
                    || _Server.MachParams._NcMachParam_t.DriveMachParam == null
                    || _Server.NcFunctions == null)
                {
                    return;
                }

                AbstractChannel curChan = _activeChannel;

                if (curChan == null || curChan.AxesList == null || curChan.AxesList.GetCount() < 0)
                {
                    return;
                }

                int rowIndex = 0;

                DriveMachParamHolder dmp_t;

                string resString = "";

                ALL_DRIVES_OPER_T drDat = _Server.DriveOperData;

                bool bCreateRows = false;

                int reqSwitchRowCount = 0;

                // The first pass counts axes with the same filter the second pass uses, so the
                // count equals the number of rows written. For example, three axes where one has
                // drive index -1 need two rows. Rows are recreated only when this count differs;
                // otherwise the existing rows are overwritten in order.
                foreach (AbstractAxis curAxis in curChan.AxesList)
                {
                    CommonMotionType mType = curAxis.MotionType;

                    if (mType == CommonMotionType.Linear || mType == CommonMotionType.Rotation || mType == CommonMotionType.VelSpindle || mType == CommonMotionType.VelNotSpindle)
                    {
                        if (curAxis.DriveIndex >= 0 && curAxis.DriveIndex < 32)
                        {
                            ++reqSwitchRowCount;
                        }
                    }
                }

                if (dataGridView_Switch.Rows.Count != reqSwitchRowCount)
                {
                    bCreateRows = true;
                }

                if (bCreateRows)
                {
                    dataGridView_Switch.Rows.Clear();
                }

                foreach (AbstractAxis curAxis in curChan.AxesList)
                {
                    CommonMotionType mType = curAxis.MotionType;

                    if (mType == CommonMotionType.Linear || mType == CommonMotionType.Rotation || mType == CommonMotionType.VelSpindle || mType == CommonMotionType.VelNotSpindle)
                    {
                        if (curAxis.DriveIndex >= 0 && curAxis.DriveIndex < 32)
                        {
                            dmp_t = _Server.MachParams.DataHolder.Drives[curAxis.DriveIndex];

                            double dAxPos = 0.0;

                            string sAxPos = "---";

                            // The raw drive position is scaled into axis units. For example, a
                            // cur_pos of 1000 with a factor of 0.001 shows "1.000".
                            dAxPos = (double)drDat.drives[curAxis.DriveIndex].cur_pos * dmp_t.GetPosDiscr(true);
                            sAxPos = dAxPos.ToString("F3");

                            // When rebuilding, rowIndex comes from Rows.Add. When updating in
                            // place, it is a counter that starts at 0 and is advanced at the end
                            // of each row.
                            if (bCreateRows)
                            {
                                rowIndex = dataGridView_Switch.Rows.Add();

                                if (rowIndex < 0)
                                {
                                    continue;
                                }
                            }

                            DataGridViewRow dgvRow = dataGridView_Switch.Rows[rowIndex];
                            // This drive index is what the button handler sends commands to.
                            dgvRow.Tag = (ushort)curAxis.DriveIndex;

                            int showRowOrdinal = rowIndex + 1;
                            string devTypeString = EnumUtilities.GetDevHandlerString(dmp_t.DrvType);

                            dgvRow.HeaderCell.Value = showRowOrdinal.ToString();

                            LabDataGridViewUtilities.ChangeCellText(dgvRow.HeaderCell, showRowOrdinal.ToString());
                            LabDataGridViewUtilities.ChangeCellText(dataGridView_Switch, rowIndex, Column_AxName, curAxis.Name);

                            DriveSwitchFlags physFlags = 0;

                            // The physical switch flags come from machine parameters, while the
                            // enabled and current flags come from live drive data.
                            dmp_t.PhysSwitchFlags.GetFlags(ref physFlags);

                            resString = EnumUtilities.GetDriveSwitchFlagsString(physFlags);

                            dgvRow.Cells["Column_Phys"].Value = resString;

                            LabDataGridViewUtilities.ChangeCellText(dataGridView_Switch, rowIndex, Column_Phys, resString);
                            LabDataGridViewUtilities.ChangeCellText(dataGridView_Switch, rowIndex, Column_En, EnumUtilities.GetDriveSwitchFlagsString(drDat.drives[curAxis.DriveIndex].OnSwitchFlags));
                            LabDataGridViewUtilities.ChangeCellText(dataGridView_Switch, rowIndex, Column_Cur, EnumUtilities.GetDriveSwitchFlagsString(drDat.drives[curAxis.DriveIndex].CurSwitchFlags));

                            LabDataGridViewUtilities.ChangeCellText(dataGridView_Switch, rowIndex, Column_AxCoords, curAxis.Position.ToString("F3"));
                            LabDataGridViewUtilities.ChangeCellText(dataGridView_Switch, rowIndex, Column_DrCoords, drDat.drives[curAxis.DriveIndex].cur_pos.ToString());
                            LabDataGridViewUtilities.ChangeCellText(dataGridView_Switch, rowIndex, Column_DrvPosInAxUnit, sAxPos);
                            LabDataGridViewUtilities.ChangeCellText(dataGridView_Switch, rowIndex, Column_AxVel, curAxis.Velocity.ToString("F3"));
                            LabDataGridViewUtilities.ChangeCellText(dataGridView_Switch, rowIndex, Column_DrType, devTypeString);

                            // Motion state and frequency state are appended as two tokens. For
                            // example, a stopped drive whose frequency is reached shows "Stop V=
                            // ".
                            string flagsString = "";

                            if (drDat.drives[curAxis.DriveIndex].StopReached)
                            {
                                flagsString += "Stop ";
                            }
                            else
                            {
                                flagsString += "Move ";
                            }

                            if (drDat.drives[curAxis.DriveIndex].FrequencyReached)
                            {
                                flagsString += "V= ";
                            }
                            else
                            {
                                flagsString += "V~ ";
                            }

                            LabDataGridViewUtilities.ChangeCellText(dataGridView_Switch, rowIndex, Column_DrFlags, flagsString);

                            // The counter advances only in update mode, because in rebuild mode
                            // Rows.Add supplies the next index.
                            if (bCreateRows == false)
                            {
                                ++rowIndex;
                            }
                        }
                    }
                }

                try
                {
                    // Re-selecting the saved row after a rebuild raises SelectionChanged again,
                    // which keeps _activeSwitchRowIndex in step with the grid. Any failure here is
                    // ignored, and the refresh stands.
                    if (iActSw >= 0 && dataGridView_Switch.Rows != null && dataGridView_Switch.Rows.Count >= iActSw)
                    {
                        dataGridView_Switch.Rows[iActSw].Selected = true;
                    }
                }
                catch { }
            }
            catch { }
        }
    }
}
