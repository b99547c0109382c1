/*
 * Shows the surface rebuild settings, a filter radius from 1 to 15 and a checkbox, preloaded from
 * CuttingSimulationScreenSettings. The read-only properties return the controls' current values.
 * F-panel button 0 closes the dialog with OK, and any other F button closes it with Cancel.
 */
using System;
using System.Windows.Forms;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{
    /// <summary>
    /// Диалог настроек "Перестроить поверхность"
    /// </summary>
    public partial class SurfaceRebuildDialog : BaseUserDialogScreen
    {
        /// <summary>
        /// Reads the spinner live, so the value is whatever is shown when the property is read.
        /// </summary>
        public int FilterRadius { get { return (int)this.numRadius.Value; } }
        public bool NoWeights { get { return this.checkNoWeights.Checked; } }

        /// <summary>
        /// Конструктор
        /// </summary>
        public SurfaceRebuildDialog(CuttingSimulationScreenSettings settings)
            : base()
        {
            InitializeComponent();

            // The controls exist only after InitializeComponent runs. A saved radius outside 1 to
            // 15 makes NumericUpDown throw ArgumentOutOfRangeException.
            this.numRadius.Value = (decimal)settings.SurfaceRebuildRadius;
            this.checkNoWeights.Checked = settings.SurfaceRebuildNoWeights;
        }

        /// <summary>
        /// Обновление панелей клавиатуры
        /// </summary>
        public override void UpdatePanels(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel)
        {
            base.UpdatePanels(fPanel, mPanel, sPanel);

            fPanel.Buttons[0].ButtonText = "OK";
            fPanel.Buttons[1].ButtonText = "Отмена";
        }

        /// <summary>
        /// Обработка нажатия на кнопки с F-клавиатуры
        /// </summary>
        public override void OnFPanelButtonClicked(IPCNCButton button)
        {
            base.OnFPanelButtonClicked(button);

            // Index 0 is the button captioned OK in UpdatePanels, and every other index counts as
            // Cancel.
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
    }
}
