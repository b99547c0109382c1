/*
 * Hosts one diagnostic graph control that fills the screen and makes it the screen's only child
 * control. The PlotterSettings passed to the constructor go to the graph at once, and InitControl
 * later forwards the server and activation flag to it.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using EvvaVo;
using PcNcTerminalCommon;
using GraphPlotter;

namespace PCNCUserScreens
{
    /// <summary>
    /// Graph view that DiagnosticScreen.InitControl creates and registers with the screen manager.
    /// </summary>
    public class DiagnosticSingleGraph : PcNcTerminalCommon.BaseUserScreen
	{
        /// <summary>
        /// Необходимая переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

	    private DravoTra.DiagnosticGraphControl diagnosticGraphControl1;

        /// <summary>
        /// Конструктор
        /// </summary>
        public DiagnosticSingleGraph(PlotterSettings plotterSettings)
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the graph control; before that call
            // the field is null.
            diagnosticGraphControl1.SetPlotterSettings(plotterSettings);
        }

		/// <summary>
		/// Инициализация элементов управления.
		/// </summary>
		/// <param name="server">Указатель на объект с серверной частью.</param>
		/// <param name="activate">Признак активации элемента управления.</param>
		/// <returns>
		/// Код ошибки элемента управления.
		/// </returns>
		public override ErrorCodes InitControl(AbstractServer server, bool activate)
		{
            diagnosticGraphControl1.InitControl(server, activate);
            // Clearing first keeps the graph listed only once when InitControl is called again.
            this._ChildControls.Clear();
            this._ChildControls.Add(diagnosticGraphControl1);
            // Reports NoError whatever the graph's own InitControl returned.
            return ErrorCodes.NoError;
		}

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        #region Код, автоматически созданный конструктором компонентов

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.diagnosticGraphControl1 = new DravoTra.DiagnosticGraphControl();
            this.SuspendLayout();
            // 
            // diagnosticGraphControl1
            // 
            this.diagnosticGraphControl1.Active = false;
            this.diagnosticGraphControl1.ControlBackColor = System.Drawing.SystemColors.Control;
            this.diagnosticGraphControl1.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
            this.diagnosticGraphControl1.ControlFontLargeSize = 1.25F;
            this.diagnosticGraphControl1.ControlFontSmallSize = 0.75F;
            this.diagnosticGraphControl1.ControlForeColor = System.Drawing.SystemColors.ControlText;
            this.diagnosticGraphControl1.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
            this.diagnosticGraphControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.diagnosticGraphControl1.HeaderBackColor = System.Drawing.Color.Empty;
            this.diagnosticGraphControl1.HeaderFont = null;
            this.diagnosticGraphControl1.HeaderForeColor = System.Drawing.Color.Empty;
            this.diagnosticGraphControl1.Location = new System.Drawing.Point(0, 0);
            this.diagnosticGraphControl1.Name = "diagnosticGraphControl1";
            this.diagnosticGraphControl1.Size = new System.Drawing.Size(150, 150);
            this.diagnosticGraphControl1.TabIndex = 0;
            this.diagnosticGraphControl1.TabStop = false;
            // 
            // DiagnosticSingleGraph
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.Controls.Add(this.diagnosticGraphControl1);
            this.Name = "DiagnosticSingleGraph";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
