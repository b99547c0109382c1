/*
 * Runs probe calibration on the active CNC channel. It shows three parameter groups in a
 * four-column grid, lets the operator edit the measurement inputs, and runs one of three
 * measurement cycles. InitControl builds the grid first and then reads the stored probe values and
 * the last results from the controller into fixed rows, so both reads depend on the rows the build
 * creates. The top-panel buttons choose _activeCycle and the picture; the side panel starts
 * MeasurementThread, which writes a generated program from a resource template, runs it in Auto
 * mode, polls until the channel leaves Run, copies result variables into the grid on the UI thread
 * and deletes the program. The static _measurementIsProcessing flag keeps the start button
 * disabled for the whole run.
 */
using System;
using System.Globalization;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EvvaVo;
using PcNcTerminalCommon;
using DravoTra;

namespace PCNCUserScreens
{
  public partial class DetailProbeCalibrationScreen : BaseUserScreen
  {
        /// <summary>
        /// The three groups shown as blocks in the grid: measurement inputs (editable value cells),
        /// results and probe values (read-only value cells). Each supplies a Name for its header
        /// row and a Parametrs list that FillTableWithCalibrationParameters spreads over two column
        /// pairs.
        /// </summary>
        private readonly AxisDeviationParams _params = new AxisDeviationParams();
        private readonly AxisDeviationResultParams _results = new AxisDeviationResultParams();
        private readonly AxisDeviationProbeParams _probeParams = new AxisDeviationProbeParams();

        /// <summary>
        /// Header row and first data row of each block, recorded by
        /// FillTableWithCalibrationParameters. GetDescription and GetEditedMeasurementParametr use
        /// them to turn a grid cell back into an index in the matching Parametrs list. A group with
        /// no items leaves its indexes unchanged.
        /// </summary>
        private int _measurementheaderIndex;
        private int _resultHeaderIndex;
        private int _probeHeaderIndex;
        private int _measurementStartIndex;
        private int _resultStartIndex;
        private int _probeStartIndex;

        /// <summary>
        /// Static, so every instance of the screen shares it. StartMeasurement sets it, the finally
        /// block of MeasurementThread clears it, and UpdatePanels reads it to enable or disable the
        /// start button.
        /// </summary>
        private static bool _measurementIsProcessing;

        /// <summary>
        /// Directory that holds the generated program, and the base directory for the subprogram
        /// paths built in the constructor.
        /// </summary>
        private const string _measurementFilePath = "/NC/cycles";
        private string[] _pathToSuprograms;

        /// <summary>
        /// Default names; MeasurementThread overwrites both for each run, based on _activeCycle.
        /// </summary>
        private string _cycleFileName = "G102.c";
        private string _forCycleFileName = "For_G102.nc";
        /// <summary>
        /// Subprogram names; the constructor joins each one to _measurementFilePath.
        /// </summary>
        private string[] _subprograms = new string[] { "O9987.c", "O9988.c", "O9989.c" };

        /// <summary>
        /// Full paths that MeasurementThread builds for each run. The generated program is created,
        /// loaded and removed through _forCycleFullFileName.
        /// </summary>
        private string _cycleFullFileName;
        private string _forCycleFullFileName;

        /// <summary>
        /// Names of the channel variables that UpdateResults searches for. They are compared as
        /// exact strings, including the leading '@'.
        /// </summary>
        private const string _axis1DeviationFromSpindleCenter = "@Axis1DeviationFromSpindleCenter";
        private const string _axis2DeviationFromSpindleCenter = "@Axis2DeviationFromSpindleCenter";
        private const string _radiusOfBallAxis1Plus = "@RadiusOfBallAxis1Plus";
        private const string _radiusOfBallAxis1Minus = "@RadiusOfBallAxis1Minus";
        private const string _radiusOfBallAxis2Plus = "@RadiusOfBallAxis2Plus";
        private const string _radiusOfBallAxis2Minus = "@RadiusOfBallAxis2Minus";
        private const string _probeLength = "@ProbeLength";
        /// <summary>
        /// Selected measurement cycle. It decides which top-panel button is disabled, which picture
        /// is shown and which template and file names MeasurementThread uses.
        /// </summary>
        private ActiveCycle _activeCycle;
        // Опрашивает контролы ЧПУ экрана (оси, шпиндель), как помощник BaseMainScreen.
        private NcControlHelper m_NcHelper;

        /// <summary>
        /// Builds the designer layout and the NC helper, then makes the three subprogram paths,
        /// e.g. "/NC/cycles/O9987.c".
        /// </summary>
        public DetailProbeCalibrationScreen()
        {
            InitializeComponent();
            m_NcHelper = new NcControlHelper(this, null);
            _pathToSuprograms = new string[] { string.Format("{0}/{1}", _measurementFilePath, _subprograms[0]),
                                               string.Format("{0}/{1}", _measurementFilePath, _subprograms[1]), 
                                               string.Format("{0}/{1}", _measurementFilePath, _subprograms[2])};
        }

        /// <summary>
        /// Initialises the base screen and both channel controls, then rebuilds _ChildControls with
        /// the two headers and the channel controls. FillTableWithCalibrationParameters must run
        /// before ReadMeasurementParameters and UpdateResults, because those two write into fixed
        /// row indexes that exist only after the grid has been cleared and refilled with 15 rows.
        /// The helper gets the server last.
        /// </summary>
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
          base.InitControl(server, activate);

          channelAxisControl1.InitControl(server, activate);
          channelSpindleControl1.InitControl(server, activate);

          _ChildControls.Clear();
          _ChildControls.Add(Header1);
          _ChildControls.Add(Header4);
          _ChildControls.Add(channelSpindleControl1);
          _ChildControls.Add(channelAxisControl1);

          FillTableWithCalibrationParameters();
          ReadMeasurementParameters();
          UpdateResults(Singleton<ScreenManager>.Instance.ActiveChannel.Number);
          m_NcHelper.Server = server;
          return ErrorCodes.NoError;
        }

        /// <summary>
        /// Delegates reloading of the NC controls to the helper.
        /// </summary>
        public override void ReloadControls()
        {
            m_NcHelper.ReloadControls(this);
        }

        /// <summary>
        /// Lets the helper release its NC controls before the base screen tears itself down.
        /// </summary>
        public override void DestroyControl()
        {
            m_NcHelper.DestroyMainNcControl();
            base.DestroyControl();
        }

        /// <summary>
        /// Reads the values stored in the controller into the probe block. Two spindle deviations
        /// go to rows 11–12, column 1. Four ball values go to rows 13–14, column 1 and rows 11–12,
        /// column 3. The probe length goes to row 13, column 3. All values are written as
        /// invariant-culture text, so they can be compared as strings with what UpdateResults
        /// writes.
        /// </summary>
        private void ReadMeasurementParameters()
        {
            MeasurementChannelVariable_t[] spindleDeviations = new MeasurementChannelVariable_t[2];
            // The spindle and ball values are written only when their read returns NoError; on
            // failure the old cell text stays.
            if (_Server.NcFunctions.GetSpindleDevations(ref spindleDeviations, Singleton<ScreenManager>.Instance.ActiveChannel.Number) == ErrorCodes.NoError)
            {
                if (dataGridViewVars.RowCount > 0)
                {
                    dataGridViewVars.Rows[11].Cells[1].Value = spindleDeviations[0].double_var_value.ToString(CultureInfo.InvariantCulture);
                    dataGridViewVars.Rows[12].Cells[1].Value = spindleDeviations[1].double_var_value.ToString(CultureInfo.InvariantCulture);
                }
            }

            MeasurementChannelVariable_t[] ballDeviations = new MeasurementChannelVariable_t[4];
            if (_Server.NcFunctions.GetRadiusOfBall(ref ballDeviations, Singleton<ScreenManager>.Instance.ActiveChannel.Number) == ErrorCodes.NoError)
            {
                if (dataGridViewVars.RowCount > 0)
                {
                    dataGridViewVars.Rows[13].Cells[1].Value = ballDeviations[0].double_var_value.ToString(CultureInfo.InvariantCulture);
                    dataGridViewVars.Rows[14].Cells[1].Value = ballDeviations[1].double_var_value.ToString(CultureInfo.InvariantCulture);
                    dataGridViewVars.Rows[11].Cells[3].Value = ballDeviations[2].double_var_value.ToString(CultureInfo.InvariantCulture);
                    dataGridViewVars.Rows[12].Cells[3].Value = ballDeviations[3].double_var_value.ToString(CultureInfo.InvariantCulture);
                }
            }

            MeasurementChannelVariable_t[] probeLength = new MeasurementChannelVariable_t[1];
            // Unlike the two reads above, the return code here is not checked, and the cell is
            // written whatever the call returned.
            _Server.NcFunctions.GetProbeLength(ref probeLength, Singleton<ScreenManager>.Instance.ActiveChannel.Number);
            dataGridViewVars.Rows[13].Cells[3].Value = probeLength[0].double_var_value.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Clears the grid, adds exactly 15 rows, and lays out the three groups in order. Each
        /// group gets a light-blue header row followed by ceil(count/2) data rows. Items in the
        /// first half fill columns 0/1, and the rest fill columns 2/3 from the top of the block.
        /// Example with 7 items starting at header row 0: headerOffset is 4, items 0–3 go to rows
        /// 1–4 on the left, items 4–6 go to rows 1–3 on the right, and the next header is row 5.
        /// Three groups of 7 or 8 items put the headers at rows 0, 5 and 10 and use all 15 rows.
        /// </summary>
        private void FillTableWithCalibrationParameters()
        {
            if (dataGridViewVars == null || _params == null)
            {
                return;
            }

            dataGridViewVars.Rows.Clear();
            dataGridViewVars.Rows.Add(15);

            int parametersCount = _params.Parametrs.Count;
            int i = 0;
            if (parametersCount > 0)
            {
                // Ceiling of half the count, for example 7 gives 4 and 8 gives 4. This is the
                // number of data rows in the block and the split point between the left and right
                // column pairs.
                int headerOffset = parametersCount % 2 == 0 ? parametersCount / 2 : (parametersCount + 1) / 2;
                dataGridViewVars.Rows[i].Cells[0].Value = _params.Name;
                dataGridViewVars.Rows[i].DefaultCellStyle.BackColor = Color.LightBlue;
                // The header's value cells are locked so that only parameter value cells can be
                // edited. The name columns are read-only at column level.
                dataGridViewVars.Rows[i].Cells[1].ReadOnly = true;
                dataGridViewVars.Rows[i].Cells[3].ReadOnly = true;
                _measurementheaderIndex = i;

                i++;
                _measurementStartIndex = i;
                for (int j = 0; j < parametersCount; j++)
                {
                    // ипдекс колонки
                    int columnIndex = j < headerOffset ? 0 : 2;
                    // Items in the right half restart at the block's first row. For example, with
                    // headerOffset 4, item 5 goes to block row 1, columns 2/3.
                    int rowIndex = j < headerOffset ? j : j - headerOffset;
                    dataGridViewVars.Rows[rowIndex + i].Cells[columnIndex].Value = _params.Parametrs[j].Name;
                    dataGridViewVars.Rows[rowIndex + i].Cells[columnIndex + 1].Value = _params.Parametrs[j].Value;
                    // With an odd count the right half is one item short. The cell below the last
                    // item is the empty slot, and it is locked. For example, with 7 items the last
                    // item is at block row 2, so block row 3, column 3 is locked.
                    if (j == parametersCount - 1 && parametersCount % 2 == 1)
                    {
                        dataGridViewVars.Rows[rowIndex + i + 1].Cells[columnIndex + 1].ReadOnly = true;
                    }
                }
                i += headerOffset;
            }

            // The results block starts right after the measurement block. All its value cells are
            // locked, because UpdateResults fills them from controller variables.
            parametersCount = _results.Parametrs.Count;
            if (parametersCount > 0)
            {
                int headerOffset = parametersCount % 2 == 0 ? parametersCount / 2 : (parametersCount + 1) / 2;
                dataGridViewVars.Rows[i].Cells[0].Value = _results.Name;
                dataGridViewVars.Rows[i].DefaultCellStyle.BackColor = Color.LightBlue;
                dataGridViewVars.Rows[i].Cells[1].ReadOnly = true;
                dataGridViewVars.Rows[i].Cells[3].ReadOnly = true;
                _resultHeaderIndex = i;

                i++;
                _resultStartIndex = i;
                for (int j = 0; j < parametersCount; j++)
                {
                    // ипдекс колонки
                    int columnIndex = j < headerOffset ? 0 : 2;
                    int rowIndex = j < headerOffset ? j : j - headerOffset;
                    dataGridViewVars.Rows[rowIndex + i].Cells[columnIndex].Value = _results.Parametrs[j].Name;
                    dataGridViewVars.Rows[rowIndex + i].Cells[columnIndex + 1].Value = _results.Parametrs[j].Value;
                    dataGridViewVars.Rows[rowIndex + i].Cells[columnIndex + 1].ReadOnly = true;
                    if (j == parametersCount - 1 && parametersCount % 2 == 1)
                    {
                        dataGridViewVars.Rows[rowIndex + i + 1].Cells[columnIndex + 1].ReadOnly = true;
                    }
                }
                i += headerOffset;
            }

            // The probe block comes last. Its value cells are locked and are filled by
            // ReadMeasurementParameters. This block has no odd-count handling for the empty slot.
            parametersCount = _probeParams.Parametrs.Count;
            if (parametersCount > 0)
            {
                int headerOffset = parametersCount % 2 == 0 ? parametersCount / 2 : (parametersCount + 1) / 2;
                dataGridViewVars.Rows[i].Cells[0].Value = _probeParams.Name;
                dataGridViewVars.Rows[i].DefaultCellStyle.BackColor = Color.LightBlue;
                dataGridViewVars.Rows[i].Cells[1].ReadOnly = true;
                dataGridViewVars.Rows[i].Cells[3].ReadOnly = true;
                _probeHeaderIndex = i;

                i++;
                _probeStartIndex = i;
                for (int j = 0; j < parametersCount; j++)
                {
                    // ипдекс колонки
                    int columnIndex = j < headerOffset ? 0 : 2;
                    int rowIndex = j < headerOffset ? j : j - headerOffset;
                    dataGridViewVars.Rows[rowIndex + i].Cells[columnIndex].Value = _probeParams.Parametrs[j].Name;
                    dataGridViewVars.Rows[rowIndex + i].Cells[columnIndex + 1].Value = _probeParams.Parametrs[j].Value;
                    dataGridViewVars.Rows[rowIndex + i].Cells[columnIndex + 1].ReadOnly = true;
                }
            }
        }

        #region update dype screen

        /// <summary>
        /// Sets the side and top panel labels and enabled states. The start button is disabled
        /// while a measurement runs. The three cycle buttons act like a radio group: only the
        /// button of the cycle already selected is disabled.
        /// </summary>
        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);

            // кнопки слева
            sPanel.Buttons[0].ButtonText = "Начать измерение";
            sPanel.Buttons[0].ButtonEnabled = !_measurementIsProcessing;
            sPanel.Buttons[5].ButtonText = "Применить к параметрам щупа";
            sPanel.Buttons[5].ButtonEnabled = true;

            // кнопки сверху
            fPanel.Buttons[4].ButtonText = "Измерение отклонения от оси";
            fPanel.Buttons[4].ButtonEnabled = _activeCycle != ActiveCycle.AxisDeviation;
            fPanel.Buttons[5].ButtonText = "Измерение радиуса шарика";
            fPanel.Buttons[5].ButtonEnabled = _activeCycle != ActiveCycle.RadiusOfBall;
            fPanel.Buttons[6].ButtonText = "Измерение длины щупа";
            fPanel.Buttons[6].ButtonEnabled = _activeCycle != ActiveCycle.ProbeLength;
        }

        #endregion upate screen

        #region Set colors

        /// <summary>
        /// Applies the terminal's colours and fonts, and sizes the help area to show the configured
        /// number of description lines.
        /// </summary>
        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings)
        {
          base.UpdateInterfaceSettings(interfaceSettings);

          TerminalUtilities.SetDataGridViewInterfaceSettings(dataGridViewVars, interfaceSettings);


          panel_Top.BackColor        = interfaceSettings.ControlBackColor;
          panel_Bottom_Left.BackColor = interfaceSettings.ControlBackColor;
          panel_Bottom_Divider.BackColor = interfaceSettings.ControlBackColor;
          panel_Bottom_Right.BackColor = interfaceSettings.ControlBackColor;

          labelHelp.BackColor = interfaceSettings.ControlBackColor;
          labelHelp.Font      = interfaceSettings.PropertyGridFont;
          labelHelp.ForeColor = interfaceSettings.ControlForeColor;

          int txtHeight = TerminalUtilities.GetTextHeightForNumberLines(interfaceSettings.PropertyGridFont, interfaceSettings.PropertyGridDescriptionLines);

          // Leaves exactly txtHeight below the splitter. For example, with a container height of
          // 295, text height 48 and splitter width 4, the distance is 243, which matches the
          // designer values.
          splitContainer1.SplitterDistance = splitContainer1.Height - txtHeight - splitContainer1.SplitterWidth;

          labelHelp.Height = txtHeight;
          pictureBox1.BackColor = interfaceSettings.ControlBackColor;
        }

        #endregion  Set colors

        #region On show

        /// <summary>
        /// Binds the axis and spindle controls to the current active channel each time the screen
        /// is shown, then shows the axis-deviation picture scaled to fit.
        /// </summary>
        public override void OnShowUserScreen()
        {
          base.OnShowUserScreen();

          channelAxisControl1.ActiveChannel = _ScreenManager.ActiveChannel;
          channelSpindleControl1.ActiveChannel = _ScreenManager.ActiveChannel;


          pictureBox1.Image = Properties.Resources.AxisDeviation;
          pictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
          pictureBox1.Size = new Size(pictureBox1.Width, pictureBox1.Height);
        }

        #endregion

        /// <summary>
        /// Keeps proportional sizes on every layout pass. The top area gets 62% of the client
        /// height, and the grid side and the axis panel get 60% of the width. With a 736×540 client
        /// area the casts truncate to 334 and 441.
        /// </summary>
        private void panel_Top_Layout(object sender, LayoutEventArgs e)
        {
            panel_Top.Height = (int)(this.ClientSize.Height * 0.62);
            panel_Bottom_Left.Width = (int)(this.ClientSize.Width * 0.6);
            splitContainer1.Width = (int)(this.ClientSize.Width * 0.6);

        }
        #region event handlers

        #region DataGridView

        /// <summary>
        /// Returns the help text for a cell by mapping the row and column back to a list item.
        /// Header rows give an empty string. Inside a block, the row offset from the block start is
        /// the index, and columns 2/3 add the block's row count. For example, with measurement rows
        /// 1–4 (offset 4), row 2, column 3 maps to index 5. The count check sends the empty odd
        /// slot to the empty-string fallback.
        /// </summary>
        private string GetDescription(int rowIndex, int columnIndex)
        {
            if (rowIndex == _measurementheaderIndex || rowIndex == _resultHeaderIndex || rowIndex == _probeHeaderIndex)
            {
                return string.Empty;
            }

            if (_measurementStartIndex <= rowIndex && rowIndex < _resultHeaderIndex)
            {
                int offset = _resultHeaderIndex - _measurementStartIndex;
                int index = rowIndex - _measurementStartIndex;
                if (columnIndex == 2 || columnIndex == 3)
                {
                    index += offset;
                }
                
                if (index < _params.Parametrs.Count)
                {
                    return _params.Parametrs[index].Description;
                }
            }

            if (_resultStartIndex <= rowIndex && rowIndex < _probeHeaderIndex)
            {
                int offset = _probeHeaderIndex - _resultStartIndex;
                int index = rowIndex - _resultStartIndex;
                if (columnIndex == 2 || columnIndex == 3)
                {
                    index += offset;
                }

                if (index < _results.Parametrs.Count)
                {
                    return _results.Parametrs[index].Description;
                }
            }

            // The probe block has no following header, so the grid's row count closes it, and that
            // count also serves as its offset.
            if (_probeStartIndex <= rowIndex && rowIndex < dataGridViewVars.RowCount)
            {
                int offset = dataGridViewVars.RowCount - _probeStartIndex;
                int index = rowIndex - _probeStartIndex;
                if (columnIndex == 2 || columnIndex == 3)
                {
                    index += offset;
                }

                if (index < _probeParams.Parametrs.Count)
                {
                    return _probeParams.Parametrs[index].Description;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Maps an edited cell in the measurement block to its parameter, in the same way
        /// GetDescription does. Column 3 cells add the left-half row count. Value cells in the
        /// other blocks are locked by FillTableWithCalibrationParameters, so end-edit events come
        /// from this block.
        /// </summary>
        private MeasurementParametr GetEditedMeasurementParametr(int rowIndex, int columnIndex)
        {
            int headerOffset = _resultHeaderIndex - _measurementStartIndex;
            int index = rowIndex - _measurementStartIndex;
            if (columnIndex == 3)
            {
                index += headerOffset;
            }
            return _params.Parametrs[index];
        }

        /// <summary>
        /// Shows the description of the focused cell in the help label below the grid.
        /// </summary>
        private void OnCellEnter(object sender, DataGridViewCellEventArgs e)
        {
            labelHelp.Text = GetDescription(e.RowIndex, e.ColumnIndex);
            
        }

        /// <summary>
        /// Checks the new cell text with the parameter's Parse. Accepted text is stored lower-cased
        /// in both the parameter and the cell. Rejected text causes a warning, and the cell goes
        /// back to the parameter's previous value, so the grid and _params stay the same.
        /// </summary>
        private void OnCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            MeasurementParametr param = GetEditedMeasurementParametr(e.RowIndex, e.ColumnIndex);
            if (param.Parse(dataGridViewVars.CurrentCell.Value.ToString()))
            {
                param.Value = dataGridViewVars.CurrentCell.Value.ToString().ToLower();
                dataGridViewVars.CurrentCell.Value = param.Value;
            }
            else
            {
                PCNCMessageBox.Show("Введите корректное значение.", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                dataGridViewVars.CurrentCell.Value = param.Value;
            }

            // Row 4, column 1 is the cell that ChangePictureForProbeLength reads. Editing it while
            // the probe-length cycle is selected updates the picture straight away.
            if (_activeCycle == ActiveCycle.ProbeLength && e.RowIndex == 4 && e.ColumnIndex == 1)
            {
                ChangePictureForProbeLength();
            }
        }


        #endregion

        #region SPanel

        /// <summary>
        /// Button 0 starts a measurement and button 5 applies results to the controller. Focus
        /// returns to the grid afterwards so keyboard input keeps going to the table.
        /// </summary>
        public override void OnSPanelButtonClicked( IPCNCButton button )
        {
            switch( button.Index )
            {
                case 0:
                    StartMeasurement();
                    break;
                case 5:
                    WriteMeasurementResults();
                    break;
                case 7:
                    break;
            }
            dataGridViewVars.Focus();
        }

        #endregion SPanel

        #region FPanel

          /// <summary>
          /// Buttons 4, 5 and 6 select the axis-deviation, ball-radius and probe-length cycles.
          /// Focus then returns to the grid.
          /// </summary>
          public override void OnFPanelButtonClicked( IPCNCButton button )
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


        #endregion FPanel

        /// <summary>
        /// Each Activate method swaps the picture, records the cycle and refreshes the panels, so
        /// the pressed cycle button becomes disabled and the others enabled.
        /// </summary>
        private void ActivateMeasurementRadiusOfBall()
        {
            pictureBox1.Image = Properties.Resources.RadiusOfBall;
            _activeCycle = ActiveCycle.RadiusOfBall;
            UpdatePanels();
        }

        private void ActivateMeasurementAxisDeviation()
        {
            pictureBox1.Image = Properties.Resources.AxisDeviation;
            _activeCycle = ActiveCycle.AxisDeviation;
            UpdatePanels();
        }

        private void ActivateMeasurementProbeLength()
        {
            ChangePictureForProbeLength();
            _activeCycle = ActiveCycle.ProbeLength;
            UpdatePanels();
        }

        /// <summary>
        /// Picks the probe-length picture from the integer in row 4, column 1: 17 selects the Z
        /// image, 18 the Y image and 19 the X image. Any other number leaves the current picture.
        /// uint.Parse accepts only an unsigned integer string.
        /// </summary>
        private void ChangePictureForProbeLength()
        {
            switch (uint.Parse(dataGridViewVars.Rows[4].Cells[1].Value.ToString()))
            {
                case 17:
                    pictureBox1.Image = Properties.Resources.ProbeLengthZ;
                    break;
                case 18:
                    pictureBox1.Image = Properties.Resources.ProbeLengthY;
                    break;
                case 19:
                    pictureBox1.Image = Properties.Resources.ProbeLengthX;
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Offers to apply differing results before leaving. It always returns true, so leaving the
        /// screen is never cancelled.
        /// </summary>
        public override bool OnBeforeExit()
        {
            CompareResultsAndParamaters();
            return  true;
        }

        /// <summary>
        /// Compares seven pairs of cells as strings: rows 6–9, column 1 with rows 11–14, column 1,
        /// and rows 6–8, column 3 with rows 11–13, column 3. Both sides are written as
        /// invariant-culture text. The `as` cast turns non-string values into null. If any pair
        /// differs, the operator is asked, and Yes applies the measurement parameters to the
        /// channel.
        /// </summary>
        private void CompareResultsAndParamaters()
        {
            if (dataGridViewVars.Rows[6].Cells[1].Value as string != dataGridViewVars.Rows[11].Cells[1].Value as string ||
                dataGridViewVars.Rows[7].Cells[1].Value as string != dataGridViewVars.Rows[12].Cells[1].Value as string ||
                dataGridViewVars.Rows[8].Cells[1].Value as string != dataGridViewVars.Rows[13].Cells[1].Value as string ||
                dataGridViewVars.Rows[9].Cells[1].Value as string != dataGridViewVars.Rows[14].Cells[1].Value as string ||
                dataGridViewVars.Rows[6].Cells[3].Value as string != dataGridViewVars.Rows[11].Cells[3].Value as string ||
                dataGridViewVars.Rows[7].Cells[3].Value as string != dataGridViewVars.Rows[12].Cells[3].Value as string ||
                dataGridViewVars.Rows[8].Cells[3].Value as string != dataGridViewVars.Rows[13].Cells[3].Value as string)
            {
                if (PCNCMessageBox.Show("Применить полученные результаты для калибровки измерительного щупа?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    _Server.NcFunctions.SetChannelMeasurementParams();
                }
            }
        }

        /// <summary>
        /// Applies the parameters on the controller, then reads them back into the probe rows so
        /// the grid shows what the controller now holds.
        /// </summary>
        private void WriteMeasurementResults()
        {
            _Server.NcFunctions.SetChannelMeasurementParams();
            ReadMeasurementParameters();
        }

        /// <summary>
        /// Sets the shared flag and refreshes the active screen's panels before the thread starts,
        /// so the start button is disabled before a second click can arrive. The thread is a
        /// background thread so it cannot keep the process alive on exit.
        /// </summary>
        private void StartMeasurement()
        {
            _measurementIsProcessing = true;
            Singleton<ScreenManager>.Instance.ActiveScreen.UpdatePanels();

            Thread thread = new Thread(MeasurementThread) { IsBackground = true };
            thread.Start();
        }

        /// <summary>
        /// Runs one measurement cycle off the UI thread. It generates the program text, writes and
        /// loads it, starts it, waits while the channel is in Run and copies the results if the run
        /// ended Ready or ReadyForStart. All grid and panel updates go through SafeInvoke, because
        /// this code does not run on the UI thread.
        /// </summary>
        private void MeasurementThread()
        {
            AbstractChannel channel = Singleton<ScreenManager>.Instance.ActiveChannel;
            // The generated program is loaded and started in Auto mode: the channel selects a
            // program only in Auto, so it is put there when it is in another mode.
            if (channel.Mode != ChannelModes.Auto)
            {
                channel.ExecuteCommand(ChannelCommandTypes.ChangeMode, ChannelModes.Auto);
            }

            // Picks the cycle and helper file names for the selected cycle. The full paths are
            // rebuilt on each run from these names.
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
            _cycleFullFileName = string.Format("{0}/{1}", _measurementFilePath, _cycleFileName);
            _forCycleFullFileName = string.Format("{0}/{1}", _measurementFilePath, _forCycleFileName);

            try
            {
                // Creates the helper program file in the cycles directory. On failure the method
                // returns early, and the finally block still removes the file and clears the flag.
                ErrorCodes result = _Server.FileManager.CreateNcFile(_measurementFilePath, _forCycleFileName);
                if (result != ErrorCodes.NoError)
                {
                    return;
                }

                string forG102Text = string.Empty;

                // Fills the selected template with measurement parameter values and appends the
                // matching fixed tail after a newline. Axis deviation and ball radius pass items
                // 0, 3, 4, 5 and 6. Probe length passes items 1, 3, 2, 4, 5 and 6 in that order,
                // so the template placeholders follow that order.
                switch (_activeCycle)
                {
                    case ActiveCycle.AxisDeviation:
                        forG102Text = string.Format(Properties.Resources.BaseForG102, _params.Parametrs[0].Value, _params.Parametrs[3].Value,
                                                    _params.Parametrs[4].Value, _params.Parametrs[5].Value, _params.Parametrs[6].Value);

                        forG102Text = string.Format("{0}\n{1}", forG102Text, Properties.Resources.RestForG102);
                        break;
                    case ActiveCycle.RadiusOfBall:
                        forG102Text = string.Format(Properties.Resources.BaseForG103, _params.Parametrs[0].Value, _params.Parametrs[3].Value,
                                                    _params.Parametrs[4].Value, _params.Parametrs[5].Value, _params.Parametrs[6].Value);

                        forG102Text = string.Format("{0}\n{1}", forG102Text, Properties.Resources.RestForG103);
                        break;
                    case ActiveCycle.ProbeLength:
                        forG102Text = string.Format(Properties.Resources.BaseForG104, _params.Parametrs[1].Value, _params.Parametrs[3].Value,
                                                    _params.Parametrs[2].Value, _params.Parametrs[4].Value, _params.Parametrs[5].Value, _params.Parametrs[6].Value);

                        forG102Text = string.Format("{0}\n{1}", forG102Text, Properties.Resources.RestForG104);
                        break;
                }

                // The file write happens inside a server session that is opened and closed around
                // it, identified by the returned Guid.
                Guid guid = _Server.StartOfSession(SessionReasons.LoadingProgramInManualMode);
                _Server.FileManager.WriteNcFile(_forCycleFullFileName, forG102Text, guid);
                _Server.EndOfSession(guid);

                Thread.Sleep(1000);
                
                // The state starts as Error. If loading fails, the ready check below fails and the
                // results are not copied.
                result = channel.ExecuteCommand(ChannelCommandTypes.LoadNcFile, _forCycleFullFileName);
                ChannelStates state = ChannelStates.Error;
                if (result == ErrorCodes.NoError)
                {
                    Thread.Sleep(1000);
                    Server.NcFunctions.ProcessStart(channel.Number);
                    channel.ChanStateChanged += OnChangeChanState;
                    Thread.Sleep(3000); // задержка для того, чтобы считать состояние in_process, иначе state примет состояние останова, и цикл обращения к каналу не начнеться
                    // Polls the channel state every 100 ms. The loop ends when the state call
                    // fails or the channel leaves Run, and the last state read decides whether
                    // results are copied.
                    while (result == ErrorCodes.NoError)
                    {
                        int value;
                        result = _Server.NcFunctions.GetChannelState(channel.Number, out state, out value);

                        if (state != ChannelStates.Run)
                        {
                            break;
                        }
                        Thread.Sleep(100);
                    }
                }

                if (state == ChannelStates.ReadyForStart || state == ChannelStates.Ready)
                {
                    TerminalUtilities.SafeInvoke(this, () => UpdateResults(channel.Number));
                }
            }
            finally
            {
                // Cleanup runs on every exit path: it waits, deletes the generated program if the
                // file manager is still present, clears the shared flag and refreshes the panels
                // on the UI thread so the start button is enabled again.
                Thread.Sleep(1000);
                if (_Server.FileManager != null)
                {
                    _Server.FileManager.RemoveNcFile(_forCycleFullFileName);
                }

                _measurementIsProcessing = false;
                TerminalUtilities.SafeInvoke(this, () => Singleton<ScreenManager>.Instance.ActiveScreen.UpdatePanels());
            }
        }

        /// <summary>
        /// Handler subscribed during a run; it has no body, and the polling loop does the state
        /// tracking.
        /// </summary>
        private void OnChangeChanState(object sender, ChangeChanStateEventArgs args)
        {
        }

        /// <summary>
        /// Reads the channel's variables and copies the named results into the results block.
        /// Variables are scanned from the last index down to 0, so if a name occurs more than once,
        /// the one with the lowest index is kept. A variable whose read fails is skipped. If the
        /// count call fails, nothing changes, and a count of 0 leaves every result null.
        /// </summary>
        private void UpdateResults(int channelNum)
        {
            ChannelVariable axis1DeviationFromSpindleCenter = null;
            ChannelVariable axis2DeviationFromSpindleCenter = null;
            ChannelVariable radiusOfBallAxis1Plus = null;
            ChannelVariable radiusOfBallAxis1Minus = null;
            ChannelVariable radiusOfBallAxis2Plus = null;
            ChannelVariable radiusOfBallAxis2Minus = null;
            ChannelVariable probeLength = null;
            uint varCount;

            ErrorCodes result = _Server.NcFunctions.GetChannelVarCount(channelNum, out varCount);
            if (result != ErrorCodes.NoError)
            {
                return;
            }
            for (int i = (int)varCount - 1; i >= 0; i--)
            {
                ChannelVariable channelVariable;
                result = _Server.NcFunctions.GetChannelVarAt(channelNum, i, out channelVariable);
                if (result == ErrorCodes.NoError)
                {
                    if (channelVariable.VarName == _axis1DeviationFromSpindleCenter)
                    {
                        axis1DeviationFromSpindleCenter = channelVariable;
                    }
                    if (channelVariable.VarName == _axis2DeviationFromSpindleCenter)
                    {
                        axis2DeviationFromSpindleCenter = channelVariable;
                    }
                    if (channelVariable.VarName == _radiusOfBallAxis1Plus)
                    {
                        radiusOfBallAxis1Plus = channelVariable;
                    }
                    if (channelVariable.VarName == _radiusOfBallAxis1Minus)
                    {
                        radiusOfBallAxis1Minus = channelVariable;
                    }
                    if (channelVariable.VarName == _radiusOfBallAxis2Plus)
                    {
                        radiusOfBallAxis2Plus = channelVariable;
                    }
                    if (channelVariable.VarName == _radiusOfBallAxis2Minus)
                    {
                        radiusOfBallAxis2Minus = channelVariable;
                    }
                    if (channelVariable.VarName == _probeLength)
                    {
                        probeLength = channelVariable;
                    }
                }
            }

            // Only the results that were found are written: rows 6–9, column 1 and rows 6–8,
            // column 3, as invariant-culture text. A cell whose variable is missing keeps its
            // previous text.
            if (dataGridViewVars.RowCount > 0)
            {
                if (axis1DeviationFromSpindleCenter != null)
                {
                    dataGridViewVars.Rows[6].Cells[1].Value = axis1DeviationFromSpindleCenter.VarValue.ToString(CultureInfo.InvariantCulture);
                }
                if (axis2DeviationFromSpindleCenter != null)
                {
                    dataGridViewVars.Rows[7].Cells[1].Value = axis2DeviationFromSpindleCenter.VarValue.ToString(CultureInfo.InvariantCulture);
                }
                if (radiusOfBallAxis1Plus != null)
                {
                    dataGridViewVars.Rows[8].Cells[1].Value = radiusOfBallAxis1Plus.VarValue.ToString(CultureInfo.InvariantCulture);
                }
                if (radiusOfBallAxis1Minus != null)
                {
                    dataGridViewVars.Rows[9].Cells[1].Value = radiusOfBallAxis1Minus.VarValue.ToString(CultureInfo.InvariantCulture);
                }
                if (radiusOfBallAxis2Plus != null)
                {
                    dataGridViewVars.Rows[6].Cells[3].Value = radiusOfBallAxis2Plus.VarValue.ToString(CultureInfo.InvariantCulture);
                }
                if (radiusOfBallAxis2Minus != null)
                {
                    dataGridViewVars.Rows[7].Cells[3].Value = radiusOfBallAxis2Minus.VarValue.ToString(CultureInfo.InvariantCulture);
                }
                if (probeLength != null)
                {
                    dataGridViewVars.Rows[8].Cells[3].Value = probeLength.VarValue.ToString(CultureInfo.InvariantCulture);
                }
            }
        }
    }
}
