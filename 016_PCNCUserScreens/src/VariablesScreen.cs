/*
 * Shows the controller's permanent integer and double variables and each channel's variables in
 * one grid, and refreshes the values once a second while the screen is active. A timer tick starts
 * a BackgroundWorker. Its UpdateVars counts the rows needed and runs IntUpdateVars on the grid's
 * thread, which rebuilds the rows through UpdateRows when the count differs and then fills in
 * values by fixed row positions. UpdateRows also rebuilds the index lists used for colouring and
 * the _NcVariables model used by load, save and CSV export, so grid rows and model indices line
 * up. Edits to permanent-variable values are written to the controller, and alias edits on
 * channel-variable rows are sent through the channel. A failed value write puts back the
 * controller's value when it can be read, and a failed alias change restores the old alias.
 */
namespace PCNCUserScreens
{
    using PcNcCommClient;
    using EvvaVo;
    using DravoTra;
    using PcNcTerminalCommon;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Screen hosting the variables grid, a header label and a description panel showing the long
    /// description of the cell the user enters.
    /// </summary>
    public class VariablesScreen : BaseMainScreen
    {
        private DataGridViewTextBoxColumn cAlias;
        private DataGridViewTextBoxColumn cAttribute;
        private DataGridViewTextBoxColumn cDescription;
        private DataGridViewTextBoxColumn cName;
        private DataGridViewTextBoxColumn cType;
        private DataGridViewTextBoxColumn cValue;
        /// <summary>
        /// Row indices of sub-header rows: the integer and double headers and every channel header.
        /// CellFormatting colours them green and indents their first cell by 5 pixels.
        /// </summary>
        private List<int> _ChannelsIndexes = new List<int>();
        /// <summary>
        /// Row indices of the two top-level group rows (permanent variables and channel variables).
        /// CellFormatting colours them light blue with no indent.
        /// </summary>
        private List<int> _GroupsIndexes = new List<int>();
        /// <summary>
        /// Model of every shown variable, rebuilt by UpdateRows and filled on each refresh. The
        /// load, save and CSV buttons read or fill this model rather than the grid.
        /// </summary>
        private NcVariables _NcVariables = new NcVariables();
        private BackgroundWorker _BwUpdate = new BackgroundWorker();
        private bool _bAliasVisible = true;
        private IContainer components;
        private DataGridView dataGridViewVars;
        private Timer timerRefresh;
        private Label labelHeader1;
        private Panel panelDescription;
        private Label labelDescription;
        /// <summary>
        /// Rows that belong to neither a variable nor a channel header: the permanent group row,
        /// the integer header, the double header and the channel group row.
        /// </summary>
        private const int _NumberOfHeaders = 4;
        /// <summary>
        /// Alias the cell held when editing began, so CellEndEdit can put it back if the channel
        /// rejects the new alias.
        /// </summary>
        private string strOldAlias = "";

        public VariablesScreen()
        {
            // Timer ticks hand the refresh to this worker, so UpdateVars runs off the UI thread
            // and only the grid writes are marshalled back.
            this.InitializeComponent();
            _BwUpdate.DoWork += new DoWorkEventHandler(bwUpdate_DoWork);
            _BwUpdate.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bwUpdate_RunWorkerCompleted);
            // Gives the base screen the grid as the control to focus.
            base._CatchFocusControl = dataGridViewVars;
        }

        /// <summary>
        /// Nothing is done on completion. Under BackgroundWorker rules, an exception thrown by
        /// UpdateVars in DoWork ends up in e.Error, which this handler does not read.
        /// </summary>
        private void bwUpdate_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            
        }

        private void bwUpdate_DoWork(object sender, DoWorkEventArgs e)
        {
            UpdateVars();
        }

        /// <summary>
        /// Runs the base initialisation first, since UpdateVars needs the server and its channel
        /// list, then fills the grid at once instead of waiting for the first timer tick.
        /// </summary>
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            var result = base.InitControl(server, activate);
            UpdateVars();
            return result;
        }

        /// <summary>
        /// Reads permanent variable number index as a 64-bit integer or as a double and returns its
        /// text. A failed read yields the text "Error", which is shown in the grid and stored in
        /// the model like any other value.
        /// </summary>
        private string GetPermVarValue(bool intVar, int index)
        {
            var errorCode = ErrorCodes.GenericError;
            var type = intVar ? SysVarTypes.SINT_64 : SysVarTypes.DOUBLE;
            var cnt = (uint)index;
            switch (type)
            {
                case SysVarTypes.SINT_64:
                    {
                        var value = 0L;
                        errorCode = SysVarUtilites.ReadIntPermVar(base._Server, cnt, ref value);
                        if (errorCode == ErrorCodes.NoError)
                            return value.ToString();
                        else
                            return "Error";
                    }
                case SysVarTypes.DOUBLE:
                    {
                        var value = 0d;
                        errorCode = SysVarUtilites.ReadDblPermVar(base._Server, cnt, ref value);
                        if (errorCode == ErrorCodes.NoError)
                            return value.ToString();
                        else
                            return "Error";
                    }
                default:
                    break;
            }
            return "";
        }

        /// <summary>
        /// Computes the grid size the current channel list needs: one row per permanent variable,
        /// the four fixed header rows, one header row per channel and one row per channel variable.
        /// Example: with 2 integer and 3 double permanent variables and two channels holding 5 and
        /// 4 variables, this gives 2+3+4+2+5+4 = 20. Returns 0 when there is no server or channel
        /// list.
        /// </summary>
        private int GetNeededRowsCount()
        {
            if (_Server == null || _Server.ChanList == null)
                return 0;

            var totalRowsCount = 0;
            var headersCount = _NumberOfHeaders;
            var permIntCount = PcNcConstants.PERM_INT_VARS_COUNT_C;
            var permDoubleCount = PcNcConstants.PERM_DBL_VARS_COUNT_C;
            var chansCount = _Server.ChanList.GetCount();

            totalRowsCount = permIntCount + permDoubleCount + headersCount + chansCount;
            // Asks the controller for each channel's variable count. UpdateRows asks the same
            // thing, so the two agree unless the count changes in between.
            for (var i = 0; i < chansCount; i++)
            {
                var acl = (AbstractCommClient)_Server;
                uint chanVarCount = 0;
                acl.GetChannelVarCount(_Server.ChanList.GetAt(i).Number, out chanVarCount);
                totalRowsCount += (int)chanVarCount;
            }
            return totalRowsCount;
        }

        /// <summary>
        /// Writes the permanent variable values into the rows starting at currentrow, which must be
        /// the first integer row (2). On return currentrow points at the channel group row.
        /// </summary>
        private void UpdatePermVarsValues(ref int currentrow)
        {
            for (int i = 0; i < PcNcConstants.PERM_INT_VARS_COUNT_C; i++)
            {
                var value = GetPermVarValue(true, i);
                dataGridViewVars.Rows[currentrow].Cells["cValue"].Value = value;
                dataGridViewVars.Rows[currentrow].Cells["cType"].Value = SysVarTypes.SINT_64;
                dataGridViewVars.Rows[currentrow].Cells["cAttribute"].Value = "[R][W]";
                // Keeps the model in step with the grid, so a save writes what is on screen.
                _NcVariables.PermIntVars[i].SetValue(value);
                currentrow++;
            }
            // Steps over the double sub-header row that sits between the integer and double
            // blocks.
            currentrow++;
            for (int i = 0; i < PcNcConstants.PERM_DBL_VARS_COUNT_C; i++)
            {
                var value = GetPermVarValue(false, i);
                dataGridViewVars.Rows[currentrow].Cells["cValue"].Value = value;
                dataGridViewVars.Rows[currentrow].Cells["cType"].Value = SysVarTypes.DOUBLE;
                dataGridViewVars.Rows[currentrow].Cells["cAttribute"].Value = "[R][W]";
                _NcVariables.PermDoubleVars[i].SetValue(value);
                currentrow++;
            }
        }

        /// <summary>
        /// Expects currentrow on the first channel header row. For each channel it skips the header
        /// row, and AddChannelVars fills that channel's variable rows and returns the index of the
        /// next header. Null channels are skipped, matching UpdateRows, which adds no rows for
        /// them.
        /// </summary>
        private void UpdateChannelsValues(ref int currentrow)
        {
            AbstractChannel pChannel = null;
            var count = _Server.ChanList.GetCount();
            for (var i = 0; i < count; i++)
            {
                pChannel = _Server.ChanList.GetAt(i);
                if (pChannel != null)
                {
                    currentrow++;
                    currentrow = AddChannelVars(pChannel.Number, currentrow);
                }
            }
        }

        /// <summary>
        /// Must run on the grid's thread. When the row count from GetNeededRowsCount differs from
        /// the grid, the layout is rebuilt before values are written by fixed positions. Example
        /// with 2 integer and 3 double variables: rows 2 and 3 hold integers, row 4 is the double
        /// header, rows 5 to 7 hold doubles, row 8 is the channel group row and row 9 the first
        /// channel header.
        /// </summary>
        private void IntUpdateVars(int rowscount, bool needRefresh)
        {
            if (rowscount != dataGridViewVars.Rows.Count)
                UpdateRows();

            // Row 2 is the first integer permanent variable, below the group row and the integer
            // header.
            var currentrow = 2;
            // Values read from the controller are shown without being written back to it.
            dataGridViewVars.CellValueChanged -= new DataGridViewCellEventHandler(dataGridViewVars_CellValueChanged);
            try
            {
                UpdatePermVarsValues(ref currentrow);
            }
            finally
            {
                // Reattached in finally so that an exception from a read or a grid write doesn't
                // leave user edits unable to reach the controller.
                dataGridViewVars.CellValueChanged += new DataGridViewCellEventHandler(dataGridViewVars_CellValueChanged);
            }
            // Moves from the channel group row onto the first channel header row, as
            // UpdateChannelsValues expects.
            currentrow++;
            // Channel rows are filled with the change handler attached. It ignores them because
            // their indices lie past the permanent-variable rows.
            UpdateChannelsValues(ref currentrow);

            if (needRefresh)
                dataGridViewVars.Refresh();
        }

        /// <summary>
        /// Entry point for both InitControl and the background worker. The row count is taken on
        /// the calling thread, and the grid work is passed to SafeInvoke with needRefresh false.
        /// </summary>
        private void UpdateVars()
        {
            var rowscount = GetNeededRowsCount();
            DlgBool needRefreshDlg = (needRefresh) => IntUpdateVars(rowscount, needRefresh);
            // A layout change is run on its own, without the retry below.
            if (rowscount != dataGridViewVars.Rows.Count)
            {
                TerminalUtilities.SafeInvoke(dataGridViewVars, needRefreshDlg, false);
                return;
            }
            // Otherwise the values are also written on the grid's thread, since timer ticks call
            // this from the background worker.
            try
            {
                TerminalUtilities.SafeInvoke(dataGridViewVars, needRefreshDlg, false);
            }
            catch (InvalidOperationException ex)
            {
                Logger.LogException(ex);
                TerminalUtilities.SafeInvoke(dataGridViewVars, needRefreshDlg, true);
            }
        }

        /// <summary>
        /// Rebuilds the whole grid and the _NcVariables model in display order, and records header
        /// rows in the two index lists used for colouring. Channel variable rows are left blank
        /// here. AddChannelVars fills them in sorted name order and fills the matching NcVariable
        /// placeholders by the same index.
        /// </summary>
        private void UpdateRows()
        {
            dataGridViewVars.Rows.Clear();
            _GroupsIndexes.Clear();
            _ChannelsIndexes.Clear();
            _NcVariables.ChannelsVars.Clear();

            var index = dataGridViewVars.Rows.Add();
            var row = dataGridViewVars.Rows[index];
            row.Cells["cName"].Value = "Перманентные переменные";
            row.ReadOnly = true;
            _GroupsIndexes.Add(index);

            index = dataGridViewVars.Rows.Add();
            row = dataGridViewVars.Rows[index];
            row.Cells["cName"].Value = "Целочисленные переменные";
            row.ReadOnly = true;
            _ChannelsIndexes.Add(index);

            for (int i = 0; i < PcNcConstants.PERM_INT_VARS_COUNT_C; i++)
            {
                index = dataGridViewVars.Rows.Add();
                row = dataGridViewVars.Rows[index];
                row.Cells["cName"].Value = "$iPerm[" + i.ToString() + "]";
                // The description column is read-only, but this per-cell setting lets the
                // description of a permanent variable be edited.
                row.Cells["cDescription"].ReadOnly = false;
                _NcVariables.PermIntVars[i] = new NcVariable() { Name = "$iPerm[" + i.ToString() + "]" };
            }
            index = dataGridViewVars.Rows.Add();
            row = dataGridViewVars.Rows[index];
            row.Cells["cName"].Value = "Вещественные переменные";
            row.ReadOnly = true;
            _ChannelsIndexes.Add(index);

            for (int i = 0; i < PcNcConstants.PERM_DBL_VARS_COUNT_C; i++)
            {
                index = dataGridViewVars.Rows.Add();
                row = dataGridViewVars.Rows[index];
                row.Cells["cName"].Value = "$dPerm[" + i.ToString() + "]";
                row.Cells["cDescription"].ReadOnly = false;
                _NcVariables.PermDoubleVars[i] = new NcVariable() { Name = "$dPerm[" + i.ToString() + "]" };
            }
            index = dataGridViewVars.Rows.Add();
            row = dataGridViewVars.Rows[index];
            row.Cells["cName"].Value = "Канальные переменные";
            row.ReadOnly = true;
            _GroupsIndexes.Add(index);

            // Channel variable rows count only as rows here. Their names, values and tags come
            // from AddChannelVars on each refresh.
            AbstractChannel pChannel = null;
            int i1;
            var count = _Server.ChanList.GetCount();
            for (i1 = 0; i1 < count; i1++)
            {
                pChannel = _Server.ChanList.GetAt(i1);
                if (pChannel != null)
                {
                    var ncChanVars = new NcChannelVariables() { ChannelNumber = pChannel.Number };
                    _NcVariables.ChannelsVars.Add(ncChanVars);

                    index = dataGridViewVars.Rows.Add();
                    row = dataGridViewVars.Rows[index];
                    row.Cells["cName"].Value = "Канал " + pChannel.Number.ToString();
                    row.ReadOnly = true;
                    // The channel header carries its channel in Tag. CellEndEdit walks up to such
                    // rows to find which channel an alias belongs to.
                    row.Tag = pChannel;
                    _ChannelsIndexes.Add(index);
                    var acl = (AbstractCommClient)_Server;
                    uint chanVarCount = 0;
                    acl.GetChannelVarCount(pChannel.Number, out chanVarCount);
                    for (var j = 0; j < (long)chanVarCount; j++)
                    {
                        index = dataGridViewVars.Rows.Add();
                        var nrow = dataGridViewVars.Rows[index];
                        // Only channel variable rows allow alias editing. CellEndEdit then finds
                        // the variable through the row's Tag.
                        nrow.Cells["cAlias"].ReadOnly = false;
                        ncChanVars.ChannelVars.Add(new NcVariable());
                    }
                }
            }
        }

        /// <summary>
        /// Fills the rows for one channel starting at currentrow and returns the index just past
        /// them. If the channel's count can't be read, currentrow is returned unchanged. A failed
        /// read or a null variable throws, which UpdateVars catches for InvalidOperationException.
        /// </summary>
        private int AddChannelVars(int channelNumber, int currentrow)
        {
            var aCl = (AbstractCommClient)_Server;
            uint nCount = 0;
            if (aCl.GetChannelVarCount(channelNumber, out nCount) != ErrorCodes.NoError)
                return currentrow;

            var i = 0;
            ChannelVariable pV = null;
            // Model entry for this channel, created by UpdateRows with one placeholder per
            // variable. It is filled at the same index as the grid row.
            var ncVars = _NcVariables.ChannelsVars.Find(vars => vars.ChannelNumber == channelNumber);

            var list = new List<ChannelVariable>();

            for (i = 0; i < (long)nCount; i++)
            {
                if (aCl.GetChannelVarAt(channelNumber, i, out pV) != ErrorCodes.NoError)
                {
                    throw new InvalidOperationException("Cannot load channel variables");
                }
                if (pV == null)
                {
                    throw new NullReferenceException("Loaded null variable");
                }
                list.Add(pV);
            }
            // Sorting by name gives the channel's rows a stable order on each refresh, whatever
            // order the controller returns them in.
            list.Sort((v1, v2) => v1.VarName.CompareTo(v2.VarName));
            for (i = 0; i < (long)nCount; i++)
            {
                pV = list[i];
                var row = dataGridViewVars.Rows[currentrow];
                row.Cells["cName"].Value = pV.VarName;
                row.Cells["cAlias"].Value = pV.VarAlias;
                row.Cells["cType"].Value = pV.VarType;
                row.Cells["cValue"].Value = pV.VarStringValue;
                // Built from the read and write flags, so it is "[R][W]", "[R]", "[W]" or empty.
                string attr = "";
                if (pV.CanBeRead)
                    attr += "[R]";
                if (pV.CanBeWrite)
                    attr += "[W]";

                // Short description key for the grid column. CellEnter uses the long key for the
                // panel below.
                string descRes = GetVarDescriptionResString(pV.VarName, true);
                string descr = Singleton<CommonResourceManager>.Instance.GetString(descRes);
                row.Cells["cDescription"].Value = descr;
                row.Cells["cAttribute"].Value = attr;
                // Tag links the row to its variable for alias edits in CellEndEdit.
                row.Tag = pV;
                // Read-only variables get a locked value cell. This is never cleared here, and it
                // holds until UpdateRows recreates the rows.
                if (!pV.CanBeWrite)
                    row.Cells["cValue"].ReadOnly = true;
                currentrow++;

                ncVars.ChannelVars[i].Name = pV.VarName;
                ncVars.ChannelVars[i].Value = pV.VarStringValue;
            }
            return currentrow;
        }

        /// <summary>
        /// Gives the grid three levels: group rows in light blue with no indent, sub-header and
        /// channel rows in light green indented 5 pixels, and variable rows indented 10 pixels in
        /// the name column.
        /// </summary>
        private void dataGridViewVars_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (_GroupsIndexes.Contains(e.RowIndex))
            {
                e.CellStyle.BackColor = Color.LightBlue;
                if (e.ColumnIndex == 0)
                {
                    e.CellStyle.Padding = new Padding(0, 0, 0, 0);
                    return;
                }
            }
            if (_ChannelsIndexes.Contains(e.RowIndex))
            {
                e.CellStyle.BackColor = Color.LightGreen;
                if (e.ColumnIndex == 0)
                {
                    e.CellStyle.Padding = new Padding(5, 0, 0, 0);
                    return;
                }
            }
            else
                if (e.ColumnIndex == 0)
                e.CellStyle.Padding = new Padding(10, 0, 0, 0);
        }

        /// <summary>
        /// Ticks arrive only while the screen is active and roughly every 1000 ms. A tick that
        /// lands while a refresh is still running is dropped, so at most one refresh runs at a
        /// time.
        /// </summary>
        private void timerRefresh_Tick(object sender, EventArgs e)
        {
            if (!_BwUpdate.IsBusy) 
                _BwUpdate.RunWorkerAsync();            
        }

        protected override void SetActive(bool value)
        {
            base.SetActive(value);
            if (value)
            {
                timerRefresh.Start();
            }
            else
            {
                timerRefresh.Stop();
            }
        }


        /// <summary>
        /// Only value-column (index 3) edits on permanent-variable rows go to the controller.
        /// Integer rows 2 to PERM_INT+1 map to index RowIndex-2, and double rows from PERM_INT+3
        /// map to RowIndex-(PERM_INT+3). Example with 2 integer variables: row 5 is double variable
        /// 0. Text that doesn't parse is ignored, and any exception is logged.
        /// </summary>
        private void dataGridViewVars_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if ((e.ColumnIndex != 3) || (e.RowIndex < 0) || (e.RowIndex >= (PcNcConstants.PERM_INT_VARS_COUNT_C + PcNcConstants.PERM_DBL_VARS_COUNT_C + 3)))
                return;

            uint typeValue=0;
            SysVarTypes type= SysVarTypes.Unknown;
            if (e.RowIndex <= PcNcConstants.PERM_INT_VARS_COUNT_C + 1)
            {
                type = SysVarTypes.SINT_64;
                typeValue = (uint)(e.RowIndex - 2);
            }
            else
            {
                type = SysVarTypes.DOUBLE;
                typeValue = (uint)(e.RowIndex - (PcNcConstants.PERM_INT_VARS_COUNT_C + 3));
            }
            var str = "";
            try
            {
                // EditedFormattedValue gives the text as the user typed it.
                str = (string)dataGridViewVars[e.ColumnIndex, e.RowIndex].EditedFormattedValue;

                switch (type)
                {
                    case SysVarTypes.SINT_64:
                        {
                            long value = 0L;
                            if (!long.TryParse(str, out value))
                                return;
                            // The cell is overwritten only when the write fails and a read back
                            // succeeds, so the controller's current value replaces the rejected
                            // text. If both fail, the typed text stays in the cell.
                            if (SysVarUtilites.WriteIntPermVar(_Server, typeValue, ref value) != ErrorCodes.NoError &&
                                SysVarUtilites.ReadIntPermVar(_Server, typeValue, ref value) == ErrorCodes.NoError)
                                dataGridViewVars[e.ColumnIndex, e.RowIndex].Value = value.ToString();
                        } break;
                    case SysVarTypes.DOUBLE: {
                            double value = 0d;
                            if (!double.TryParse(str, out value))
                                return;
                            if (SysVarUtilites.WriteDblPermVar(_Server, typeValue, ref value) != ErrorCodes.NoError &&
                                SysVarUtilites.ReadDblPermVar(_Server, typeValue, ref value) == ErrorCodes.NoError)
                                dataGridViewVars[e.ColumnIndex, e.RowIndex].Value = value.ToString();
                        }break;
                    default:
                        break;
                }

            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return;
            }
        }

        /// <summary>
        /// Sets the function key labels and enables Copy only when exactly one cell is selected
        /// whose value is a non-empty string in the name, value or description column, or in the
        /// alias column while aliases are shown. Type cells hold enum values, not strings, so they
        /// never enable Copy.
        /// </summary>
        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);
            fPanel.Buttons[0].ButtonText = _bAliasVisible? "Скрыть\nпсевдонимы" : "Показать\nпсевдонимы";
            fPanel.Buttons[1].ButtonText = "Загрузить...";
            fPanel.Buttons[2].ButtonText = "Сохранить...";
            fPanel.Buttons[3].ButtonText = "Копировать";

            // Because && binds tighter than ||, the alias test needs visibility, while the other
            // three columns need only a non-empty string. Checking the count first keeps
            // SelectedCells[0] from being read when nothing is selected.
            if ((dataGridViewVars.SelectedCells.Count == 1) &&
                ((dataGridViewVars.SelectedCells[0].ColumnIndex == dataGridViewVars.Columns["cAlias"].Index) && (!string.IsNullOrEmpty(dataGridViewVars.SelectedCells[0].Value as string)) && (_bAliasVisible) ||
                ((dataGridViewVars.SelectedCells[0].ColumnIndex == dataGridViewVars.Columns["cName"].Index) && (!string.IsNullOrEmpty(dataGridViewVars.SelectedCells[0].Value as string))) ||
                ((dataGridViewVars.SelectedCells[0].ColumnIndex == dataGridViewVars.Columns["cValue"].Index) && (!string.IsNullOrEmpty(dataGridViewVars.SelectedCells[0].Value as string))) ||
                ((dataGridViewVars.SelectedCells[0].ColumnIndex == dataGridViewVars.Columns["cDescription"].Index) && (!string.IsNullOrEmpty(dataGridViewVars.SelectedCells[0].Value as string)))))
            {
                fPanel.Buttons[3].ButtonEnabled = true;
            }
            else
            {
                fPanel.Buttons[3].ButtonEnabled = false;
            }

            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Left, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Right, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Up, true);

            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Down, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.PageUp, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.PageDown, true);
            ButtonHelpers.SetStandartSKey(sPanel, StandartSKeys.Enter, true);
        }

        /// <summary>
        /// Column 1 is the alias column. UpdatePanels is called again so the button label switches
        /// between show and hide.
        /// </summary>
        private void ToggleAliasColumn()
        {
            _bAliasVisible = !_bAliasVisible;
            dataGridViewVars.Columns[1].Visible = _bAliasVisible;
            UpdatePanels();
        }
        /// <summary>
        /// Button 0 toggles the alias column, 1 loads an XML file into the model and writes it to
        /// the controller, 2 saves the model as XML or CSV, and 3 copies the selected cell's text
        /// to the clipboard.
        /// </summary>
        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            switch (button.Index)
            {
                case 0:
                    ToggleAliasColumn();
                    break;

                case 1:
                    {

                        var ofd = new OpenFileDialog
                        {
                            Filter = "Файлы переменных ЧПУ (*.var_xml)|*.var_xml"
                        };
                        if (ofd.ShowDialog() == DialogResult.OK)
                        {
                            // The file fills the model as UpdateRows last shaped it. The grid
                            // shows the written values on the next timer refresh, which reads them
                            // back from the controller.
                            PcNcSaveLoad.LoadXml(_NcVariables, ofd.FileName);
                            _NcVariables.WriteVariables(_Server);
                        }
                    }
                    break;
                case 2:
                    {
                        var sfd = new SaveFileDialog();
                        sfd.Filter = "Файлы переменных ЧПУ (*.var_xml)|*.var_xml|CSV (*.csv)|*.csv";
                        if (sfd.ShowDialog() == DialogResult.OK)
                        {
                            // FilterIndex counts from 1, so 2 is the CSV entry of the filter list.
                            if (sfd.FilterIndex == 2)
                            {
                                PcNcSaveCsv.SaveCsv(_NcVariables, sfd.FileName);
                            }
                            else
                            {
                                PcNcSaveLoad.SaveXml(_NcVariables, sfd.FileName, true);
                            }
                        }
                    }
                    break;
                case 3:
                    if (dataGridViewVars != null && dataGridViewVars.SelectedCells.Count == 1 && dataGridViewVars.SelectedCells[0].Value != null)
                        Clipboard.SetText(dataGridViewVars.SelectedCells[0].Value.ToString());
                    break;
            }
        }

        /// <summary>
        /// For standard soft keys, the helper returns a key string, which is sent to the grid after
        /// focusing it so the grid does its own navigation.
        /// </summary>
        public override void OnSPanelButtonClicked(IPCNCButton button)
        {
            string groupName;
            if (ButtonHelpers.OnStandartSButtonClicked(button, out groupName))
            {
                if (groupName != "")
                {
                    dataGridViewVars.Focus();
                    SendKeys.Send(groupName);
                }
            }
        }

        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);

            TerminalUtilities.SetDataGridViewInterfaceSettings(dataGridViewVars, interfaceSettings);

            labelHeader1.ForeColor = interfaceSettings.HeaderForeColor;
            labelHeader1.BackColor = interfaceSettings.HeaderBackColor;
            labelHeader1.Font = interfaceSettings.HeaderFont;

            labelDescription.Font = interfaceSettings.PropertyGridFont;
            labelDescription.BackColor = interfaceSettings.ControlBackColor;
            labelDescription.ForeColor = interfaceSettings.ControlForeColor;

            // Sizes the description panel for the configured number of lines plus 2 pixels per
            // line. Example: 3 lines whose text measures 45 pixels give 45 + 6 = 51.
            panelDescription.Height = TerminalUtilities.GetTextHeightForNumberLines(interfaceSettings.PropertyGridFont, interfaceSettings.PropertyGridDescriptionLines) + 2 * interfaceSettings.PropertyGridDescriptionLines;
        }

        /// <summary>
        /// Shows the long description of the entered row's variable, looked up by the text in
        /// column 0 (the name).
        /// </summary>
        private void dataGridViewVars_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            var varName = dataGridViewVars.Rows[e.RowIndex].Cells[0].Value.ToString();
            var varDescriptionRes = GetVarDescriptionResString(varName, false);
            labelDescription.Text = Singleton<CommonResourceManager>.Instance.GetString(varDescriptionRes);
        }

        private string GetVarDescriptionResString(string varName, bool bShortDescr)
        {
            var varNameRes = varName.Replace("@", "");
            if(varNameRes.Contains("AXPOS") && (!varNameRes.Contains("AXPOSINT")))
            {
                varNameRes = varNameRes.Replace(varNameRes, "AXPOS");
            }
            if (varNameRes.Contains("AXPOS") && varNameRes.Contains("AXPOSINT"))
            {
                varNameRes = varNameRes.Replace(varNameRes, "AXPOSINT");
            }
            if (varNameRes.Contains("AXVEL") && (!varNameRes.Contains("AXVELINT")))
            {
                varNameRes = varNameRes.Replace(varNameRes, "AXVEL");
            }
            if (varNameRes.Contains("AXVEL") && varNameRes.Contains("AXVELINT"))
            {
                varNameRes = varNameRes.Replace(varNameRes, "AXVELINT");
            }
            if (varNameRes.Contains("DRPOS") && (!varNameRes.Contains("DRPOSINT")))
            {
                varNameRes = varNameRes.Replace(varNameRes, "DRPOS");
            }
            if (varNameRes.Contains("DRPOS") && varNameRes.Contains("DRPOSINT"))
            {
                varNameRes = varNameRes.Replace(varNameRes,"DRPOSINT");
            }
            if (varNameRes.Contains("DRVEL") && (!varNameRes.Contains("DRVELINT")))
            {
                varNameRes = varNameRes.Replace(varNameRes, "DRVEL");
            }
            if (varNameRes.Contains("DRVEL") && varNameRes.Contains("DRVELINT"))
            {
                varNameRes = varNameRes.Replace(varNameRes, "DRVELINT");
            }
            if (varNameRes.Contains("DRPROBEPOS") && (!varNameRes.Contains("DRPROBEPOSINT")))
            {
                varNameRes = varNameRes.Replace(varNameRes, "DRPROBEPOS");
            }
            if (varNameRes.Contains("DRPROBEPOS") && varNameRes.Contains("DRPROBEPOSINT"))
            {
                varNameRes = varNameRes.Replace(varNameRes, "DRPROBEPOSINT");
            }
            if (varNameRes.Contains("SPVEL") && (!varNameRes.Contains("SPVELINT")))
            {
                varNameRes = varNameRes.Replace(varNameRes, "SPVEL");
            }
            if (varNameRes.Contains("SPVEL") && varNameRes.Contains("SPVELINT"))
            {
                varNameRes = varNameRes.Replace(varNameRes, "SPVELINT");
            }
            if (varNameRes.Contains("DRSPVEL") && (!varNameRes.Contains("DRSPVELINT")))
            {
                varNameRes = varNameRes.Replace(varNameRes, "DRSPVEL");
            }
            if (varNameRes.Contains("DRSPVEL") && varNameRes.Contains("DRSPVELINT"))
            {
                varNameRes = varNameRes.Replace(varNameRes, "DRSPVELINT");
            }
            if (varNameRes.Contains("DRONSENSORS"))
            {
                varNameRes = varNameRes.Replace(varNameRes, "DRONSENSORS");
            }
            if (varNameRes.Contains("DRCURSENSORS"))
            {
                varNameRes = varNameRes.Replace(varNameRes, "DRCURSENSORS");
            }
            if (varNameRes.Contains("CONSTCUTVEL") && (!varNameRes.Contains("CONSTCUTVELMODE")))
            {
                varNameRes = varNameRes.Replace(varNameRes, "CONSTCUTVEL");
            }
            if (varNameRes.Contains("CONSTCUTVEL") && varNameRes.Contains("CONSTCUTVELMODE"))
            {
                varNameRes = varNameRes.Replace(varNameRes, "CONSTCUTVELMODE");
            }
            if (bShortDescr)
            { 
                return varNameRes + "_SHORT_DESCR";
            }
            return varNameRes;
        }
        /// <summary>
        /// Handles a finished alias edit (column 1). Rows without a ChannelVariable in Tag are
        /// ignored. The new alias is set on the variable object, and each channel header row above
        /// the edited row, found by its text and its channel Tag, receives SetChannelVar with that
        /// variable.
        /// </summary>
        private void dataGridViewVars_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != 1)
                return;

            var name = dataGridViewVars.Rows[e.RowIndex].Cells["cName"].Value.ToString();
            var newalias = dataGridViewVars.Rows[e.RowIndex].Cells["cAlias"].Value.ToString();

            var pV = dataGridViewVars.Rows[e.RowIndex].Tag as ChannelVariable;
            if (pV == null)
                return;
            pV.VarAlias = newalias;

            for (int n = e.RowIndex; n >= 0; n--)
            {
                if (dataGridViewVars.Rows[n].Cells["cName"].Value.ToString().Contains("Канал"))
                {
                    var pChannel = dataGridViewVars.Rows[n].Tag as AbstractChannel;
                    if (pChannel != null)
                    {
                        // обновим псевдоним в канале
                        if (_Server.NcFunctions.SetChannelVar(pChannel.Number, pV) != ErrorCodes.NoError)
                        {
                            PCNCMessageBox.Show("Невозможно установить псевдоним!", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            // The begin and end edit handlers are detached around the restore, so
                            // writing strOldAlias back into the cell runs neither of them.
                            dataGridViewVars.CellBeginEdit -= new DataGridViewCellCancelEventHandler(dataGridViewVars_CellBeginEdit);
                            dataGridViewVars.CellEndEdit -= new DataGridViewCellEventHandler(dataGridViewVars_CellEndEdit);
                            dataGridViewVars.Rows[e.RowIndex].Cells["cAlias"].Value = strOldAlias;
                            dataGridViewVars.CellBeginEdit += new DataGridViewCellCancelEventHandler(dataGridViewVars_CellBeginEdit);
                            dataGridViewVars.CellEndEdit += new DataGridViewCellEventHandler(dataGridViewVars_CellEndEdit);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves the alias before editing starts, for CellEndEdit to restore if the channel rejects
        /// the change.
        /// </summary>
        private void dataGridViewVars_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {

                if (e.ColumnIndex != 1)
                    return;

            strOldAlias = dataGridViewVars.Rows[e.RowIndex].Cells["cAlias"].Value.ToString();
        }


        /// <summary>
        /// Selection decides whether Copy is enabled, so the panel buttons are updated on each
        /// change.
        /// </summary>
        private void dataGridViewVars_SelectionChanged(object sender, EventArgs e)
        {
            UpdatePanels();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The column order fixes the indices used by the handlers: 0 name, 1
        /// alias, 3 value. Every column except value is read-only, and UpdateRows and
        /// AddChannelVars unlock or lock single cells. The refresh timer is set to 1000 ms.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            this.dataGridViewVars = new DataGridView();
            this.cName = new DataGridViewTextBoxColumn();
            this.cAlias = new DataGridViewTextBoxColumn();
            this.cType = new DataGridViewTextBoxColumn();
            this.cValue = new DataGridViewTextBoxColumn();
            this.cAttribute = new DataGridViewTextBoxColumn();
            this.cDescription = new DataGridViewTextBoxColumn();
            this.timerRefresh = new Timer(this.components);
            this.labelHeader1 = new Label();
            this.panelDescription = new Panel();
            this.labelDescription = new Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewVars)).BeginInit();
            this.panelDescription.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridViewVars
            // 
            this.dataGridViewVars.AllowUserToAddRows = false;
            this.dataGridViewVars.AllowUserToDeleteRows = false;
            this.dataGridViewVars.AllowUserToResizeColumns = false;
            this.dataGridViewVars.AllowUserToResizeRows = false;
            this.dataGridViewVars.ColumnHeadersBorderStyle = DataGridViewHeaderBorderStyle.Single;
            this.dataGridViewVars.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewVars.Columns.AddRange(new DataGridViewColumn[] {
            this.cName,
            this.cAlias,
            this.cType,
            this.cValue,
            this.cAttribute,
            this.cDescription});
            this.dataGridViewVars.Dock = DockStyle.Fill;
            this.dataGridViewVars.EnableHeadersVisualStyles = false;
            this.dataGridViewVars.Location = new Point(0, 32);
            this.dataGridViewVars.MultiSelect = false;
            this.dataGridViewVars.Name = "dataGridViewVars";
            this.dataGridViewVars.RowHeadersVisible = false;
            this.dataGridViewVars.Size = new Size(597, 341);
            this.dataGridViewVars.TabIndex = 2;
            this.dataGridViewVars.CellBeginEdit += new DataGridViewCellCancelEventHandler(this.dataGridViewVars_CellBeginEdit);
            this.dataGridViewVars.CellEndEdit += new DataGridViewCellEventHandler(this.dataGridViewVars_CellEndEdit);
            this.dataGridViewVars.CellEnter += new DataGridViewCellEventHandler(this.dataGridViewVars_CellEnter);
            this.dataGridViewVars.CellFormatting += new DataGridViewCellFormattingEventHandler(this.dataGridViewVars_CellFormatting);
            this.dataGridViewVars.CellValueChanged += new DataGridViewCellEventHandler(this.dataGridViewVars_CellValueChanged);
            this.dataGridViewVars.SelectionChanged += new EventHandler(this.dataGridViewVars_SelectionChanged);
            // 
            // cName
            // 
            this.cName.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.cName.HeaderText = "Имя";
            this.cName.Name = "cName";
            this.cName.ReadOnly = true;
            this.cName.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.cName.Width = 34;
            // 
            // cAlias
            // 
            this.cAlias.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.cAlias.HeaderText = "Псевдоним";
            this.cAlias.Name = "cAlias";
            this.cAlias.ReadOnly = true;
            this.cAlias.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.cAlias.Width = 70;
            // 
            // cType
            // 
            this.cType.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.cType.HeaderText = "Тип";
            this.cType.Name = "cType";
            this.cType.ReadOnly = true;
            this.cType.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.cType.Width = 31;
            // 
            // cValue
            // 
            this.cValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleRight;
            this.cValue.DefaultCellStyle = dataGridViewCellStyle1;
            this.cValue.HeaderText = "Значение";
            this.cValue.Name = "cValue";
            this.cValue.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.cValue.Width = 60;
            // 
            // cAttribute
            // 
            this.cAttribute.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.cAttribute.HeaderText = "Атрибут";
            this.cAttribute.Name = "cAttribute";
            this.cAttribute.ReadOnly = true;
            this.cAttribute.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.cAttribute.Width = 52;
            // 
            // cDescription
            // 
            this.cDescription.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.cDescription.HeaderText = "Описание";
            this.cDescription.Name = "cDescription";
            this.cDescription.ReadOnly = true;
            this.cDescription.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // timerRefresh
            // 
            this.timerRefresh.Interval = 1000;
            this.timerRefresh.Tick += new EventHandler(this.timerRefresh_Tick);
            // 
            // labelHeader1
            // 
            this.labelHeader1.Dock = DockStyle.Top;
            this.labelHeader1.Location = new Point(0, 0);
            this.labelHeader1.Name = "labelHeader1";
            this.labelHeader1.Size = new Size(597, 32);
            this.labelHeader1.TabIndex = 3;
            this.labelHeader1.Text = "Переменные станка";
            this.labelHeader1.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // panelDescription
            // 
            this.panelDescription.Controls.Add(this.labelDescription);
            this.panelDescription.Dock = DockStyle.Bottom;
            this.panelDescription.Location = new Point(0, 373);
            this.panelDescription.Name = "panelDescription";
            this.panelDescription.Padding = new Padding(0, 1, 0, 1);
            this.panelDescription.Size = new Size(597, 41);
            this.panelDescription.TabIndex = 4;
            // 
            // labelDescription
            // 
            this.labelDescription.BorderStyle = BorderStyle.FixedSingle;
            this.labelDescription.Dock = DockStyle.Fill;
            this.labelDescription.Location = new Point(0, 1);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new Size(597, 39);
            this.labelDescription.TabIndex = 0;
            // 
            // VariablesScreen
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.dataGridViewVars);
            this.Controls.Add(this.panelDescription);
            this.Controls.Add(this.labelHeader1);
            this.Name = "VariablesScreen";
            this.Size = new Size(597, 414);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewVars)).EndInit();
            this.panelDescription.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
