/*
 * A WinForms panel that shows a GraphPlotterControl's settings on three tabs and writes the user's
 * edits back to it. Assigning GraphPlotter fills every panel from the plotter, and the graphics
 * tab is filled only when the plotter is Ready and has a DataManager. Most visual, axis and
 * per-graphic controls write through their change handlers as soon as they change. Plotter type,
 * scope, scale, offset and projection stay in the controls until Apply. Radio groups map to enum
 * values through Tag strings equal to the member names, set and read with
 * GraphPlotterCommon.SetRadioButtonTagChanged and GetRadioButtonCheckedTag.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace GraphPlotter
{
    public class GraphPlotterSettingsControl : UserControl
    {
        /// <summary>
        /// NonSerializedAttribute keeps the plotter reference out of formatter serialization. While
        /// it is null the tab control is disabled, so the handlers below, which dereference it,
        /// can't be reached from the UI.
        /// </summary>
        [NonSerialized]
        private GraphPlotterControl graphPlotterControl;

        /// <summary>
        /// Designer container, disposed in Dispose when disposing is true.
        /// </summary>
        private IContainer components;
        private GroupBox groupBoxMaxCount;
        private Label labelMaxCountPoints;
        private TextBox textBoxMaxCountPoints;
        private Label labelCountPointsInStorage;
        private CheckBox checkBoxAllGraphics;
        private Label labelAllCountPoints;
        private GroupBox groupBoxMinValues;
        private Label labelMinValues;
        private GroupBox groupBoxMaxValues;
        private Label labelMaxValues;
        private TextBox textBoxCountPointsInStorage;
        private TextBox textBoxAllCountPoints;
        private Label labelColorGraphic;
        private NumericUpDown numericUpDownWidthGraphic;
        private TextBox textBoxNameGraphic;
        private ComboBox comboBoxGraphics;
        private Label labelWidthLineGraphic;
        private Label labelNameGraphic;
        private Label labelGraphic;
        private GroupBox groupBoxScale;
        private NumericUpDown numericUpDownScaleZ;
        private NumericUpDown numericUpDownScaleY;
        private NumericUpDown numericUpDownScaleX;
        private Label labelScaleZ;
        private Label labelScaleY;
        private Label labelScaleX;
        private GroupBox groupBoxScopeGraph;
        private TextBox textBoxCountPoints;
        private RadioButton radioButtonManualScope;
        private RadioButton radioButtonCountPoints;
        private RadioButton radioButtonFullGraphic;
        private Label labelPlaneY;
        private Label labelPlaneX;
        private ComboBox comboBoxScrAxisY;
        private ComboBox comboBoxScrAxisX;
        private GroupBox groupBoxPlotterType;
        private RadioButton radioButtonTrajectory3D;
        private RadioButton radioButtonTrajectory2D;
        private RadioButton radioButtonTimeGraphic;
        private Label labelState;
        private TabControl mainTabControl;
        private TabPage tabPageMainProperties;
        private GroupBox groupBoxPlane;
        private TabPage tabPageVisualizationProperties;
        private TabPage tabPageGraphicsProperties;
        private GroupBox groupBoxOffset;
        private NumericUpDown numericUpDownOffsetTop;
        private NumericUpDown numericUpDownOffsetLeft;
        private Label labelOffsetY;
        private Label labelOffsetX;
        private GroupBox groupBoxGripProperties;
        private Label labelColorGrid;
        private Label labelTitleColorGrid;
        private GroupBox groupBoxVisualComponents;
        private Label labelBackColor;
        private Label labelTitleBackColor;
        private CheckBox checkBoxStaticGrid;
        private CheckBox checkBoxShowValue;
        private CheckBox checkBoxShowGrid;
        private Label labelIntervalGrid;
        private Label labelWidthLineGrid;
        private NumericUpDown numericUpDownIntervalGrid;
        private NumericUpDown numericUpDownWidthLineGrid;
        private GroupBox groupBoxSettingsAxis;
        private ComboBox comboBoxAxis;
        private Label labelAxis;
        private CheckBox checkBoxShowAxis;
        private NumericUpDown numericUpDownWidthLineAxis;
        private Label labelColorAxis;
        private Label labelColorLineAxis;
        private Label labelWidthLineAxis;
        private TextBox textBoxDimension;
        private TextBox textBoxNameAxis;
        private Label labelDimension;
        private Label labelNameAxis;
        private GroupBox groupBoxContour;
        private RadioButton radioButtonPoints;
        private RadioButton radioButtonContour;
        private GroupBox groupBoxGraphicType;
        private RadioButton radioButtonColumn;
        private RadioButton radioButtonLine;
        private GroupBox groupBoxSettingsGraphic;
        private CheckBox checkBoxActiveGraphic;
        private GroupBox groupBoxInfoGraphic;
        private ColorDialog colorDialog;
        private GroupBox groupBoxUpdateInfo;
        private CheckBox checkBoxUpdateInfo;
        private GroupBox groupBoxShowCoordinates;
        private CheckBox checkBoxShowValuesNearMouse;

        /// <summary>
        /// Gives access to the plotter this panel edits and to the panels that mirror it.
        /// </summary>
        public GraphPlotterControl GraphPlotter
        {
            get
            {
                return this.graphPlotterControl;
            }
            // Assigning a plotter reloads every panel from it. Assigning null only clears the
            // field and leaves the panels and tab state as they were.
            set
            {
                this.graphPlotterControl = value;

                if (this.graphPlotterControl != null)
                {
                    this.updateInformationPanels();
                }
            }
        }

        public GraphPlotterSettingsControl()
        {
            // The panels are loaded before any plotter is set, so this call only disables the tab
            // control.
            this.InitializeComponent();
            this.updateInformationPanels();

            // The radio groups are wired here rather than in InitializeComponent. Each group
            // handler reads the group's checked Tag, so it gives the same result whichever button
            // raised the event.
            this.radioButtonFullGraphic.CheckedChanged += this.groupBoxScopeGraphCheckedChanged;
            this.radioButtonCountPoints.CheckedChanged += this.groupBoxScopeGraphCheckedChanged;
            this.radioButtonManualScope.CheckedChanged += this.groupBoxScopeGraphCheckedChanged;

            this.radioButtonColumn.CheckedChanged += this.groupBoxGraphicTypeCheckedChanged;
            this.radioButtonLine.CheckedChanged += this.groupBoxGraphicTypeCheckedChanged;
            this.radioButtonContour.CheckedChanged += this.groupBoxContouredCheckedChanged;
            this.radioButtonPoints.CheckedChanged += this.groupBoxContouredCheckedChanged;

            this.radioButtonTimeGraphic.CheckedChanged += this.groupBoxPlotterTypeCheckedChanged;
            this.radioButtonTrajectory2D.CheckedChanged += this.groupBoxPlotterTypeCheckedChanged;
            this.radioButtonTrajectory3D.CheckedChanged += this.groupBoxPlotterTypeCheckedChanged;

            // Items are the enum values 0 to count-1 cast to DirectionAxis. Their display text is
            // what getCurrentAxis parses back into a direction.
            for (Int32 index = 0; index < Enum.GetValues(typeof(DirectionAxis)).Length; index++)
            {
                this.comboBoxAxis.Items.Add((DirectionAxis)index);
            }

            // Both projection lists hold the integers 0 to MAX_COUNT_AXES-1. A list position
            // therefore equals the axis index stored in HorizontalAxisIndex and VerticalAxisIndex.
            for (Int32 index = 0; index < GraphPlotterCommon.MAX_COUNT_AXES; index++)
            {
                this.comboBoxScrAxisX.Items.Add(index);
                this.comboBoxScrAxisY.Items.Add(index);
            }
        }

        /// <summary>
        /// Public entry that pushes the main-tab values to the plotter. Those controls have no
        /// write-through handlers, so this is the only way they reach it.
        /// </summary>
        public void Apply()
        {
            this.savePlotterSettings();
        }

        /// <summary>
        /// With live update on, each call re-reads the main tab from the plotter, which replaces
        /// any choices made there but not yet applied. Scale, offset and graphic info are refreshed
        /// only when the plotter is Ready and has a DataManager.
        /// </summary>
        private void graphPlotterWasProduced(Object sender, EventArgs e)
        {
            if (this.checkBoxUpdateInfo.Checked)
            {
                this.updateMainSettings();
                
                if (this.graphPlotterControl.StatePlotter == PlotterState.Ready && this.graphPlotterControl.DataManager != null)
                {
                    this.updateScallingAndOffset();
                    this.updateInfoGraphics();
                }
            }
        }

        #region Установка информационных панелей
        /// <summary>
        /// With no plotter the tabs are disabled and nothing is read. The graphic list is rebuilt
        /// before the graphic settings and info, because both read the combo's current selection.
        /// </summary>
        private void updateInformationPanels()
        {
            if (this.graphPlotterControl == null)
            {
                this.mainTabControl.Enabled = false;
                return;
            }

            this.mainTabControl.Enabled = true;

            this.updateMainSettings();
            this.updateVisualSettings();
            this.updateGridSettings();
            this.updateAxisSettings();

            // Other states leave the graphics tab with whatever it showed before.
            if (this.graphPlotterControl.StatePlotter == PlotterState.Ready && this.graphPlotterControl.DataManager != null)
            {
                this.updateListGraphics();
                this.updateSettingsGraphics();
                this.updateInfoGraphics();
            }
        }

        private void updateMainSettings()
        {
            // The label shows the enum member name after the fixed prefix.
            this.labelState.Text = "Состояние плоттера: " + this.graphPlotterControl.StatePlotter.ToString();
            // Ready and Run share green. A state not listed keeps the label's previous color.
            switch (this.graphPlotterControl.StatePlotter)
            {
                case PlotterState.None:
                    this.labelState.BackColor = Color.Maroon;
                    break;
                case PlotterState.Error:
                    this.labelState.BackColor = Color.Red;
                    break;
                case PlotterState.NotInitialized:
                    this.labelState.BackColor = Color.Orange;
                    break;
                case PlotterState.Initialization:
                    this.labelState.BackColor = Color.Gold;
                    break;
                case PlotterState.Ready:
                    this.labelState.BackColor = Color.Green;
                    break;
                case PlotterState.Run:
                    this.labelState.BackColor = Color.Green;
                    break;
            }

            // Checking a radio here fires the group handlers. For example, a stored Motion2D
            // disables the count-points option and moves FixCountPoints scope to FullGraph.
            GraphPlotterCommon.SetRadioButtonTagChanged(this.groupBoxPlotterType, this.graphPlotterControl.SettingsPlotter.PlotterType.ToString());
            GraphPlotterCommon.SetRadioButtonTagChanged(this.groupBoxScopeGraph, this.graphPlotterControl.SettingsPlotter.ScopeGraph.ToString());

            // The radio is read after the scope is set above, so the count box is editable only in
            // FixCountPoints mode. In other modes its text keeps what the scope handler wrote.
            if (this.radioButtonCountPoints.Checked)
            {
                this.textBoxCountPoints.Enabled = true;
                this.textBoxCountPoints.Text = this.graphPlotterControl.SettingsPlotter.CountVisiblePoints.ToString();
            }
            else
            {
                this.textBoxCountPoints.Enabled = false;
            }

            // Shown in a disabled box for reference only. Apply never reads it back.
            this.textBoxMaxCountPoints.Text = GraphPlotterCommon.MAX_COUNT_POINTS_IN_GRAPH.ToString();

            this.updateScallingAndOffset();

            // The stored indexes are used directly as list positions, as the lists hold 0 to
            // MAX_COUNT_AXES-1 in order.
            this.comboBoxScrAxisX.SelectedIndex = this.graphPlotterControl.SettingsPlotter.HorizontalAxisIndex;
            this.comboBoxScrAxisY.SelectedIndex = this.graphPlotterControl.SettingsPlotter.VerticalAxisIndex;    
        }

        private void updateScallingAndOffset()
        {
            // The scale boxes accept -100000 to 100000 with five decimals. NumericUpDown.Value
            // throws ArgumentOutOfRangeException for a value outside Minimum and Maximum.
            this.numericUpDownScaleX.Value = (Decimal)this.graphPlotterControl.MainPlotter.PlotterScale.GetScaleAxis(DirectionAxis.Horizontal);
            this.numericUpDownScaleY.Value = (Decimal)this.graphPlotterControl.MainPlotter.PlotterScale.GetScaleAxis(DirectionAxis.Vertical);
            this.numericUpDownScaleZ.Value = (Decimal)this.graphPlotterControl.MainPlotter.PlotterScale.GetScaleAxis(DirectionAxis.Z);

            // The drawing plane's minimum X and Y are shown as the zero-point offset. Apply writes
            // them back truncated to Int32.
            this.numericUpDownOffsetLeft.Value = (Decimal)this.graphPlotterControl.GraphDevice.DrawingPlane.MinValueX;
            this.numericUpDownOffsetTop.Value = (Decimal)this.graphPlotterControl.GraphDevice.DrawingPlane.MinValueY;
        }

        private void updateVisualSettings()
        {
            // The swatch label's BackColor is both the display of the color and the value the
            // click handler replaces.
            this.labelBackColor.BackColor = this.graphPlotterControl.SettingsPlotter.VisualSettings.PlotterBackColor;
            this.checkBoxShowValuesNearMouse.Checked = this.graphPlotterControl.SettingsPlotter.ShowCoordinatesNearMouse;
        }

        private void updateGridSettings()
        {
            // Setting Checked fires the grid handlers, which write the same values back to
            // GridPlotter and call RefreshAll, so a load repaints the plotter.
            this.checkBoxShowGrid.Checked = this.graphPlotterControl.MainPlotter.GridPlotter.ShowLinesGrid;
            this.checkBoxShowValue.Checked = this.graphPlotterControl.MainPlotter.GridPlotter.ShowValues;
            this.checkBoxStaticGrid.Checked = this.graphPlotterControl.MainPlotter.GridPlotter.StaticGrid;

            this.labelColorGrid.BackColor = this.graphPlotterControl.SettingsPlotter.VisualSettings.GridVisualSettings.ColorGrid;
            this.numericUpDownWidthLineGrid.Value = (Decimal)this.graphPlotterControl.SettingsPlotter.VisualSettings.GridVisualSettings.WidthLineGrid;
        }

        private void updateAxisSettings()
        {
            // The axis combo starts with no selection, so these fields stay untouched until the
            // user picks an axis.
            PlotterAxis axis = this.getCurrentAxis();

            if (axis != null)
            {
                this.checkBoxShowAxis.Checked = axis.ShowAxis;
                this.textBoxNameAxis.Text = axis.NameAxis;
                this.textBoxDimension.Text = axis.Dimension;
                // Color and line width come from the shared AxisVisualSettings, not from the axis
                // object, so they show the same values for every axis.
                this.labelColorAxis.BackColor = this.graphPlotterControl.SettingsPlotter.VisualSettings.AxisVisualSettings.ColorAxis;
                this.numericUpDownWidthLineAxis.Value = (Decimal)this.graphPlotterControl.SettingsPlotter.VisualSettings.AxisVisualSettings.WidthLineAxis;
            }
        }

        /// <summary>
        /// Rebuilds the graphic list from the DataManager in index order while keeping the current
        /// selection position.
        /// </summary>
        private void updateListGraphics()
        {
            if (this.graphPlotterControl == null)
            {
                return;
            }

            // The position is saved before Clear because Clear resets the selection. Restoring a
            // non-negative position fires comboBoxGraphics_SelectedIndexChanged, which reloads the
            // graphic panels.
            Int32 index = this.comboBoxGraphics.SelectedIndex;
            this.comboBoxGraphics.Items.Clear();

            for (Int32 i = 0; i < this.graphPlotterControl.DataManager.CountGraphics; i += 1)
            {
                this.comboBoxGraphics.Items.Add(this.graphPlotterControl.DataManager.GetGraphic(i).NameGraphic);
            }

            this.comboBoxGraphics.SelectedIndex = index;
        }

        /// <summary>
        /// Loads the selected graphic's settings into the controls. Each assignment fires its
        /// handler, which writes the same value back.
        /// </summary>
        private void updateSettingsGraphics()
        {
            GraphData graphic = this.getCurrentGraphic();

            if (graphic == null)
            {
                return;
            }

            // Settings are looked up by the graphic's own IndexGraphic, not by its position in the
            // combo.
            GraphSettings settings = this.graphPlotterControl.SettingsPlotter.GetGraphSettings(graphic.IndexGraphic);
            this.checkBoxActiveGraphic.Checked = settings.Active;
            this.textBoxNameGraphic.Text = graphic.NameGraphic;
            // The width box accepts 1 to 30.
            this.numericUpDownWidthGraphic.Value = Convert.ToDecimal(settings.WidthGraphic);
            this.labelColorGraphic.BackColor = settings.ColorGraphic;

            // The Tags "Line"/"Column" and "Contour"/"Points" must equal the GraphicType and
            // Contoured member names for a radio to be checked.
            GraphPlotterCommon.SetRadioButtonTagChanged(this.groupBoxGraphicType, settings.GraphicType.ToString());
            GraphPlotterCommon.SetRadioButtonTagChanged(this.groupBoxContour, settings.Contoured.ToString());
        }

        private void updateInfoGraphics()
        {
            GraphData graphic = this.getCurrentGraphic();

            // The labels are cleared first, so an early return leaves them blank rather than
            // showing a previous graphic's values.
            this.labelMaxValues.Text = "";
            this.labelMinValues.Text = "";

            if (this.graphPlotterControl.StatePlotter == PlotterState.Error || 
                this.graphPlotterControl.StatePlotter == PlotterState.None   ||
                this.graphPlotterControl.StatePlotter == PlotterState.NotInitialized)
            {
                return;
            }

            // The all-graphics box is checked by default and is only read here, so toggling it
            // takes effect on the next refresh. When checked, both count boxes are disabled and
            // show "0".
            if (!this.checkBoxAllGraphics.Checked)
            {
                if (graphic != null)
                {
                    foreach (DirectionAxis axis in Enum.GetValues(typeof(DirectionAxis)))
                    {
                        // One line per axis, indexed by the enum's integer value. For example, if
                        // MaxValuesIndex[(Int32)DirectionAxis.Horizontal] is 42, the max label
                        // gains "Horizontal=42" and a line break.
                        this.labelMaxValues.Text += axis.ToString() + "=" + graphic.MaxValuesIndex[(Int32)axis].ToString() + GraphPlotterCommon.CRLF;
                        this.labelMinValues.Text += axis.ToString() + "=" + graphic.MinValuesIndex[(Int32)axis].ToString() + GraphPlotterCommon.CRLF;
                    }

                    this.textBoxAllCountPoints.Text = graphic.AllCountPoints.ToString();
                    this.textBoxCountPointsInStorage.Text = graphic.CountVisiblePoints.ToString();
                }
            }
            else
            {
                this.textBoxAllCountPoints.Enabled = false;
                this.textBoxAllCountPoints.Text = "0";
                this.textBoxCountPointsInStorage.Enabled = false;
                this.textBoxCountPointsInStorage.Text = "0";
            }
        }
        #endregion

        #region Обработка событий

        /// <summary>
        /// Сохранение настроек плоттера
        /// </summary>
        private void savePlotterSettings()
        {
            // The whole save runs in one try block. The first failure is logged and every later
            // assignment, including RefreshAll, is skipped, but earlier writes stay in place.
            try
            {
                // Convert.ToInt32 throws FormatException for text such as "12a" and
                // OverflowException beyond Int32. In FullGraph and ManualChange modes the box
                // holds "0", so CountVisiblePoints becomes 0.
                Int32 countPoints = Convert.ToInt32(this.textBoxCountPoints.Text);
                this.graphPlotterControl.SettingsPlotter.CountVisiblePoints = countPoints;

                Int32 countStorage = Convert.ToInt32(this.textBoxCountPointsInStorage.Text);

                // The Decimal values from the scale boxes are narrowed to Single for SetScale.
                this.graphPlotterControl.SetScale(DirectionAxis.Horizontal, (Single)this.numericUpDownScaleX.Value);
                this.graphPlotterControl.SetScale(DirectionAxis.Vertical, (Single)this.numericUpDownScaleY.Value);
                this.graphPlotterControl.SetScale(DirectionAxis.Z, (Single)this.numericUpDownScaleZ.Value);

                // A missing or unknown Tag matches no case and leaves the plotter type unchanged.
                // The same holds for the scope switch below.
                switch (GraphPlotterCommon.GetRadioButtonCheckedTag(this.groupBoxPlotterType))
                {
                    case "TimeDiagram":
                        this.graphPlotterControl.SettingsPlotter.PlotterType = PlotterType.TimeDiagram;
                        break;
                    case "Motion2D":
                        this.graphPlotterControl.SettingsPlotter.PlotterType = PlotterType.Motion2D;
                        break;
                    case "Motion3D":
                        this.graphPlotterControl.SettingsPlotter.PlotterType = PlotterType.Motion3D;
                        break;
                }

                switch (GraphPlotterCommon.GetRadioButtonCheckedTag(this.groupBoxScopeGraph))
                {
                    case "FullGraph":
                        this.graphPlotterControl.SettingsPlotter.ScopeGraph = ScopeGraph.FullGraph;
                        break;
                    case "FixCountPoints":
                        this.graphPlotterControl.SettingsPlotter.ScopeGraph = ScopeGraph.FixCountPoints;
                        break;
                    case "ManualChange":
                        this.graphPlotterControl.SettingsPlotter.ScopeGraph = ScopeGraph.ManualChange;
                        break;
                }

                // The cast truncates toward zero. For example, 12.75 becomes 12 and -3.5 becomes
                // -3.
                this.graphPlotterControl.GraphDevice.DrawingPlane.MinValueX = (Int32)this.numericUpDownOffsetLeft.Value;
                this.graphPlotterControl.GraphDevice.DrawingPlane.MinValueY = (Int32)this.numericUpDownOffsetTop.Value;

                // With nothing selected, SelectedIndex is -1 and is written as-is.
                this.graphPlotterControl.SettingsPlotter.HorizontalAxisIndex = this.comboBoxScrAxisX.SelectedIndex;
                this.graphPlotterControl.SettingsPlotter.VerticalAxisIndex = this.comboBoxScrAxisY.SelectedIndex;

                // One repaint after all the writes, rather than one per setting.
                this.graphPlotterControl.RefreshAll();
            }
            catch (Exception exception)
            {
                Logger.LogException(exception);
            }
        }

        /// <summary>
        /// Enables the options that apply to the chosen plotter type. It runs once for the button
        /// being unchecked and once for the one being checked, and both runs take the same branch.
        /// </summary>
        private void groupBoxPlotterTypeCheckedChanged(Object sender, EventArgs e)
        {
            switch (GraphPlotterCommon.GetRadioButtonCheckedTag(this.groupBoxPlotterType))
            {
                case "TimeDiagram":

                    this.radioButtonCountPoints.Enabled = true;

                    // Time diagrams use no projection choice, so the projection group is disabled.
                    this.groupBoxPlane.Enabled = false;
                    break;

                case "Motion2D":
                    // Count-limited scope applies only to time diagrams. Switching to FullGraph
                    // fires the scope handler, which disables scale and offset and sets the count
                    // box to "0".
                    if (this.radioButtonCountPoints.Checked)
                    {
                        this.radioButtonFullGraphic.Checked = true;
                    }

                    this.radioButtonCountPoints.Enabled = false;

                    this.groupBoxPlane.Enabled = true;
                    break;

                case "Motion3D":
                    if (this.radioButtonCountPoints.Checked)
                    {
                        this.radioButtonFullGraphic.Checked = true;
                    }

                    this.radioButtonCountPoints.Enabled = false;

                    // The 3D view also disables the projection group.
                    this.groupBoxPlane.Enabled = false;
                    break;
            }

        }

        /// <summary>
        /// Enables scale and offset only for manual scope, and the count box only for fixed-count
        /// scope.
        /// </summary>
        private void groupBoxScopeGraphCheckedChanged(Object sender, EventArgs e)
        {
            switch (GraphPlotterCommon.GetRadioButtonCheckedTag(this.groupBoxScopeGraph))
            {
                case "FullGraph":
                    this.groupBoxScale.Enabled = false;
                    this.groupBoxOffset.Enabled = false;
                    this.textBoxCountPoints.Enabled = false;
                    // This "0" is what Apply later parses into CountVisiblePoints.
                    this.textBoxCountPoints.Text = "0";
                    break;
                case "FixCountPoints":
                    this.groupBoxScale.Enabled = false;
                    this.groupBoxOffset.Enabled = false;
                    this.textBoxCountPoints.Enabled = true;
                    // Reloads the plotter's current count, which discards any value typed before
                    // switching away.
                    this.textBoxCountPoints.Text = this.graphPlotterControl.SettingsPlotter.CountVisiblePoints.ToString();
                    break;
                case "ManualChange":
                    this.groupBoxScale.Enabled = true;
                    this.groupBoxOffset.Enabled = true;
                    this.textBoxCountPoints.Enabled = false;
                    this.textBoxCountPoints.Text = "0";
                    break;
            }

        }

        private void numericUpDownOffsetLeftValueChanged(Object sender, EventArgs e)
        {
        }

        private void numericUpDownOffsetTopValueChanged(Object sender, EventArgs e)
        {
        }

        private void numericUpDownScaleXValueChanged(Object sender, EventArgs e)
        {
        }

        private void numericUpDownScaleYValueChanged(Object sender, EventArgs e)
        {
        }

        private void numericUpDownScaleZValueChanged(Object sender, EventArgs e)
        {
        }

        private void comboBoxScrAxisXSelectedIndexChanged(Object sender, EventArgs e)
        {
        }

        private void comboBoxScrAxisYSelectedIndexChanged(Object sender, EventArgs e)
        {
        }

        #region Визуальные настройки

        /// <summary>
        /// Maps the axis combo's text to the plotter's PlotterAxis object, or null.
        /// </summary>
        private PlotterAxis getCurrentAxis()
        {
            try
            {
                // An empty selection returns null without logging.
                if (String.IsNullOrEmpty(this.comboBoxAxis.Text))
                {
                    return null;
                }

                // The case-insensitive parse turns the displayed enum name back into a
                // DirectionAxis.
                DirectionAxis directionAxis = (DirectionAxis)Enum.Parse(typeof(DirectionAxis), this.comboBoxAxis.Text, true);

                // With no plotter, control falls through to the final null.
                if (this.graphPlotterControl != null)
                {
                    return this.graphPlotterControl.MainPlotter.AxisList[directionAxis];
                }
            }
            catch (Exception exception)
            {
                Logger.LogException(exception);
                return null;
            }

            return null;
        }

        /// <summary>
        /// The dialog result gates only the write. RefreshAll runs even when the user cancels.
        /// </summary>
        private void labelBackColor_Click(Object sender, EventArgs e)
        {
            if (this.colorDialog.ShowDialog() == DialogResult.OK)
            {
                this.labelBackColor.BackColor = this.colorDialog.Color;
                this.graphPlotterControl.SettingsPlotter.VisualSettings.PlotterBackColor = this.colorDialog.Color;
            }

            this.graphPlotterControl.RefreshAll();
        }

        private void labelColorGrid_Click(Object sender, EventArgs e)
        {
            if (this.colorDialog.ShowDialog() == DialogResult.OK)
            {
                this.labelColorGrid.BackColor = this.colorDialog.Color;
                this.graphPlotterControl.SettingsPlotter.VisualSettings.GridVisualSettings.ColorGrid = this.colorDialog.Color;
            }

            this.graphPlotterControl.RefreshAll();
        }

        /// <summary>
        /// A selected axis is required before the dialog opens. The chosen color goes to the shared
        /// axis settings, so it applies to every axis.
        /// </summary>
        private void labelColorAxis_Click(Object sender, EventArgs e)
        {
            if (this.getCurrentAxis() != null)
            {
                if (this.colorDialog.ShowDialog() == DialogResult.OK)
                {
                    this.labelColorAxis.BackColor = this.colorDialog.Color;
                    this.graphPlotterControl.SettingsPlotter.VisualSettings.AxisVisualSettings.ColorAxis = this.colorDialog.Color;
                }
            }

            this.graphPlotterControl.RefreshAll();
        }

        /// <summary>
        /// Also fires when updateAxisSettings loads the value, writing it straight back to the
        /// shared settings.
        /// </summary>
        private void numericUpDownWidthLineAxisValueChanged(Object sender, EventArgs e)
        {
            if (this.getCurrentAxis() != null)
            {
                this.graphPlotterControl.SettingsPlotter.VisualSettings.AxisVisualSettings.WidthLineAxis = (Int32)this.numericUpDownWidthLineAxis.Value;
            }

            this.graphPlotterControl.RefreshAll();
        }

        /// <summary>
        /// Only repaints the plotter. The interval value itself is not assigned anywhere in this
        /// class.
        /// </summary>
        private void numericUpDownIntervalGridValueChanged(Object sender, EventArgs e)
        {
            this.graphPlotterControl.RefreshAll();
        }

        private void numericUpDownWidthLineGridValueChanged(Object sender, EventArgs e)
        {
            // The range 1 to 20 keeps the Decimal-to-Int32 cast exact.
            this.graphPlotterControl.SettingsPlotter.VisualSettings.GridVisualSettings.WidthLineGrid = (Int32)this.numericUpDownWidthLineGrid.Value;
            this.graphPlotterControl.RefreshAll();
        }

        private void checkBoxShowGridCheckedChanged(Object sender, EventArgs e)
        {
            this.graphPlotterControl.MainPlotter.GridPlotter.ShowLinesGrid = this.checkBoxShowGrid.Checked;
            this.graphPlotterControl.RefreshAll();
        }

        private void checkBoxShowValueCheckedChanged(Object sender, EventArgs e)
        {
            this.graphPlotterControl.MainPlotter.GridPlotter.ShowValues = this.checkBoxShowValue.Checked;
            this.graphPlotterControl.RefreshAll();
        }

        private void checkBoxStaticGridCheckedChanged(Object sender, EventArgs e)
        {
            this.graphPlotterControl.MainPlotter.GridPlotter.StaticGrid = this.checkBoxStaticGrid.Checked;
            this.graphPlotterControl.RefreshAll();
        }


        /// <summary>
        /// Reloads the fields for the newly chosen axis. The handlers then copy those values back
        /// onto that same axis.
        /// </summary>
        private void comboBoxAxisSelectedIndexChanged(Object sender, EventArgs e)
        {
            this.updateAxisSettings();
        }

        /// <summary>
        /// Visibility, name and dimension are stored on the selected axis only. Loading an axis
        /// into the controls fires these handlers, which write the same values back to it.
        /// </summary>
        private void checkBoxShowAxisCheckedChanged(Object sender, EventArgs e)
        {
            PlotterAxis axis = this.getCurrentAxis();
            if (axis != null)
            {
                axis.ShowAxis = this.checkBoxShowAxis.Checked;
            }

            this.graphPlotterControl.RefreshAll();
        }

        /// <summary>
        /// TextChanged fires on every keystroke, so each character typed sets the name and
        /// repaints. The dimension handler below works the same way.
        /// </summary>
        private void textBoxNameAxisTextChanged(Object sender, EventArgs e)
        {
            PlotterAxis axis = this.getCurrentAxis();
            if (axis != null)
            {
                axis.NameAxis = this.textBoxNameAxis.Text;
            }

            this.graphPlotterControl.RefreshAll();
        }

        private void textBoxDimensionTextChanged(Object sender, EventArgs e)
        {
            PlotterAxis axis = this.getCurrentAxis();
            if (axis != null)
            {
                axis.Dimension = this.textBoxDimension.Text;
            }

            this.graphPlotterControl.RefreshAll();
        }

        private void checkBoxShowValuesNearMouseCheckedChanged(Object sender, EventArgs e)
        {
            // Stores the flag without calling RefreshAll.
            this.graphPlotterControl.SettingsPlotter.ShowCoordinatesNearMouse = this.checkBoxShowValuesNearMouse.Checked;
        }

        #endregion


        #region Настройка графиков

        /// <summary>
        /// The selected item's position in the list is passed as the index to GetGraphic.
        /// A failing lookup is logged, shows an error box and yields null. An empty selection
        /// yields null silently.
        /// </summary>
        private GraphData getCurrentGraphic()
        {
            if (this.comboBoxGraphics.Text != "")
            {
                try
                {
                    Int32 index = this.comboBoxGraphics.SelectedIndex;
                    return this.graphPlotterControl.DataManager.GetGraphic(index);
                }
                catch (Exception exception)
                {
                    Logger.LogException(exception);
                    GraphPlotterCommon.ShowErrorMessage("Ошибка!", "Ошибка при определении графика с номером: ''.");
                }
            }

            return null;
        }

        /// <summary>
        /// Per-graphic handlers write into the plotter's GraphSettings for IndexGraphic and do not
        /// call RefreshAll.
        /// </summary>
        private void checkBoxActiveGraphicCheckedChanged(Object sender, EventArgs e)
        {
            GraphData graphic = this.getCurrentGraphic();
            if (graphic == null) return;

            this.graphPlotterControl.SettingsPlotter.GetGraphSettings(graphic.IndexGraphic).Active = this.checkBoxActiveGraphic.Checked;
        }

        private void numericUpDownWidthGraphicValueChanged(Object sender, EventArgs e)
        {
            GraphData graphic = this.getCurrentGraphic();
            if (graphic == null)
            {
                return;
            }

            // The box's range of 1 to 30 keeps the cast exact.
            this.graphPlotterControl.SettingsPlotter.GetGraphSettings(graphic.IndexGraphic).WidthGraphic = (Int32)this.numericUpDownWidthGraphic.Value;
        }

        private void labelColorGraphicClick(Object sender, EventArgs e)
        {
            // With no graphic selected, the color dialog is not opened at all.
            GraphData graphic = this.getCurrentGraphic();
            if (graphic == null)
            {
                return;
            }

            if (this.colorDialog.ShowDialog() == DialogResult.OK)
            {
                this.labelColorGraphic.BackColor = this.colorDialog.Color;
                this.graphPlotterControl.SettingsPlotter.GetGraphSettings(graphic.IndexGraphic).ColorGraphic = this.colorDialog.Color;
            }
        }

        /// <summary>
        /// Settings are loaded before info. Both resolve the graphic from the new selection.
        /// </summary>
        private void comboBoxGraphics_SelectedIndexChanged(Object sender, EventArgs e)
        {
            this.updateSettingsGraphics();
            this.updateInfoGraphics();
        }

        private void groupBoxContouredCheckedChanged(Object sender, EventArgs e)
        {
            // The tag is read before the lookup. Like the type handler below, this runs twice per
            // toggle and writes the same value both times.
            String tag = GraphPlotterCommon.GetRadioButtonCheckedTag(this.groupBoxContour);
            GraphData grafic = this.getCurrentGraphic();
            if (grafic == null)
            {
                return;
            }

            switch (tag)
            {
                case "Points":
                    this.graphPlotterControl.SettingsPlotter.GetGraphSettings(grafic.IndexGraphic).Contoured = Contoured.Points;
                    break;
                case "Contour":
                    this.graphPlotterControl.SettingsPlotter.GetGraphSettings(grafic.IndexGraphic).Contoured = Contoured.Contour;
                    break;
            }
        }

        private void groupBoxGraphicTypeCheckedChanged(Object sender, EventArgs e)
        {
            String tag = GraphPlotterCommon.GetRadioButtonCheckedTag(this.groupBoxGraphicType);
            GraphData grafic = this.getCurrentGraphic();

            if (grafic == null)
            {
                return;
            }
            
            switch (tag)
            {
                case "Line":
                    this.graphPlotterControl.SettingsPlotter.GetGraphSettings(grafic.IndexGraphic).GraphicType = GraphicType.Line;
                    break;
                case "Column":
                    this.graphPlotterControl.SettingsPlotter.GetGraphSettings(grafic.IndexGraphic).GraphicType = GraphicType.Column;
                    break;
            }
        }

        /// <summary>
        /// Unchecking does nothing. Re-checking pulls scale, offset and graphic info at once
        /// instead of waiting for the next graphPlotterWasProduced call.
        /// </summary>
        private void checkBoxUpdateInfoCheckedChanged(Object sender, EventArgs e)
        {
            if (this.checkBoxUpdateInfo.Checked)             
            {
                this.updateScallingAndOffset();
                this.updateInfoGraphics();
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Disposes the designer container only on an explicit dispose, then lets the base class
        /// release the control.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the three tabs and their controls with layout suspended. It sets each radio's Tag
        /// to the enum member name the switches above compare against. Both the all-graphics and
        /// live-update boxes start checked.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelCountPointsInStorage = new Label();
            this.checkBoxAllGraphics = new CheckBox();
            this.labelAllCountPoints = new Label();
            this.groupBoxMinValues = new GroupBox();
            this.labelMinValues = new Label();
            this.groupBoxMaxValues = new GroupBox();
            this.labelMaxValues = new Label();
            this.textBoxCountPointsInStorage = new TextBox();
            this.textBoxAllCountPoints = new TextBox();
            this.labelColorGraphic = new Label();
            this.numericUpDownWidthGraphic = new NumericUpDown();
            this.textBoxNameGraphic = new TextBox();
            this.comboBoxGraphics = new ComboBox();
            this.labelWidthLineGraphic = new Label();
            this.labelNameGraphic = new Label();
            this.labelGraphic = new Label();
            this.groupBoxMaxCount = new GroupBox();
            this.labelMaxCountPoints = new Label();
            this.textBoxMaxCountPoints = new TextBox();
            this.groupBoxScale = new GroupBox();
            this.numericUpDownScaleZ = new NumericUpDown();
            this.numericUpDownScaleY = new NumericUpDown();
            this.numericUpDownScaleX = new NumericUpDown();
            this.labelScaleZ = new Label();
            this.labelScaleY = new Label();
            this.labelScaleX = new Label();
            this.groupBoxScopeGraph = new GroupBox();
            this.textBoxCountPoints = new TextBox();
            this.radioButtonManualScope = new RadioButton();
            this.radioButtonCountPoints = new RadioButton();
            this.radioButtonFullGraphic = new RadioButton();
            this.labelPlaneY = new Label();
            this.labelPlaneX = new Label();
            this.comboBoxScrAxisY = new ComboBox();
            this.comboBoxScrAxisX = new ComboBox();
            this.groupBoxPlotterType = new GroupBox();
            this.radioButtonTrajectory3D = new RadioButton();
            this.radioButtonTrajectory2D = new RadioButton();
            this.radioButtonTimeGraphic = new RadioButton();
            this.labelState = new Label();
            this.mainTabControl = new TabControl();
            this.tabPageMainProperties = new TabPage();
            this.groupBoxUpdateInfo = new GroupBox();
            this.checkBoxUpdateInfo = new CheckBox();
            this.groupBoxOffset = new GroupBox();
            this.numericUpDownOffsetTop = new NumericUpDown();
            this.numericUpDownOffsetLeft = new NumericUpDown();
            this.labelOffsetY = new Label();
            this.labelOffsetX = new Label();
            this.groupBoxPlane = new GroupBox();
            this.tabPageVisualizationProperties = new TabPage();
            this.groupBoxShowCoordinates = new GroupBox();
            this.checkBoxShowValuesNearMouse = new CheckBox();
            this.groupBoxSettingsAxis = new GroupBox();
            this.comboBoxAxis = new ComboBox();
            this.labelAxis = new Label();
            this.checkBoxShowAxis = new CheckBox();
            this.numericUpDownWidthLineAxis = new NumericUpDown();
            this.labelColorAxis = new Label();
            this.labelColorLineAxis = new Label();
            this.labelWidthLineAxis = new Label();
            this.textBoxDimension = new TextBox();
            this.textBoxNameAxis = new TextBox();
            this.labelDimension = new Label();
            this.labelNameAxis = new Label();
            this.groupBoxGripProperties = new GroupBox();
            this.checkBoxStaticGrid = new CheckBox();
            this.checkBoxShowValue = new CheckBox();
            this.checkBoxShowGrid = new CheckBox();
            this.labelColorGrid = new Label();
            this.labelIntervalGrid = new Label();
            this.labelWidthLineGrid = new Label();
            this.labelTitleColorGrid = new Label();
            this.numericUpDownIntervalGrid = new NumericUpDown();
            this.numericUpDownWidthLineGrid = new NumericUpDown();
            this.groupBoxVisualComponents = new GroupBox();
            this.labelBackColor = new Label();
            this.labelTitleBackColor = new Label();
            this.tabPageGraphicsProperties = new TabPage();
            this.groupBoxSettingsGraphic = new GroupBox();
            this.checkBoxActiveGraphic = new CheckBox();
            this.groupBoxContour = new GroupBox();
            this.radioButtonPoints = new RadioButton();
            this.radioButtonContour = new RadioButton();
            this.groupBoxGraphicType = new GroupBox();
            this.radioButtonColumn = new RadioButton();
            this.radioButtonLine = new RadioButton();
            this.groupBoxInfoGraphic = new GroupBox();
            this.colorDialog = new ColorDialog();
            this.groupBoxMinValues.SuspendLayout();
            this.groupBoxMaxValues.SuspendLayout();
            ((ISupportInitialize)this.numericUpDownWidthGraphic).BeginInit();
            this.groupBoxMaxCount.SuspendLayout();
            this.groupBoxScale.SuspendLayout();
            ((ISupportInitialize)this.numericUpDownScaleZ).BeginInit();
            ((ISupportInitialize)this.numericUpDownScaleY).BeginInit();
            ((ISupportInitialize)this.numericUpDownScaleX).BeginInit();
            this.groupBoxScopeGraph.SuspendLayout();
            this.groupBoxPlotterType.SuspendLayout();
            this.mainTabControl.SuspendLayout();
            this.tabPageMainProperties.SuspendLayout();
            this.groupBoxUpdateInfo.SuspendLayout();
            this.groupBoxOffset.SuspendLayout();
            ((ISupportInitialize)this.numericUpDownOffsetTop).BeginInit();
            ((ISupportInitialize)this.numericUpDownOffsetLeft).BeginInit();
            this.groupBoxPlane.SuspendLayout();
            this.tabPageVisualizationProperties.SuspendLayout();
            this.groupBoxShowCoordinates.SuspendLayout();
            this.groupBoxSettingsAxis.SuspendLayout();
            ((ISupportInitialize)this.numericUpDownWidthLineAxis).BeginInit();
            this.groupBoxGripProperties.SuspendLayout();
            ((ISupportInitialize)this.numericUpDownIntervalGrid).BeginInit();
            ((ISupportInitialize)this.numericUpDownWidthLineGrid).BeginInit();
            this.groupBoxVisualComponents.SuspendLayout();
            this.tabPageGraphicsProperties.SuspendLayout();
            this.groupBoxSettingsGraphic.SuspendLayout();
            this.groupBoxContour.SuspendLayout();
            this.groupBoxGraphicType.SuspendLayout();
            this.groupBoxInfoGraphic.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelCountPointsInStorage
            // 
            this.labelCountPointsInStorage.Location = new Point(6, 61);
            this.labelCountPointsInStorage.Name = "labelCountPointsInStorage";
            this.labelCountPointsInStorage.Size = new Size(208, 31);
            this.labelCountPointsInStorage.TabIndex = 1;
            this.labelCountPointsInStorage.Text = "Количество имеющихся в хранилище точек:";
            this.labelCountPointsInStorage.TextAlign = ContentAlignment.MiddleRight;
            // 
            // checkBoxAllGraphics
            // 
            this.checkBoxAllGraphics.AutoSize = true;
            this.checkBoxAllGraphics.Checked = true;
            this.checkBoxAllGraphics.CheckState = CheckState.Checked;
            this.checkBoxAllGraphics.Location = new Point(8, 19);
            this.checkBoxAllGraphics.Name = "checkBoxAllGraphics";
            this.checkBoxAllGraphics.Size = new Size(256, 17);
            this.checkBoxAllGraphics.TabIndex = 9;
            this.checkBoxAllGraphics.Text = "Показывать информацию по всем графикам";
            this.checkBoxAllGraphics.UseVisualStyleBackColor = true;
            // 
            // labelAllCountPoints
            // 
            this.labelAllCountPoints.Location = new Point(6, 36);
            this.labelAllCountPoints.Name = "labelAllCountPoints";
            this.labelAllCountPoints.Size = new Size(208, 26);
            this.labelAllCountPoints.TabIndex = 1;
            this.labelAllCountPoints.Text = "Общее количество добавленных точек:";
            this.labelAllCountPoints.TextAlign = ContentAlignment.MiddleRight;
            // 
            // groupBoxMinValues
            // 
            this.groupBoxMinValues.Controls.Add(this.labelMinValues);
            this.groupBoxMinValues.Location = new Point(147, 91);
            this.groupBoxMinValues.Name = "groupBoxMinValues";
            this.groupBoxMinValues.Size = new Size(137, 83);
            this.groupBoxMinValues.TabIndex = 8;
            this.groupBoxMinValues.TabStop = false;
            this.groupBoxMinValues.Text = "Минимальные";
            // 
            // labelMinValues
            // 
            this.labelMinValues.Location = new Point(6, 15);
            this.labelMinValues.Name = "labelMinValues";
            this.labelMinValues.Size = new Size(125, 64);
            this.labelMinValues.TabIndex = 0;
            this.labelMinValues.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // groupBoxMaxValues
            // 
            this.groupBoxMaxValues.Controls.Add(this.labelMaxValues);
            this.groupBoxMaxValues.Location = new Point(6, 91);
            this.groupBoxMaxValues.Name = "groupBoxMaxValues";
            this.groupBoxMaxValues.Size = new Size(130, 83);
            this.groupBoxMaxValues.TabIndex = 8;
            this.groupBoxMaxValues.TabStop = false;
            this.groupBoxMaxValues.Text = "Максимальные";
            // 
            // labelMaxValues
            // 
            this.labelMaxValues.Location = new Point(6, 15);
            this.labelMaxValues.Name = "labelMaxValues";
            this.labelMaxValues.Size = new Size(118, 64);
            this.labelMaxValues.TabIndex = 0;
            this.labelMaxValues.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // textBoxCountPointsInStorage
            // 
            this.textBoxCountPointsInStorage.Enabled = false;
            this.textBoxCountPointsInStorage.Location = new Point(220, 68);
            this.textBoxCountPointsInStorage.Name = "textBoxCountPointsInStorage";
            this.textBoxCountPointsInStorage.Size = new Size(59, 20);
            this.textBoxCountPointsInStorage.TabIndex = 0;
            // 
            // textBoxAllCountPoints
            // 
            this.textBoxAllCountPoints.Enabled = false;
            this.textBoxAllCountPoints.Location = new Point(220, 42);
            this.textBoxAllCountPoints.Name = "textBoxAllCountPoints";
            this.textBoxAllCountPoints.Size = new Size(60, 20);
            this.textBoxAllCountPoints.TabIndex = 0;
            // 
            // labelColorGraphic
            // 
            this.labelColorGraphic.BackColor = Color.White;
            this.labelColorGraphic.BorderStyle = BorderStyle.FixedSingle;
            this.labelColorGraphic.ForeColor = Color.White;
            this.labelColorGraphic.Location = new Point(165, 61);
            this.labelColorGraphic.Name = "labelColorGraphic";
            this.labelColorGraphic.Size = new Size(44, 20);
            this.labelColorGraphic.TabIndex = 6;
            this.labelColorGraphic.Text = "Цвет";
            this.labelColorGraphic.TextAlign = ContentAlignment.MiddleCenter;
            this.labelColorGraphic.Click += new EventHandler(this.labelColorGraphicClick);
            // 
            // numericUpDownWidthGraphic
            // 
            this.numericUpDownWidthGraphic.Location = new Point(115, 61);
            this.numericUpDownWidthGraphic.Maximum = new Decimal(new Int32[] { 30, 0, 0, 0 });
            this.numericUpDownWidthGraphic.Minimum = new Decimal(new Int32[] { 1, 0, 0, 0 });
            this.numericUpDownWidthGraphic.Name = "numericUpDownWidthGraphic";
            this.numericUpDownWidthGraphic.Size = new Size(46, 20);
            this.numericUpDownWidthGraphic.TabIndex = 5;
            this.numericUpDownWidthGraphic.Value = new Decimal(new Int32[] { 1, 0, 0, 0 });
            this.numericUpDownWidthGraphic.ValueChanged += new EventHandler(this.numericUpDownWidthGraphicValueChanged);
            // 
            // textBoxNameGraphic
            // 
            this.textBoxNameGraphic.Enabled = false;
            this.textBoxNameGraphic.Location = new Point(49, 37);
            this.textBoxNameGraphic.Name = "textBoxNameGraphic";
            this.textBoxNameGraphic.Size = new Size(160, 20);
            this.textBoxNameGraphic.TabIndex = 2;
            // 
            // comboBoxGraphics
            // 
            this.comboBoxGraphics.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxGraphics.FormattingEnabled = true;
            this.comboBoxGraphics.Location = new Point(67, 6);
            this.comboBoxGraphics.Name = "comboBoxGraphics";
            this.comboBoxGraphics.Size = new Size(161, 21);
            this.comboBoxGraphics.TabIndex = 0;
            this.comboBoxGraphics.SelectedIndexChanged += new EventHandler(this.comboBoxGraphics_SelectedIndexChanged);
            // 
            // labelWidthLineGraphic
            // 
            this.labelWidthLineGraphic.Location = new Point(6, 60);
            this.labelWidthLineGraphic.Name = "labelWidthLineGraphic";
            this.labelWidthLineGraphic.Size = new Size(106, 20);
            this.labelWidthLineGraphic.TabIndex = 0;
            this.labelWidthLineGraphic.Text = "Толщина линии:";
            this.labelWidthLineGraphic.TextAlign = ContentAlignment.MiddleRight;
            // 
            // labelNameGraphic
            // 
            this.labelNameGraphic.Location = new Point(11, 34);
            this.labelNameGraphic.Name = "labelNameGraphic";
            this.labelNameGraphic.Size = new Size(32, 20);
            this.labelNameGraphic.TabIndex = 0;
            this.labelNameGraphic.Text = "Имя:";
            this.labelNameGraphic.TextAlign = ContentAlignment.MiddleRight;
            // 
            // labelGraphic
            // 
            this.labelGraphic.Location = new Point(3, 5);
            this.labelGraphic.Name = "labelGraphic";
            this.labelGraphic.Size = new Size(58, 20);
            this.labelGraphic.TabIndex = 0;
            this.labelGraphic.Text = "График:";
            this.labelGraphic.TextAlign = ContentAlignment.MiddleRight;
            // 
            // groupBoxMaxCount
            // 
            this.groupBoxMaxCount.Controls.Add(this.labelMaxCountPoints);
            this.groupBoxMaxCount.Controls.Add(this.textBoxMaxCountPoints);
            this.groupBoxMaxCount.Location = new Point(264, 3);
            this.groupBoxMaxCount.Name = "groupBoxMaxCount";
            this.groupBoxMaxCount.Size = new Size(278, 70);
            this.groupBoxMaxCount.TabIndex = 14;
            this.groupBoxMaxCount.TabStop = false;
            this.groupBoxMaxCount.Text = "Размер хранилища";
            // 
            // labelMaxCountPoints
            // 
            this.labelMaxCountPoints.Location = new Point(3, 20);
            this.labelMaxCountPoints.Name = "labelMaxCountPoints";
            this.labelMaxCountPoints.Size = new Size(168, 40);
            this.labelMaxCountPoints.TabIndex = 1;
            this.labelMaxCountPoints.Text = "Максимально допустимое количество точек в хранилище для одного графика:";
            this.labelMaxCountPoints.TextAlign = ContentAlignment.MiddleRight;
            // 
            // textBoxMaxCountPoints
            // 
            this.textBoxMaxCountPoints.Enabled = false;
            this.textBoxMaxCountPoints.Location = new Point(174, 32);
            this.textBoxMaxCountPoints.Name = "textBoxMaxCountPoints";
            this.textBoxMaxCountPoints.Size = new Size(91, 20);
            this.textBoxMaxCountPoints.TabIndex = 0;
            // 
            // groupBoxScale
            // 
            this.groupBoxScale.Controls.Add(this.numericUpDownScaleZ);
            this.groupBoxScale.Controls.Add(this.numericUpDownScaleY);
            this.groupBoxScale.Controls.Add(this.numericUpDownScaleX);
            this.groupBoxScale.Controls.Add(this.labelScaleZ);
            this.groupBoxScale.Controls.Add(this.labelScaleY);
            this.groupBoxScale.Controls.Add(this.labelScaleX);
            this.groupBoxScale.Location = new Point(264, 76);
            this.groupBoxScale.Name = "groupBoxScale";
            this.groupBoxScale.Size = new Size(141, 83);
            this.groupBoxScale.TabIndex = 12;
            this.groupBoxScale.TabStop = false;
            this.groupBoxScale.Text = "Масштаб";
            // 
            // numericUpDownScaleZ
            // 
            this.numericUpDownScaleZ.DecimalPlaces = 5;
            this.numericUpDownScaleZ.Location = new Point(46, 58);
            this.numericUpDownScaleZ.Maximum = new Decimal(new Int32[] { 100000, 0, 0, 0 });
            this.numericUpDownScaleZ.Minimum = new Decimal(new Int32[] { 100000, 0, 0, Int32.MinValue });
            this.numericUpDownScaleZ.Name = "numericUpDownScaleZ";
            this.numericUpDownScaleZ.Size = new Size(89, 20);
            this.numericUpDownScaleZ.TabIndex = 11;
            this.numericUpDownScaleZ.TextAlign = HorizontalAlignment.Center;
            this.numericUpDownScaleZ.ValueChanged += new EventHandler(this.numericUpDownScaleZValueChanged);
            // 
            // numericUpDownScaleY
            // 
            this.numericUpDownScaleY.DecimalPlaces = 5;
            this.numericUpDownScaleY.Location = new Point(46, 38);
            this.numericUpDownScaleY.Maximum = new Decimal(new Int32[] { 100000, 0, 0, 0 });
            this.numericUpDownScaleY.Minimum = new Decimal(new Int32[] { 100000, 0, 0, Int32.MinValue });
            this.numericUpDownScaleY.Name = "numericUpDownScaleY";
            this.numericUpDownScaleY.Size = new Size(89, 20);
            this.numericUpDownScaleY.TabIndex = 11;
            this.numericUpDownScaleY.TextAlign = HorizontalAlignment.Center;
            this.numericUpDownScaleY.ValueChanged += new EventHandler(this.numericUpDownScaleYValueChanged);
            // 
            // numericUpDownScaleX
            // 
            this.numericUpDownScaleX.DecimalPlaces = 5;
            this.numericUpDownScaleX.Location = new Point(46, 17);
            this.numericUpDownScaleX.Maximum = new Decimal(new Int32[] { 100000, 0, 0, 0 });
            this.numericUpDownScaleX.Minimum = new Decimal(new Int32[] { 100000, 0, 0, Int32.MinValue });
            this.numericUpDownScaleX.Name = "numericUpDownScaleX";
            this.numericUpDownScaleX.Size = new Size(89, 20);
            this.numericUpDownScaleX.TabIndex = 11;
            this.numericUpDownScaleX.TextAlign = HorizontalAlignment.Center;
            this.numericUpDownScaleX.ValueChanged += new EventHandler(this.numericUpDownScaleXValueChanged);
            // 
            // labelScaleZ
            // 
            this.labelScaleZ.Location = new Point(6, 56);
            this.labelScaleZ.Name = "labelScaleZ";
            this.labelScaleZ.Size = new Size(28, 20);
            this.labelScaleZ.TabIndex = 0;
            this.labelScaleZ.Text = "Z";
            this.labelScaleZ.TextAlign = ContentAlignment.MiddleRight;
            // 
            // labelScaleY
            // 
            this.labelScaleY.Location = new Point(6, 36);
            this.labelScaleY.Name = "labelScaleY";
            this.labelScaleY.Size = new Size(28, 20);
            this.labelScaleY.TabIndex = 0;
            this.labelScaleY.Text = "Y";
            this.labelScaleY.TextAlign = ContentAlignment.MiddleRight;
            // 
            // labelScaleX
            // 
            this.labelScaleX.Location = new Point(6, 18);
            this.labelScaleX.Name = "labelScaleX";
            this.labelScaleX.Size = new Size(28, 19);
            this.labelScaleX.TabIndex = 0;
            this.labelScaleX.Text = "X";
            this.labelScaleX.TextAlign = ContentAlignment.MiddleRight;
            // 
            // groupBoxScopeGraph
            // 
            this.groupBoxScopeGraph.Controls.Add(this.textBoxCountPoints);
            this.groupBoxScopeGraph.Controls.Add(this.radioButtonManualScope);
            this.groupBoxScopeGraph.Controls.Add(this.radioButtonCountPoints);
            this.groupBoxScopeGraph.Controls.Add(this.radioButtonFullGraphic);
            this.groupBoxScopeGraph.Location = new Point(6, 113);
            this.groupBoxScopeGraph.Name = "groupBoxScopeGraph";
            this.groupBoxScopeGraph.Size = new Size(252, 83);
            this.groupBoxScopeGraph.TabIndex = 4;
            this.groupBoxScopeGraph.TabStop = false;
            this.groupBoxScopeGraph.Text = "Область видимости графика";
            // 
            // textBoxCountPoints
            // 
            this.textBoxCountPoints.Location = new Point(89, 38);
            this.textBoxCountPoints.Name = "textBoxCountPoints";
            this.textBoxCountPoints.Size = new Size(53, 20);
            this.textBoxCountPoints.TabIndex = 2;
            this.textBoxCountPoints.Text = "0";
            // 
            // radioButtonManualScope
            // 
            this.radioButtonManualScope.AutoSize = true;
            this.radioButtonManualScope.Location = new Point(7, 60);
            this.radioButtonManualScope.Name = "radioButtonManualScope";
            this.radioButtonManualScope.Size = new Size(232, 17);
            this.radioButtonManualScope.TabIndex = 1;
            this.radioButtonManualScope.TabStop = true;
            this.radioButtonManualScope.Tag = "ManualChange";
            this.radioButtonManualScope.Text = "Ручное управление областью видимости";
            this.radioButtonManualScope.UseVisualStyleBackColor = true;
            // 
            // radioButtonCountPoints
            // 
            this.radioButtonCountPoints.AutoSize = true;
            this.radioButtonCountPoints.Location = new Point(7, 40);
            this.radioButtonCountPoints.Name = "radioButtonCountPoints";
            this.radioButtonCountPoints.Size = new Size(175, 17);
            this.radioButtonCountPoints.TabIndex = 1;
            this.radioButtonCountPoints.TabStop = true;
            this.radioButtonCountPoints.Tag = "FixCountPoints";
            this.radioButtonCountPoints.Text = "Последние                      точек";
            this.radioButtonCountPoints.UseVisualStyleBackColor = true;
            // 
            // radioButtonFullGraphic
            // 
            this.radioButtonFullGraphic.AutoSize = true;
            this.radioButtonFullGraphic.Location = new Point(7, 20);
            this.radioButtonFullGraphic.Name = "radioButtonFullGraphic";
            this.radioButtonFullGraphic.Size = new Size(218, 17);
            this.radioButtonFullGraphic.TabIndex = 0;
            this.radioButtonFullGraphic.TabStop = true;
            this.radioButtonFullGraphic.Tag = "FullGraph";
            this.radioButtonFullGraphic.Text = "Показать весь график (автомасштаб)";
            this.radioButtonFullGraphic.UseVisualStyleBackColor = true;
            // 
            // labelPlaneY
            // 
            this.labelPlaneY.Location = new Point(12, 50);
            this.labelPlaneY.Name = "labelPlaneY";
            this.labelPlaneY.Size = new Size(41, 23);
            this.labelPlaneY.TabIndex = 3;
            this.labelPlaneY.Text = "Ось Y:";
            this.labelPlaneY.TextAlign = ContentAlignment.MiddleRight;
            // 
            // labelPlaneX
            // 
            this.labelPlaneX.Location = new Point(9, 23);
            this.labelPlaneX.Name = "labelPlaneX";
            this.labelPlaneX.Size = new Size(44, 23);
            this.labelPlaneX.TabIndex = 3;
            this.labelPlaneX.Text = "Ось X:";
            this.labelPlaneX.TextAlign = ContentAlignment.MiddleRight;
            // 
            // comboBoxScrAxisY
            // 
            this.comboBoxScrAxisY.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxScrAxisY.FormattingEnabled = true;
            this.comboBoxScrAxisY.Location = new Point(59, 52);
            this.comboBoxScrAxisY.Name = "comboBoxScrAxisY";
            this.comboBoxScrAxisY.Size = new Size(42, 21);
            this.comboBoxScrAxisY.TabIndex = 2;
            this.comboBoxScrAxisY.SelectedIndexChanged += new EventHandler(this.comboBoxScrAxisYSelectedIndexChanged);
            // 
            // comboBoxScrAxisX
            // 
            this.comboBoxScrAxisX.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxScrAxisX.FormattingEnabled = true;
            this.comboBoxScrAxisX.Location = new Point(59, 25);
            this.comboBoxScrAxisX.Name = "comboBoxScrAxisX";
            this.comboBoxScrAxisX.Size = new Size(42, 21);
            this.comboBoxScrAxisX.TabIndex = 2;
            this.comboBoxScrAxisX.SelectedIndexChanged += new EventHandler(this.comboBoxScrAxisXSelectedIndexChanged);
            // 
            // groupBoxPlotterType
            // 
            this.groupBoxPlotterType.Controls.Add(this.radioButtonTrajectory3D);
            this.groupBoxPlotterType.Controls.Add(this.radioButtonTrajectory2D);
            this.groupBoxPlotterType.Controls.Add(this.radioButtonTimeGraphic);
            this.groupBoxPlotterType.Location = new Point(6, 24);
            this.groupBoxPlotterType.Name = "groupBoxPlotterType";
            this.groupBoxPlotterType.Size = new Size(132, 83);
            this.groupBoxPlotterType.TabIndex = 1;
            this.groupBoxPlotterType.TabStop = false;
            this.groupBoxPlotterType.Text = "Тип представления";
            // 
            // radioButtonTrajectory3D
            // 
            this.radioButtonTrajectory3D.AutoSize = true;
            this.radioButtonTrajectory3D.Location = new Point(7, 60);
            this.radioButtonTrajectory3D.Name = "radioButtonTrajectory3D";
            this.radioButtonTrajectory3D.Size = new Size(102, 17);
            this.radioButtonTrajectory3D.TabIndex = 1;
            this.radioButtonTrajectory3D.TabStop = true;
            this.radioButtonTrajectory3D.Tag = "Motion3D";
            this.radioButtonTrajectory3D.Text = "Траектория 3D";
            this.radioButtonTrajectory3D.UseVisualStyleBackColor = true;
            // 
            // radioButtonTrajectory2D
            // 
            this.radioButtonTrajectory2D.AutoSize = true;
            this.radioButtonTrajectory2D.Location = new Point(7, 40);
            this.radioButtonTrajectory2D.Name = "radioButtonTrajectory2D";
            this.radioButtonTrajectory2D.Size = new Size(102, 17);
            this.radioButtonTrajectory2D.TabIndex = 1;
            this.radioButtonTrajectory2D.TabStop = true;
            this.radioButtonTrajectory2D.Tag = "Motion2D";
            this.radioButtonTrajectory2D.Text = "Траектория 2D";
            this.radioButtonTrajectory2D.UseVisualStyleBackColor = true;
            // 
            // radioButtonTimeGraphic
            // 
            this.radioButtonTimeGraphic.AutoSize = true;
            this.radioButtonTimeGraphic.Location = new Point(7, 20);
            this.radioButtonTimeGraphic.Name = "radioButtonTimeGraphic";
            this.radioButtonTimeGraphic.Size = new Size(122, 17);
            this.radioButtonTimeGraphic.TabIndex = 0;
            this.radioButtonTimeGraphic.TabStop = true;
            this.radioButtonTimeGraphic.Tag = "TimeDiagram";
            this.radioButtonTimeGraphic.Text = "Временной график";
            this.radioButtonTimeGraphic.UseVisualStyleBackColor = true;
            // 
            // labelState
            // 
            this.labelState.BorderStyle = BorderStyle.FixedSingle;
            this.labelState.ForeColor = Color.White;
            this.labelState.Location = new Point(6, 3);
            this.labelState.Name = "labelState";
            this.labelState.Size = new Size(252, 18);
            this.labelState.TabIndex = 0;
            this.labelState.Text = "Состояние плоттера:";
            this.labelState.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // mainTabControl
            // 
            this.mainTabControl.Controls.Add(this.tabPageMainProperties);
            this.mainTabControl.Controls.Add(this.tabPageVisualizationProperties);
            this.mainTabControl.Controls.Add(this.tabPageGraphicsProperties);
            this.mainTabControl.Dock = DockStyle.Fill;
            this.mainTabControl.Location = new Point(0, 0);
            this.mainTabControl.Name = "mainTabControl";
            this.mainTabControl.SelectedIndex = 0;
            this.mainTabControl.Size = new Size(553, 226);
            this.mainTabControl.TabIndex = 3;
            // 
            // tabPageMainProperties
            // 
            this.tabPageMainProperties.Controls.Add(this.groupBoxUpdateInfo);
            this.tabPageMainProperties.Controls.Add(this.groupBoxMaxCount);
            this.tabPageMainProperties.Controls.Add(this.groupBoxOffset);
            this.tabPageMainProperties.Controls.Add(this.groupBoxPlane);
            this.tabPageMainProperties.Controls.Add(this.labelState);
            this.tabPageMainProperties.Controls.Add(this.groupBoxScale);
            this.tabPageMainProperties.Controls.Add(this.groupBoxScopeGraph);
            this.tabPageMainProperties.Controls.Add(this.groupBoxPlotterType);
            this.tabPageMainProperties.Location = new Point(4, 22);
            this.tabPageMainProperties.Name = "tabPageMainProperties";
            this.tabPageMainProperties.Padding = new Padding(3);
            this.tabPageMainProperties.Size = new Size(545, 200);
            this.tabPageMainProperties.TabIndex = 0;
            this.tabPageMainProperties.Text = "Основные настройки плоттера";
            this.tabPageMainProperties.UseVisualStyleBackColor = true;
            // 
            // groupBoxUpdateInfo
            // 
            this.groupBoxUpdateInfo.Controls.Add(this.checkBoxUpdateInfo);
            this.groupBoxUpdateInfo.Location = new Point(264, 160);
            this.groupBoxUpdateInfo.Name = "groupBoxUpdateInfo";
            this.groupBoxUpdateInfo.Size = new Size(278, 36);
            this.groupBoxUpdateInfo.TabIndex = 15;
            this.groupBoxUpdateInfo.TabStop = false;
            this.groupBoxUpdateInfo.Text = "Обновление информации";
            // 
            // checkBoxUpdateInfo
            // 
            this.checkBoxUpdateInfo.AutoSize = true;
            this.checkBoxUpdateInfo.Checked = true;
            this.checkBoxUpdateInfo.CheckState = CheckState.Checked;
            this.checkBoxUpdateInfo.Location = new Point(9, 15);
            this.checkBoxUpdateInfo.Name = "checkBoxUpdateInfo";
            this.checkBoxUpdateInfo.Size = new Size(259, 17);
            this.checkBoxUpdateInfo.TabIndex = 0;
            this.checkBoxUpdateInfo.Text = "Обновлять информацию в реальном времени";
            this.checkBoxUpdateInfo.UseVisualStyleBackColor = true;
            this.checkBoxUpdateInfo.CheckedChanged += new EventHandler(this.checkBoxUpdateInfoCheckedChanged);
            // 
            // groupBoxOffset
            // 
            this.groupBoxOffset.Controls.Add(this.numericUpDownOffsetTop);
            this.groupBoxOffset.Controls.Add(this.numericUpDownOffsetLeft);
            this.groupBoxOffset.Controls.Add(this.labelOffsetY);
            this.groupBoxOffset.Controls.Add(this.labelOffsetX);
            this.groupBoxOffset.Location = new Point(411, 76);
            this.groupBoxOffset.Name = "groupBoxOffset";
            this.groupBoxOffset.Size = new Size(131, 83);
            this.groupBoxOffset.TabIndex = 14;
            this.groupBoxOffset.TabStop = false;
            this.groupBoxOffset.Text = "Нулевая точка";
            // 
            // numericUpDownOffsetTop
            // 
            this.numericUpDownOffsetTop.DecimalPlaces = 2;
            this.numericUpDownOffsetTop.Location = new Point(61, 50);
            this.numericUpDownOffsetTop.Maximum = new Decimal(new Int32[] { 1215752192, 23, 0, 0 });
            this.numericUpDownOffsetTop.Minimum = new Decimal(new Int32[] { 1215752192, 23, 0, Int32.MinValue });
            this.numericUpDownOffsetTop.Name = "numericUpDownOffsetTop";
            this.numericUpDownOffsetTop.Size = new Size(57, 20);
            this.numericUpDownOffsetTop.TabIndex = 4;
            this.numericUpDownOffsetTop.TextAlign = HorizontalAlignment.Center;
            this.numericUpDownOffsetTop.ValueChanged += new EventHandler(this.numericUpDownOffsetTopValueChanged);
            // 
            // numericUpDownOffsetLeft
            // 
            this.numericUpDownOffsetLeft.DecimalPlaces = 2;
            this.numericUpDownOffsetLeft.Location = new Point(61, 23);
            this.numericUpDownOffsetLeft.Maximum = new Decimal(new Int32[] { 1215752192, 23, 0, 0 });
            this.numericUpDownOffsetLeft.Minimum = new Decimal(new Int32[] { 1215752192, 23, 0, Int32.MinValue });
            this.numericUpDownOffsetLeft.Name = "numericUpDownOffsetLeft";
            this.numericUpDownOffsetLeft.Size = new Size(57, 20);
            this.numericUpDownOffsetLeft.TabIndex = 4;
            this.numericUpDownOffsetLeft.TextAlign = HorizontalAlignment.Center;
            this.numericUpDownOffsetLeft.ValueChanged += new EventHandler(this.numericUpDownOffsetLeftValueChanged);
            // 
            // labelOffsetY
            // 
            this.labelOffsetY.Location = new Point(13, 47);
            this.labelOffsetY.Name = "labelOffsetY";
            this.labelOffsetY.Size = new Size(41, 23);
            this.labelOffsetY.TabIndex = 3;
            this.labelOffsetY.Text = "Ось Y:";
            this.labelOffsetY.TextAlign = ContentAlignment.MiddleRight;
            // 
            // labelOffsetX
            // 
            this.labelOffsetX.Location = new Point(10, 20);
            this.labelOffsetX.Name = "labelOffsetX";
            this.labelOffsetX.Size = new Size(44, 23);
            this.labelOffsetX.TabIndex = 3;
            this.labelOffsetX.Text = "Ось X:";
            this.labelOffsetX.TextAlign = ContentAlignment.MiddleRight;
            // 
            // groupBoxPlane
            // 
            this.groupBoxPlane.Controls.Add(this.comboBoxScrAxisX);
            this.groupBoxPlane.Controls.Add(this.labelPlaneX);
            this.groupBoxPlane.Controls.Add(this.labelPlaneY);
            this.groupBoxPlane.Controls.Add(this.comboBoxScrAxisY);
            this.groupBoxPlane.Location = new Point(144, 24);
            this.groupBoxPlane.Name = "groupBoxPlane";
            this.groupBoxPlane.Size = new Size(114, 83);
            this.groupBoxPlane.TabIndex = 13;
            this.groupBoxPlane.TabStop = false;
            this.groupBoxPlane.Text = "Проекция";
            // 
            // tabPageVisualizationProperties
            // 
            this.tabPageVisualizationProperties.Controls.Add(this.groupBoxShowCoordinates);
            this.tabPageVisualizationProperties.Controls.Add(this.groupBoxSettingsAxis);
            this.tabPageVisualizationProperties.Controls.Add(this.groupBoxGripProperties);
            this.tabPageVisualizationProperties.Controls.Add(this.groupBoxVisualComponents);
            this.tabPageVisualizationProperties.Location = new Point(4, 22);
            this.tabPageVisualizationProperties.Name = "tabPageVisualizationProperties";
            this.tabPageVisualizationProperties.Padding = new Padding(3);
            this.tabPageVisualizationProperties.Size = new Size(545, 200);
            this.tabPageVisualizationProperties.TabIndex = 1;
            this.tabPageVisualizationProperties.Text = "Визуальные настройки";
            this.tabPageVisualizationProperties.UseVisualStyleBackColor = true;
            // 
            // groupBoxShowCoordinates
            // 
            this.groupBoxShowCoordinates.Controls.Add(this.checkBoxShowValuesNearMouse);
            this.groupBoxShowCoordinates.Location = new Point(201, 138);
            this.groupBoxShowCoordinates.Name = "groupBoxShowCoordinates";
            this.groupBoxShowCoordinates.Size = new Size(265, 36);
            this.groupBoxShowCoordinates.TabIndex = 16;
            this.groupBoxShowCoordinates.TabStop = false;
            this.groupBoxShowCoordinates.Text = "Показывать координаты рядом с мышью";
            // 
            // checkBoxShowValuesNearMouse
            // 
            this.checkBoxShowValuesNearMouse.AutoSize = true;
            this.checkBoxShowValuesNearMouse.Location = new Point(9, 15);
            this.checkBoxShowValuesNearMouse.Name = "checkBoxShowValuesNearMouse";
            this.checkBoxShowValuesNearMouse.Size = new Size(224, 17);
            this.checkBoxShowValuesNearMouse.TabIndex = 0;
            this.checkBoxShowValuesNearMouse.Text = "Показать координаты рядом с мышью";
            this.checkBoxShowValuesNearMouse.UseVisualStyleBackColor = true;
            this.checkBoxShowValuesNearMouse.CheckedChanged += new EventHandler(this.checkBoxShowValuesNearMouseCheckedChanged);
            // 
            // groupBoxSettingsAxis
            // 
            this.groupBoxSettingsAxis.Controls.Add(this.comboBoxAxis);
            this.groupBoxSettingsAxis.Controls.Add(this.labelAxis);
            this.groupBoxSettingsAxis.Controls.Add(this.checkBoxShowAxis);
            this.groupBoxSettingsAxis.Controls.Add(this.numericUpDownWidthLineAxis);
            this.groupBoxSettingsAxis.Controls.Add(this.labelColorAxis);
            this.groupBoxSettingsAxis.Controls.Add(this.labelColorLineAxis);
            this.groupBoxSettingsAxis.Controls.Add(this.labelWidthLineAxis);
            this.groupBoxSettingsAxis.Controls.Add(this.textBoxDimension);
            this.groupBoxSettingsAxis.Controls.Add(this.textBoxNameAxis);
            this.groupBoxSettingsAxis.Controls.Add(this.labelDimension);
            this.groupBoxSettingsAxis.Controls.Add(this.labelNameAxis);
            this.groupBoxSettingsAxis.Location = new Point(201, 3);
            this.groupBoxSettingsAxis.Name = "groupBoxSettingsAxis";
            this.groupBoxSettingsAxis.Size = new Size(265, 133);
            this.groupBoxSettingsAxis.TabIndex = 2;
            this.groupBoxSettingsAxis.TabStop = false;
            this.groupBoxSettingsAxis.Text = "Настройки экранных осей";
            // 
            // comboBoxAxis
            // 
            this.comboBoxAxis.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxAxis.FormattingEnabled = true;
            this.comboBoxAxis.Location = new Point(56, 19);
            this.comboBoxAxis.Name = "comboBoxAxis";
            this.comboBoxAxis.Size = new Size(110, 21);
            this.comboBoxAxis.TabIndex = 0;
            this.comboBoxAxis.SelectedIndexChanged += new EventHandler(this.comboBoxAxisSelectedIndexChanged);
            // 
            // labelAxis
            // 
            this.labelAxis.Location = new Point(12, 19);
            this.labelAxis.Name = "labelAxis";
            this.labelAxis.Size = new Size(38, 19);
            this.labelAxis.TabIndex = 1;
            this.labelAxis.Text = "Ось:";
            this.labelAxis.TextAlign = ContentAlignment.MiddleRight;
            // 
            // checkBoxShowAxis
            // 
            this.checkBoxShowAxis.AutoSize = true;
            this.checkBoxShowAxis.Location = new Point(172, 21);
            this.checkBoxShowAxis.Name = "checkBoxShowAxis";
            this.checkBoxShowAxis.Size = new Size(85, 17);
            this.checkBoxShowAxis.TabIndex = 8;
            this.checkBoxShowAxis.Text = "Активность";
            this.checkBoxShowAxis.UseVisualStyleBackColor = true;
            this.checkBoxShowAxis.CheckedChanged += new EventHandler(this.checkBoxShowAxisCheckedChanged);
            // 
            // numericUpDownWidthLineAxis
            // 
            this.numericUpDownWidthLineAxis.Location = new Point(136, 109);
            this.numericUpDownWidthLineAxis.Maximum = new Decimal(new Int32[] { 20, 0, 0, 0 });
            this.numericUpDownWidthLineAxis.Minimum = new Decimal(new Int32[] { 1, 0, 0, 0 });
            this.numericUpDownWidthLineAxis.Name = "numericUpDownWidthLineAxis";
            this.numericUpDownWidthLineAxis.Size = new Size(119, 20);
            this.numericUpDownWidthLineAxis.TabIndex = 5;
            this.numericUpDownWidthLineAxis.Value = new Decimal(new Int32[] { 1, 0, 0, 0 });
            this.numericUpDownWidthLineAxis.ValueChanged += new EventHandler(this.numericUpDownWidthLineAxisValueChanged);
            // 
            // labelColorAxis
            // 
            this.labelColorAxis.BackColor = Color.White;
            this.labelColorAxis.BorderStyle = BorderStyle.FixedSingle;
            this.labelColorAxis.ForeColor = Color.White;
            this.labelColorAxis.Location = new Point(136, 86);
            this.labelColorAxis.Name = "labelColorAxis";
            this.labelColorAxis.Size = new Size(119, 20);
            this.labelColorAxis.TabIndex = 7;
            this.labelColorAxis.TextAlign = ContentAlignment.MiddleCenter;
            this.labelColorAxis.Click += new EventHandler(this.labelColorAxis_Click);
            // 
            // labelColorLineAxis
            // 
            this.labelColorLineAxis.Location = new Point(35, 87);
            this.labelColorLineAxis.Name = "labelColorLineAxis";
            this.labelColorLineAxis.Size = new Size(95, 19);
            this.labelColorLineAxis.TabIndex = 1;
            this.labelColorLineAxis.Text = "Цвет линий:";
            this.labelColorLineAxis.TextAlign = ContentAlignment.MiddleRight;
            // 
            // labelWidthLineAxis
            // 
            this.labelWidthLineAxis.Location = new Point(35, 108);
            this.labelWidthLineAxis.Name = "labelWidthLineAxis";
            this.labelWidthLineAxis.Size = new Size(95, 19);
            this.labelWidthLineAxis.TabIndex = 1;
            this.labelWidthLineAxis.Text = "Толщина линий:";
            this.labelWidthLineAxis.TextAlign = ContentAlignment.MiddleRight;
            // 
            // textBoxDimension
            // 
            this.textBoxDimension.Location = new Point(136, 65);
            this.textBoxDimension.Name = "textBoxDimension";
            this.textBoxDimension.Size = new Size(119, 20);
            this.textBoxDimension.TabIndex = 2;
            this.textBoxDimension.TextChanged += new EventHandler(this.textBoxDimensionTextChanged);
            // 
            // textBoxNameAxis
            // 
            this.textBoxNameAxis.Location = new Point(136, 44);
            this.textBoxNameAxis.Name = "textBoxNameAxis";
            this.textBoxNameAxis.Size = new Size(119, 20);
            this.textBoxNameAxis.TabIndex = 2;
            this.textBoxNameAxis.TextChanged += new EventHandler(this.textBoxNameAxisTextChanged);
            // 
            // labelDimension
            // 
            this.labelDimension.Location = new Point(2, 65);
            this.labelDimension.Name = "labelDimension";
            this.labelDimension.Size = new Size(128, 20);
            this.labelDimension.TabIndex = 0;
            this.labelDimension.Text = "Размерность значений:";
            this.labelDimension.TextAlign = ContentAlignment.MiddleRight;
            // 
            // labelNameAxis
            // 
            this.labelNameAxis.Location = new Point(18, 44);
            this.labelNameAxis.Name = "labelNameAxis";
            this.labelNameAxis.Size = new Size(112, 20);
            this.labelNameAxis.TabIndex = 0;
            this.labelNameAxis.Text = "Название оси:";
            this.labelNameAxis.TextAlign = ContentAlignment.MiddleRight;
            // 
            // groupBoxGripProperties
            // 
            this.groupBoxGripProperties.Controls.Add(this.checkBoxStaticGrid);
            this.groupBoxGripProperties.Controls.Add(this.checkBoxShowValue);
            this.groupBoxGripProperties.Controls.Add(this.checkBoxShowGrid);
            this.groupBoxGripProperties.Controls.Add(this.labelColorGrid);
            this.groupBoxGripProperties.Controls.Add(this.labelIntervalGrid);
            this.groupBoxGripProperties.Controls.Add(this.labelWidthLineGrid);
            this.groupBoxGripProperties.Controls.Add(this.labelTitleColorGrid);
            this.groupBoxGripProperties.Controls.Add(this.numericUpDownIntervalGrid);
            this.groupBoxGripProperties.Controls.Add(this.numericUpDownWidthLineGrid);
            this.groupBoxGripProperties.Location = new Point(6, 56);
            this.groupBoxGripProperties.Name = "groupBoxGripProperties";
            this.groupBoxGripProperties.Size = new Size(189, 140);
            this.groupBoxGripProperties.TabIndex = 1;
            this.groupBoxGripProperties.TabStop = false;
            this.groupBoxGripProperties.Text = "Настройки сетки";
            // 
            // checkBoxStaticGrid
            // 
            this.checkBoxStaticGrid.AutoSize = true;
            this.checkBoxStaticGrid.Location = new Point(11, 54);
            this.checkBoxStaticGrid.Name = "checkBoxStaticGrid";
            this.checkBoxStaticGrid.Size = new Size(110, 17);
            this.checkBoxStaticGrid.TabIndex = 8;
            this.checkBoxStaticGrid.Text = "Статичная сетка";
            this.checkBoxStaticGrid.UseVisualStyleBackColor = true;
            this.checkBoxStaticGrid.CheckedChanged += new EventHandler(this.checkBoxStaticGridCheckedChanged);
            // 
            // checkBoxShowValue
            // 
            this.checkBoxShowValue.AutoSize = true;
            this.checkBoxShowValue.Location = new Point(11, 35);
            this.checkBoxShowValue.Name = "checkBoxShowValue";
            this.checkBoxShowValue.Size = new Size(138, 17);
            this.checkBoxShowValue.TabIndex = 8;
            this.checkBoxShowValue.Text = "Отображать значения";
            this.checkBoxShowValue.UseVisualStyleBackColor = true;
            this.checkBoxShowValue.CheckedChanged += new EventHandler(this.checkBoxShowValueCheckedChanged);
            // 
            // checkBoxShowGrid
            // 
            this.checkBoxShowGrid.AutoSize = true;
            this.checkBoxShowGrid.Location = new Point(11, 17);
            this.checkBoxShowGrid.Name = "checkBoxShowGrid";
            this.checkBoxShowGrid.Size = new Size(119, 17);
            this.checkBoxShowGrid.TabIndex = 8;
            this.checkBoxShowGrid.Text = "Отображать сетку";
            this.checkBoxShowGrid.UseVisualStyleBackColor = true;
            this.checkBoxShowGrid.CheckedChanged += new EventHandler(this.checkBoxShowGridCheckedChanged);
            // 
            // labelColorGrid
            // 
            this.labelColorGrid.BackColor = Color.White;
            this.labelColorGrid.BorderStyle = BorderStyle.FixedSingle;
            this.labelColorGrid.ForeColor = Color.White;
            this.labelColorGrid.Location = new Point(103, 94);
            this.labelColorGrid.Name = "labelColorGrid";
            this.labelColorGrid.Size = new Size(71, 20);
            this.labelColorGrid.TabIndex = 7;
            this.labelColorGrid.TextAlign = ContentAlignment.MiddleCenter;
            this.labelColorGrid.Click += new EventHandler(this.labelColorGrid_Click);
            // 
            // labelIntervalGrid
            // 
            this.labelIntervalGrid.Location = new Point(2, 74);
            this.labelIntervalGrid.Name = "labelIntervalGrid";
            this.labelIntervalGrid.Size = new Size(95, 19);
            this.labelIntervalGrid.TabIndex = 1;
            this.labelIntervalGrid.Text = "Шаг сетки:";
            this.labelIntervalGrid.TextAlign = ContentAlignment.MiddleRight;
            // 
            // labelWidthLineGrid
            // 
            this.labelWidthLineGrid.Location = new Point(2, 117);
            this.labelWidthLineGrid.Name = "labelWidthLineGrid";
            this.labelWidthLineGrid.Size = new Size(95, 19);
            this.labelWidthLineGrid.TabIndex = 1;
            this.labelWidthLineGrid.Text = "Толщина линий:";
            this.labelWidthLineGrid.TextAlign = ContentAlignment.MiddleRight;
            // 
            // labelTitleColorGrid
            // 
            this.labelTitleColorGrid.Location = new Point(2, 95);
            this.labelTitleColorGrid.Name = "labelTitleColorGrid";
            this.labelTitleColorGrid.Size = new Size(95, 19);
            this.labelTitleColorGrid.TabIndex = 1;
            this.labelTitleColorGrid.Text = "Цвет линий:";
            this.labelTitleColorGrid.TextAlign = ContentAlignment.MiddleRight;
            // 
            // numericUpDownIntervalGrid
            // 
            this.numericUpDownIntervalGrid.Location = new Point(103, 73);
            this.numericUpDownIntervalGrid.Name = "numericUpDownIntervalGrid";
            this.numericUpDownIntervalGrid.Size = new Size(71, 20);
            this.numericUpDownIntervalGrid.TabIndex = 5;
            this.numericUpDownIntervalGrid.ValueChanged += new EventHandler(this.numericUpDownIntervalGridValueChanged);
            // 
            // numericUpDownWidthLineGrid
            // 
            this.numericUpDownWidthLineGrid.Location = new Point(103, 116);
            this.numericUpDownWidthLineGrid.Maximum = new Decimal(new Int32[] { 20, 0, 0, 0 });
            this.numericUpDownWidthLineGrid.Minimum = new Decimal(new Int32[] { 1, 0, 0, 0 });
            this.numericUpDownWidthLineGrid.Name = "numericUpDownWidthLineGrid";
            this.numericUpDownWidthLineGrid.Size = new Size(71, 20);
            this.numericUpDownWidthLineGrid.TabIndex = 5;
            this.numericUpDownWidthLineGrid.Value = new Decimal(new Int32[] { 1, 0, 0, 0 });
            this.numericUpDownWidthLineGrid.ValueChanged += new EventHandler(this.numericUpDownWidthLineGridValueChanged);
            // 
            // groupBoxVisualComponents
            // 
            this.groupBoxVisualComponents.Controls.Add(this.labelBackColor);
            this.groupBoxVisualComponents.Controls.Add(this.labelTitleBackColor);
            this.groupBoxVisualComponents.Location = new Point(6, 3);
            this.groupBoxVisualComponents.Name = "groupBoxVisualComponents";
            this.groupBoxVisualComponents.Size = new Size(189, 47);
            this.groupBoxVisualComponents.TabIndex = 0;
            this.groupBoxVisualComponents.TabStop = false;
            this.groupBoxVisualComponents.Text = "Основные компоненты";
            // 
            // labelBackColor
            // 
            this.labelBackColor.BackColor = Color.White;
            this.labelBackColor.BorderStyle = BorderStyle.FixedSingle;
            this.labelBackColor.ForeColor = Color.White;
            this.labelBackColor.Location = new Point(103, 18);
            this.labelBackColor.Name = "labelBackColor";
            this.labelBackColor.Size = new Size(71, 20);
            this.labelBackColor.TabIndex = 7;
            this.labelBackColor.TextAlign = ContentAlignment.MiddleCenter;
            this.labelBackColor.Click += new EventHandler(this.labelBackColor_Click);
            // 
            // labelTitleBackColor
            // 
            this.labelTitleBackColor.Location = new Point(2, 18);
            this.labelTitleBackColor.Name = "labelTitleBackColor";
            this.labelTitleBackColor.Size = new Size(95, 19);
            this.labelTitleBackColor.TabIndex = 1;
            this.labelTitleBackColor.Text = "Цвет фона:";
            this.labelTitleBackColor.TextAlign = ContentAlignment.MiddleRight;
            // 
            // tabPageGraphicsProperties
            // 
            this.tabPageGraphicsProperties.Controls.Add(this.groupBoxSettingsGraphic);
            this.tabPageGraphicsProperties.Controls.Add(this.groupBoxInfoGraphic);
            this.tabPageGraphicsProperties.Controls.Add(this.labelGraphic);
            this.tabPageGraphicsProperties.Controls.Add(this.comboBoxGraphics);
            this.tabPageGraphicsProperties.Location = new Point(4, 22);
            this.tabPageGraphicsProperties.Name = "tabPageGraphicsProperties";
            this.tabPageGraphicsProperties.Size = new Size(545, 200);
            this.tabPageGraphicsProperties.TabIndex = 2;
            this.tabPageGraphicsProperties.Text = "Настройки графиков";
            this.tabPageGraphicsProperties.UseVisualStyleBackColor = true;
            // 
            // groupBoxSettingsGraphic
            // 
            this.groupBoxSettingsGraphic.Controls.Add(this.labelWidthLineGraphic);
            this.groupBoxSettingsGraphic.Controls.Add(this.labelNameGraphic);
            this.groupBoxSettingsGraphic.Controls.Add(this.numericUpDownWidthGraphic);
            this.groupBoxSettingsGraphic.Controls.Add(this.textBoxNameGraphic);
            this.groupBoxSettingsGraphic.Controls.Add(this.checkBoxActiveGraphic);
            this.groupBoxSettingsGraphic.Controls.Add(this.labelColorGraphic);
            this.groupBoxSettingsGraphic.Controls.Add(this.groupBoxContour);
            this.groupBoxSettingsGraphic.Controls.Add(this.groupBoxGraphicType);
            this.groupBoxSettingsGraphic.Location = new Point(6, 33);
            this.groupBoxSettingsGraphic.Name = "groupBoxSettingsGraphic";
            this.groupBoxSettingsGraphic.Size = new Size(222, 153);
            this.groupBoxSettingsGraphic.TabIndex = 9;
            this.groupBoxSettingsGraphic.TabStop = false;
            this.groupBoxSettingsGraphic.Text = "Настройки";
            // 
            // checkBoxActiveGraphic
            // 
            this.checkBoxActiveGraphic.AutoSize = true;
            this.checkBoxActiveGraphic.Location = new Point(124, 17);
            this.checkBoxActiveGraphic.Name = "checkBoxActiveGraphic";
            this.checkBoxActiveGraphic.Size = new Size(85, 17);
            this.checkBoxActiveGraphic.TabIndex = 4;
            this.checkBoxActiveGraphic.Text = "Активность";
            this.checkBoxActiveGraphic.UseVisualStyleBackColor = true;
            this.checkBoxActiveGraphic.CheckedChanged += new EventHandler(this.checkBoxActiveGraphicCheckedChanged);
            // 
            // groupBoxContour
            // 
            this.groupBoxContour.Controls.Add(this.radioButtonPoints);
            this.groupBoxContour.Controls.Add(this.radioButtonContour);
            this.groupBoxContour.Location = new Point(112, 85);
            this.groupBoxContour.Name = "groupBoxContour";
            this.groupBoxContour.Size = new Size(97, 58);
            this.groupBoxContour.TabIndex = 3;
            this.groupBoxContour.TabStop = false;
            this.groupBoxContour.Text = "Контурность";
            // 
            // radioButtonPoints
            // 
            this.radioButtonPoints.AutoSize = true;
            this.radioButtonPoints.Location = new Point(7, 36);
            this.radioButtonPoints.Name = "radioButtonPoints";
            this.radioButtonPoints.Size = new Size(74, 17);
            this.radioButtonPoints.TabIndex = 1;
            this.radioButtonPoints.TabStop = true;
            this.radioButtonPoints.Tag = "Points";
            this.radioButtonPoints.Text = "Точечный";
            this.radioButtonPoints.UseVisualStyleBackColor = true;
            // 
            // radioButtonContour
            // 
            this.radioButtonContour.AutoSize = true;
            this.radioButtonContour.Location = new Point(7, 18);
            this.radioButtonContour.Name = "radioButtonContour";
            this.radioButtonContour.Size = new Size(80, 17);
            this.radioButtonContour.TabIndex = 0;
            this.radioButtonContour.TabStop = true;
            this.radioButtonContour.Tag = "Contour";
            this.radioButtonContour.Text = "Контурный";
            this.radioButtonContour.UseVisualStyleBackColor = true;
            // 
            // groupBoxGraphicType
            // 
            this.groupBoxGraphicType.Controls.Add(this.radioButtonColumn);
            this.groupBoxGraphicType.Controls.Add(this.radioButtonLine);
            this.groupBoxGraphicType.Location = new Point(6, 85);
            this.groupBoxGraphicType.Name = "groupBoxGraphicType";
            this.groupBoxGraphicType.Size = new Size(100, 58);
            this.groupBoxGraphicType.TabIndex = 2;
            this.groupBoxGraphicType.TabStop = false;
            this.groupBoxGraphicType.Text = "Тип графика";
            // 
            // radioButtonColumn
            // 
            this.radioButtonColumn.AutoSize = true;
            this.radioButtonColumn.Location = new Point(7, 35);
            this.radioButtonColumn.Name = "radioButtonColumn";
            this.radioButtonColumn.Size = new Size(87, 17);
            this.radioButtonColumn.TabIndex = 1;
            this.radioButtonColumn.TabStop = true;
            this.radioButtonColumn.Tag = "Column";
            this.radioButtonColumn.Text = "Столбцовый";
            this.radioButtonColumn.UseVisualStyleBackColor = true;
            // 
            // radioButtonLine
            // 
            this.radioButtonLine.AutoSize = true;
            this.radioButtonLine.Location = new Point(7, 17);
            this.radioButtonLine.Name = "radioButtonLine";
            this.radioButtonLine.Size = new Size(77, 17);
            this.radioButtonLine.TabIndex = 0;
            this.radioButtonLine.TabStop = true;
            this.radioButtonLine.Tag = "Line";
            this.radioButtonLine.Text = "Линейный";
            this.radioButtonLine.UseVisualStyleBackColor = true;
            // 
            // groupBoxInfoGraphic
            // 
            this.groupBoxInfoGraphic.Controls.Add(this.groupBoxMinValues);
            this.groupBoxInfoGraphic.Controls.Add(this.checkBoxAllGraphics);
            this.groupBoxInfoGraphic.Controls.Add(this.groupBoxMaxValues);
            this.groupBoxInfoGraphic.Controls.Add(this.labelCountPointsInStorage);
            this.groupBoxInfoGraphic.Controls.Add(this.labelAllCountPoints);
            this.groupBoxInfoGraphic.Controls.Add(this.textBoxAllCountPoints);
            this.groupBoxInfoGraphic.Controls.Add(this.textBoxCountPointsInStorage);
            this.groupBoxInfoGraphic.Location = new Point(234, 6);
            this.groupBoxInfoGraphic.Name = "groupBoxInfoGraphic";
            this.groupBoxInfoGraphic.Size = new Size(301, 180);
            this.groupBoxInfoGraphic.TabIndex = 8;
            this.groupBoxInfoGraphic.TabStop = false;
            this.groupBoxInfoGraphic.Text = "Информация";
            // 
            // GraphPlotterSettingsControl
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.mainTabControl);
            this.Name = "GraphPlotterSettingsControl";
            this.Size = new Size(553, 226);
            this.groupBoxMinValues.ResumeLayout(false);
            this.groupBoxMaxValues.ResumeLayout(false);
            ((ISupportInitialize)this.numericUpDownWidthGraphic).EndInit();
            this.groupBoxMaxCount.ResumeLayout(false);
            this.groupBoxMaxCount.PerformLayout();
            this.groupBoxScale.ResumeLayout(false);
            ((ISupportInitialize)this.numericUpDownScaleZ).EndInit();
            ((ISupportInitialize)this.numericUpDownScaleY).EndInit();
            ((ISupportInitialize)this.numericUpDownScaleX).EndInit();
            this.groupBoxScopeGraph.ResumeLayout(false);
            this.groupBoxScopeGraph.PerformLayout();
            this.groupBoxPlotterType.ResumeLayout(false);
            this.groupBoxPlotterType.PerformLayout();
            this.mainTabControl.ResumeLayout(false);
            this.tabPageMainProperties.ResumeLayout(false);
            this.groupBoxUpdateInfo.ResumeLayout(false);
            this.groupBoxUpdateInfo.PerformLayout();
            this.groupBoxOffset.ResumeLayout(false);
            ((ISupportInitialize)this.numericUpDownOffsetTop).EndInit();
            ((ISupportInitialize)this.numericUpDownOffsetLeft).EndInit();
            this.groupBoxPlane.ResumeLayout(false);
            this.tabPageVisualizationProperties.ResumeLayout(false);
            this.groupBoxShowCoordinates.ResumeLayout(false);
            this.groupBoxShowCoordinates.PerformLayout();
            this.groupBoxSettingsAxis.ResumeLayout(false);
            this.groupBoxSettingsAxis.PerformLayout();
            ((ISupportInitialize)this.numericUpDownWidthLineAxis).EndInit();
            this.groupBoxGripProperties.ResumeLayout(false);
            this.groupBoxGripProperties.PerformLayout();
            ((ISupportInitialize)this.numericUpDownIntervalGrid).EndInit();
            ((ISupportInitialize)this.numericUpDownWidthLineGrid).EndInit();
            this.groupBoxVisualComponents.ResumeLayout(false);
            this.tabPageGraphicsProperties.ResumeLayout(false);
            this.groupBoxSettingsGraphic.ResumeLayout(false);
            this.groupBoxSettingsGraphic.PerformLayout();
            this.groupBoxContour.ResumeLayout(false);
            this.groupBoxContour.PerformLayout();
            this.groupBoxGraphicType.ResumeLayout(false);
            this.groupBoxGraphicType.PerformLayout();
            this.groupBoxInfoGraphic.ResumeLayout(false);
            this.groupBoxInfoGraphic.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
