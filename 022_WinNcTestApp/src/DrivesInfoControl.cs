/*
 * A WinForms user control that shows live state for up to 32 NC drives in a grid, one row per
 * drive, and lets the operator enable, activate or clear errors on the selected drive.
 * NcDataUpdate pulls a fresh snapshot of drive operation data from _server, plus deviation data
 * when that column is shown. It compares the snapshot with the cached one and swaps it in between
 * LockGui and UnlockGui. GuiUpdate then either reorders the rows after a (re)connection or
 * repaints every cell from the cached snapshot. Each row's Tag carries the real drive index, so
 * row position and drive number can differ. The checkboxes switch between two sets of status
 * columns, the deviation column, and raw versus formatted numbers.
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
    /// Class for drives information
    /// </summary>
    public class DrivesInfoControl : AbstractNcBaseControl
    {
        #region Members

        protected IContainer components;
        protected System.Windows.Forms.CheckBox checkBox_drv_info_data_format;
        protected System.Windows.Forms.CheckBox checkBox_drv_info_show_drv_en_btn;
        protected System.Windows.Forms.Button button_en_dis_drive;
        protected System.Windows.Forms.Button button_act_deact_drive;
        protected System.Windows.Forms.DataGridView dataGridView_drives_info;
        protected System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1;
        protected System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2;

        /// <summary>
        /// Cached snapshot of operation data for all drives. It is replaced only by NcDataUpdate,
        /// and read by the painting code and by UpdateButtons through drives[index].
        /// </summary>
        protected ALL_DRIVES_OPER_T _oper_data;
        /// <summary>
        /// Cached per-drive motion and deviation data. It is refreshed only while the deviation
        /// column is shown, and is read by UpdateGuiDrivesInfoDrive_EmDev.
        /// </summary>
        protected NcDriverAllDrivesMotData _dr_mot_info;

        protected CheckBox checkBox_show_emerg_dev;
        protected CheckBox checkBox_show_drive_status;

        /// <summary>
        /// Mirror of checkBox_show_emerg_dev.Checked, kept in step by UpdateEmDevRowVisible.
        /// NcDataUpdate and UpdateGuiDrivesInfo read this flag instead of the checkbox.
        /// </summary>
        protected bool b_show_emerg_dev;
        /// <summary>
        /// Mirror of checkBox_show_drive_status.Checked, kept in step by UpdateStatusRowVisible. It
        /// picks which of the two mutually exclusive status column sets is painted.
        /// </summary>
        protected bool b_show_drive_status;

        /// <summary>
        /// Drive index, not row index, of the selected row, taken from that row's Tag. It is -1
        /// when nothing is selected or the Tag could not be read. Every button handler returns at
        /// once while it is negative.
        /// </summary>
        protected int _active_drive_index = -1;

        /// <summary>
        /// Colour scheme shared by all cell painters: _win_color for a normal attached cell,
        /// _dis_color for an unattached drive or unchecked data, _ok_color when a flag is set,
        /// _no_color when it is missing or a fault flag is raised, _red_color for an emergency
        /// stop, and _mot_color for motion or easy startup.
        /// </summary>
        protected Color _win_color;
        protected Color _dis_color;
        protected Color _ok_color;
        protected Color _no_color;
        protected Color _red_color;

        protected Button button_clear_drive_error;
        protected Color _mot_color;
        private Label label_drive_num;
        private DataGridViewTextBoxColumn Column_drv_index;
        private DataGridViewTextBoxColumn Column_drv_enable;
        private DataGridViewTextBoxColumn Column_drv_active;
        private DataGridViewTextBoxColumn Column_drv_ready;
        private DataGridViewTextBoxColumn Column_drv_ref;
        private DataGridViewTextBoxColumn Column_drv_status_enable;
        private DataGridViewTextBoxColumn Column_drv_status_active;
        private DataGridViewTextBoxColumn Column_drv_status_power;
        private DataGridViewTextBoxColumn Column_drv_status_ready;
        private DataGridViewTextBoxColumn Column_drv_status_warn_err;
        private DataGridViewTextBoxColumn Column_drv_status_switch;
        private DataGridViewTextBoxColumn Column_drv_status_prog_switch;
        private DataGridViewTextBoxColumn Column_drv_status_em_startup;
        private DataGridViewTextBoxColumn Column_drv_status_over;
        private DataGridViewTextBoxColumn Column_drv_stop;
        private DataGridViewTextBoxColumn Column_drv_master_slave;
        private DataGridViewTextBoxColumn Column_drv_type;
        private DataGridViewTextBoxColumn Column_drv_ax;
        private DataGridViewTextBoxColumn Column_drv_channel;
        private DataGridViewTextBoxColumn Column_drv_mot;
        private DataGridViewTextBoxColumn Column_drv_cmd_pos;
        private DataGridViewTextBoxColumn Column_drv_cur_pos;
        private DataGridViewTextBoxColumn Column_drv_reg_vel;
        private DataGridViewTextBoxColumn Column_drv_torq;
        private DataGridViewTextBoxColumn Column_drv_zero_shift;

        /// <summary>
        /// False until GuiUpdate has run StartGuiDrivesInfo for the current connection.
        /// NcDataUpdate sets it back to false whenever the server is unavailable. While it is
        /// false, NcDataUpdate adopts every snapshot without comparing, and GuiUpdate rebuilds the
        /// row order before painting cells.
        /// </summary>
        protected bool _b_was_connected;

        #endregion

        #region Constructor, Disposer, InitializeComponent

        public DrivesInfoControl()
        {
            _win_color = Color.LightGray;
            _dis_color = Color.DarkGray;
            _ok_color = Color.Green;
            _no_color = Color.MistyRose;
            _red_color = Color.Red;
            _mot_color = Color.GreenYellow;

            // Starting disconnected makes the first GuiUpdate after connection run
            // StartGuiDrivesInfo and sort the rows.
            _b_was_connected = false;

            // _oper_data
            _oper_data = new ALL_DRIVES_OPER_T();
            // The snapshot must be initialized before InitDataGrig, because the painters for old
            // status and deviations read _oper_data.drives[i] even for unattached rows.
            _oper_data.Init();

            _dr_mot_info = new NcDriverAllDrivesMotData();

            // The child controls and columns are created here, so every later step in the
            // constructor that touches a control must come after this call.
            InitializeComponent();

            // Fills all 32 rows with placeholder values and identity Tags, so the grid has content
            // before any NC data arrives.
            InitDataGrig();

            ReallocateControls();

            // Setting Visible directly is needed here, because the checkbox's CheckedChanged
            // handler has not been raised yet and so has not synced the button.
            button_en_dis_drive.Visible = checkBox_drv_info_show_drv_en_btn.Checked;

            // A CheckBox starts unchecked, so these assignments do not change the value and raise
            // no CheckedChanged event. That is why the flags and column visibility are synced by
            // hand on the next lines.
            checkBox_show_emerg_dev.Checked = false;
            checkBox_show_drive_status.Checked = false;

            b_show_emerg_dev = checkBox_show_emerg_dev.Checked;
            b_show_drive_status = checkBox_show_drive_status.Checked;

            // With both checkboxes off, this hides the deviation column and shows the older
            // Enable/Active/Ready/Ref columns instead of the extended status set.
            UpdateEmDevRowVisible();
            UpdateStatusRowVisible();

        }

        /// <summary>
        /// Освободить ресурсы
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Only managed disposal releases the designer container. A finalizer pass (disposing
            // false) goes straight to the base class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// InitializeComponent
        /// </summary>
        protected void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this.checkBox_drv_info_data_format = new System.Windows.Forms.CheckBox();
            this.checkBox_drv_info_show_drv_en_btn = new System.Windows.Forms.CheckBox();
            this.button_en_dis_drive = new System.Windows.Forms.Button();
            this.button_act_deact_drive = new System.Windows.Forms.Button();
            this.dataGridView_drives_info = new System.Windows.Forms.DataGridView();
            this.checkBox_show_emerg_dev = new System.Windows.Forms.CheckBox();
            this.checkBox_show_drive_status = new System.Windows.Forms.CheckBox();
            this.button_clear_drive_error = new System.Windows.Forms.Button();
            this.label_drive_num = new System.Windows.Forms.Label();
            this.Column_drv_index = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_drv_enable = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_drv_active = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_drv_ready = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_drv_ref = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_drv_status_enable = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_drv_status_active = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_drv_status_power = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_drv_status_ready = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_drv_status_warn_err = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_drv_status_switch = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_drv_status_prog_switch = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_drv_status_em_startup = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_drv_status_over = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_drv_stop = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_drv_master_slave = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_drv_type = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_drv_ax = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_drv_channel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_drv_mot = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_drv_cmd_pos = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_drv_cur_pos = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_drv_reg_vel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_drv_torq = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column_drv_zero_shift = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_drives_info)).BeginInit();
            this.SuspendLayout();
            // 
            // checkBox_drv_info_data_format
            // 
            this.checkBox_drv_info_data_format.AutoSize = true;
            this.checkBox_drv_info_data_format.Location = new System.Drawing.Point(252, 229);
            this.checkBox_drv_info_data_format.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.checkBox_drv_info_data_format.Name = "checkBox_drv_info_data_format";
            this.checkBox_drv_info_data_format.Size = new System.Drawing.Size(88, 17);
            this.checkBox_drv_info_data_format.TabIndex = 1;
            this.checkBox_drv_info_data_format.Text = "В дискретах";
            this.checkBox_drv_info_data_format.UseVisualStyleBackColor = true;
            // 
            // checkBox_drv_info_show_drv_en_btn
            // 
            this.checkBox_drv_info_show_drv_en_btn.AutoSize = true;
            this.checkBox_drv_info_show_drv_en_btn.Location = new System.Drawing.Point(7, 311);
            this.checkBox_drv_info_show_drv_en_btn.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.checkBox_drv_info_show_drv_en_btn.Name = "checkBox_drv_info_show_drv_en_btn";
            this.checkBox_drv_info_show_drv_en_btn.Size = new System.Drawing.Size(103, 17);
            this.checkBox_drv_info_show_drv_en_btn.TabIndex = 2;
            this.checkBox_drv_info_show_drv_en_btn.Text = "Разр. вкл/откл";
            this.checkBox_drv_info_show_drv_en_btn.UseVisualStyleBackColor = true;
            this.checkBox_drv_info_show_drv_en_btn.CheckedChanged += new System.EventHandler(this.checkBox_drv_info_show_drv_en_btn_CheckedChanged);
            // 
            // button_en_dis_drive
            // 
            this.button_en_dis_drive.Location = new System.Drawing.Point(137, 307);
            this.button_en_dis_drive.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.button_en_dis_drive.Name = "button_en_dis_drive";
            this.button_en_dis_drive.Size = new System.Drawing.Size(120, 25);
            this.button_en_dis_drive.TabIndex = 3;
            this.button_en_dis_drive.Text = "Нет привода";
            this.button_en_dis_drive.UseVisualStyleBackColor = true;
            this.button_en_dis_drive.Click += new System.EventHandler(this.button_en_dis_drive_Click);
            // 
            // button_act_deact_drive
            // 
            this.button_act_deact_drive.Location = new System.Drawing.Point(623, 303);
            this.button_act_deact_drive.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.button_act_deact_drive.Name = "button_act_deact_drive";
            this.button_act_deact_drive.Size = new System.Drawing.Size(120, 25);
            this.button_act_deact_drive.TabIndex = 4;
            this.button_act_deact_drive.Text = "Нет привода";
            this.button_act_deact_drive.UseVisualStyleBackColor = true;
            this.button_act_deact_drive.Click += new System.EventHandler(this.button_act_deact_drive_Click);
            // 
            // dataGridView_drives_info
            // 
            this.dataGridView_drives_info.AllowUserToAddRows = false;
            this.dataGridView_drives_info.AllowUserToDeleteRows = false;
            this.dataGridView_drives_info.AllowUserToResizeColumns = false;
            this.dataGridView_drives_info.AllowUserToResizeRows = false;
            this.dataGridView_drives_info.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView_drives_info.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView_drives_info.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView_drives_info.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_drives_info.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column_drv_index,
            this.Column_drv_enable,
            this.Column_drv_active,
            this.Column_drv_ready,
            this.Column_drv_ref,
            this.Column_drv_status_enable,
            this.Column_drv_status_active,
            this.Column_drv_status_power,
            this.Column_drv_status_ready,
            this.Column_drv_status_warn_err,
            this.Column_drv_status_switch,
            this.Column_drv_status_prog_switch,
            this.Column_drv_status_em_startup,
            this.Column_drv_status_over,
            this.Column_drv_stop,
            this.Column_drv_master_slave,
            this.Column_drv_type,
            this.Column_drv_ax,
            this.Column_drv_channel,
            this.Column_drv_mot,
            this.Column_drv_cmd_pos,
            this.Column_drv_cur_pos,
            this.Column_drv_reg_vel,
            this.Column_drv_torq,
            this.Column_drv_zero_shift});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 7.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.ActiveCaption;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView_drives_info.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView_drives_info.Location = new System.Drawing.Point(7, 0);
            this.dataGridView_drives_info.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.dataGridView_drives_info.MultiSelect = false;
            this.dataGridView_drives_info.Name = "dataGridView_drives_info";
            this.dataGridView_drives_info.ReadOnly = true;
            this.dataGridView_drives_info.RowHeadersVisible = false;
            this.dataGridView_drives_info.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.dataGridView_drives_info.RowTemplate.Height = 16;
            this.dataGridView_drives_info.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridView_drives_info.ShowCellErrors = false;
            this.dataGridView_drives_info.ShowEditingIcon = false;
            this.dataGridView_drives_info.ShowRowErrors = false;
            this.dataGridView_drives_info.Size = new System.Drawing.Size(752, 222);
            this.dataGridView_drives_info.TabIndex = 0;
            this.dataGridView_drives_info.SelectionChanged += new System.EventHandler(this.dataGridView_drives_info_SelectionChanged);
            // 
            // checkBox_show_emerg_dev
            // 
            this.checkBox_show_emerg_dev.AutoSize = true;
            this.checkBox_show_emerg_dev.Location = new System.Drawing.Point(406, 229);
            this.checkBox_show_emerg_dev.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.checkBox_show_emerg_dev.Name = "checkBox_show_emerg_dev";
            this.checkBox_show_emerg_dev.Size = new System.Drawing.Size(87, 17);
            this.checkBox_show_emerg_dev.TabIndex = 5;
            this.checkBox_show_emerg_dev.Text = "Отклонения";
            this.checkBox_show_emerg_dev.UseVisualStyleBackColor = true;
            this.checkBox_show_emerg_dev.CheckedChanged += new System.EventHandler(this.checkBox_show_emerg_dev_CheckedChanged);
            // 
            // checkBox_show_drive_status
            // 
            this.checkBox_show_drive_status.AutoSize = true;
            this.checkBox_show_drive_status.Location = new System.Drawing.Point(610, 229);
            this.checkBox_show_drive_status.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.checkBox_show_drive_status.Name = "checkBox_show_drive_status";
            this.checkBox_show_drive_status.Size = new System.Drawing.Size(60, 17);
            this.checkBox_show_drive_status.TabIndex = 6;
            this.checkBox_show_drive_status.Text = "Статус";
            this.checkBox_show_drive_status.UseVisualStyleBackColor = true;
            this.checkBox_show_drive_status.CheckedChanged += new System.EventHandler(this.checkBox_show_drive_status_CheckedChanged);
            // 
            // button_clear_drive_error
            // 
            this.button_clear_drive_error.Location = new System.Drawing.Point(288, 307);
            this.button_clear_drive_error.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.button_clear_drive_error.Name = "button_clear_drive_error";
            this.button_clear_drive_error.Size = new System.Drawing.Size(120, 25);
            this.button_clear_drive_error.TabIndex = 7;
            this.button_clear_drive_error.Text = "Очист.ош.";
            this.button_clear_drive_error.UseVisualStyleBackColor = true;
            this.button_clear_drive_error.Click += new System.EventHandler(this.button_clear_drive_error_Click);
            // 
            // label_drive_num
            // 
            this.label_drive_num.Location = new System.Drawing.Point(22, 226);
            this.label_drive_num.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label_drive_num.Name = "label_drive_num";
            this.label_drive_num.Size = new System.Drawing.Size(160, 20);
            this.label_drive_num.TabIndex = 8;
            this.label_drive_num.Text = "Привод ";
            // 
            // Column_drv_index
            // 
            this.Column_drv_index.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Column_drv_index.Frozen = true;
            this.Column_drv_index.HeaderText = "#";
            this.Column_drv_index.Name = "Column_drv_index";
            this.Column_drv_index.ReadOnly = true;
            this.Column_drv_index.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column_drv_index.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_drv_index.Width = 20;
            // 
            // Column_drv_enable
            // 
            this.Column_drv_enable.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Column_drv_enable.HeaderText = "E";
            this.Column_drv_enable.Name = "Column_drv_enable";
            this.Column_drv_enable.ReadOnly = true;
            this.Column_drv_enable.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column_drv_enable.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_drv_enable.Width = 20;
            // 
            // Column_drv_active
            // 
            this.Column_drv_active.HeaderText = "A";
            this.Column_drv_active.Name = "Column_drv_active";
            this.Column_drv_active.ReadOnly = true;
            this.Column_drv_active.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column_drv_active.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_drv_active.Width = 20;
            // 
            // Column_drv_ready
            // 
            this.Column_drv_ready.HeaderText = "Rd";
            this.Column_drv_ready.Name = "Column_drv_ready";
            this.Column_drv_ready.ReadOnly = true;
            this.Column_drv_ready.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column_drv_ready.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_drv_ready.Width = 26;
            // 
            // Column_drv_ref
            // 
            this.Column_drv_ref.HeaderText = "Rf";
            this.Column_drv_ref.Name = "Column_drv_ref";
            this.Column_drv_ref.ReadOnly = true;
            this.Column_drv_ref.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column_drv_ref.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_drv_ref.Width = 23;
            // 
            // Column_drv_status_enable
            // 
            this.Column_drv_status_enable.HeaderText = "E";
            this.Column_drv_status_enable.Name = "Column_drv_status_enable";
            this.Column_drv_status_enable.ReadOnly = true;
            this.Column_drv_status_enable.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column_drv_status_enable.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_drv_status_enable.Width = 18;
            // 
            // Column_drv_status_active
            // 
            this.Column_drv_status_active.HeaderText = "A";
            this.Column_drv_status_active.Name = "Column_drv_status_active";
            this.Column_drv_status_active.ReadOnly = true;
            this.Column_drv_status_active.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column_drv_status_active.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_drv_status_active.Width = 18;
            // 
            // Column_drv_status_power
            // 
            this.Column_drv_status_power.HeaderText = "Pw";
            this.Column_drv_status_power.Name = "Column_drv_status_power";
            this.Column_drv_status_power.ReadOnly = true;
            this.Column_drv_status_power.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column_drv_status_power.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_drv_status_power.Width = 20;
            // 
            // Column_drv_status_ready
            // 
            this.Column_drv_status_ready.HeaderText = "Rd";
            this.Column_drv_status_ready.Name = "Column_drv_status_ready";
            this.Column_drv_status_ready.ReadOnly = true;
            this.Column_drv_status_ready.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column_drv_status_ready.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_drv_status_ready.Width = 20;
            // 
            // Column_drv_status_warn_err
            // 
            this.Column_drv_status_warn_err.HeaderText = "Er";
            this.Column_drv_status_warn_err.Name = "Column_drv_status_warn_err";
            this.Column_drv_status_warn_err.ReadOnly = true;
            this.Column_drv_status_warn_err.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column_drv_status_warn_err.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_drv_status_warn_err.Width = 23;
            // 
            // Column_drv_status_switch
            // 
            this.Column_drv_status_switch.HeaderText = "Sw";
            this.Column_drv_status_switch.Name = "Column_drv_status_switch";
            this.Column_drv_status_switch.ReadOnly = true;
            this.Column_drv_status_switch.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column_drv_status_switch.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_drv_status_switch.Width = 28;
            // 
            // Column_drv_status_prog_switch
            // 
            this.Column_drv_status_prog_switch.HeaderText = "PrSw";
            this.Column_drv_status_prog_switch.Name = "Column_drv_status_prog_switch";
            this.Column_drv_status_prog_switch.ReadOnly = true;
            this.Column_drv_status_prog_switch.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column_drv_status_prog_switch.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_drv_status_prog_switch.Width = 38;
            // 
            // Column_drv_status_em_startup
            // 
            this.Column_drv_status_em_startup.HeaderText = "EmEs";
            this.Column_drv_status_em_startup.Name = "Column_drv_status_em_startup";
            this.Column_drv_status_em_startup.ReadOnly = true;
            this.Column_drv_status_em_startup.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column_drv_status_em_startup.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_drv_status_em_startup.Width = 40;
            // 
            // Column_drv_status_over
            // 
            this.Column_drv_status_over.HeaderText = "Ov";
            this.Column_drv_status_over.Name = "Column_drv_status_over";
            this.Column_drv_status_over.ReadOnly = true;
            this.Column_drv_status_over.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column_drv_status_over.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_drv_status_over.Width = 27;
            // 
            // Column_drv_stop
            // 
            this.Column_drv_stop.HeaderText = "St";
            this.Column_drv_stop.Name = "Column_drv_stop";
            this.Column_drv_stop.ReadOnly = true;
            this.Column_drv_stop.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column_drv_stop.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_drv_stop.Width = 23;
            // 
            // Column_drv_master_slave
            // 
            this.Column_drv_master_slave.HeaderText = "M";
            this.Column_drv_master_slave.Name = "Column_drv_master_slave";
            this.Column_drv_master_slave.ReadOnly = true;
            this.Column_drv_master_slave.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column_drv_master_slave.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_drv_master_slave.Width = 22;
            // 
            // Column_drv_type
            // 
            this.Column_drv_type.HeaderText = "Тип";
            this.Column_drv_type.Name = "Column_drv_type";
            this.Column_drv_type.ReadOnly = true;
            this.Column_drv_type.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column_drv_type.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_drv_type.Width = 30;
            // 
            // Column_drv_ax
            // 
            this.Column_drv_ax.HeaderText = "Ось";
            this.Column_drv_ax.Name = "Column_drv_ax";
            this.Column_drv_ax.ReadOnly = true;
            this.Column_drv_ax.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column_drv_ax.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_drv_ax.Width = 31;
            // 
            // Column_drv_channel
            // 
            this.Column_drv_channel.HeaderText = "Кн";
            this.Column_drv_channel.Name = "Column_drv_channel";
            this.Column_drv_channel.ReadOnly = true;
            this.Column_drv_channel.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column_drv_channel.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_drv_channel.Width = 26;
            // 
            // Column_drv_mot
            // 
            this.Column_drv_mot.HeaderText = "Дв";
            this.Column_drv_mot.Name = "Column_drv_mot";
            this.Column_drv_mot.ReadOnly = true;
            this.Column_drv_mot.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.Column_drv_mot.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_drv_mot.Width = 26;
            // 
            // Column_drv_cmd_pos
            // 
            this.Column_drv_cmd_pos.HeaderText = "Кмд Поз";
            this.Column_drv_cmd_pos.Name = "Column_drv_cmd_pos";
            this.Column_drv_cmd_pos.ReadOnly = true;
            this.Column_drv_cmd_pos.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_drv_cmd_pos.Width = 50;
            // 
            // Column_drv_cur_pos
            // 
            this.Column_drv_cur_pos.HeaderText = "Тек Поз";
            this.Column_drv_cur_pos.Name = "Column_drv_cur_pos";
            this.Column_drv_cur_pos.ReadOnly = true;
            this.Column_drv_cur_pos.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_drv_cur_pos.Width = 50;
            // 
            // Column_drv_reg_vel
            // 
            this.Column_drv_reg_vel.HeaderText = "Вых рег";
            this.Column_drv_reg_vel.Name = "Column_drv_reg_vel";
            this.Column_drv_reg_vel.ReadOnly = true;
            this.Column_drv_reg_vel.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_drv_reg_vel.Width = 50;
            // 
            // Column_drv_torq
            // 
            this.Column_drv_torq.HeaderText = "Момент";
            this.Column_drv_torq.Name = "Column_drv_torq";
            this.Column_drv_torq.ReadOnly = true;
            this.Column_drv_torq.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_drv_torq.Width = 40;
            // 
            // Column_drv_zero_shift
            // 
            this.Column_drv_zero_shift.HeaderText = "Смещ 0";
            this.Column_drv_zero_shift.Name = "Column_drv_zero_shift";
            this.Column_drv_zero_shift.ReadOnly = true;
            this.Column_drv_zero_shift.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Column_drv_zero_shift.Width = 50;
            // 
            // DrivesInfoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label_drive_num);
            this.Controls.Add(this.button_clear_drive_error);
            this.Controls.Add(this.checkBox_show_drive_status);
            this.Controls.Add(this.checkBox_show_emerg_dev);
            this.Controls.Add(this.dataGridView_drives_info);
            this.Controls.Add(this.button_act_deact_drive);
            this.Controls.Add(this.button_en_dis_drive);
            this.Controls.Add(this.checkBox_drv_info_show_drv_en_btn);
            this.Controls.Add(this.checkBox_drv_info_data_format);
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "DrivesInfoControl";
            this.Size = new System.Drawing.Size(774, 347);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_drives_info)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Controls events handlers

        #region CheckBox

        /// <summary>
        /// Отображать ли кнопки открытия/закрытия приводов
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBox_drv_info_show_drv_en_btn_CheckedChanged(object sender, EventArgs e)
        {
            // Showing or hiding the enable/disable button raises _data_changed, so the next GUI
            // cycle repaints the button captions.
            button_en_dis_drive.Visible = checkBox_drv_info_show_drv_en_btn.Checked;
            _data_changed = true;
        }

        #endregion

        #endregion

        #region Overrided methods

        /// <summary>
        /// Переразметка контролов
        /// </summary>
        protected override void ReallocateControls()
        {
            // Layout: the grid fills the client area except two strips of y_gap height at the
            // bottom, and each strip is split into four equal cells. For a 774×347 client: y_h =
            // 307 and w_ = 193. The first strip sits at y = 307 with x = 0, 193, 386, 579, and its
            // last cell takes the remaining width of 195. The second strip sits at y = 327.
            int cli_w = ClientSize.Width;
            int cli_h = ClientSize.Height;
            int y_gap = 20;
            int y_h = cli_h - 2 * y_gap;
            int xx = 0;

            int prop;
            int w_;

            try
            {
                prop = 4;
                w_ = cli_w / prop;

                dataGridView_drives_info.SetBounds(0, 0, cli_w, cli_h - 2 * y_gap, BoundsSpecified.All);

                label_drive_num.SetBounds(xx, y_h, w_, y_gap, BoundsSpecified.All);
                xx += w_;

                checkBox_drv_info_data_format.SetBounds(xx, y_h, w_, y_gap, BoundsSpecified.All);
                xx += w_;

                checkBox_show_emerg_dev.SetBounds(xx, y_h, w_, y_gap, BoundsSpecified.All);
                xx += w_;

                // The last control in each strip gets cli_w - xx rather than w_, so the pixels
                // lost to integer division go to the rightmost control.
                checkBox_show_drive_status.SetBounds(xx, y_h, (cli_w - xx), y_gap, BoundsSpecified.All);

                prop = 4;
                w_ = cli_w / prop;
                // Moves down by one strip height for the second row of buttons. xx is reset so
                // that row also starts at the left edge.
                y_h += y_gap;
                xx = 0;

                checkBox_drv_info_show_drv_en_btn.SetBounds(xx, y_h, w_, y_gap, BoundsSpecified.All);
                xx += w_;

                button_en_dis_drive.SetBounds(xx, y_h, w_, y_gap, BoundsSpecified.All);
                xx += w_;

                button_clear_drive_error.SetBounds(xx, y_h, w_, y_gap, BoundsSpecified.All);
                xx += w_;

                button_act_deact_drive.SetBounds(xx, y_h, (cli_w - xx), y_gap, BoundsSpecified.All);
            }
            catch
            {
            }

            // Forces a repaint after the bounds change. It runs even when an exception from
            // SetBounds was swallowed above.
            Invalidate();

        }

        /// <summary>
        /// Обновить видимость кнопок
        /// </summary>
        private void UpdateButtons()
        {
            // With no snapshot or no selection, the captions fall back to their default texts and
            // the label shows the no-drive text. The method returns early here, so _data_changed
            // is not raised on this path.
            if ((_oper_data.drives == null) || (_active_drive_index < 0))
            {
                TextControlUtilities.SetText(label_drive_num, "Нет привода");
                TextControlUtilities.SetText(button_en_dis_drive, "Включить", false);
                TextControlUtilities.SetText(button_act_deact_drive, "Активировать", false);
                TextControlUtilities.SetText(button_clear_drive_error, "Снять ош.", false);

                return;
            }

            if (!button_en_dis_drive.Visible)
            {
                TextControlUtilities.SetText(button_en_dis_drive, "", false);
            }

            try
            {
                // The label shows a 1-based drive number: a drive index of 0 is shown as "Привод
                // 1".
                TextControlUtilities.SetText(label_drive_num, "Привод " + (_active_drive_index + 1));

                // The caption offers the opposite of the current state. If the Enable flag is set
                // in DriveStatus, the button offers to switch the drive off; otherwise it offers
                // to switch it on.
                if (_oper_data.drives[_active_drive_index].DriveStatus.HasFlag(DriveStatusFlags.Enable))
                {
                    TextControlUtilities.SetText(button_en_dis_drive, "Отключить", true);
                }
                else
                {
                    TextControlUtilities.SetText(button_en_dis_drive, "Включить", true);
                }

                // Same rule for activation: the Active flag set gives the deactivate caption, and
                // the flag clear gives the activate caption.
                if (_oper_data.drives[_active_drive_index].DriveStatus.HasFlag(DriveStatusFlags.Active))
                {
                    TextControlUtilities.SetText(button_act_deact_drive, "Деактивировать", true);
                }
                else
                {
                    TextControlUtilities.SetText(button_act_deact_drive, "Активировать", true);
                }

                TextControlUtilities.SetText(button_clear_drive_error, "Снять ош.", true);
            }
            catch
            {
            }

            _data_changed = true;

        }

        #endregion

        #region Events handlers

        private void dataGridView_drives_info_SelectionChanged(object sender, EventArgs e)
        {
            // An empty selection, for example after ClearSelection in StartGuiDrivesInfo, clears
            // the active drive, so the buttons stop acting on any drive.
            if ((dataGridView_drives_info.SelectedCells == null) || (dataGridView_drives_info.SelectedCells.Count <= 0))
            {
                _active_drive_index = -1;
                UpdateButtons();
                return;
            }

            try
            {
                // _active_drive_index holds the drive index stored in the row Tag.
                _active_drive_index = (int)dataGridView_drives_info.Rows[dataGridView_drives_info.SelectedCells[0].RowIndex].Tag;

                // When a cell other than the index column is clicked, the index cell of the same
                // row is selected instead. With MultiSelect off this replaces the selection and
                // raises this handler once more. On that pass the column index is 0, so no further
                // re-selection happens.
                if (dataGridView_drives_info.SelectedCells[0].ColumnIndex != 0)
                    dataGridView_drives_info[0, dataGridView_drives_info.SelectedCells[0].RowIndex].Selected = true;

                UpdateButtons();
            }
            catch
            {
                // A row whose Tag is not an int, or a failed row lookup, leaves the control with
                // no active drive. It never keeps a stale index.
                _active_drive_index = -1;
                UpdateButtons();
            }
        }

        private void button_act_deact_drive_Click(object sender, EventArgs e)
        {
            bool b_cur_active = false;
            bool b_can_activate = false;
            bool b_can_deactivate = false;

            // Without a selected drive there is nothing to toggle, so the method leaves before any
            // NC call and does not touch _data_changed.
            if (_active_drive_index < 0)
                return;

            try
            {
                if ((_server == null) || (_server.NcFunctions == null) || (_server.ConnectState != ConnectStates.Connected))
                    return;

                // The NC reports the current activation state and whether each transition is
                // allowed. Any error code other than NoError aborts, so no command is sent on
                // unknown state.
                if (_server.NcFunctions.IsDriveActive(_active_drive_index, out b_cur_active, 
                    out b_can_activate, out b_can_deactivate) != ErrorCodes.NoError)
                    return;

                // Toggle: an active drive is deactivated only if b_can_deactivate is true, and an
                // inactive one is activated only if b_can_activate is true. A disallowed
                // transition is silently ignored.
                if (b_cur_active)
                {
                    if (b_can_deactivate)
                        _server.NcFunctions.ActivateDrive(_active_drive_index, false);
                }
                else
                {
                    if (b_can_activate)
                        _server.NcFunctions.ActivateDrive(_active_drive_index, true);
                }
            }
            catch
            {
            }

            // This point is reached only when the toggle path ran to the end or threw. The early
            // returns inside the try skip it.
            _data_changed = true;

        }

        private void button_en_dis_drive_Click(object sender, EventArgs e)
        {
            bool b_cur_enabled = false;
            bool b_can_enable = false;
            bool b_can_disable = false;

            if (_active_drive_index < 0)
                return;

            try
            {
                if ((_server == null) || (_server.NcFunctions == null) || (_server.ConnectState != ConnectStates.Connected))
                    return;

                // Same pattern as activation: first ask the NC for the enable state and the
                // allowed transitions, then send EnableDrive with the inverted state only when
                // that transition is permitted.
                if (_server.NcFunctions.IsDriveEnabled(_active_drive_index, out b_cur_enabled, 
                    out b_can_enable, out b_can_disable) != ErrorCodes.NoError)
                    return;

                if (b_cur_enabled)
                {
                    if (b_can_disable)
                        _server.NcFunctions.EnableDrive(_active_drive_index, false);
                }
                else
                {
                    if (b_can_enable)
                        _server.NcFunctions.EnableDrive(_active_drive_index, true);
                }
            }
            catch
            {
            }

            _data_changed = true;

        }

        #endregion

        #region Update
        /// <summary>
        /// Colour for the extended Enable cell: _dis_color for an unattached drive, otherwise
        /// _ok_color when DriveStatus has Enable and _no_color when it does not. The next three
        /// methods apply the same rule to Active, PowerOn and Ready.
        /// </summary>
        protected virtual void GetCellDataDrvStatusEn(int drIndex, bool isAttached, out Color cellColor)
        {
            cellColor = _ok_color;

            // Unattached drives return before _oper_data.drives is indexed, so InitDataGrig can
            // call this for every row before any NC data exists.
            if (!isAttached)
            {
                cellColor = _dis_color;
                return;
            }

            if (!_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.Enable))
                cellColor = _no_color;
        }

        protected virtual void GetCellDataDrvStatusAct(int drIndex, bool isAttached, out Color cellColor)
        {
            cellColor = _ok_color;

            if (!isAttached)
            {
                cellColor = _dis_color;
                return;
            }

            if (!_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.Active))
                cellColor = _no_color;
        }

        protected virtual void GetCellDataDrvStatusPwon(int drIndex, bool isAttached, out Color cellColor)
        {
            cellColor = _ok_color;

            if (!isAttached)
            {
                cellColor = _dis_color;
                return;
            }

            if (!_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.PowerOn))
                cellColor = _no_color;
        }

        protected virtual void GetCellDataDrvStatusReady(int drIndex, bool isAttached, out Color cellColor)
        {
            cellColor = _ok_color;

            if (!isAttached)
            {
                cellColor = _dis_color;
                return;
            }

            if (!_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.Ready))
                cellColor = _no_color;
        }

        /// <summary>
        /// Text and colour for the warning/error cell. The text is empty when neither flag is set.
        /// Error outranks Warning: with both flags set the cell shows "Err", not "War". Both fault
        /// cases use _no_color.
        /// </summary>
        protected virtual void GetCellDataDrvStatusWarnErr(int drIndex, bool isAttached, out string cellText, out Color cellColor)
        {
            cellColor = _ok_color;
            cellText = "";

            if (!isAttached)
            {
                cellColor = _dis_color;
                return;
            }

            // Neither flag set: the cell keeps _ok_color and empty text, meaning no fault.
            if ((!_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.Error)) &&
                (!_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.Warning)))
            {
                cellText = "";
                return;
            }

            if (_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.Error))
            {
                cellText = "Err";
                cellColor = _no_color;
                return;
            }

            if (_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.Warning))
            {
                cellText = "War";
                cellColor = _no_color;
                return;
            }

            cellText = "EW";
            cellColor = _no_color;
        }

        /// <summary>
        /// Limit-switch cell, with precedence hardware limits &gt; probe sensor &gt; zero switch.
        /// For example, LLimSw together with ZeroSw shows "L", and ProbeSensor together with ZeroSw
        /// shows "Pr". With no switch flag set the cell stays green and empty.
        /// </summary>
        protected virtual void GetCellDataDrvStatusSwitch(int drIndex, bool isAttached, out string cellText, out Color cellColor)
        {
            cellColor = _ok_color;
            cellText = "";

            if (!isAttached)
            {
                cellColor = _dis_color;
                return;
            }

            if ((!_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.LLimSw)) &&
                (!_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.RLimSw)) &&
                (!_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.ZeroSw)) &&
                (!_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.ProbeSensor)))
            {
                cellText = "";
                return;
            }

            if ((_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.LLimSw)) ||
                (_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.RLimSw)))
            {
                cellColor = _no_color;

                // Both hardware limits active at once show "LR"; otherwise the single side that is
                // set is shown.
                if ((_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.LLimSw)) &&
                    (_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.RLimSw)))
                {
                    cellText = "LR";
                    return;
                }

                if (_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.LLimSw))
                {
                    cellText = "L";
                    return;
                }

                cellText = "R";
                return;
            }

            if (_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.ProbeSensor))
            {
                cellText = "Pr";
                cellColor = _no_color;
                return;
            }

            if (_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.ZeroSw))
            {
                cellText = "Z";
                cellColor = _no_color;
                return;
            }
        }

        /// <summary>
        /// Software limit cell: "LR", "L" or "R" on _no_color when LProgLimSw and/or RProgLimSw are
        /// set, and green with empty text otherwise.
        /// </summary>
        protected virtual void GetCellDataDrvStatusProgSwitch(int drIndex, bool isAttached, out string cellText, out Color cellColor)
        {
            cellColor = _ok_color;
            cellText = "";

            if (!isAttached)
            {
                cellColor = _dis_color;
                return;
            }

            if ((!_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.LProgLimSw)) &&
                (!_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.RProgLimSw)))
            {
                cellText = "";
                return;
            }

            // The colour is set once here, because every remaining branch reports at least one
            // active software limit.
            cellColor = _no_color;

            if ((_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.LProgLimSw)) &&
                (_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.RProgLimSw)))
            {
                cellText = "LR";
                return;
            }

            if (_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.LProgLimSw))
            {
                cellText = "L";
                return;
            }

            cellText = "R";
        }

        /// <summary>
        /// Emergency stop outranks easy startup. EmStop shows "Em" in _red_color. EasyStartup alone
        /// shows "ES" in _mot_color. Neither leaves the cell green and empty.
        /// </summary>
        protected virtual void GetCellDataDrvStatusEmStartup(int drIndex, bool isAttached, out string cellText, out Color cellColor)
        {
            cellColor = _ok_color;
            cellText = "";

            if (!isAttached)
            {
                cellColor = _dis_color;
                return;
            }

            if (_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.EmStop))
            {
                cellText = "Em";
                cellColor = _red_color;
                return;
            }

            if (_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.EasyStartup))
            {
                cellText = "ES";
                cellColor = _mot_color;
            }
        }

        /// <summary>
        /// Overload cell: TorqMax with TempMax shows "T℃", TempMax alone shows "℃", and TorqMax
        /// alone shows "T". All three use _no_color.
        /// </summary>
        protected virtual void GetCellDataDrvStatusOver(int drIndex, bool isAttached, out string cellText, out Color cellColor)
        {
            cellColor = _ok_color;
            cellText = "";

            if (!isAttached)
            {
                cellColor = _dis_color;
                return;
            }

            if ((_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.TorqMax)) &&
                (_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.TempMax)))
            {
                cellText = "T℃";
                cellColor = _no_color;
                return;
            }

            if (_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.TempMax))
            {
                cellText = "℃";
                cellColor = _no_color;
                return;
            }

            if (_oper_data.drives[drIndex].DriveStatus.HasFlag(DriveStatusFlags.TorqMax))
            {
                cellText = "T";
                cellColor = _no_color;
                return;
            }
        }

        /// <summary>
        /// Обновление переменных из NC
        /// </summary>
        public override void NcDataUpdate()
        {
            // new_oper_data is assigned only after the connection checks pass, and every path that
            // skips the assignment also leaves the method, so it is always set when compared
            // below.
            ALL_DRIVES_OPER_T new_oper_data;
            // A fresh holder is made each cycle. When the deviation column is hidden it stays as
            // constructed, and it is adopted only on the first cycle after a (re)connection.
            NcDriverAllDrivesMotData new_dr_mot_info = new NcDriverAllDrivesMotData();

            try
            {
                if ((_server == null) || (_server.ConnectState != ConnectStates.Connected) || (_server.NcFunctions == null)
                    || (_server.MachParams == null) || (_server.MachParams._NcMachParam_t.DriveMachParam == null))
                {
                    // Losing the server, the connection or the drive parameters marks the control
                    // as disconnected. The next successful cycle then adopts both snapshots
                    // unconditionally, and GuiUpdate re-sorts the rows.
                    _b_was_connected = false;
                    return;
                }

                new_oper_data = _server.DriveOperData;

                // Данные об отклонениях в приводах
                if (b_show_emerg_dev)
                {
                    // A failed deviation read abandons the whole cycle, including the operation
                    // data already fetched. The cached snapshots stay unchanged until a later
                    // cycle succeeds.
                    if (_server.NcFunctions.DriverGetDrivesMotData(ref new_dr_mot_info) != ErrorCodes.NoError)
                        return;
                }
            }
            catch
            {
                return;
            }

            bool b_changed = false;
            bool b_emerg_changed = false;
            bool b_oper_changed = false;
            bool b_tmp;

            if (b_show_emerg_dev)
            {
                // Deviation data is compared only while its column is shown, so changes in hidden
                // data do not raise _data_changed.
                if (!_dr_mot_info.IsEquiv(new_dr_mot_info))
                {
                    b_changed = true;
                    b_emerg_changed = true;
                }
            }

            // Either a nonzero compare result or the out flag marks the operation snapshot as
            // changed.
            if ((MarshalHelper.CompareStruct(_oper_data, new_oper_data, out b_tmp) != 0) || b_tmp)
            {
                b_changed = true;
                b_oper_changed = true;
            }

            // Replacing the cached snapshots and raising the change flag happen between LockGui
            // and UnlockGui, the same pair GuiUpdate wraps around its reads.
            LockGui();

            // Before the first GuiUpdate after connection, both snapshots are adopted even if the
            // compare found them equal. This ensures the cache holds real data rather than the
            // initial placeholders.
            if (!_b_was_connected)
            {
                b_emerg_changed = true;
                b_oper_changed = true;
            }

            if (b_emerg_changed)
                _dr_mot_info = new_dr_mot_info;

            if (b_oper_changed)
                _oper_data = new_oper_data;

            // This method only raises _data_changed and never clears it. Clearing is left to
            // GuiUpdate, so a change that arrives between two GUI passes is not lost.
            if (!_data_changed)
                _data_changed = b_changed;

            UnlockGui();
        }

        /// <summary>
        /// Обновление GUI из NcData
        /// </summary>
        public override void GuiUpdate()
        {
            LockGui();

            // The flag is cleared at the start of the GUI pass. Anything that changes during
            // painting, such as UpdateButtons, raises it again for the next pass.
            _data_changed = false;

            // The first pass after (re)connection only re-sorts the rows and sets _data_changed
            // again. Cell values are painted on the following pass, once the Tags match the new
            // drive configuration.
            if (!_b_was_connected)
            {
                StartGuiDrivesInfo();
                _b_was_connected = true;
                _data_changed = true;

                UnlockGui();
                return;
            }

            UpdateGuiDrivesInfo();

            UnlockGui();
        }

        protected virtual void StartGuiDrivesInfo()
        {
            // Without drive parameters the rows keep their previous Tags. The caller still marks
            // the control as connected.
            if ((_server == null) ||
                (_server.ConnectState != ConnectStates.Connected) || (_server.NcFunctions == null) ||
                (_server.MachParams == null) || (_server.MachParams._NcMachParam_t.DriveMachParam == null))
            {
                return;
            }

            // The grid rows were created by InitDataGrig with the same count. The loops below
            // assume DriveMachParam has at least 32 entries and that exactly 32 rows exist.
            int MAX_NUM_DRIVES = 32;
            int i;
            int row_num = 0;

            // Сначала присоединенные приводы
            for (i = 0; i < MAX_NUM_DRIVES; i++)
            {
                if (_server.MachParams._NcMachParam_t.DriveMachParam[i].enabled != 0)
                {
                    dataGridView_drives_info.Rows[row_num].Tag = i;
                    row_num++;
                }
            }

            // Потом неприсоединенные
            for (i = 0; i < MAX_NUM_DRIVES; i++)
            {
                if (_server.MachParams._NcMachParam_t.DriveMachParam[i].enabled == 0)
                {
                    dataGridView_drives_info.Rows[row_num].Tag = i;
                    row_num++;
                }
            }

            // The Tags have just changed, so an old selection would point at a different drive.
            // Clearing it raises SelectionChanged, which resets _active_drive_index to -1.
            dataGridView_drives_info.ClearSelection();
        }

        /// <summary>
        /// Инициализация таблицы
        /// </summary>
        protected void InitDataGrig()
        {
            // Fixed grid size. Rows are never added or removed after this, and the Tags are only
            // reassigned by StartGuiDrivesInfo.
            int MAX_NUM_DRIVES = 32;
            dataGridView_drives_info.RowCount = MAX_NUM_DRIVES;

            FormattedDriveData formatted_data = new FormattedDriveData();
            int origin_dr_index = -1;
            // All flags are false and ax is null, so every row is painted as an unattached drive:
            // grey cells with placeholder text and no axis, master or type data.
            bool is_attached = false;
            bool is_inverted = false;

            byte master_num = 0;
            byte drive_type = 0;
            AbstractAxis ax = null;

            // Стартовое форматирование
            GetFormattedDriveDataStart(checkBox_drv_info_data_format.Checked, out formatted_data);

            // Присоединенные и неприсоединенные приводы
            for (origin_dr_index = 0; origin_dr_index < MAX_NUM_DRIVES; origin_dr_index++)
            {
                // Identity mapping at start-up: row i shows drive i until the first connection
                // re-sorts the rows.
                dataGridView_drives_info.Rows[origin_dr_index].Tag = origin_dr_index;

                UpdateGuiDrivesInfoDrive_Number(origin_dr_index, origin_dr_index, is_attached);
                UpdateGuiDrivesInfoDrive_Status(origin_dr_index, origin_dr_index, is_attached);
                UpdateGuiDrivesInfoDrive_OldStatus(origin_dr_index, origin_dr_index, is_attached, is_inverted);
                // The deviation cell is filled even though its column starts hidden. This needs
                // _dr_mot_info to exist, which the constructor ensures.
                UpdateGuiDrivesInfoDrive_EmDev(origin_dr_index, origin_dr_index, is_attached);
                UpdateGuiDrivesInfoDrive_Main(origin_dr_index, origin_dr_index, is_attached, formatted_data,
                    master_num, drive_type, ax);
            }

            _data_changed = true;
        }

        /// <summary>
        /// Обновить GUI
        /// </summary>
        protected virtual void UpdateGuiDrivesInfo()
        {
            try
            {
                if ((_server == null) ||
                    (_server.ConnectState != ConnectStates.Connected) || (_server.NcFunctions == null)
                    || (_server.MachParams == null) || (_server.MachParams._NcMachParam_t.DriveMachParam == null))
                {
                    return;
                }

                FormattedDriveData formatted_dr_data = null;
                int origin_dr_index = -1;
                int row_index = 0;
                bool is_attached = false;
                bool is_inverted = false;

                // Captions are refreshed first so they reflect the same snapshot as the rows
                // painted below.
                UpdateButtons();

                // Обновление таблицы
                for (row_index = 0; row_index < dataGridView_drives_info.Rows.Count; row_index++)
                {
                    // The row's Tag, not its position, selects the drive, because
                    // StartGuiDrivesInfo lists attached drives first.
                    origin_dr_index = (int)dataGridView_drives_info.Rows[row_index].Tag;

                    // Форматированные данные из дискретных
                    if (!GetFormattedDriveData((ushort)origin_dr_index, _oper_data.drives[origin_dr_index],
                        checkBox_drv_info_data_format.Checked, out formatted_dr_data))
                    {
                        // When formatting fails, for example a drive index of 32 or more or
                        // missing machine parameters, the whole row keeps its previous values for
                        // this pass.
                        continue;
                    }

                    // A drive counts as attached when its machine parameter "enabled" is nonzero.
                    // Attached drives get coloured status cells, and unattached ones are painted
                    // with _dis_color.
                    if (_server.MachParams._NcMachParam_t.DriveMachParam[origin_dr_index].enabled != 0)
                    {
                        is_attached = true;
                    }
                    else
                    {
                        is_attached = false;
                    }

                    if (_server.MachParams._NcMachParam_t.DriveMachParam[origin_dr_index].uint8_inversion != 0)
                    {
                        is_inverted = true;
                    }
                    else
                    {
                        is_inverted = false;
                    }

                    UpdateGuiDrivesInfoDrive_Number(origin_dr_index, row_index, is_attached);

                    // Статус OK/NO + расширенные данные, если есть
                    if (b_show_drive_status)
                    {
                        UpdateGuiDrivesInfoDrive_Status(origin_dr_index, row_index, is_attached);
                    }
                    else
                    {
                        UpdateGuiDrivesInfoDrive_OldStatus(origin_dr_index, row_index, is_attached, is_inverted);
                    }

                    // The deviation cell is refreshed only while its column is visible, matching
                    // NcDataUpdate, which fetches that data only in this state.
                    if (b_show_emerg_dev)
                    {
                        UpdateGuiDrivesInfoDrive_EmDev(origin_dr_index, row_index, is_attached);
                    }

                    byte master_num = _server.MachParams._NcMachParam_t.DriveMachParam[origin_dr_index].uint8_masterNum;
                    byte drive_type = _server.MachParams._NcMachParam_t.DriveMachParam[origin_dr_index].driveType;
                    AbstractAxis ax = null;

                    // A negative axis_index means the drive has no axis. ax then stays null, and
                    // the axis and channel cells are left empty.
                    if ((_server.MachParams._NcMachParam_t.DriveMachParam[origin_dr_index].axis_index >= 0) && (_server.AxesList != null))
                    {
                        ax = _server.AxesList.GetAt(_server.MachParams._NcMachParam_t.DriveMachParam[origin_dr_index].axis_index);
                    }

                    UpdateGuiDrivesInfoDrive_Main(origin_dr_index, row_index, is_attached, formatted_dr_data,
                        master_num, drive_type, ax);
                }
            }
            catch
            {
            }
        }

        private void UpdateGuiDrivesInfoDrive_Number(int drIndex, int row_index, bool isAttached)
        {
            string strValue = "";
            Color backColor = Color.LightGray;

            if (isAttached)
            {
                backColor = _win_color;
            }
            else
            {
                backColor = _dis_color;
            }

            // Номер привода
            strValue = (drIndex + 1).ToString();
            // The index column always shows the 1-based drive number from the Tag, for example "1"
            // for drive index 0, whatever row it sits in.
            LabDataGridViewUtilities.ChangeCell(dataGridView_drives_info, row_index, Column_drv_index, backColor, strValue);
        }

        private void UpdateGuiDrivesInfoDrive_Status(int drIndex, int row_index, bool isAttached)
        {
            string strValue = "";
            Color backColor = Color.LightGray;

            // Вкл.
            GetCellDataDrvStatusEn(drIndex, isAttached, out backColor);
            // Each status flag gets its own cell. The colour comes from the matching GetCellData
            // method, so a subclass can override the colour rules without touching this layout.
            LabDataGridViewUtilities.ChangeCellBackColor(dataGridView_drives_info, row_index,
                Column_drv_status_enable, backColor);

            // Акт.
            GetCellDataDrvStatusAct(drIndex, isAttached, out backColor);
            LabDataGridViewUtilities.ChangeCellBackColor(dataGridView_drives_info, row_index,
                Column_drv_status_active, backColor);

            // Вкл.питания
            GetCellDataDrvStatusPwon(drIndex, isAttached, out backColor);
            LabDataGridViewUtilities.ChangeCellBackColor(dataGridView_drives_info, row_index,
                Column_drv_status_power, backColor);

            // Готов
            GetCellDataDrvStatusReady(drIndex, isAttached, out backColor);
            LabDataGridViewUtilities.ChangeCellBackColor(dataGridView_drives_info, row_index,
                Column_drv_status_ready, backColor);

            // Предупреждения и ошибки
            GetCellDataDrvStatusWarnErr(drIndex, isAttached, out strValue, out backColor);
            LabDataGridViewUtilities.ChangeCell(dataGridView_drives_info, row_index, Column_drv_status_warn_err,
                backColor, strValue);

            // Концевики
            GetCellDataDrvStatusSwitch(drIndex, isAttached, out strValue, out backColor);
            LabDataGridViewUtilities.ChangeCell(dataGridView_drives_info, row_index, Column_drv_status_switch,
                backColor, strValue);

            // Концевики программные
            GetCellDataDrvStatusProgSwitch(drIndex, isAttached, out strValue, out backColor);
            LabDataGridViewUtilities.ChangeCell(dataGridView_drives_info, row_index, Column_drv_status_prog_switch,
                backColor, strValue);

            // Аварийный останов и пуск
            GetCellDataDrvStatusEmStartup(drIndex, isAttached, out strValue, out backColor);
            LabDataGridViewUtilities.ChangeCell(dataGridView_drives_info, row_index, Column_drv_status_em_startup,
                backColor, strValue);

            // Перегревы и перепосылы
            GetCellDataDrvStatusOver(drIndex, isAttached, out strValue, out backColor);
            LabDataGridViewUtilities.ChangeCell(dataGridView_drives_info, row_index, Column_drv_status_over,
                backColor, strValue);

        }

        /// <summary>
        /// Paints the older four-column status view. Ready and Ref are colour only. Enable adds "И"
        /// for an enabled drive whose inversion parameter is set. Active shows "Em" in red on an
        /// emergency stop.
        /// </summary>
        private void UpdateGuiDrivesInfoDrive_OldStatus(int drIndex, int row_index, bool isAttached, bool isInverted)
        {
            string strValue = "";
            Color backColor = Color.LightGray;

            // Готовность
            if (!isAttached)
            {
                backColor = _dis_color;
            }
            else if (_oper_data.drives[drIndex].Ready)
            {
                backColor = _ok_color;
            }
            else
            {
                backColor = _no_color;
            }

            LabDataGridViewUtilities.ChangeCellBackColor(dataGridView_drives_info, row_index,
                Column_drv_ready, backColor);

            // Разрешение 
            backColor = _ok_color;
            strValue = "";

            if (!isAttached)
            {
                backColor = _dis_color;
            }
            else if (_oper_data.drives[drIndex].Enabled)
            {
                if (isInverted)
                {
                    strValue = "И";
                }
            }
            else
            {
                backColor = _no_color;
            }

            LabDataGridViewUtilities.ChangeCell(dataGridView_drives_info, row_index, Column_drv_enable,
                backColor, strValue);

            strValue = "";

            // Активность и аварийный останов
            if (!isAttached)
            {
                backColor = _dis_color;
            }
            else if (_oper_data.drives[drIndex].Active)
            {
                backColor = _ok_color;
            }
            else
            {
                backColor = _no_color;
            }

            // The emergency stop check runs even for unattached drives and overrides the grey
            // colour. Because of this, _oper_data.drives must exist before the first call.
            if (_oper_data.drives[drIndex].EmergencyStopped)
            {
                strValue = "Em";
                backColor = _red_color;
            }

            LabDataGridViewUtilities.ChangeCell(dataGridView_drives_info, row_index, Column_drv_active,
                backColor, strValue);

            // Реферирование
            if (!isAttached)
            {
                backColor = _dis_color;
            }
            else if (_oper_data.drives[drIndex].Referred)
            {
                backColor = _ok_color;
            }
            else
            {
                backColor = _no_color;
            }

            LabDataGridViewUtilities.ChangeCellBackColor(dataGridView_drives_info, row_index,
                Column_drv_ref, backColor);

        }

        private void UpdateGuiDrivesInfoDrive_EmDev(int drIndex, int row_index, bool isAttached)
        {
            string strValue = "";
            Color backColor = Color.LightGray;

            // The text packs deviation percentages in a form that depends on the command mode.
            // VelPos shows position/velocity/torque, for example "3/5/12". The velocity modes show
            // velocity/torque, such as "5/12". Any other mode shows torque only.
            NcDriverDriveMotionData data = _dr_mot_info.GetOscData(drIndex);
            switch (_oper_data.drives[drIndex].CmdMode)
            {
                case DriveCmdMode.VelPos:
                    strValue = data.PosDeviationPercent.ToString();
                    strValue += "/";
                    strValue += data.VelDeviationPercent.ToString();
                    strValue += "/";
                    strValue += data.TorqPercent.ToString();
                    break;
                case DriveCmdMode.VelSpindle:
                case DriveCmdMode.VelNotSpindle:
                    strValue = data.VelDeviationPercent.ToString();
                    strValue += "/";
                    strValue += data.TorqPercent.ToString();
                    break;
                default:
                    strValue = data.TorqPercent.ToString();
                    break;
            }

            // Grey when the drive is unattached or its data is not checked, red when the NC
            // reports an emergency stop from deviation, and green otherwise. The text is written
            // in every case.
            if (!isAttached || !data.IsChecked)
            {
                backColor = _dis_color;
            }
            else if (data.IsEmergStopped)
            {
                backColor = _red_color;
            }
            else
            {
                backColor = _ok_color;
            }

            LabDataGridViewUtilities.ChangeCell(dataGridView_drives_info, row_index, Column_drv_stop, backColor, strValue);

        }

        private void UpdateGuiDrivesInfoDrive_Main(int drIndex, int row_index, bool isAttached,
            FormattedDriveData drv_form_data, byte master_num, byte drive_type, AbstractAxis ax)
        {
            string strValue = "";
            Color backColor = Color.LightGray;

            // Мастер/Подчиненный
            if (!isAttached || (master_num == 0))
            {
                backColor = _dis_color;
                strValue = "";
            }
            else
            {
                backColor = _win_color;
                strValue = master_num.ToString();
            }
            LabDataGridViewUtilities.ChangeCell(dataGridView_drives_info, row_index, Column_drv_master_slave,
                backColor, strValue);

            // Программное положение
            if (!isAttached)
            {
                backColor = _dis_color;
            }
            else
            {
                backColor = _win_color;
            }

            // Командное положение
            strValue = drv_form_data.strCmdPos;
            LabDataGridViewUtilities.ChangeCell(dataGridView_drives_info, row_index, Column_drv_cmd_pos, backColor,
                strValue);

            // Текущее положение
            strValue = drv_form_data.strCurPos;
            LabDataGridViewUtilities.ChangeCell(dataGridView_drives_info, row_index, Column_drv_cur_pos, backColor,
                strValue);

            // Регистр скорости
            strValue = drv_form_data.strRegVel;
            LabDataGridViewUtilities.ChangeCell(dataGridView_drives_info, row_index, Column_drv_reg_vel, backColor,
                strValue);

            // Текущий момент
            strValue = drv_form_data.strCurTorqPercent;
            LabDataGridViewUtilities.ChangeCell(dataGridView_drives_info, row_index, Column_drv_torq, backColor,
                strValue);

            // Смещение нуля
            strValue = drv_form_data.strZeroShift;
            LabDataGridViewUtilities.ChangeCell(dataGridView_drives_info, row_index, Column_drv_zero_shift, backColor,
                strValue);

            // Тип привода
            strValue = PcNcFormatUtilities.GetDrTypeString(drive_type);
            LabDataGridViewUtilities.ChangeCell(dataGridView_drives_info, row_index, Column_drv_type, backColor, strValue);

            // Оси
            string strValue_ch = "";

            // The axis cell joins the axis name with a short motion-type suffix, for example
            // "X,Ln" for a linear axis. The channel cell gets the channel number only when the
            // axis has a channel.
            if (ax != null)
            {
                strValue = ax.Name;

                switch (ax.MotionType)
                {
                    case CommonMotionType.Linear:
                        strValue += ",Ln";
                        break;

                    case CommonMotionType.Rotation:
                        strValue += ",Rt";
                        break;

                    case CommonMotionType.VelSpindle:
                        strValue += ",Sp ";
                        break;

                    case CommonMotionType.VelNotSpindle:
                        strValue += ",Vl";
                        break;

                    default:
                        strValue += " ";
                        break;
                }

                if (ax.Channel != null)
                    strValue_ch = ax.Channel.Number.ToString();
            }

            // The axis and channel cells use the attached/unattached background, even when there
            // is no axis and the texts are empty.
            if (!isAttached)
            {
                backColor = _dis_color;
            }
            else
            {
                backColor = _win_color;
            }

            LabDataGridViewUtilities.ChangeCell(dataGridView_drives_info, row_index, Column_drv_ax, backColor, strValue);
            LabDataGridViewUtilities.ChangeCell(dataGridView_drives_info, row_index, Column_drv_channel, backColor, strValue_ch);

            // Достигнуты
            if (!isAttached)
            {
                backColor = _dis_color;
                strValue = " ";
            }
            else
            {
                // Motion cell: the background shows whether the drive has stopped (_win_color) or
                // is moving (_mot_color). The text shows "=" when the frequency is reached and "~"
                // otherwise. Unattached drives get a grey single space.
                if (_oper_data.drives[drIndex].StopReached)
                {
                    backColor = _win_color;
                }
                else
                {
                    backColor = _mot_color;
                }

                if (_oper_data.drives[drIndex].FrequencyReached)
                {
                    strValue = "=";
                }
                else
                {
                    strValue = "~";
                }
            }

            LabDataGridViewUtilities.ChangeCell(dataGridView_drives_info, row_index, Column_drv_mot, backColor, strValue);

        }

        /// <summary>
        /// Holds the display strings for one drive. It is created fully filled with empty strings,
        /// so a caller never sees null fields even on an early return.
        /// </summary>
        internal class FormattedDriveData
        {
            public string strCurPos;
            public string strCurVel;
            public string strCmdPos;
            public string strCmdVel;
            public string strRegVel;
            public string strZeroShift;
            public string strCurTorqPercent;

            public FormattedDriveData()
            {
                strCurPos = "";
                strCurVel = "";
                strCmdPos = "";
                strCmdVel = "";
                strRegVel = "";
                strZeroShift = "";
                strCurTorqPercent = "";
            }
        }

        /// <summary>
        /// Builds the start-up placeholders. In raw mode "D9" pads zero to "000000000" and "D5"
        /// pads the torque to "00000". Otherwise the placeholders come from PcNcFormatUtilities. A
        /// subclass may override this.
        /// </summary>
        internal virtual void GetFormattedDriveDataStart(bool in_diskr, out FormattedDriveData data)
        {
            data = new FormattedDriveData();

            if (in_diskr)
            {
                string format = "D9";
                Int32 d = 0;

                data.strCmdPos = d.ToString(format);
                data.strCmdVel = d.ToString(format);
                data.strCurPos = d.ToString(format);
                data.strCurVel = d.ToString(format);
                data.strZeroShift = d.ToString(format);
                data.strRegVel = d.ToString(format);

                format = "D5";
                data.strCurTorqPercent = d.ToString(format);
                return;
            }

            data.strCmdPos = PcNcFormatUtilities.GetFormattedVelPosStart();
            data.strCmdVel = PcNcFormatUtilities.GetFormattedVelPosStart();
            data.strCurPos = PcNcFormatUtilities.GetFormattedVelPosStart();
            data.strCurVel = PcNcFormatUtilities.GetFormattedVelPosStart();
            data.strZeroShift = PcNcFormatUtilities.GetFormattedVelPosStart();
            data.strRegVel = PcNcFormatUtilities.GetFormattedVelPosStart();
            data.strCurTorqPercent = PcNcFormatUtilities.GetFormattedTorqStart();
        }

        /// <summary>
        /// Converts one drive's raw values to display strings. Raw mode always succeeds and
        /// zero-pads, for example 1234 with "D9" becomes "000001234". Formatted mode needs machine
        /// parameters and a drive index below 32, and returns false otherwise, so the caller skips
        /// the row.
        /// </summary>
        private bool GetFormattedDriveData(UInt16 dr_index, DRIVE_OPER_DATA_T oper_data, bool in_diskr, out FormattedDriveData data)
        {
            data = new FormattedDriveData();
            string format;

            if (in_diskr)
            {
                format = "D9";

                data.strCmdPos = oper_data.cmd_pos.ToString(format);
                data.strCmdVel = oper_data.cmd_vel.ToString(format);
                data.strCurPos = oper_data.cur_pos.ToString(format);
                data.strCurVel = oper_data.cur_vel.ToString(format);
                data.strZeroShift = oper_data.zero_shift.ToString(format);
                data.strRegVel = oper_data.dr_cmd_vel.ToString(format);

                format = "D5";
                data.strCurTorqPercent = oper_data.cur_torq.ToString(format);
                return true;
            }

            if ((_server == null) || (_server.MachParams == null) ||
                (_server.MachParams._NcMachParam_t.DriveMachParam == null))
            {
                return false;
            }

            int MAX_NUM_DRIVES = 32;

            if (dr_index >= MAX_NUM_DRIVES)
                return false;

            // The drive's parameter holder is taken by position from DataHolder.Drives. This
            // assumes that list has an entry for every index below 32.
            DriveMachParamHolder dr_holder = ((List<DriveMachParamHolder>)_server.MachParams.DataHolder.Drives)[dr_index];

            CommonMotionType eMotionType = CommonMotionType.NoMotion;

            // The command mode gives a fallback motion type: the position modes map to Linear and
            // the velocity modes to their own types. None leaves NoMotion.
            switch (oper_data.CmdMode)
            {
                case DriveCmdMode.VelPos:
                case DriveCmdMode.CmdPos:
                    eMotionType = CommonMotionType.Linear;
                    break;

                case DriveCmdMode.VelSpindle:
                    eMotionType = CommonMotionType.VelSpindle;
                    break;

                case DriveCmdMode.VelNotSpindle:
                    eMotionType = CommonMotionType.VelNotSpindle;
                    break;

                case DriveCmdMode.None:
                default:
                    break;
            }

            AbstractAxis ax = null;
            if ((dr_holder.AxIndex >= 0) && (_server.AxesList != null))
            {
                ax = _server.AxesList.GetAt(dr_holder.AxIndex);
            }

            // A drive bound to an axis uses the axis's motion type instead, so, for example, a
            // rotary axis driven in position mode is formatted as rotation rather than linear.
            if (ax != null)
            {
                eMotionType = ax.MotionType;
            }

            data.strCmdPos = PcNcFormatUtilities.GetFormattedPos(dr_holder, eMotionType, oper_data.cmd_pos);
            data.strCmdVel = PcNcFormatUtilities.GetFormattedVel(dr_holder, eMotionType, oper_data.cmd_vel);
            data.strCurPos = PcNcFormatUtilities.GetFormattedPos(dr_holder, eMotionType, oper_data.cur_pos);
            data.strCurVel = PcNcFormatUtilities.GetFormattedVel(dr_holder, eMotionType, oper_data.cur_vel);
            data.strZeroShift = PcNcFormatUtilities.GetFormattedPos(dr_holder, eMotionType, oper_data.zero_shift);
            data.strRegVel = PcNcFormatUtilities.GetFormattedVel(dr_holder, eMotionType, oper_data.dr_cmd_vel);

            // Torque uses a percent formatter that does not depend on the drive parameters or the
            // motion type.
            data.strCurTorqPercent = PcNcFormatUtilities.GetFormattedTorq(oper_data.cur_torq);
            return true;
        }

        private void UpdateEmDevRowVisible()
        {
            // Re-reads the checkbox so the flag, the column visibility and the next NcDataUpdate
            // all agree on whether deviation data is in use.
            b_show_emerg_dev = checkBox_show_emerg_dev.Checked;
            Column_drv_stop.Visible = b_show_emerg_dev;
            Invalidate();
        }

        private void UpdateStatusRowVisible()
        {
            b_show_drive_status = checkBox_show_drive_status.Checked;
            // The older four status columns and the nine extended status columns are mutually
            // exclusive: exactly one set is visible, chosen by the same flag UpdateGuiDrivesInfo
            // uses to pick the painter.
            Column_drv_enable.Visible = !b_show_drive_status;
            Column_drv_active.Visible = !b_show_drive_status;
            Column_drv_ready.Visible = !b_show_drive_status;
            Column_drv_ref.Visible = !b_show_drive_status;

            Column_drv_status_enable.Visible = b_show_drive_status;
            Column_drv_status_active.Visible = b_show_drive_status;
            Column_drv_status_power.Visible = b_show_drive_status;
            Column_drv_status_ready.Visible = b_show_drive_status;
            Column_drv_status_warn_err.Visible = b_show_drive_status;
            Column_drv_status_switch.Visible = b_show_drive_status;
            Column_drv_status_prog_switch.Visible = b_show_drive_status;
            Column_drv_status_em_startup.Visible = b_show_drive_status;
            Column_drv_status_over.Visible = b_show_drive_status;

            // Newly shown columns may still hold stale or placeholder values, so a repaint of the
            // cell data is requested.
            _data_changed = true;

            Invalidate();
        }

        #endregion

        private void checkBox_show_emerg_dev_CheckedChanged(object sender, EventArgs e)
        {
            // Toggling the deviation column also changes whether NcDataUpdate fetches deviation
            // data on its next cycle.
            UpdateEmDevRowVisible();
            _data_changed = true;
        }

        private void checkBox_show_drive_status_CheckedChanged(object sender, EventArgs e)
        {
            UpdateStatusRowVisible();
            _data_changed = true;
        }

        private void button_clear_drive_error_Click(object sender, EventArgs e)
        {
            // Clearing an error needs a selected drive and a live connection. Otherwise the click
            // does nothing. Unlike the other buttons, this handler does not raise _data_changed.
            if (_active_drive_index < 0)
                return;

            try
            {
                if ((_server == null) || (_server.NcFunctions == null) || (_server.ConnectState != ConnectStates.Connected))
                    return;

                // The returned error code is not checked. Any exception from the call is swallowed
                // by the empty catch.
                _server.NcFunctions.ClearDriveError(_active_drive_index);
            }
            catch
            {
            }
        }
    }
}
