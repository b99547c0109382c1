/*
 * Runs a user control that drives a diagnostic measurement on an NC server. It shows recorded
 * size, progress and state in a read-only text box, enables the measurement buttons from
 * connection and measurement state, and exposes data-type flags and the filter in a property grid.
 * InternalInitControl subscribes to server events and fetches the starting measurement info. Each
 * NcMeasChanged event is marshalled by OnChangeMeasData to the UI thread, where
 * InternalChangeMeasData updates measInfo and the text, then UpdateControl recomputes the buttons.
 * Grid edits go through MeasureSettings to HandleConfigItem, which sends a new flag mask to the
 * server and stores it locally only if the server accepts it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Overrides hooks of AbstractBaseControlLab; the _Server used throughout is not declared here
    /// and may be null, so each use checks it first.
    /// </summary>
    public class MeasControl : AbstractBaseControlLab
    {
        /// <summary>
        /// Signature used with BeginInvoke to carry a measurement event from the raising thread
        /// onto the UI thread.
        /// </summary>
        private delegate void DlgMeasData(NcMeasEventArgs args);

        /// <summary>
        /// Local copy of the server's measurement info. Server events update it, and both the
        /// button logic and the property grid (through NcMeasInfo) read it.
        /// </summary>
        protected DiagMeasInfo_t measInfo;
        protected MeasureSettings _measureSettings;
        private IContainer components;
        private TextBox textBox_space;
        private LabButtonsControl labButtonsControl1;
        private PropertyGrid propertyGrid_meas_config;
        protected bool _enable = true;

        public MeasControl()
        {
            // Must exist before UpdateMeasSettings at the end of the constructor hands it to the
            // property grid.
            _measureSettings = new MeasureSettings(this);
            // Neutral, empty defaults until InternalInitControl replaces them with what the server
            // reports; max_meas_size stays 0 until then, so no percentage is shown.
            measInfo.cur_meas_size = 0;
            measInfo.max_meas_size = 0;
            measInfo.meas_control = DiagMeasureControl.Neutral;
            measInfo.meas_kind = DiagMeasureKind.Ordinary;
            measInfo.meas_state = DiagMeasureState.Undefined;
            measInfo.tick_value = 0;
            measInfo.meas_data_type = DiagDataType.DATA_INVALID;
            _enable = true;
            // Creates the child controls, so it must run before InitButtons, ReallocateControls
            // and UpdateMeasSettings, which all touch them.
            InitializeComponent();
            InitButtons();
            ReallocateControls();
            UpdateMeasSettings();
        }

        /// <summary>
        /// Read by MeasureSettings.GetConfigItemState to decide whether a flag row shows Plus or
        /// Minus.
        /// </summary>
        public DiagMeasInfo_t NcMeasInfo
        {
            get { return measInfo; } 
        }

        /// <summary>
        /// Returns misRefError when there is no server, no NcFunctions, or GetMeasInfo fails. The
        /// handlers are attached before the later checks, so they stay attached on those failures
        /// until InternalDestroyControl removes them.
        /// </summary>
        protected override ErrorCodes InternalInitControl()
        {
            if(_Server == null)
                return ErrorCodes.misRefError;
            _Server.ChangeServerState += new AbstractServer.OnChangeServerState(server_ChangeServerState);
            _Server.NcMeasChanged += new EventHandler<NcMeasEventArgs>(_Server_NcMeasChanged);
            // Runs with the constructor's defaults, so the buttons reflect the connection state
            // even if the later steps fail.
            UpdateControl();
            if(_Server.NcFunctions == null)
                return ErrorCodes.misRefError;
            // информация измерения
            if(_Server.NcFunctions.GetMeasInfo(out measInfo) != ErrorCodes.Good)
                return ErrorCodes.misRefError;
            // Feeds the fetched info through the same path as a server event, so the text box and
            // buttons show the starting state.
            OnChangeMeasData(new NcMeasEventArgs(measInfo.meas_state,
                measInfo.meas_data_type, measInfo.cur_meas_size));
            return ErrorCodes.Good;
        }

        /// <summary>
        /// The event may be raised off the UI thread. It is dropped before the window handle
        /// exists, because BeginInvoke needs one.
        /// </summary>
        void _Server_NcMeasChanged(object sender, NcMeasEventArgs e)
        {
            if(e == null) return;
            if(!IsHandleCreated)
                return;
            OnChangeMeasData(e);
        }

        private void OnChangeMeasData(NcMeasEventArgs args)
        {
            if(!IsHandleCreated)
                return;
            // BeginInvoke only posts the update, so the raising thread does not wait for the UI to
            // redraw.
            if(InvokeRequired)
            {
                DlgMeasData mc = new DlgMeasData(InternalChangeMeasData);
                if(mc != null)
                    BeginInvoke(mc, args);
            }
            else
                InternalChangeMeasData(args);
        }

        /// <summary>
        /// Any connect or disconnect recomputes which buttons are enabled.
        /// </summary>
        void server_ChangeServerState(object sender, AbstractServer.ChangeServerStateArgs args)
        {
            UpdateControl();
        }

        /// <summary>
        /// Removing with a fresh delegate works because delegates compare equal when target and
        /// method match.
        /// </summary>
        protected override void InternalDestroyControl()
        {
            if(_Server == null)
                return;
            _Server.NcMeasChanged -= new EventHandler<NcMeasEventArgs>(_Server_NcMeasChanged);
            _Server.ChangeServerState -= new AbstractServer.OnChangeServerState(server_ChangeServerState);
        }
        
        /// <summary>
        /// Builds "recorded/total" in kilobytes with three decimals and the current culture's
        /// separator. Example: max_meas_size 2048 and diag_data_size 512 give "0.500/2.000 (25.00
        /// %)". The state word is then appended; the default branch appends nothing. max_meas_size
        /// is not changed here, only by GetMeasInfo.
        /// </summary>
        private void InternalChangeMeasData(NcMeasEventArgs args)
        {
            measInfo.cur_meas_size = args.diag_data_size;
            measInfo.meas_state = args.measState;
            string str = "";
            double fFile_size = measInfo.max_meas_size / 1024.0;
            double fMeas_size = args.diag_data_size / 1024.0;
            str += fMeas_size.ToString("F3");
            str += "/";
            str += fFile_size.ToString("F3");
            // Skips the percentage when the total is zero, which avoids dividing by zero.
            if(fFile_size != 0)
            {
                double per = fMeas_size * 100.0 / fFile_size;
                str += " (";
                str += per.ToString("F2");
                str += " %)";
            }
            switch (measInfo.meas_state)
            {
                case DiagMeasureState.Undefined: str += ", Конец"; break;
                case DiagMeasureState.Ready: str += ", Готов"; break;
                case DiagMeasureState.Working: str += ", Работа"; break;
            }
            textBox_space.Text = str;
            // Stored before UpdateControl, whose UpdateMeasSettings refreshes the grid rows from
            // this value.
            measInfo.meas_data_type = args.dataType;
            UpdateControl();
        }

        /// <summary>
        /// Called both from server events and from the UI thread; it hands off to
        /// InternalUpdateControl on the UI thread.
        /// </summary>
        private void UpdateControl()
        {
            if(InvokeRequired)
            {
                DlgVoid mc = new DlgVoid(InternalUpdateControl);
                if(mc != null)
                    BeginInvoke(mc);
            }
            else
                InternalUpdateControl();
        }

        /// <summary>
        /// When disconnected, all four measurement buttons are disabled. When connected, Undefined
        /// enables Clear, Ready enables Start and Clear, and in both ReadNc is enabled only if data
        /// has been recorded. Working enables only Stop, and any other state none. ReadFile and
        /// Filter are never touched, so they stay usable.
        /// </summary>
        private void InternalUpdateControl()
        {
            if(_Server == null || _Server.ConnectState != ConnectStates.Connected)
            {
                EnableButton(ButtonKind.Start, false);
                EnableButton(ButtonKind.Clear, false);
                EnableButton(ButtonKind.Stop, false);
                EnableButton(ButtonKind.ReadNc, false);
                Invalidate();
                return;
            }

            switch (measInfo.meas_state)
            {
                case DiagMeasureState.Undefined:
                    EnableButton(ButtonKind.Start, false);
                    EnableButton(ButtonKind.Clear, true);
                    EnableButton(ButtonKind.Stop, false);
                    if(measInfo.cur_meas_size > 0)
                        EnableButton(ButtonKind.ReadNc, true);
                    else
                        EnableButton(ButtonKind.ReadNc, false);
                    break;
                case DiagMeasureState.Ready:
                    EnableButton(ButtonKind.Start, true);
                    EnableButton(ButtonKind.Clear, true);
                    EnableButton(ButtonKind.Stop, false);
                    if(measInfo.cur_meas_size > 0)
                        EnableButton(ButtonKind.ReadNc, true);
                    else
                        EnableButton(ButtonKind.ReadNc, false);
                    break;
                case DiagMeasureState.Working:
                    EnableButton(ButtonKind.Start, false);
                    EnableButton(ButtonKind.Clear, false);
                    EnableButton(ButtonKind.Stop, true);
                    EnableButton(ButtonKind.ReadNc, false);
                    break;
                default:
                    EnableButton(ButtonKind.Start, false);
                    EnableButton(ButtonKind.Clear, false);
                    EnableButton(ButtonKind.Stop, false);
                    EnableButton(ButtonKind.ReadNc, false);
                    break;
            }
            // Refreshing here keeps the flag rows in step with meas_data_type after every state
            // change.
            UpdateMeasSettings();
            Invalidate();
        }

        /// <summary>
        /// Reassigning SelectedObject makes the grid re-read every property, so the flag rows show
        /// the current meas_data_type.
        /// </summary>
        protected virtual void UpdateMeasSettings()
        {
            _measureSettings.UpdateData(_Server);
            propertyGrid_meas_config.SelectedObject = _measureSettings;
        }

        /// <summary>
        /// Finds the first button whose Tag unboxes to bk and sets only that one. Any exception,
        /// such as a Tag of another type, is swallowed and ends the search.
        /// </summary>
        private void EnableButton(ButtonKind bk, bool enable)
        {
            try
            {
                foreach (Button button in labButtonsControl1.ControlsArr)
                {
                    if(button.Tag != null && (ButtonKind)button.Tag == bk)
                    {
                        button.Enabled = enable;
                        return;
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Grows the button strip to six; the designer sets five. Buttons are found later by Tag,
        /// not by position, so the display order need not follow the ButtonKind values. The final
        /// UpdateControl applies the starting enable state to the new buttons.
        /// </summary>
        private void InitButtons()
        {
            try
            {
                labButtonsControl1.Count = 6;
                labButtonsControl1.Controls[0].Text = "Старт";
                labButtonsControl1.Controls[0].Tag = ButtonKind.Start;
                labButtonsControl1.Controls[1].Text = "Очистка";
                labButtonsControl1.Controls[1].Tag = ButtonKind.Clear;
                labButtonsControl1.Controls[2].Text = "Стоп";
                labButtonsControl1.Controls[2].Tag = ButtonKind.Stop;
                labButtonsControl1.Controls[3].Text = "Из ЧПУ";
                labButtonsControl1.Controls[3].Tag = ButtonKind.ReadNc;
                labButtonsControl1.Controls[4].Text = "Файл ...";
                labButtonsControl1.Controls[4].Tag = ButtonKind.ReadFile;
                labButtonsControl1.Controls[5].Text = "Фильтр ...";
                labButtonsControl1.Controls[5].Tag = ButtonKind.Filter;
            }
            catch
            { }
            UpdateControl();
        }

        /// <summary>
        /// Stored boxed in each button's Tag. Its value order (Clear first) differs from the
        /// on-screen order (Start first).
        /// </summary>
        protected enum ButtonKind { Clear, Start, Stop, ReadNc, ReadFile, Filter }

        /// <summary>
        /// Start, Clear and Stop only send a control command and ignore its result; the buttons
        /// change only when the server reports back through NcMeasChanged or ChangeServerState. All
        /// exceptions are swallowed.
        /// </summary>
        private void labButtonsControl1_ControlClickNum(object sender,
                                        ControlClickData<Button> e)
        {
            try
            {
                if(e.control == null || e.control.Tag == null)
                    return;
                switch (((ButtonKind)e.control.Tag))
                {
                    case ButtonKind.Clear:
                        if(_Server == null || _Server.NcFunctions == null)
                            return;
                        _Server.NcFunctions.SetMeasControl(DiagMeasureControl.Clear);
                        break;
                    case ButtonKind.Start:
                        if(_Server == null || _Server.NcFunctions == null)
                            return;
                        _Server.NcFunctions.SetMeasControl(DiagMeasureControl.Start);
                        break;
                    case ButtonKind.Stop:
                        if(_Server == null || _Server.NcFunctions == null)
                            return;
                        _Server.NcFunctions.SetMeasControl(DiagMeasureControl.Stop);
                        break;
                    // Reads the recorded data from the server through the current filter. If Init
                    // fails, nothing is shown. dcCorruptRawData shows a warning but still opens
                    // the viewer with the points that were read. Any other error shows an error
                    // message and opens nothing.
                    case ButtonKind.ReadNc:
                        try
                        {
                            KgNcMeasure meas_nc = new KgNcMeasure();
                            if(meas_nc.Init(_Server) != ErrorCodes.Good)
                                break;
                            ErrorCodes result = meas_nc.ReadMeasure(_measureSettings.Filter);
                            if(result != ErrorCodes.Good)
                            {
                                if(result == ErrorCodes.dcCorruptRawData)
                                    MessageBox.Show("Не удалось прочитать часть данных измерения; результаты могут быть недостоверны",
                                        "Чтение данных из ядра",
                                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                else
                                {
                                    MessageBox.Show("Не удалось прочитать данные измерения",
                                        "Чтение данных из ядра",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    break;
                                }
                            }
                            MeasViewForm viewMeasForm = new MeasViewForm(_Server);
                            viewMeasForm.SetConstTitle("Результаты измерений из ядра");
                            viewMeasForm.PointsList = meas_nc.PointsList;
                            viewMeasForm.Show();
                        }
                        catch
                        { }
                        break;
                    // FilterIndex is 1-based. Index 1 (.ncmeas) reads raw data through the filter,
                    // or with null if there are no settings or no filter. The other indices (.kgk,
                    // .kgf) read a circular-diagram file and also pass KgData. The viewer is
                    // created before reading, and on a read failure the break leaves it unshown.
                    // The using block still disposes the dialog.
                    case ButtonKind.ReadFile:
                        try
                        {
                            using (OpenFileDialog openFileDlg = new OpenFileDialog())
                            {
                                KgNcMeasure meas_nc = new KgNcMeasure();
                                openFileDlg.Filter = "Файлы NC измерений (*.ncmeas)|*.ncmeas|Файлы круг. диагр. Heidenhain(*.kgk)|*.kgk|Файлы измерений Heidenhain(*.kgf)|*.kgf";
                                openFileDlg.FilterIndex = 1;
                                if (openFileDlg.ShowDialog() != DialogResult.OK)
                                    break;

                                MeasViewForm viewMeasForm = new MeasViewForm(_Server);
                                viewMeasForm.SetConstTitle("Результаты измерений из файла " + openFileDlg.FileName);
                                if (openFileDlg.FilterIndex == 1)
                                {
                                    if (_measureSettings != null && _measureSettings.Filter != null)
                                    {
                                        if (meas_nc.ReadRawData(openFileDlg.FileName, _measureSettings.Filter) !=
                                            ErrorCodes.Good)
                                            break;
                                    }
                                    else if (meas_nc.ReadRawData(openFileDlg.FileName, null) != ErrorCodes.Good)
                                        break;
                                    viewMeasForm.PointsList = meas_nc.PointsList;
                                }
                                else
                                {
                                    if (meas_nc.ReadKgFile(openFileDlg.FileName) != ErrorCodes.Good)
                                        break;
                                    viewMeasForm.PointsList = meas_nc.PointsList;
                                    viewMeasForm.KgData = meas_nc.KgData;
                                }
                                viewMeasForm.Show();
                            }
                        }
                        catch
                        { }
                        break;
                    // Opens the filter dialog modally on the filter shown in the grid, then
                    // refreshes the grid so the changes show.
                    case ButtonKind.Filter:
                        try
                        {
                            LabPgFilterForm form = new LabPgFilterForm();
                            form.Filter = _measureSettings.Filter;
                            form.ShowDialog(this);
                            propertyGrid_meas_config.Refresh();
                        }
                        catch
                        { }
                        break;
                    default: break;
                }
            }
            catch
            { }
        }

        /// <summary>
        /// Returns the current mask with every bit of type set. It does not store the result;
        /// HandleConfigItem does that.
        /// </summary>
        private DiagDataType AddFlag(DiagDataType type)
        {
            return (measInfo.meas_data_type | type);
        }

        /// <summary>
        /// Returns the current mask with every bit of type cleared, computed on byte-wide values.
        /// For example, a mask 0b0101 and type 0b0001 give 0b0100.
        /// </summary>
        private DiagDataType RemoveFlag(DiagDataType type)
        {
            return (DiagDataType)((byte)measInfo.meas_data_type & ~(byte)type);
        }

        /// <summary>
        /// Calls the server only when the state would change. Setting needs at least one bit of
        /// type missing, and clearing needs all bits present, so a partly set multi-bit type can be
        /// set but not cleared. measInfo changes only if SetMeasDataType returns Good, so a
        /// rejected edit shows the old value again on the next grid refresh.
        /// </summary>
        public void HandleConfigItem(DiagDataType type, bool bMustBeSet)
        {
            if(_Server == null || _Server.NcFunctions == null)
                return;
            DiagDataType new_md_type;
            if (bMustBeSet && (measInfo.meas_data_type & type) != type)
            {
                new_md_type = AddFlag(type);
                if (_Server.NcFunctions.SetMeasDataType(new_md_type) == ErrorCodes.Good)
                    measInfo.meas_data_type = new_md_type;
            }
            else if (!bMustBeSet && (measInfo.meas_data_type & type) == type)
            {
                new_md_type = RemoveFlag(type);
                if (_Server.NcFunctions.SetMeasDataType(new_md_type) == ErrorCodes.Good)
                    measInfo.meas_data_type = new_md_type;
            }
        }

        /// <summary>
        /// Puts a status strip up to 20 pixels high across the top, a button column up to 80 wide
        /// on the left, and the grid in the rest. Example: a 300x150 client area gives the text box
        /// 300x20, the buttons 80x130 at (0,20), and the grid 220x130 at (80,20) with a first
        /// column of 146 (220*2/3 with integer division).
        /// </summary>
        protected override void ReallocateControls()
        {
            int wbnd = ClientSize.Width;
            int hbnd = ClientSize.Height;
            int hstat = 20;
            // Clamping keeps heights and widths non-negative when the control is smaller than the
            // strip or the column.
            if(hbnd < hstat) hstat = hbnd;
            int w_meas_buttons = 80;
            if(wbnd < w_meas_buttons) w_meas_buttons = wbnd;
            try
            {
                textBox_space.SetBounds(0, 0, wbnd, hstat);
                labButtonsControl1.SetBounds(0, hstat, w_meas_buttons, hbnd - hstat);
                int w_meas_grid = wbnd - w_meas_buttons;
                propertyGrid_meas_config.SetBounds(w_meas_buttons, hstat, w_meas_grid, hbnd - hstat);
                PcNcPropertyGridUtilities.SetFirstColWidth(propertyGrid_meas_config, w_meas_grid * 2 / 3);
            }
            catch
            { }
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The sizes and locations are replaced by ReallocateControls, and the
        /// button count by InitButtons.
        /// </summary>
        private void InitializeComponent()
        {
            this.textBox_space = new TextBox();
            this.labButtonsControl1 = new LabButtonsControl();
            this.propertyGrid_meas_config = new PropertyGrid();
            this.SuspendLayout();
            // 
            // textBox_space
            // 
            this.textBox_space.Location = new Point(-1, -1);
            this.textBox_space.Name = "textBox_space";
            this.textBox_space.ReadOnly = true;
            this.textBox_space.Size = new Size(307, 20);
            this.textBox_space.TabIndex = 5;
            // 
            // labButtonsControl1
            // 
            this.labButtonsControl1.BorderStyle = BorderStyle.FixedSingle;
            this.labButtonsControl1.Count = 5;
            this.labButtonsControl1.FillLastItem = false;
            this.labButtonsControl1.Location = new Point(0, 19);
            this.labButtonsControl1.Name = "labButtonsControl1";
            this.labButtonsControl1.Size = new Size(76, 100);
            this.labButtonsControl1.TabIndex = 12;
            this.labButtonsControl1.Vert = true;
            this.labButtonsControl1.ControlClickNum += new EventHandler<ControlClickData<Button>>(this.labButtonsControl1_ControlClickNum);
            // 
            // propertyGrid_meas_config
            // 
            this.propertyGrid_meas_config.CommandsVisibleIfAvailable = false;
            this.propertyGrid_meas_config.Font = new Font("Microsoft Sans Serif", 6.75F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(204)));
            this.propertyGrid_meas_config.HelpVisible = false;
            this.propertyGrid_meas_config.Location = new Point(82, 19);
            this.propertyGrid_meas_config.Name = "propertyGrid_meas_config";
            this.propertyGrid_meas_config.PropertySort = PropertySort.NoSort;
            this.propertyGrid_meas_config.Size = new Size(224, 100);
            this.propertyGrid_meas_config.TabIndex = 13;
            this.propertyGrid_meas_config.ToolbarVisible = false;
            this.propertyGrid_meas_config.ViewBackColor = SystemColors.Control;
            // 
            // MeasControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BorderStyle = BorderStyle.FixedSingle;
            this.Controls.Add(this.propertyGrid_meas_config);
            this.Controls.Add(this.labButtonsControl1);
            this.Controls.Add(this.textBox_space);
            this.Name = "MeasControl";
            this.Size = new Size(309, 153);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Object shown in the property grid. Each PlusMinus row maps one DiagDataType flag:
        /// reading goes through the owner's NcMeasInfo, and writing goes to the owner's
        /// HandleConfigItem, which contacts the server at once. RefreshProperties.All makes the
        /// grid re-query every row after any edit. Apart from the filter, it keeps no state of its
        /// own.
        /// </summary>
        [System.ComponentModel.TypeConverter(typeof(EvvaVo.PropertySorter))]
        [System.ComponentModel.RefreshProperties(RefreshProperties.All)]
        public class MeasureSettings
        {
            protected MeasControl _measControl;
            protected FilterSettings _Filter;

            public MeasureSettings(MeasControl measControl)
            {
                _measControl = measControl;
                _Filter = new FilterSettings();
            }

            public virtual void UpdateData(AbstractServer server)
            {                
                _Filter.UpdateData(server);
            }

            /// <summary>
            /// Plus only when every bit of type is set; without an owner it reports Minus.
            /// </summary>
            public PlusMinus GetConfigItemState(DiagDataType type)
            {
                if(_measControl == null)
                    return PlusMinus.Minus;
                if((_measControl.NcMeasInfo.meas_data_type & type) == type)
                    return PlusMinus.Plus;
                return PlusMinus.Minus;
            }

            /// <summary>
            /// Any value other than Plus counts as a request to clear the flag.
            /// </summary>
            public void HandleConfigItem(DiagDataType type, PlusMinus bMustBeSet)
            {
                if(_measControl == null)
                    return;
                if(bMustBeSet == PlusMinus.Plus)
                    _measControl.HandleConfigItem(type, true);
                else
                    _measControl.HandleConfigItem(type, false);
            }

            /// <summary>
            /// Read-only reference used by the ReadNc and ReadFile reads and edited through the
            /// Filter button's dialog.
            /// </summary>
            [DisplayName("Фильтр")]
            [Description("Параметры фильтра результатов измерений")]
            public FilterSettings Filter
            {
                get { return _Filter; }
            }

            /// <summary>
            /// Same pattern as the other flag rows: the getter reports the flag, and the setter
            /// asks the server to change it and keeps the old value if refused.
            /// </summary>
            [DisplayName("Оси")]
            [Description("Фиксировать параметры осей")]
            [TypeConverter(typeof(EnumTypeConverter))]
            public PlusMinus Meas_Axis
            {
                get { return GetConfigItemState(DiagDataType.DATA_PCNC_AXIS); }
                set { HandleConfigItem(DiagDataType.DATA_PCNC_AXIS, value); }
            }

            [DisplayName("Поз. файла")]
            [Description("Фиксировать позицию файла")]
            [TypeConverter(typeof(EnumTypeConverter))]
            public PlusMinus Meas_Fpos
            {
                get { return GetConfigItemState(DiagDataType.DATA_FPOS); }
                set { HandleConfigItem(DiagDataType.DATA_FPOS, value); }
            }

            [DisplayName("Польз.")]
            [Description("Фиксировать пользовательские данные")]
            [TypeConverter(typeof(EnumTypeConverter))]
            public PlusMinus Meas_User
            {
                get { return GetConfigItemState(DiagDataType.DATA_USER); }
                set { HandleConfigItem(DiagDataType.DATA_USER, value); }
            }

            [DisplayName("Каналы")]
            [Description("Фиксировать параметры каналов")]
            [TypeConverter(typeof(EnumTypeConverter))]
            public PlusMinus Meas_Chan
            {
                get { return GetConfigItemState(DiagDataType.DATA_CHANNEL); }
                set { HandleConfigItem(DiagDataType.DATA_CHANNEL, value); }
            }

            [DisplayName("Сост. ип.")]
            [Description("Фиксировать состояние интерполятора")]
            [TypeConverter(typeof(EnumTypeConverter))]
            public PlusMinus Meas_IpoState
            {
                get { return GetConfigItemState(DiagDataType.DATA_IPO); }
                set { HandleConfigItem(DiagDataType.DATA_IPO, value); }
            }

            [DisplayName("Команды ип.")]
            [Description("Фиксировать команды интерполятора")]
            [TypeConverter(typeof(EnumTypeConverter))]
            public PlusMinus Meas_IpoCmd
            {
                get { return GetConfigItemState(DiagDataType.DATA_IPO_CMD); }
                set { HandleConfigItem(DiagDataType.DATA_IPO_CMD, value); }
            }

            [DisplayName("IPD")]
            [Description("Фиксировать IPD данные")]
            [TypeConverter(typeof(EnumTypeConverter))]
            public PlusMinus Meas_IpdData
            {
                get { return GetConfigItemState(DiagDataType.DATA_IPD); }
                set { HandleConfigItem(DiagDataType.DATA_IPD, value); }
            }

            [DisplayName("Датчики")]
            [Description("Фиксировать данные датчиков")]
            [TypeConverter(typeof(EnumTypeConverter))]
            public PlusMinus Meas_SensorData
            {
                get { return GetConfigItemState(DiagDataType.DATA_SENSOR); }
                set { HandleConfigItem(DiagDataType.DATA_SENSOR, value); }
            }
            
            /// <summary>
            /// Text the grid shows when it displays this object as a string.
            /// </summary>
            public override string ToString()
            {
                return "Свойства измерений";
            }
        }
        
    }
}
