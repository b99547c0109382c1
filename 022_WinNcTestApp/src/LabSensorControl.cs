/*
 * Shows a read-only table of NC sensors in a virtual-mode DataGridView, with one row per sensor in
 * the helper's Sensors list and one column per ColKind value. InternalInitControl connects the
 * sensor helper to the server, and each later UpdateData call refreshes sensor values. The first
 * UpdateData call that finds a connected server with sensors builds the rows and the _cells cache
 * through FirstEntry; later calls recompute every cell and push changes into the cells on screen.
 * The grid's CellValueNeeded and CellPainting handlers read text and back color from _cells,
 * indexed [column, row]. InternalDestroyControl disconnects and drops the rows and cache, so the
 * next successful UpdateData starts over with FirstEntry.
 */
using EvvaVo;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace WinNcTestApp
{
    /// <summary>
    /// _Server is not declared here, so it comes from the base class, as do the init and destroy
    /// hooks overridden below.
    /// </summary>
    public class LabSensorControl : AbstractBaseControlLab
    {
        /// <summary>
        /// Cached display state of one grid cell, built from a sensor by GetCellData; a null entry
        /// in _cells makes the handlers show empty text and default painting.
        /// </summary>
        public class CellData
        {
            public string cellText;
            public Color cellColor;
        }

        /// <summary>
        /// Columns are created in the order Enum.GetValues returns these values, which is ascending
        /// numeric order, so declaration order is column order; each Description becomes the header
        /// text.
        /// </summary>
        public enum ColKind
        {
            [Description("#")]      Index,
            [Description("DHT")]    DHT,
            [Description("D")]      DevNum,
            [Description("DT")]     DevType,
            [Description("ST")]     SensType,       //Sensor type.
            [Description("Val")]    SensValue,      //Sensor value.
            [Description("Tv")]     SensTypedValue, //Sensor typed value.
            [Description("Bv")]     SensBoolValue,  //Sensor boolean value.
            [Description("Sh")]     SensShift,      //Sensor alignment shift.
            [Description("Tsh")]    SensTypedShift, //Sensor typed alignment shift.
            [Description("DAddr")]  SensDevAddr,    //Sensor address in controller device.
            [Description("PAddr")]  SensPhysAddr,   //Sensor address in input device.
            [Description("POffset")] SensPhysAddrOffset,//Offset of shift sensor.
            [Description("DataLen")] SensDataLen,   //Length sensor data (bytes).
            [Description("DataMask")] SensDataMask, //Sensor physical address data mask.
            [Description("Card")]   SensCardNum,    //Sensor adapter number.
            [Description("Sync")]   IsSync,             //Sensor is synchronized.
            [Description("LSR")]    LSR,            //Logic sensor register.
            [Description("Desc")]   Descr,          //Sensor description.
            [Description("Cmp")]    CompFlag,       //Flag for comparing sensor value.
            [Description("CmpMin")] CompMin,        //Sensor min compare value.
            [Description("CmpTmin")] CompTypedMin,  //Sensor min compare value.
            [Description("CmpMax")] CompMax,        //Sensor max compare value.
            [Description("CmpTmax")] CompTypedMax,  //Sensor max compare value.
        }

        /// <summary>
        /// Holds the sensor list that gives the rows; it is connected in InternalInitControl and
        /// disconnected in InternalDestroyControl.
        /// </summary>
        protected NcSensorDataHelper _ncSensorDataHelper;
        
        /// <summary>
        /// Becomes true only when FirstEntry has built rows and _cells; while false, every
        /// GetCellData call returns null and the grid handlers paint blanks.
        /// </summary>
        protected bool _is_run;

        /// <summary>
        /// Back colors for enabled and disabled sensors; they are copied into CellData when a cell
        /// is computed, so a change shows on a cell only after UpdateData recomputes it.
        /// </summary>
        protected Color _en_color;
        protected Color _dis_color;
        protected Font _colHeadersFont;
        protected Font _cellFont;

        /// <summary>
        /// Indexed [column, row] to match the DataGridView indexer; FirstEntry sizes it to
        /// Columns.Count by Sensors.Count.
        /// </summary>
        protected CellData[,] _cells;

        /// <summary>
        /// Dispose disposes this container only when it is not null.
        /// </summary>
        protected System.ComponentModel.IContainer components;
        
        protected DataGridView dataGridView1;


        /// <summary>
        /// Frozen columns stay at the left while the rest scroll sideways; DataGridView freezes a
        /// column together with every column to its left, so frozen kinds must come first in the
        /// enum.
        /// </summary>
        protected bool IsColFrozen(ColKind kind)
        {
            switch (kind)
            {
                case ColKind.Index:
                case ColKind.DHT:
                case ColKind.DevNum:
                case ColKind.DevType:
                case ColKind.SensType:
                case ColKind.SensValue:
                case ColKind.SensTypedValue:
                case ColKind.SensBoolValue:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Fonts and colors are set before InitializeComponent because the styles built there read
        /// _colHeadersFont and _cellFont; columns are added afterwards, once the grid exists.
        /// </summary>
        public LabSensorControl()
        {
            this._ncSensorDataHelper = new NcSensorDataHelper();
            this._is_run = false;
            this._en_color = SystemColors.Window;
            this._dis_color = Color.LightGray;
            this._colHeadersFont = new Font("Arial", 8);
            this._cellFont = new Font("Arial", 6.5f);

            InitializeComponent();
            CreateColumns();
        }

        /// <summary>
        /// The grid runs in virtual mode, so it holds no values of its own: text comes from
        /// CellValueNeeded and back color from CellPainting, both fed by _cells.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridView1 = new DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.Control;
            dataGridViewCellStyle1.Font = this._colHeadersFont;
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.False;

            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            dataGridViewCellStyle2.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = SystemColors.Window;
            dataGridViewCellStyle2.Font = this._cellFont;
            dataGridViewCellStyle2.ForeColor = SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = DataGridViewTriState.False;

            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeColumns = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView1.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.Location = new Point(0, 0);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.Height = 16;
            this.dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.ShowCellErrors = false;
            this.dataGridView1.ShowCellToolTips = false;
            this.dataGridView1.ShowEditingIcon = false;
            this.dataGridView1.ShowRowErrors = false;
            this.dataGridView1.Size = new Size(255, 154);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.VirtualMode = true;
            this.dataGridView1.CellPainting += new DataGridViewCellPaintingEventHandler(this.dataGridView1_CellPainting);
            this.dataGridView1.CellValueNeeded += new DataGridViewCellValueEventHandler(this.dataGridView1_CellValueNeeded);
            // 
            // LabSensorControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.dataGridView1);
            this.Name = "LabSensorControl";
            this.Size = new Size(255, 154);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        //////////////////////////////////////////////////////////////////////////

        public Color EnColor
        {
            get
            {
                return this._en_color;
            }
            set
            {
                // The grid is repainted, but cached cellColor values keep the old color until the
                // next UpdateData builds new CellData.
                this._en_color = value;

                this.dataGridView1.Invalidate();
            }
        }

        public Color DisColor
        {
            get
            {
                return this._dis_color;
            }
            set
            {
                this._dis_color = value;

                this.dataGridView1.Invalidate();
            }
        }

        public Font ColHeadersFont
        {
            get
            {
                return this._colHeadersFont;
            }
            set
            {
                this._colHeadersFont = value;
                // The header default style is where the grid takes its header font from, so the
                // new font must be copied there.
                this.dataGridView1.ColumnHeadersDefaultCellStyle.Font = this._colHeadersFont;

                this.dataGridView1.Invalidate();
            }
        }

        public Font CellFont
        {
            get
            {
                return this._cellFont;
            }
            set
            {
                this._cellFont = value;
                // Body cells take their font from DefaultCellStyle, which was set from _cellFont
                // in InitializeComponent.
                this.dataGridView1.DefaultCellStyle.Font = this._cellFont;

                this.dataGridView1.Invalidate();
            }
        }

        //////////////////////////////////////////////////////////////////////////

        protected virtual void CreateColumns()
        {
            // Column index therefore matches the enum value, but later code reads the kind back
            // from each column's Tag and does not rely on that.
            ColKind[] kinds = (ColKind[])Enum.GetValues(typeof(ColKind));
            foreach (ColKind kind in kinds)
            {
                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                column.HeaderText = EnumUtilities.GetDescription(kind);
                // UpdateData and FirstEntry cast Tag back to ColKind, so an override of
                // CreateColumns must give every column a ColKind tag.
                column.Tag = kind;
                column.ReadOnly = true;
                column.SortMode = DataGridViewColumnSortMode.NotSortable;
                column.Frozen = IsColFrozen(kind);
                // The name is built from the enum member name, e.g. "column_SensValue".
                column.Name = "column_" + kind.ToString();
                this.dataGridView1.Columns.Add(column);
            }
        }

        //////////////////////////////////////////////////////////////////////////

        protected override ErrorCodes InternalInitControl()
        {
            // Only connects; rows and cached cells are built later, by the first UpdateData call
            // that finds sensors.
            this._ncSensorDataHelper.Connect(this._Server);
            return ErrorCodes.NoError;
        }

        protected override void InternalDestroyControl()
        {
            // Once _is_run is false and _cells is null, the paint and value handlers fall back to
            // blanks while the rows are removed.
            this._ncSensorDataHelper.Disconnect();

            this._is_run = false;
            this._cells = null;
            this.dataGridView1.Rows.Clear();
        }

        //////////////////////////////////////////////////////////////////////////

        protected virtual CellData GetCellData(ColKind kind, int rowIndex)
        {
            //Check for running ok.
            if (!this._is_run || rowIndex < 0 || this._ncSensorDataHelper == null ||
                this._ncSensorDataHelper.Sensors == null || rowIndex >= this._ncSensorDataHelper.Sensors.Count)
            {
                return null;
            }

            // Row i shows Sensors[i], the same position-based mapping FirstEntry and UpdateData
            // use.
            DrvSensorProp sensor = this._ncSensorDataHelper.Sensors[rowIndex];
            return GetCellData(kind, sensor);
        }

        /// <summary>
        /// Returns null when not running, when the sensor is null, or when reading the sensor
        /// throws; handlers treat null as an empty cell.
        /// </summary>
        protected virtual CellData GetCellData(ColKind kind, DrvSensorProp sensor)
        {
            //Check for running ok.
            if (!this._is_run || sensor == null)
            {
                return null;
            }

            //Create cell data.
            try
            {
                CellData data = new CellData();

                // The whole row shares one color, chosen by the sensor's Enabled flag.
                data.cellColor = sensor.Enabled ? this._en_color : this._dis_color;
                data.cellText = GetCellDataText(kind, sensor);

                return data;
            }
            catch { return null; }
        }

        /// <summary>
        /// Returns an empty string when not running or when the sensor is null, and for kinds with
        /// no case.
        /// </summary>
        protected virtual string GetCellDataText(ColKind kind, DrvSensorProp sensor)
        {
            //Check for running ok.
            if (!this._is_run || sensor == null)
            {
                return "";
            }

            switch (kind)
            {
                case ColKind.Index:
                    return sensor.Index.ToString();

                case ColKind.DHT:
                    return sensor.DeviceHandlerTypeString;

                case ColKind.DevNum:
                    return sensor.DeviceNumber.ToString();

                case ColKind.DevType:
                    // DrvData sensors add their struct index, e.g. StructIndex 2 gives the type
                    // string followed by "[2]".
                    if (sensor.DeviceType == DeviceTypes.DrvData)
                    {
                        return sensor.DeviceTypeString + "[" + sensor.StructIndex.ToString() + "]";
                    }
                    
                    return sensor.DeviceTypeString;

                case ColKind.SensType:
                    return sensor.SensorTypeString;

                case ColKind.SensValue:
                    return sensor.SensorValue.ToString();

                case ColKind.SensTypedValue:
                    return sensor.GetTypedValueString(sensor.SensorValue);

                case ColKind.SensBoolValue:
                    // Shown as "0" or "1" rather than False/True.
                    return sensor.SensorBoolVal == false ? "0" : "1";

                case ColKind.SensShift:
                    return sensor.SensorShift.ToString();

                case ColKind.SensTypedShift:
                    return sensor.GetTypedValueString(sensor.SensorShift);

                case ColKind.SensDevAddr:
                    return sensor.DeviceAddress.ToString();

                case ColKind.SensPhysAddr:
                    // "0x" is prepended to the property's text as it is; no number formatting
                    // happens here.
                    return "0x" + sensor.PhysAddress;

                case ColKind.SensPhysAddrOffset:
                    return sensor.PhysAddressOffset.ToString();

                case ColKind.SensDataLen:
                    return (sensor.DataBytesLength).ToString();

                case ColKind.SensDataMask:
                    return "0x" + sensor.DataMask;

                case ColKind.SensCardNum:
                    return sensor.AdapterNumber.ToString();

                case ColKind.IsSync:
                    // Synchronized sensors show "+", others "-".
                    return sensor.IsSync == false ? "-" : "+";

                case ColKind.LSR:
                    return sensor.LSR.ToString();

                case ColKind.Descr:
                    return sensor.Description;

                case ColKind.CompFlag:
                    return sensor.CompFlagString;

                case ColKind.CompMin:
                    return sensor.SensorMinCompareValue.ToString();

                case ColKind.CompTypedMin:
                    return sensor.GetTypedValueString(sensor.SensorMinCompareValue);

                case ColKind.CompMax:
                    return sensor.SensorMaxCompareValue.ToString();

                case ColKind.CompTypedMax:
                    return sensor.GetTypedValueString(sensor.SensorMaxCompareValue);

                default:
                    return "";
            }
        }

        //////////////////////////////////////////////////////////////////////////

        public virtual void UpdateData()
        {
            // The outer catch swallows any exception from the server, helper or grid, leaving the
            // grid with its last state.
            try
            {
                //Check for connected to server ok and has plc-objects.
                if (this._Server == null || this._Server.NcFunctions == null ||
                    this._Server.ConnectState != ConnectStates.Connected ||
                    this._ncSensorDataHelper == null || this._ncSensorDataHelper.Sensors == null ||
                    this._ncSensorDataHelper.Sensors.Count <= 0)
                {
                    // Clearing the flag blanks the grid through the handlers and makes the next
                    // successful call go through FirstEntry again, rebuilding rows.
                    this._is_run = false;
                    return;
                }

                //Update props of sensors.
                this._ncSensorDataHelper.UpdateValues();

                //Fill grid with first data entry.
                if (!this._is_run)
                {
                    // On the first pass no per-cell writes are made; the grid pulls text through
                    // CellValueNeeded after the invalidate.
                    this._is_run = FirstEntry();
                    this.dataGridView1.Invalidate();
                }

                //Update elements.
                else
                {
                    // Rows are matched to sensors by position, and cells are reached as [column,
                    // row] in both _cells and the grid.
                    for (int i = 0; i < this._ncSensorDataHelper.Sensors.Count; i++)
                    {
                        DrvSensorProp drvSensor = this._ncSensorDataHelper.Sensors[i];
                        for (int j = 0; j < this.dataGridView1.Columns.Count; j++)
                        {
                            ColKind kind = (ColKind)this.dataGridView1.Columns[j].Tag;
                            CellData data = GetCellData(kind, drvSensor);
                            // The previous entry is kept only to decide whether the cell text
                            // changed.
                            CellData oldData = this._cells[j, i];
                            // The new entry is stored even when null, so the handlers blank that
                            // cell.
                            this._cells[j, i] = data;
                            // A null result leaves the grid cell's style and value untouched.
                            if (data != null)
                            {
                                try
                                {
                                    DataGridViewCell cell = this.dataGridView1[j, i];
                                    // Cells off screen only get their cache entry updated; they
                                    // are read from _cells through CellValueNeeded when scrolled
                                    // into view.
                                    if (cell.Displayed)
                                    {
                                        // The style is written only on a change, so unchanged
                                        // cells are not restyled on every update.
                                        if (cell.Style.BackColor != data.cellColor)
                                        {
                                            cell.Style.BackColor = data.cellColor;
                                        }

                                        // A null oldData forces the write; otherwise only changed
                                        // text is written, e.g. a value going from 12 to 13
                                        // repaints that one cell.
                                        if (oldData == null || oldData.cellText != data.cellText)
                                        {
                                            cell.Value = data.cellText;
                                            this.dataGridView1.InvalidateCell(cell);
                                        }
                                    }
                                }
                                catch { }
                            }
                        }
                    }

                    // Widths are recomputed after each update pass, so columns follow text that
                    // grew or shrank.
                    this.dataGridView1.AutoResizeColumns();
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns true only when rows and the cache were built; UpdateData stores the result in
        /// _is_run.
        /// </summary>
        protected virtual bool FirstEntry()
        {
            //Check for connected to server ok and has plc-objects.
            if (this._Server == null || this._Server.NcFunctions == null ||
                this._Server.ConnectState != ConnectStates.Connected ||
                this._ncSensorDataHelper == null || this._ncSensorDataHelper.Sensors == null ||
                this._ncSensorDataHelper.Sensors.Count <= 0)
            {
                return false;
            }

            //Create rows.
            try
            {
                // Clearing first keeps a rebuild after a disconnect from adding rows on top of the
                // old ones; Add with a count appends that many empty rows.
                this.dataGridView1.Rows.Clear();
                this.dataGridView1.Rows.Add(this._ncSensorDataHelper.Sensors.Count);
            }
            catch { return false; }

            //Create data cells.
            this._cells = new CellData[this.dataGridView1.Columns.Count, this._ncSensorDataHelper.Sensors.Count];
            // _is_run is still false while this runs, so GetCellData returns null here and each
            // entry starts null, to be filled by the next UpdateData pass, where a null oldData
            // forces the text write.
            for (int i = 0; i < this._ncSensorDataHelper.Sensors.Count; i++)
            {
                DrvSensorProp drvSensor = this._ncSensorDataHelper.Sensors[i];
                for (int j = 0; j < this.dataGridView1.Columns.Count; j++)
                {
                    ColKind kind = (ColKind)this.dataGridView1.Columns[j].Tag;
                    this._cells[j, i] = GetCellData(kind, drvSensor);
                }
            }

            // Makes the grid ask for values again through CellValueNeeded.
            this.dataGridView1.Invalidate();

            return true;
        }

        //Get value of cell.
        private void dataGridView1_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            //Check data source.
            if (!this._is_run || e.ColumnIndex < 0 || e.RowIndex < 0 ||
                this._cells == null || this._cells[e.ColumnIndex, e.RowIndex] == null)
            {
                // Negative indices come from header cells; they and cells with no cached data get
                // empty text.
                e.Value = "";
                return;
            }

            //Assign value.
            try
            {
                // Text is served from the cache only; the grid keeps no values of its own in
                // virtual mode.
                e.Value = this._cells[e.ColumnIndex, e.RowIndex].cellText;
            }
            catch { }
        }

        //Paint cell in case of virtual mode.
        private void dataGridView1_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            //Check data source.
            if (!this._is_run || e.ColumnIndex < 0 || e.RowIndex < 0 || this._cells == null ||
                this._cells[e.ColumnIndex, e.RowIndex] == null)
            {
                // Leaving Handled false lets the grid paint the cell with its default style.
                e.Handled = false;
                return;
            }

            //Paint cell.
            try
            {
                // The cached color overrides the style color for this paint only.
                e.CellStyle.BackColor = this._cells[e.ColumnIndex, e.RowIndex].cellColor;
                // Passing true paints the selection color on selected cells, so the cached color
                // shows only on unselected ones.
                e.PaintBackground(e.ClipBounds, true);
                e.PaintContent(e.ClipBounds);
                // Marking the event handled stops the grid from painting the cell again over this.
                e.Handled = true;
            }
            catch { }
        }
    }
}
