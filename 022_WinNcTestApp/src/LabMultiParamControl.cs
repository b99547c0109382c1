/*
 * Shows and edits the tuning parameters of one drive: a header row with a state label, drive and
 * slave-type selectors and Save, Load and Correct buttons sits above a LabTailDriveParamControl
 * grid of cells. Picking a slave type rebuilds the grid through a Set* layout that tags each cell
 * with a DriveParamData and marks it editable or read-only. Save writes the editable cells as
 * text. Load parses such text, matches lines to editable cells by interface and ID, drops
 * unchanged values and, after confirmation, applies the rest. Correct rewrites the drive's startup
 * file on the server, and grid state changes pass through UpdateState, which gates these actions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using System.Linq;
using System.ComponentModel;

using System.IO;

using System.Net.Sockets;

using EvvaVo;

namespace WinNcTestApp
{
	public partial class LabMultiParamControl : AbstractBaseControlLab
	{
        /// <summary>
        /// TypeDescriptor.GetConverter in the constructor returns this converter, so it produces
        /// the combo texts. Values run 0, 1, 2 and so on in declaration order. SlaveType and the
        /// combo handler cast between a value and a combo index, so inserting or reordering members
        /// shifts every mapping.
        /// </summary>
        [TypeConverter(typeof(EnumTypeConverter))]
        public enum SlaveTypes
        {
            [Description("Не определён")]
            SlaveType_unknown = 0,
            [Description("SIGMA V CoE")]
            SlaveType_SIGMA_V,            
            [Description("VELRETOR DS SoE")]
            SlaveType_NCTDRIVE_DS,
            [Description("VELRETOR DA SoE 1")]
            SlaveType_NCTDRIVE_DA_1,
            [Description("VELRETOR DA SoE 2")]
            SlaveType_NCTDRIVE_DA_2,
            [Description("VELRETOR DA SoE 3")]
            SlaveType_NCTDRIVE_DA_3,
            [Description("VELRETOR DA SoE 4")]
            SlaveType_NCTDRIVE_DA_4,
            [Description("BoschRexroth S3")]
            SlaveType_Bosch_S3,
            /// <summary>
            /// ChangeSlaveType has no case for Virtual, so choosing it shows the empty read-only
            /// grid, as unknown does.
            /// </summary>
            [Description("Virtual")]
            SlaveType_Virtual,
            [Description("Внешний СПШ")]
            SlaveType_OuterSpsh,
        };
        /// <summary>
        /// Current slave type. It is written by ChangeSlaveType when the combo selection changes,
        /// not directly by the SlaveType setter.
        /// </summary>
        protected SlaveTypes _slave_type;
        /// <summary>
        /// Selected drive number, equal to the drive combo index from 0 to 32. 0 means no drive;
        /// other values are 1-based, so drive n is read from the server lists at index n - 1.
        /// </summary>
        protected UInt16 _drive_number;
        /// <summary>
        /// Last state applied by InternalUpdateState, already forced to Inactive when the control
        /// is inactive; right clicks open the menu only while it is Normal.
        /// </summary>
        protected WorkState _state;

        public LabMultiParamControl() : base()
        {
            // InitializeComponent attaches the SelectedIndexChanged handlers, so the SelectedIndex
            // assignments below already run ChangeSlaveType and ChangeDriveNum once each.
            InitializeComponent();

            // Runs before any GetControl or Set*Cell call so the cells exist; the Set* layouts
            // address cells with coordinates 1 to 5 in both directions.
            this.labTailDriveParamControl1.SetControlsCount(5, 5);
            // slave_type
            Array enum_values = Enum.GetValues(typeof(SlaveTypes));
            TypeConverter converter = TypeDescriptor.GetConverter(typeof(SlaveTypes));
            foreach (SlaveTypes val in enum_values)
            {
                // Enum.GetValues returns values in ascending numeric order, so item n shows the
                // text for value n.
                this.comboBox_slave_type.Items.Add(converter.ConvertToString(val));
            }
            // Going from no selection to index 0 raises SelectedIndexChanged, which already
            // empties the grid; the two lines after it set the field and rebuild the grid again
            // directly.
            this.comboBox_slave_type.SelectedIndex = 0;
            _slave_type = SlaveTypes.SlaveType_unknown;
            ChangeSlaveType(_slave_type);

            // drive num
            for(int i = 0; i <= 32; i++)
            {
                // The items are the numbers themselves, so the selected index equals the drive
                // number.
                this.comboBox_drive_num.Items.Add(i);
            }
            // Raises the handler, which calls ChangeDriveNum(0) and resets the slave type to
            // unknown; the next lines repeat the drive number assignment directly.
            this.comboBox_drive_num.SelectedIndex = 0;
            _drive_number = 0;
            this.labTailDriveParamControl1.DriveNumber = _drive_number;

            // The grid reports its work state through this event, which may arrive on another
            // thread; UpdateState handles that.
            this.labTailDriveParamControl1.WorkStateChanged += labTailDriveParamControl1_WorkStateChanged;

            // Must run before UpdateState below, because InternalUpdateState enables or disables
            // the three menu items and they would still be null.
            FillContextMenu();
            // Right clicks on each cell open the context menu. The handler is attached once, to
            // the cells that exist at this point.
            for (int i = 0; i < this.labTailDriveParamControl1.Count; i++)
            {
                LabLabelEditControl l = labTailDriveParamControl1.GetControl(i);
                if (l != null)
                {
                    l.MouseClick += control_MouseClick;
                }
            }

            // Starting value until the grid's current WorkState is applied on the next line.
            this._state = WorkState.Inactive;
            UpdateState(this.labTailDriveParamControl1.WorkState);
        }

        /// <summary>
        /// The designer container owns the context menu, so disposing it here releases the menu
        /// before the base class disposes the rest.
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
        /// Filled by FillContextMenu. ItemClicked tells the items apart by these references, and
        /// InternalUpdateState toggles each one together with its matching button.
        /// </summary>
        private ToolStripItem tt_item_save = null;
        private ToolStripItem tt_item_load = null;
        private ToolStripItem tt_item_correct_nc = null;

        /// <summary>
        /// Virtual so a derived panel can build its own menu. An override must still assign all
        /// three fields, because InternalUpdateState uses them without null checks.
        /// </summary>
        protected virtual void FillContextMenu()
        {
            tt_item_save = this.contextMenuStrip1.Items.Add("Сохранить текстовый файл настроек ...");
            tt_item_load = this.contextMenuStrip1.Items.Add("Загрузить текстовый файл настроек ...");
            tt_item_correct_nc = this.contextMenuStrip1.Items.Add("Откорректировать файл параметризации в СЧПУ");
            this.contextMenuStrip1.ItemClicked += contextMenuStrip1_ItemClicked;
        }
        /// <summary>
        /// Each menu item calls the same method as its button, so the menu and the buttons behave
        /// alike.
        /// </summary>
        private void contextMenuStrip1_ItemClicked(Object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == tt_item_save)
            {
                SaveParameters();
            }
            else if (e.ClickedItem == tt_item_load)
            {
                LoadParameters();
            }
            else if (e.ClickedItem == tt_item_correct_nc)
            {
                CorrectNc();
            }
            
        }
        /// <summary>
        /// Opens the context menu where a cell was right-clicked. Other buttons are ignored, and
        /// nothing appears unless the state is Normal.
        /// </summary>
        private void control_MouseClick(Object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                return;
            }
            Point p = e.Location;
            Control ctrl = sender as Control;
            if (ctrl != null)
            {
                // e.Location is relative to the clicked cell, so it is offset by the cell's
                // Location before this control's PointToScreen converts it. Example: a click at
                // (5, 3) in a cell at (100, 40) becomes (105, 43) before conversion.
                p.X += ctrl.Location.X;
                p.Y += ctrl.Location.Y;
            }
            p = PointToScreen(p);
            // The menu items are disabled outside Normal as well, but this check keeps the menu
            // from opening at all.
            if (this._state != WorkState.Normal)
            {
                return;
            }
            this.contextMenuStrip1.Show(p);
        }

        /// <summary>
        /// Exposes the grid control object itself.
        /// </summary>
        public LabTailDriveParamControl TailControl
        {
            get
            {
                return this.labTailDriveParamControl1;
            }
        }

        /// <summary>
        /// Raised at the end of every InternalUpdateState with the effective state, which is
        /// Inactive whenever this control is inactive, even if the grid reports another state.
        /// </summary>
        public event WorkStateChangedEvent WorkStateChanged;

        private void labTailDriveParamControl1_WorkStateChanged(Object sender, WorkStateChangedArgs e)
        {
            UpdateState(e.state);
        }

        /// <summary>
        /// Callable from any thread. Off the UI thread it queues InternalUpdateState with
        /// BeginInvoke and returns at once, so the state is applied later on the UI thread; on the
        /// UI thread it applies the state immediately.
        /// </summary>
        protected void UpdateState(WorkState state)
        {
            if (this.InvokeRequired)
            {
                DlgWorkState d = new DlgWorkState(InternalUpdateState);
                this.BeginInvoke(d, new object[] { state });
            }
            else
            {
                InternalUpdateState(state);
            }
        }
        /// <summary>
        /// Applies a state on the UI thread in three steps: label colour and enabled actions, then
        /// the drive label text, then a notice to subscribers.
        /// </summary>
        protected void InternalUpdateState(WorkState state)
        {
            // _IsActive comes from the base class; an inactive panel always shows and stores
            // Inactive.
            if (!this._IsActive)
            {
                state = WorkState.Inactive;
            }
            this._state = state;
            // The label text is the description of the WorkState value.
            this.label_cycle.Text = EnumUtilities.GetDescription(state);

            switch (state)
            {
                // Inactive: grey label, and all three buttons and all three menu items are
                // disabled.
                case WorkState.Inactive:
                    this.label_cycle.BackColor = Color.Gray;
                    this.button_save.Enabled = false;
                    this.button_load.Enabled = false;
                    this.button_correct_nc.Enabled = false;

                    this.tt_item_save.Enabled = false;
                    this.tt_item_load.Enabled = false;
                    this.tt_item_correct_nc.Enabled = false;
                    break;

                // Normal: save and load are available. Correcting the NC also needs an existing
                // startup file for the selected drive, and that file is checked on the server each
                // time this state is applied.
                case WorkState.Normal:
                    this.label_cycle.BackColor = Color.DarkGreen;

                    this.button_save.Enabled = true;
                    this.button_load.Enabled = true;
                    this.tt_item_save.Enabled = true;
                    this.tt_item_load.Enabled = true;
                    if (this.DriveHaveStartupFile())
                    {
                        this.button_correct_nc.Enabled = true;
                        this.tt_item_correct_nc.Enabled = true;
                    }
                    else
                    {
                        this.button_correct_nc.Enabled = false;
                        this.tt_item_correct_nc.Enabled = false;
                    }
                    break;

                // Any other state gets a dark red label and disables every action, as Inactive
                // does.
                default:
                    this.label_cycle.BackColor = Color.DarkRed;
                    this.button_save.Enabled = false;
                    this.button_load.Enabled = false;
                    this.button_correct_nc.Enabled = false;

                    this.tt_item_save.Enabled = false;
                    this.tt_item_load.Enabled = false;
                    this.tt_item_correct_nc.Enabled = false;
                    break;
            }

            // The two try blocks keep a failure in the drive label or in a subscriber from
            // stopping the other step or reaching the caller, which may be a BeginInvoke callback.
            try
            {
                this.UpdateDriveInfo();
            }
            catch { }
            try
            {
                if (this.WorkStateChanged != null)
                {
                    // The argument carries _state, which may be the forced Inactive, not the state
                    // passed in.
                    this.WorkStateChanged(this, new WorkStateChangedArgs(this._state));
                }
            }
            catch { }
        }

        /// <summary>
        /// Follows a chain for drive n = _drive_number: a connected server, a drive list with at
        /// least n entries, entry n - 1, its machine-parameter holder, a non-empty startup file
        /// name, and that file present on the server. A break anywhere returns false. Example:
        /// drive 3 with a two-entry list stops at the count check.
        /// </summary>
        protected virtual bool DriveHaveStartupFile()
        {
            // The short-circuit order matters: the null and range checks must pass before
            // GetAt(_drive_number - 1), which for drive 0 would be asked for index -1.
            if (_Server == null ||
                _Server.ConnectState != ConnectStates.Connected ||
                _Server.DrivesList == null ||
                _drive_number == 0 ||
                _drive_number > _Server.DrivesList.GetCount() ||
                _Server.DrivesList.GetAt(_drive_number - 1) == null)
            {
                return false;
            }


            DriveMachParamHolder dh = _Server.DrivesList.GetAt(_drive_number - 1).DriveMP;

            if (dh == null)
            {
                return false;
            }
            if (String.IsNullOrEmpty(dh.StartupFilename))
            {
                return false;
            }

            // Any result other than NoError counts as the file being absent.
            if (SpecFilesHandler.IsNativeFileExist(_Server, dh.StartupFilename) != ErrorCodes.NoError)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sets the label to the left of the drive combo. If the drive has machine parameters and
        /// an axis, the text is "Ось N (name), привод №", with N the zero-based axis Index plus 1;
        /// otherwise it is "Привод №". Example: Index 0 and AxName "X" give "Ось 1 (X), привод №".
        /// No connection is required here.
        /// </summary>
        protected virtual void UpdateDriveInfo()
        {
            string def_str = "Привод №";

            if (_Server == null ||
                _Server.DrivesList == null ||
                _drive_number == 0 ||
                _drive_number > _Server.DrivesList.GetCount() ||
                _Server.DrivesList.GetAt(_drive_number - 1) == null)
            {
                this.label_drive_num.Text = def_str;
                return;
            }


            // DriveMP is only checked for null here; the text itself comes from AxisMP.
            if (_Server.DrivesList.GetAt(_drive_number - 1).DriveMP == null)
            {
                this.label_drive_num.Text = def_str;
                return;
            }
            AxisMachParamHolder ah = _Server.DrivesList.GetAt(_drive_number - 1).AxisMP;

            if (ah == null)
            {
                this.label_drive_num.Text = def_str;
                return;
            }

            string str = "Ось ";
            str += (ah.Index + 1).ToString();
            // A name that is empty or only whitespace is left out together with its parentheses.
            if (!String.IsNullOrWhiteSpace(ah.AxName))
            {
                str += " (";
                str += ah.AxName;
                str += ")";
            }
            str += ", привод №";
            this.label_drive_num.Text = str;
        }

		/// <summary>
		/// Without a server this fails with Error_unsuitable_state and the grid gets nothing.
		/// Otherwise the same server object is handed to the grid.
		/// </summary>
		protected override ErrorCodes InternalInitControl()
		{
            if (_Server == null)
            {
                return ErrorCodes.Error_unsuitable_state;
            }
            this.labTailDriveParamControl1.SetServer(this._Server);
            return ErrorCodes.NoError;
		}

		/// <summary>
		/// Passes the flag to the grid, then reapplies the stored state so InternalUpdateState
		/// checks it against the new flag and refreshes buttons, menu and subscribers.
		/// </summary>
		protected override void InternalSetActive(bool bActive)
		{
			this.labTailDriveParamControl1.IsActive = bActive;
            this.UpdateState(_state);
		}

		/// <summary>
		/// Lays out one 20-pixel header row with the width split into sevenths and gives the grid
		/// everything below it. Example at width 742: step is 106 and step / 2 is 53, so the
		/// controls start at 0, 106, 212, 265, 318, 424 and 530.
		/// </summary>
		protected override void ReallocateControls()
		{
			int x_size = this.ClientSize.Width;
			int y_size = this.ClientSize.Height;

			int begin_y = 0;
            int begin_x = 0;
            int lab_height = 20;
            int step = x_size / 7;

            // cycle
            this.label_cycle.SetBounds(begin_x, begin_y, step, lab_height, BoundsSpecified.All);
            begin_x += step;

            // drive num
            this.label_drive_num.SetBounds(begin_x, begin_y, step, lab_height, BoundsSpecified.All);
            begin_x += step;
            this.comboBox_drive_num.SetBounds(begin_x, begin_y, step / 2, lab_height, BoundsSpecified.All);
            begin_x += (step / 2);

            // slave type
            this.label_slave_type.SetBounds(begin_x, begin_y, step / 2, lab_height, BoundsSpecified.All);
            begin_x += (step / 2);
            this.comboBox_slave_type.SetBounds(begin_x, begin_y, step, lab_height, BoundsSpecified.All);
            begin_x += step;

            // save button
            this.button_save.SetBounds(begin_x, begin_y, step, lab_height, BoundsSpecified.All);
            begin_x += step;

            // load button
            this.button_load.SetBounds(begin_x, begin_y, step, lab_height, BoundsSpecified.All);
            // After this step the NC button gets x_size - begin_x, which takes up the rounding
            // remainder; at width 742 it starts at 636 and is 106 wide.
            begin_x += step;

            // correct_nc button
            this.button_correct_nc.SetBounds(begin_x, begin_y, x_size - begin_x, lab_height, BoundsSpecified.All);

            //next line
            begin_x = 0;
            // The grid starts right under the header row and fills the rest of the client area.
            begin_y += lab_height;

            // tail
            this.labTailDriveParamControl1.SetBounds(begin_x, begin_y, x_size, (y_size - begin_y), BoundsSpecified.All);
			this.Invalidate();
		}

		protected override void InternalChangeConnectState( ConnectStates state )
		{
		}
		
        /// <summary>
        /// Setting selects the combo item with the same index, which raises SelectedIndexChanged
        /// and runs ChangeSlaveType. The getter returns the field that handler sets. Assigning the
        /// current type changes no index, so the grid is not rebuilt. An index outside the items
        /// throws inside the try and is ignored.
        /// </summary>
        public SlaveTypes SlaveType
        {
            get
            {
                return _slave_type;
            }
            set
            {
                try
                {
                    this.comboBox_slave_type.SelectedIndex = (int)value;
                }
                catch { }
            }
        }
        /// <summary>
        /// Works like SlaveType. Values 0 to 32 select an item and run ChangeDriveNum through the
        /// event; larger values throw on SelectedIndex, are ignored and leave the number unchanged.
        /// </summary>
        public UInt16 DriveNumber
        {
            get
            {
                return this._drive_number;
            }
            set
            {
                try
                {
                    this.comboBox_drive_num.SelectedIndex = (int)value;
                }
                catch { }
            }
        }

		/// <summary>
		/// The index is the drive number because items 0 to 32 were added in order.
		/// </summary>
		private void comboBox_drive_num_SelectedIndexChanged(object sender, EventArgs e)
		{
           ChangeDriveNum((UInt16)(this.comboBox_drive_num.SelectedIndex));
        }

		/// <summary>
		/// Casts the index back to the enum, which relies on the items being in value order.
		/// </summary>
		private void comboBox_slave_type_SelectedIndexChanged(object sender, EventArgs e)
		{
          ChangeSlaveType((SlaveTypes)this.comboBox_slave_type.SelectedIndex);
        }

        /// <summary>
        /// Returns the message box result, or DialogResult.None if showing the box throws, so error
        /// reporting can never throw itself.
        /// </summary>
        public static DialogResult SafeShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            try
            {
                return MessageBox.Show(text, caption, buttons, icon);
            }
            catch { return DialogResult.None; }
        }
        /// <summary>
        /// Gathers the DriveParamData objects stored as Tag on the grid cells, in cell order. Empty
        /// and untagged cells are skipped, and read-only cells are skipped unless with_readonly is
        /// true. The list holds the cells' own Tag objects. Any exception returns null instead of a
        /// partial list.
        /// </summary>
        protected virtual List<DriveParamData> GetParamDataList(bool with_readonly)
        {
            try
            {
                DriveParamData d;
                List<DriveParamData> data_list = new List<DriveParamData>();
                for (int i = 0; i < this.labTailDriveParamControl1.Count; i++)
                {
                    LabLabelEditControl l = this.labTailDriveParamControl1.GetControl(i);

                    if (l == null)
                    {
                        continue;
                    }
                    if (!with_readonly && l.ReadOnly)
                    {
                        continue;
                    }

                    d = l.Tag as DriveParamData;
                    if (d == null)
                    {
                        continue;
                    }

                    data_list.Add(d);
                }
                return data_list;
            }
            catch
            {
                return null;
            }
        }

        private void button_save_Click(object sender, EventArgs e)
        {
            SaveParameters();
        }
        /// <summary>
        /// Asks for a target .txt file and writes ToString() into it; File.CreateText replaces an
        /// existing file. Cancelling writes nothing. A failure shows an error naming the chosen
        /// file, or an empty name if nothing was chosen yet.
        /// </summary>
        protected virtual void SaveParameters()
        {
            string fn = "";
            try
            {
                using (SaveFileDialog sfd = new SaveFileDialog())
                {
                    sfd.Filter = "Файлы настроек (*.txt)|*.txt";
                    if (sfd.ShowDialog(this) != DialogResult.OK)
                    {
                        return;
                    }
                    fn = sfd.FileName;
                    string str = this.ToString();

                    using (StreamWriter sw = (File.CreateText(fn)))
                    {
                        sw.Write(str);
                    }
                }
            }
            catch
            {
                SafeShowMessageBox("Не удалось сохранить файл " + fn,
                                    "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void button_load_Click(object sender, EventArgs e)
        {
            LoadParameters();
        }
        /// <summary>
        /// Reads the chosen file whole and passes it to HandleContent, which reports its own
        /// problems; its return value is not used here. Read errors, and exceptions from parsing or
        /// applying, show one generic error.
        /// </summary>
        protected virtual void LoadParameters()
        {
            string fn = "";
            string content = "";
            try
            {
                using (OpenFileDialog ofd = new OpenFileDialog())
                {
                    ofd.Filter = "Файлы настроек (*.txt)|*.txt";
                    if (ofd.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                    fn = ofd.FileName;

                    using (StreamReader sr = File.OpenText(fn))
                    {
                        content = sr.ReadToEnd();
                        sr.Close();
                    }
                    HandleContent(content, fn);
                }
            }
            catch
            {
                SafeShowMessageBox("Не удалось прочитать или распознать файл " + fn,
                                    "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void button_correct_nc_Click(Object sender, EventArgs e)
        {
            CorrectNc();
        }
        /// <summary>
        /// Rewrites the selected drive's startup parameter file on the server with the editable
        /// cells' values. For each value it finds the ID line between [ActiveParameters] and
        /// [Version] and replaces the line after it. Each failed step shows an error and stops, and
        /// nothing is written unless every parameter is found. A missing connection or an
        /// out-of-range drive returns silently.
        /// </summary>
        protected virtual void CorrectNc()
        {
            // This path reads the drive's holder from MachParams.DataHolder.Drives, while
            // DriveHaveStartupFile reads DrivesList; both index drive n at n - 1, so drive 1 reads
            // Drives[0].
            if(this._Server == null ||
               this._Server.ConnectState != ConnectStates.Connected ||
               this._Server.MachParams == null ||
               this._Server.MachParams.DataHolder == null ||
               this._Server.MachParams.DataHolder.Drives == null ||
               this._drive_number == 0 ||
               this._drive_number > this._Server.MachParams.DataHolder.Drives.Count)
            {
                return;
            }
            DriveMachParamHolder md = null;
            md = this._Server.MachParams.DataHolder.Drives[this._drive_number - 1];
            if (md == null ||
                String.IsNullOrEmpty(md.StartupFilename))
            {
                SafeShowMessageBox("Не найдено имя файла параметризации текущего привода.",
                                    "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }


            string fn = md.StartupFilename;
            string content;


            if (SpecFilesHandler.ReadNativeFile(this._Server, fn, out content) != ErrorCodes.NoError ||
                String.IsNullOrEmpty(content))
            {
                SafeShowMessageBox("Не удалось прочитать файл параметризации текущего привода " + fn + ", либо он пуст.",
                                    "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }


               
            // Passing false keeps read-only monitoring cells out of the file.
            List<DriveParamData> data_list = GetParamDataList(false);
            if (data_list == null ||
                data_list.Count <= 0)
            {
                SafeShowMessageBox("Не нашлось параметров, которые могут быть записаны в файл параметризации.",
                                    "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }


            // A file that splits into fewer than two lines is rejected.
            List<string> lines_list = ConvertorBase.GetLinesList(content);
            if (lines_list == null ||
                lines_list.Count <= 1)
            {
                SafeShowMessageBox("Не удалось разложить файл параметризации текущего привода " + fn + " на строки.",
                                    "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // FindTag gives a negative position for a missing tag. Both sections are required
            // because they bound the search for parameter IDs.
            int pos_ActiveParameters = ConvertorBase.FindTag(lines_list, "[ActiveParameters]");
            int pos_Version = ConvertorBase.FindTag(lines_list, "[Version]");

            if (pos_ActiveParameters < 0)
            {
                SafeShowMessageBox("В файле параметризации текущего привода " + fn +
                                    " не найдена обязвтельная секция [ActiveParameters] .",
                                    "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (pos_Version < 0)
            {
                SafeShowMessageBox("В файле параметризации текущего привода " + fn +
                                    " не найдена обязательная секция [Version] .",
                                    "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            string param_id;
            int param_pos;

            foreach (DriveParamData data in data_list)
            {
                // NcConvertor builds the ID text from the interface and ParamID, and the search
                // covers only lines from pos_ActiveParameters to pos_Version.
                param_id = NcConvertor.GetShortIDString(data.iface, false, data.ParamID);
                param_pos = ConvertorBase.FindSubstring(lines_list, param_id, pos_ActiveParameters, pos_Version);
                if (param_pos < 0)
                {
                    SafeShowMessageBox("В файле параметризации текущего привода " + fn +
                                    " не найден параметр " + param_id + " .",
                                    "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                if ((param_pos + 1) >= lines_list.Count)
                {
                    SafeShowMessageBox("В файле параметризации текущего привода " + fn +
                                    " не найдено значение параметра " + param_id + " .",
                                    "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // This changes only the in-memory list; the server file stays untouched until
                // WriteNativeFile below.
                lines_list[param_pos + 1] = data.NativeStringValue;

            }

            if (!ConvertorBase.GetListContentString(lines_list, out content))
            {
                SafeShowMessageBox("Не удалось собрать файл параметризации текущего привода " + fn + " из строк.",
                                    "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }


            // The rebuilt text is written back under the same file name that was read.
            if (SpecFilesHandler.WriteNativeFile(this._Server, fn, content, false) != ErrorCodes.NoError)
            {
                SafeShowMessageBox("Не удалось сохранить файл параметризации текущего привода " + fn + " в СЧПУ.",
                                    "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            SafeShowMessageBox("Файл параметризации текущего привода " + fn +
                                " успешно откорректирован.",
                                "Информация", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }


        /// <summary>
        /// Turns raw file text into parameter lines. It splits on '\n', drops '\r' and trailing
        /// spaces, and skips blank lines and lines starting with ';', such as the header ToString
        /// writes. Text with no '\n' at all is rejected before filtering. The remaining lines go to
        /// HandleParameters.
        /// </summary>
        public virtual bool HandleContent(string content, string filename)
        {
            if (String.IsNullOrEmpty(content))
            {
                return false;
            }

            string[] lines = content.Split('\n');
            if (lines.Length <= 1)
            {
                return false;
            }
            List<string> param_lines = new List<string>();

            string line_cut;
            foreach (string line in lines)
            {
                // Removing '\r' lets files with either \r\n or \n line ends load the same way.
                line_cut = line.Replace("\r", "");
                line_cut = line_cut.TrimEnd(' ');
                if (line_cut.Length <= 0)
                {
                    continue;
                }
                if (line_cut[0].ToString() == ";")
                {
                    continue;
                }
                param_lines.Add(line_cut);
            }
            return HandleParameters(param_lines, filename);
        }

        /// <summary>
        /// Parses one space-separated line. Token 0 names the interface, token 1 must pass
        /// ContainsTag for "Par", token 2 is the ID, token 3 the native value and token 4 an
        /// optional name. Fewer than four tokens fail. Two spaces in a row make an empty token and
        /// shift later fields, and words after token 4 are dropped. data is always a new object,
        /// even on false.
        /// </summary>
        public virtual bool CreateParameter(string param_line, out DriveParamData data)
        {
            data = new DriveParamData();

            if (String.IsNullOrEmpty(param_line))
            {
                return false;
            }

            string[] str_data = param_line.Split(' ');

            if (str_data.Length <= 3)
            {
                return false;
            }
            if (!ConvertorBase.ContainsTag(str_data[1], "Par"))
            {
                return false;
            }

            SercosParameterID par_id = new SercosParameterID();
            
            // Each interface tag parses its ID with its own TryParse method; any unknown tag
            // reaches the final return false.
            switch (str_data[0])
            {
                // S2 lines need at least five tokens, so the name token always exists.
                case "S2":
                    if (str_data.Length <= 4)
                    {
                        return false;
                    }
                    data.iface = IfaceDevTypes.S2;
                    if (!par_id.TryParseStringParamID_S2(str_data[2]))
                    {
                        return false;
                    }
                    data.param_type = par_id.Type;
                    data.param_set = par_id.ParamSet;
                    data.param_num = par_id.ParamNum;
                    data.nativeStringValue = str_data[3];
                    if (str_data.Length > 3)
                    {
                        data.param_name = GetParameterName(str_data[4]);
                    }
                    return true;

                case "S3":
                    // S3 IDs also carry a structure instance and element, which are copied along
                    // with type, set and number.
                    data.iface = IfaceDevTypes.S3;
                    if (!par_id.TryParseStringParamID_S3(str_data[2]))
                    {
                        return false;
                    }
                    data.param_type = par_id.Type;
                    data.param_set = par_id.ParamSet;
                    data.param_num = par_id.ParamNum;
                    data.struct_inst = par_id.StructInstance;
                    data.struct_elem = par_id.StructElement;
                    data.nativeStringValue = str_data[3];
                    if (str_data.Length > 4)
                    {
                        data.param_name = GetParameterName(str_data[4]);
                    }
                    return true;

                // SoE lines use the Sercos II ID syntax but are stored as CiA402Interface.
                // SetSoECell tags the VELRETOR cells the same way, so these lines match those cells in
                // FindData.
                case "SoE":
                    data.iface = IfaceDevTypes.SoE;
                    if (!par_id.TryParseStringParamID_S2(str_data[2]))
                    {
                        return false;
                    }
                    data.param_type = par_id.Type;
                    data.param_set = par_id.ParamSet;
                    data.param_num = par_id.ParamNum;
                    data.nativeStringValue = str_data[3];
                    if (str_data.Length > 4)
                    {
                        data.param_name = GetParameterName(str_data[4]);
                    }
                    return true;

                // For CoE the parsed ParamNum becomes the object index and ParamSet becomes the
                // subindex.
                case "CoE":
                    data.iface = IfaceDevTypes.CoE;
                    if (!par_id.TryParseStringParamID_CoE(str_data[2]))
                    {
                        return false;
                    }
                    data.param_index = par_id.ParamNum;
                    data.param_subindex = par_id.ParamSet;
                    data.nativeStringValue = str_data[3];
                    if (str_data.Length > 4)
                    {
                        data.param_name = GetParameterName(str_data[4]);
                    }
                    return true;

                // EoE lines have no ID: token 2 is the value and token 3 the name. The four-token
                // minimum above guarantees that token 3 exists.
                case "EoE":
                    data.iface = IfaceDevTypes.EoE;
                    data.nativeStringValue = str_data[2];
                    if (str_data.Length > 2)
                    {
                        data.param_name = GetParameterName(str_data[3]);
                    }
                    return true;

                // Outer and CAN lines share the same ID syntax and a fixed subindex of 0, and
                // differ only in the stored interface. SetOuterCANCell tags its cells as Outer, so
                // FindData pairs those cells only with Outer lines.
                case "Outer":
                    data.iface = IfaceDevTypes.Outer;
                    if (!par_id.TryParseStringParamID_Outer(str_data[2]))
                    {
                        return false;
                    }
                    data.param_index = par_id.ParamNum;
                    data.param_subindex = 0;
                    data.nativeStringValue = str_data[3];
                    if (str_data.Length > 4)
                    {
                        data.param_name = GetParameterName(str_data[4]);
                    }
                    return true;

                case "CAN":
                    data.iface = IfaceDevTypes.CAN;
                    if (!par_id.TryParseStringParamID_Outer(str_data[2]))
                    {
                        return false;
                    }
                    data.param_index = par_id.ParamNum;
                    data.param_subindex = 0;
                    data.nativeStringValue = str_data[3];
                    if (str_data.Length > 4)
                    {
                        data.param_name = GetParameterName(str_data[4]);
                    }
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Removes every leading ';' from a name token. Null, empty and one-character tokens give
        /// "". Example: ";;Gain" becomes "Gain", and ";" alone becomes "".
        /// </summary>
        protected virtual string GetParameterName(string name)
        {
            if (String.IsNullOrEmpty(name) ||
                name.Length <= 1)
            {
                return "";
            }

            string str = name;
            if (name[0].ToString() == ";")
            {
                str = name.TrimStart(";".ToCharArray());
            }

            return str;
        }

		/// <summary>
		/// Runs the load. Lines that fail to parse are skipped silently. At least one entry must
		/// match an editable cell, and entries equal to the cell's current value are dropped. The
		/// user confirms the rest in AcceptMultiParamForm before they are applied. Returns false on
		/// errors, and true when nothing differs or the user cancels.
		/// </summary>
		public virtual bool HandleParameters(List<string> param_lines, string filename)
		{
            if (param_lines == null ||
                param_lines.Count <= 0)
            {
                return false;
            }

            List<DriveParamData> data_lists = new List<DriveParamData>();

            DriveParamData data;
            foreach (string str in param_lines)
            {
                if (!CreateParameter(str, out data))
                {
                    continue;
                }
                data_lists.Add(data);
            }

            if (data_lists.Count <= 0)
            {
                SafeShowMessageBox("В файле " + filename + " нет параметров.",
                                    "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // One matching entry is enough here; the next step still needs every entry to match.
            if (!ContainsParameters(data_lists))
            {
                SafeShowMessageBox("В файле " + filename + " нет подходящих параметров.",
                                    "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // RemoveEquivParameters fails at the first entry with no editable cell, so a file that
            // mixes matched and unmatched parameters ends here with the processing error.
            if (!RemoveEquivParameters(ref data_lists))
            {
                SafeShowMessageBox("Ошибка при обработке параметров из файла " + filename + ".",
                                    "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // An empty list here means every value from the file already equals the grid.
            if (data_lists == null ||
                data_lists.Count <= 0)
            {
                SafeShowMessageBox("Значения параметров из файла " + filename + " полностью соответствуют текущим.",
                                    "Информация", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return true;
            }

            // The form receives this panel and only the entries that differ.
            AcceptMultiParamForm f = new AcceptMultiParamForm(this, data_lists);
            if (f.ShowDialog(this) != DialogResult.OK)
            {
                return true;
            }

            // Applies the confirmed entries and returns false if any of them could not be applied.
            return AcceptParameters(data_lists);
		}

        /// <summary>
        /// Stores the type and rebuilds the grid with the matching layout; unknown, Virtual and any
        /// other value get the empty, all read-only grid.
        /// </summary>
        protected virtual void ChangeSlaveType(SlaveTypes type)
        {
            _slave_type = type;

            switch (type)
            {
                case SlaveTypes.SlaveType_SIGMA_V:
                    this.SetSigmaV();
                    break;
                case SlaveTypes.SlaveType_NCTDRIVE_DS:
                    this.SetVelretorDs();
                    break;
                case SlaveTypes.SlaveType_NCTDRIVE_DA_1:
                    // DA_1..DA_4 select parameter sets 0..3. SetVelretorDa shows them as "Param set
                    // 1".."4".
                    this.SetVelretorDa(0);
                    break;
                case SlaveTypes.SlaveType_NCTDRIVE_DA_2:
                    this.SetVelretorDa(1);
                    break;
                case SlaveTypes.SlaveType_NCTDRIVE_DA_3:
                    this.SetVelretorDa(2);
                    break;
                case SlaveTypes.SlaveType_NCTDRIVE_DA_4:
                    this.SetVelretorDa(3);
                    break;
                case SlaveTypes.SlaveType_Bosch_S3:
                    this.SetIndradriveS3();
                    break;
                case SlaveTypes.SlaveType_OuterSpsh:
                    this.SetOuterSpsh();
                    break;
                default:
                    this.SetEmptyTail();
                    break;
            }
        }
        /// <summary>
        /// Stores the number, passes it to the grid and resets the slave type to unknown through
        /// the property. That empties the grid only if the type was different; if it was already
        /// unknown, the grid is not rebuilt.
        /// </summary>
        protected virtual void ChangeDriveNum(UInt16 drive_number)
        {
            _drive_number = drive_number;
            this.labTailDriveParamControl1.DriveNumber = this._drive_number;
            this.SlaveType = SlaveTypes.SlaveType_unknown;
        }

        /// <summary>
        /// Clears the grid and makes every cell read-only, so only cells that a layout then
        /// configures with ro false become editable, saved and matched. Returns false if anything
        /// throws, for example on a null cell.
        /// </summary>
        protected virtual bool SetEmptyTail()
        {
            try
            {
                this.labTailDriveParamControl1.EmptyTail();
                for (int i = 0; i < this.labTailDriveParamControl1.Count; i++)
                {
                    labTailDriveParamControl1.GetControl(i).ReadOnly = true;
                }
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// True as soon as one entry matches an editable cell; null or empty lists give false.
        /// </summary>
        public virtual bool ContainsParameters(List<DriveParamData> param_list)
        {
            if (param_list == null || param_list.Count <= 0)
            {
                return false;
            }
            foreach (DriveParamData data in param_list)
            {
                if (ContainsData(data))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Wraps FindData and keeps only its result.
        /// </summary>
        public virtual bool ContainsData(DriveParamData in_data)
        {
            DriveParamData d;
            LabLabelEditControl l;
            int i;
            return FindData(in_data, out d, out l, out i);
        }
        /// <summary>
        /// Finds the first editable cell whose Tag has the same interface and the same ParamID
        /// string as in_data. On success, out_data is that cell's own Tag object, control is the
        /// cell and index its position. Entries with no ID or with interface None never match. On
        /// failure the outputs hold whatever was tried last, so only the return value counts.
        /// </summary>
        public virtual bool FindData(DriveParamData in_data, out DriveParamData out_data,
                                     out LabLabelEditControl control, out int index)
        {
            out_data = null;
            control = null;
            index = 0;

            if (in_data == null || String.IsNullOrEmpty(in_data.ParamID) || in_data.iface == IfaceDevTypes.None)
            {
                return false;
            }
            try
            {
                for (index = 0; index < this.labTailDriveParamControl1.Count; index++)
                {
                    control = this.labTailDriveParamControl1.GetControl(index);
                    if (control == null ||
                        control.ReadOnly)
                    {
                        continue;
                    }
                    out_data = control.Tag as DriveParamData;
                    if (out_data == null)
                    {
                        continue;
                    }
                    if (out_data.iface != in_data.iface)
                    {
                        continue;
                    }
                    if (out_data.ParamID != in_data.ParamID)
                    {
                        continue;
                    }
                    return true;
                }
            }
            catch
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Removes, in place, each entry whose native string equals that of its matching cell, so
        /// only real changes remain. The loop runs backwards so removals do not shift entries not
        /// yet visited. string.Compare counts "1000" and "1000.0" as different. The first entry
        /// without a cell returns false and leaves the list partly pruned; null or empty lists
        /// return true.
        /// </summary>
        public virtual bool RemoveEquivParameters(ref List<DriveParamData> param_list)
        {
            if (param_list == null || param_list.Count <= 0)
            {
                return true;
            }

            DriveParamData out_data = null;
            DriveParamData data = null;
            LabLabelEditControl lec = null;
            int lec_index = 0;

            for (int i = (param_list.Count - 1); i >= 0; i--)
            {
                data = param_list[i];
                if (!FindData(data, out out_data, out lec, out lec_index))
                {
                    return false;
                }
                if (string.Compare(data.NativeStringValue, out_data.NativeStringValue) == 0)
                {
                    param_list.Remove(data);
                }
            }
            return true;
        }


        /// <summary>
        /// Applies entries in order and stops at the first failure; entries applied before it stay
        /// in the grid. Null or empty lists give false.
        /// </summary>
        public virtual bool AcceptParameters(List<DriveParamData> param_list)
        {
            if (param_list == null || param_list.Count <= 0)
            {
                return false;
            }
            foreach (DriveParamData data in param_list)
            {
                if (!AcceptParameter(data))
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Finds the matching editable cell again and passes the new native string to the grid's
        /// ChangeValue; with no match it returns false.
        /// </summary>
        public virtual bool AcceptParameter(DriveParamData data)
        {
            if (data == null)
            {
                return false;
            }

            DriveParamData d;
            LabLabelEditControl l;
            int i;

            if (!FindData(data, out d, out l, out i))
            {
                return false;
            }
            this.labTailDriveParamControl1.ChangeValue(l, data.NativeStringValue);
            return true;
        }
        /// <summary>
        /// Changes only the title of the cell at the given grid position; in every layout SetTail
        /// has already made that cell read-only. A missing cell or an exception returns false.
        /// </summary>
        protected virtual bool SetTitleCell(int hor_num, int vert_num, string title)
        {
            try
            {
                LabLabelEditControl c = this.labTailDriveParamControl1.GetControlNum(hor_num, vert_num);
                if (c == null) return false;
                
                c.Title = title;
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Turns the cell at (hor_num, vert_num) into a CoE object. It edits the DriveParamData
        /// already in the cell's Tag, sets ro, and builds a title from ParamID, the name and the
        /// extra text on separate lines, skipping empty parts. If the Tag holds no DriveParamData,
        /// the cast or access throws and false is returned.
        /// </summary>
        protected virtual bool SetCoECell(int hor_num, int vert_num, bool ro, UInt16 param_index, byte param_subindex,
                                                     UInt16 size_of_data, DriveParamDataType data_type,
                                                     string param_name, string add_title)
        {
            try
            {
                LabLabelEditControl c = this.labTailDriveParamControl1.GetControlNum(hor_num, vert_num);
                if (c == null) return false;

                DriveParamData d = (DriveParamData)c.Tag;
                c.ReadOnly = ro;

                d.iface = IfaceDevTypes.CoE;
                d.param_name = param_name;
                d.param_index = param_index;
                d.param_subindex = param_subindex;
                d.size_of_data = size_of_data;
                d.data_type = data_type;

                string title = d.ParamID;
                if (!String.IsNullOrEmpty(param_name))
                {
                    title += "\r\n" + param_name;
                }
                if (!String.IsNullOrEmpty(add_title))
                {
                    title += "\r\n" + add_title;
                }
                // Reassigns the object that was already in Tag.
                c.Tag = d;
                c.Title = title;
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same as SetCoECell, but the cell gets interface Outer with subindex 0; there is no
        /// subindex argument.
        /// </summary>
        protected virtual bool SetOuterCANCell(int hor_num, int vert_num, bool ro, UInt16 param_index,
                                                            UInt16 size_of_data, DriveParamDataType data_type,
                                                            string param_name, string add_title)
        {
            try
            {
                LabLabelEditControl c = this.labTailDriveParamControl1.GetControlNum(hor_num, vert_num);
                if (c == null) return false;

                DriveParamData d = (DriveParamData)c.Tag;
                c.ReadOnly = ro;

                d.iface = IfaceDevTypes.Outer;
                d.param_name = param_name;
                d.param_index = param_index;
                d.param_subindex = 0;
                d.size_of_data = size_of_data;
                d.data_type = data_type;

                string title = d.ParamID;
                if (!String.IsNullOrEmpty(param_name))
                {
                    title += "\r\n" + param_name;
                }
                if (!String.IsNullOrEmpty(add_title))
                {
                    title += "\r\n" + add_title;
                }
                c.Tag = d;
                c.Title = title;
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Tags the cell as SoE with a Sercos-style type, parameter set and number; attr is wrapped
        /// in SERCOS_ATTRIBUTE and stored without being read here.
        /// </summary>
        protected virtual bool SetSoECell(int hor_num, int vert_num, bool ro, SERCOS_PARAM_TYPE param_type,
                                                     byte param_set, UInt16 param_num, UInt32 attr,
                                                     UInt16 size_of_data, DriveParamDataType data_type,
                                                     string param_name, string add_title)
        {
            try
            {
                LabLabelEditControl c = this.labTailDriveParamControl1.GetControlNum(hor_num, vert_num);
                if (c == null) return false;

                DriveParamData d = (DriveParamData)c.Tag;
                c.ReadOnly = ro;

                d.iface = IfaceDevTypes.SoE;
                d.param_name = param_name;
                d.param_type = param_type;
                d.param_set = param_set;
                d.param_num = param_num;
                d.attribute = new SERCOS_ATTRIBUTE(attr);
                d.size_of_data = size_of_data;
                d.data_type = data_type;

                string title = d.ParamID;
                if (!String.IsNullOrEmpty(param_name))
                {
                    title += "\r\n" + param_name;
                }
                if (!String.IsNullOrEmpty(add_title))
                {
                    title += "\r\n" + add_title;
                }
                c.Tag = d;
                c.Title = title;
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Same as SetSoECell except that the interface is S2, so it matches file lines starting
        /// with S2 rather than SoE.
        /// </summary>
        protected virtual bool SetSercos2Cell(int hor_num, int vert_num, bool ro, SERCOS_PARAM_TYPE param_type,
                                                     byte param_set, UInt16 param_num, UInt32 attr,
                                                     UInt16 size_of_data, DriveParamDataType data_type,
                                                     string param_name, string add_title)
        {
            try
            {
                LabLabelEditControl c = this.labTailDriveParamControl1.GetControlNum(hor_num, vert_num);
                if (c == null) return false;

                DriveParamData d = (DriveParamData)c.Tag;
                c.ReadOnly = ro;

                d.iface = IfaceDevTypes.S2;
                d.param_name = param_name;
                d.param_type = param_type;
                d.param_set = param_set;
                d.param_num = param_num;
                d.attribute = new SERCOS_ATTRIBUTE(attr);
                d.size_of_data = size_of_data;
                d.data_type = data_type;

                string title = d.ParamID;
                if (!String.IsNullOrEmpty(param_name))
                {
                    title += "\r\n" + param_name;
                }
                if (!String.IsNullOrEmpty(add_title))
                {
                    title += "\r\n" + add_title;
                }
                c.Tag = d;
                c.Title = title;
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// S3 variant that also stores the structure instance and element, which S3 lines in a
        /// loaded file carry as well.
        /// </summary>
        protected virtual bool SetSercos3Cell(int hor_num, int vert_num, bool ro, SERCOS_PARAM_TYPE param_type,
                                             byte param_set, UInt16 param_num,
                                             byte struct_inst, byte struct_elem,
                                             UInt32 attr, UInt16 size_of_data,
                                             DriveParamDataType data_type,
                                             string param_name, string add_title)
        {
            try
            {
                LabLabelEditControl c = this.labTailDriveParamControl1.GetControlNum(hor_num, vert_num);
                if (c == null) return false;

                DriveParamData d = (DriveParamData)c.Tag;
                c.ReadOnly = ro;

                d.iface = IfaceDevTypes.S3;
                d.param_name = param_name;
                d.param_type = param_type;
                d.param_set = param_set;
                d.param_num = param_num;
                d.struct_inst = struct_inst;
                d.struct_elem = struct_elem;
                d.attribute = new SERCOS_ATTRIBUTE(attr);
                d.size_of_data = size_of_data;
                d.data_type = data_type;

                string title = d.ParamID;
                if (!String.IsNullOrEmpty(param_name))
                {
                    title += "\r\n" + param_name;
                }
                if (!String.IsNullOrEmpty(add_title))
                {
                    title += "\r\n" + add_title;
                }
                c.Tag = d;
                c.Title = title;
            }
            catch
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Every layout starts here: an empty, read-only grid, then the drive number reapplied to
        /// the grid.
        /// </summary>
        protected virtual void SetTail()
        {
            this.SetEmptyTail();
            this.labTailDriveParamControl1.DriveNumber = this._drive_number;
        }

        /// <summary>
        /// CoE layout. Cells (1,2) to (1,4) and (5,5) are read-only actual values; the other
        /// configured cells are editable. The extra title text shows ranges and defaults to the
        /// user, and nothing here enforces them.
        /// </summary>
        protected virtual void SetSigmaV()
        {
            this.SetTail();

            this.SetTitleCell(1, 1, "Sigma V\r\nCoE");

            this.SetCoECell(1, 2, true, 0x6064, 0, 4, DriveParamDataType.IntDec, "Position Actual Value", "");
            this.SetCoECell(1, 3, true, 0x606C, 0, 4, DriveParamDataType.IntDec, "Velocity Actual Value", "");
            this.SetCoECell(1, 4, true, 0x6077, 0, 2, DriveParamDataType.IntDec, "Torque Actual Value", "in 0.1%");

            this.SetCoECell(2, 2, false, 0x6083, 0, 4, DriveParamDataType.UIntDec, "Acceleration", "Default 1000");
            this.SetCoECell(2, 3, false, 0x6084, 0, 4, DriveParamDataType.UIntDec, "Deceleration", "Default 1000");
            
            this.SetCoECell(3, 2, false, 0x2100, 0, 2, DriveParamDataType.UIntDec, "Speed Loop Gain", "10 - 20000 (0.1 - 400 Hz)");
            this.SetCoECell(3, 3, false, 0x2101, 0, 2, DriveParamDataType.UIntDec, "Speed Loop Int Time", "15 - 51200 (0.01 - 2000 ms)");
            this.SetCoECell(3, 4, false, 0x2102, 0, 2, DriveParamDataType.UIntDec, "Moment of Inertia", "0 - 20000 (1 - 100 %)");
            
            this.SetCoECell(4, 2, false, 0x2104, 0, 2, DriveParamDataType.UIntDec, "2nd Speed Loop Gain", "10 - 20000 (0.1 - 400 Hz)");
            this.SetCoECell(4, 3, false, 0x2105, 0, 2, DriveParamDataType.UIntDec, "2nd Speed Loop Int Time", "15 - 51200 (0.01 - 2000 ms)");
            this.SetCoECell(4, 4, false, 0x2106, 0, 2, DriveParamDataType.UIntDec, "Feedforward Gain", "Default 0 (0 - 100 %)");

            this.SetCoECell(5, 2, false, 0x213D, 0, 2, DriveParamDataType.UIntDec, "Current Gain Level", "Default 2000 (100 - 2000 %)");

            this.SetCoECell(5, 5, true, 0x603F, 0, 2, DriveParamDataType.UIntDec, "Error Code", "");
        }

        /// <summary>
        /// Layout for the external spindle. Read-only monitoring cells and editable tuning cells
        /// are addressed by numeric Outer indexes. The cell at (2,1) is declared with size 1024 and
        /// data type Bin.
        /// </summary>
        protected virtual void SetOuterSpsh()
        {
            this.SetTail();

            this.SetTitleCell(1, 1, "СПШ\r\nВнешний");

            this.SetOuterCANCell(1, 3, true, 1035, 4, DriveParamDataType.IntDec, "Текущая позиция", "Dd7");
            this.SetOuterCANCell(1, 4, true, 1032, 4, DriveParamDataType.Float, "Текущая скорость", "");
            this.SetOuterCANCell(1, 5, true, 72, 4, DriveParamDataType.Float, "Вырабатываемый момент, %", "");

            this.SetOuterCANCell(2, 1, true, 70, 1024, DriveParamDataType.Bin, "Тип привода", "");
            this.SetOuterCANCell(2, 4, true, 1033, 4, DriveParamDataType.Float, "Заданная скорость", "");
            this.SetOuterCANCell(3, 4, true, 1049, 4, DriveParamDataType.Float, "Ошибка скорости", "");

            this.SetOuterCANCell(4, 1, false, 10, 4, DriveParamDataType.IntDec, "Ускорение/Замедление", "1 - 15000");
            this.SetOuterCANCell(4, 2, false, 6, 4, DriveParamDataType.Float, "Kp контура скорости", "0.00025 - 150");
            this.SetOuterCANCell(4, 3, false, 7, 4, DriveParamDataType.Float, "Ki контура скорости", "0.00025 - 150");
            this.SetOuterCANCell(4, 5, false, 8, 4, DriveParamDataType.Float, "Kобр. контура скорости", "1 - 500");
            
            this.SetOuterCANCell(5, 1, true, 1039, 4, DriveParamDataType.IntDec, "Статус контроллера", "0(OK) - 9");
            this.SetOuterCANCell(5, 2, false, 0, 4, DriveParamDataType.Float, "Kp контура тока", "1 - 25");
            this.SetOuterCANCell(5, 3, false, 2, 4, DriveParamDataType.Float, "Ki контура тока", "0 - 100");
        }

        /// <summary>
        /// One layout serves four parameter sets. paramSet goes into every cell's ID, so cells
        /// differ between sets and a file saved for one set does not match another.
        /// </summary>
        protected virtual void SetVelretorDa(byte paramSet)
        {
            this.SetTail();

            this.SetTitleCell(1, 1, "VELRETOR DA\r\nSoE\r\nParam set " + (paramSet + 1));
            
            this.SetSoECell(1, 2, false, (SERCOS_PARAM_TYPE.P), paramSet, 19, 0x620001, 4, DriveParamDataType.Float, "SpeedIn0Mul", "");
            this.SetSoECell(1, 3, false, (SERCOS_PARAM_TYPE.P), paramSet, 22, 0x620001, 4, DriveParamDataType.Float, "SpAccel", "(1/min)/s Default 40 000");
            this.SetSoECell(1, 4, false, (SERCOS_PARAM_TYPE.P), paramSet, 23, 0x620001, 4, DriveParamDataType.Float, "SpDecel", "(1/min)/s Default 40 000");

            this.SetSoECell(2, 2, false, (SERCOS_PARAM_TYPE.P), paramSet, 18, 0x620001, 4, DriveParamDataType.Float, "SpeedAmplL", "");
            this.SetSoECell(2, 3, false, (SERCOS_PARAM_TYPE.P), paramSet, 17, 0x620001, 4, DriveParamDataType.Float, "SpIntTmCnstL", "ms");

            this.SetSoECell(3, 2, false, (SERCOS_PARAM_TYPE.P), paramSet, 27, 0x620001, 4, DriveParamDataType.Float, "SpeedAmplH", "");
            this.SetSoECell(3, 3, false, (SERCOS_PARAM_TYPE.P), paramSet, 26, 0x620001, 4, DriveParamDataType.Float, "SpIntTmCnstH", "ms");

            this.SetSoECell(4, 2, false, (SERCOS_PARAM_TYPE.P), paramSet, 30, 0x620001, 4, DriveParamDataType.Float, "IGain", "");
            this.SetSoECell(4, 3, false, (SERCOS_PARAM_TYPE.P), paramSet, 31, 0x620001, 4, DriveParamDataType.Float, "IIntTime", "ms");

            this.SetSoECell(5, 2, false, (SERCOS_PARAM_TYPE.P), paramSet, 40, 0x620001, 4, DriveParamDataType.Float, "FluxGain", "");
            this.SetSoECell(5, 3, false, (SERCOS_PARAM_TYPE.P), paramSet, 41, 0x620001, 4, DriveParamDataType.Float, "FluxIntTime", "ms");
        }

        /// <summary>
        /// Every cell in this layout uses parameter set 0.
        /// </summary>
        protected virtual void SetVelretorDs()
        {
            this.SetTail();

            this.SetTitleCell(1, 1, "VELRETOR DS\r\nSoE");

            this.SetSoECell(1, 2, false, (SERCOS_PARAM_TYPE.P), 0, 132, 0x620000, 4, DriveParamDataType.Float, "Ref.in.Gain 0", "");
            this.SetSoECell(1, 3, false, (SERCOS_PARAM_TYPE.P), 0, 134, 0x620000, 4, DriveParamDataType.Float, "Ref.in.Gain 1", "");
            this.SetSoECell(1, 4, false, (SERCOS_PARAM_TYPE.P), 0, 135, 0x620000, 4, DriveParamDataType.Float, "Speed PreControl", "");
            this.SetSoECell(1, 5, false, (SERCOS_PARAM_TYPE.P), 0, 136, 0x620000, 4, DriveParamDataType.Float, "Accel PreControl", "");

            this.SetSoECell(2, 2, false, (SERCOS_PARAM_TYPE.P), 0, 119, 0x620000, 4, DriveParamDataType.Float, "Speed Prop VL", "");
            this.SetSoECell(2, 3, false, (SERCOS_PARAM_TYPE.P), 0, 120, 0x620000, 4, DriveParamDataType.Float, "Speed Prop V", "");
            this.SetSoECell(2, 4, false, (SERCOS_PARAM_TYPE.P), 0, 121, 0x620000, 4, DriveParamDataType.Float, "Speed Prop M", "");
            this.SetSoECell(2, 5, false, (SERCOS_PARAM_TYPE.P), 0, 122, 0x620000, 4, DriveParamDataType.Float, "Speed Prop H", "");
            
            this.SetSoECell(3, 2, false, (SERCOS_PARAM_TYPE.P), 0, 123, 0x620000, 4, DriveParamDataType.Float, "Speed Int VL", "");
            this.SetSoECell(3, 3, false, (SERCOS_PARAM_TYPE.P), 0, 124, 0x620000, 4, DriveParamDataType.Float, "Speed Int V", "");
            this.SetSoECell(3, 4, false, (SERCOS_PARAM_TYPE.P), 0, 125, 0x620000, 4, DriveParamDataType.Float, "Speed Int M", "");
            this.SetSoECell(3, 5, false, (SERCOS_PARAM_TYPE.P), 0, 126, 0x620000, 4, DriveParamDataType.Float, "Speed Int H", "");

            this.SetSoECell(4, 2, false, (SERCOS_PARAM_TYPE.P), 0, 127, 0x620000, 4, DriveParamDataType.Float, "Speed Diff VL", "");
            this.SetSoECell(4, 3, false, (SERCOS_PARAM_TYPE.P), 0, 128, 0x620000, 4, DriveParamDataType.Float, "Speed Diff V", "");
            this.SetSoECell(4, 4, false, (SERCOS_PARAM_TYPE.P), 0, 129, 0x620000, 4, DriveParamDataType.Float, "Speed Diff M", "");
            this.SetSoECell(4, 5, false, (SERCOS_PARAM_TYPE.P), 0, 130, 0x620000, 4, DriveParamDataType.Float, "Speed Diff H", "");

            this.SetSoECell(5, 1, false, (SERCOS_PARAM_TYPE.P), 0, 131, 0x620000, 4, DriveParamDataType.Float, "AntiWindUp gain", "");
            // A leading zero does not make a C# integer literal octal, so 040, 062 and 063 are
            // decimal 40, 62 and 63.
            this.SetSoECell(5, 2, false, (SERCOS_PARAM_TYPE.P), 0, 040, 0x120000, 4, DriveParamDataType.UIntDec, "Acceleration", "limit");
            this.SetSoECell(5, 4, false, (SERCOS_PARAM_TYPE.P), 0, 062, 0x620000, 4, DriveParamDataType.Float, "Current Prop Gain", "");
            this.SetSoECell(5, 5, false, (SERCOS_PARAM_TYPE.P), 0, 063, 0x620000, 4, DriveParamDataType.Float, "Current Int Gain", "");
        }

        /// <summary>
        /// S3 layout with S and P parameters, structure instance and element 0; the feedback cells
        /// at (5,2) and (5,3) are read-only.
        /// </summary>
        protected virtual void SetIndradriveS3()
        {
            this.SetTail();

            this.SetTitleCell(1, 1, "Indradrive\r\nSERCOS III");

            this.SetSercos3Cell(1, 3, false, SERCOS_PARAM_TYPE.S, 0, 104, 0, 0, 0x2110001, 2,
                                DriveParamDataType.UIntDec, "Position loop Kv", "1000/min 0-655.35; def 1.00");

            this.SetSercos3Cell(2, 2, false, SERCOS_PARAM_TYPE.P, 0, 180, 0, 0, 0x110001, 2,
                                DriveParamDataType.UIntDec, "Acc feedforward smoot time", "0-10000 us; def 0");
            this.SetSercos3Cell(2, 3, false, SERCOS_PARAM_TYPE.P, 0, 1126, 0, 0, 0x4120001, 2,
                                DriveParamDataType.UIntDec, "Acc feedforward", "mNm/(rad/s²); def 0");
            this.SetSercos3Cell(2, 4, false, SERCOS_PARAM_TYPE.S, 0, 348, 0, 0, 0x4120001, 2,
                                DriveParamDataType.UIntDec, "Acc feedforward gain", "mNm/(rad/s²); def 0");
            
            this.SetSercos3Cell(3, 2, false, SERCOS_PARAM_TYPE.S, 0, 100, 0, 0, 0x4120001, 4,
                                DriveParamDataType.UIntDec, "Vel prop gain", "def 0.05");
            this.SetSercos3Cell(3, 3, false, SERCOS_PARAM_TYPE.S, 0, 101, 0, 0, 0x1110001, 4,
                                DriveParamDataType.UIntDec, "Vel int time ms", "0-6553.5; def 100");
            
            this.SetSercos3Cell(4, 2, false, SERCOS_PARAM_TYPE.S, 0, 106, 0, 0, 0x2110001, 4,
                                DriveParamDataType.UIntDec, "Current prop gain", "0-655; def 8");
            this.SetSercos3Cell(4, 3, false, SERCOS_PARAM_TYPE.S, 0, 107, 0, 0, 0x1110001, 4,
                                DriveParamDataType.UIntDec, "Current int time", "ms; def 2");
            // 092 is decimal 92, as 051 and 040 below are decimal 51 and 40.
            this.SetSercos3Cell(4, 4, false, SERCOS_PARAM_TYPE.S, 0, 092, 0, 0, 0x1210001, 2,
                                DriveParamDataType.UIntDec, "Torque limit", "%; def 2");

            this.SetSercos3Cell(5, 2, true, SERCOS_PARAM_TYPE.S, 0, 051, 0, 0, 0x74220001, 4,
                                DriveParamDataType.IntDec, "Pos feedback", "");
            this.SetSercos3Cell(5, 3, true, SERCOS_PARAM_TYPE.S, 0, 040, 0, 0, 0x74220001, 4,
                                DriveParamDataType.IntDec, "Vel feedback", "");

        }

        /// <summary>
        /// Builds the text that SaveParameters writes and HandleContent reads back. After the ';'
        /// header comes one data.ToString() line for each editable tagged cell whose interface is
        /// S2, S3, SoE, CoE or Outer; EoE and CAN cells are not written. Every line ends with
        /// "\r\n", the last one too. A cell that throws is skipped.
        /// </summary>
        public override string ToString()
		{
			List<String> lines = new List<string>();

            // The header starts with ';' so that HandleContent skips it on load. Example: type VELRETOR
            // DS on drive 5 gives ";VELRETOR DS SoE Drive №  5", with two spaces before the number.
            string str = ";";
            str += EnumUtilities.GetDescription(this._slave_type);
            str += " ";
            str += "Drive № ";
            str += " ";
            str += this._drive_number;

            lines.Add(str);

            LabLabelEditControl l = null;
            DriveParamData data;

            for (int i = 0; i < this.labTailDriveParamControl1.Count; i++)
            {
                try
                {
                    l = this.labTailDriveParamControl1.GetControl(i);

                    if (l == null)
                    {
                        continue;
                    }
                    if (l.ReadOnly)
                    {
                        continue;
                    }

                    data = l.Tag as DriveParamData;
                    if (data == null)
                    {
                        continue;
                    }
                    switch (data.iface)
                    {
                        case IfaceDevTypes.S2:
                        case IfaceDevTypes.S3:
                        case IfaceDevTypes.SoE:
                        case IfaceDevTypes.CoE:
                        case IfaceDevTypes.Outer:
                            break;

                        default:
                            continue;
                    }

                    str = data.ToString();
                    lines.Add(str);
                }
                catch { }
            }

            str = "";
            foreach (string l_str in lines)
            {
                str += l_str;
                str += "\r\n";
            }

            return str;
        }
    }
}
