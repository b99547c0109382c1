using System.Drawing;
using System.Windows.Forms;

using EvvaVo;
using PcNcTerminalCommon;
using System.ComponentModel;
using GraphPlotter;

namespace DravoTra
{
    /// <summary>
    /// Компонент контрола для отображения параметров параметрического цикла
    /// </summary>
    public class ParametricCycleParamsControl : BaseUserControl
    {
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Grid that shows the cycle parameters. This code adds no columns or rows.
        /// </summary>
        private System.Windows.Forms.DataGridView cycleParamsGridView;

        #region Конструктор/деструктор
        /// <summary>
        /// Конструктор
        /// </summary>
        public ParametricCycleParamsControl()
        {
            // Требуется для поддержки конструктора форм Windows.Forms
            InitializeComponent();
        }


        /// <summary>
        /// Выполнить настройку контрола, прочитать нужные данны из _Server
        /// C этого метода начинается жизненный цикл контрола!
        /// </summary>
        public override ErrorCodes InitControl(AbstractServer server, bool activate)
        {
            base.InitControl(server, activate);
            // The child control list is cleared after the base initialization, so it is empty when
            // InitControl returns.
            _ChildControls.Clear();
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Деструктор
        /// </summary>
        public override void DestroyControl()
        {
            // No teardown of its own; the grid is released through the normal control disposal.
            base.DestroyControl();
        }

        /// <summary>
        /// Обновление настроек внешнего вида
        /// </summary>
        public override void UpdateInterfaceSettings(InterfaceSettings InterfaceSettings)
        {
            // Only the base applies the settings. The grid keeps its designer colors and fonts.
            base.UpdateInterfaceSettings(InterfaceSettings);
        }
        #endregion //Конструктор/деструктор


        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The grid is part of Controls, not of components, so base.Dispose disposes it.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.cycleParamsGridView = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.cycleParamsGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // cycleParamsGridView
            // 
            this.cycleParamsGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.cycleParamsGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cycleParamsGridView.Location = new System.Drawing.Point(0, 0);
            this.cycleParamsGridView.Name = "cycleParamsGridView";
            this.cycleParamsGridView.Size = new System.Drawing.Size(390, 293);
            this.cycleParamsGridView.TabIndex = 0;
            // 
            // ParametricCycleParamsControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.cycleParamsGridView);
            this.Name = "ParametricCycleParamsControl";
            this.Size = new System.Drawing.Size(390, 293);
            ((System.ComponentModel.ISupportInitialize)(this.cycleParamsGridView)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
        # endregion //Component Designer generated code
    }
}
