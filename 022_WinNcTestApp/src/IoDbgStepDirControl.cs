/*
 * Records the step, direction and enable signals of stepper drives in the NC driver's debug buffer
 * and turns them into axis points for a measurement viewer. The user control runs a small state
 * machine. Start writes the buffer size and STEP_DIR mode to the driver, and a 500 ms timer polls
 * the fill level. A full buffer, Stop, or connecting while data is already buffered moves the
 * control to Stopped, which loads the data. Loading reads records in batches behind a progress
 * form, rebases their timestamps, matches I/O addresses and drive indexes to the server's drives,
 * and converts bit changes and drive records into points. Connection changes can arrive on another
 * thread, so state and UI updates are posted to the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.IO.Ports;
using System.Timers;
using System.Diagnostics;
using EvvaVo;
using DravoTra;

namespace WinNcTestApp
{    
    // Переопределения
    public class IoDbgStepDirControl : AbstractBaseControlLab
    {
        /// <summary>
        /// Raw debug records read from the driver, plus the distinct I/O addresses and drive
        /// indexes they reference; the two timestamps let later records be made relative to the
        /// first one.
        /// </summary>
        public class NcData
        {
            /// <summary>
            /// Records in read order; AddDataToList rewrites each record's data[1] time to
            /// microseconds since the first record before adding it here.
            /// </summary>
            public List<IO_DBG_DATA_T> data_list;
            /// <summary>
            /// Distinct addresses from I/O records (data[0].uWord[2] equal to zero), in first-seen
            /// order.
            /// </summary>
            public List<ulong> io_addresses_list;
            /// <summary>
            /// Distinct drive indexes from drive records, already converted from the record's
            /// one-based uWord[2] to zero-based.
            /// </summary>
            public List<ushort> drive_indexes_list;
            /// <summary>
            /// Absolute time of the first record, subtracted from every later one.
            /// </summary>
            public ulong first_time_mks;
            /// <summary>
            /// Largest absolute time seen so far; a record stamped earlier is raised to it, so
            /// times never go backwards.
            /// </summary>
            public ulong last_time_mks;

            public NcData()
            {
                data_list = new List<IO_DBG_DATA_T>();
                io_addresses_list = new List<ulong>();
                drive_indexes_list = new List<ushort>();
                first_time_mks = 0;
                last_time_mks = 0;
            }

            /// <summary>
            /// False after an empty read; FillMeasureData and GeneratePoints both refuse to work in
            /// that case.
            /// </summary>
            public bool IsValid
            {
                get
                {
                    return io_addresses_list.Count > 0 ||
                        drive_indexes_list.Count > 0;
                }
            }
        }

        /// <summary>
        /// Per-drive copy of the step/dir wiring taken from the drive's machine parameters, plus
        /// the last point produced for that drive. GeneratePoints duplicates that point for each
        /// new event, so fields it does not set carry forward.
        /// </summary>
        public class SdDriveData
        {
            public AbstractDrive drive;
            public UInt16 dr_index;
            public Int32 ax_index;
            public UInt32 discr_per_turn;
            public UInt32 discr_per_turn_in_second;
            public UInt64 io_address;
            public Int32 enable_mask;
            public Int32 dir_mask;
            public Int32 step_mask;
            public Int32 inverse_mask;

            /// <summary>
            /// Bits that carry step and direction; all_mask adds the enable bit so that a change on
            /// any of the drive's three signals is noticed.
            /// </summary>
            public Int32 stepdir_mask;
            public Int32 all_mask;

            /// <summary>
            /// Starts as the template point with the drive's current position, velocity and
            /// acceleration and a drive_status of 7168; its PowerOn flag is later set or cleared
            /// from the I/O byte.
            /// </summary>
            public DiagPointData_t point;

            public SdDriveData(AbstractDrive drive)
            {
                this.drive = drive;
                dr_index = (UInt16)drive.Index;
                ax_index = drive.DriveMP.AxIndex;
                discr_per_turn = drive.DriveMP.GetDriveMachParam().hedgehogs_per_turn;
                discr_per_turn_in_second = drive.DriveMP.GetDriveMachParam().hedgehogs_per_turn_in_second;
                io_address = drive.DriveMP.GetDriveMachParam().uint64_io_address;
                enable_mask = drive.DriveMP.GetDriveMachParam().uint8_enable_mask;
                dir_mask = drive.DriveMP.GetDriveMachParam().uint8_dir_mask;
                step_mask = drive.DriveMP.GetDriveMachParam().uint8_step_mask;
                inverse_mask = drive.DriveMP.GetDriveMachParam().uint8_inverse_mask;

                stepdir_mask = dir_mask | step_mask;
                all_mask = stepdir_mask | enable_mask;

                point = new DiagPointData_t();
                point.header.tick_count = 0;
                point.header.rel_time_mks = 0;
                // The header length is the size of the axis payload, and the type marks the point
                // as an axis point.
                point.header.data_len = (byte)point.ax_data.StructSize;
                point.header.data_type = DiagDataType.AxisPoint;

                point.ax_data.axIndex = (byte)ax_index;
                point.ax_data.pos_discr = this.drive.PosDiscr;
                point.ax_data.vel_discr = this.drive.VelDiscr;
                point.ax_data.acc_discr = this.drive.AccDiscr;
                point.ax_data.drive_status = 7168;
            }
        }

        /// <summary>
        /// One I/O address, the last byte seen at it and the drives wired to it; the byte starts at
        /// zero, so the first I/O record is compared against all signals low.
        /// </summary>
        public class IoData
        {
            public UInt64 io_address;
            public Byte io_data;
            public Dictionary<UInt16, SdDriveData> drives;

            public IoData()
            {
                io_address = 0;
                io_data = 0;
                drives = new Dictionary<UInt16, SdDriveData>();
            }
        }

        /// <summary>
        /// Joins the raw records with the server's drive list. FillMeasureData builds the drive and
        /// I/O maps, and GeneratePoints needs those maps to turn records into points. The same
        /// SdDriveData object is stored in drives and in the IoData entries, so a point updated
        /// through one map is seen through the other.
        /// </summary>
        public class MeasureRawData
        {
            public AbstractServer server;
            public NcData nc_data;
            public Dictionary<UInt16, SdDriveData> drives;
            public Dictionary<UInt64, IoData> ios;

            public MeasureRawData(AbstractServer server,
                NcData nc_data)
            {
                this.server = server;
                this.nc_data = nc_data;
                drives = new Dictionary<UInt16, SdDriveData>();
                ios = new Dictionary<UInt64, IoData>();
            }

            /// <summary>
            /// Returns false with no server, no drive list or nothing collected; otherwise returns
            /// true even if no drive matched.
            /// </summary>
            public bool FillMeasureData()
            {
                if (server == null ||
                    server.DrivesList == null ||
                    !nc_data.IsValid)
                {
                    return false;
                }

                AbstractDrive drive;
                IoData io_data = null;
                SdDriveData sd_drive = null;
                Int32 i;

                // First pass: for each recorded I/O address, attach every server drive whose
                // machine parameters name that address; zero addresses are skipped.
                for (int k = 0; k < nc_data.io_addresses_list.Count; k++)
                {
                    UInt64 io_address = nc_data.io_addresses_list[k];
                    if (io_address == 0)
                    {
                        continue;
                    }
                    if (!ios.ContainsKey(io_address))
                    {
                        io_data = new IoData();
                        io_data.io_address = io_address;
                        ios.Add(io_address, io_data);
                    }
                    else
                    {
                        io_data = ios[io_address];
                    }

                    // A drive already attached to this address is not added again, and a drive
                    // already in drives keeps its first SdDriveData.
                    for (i = 0; i < server.DrivesList.GetCount(); i++)
                    {
                        drive = server.DrivesList.GetAt((int)i);
                        if (drive != null)
                        {
                            if (drive.DriveMP.GetDriveMachParam().uint64_io_address == io_address &&
                                !io_data.drives.ContainsKey((ushort)drive.Index))
                            {
                                sd_drive = new SdDriveData(drive);
                                io_data.drives.Add((ushort)drive.Index, sd_drive);
                                if (!drives.ContainsKey((ushort)drive.Index))
                                {
                                    drives.Add((ushort)drive.Index, sd_drive);
                                }
                            }
                        }
                    }
                }

                // Second pass: drives that wrote their own records but were not reached through an
                // address also get an entry.
                for (i = 0; i < server.DrivesList.GetCount(); i++)
                {
                    drive = server.DrivesList.GetAt((int)i);
                    if (drive != null &&
                        nc_data.drive_indexes_list.Contains((ushort)drive.Index) &&
                        !drives.ContainsKey((ushort)drive.Index))
                    {
                        sd_drive = new SdDriveData(drive);
                        drives.Add((ushort)drive.Index, sd_drive);
                        if (sd_drive.io_address != 0)
                        {
                            io_data = null;
                            if (!ios.ContainsKey(sd_drive.io_address))
                            {
                                io_data = new IoData();
                                io_data.io_address = sd_drive.io_address;
                                io_data.drives.Add(sd_drive.dr_index, sd_drive);
                            }
                            else
                            {
                                // An existing IoData gains this drive unless it already holds it.
                                io_data = ios[sd_drive.io_address];
                                if (!io_data.drives.ContainsKey(sd_drive.dr_index))
                                {
                                    io_data.drives.Add(sd_drive.dr_index, sd_drive);
                                }
                            }
                        }
                    }
                }

                return true;
            }

            /// <summary>
            /// Walks the records in order and emits one point per drive event. Returns false on
            /// missing input or when a point cannot be duplicated; in that case points holds only
            /// what was produced before the failure.
            /// </summary>
            public virtual bool GeneratePoints(out List<DiagPointData_t> points)
            {
                points = new List<DiagPointData_t>();

                if (nc_data == null ||
                    nc_data.data_list == null || nc_data.data_list.Count <= 0 ||
                    !nc_data.IsValid ||
                    drives == null ||
                    ios == null)
                {
                    return false;
                }

                UInt16 drv_index = 0;
                UInt64 io_address = 0;
                UInt32 tick_count = 0;
                DiagPointData_t cur_point;
                SdDriveData drive_data = null;
                IoData io_data = null;

                foreach (var nc_item in nc_data.data_list)
                {
                    // tick_count counts every record, skipped ones included, so it is the
                    // one-based position in data_list; the third record gets tick 3 even if the
                    // second was skipped.
                    tick_count++;
                    // Only records whose first 32-bit word is 1 are used; any other value is
                    // skipped.
                    if (nc_item.data[0].uLong[0] != 1)
                    {
                        continue;
                    }

                    // A zero in uWord[2] marks an I/O record: data[2] holds the address and
                    // data[3] the new byte.
                    if (nc_item.data[0].uWord[2] == 0)
                    {
                        io_address = nc_item.data[2].u64;
                        if (ios.ContainsKey(io_address))
                        {
                            io_data = ios[io_address];                            
                            if (io_data != null && io_data.drives != null &&
                                io_data.drives.Count > 0)
                            {
                                byte old_io_data = io_data.io_data;
                                Int32 new_io_data = nc_item.data[3].uData[0];
                                // XOR gives the bits that changed since the last record for this
                                // address; old 0x00 and new 0x05 give 0x05.
                                Int32 io_data_mask = old_io_data ^ new_io_data;
                                drv_index = 0;
                                foreach (SdDriveData io_drive in io_data.drives.Values)
                                {
                                    drive_data = io_drive;
                                    // A drive gets a point only if one of its step, direction or
                                    // enable bits changed; a change on another drive's bits leaves
                                    // this drive untouched.
                                    if ((drive_data.all_mask & io_data_mask) != 0)
                                    {
                                        if (drive_data.point.Duplicate(out cur_point) != ErrorCodes.NoError)
                                        {
                                            return false;
                                        }
                                        cur_point.header.tick_count = tick_count;
                                        // The time was made relative to the first record in
                                        // AddDataToList and is truncated to 32 bits here.
                                        cur_point.header.rel_time_mks = (UInt32)nc_item.data[1].u64;

                                        // PowerOn follows the enable bit only when that bit
                                        // changed; otherwise the status from the previous point is
                                        // kept.
                                        if ((drive_data.enable_mask & io_data_mask) != 0)
                                        {
                                            if ((drive_data.enable_mask & new_io_data) != 0)
                                            {
                                                cur_point.ax_data.drive_status |= (UInt16)DriveStatusFlags.PowerOn;
                                            }
                                            else
                                            {
                                                cur_point.ax_data.drive_status = (UInt16)(cur_point.ax_data.drive_status & ~(Int32)DriveStatusFlags.PowerOn);
                                            }
                                        }
                                        // dbg_sign1 encodes both lines: step high gives 1, else
                                        // -1, then direction high adds 3, else subtracts 3. The
                                        // four states are therefore 4, 2, -2 and -4. With step
                                        // mask 0x01, direction mask 0x04 and new byte 0x05, the
                                        // value is 1 + 3 = 4.
                                        Int32 step = -1;
                                        if ((drive_data.step_mask & new_io_data) != 0)
                                        {
                                            step = 1;
                                        }                                        
                                        if ((drive_data.dir_mask & new_io_data) != 0)
                                        {
                                            step += 3;
                                        }
                                        else
                                        {
                                            step -= 3;
                                        }
                                        cur_point.ax_data.dbg_sign1 = step;
                                                                               
                                        // Storing the point makes it the base for this drive's
                                        // next event, so fields not set here carry forward.
                                        drive_data.point = cur_point;
                                        points.Add(cur_point);
                                    }
                                }

                                // The byte is saved only after all drives are handled, so every
                                // drive is compared against the same previous value.
                                io_data.io_data = nc_item.data[3].uData[0];
                            }
                        }
                    }
                    else
                    {
                        // Otherwise uWord[2] is the drive index plus one, so 3 selects drive 2;
                        // records for drives missing from drives are dropped.
                        drv_index = (ushort)(nc_item.data[0].uWord[2] - 1);
                        if (drives.ContainsKey(drv_index))
                        {
                            drive_data = drives[drv_index];
                            if (drive_data.point.Duplicate(out cur_point) != ErrorCodes.NoError)
                            {
                                return false;
                            }
                            cur_point.header.tick_count = tick_count;
                            cur_point.header.rel_time_mks = (UInt32)nc_item.data[1].u64;

                            // data[3] to data[5] each pack two signed 32-bit values, while data[2]
                            // and data[6] are cut to Int32.
                            cur_point.ax_data.dbg_sign2 = (Int32)nc_item.data[2].u64;
                            cur_point.ax_data.cmd_dr_pos = nc_item.data[3].sLong[0];
                            cur_point.ax_data.axDrPos = nc_item.data[3].sLong[1];
                            cur_point.ax_data.cmd_dr_vel = nc_item.data[4].sLong[0];
                            cur_point.ax_data.cur_dr_reg_vel = nc_item.data[4].sLong[1];
                            cur_point.ax_data.cur_dr_calc_vel = nc_item.data[5].sLong[0];
                            cur_point.ax_data.cmd_dr_acc = nc_item.data[5].sLong[1];
                            cur_point.ax_data.pos_compens = (Int32)nc_item.data[6].u64;
                            
                            drive_data.point = cur_point;
                            points.Add(cur_point);
                        }
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Lifecycle of one measurement; the Description text is shown at the top of the info box,
        /// and ChangeState moves between states and starts or stops polling.
        /// </summary>
        [TypeConverter(typeof(EnumTypeConverter))]
        public enum ControlStates
        {
            [Description("Начальное состояние")]
            Init,

            [Description("Можно запустить")]
            Connected,

            [Description("Измерение запущено")]
            Started,

            [Description("Измерение произведено")]
            Stopped,

            [Description("Загрузка результатов")]
            Load,

            [Description("Ошибка измерения")]
            Error
        }


        // Поля для внутренних объектов
        // Например button_start, label_name из примера ButtonLabelControl
        // Необходимо добавить в InitializeComponent(),  Dispose()
        private System.ComponentModel.IContainer components;
        protected System.Windows.Forms.Timer timer1;
        protected System.Windows.Forms.Label label_points;
        protected System.Windows.Forms.TextBox textBox_info;
        protected System.Windows.Forms.Button button_start;
        protected System.Windows.Forms.Button button_stop;
        protected System.Windows.Forms.TextBox textBox_points;
        protected System.Windows.Forms.Label label_size;
        protected System.Windows.Forms.Label label_header;

        /// <summary>
        /// Current step of the lifecycle; change it only through ChangeState so that the timer and
        /// buttons follow.
        /// </summary>
        protected ControlStates _state;
        /// <summary>
        /// Last accepted text of the points box, restored when an entry is rejected.
        /// </summary>
        protected String _old_text;
        /// <summary>
        /// Requested buffer size in records; it is at least 100 once edited and is written to the
        /// driver as max_count on Start.
        /// </summary>
        protected UInt32 _count;
        /// <summary>
        /// Provides the per-record byte size for the memory estimate.
        /// </summary>
        protected IO_DBG_DATA_T _io_dbg_data;
        /// <summary>
        /// Driver buffer settings and fill state, re-read on connect and on each timer tick;
        /// max_count is the capacity and data_number the records written.
        /// </summary>
        protected IO_DBG_PARAMS_T _io_dbg_param;
        /// <summary>
        /// Whether the header row is laid out; false by default, so the title label gets zero size.
        /// </summary>
        protected bool _show_header;
        protected System.Windows.Forms.Button button_load;

        // константы
        const string F2_STR = "F2";
        const string F3_STR = "F3";


        // Конструктор нужно всегда определять
        // нужно инициализировать внутренние объекты вызовом InitializeComponent()
        public IoDbgStepDirControl()
        {            
            _show_header = false;            
            _io_dbg_data = new IO_DBG_DATA_T();
            _io_dbg_param = new IO_DBG_PARAMS_T();
            _state = ControlStates.Init;
            // The child controls must exist before the points text box is read.
            InitializeComponent();
            // The default points text is parsed before the first UpdateControls, so the size label
            // already shows the estimate for 200000 records.
            _old_text = textBox_points.Text;
            UInt32.TryParse(_old_text, out _count);
            UpdateControls();
        }

        // ---------------------------------------------------
        // Займемся инициализацией полей таймеров и дополнительных компонентов
        // ---------------------------------------------------
        // код ниже почти полностью повторяет сгенерированный дизайнером

        // ---------------------------------------------------
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // components owns the timer, so disposing it also disposes timer1.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Creates and wires the child controls; the positions set here can be replaced by
        /// ReallocateControls.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.button_start = new System.Windows.Forms.Button();
            this.button_stop = new System.Windows.Forms.Button();
            this.label_points = new System.Windows.Forms.Label();
            this.textBox_points = new System.Windows.Forms.TextBox();
            this.label_size = new System.Windows.Forms.Label();
            this.textBox_info = new System.Windows.Forms.TextBox();
            this.label_header = new System.Windows.Forms.Label();
            this.button_load = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Interval = 500;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // button_start
            // 
            this.button_start.Location = new System.Drawing.Point(0, 53);
            this.button_start.Name = "button_start";
            this.button_start.Size = new System.Drawing.Size(76, 24);
            this.button_start.TabIndex = 0;
            this.button_start.Text = "Запустить";
            this.button_start.UseVisualStyleBackColor = true;
            this.button_start.Click += new System.EventHandler(this.button_start_Click);
            // 
            // button_stop
            // 
            this.button_stop.Location = new System.Drawing.Point(116, 53);
            this.button_stop.Name = "button_stop";
            this.button_stop.Size = new System.Drawing.Size(76, 24);
            this.button_stop.TabIndex = 1;
            this.button_stop.Text = "Остановить";
            this.button_stop.UseVisualStyleBackColor = true;
            this.button_stop.Click += new System.EventHandler(this.button_stop_Click);
            // 
            // label_points
            // 
            this.label_points.Location = new System.Drawing.Point(3, 27);
            this.label_points.Name = "label_points";
            this.label_points.Size = new System.Drawing.Size(82, 23);
            this.label_points.TabIndex = 2;
            this.label_points.Text = "Точек, макс.";
            this.label_points.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // textBox_points
            // 
            this.textBox_points.Location = new System.Drawing.Point(105, 30);
            this.textBox_points.Name = "textBox_points";
            this.textBox_points.Size = new System.Drawing.Size(104, 20);
            this.textBox_points.TabIndex = 3;
            this.textBox_points.Text = "200000";
            this.textBox_points.TextChanged += new System.EventHandler(this.textBox_points_TextChanged);
            // 
            // label_size
            // 
            this.label_size.Location = new System.Drawing.Point(230, 28);
            this.label_size.Name = "label_size";
            this.label_size.Size = new System.Drawing.Size(99, 23);
            this.label_size.TabIndex = 4;
            this.label_size.Text = "МБ";
            this.label_size.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // textBox_info
            // 
            this.textBox_info.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox_info.Location = new System.Drawing.Point(6, 94);
            this.textBox_info.Multiline = true;
            this.textBox_info.Name = "textBox_info";
            this.textBox_info.ReadOnly = true;
            this.textBox_info.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.textBox_info.Size = new System.Drawing.Size(323, 90);
            this.textBox_info.TabIndex = 5;
            // 
            // label_header
            // 
            this.label_header.BackColor = System.Drawing.SystemColors.InactiveCaption;
            this.label_header.Location = new System.Drawing.Point(3, 4);
            this.label_header.Name = "label_header";
            this.label_header.Size = new System.Drawing.Size(326, 23);
            this.label_header.TabIndex = 6;
            this.label_header.Text = "Измерения сигналов шагового двигателя";
            this.label_header.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // button_load
            // 
            this.button_load.Location = new System.Drawing.Point(233, 53);
            this.button_load.Name = "button_load";
            this.button_load.Size = new System.Drawing.Size(76, 24);
            this.button_load.TabIndex = 7;
            this.button_load.Text = "Загрузить";
            this.button_load.UseVisualStyleBackColor = true;
            this.button_load.Click += new System.EventHandler(this.button_load_Click);
            // 
            // IoDbgStepDirControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.button_load);
            this.Controls.Add(this.label_header);
            this.Controls.Add(this.textBox_info);
            this.Controls.Add(this.label_size);
            this.Controls.Add(this.textBox_points);
            this.Controls.Add(this.label_points);
            this.Controls.Add(this.button_stop);
            this.Controls.Add(this.button_start);
            this.Name = "IoDbgStepDirControl";
            this.Size = new System.Drawing.Size(332, 187);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        // ---------------------------------------------------
        // Переопределим методы AbstractControlLab-а
        // ---------------------------------------------------

        // порядок вызова основных методов:
        //Create(); что-то делает (CreateControlAPI), ReInit();
        //ReInit(); - ничего не делает (все в InitControl)
        //InitControl(); вызывается по глобальному вызову InitControls();
        //ShowControl(); отображает контрол в Show()
        //ReallocateControls(); перераспределяет внутренние контролы (объекты)
        //согласно клиентскому прямоугольника(ClientSize) Control-а
        //DestroyControl(); удаляет объект называется по событию Close() все объекты в глобальном поле AbstractControlLabs
        //останов системы, или вручную		
        # region Переопределяемые методы


        // ---------------------------------------------------        
        # region Геттеры и сеттеры

        public bool ShowHeader
        {
            get { return _show_header; }
            set
            {
                _show_header = value;
                // Changing the flag lays the children out again at once, because the header row
                // shifts every row below it.
                ReallocateControls();
            }
        }

        #endregion
        // ---------------------------------------------------
        /// <summary>
        /// Инициализация контрола полями Сервера, если необходимо
        /// Внимание InitControl это не конструктор !!!
        /// </summary>
        /// <returns>ошибки</returns>
        protected override ErrorCodes InternalInitControl()
        {
            // Fails with NullPointer when there is no server; otherwise it syncs with the server's
            // current connection, which may load data already in the buffer.
            if (_Server == null)
            {
                return ErrorCodes.NullPointer;
            }
            InternalChangeConnectState(_Server.ConnectState);
            return ErrorCodes.NoError;
        }

        // ---------------------------------------------------
        // После вызывается ShowControl() - немного инициализации и ReallocateControls()        
        // ---------------------------------------------------
        /// <summary>
        /// Вызывается при закрытии формы
        /// </summary>
        public override void DestroyControl()
        {
            // Polling stops before teardown, so no tick queries the server after the control is
            // destroyed.
            timer1.Stop();
            base.DestroyControl();
        }

        //---------------------------------------------------
        // должны быть определены координаты всех внутренних Контролов (полей)
        //---------------------------------------------------
        /// <summary>
        /// Перераспределение внутренних объектов
        /// </summary>
        protected override void ReallocateControls()
        {
            // Uses three equal columns and 20-pixel rows, and the info box takes the remaining
            // height. For a 332 by 187 client with the header shown, columns are 110 wide, the
            // right column starts at 222, and the info box starts at 60 and is 127 high.
            Int32 wdth = ClientSize.Width;
            Int32 hgth = ClientSize.Height;
            Int32 sz = wdth / 3;
            Int32 hdr_hgth = 20;
            Int32 y = 0;

            if (_show_header)
            {
                label_header.SetBounds(0, 0, wdth, hdr_hgth, BoundsSpecified.All);
                y += hdr_hgth;
            }
            else
            {
                // A hidden header is given zero size rather than being made invisible.
                label_header.SetBounds(0, 0, 0, 0, BoundsSpecified.All);
            }

            label_points.SetBounds(0, y, sz, hdr_hgth, BoundsSpecified.All);
            textBox_points.SetBounds(sz, y, sz, hdr_hgth, BoundsSpecified.All);
            label_size.SetBounds(wdth - sz, y, sz, hdr_hgth, BoundsSpecified.All);
            y += hdr_hgth;

            button_start.SetBounds(0, y, sz, hdr_hgth, BoundsSpecified.All);
            button_stop.SetBounds(sz, y, sz, hdr_hgth, BoundsSpecified.All);
            button_load.SetBounds(wdth - sz, y, sz, hdr_hgth, BoundsSpecified.All);
            y += hdr_hgth;

            textBox_info.SetBounds(0, y, wdth, hgth - y, BoundsSpecified.All);
        }
        # endregion
        // ---------------------------------------------------

        // Добавленные методы
        // ---------------------------------------------------
        // протестируем подсветку при изменении соединения с сервером
        // не обращаемся к Control-ам напрямую, так как InternalChangeConnectState может быть вызван в другом потоке,
        // поэтому используем вызовы глобальных методов             
        // ---------------------------------------------------
        protected void ChangeState(ControlStates state)
        {
            // Repeating the current state does nothing, so Stopped loads data only on entry, not
            // on every call.
            if (_state == state)
            {
                return;
            }

            _state = state;
            switch (_state)
            {
                case ControlStates.Started:
                    // Started polls the driver every 500 ms.
                    timer1.Start();
                    break;
                case ControlStates.Stopped:
                    timer1.Stop();
                    // Entering Stopped loads the buffer at once; exceptions are swallowed, so a
                    // failed load leaves the state at Stopped.
                    try
                    {
                        LoadData();
                    }
                    catch
                    {
                    }
                    break;
                default:
                    // Every other state stops polling.
                    timer1.Stop();
                    break;
            }
            UpdateControls();
        }

        // ---------------------------------------------------
        // изменение подключения от сервера
        // ---------------------------------------------------
        protected override void InternalChangeConnectState(ConnectStates state)
        {
            if (this.InvokeRequired)
            {
                // The call is re-posted to the UI thread and this copy returns, so the state and
                // controls are only touched on that thread.
                this.BeginInvoke((MethodInvoker)delegate { InternalChangeConnectState(state); });
                return;
            }
            if (state == ConnectStates.Connected)
            {
                ChangeState(ControlStates.Connected);
                // On connect the buffer settings are read. If the read fails or the buffer is
                // empty, the control waits in Connected; otherwise it moves to Stopped, which
                // loads what the buffer holds.
                ErrorCodes ec = _Server.NcFunctions.DriverGetIoDbgParams(ref _io_dbg_param);
                if (ec != ErrorCodes.NoError || _io_dbg_param.max_count == 0 ||
                    _io_dbg_param.data_number == 0)
                {
                    return;
                }
                ChangeState(ControlStates.Stopped);
                return;
            }
            // Any state other than Connected resets to Init, which stops polling.
            ChangeState(ControlStates.Init);
        }

        // ---------------------------------------------------
        // общее управление контролом
        //   
        // ---------------------------------------------------
        protected void UpdateControls()
        {
            // When called off the UI thread, the update is posted and runs later, not before this
            // method returns.
            if (this.InvokeRequired)
            {
                DlgVoid d = new DlgVoid(InternalUpdateControls);
                this.BeginInvoke(d);
                return;
            }
            InternalUpdateControls();
        }

        protected void InternalUpdateControls()
        {
            Boolean connected = true;

            if (_Server == null || _Server.NcFunctions == null ||
                _Server.ConnectState != ConnectStates.Connected)
            {
                connected = false;
            }

            // Estimated buffer memory is the record size times the requested records, in MiB;
            // 64-byte records times 200000 give 12.207 MB.
            Double sz = ((Double)_io_dbg_data.GetSizeInBytes() *
                        (Double)_count) / (1024.0 * 1024.0);
            label_size.Text = sz.ToString(F3_STR) + " MB";

            String str = "";
            // Without a connection only start and stop are disabled; the load button keeps its
            // last state.
            if (!connected)
            {
                textBox_info.Text = "Нет соединения";
                button_start.Enabled = false;
                button_stop.Enabled = false;
                return;
            }
            str = EnumUtilities.GetDescription(_state) + ".";

            switch (_state)
            {
                // Stopped adds the fill level from the last parameters read.
                case ControlStates.Stopped:
                    button_start.Enabled = true;
                    button_stop.Enabled = false;
                    button_load.Enabled = true;
                    str = str + "\r\n" + GetParamString();
                    break;
                case ControlStates.Connected:
                case ControlStates.Error:
                    button_start.Enabled = true;
                    button_stop.Enabled = false;
                    button_load.Enabled = false;
                    break;
                case ControlStates.Started:
                    button_start.Enabled = false;
                    button_stop.Enabled = true;
                    button_load.Enabled = false;
                    break;
                default:
                    button_start.Enabled = false;
                    button_stop.Enabled = false;
                    button_load.Enabled = false;
                    break;
            }

            textBox_info.Text = str;
        }

        /// <summary>
        /// Reports records held and fill percentage; 50000 of 200000 gives 25.00 %. The text is
        /// empty when max_count is zero, which also avoids a division by zero.
        /// </summary>
        protected virtual string GetParamString()
        {
            string str = "";
            if (_io_dbg_param.max_count > 0)
            {
                str = str + "Точек " + _io_dbg_param.data_number.ToString() + ".\r\n";
                Double percent = 100.0 * _io_dbg_param.data_number / _io_dbg_param.max_count;
                str = str + "Занято " + percent.ToString(F2_STR) + " % памяти.";
            }
            return str;
        }

        // ---------------------------------------------------
        // Таймер для опроса состояния платы
        // ---------------------------------------------------
        private void timer1_Tick(object sender, EventArgs e)
        {
            // A tick that arrives after the state has left Started stops the timer instead of
            // polling.
            if (_state != ControlStates.Started)
            {
                timer1.Stop();
                return;
            };
            // A lost connection skips this tick but leaves the timer running.
            if (_Server == null || _Server.NcFunctions == null ||
                _Server.ConnectState != ConnectStates.Connected)
            {
                return;
            }
            ErrorCodes ec = _Server.NcFunctions.DriverGetIoDbgParams(ref _io_dbg_param);
            if (ec != ErrorCodes.NoError || _io_dbg_param.max_count == 0)
            {
                return;
            }
            String str = EnumUtilities.GetDescription(_state);
            str = str + "\r\n" + GetParamString();
            textBox_info.Text = str;
            // A full buffer moves the control to Stopped, which loads the data without any call to
            // DriverSetIoDbgParams.
            if (_io_dbg_param.max_count == _io_dbg_param.data_number)
            {
                ChangeState(ControlStates.Stopped);
            }
        }

        // ---------------------------------------------------
        // Управление размером выделяемой памяти на плате
        // ---------------------------------------------------        
        private void textBox_points_TextChanged(object sender, EventArgs e)
        {
            // An entry that is not an unsigned integer or is below 100 is replaced by the last
            // accepted text. That assignment raises TextChanged again with a valid value, which is
            // then accepted; typing 50 restores 200000.
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                String str = tb.Text;
                UInt32 v;
                if (!UInt32.TryParse(str, out v) || v < 100)
                {
                    tb.Text = _old_text;
                    return;
                } 
                _old_text = str;
                _count = v;
                // Only the size label changes here; the driver receives the new size on the next
                // Start.
                InternalUpdateControls();
            }          
        }

        private void button_start_Click(object sender, EventArgs e)
        {
            if (_Server == null || _Server.NcFunctions == null ||
                    _Server.ConnectState != ConnectStates.Connected)
            {
                return;
            }
            // The requested size becomes the buffer capacity, and the fill counter is reset so
            // recording starts empty.
            _io_dbg_param.max_count = _count;
            if (_io_dbg_param.max_count == 0)
            {
                return;
            }
            _io_dbg_param.data_number = 0;
            // STEP_DIR is the recording mode sent to the driver; only a successful write moves the
            // control to Started.
            _io_dbg_param.state = DriverIoDbgStates.STEP_DIR;
            ErrorCodes ec = _Server.NcFunctions.DriverSetIoDbgParams(_io_dbg_param);
            if (ec != ErrorCodes.NoError)
            {
                return;
            }            
            ChangeState(ControlStates.Started);
        }

        private void button_stop_Click(object sender, EventArgs e)
        {
            // Writing UNK as the state ends recording; on success the control moves to Stopped,
            // which loads the data.
            _io_dbg_param.state = DriverIoDbgStates.UNK;
            ErrorCodes ec = _Server.NcFunctions.DriverSetIoDbgParams(_io_dbg_param);
            if (ec != ErrorCodes.NoError)
            {
                return;
            }
            ChangeState(ControlStates.Stopped);
        }

        /// <summary>
        /// Reads the records, matches them to drives, builds the points and opens a viewer. Any
        /// step that fails or yields no points returns false without opening a window.
        /// </summary>
        protected virtual bool LoadData()
        {
            NcData nc_data;
            if (!FillDataList(out nc_data))
            {
                return false;
            }

            MeasureRawData measure_raw_data = new MeasureRawData(_Server, nc_data);
            if (!measure_raw_data.FillMeasureData())
            {
                return false;
            }

            List<DiagPointData_t> points = null;
            if (!measure_raw_data.GeneratePoints(out points) || points == null ||
                points.Count <= 0)
            {
                return false;
            }

            // The filter is disabled while it is filled and re-enabled afterwards, and it is
            // limited to the matched axes and the listed signals.
            MeasViewForm result_form = new MeasViewForm(_Server);
            result_form.MeasureFilter.Clear();
            result_form.MeasureFilter.Enabled = false;

            if (measure_raw_data.drives.Count > 0)
            {
                foreach (SdDriveData item in measure_raw_data.drives.Values)
                {
                    result_form.MeasureFilter.AddAx(item.ax_index);
                }
            }

            result_form.MeasureFilter.AddSignalType(SignalType.CompAxPos_DrCur_DrCmd);
            result_form.MeasureFilter.AddSignalType(SignalType.DrCmdPos);
            result_form.MeasureFilter.AddSignalType(SignalType.AxState);
            result_form.MeasureFilter.AddSignalType(SignalType.DrDbgSign1);

            result_form.MeasureFilter.AddSignalType(SignalType.DrStatus);
            result_form.MeasureFilter.AddSignalType(SignalType.Time);
            result_form.MeasureFilter.AddSignalType(SignalType.DrDbgSign2);

            result_form.MeasureFilter.Enabled = true;
            result_form.Text = "Результаты измерений шаговых приводов";
            result_form.PointsList = points;
            result_form.Show();

            return true;
        }

        /// <summary>
        /// Wraps the batch reader with a progress window. An exception yields false, and the window
        /// is hidden and disposed either way because the catch swallows the exception.
        /// </summary>
        protected virtual bool FillDataList(out NcData ncdata)
        {
            ncdata = null;
            PopUpProgressForm progressform = null;
            bool ret = true;
            try
            {
                ncdata = new NcData();
                progressform = new PopUpProgressForm();
                progressform.ConstTitle = "Идёт чтение данных из ядра ...";
                progressform.Show();
                ret = FillDataList(ncdata, progressform);
            }
            catch
            {
                ret = false;
            }
            if (progressform != null)
            {
                progressform.Hide();
                progressform.Dispose();
                progressform = null;
            }
            return ret;
        }

        /// <summary>
        /// Rebases the record's time, registers its address or drive index, then appends it; the
        /// passed record is changed in place.
        /// </summary>
        protected virtual void AddDataToList(NcData ncdata,
            IO_DBG_DATA_T io_dbg_data, UInt32 index)
        {
            if (io_dbg_data == null)
            {
                return;
            }
            // index 0 is the first record overall: its absolute time is kept in first_time_mks and
            // its own time becomes zero.
            if (index == 0)
            {
                ncdata.first_time_mks = io_dbg_data.data[1].u64;
                ncdata.last_time_mks = ncdata.first_time_mks;
                io_dbg_data.data[1].u64 = 0;
            }
            else
            {
                // Later times are clamped to be non-decreasing, then made relative. With a first
                // time of 1000000, records at 1000250 and then 1000200 both become 250.
                if (io_dbg_data.data[1].u64 < ncdata.last_time_mks)
                {
                    io_dbg_data.data[1].u64 = ncdata.last_time_mks;
                }
                ncdata.last_time_mks = io_dbg_data.data[1].u64;
                io_dbg_data.data[1].u64 = io_dbg_data.data[1].u64 - ncdata.first_time_mks;
            }

            // Same rule as GeneratePoints: zero in uWord[2] marks an I/O record; otherwise the
            // value is the drive index plus one.
            if (io_dbg_data.data[0].uWord[2] == 0)
            {
                if (!ncdata.io_addresses_list.Contains(io_dbg_data.data[2].u64))
                {
                    ncdata.io_addresses_list.Add(io_dbg_data.data[2].u64);
                }
            }
            else
            {
                UInt16 drive_index = (UInt16)(io_dbg_data.data[0].uWord[2] - 1);
                if (!ncdata.drive_indexes_list.Contains(drive_index))
                {
                    ncdata.drive_indexes_list.Add(drive_index);
                }
            }

            ncdata.data_list.Add(io_dbg_data);
        }

        /// <summary>
        /// Reads data_number records in batches, starting each batch at index ii. With zero records
        /// the loop never runs and the result is true with an empty NcData, which later fails
        /// IsValid.
        /// </summary>
        protected virtual bool FillDataList(NcData ncdata, PopUpProgressForm ppf)
        {
            UInt32 total = _io_dbg_param.data_number;
            // Progress is reported about every one percent. With 200000 records inc is 2000 and
            // the bar updates after every 2001st record; below 100 records inc is 0 and every
            // record updates it.
            UInt32 inc = total / 100;
            UInt32 pos_inc = 0;
            bool ret = true;
            IO_DBG_DATA_T io_dbg_data = null;

            for (UInt32 ii = 0; ii < total; )
            {
                if (ppf.Canceled)
                {
                    ret = false;
                    break;
                }
                if (_Server == null || _Server.NcFunctions == null ||
                    _Server.ConnectState != ConnectStates.Connected)
                {
                    ret = false;
                    break;
                }
                List<IO_DBG_DATA_T> io_dbg_data_list = null;
                // A failed read is retried every 10 ms while UI messages are pumped, so the
                // progress window stays responsive and its cancel is seen.
                while (!ppf.Canceled)
                {
                    if (_Server.NcFunctions.DriverGetIoDbgData(ii,
                        out io_dbg_data_list) == ErrorCodes.NoError)
                    {
                        break;
                    }
                    Thread.Sleep(10);
                    System.Windows.Forms.Application.DoEvents();
                }
                // Ending the retry by cancel, or receiving an empty batch, fails the read.
                if (io_dbg_data_list == null || io_dbg_data_list.Count <= 0)
                {
                    ret = false;
                    break;
                }

                // ii advances once per record, so the next batch request starts after the last
                // record received.
                for (int i = 0; i < io_dbg_data_list.Count; i++)
                {
                    io_dbg_data = io_dbg_data_list[i];
                    AddDataToList(ncdata, io_dbg_data, ii);
                    ii++;
                    pos_inc++;
                    if (pos_inc > inc)
                    {
                        pos_inc = 0;
                        ppf.SetProgress((int)ii, (int)total);
                    }
                }

                // After a cancel the user chooses whether to go on. Answering No stops with ret
                // still true, so the part already read is used; Yes clears the cancel and reading
                // goes on. For example, 50000 of 200000 records is shown as 25.00%.
                if (ppf.Canceled)
                {
                    Double percent = 100.0 * ii / total;
                    String str = String.Format("Удалось прочитать только {0}%  данных из ядра. " +
                        "Продолжить ?", percent.ToString(F2_STR));
                    if (System.Windows.Forms.MessageBox.Show(str,
                        "Чтение данных из ядра",
                        System.Windows.Forms.MessageBoxButtons.YesNo,
                        System.Windows.Forms.MessageBoxIcon.Question) ==
                        System.Windows.Forms.DialogResult.No)
                    {
                        break;
                    }
                    ppf.Canceled = false;
                }
            }
            return ret;
        }

        /// <summary>
        /// Reloads the data currently held in the driver buffer; exceptions are dropped.
        /// </summary>
        private void button_load_Click(object sender, EventArgs e)
        {
            try
            {
                LoadData();
            }
            catch
            {
            }
        }
    }

}
