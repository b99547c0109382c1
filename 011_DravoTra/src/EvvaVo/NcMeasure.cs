/*
 * Loads diagnostic measurement records into a list of DiagPointData_t, either by pulling a raw
 * buffer from the controller or by reading a saved file, and can write such a list back to disk.
 * FilterSettings holds 32 AxisMeasSettings whose Enabled flags decide which AxisPoint records are
 * kept during parsing, and UpdateData refreshes their axis names from a connected server.
 * NcMeasure keeps the server passed to Init, so Init must run before ReadMeasure(FilterSettings),
 * which fetches the buffer in blocks and hands it to ReadMeasureFromNc. SaveRawData writes a
 * 16-byte header followed by the records. ReadRawData passes file bytes to ReadMeasure(byte[]),
 * which detects that header or falls back to the older headerless layout. Long operations report
 * progress through server sessions and call NcApplication.DoEvents periodically.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using EvvaVo;
using System.Diagnostics;

namespace EvvaVo
{
    /// <summary>
    /// Per-axis entry of the measurement filter, shown in a property grid; RefreshProperties.All
    /// makes the grid re-query every property after a value changes, and the axis name is filled in
    /// only by UpdateData.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class AxisMeasSettings
    {
        /// <summary>
        /// Zero-based position of the axis in the server's AxesList, fixed at construction;
        /// FilterSettings creates entries 0..31 so this matches the array slot.
        /// </summary>
        protected int _index;
        /// <summary>
        /// Stays empty until UpdateData finds a matching axis, and is reset to empty whenever the
        /// lookup fails.
        /// </summary>
        protected string _axName = "";
        /// <summary>
        /// Defaults to true, so every axis passes the filter until a user switches it off.
        /// </summary>
        protected bool _enabled = true;

        public AxisMeasSettings(int index)
        {
            _index = index;
        }

        /// <summary>
        /// Refreshes the cached name from the server. A null server, null NcFunctions or AxesList,
        /// a state other than Connected, or no axis at _index all clear the name, so a name from an
        /// earlier connection is not left showing.
        /// </summary>
        public virtual void UpdateData(AbstractServer server)
        {
            if (server == null || server.NcFunctions == null || server.AxesList == null || server.ConnectState != ConnectStates.Connected)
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

        /// <summary>
        /// The readers of axis records index filter.Axes by the record's axIndex and drop the
        /// record when this flag is false.
        /// </summary>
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

        /// <summary>
        /// The display number is one-based and the name is appended with no separator, e.g. index 0
        /// with name "X" gives "Ось 1X".
        /// </summary>
        public override string ToString()
        {
            return "Ось " + (_index + 1).ToString() + AxName;
        }
    }

    /// <summary>
    /// Filter applied while parsing measurements; it owns a fixed set of 32 axis entries created in
    /// the constructor and a +/- switch that is stored as a bool.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class FilterSettings
    {
        protected bool _filter_on;
        /// <summary>
        /// Slot i always holds the entry constructed with index i, which is what lets readers look
        /// an axis record up by its axIndex.
        /// </summary>
        protected AxisMeasSettings[] _AxisMeasSettings;

        /// <summary>
        /// Builds all 32 entries up front, so Axes.Count is 32 and every entry starts Enabled with
        /// an empty name.
        /// </summary>
        public FilterSettings()
        {
            int i = 0;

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
            // Builds a new collection on each call but fills it with the same AxisMeasSettings
            // objects, so edits made through the returned collection change this filter's stored
            // entries. The parsers read this property once per axis record, so each such record
            // allocates a fresh 32-item collection.
            get
            {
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

        /// <summary>
        /// Fans the server out to every axis entry so all names are refreshed together; call it
        /// after connecting or reconnecting to show current axis names.
        /// </summary>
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
        /// Exposes the internal bool as PlusMinus: Plus stores true and any other value stores
        /// false.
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

        /// <summary>
        /// Short text for the collapsed property-grid row: "+" when the switch is on, "-" when it
        /// is off.
        /// </summary>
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
    /// Holds the server given to Init, the parsed record list and the last measurement info, and
    /// converts between controller buffers, saved files and the record list.
    /// </summary>
    public class NcMeasure
    {
        /// <summary>
        /// Written into the file header by SaveRawData, which resets it to 13 first;
        /// ReadMeasure(byte[]) accepts a header only when its version field is 13.
        /// </summary>
        protected uint _version = 13;
        protected AbstractServer server;
        /// <summary>
        /// Null until Init or a read method creates it; every read clears it first and then appends
        /// the records it parses.
        /// </summary>
        protected List<DiagPointData_t> rawPointsList;
        protected bool isInit = false;
        /// <summary>
        /// Filled by GetMeasInfo in Init and ReadMeasure; cur_meas_size is the byte count fetched
        /// from the controller, and Clear zeroes only that field.
        /// </summary>
        public DiagMeasInfo_t rawMeasInfo;

        public NcMeasure()
        {

        }

        /// <summary>
        /// Returns the live list, not a copy, so it is null before the first Init or read and is
        /// emptied at the start of each later read.
        /// </summary>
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

        /// <summary>
        /// Creates the record list and stores the server before checking anything, so the server is
        /// kept even when the call fails. When connected, it fails if GetMeasInfo errs, meas_state
        /// is Ready or cur_meas_size is 0; when not connected, it skips that check and returns
        /// NoError. isInit is set only on success.
        /// </summary>
        public ErrorCodes Init(AbstractServer server)
        {
            if (this.rawPointsList == null)
            {
                this.rawPointsList = new List<DiagPointData_t>();
            }
            if (this.rawPointsList == null)
            {
                return ErrorCodes.GenericError;
            }
            this.server = server;
            if (this.server == null || this.server.NcFunctions == null)
            {
                return ErrorCodes.GenericError;
            }
            // Only a connected server is queried for measurement info; an unconnected one still
            // counts as initialised.
            if (server.ConnectState == ConnectStates.Connected)
            {
                if (this.server.NcFunctions.GetMeasInfo(out this.rawMeasInfo) != ErrorCodes.NoError || this.rawMeasInfo.meas_state == DiagMeasureState.Ready || this.rawMeasInfo.cur_meas_size == 0)
                {
                    return ErrorCodes.GenericError;
                }
            }
            this.isInit = true;
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Empties the record list and zeroes cur_meas_size, leaving the other rawMeasInfo fields
        /// as they were; it does nothing while the list is still null.
        /// </summary>
        public void Clear()
        {
            if (this.rawPointsList == null)
            {
                return;
            }
            this.rawPointsList.Clear();
            this.rawMeasInfo.cur_meas_size = 0;
        }

        /// <summary>
        /// Re-queries the measurement info, copies cur_meas_size bytes from the controller into one
        /// buffer block by block, then parses it through ReadMeasureFromNc. It depends on the
        /// server stored by Init, and it empties the current list before fetching.
        /// </summary>
        public virtual ErrorCodes ReadMeasure(FilterSettings filter)
        {
            if (this.rawPointsList == null)
            {
                this.rawPointsList = new List<DiagPointData_t>();
            }
            if (this.rawPointsList == null)
            {
                return ErrorCodes.GenericError;
            }
            this.Clear();
            int dwRead = 0;
            ErrorCodes err = ErrorCodes.NoError;
            // Uses the same conditions as Init, but here a server that is not connected still goes
            // through GetMeasInfo. The Clear just above zeroed cur_meas_size, and this call fills
            // it in again.
            if (this.server == null || this.server.NcFunctions.GetMeasInfo(out this.rawMeasInfo) != ErrorCodes.NoError || this.rawMeasInfo.meas_state == DiagMeasureState.Ready || this.rawMeasInfo.cur_meas_size == 0)
            {
                return ErrorCodes.GenericError;
            }
            byte[] data = new byte[this.rawMeasInfo.cur_meas_size];
            int blockSize = PcNcConstants.FileBufferSize;
            // Number of blocks rounded up, e.g. 10000 bytes with a block size of 4096 gives 3
            // blocks.
            int cBlocks = (int)Math.Ceiling((double)this.rawMeasInfo.cur_meas_size / (double)blockSize);
            int IP = 0;
            int sizeRead = blockSize;
            Guid sessionId = Guid.Empty;
            int doCounter = 0;

            // One progress session spans the whole transfer and is ended after the loop on both
            // the success and the failure path.
            sessionId = this.server.StartOfSession(SessionReasons.LoadingMeasurementFromPLC);
            for (int i = 0; i < cBlocks; i++)
            {
                if (IP >= this.rawMeasInfo.cur_meas_size)
                {
                    break;
                }
                if(this.server != null)
                {
                    // Progress is reported as block i of cBlocks before that block is read, so the
                    // last report shows cBlocks-1.
                    this.server.UpdateSessionState(sessionId, (uint)cBlocks, (uint)i);
                }
                sizeRead = blockSize;
                // Only the final block is shortened; in the 10000-byte example the reads are 4096,
                // 4096 and 1808 bytes at offsets 0, 4096 and 8192.
                if ((this.rawMeasInfo.cur_meas_size - IP) < blockSize)
                {
                    sizeRead = (int)this.rawMeasInfo.cur_meas_size - IP;
                }
                if (this.server != null)
                {
                    // IP is passed both as the source offset and as the destination offset into
                    // data, so each block lands at the same position it had on the controller.
                    err = this.server.NcFunctions.ReadMeasData(IP, sizeRead, IP, ref data, out dwRead);
                }
                // The first failed block stops the transfer; the partly filled buffer is then
                // dropped and GenericError is returned without parsing.
                if (err != ErrorCodes.NoError)
                {
                    break;
                }
                IP += sizeRead;
                doCounter++;
                // Every 100 blocks, pending application messages are processed so the UI can
                // repaint during a long transfer.
                if (doCounter >= 100)
                {
                    doCounter = 0;
                    NcApplication.DoEvents();
                }
            }
            this.server.EndOfSession(sessionId);
            if (err != ErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }
            return this.ReadMeasureFromNc(data, filter);
        }

        /// <summary>
        /// Writes the given list, which need not be PointsList, to a new or overwritten file. The
        /// layout is an 8-byte magic of ulong.MaxValue, a 4-byte version of 13, a 4-byte record
        /// count, and then each record's own Write output. These 16 header bytes are what
        /// ReadMeasure(byte[]) checks and skips. A null or empty list, an empty name, a record
        /// whose Write fails, or any exception gives GenericError.
        /// </summary>
        public ErrorCodes SaveRawData(List<DiagPointData_t> rawPointsList, string fullFileName)
        {
            if (rawPointsList == null || rawPointsList.Count <= 0 || string.IsNullOrEmpty(fullFileName))
            {
                return ErrorCodes.GenericError;
            }
            Guid sessionId = Guid.Empty;
            int count = rawPointsList.Count;
            // Progress step of about 1% of the records with a minimum of 2, e.g. 5000 records give
            // 50 and 150 records give 1, which is raised to 2.
            int BarStep = count / 100;
            if (BarStep <= 1)
            {
                BarStep = 2;
            }
            int doCounter = 0;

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
                        bw.Write(magic);
                        bw.Write(this._version);
                        bw.Write((uint)count);
                        for (int i = 0; i < count; i++)
                        {
                            item = rawPointsList[i];
                            // A failing record ends the method at once; the using blocks still
                            // close the file, so the records already written remain in it.
                            if (!item.Write(bw))
                            {
                                return ErrorCodes.GenericError;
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
                // Any I/O exception is logged, the progress session is closed if one was opened,
                // and the caller only sees GenericError.
                Logger.LogException(exc);
                if (this.server != null)
                {
                    this.server.EndOfSession(sessionId);
                }
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes ReadRawData(string fullFileName, FilterSettings filter)
        {
            if (this.rawPointsList == null)
            {
                this.rawPointsList = new List<DiagPointData_t>();
            }
            if (this.rawPointsList == null)
            {
                return ErrorCodes.GenericError;
            }
            // This check comes before any parsing, so a missing file leaves the records from the
            // previous read in the list.
            if (string.IsNullOrEmpty(fullFileName) || !System.IO.File.Exists(fullFileName))
            {
                return ErrorCodes.GenericError;
            }
            try
            {
                // The whole file is loaded into memory and parsed with the header-aware reader.
                // I/O errors are logged and reported as GenericError.
                return this.ReadMeasure(System.IO.File.ReadAllBytes(fullFileName), filter);
            }
            catch(Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }
        }

        /// <summary>
        /// Parses a buffer fetched from the controller using the NcRead variants. Each record is a
        /// header whose data_type selects which payload to read next, and the ref IP offset is
        /// advanced by every read until it reaches the buffer length. Kept axis records take
        /// discretization values from the server's axes, and sensor records get a typed value from
        /// the sensor list. A failed read or an unknown type returns GenericError, and the records
        /// parsed before it stay in the list.
        /// </summary>
        public virtual ErrorCodes ReadMeasureFromNc(byte[] data, FilterSettings filter)
        {
            if (this.server == null)
            {
                return ErrorCodes.GenericError;
            }
            if (data == null || data.Length == 0)
            {
                return ErrorCodes.GenericError;
            }
            NcSensorDataHelper sensorsHelper = null;
            DiagPointData_t item;
            int rawDataLen = data.Length;
            int IP = 0;
            Guid sessionId = Guid.Empty;
            ErrorCodes err = ErrorCodes.NoError;
            int count = 0;
            // The progress step is derived from the byte length but counted in records, e.g. a
            // 10000-byte buffer updates progress every 100 records, reporting IP out of
            // rawDataLen.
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
                // Clearing here means the list holds only this buffer's records, whichever caller
                // supplied the data.
                this.Clear();

                sensorsHelper = new NcSensorDataHelper();
                // A failed Connect ends the method before any session is opened.
                // sensorsHelper.Sensors is read for Sensor records in the loop below, after
                // Disconnect has been called here.
                err = sensorsHelper.Connect(this.server);
                if (err != ErrorCodes.NoError)
                {
                    return err;
                }
                sensorsHelper.Disconnect();
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }
            // The finally below ends this session on every way out of the loop, including the
            // early returns inside the switch.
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
                            return ErrorCodes.GenericError;
                        }
                        switch (item.header.data_type)
                        {
                            case DiagDataType.DbgNc:
                                {
                                    if (!item.dbgNcData.NcRead(data, ref IP))
                                    {
                                        return ErrorCodes.GenericError;
                                    }
                                    this.rawPointsList.Add(item);
                                }
                                break;
                            case DiagDataType.DbgSoftPlc:
                                {
                                    if (!item.dbgSoftPlcData.NcRead(data, ref IP))
                                    {
                                        return ErrorCodes.GenericError;
                                    }
                                    this.rawPointsList.Add(item);
                                }
                                break;
                            case DiagDataType.DbgEthercat:
                                {
                                    if (!item.dbgEthercatData.NcRead(data, ref IP))
                                    {
                                        return ErrorCodes.GenericError;
                                    }
                                    this.rawPointsList.Add(item);
                                }
                                break;
                            case DiagDataType.DbgDrvData:
                                {
                                    if (!item.dbgDrvData.NcRead(data, ref IP))
                                    {
                                        return ErrorCodes.GenericError;
                                    }
                                    this.rawPointsList.Add(item);
                                }
                                break;
                            case DiagDataType.AxisPoint:
                                {
                                    if (!item.ax_data.NcRead(data, ref IP))
                                    {
                                        return ErrorCodes.GenericError;
                                    }
                                    // Keeps the record when there is no filter, Axes is null, the
                                    // index lies beyond Axes (e.g. axIndex 40 with 32 entries), or
                                    // the entry is Enabled. A dropped record has still been
                                    // consumed, so IP stays aligned for the next header.
                                    if (filter == null || filter.Axes == null || filter.Axes.Count <= item.ax_data.axIndex || ((AxisMeasSettings)filter.Axes[(int)item.ax_data.axIndex]).Enabled)
                                    {
                                        ax = this.server.AxesList.GetAt((int)item.ax_data.axIndex);
                                        if (ax != null)
                                        {
                                            // Discretization factors come from the server's axis
                                            // with the same index; with no such axis, the values
                                            // read from the buffer are kept.
                                            item.ax_data.pos_discr = ax.PosDiscr;
                                            item.ax_data.vel_discr = ax.VelDiscr;
                                            item.ax_data.acc_discr = ax.AccDiscr;
                                        }
                                        this.rawPointsList.Add(item);
                                    }
                                }
                                break;
                            case DiagDataType.ChanState:
                                {
                                    if (!item.ch_data.NcRead(data, ref IP))
                                    {
                                        return ErrorCodes.GenericError;
                                    }
                                    this.rawPointsList.Add(item);
                                }
                                break;
                            case DiagDataType.IpoState:
                                {
                                    if (!item.ipo_data.NcRead(data, ref IP))
                                    {
                                        return ErrorCodes.GenericError;
                                    }
                                    this.rawPointsList.Add(item);
                                }
                                break;
                            case DiagDataType.FilePos:
                                {
                                    if (!item.fp_data.NcRead(data, ref IP))
                                    {
                                        return ErrorCodes.GenericError;
                                    }
                                    this.rawPointsList.Add(item);
                                }
                                break;
                            case DiagDataType.IpoCmd:
                                {
                                    if (!item.cmd_data.NcRead(data, ref IP))
                                    {
                                        return ErrorCodes.GenericError;
                                    }
                                    this.rawPointsList.Add(item);
                                }
                                break;
                            case DiagDataType.User:
                                {
                                    if (!item.user_data.NcRead(data, ref IP))
                                    {
                                        return ErrorCodes.GenericError;
                                    }
                                    this.rawPointsList.Add(item);
                                }
                                break;
                            case DiagDataType.IpdData:
                                {
                                    if (!item.ipd_data.NcRead(data, ref IP))
                                    {
                                        return ErrorCodes.GenericError;
                                    }
                                    this.rawPointsList.Add(item);
                                }
                                break;
                            case DiagDataType.Sensor:
                                {
                                    if (!item.sensor_data.NcRead(data, ref IP))
                                    {
                                        return ErrorCodes.GenericError;
                                    }
                                    // Sensors is indexed straight by the index read from the
                                    // record. An index outside the helper's list throws, and the
                                    // inner catch turns that into GenericError and stops the loop.
                                    if (sensorsHelper.Sensors[(int)item.sensor_data.sensorIndex].GetTypedValueDouble(item.sensor_data.sint32_value, out dblValue, out strValue))
                                    {
                                        // When the sensor can convert the raw value, the converted
                                        // double is stored; otherwise the raw signed integer is
                                        // stored unchanged as the typed value.
                                        item.sensor_data.typed_value = dblValue;
                                    }
                                    else
                                    {
                                        item.sensor_data.typed_value = item.sensor_data.sint32_value;
                                    }
                                    this.rawPointsList.Add(item);
                                }
                                break;

                            default:
                                {
                                    // An unknown type means the offset to the next record cannot
                                    // be known, so parsing stops here with GenericError. The
                                    // finally then calls EndOfSession a second time for the same
                                    // session.
                                    this.server.EndOfSession(sessionId);
                                    Trace.WriteLine("NcMeasure::ReadMeasureFromNc - error, counter = " + count.ToString());
                                    return ErrorCodes.GenericError;
                                }
                        }
                    }
                    catch (Exception exc)
                    {
                        // Any exception while parsing one record, including a bad sensor index, is
                        // logged and stops the loop; the result is GenericError and the earlier
                        // records are kept.
                        Logger.LogException(exc);
                        err = ErrorCodes.GenericError;
                        break;
                    }
                    if (err != ErrorCodes.NoError)
                    {
                        break;
                    }
                    doCounter++;
                    if (doCounter >= BarStep)
                    {
                        doCounter = 0;
                        // Progress is expressed in bytes consumed, IP out of rawDataLen, rather
                        // than in records.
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

        /// <summary>
        /// Parses file bytes with the plain Read variants, and works with or without a server;
        /// without one, no progress session is opened. It empties the list before checking its
        /// input, so a rejected buffer still clears earlier results.
        /// </summary>
        public ErrorCodes ReadMeasure(byte[] data, FilterSettings filter)
        {
            if(this.rawPointsList == null)
            {
                this.rawPointsList = new List<DiagPointData_t>();
            }
            if (this.rawPointsList == null)
            {
                return ErrorCodes.GenericError;
            }
            this.Clear();
            // More than 16 bytes are required: this guarantees the header reads at offsets 0, 8
            // and 12 stay in range, and it rejects a file that holds only a header with no
            // records.
            if (data == null || data.Length <= 16)
            {
                return ErrorCodes.GenericError;
            }
            int rawDataLen = data.Length;
            DiagPointData_t item;
            int IP = 0;
            Guid sessionId = Guid.Empty;
            ErrorCodes err = ErrorCodes.NoError;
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
            ulong magic = BitConverter.ToUInt64(data, IP);
            uint version = BitConverter.ToUInt32(data, IP + 8);
            uint count2 = BitConverter.ToUInt32(data, IP + 8 + 4);
            // When the header does not match, the whole buffer, including its first 16 bytes, is
            // parsed from offset 0 as records, and axis records use the older layout.
            bool needOld = false;
            //если эти данные некорректны, то это старый файл измерений
            if (magic != ulong.MaxValue || version != 13 || count2 == 0)
            {
                needOld = true;
            }

            if (!needOld)
            {
                // Skips the 8-byte magic, the 4-byte version and the 4-byte count written by
                // SaveRawData.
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
                        return ErrorCodes.GenericError;
                    }
                    switch (item.header.data_type)
                    {
                        case DiagDataType.DbgNc:
                            {
                                if (!item.dbgNcData.Read(data, ref IP))
                                {
                                    return ErrorCodes.GenericError;
                                }
                                this.rawPointsList.Add(item);
                            }
                            break;
                        case DiagDataType.DbgSoftPlc:
                            {
                                if (!item.dbgSoftPlcData.Read(data, ref IP))
                                {
                                    return ErrorCodes.GenericError;
                                }
                                this.rawPointsList.Add(item);
                            }
                            break;
                        case DiagDataType.DbgEthercat:
                            {
                                if (!item.dbgEthercatData.Read(data, ref IP))
                                {
                                    return ErrorCodes.GenericError;
                                }
                                this.rawPointsList.Add(item);
                            }
                            break;
                        case DiagDataType.DbgDrvData:
                            {
                                if (!item.dbgDrvData.Read(data, ref IP))
                                {
                                    return ErrorCodes.GenericError;
                                }
                                this.rawPointsList.Add(item);
                            }
                            break;
                        case DiagDataType.AxisPoint:
                            {
                                // Axis records are the only type whose layout depends on the
                                // header check; every other type is read the same way for both
                                // layouts.
                                if (needOld)
                                {
                                    if (!item.ax_data.ReadOld(data, ref IP))
                                    {
                                        return ErrorCodes.GenericError;
                                    }
                                }
                                else
                                {
                                    if (!item.ax_data.Read(data, ref IP))
                                    {
                                        return ErrorCodes.GenericError;
                                    }
                                }
                                // Uses the same keep rule as the controller path, but
                                // discretization values are not taken from the server here, so
                                // they stay as stored in the file.
                                if (filter == null || filter.Axes == null || filter.Axes.Count <= item.ax_data.axIndex || ((AxisMeasSettings)filter.Axes[(int)item.ax_data.axIndex]).Enabled)
                                {
                                    this.rawPointsList.Add(item);
                                }
                            }
                            break;
                        case DiagDataType.ChanState:
                            {
                                if (!item.ch_data.Read(data, ref IP))
                                {
                                    return ErrorCodes.GenericError;
                                }
                                this.rawPointsList.Add(item);
                            }
                            break;
                        case DiagDataType.IpoState:
                            {
                                if (!item.ipo_data.Read(data, ref IP))
                                {
                                    return ErrorCodes.GenericError;
                                }
                                this.rawPointsList.Add(item);
                            }
                            break;
                        case DiagDataType.FilePos:
                            {
                                if (!item.fp_data.Read(data, ref IP))
                                {
                                    return ErrorCodes.GenericError;
                                }
                                this.rawPointsList.Add(item);
                            }
                            break;
                        case DiagDataType.IpoCmd:
                            {
                                if (!item.cmd_data.Read(data, ref IP))
                                {
                                    return ErrorCodes.GenericError;
                                }
                                this.rawPointsList.Add(item);
                            }
                            break;
                        case DiagDataType.User:
                            {
                                if (!item.user_data.Read(data, ref IP))
                                {
                                    return ErrorCodes.GenericError;
                                }
                                this.rawPointsList.Add(item);
                            }
                            break;
                        case DiagDataType.IpdData:
                            {
                                if (!item.ipd_data.Read(data, ref IP))
                                {
                                    return ErrorCodes.GenericError;
                                }
                                this.rawPointsList.Add(item);
                            }
                            break;
                        case DiagDataType.Sensor:
                            {
                                // Sensor records are stored as read, with no conversion through
                                // the sensor list as happens in ReadMeasureFromNc.
                                if (!item.sensor_data.Read(data, ref IP))
                                {
                                    return ErrorCodes.GenericError;
                                }
                                this.rawPointsList.Add(item);
                            }
                            break;

                        default:
                            {
                                // An unknown record type ends parsing with NoError and keeps the
                                // records read so far, unlike ReadMeasureFromNc, which returns
                                // GenericError for the same case.
                                if (this.server != null)
                                {
                                    this.server.EndOfSession(sessionId);
                                }
                                Trace.WriteLine("NcMeasure::ReadMeasure - error, counter = " + count.ToString());
                                return ErrorCodes.NoError;
                            }
                    }
                }
                catch (Exception exc)
                {
                    // An exception, such as reading past the end of a truncated buffer, is logged
                    // and breaks the loop below; earlier records stay in the list and GenericError
                    // is returned.
                    Logger.LogException(exc);
                    err = ErrorCodes.GenericError;
                }
                if (err != ErrorCodes.NoError)
                {
                    break;
                }
                // Progress is updated once every BarStep records, e.g. a 50000-byte buffer gives a
                // step of 500.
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
            // Closes the session after the loop ends normally or breaks on an exception.
            if (this.server != null)
            {
                this.server.EndOfSession(sessionId);
            }
            return err;
        }
    }
}
