/*
 * Shows the EtherCAT interface of a connected NC in a WinForms user control and sends it
 * device-handler commands. UpdateNcInfo may be called from any thread; it moves to the UI thread
 * and, through InternalUpdateNcInfo and SafeInternalUpdateNcInfo, reads the device table and the
 * EtherCAT interface record from _Server.NcFunctions. It then paints the handler state, the slave
 * grid and the selected-slave line. The four buttons send Load, ToPM, ToOM and Unload on a new
 * thread, and ViewHandlerState enables only the buttons that fit the current state. _dev_info is
 * refreshed on each poll and is the data GetCurDevice searches for the bus address picked in the
 * combo box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Базовый класс для управления состоянием интерфейса EcatControl.
    /// </summary>
    public class LabEcatControl : AbstractBaseControlLab
    {
        /// <summary>
        /// Тип слейва.
        /// </summary>
        public enum EcatSlaveTypes
        {
          /// <summary>
          /// Each Description text is what GetSlaveTypeString shows in the Type column and the
          /// selected-slave line. The numeric values are not contiguous: for example, 23, 24 and 26
          /// to 44 have no member, so a slave reporting one of those codes is shown as "---".
          /// </summary>
          [System.ComponentModel.Description("NO")]
          EcatSlaveType_init = 0,
          [System.ComponentModel.Description("UNK")]
          EcatSlaveType_unknown = 1,
          [System.ComponentModel.Description("SIGMA V")]
          EcatSlaveType_SIGMA_V = 2,
          [System.ComponentModel.Description("A1000")]
          EcatSlaveType_A1000 = 3,
          [System.ComponentModel.Description("EK1100")]
          EcatSlaveType_EK1100 = 4,
          [System.ComponentModel.Description("EL1008")]
          EcatSlaveType_EL1008 = 5,
          [System.ComponentModel.Description("EL2008")]
          EcatSlaveType_EL2008 = 6,
          [System.ComponentModel.Description("EL3004")]
          EcatSlaveType_EL3004 = 7,
          [System.ComponentModel.Description("EL3052")]
          EcatSlaveType_EL3052 = 8,
          [System.ComponentModel.Description("EL3054")]
          EcatSlaveType_EL3054 = 9,
          [System.ComponentModel.Description("EL3202")]
          EcatSlaveType_EL3202 = 10,
          [System.ComponentModel.Description("EL4004")]
          EcatSlaveType_EL4004 = 11,
          [System.ComponentModel.Description("EL4034")]
          EcatSlaveType_EL4034 = 12,
          [System.ComponentModel.Description("EL5001")]
          EcatSlaveType_EL5001 = 13,
          [System.ComponentModel.Description("EL5021")]
          EcatSlaveType_EL5021 = 14,
          [System.ComponentModel.Description("EL5101")]
          EcatSlaveType_EL5101 = 15,
          [System.ComponentModel.Description("VIPA")]
          EcatSlaveType_VIPA_053_1EC00 = 16,
          [System.ComponentModel.Description("VELRETOR V1")]
          EcatSlaveType_NCTDRIVE_V1 = 17,
          [System.ComponentModel.Description("VELRETOR DS V2")]
          EcatSlaveType_NCTDRIVE_V2 = 18,
          [System.ComponentModel.Description("VELRETOR DS V3")]
          EcatSlaveType_NCTDRIVE_V3 = 19,
          [System.ComponentModel.Description("VELRETOR DS VX")]
          EcatSlaveType_NCTDRIVE_VX = 20,
          [System.ComponentModel.Description("VELRETOR DA")]
          EcatSlaveType_NCTDRIVE_DA = 21,
          [System.ComponentModel.Description("VELRETOR DA 257")]
          EcatSlaveType_NCTDRIVE_DA_257 = 22,
          [System.ComponentModel.Description("KEB F5")]
          EcatSlaveType_KEBF5 = 25,
          [System.ComponentModel.Description("VELRETOR DS V6")]
          EcatSlaveType_NCTDRIVE_V6 = 45,
          [System.ComponentModel.Description("VELRETOR EPU")]
          EcatSlaveType_VELRETOR_EPU = 49,
          [System.ComponentModel.Description("VELRETOR O8RM")]
          EcatSlaveType_VELRETOR_O8RM = 50,
          [System.ComponentModel.Description("VELRETOR I16S")]
          EcatSlaveType_VELRETOR_I16S = 51,
          [System.ComponentModel.Description("VELRETOR O8R")]
          EcatSlaveType_VELRETOR_O8R = 52,
          [System.ComponentModel.Description("VELRETOR I16")]
          EcatSlaveType_VELRETOR_I16 = 53,
          [System.ComponentModel.Description("VELRETOR O16")]
          EcatSlaveType_VELRETOR_O16 = 54,
          [System.ComponentModel.Description("VELRETOR I32")]
          EcatSlaveType_VELRETOR_I32 = 55,
          [System.ComponentModel.Description("VELRETOR I32S")]
          EcatSlaveType_VELRETOR_I32S = 56,
          [System.ComponentModel.Description("VELRETOR O32S")]
          EcatSlaveType_VELRETOR_O32S = 57,
          [System.ComponentModel.Description("VELRETOR I32C")]
          EcatSlaveType_VELRETOR_I32C = 58,
          [System.ComponentModel.Description("VELRETOR O32C")]
          EcatSlaveType_VELRETOR_O32C = 59,
          [System.ComponentModel.Description("VELRETOR ENDAT")]
          EcatSlaveType_VELRETOR_ENDAT = 60,
          /// <summary>
          /// This is the only member above 60; any code between 61 and 1000 is undefined and is
          /// shown as "---".
          /// </summary>
          [System.ComponentModel.Description("IndraDrive")]
          EcatSlaveType_IndraDrive = 1001
        }

        /// <summary>
        /// Состояние.
        /// </summary>
        protected DevHandlerState _state = DevHandlerState.Error;
        /// <summary>
        /// Информация об устройствах.
        /// </summary>
        protected ALL_DEV_DATA_T _dev_info;
        /// <summary>
        /// Текущий слейв.
        /// </summary>
        protected DEVICE_DATA _cur_dd;
        /// <summary>
        /// Время.
        /// </summary>
        protected DateTime _dt = DateTime.Now;

        /// <summary>
        /// Данные об устройстве.
        /// </summary>
        protected class DEVICE_DATA
        {
            /// <summary>
            /// Данные об устройстве.
            /// </summary>
            public DEVICE_DATA_T dd;
        }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public LabEcatControl()
        {
            // The designer wiring runs first, so SelectedIndexChanged is already hooked when the
            // index is set below.
            InitializeComponent();
            // Items stay in insertion order, so an item's index equals the number it shows;
            // GetCurDevice relies on this and uses SelectedIndex directly as the bus address.
            comboBox_slave_num.Sorted = false;
            // Adds the numbers 0..127, one item per selectable bus address.
            for (int i = 0; i < 128; i++)
            {
                comboBox_slave_num.Items.Add(i);
            }
            // Selects bus address 1 by default. Because the handler is already attached, this also
            // runs UpdateSelectedSlaveInfo; with no connected server it writes "Нет соединения".
            comboBox_slave_num.SelectedIndex = 1;

            // Starts with an empty grid; ViewDevList sets RowCount on the first poll.
            dataGridView_slaves_info.Rows.Clear();
            dataGridView_slaves_info.RowTemplate.Height = 16;
        }

        #region Implementation

        /// <summary>
        /// Инициализировать интерфейсные данные.
        /// </summary>
        /// <returns></returns>
        protected override ErrorCodes InternalInitControl()
        {
            // Without a server there is nothing to show, so initialisation reports failure and
            // leaves the controls unchanged.
            if (_Server == null)
            {
                return ErrorCodes.GenericError;
            }

            // Fills the selected-slave line once; the grid and state are filled later by
            // UpdateNcInfo.
            UpdateSelectedSlaveInfo();

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Перегрузить контролы.
        /// </summary>
        protected override void ReallocateControls()
        {
            // Lays out two 20-pixel rows of seven equal cells, with the grid filling the rest. For
            // example, with a 448x376 client area, npx = 64: the first six controls get 64 px each
            // and button_unload gets 448 - 384 = 64.
            int w = ClientSize.Width;
            int h = ClientSize.Height;

            int px = 0;
            int py = 0;
            int sy = 20;
            // Integer division can leave a remainder; the last control in each row takes w - px,
            // so the row always reaches the right edge.
            int npx = w / 7;

            label_state.SetBounds(px, py, npx, sy, BoundsSpecified.All);
            px += npx;
            label_slave.SetBounds(px, py, npx, sy, BoundsSpecified.All);
            px += npx;
            comboBox_slave_num.SetBounds(px, py, npx, sy, BoundsSpecified.All);
            px += npx;
            button_load.SetBounds(px, py, npx, sy, BoundsSpecified.All);
            px += npx;
            button_PM.SetBounds(px, py, npx, sy, BoundsSpecified.All);
            px += npx;
            button_OM.SetBounds(px, py, npx, sy, BoundsSpecified.All);
            px += npx;
            button_unload.SetBounds(px, py, w - px, sy, BoundsSpecified.All);
            // Second row: label_time at 0..64 and label_status at 64..128 (for w = 448); the rich
            // text box gets the remaining 320 px.
            py += sy;
            px = 0;

            label_time.SetBounds(px, py, npx, sy, BoundsSpecified.All);
            px += npx;
            label_status.SetBounds(px, py, npx, sy, BoundsSpecified.All);
            px += npx;
            richTextBox_act_slave_info.SetBounds(px, py, w - px, sy, BoundsSpecified.All);
            py += sy;
            px = 0;

            // The grid starts at y = 40 and fills the remaining height, for example 376 - 40 =
            // 336.
            dataGridView_slaves_info.SetBounds(px, py, w, h - py, BoundsSpecified.All);
            
            Invalidate();
        }

        /// <summary>
        /// Обновить информацию о NC.
        /// </summary>
        public virtual void UpdateNcInfo()
        {
            // Control properties must be touched only on the thread that created the control. From
            // a worker thread, the update is queued with BeginInvoke, which returns without
            // waiting for the update to run.
            if (InvokeRequired)
            {
                DlgVoid d = new DlgVoid(InternalUpdateNcInfo);
                BeginInvoke(d);
            }
            else
            {
                InternalUpdateNcInfo();
            }
        }

        /// <summary>
        /// Вывести состояние слейва.
        /// </summary>
        /// <param name="state"></param>
        protected virtual void ViewHandlerState(DevHandlerState state)
        {
            // _dt marks the moment the handler entered its current state. It is reset only on a
            // real change, so label_time shows how long the current state has lasted. Since _state
            // starts as Error, the first non-Error state reported counts as a change.
            if (_state != state)
            {
                _dt = DateTime.Now;
                _state = state;
            }

            // The switch maps each handler state to a label colour and to which of the four
            // buttons may be pressed. Load is enabled in Init and Destroy, PM in Load, Cycle and
            // OM, OM only in PM, and Unload in Load and PM. The transitional states ToPM, Activate
            // and Deactivate disable every button.
            string s = EnumUtilities.GetDevHandlerStateString(state);
            Color col = SystemColors.Control;
            switch (state)
            {
                case DevHandlerState.Init:
                    col = Color.LightGray;

                    button_load.Enabled = true;
                    button_PM.Enabled = false;
                    button_OM.Enabled = false;
                    button_unload.Enabled = false;

                    break;
                case DevHandlerState.Load:
                    col = Color.Aquamarine;

                    button_load.Enabled = false;
                    button_PM.Enabled = true;
                    button_OM.Enabled = false;
                    button_unload.Enabled = true;

                    break;
                case DevHandlerState.ToPM:
                    col = Color.Lime;

                    button_load.Enabled = false;
                    button_PM.Enabled = false;
                    button_OM.Enabled = false;
                    button_unload.Enabled = false;

                    break;
                case DevHandlerState.PM:
                    col = Color.LimeGreen;

                    button_load.Enabled = false;
                    button_PM.Enabled = false;
                    button_OM.Enabled = true;
                    button_unload.Enabled = true;

                    break;
                case DevHandlerState.Activate:
                    col = Color.Magenta;

                    button_load.Enabled = false;
                    button_PM.Enabled = false;
                    button_OM.Enabled = false;
                    button_unload.Enabled = false;
                    
                    break;
                case DevHandlerState.Cycle:
                    col = Color.Orange;

                    button_load.Enabled = false;
                    button_PM.Enabled = true;
                    button_OM.Enabled = false;
                    button_unload.Enabled = false;

                    break;
                case DevHandlerState.OM:
                    col = Color.OrangeRed;

                    button_load.Enabled = false;
                    button_PM.Enabled = true;
                    button_OM.Enabled = false;
                    button_unload.Enabled = false;

                    break;
                case DevHandlerState.Deactivate:
                    col = Color.PaleTurquoise;

                    button_load.Enabled = false;
                    button_PM.Enabled = false;
                    button_OM.Enabled = false;
                    button_unload.Enabled = false;

                    break;
                case DevHandlerState.Destroy:
                    col = Color.LightSlateGray;

                    button_load.Enabled = true;
                    button_PM.Enabled = false;
                    button_OM.Enabled = false;
                    button_unload.Enabled = false;

                    break;
                // Error, which is not listed above, and any other state land here. Every button is
                // disabled and the label keeps the SystemColors.Control background.
                default:
                    button_load.Enabled = false;
                    button_PM.Enabled = false;
                    button_OM.Enabled = false;
                    button_unload.Enabled = false;

                    break;
            }

            // Text and colour are assigned only when they differ from what the label already
            // shows.
            if (label_state.Text != s)
            { 
                label_state.Text = s; 
            }
            if (label_state.BackColor != col)
            {
                label_state.BackColor = col;
            }
        }

        /// <summary>
        /// Получить тип конфигурации.
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        protected virtual string GetDeviceTypesString(DeviceTypes dt)
        {
            // Only Drive and BusCoupler have a short code; every other DeviceTypes value,
            // including one added later, becomes "UN".
            switch (dt)
            {
                case DeviceTypes.Drive:
                    return "DR";
                case DeviceTypes.BusCoupler:
                    return "BC";
            }

            return "UN";
        }

        /// <summary>
        /// Получить строку состояния.
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        protected virtual string GetNativeStateString(UInt32 state)
        {
            // The low four bits hold the state code and bit 0x10 adds an "ERR " prefix. For
            // example, 0x14 gives low nibble 4, so "SAFE OP", and since bit 0x10 is set the result
            // is "ERR SAFE OP". 0x08 gives "OP", and a nibble such as 0x05 gives "X". Bits above
            // 0x1F are ignored.
            string loc_s = "";
            UInt32 loc_state = state;
            switch (loc_state & 0xF)
            {
                case 0x00: loc_s = "NULL"; break;
                case 0x01: loc_s = "INIT"; break;
                case 0x02: loc_s = "PRE OP"; break;
                case 0x03: loc_s = "BOOT"; break;
                case 0x04: loc_s = "SAFE OP"; break;
                case 0x08: loc_s = "OP"; break;
                default: loc_s = "X"; break;
            }
            if ((loc_state & 0x10) == 0x10) { loc_s = "ERR " + loc_s; }

            return loc_s;
        }

        /// <summary>
        /// Получить строку типа слейва.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        protected virtual string GetSlaveTypeString(UInt32 type)
        {
            // The conversion and description lookup are wrapped so that a failure in
            // EnumUtilities.GetDescription falls through to the same "---" used for undefined
            // codes.
            try
            {
                // Enum.IsDefined checks the exact value against the members, so gaps in the enum
                // (for example 23) return "---" instead of a number.
                if (Enum.IsDefined(typeof(EcatSlaveTypes), (EcatSlaveTypes)type) == false)
                {
                    return "---";
                }
                return EnumUtilities.GetDescription((Enum)(EcatSlaveTypes)type);
            }
            catch
            {
            }
            return "---";
        }

        /// <summary>
        /// Вывести информацию о слейвах КРМ.
        /// </summary>
        protected virtual void ViewDevList(List<DEVICE_DATA_T> dev_list)
        {
            // A null or empty list, which every failure path in SafeInternalUpdateNcInfo passes,
            // empties the grid.
            if (dev_list == null || dev_list.Count <= 0)
            {
                dataGridView_slaves_info.RowCount = 0;
                return;
            }

            int idx = 0;
            // RowCount changes only when the slave count changes; otherwise the existing rows are
            // reused and only their cells are rewritten below.
            if (dataGridView_slaves_info.RowCount != dev_list.Count)
            {
                dataGridView_slaves_info.RowCount = dev_list.Count;
            }

            Color cl = Color.LightGray;
            Color cl_off = Color.LightGray;
            Color cl_dark = Color.DarkGray;
            Color cl_on = Color.DarkGreen;
            string s = "";
            for (idx = 0; idx < dev_list.Count; idx++)
            {
                int loc_offset = 0;
                // The first eight bytes of dev_dep_data hold two UInt32 values: the native state
                // at offset 0 and the slave type code at offset 4. BitConverter reads them in the
                // machine's byte order and throws if fewer than four bytes remain at an offset.
                UInt32 state = BitConverter.ToUInt32(dev_list[idx].dev_dep_data, loc_offset);
                loc_offset += 4;
                UInt32 type = BitConverter.ToUInt32(dev_list[idx].dev_dep_data, loc_offset);
                loc_offset += 4;

                // The whole row takes one colour: dark green when b_enabled is non-zero, dark gray
                // when it is zero. The colour is passed with each cell to
                // LabDataGridViewUtilities.ChangeCell.
                if (dev_list[idx].b_enabled != 0)
                {
                    cl = cl_on;
                }
                else
                {
                    cl = cl_dark;
                }

                // col_bus_address
                s = "";
                s += (dev_list[idx].device_bus_address).ToString();
                LabDataGridViewUtilities.ChangeCell(dataGridView_slaves_info, idx, col_bus_address, cl, s);

                // col_dev_kind
                s = "";
                s += GetDeviceTypesString(dev_list[idx].DevType);
                LabDataGridViewUtilities.ChangeCell(dataGridView_slaves_info, idx, col_dev_kind, cl, s);

                // col_dev_state
                s = GetNativeStateString(state);
                LabDataGridViewUtilities.ChangeCell(dataGridView_slaves_info, idx, col_dev_state, cl, s);

                // col_dev_in_off
                s = "";
                s += (dev_list[idx].in_data_offset).ToString();
                LabDataGridViewUtilities.ChangeCell(dataGridView_slaves_info, idx, col_dev_in_off, cl, s);

                // col_dev_in_len
                s = "";
                s += (dev_list[idx].in_data_len_bytes).ToString();
                LabDataGridViewUtilities.ChangeCell(dataGridView_slaves_info, idx, col_dev_in_len, cl, s);

                // col_dev_out_off
                s = "";
                s += (dev_list[idx].out_data_offset).ToString();
                LabDataGridViewUtilities.ChangeCell(dataGridView_slaves_info, idx, col_dev_out_off, cl, s);

                // col_dev_out_len
                s = "";
                s += (dev_list[idx].out_data_len_bytes).ToString();
                LabDataGridViewUtilities.ChangeCell(dataGridView_slaves_info, idx, col_dev_out_len, cl, s);

                // col_dev_type
                s = GetSlaveTypeString(type);
                LabDataGridViewUtilities.ChangeCell(dataGridView_slaves_info, idx, col_dev_type, cl, s);

                // col_dev_num
                s = "";
                s += (dev_list[idx].device_number).ToString();
                LabDataGridViewUtilities.ChangeCell(dataGridView_slaves_info, idx, col_dev_num, cl, s);
            }
        }

        /// <summary>
        /// Получить базовую информацию об адаптерах.
        /// </summary>
        /// <param name="out_iface"></param>
        /// <returns></returns>
        protected virtual ErrorCodes GetEcatBaseInfo(ref OUT_IFACE_DATA_T out_iface)
        {
            // Without a live connection, TransferError is returned and out_iface is left as the
            // caller passed it.
            if (_Server == null ||
                _Server.ConnectState != ConnectStates.Connected ||
                _Server.NcFunctions == null)
            {
                return ErrorCodes.TransferError;
            }


            ErrorCodes res = ErrorCodes.NoError;
            ALL_OUT_IFACE_DATA_T all_out_iface = new ALL_OUT_IFACE_DATA_T();

            // Fetches the records for all output interfaces in one call. A server error code is
            // passed straight back to the caller.
            res = _Server.NcFunctions.GetNcInfoOutIfaceData(out all_out_iface);

            if (res != ErrorCodes.NoError) { return res; }
            // GenericError covers both an empty interface list and, at the end of the loop, a list
            // with no EtherCAT entry.
            if (all_out_iface.Interfaces == null || all_out_iface.Interfaces.Count <= 0) { return ErrorCodes.GenericError; }
            // The first interface whose handler type is EtherCAT wins; any later EtherCAT entries
            // are ignored.
            foreach (OUT_IFACE_DATA_T d in all_out_iface.Interfaces)
            {
                if (d.GetHandlerType() == InterruptHandlerType.EtherCAT)
                {
                    out_iface = d;
                    return ErrorCodes.NoError;
                }
            }

            return ErrorCodes.GenericError;
        }

        /// <summary>
        /// Обновить информацию о NC.
        /// </summary>
        protected virtual void InternalUpdateNcInfo()
        {
            // Any exception from the refresh is swallowed. The controls then keep whatever the
            // interrupted refresh had already written, and the next call to UpdateNcInfo tries
            // again.
            try
            { 
                SafeInternalUpdateNcInfo();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Обновить информацию о NC.
        /// </summary>
        protected virtual void SafeInternalUpdateNcInfo()
        {
            // An empty list is used on every early exit, so each failure clears the grid the same
            // way.
            List<DEVICE_DATA_T> slave_list = new List<DEVICE_DATA_T>();

            // Each of the three failure checks does the same four things: shows the Error state
            // with all buttons disabled, empties the grid, refreshes the selected-slave line, and
            // resets label_status to "---".
            if (_Server == null ||
               _Server.ConnectState != ConnectStates.Connected ||
               _Server.NcFunctions == null)
            {
                ViewHandlerState(DevHandlerState.Error);
                ViewDevList(slave_list);
                UpdateSelectedSlaveInfo();

                label_status.Text = "---";

                return;
            }

            // _dev_info is replaced here on every poll. It must be read before the interface
            // lookup, because the device numbers below index into it and GetCurDevice searches it.
            if (_Server.NcFunctions.GetNcInfoDevData(out _dev_info) != ErrorCodes.NoError)
            {
                ViewHandlerState(DevHandlerState.Error);
                ViewDevList(slave_list);
                UpdateSelectedSlaveInfo();

                label_status.Text = "---";

                return;
            }

            OUT_IFACE_DATA_T iface = default(OUT_IFACE_DATA_T);

            if (GetEcatBaseInfo(ref iface) != ErrorCodes.NoError)
            {
                ViewHandlerState(DevHandlerState.Error);
                ViewDevList(slave_list);
                UpdateSelectedSlaveInfo();

                label_status.Text = "---";

                return;
            }

            // Builds the status text. For example, adapter_num 0 and slaves_count 5 give "NIC 0, 5
            // sl.".
            string s = "";
            s += "NIC ";
            s += (iface.adapter_num).ToString();
            s += ", ";
            s += (iface.slaves_count).ToString();
            s += " sl.";
            
            label_status.Text = s;

            // Runs before the elapsed time is computed, so on a state change _dt is reset first
            // and label_time starts again from zero.
            ViewHandlerState(iface.HandlerState);

            if (iface.device_numbers != null && iface.device_numbers.Length > 0)
            {
                // device_numbers are 1-based positions in _dev_info.devices, and 0 is skipped. For
                // example, dn = 3 picks devices[2]. A number beyond the array throws, and
                // InternalUpdateNcInfo swallows it before the grid is redrawn.
                foreach (ushort dn in iface.device_numbers)
                {
                    if (dn == 0)
                    {
                        continue;
                    }
                    slave_list.Add(_dev_info.devices[dn - 1]);
                }
            }
            ViewDevList(slave_list);
            UpdateSelectedSlaveInfo();

            // The time since the last state change, as reset by ViewHandlerState, formatted by
            // PcNcFormatUtilities.
            TimeSpan ts = DateTime.Now - _dt;
            label_time.Text = PcNcFormatUtilities.GetStringTimeFromTimeSpan(ts);
        }

        /// <summary>
        /// Вызвать действие у конфигуратора.
        /// </summary>
        /// <param name="dhc"></param>
        protected virtual void CallDevHandlerAction(DeviceHandlerCommands dhc)
        {
            // The server call runs on its own thread so that a slow command does not block the UI
            // thread. Its outcome appears only when a later UpdateNcInfo reads the new handler
            // state. Errors while creating or starting the thread are ignored.
            try
            {
                ParameterizedThreadStart ts = new ParameterizedThreadStart(DevHandlerActionFunc);
                Thread t = new Thread(ts);
                t.Start(dhc);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Выполнить действие с конфигуратором.
        /// </summary>
        /// <param name="arg"></param>
        protected virtual void DevHandlerActionFunc(object arg)
        {
            try
            {
                // The command arrives boxed through the ParameterizedThreadStart argument and is
                // unboxed here.
                DeviceHandlerCommands cmd = (DeviceHandlerCommands)arg;

                // The connection is checked again on the worker thread, at the moment the command
                // is actually sent. If it has dropped, the command is silently discarded.
                if (_Server == null ||
               _Server.ConnectState != ConnectStates.Connected ||
               _Server.NcFunctions == null)
                {
                    return;
                }

                // The command always targets the EtherCAT handler; the selected slave in the combo
                // box plays no part.
                _Server.NcFunctions.HandleDevHandlerCommand(InterruptHandlerType.EtherCAT, cmd);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Обработка нажатия кнопки "Load devices".
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void button_load_Click(object sender, EventArgs e)
        {
            // Sends Load; the button is enabled only in the Init and Destroy states.
            CallDevHandlerAction(DeviceHandlerCommands.Load);
        }

        /// <summary>
        /// Обработка нажатия кнопки "PreOperational".
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void button_PM_Click(object sender, EventArgs e)
        {
            // Sends ToPM; the button is enabled in the Load, Cycle and OM states.
            CallDevHandlerAction(DeviceHandlerCommands.ToPM);
        }

        /// <summary>
        /// Обработка нажатия кнопки "To Operational".
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void button_OM_Click(object sender, EventArgs e)
        {
            // Sends ToOM; the button is enabled only in the PM state.
            CallDevHandlerAction(DeviceHandlerCommands.ToOM);
        }

        /// <summary>
        /// Обработка нажатия кнопки "Unload devices".
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void button_unload_Click(object sender, EventArgs e)
        {
            // Sends Unload; the button is enabled in the Load and PM states.
            CallDevHandlerAction(DeviceHandlerCommands.Unload);
        }

        /// <summary>
        /// Сменить состояние соединения.
        /// </summary>
        /// <param name="state"></param>
        protected override void InternalChangeConnectState(ConnectStates state)
        {
            // Only the selected-slave line reacts at once to a connection change; the grid and the
            // state label wait for the next UpdateNcInfo.
            UpdateSelectedSlaveInfo();
        }

        /// <summary>
        /// Обработка смены выбранного слейва.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void comboBox_slave_num_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selecting a new bus address refreshes only the one-line summary, using the _dev_info
            // from the last poll.
            UpdateSelectedSlaveInfo();
        }

        /// <summary>
        /// Получить текущий слейв.
        /// </summary>
        /// <returns></returns>
        protected virtual DEVICE_DATA GetCurDevice()
        {
            // Before the first successful poll, or if the last poll returned no devices, there is
            // nothing to search.
            if (_dev_info.devices == null || _dev_info.devices.Length == 0)
            {
                return null;
            }

            try 
            {
                // The index equals the bus address because the items are 0..127 in unsorted order.
                // With no selection the index is -1, which the unchecked cast turns into
                // 4294967295; no address matches, so null is returned.
                UInt32 cur_value = (UInt32)comboBox_slave_num.SelectedIndex;
                foreach (DEVICE_DATA_T d in _dev_info.devices)
                {
                    // Devices from other handler types may share bus addresses, so only EtherCAT
                    // entries are compared.
                    if (d.HandlerType != InterruptHandlerType.EtherCAT) { continue; }
                    if (d.device_bus_address != cur_value) { continue; }

                    // The first match is wrapped in a DEVICE_DATA object, so that callers can use
                    // null to mean "no device".
                    DEVICE_DATA res = new DEVICE_DATA();
                    res.dd = d;
                    return res;

                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Обновить информацию о Slave.
        /// </summary>
        protected virtual void UpdateSelectedSlaveInfo()
        {
            // _cur_dd is cleared when not connected, so no stale selection is kept once the
            // connection drops.
            if (_Server == null ||
               _Server.ConnectState != ConnectStates.Connected ||
               _Server.NcFunctions == null)
            {
                _cur_dd = null;
                richTextBox_act_slave_info.Text = "Нет соединения";
                return;
            }

            _cur_dd = GetCurDevice();

            if (_cur_dd == null)
            {
                richTextBox_act_slave_info.Text = "Нет данных";
                return;
            }

            // Reads the same two UInt32 fields from dev_dep_data as ViewDevList: state at offset
            // 0, type at offset 4.
            int loc_offset = 0;

            UInt32 state = BitConverter.ToUInt32(_cur_dd.dd.dev_dep_data, loc_offset);
            loc_offset += 4;
            UInt32 type = BitConverter.ToUInt32(_cur_dd.dd.dev_dep_data, loc_offset);
            loc_offset += 4;

            // For example, a Drive at bus address 3 with 8 input and 4 output bytes, state 0x08
            // and type code 23 gives "DR адр 3,  вх-вых 8/4, OP, ---"; the double space comes from
            // ", " followed by " вх-вых ".
            string s = "";
            s += GetDeviceTypesString(_cur_dd.dd.DevType);
            s += " адр ";
            s += (_cur_dd.dd.device_bus_address).ToString();
            s += ", ";
            s += " вх-вых ";
            s += (_cur_dd.dd.in_data_len_bytes).ToString();
            s += "/";
            s += (_cur_dd.dd.out_data_len_bytes).ToString();
            s += ", ";
            s += GetNativeStateString(state);
            s += ", ";
            s += GetSlaveTypeString(type);

            richTextBox_act_slave_info.Text = s;
        }

        #region Windows.Forms

        #region Designer generated code

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose and only if it was
            // created; the base class then disposes the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте 
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridView_slaves_info = new System.Windows.Forms.DataGridView();
            this.col_bus_address = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_dev_kind = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_dev_state = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_dev_in_off = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_dev_in_len = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_dev_out_off = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_dev_out_len = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_dev_type = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col_dev_num = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.richTextBox_act_slave_info = new System.Windows.Forms.RichTextBox();
            this.label_slave = new System.Windows.Forms.Label();
            this.comboBox_slave_num = new System.Windows.Forms.ComboBox();
            this.button_load = new System.Windows.Forms.Button();
            this.button_PM = new System.Windows.Forms.Button();
            this.button_OM = new System.Windows.Forms.Button();
            this.button_unload = new System.Windows.Forms.Button();
            this.label_state = new System.Windows.Forms.Label();
            this.label_status = new System.Windows.Forms.Label();
            this.label_time = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_slaves_info)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView_slaves_info
            // 
            this.dataGridView_slaves_info.AllowUserToAddRows = false;
            this.dataGridView_slaves_info.AllowUserToDeleteRows = false;
            this.dataGridView_slaves_info.AllowUserToOrderColumns = true;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView_slaves_info.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView_slaves_info.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_slaves_info.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.col_bus_address,
            this.col_dev_kind,
            this.col_dev_state,
            this.col_dev_in_off,
            this.col_dev_in_len,
            this.col_dev_out_off,
            this.col_dev_out_len,
            this.col_dev_type,
            this.col_dev_num});
            this.dataGridView_slaves_info.Location = new System.Drawing.Point(3, 201);
            this.dataGridView_slaves_info.MultiSelect = false;
            this.dataGridView_slaves_info.Name = "dataGridView_slaves_info";
            this.dataGridView_slaves_info.RowHeadersVisible = false;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.dataGridView_slaves_info.RowsDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView_slaves_info.RowTemplate.DefaultCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.dataGridView_slaves_info.RowTemplate.Height = 16;
            this.dataGridView_slaves_info.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView_slaves_info.ShowEditingIcon = false;
            this.dataGridView_slaves_info.Size = new System.Drawing.Size(442, 172);
            this.dataGridView_slaves_info.TabIndex = 0;
            // 
            // col_bus_address
            // 
            this.col_bus_address.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.col_bus_address.Frozen = true;
            this.col_bus_address.HeaderText = "Bus";
            this.col_bus_address.Name = "col_bus_address";
            this.col_bus_address.ReadOnly = true;
            this.col_bus_address.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_bus_address.Width = 31;
            // 
            // col_dev_kind
            // 
            this.col_dev_kind.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.col_dev_kind.Frozen = true;
            this.col_dev_kind.HeaderText = "Kind";
            this.col_dev_kind.Name = "col_dev_kind";
            this.col_dev_kind.ReadOnly = true;
            this.col_dev_kind.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_dev_kind.Width = 34;
            // 
            // col_dev_state
            // 
            this.col_dev_state.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.col_dev_state.HeaderText = "ECAT State";
            this.col_dev_state.Name = "col_dev_state";
            this.col_dev_state.ReadOnly = true;
            this.col_dev_state.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_dev_state.Width = 67;
            // 
            // col_dev_in_off
            // 
            this.col_dev_in_off.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.col_dev_in_off.HeaderText = "In off";
            this.col_dev_in_off.Name = "col_dev_in_off";
            this.col_dev_in_off.ReadOnly = true;
            this.col_dev_in_off.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_dev_in_off.Width = 37;
            // 
            // col_dev_in_len
            // 
            this.col_dev_in_len.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.col_dev_in_len.HeaderText = "In len";
            this.col_dev_in_len.Name = "col_dev_in_len";
            this.col_dev_in_len.ReadOnly = true;
            this.col_dev_in_len.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_dev_in_len.Width = 39;
            // 
            // col_dev_out_off
            // 
            this.col_dev_out_off.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.col_dev_out_off.HeaderText = "Out off";
            this.col_dev_out_off.Name = "col_dev_out_off";
            this.col_dev_out_off.ReadOnly = true;
            this.col_dev_out_off.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_dev_out_off.Width = 45;
            // 
            // col_dev_out_len
            // 
            this.col_dev_out_len.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.col_dev_out_len.HeaderText = "Out len";
            this.col_dev_out_len.Name = "col_dev_out_len";
            this.col_dev_out_len.ReadOnly = true;
            this.col_dev_out_len.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_dev_out_len.Width = 47;
            // 
            // col_dev_type
            // 
            this.col_dev_type.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.col_dev_type.HeaderText = "Type";
            this.col_dev_type.Name = "col_dev_type";
            this.col_dev_type.ReadOnly = true;
            this.col_dev_type.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // col_dev_num
            // 
            this.col_dev_num.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.col_dev_num.HeaderText = "Dev num";
            this.col_dev_num.Name = "col_dev_num";
            this.col_dev_num.ReadOnly = true;
            this.col_dev_num.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col_dev_num.Width = 56;
            // 
            // richTextBox_act_slave_info
            // 
            this.richTextBox_act_slave_info.Location = new System.Drawing.Point(118, 29);
            this.richTextBox_act_slave_info.Name = "richTextBox_act_slave_info";
            this.richTextBox_act_slave_info.Size = new System.Drawing.Size(327, 27);
            this.richTextBox_act_slave_info.TabIndex = 1;
            this.richTextBox_act_slave_info.Text = "";
            // 
            // label_slave
            // 
            this.label_slave.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label_slave.Location = new System.Drawing.Point(72, 1);
            this.label_slave.Name = "label_slave";
            this.label_slave.Size = new System.Drawing.Size(40, 23);
            this.label_slave.TabIndex = 2;
            this.label_slave.Text = "Slave";
            this.label_slave.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBox_slave_num
            // 
            this.comboBox_slave_num.FormattingEnabled = true;
            this.comboBox_slave_num.Location = new System.Drawing.Point(118, 3);
            this.comboBox_slave_num.Name = "comboBox_slave_num";
            this.comboBox_slave_num.Size = new System.Drawing.Size(46, 21);
            this.comboBox_slave_num.TabIndex = 3;
            this.comboBox_slave_num.SelectedIndexChanged += new System.EventHandler(this.comboBox_slave_num_SelectedIndexChanged);
            // 
            // button_load
            // 
            this.button_load.Location = new System.Drawing.Point(170, 1);
            this.button_load.Name = "button_load";
            this.button_load.Size = new System.Drawing.Size(50, 23);
            this.button_load.TabIndex = 4;
            this.button_load.Text = "Load";
            this.button_load.UseVisualStyleBackColor = true;
            this.button_load.Click += new System.EventHandler(this.button_load_Click);
            // 
            // button_PM
            // 
            this.button_PM.Location = new System.Drawing.Point(226, 1);
            this.button_PM.Name = "button_PM";
            this.button_PM.Size = new System.Drawing.Size(55, 23);
            this.button_PM.TabIndex = 5;
            this.button_PM.Text = "PM";
            this.button_PM.UseVisualStyleBackColor = true;
            this.button_PM.Click += new System.EventHandler(this.button_PM_Click);
            // 
            // button_OM
            // 
            this.button_OM.Location = new System.Drawing.Point(287, 0);
            this.button_OM.Name = "button_OM";
            this.button_OM.Size = new System.Drawing.Size(49, 23);
            this.button_OM.TabIndex = 6;
            this.button_OM.Text = "OM";
            this.button_OM.UseVisualStyleBackColor = true;
            this.button_OM.Click += new System.EventHandler(this.button_OM_Click);
            // 
            // button_unload
            // 
            this.button_unload.Location = new System.Drawing.Point(366, 0);
            this.button_unload.Name = "button_unload";
            this.button_unload.Size = new System.Drawing.Size(52, 23);
            this.button_unload.TabIndex = 8;
            this.button_unload.Text = "Unload";
            this.button_unload.UseVisualStyleBackColor = true;
            this.button_unload.Click += new System.EventHandler(this.button_unload_Click);
            // 
            // label_state
            // 
            this.label_state.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label_state.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label_state.Location = new System.Drawing.Point(3, 0);
            this.label_state.Name = "label_state";
            this.label_state.Size = new System.Drawing.Size(40, 23);
            this.label_state.TabIndex = 9;
            this.label_state.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label_status
            // 
            this.label_status.Location = new System.Drawing.Point(72, 29);
            this.label_status.Name = "label_status";
            this.label_status.Size = new System.Drawing.Size(40, 23);
            this.label_status.TabIndex = 10;
            this.label_status.Text = "---";
            this.label_status.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label_time
            // 
            this.label_time.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label_time.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label_time.Location = new System.Drawing.Point(3, 29);
            this.label_time.Name = "label_time";
            this.label_time.Size = new System.Drawing.Size(40, 23);
            this.label_time.TabIndex = 11;
            this.label_time.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LabEcatControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label_time);
            this.Controls.Add(this.label_status);
            this.Controls.Add(this.label_state);
            this.Controls.Add(this.button_unload);
            this.Controls.Add(this.button_OM);
            this.Controls.Add(this.button_PM);
            this.Controls.Add(this.button_load);
            this.Controls.Add(this.comboBox_slave_num);
            this.Controls.Add(this.label_slave);
            this.Controls.Add(this.richTextBox_act_slave_info);
            this.Controls.Add(this.dataGridView_slaves_info);
            this.Name = "LabEcatControl";
            this.Size = new System.Drawing.Size(448, 376);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_slaves_info)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Designer container for non-visual components; it is never assigned here, so it stays
        /// null unless the designer adds components.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Grid of EtherCAT slaves, one row per non-zero entry of the interface's device_numbers,
        /// rebuilt by ViewDevList on every poll.
        /// </summary>
        private System.Windows.Forms.DataGridView dataGridView_slaves_info;
        private DataGridViewTextBoxColumn col_bus_address;
        private DataGridViewTextBoxColumn col_dev_kind;
        private DataGridViewTextBoxColumn col_dev_state;
        private DataGridViewTextBoxColumn col_dev_in_off;
        private DataGridViewTextBoxColumn col_dev_in_len;
        private DataGridViewTextBoxColumn col_dev_out_off;
        private DataGridViewTextBoxColumn col_dev_out_len;
        private DataGridViewTextBoxColumn col_dev_type;
        private DataGridViewTextBoxColumn col_dev_num;
        private RichTextBox richTextBox_act_slave_info;
        private Label label_slave;
        /// <summary>
        /// Selector for the bus address to summarise; its index doubles as the address in
        /// GetCurDevice.
        /// </summary>
        private ComboBox comboBox_slave_num;
        private Button button_load;
        private Button button_PM;
        private Button button_OM;
        private Button button_unload;
        /// <summary>
        /// Shows the handler state text and its colour, as set by ViewHandlerState.
        /// </summary>
        private Label label_state;
        /// <summary>
        /// Shows the adapter number and slave count, or "---" when the last poll failed.
        /// </summary>
        private Label label_status;
        /// <summary>
        /// Shows how long the handler has been in its current state.
        /// </summary>
        private Label label_time;

        #endregion

        #endregion

    }
}
