/*
 * Edits the machine parameters in a property grid, using the server's MachParamData when it is
 * valid and otherwise a detached empty instance. A "simple" check box switches the grid between a
 * reduced NcMachParamHolderSimple view and the full DataHolder; both are built over the same
 * DataHolder. The data's OnUpdate event refreshes the form, so loads that replace the data show up
 * in the grid. Apply writes the server's parameters to the NC. The file handlers read and write
 * either a raw binary struct or the data's own file and XML formats. Two menu commands run
 * virtual-drive utilities on the server.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EvvaVo;
using BrameLia;

namespace WinNcTestApp

{
    public class MachParamForm : ServerForm
    {
        public MachParamData _MachParamData;
        public NcMachParamHolderSimple _NcMachParamHolderSimple;

        private MenuStrip menuStrip1;
        private ToolStripMenuItem toolStripMenuItem1;
        private ToolStripTextBox toolStripTextBox_off_virt_drive_sensor;
        private ToolStripTextBox toolStripTextBox_norm_virt_drive_regs;
        public CheckBox _check_box_simple;

        public MachParamForm(AbstractServer server)
            : base(server)
        {
        }

        protected override void Init()
        {
            InitializeComponent();
            this.Name = "MachParamForm";
            this.Text = "Машинные параметры";

            // Server data is used only if the server exists, has a MachParams object and reports
            // its data as valid. Otherwise a blank MachParamData is edited and OK stays disabled.
            if (_server == null || _server.MachParams == null || !_server.MachParams.AreDataValid)
            {
                _MachParamData = new MachParamData(null);
                button_OK.Enabled = false;
            }
            else
            {
                _MachParamData = _server.MachParams;
                button_OK.Enabled = true;
            }

            // The check box must exist before GridUpdate runs below, because GridUpdate reads its
            // Checked state.
            CreateCheckBox("Просто", false, ref _check_box_simple);
            _NcMachParamHolderSimple = new NcMachParamHolderSimple(_MachParamData.DataHolder);

            //Листнер обновлений
            _MachParamData.OnUpdate += _MachParamData_OnUpdate;

            _propertyGrid.PropertyValueChanged +=new PropertyValueChangedEventHandler(_propertyGrid_PropertyValueChanged);

            base.Init();
            // The size is set after base.Init so that it applies to the final layout.
            this.Size = new System.Drawing.Size(800, 593);

            GridUpdate();
        }

        /// <summary>
        /// The new box gets a TabIndex equal to the current control count, which puts it after the
        /// existing controls. AutoSize is off because ReallocateControls sets its bounds.
        /// </summary>
        protected virtual void CreateCheckBox(string text, bool check, ref CheckBox cb)
        {
            cb = new CheckBox();
            cb.Text = text;
            cb.TabIndex = Controls.Count;
            cb.Checked = check;
            cb.AutoSize = false;

            cb.CheckedChanged += new EventHandler(_check_box_CheckedChanged);

            Controls.Add(cb);
        }

        void _check_box_CheckedChanged(object sender, EventArgs e)
        {
            GridUpdate();
        }

        /// <summary>
        /// Unchecked shows the full DataHolder and checked shows the simplified wrapper. Refresh
        /// makes the grid redraw with the newly selected object.
        /// </summary>
        protected virtual void GridUpdate()
        {
            if (_check_box_simple.Checked)
            {
                _propertyGrid.SelectedObject = _NcMachParamHolderSimple;
            }
            else
            {
                _propertyGrid.SelectedObject = _MachParamData.DataHolder;
            }
            _propertyGrid.Refresh();
        }

        /// <summary>
        /// Measures each drop-down item's text and gives every item the widest width. For example,
        /// texts of 350 and 310 pixels make both items 350 wide. Any exception leaves the item
        /// widths unchanged.
        /// </summary>
        protected virtual void ReallocateMenuItems()
        {
            int i;
            int n = toolStripMenuItem1.DropDownItems.Count;

            int max_width = 0;
            int width = 0;

            try
            {
                Graphics gr = CreateGraphics();

                for (i = 0; i < n; i++)
                {
                    width = LabGuiUtilities.GetTextWidth(gr, toolStripMenuItem1.DropDownItems[i].Font, toolStripMenuItem1.DropDownItems[i].Text);

                    if (max_width < width)
                    {
                        max_width = width;
                    }
                }

                for (i = 0; i < n; i++)
                {
                    toolStripMenuItem1.DropDownItems[i].Width = max_width;
                }

                gr.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Stacks the menu, the grid, a row of buttons and a row for the check box. With a 792×566
        /// client area and a 24-pixel menu, h_prop is 526, the grid spans y 24–526, the buttons sit
        /// at y 526, and the check box sits at y 546.
        /// </summary>
        protected override void ReallocateControls()
        {
            ReallocateMenuItems();

            int w = ClientSize.Width;
            int h = ClientSize.Height;

            int hb = 20;
            int h_menu = menuStrip1.Height;

            int h_prop = h - 2 * hb;
            _propertyGrid.SetBounds(0, h_menu, w, h_prop - h_menu, BoundsSpecified.All);

            int x = 0;
            // The width is split into six columns, and Close takes whatever is left. For example,
            // w = 800 gives dwb = 133, so five buttons use 665 pixels and Close gets 135.
            int dwb = w / 6;
            button_OK.SetBounds(x, h_prop, dwb, hb, BoundsSpecified.All);
            x += dwb;
            button_Load.SetBounds(x, h_prop, dwb, hb, BoundsSpecified.All);
            x += dwb;
            button_Save.SetBounds(x, h_prop, dwb, hb, BoundsSpecified.All);
            x += dwb;
            button_Load_xml.SetBounds(x, h_prop, dwb, hb, BoundsSpecified.All);
            x += dwb;
            button_Save_xml.SetBounds(x, h_prop, dwb, hb, BoundsSpecified.All);
            x += dwb;
            button_Close.SetBounds(x, h_prop, w - x, hb, BoundsSpecified.All);

            x = 0;
            dwb = w / 6;
            // The check box row starts one button height below the button row, at the bottom edge
            // of the client area.
            h_prop = h - hb;
            _check_box_simple.SetBounds(x, h_prop, dwb, hb, BoundsSpecified.All);
            x += dwb;
        }

        private void _propertyGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            _propertyGrid.Refresh();
        }

        protected override void Apply()
        {
            // The write is tried only with a connected server. Otherwise Apply returns without any
            // message.
            if (_server == null || _server.ConnectState != ConnectStates.Connected)
            {
                return;
            }
            // This writes _server.MachParams.Data, not _MachParamData. Any code other than NoError
            // shows the error box and skips the success message.
            if (SpecFilesHandler.WriteMpToNc(_server, _server.MachParams.Data) != ErrorCodes.NoError)
            {
                MessageBox.Show("Ошибка записи маш. параметров в ядро. " +
                                "Скорее всего, не хватило timeout-а соединения. " +
                                "Возможно, не совпадает версия.", "Запись машинных параметров в ядро",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            MessageBox.Show("Машинные параметры успешно загружены в станок",
                            "Запись машинных параметров в ядро",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        protected override void OnClose()
        {
            if (_MachParamData != null)
            {
                _MachParamData.OnUpdate -= _MachParamData_OnUpdate;
            }
            if (_server == null || _server.MachParams == null || !_server.MachParams.AreDataValid)
            {
                return;
            }
            // Update is called on the server's parameter set only when it exists and reports valid
            // data.
            _server.MachParams.Update();
            base.OnClose();
        }

        //Листнер обновлений
        void _MachParamData_OnUpdate(object sender, EventArgs e)
        {
            SafeRefresh();
        }

        protected override void LoadFromFile()
        {
            if (_MachParamData == null)
            {
                return;
            }

            using (OpenFileDialog fd = new OpenFileDialog())
            {
                // The FilterIndex values are 1-based. Index 2 (*.mch_bin) goes through
                // MachParamData.Load. Index 1 (*.mpbin) and index 3 (*.*) read a raw NcMachParam_t
                // struct.
                fd.Filter = "Бин. файлы МП (*.mpbin)|*.mpbin|Файлы машинных параметров (*.mch_bin)|*.mch_bin|Файлы машинных параметров (*.*)|*.*";
                fd.FilterIndex = 1;

                if (fd.ShowDialog() == DialogResult.OK)
                {
                    if (fd.FilterIndex != 2) //Бинарный сдвиг
                    {
                        NcMachParam_t mp = new NcMachParam_t();
                        if (!LabFileUtilities.ReadStructFromBinFile(
                                fd.FileName, ref mp))
                        {
                            MessageBox.Show("Ошибка чтения маш. параметров из файла.");
                            return;
                        }
                        // CorrectOldVersion runs on the raw struct before it is assigned, so the
                        // setter always receives the corrected struct.
                        mp.CorrectOldVersion();
                        _MachParamData.Data = mp;
                        return;
                    }

                    try
                    {
                        // OnDataLoad(true) and OnDataLoad(false) bracket the load. The finally
                        // block makes sure the false call runs after a success, a failure or an
                        // exception.
                        _MachParamData.OnDataLoad(true);

                        if (_MachParamData.Load(fd.FileName))
                        {
                            SafeRefresh();
                            return;
                        }
                        MessageBox.Show("Ошибка при загрузке машинных параметров");
                    }
                    catch
                    {
                        MessageBox.Show("Ошибка при загрузке машинных параметров");
                    }
                    finally
                    {
                        _MachParamData.OnDataLoad(false);
                    }
                }
            }
        }

        protected override void SaveToFile()
        {
            if (_MachParamData == null)
            {
                return;
            }

            using (SaveFileDialog fd = new SaveFileDialog())
            {
                fd.Filter = "Бин. файлы МП (*.mpbin)|*.mpbin|Файлы машинных параметров (*.mch_bin)|*.mch_bin|Файлы машинных параметров (*.*)|*.*";
                fd.FilterIndex = 1;

                if (fd.ShowDialog() == DialogResult.OK)
                {
                    // This uses the same index rule as loading. Every choice except *.mch_bin
                    // writes the raw Data struct byte for byte.
                    if (fd.FilterIndex != 2) //Бинарный сдвиг
                    {
                        if (!LabFileUtilities.WriteStructToBinFile(fd.FileName, _MachParamData.Data))
                        {
                            MessageBox.Show("Ошибка сохранения маш. параметров в файл.");
                        }
                        return;
                    }

                    _MachParamData.SaveAs(fd.FileName);
                }
            }


        }

        protected override void LoadFromXml()
        {
            if (_MachParamData == null)
            {
                return;
            }

            using (OpenFileDialog fd = new OpenFileDialog())
            {
                fd.Filter = "Файлы машинных параметров (*.mch_xml)|*.mch_xml|Файлы машинных параметров (*.*)|*.*";

                if (fd.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        _MachParamData.OnDataLoad(true);

                        if (PcNcSaveLoad.LoadXml(_MachParamData.DataHolder, fd.FileName))
                        {
                            SafeRefresh();
                            return;
                        }
                        MessageBox.Show("Ошибка при загрузке машинных параметров");
                    }
                    catch
                    {
                        MessageBox.Show("Ошибка при загрузке машинных параметров");
                    }
                    finally
                    {
                        _MachParamData.OnDataLoad(false);
                    }
                }
            }
        }
        protected override void SaveToXml()
        {
            if (_MachParamData == null)
            {
                return;
            }

            //2022-03-24
            if (_server != null &&
                _server.MachParams != null)
            {
                // When the server has a MachParams object, pending changes are applied first. A
                // VersionError gets its own message, and any failure stops before the save dialog
                // opens.
                ErrorCodes res = _MachParamData.ApplyChanges();
                if (res != ErrorCodes.NoError)
                {
                    if (res == ErrorCodes.VersionError)
                    {
                        MessageBox.Show("Ошибка записи маш. параметров в ядро. Не совпадает версия.");
                    }
                    else
                    {
                        MessageBox.Show("Ошибка сохранения маш. параметров.");
                    }
                    return;
                }
            }

            using (SaveFileDialog fd = new SaveFileDialog())
            {
                fd.Filter = "Файлы машинных параметров (*.mch_xml)|*.mch_xml";

                if (fd.ShowDialog() == DialogResult.OK)
                {
                    // Saves DataHolder, the same object the full grid view edits.
                    PcNcSaveLoad.SaveXml(_MachParamData.DataHolder, fd.FileName, false);
                }
            }
        }
        /// <summary>
        /// Builds the "Действия ..." menu with two text-box items that act as commands through
        /// their Click handlers. The grid is placed just below the menu.
        /// </summary>
        private void InitializeComponent()
        {
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripTextBox_off_virt_drive_sensor = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripTextBox_norm_virt_drive_regs = new System.Windows.Forms.ToolStripTextBox();
            this.menuStrip1.SuspendLayout();
            this.SuspendLayout();
            // _propertyGrid
            this._propertyGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)));
            this._propertyGrid.Location = new System.Drawing.Point(0, 27);
            this._propertyGrid.Size = new System.Drawing.Size(792, 513);
            // menuStrip1
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem1});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(792, 24);
            this.menuStrip1.TabIndex = 9;
            this.menuStrip1.Text = "menuStrip1";
            // toolStripMenuItem1
            this.toolStripMenuItem1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripTextBox_off_virt_drive_sensor,
            this.toolStripTextBox_norm_virt_drive_regs});
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(82, 20);
            this.toolStripMenuItem1.Text = "Действия ...";
            // toolStripTextBox_off_virt_drive_sensor
            this.toolStripTextBox_off_virt_drive_sensor.AutoSize = false;
            this.toolStripTextBox_off_virt_drive_sensor.Name = "toolStripTextBox_off_virt_drive_sensor";
            this.toolStripTextBox_off_virt_drive_sensor.Size = new System.Drawing.Size(400, 23);
            this.toolStripTextBox_off_virt_drive_sensor.Text = "Отключить выработку сигналов касания виртуальными приводами";
            this.toolStripTextBox_off_virt_drive_sensor.Click += new System.EventHandler(this.toolStripTextBox_off_virt_drive_sensor_Click);
            // toolStripTextBox_norm_virt_drive_regs
            this.toolStripTextBox_norm_virt_drive_regs.AutoSize = false;
            this.toolStripTextBox_norm_virt_drive_regs.Name = "toolStripTextBox_norm_virt_drive_regs";
            this.toolStripTextBox_norm_virt_drive_regs.Size = new System.Drawing.Size(400, 23);
            this.toolStripTextBox_norm_virt_drive_regs.Text = "Нормализовать основные параметры виртуальных приводов";
            this.toolStripTextBox_norm_virt_drive_regs.Click += new System.EventHandler(this.toolStripTextBox_norm_virt_drive_regs_Click);
            // MachParamForm
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(792, 566);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "MachParamForm";
            this.Controls.SetChildIndex(this.menuStrip1, 0);
            this.Controls.SetChildIndex(this.button_OK, 0);
            this.Controls.SetChildIndex(this.button_Load, 0);
            this.Controls.SetChildIndex(this.button_Save, 0);
            this.Controls.SetChildIndex(this.button_Close, 0);
            this.Controls.SetChildIndex(this._propertyGrid, 0);
            this.Controls.SetChildIndex(this.button_Load_xml, 0);
            this.Controls.SetChildIndex(this.button_Save_xml, 0);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// The message box is always shown. When the call returns a code other than NoError, the
        /// code is added to its text.
        /// </summary>
        private void toolStripTextBox_off_virt_drive_sensor_Click(object sender, EventArgs e)
        {
            ErrorCodes res = NcUtilities.VirtDriveProbeDistOff(_server);
            string s = "";
            if (res != ErrorCodes.NoError)
            {
                s = " с ошибкой, код ошибки " + res.ToString();
            }
            MessageBox.Show("Выработка сигнала касания виртуальными приводами отключена" + s, "Машинные параметры",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void toolStripTextBox_norm_virt_drive_regs_Click(object sender, EventArgs e)
        {
            // Uses the same reporting as the probe-off command: the result code is added to the
            // message only when it is not NoError.
            ErrorCodes res = NcUtilities.NormalizeVirtDriveRegulators(_server);
            string s = "";
            if (res != ErrorCodes.NoError)
            {
                s = " с ошибкой, код ошибки " + res.ToString();
            }
            MessageBox.Show("Основные параметры виртуальных приводов нормализованы" + s, "Машинные параметры",
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
    }
}
