/*
 * Provides a header bar that edits the display options of an ILabChanAxesControl attached through
 * SetControl. It holds five check boxes, a combo box listing the ChannelAxesShowMode names, and a
 * button that cycles the coordinate system MCS, WCS, PCS and back to MCS. Each change handler
 * writes straight to the matching property of the attached control and does nothing while no
 * control is attached. SetControl copies the control's current settings into the widgets before
 * attaching it, so the handlers fired by that copying do not write the values back.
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
    /// Пользовательский элемент-контрол
    /// </summary>
    public class LabChanAxesControlHeader : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Target of every option change. It is null until SetControl receives a non-null control.
        /// </summary>
        protected ILabChanAxesControl _i_control;

        #region Компоненты

        protected System.Windows.Forms.Label label_control;
        protected System.Windows.Forms.CheckBox checkBox_channel;
        protected System.Windows.Forms.CheckBox checkBox_formats;
        protected System.Windows.Forms.CheckBox checkBox_diskr;
        protected System.Windows.Forms.CheckBox checkBox_unit;
        protected System.Windows.Forms.CheckBox checkBox_status;
        protected System.Windows.Forms.ComboBox comboBox_show_mode;
        protected System.Windows.Forms.Button button_cst;
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        protected System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Current coordinate system; SetCst keeps the button text in step with it.
        /// </summary>
        protected CoordinateSystemType _cst = CoordinateSystemType.MCS;

        public LabChanAxesControlHeader()
        {
            InitializeComponent();
            // Items follow the order returned by Enum.GetValues and are named by the enum's
            // TypeConverter. SelectedIndex is later cast directly to and from ChannelAxesShowMode,
            // so item positions line up with enum values only when those values run from zero
            // without gaps.
            System.Array modes = System.Enum.GetValues(typeof(ChannelAxesShowMode));
            System.ComponentModel.TypeConverter converter = System.ComponentModel.TypeDescriptor.GetConverter(typeof(ChannelAxesShowMode));
            foreach(object kpr in modes)
            {
                comboBox_show_mode.Items.Add(converter.ConvertToString(kpr));
            }
            // _i_control is still null here, so the change handlers fired by these assignments
            // return without doing anything.
            comboBox_show_mode.SelectedIndex = 0;
            checkBox_channel.Checked = true;
            checkBox_formats.Checked = false;
            checkBox_diskr.Checked = false;
            checkBox_unit.Checked = false;
            checkBox_status.Checked = true;
            comboBox_show_mode.SelectedIndex = 0;
            SetCst(CoordinateSystemType.MCS);
        }

        /// <summary>
        /// Stores the system, shows its name on the button (any other value shows "UNK"), and
        /// passes it to the attached control if there is one.
        /// </summary>
        protected void SetCst(CoordinateSystemType cst)
        {
            _cst = cst;
            switch(_cst)
            {
                case CoordinateSystemType.MCS:
                    button_cst.Text = "MCS";
                    break;
                case CoordinateSystemType.WCS:
                    button_cst.Text = "WCS";
                    break;
                case CoordinateSystemType.PCS:
                    button_cst.Text = "PCS";
                    break;
                default:
                    button_cst.Text = "UNK";
                    break;
            }
            if ( _i_control != null)
            {
                _i_control.CST = _cst;
            }
        }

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
            this.label_control = new System.Windows.Forms.Label();
            this.checkBox_channel = new System.Windows.Forms.CheckBox();
            this.checkBox_formats = new System.Windows.Forms.CheckBox();
            this.checkBox_diskr = new System.Windows.Forms.CheckBox();
            this.checkBox_unit = new System.Windows.Forms.CheckBox();
            this.checkBox_status = new System.Windows.Forms.CheckBox();
            this.comboBox_show_mode = new System.Windows.Forms.ComboBox();
            this.button_cst = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_control
            // 
            this.label_control.Location = new System.Drawing.Point(12, 9);
            this.label_control.Name = "label_control";
            this.label_control.Size = new System.Drawing.Size(72, 28);
            this.label_control.TabIndex = 0;
            this.label_control.Text = "Control:";
            this.label_control.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // checkBox_channel
            // 
            this.checkBox_channel.Location = new System.Drawing.Point(77, 9);
            this.checkBox_channel.Name = "checkBox_channel";
            this.checkBox_channel.Size = new System.Drawing.Size(60, 28);
            this.checkBox_channel.TabIndex = 1;
            this.checkBox_channel.Text = "Channel";
            this.checkBox_channel.UseVisualStyleBackColor = true;
            this.checkBox_channel.CheckedChanged += new System.EventHandler(this.checkBox_channel_CheckedChanged);
            // 
            // checkBox_formats
            // 
            this.checkBox_formats.Location = new System.Drawing.Point(153, 10);
            this.checkBox_formats.Name = "checkBox_formats";
            this.checkBox_formats.Size = new System.Drawing.Size(60, 28);
            this.checkBox_formats.TabIndex = 2;
            this.checkBox_formats.Text = "Format";
            this.checkBox_formats.UseVisualStyleBackColor = true;
            this.checkBox_formats.CheckedChanged += new System.EventHandler(this.checkBox_formats_CheckedChanged);
            // 
            // checkBox_diskr
            // 
            this.checkBox_diskr.Location = new System.Drawing.Point(224, 10);
            this.checkBox_diskr.Name = "checkBox_diskr";
            this.checkBox_diskr.Size = new System.Drawing.Size(60, 28);
            this.checkBox_diskr.TabIndex = 3;
            this.checkBox_diskr.Text = "Discret";
            this.checkBox_diskr.UseVisualStyleBackColor = true;
            this.checkBox_diskr.CheckedChanged += new System.EventHandler(this.checkBox_diskr_CheckedChanged);
            // 
            // checkBox_unit
            // 
            this.checkBox_unit.Location = new System.Drawing.Point(224, 10);
            this.checkBox_unit.Name = "checkBox_unit";
            this.checkBox_unit.Size = new System.Drawing.Size(60, 28);
            this.checkBox_unit.TabIndex = 4;
            this.checkBox_unit.Text = "Units";
            this.checkBox_unit.UseVisualStyleBackColor = true;
            this.checkBox_unit.CheckedChanged += new System.EventHandler(this.checkBox_unit_CheckedChanged);
            // 
            // checkBox_status
            // 
            this.checkBox_status.Location = new System.Drawing.Point(296, 9);
            this.checkBox_status.Name = "checkBox_status";
            this.checkBox_status.Size = new System.Drawing.Size(60, 28);
            this.checkBox_status.TabIndex = 5;
            this.checkBox_status.Text = "Status";
            this.checkBox_status.UseVisualStyleBackColor = true;
            this.checkBox_status.CheckedChanged += new System.EventHandler(this.checkBox_status_CheckedChanged);
            // 
            // comboBox_show_mode
            // 
            this.comboBox_show_mode.FormattingEnabled = true;
            this.comboBox_show_mode.IntegralHeight = false;
            this.comboBox_show_mode.Location = new System.Drawing.Point(385, 12);
            this.comboBox_show_mode.Name = "comboBox_show_mode";
            this.comboBox_show_mode.Size = new System.Drawing.Size(127, 21);
            this.comboBox_show_mode.TabIndex = 6;
            this.comboBox_show_mode.SelectedIndexChanged += new System.EventHandler(this.comboBox_show_mode_SelectedIndexChanged);
            // 
            // button_cst
            // 
            this.button_cst.Location = new System.Drawing.Point(3, 12);
            this.button_cst.Name = "comboBox_show_mode";
            this.button_cst.Size = new System.Drawing.Size(127, 21);
            this.button_cst.Text = "WCS";
            this.button_cst.TabIndex = 7;
            this.button_cst.Click += new System.EventHandler(this.button_cst_Click);
            // 
            // LabChanAxesControlHeader
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboBox_show_mode);
            this.Controls.Add(this.checkBox_status);
            this.Controls.Add(this.checkBox_unit);
            this.Controls.Add(this.checkBox_diskr);
            this.Controls.Add(this.checkBox_formats);
            this.Controls.Add(this.button_cst);
            this.Controls.Add(this.checkBox_channel);
            this.Controls.Add(this.label_control);
            this.Name = "LabChanAxesControlHeader";
            this.Size = new System.Drawing.Size(528, 47);
            this.Resize += new System.EventHandler(this.LabChanAxesControlHeader_Resize);
            this.ResumeLayout(false);
        }
        #endregion

        /// <summary>
        /// Each click moves one step: MCS to WCS, WCS to PCS, PCS to MCS. An unknown value stays
        /// unchanged.
        /// </summary>
        private void button_cst_Click(object sender, EventArgs e)
        {
            switch (_cst)
            {
                case CoordinateSystemType.MCS:
                    SetCst(CoordinateSystemType.WCS);
                    break;
                case CoordinateSystemType.WCS:
                    SetCst(CoordinateSystemType.PCS);
                    break;
                case CoordinateSystemType.PCS:
                    SetCst(CoordinateSystemType.MCS);
                    break;
                default:
                    break;
            }
        }

        #endregion

        /// <summary>
        /// Detaching first makes the handlers triggered below return early. Passing null detaches
        /// the control and leaves the widgets showing their last values.
        /// </summary>
        public void SetControl(ILabChanAxesControl i_control)
        {
            _i_control = null;
            if (i_control != null)
            {
                // SetCst also returns early here, because _i_control is still null, so the system
                // is only read from the control, not written back.
                SetCst(i_control.CST);
                checkBox_channel.Checked = i_control.ShowChannel;
                checkBox_formats.Checked = i_control.ShowFormats;
                checkBox_diskr.Checked = i_control.ShowDiscr;
                checkBox_unit.Checked = i_control.ShowUnit;
                checkBox_status.Checked = i_control.ShowStatus;
                // The enum value is used as the item index. A value outside the item range makes
                // the ComboBox throw ArgumentOutOfRangeException, which happens before _i_control
                // is assigned.
                comboBox_show_mode.SelectedIndex = (int)i_control.ShowMode;
            }
            // Attached last, so only later user changes reach the control.
            _i_control = i_control;
        }

        /// <summary>
        /// Eight columns: label, channel box, coordinate button, four more check boxes, then the
        /// combo box with the rest. Example: width 528 gives col_width 66, so the combo box starts
        /// at 462 and is 66 wide.
        /// </summary>
        protected virtual void ReallocateControls()
        {
            int cw = this.ClientSize.Width;
            int ch = this.ClientSize.Height;
            int col_width = cw / 8;
            int left = 0;
            int y_lab_height = 20;
            if (y_lab_height > ch) { y_lab_height = ch; }
            label_control.SetBounds(left, 0, col_width, y_lab_height);
            left += col_width;
            checkBox_channel.SetBounds(left, 0, col_width, y_lab_height);
            left += col_width;
            button_cst.SetBounds(left, 0, col_width, y_lab_height);
            left += col_width;
            checkBox_formats.SetBounds(left, 0, col_width, y_lab_height);
            left += col_width;
            checkBox_diskr.SetBounds(left, 0, col_width, y_lab_height);
            left += col_width;
            checkBox_unit.SetBounds(left, 0, col_width, y_lab_height);
            left += col_width;
            checkBox_status.SetBounds(left, 0, col_width, y_lab_height);
            left += col_width;
            comboBox_show_mode.SetBounds(left, 0, cw-left, y_lab_height);
        }

        private void LabChanAxesControlHeader_Resize(object sender, EventArgs e)
        {
            ReallocateControls();
        }

        /// <summary>
        /// Every option handler has the same shape. It does nothing when no control is attached,
        /// and any exception from the property setter is discarded, leaving the check box in its
        /// new state.
        /// </summary>
        private void checkBox_channel_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_i_control == null) { return; }
                _i_control.ShowChannel = checkBox_channel.Checked;
            }
            catch
            {
            }
        }

        private void checkBox_formats_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_i_control == null) { return; }
                _i_control.ShowFormats = checkBox_formats.Checked;
            }
            catch
            {
            }
        }

        private void checkBox_diskr_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_i_control == null) { return; }
                _i_control.ShowDiscr = checkBox_diskr.Checked;
            }
            catch
            {
            }
        }

        private void checkBox_unit_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_i_control == null) { return; }
                _i_control.ShowUnit = checkBox_unit.Checked;
            }
            catch
            {
            }
        }

        private void checkBox_status_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (_i_control == null) { return; }
                _i_control.ShowStatus = checkBox_status.Checked;
            }
            catch
            {
            }
        }

        private void comboBox_show_mode_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (_i_control == null) { return; }
                // Casts the selected position to the enum. An index of -1, meaning nothing is
                // selected, would be passed through as is.
                _i_control.ShowMode = (ChannelAxesShowMode)comboBox_show_mode.SelectedIndex;
            }
            catch
            {
            }
        }
    }
}
