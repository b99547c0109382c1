using System;
using System.Collections.Generic;
using System.ComponentModel;
using EvvaVo;
using System.Diagnostics;

namespace EvvaVo
{
    /// <summary>
    /// Per-axis entry of the measurement filter, shown in a property grid. Its index is 0-based and
    /// matches the axis index carried in axis points.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class AxisMeasSettings
    {
        protected int _index;
        protected string _axName = "";
        protected bool _enabled = true;

        public AxisMeasSettings(int index)
        {
            _index = index;
        }

        public virtual void UpdateData(AbstractServer server)
        {
            // The name is cleared whenever the server is absent or not Ready, so the grid never
            // shows a stale name from an earlier connection.
            if (server == null || server.NcFunctions == null || server.AxesList == null || server.ConnectState != ConnectStates.Ready)
            {
                _axName = "";
                return;
            }

            AbstractAxis ax = server.AxesList.GetAt(_index);
            if (ax == null)
            {
                _axName = "";
                return;
            }

            _axName = ax.Name;
        }

        [DisplayName("Используется")]
        [Description("Если этот параметр установлен в False, то ось игнорируется.")]
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
            }
        }

        [DisplayName("Имя оси")]
        [Description("Видимое имя оси.")]
        [PropertyOrder(3)]
        public string AxName
        {
            get
            {
                try
                {
                    return _axName;
                }
                catch (Exception exc)
                {
                    Logger.LogException(exc);
                    return "";
                }
            }
        }

        public override string ToString()
        {
            // The axis number is shown 1-based. The name is appended with no separator.
            return "Ось " + (_index + 1).ToString() + AxName;
        }
    }

    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class FilterSettings
    {
        protected bool _filter_on;
        protected AxisMeasSettings[] _AxisMeasSettings;

        public FilterSettings()
        {
            int i = 0;

            // Always 32 axis entries, fixed in size. Points whose axis index is beyond this count
            // pass the filter unchecked.
            this._AxisMeasSettings = new AxisMeasSettings[32];
            for (i = 0; i < 32; i++)
            {
                this._AxisMeasSettings[i] = new AxisMeasSettings(i);
            }
        }

        [DisplayName("Оси")]
        [Description("Параметры, относящиеся к осям.")]
        [PropertyOrder(6)]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<AxisMeasSettings>))]
        public NumberedObjectTitleCollection<AxisMeasSettings> Axes
        {
            get
            {
                // A new collection is built on each access, so edits to the list itself are not
                // kept. The AxisMeasSettings items are the same shared objects, though.
                if (this._AxisMeasSettings == null)
                {
                    return null;
                }
                NumberedObjectTitleCollection<AxisMeasSettings> collection = new NumberedObjectTitleCollection<AxisMeasSettings>();
                collection.FormatString = "Фильтр оси {0}";
                collection.ConstDisplayValue = "Фильтр осей.";
                for (int i = 0; i < this._AxisMeasSettings.Length; i++)
                {
                    collection.Add(this._AxisMeasSettings[i]);
                }
                return collection;
            }
        }

        public virtual void UpdateData(AbstractServer server)
        {
            int i = 0;
            
            if (this._AxisMeasSettings != null)
            {
                for (i = 0; i < this._AxisMeasSettings.Length; i++)
                {
                    this._AxisMeasSettings[i].UpdateData(server);
                }
            }
        }

        /// <summary>
        /// The filter switch is exposed as Plus/Minus. The read paths shown consult only the
        /// per-axis Enabled flags, not this switch.
        /// </summary>
        [DisplayName("Вкл")]
        [Description("Включает-выключает фильтр результатов измерений")]
        [TypeConverter(typeof(EnumTypeConverter))]
        public PlusMinus On
        {
            get
            {
                if (this._filter_on)
                {
                    return PlusMinus.Plus;
                }
                return PlusMinus.Minus;
            }
            set
            {
                if(value == PlusMinus.Plus)
                {
                    this._filter_on = true;
                }
                else
                {
                    this._filter_on = false;
                }
            }
        }

        public override string ToString()
        {
            if(!this._filter_on)
            {
                return "-";
            }
            return "+";
        }
    }

    /// <summary>
    /// Holds the points of one measurement, read either from the controller or from a saved file.
    /// Each read clears the previous points first.
    /// </summary>
    public class NcMeasure
    {
        protected uint _version = 13;
        protected AbstractServer server;
        protected List<DiagPointData_t> rawPointsList;
        protected bool isInit = false;
        public DiagMeasInfo_t rawMeasInfo;

        public NcMeasure()
        {

        }

        public List<DiagPointData_t> PointsList
        {
            get
            {
                return this.rawPointsList;
            }
        }

        public uint Version
        {
            get
            {
                return this._version;
            }
        }

        public ErrorCodes Init(AbstractServer server)
        {
            if (this.rawPointsList == null)
            {
                this.rawPointsList = new List<DiagPointData_t>();
            }
            if (this.rawPointsList == null)
            {
                return ErrorCodes.ERR_CodeSys;
            }
            this.server = server;
            if (this.server == null || this.server.NcFunctions == null)
            {
                return ErrorCodes.ERR_CodeSys;
            }
            if (server.ConnectState == ConnectStates.Ready)
            {
                // The measurement info is checked only while the connection is Ready. When not
                // connected, Init still succeeds, so file loading works offline.
                if (this.server.NcFunctions.GetMeasInfo(out this.rawMeasInfo) != ErrorCodes.ERR_NOERR || this.rawMeasInfo.meas_state == DiagMeasureState.MEAS_NONE || this.rawMeasInfo.cur_meas_size == 0)
                {
                    return ErrorCodes.ERR_CodeSys;
                }
            }
            this.isInit = true;
            return ErrorCodes.ERR_NOERR;
        }

        public void Clear()
        {
            if (this.rawPointsList == null)
            {
                return;
            }
            this.rawPointsList.Clear();
            // The point count in the measurement info is reset along with the list, so a cleared
            // object reports an empty measurement.
            this.rawMeasInfo.cur_meas_size = 0;
        }

        public virtual ErrorCodes ReadMeasure(FilterSettings filter)
        {
            if (this.rawPointsList == null)
            {
                this.rawPointsList = new List<DiagPointData_t>();
            }
            if (this.rawPointsList == null)
            {
                return ErrorCodes.ERR_CodeSys;
            }
            this.Clear();
            int dwRead = 0;
            ErrorCodes err = ErrorCodes.ERR_NOERR;
            // Fresh measurement info is fetched on every read, so the buffer is sized to what the
            // controller holds now, not at Init. An empty or inactive measurement is reported as
            // an error.
            if (this.server == null || this.server.NcFunctions.GetMeasInfo(out this.rawMeasInfo) != ErrorCodes.ERR_NOERR || this.rawMeasInfo.meas_state == DiagMeasureState.MEAS_NONE || this.rawMeasInfo.cur_meas_size == 0)
            {
                return ErrorCodes.ERR_CodeSys;
            }
            byte[] data = new byte[this.rawMeasInfo.cur_meas_size];
            int blockSize = PcNcConstants.FileBufferSize;
            // Number of blocks rounded up, e.g. 10000 bytes with 4096-byte blocks gives 3 blocks
            // of 4096, 4096 and 1808.
            int cBlocks = (int)Math.Ceiling((double)this.rawMeasInfo.cur_meas_size / (double)blockSize);
            int IP = 0;
            int sizeRead = blockSize;
            Guid sessionId = Guid.Empty;
            int doCounter = 0;

            sessionId = this.server.StartOfSession(SessionReasons.LoadingMeasurementFromPLC);
            for (int i = 0; i < cBlocks; i++)
            {
                if (IP >= this.rawMeasInfo.cur_meas_size)
                {
                    break;
                }
                if(this.server != null)
                {
                    this.server.UpdateSessionState(sessionId, (uint)cBlocks, (uint)i);
                }
                sizeRead = blockSize;
                // The last block is shortened so the read never runs past cur_meas_size.
                if ((this.rawMeasInfo.cur_meas_size - IP) < blockSize)
                {
                    sizeRead = (int)this.rawMeasInfo.cur_meas_size - IP;
                }
                if (this.server != null)
                {
                    // IP is passed as both the source offset and the destination offset, so each
                    // block lands at its own position in data.
                    err = this.server.NcFunctions.ReadMeasData(IP, sizeRead, IP, ref data, out dwRead);
                }
                // A failed block stops the loop. The session is still ended below and the partial
                // buffer is discarded.
                if (err != ErrorCodes.ERR_NOERR)
                {
                    break;
                }
                IP += sizeRead;
                doCounter++;
                // Pumps the UI message loop every 100 blocks so the window stays responsive during
                // long reads.
                if (doCounter >= 100)
                {
                    doCounter = 0;
                    NcApplication.DoEvents();
                }
            }
            this.server.EndOfSession(sessionId);
            if (err != ErrorCodes.ERR_NOERR)
            {
                return ErrorCodes.ERR_CodeSys;
            }
            // The controller buffer has no file header, so it is decoded by the controller-format
            // parser rather than ReadMeasure.
            return this.ReadMeasureFromNc(data, filter);
        }

        public ErrorCodes SaveRawData(List<DiagPointData_t> rawPointsList, string fullFileName)
        {
            if (rawPointsList == null || rawPointsList.Count <= 0 || string.IsNullOrEmpty(fullFileName))
            {
                return ErrorCodes.ERR_CodeSys;
            }
            Guid sessionId = Guid.Empty;
            int count = rawPointsList.Count;
            // Progress is reported roughly every 1% of points, with a minimum step of 2, e.g. 50
            // points gives 50 / 100 = 0, raised to 2.
            int BarStep = count / 100;
            if (BarStep <= 1)
            {
                BarStep = 2;
            }
            int doCounter = 0;

            // The saved version is always reset to 13 so the header matches what ReadMeasure
            // accepts as the current format.
            this._version = 13;
            ulong magic = ulong.MaxValue;
            try
            {
                using (System.IO.FileStream file = new System.IO.FileStream(fullFileName, System.IO.FileMode.Create))
                {
                    using (System.IO.BinaryWriter bw = new System.IO.BinaryWriter(file))
                    {
                        DiagPointData_t item = new DiagPointData_t();

                        if (this.server != null)
                        {
                            sessionId = this.server.StartOfSession(SessionReasons.SavingMeasurementToFile);
                        }
                        // The header is written as magic, version and count, 16 bytes in total, in
                        // the same order ReadMeasure expects them.
                        bw.Write(magic);
                        bw.Write(this._version);
                        bw.Write((uint)count);
                        for (int i = 0; i < count; i++)
                        {
                            item = rawPointsList[i];
                            if (!item.Write(bw))
                            {
                                // A failed point write returns early. The using blocks still close
                                // the file, but the session is left open and a truncated file
                                // remains on disk.
                                return ErrorCodes.ERR_CodeSys;
                            }
                            doCounter++;
                            if (doCounter >= BarStep)
                            {
                                doCounter = 0;
                                if (this.server != null)
                                {
                                    this.server.UpdateSessionState(sessionId, (uint)count, (uint)i);
                                }
                                NcApplication.DoEvents();
                            }
                        }
                        if (this.server != null)
                        {
                            this.server.EndOfSession(sessionId);
                        }
                        bw.Close();
                    }
                    file.Close();
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                if (this.server != null)
                {
                    this.server.EndOfSession(sessionId);
                }
                return ErrorCodes.ERR_CodeSys;
            }
            return ErrorCodes.ERR_NOERR;
        }

        public virtual ErrorCodes ReadRawData(string fullFileName, FilterSettings filter)
        {
            if (this.rawPointsList == null)
            {
                this.rawPointsList = new List<DiagPointData_t>();
            }
            if (this.rawPointsList == null)
            {
                return ErrorCodes.ERR_CodeSys;
            }
            if (string.IsNullOrEmpty(fullFileName) || !System.IO.File.Exists(fullFileName))
            {
                return ErrorCodes.ERR_CodeSys;
            }
            try
            {
                // The whole file is loaded into memory and parsed with the header-aware reader.
                // I/O errors are logged and reported as ERR_CodeSys.
                return this.ReadMeasure(System.IO.File.ReadAllBytes(fullFileName), filter);
            }
            catch(Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.ERR_CodeSys;
            }
        }

        public virtual ErrorCodes ReadMeasureFromNc(byte[] data, FilterSettings filter)
        {
            if (this.server == null)
            {
                return ErrorCodes.ERR_CodeSys;
            }
            if (data == null || data.Length == 0)
            {
                return ErrorCodes.ERR_CodeSys;
            }
            NcSensorDataHelper sensorsHelper = null;
            DiagPointData_t item;
            int rawDataLen = data.Length;
            int IP = 0;
            Guid sessionId = Guid.Empty;
            ErrorCodes err = ErrorCodes.ERR_NOERR;
            int count = 0;
            // Progress here counts bytes, not points: about every 1% of the buffer length, with a
            // minimum step of 2.
            int BarStep = rawDataLen / 100;
            if (BarStep <= 1)
            {
                BarStep = 2;
            }
            int doCounter = 0;
            AbstractAxis ax = null;
            double dblValue = 0;
            string strValue = "";

            try
            {
                if (this.rawPointsList == null)
                {
                    this.rawPointsList = new List<DiagPointData_t>();
                }
                this.Clear();

                // The helper connects only to load the sensor list used for value conversion
                // below, and is disconnected at once. A connect failure aborts before any session
                // is started.
                sensorsHelper = new NcSensorDataHelper();
                err = sensorsHelper.Connect(this.server);
                if (err != ErrorCodes.ERR_NOERR)
                {
                    return err;
                }
                sensorsHelper.Disconnect();
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.ERR_CodeSys;
            }
            sessionId = this.server.StartOfSession(SessionReasons.LoadingMeasurementFromFile);
            try
            {
                while (IP < rawDataLen)
                {
                    count++;
                    try
                    {
                        item = new DiagPointData_t();
                        if (!item.header.NcRead(data, ref IP))
                        {
                            return ErrorCodes.ERR_CodeSys;
                        }
                        switch (item.header.data_type)
                        {
                            case DiagDataType.DIAG_DATA_NCDEBUG_TASK:
                                {
                                    if (!item.dbgNcData.NcRead(data, ref IP))
                                    {
                                        return ErrorCodes.ERR_CodeSys;
                                    }
                                    this.rawPointsList.Add(item);
                                }
                                break;
                            case DiagDataType.DIAG_DATA_PLCDEBUG_TASK:
                                {
                                    if (!item.dbgSoftPlcData.NcRead(data, ref IP))
                                    {
                                        return ErrorCodes.ERR_CodeSys;
                                    }
                                    this.rawPointsList.Add(item);
                                }
                                break;
                            case DiagDataType.DIAG_DATA_ETHERCAT_TASK:
                                {
                                    if (!item.dbgEthercatData.NcRead(data, ref IP))
                                    {
                                        return ErrorCodes.ERR_CodeSys;
                                    }
                                    this.rawPointsList.Add(item);
                                }
                                break;
                            case DiagDataType.DIAG_DATA_DRIVETASK:
                                {
                                    if (!item.dbgDrvData.NcRead(data, ref IP))
                                    {
                                        return ErrorCodes.ERR_CodeSys;
                                    }
                                    this.rawPointsList.Add(item);
                                }
                                break;
                            case DiagDataType.DIAG_DATA_AXISTASK:
                                {
                                    if (!item.ax_data.NcRead(data, ref IP))
                                    {
                                        return ErrorCodes.ERR_CodeSys;
                                    }
                                    // A point is kept when there is no filter, or its axis index
                                    // is beyond the filter's axis list, or that axis is enabled.
                                    // Only explicitly disabled axes are dropped.
                                    if (filter == null || filter.Axes == null || filter.Axes.Count <= item.ax_data.axIndex || ((AxisMeasSettings)filter.Axes[(int)item.ax_data.axIndex]).Enabled)
                                    {
                                        // Position, velocity and acceleration discretes are copied
                                        // from the live axis so that later scaling uses the
                                        // controller's current settings. The file path does not do
                                        // this and relies on what the record itself carries.
                                        ax = this.server.AxesList.GetAt((int)item.ax_data.axIndex);
                                        if (ax != null)
                                        {
                                            item.ax_data.pos_discr = ax.PosDiscr;
                                            item.ax_data.vel_discr = ax.VelDiscr;
                                            item.ax_data.acc_discr = ax.AccDiscr;
                                        }
                                        this.rawPointsList.Add(item);
                                    }
                                }
                                break;
                            case DiagDataType.DIAG_DATA_CHANTASK:
                                {
                                    if (!item.ch_data.NcRead(data, ref IP))
                                    {
                                        return ErrorCodes.ERR_CodeSys;
                                    }
                                    this.rawPointsList.Add(item);
                                }
                                break;
                            case DiagDataType.DIAG_DATA_IPOTASK:
                                {
                                    if (!item.ipo_data.NcRead(data, ref IP))
                                    {
                                        return ErrorCodes.ERR_CodeSys;
                                    }
                                    this.rawPointsList.Add(item);
                                }
                                break;
                            case DiagDataType.DIAG_DATA_FPTTASK:
                                {
                                    if (!item.fp_data.NcRead(data, ref IP))
                                    {
                                        return ErrorCodes.ERR_CodeSys;
                                    }
                                    this.rawPointsList.Add(item);
                                }
                                break;
                            case DiagDataType.DIAG_DATA_CMDTASK:
                                {
                                    if (!item.cmd_data.NcRead(data, ref IP))
                                    {
                                        return ErrorCodes.ERR_CodeSys;
                                    }
                                    this.rawPointsList.Add(item);
                                }
                                break;
                            case DiagDataType.DIAG_DATA_USER:
                                {
                                    if (!item.user_data.NcRead(data, ref IP))
                                    {
                                        return ErrorCodes.ERR_CodeSys;
                                    }
                                    this.rawPointsList.Add(item);
                                }
                                break;
                            case DiagDataType.DIAG_DATA_IPDTASK:
                                {
                                    if (!item.ipd_data.NcRead(data, ref IP))
                                    {
                                        return ErrorCodes.ERR_CodeSys;
                                    }
                                    this.rawPointsList.Add(item);
                                }
                                break;
                            case DiagDataType.DIAG_DATA_V2_SENSOR:
                                {
                                    if (!item.sensor_data.NcRead(data, ref IP))
                                    {
                                        return ErrorCodes.ERR_CodeSys;
                                    }
                                    // Sensors is indexed straight by the index read from the
                                    // record. An index outside the helper's list throws, and the
                                    // inner catch turns that into ERR_CodeSys and stops the loop.
                                    if (sensorsHelper.Sensors[(int)item.sensor_data.sensorIndex].GetTypedValueDouble(item.sensor_data.sint32_value, out dblValue, out strValue))
                                    {
                                        item.sensor_data.typed_value = dblValue;
                                    }
                                    else
                                    {
                                        // When the sensor cannot convert the value, the raw signed
                                        // 32-bit reading is stored as the typed value.
                                        item.sensor_data.typed_value = item.sensor_data.sint32_value;
                                    }
                                    this.rawPointsList.Add(item);
                                }
                                break;

                            // EndOfSession runs here and again in the finally block below, so an
                            // unknown type closes the session twice.
                            default:
                                {
                                    this.server.EndOfSession(sessionId);
                                    Trace.WriteLine("NcMeasure::ReadMeasureFromNc - error, counter = " + count.ToString());
                                    return ErrorCodes.ERR_CodeSys;
                                }
                        }
                    }
                    catch (Exception exc)
                    {
                        Logger.LogException(exc);
                        err = ErrorCodes.ERR_CodeSys;
                        break;
                    }
                    // Leaves the loop after an exception caught inside it. Returns from the switch
                    // skip the remaining steps, while the finally block still ends the session.
                    if (err != ErrorCodes.ERR_NOERR)
                    {
                        break;
                    }
                    doCounter++;
                    if (doCounter >= BarStep)
                    {
                        doCounter = 0;
                        // Progress is given as bytes consumed out of the total buffer length.
                        this.server.UpdateSessionState(sessionId, (uint)rawDataLen, (uint)IP);
                        NcApplication.DoEvents();
                    }
                }
            }
            finally
            {
                this.server.EndOfSession(sessionId);
            }
            return err;
        }

        public ErrorCodes ReadMeasure(byte[] data, FilterSettings filter)
        {
            if(this.rawPointsList == null)
            {
                this.rawPointsList = new List<DiagPointData_t>();
            }
            if (this.rawPointsList == null)
            {
                return ErrorCodes.ERR_CodeSys;
            }
            this.Clear();
            if (data == null || data.Length <= 16)
            {
                return ErrorCodes.ERR_CodeSys;
            }
            int rawDataLen = data.Length;
            DiagPointData_t item;
            int IP = 0;
            Guid sessionId = Guid.Empty;
            ErrorCodes err = ErrorCodes.ERR_NOERR;
            if (this.server != null)
            {
                sessionId = this.server.StartOfSession(SessionReasons.LoadingMeasurementFromFile);
            }
            int count = 0;
            int BarStep = rawDataLen / 100;
            if (BarStep <= 1)
            {
                BarStep = 2;
            }
            int doCounter = 0;
            // Header of a current-format file: 8-byte magic (all bits set), 4-byte version, 4-byte
            // point count, 16 bytes in all. The length check above guarantees these three reads
            // stay inside the buffer.
            ulong magic = BitConverter.ToUInt64(data, IP);
            uint version = BitConverter.ToUInt32(data, IP + 8);
            uint count2 = BitConverter.ToUInt32(data, IP + 8 + 4);
            bool needOld = false;
            //если эти данные некорректны, то это старый файл измерений
            if (magic != ulong.MaxValue || version != 13 || count2 == 0)
            {
                needOld = true;
            }

            if (!needOld)
            {
                IP += 16;
            }
            while (IP < rawDataLen)
            {
                count++;
                try
                {
                    item = new DiagPointData_t();
                    if (!item.header.Read(data, ref IP))
                    {
                        return ErrorCodes.ERR_CodeSys;
                    }
                    switch (item.header.data_type)
                    {
                        case DiagDataType.DIAG_DATA_NCDEBUG_TASK:
                            {
                                if (!item.dbgNcData.Read(data, ref IP))
                                {
                                    return ErrorCodes.ERR_CodeSys;
                                }
                                this.rawPointsList.Add(item);
                            }
                            break;
                        case DiagDataType.DIAG_DATA_PLCDEBUG_TASK:
                            {
                                if (!item.dbgSoftPlcData.Read(data, ref IP))
                                {
                                    return ErrorCodes.ERR_CodeSys;
                                }
                                this.rawPointsList.Add(item);
                            }
                            break;
                        case DiagDataType.DIAG_DATA_ETHERCAT_TASK:
                            {
                                if (!item.dbgEthercatData.Read(data, ref IP))
                                {
                                    return ErrorCodes.ERR_CodeSys;
                                }
                                this.rawPointsList.Add(item);
                            }
                            break;
                        case DiagDataType.DIAG_DATA_DRIVETASK:
                            {
                                if (!item.dbgDrvData.Read(data, ref IP))
                                {
                                    return ErrorCodes.ERR_CodeSys;
                                }
                                this.rawPointsList.Add(item);
                            }
                            break;
                        case DiagDataType.DIAG_DATA_AXISTASK:
                            {
                                // Old files store axis points in a different layout, so the reader
                                // is chosen by the header check rather than per record.
                                if (needOld)
                                {
                                    if (!item.ax_data.ReadOld(data, ref IP))
                                    {
                                        return ErrorCodes.ERR_CodeSys;
                                    }
                                }
                                else
                                {
                                    if (!item.ax_data.Read(data, ref IP))
                                    {
                                        return ErrorCodes.ERR_CodeSys;
                                    }
                                }
                                // Same axis filter rule as the controller path: a missing filter
                                // or an out-of-range index keeps the point.
                                if (filter == null || filter.Axes == null || filter.Axes.Count <= item.ax_data.axIndex || ((AxisMeasSettings)filter.Axes[(int)item.ax_data.axIndex]).Enabled)
                                {
                                    this.rawPointsList.Add(item);
                                }
                            }
                            break;
                        case DiagDataType.DIAG_DATA_CHANTASK:
                            {
                                if (!item.ch_data.Read(data, ref IP))
                                {
                                    return ErrorCodes.ERR_CodeSys;
                                }
                                this.rawPointsList.Add(item);
                            }
                            break;
                        case DiagDataType.DIAG_DATA_IPOTASK:
                            {
                                if (!item.ipo_data.Read(data, ref IP))
                                {
                                    return ErrorCodes.ERR_CodeSys;
                                }
                                this.rawPointsList.Add(item);
                            }
                            break;
                        case DiagDataType.DIAG_DATA_FPTTASK:
                            {
                                if (!item.fp_data.Read(data, ref IP))
                                {
                                    return ErrorCodes.ERR_CodeSys;
                                }
                                this.rawPointsList.Add(item);
                            }
                            break;
                        case DiagDataType.DIAG_DATA_CMDTASK:
                            {
                                if (!item.cmd_data.Read(data, ref IP))
                                {
                                    return ErrorCodes.ERR_CodeSys;
                                }
                                this.rawPointsList.Add(item);
                            }
                            break;
                        case DiagDataType.DIAG_DATA_USER:
                            {
                                if (!item.user_data.Read(data, ref IP))
                                {
                                    return ErrorCodes.ERR_CodeSys;
                                }
                                this.rawPointsList.Add(item);
                            }
                            break;
                        case DiagDataType.DIAG_DATA_IPDTASK:
                            {
                                if (!item.ipd_data.Read(data, ref IP))
                                {
                                    return ErrorCodes.ERR_CodeSys;
                                }
                                this.rawPointsList.Add(item);
                            }
                            break;
                        case DiagDataType.DIAG_DATA_V2_SENSOR:
                            {
                                if (!item.sensor_data.Read(data, ref IP))
                                {
                                    return ErrorCodes.ERR_CodeSys;
                                }
                                this.rawPointsList.Add(item);
                            }
                            break;

                        default:
                            {
                                // The session is closed here because this return skips the
                                // EndOfSession call after the loop.
                                if (this.server != null)
                                {
                                    this.server.EndOfSession(sessionId);
                                }
                                Trace.WriteLine("NcMeasure::ReadMeasure - error, counter = " + count.ToString());
                                // An unknown record type ends parsing with success, keeping the
                                // points read so far. A file with trailing or unrecognised data
                                // still loads partially, whereas the controller path treats the
                                // same case as an error.
                                return ErrorCodes.ERR_NOERR;
                            }
                    }
                }
                catch (Exception exc)
                {
                    Logger.LogException(exc);
                    err = ErrorCodes.ERR_CodeSys;
                }
                if (err != ErrorCodes.ERR_NOERR)
                {
                    break;
                }
                doCounter++;
                if (doCounter >= BarStep)
                {
                    doCounter = 0;
                    if (this.server != null)
                    {
                        this.server.UpdateSessionState(sessionId, (uint)rawDataLen, (uint)IP);
                    }
                    NcApplication.DoEvents();
                }
            }
            if (this.server != null)
            {
                this.server.EndOfSession(sessionId);
            }
            return err;
        }
    }
}
