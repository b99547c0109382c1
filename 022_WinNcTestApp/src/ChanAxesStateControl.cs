/*
 * Shows one row of captions and values for the active NC channel: its number, mode, state, drive
 * state and contour state. Updating runs in two phases. NcDataUpdate reads _server and
 * _activeChannel into cached strings and colors and sets _data_changed. GuiUpdate copies those
 * caches into the labels and clears the flag. Both phases run between LockGui and UnlockGui, so
 * the caches are the only state the two sides share. Layout is rebuilt on every resize by
 * splitting the client width into eighths.
 */
using System;
using WinNcTestApp.Properties;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;
namespace WinNcTestApp
{
    /// <summary>
    /// Метка с информацией об состоянии канала.
    /// </summary>
    public class ChanAxesStateControl : AbstractNcChanControl
    {
        #region Компоненты

        /// <summary>
        /// Fixed "Channel:" caption in the first column; GuiUpdate never rewrites it, while the
        /// other five labels receive cached values.
        /// </summary>
        protected System.Windows.Forms.Label label_channel;
        protected System.Windows.Forms.Label label_mode;
        protected System.Windows.Forms.Label label_state;
        protected System.Windows.Forms.Label label_drv_state;
        protected System.Windows.Forms.Label label_cont_state;
        protected System.Windows.Forms.Label label_num;
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        protected System.ComponentModel.IContainer components;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        protected void InitializeComponent()
        {
            this.label_channel = new System.Windows.Forms.Label();
            this.label_mode = new System.Windows.Forms.Label();
            this.label_state = new System.Windows.Forms.Label();
            this.label_drv_state = new System.Windows.Forms.Label();
            this.label_cont_state = new System.Windows.Forms.Label();
            this.label_num = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label_status
            // 
            this.label_channel.Location = new System.Drawing.Point(19, 20);
            this.label_channel.Name = "label_status";
            this.label_channel.Size = new System.Drawing.Size(87, 33);
            this.label_channel.TabIndex = 0;
            this.label_channel.Text = "Channel:";
            this.label_channel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // label_mode
            // 
            this.label_mode.Location = new System.Drawing.Point(158, 20);
            this.label_mode.Name = "label_mode";
            this.label_mode.Size = new System.Drawing.Size(87, 33);
            this.label_mode.TabIndex = 1;
            this.label_mode.Text = "Mode:";
            this.label_mode.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label_state
            // 
            this.label_state.Location = new System.Drawing.Point(240, 20);
            this.label_state.Name = "label_state";
            this.label_state.Size = new System.Drawing.Size(87, 33);
            this.label_state.TabIndex = 2;
            this.label_state.Text = "State:";
            this.label_state.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // label_drv_state
            // 
            this.label_drv_state.Location = new System.Drawing.Point(327, 20);
            this.label_drv_state.Name = "label_drv_state";
            this.label_drv_state.Size = new System.Drawing.Size(109, 33);
            this.label_drv_state.TabIndex = 3;
            this.label_drv_state.Text = "Drv state:";
            this.label_drv_state.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            //
            // label_cont_state
            // 
            this.label_cont_state.Location = new System.Drawing.Point(442, 20);
            this.label_cont_state.Name = "label_cont_state";
            this.label_cont_state.Size = new System.Drawing.Size(109, 33);
            this.label_cont_state.TabIndex = 4;
            this.label_cont_state.Text = "Cont state:";
            this.label_cont_state.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label_num
            // 
            this.label_num.Location = new System.Drawing.Point(65, 20);
            this.label_num.Name = "label_num";
            this.label_num.Size = new System.Drawing.Size(87, 33);
            this.label_num.TabIndex = 5;
            this.label_num.Text = "Num:";
            this.label_num.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ChanAxesStateControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label_num);
            this.Controls.Add(this.label_cont_state);
            this.Controls.Add(this.label_drv_state);
            this.Controls.Add(this.label_state);
            this.Controls.Add(this.label_mode);
            this.Controls.Add(this.label_channel);
            this.Name = "ChanAxesStateControl";
            this.Size = new System.Drawing.Size(554, 89);
            this.Resize += new System.EventHandler(LabChanAxesStateControl_Resize);
            this.ResumeLayout(false);

        }

        #endregion

        #endregion

        /// <summary>
        /// True when the last NcDataUpdate saw a connected server and an active channel with a
        /// positive number. Comparing against it lets the inactive texts be written only once, on
        /// the switch from active to inactive.
        /// </summary>
        protected bool _is_active;

        /// <summary>
        /// Cached display values. NcDataUpdate writes them and GuiUpdate reads them, both under
        /// LockGui.
        /// </summary>
        protected string _str_chan_num;
        protected string _str_chan_mode;
        protected string _str_chan_state;
        /// <summary>
        /// Applied as the background of label_state, not its text color.
        /// </summary>
        protected Color _cr_chan_state;

        protected string _str_drv_ch_MHS;

        protected string _str_chan_cont_state;
        /// <summary>
        /// Background and foreground colors for label_cont_state, applied together in GuiUpdate.
        /// </summary>
        protected Color _cr_bk_chan_cont_state;
        protected Color _cr_fr_chan_cont_state;

        /// <summary>
        /// The strings start empty, so a GuiUpdate that runs before any data arrives shows blank
        /// values.
        /// </summary>
        public ChanAxesStateControl()
        {
            _is_active = false;
            _str_chan_num = "";
            _str_chan_mode = "";
            _str_chan_state = "";
            _str_chan_cont_state = "";
            _str_drv_ch_MHS = "";
            InitializeComponent();
            // The colors can only be copied after InitializeComponent has created the labels.
            // Until data arrives, label_state and label_cont_state therefore keep their default
            // colors.
            _cr_chan_state = label_state.BackColor;

            _cr_bk_chan_cont_state = label_cont_state.BackColor;
            _cr_fr_chan_cont_state = label_cont_state.ForeColor;

            // Replaces the designer positions with the proportional layout straight away, without
            // waiting for the first Resize.
            ReallocateControls();
        }

        #region Геометрия

        private void LabChanAxesStateControl_Resize(object sender, EventArgs e)
        {
            ReallocateControls();
        }

        /// <summary>
        /// Выполняет размещение компонент на канве.
        /// </summary>
        protected override void ReallocateControls()
        {
            int cw = this.ClientSize.Width;
            int ch = this.ClientSize.Height;

            // Example: a client width of 554 gives col_width 69. The labels start at 0, 69, 138,
            // 207 and 276, the drive label is 138 wide, and the contour label starts at 414 and
            // takes the remaining 140.
            int col_width = cw / 8;
            int left = 0;
            int y_lab_height = 20;
            // Labels are at most 20 high and never taller than the client area.
            if (y_lab_height > ch) { y_lab_height = ch; }

            label_channel.SetBounds(left, 0, col_width, y_lab_height);
            left += col_width;

            label_num.SetBounds(left, 0, col_width, y_lab_height);
            left += col_width;

            label_mode.SetBounds(left, 0, col_width, y_lab_height);
            left += col_width;

            label_state.SetBounds(left, 0, col_width, y_lab_height);
            left += col_width;

            label_drv_state.SetBounds(left, 0, col_width*2, y_lab_height);
            left += col_width*2;

            // The last column takes all remaining width, including the pixels lost when the width
            // is divided by 8.
            label_cont_state.SetBounds(left, 0, cw-left, y_lab_height);
        }
        #endregion

        #region Обновление

        /// <summary>
        /// Обновление данных для отображения (ПОТОК ДАННЫХ)
        /// </summary>
        public override void NcDataUpdate()
        {
            // The lock is held for the whole update, and both return paths release it before
            // leaving.
            this.LockGui();
            string ccs_name = "";
            Color ccs_color_fr = SystemColors.WindowText;
            Color ccs_color_bk = SystemColors.Control;
            // Any missing piece counts as inactive: no server, a server that is not Connected, no
            // active channel, or a channel number of zero or below.
            if (_server == null ||
                _server.ConnectState != ConnectStates.Connected ||
                _activeChannel == null || _activeChannel.Number <= 0)
            {
                // Runs only on the switch from active to inactive. Later calls while still
                // inactive change nothing and leave _data_changed as it was.
                if (_is_active == true)
                {
                    _is_active = false;
                    _data_changed = true;
                    _str_chan_num = "Нет соед.";
                    _str_chan_mode = EnumUtilities.GetChannelModeString(ChannelModes.Inactive);
                    _str_chan_state = EnumUtilities.GetChannelStateStringShort(ChannelStates.Inactive);
                    _cr_chan_state = EnumUtilities.GetChannelStateColor(ChannelStates.Inactive);
                    _str_drv_ch_MHS = EnumUtilities.GetCmhsString(drv_channel_MHS.DRV_CMHS_INIT);
                    // Overwrites the defaults set above with the name and colors for the Inactive
                    // contour state.
                    EnumUtilities.GetChanContourInfo(ChannelContourStates.Inactive, out ccs_name, out ccs_color_fr, out ccs_color_bk);
                    _str_chan_cont_state = ccs_name;
                    _cr_bk_chan_cont_state = ccs_color_bk;
                    _cr_fr_chan_cont_state = ccs_color_fr;
                }
                this.UnlockGui();
                return;
            }
            // Определение номера активного канала
            if (_is_active == false)
            {
                _is_active = true;
                _data_changed = true;
            }
            // While active, every string and color is rebuilt on every call, whether or not the
            // channel changed.
            _str_chan_num = "Канал "+_activeChannel.Number.ToString();
            _str_chan_mode = EnumUtilities.GetChannelModeString(_activeChannel.Mode);
            _str_chan_state = EnumUtilities.GetChannelStateStringShort(_activeChannel.State);
            _cr_chan_state = EnumUtilities.GetChannelStateColor(_activeChannel.State);
            _str_drv_ch_MHS = "DRV: "+EnumUtilities.GetCmhsString(_activeChannel.MHS);
            ChanContourInfo ccinfo;
            // If the contour query returns any code other than NoError, the previous contour text
            // and colors stay in the cache.
            ErrorCodes e = _activeChannel.GetChanContourInfo(out ccinfo);
            if (e == ErrorCodes.NoError)
            {
                EnumUtilities.GetChanContourInfo(ccinfo.ccs, out ccs_name, out ccs_color_fr, out ccs_color_bk);
                _str_chan_cont_state = ccs_name;
                _cr_bk_chan_cont_state = ccs_color_bk;
                _cr_fr_chan_cont_state = ccs_color_fr;
            }
            // Set on every active call, so GuiUpdate always has something to apply while a channel
            // is active.
            _data_changed = true;
            this.UnlockGui();
        }

        /// <summary>
        /// Обновление GUI по полученным данным NcDataUpdate (ПОТОК GUI)
        /// </summary>
        public override void GuiUpdate()
        {
            this.LockGui();
            // Cleared before the labels are written. The lock stops NcDataUpdate from setting it
            // again part-way through.
            _data_changed = false;
            // Строка 1
            TextControlUtilities.SetText(label_num, _str_chan_num);
            // Each label is written through TextControlUtilities. label_state also gets a
            // background color, and label_cont_state gets both a background and a foreground
            // color.
            TextControlUtilities.SetText(label_mode, _str_chan_mode);
            TextControlUtilities.SetTextAndBackColor(label_state, _str_chan_state, _cr_chan_state);
            TextControlUtilities.SetText(label_drv_state, _str_drv_ch_MHS);
            TextControlUtilities.SetTextAndColors(label_cont_state, _str_chan_cont_state, _cr_bk_chan_cont_state, _cr_fr_chan_cont_state);
            this.UnlockGui();
        }
        #endregion
    }
}
