/*
 * Shows a 15-row, four-column grid that holds the measuring-cycle inputs, the results and the
 * stored probe parameters. It lets the operator pick one of three measuring cycles and runs the
 * chosen cycle on a background thread. InitControl fills the grid first, then reads the stored
 * probe values from the NC into fixed cells and the last result variables into other fixed cells.
 * StartMeasurement writes an NC program built from resource templates and the edited inputs, loads
 * and starts it, and polls the channel until it leaves Run. It then copies the result variables
 * into the grid. ReadMeasurementParameters, UpdateResults, CompareResultsAndParamaters and
 * ChangePictureForProbeLength all address cells by fixed row and column, so they depend on the
 * layout that FillTableWithCalibrationParameters produces.
 */
using PCNCUserScreens.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using EvvaVo;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{
    public partial class ManualMeasureParametricScreen : BaseUserScreen
    {
        /// <summary>
        /// The three sets fill the grid in this order: inputs, results, probe parameters. Only
        /// values from _params are editable and substituted into the generated program.
        /// </summary>
        private readonly AxisDeviationParams _params = new AxisDeviationParams();
        private readonly AxisDeviationResultParams _results = new AxisDeviationResultParams();
        private readonly AxisDeviationProbeParams _probeParams = new AxisDeviationProbeParams();
                    
        /// <summary>
        /// Row of each section's blue header, set by FillTableWithCalibrationParameters. A section
        /// with no parameters leaves its index at 0.
        /// </summary>
        private int _measurementheaderIndex;
        private int _resultHeaderIndex;
        private int _probeHeaderIndex;

        /// <summary>
        /// First data row of each section, one below its header. GetDescription and
        /// GetEditedMeasurementParametr take offsets from these.
        /// </summary>
        private int _measurementStartIndex;
        private int _resultStartIndex;
        private int _probeStartIndex;

        /// <summary>
        /// Static, so every instance of the screen shares it. It is set by StartMeasurement and
        /// cleared in the measuring thread's finally block. While it is set, UpdatePanels disables
        /// the start button.
        /// </summary>
        private static bool _measurementIsProcessing;

        /// <summary>
        /// NC directory for the cycle files. Full names are built as "directory/name".
        /// </summary>
        private const string _measurementFilePath = "/NC/cycles";
        /// <summary>
        /// MeasurementThread overwrites both names from _activeCycle before each run. These initial
        /// values match the axis-deviation case.
        /// </summary>
        private string _cycleFileName = "G102.c";
        private string _forCycleFileName = "For_G102.nc";

        /// <summary>
        /// The constructor joins each name with the directory, e.g. "/NC/cycles/O9987.c".
        /// </summary>
        private string[] _subprograms = new[] { "O9987.c", "O9988.c", "O9989.c" };
        private string[] _pathToSuprograms;

        /// <summary>
        /// Rebuilt on every run. The second one is the file that is written, loaded and then
        /// removed in the thread's finally block.
        /// </summary>
        private string _cycleFullFileName;
        private string _forCycleFullFileName;

        /// <summary>
        /// Channel variable names that UpdateResults matches exactly, case included, after a cycle
        /// has run.
        /// </summary>
        private const string _axis1DeviationFromSpindleCenter = "@Axis1DeviationFromSpindleCenter";
        private const string _axis2DeviationFromSpindleCenter = "@Axis2DeviationFromSpindleCenter";
        private const string _radiusOfBallAxis1Plus = "@RadiusOfBallAxis1Plus";
        private const string _radiusOfBallAxis1Minus = "@RadiusOfBallAxis1Minus";
        private const string _radiusOfBallAxis2Plus = "@RadiusOfBallAxis2Plus";
        private const string _radiusOfBallAxis2Minus = "@RadiusOfBallAxis2Minus";
        private const string _probeLength = "@ProbeLength";
       
        /// <summary>
        /// Selected by the F-panel buttons. It picks the templates, the file names and the picture,
        /// and it disables the selected cycle's own button.
        /// </summary>
        private ActiveCycle _activeCycle;
        // Опрашивает контролы ЧПУ экрана (оси, шпиндель), как помощник BaseMainScreen.
        private NcControlHelper m_NcHelper;
        /// <summary>
        /// The helper gets no server here; InitControl assigns it later. The subprogram paths are
        /// built once and do not change.
        /// </summary>
        public ManualMeasureParametricScreen()
        {
            InitializeComponent();
            m_NcHelper = new NcControlHelper(this, null);
            _pathToSuprograms = new[]
                   {
                        string.Format("{0}/{1}", _measurementFilePath, _subprograms[0]),
                        string.Format("{0}/{1}", _measurementFilePath, _subprograms[1]),
                        string.Format("{0}/{1}", _measurementFilePath, _subprograms[2]),
                    };

        }

        /// <summary>
        /// Order matters. The grid must get its 15 rows before the two reads, because both write
        /// straight into fixed rows up to 14. Values come from the channel that is active when this
        /// runs.
        /// </summary>
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            base.InitControl(server, activate);
            channelAxisControl1.InitControl(server, activate);
            channelSpindleControl1.InitControl(server, activate);

            // The list is cleared first, so repeated calls do not add the same controls twice.
            _ChildControls.Clear();
            _ChildControls.Add(Header1);
            _ChildControls.Add(Header4);
            _ChildControls.Add(channelSpindleControl1);
            _ChildControls.Add(channelAxisControl1);

            FillTableWithCalibrationParameters();
            ReadMeasurementParameters();
            UpdateResults(ScreenManager.Instance.ActiveChannel.Number);
            m_NcHelper.Server = server;

            return ErrorCodes.NoError;
        }

        public override void ReloadControls()
        {
            m_NcHelper.ReloadControls(this);
        }

        public override void DestroyControl()
        {
            m_NcHelper.DestroyMainNcControl();
            base.DestroyControl();
        }

        /// <summary>
        /// Reads 2 spindle deviations, 4 ball radii and 1 probe length from the NC for the active
        /// channel. Each array is pre-filled with fresh elements before it is passed by ref. Values
        /// are written with invariant culture, so 0.5 shows as "0.5" under any UI culture. That
        /// matches how UpdateResults formats results, so CompareResultsAndParamaters can compare
        /// the strings directly.
        /// </summary>
        private void ReadMeasurementParameters()
        {
            var meas = new MeasurementChannelVariable_t[2];
            meas[0] = new MeasurementChannelVariable_t();
            meas[1] = new MeasurementChannelVariable_t();

            if (_Server.NcFunctions.GetSpindleDevations(ref meas, ScreenManager.Instance.ActiveChannel.Number) == ErrorCodes.NoError)
            {
                // Two deviations go to rows 11 and 12 of column 1. These cells pair with the
                // result cells in rows 6 and 7 of the same column.
                if (dataGridViewVars.RowCount > 0)
                {
                    dataGridViewVars.Rows[11].Cells[1].Value = meas[0].double_var_value.ToString(CultureInfo.InvariantCulture);
                    dataGridViewVars.Rows[12].Cells[1].Value = meas[1].double_var_value.ToString(CultureInfo.InvariantCulture);
                }
            }
            var measures = new MeasurementChannelVariable_t[4];
            measures[0] = new MeasurementChannelVariable_t();
            measures[1] = new MeasurementChannelVariable_t();
            measures[2] = new MeasurementChannelVariable_t();
            measures[3] = new MeasurementChannelVariable_t();

            if (_Server.NcFunctions.GetRadiusOfBall(ref measures, ScreenManager.Instance.ActiveChannel.Number) == ErrorCodes.NoError)
            {
                // Elements 0 and 1 go to rows 13 and 14 of column 1. Elements 2 and 3 go to rows
                // 11 and 12 of column 3, the right-hand value column.
                if (dataGridViewVars.RowCount > 0)
                {
                    dataGridViewVars.Rows[13].Cells[1].Value = measures[0].double_var_value.ToString(CultureInfo.InvariantCulture);
                    dataGridViewVars.Rows[14].Cells[1].Value = measures[1].double_var_value.ToString(CultureInfo.InvariantCulture);
                    dataGridViewVars.Rows[11].Cells[3].Value = measures[2].double_var_value.ToString(CultureInfo.InvariantCulture);
                    dataGridViewVars.Rows[12].Cells[3].Value = measures[3].double_var_value.ToString(CultureInfo.InvariantCulture);
                }
            }

            // The probe length goes to row 13 of column 3, which pairs with result row 8 of column
            // 3.
            var meases = new MeasurementChannelVariable_t[1];
            meases[0] = new MeasurementChannelVariable_t();
            _Server.NcFunctions.GetProbeLength(ref meases, ScreenManager.Instance.ActiveChannel.Number);

            dataGridViewVars.Rows[13].Cells[3].Value = meases[0].double_var_value.ToString(CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Rebuilds the grid as up to three stacked sections. Each section has one header row plus
        /// ceil(n/2) data rows. The first ceil(n/2) parameters go in columns 0/1 and the rest in
        /// columns 2/3 of the same rows. All sections together must fit into the 15 rows added
        /// here. Example for n = 7: the half size is 4, so items 0 to 3 fill start+0 to start+3 on
        /// the left. Items 4 to 6 fill start+0 to start+2 on the right, and shift then moves on by
        /// 4.
        /// </summary>
        private void FillTableWithCalibrationParameters()
        {
            if (dataGridViewVars == null || _params == null)
            {
                return;
            }

            // Clearing also drops any values earlier reads put in the fixed cells. InitControl
            // re-reads them right after this call.
            dataGridViewVars.Rows.Clear();
            dataGridViewVars.Rows.Add(15);
            var paramsCount = _params.Parametrs.Count;

            var shift = 0;
            if (paramsCount > 0)
            {
                // Rounds up: 6 gives 3 and 7 gives 4. The left column is never shorter than the
                // right.
                int paramsCountForSide = paramsCount % 2 == 0 ? paramsCount / 2 : (paramsCount + 1) / 2;
                // Header row with the section name in column 0. Its value cells are locked, so the
                // header can't be edited.
                dataGridViewVars.Rows[shift].Cells[0].Value = _params.Name;
                dataGridViewVars.Rows[shift].DefaultCellStyle.BackColor = Color.LightBlue;
                dataGridViewVars.Rows[shift].Cells[1].ReadOnly = true;
                dataGridViewVars.Rows[shift].Cells[3].ReadOnly = true;

                _measurementheaderIndex = shift;
                shift++;
                _measurementStartIndex = shift;

                for (int i = 0; i < paramsCount; i++)
                {
                    var shiftSide = i < paramsCountForSide ? 0 : 2;
                    var shiftIndex = i < paramsCountForSide ? i : i - paramsCountForSide;

                    dataGridViewVars.Rows[shiftIndex + shift].Cells[shiftSide].Value = _params.Parametrs[i].Name;
                    dataGridViewVars.Rows[shiftIndex + shift].Cells[shiftSide + 1].Value = _params.Parametrs[i].Value;

                    // With an odd count the right column has one blank slot, in the section's last
                    // row. This locks that empty value cell so nothing can be typed where no
                    // parameter exists.
                    if (i == paramsCount - 1 && paramsCount % 2 == 1)
                    {
                        dataGridViewVars.Rows[shiftIndex + shift + 1].Cells[shiftSide + 1].ReadOnly = true;
                    }
                }
                // The next header follows the taller left half of this section.
                shift += paramsCountForSide;
            }

            paramsCount = _results.Parametrs.Count;
            if (paramsCount > 0)
            {
                int paramsCountForSide = paramsCount % 2 == 0 ? paramsCount / 2 : (paramsCount + 1) / 2;
                dataGridViewVars.Rows[shift].Cells[0].Value = _results.Name;
                dataGridViewVars.Rows[shift].DefaultCellStyle.BackColor = Color.LightBlue;
                dataGridViewVars.Rows[shift].Cells[1].ReadOnly = true;
                dataGridViewVars.Rows[shift].Cells[3].ReadOnly = true;

                _resultHeaderIndex = shift;
                shift++;
                _resultStartIndex = shift;

                for (int i = 0; i < paramsCount; i++)
                {
                    var shiftSide = i < paramsCountForSide ? 0 : 2;
                    var shiftIndex = i < paramsCountForSide ? i : i - paramsCountForSide;

                    dataGridViewVars.Rows[shiftIndex + shift].Cells[shiftSide].Value = _results.Parametrs[i].Name;
                    dataGridViewVars.Rows[shiftIndex + shift].Cells[shiftSide + 1].Value = _results.Parametrs[i].Value;
                    // Result values are locked. They are filled only by UpdateResults.
                    dataGridViewVars.Rows[shiftIndex + shift].Cells[shiftSide + 1].ReadOnly = true;
                    if (i == paramsCount - 1 && paramsCount % 2 == 1)
                    {
                        dataGridViewVars.Rows[shiftIndex + shift + 1].Cells[shiftSide + 1].ReadOnly = true;
                    }
                }
                shift += paramsCountForSide;
            }

            paramsCount = _probeParams.Parametrs.Count;
            if (paramsCount > 0)
            {
                // Same two-column split as the other sections. This is the last section, so
                // nothing follows its rows.
                int paramsCountForSide = paramsCount % 2 == 0 ? paramsCount / 2 : (paramsCount + 1) / 2;

                dataGridViewVars.Rows[shift].Cells[0].Value = _probeParams.Name;
                dataGridViewVars.Rows[shift].DefaultCellStyle.BackColor = Color.LightBlue;
                dataGridViewVars.Rows[shift].Cells[1].ReadOnly = true;
                dataGridViewVars.Rows[shift].Cells[3].ReadOnly = true;

                _probeHeaderIndex = shift;
                shift++;
                _probeStartIndex = shift;
                for (int i = 0; i < paramsCount; i++)
                {
                    var shiftSide = i < paramsCountForSide ? 0 : 2;
                    var shiftIndex = i < paramsCountForSide ? i : i - paramsCountForSide;

                    dataGridViewVars.Rows[shiftIndex + shift].Cells[shiftSide].Value = _probeParams.Parametrs[i].Name;
                    dataGridViewVars.Rows[shiftIndex + shift].Cells[shiftSide + 1].Value = _probeParams.Parametrs[i].Value;
                    // Probe values are locked. They are written only from the NC by
                    // ReadMeasurementParameters.
                    dataGridViewVars.Rows[shiftIndex + shift].Cells[shiftSide + 1].ReadOnly = true;
                    if (i == paramsCount - 1 && paramsCount % 2 == 1)
                    {
                        dataGridViewVars.Rows[shiftIndex + shift + 1].Cells[shiftSide + 1].ReadOnly = true;
                    }
                }
            }
        }

        /// <summary>
        /// S-panel button 0 stays disabled while a measurement runs, and button 5 is always
        /// available. Each cycle's F-panel button is disabled while that cycle is selected, so the
        /// current choice shows as the greyed one.
        /// </summary>
        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);
            sPanel.Buttons[0].ButtonText = "Начать измерение";
            sPanel.Buttons[0].ButtonEnabled = !_measurementIsProcessing;

            sPanel.Buttons[5].ButtonText = "Применить к параметрам щупа";
            sPanel.Buttons[5].ButtonEnabled = true;
            fPanel.Buttons[4].ButtonText = "Измерение отклонения от оси";
            fPanel.Buttons[4].ButtonEnabled = _activeCycle != ActiveCycle.AxisDeviation;
            fPanel.Buttons[5].ButtonText = "Измерение радиуса шарика";
            fPanel.Buttons[5].ButtonEnabled = _activeCycle != ActiveCycle.RadiusOfBall;
            fPanel.Buttons[6].ButtonText = "Измерение длины щупа";
            fPanel.Buttons[6].ButtonEnabled = _activeCycle != ActiveCycle.ProbeLength;
        }

        /// <summary>
        /// The help label is sized to the configured number of description lines in the grid font,
        /// and the grid takes the rest. Example: height 295, text height 48 and splitter width 4
        /// give a splitter distance of 243.
        /// </summary>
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
            var textHeight = TerminalUtilities.GetTextHeightForNumberLines(interfaceSettings.PropertyGridFont, interfaceSettings.PropertyGridDescriptionLines);
            splitContainer1.SplitterDistance = (splitContainer1.Height - textHeight - splitContainer1.SplitterWidth);
            labelHelp.Height = textHeight;

            pictureBox1.BackColor = interfaceSettings.ControlBackColor;
        }

        /// <summary>
        /// Binds the axis and spindle displays to the channel that is active at each showing. The
        /// axis-deviation picture is set and scaled to fit the box.
        /// </summary>
        public override void OnShowUserScreen()
        {
            base.OnShowUserScreen();
            channelAxisControl1.ActiveChannel = _ScreenManager.ActiveChannel;
            channelSpindleControl1.ActiveChannel = _ScreenManager.ActiveChannel;
            pictureBox1.Image = Resources.AxisDeviation;
            pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
            pictureBox1.Size = new Size(pictureBox1.Width, pictureBox1.Height);
        }

        /// <summary>
        /// Keeps fixed proportions on each layout pass: the top area gets 62% of the height, and
        /// the grid and axis panel get 60% of the width. Example: a 736x540 client area gives 334
        /// and 441, because the casts truncate.
        /// </summary>
        private void panel_Top_Layout(object sender, LayoutEventArgs e)
        {
           panel_Top.Height = (int)(ClientSize.Height * 0.62);
           panel_Bottom_Left.Width = (int)(ClientSize.Width * 0.6);
           splitContainer1.Width = (int)(ClientSize.Width * 0.6);
      
        }

        /// <summary>
        /// Finds the parameter behind a cell by checking which section's row range holds the row.
        /// The index is the row offset from the section start, plus the section's row count for
        /// columns 2 and 3. Example with 7 inputs starting at row 1 and results at row 5: row 2,
        /// column 3 gives 1 + 4 = item 5. The blank slot of an odd section has an index past the
        /// end, so it gets empty text.
        /// </summary>
        private string GetDescription(int rowIndex, int columnIndex)
        {
            if (rowIndex == _measurementheaderIndex ||
                rowIndex == _resultHeaderIndex ||
                rowIndex == _probeHeaderIndex)
            {
                // Header rows carry no help text.
                return String.Empty;
            }

            if (_measurementStartIndex <= rowIndex && rowIndex < _resultHeaderIndex)
            {
                var shift = _resultHeaderIndex - _measurementStartIndex;
                var index = rowIndex - _measurementStartIndex;
                if (columnIndex == 2 ||
                    columnIndex == 3)
                {
                    index += shift;
                }

                if (index < _params.Parametrs.Count)
                {
                    return _params.Parametrs[index].Description;
                }
            }

            if (_resultStartIndex <= rowIndex && rowIndex < _probeHeaderIndex)
            {
                var shift = _probeHeaderIndex - _resultStartIndex;
                var index = rowIndex - _resultStartIndex;
                if (columnIndex == 2 ||
                    columnIndex == 3)
                {
                    index += shift;
                }
                if (index < _results.Parametrs.Count)
                {
                    return _results.Parametrs[index].Description;
                }
            }

            // The last section is taken to run to the final grid row, so its shift is the number
            // of rows left after its start.
            if (_probeStartIndex <= rowIndex && rowIndex < dataGridViewVars.RowCount)
            {
                var shift = dataGridViewVars.RowCount - _probeStartIndex;
                var index = rowIndex - _probeStartIndex;
                if (columnIndex == 2 ||
                    columnIndex == 3)
                {
                    index += shift;
                }
                if (index < _probeParams.Parametrs.Count)
                {
                    return _probeParams.Parametrs[index].Description;
                }
            }
                // Rows outside every section, and unmatched slots, get an empty help text.
                return String.Empty;
        }

        /// <summary>
        /// Uses the same arithmetic as GetDescription, but only for the input section, and only
        /// column 3 moves to the right half. The caller must pass a cell inside the input section;
        /// other value cells are locked.
        /// </summary>
        private MeasurementParametr GetEditedMeasurementParametr(int rowIndex, int columnIndex)
        {
            var shift = _resultHeaderIndex - _measurementStartIndex;
            var index = rowIndex - _measurementStartIndex;
            if (columnIndex == 3)
            {
                index += shift;
            }
            return _params.Parametrs[index];
        }

        private void OnCellEnter(object sender, DataGridViewCellEventArgs e)
        {
            // Help text follows whichever cell becomes current.
            labelHelp.Text =  GetDescription(e.RowIndex, e.ColumnIndex);
        }

        /// <summary>
        /// param.Parse decides whether the typed text is valid. If it is, the lower-cased text
        /// becomes the parameter value and is written back, so the grid shows the stored form.
        /// Otherwise a warning appears and the cell reverts to the previous value. The parameter
        /// object, not the cell, is what MeasurementThread reads.
        /// </summary>
        private void OnCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            var param = GetEditedMeasurementParametr(e.RowIndex, e.ColumnIndex);
            if (param.Parse(dataGridViewVars.CurrentCell.Value.ToString()))
            {
                param.Value = dataGridViewVars.CurrentCell.Value.ToString().ToLower();
                dataGridViewVars.CurrentCell.Value = param.Value;
            }
            else
            {
                PCNCMessageBox.Show("Введите корректное значение.", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                dataGridViewVars.CurrentCell.Value = param.Value;
            }
            // Only row 4, column 1 (the plane Pl) triggers a picture update, and only while the
            // probe length cycle is active.
            if(_activeCycle == ActiveCycle.ProbeLength && e.RowIndex == 4 &&
                e.ColumnIndex == 1)
            {
                ChangePictureForProbeLength();
            }
        }

        /// <summary>
        /// Button 0 starts a measurement and button 5 applies the results. Focus goes back to the
        /// grid afterwards for keyboard use.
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
            }
            dataGridViewVars.Focus();
        }

        /// <summary>
        /// Buttons 4 to 6 select the cycle. Running it stays a separate S-panel action.
        /// </summary>
        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            switch (button.Index)
            {
                case 4:
                    ActivateMeasurementAxisDeviation();
                    break;
                case 5:
                    ActivateMeasurementRadiusOfBall();
                    break;
                case 6:
                    ActivateMeasurementProbeLength();
                    break;
            }
            dataGridViewVars.Focus();
        }

        /// <summary>
        /// Each Activate method sets the picture and the cycle, then refreshes the panels so the
        /// button states from UpdatePanels follow the new choice.
        /// </summary>
        private void ActivateMeasurementRadiusOfBall()
        {
            pictureBox1.Image = Resources.RadiusOfBall;
            _activeCycle = ActiveCycle.RadiusOfBall;
            UpdatePanels();
        }

        private void ActivateMeasurementAxisDeviation()
        {
            pictureBox1.Image = Resources.AxisDeviation;
            _activeCycle = ActiveCycle.AxisDeviation;
            UpdatePanels();
        }

        /// <summary>
        /// The picture comes from grid row 4, column 1, not from _activeCycle. So the call order
        /// here does not affect which picture is chosen.
        /// </summary>
        private void ActivateMeasurementProbeLength()
        {
            ChangePictureForProbeLength();
            _activeCycle = ActiveCycle.ProbeLength;
            UpdatePanels();
        }
        /// <summary>
        /// Parses row 4, column 1 as an unsigned number, so non-numeric text makes uint.Parse
        /// throw. The values 17, 18 and 19 select the Z, Y and X pictures; any other number keeps
        /// the current picture.
        /// </summary>
        private void ChangePictureForProbeLength()
        {
            var axisNumber = uint.Parse(dataGridViewVars.Rows[4].Cells[1].Value.ToString());
            switch (axisNumber)
            {
                case 17:
                    pictureBox1.Image = Resources.ProbeLengthZ;
                    break;
                case 18:
                    pictureBox1.Image = Resources.ProbeLengthY;
                    break;
                case 19:
                    pictureBox1.Image = Resources.ProbeLengthX;
                    break;
                default:
                    return;
            }
        }
        /// <summary>
        /// Always lets the screen close. The user is only asked whether to apply results that
        /// differ from the stored values.
        /// </summary>
        public override bool OnBeforeExit()
        {
            CompareResultsAndParamaters();
            return true;
        }

        /// <summary>
        /// Compares result cells with stored-parameter cells as strings, in these pairs: 6/11,
        /// 7/12, 8/13 and 9/14 in column 1, and 6/11, 7/12 and 8/13 in column 3. Values that are
        /// not strings become null through "as", so two empty cells count as equal. Any difference
        /// asks the user, and Yes calls SetChannelMeasurementParams.
        /// </summary>
        private void CompareResultsAndParamaters()
        {
            var param1 = dataGridViewVars.Rows[11].Cells[1].Value as string;
            var param2 = dataGridViewVars.Rows[12].Cells[1].Value as string;
            var res1 = dataGridViewVars.Rows[6].Cells[1].Value as string;
            var res2 = dataGridViewVars.Rows[7].Cells[1].Value as string;

            var radiusParam1 = dataGridViewVars.Rows[13].Cells[1].Value as string;
            var radiusParam2 = dataGridViewVars.Rows[14].Cells[1].Value as string;
            var radiusRes1 = dataGridViewVars.Rows[8].Cells[1].Value as string;
            var radiusRes2 = dataGridViewVars.Rows[9].Cells[1].Value as string;

            var param3 = dataGridViewVars.Rows[11].Cells[3].Value as string;
            var param4 = dataGridViewVars.Rows[12].Cells[3].Value as string;
            var res3 = dataGridViewVars.Rows[6].Cells[3].Value as string;
            var res4 = dataGridViewVars.Rows[7].Cells[3].Value as string;

            var probeLengthParam = dataGridViewVars.Rows[13].Cells[3].Value as string;
            var probeLengthRes = dataGridViewVars.Rows[8].Cells[3].Value as string;

                if(res1 != param1 || res2 != param2 || radiusRes1 != radiusParam1 || radiusRes2 != radiusParam2 ||
                    res3 != param3 || res4 != param4 || probeLengthRes != probeLengthParam)
                {

                if (PCNCMessageBox.Show("Применить полученные результаты для калибровки измерительного щупа?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    _Server.NcFunctions.SetChannelMeasurementParams();
                }
            }
        }

        /// <summary>
        /// Applies the parameters in the NC, then re-reads them so the stored-value cells show what
        /// the NC now holds.
        /// </summary>
        private void WriteMeasurementResults()
        {
            _Server.NcFunctions.SetChannelMeasurementParams();
            ReadMeasurementParameters();
        }

        /// <summary>
        /// The flag is set and the panels refreshed before the thread starts, so the start button
        /// is disabled right away. As a background thread, it does not keep the process alive on
        /// exit.
        /// </summary>
        private void StartMeasurement()
        {
            _measurementIsProcessing = true; 
            ScreenManager.Instance.ActiveScreen.UpdatePanels();            

            var measurementThread = new Thread(MeasurementThread);
            measurementThread.IsBackground = true;
            measurementThread.Start();
        }

        private void MeasurementThread()
        {
            // Runs off the UI thread. Grid and panel updates below go through SafeInvoke.
            var channel = ScreenManager.Instance.ActiveChannel;
            if (channel.Mode != ChannelModes.Auto)
            {
                // The channel is put in Auto mode before the cycle program is written and
                // selected: the channel selects a program only in Auto.
                channel.ExecuteCommand(ChannelCommandTypes.ChangeMode, ChannelModes.Auto);
            }
            // Picks the file pair for the selected cycle. The same switch later picks the matching
            // templates.
            switch (_activeCycle)
            {
                case ActiveCycle.AxisDeviation:
                    _cycleFileName = "G102.c";
                    _forCycleFileName = "For_G102.nc";
                    break;
                case ActiveCycle.RadiusOfBall:
                    _cycleFileName = "G103.c";
                    _forCycleFileName = "For_G103.nc";
                    break;
                case ActiveCycle.ProbeLength:
                    _cycleFileName = "G104.c";
                    _forCycleFileName = "For_G104.nc";
                    break;
            }

            // Fixed here, so the finally block removes the file written in this run.
            _cycleFullFileName = string.Format("{0}/{1}", _measurementFilePath, _cycleFileName);
            _forCycleFullFileName = string.Format("{0}/{1}", _measurementFilePath, _forCycleFileName);
            try
            {
                // If the file cannot be created, the method returns early; the finally block still
                // runs, removes the file and clears the processing flag.
                var edtErrorCode = _Server.FileManager.CreateNcFile(_measurementFilePath, _forCycleFileName);
                if (edtErrorCode != ErrorCodes.NoError)
                {
                    return;
                }

                string forCycleFileText = String.Empty;
                string cycleFileText = String.Empty;
                switch (_activeCycle)
                {
                    case ActiveCycle.AxisDeviation:
                        
                        // Fills the template placeholders from input values by position. The
                        // axis-deviation and ball-radius cycles use items 0, 3, 4, 5 and 6. The
                        // probe-length cycle uses 1, 3, 2, 4, 5 and 6 in that order. The fixed
                        // rest of the program is appended after a newline.
                        forCycleFileText = string.Format(
                        Resources.BaseForG102, 
                        _params.Parametrs[0].Value,
                        _params.Parametrs[3].Value, 
                        _params.Parametrs[4].Value,
                        _params.Parametrs[5].Value, 
                        _params.Parametrs[6].Value);

                        forCycleFileText = string.Format("{0}\n{1}", forCycleFileText, Resources.RestForG102);

                        cycleFileText = Resources.G102;
                        break;
                    case ActiveCycle.RadiusOfBall:
                        forCycleFileText = string.Format(
                            Resources.BaseForG103,
                            _params.Parametrs[0].Value,
                            _params.Parametrs[3].Value,
                            _params.Parametrs[4].Value,
                            _params.Parametrs[5].Value,
                            _params.Parametrs[6].Value);
                        forCycleFileText = string.Format("{0}\n{1}", forCycleFileText, Resources.RestForG103);
                        cycleFileText = Resources.G103;
                        break;
                    case ActiveCycle.ProbeLength:
                        forCycleFileText = string.Format(
                            Resources.BaseForG104,
                            _params.Parametrs[1].Value,
                            _params.Parametrs[3].Value,
                            _params.Parametrs[2].Value,
                            _params.Parametrs[4].Value,
                            _params.Parametrs[5].Value,
                            _params.Parametrs[6].Value);
                        forCycleFileText = string.Format("{0}\n{1}", forCycleFileText, Resources.RestForG104);
                        cycleFileText = Resources.G104;
                        break;
                }
                // The file is written inside a correction session, which is ended right after the
                // write.
                var sessionControlGuid = _Server.StartOfSession(SessionReasons.Correction);
                _Server.FileManager.WriteNcFile(_forCycleFullFileName, forCycleFileText, sessionControlGuid);
               
                _Server.EndOfSession(sessionControlGuid);
                Thread.Sleep(1000); 

                // state starts as Run. If loading fails, the check after the loop sees Run and
                // skips reading results.
                edtErrorCode = channel.ExecuteCommand(ChannelCommandTypes.LoadNcFile, _forCycleFullFileName);

                var state = ChannelStates.Run;

                if (edtErrorCode == ErrorCodes.NoError)
                {
                    Thread.Sleep(1000);             
                    // After starting, the first poll comes 3 s later. Polling then repeats every
                    // 100 ms until the state leaves Run or a state query fails.
                    Server.NcFunctions.ProcessStart(channel.Number);
                    channel.ChanStateChanged += OnChangeChanState;
                    Thread.Sleep(3000);                    
                    while (edtErrorCode == ErrorCodes.NoError)
                    {
                        int line;                       
                        edtErrorCode = _Server.NcFunctions.GetChannelState(channel.Number, out state, out line);
                        if (state != ChannelStates.Run)
                        {
                            break;                            
                        }                        
                        Thread.Sleep(100);
                    }
                }

                // Results are read only if the program ended in Paused or Ready. They are written
                // on the UI thread because the grid is a UI control.
                if (state == ChannelStates.Paused || state == ChannelStates.Ready)
                {
                    TerminalUtilities.SafeInvoke(this, () => UpdateResults(channel.Number));
                }
            }
            finally
            {
                // Runs on every exit path. It waits, deletes the generated file if the file
                // manager exists, clears the flag and refreshes the panels on the UI thread.
                Thread.Sleep(1000);
                if(_Server.FileManager != null)
                    _Server.FileManager.RemoveNcFile(_forCycleFullFileName);
                _measurementIsProcessing = false;
                TerminalUtilities.SafeInvoke(this, () => ScreenManager.Instance.ActiveScreen.UpdatePanels());
            }
        }

        /// <summary>
        /// Has no body, so receiving the event does nothing.
        /// </summary>
        private void OnChangeChanState(object sender, ChangeChanStateEventArgs args)
        {
           
        }

        /// <summary>
        /// Looks up the seven result variables by name among all channel variables. The scan runs
        /// from the last index down and later matches overwrite earlier ones, so for a repeated
        /// name the lowest index wins. With a count of 0, varCount - 1 wraps to uint.MaxValue,
        /// which casts to -1, so the loop does not run.
        /// </summary>
        private void UpdateResults(int channelNum)
        {
            ChannelVariable axis1Dev = null, axis2Dev = null, ball1Dev_pos = null, ball1Dev_neg = null, ball2Dev_pos = null, ball2Dev_neg = null, probeLength = null;

            uint varCount;
            if (_Server.NcFunctions.GetChannelVarCount(channelNum, out varCount) != ErrorCodes.NoError)
            {
                return;
            }

            for (int index = (int)(varCount - 1); index >= 0; index--)
            {
                ChannelVariable var;
                if (_Server.NcFunctions.GetChannelVarAt(channelNum, index, out var) == ErrorCodes.NoError)
                {
                    if (var.VarName == _axis1DeviationFromSpindleCenter)
                    {
                        axis1Dev = var;
                    }
                    if (var.VarName == _axis2DeviationFromSpindleCenter)
                    {
                        axis2Dev = var;
                    }
                    if (var.VarName == _radiusOfBallAxis1Plus)
                    {
                        ball1Dev_pos = var;
                    }
                    if (var.VarName == _radiusOfBallAxis1Minus)
                    {
                        ball1Dev_neg = var;
                    }
                    if (var.VarName == _radiusOfBallAxis2Plus)
                    {
                        ball2Dev_pos = var;
                    }
                    if (var.VarName == _radiusOfBallAxis2Minus)
                    {
                        ball2Dev_neg = var;
                    }
                    if (var.VarName == _probeLength)
                    {
                        probeLength = var;
                    }
                }
            }
            // Variables that were not found leave their cells unchanged. Rows 6 to 9 of column 1
            // and rows 6 to 8 of column 3 pair with the stored-value cells checked on exit.
            if (dataGridViewVars.RowCount > 0)
            {
                if (axis1Dev != null)
                {
                    dataGridViewVars.Rows[6].Cells[1].Value = axis1Dev.VarValue.ToString(CultureInfo.InvariantCulture);
                }
                if (axis2Dev != null)
                {
                    dataGridViewVars.Rows[7].Cells[1].Value = axis2Dev.VarValue.ToString(CultureInfo.InvariantCulture);
                }
                if (ball1Dev_pos != null)
                {
                    dataGridViewVars.Rows[8].Cells[1].Value = ball1Dev_pos.VarValue.ToString(CultureInfo.InvariantCulture);
                }
                if (ball1Dev_neg != null)
                {
                    dataGridViewVars.Rows[9].Cells[1].Value = ball1Dev_neg.VarValue.ToString(CultureInfo.InvariantCulture);
                }
                if (ball2Dev_pos != null)
                {
                    dataGridViewVars.Rows[6].Cells[3].Value = ball2Dev_pos.VarValue.ToString(CultureInfo.InvariantCulture);
                }
                if (ball2Dev_neg != null)
                {
                    dataGridViewVars.Rows[7].Cells[3].Value = ball2Dev_neg.VarValue.ToString(CultureInfo.InvariantCulture);
                }
                if (probeLength != null)
                {
                    dataGridViewVars.Rows[8].Cells[3].Value = probeLength.VarValue.ToString(CultureInfo.InvariantCulture);
                }
            }
        }
    }
}
