/*
 * Shows and edits zero-point shifts for one NC channel in two grids: the upper grid has rows
 * G54–G59 with one column per axis in m_AxesList, the lower grid has rows G154–G159 with X, Y, Z
 * and three angles. Setting ActiveChannel creates a ZeroShiftData, loads it from the kernel and
 * fills both grids for the current page (0–31); each grid row reads table entry row * 32 + page.
 * Cell edits are checked by an expression parser and only mark the control modified. ApplyTable,
 * or a page change while modified, parses the cells back into the same ZeroShiftData.
 * SetValuesFromAxes fills the selected cell or row from current axis positions, and selection
 * handlers track which grid is active.
 */
using System;
using System.Windows.Forms;
using System.Globalization;
using System.Collections.Generic;


using PcNcTerminalCommon;
using EvvaVo;


namespace DravoTra
{
    public class ZeroPointsOffsetControl : BaseUserControl
    {
        /// <summary>
        /// Column captions for the upper grid, indexed by the axis numbers stored in m_AxesList, so
        /// every number in that list must be below 16.
        /// </summary>
        private string[] IpdAxNames = new string[] {"A", "X", "Z", "Y", "B", "C", "D'", "E", "X'", "Y'", "P'", "Q", "R", "U", "V", "W"};
        /// <summary>
        /// Axis numbers shown as upper-grid columns, in column order; column c reads and writes
        /// axe_values[m_AxesList[c]]. UpdateTableFromKernel rebuilds it.
        /// </summary>
        private List<int> m_AxesList = new List<int>();

        private bool _SelectAllAxes;
        /// <summary>
        /// Current page, kept in 0–31 by the PageIndex setter; it selects which of the 32 entries
        /// per G-code row both grids show.
        /// </summary>
        private int _pageIndex;

        /// <summary>
        /// Created anew each time a non-null ActiveChannel is set; both grids read from it and
        /// UpdateZDataFromTable writes into it, so it must exist before any table update.
        /// </summary>
        private ZeroShiftData _ZData;
        private AbstractChannel _ActiveChannel;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridView dataGridViewOffset;
        private System.Windows.Forms.DataGridView dataGridViewWCS;
        private BaseControlPanel wcsLabelPanel;
    
        
        /// <summary>
        /// SelectionChanged and KeyDown are wired here; CellValidating and CellEndEdit for both
        /// grids are wired in InitializeComponent.
        /// </summary>
        public ZeroPointsOffsetControl()
        {
            InitializeComponent();
            dataGridViewOffset.SelectionChanged += new EventHandler(dataGridViewOffset_SelectionChanged);
            dataGridViewWCS.SelectionChanged += new EventHandler(dataGridViewWCS_SelectionChanged);
            dataGridViewOffset.KeyDown += new KeyEventHandler(dataGridViewOffset_KeyDown);
            dataGridViewWCS.KeyDown += new KeyEventHandler(dataGridViewWCS_KeyDown);

            IsModified = false;
        }

        /// <summary>
        /// A plain flag; every place that changes it calls OnModifiedChanged itself afterwards.
        /// </summary>
        public bool IsModified
        {
            get;
            set;
        }

        public event EventHandler ModifiedChanged;
        /// <summary>
        /// Raises ModifiedChanged with empty event data, and does nothing when there are no
        /// subscribers.
        /// </summary>
        protected virtual void OnModifiedChanged()
        {
            if (ModifiedChanged != null)
                ModifiedChanged(this, new EventArgs());
        }

        public bool SelectAllAxes
        {
            get { return _SelectAllAxes; }
            // Changing SelectionMode clears the grid's selection, so the selected cell of the
            // active grid is captured first and selected again afterwards; if the upper grid is
            // active but has no selection, the lower grid's cell is used instead. Both grids
            // always get the same mode.
            set
            {
                _SelectAllAxes = value;
                DataGridViewCell activeCell = null;
                if (_isOffsetTableActive && dataGridViewOffset.SelectedCells.Count > 0)
                {
                    activeCell = dataGridViewOffset.SelectedCells[0];
                }
                else if (dataGridViewWCS.SelectedCells.Count > 0)
                {
                    activeCell = dataGridViewWCS.SelectedCells[0];
                }

                dataGridViewOffset.SelectionMode = (_SelectAllAxes) ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.CellSelect;
                dataGridViewWCS.SelectionMode = dataGridViewOffset.SelectionMode;

                if (activeCell != null)
                {
                    activeCell.Selected = true;
                }
            }
        }

        /// <summary>
        /// Which grid last received a selection; SelectionChanged handlers switch it, and
        /// SetValuesFromAxes and SendKeysToControl act on the grid it names.
        /// </summary>
        private bool _isOffsetTableActive = true;
        public bool IsOffsetTableActive
        {
            get { return _isOffsetTableActive; }
        }

        public ZeroShiftData ZeroShiftData
        {
            get { return _ZData; }
        }
    
        public AbstractChannel ActiveChannel
        {
            // A null channel only clears the reference and leaves the previous ZeroShiftData and
            // grid contents in place.
            set
            {
                _ActiveChannel = value;
                if (_ActiveChannel != null)
                {
                    _ZData = new ZeroShiftData(_Server);
                    UpdateTableFromKernel();
                }
            }

            get
            {
                return _ActiveChannel;
            }
        }

        /// <summary>
        /// Rebuilds the axis column list, reloads the shift data from the kernel, redraws both
        /// grids and clears the modified flag, discarding any unapplied edits.
        /// </summary>
        public void UpdateTableFromKernel()
        {
            m_AxesList.Clear();
            // X, Y and Z are always the first three columns, even when the kinematics query fails.
            m_AxesList.Add((int)HardwareAxisLabels.X_AXIS);
            m_AxesList.Add((int)HardwareAxisLabels.Y_AXIS);
            m_AxesList.Add((int)HardwareAxisLabels.Z_AXIS);
            byte[] buffer;
            // Extra axes come from the channel kinematics only when a server and channel are set
            // and the query returns NoError; otherwise the upper grid has just the three fixed
            // columns.
            if (_Server != null && _ActiveChannel != null && _Server.NcFunctions.GetChannelKinematic(_ActiveChannel.Number, out buffer) == ErrorCodes.NoError)
            {
                int index = 0;
                CHANNEL_KINEMATICS kinematics = CHANNEL_KINEMATICS.FromByteArray(buffer, ref index);
                for (int i = 0; i < kinematics.drive_num.Length; i++)
                {
                    // Drive entries are matched against axis labels by the one-based number i + 1,
                    // but the value added to the list is the zero-based index i.
                    int hdwAxis = i + 1;
                    switch (hdwAxis)
                    {
                        case (int)HardwareAxisLabels.Z_AXIS: continue;
                        case (int)HardwareAxisLabels.B_AXIS: continue;
                    }

                    // Entries whose number is Z, B or Y are skipped, and any other entry is added
                    // only when its drive_num is positive.
                    if (hdwAxis != (int)HardwareAxisLabels.Y_AXIS && kinematics.drive_num[i] > 0)
                    {
                        m_AxesList.Add(i);
                    }
                }
            }

            // The kernel load runs even when the kinematics query failed, so _ZData must already
            // exist here.
            _ZData.LoadFromKernel();
            UpdateZeroShiftTable();
            IsModified = false;
            OnModifiedChanged();
        }

        /// <summary>
        /// Redraws from the data currently held in memory without reloading from the kernel, and
        /// drops unapplied grid edits.
        /// </summary>
        public void UpdateTable()
        {
            UpdateZeroShiftTable();
            IsModified = false;
            OnModifiedChanged();
        }

        public int PageIndex
        {
            get
            {
                return _pageIndex;
            }

            set
            {
                // Values outside 0–31 are ignored silently, leaving the page unchanged.
                if (value < 0 || value >= 32)
                    return;

                // Unapplied edits on the current page are kept in the data before the page
                // changes.
                if (IsModified)
                    UpdateZDataFromTable();

                // IsModified is left set after a page switch, because the saved edits are still
                // not applied further.
                _pageIndex = value;

                UpdateZeroShiftTable();
            }
        }

        /// <summary>
        /// Recreates all columns and rows of both grids from _ZData for the current page. Example:
        /// on page index 3 (shown as "P4"), row G56 is row 2 and reads entry 2 * 32 + 3 = 67.
        /// </summary>
        private void UpdateZeroShiftTable()
        {
            // Drawing is suspended so the grids are not repainted after each column and row is
            // added; ResumeDrawing at the end must always pair with it.
            SuspendDrawing();

            dataGridViewOffset.Rows.Clear();
            dataGridViewOffset.Columns.Clear();
            int index = 0;
            for (int i = 0; i < m_AxesList.Count; i++)
            {
                index = dataGridViewOffset.Columns.Add("axis " + IpdAxNames[m_AxesList[i]], IpdAxNames[m_AxesList[i]]);
                dataGridViewOffset.Columns[index].SortMode = DataGridViewColumnSortMode.NotSortable;
                dataGridViewOffset.Columns[index].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;
            }

            DataGridViewRowCollection rows = dataGridViewOffset.Rows;
            rows.Add(6);
            rows[0].HeaderCell.Value = "G54";
            rows[1].HeaderCell.Value = "G55";
            rows[2].HeaderCell.Value = "G56";
            rows[3].HeaderCell.Value = "G57";
            rows[4].HeaderCell.Value = "G58";
            rows[5].HeaderCell.Value = "G59";

            for (int row = 0; row < 6; row++)
            {
                ZeroShiftIpdAxeParam_t shiftData = _ZData.ZeroShiftTable.wcs_zs_tables[row * 32 + _pageIndex];
                for (int col = 0; col < m_AxesList.Count; col++)
                {
                    // Cells are given double values with a double ValueType, so the shared cell
                    // style's "0.000" format applies.
                    dataGridViewOffset[col, row].Value = shiftData.axe_values[m_AxesList[col]].value;
                    dataGridViewOffset[col, row].ValueType = typeof(double);
                }                
            }

            dataGridViewWCS.Rows.Clear();
            dataGridViewWCS.Columns.Clear();
            // Column order X, Y, Z, φ, θ, ψ is relied on by the value rows below, by
            // UpdateZDataFromTable and by the values array in SetValuesFromAxes.
            index = dataGridViewWCS.Columns.Add("axis X", "X " + EvvaVo.TextUtilites.GetUnitText(CommonUnitType.Metric));
            dataGridViewWCS.Columns[index].SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewWCS.Columns[index].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;

            index = dataGridViewWCS.Columns.Add("axis Y", "Y " + EvvaVo.TextUtilites.GetUnitText(CommonUnitType.Metric));
            dataGridViewWCS.Columns[index].SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewWCS.Columns[index].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;

            index = dataGridViewWCS.Columns.Add("axis Z", "Z " + EvvaVo.TextUtilites.GetUnitText(CommonUnitType.Metric));
            dataGridViewWCS.Columns[index].SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewWCS.Columns[index].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;

            index = dataGridViewWCS.Columns.Add("axis φ", "φ " + EvvaVo.TextUtilites.GetUnitText(CommonUnitType.Degree));
            dataGridViewWCS.Columns[index].SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewWCS.Columns[index].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;

            index = dataGridViewWCS.Columns.Add("axis θ", "θ " + EvvaVo.TextUtilites.GetUnitText(CommonUnitType.Degree));
            dataGridViewWCS.Columns[index].SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewWCS.Columns[index].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;

            index = dataGridViewWCS.Columns.Add("axis ψ", "ψ " + EvvaVo.TextUtilites.GetUnitText(CommonUnitType.Degree));
            dataGridViewWCS.Columns[index].SortMode = DataGridViewColumnSortMode.NotSortable;
            dataGridViewWCS.Columns[index].HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleRight;

            rows = dataGridViewWCS.Rows;
            rows.Add(6);
            rows[0].HeaderCell.Value = "G154";
            rows[1].HeaderCell.Value = "G155";
            rows[2].HeaderCell.Value = "G156";
            rows[3].HeaderCell.Value = "G157";
            rows[4].HeaderCell.Value = "G158";
            rows[5].HeaderCell.Value = "G159";

            for (int row = 0; row < 6; row++)
            {
                // The lower grid reads wcs_tables while the upper grid reads wcs_zs_tables, both
                // with the same row * 32 + page index.
                ZeroShiftIpdAxeParam_t shiftData = _ZData.ZeroShiftTable.wcs_tables[row * 32 + _pageIndex];
                dataGridViewWCS[0, row].Value = shiftData.axe_values[(int)HardwareAxisLabels.X_AXIS].value;
                dataGridViewWCS[0, row].ValueType = typeof(double);
                dataGridViewWCS[1, row].Value = shiftData.axe_values[(int)HardwareAxisLabels.Y_AXIS].value;
                dataGridViewWCS[1, row].ValueType = typeof(double);
                dataGridViewWCS[2, row].Value = shiftData.axe_values[(int)HardwareAxisLabels.Z_AXIS].value;
                dataGridViewWCS[2, row].ValueType = typeof(double);
                // The three angle columns are stored in the A, B and C slots of the entry.
                dataGridViewWCS[3, row].Value = shiftData.axe_values[(int)HardwareAxisLabels.A_AXIS].value;
                dataGridViewWCS[3, row].ValueType = typeof(double);
                dataGridViewWCS[4, row].Value = shiftData.axe_values[(int)HardwareAxisLabels.B_AXIS].value;
                dataGridViewWCS[4, row].ValueType = typeof(double);
                dataGridViewWCS[5, row].Value = shiftData.axe_values[(int)HardwareAxisLabels.C_AXIS].value;
                dataGridViewWCS[5, row].ValueType = typeof(double);
            }

            // Sets the upper grid to eight row heights, for its six rows plus header space, since
            // it is docked at the top with scroll bars off.
            dataGridViewOffset.Height = dataGridViewOffset.Rows[0].Height * 8;

            dataGridViewOffset.TopLeftHeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            dataGridViewWCS.TopLeftHeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            // The top-left corner shows the page one-based, so index 0 appears as "P1".
            dataGridViewOffset.TopLeftHeaderCell.Value = "P" + (_pageIndex + 1).ToString();
            dataGridViewWCS.TopLeftHeaderCell.Value = "P" + (_pageIndex + 1).ToString();

            ResumeDrawing();
        }

        /// <summary>
        /// Writes the cells of the current page back into _ZData, using the same entry indexes as
        /// UpdateZeroShiftTable. Each cell's text has commas turned into dots and is parsed with
        /// the invariant culture, so "1,5" becomes 1.5; a cell that does not parse leaves the
        /// stored value unchanged.
        /// </summary>
        private void UpdateZDataFromTable()
        {
            for (int row = 0; row < 6; row++)
            {
                ZeroShiftIpdAxeParam_t shiftData = _ZData.ZeroShiftTable.wcs_zs_tables[row * 32 + _pageIndex];
                for (int col = 0; col < m_AxesList.Count; col++)
                {
                    if (Double.TryParse(dataGridViewOffset[col, row].Value.ToString().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
                    {
                        shiftData.axe_values[m_AxesList[col]].value = value;
                    }
                }                
            }

            for (int row = 0; row < 6; row++)
            {
                ZeroShiftIpdAxeParam_t shiftData = _ZData.ZeroShiftTable.wcs_tables[row * 32 + _pageIndex];
                if (Double.TryParse(dataGridViewWCS[0, row].Value.ToString().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double value))
                {
                    shiftData.axe_values[(int)HardwareAxisLabels.X_AXIS].value = value;
                }
                if (Double.TryParse(dataGridViewWCS[1, row].Value.ToString().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    shiftData.axe_values[(int)HardwareAxisLabels.Y_AXIS].value = value;
                }
                if (Double.TryParse(dataGridViewWCS[2, row].Value.ToString().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    shiftData.axe_values[(int)HardwareAxisLabels.Z_AXIS].value = value;
                }
                if (Double.TryParse(dataGridViewWCS[3, row].Value.ToString().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    shiftData.axe_values[(int)HardwareAxisLabels.A_AXIS].value = value;
                }
                if (Double.TryParse(dataGridViewWCS[4, row].Value.ToString().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    shiftData.axe_values[(int)HardwareAxisLabels.B_AXIS].value = value;
                }
                if (Double.TryParse(dataGridViewWCS[5, row].Value.ToString().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
                {
                    shiftData.axe_values[(int)HardwareAxisLabels.C_AXIS].value = value;
                }
            }
        }

        /// <summary>
        /// Commits the grid contents of the current page into _ZData and clears the modified flag.
        /// </summary>
        public void ApplyTable()
        {
            UpdateZDataFromTable();
            IsModified = false;
            OnModifiedChanged();
        }

        /// <summary>
        /// Copies the fonts and colors from the settings onto both grids and the header panel after
        /// the base class applies its own.
        /// </summary>
        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);

            dataGridViewOffset.Font = interfaceSettings.LogFont;
            dataGridViewOffset.ForeColor = interfaceSettings.ControlForeColor;
            dataGridViewOffset.DefaultCellStyle.BackColor = interfaceSettings.ControlBackColor;
            dataGridViewOffset.BackgroundColor = interfaceSettings.ControlBackColor;
            dataGridViewOffset.DefaultCellStyle.SelectionBackColor = interfaceSettings.SelectionBackColor;
            dataGridViewOffset.DefaultCellStyle.SelectionForeColor = interfaceSettings.SelectionForeColor;
            dataGridViewOffset.ColumnHeadersDefaultCellStyle.BackColor = interfaceSettings.HeaderBackColor;
            dataGridViewOffset.ColumnHeadersDefaultCellStyle.ForeColor = interfaceSettings.HeaderForeColor;
            dataGridViewOffset.RowHeadersDefaultCellStyle.BackColor = interfaceSettings.HeaderBackColor;
            dataGridViewOffset.RowHeadersDefaultCellStyle.ForeColor = interfaceSettings.HeaderForeColor;

            dataGridViewWCS.Font = interfaceSettings.LogFont;
            dataGridViewWCS.ForeColor = interfaceSettings.ControlForeColor;
            dataGridViewWCS.DefaultCellStyle.BackColor = interfaceSettings.ControlBackColor;
            dataGridViewWCS.BackgroundColor = interfaceSettings.ControlBackColor;
            dataGridViewWCS.DefaultCellStyle.SelectionBackColor = interfaceSettings.SelectionBackColor;
            dataGridViewWCS.DefaultCellStyle.SelectionForeColor = interfaceSettings.SelectionForeColor;
            dataGridViewWCS.ColumnHeadersDefaultCellStyle.BackColor = interfaceSettings.HeaderBackColor;
            dataGridViewWCS.ColumnHeadersDefaultCellStyle.ForeColor = interfaceSettings.HeaderForeColor;
            dataGridViewWCS.RowHeadersDefaultCellStyle.BackColor = interfaceSettings.HeaderBackColor;
            dataGridViewWCS.RowHeadersDefaultCellStyle.ForeColor = interfaceSettings.HeaderForeColor;

            wcsLabelPanel.ForeColor = interfaceSettings.HeaderForeColor;
            wcsLabelPanel.BackColor = interfaceSettings.HeaderBackColor;
            wcsLabelPanel.Font = interfaceSettings.HeaderFont;
        }

        /// <summary>
        /// Handles validation for both grids. The typed text, with commas turned into dots, is
        /// evaluated as an expression, and on success the editor text is replaced by the result, so
        /// "10/4" is stored as "2.5". The result is cast to float first, so digits beyond float
        /// precision are lost. On a parser error the row shows the error text and the cancel flag
        /// keeps the cell in edit mode.
        /// </summary>
        private void dataGridViewOffset_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            double value;
            ExpressionParser parser = new ExpressionParser();
            ExpressionParser.ExprParserErrors error = parser.Evaluate(e.FormattedValue.ToString().Replace(',', '.'), out value);
            if (error == ExpressionParser.ExprParserErrors.OK)
            {
                if (sender is DataGridView && (sender as DataGridView).EditingControl != null)
                {
                    (sender as DataGridView).EditingControl.Text = ((float)value).ToString().Replace(',', '.');
                }
            }
            else
            {
                (sender as DataGridView).Rows[e.RowIndex].ErrorText = parser.GetErrorText(error);
                // Cancelling keeps focus in the cell until the text evaluates, so CellEndEdit does
                // not run for an invalid entry.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Shared by both grids; clears any validation error on the row and marks the control
        /// modified. The new value reaches _ZData only through UpdateZDataFromTable.
        /// </summary>
        private void dataGridViewOffset_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            (sender as DataGridView).Rows[e.RowIndex].ErrorText = String.Empty;
            IsModified = true;
            OnModifiedChanged();
        }

        /// <summary>
        /// Copies current machine-coordinate positions into the selected cell, or into its whole
        /// row when SelectAllAxes is set. It returns without changes if there is no server or
        /// channel, a query fails or nothing is selected in the active grid.
        /// </summary>
        public void SetValuesFromAxes()
        {
            if (_Server == null || _ActiveChannel == null)
                return;

            NcChannelAxesData data = new NcChannelAxesData();
            if (_Server.NcFunctions.GetChannelAxesData(_ActiveChannel.Number, CoordinateSystemType.MCS, out data) != ErrorCodes.NoError ||
                data.prog_axes == null)
            {
                return;
            }

            // Channel numbers are one-based here, hence Number - 1. Raw positions are scaled by
            // pos_discr / 1e6: with pos_discr 1000 the factor is 0.001, so cur_pos 12345 becomes
            // 12.345.
            double posDiscr = _Server.MachParams.Data.ChannelMachParam[_ActiveChannel.Number - 1].pos_discr / 1e6;
            if (_isOffsetTableActive)
            {
                if (dataGridViewOffset.SelectedCells.Count == 0)
                {
                    return;
                }

                DataGridViewCell activeCell = dataGridViewOffset.SelectedCells[0];
                if (_SelectAllAxes)
                {
                    for (int i = 0; i < m_AxesList.Count; i++)
                    {
                        // With full-row selection every upper-grid column of the selected row gets
                        // the position of its axis from m_AxesList.
                        dataGridViewOffset[i, activeCell.RowIndex].Value = data.prog_axes[m_AxesList[i]].cur_pos * posDiscr;
                    }
                }
                else if (m_AxesList.Count > 0)
                {
                    // In single-cell mode the cell's column index picks the axis through
                    // m_AxesList.
                    activeCell.Value = data.prog_axes[m_AxesList[activeCell.ColumnIndex]].cur_pos * posDiscr;
                }
            }
            else
            {
                if (dataGridViewWCS.SelectedCells.Count == 0)
                {
                    return;
                }

                NcChannelToolPosAndOriData oriData = new NcChannelToolPosAndOriData();
                if (_Server.NcFunctions.GetChannelToolPosAndOriData(_ActiveChannel.Number, CoordinateSystemType.MCS, out oriData) != ErrorCodes.NoError)
                {
                    return;
                }

                DataGridViewCell activeCell = dataGridViewWCS.SelectedCells[0];
                // One value per lower-grid column in column order; the angles are converted from
                // radians to degrees, so a phi of π/2 becomes 90.
                double[] values = new double[] {data.prog_axes[(int)HardwareAxisLabels.X_AXIS].cur_pos * posDiscr,
                                                data.prog_axes[(int)HardwareAxisLabels.Y_AXIS].cur_pos * posDiscr,
                                                data.prog_axes[(int)HardwareAxisLabels.Z_AXIS].cur_pos * posDiscr,
                                                oriData.prg_angles.phi * 180 / Math.PI,
                                                oriData.prg_angles.theta * 180 / Math.PI,
                                                oriData.prg_angles.psi * 180 / Math.PI
                                               };
                if (_SelectAllAxes)
                {
                    for (int i = 0; i < dataGridViewWCS.ColumnCount; i++)
                    {
                        dataGridViewWCS[i, activeCell.RowIndex].Value = values[i];
                    }
                }
                else
                {
                    dataGridViewWCS[activeCell.ColumnIndex, activeCell.RowIndex].Value = values[activeCell.ColumnIndex];
                }
            }

            // Values filled from axes count as edits and still need ApplyTable to reach _ZData.
            IsModified = true;
            OnModifiedChanged();
        }

        /// <summary>
        /// The active grid is focused first because SendKeys delivers keystrokes to whichever
        /// control has focus.
        /// </summary>
        public override void SendKeysToControl(string keys)
        {
            if (_isOffsetTableActive)
            {
                dataGridViewOffset.Focus();
            }
            else
            {
                dataGridViewWCS.Focus();
            }

            SendKeys.Send(keys);
        }

        /// <summary>
        /// Down or PageDown on the last upper row moves the selection to the first lower row, as if
        /// the two grids were one table. The column is clamped to the lower grid's last column:
        /// with 8 upper columns and the cell in column 7, the lower grid gets column 5.
        /// </summary>
        private void dataGridViewOffset_KeyDown(object sender, KeyEventArgs e)
        {
            DataGridViewCell activeCell = (dataGridViewOffset.SelectedCells.Count > 0) ? dataGridViewOffset.SelectedCells[0] : null;

            if (e.KeyCode == Keys.PageDown ||
                e.KeyCode == Keys.Down)
            {
                if (activeCell != null && activeCell.RowIndex == dataGridViewOffset.RowCount - 1)
                {
                    // Marking the key handled stops the grid from also processing it after the
                    // selection has moved.
                    e.Handled = true;
                    dataGridViewWCS.Focus();
                    int index = dataGridViewWCS.ColumnCount - 1;
                    if (activeCell.ColumnIndex < index)
                        index = activeCell.ColumnIndex;
                    dataGridViewWCS.Rows[0].Cells[index].Selected = true;
                }
            }
        }

        /// <summary>
        /// Up or PageUp on the first lower row moves the selection to the last upper row, clamping
        /// the column to the upper grid's last column the same way.
        /// </summary>
        private void dataGridViewWCS_KeyDown(object sender, KeyEventArgs e)
        {
            DataGridViewCell activeCell = (dataGridViewWCS.SelectedCells.Count > 0) ? dataGridViewWCS.SelectedCells[0] : null;

            if (e.KeyCode == Keys.PageUp ||
                e.KeyCode == Keys.Up)
            {
                if (activeCell != null && activeCell.RowIndex == 0)
                {
                    e.Handled = true;
                    dataGridViewOffset.Focus();
                    int index = dataGridViewOffset.ColumnCount - 1;
                    if (activeCell.ColumnIndex < index)
                        index = activeCell.ColumnIndex;
                    dataGridViewOffset.Rows[dataGridViewOffset.Rows.Count - 1].Cells[index].Selected = true;
                }
            }
        }

        /// <summary>
        /// A selection in the lower grid clears the upper one and marks the lower grid active. The
        /// parent is then asked to refresh its panels, so this control must sit directly on a
        /// BaseUserScreen. ClearSelection leaves the other grid with no selected cells, so its
        /// handler does not switch the flag back.
        /// </summary>
        private void dataGridViewWCS_SelectionChanged(object sender, EventArgs e)
        {
            if (dataGridViewWCS.SelectedCells.Count > 0)
            {
                dataGridViewOffset.ClearSelection();
                _isOffsetTableActive = false;
                (Parent as BaseUserScreen).UpdatePanels();
            }
        }

        /// <summary>
        /// Mirror of the lower grid's handler: the upper grid becomes active and the lower grid's
        /// selection is cleared.
        /// </summary>
        private void dataGridViewOffset_SelectionChanged(object sender, EventArgs e)
        {
            if (dataGridViewOffset.SelectedCells.Count > 0)
            {
                dataGridViewWCS.ClearSelection();
                _isOffsetTableActive = true;
                (Parent as BaseUserScreen).UpdatePanels();
            }
        }
#region Дизайнер

        /// <summary>
        /// Disposes the designer's component container when disposing explicitly, then lets the
        /// base class release the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Both grids share one cell style with format "0.000", the invariant number format and
        /// "0.000" for empty cells, and both route CellValidating and CellEndEdit to the handlers
        /// of the upper grid. Controls are docked in reverse order of adding, so the upper grid
        /// sits at the top, the header panel below it, and the lower grid fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridViewOffset = new System.Windows.Forms.DataGridView();
            this.dataGridViewWCS = new System.Windows.Forms.DataGridView();
            this.wcsLabelPanel = new DravoTra.BaseControlPanel();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewOffset)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewWCS)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewOffset
            // 
            this.dataGridViewOffset.AllowUserToAddRows = false;
            this.dataGridViewOffset.AllowUserToDeleteRows = false;
            this.dataGridViewOffset.AllowUserToResizeColumns = false;
            this.dataGridViewOffset.AllowUserToResizeRows = false;
            this.dataGridViewOffset.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewOffset.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dataGridViewOffset.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.Format = "0.000";
            dataGridViewCellStyle1.FormatProvider = global::System.Globalization.CultureInfo.InvariantCulture.NumberFormat;
            dataGridViewCellStyle1.NullValue = "0.000";
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewOffset.DefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewOffset.Dock = System.Windows.Forms.DockStyle.Top;
            this.dataGridViewOffset.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnKeystroke;
            this.dataGridViewOffset.EnableHeadersVisualStyles = false;
            this.dataGridViewOffset.Location = new System.Drawing.Point(0, 0);
            this.dataGridViewOffset.MultiSelect = false;
            this.dataGridViewOffset.Name = "dataGridViewOffset";
            this.dataGridViewOffset.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dataGridViewOffset.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dataGridViewOffset.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.dataGridViewOffset.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridViewOffset.Size = new System.Drawing.Size(455, 337);
            this.dataGridViewOffset.TabIndex = 0;
            this.dataGridViewOffset.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewOffset_CellEndEdit);
            this.dataGridViewOffset.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dataGridViewOffset_CellValidating);
            // 
            // dataGridViewWCS
            // 
            this.dataGridViewWCS.AllowUserToAddRows = false;
            this.dataGridViewWCS.AllowUserToDeleteRows = false;
            this.dataGridViewWCS.AllowUserToResizeColumns = false;
            this.dataGridViewWCS.AllowUserToResizeRows = false;
            this.dataGridViewWCS.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridViewWCS.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dataGridViewWCS.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewWCS.DefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewWCS.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewWCS.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnKeystroke;
            this.dataGridViewWCS.EnableHeadersVisualStyles = false;
            this.dataGridViewWCS.Location = new System.Drawing.Point(0, 0);
            this.dataGridViewWCS.MultiSelect = false;
            this.dataGridViewWCS.Name = "dataGridViewWCS";
            this.dataGridViewWCS.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            this.dataGridViewWCS.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            this.dataGridViewWCS.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.dataGridViewWCS.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridViewWCS.Size = new System.Drawing.Size(455, 337);
            this.dataGridViewWCS.TabIndex = 0;
            this.dataGridViewWCS.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewOffset_CellEndEdit);
            this.dataGridViewWCS.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dataGridViewOffset_CellValidating);
            // 
            // wcsLabelPanel
            // 
            this.wcsLabelPanel.Active = false;
            this.wcsLabelPanel.BackColor = System.Drawing.SystemColors.Control;
            this.wcsLabelPanel.ControlBackColor = System.Drawing.SystemColors.Control;
            this.wcsLabelPanel.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.wcsLabelPanel.ControlFontLargeSize = 1.25F;
            this.wcsLabelPanel.ControlFontSmallSize = 0.75F;
            this.wcsLabelPanel.ControlForeColor = System.Drawing.SystemColors.ControlText;
            this.wcsLabelPanel.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.LargeSize;
            this.wcsLabelPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.wcsLabelPanel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.wcsLabelPanel.ForeColor = System.Drawing.SystemColors.ControlText;
            this.wcsLabelPanel.HeaderBackColor = System.Drawing.Color.Empty;
            this.wcsLabelPanel.HeaderFont = null;
            this.wcsLabelPanel.HeaderForeColor = System.Drawing.Color.Empty;
            this.wcsLabelPanel.HeaderText = "Таблица положений системы координат детали";
            this.wcsLabelPanel.Location = new System.Drawing.Point(0, 0);
            this.wcsLabelPanel.Name = "wcsLabelPanel";
            this.wcsLabelPanel.Size = new System.Drawing.Size(449, 32);
            this.wcsLabelPanel.TabIndex = 1;
            this.wcsLabelPanel.TabStop = false;
            // 
            // ZeroPointsOffsetControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.dataGridViewWCS);
            this.Controls.Add(this.wcsLabelPanel);
            this.Controls.Add(this.dataGridViewOffset);
            this.Name = "ZeroPointsOffsetControl";
            this.Size = new System.Drawing.Size(455, 337);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewOffset)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewWCS)).EndInit();
            this.ResumeLayout(false);

        }
#endregion
    }
}
