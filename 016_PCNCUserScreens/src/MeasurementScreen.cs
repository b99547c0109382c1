/*
 * Runs a probe calibration measurement on the active NC channel and shows its inputs, results and
 * probe parameters in one four-column grid. FillTableWithCalibrationParameters places these at
 * fixed rows, and ReadMeasurementParameters, UpdateResults and CompareResultsAndParamaters then
 * address them by row number, so the layout and those numbers must change together. A soft key
 * starts MeasurementThread on a background thread. It writes an NC program built from the
 * measurement parameters, loads and starts it, and polls the channel until it leaves Run. It then
 * pulls result variables into the grid on the UI thread and deletes the program. The static
 * _measurementIsProcessing flag links the run to the soft-key state, and a calibration control
 * placed in the picture's slot is told when each run starts and ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Globalization;
using EvvaVo;
using PcNcTerminalCommon;
using DravoTra;
using PCNCUserScreens.Properties;

namespace PCNCUserScreens
{
    public partial class MeasurementScreen : BaseUserScreen
    {
        #region API

        /// <summary>
        /// These hide the base class events of the same name. The constructor subscribes the
        /// calibration control's handlers, and MeasurementThread raises the events from its worker
        /// thread, so handlers run off the UI thread.
        /// </summary>
        public new event BeginMeasurement BeginMeasurement;
        public new event EndMeasurement EndMeasurement;

        #endregion API

        #region CONTSTRUCTORS

        /// <summary>
        /// Creates the three parameter sets that the grid, the help texts and the generated program
        /// all read; as readonly fields they can be assigned only here.
        /// </summary>
        public MeasurementScreen()
            : base()
        {
            _params = new MeasurementParams();
            _results = new ResultParams();
            _probeParams = new ProbeParams();

            InitializeComponent();
            // The helper is created without a server; InitControl hands it one after the grid has
            // been set up.
            m_NcHelper = new NcControlHelper(this, null);

            // Both paths join the fixed NC folder and a file name with a forward slash, giving for
            // example /NC/cycles/For_G124.nc.
            _cycleFullFileName = string.Format(@"{0}/{1}", _measurementFilePath, _cycleFileName);
            _forCycleFullFileName = string.Format(@"{0}/{1}", _measurementFilePath, _forCycleFileName);

            //Нужно создать калибруемый контрол
            _ExternalControl = new CalibrationProcess();

            if (_ExternalControl != null)
            {
                // The calibration control takes the picture box's place in panel1, with the same
                // white background, fill docking and location.
                panel1.Controls.Remove(pictureBox1);

                panel1.Controls.Add(_ExternalControl);
                _ExternalControl.BackColor = System.Drawing.Color.White;
                _ExternalControl.Dock = System.Windows.Forms.DockStyle.Fill;
                _ExternalControl.Location = new System.Drawing.Point(550, 0);
                _ExternalControl.TabIndex = 1;
                _ExternalControl.TabStop = false;
                // Child index 0 makes WinForms dock this control last, after the left-docked
                // splitContainer1, so its fill takes only the space to the right of the grid.
                panel1.Controls.SetChildIndex(_ExternalControl, 0);

                // When the control implements IMeasurement, its handlers are attached to this
                // screen's events so it learns when MeasurementThread starts and ends the program.
                if (_ExternalControl is IMeasurement)
                {
                    IMeasurement measurement = _ExternalControl as IMeasurement;
                    BeginMeasurement += new BeginMeasurement(measurement.OnBeginMeasurement);
                    EndMeasurement += new EndMeasurement(measurement.OnEndMeasurement);
                }
            }
        }

        #endregion

        #region BASE USER SCREEN

        /// <summary>
        /// Order matters here: the grid must be filled before ReadMeasurementParameters and
        /// UpdateResults write into its fixed rows, because both check only that the grid has rows.
        /// </summary>
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            base.InitControl(server, activate);
            channelAxisControl1.InitControl(server, activate);
            channelSpindleControl1.InitControl(server, activate);

            // The list is cleared first so that repeated InitControl calls do not list the same
            // child controls twice.
            _ChildControls.Clear();

            _ChildControls.Add(Header1);
            _ChildControls.Add(Header4);
            _ChildControls.Add(channelSpindleControl1);
            _ChildControls.Add(channelAxisControl1);

            // The calibration control is initialised and listed only when it implements
            // ICommonControl.
            if (_ExternalControl != null && _ExternalControl is ICommonControl)
            {
                ((ICommonControl)(_ExternalControl)).InitControl(server, activate);
                _ChildControls.Add((ICommonControl)(_ExternalControl));
            }

            FillTableWithCalibrationParameters();
            ReadMeasurementParameters();
            UpdateResults(Singleton<ScreenManager>.Instance.ActiveChannel.Number);
            m_NcHelper.Server = server;

            return ErrorCodes.NoError;
        }

        public override void ReloadControls()
        {
            m_NcHelper.ReloadControls(this);
        }

        /// <summary>
        /// The helper's main NC control is destroyed before the base class tears down the screen.
        /// </summary>
        public override void DestroyControl()
        {
            m_NcHelper.DestroyMainNcControl();
            base.DestroyControl();
        }

        /// <summary>
        /// Soft key 0 starts a run and is disabled while _measurementIsProcessing is set; soft key
        /// 5 writes the results to the probe parameters and stays enabled.
        /// </summary>
        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);

            sPanel.Buttons[0].ButtonText = "Начать измерение";
            sPanel.Buttons[0].ButtonEnabled = !_measurementIsProcessing;

            sPanel.Buttons[5].ButtonText = "Применить к параметрам щупа";
            sPanel.Buttons[5].ButtonEnabled = true;
        }

        /// <summary>
        /// Indexes 0 and 5 match the keys labelled in UpdatePanels, and index 7 runs the same
        /// comparison as leaving the screen. Focus returns to the grid after every click.
        /// </summary>
        public override void OnSPanelButtonClicked(IPCNCButton button)
        {
            switch (button.Index)
            {
                case 0:
                    StartMeasurement();
                    break;

                case 5:
                    WriteMeasurementResults();
                    break;

                case 7:
                    CompareResultsAndParamaters();
                    break;

                default:
                    break;
            }
            dataGridViewVars.Focus();
        }

        /// <summary>
        /// Offers to apply differing results before the screen is left. It always returns true, so
        /// the answer never blocks the exit.
        /// </summary>
        public override bool OnBeforeExit()
        {
            CompareResultsAndParamaters();
            return true;
        }

        #endregion BASE USER SCREEN

        #region PRIVATE INTERFACE

        /// <summary>
        /// Each pair compares, as text, a result cell with the probe cell it would replace: row 7
        /// column 1 with row 10 column 1, row 8 column 1 with row 11 column 1, row 7 column 3 with
        /// row 12 column 1, and row 8 column 3 with row 10 column 3. Both sides are written with
        /// the invariant culture, so equal numbers give equal strings, and two cells without text
        /// also count as equal.
        /// </summary>
        private void CompareResultsAndParamaters()
        {
            string sx1 = dataGridViewVars.Rows[7].Cells[1].Value as string;
            string sx2 = dataGridViewVars.Rows[10].Cells[1].Value as string;
            string sy1 = dataGridViewVars.Rows[8].Cells[1].Value as string;
            string sy2 = dataGridViewVars.Rows[11].Cells[1].Value as string;
            string sz1 = dataGridViewVars.Rows[7].Cells[3].Value as string;
            string sz2 = dataGridViewVars.Rows[12].Cells[1].Value as string;
            string sz3 = dataGridViewVars.Rows[8].Cells[3].Value as string;
            string sz4 = dataGridViewVars.Rows[10].Cells[3].Value as string;
            if (sx1 != sx2 || sy1 != sy2 || sz1 != sz2 || sz3 != sz4)
            {
                // Answering Yes sends the results to the NC; No changes nothing, and the grid
                // keeps showing both sets.
                if (DialogResult.Yes == PCNCMessageBox.Show("Применить полученные результаты для калибровки измерительного щупа?", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                    _Server.NcFunctions.SetChannelMeasurementParams();
            }
        }

        /// <summary>
        /// Чтение параметров измерения из NC
        /// </summary>
        private void ReadMeasurementParameters()
        {
            // The NC call fills four slots, which go to row 11 column 1, row 10 column 1, row 10
            // column 3 and row 12 column 1 in that order. These are the probe rows that
            // CompareResultsAndParamaters checks.
            MeasurementChannelVariable_t[] Params = new MeasurementChannelVariable_t[4];

            // On any error from the NC, the grid keeps its previous values.
            if (_Server.NcFunctions.GetChannelMeasurementParams(ref Params, Singleton<ScreenManager>.Instance.ActiveChannel.Number) == ErrorCodes.NoError)
            {
                // An empty grid means FillTableWithCalibrationParameters has not run yet, so there
                // are no rows to address.
                if (dataGridViewVars.RowCount > 0)
                {
                    dataGridViewVars.Rows[11].Cells[1].Value = Params[0].double_var_value.ToString(CultureInfo.InvariantCulture);
                    dataGridViewVars.Rows[10].Cells[1].Value = Params[1].double_var_value.ToString(CultureInfo.InvariantCulture);
                    dataGridViewVars.Rows[10].Cells[3].Value = Params[2].double_var_value.ToString(CultureInfo.InvariantCulture);
                    dataGridViewVars.Rows[12].Cells[1].Value = Params[3].double_var_value.ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Передача результатов в NC
        /// </summary>
        private void WriteMeasurementResults()
        {
            _Server.NcFunctions.SetChannelMeasurementParams();
            // Reading back right after the write makes the probe rows show the values the NC
            // reports once the write is done.
            ReadMeasurementParameters();
        }

        /// <summary>
        /// Запуск выполнения цикла измерения
        /// </summary>
        private void StartMeasurement()
        {
            // The flag is set before the panels are refreshed so that soft key 0 shows as disabled
            // for the whole run. MeasurementThread clears it on both of its return paths.
            _measurementIsProcessing = true;

            CopyParametersToClipboard();
            Singleton<ScreenManager>.Instance.ActiveScreen.UpdatePanels();
            // IsBackground lets the process end without waiting for a run still in progress, and
            // the UI thread stays free while the worker sleeps and polls.
            Thread _Thread = new Thread(MeasurementThread);
            _Thread.IsBackground = true;
            _Thread.Start();
        }

        private void CopyParametersToClipboard()
        {
            Clipboard.Clear();
            string strForBuf = string.Empty;
            // Builds one "Name Value" line per measurement parameter, each ending in CR LF;
            // parameters A=1 and B=2 give the text "A 1\r\nB 2\r\n".
            for (int i = 0; i < _params.Parametrs.Count; i++)
            {
                strForBuf = string.Format("{0}{1} {2}\r\n", strForBuf, _params.Parametrs[i].Name, _params.Parametrs[i].Value);
            }
            Clipboard.SetText(strForBuf);
        }

        /// <summary>
        /// Выполнения цикла измерения
        /// </summary>
        private void MeasurementThread()
        {
            //Переходим в режим Cycle
            AbstractChannel activeChannel = Singleton<ScreenManager>.Instance.ActiveChannel;
            // Switches the channel to Auto before the program is loaded, unless it is already in
            // that mode.
            if (activeChannel.Mode != ChannelModes.Auto)
                activeChannel.ExecuteCommand(ChannelCommandTypes.ChangeMode, ChannelModes.Auto);
            
            //Создаем файл с измерениями
            ErrorCodes bRes = _Server.FileManager.CreateNcFile(_measurementFilePath, _forCycleFileName);
            // If the file cannot be created, the run ends here. The flag is cleared and the panels
            // are refreshed through SafeInvoke, because this code runs on the worker thread.
            if (bRes != ErrorCodes.NoError)
            {
                _measurementIsProcessing = false;
                TerminalUtilities.SafeInvoke(this, () => Singleton<ScreenManager>.Instance.ActiveScreen.UpdatePanels());
                return;
            }

            // Fills the resource template with the first ten measurement parameters in list order.
            // The list must therefore hold at least ten entries, and its order decides which value
            // goes to which placeholder.
            string G124param = string.Format(Resources.BaseForG124,
                                            _params.Parametrs[0].Value,
                                            _params.Parametrs[1].Value,
                                            _params.Parametrs[2].Value,
                                            _params.Parametrs[3].Value,
                                            _params.Parametrs[4].Value,
                                            _params.Parametrs[5].Value,
                                            _params.Parametrs[6].Value,
                                            _params.Parametrs[7].Value,
                                            _params.Parametrs[8].Value,
                                            _params.Parametrs[9].Value
                                            );

            // The fixed rest of the program follows after a newline.
            G124param = G124param + "\n" + Resources.RestForG124;

            //Записываем в файл измерений
            Guid id;
            // The write is wrapped in a server session opened for a user screen and closed right
            // after.
            id = _Server.StartOfSession(SessionReasons.UserScreen);
            _Server.FileManager.WriteNcFile(_forCycleFullFileName, G124param, id);
            _Server.EndOfSession(id);

            //Уходим от переключения
            Thread.Sleep(1000);

            // channelState stays Unknown if loading fails. The results below are then skipped, but
            // the file is still removed and the flag cleared.
            bRes = activeChannel.ExecuteCommand(ChannelCommandTypes.LoadNcFile, _forCycleFullFileName);
            ChannelStates channelState = ChannelStates.Unknown;
            if (bRes == ErrorCodes.NoError)
            {
                Thread.Sleep(1000);
                // BeginMeasurement is raised before ProcessStart, so listeners hear of the run
                // before the program starts.
                if (BeginMeasurement != null)
                    BeginMeasurement();
                Server.NcFunctions.ProcessStart(activeChannel.Number);
                
                activeChannel.ChanStateChanged += OnChangeChanState;
                // The loop ends at the first state other than Run, so this pause gives the started
                // program time to report Run before the first poll.
                Thread.Sleep(3000);
                // Polls every 100 ms; a failed state query also ends the loop.
                while (bRes == ErrorCodes.NoError)
                {
                    int tabPos;
                    bRes = _Server.NcFunctions.GetChannelState(activeChannel.Number, out channelState, out tabPos); 
                   
                    if (channelState != ChannelStates.Run)
                        break;
                    Thread.Sleep(100);
                }
                // EndMeasurement is raised whenever the program was started, whatever state ended
                // the run.
                if (EndMeasurement != null)
                    EndMeasurement();
            }

            // Results are taken only after a COMPLETE state. UpdateResults runs on the UI thread.
            if (channelState == ChannelStates.Ready)
                TerminalUtilities.SafeInvoke(this, () => UpdateResults(activeChannel.Number));

            // The generated file is deleted on every path that got past its creation, whether or
            // not loading succeeded.
            Thread.Sleep(1000);
            if (_Server.FileManager != null)
            {
                _Server.FileManager.RemoveNcFile(_forCycleFullFileName);
            }

            // Clearing the flag and then refreshing the panels on the UI thread enables soft key 0
            // again.
            _measurementIsProcessing = false;

            TerminalUtilities.SafeInvoke(this, () => Singleton<ScreenManager>.Instance.ActiveScreen.UpdatePanels());
        }

        /// <summary>
        /// Scans the channel's variables from last to first and keeps those named by the four axis
        /// constants. A later match overwrites an earlier one, so the lowest index wins when a name
        /// appears twice. The Plus variables go to row 7 and the Minus ones to row 8, with axis 1
        /// in column 1 and axis 2 in column 3.
        /// </summary>
        private void UpdateResults(int channelNum)
        {
            ChannelVariable xStatus = null;
            ChannelVariable xValue = null;
            ChannelVariable yStatus = null;
            ChannelVariable yValue = null;

            uint nCount;
            if (_Server.NcFunctions.GetChannelVarCount(channelNum, out nCount) == ErrorCodes.NoError)
            {
                // (int)nCount - 1 is -1 when the channel has no variables, so the loop is skipped
                // and no cell changes.
                for (int i = (int)nCount - 1; i >= 0; i--)
                {
                    ChannelVariable channelVariable;
                    if (_Server.NcFunctions.GetChannelVarAt(channelNum, i, out channelVariable) == ErrorCodes.NoError)
                    {
                        if (channelVariable.VarName == _axis1MinusName)
                            xValue = channelVariable;
                        if (channelVariable.VarName == _axis1PlusName)
                            xStatus = channelVariable;
                        if (channelVariable.VarName == _axis2MinusName)
                            yValue = channelVariable;
                        if (channelVariable.VarName == _axis2PlusName)
                            yStatus = channelVariable;
                    }
                }
            }

            // A variable that was not found leaves its cell as it was, so a partial result mixes
            // new and old values.
            if (dataGridViewVars.RowCount > 0)
            {
                if (xStatus != null)
                    dataGridViewVars.Rows[7].Cells[1].Value = xStatus.VarValue.ToString(CultureInfo.InvariantCulture);
                if (xValue != null)
                    dataGridViewVars.Rows[8].Cells[1].Value = xValue.VarValue.ToString(CultureInfo.InvariantCulture);
                if (yStatus != null)
                    dataGridViewVars.Rows[7].Cells[3].Value = yStatus.VarValue.ToString(CultureInfo.InvariantCulture);
                if (yValue != null)
                    dataGridViewVars.Rows[8].Cells[3].Value = yValue.VarValue.ToString(CultureInfo.InvariantCulture);
            }
        }

        #endregion

        #region EVENT HANDLERS

        /// <summary>
        /// Binds both channel displays, and the calibration control if it is a
        /// ChannelSpindleControl, to the channel that is active when the screen is shown.
        /// </summary>
        public override void OnShowUserScreen()
        {
            base.OnShowUserScreen();

            channelAxisControl1.ActiveChannel = _ScreenManager.ActiveChannel;

            channelSpindleControl1.ActiveChannel = _ScreenManager.ActiveChannel;

            if (_ExternalControl != null && _ExternalControl is ChannelSpindleControl)
                ((ChannelSpindleControl)(_ExternalControl)).ActiveChannel = _ScreenManager.ActiveChannel;

            // The picture is rebuilt from the embedded metafile resource on every show and
            // stretched to fill the box.
            MemoryStream ms = new MemoryStream(Resources.ProbeCalibration);

            pictureBox1.Image = new Metafile(ms);
            pictureBox1.SizeMode = PictureBoxSizeMode.StretchImage;
        }

        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
            base.UpdateInterfaceSettings(interfaceSettings);

            TerminalUtilities.SetDataGridViewInterfaceSettings(dataGridViewVars, interfaceSettings);

            panel_Top.BackColor = interfaceSettings.ControlBackColor;
            panel_Bottom_Left.BackColor = interfaceSettings.ControlBackColor;
            panel_Bottom_Divider.BackColor = interfaceSettings.ControlBackColor;
            panel_Bottom_Right.BackColor = interfaceSettings.ControlBackColor;

            labelHelp.BackColor = interfaceSettings.ControlBackColor;
            labelHelp.Font = interfaceSettings.PropertyGridFont;
            labelHelp.ForeColor = interfaceSettings.ControlForeColor;

            // descrHeight is the height of the configured number of text lines. Subtracting it and
            // the splitter width from the container height leaves Panel2 exactly that tall: with
            // the designer's 295-pixel container, a 48-pixel description and the default 4-pixel
            // splitter, 295 - 48 - 4 = 243.
            int descrHeight = TerminalUtilities.GetTextHeightForNumberLines(interfaceSettings.PropertyGridFont, interfaceSettings.PropertyGridDescriptionLines);
            splitContainer1.SplitterDistance = splitContainer1.Height - descrHeight - splitContainer1.SplitterWidth;
            labelHelp.Height = descrHeight;
        }

        #endregion

        #region PRIVATE

        /// <summary>
        /// Created once in the constructor. FillTableWithCalibrationParameters shows all three and
        /// GetDescription reads their descriptions, but only _params is edited in the grid and fed
        /// into the NC program.
        /// </summary>
        private readonly MeasurementParams _params;
        private readonly ResultParams _results;
        private readonly ProbeParams _probeParams;

        /// <summary>
        /// Row numbers set by FillTableWithCalibrationParameters. GetDescription and
        /// GetEditedMeasurementParametr use them to map a grid cell back to a parameter. A group
        /// with no parameters leaves its indexes unchanged.
        /// </summary>
        private int _measurementheaderIndex;
        private int _resultHeaderIndex;
        private int _probeHeaderIndex;

        private int _measurementStartIndex;
        private int _resultStartIndex;
        private int _probeStartIndex;

        /// <summary>
        /// Static, so every MeasurementScreen instance shares it: a run started from one disables
        /// soft key 0 on all of them. Both the UI thread and the measurement thread write to it.
        /// </summary>
        private static bool _measurementIsProcessing;

        /// <summary>
        /// The generated program is written to this folder under _forCycleFileName and removed
        /// after each run.
        /// </summary>
        private const string _measurementFilePath = "/NC/cycles";
        private const string _cycleFileName = "CycleG124.c";
        private const string _forCycleFileName = "For_G124.nc";
        private readonly string _cycleFullFileName;
        private readonly string _forCycleFullFileName;
        /// <summary>
        /// Names of the channel variables that UpdateResults copies into the result rows.
        /// </summary>
        private const string _axis1MinusName = "@Axis1Minus";
        private const string _axis1PlusName = "@Axis1Plus";
        private const string _axis2MinusName = "@Axis2Minus";
        private const string _axis2PlusName = "@Axis2Plus";

        /// <summary>
        /// The calibration control created in the constructor in place of pictureBox1.
        /// </summary>
        private Control _ExternalControl;
        // Опрашивает контролы ЧПУ экрана (оси, шпиндель), как помощник BaseMainScreen.
        private NcControlHelper m_NcHelper;

        /// <summary>
        /// Runs on each layout of the top panel and takes its sizes from the screen's client area,
        /// truncating. With a 736 by 540 client area, the top panel becomes (int)(540 * 0.62) = 334
        /// pixels high and the two left parts (int)(736 * 0.60) = 441 pixels wide.
        /// </summary>
        private void panel_Top_Layout(object sender, LayoutEventArgs e)
        {
            panel_Top.Height = (int)(this.ClientSize.Height * 0.62);
            panel_Bottom_Left.Width = (int)(this.ClientSize.Width * 0.60);
            splitContainer1.Width = (int)(this.ClientSize.Width * 0.60);
        }

        /// <summary>
        /// Заполнение таблицы параметров измерений
        /// </summary>
        private void FillTableWithCalibrationParameters()
        {
            if (dataGridViewVars == null || _params == null)
                return;

            // The fixed row numbers used elsewhere (results in rows 7–8, probe values in rows
            // 10–12) rely on this layout. For example, with 10 measurement, 4 result and 6 probe
            // parameters the headers fall on rows 0, 6 and 9, the values fill rows 1–5, 7–8 and
            // 10–12, and that makes 13 rows. Rows of an earlier fill are removed first.
            dataGridViewVars.Rows.Clear();
            // The three groups together must fit in these 13 rows; a larger set would make the
            // Rows indexer throw.
            dataGridViewVars.Rows.Add(13);

            int totalCount = _params.Parametrs.Count;
            int row = 0;

            if (totalCount > 0)
            {
                // halfTotal is half the count, rounded up. Five parameters give 3, so items 0 to 2
                // go to columns 0 and 1, and items 3 and 4 go to columns 2 and 3 on the group's
                // first two rows.
                int halfTotal = (totalCount % 2 == 0 ? totalCount / 2 : (totalCount + 1) / 2);

                dataGridViewVars.Rows[row].Cells[0].Value = _params.Name;
                dataGridViewVars.Rows[row].DefaultCellStyle.BackColor = Color.LightBlue;
                // A header row carries only the group name, so its value cells are locked.
                dataGridViewVars.Rows[row].Cells[1].ReadOnly = true;
                dataGridViewVars.Rows[row].Cells[3].ReadOnly = true;

                _measurementheaderIndex = row;
                ++row;
                _measurementStartIndex = row;

                for (int i = 0; i < totalCount; ++i)
                {
                    int column = (i < halfTotal ? 0 : 2);
                    int index = (i < halfTotal ? i : i - halfTotal);

                    dataGridViewVars.Rows[index + row].Cells[column].Value = _params.Parametrs[i].Name;
                    // Measurement value cells are left editable, unlike the result and probe value
                    // cells below; OnCellEndEdit writes edits back to these parameters.
                    dataGridViewVars.Rows[index + row].Cells[column + 1].Value = _params.Parametrs[i].Value;

                    // With an odd count, the right-hand value cell below the last item stays empty
                    // and is locked. For 5 items the last one sits at index 1 in column 2, so
                    // column 3 of the group's third row becomes read-only.
                    if (i == totalCount - 1 && totalCount % 2 == 1)
                        dataGridViewVars.Rows[index + row + 1].Cells[column + 1].ReadOnly = true;
                }

                // row now points at the next group's header.
                row = row + halfTotal;
            }

            totalCount = _results.Parametrs.Count;

            if (totalCount > 0)
            {
                int halfTotal = (totalCount % 2 == 0 ? totalCount / 2 : (totalCount + 1) / 2);

                dataGridViewVars.Rows[row].Cells[0].Value = _results.Name;
                dataGridViewVars.Rows[row].DefaultCellStyle.BackColor = Color.LightBlue;
                dataGridViewVars.Rows[row].Cells[1].ReadOnly = true;
                dataGridViewVars.Rows[row].Cells[3].ReadOnly = true;

                _resultHeaderIndex = row;
                ++row;
                _resultStartIndex = row;

                for (int i = 0; i < totalCount; ++i)
                {
                    int column = (i < halfTotal ? 0 : 2);
                    int index = (i < halfTotal ? i : i - halfTotal);

                    dataGridViewVars.Rows[index + row].Cells[column].Value = _results.Parametrs[i].Name;
                    dataGridViewVars.Rows[index + row].Cells[column + 1].Value = _results.Parametrs[i].Value;
                    // Result values are only shown; they are never edited in the grid.
                    dataGridViewVars.Rows[index + row].Cells[column + 1].ReadOnly = true;
                }

                row = row + halfTotal;
            }

            totalCount = _probeParams.Parametrs.Count;

            if (totalCount > 0)
            {
                int halfTotal = (totalCount % 2 == 0 ? totalCount / 2 : (totalCount + 1) / 2);

                dataGridViewVars.Rows[row].Cells[0].Value = _probeParams.Name;
                dataGridViewVars.Rows[row].DefaultCellStyle.BackColor = Color.LightBlue;
                dataGridViewVars.Rows[row].Cells[1].ReadOnly = true;
                dataGridViewVars.Rows[row].Cells[3].ReadOnly = true;

                _probeHeaderIndex = row;
                ++row;
                _probeStartIndex = row;

                for (int i = 0; i < totalCount; ++i)
                {
                    int column = (i < halfTotal ? 0 : 2);
                    int index = (i < halfTotal ? i : i - halfTotal);

                    dataGridViewVars.Rows[index + row].Cells[column].Value = _probeParams.Parametrs[i].Name;
                    dataGridViewVars.Rows[index + row].Cells[column + 1].Value = _probeParams.Parametrs[i].Value;
                    // Probe values change only through ReadMeasurementParameters.
                    dataGridViewVars.Rows[index + row].Cells[column + 1].ReadOnly = true;
                }
            }
        }

        /// <summary>
        /// Получение текста подсказки
        /// </summary>
        private string GetDescription(int rowIndex, int columnIndex)
        {
            // Header rows have no description.
            if (rowIndex == _measurementheaderIndex || rowIndex == _resultHeaderIndex || rowIndex == _probeHeaderIndex)
                return string.Empty;
            
            if (_measurementStartIndex <= rowIndex && rowIndex < _resultHeaderIndex)
            {
                // A group's row count is the gap between its first value row and the next header,
                // which equals its halfTotal, and columns 2 and 3 add it to reach the right-hand
                // half. With rows 1 to 5 for 10 parameters, row 3 column 2 gives index 2 + 5 = 7.
                int halfTotal = _resultHeaderIndex - _measurementStartIndex;
                int index = rowIndex - _measurementStartIndex;
                if (columnIndex == 2 || columnIndex == 3)
                {
                    index = index + halfTotal;
                }

                // An empty slot in an odd-sized group gives an index past the list, which falls
                // through to the empty text at the end.
                if (index < _params.Parametrs.Count)
                    return _params.Parametrs[index].Description;
            }

            if (_resultStartIndex <= rowIndex && rowIndex < _probeHeaderIndex)
            {
                int halfTotal = _probeHeaderIndex - _resultStartIndex;
                int index = rowIndex - _resultStartIndex;
                if (columnIndex == 2 || columnIndex == 3)
                {
                    index = index + halfTotal;
                }

                if (index < _results.Parametrs.Count)
                    return _results.Parametrs[index].Description;
            }

            if (_probeStartIndex <= rowIndex && rowIndex < dataGridViewVars.RowCount)
            {
                // The probe group runs to the last grid row, so its size is the row count minus
                // its start: 13 - 10 = 3 in the 13-row layout.
                int halfTotal = dataGridViewVars.RowCount - _probeStartIndex;
                int index = rowIndex - _probeStartIndex;
                if (columnIndex == 2 || columnIndex == 3)
                {
                    index = index + halfTotal;
                }

                if (index < _probeParams.Parametrs.Count)
                    return _probeParams.Parametrs[index].Description;
            }

            return string.Empty;
        }

        /// <summary>
        /// Получаем редактируемый параметр из таблицы по номерам строки и столбца.
        /// </summary>
        /// <param name="rowIndex">Номер строки</param>
        /// <param name="columnIndex">Номер столбца</param>
        private MeasurementParametr GetEditedMeasurementParametr(int rowIndex, int columnIndex)
        {
            // Only measurement value cells are left editable, so the mapping uses that group's
            // indexes alone. Column 3 is the right-hand value column and shifts by halfTotal,
            // while column 1 maps directly: with rows 1 to 5, row 2 column 3 gives index 1 + 5 =
            // 6.
            int halfTotal = _resultHeaderIndex - _measurementStartIndex;
            int index = rowIndex - _measurementStartIndex;
            if (columnIndex == 3)
            {
                index = index + halfTotal;
            }

            return _params.Parametrs[index];
        }

        private void OnCellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // The help label follows the selected cell and shows an empty text for headers and
            // empty slots.
            labelHelp.Text = GetDescription(e.RowIndex, e.ColumnIndex);
        }

        /// <summary>
        /// Обработка события конца редактирования значения параметра.
        /// </summary>
        private void OnCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            MeasurementParametr parametr = GetEditedMeasurementParametr(e.RowIndex, e.ColumnIndex);
            // The stored value changes only when Parse accepts the typed text. Otherwise the user
            // is warned and the cell shows the stored value again, so the grid and the parameter
            // stay in step.
            if (parametr.Parse(dataGridViewVars.CurrentCell.Value.ToString()))
            {
                // The raw typed text is stored, so the generated program receives it as entered.
                parametr.Value = dataGridViewVars.CurrentCell.Value.ToString();
            }
             else
            {
                PCNCMessageBox.Show("Введите корректное значение.", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                dataGridViewVars.CurrentCell.Value = parametr.Value;
            }
        }

        private void OnChangeChanState(object sender, ChangeChanStateEventArgs args)
        {
            
        }

        #endregion
    }
}
