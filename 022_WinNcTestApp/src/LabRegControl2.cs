/*
 * Implements a WinForms control that shows drive regulators in a grid. There is one column per
 * regulator, with read-only rows for drive info and a computed gain, a combo row for the regulator
 * type, and one editable row per polled parameter index. The constructor registers the parameter
 * indexes in UpdateRegData before building the grid from them, so that order must hold. A 500 ms
 * form timer calls UpdateData. When the control is active and the server connected, that pulls
 * fresh values through UpdateRegData into the shared RegulatorCollection, then rewrites the cells
 * whose text differs. User edits reach the CellValueChanged handler, which writes to the
 * regulator, reverts the cell on rejection and pushes the previous state onto an undo list that
 * the undo button pops.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Columns carry the regulator index in their Tag and cells carry a RegControlTag; every
    /// refresh and edit path reads these tags to learn what a cell shows.
    /// </summary>
    public class LabRegControl2 : AbstractBaseControlLab
    {
        #region "Types"
        /// <summary>
        /// Signature used to post ReSetActiveCell through BeginInvoke with the target cell as its
        /// single argument.
        /// </summary>
        public delegate void DlgCell(DataGridViewCell cell);

        /// <summary>
        /// Kind of a grid cell, stored in the cell's Tag; InternalUpdateData and the
        /// CellValueChanged handler branch on it. Drive and Description cells are only refreshed,
        /// while RegulatorType and Parameter cells can also be edited.
        /// </summary>
        public enum RegControlTag
        {
           Description = 0,
           Drive = 1,
           RegulatorType = 2,
           Parameter = 3
        }




        /// <summary>
        /// One undo entry: a regulator index plus either a type or a parameter index and value; rct
        /// tells which set of fields is meaningful, and the other keeps its default.
        /// </summary>
        public class UndoRedoData
        {
            public int reg_index;

            public RegControlTag rct = RegControlTag.Parameter;

            public DriveRegulatorTypes reg_type;

            public int param_index;
            public int param_value;

            /// <summary>
            /// Entry for a regulator type change; rct is set to RegulatorType, overriding the field
            /// default.
            /// </summary>
            public UndoRedoData(int r_index, DriveRegulatorTypes r_type)
            {
                rct = RegControlTag.RegulatorType;
                reg_index = r_index;
                reg_type = r_type;
            }

            /// <summary>
            /// Entry for a parameter change, holding the parameter index and the value to restore.
            /// </summary>
            public UndoRedoData(int r_index, int p_index, int p_value)
            {
                rct = RegControlTag.Parameter;
                reg_index = r_index;
                param_index = p_index;
                param_value = p_value;
            }
        }


        /// <summary>
        /// Groups the parameter indexes to poll into AllDrivesParamHolder objects and drives their
        /// refresh against the regulators.
        /// </summary>
        public class UpdateRegData
        {
            /// <summary>
            /// Holders in insertion order; GetParamsList reads them in this order, so it also sets
            /// the order of parameter rows in the grid.
            /// </summary>
            protected List<AllDrivesParamHolder> _adph_list;

            public UpdateRegData()
            {
                _adph_list = new List<AllDrivesParamHolder>();
            }

            /// <summary>
            /// Puts the index into the first holder that still has space, and opens a new holder
            /// only when all are full. An exception while adding is turned into
            /// ErrorCodes.GenericError.
            /// </summary>
            public ErrorCodes AddParamIndex(int index)
            {
                if (_adph_list == null) return ErrorCodes.Error_unsuitable_state;

                AllDrivesParamHolder adph = null;
                try
                {
                    if (_adph_list.Count <= 0)
                    {
                        adph = new AllDrivesParamHolder();
                        adph.AddParam(index);
                        _adph_list.Add(adph);
                        return ErrorCodes.NoError;
                    }

                    // Example: if the first holder is full and the second has room, the index goes
                    // into the second. This method makes no check for an index that was already
                    // added.
                    foreach (AllDrivesParamHolder a in _adph_list)
                    {
                        if (a.HasSpace())
                        {
                            a.AddParam(index);
                            return ErrorCodes.NoError;
                        }
                    }

                    adph = new AllDrivesParamHolder();
                    adph.AddParam(index);
                    _adph_list.Add(adph);
                    return ErrorCodes.NoError;
                }
                catch
                {
                    return ErrorCodes.GenericError;
                }
            }

            /// <summary>
            /// Flattens all holders into one list, holder by holder and in the order each holder
            /// reports its indexes. Returns null when there are no holders or on an exception, and
            /// an empty list when every holder is null, empty or filtered out.
            /// </summary>
            public List<int> GetParamsList()
            {
                try
                {
                    if (_adph_list == null || _adph_list.Count <= 0) return null;
                    int[] indexes = null;
                    List<int> list = new List<int>();
                    AllDrivesParamHolder adph = null;
                    for(int i = 0; i < _adph_list.Count; i++)
                    {
                        adph = _adph_list[i];
                        if (adph == null) continue;
                        indexes = adph.ParamIndexes;
                        if (indexes == null || indexes.Length <= 0) continue;
                        for (int j = 0; j < indexes.Length; j++)
                        {
                            // Only indexes from 0 to 63 pass; e.g. 47 is kept, while 64 or -1 is
                            // dropped.
                            if (indexes[j] < 0 || indexes[j] >= 64) continue;
                            list.Add(indexes[j]);
                        }
                    }

                    return list;
                }
                catch
                {
                    return null;
                }
            }

            /// <summary>
            /// Asks each holder to fetch its parameters into regulators. A holder that throws is
            /// skipped so the rest still update, and NoError is returned even then; only missing
            /// inputs or an empty holder list give Error_unsuitable_state.
            /// </summary>
            public ErrorCodes UpdateData(INcFunctions iNcFunctions, RegulatorCollection regulators)
            {
                if (_adph_list == null || _adph_list.Count <= 0 || iNcFunctions == null || regulators == null) return ErrorCodes.Error_unsuitable_state;

                foreach (AllDrivesParamHolder adph in _adph_list)
                {
                    try
                    {
                        adph.UpdateData(iNcFunctions, regulators);
                    }
                    catch { }
                }
                return ErrorCodes.NoError;
            }
        }
        #endregion

        #region "Vars"
        /// <summary>
        /// Regulators shown in the grid; column i shows Regulators[i]. Created without NC functions
        /// in InitControlGui and initialised again with the server's in InitControl.
        /// </summary>
        protected RegulatorCollection _regulators;

        /// <summary>
        /// Undo stack: each entry holds the state before an edit, and the last element is the
        /// newest.
        /// </summary>
        protected List<UndoRedoData> _undo_list;

        /// <summary>
        /// Shared style for the read-only Drive and Description rows: the row template style with
        /// the row-header background, so they look unlike editable cells.
        /// </summary>
        protected DataGridViewCellStyle _read_only_cs;

        /// <summary>
        /// Form timer, enabled in InitializeComponent at 500 ms; each tick calls UpdateData.
        /// </summary>
        protected System.Windows.Forms.Timer _timer_GUI;

        /// <summary>
        /// Parameter indexes to poll; its list also decides which parameter rows exist.
        /// </summary>
        protected UpdateRegData _updateRegData;
        #endregion

        #region Visual studio
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridView dataGridView_reg;
        private System.Windows.Forms.Button button_undo;
        private System.Windows.Forms.Button button_clear_undo_redo;
        private System.Windows.Forms.Button button_load;
        private System.Windows.Forms.Button button_save;
        #endregion

        /// <summary>
        /// Order matters: InitializeComponent must create the grid before InitControlGui fills it,
        /// and AddParams must run before InitControlGui, which builds one row per index returned by
        /// GetParamsList.
        /// </summary>
        public LabRegControl2():base()
		{
            InitializeComponent();
            _undo_list = new List<UndoRedoData>();

            _updateRegData = new UpdateRegData();
            AddParams();

            InitControlGui();
            ReallocateControls();

            UpdateUndoRedoButtons();
        }

        /// <summary>
        /// Same collection the grid edits and the load and save buttons read from or write into.
        /// </summary>
        public RegulatorCollection Regulators
        {
            get { return _regulators; }
        }

        /// <summary>
        /// Registers the parameter indexes in the order their rows appear under the type row: index
        /// 0 becomes the first parameter row and 57 the last.
        /// </summary>
        protected void AddParams()
        {
            _updateRegData.AddParamIndex(0);
            _updateRegData.AddParamIndex(2);
            _updateRegData.AddParamIndex(5);
            _updateRegData.AddParamIndex(4);

            _updateRegData.AddParamIndex(6);
            _updateRegData.AddParamIndex(1);
            _updateRegData.AddParamIndex(3);

            _updateRegData.AddParamIndex(47);
            _updateRegData.AddParamIndex(48);
            _updateRegData.AddParamIndex(49);
            _updateRegData.AddParamIndex(50);

            _updateRegData.AddParamIndex(55);
            _updateRegData.AddParamIndex(56);
            _updateRegData.AddParamIndex(57);  
        }

        #region Base Overrides
        /// <summary>
        /// Lays out the grid above two button rows. The undo button fills the first row, and the
        /// clear, load and save buttons sit side by side in the second, taking the remaining
        /// height. Example with height 243: button_h is 20, so the grid is 243 - 40 = 203 high,
        /// undo sits at top 203 and the bottom row at 223 with height 20.
        /// </summary>
        protected override void ReallocateControls()
        {
            int control_width = this.ClientSize.Width;
            int control_height = this.ClientSize.Height;

            int button_h = 20;
            // Very short controls shrink the rows; e.g. height 40 gives button_h 10.
            if (control_height < 3 * button_h) button_h = control_height / 4;

            int button_w = 80;
            if (control_width < 3 * button_w) button_w = control_height / 4;

            int cur_top = 0;
            int cur_left = 0;

            int num_rows_in_down_panel = 2;

            try
            {
                dataGridView_reg.SetBounds(0, 0, control_width, control_height - button_h * num_rows_in_down_panel, 
                    BoundsSpecified.All);

                cur_top = control_height - button_h * num_rows_in_down_panel;

                button_undo.SetBounds(cur_left, cur_top, control_width, button_h, BoundsSpecified.All);
                cur_top += button_h;

                button_clear_undo_redo.SetBounds(cur_left, cur_top,
                    button_w, control_height - cur_top,
                    BoundsSpecified.All);
                cur_left += button_w;

                button_load.SetBounds(cur_left, cur_top,
                    button_w, control_height - cur_top,
                    BoundsSpecified.All);
                cur_left += button_w;

                button_save.SetBounds(cur_left, cur_top,
                    button_w, control_height - cur_top,
                    BoundsSpecified.All);
            }
            catch { }
            this.Invalidate();
        }


        /// <summary>
        /// Refresh entry point for any thread. Off the UI thread the work is posted with
        /// BeginInvoke and runs later without the caller waiting; on the UI thread it runs
        /// directly.
        /// </summary>
        public void UpdateData()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    DlgVoid dlg = new DlgVoid(InternalUpdateData);
                    this.BeginInvoke(dlg, null);
                }
                else InternalUpdateData();
            }
            catch { }
        }

        /// <summary>
        /// Works in two phases. When the control is active, parameter values are fetched from the
        /// NC into _regulators; then every grid cell is compared with the cached regulator state
        /// and rewritten only when its text differs. When active but not connected, or any needed
        /// object is null, it returns before the visual phase; when inactive, only the visual phase
        /// runs, on cached values.
        /// </summary>
        protected void InternalUpdateData()
        {
            try
            {
                //
                // Data provider:
                //
                if (this._IsActive)
                {
                    if (this._Server == null || this._Server.ConnectState != ConnectStates.Connected
                    || this._Server.NcFunctions == null || this._updateRegData == null || this._regulators == null) return;

                    _updateRegData.UpdateData(this._Server.NcFunctions, _regulators);
                }

                //
                // Visual
                int drive_index = 0;
                Regulator reg = null;
                string _cur_text = "";
                string _new_text = "";
                DataGridViewCell cell = null;
                RegControlTag reg_control_tag = RegControlTag.Parameter;

                int new_value_int = 0;
                int cur_value_int = 0;
                int value_index = 0;

                // Each column is refreshed in its own try, so an error in one column does not stop
                // the others.
                foreach (DataGridViewColumn col in dataGridView_reg.Columns)
                {
                    try
                    {
                        drive_index = (int)col.Tag;
                        reg = _regulators.Regulators[drive_index];
                        _cur_text = col.HeaderText;
                        _new_text = this.GetHeaderText(drive_index);
                        if (_cur_text != _new_text) col.HeaderText = _new_text;


                        foreach (DataGridViewRow row in dataGridView_reg.Rows)
                        {
                            cell = dataGridView_reg[col.Index, row.Index];
                            // A cell being edited is left alone so the timer does not overwrite
                            // what the user is typing.
                            if (cell.IsInEditMode) continue;
                            _cur_text = (string)cell.Value;
                            // Every cell built by InitControlGui and AddRow carries a
                            // RegControlTag, which selects the branch below.
                            reg_control_tag = (RegControlTag)cell.Tag;

                           
                            if (reg_control_tag == RegControlTag.Description)
                            {
                                _new_text = GetRegDescription(drive_index);
                                if (_cur_text == _new_text) continue;
                                cell.Value = _new_text;
                                continue;
                            }

                            if (reg_control_tag == RegControlTag.Drive)
                            {
                                _new_text = GetDriveText(drive_index);
                                if (_cur_text == _new_text) continue;
                                cell.Value = _new_text;
                                continue;
                            }

                            if (reg_control_tag == RegControlTag.RegulatorType)
                            {
                                _new_text = EnumUtilities.GetDescription(reg.Type);
                                if (_cur_text == _new_text) continue;
                                cell.Value = _new_text;
                                continue;
                            }

                            if (reg_control_tag != RegControlTag.Parameter) continue;

                            // The shown text is parsed and compared with the regulator's value.
                            // Text that is not a number, or a parameter the regulator cannot
                            // return, leaves the cell as it is. Example: the cell shows "10" and
                            // the regulator now holds 12, so the cell becomes "12".
                            if(!Int32.TryParse(_cur_text, out new_value_int)) continue;
                            // Parameter rows store the index as a boxed UInt32 (see AddRow), so it
                            // is unboxed as uint before the cast to int.
                            value_index = (int)(uint)row.Tag;
                            if (!reg.GetParamValue(value_index, ref cur_value_int)) continue;
                            if (new_value_int == cur_value_int) continue;
                            // Writing Value raises CellValueChanged again; that handler finds the
                            // cell equal to the regulator value and returns without adding an undo
                            // entry.
                            cell.Value = cur_value_int.ToString();
                        }
                    }
                    catch { }
                }
            }
            catch { }
        }

        /// <summary>
        /// Runs the base initialisation first and stops with its error code if that fails. It then
        /// subscribes to connect-state changes and initialises the regulators again with the
        /// server's NC functions, replacing the null used while the grid was built.
        /// </summary>
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            ErrorCodes ec = ErrorCodes.NoError;
            ec = base.InitControl(server, activate);
            if (ec != ErrorCodes.NoError) return ec;

            if (this._Server != null)
                this._Server.ChangeConnectState += new OnChangeConnectState(_Server_ChangeConnectState);

            _regulators.Init(_Server.NcFunctions);

            return ErrorCodes.NoError;
        }

        void _Server_ChangeConnectState(object sender, ChangeConnectStateArgs args)
        {
            ConnectStates state = args.state;
        }

        /// <summary>
        /// Stops the timer first so no tick reaches the regulators after Destroy, then removes the
        /// subscription made in InitControl. A new delegate for the same method and target equals
        /// the one added, so the removal matches.
        /// </summary>
        public override void DestroyControl()
        {
            if (this._timer_GUI != null) this._timer_GUI.Enabled = false;
            this._regulators.Destroy();

            if (this._Server != null) this._Server.ChangeConnectState -= new OnChangeConnectState(_Server_ChangeConnectState);
          
            base.DestroyControl();
        }

        /// <summary>
        /// Stops the GUI timer so no further refreshes are scheduled.
        /// </summary>
        protected override void InternalDestroyControl()
        {
            if (this._timer_GUI != null) this._timer_GUI.Enabled = false;
        }
        #endregion

        #region Events handlers
        /// <summary>
        /// Forms timer ticks run on the UI thread, so UpdateData takes its direct path here.
        /// </summary>
        private void _timer_GUI_Tick(object sender, EventArgs e)
        {
            this.UpdateData();
        }
        #endregion Events handlers

        #region "service"
        /// <summary>
        /// Appends one parameter row for index rpi, with one cell per regulator, each tagged
        /// Parameter. A cell whose value the regulator cannot return stays empty, and the refresh
        /// skips it too, since empty text does not parse.
        /// </summary>
        protected void AddRow(RegParamIndexes rpi)
        {
            int index = 0;
            DataGridViewRow row = new DataGridViewRow();
            DataGridViewTextBoxCell cell;

            int reg_count = this._regulators.Regulators.Count;
            int reg_value = 0;


            for (index = 0; index < reg_count; index++)
            {
                Regulator reg = this._regulators.Regulators[index];
                cell = new DataGridViewTextBoxCell();
                cell.Tag = RegControlTag.Parameter;
                if (reg.GetParamValue((int)rpi, ref reg_value)) cell.Value = reg_value.ToString();
                row.Cells.Add(cell);
            }

            // The index is stored as UInt32 in the row Tag, so readers must unbox it as uint, as
            // InternalUpdateData does.
            row.Tag = (UInt32)rpi;
            string a = EvvaVo.EnumUtilities.GetDescription(rpi);
            // Without a description the header is the 1-based index; e.g. 47 shows as "48".
            if (String.IsNullOrEmpty(a)) a = ((int)(rpi + 1)).ToString();
            row.HeaderCell.Value = a;

            this.dataGridView_reg.Rows.Add(row);
        }

        /// <summary>
        /// Builds the Drive row text from the machine parameters for drive reg_index: the handler
        /// name, then suffixes for inversion, a non-zero master drive number and a disabled drive.
        /// Returns an empty string when any part of that data is missing, when the index is past
        /// the drive list, or on an exception.
        /// </summary>
        protected string GetDriveText(int reg_index)
        {
            string _ret = "";
            try
            {
                if (_Server == null || _Server.MachParams == null ||
                    _Server.MachParams.DataHolder == null ||
                    _Server.MachParams.DataHolder.Drives == null
                    || _Server.MachParams.DataHolder.Drives.Count <= reg_index) return _ret;


                DriveMachParamHolder dmph = _Server.MachParams.DataHolder.Drives[reg_index];
                _ret += EnumUtilities.GetDevHandlerString((byte)dmph.DrvType);
                if (dmph.Inversion) _ret += " И"; // Инверсия 
                if (dmph.MasterDrvNum != 0) _ret += " B" + dmph.MasterDrvNum; // Ведущий привод
                if (!dmph.Enabled) _ret += ", откл."; // Не активен
            }
            catch { }

            return _ret;
        }

        /// <summary>
        /// Column header: the 1-based regulator number, plus the name and channel of the first axis
        /// bound to this drive. Example: index 0 with an axis named X on channel 2 gives "1 (X,
        /// Кан.2)", while an axis with an empty name leaves just "1".
        /// </summary>
        protected string GetHeaderText(int reg_index)
        {
            string _ret = (reg_index + 1).ToString();

            try
            {
                if (_Server != null && _Server.AxesList != null && _Server.AxesList.GetCount() > 0)
                {
                    foreach (AbstractAxis aa in _Server.AxesList)
                        if (aa.DriveIndex == reg_index)
                        {
                            if (String.IsNullOrEmpty(aa.Name)) break;
                            _ret += " (";
                            _ret += aa.Name;
                            if (aa.Channel != null)
                            {
                                _ret += ", Кан.";
                                _ret += aa.Channel.Number.ToString();
                            }
                            _ret += ")";
                            break;
                        }
                }
            }
            catch { }

            return _ret;
        }

        /// <summary>
        /// Rebuilds the grid from scratch. It creates one column per regulator with its index in
        /// the Tag, then the Drive and Description rows, the Type combo row, and one row per polled
        /// parameter index. The grid is hidden during the rebuild and shown again in finally, even
        /// when a failure returns GenericError.
        /// </summary>
        protected ErrorCodes InitControlGui()
        {
            ErrorCodes ec = ErrorCodes.NoError;
            try
            {
                dataGridView_reg.Visible = false;
                dataGridView_reg.Rows.Clear();

                // Copying the row template style keeps its font and alignment; only the background
                // is changed.
                _read_only_cs = new DataGridViewCellStyle(dataGridView_reg.RowTemplate.DefaultCellStyle);
                _read_only_cs.BackColor = this.dataGridView_reg.RowHeadersDefaultCellStyle.BackColor;
                

                try
                {
                    _regulators = new RegulatorCollection();
                    // No NC functions yet; InitControl later initialises the collection with the
                    // server's.
                    _regulators.Init(null);

                    int reg_count = this._regulators.Regulators.Count;
                    int i = 0;
                    // Tag -1 marks the three non-parameter rows; their cells are dispatched on the
                    // cell tag instead.
                    int j = -1;

                    Regulator reg = null;
                    DataGridViewRow row = null;

                    DataGridViewComboBoxCell cell_combo = null;
                    DataGridViewCell cell = null;

                    string temp_string = "";

                    this.dataGridView_reg.Rows.Clear();
                    this.dataGridView_reg.ColumnCount = reg_count;

                    for (i = 0; i < reg_count; i++)
                    {
                        this.dataGridView_reg.Columns[i].HeaderText = this.GetHeaderText(i);
                        this.dataGridView_reg.Columns[i].Tag = i;
                    }


                    row = new DataGridViewRow();
                    row.Tag = j;
                    row.HeaderCell.Value = "Привод";
                    for (i = 0; i < reg_count; i++)
                    {
                        cell = new DataGridViewTextBoxCell();
                        cell.Style = _read_only_cs;
                        row.Cells.Add(cell);
                        cell.Value = this.GetDriveText(i);
                        cell.Tag = RegControlTag.Drive;
                    }
                    this.dataGridView_reg.Rows.Add(row);
                    row.ReadOnly = true;



                    row = new DataGridViewRow();
                    row.Tag = j;
                    row.HeaderCell.Value = "Описание";
                    for (i = 0; i < reg_count; i++)
                    {
                        cell = new DataGridViewTextBoxCell();
                        cell.Style = _read_only_cs;
                        row.Cells.Add(cell);
                        cell.Value = this.GetRegDescription(i);
                        cell.Tag = RegControlTag.Description;
                    }
                    this.dataGridView_reg.Rows.Add(row);
                    row.ReadOnly = true;

                    row = new DataGridViewRow();
                    row.Tag = j;
                    row.HeaderCell.Value = "Тип";
                    for (i = 0; i < reg_count; i++)
                    {
                        reg = this._regulators.Regulators[i];


                        cell_combo = new DataGridViewComboBoxCell();
                        row.Cells.Add(cell_combo);

                        // Every combo lists the descriptions of all DriveRegulatorTypes values.
                        // The cell value must be one of these strings, which is why the edit
                        // handler maps text back to an enum value with FindValueForDescription.
                        foreach (object drt in Enum.GetValues(typeof(DriveRegulatorTypes)))
                        {
                            temp_string = EnumUtilities.GetDescription((DriveRegulatorTypes)drt);
                            cell_combo.Items.Add(temp_string);
                        }

                        cell_combo.Value = EnumUtilities.GetDescription(reg.Type);
                        cell_combo.Tag = RegControlTag.RegulatorType;
                    }
                    this.dataGridView_reg.Rows.Add(row);

                    if (_updateRegData != null)
                    {
                        List<int> list = _updateRegData.GetParamsList();
                        if (list != null && list.Count > 0)
                        {
                            // Parameter rows follow the order of GetParamsList; a null or empty
                            // list leaves only the three fixed rows.
                            for (i = 0; i < list.Count; i++) AddRow((RegParamIndexes)list[i]);
                        }
                    }
                }
                catch
                {
                    return ErrorCodes.GenericError;
                }
            }
            finally
            {
                dataGridView_reg.Visible = true;
            }
            return ec;
        }

        /// <summary>
        /// Reverse lookup from a description string to a DriveRegulatorTypes value, scanning every
        /// value of the enum. Returns false for null or empty text, or when no description matches,
        /// leaving drt unchanged; if two values share a description, the first one found wins.
        /// </summary>
        public bool FindValueForDescription(string descr, ref DriveRegulatorTypes drt)
        {
            try
            {
                if (String.IsNullOrEmpty(descr)) return false;
                string ext_desc;
                foreach (Enum e in Enum.GetValues(drt.GetType()))
                {
                    ext_desc = EnumUtilities.GetDescription(e);
                    if (descr == ext_desc)
                    {
                        drt = (DriveRegulatorTypes)e;
                        return true;
                    }
                }
            }
            catch { }
            return false;
        }

        #endregion

        /// <summary>
        /// Handles an edit once the grid commits it. Type cells map the chosen text to an enum
        /// value, and parameter cells parse an integer. Either value is written to the regulator;
        /// on failure the cell is reverted to the regulator's value, and on success the previous
        /// state is pushed to the undo list. Drive and Description cells match no case and are
        /// ignored.
        /// </summary>
        private void dataGridView_reg_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            string value_s = "";
            int value_i = 0;
            int cur_value_int = 0;

            int ax_index = 0;
            Regulator reg = null;
            RegParamIndexes rpi = default(RegParamIndexes);

            UndoRedoData urd_old = null;
            UndoRedoData urd_new = null;

            try
            {
                // Header cells report negative indexes and are ignored.
                if(e.ColumnIndex < 0 || e.RowIndex < 0) return;

                DataGridViewCell cell = dataGridView_reg[e.ColumnIndex, e.RowIndex];
                ax_index = (int)dataGridView_reg.Columns[e.ColumnIndex].Tag;
                reg = _regulators.Regulators[ax_index];
                if (reg == null) return;

                RegControlTag reg_control_tag = (RegControlTag)cell.Tag;


                switch (reg_control_tag)
                {

                    case RegControlTag.RegulatorType:
                        // Value
                        value_s = (string)cell.EditedFormattedValue;
                        DriveRegulatorTypes drt = 0;
                        // Text that matches no description is replaced by the regulator's current
                        // type.
                        if (!FindValueForDescription(value_s, ref drt))
                        {
                            cell.Value = EnumUtilities.GetDescription(reg.Type);
                            return;
                        }

                        // No change means no undo entry; this is also how the event raised by a
                        // revert below, or by the refresh, ends.
                        if (reg.Type == drt) return;
                        try
                        {
                            urd_old = new UndoRedoData(ax_index, reg.Type);
                            urd_new = new UndoRedoData(ax_index, drt);

                            // The type is read back after setting it. If the regulator kept
                            // another type, the cell shows that type and no undo entry is made.
                            reg.Type = drt;
                            if (reg.Type != drt)
                            {
                                cell.Value = EnumUtilities.GetDescription(reg.Type);
                                SetActiveCell(cell);
                                return;
                            }

                            AddUndoData(urd_old, urd_new);
                            SetActiveCell(cell);
                        }
                        catch { }
                        break;

                    // Параметры регулятора
                    case RegControlTag.Parameter:
                        // Индекс параметра
                        rpi = (RegParamIndexes)this.dataGridView_reg.Rows[e.RowIndex].Tag;

                        // Текущее значение параметра
                        if (!reg.GetParamValue((int)rpi, ref cur_value_int)) return;

                        // Value
                        value_s = (string)cell.EditedFormattedValue;
                        // Non-numeric input, e.g. "abc", is replaced by the current value.
                        if (!Int32.TryParse(value_s, out value_i))
                        {
                            cell.Value = cur_value_int.ToString();
                            return;
                        }

                        // Если значение не изменилось - валим
                        if (value_i == cur_value_int) return;

                        // When the regulator refuses the value, the cell shows the old value again
                        // and nothing is recorded.
                        if (!reg.SetParamValue((int)rpi, value_i))
                        {
                            cell.Value = cur_value_int.ToString();
                            return;
                        }

                        // Undo
                        try
                        {
                            urd_old = new UndoRedoData(ax_index, (int)rpi, cur_value_int);
                            urd_new = new UndoRedoData(ax_index, (int)rpi, value_i);
                            this.AddUndoData(urd_old, urd_new);
                        }
                        catch { }

                        // Keeps the edited cell current after the commit.
                        SetActiveCell(cell);
                        break;
                }
            }
            catch { }
        }

        /// <summary>
        /// Posts the current-cell change instead of making it at once, so it runs after the grid
        /// has finished its cell event; DataGridView does not allow changing CurrentCell from
        /// inside such handlers.
        /// </summary>
        protected void SetActiveCell(DataGridViewCell cell)
        {
            if (cell == null) return;
            try
            {
                DlgCell dlg = new DlgCell(ReSetActiveCell);
                this.BeginInvoke(dlg, new object[] { cell });
            }
            catch { }
        }

        /// <summary>
        /// Runs on the UI thread through the posted delegate; any error from setting CurrentCell is
        /// swallowed.
        /// </summary>
        protected void ReSetActiveCell(DataGridViewCell cell)
        {
            if (cell == null) return;
            try
            {
                this.dataGridView_reg.CurrentCell = cell;
            }
            catch { }
        }

        /// <summary>
        /// Text for the Description row, computed from parameters 0 and 2. For the position-type
        /// regulators, a zero parameter 0 gives "Отключен"; otherwise K is p0 / 100 when p2 is
        /// zero, or p0 * p2 / 10000. Example: 250 and 0 give "K = 2.5", and 250 and 40 give "K =
        /// 1". RefZeroVel uses p0 / 1000000, so 1500000 gives "K = 1.5". Other types give "---",
        /// and a missing parameter or an exception gives an empty string.
        /// </summary>
        protected string GetRegDescription(int reg_index)
        {
            try
            {
                Regulator reg = _regulators.Regulators[reg_index];

                int reg_1 = 0, reg_2 = 0;
                double ret_val = 0.0;
                if (!reg.GetParamValue(0, ref reg_1)) return "";
                if (!reg.GetParamValue(2, ref reg_2)) return "";

                switch(reg.Type)
                {
                    case DriveRegulatorTypes.PosVelSimple:
                    case DriveRegulatorTypes.PosVelPid:
                    case DriveRegulatorTypes.PosSimple:
                    case DriveRegulatorTypes.PosPid:
                    case DriveRegulatorTypes.OuterPosVelSimple:
                    case DriveRegulatorTypes.PosVelAdv:
                        if (reg_1 == 0) return "Отключен";
                        if (reg_2 == 0) ret_val = ((double)reg_1) / 100.0;
                        else ret_val = (((double)reg_1) * ((double)reg_2)) / 10000.0;
                        break;

                    case DriveRegulatorTypes.RefZeroVel:
                        ret_val = ((double)reg_1) / 1000000.0;
                        break;
                    default:
                        return "---";
                }

                // G formatting uses the current culture's decimal separator.
                return "K = " + ret_val.ToString("G");
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// Label for an undo entry, as shown on the undo button: the 1-based regulator number, then
        /// either the type description, or the parameter name (or its 1-based number) with the
        /// value to restore.
        /// </summary>
        protected string GetUndoRedoDescription (UndoRedoData urd)
        {
            if (urd == null) return "";
            string _ret = "";
            string temp1 = "";

            _ret += "Рег. № ";
            _ret += (urd.reg_index + 1).ToString();

            switch(urd.rct)
            {
                case RegControlTag.RegulatorType:
                    _ret += ", Тип ";
                    _ret += EnumUtilities.GetDescription(urd.reg_type);
                    break;

                case RegControlTag.Parameter:
                    _ret += ", Параметр ";
                    try
                    {
                        // Indexes that are not named RegParamIndexes values skip GetDescription
                        // and fall back to the number.
                        if (Enum.IsDefined(typeof(RegParamIndexes), (RegParamIndexes)urd.param_index))
                        {
                            _ret += ", Параметр ";
                            temp1 = EnumUtilities.GetDescription((RegParamIndexes)urd.param_index);
                            if (!String.IsNullOrEmpty(temp1))
                                _ret += temp1;
                            else _ret += "# " + (urd.param_index + 1).ToString();
                        }
                        else _ret += "# " + (urd.param_index + 1).ToString();
                    }
                    catch { _ret += "# " + (urd.param_index + 1).ToString(); }

                    _ret += ", Значение ";
                    _ret += urd.param_value.ToString();
                    break;
            }
            return _ret;
        }

        /// <summary>
        /// Keeps both buttons in step with the undo list. With an empty list both are disabled and
        /// the undo button shows only its base label; otherwise the label is followed by the
        /// description of the newest entry, which the next click restores.
        /// </summary>
        protected void UpdateUndoRedoButtons()
        {
            UndoRedoData urd = null;

            string new_buttons_undo_text = "Очист. ист.";
            string new_buttons_redo_text = "Откат";

            if (_undo_list.Count <= 0)
                button_undo.Enabled = false;
            else
            {
                urd = _undo_list.Last();
                new_buttons_redo_text += " " + this.GetUndoRedoDescription(urd);
                button_undo.Enabled = true;
            }

            if (_undo_list.Count <= 0)
                button_clear_undo_redo.Enabled = false;
            else
                button_clear_undo_redo.Enabled = true;

            // Text is assigned only when it differs, so unchanged labels are not set again.
            if (button_clear_undo_redo.Text != new_buttons_undo_text) button_clear_undo_redo.Text = new_buttons_undo_text;
            if (button_undo.Text != new_buttons_redo_text) button_undo.Text = new_buttons_redo_text;

            this.Invalidate();
        }

        /// <summary>
        /// Applies an undo entry straight to the regulator without touching the grid. The next
        /// timer refresh rewrites the cells, and the events that rewrite raises find no difference,
        /// so undoing does not push a new entry.
        /// </summary>
        protected virtual void ActivateUndoRedo(UndoRedoData urd)
        {
            try
            {
                Regulator reg = _regulators.Regulators[urd.reg_index];
                if(reg != null)
                {
                    switch (urd.rct)
                    {
                        case RegControlTag.RegulatorType:
                            reg.Type = urd.reg_type;
                            break;

                        case RegControlTag.Parameter:
                            reg.SetParamValue(urd.param_index, urd.param_value);
                            break;
                    }
                }
            }
            catch { }
            UpdateUndoRedoButtons();
        }



        /// <summary>
        /// Pushes only old_urd, the state to go back to; new_urd is not kept. The buttons are then
        /// relabelled to show this entry.
        /// </summary>
        protected virtual void AddUndoData(UndoRedoData old_urd, UndoRedoData new_urd)
        {
            try
            {
                this._undo_list.Add(old_urd);
                UpdateUndoRedoButtons();
            }
            catch { }
        }
        
        #region Visual studio
        /// <summary>
        /// Pops the newest entry and restores it; ActivateUndoRedo refreshes the buttons
        /// afterwards.
        /// </summary>
        private void button_undo_Click(object sender, EventArgs e)
        {
            try
            {
                if (_undo_list.Count <= 0) return;
                UndoRedoData urd = _undo_list.Last();
                this._undo_list.Remove(urd);
                ActivateUndoRedo(urd);
            }
            catch { }
        }

        /// <summary>
        /// Drops all history without changing any regulator.
        /// </summary>
        private void button_clear_undo_redo_Click(object sender, EventArgs e)
        {
            try
            {
                _undo_list.Clear();
                UpdateUndoRedoButtons();
            }
            catch { }
        }

        /// <summary>
        /// Loads regulator settings from a chosen file into the existing collection. LoadXml's
        /// result decides between a repaint and an error box, and an exception shows the same box;
        /// the grid values themselves are rewritten by the next timer refresh.
        /// </summary>
        private void button_load_Click(object sender, EventArgs e)
        {
            if (_regulators == null && _regulators.Regulators == null) return;
            try
            {
                using (OpenFileDialog ofd = new OpenFileDialog())
                {
                    ofd.Filter = "Файлы настройки регуляторов (*.reg_xml)|*.reg_xml" +
                        "|" + "Файлы настройки регуляторов (*.*)|*.*";
                    if (ofd.ShowDialog() != DialogResult.OK) return;

                    if (PcNcSaveLoad.LoadXml(_regulators.Regulators, ofd.FileName))
                        this.Refresh();
                    else
                        MessageBox.Show("Ошибка при загрузке настроек регуляторов");
                }
            }
            catch { MessageBox.Show("Ошибка при загрузке настроек регуляторов"); }
        }

        /// <summary>
        /// Writes the current regulator settings to a chosen file; a false result or an exception
        /// shows an error box, and cancelling the dialog does nothing.
        /// </summary>
        private void button_save_Click(object sender, EventArgs e)
        {
            if (_regulators == null && _regulators.Regulators == null) return;
            try
            {
                using (SaveFileDialog sfd = new SaveFileDialog())
                {
                    sfd.Filter = "Файлы настройки регуляторов (*.reg_xml)|*.reg_xml";
                    if (sfd.ShowDialog() != DialogResult.OK) return;

                    if (!PcNcSaveLoad.SaveXml(this._regulators.Regulators, sfd.FileName, false))
                        MessageBox.Show("Не удалось сохранить настройки регуляторов в файл");
                }
            }
            catch { MessageBox.Show("Не удалось сохранить настройки регуляторов в файл"); }
        }

        /// <summary>
        /// Disposes the component container, which also holds the GUI timer, then the base control.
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
        /// Builds the child controls, enables the 500 ms timer at once, and wires the tick,
        /// cell-change and click handlers; the sizes and positions set here are replaced by
        /// ReallocateControls.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this._timer_GUI = new System.Windows.Forms.Timer(this.components);
            this.dataGridView_reg = new System.Windows.Forms.DataGridView();
            this.button_undo = new System.Windows.Forms.Button();
            this.button_clear_undo_redo = new System.Windows.Forms.Button();
            this.button_load = new System.Windows.Forms.Button();
            this.button_save = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_reg)).BeginInit();
            this.SuspendLayout();
            // 
            // _timer_GUI
            // 
            this._timer_GUI.Enabled = true;
            this._timer_GUI.Interval = 500;
            this._timer_GUI.Tick += new System.EventHandler(this._timer_GUI_Tick);
            // 
            // dataGridView_reg
            // 
            this.dataGridView_reg.AllowUserToAddRows = false;
            this.dataGridView_reg.AllowUserToDeleteRows = false;
            this.dataGridView_reg.AllowUserToResizeRows = false;
            this.dataGridView_reg.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView_reg.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dataGridView_reg.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView_reg.DefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView_reg.Location = new System.Drawing.Point(3, 3);
            this.dataGridView_reg.MultiSelect = false;
            this.dataGridView_reg.Name = "dataGridView_reg";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView_reg.RowHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView_reg.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.AutoSizeToAllHeaders;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.dataGridView_reg.RowsDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView_reg.RowTemplate.Height = 16;
            this.dataGridView_reg.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridView_reg.ShowCellErrors = false;
            this.dataGridView_reg.ShowCellToolTips = false;
            this.dataGridView_reg.ShowEditingIcon = false;
            this.dataGridView_reg.ShowRowErrors = false;
            this.dataGridView_reg.Size = new System.Drawing.Size(291, 150);
            this.dataGridView_reg.StandardTab = true;
            this.dataGridView_reg.TabIndex = 0;
            this.dataGridView_reg.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_reg_CellValueChanged);
            // 
            // button_undo
            // 
            this.button_undo.Location = new System.Drawing.Point(3, 159);
            this.button_undo.Name = "button_undo";
            this.button_undo.Size = new System.Drawing.Size(291, 23);
            this.button_undo.TabIndex = 1;
            this.button_undo.Text = "Откат";
            this.button_undo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.button_undo.UseVisualStyleBackColor = true;
            this.button_undo.Click += new System.EventHandler(this.button_undo_Click);
            // 
            // button_clear_undo_redo
            // 
            this.button_clear_undo_redo.Location = new System.Drawing.Point(3, 188);
            this.button_clear_undo_redo.Name = "button_clear_undo_redo";
            this.button_clear_undo_redo.Size = new System.Drawing.Size(75, 23);
            this.button_clear_undo_redo.TabIndex = 3;
            this.button_clear_undo_redo.Text = "Очист. ист.";
            this.button_clear_undo_redo.UseVisualStyleBackColor = true;
            this.button_clear_undo_redo.Click += new System.EventHandler(this.button_clear_undo_redo_Click);
            // 
            // button_load
            // 
            this.button_load.Location = new System.Drawing.Point(84, 188);
            this.button_load.Name = "button_load";
            this.button_load.Size = new System.Drawing.Size(75, 23);
            this.button_load.TabIndex = 4;
            this.button_load.Text = "Открыть ...";
            this.button_load.UseVisualStyleBackColor = true;
            this.button_load.Click += new System.EventHandler(this.button_load_Click);
            // 
            // button_save
            // 
            this.button_save.Location = new System.Drawing.Point(165, 188);
            this.button_save.Name = "button_save";
            this.button_save.Size = new System.Drawing.Size(75, 23);
            this.button_save.TabIndex = 5;
            this.button_save.Text = "Сохранить ...";
            this.button_save.UseVisualStyleBackColor = true;
            this.button_save.Click += new System.EventHandler(this.button_save_Click);
            // 
            // LabRegControl2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.button_save);
            this.Controls.Add(this.button_load);
            this.Controls.Add(this.button_clear_undo_redo);
            this.Controls.Add(this.button_undo);
            this.Controls.Add(this.dataGridView_reg);
            this.Name = "LabRegControl2";
            this.Size = new System.Drawing.Size(297, 243);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_reg)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
