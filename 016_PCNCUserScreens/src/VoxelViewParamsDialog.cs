/*
 * Edits the 3D view display settings. The constructor copies a CuttingSimulationScreenSettings
 * object into the controls through the public properties, and those properties read the controls
 * back, so they return what is currently shown. Colors are kept in the BackColor of swatch picture
 * boxes and changed through a color picker. Checkbox handlers let the grid options be edited only
 * while axes are shown. F-panel button 0 closes the dialog with OK, and any other button closes it
 * with Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{
    /// <summary>
    /// Класс диалога задания параметров 3D-графики
    /// </summary>
    public partial class VoxelViewParamsDialog : BaseUserDialogScreen
    {
        // Показывать ли оси координат
        public bool DrawAxis
        {
            // Changing this box raises CheckedChanged, which recomputes the Enabled state of the
            // grid checkbox and the intervals spinner.
            set { this.checkShowAxis.Checked = value; }
            get { return this.checkShowAxis.Checked; }
        }

        // Использовать ли сложное освещение
        public bool ComplexLighting
        {
            set { this.checkLighting.Checked = value; }
            get { return this.checkLighting.Checked; }
        }
        // Масштабирование
        public int ScalingSensitivity
        {
            // numScaling keeps the NumericUpDown default range of 0 to 100, matching its label,
            // and a value outside it makes the setter throw ArgumentOutOfRangeException.
            set { this.numScaling.Value = (decimal)value; }
            get { return (int)this.numScaling.Value; }
        }
        // Вращение
        public int RotationSensitivity
        {
            // numRotation also has the default 0 to 100 range, with the same exception outside it.
            set { this.numRotation.Value = (decimal)value; }
            get { return (int)this.numRotation.Value; }
        }
        // Цвет фона
        public System.Drawing.Color BackgroundColor
        {
            // The swatch's BackColor is the only place this color is stored, so the getter returns
            // exactly what the user sees.
            get { return picBkColor.BackColor; }
            set { picBkColor.BackColor = value; }
        }
        // Цвет осей координат
        public System.Drawing.Color AxisColor
        {
            get { return picAxisColor.BackColor; }
            set { picAxisColor.BackColor = value; }
        }
        // Цвет необработанной модели
        public System.Drawing.Color ModelColor
        {
            get { return picModelColor.BackColor; }
            set { picModelColor.BackColor = value; }
        }
        // Цвет обработанной модели
        public System.Drawing.Color ModelProcessedColor
        {
            get { return picProcessedColor.BackColor; }
            set { picProcessedColor.BackColor = value; }
        }
        // Уровень окружающего освещения
        public int AmbientLightLevel
        {
            // The designer limits this to 0 to 20, and larger values throw.
            set { this.numAmbientLight.Value = (decimal)value; }
            get { return (int)this.numAmbientLight.Value; }
        }

        // Период отрисовки (от 30 до 1000 мс)
        public int DrawingPeriod
        {
            // Accepts 30 to 1000, and the constructor replaces the designer's initial 100 with the
            // saved value.
            set { this.numPeriod.Value = (decimal)value; }
            get { return (int)this.numPeriod.Value; }
        }

        // Отображать сетку ли на объекте
        public bool DrawGrid
        {
            set { this.checkGrid.Checked = value; }
            get { return this.checkGrid.Checked; }
        }

        // Количество интервалов сетки (2 - 50 интервалов)
        public int GridIntervals
        {
            // Accepts 2 to 50, and the getter still returns the count while the spinner is
            // disabled.
            set { this.numIntervals.Value = (decimal)value; }
            get { return (int)this.numIntervals.Value; }
        }

        // Отображать ли статистику
        public bool ShowStatistics
        {
            // No handler depends on this box, and its value is only read back.
            set { this.checkStatistics.Checked = value; }
            get { return this.checkStatistics.Checked; }
        }

        /// <summary>
        /// Конструктор класса
        /// </summary>
        /// <param name="settings">
        /// Параметры отображения 3D-модели</param>
        public VoxelViewParamsDialog(CuttingSimulationScreenSettings settings)
            : base()
        {
            InitializeComponent();

            DrawAxis = settings.DrawAxis;
            ComplexLighting = settings.ComplexLighting;
            ScalingSensitivity = settings.ScalingSensitivity;
            RotationSensitivity = settings.RotationSensitivity;
            BackgroundColor = settings.BackgroundColor;
            AxisColor = settings.AxisColor;
            ModelColor = settings.ModelColor;
            ModelProcessedColor = settings.ModelProcessedColor;
            AmbientLightLevel = settings.AmbientLightLevel;
            DrawingPeriod = settings.DrawingPeriod;
            DrawGrid = settings.DrawGrid;
            GridIntervals = settings.GridIntervals;
            ShowStatistics = settings.ShowStatistics;

            // Handlers run only when Checked actually changes, and Enabled starts as true. If the
            // settings leave the boxes unchecked, no handler fires, so these lines set the states
            // unconditionally. For example, with axes off and grid on, both the grid box and the
            // intervals spinner end up disabled while DrawGrid still returns true.
            this.checkGrid.Enabled = this.checkShowAxis.Checked;
            this.numIntervals.Enabled = (this.checkGrid.Checked && this.checkShowAxis.Checked);
        }

        /// <summary>
        /// Обновление панелей клавиатуры
        /// </summary>
        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);

            // These are the captions for F buttons 0 and 1, and OnFPanelButtonClicked treats index
            // 0 as OK.
            fPanel.Buttons[0].ButtonText = "OK";
            fPanel.Buttons[1].ButtonText = "Отмена";
        }

        /// <summary>
        /// Обработка нажатия на кнопки с F-клавиатуры
        /// </summary>
        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            base.OnFPanelButtonClicked(button);

            // Any index other than 0, not only 1, sets Cancel before the dialog closes.
            if (button.Index == 0)
            {
                _Result = DialogResult.OK;
            }
            else
            {
                _Result = DialogResult.Cancel;
            }

            this.Close();
        }

        /// <summary>
        // Обработчик нажатия кнопки "Цвет фона..."
        /// </summary>
        private void btnBkColor_Click(object sender, EventArgs e)
        {
            // Each click opens a new ColorDialog, and if the user cancels, the swatch keeps its
            // color.
            System.Windows.Forms.ColorDialog c = new System.Windows.Forms.ColorDialog();
            if (c.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.BackgroundColor = c.Color;
            }
        }

        /// <summary>
        // Обработчик нажатия кнопки "Цвет модели (необраб.)..."
        /// </summary>
        private void btnModelColor_Click(object sender, EventArgs e)
        {
            // Uses the same pattern as the background color but writes to the unprocessed model
            // swatch.
            System.Windows.Forms.ColorDialog c = new System.Windows.Forms.ColorDialog();
            if (c.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.ModelColor = c.Color;
            }
        }

        /// <summary>
        // Обработчик нажатия кнопки "Цвет модели (обраб.)..."
        /// </summary>
        private void btnProcessedColor_Click(object sender, EventArgs e)
        {
            // Writes the chosen color to the processed model swatch.
            System.Windows.Forms.ColorDialog c = new System.Windows.Forms.ColorDialog();
            if (c.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.ModelProcessedColor = c.Color;
            }
        }

        /// <summary>
        // Обработчик нажатия кнопки "Цвет осей..."
        /// </summary>
        private void btnAxisColor_Click(object sender, EventArgs e)
        {
            // Writes the chosen color to the axis swatch.
            System.Windows.Forms.ColorDialog c = new System.Windows.Forms.ColorDialog();
            if (c.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                this.AxisColor = c.Color;
            }
        }

        /// <summary>
        /// Обработчик изменения состояния флажка "Отображать сетку"
        /// </summary>
        private void checkGrid_CheckedChanged(object sender, EventArgs e)
        {
            // The intervals spinner can be edited only when both the grid and the axes are on.
            this.numIntervals.Enabled = (this.checkGrid.Checked && this.checkShowAxis.Checked);
        }

        /// <summary>
        /// Обработчик изменения состояния флажка "Показывать оси координат"
        /// </summary>
        private void checkShowAxis_CheckedChanged(object sender, EventArgs e)
        {
            // Turning the axes off disables the grid box without clearing it, so DrawGrid keeps
            // its value. The next line updates the intervals spinner in the same step.
            this.checkGrid.Enabled = this.checkShowAxis.Checked;
            this.numIntervals.Enabled = (this.checkGrid.Checked && this.checkShowAxis.Checked);
        }    

    }
}
