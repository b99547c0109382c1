using EvvaVo;
using PcNcTerminalCommon;
using System.Windows.Forms;

namespace DravoTra {
    /// <summary>
    /// Control for showing diagnostic graph
    /// </summary>
    public class DiagnosticGraphControl : BaseUserControl {
        private System.ComponentModel.IContainer components;
        private GraphPlotter.GraphPlotterControl graphPlotterControl;

        /// <summary>
        /// Default constructor
        /// </summary>
        public DiagnosticGraphControl() {
            InitializeComponent();
            // Binds the plotter to the DiagnosticManager data storage, so what it plots comes from
            // there rather than from this control.
            graphPlotterControl.InitPlotter(Singleton<DiagnosticManager>.Instance.DataStorage);
        }

        /// <summary>
        /// Constructor with setting plotter
        /// </summary>
        /// <param name="plotterSettings">Instance plotter settings</param>
        public DiagnosticGraphControl(GraphPlotter.PlotterSettings plotterSettings) {
            InitializeComponent();
            graphPlotterControl.InitPlotter(Singleton<DiagnosticManager>.Instance.DataStorage);
            // Settings are applied only after InitPlotter has attached the data storage. The
            // default constructor keeps the plotter's own settings.
            graphPlotterControl.SetSettingsPlotter(plotterSettings);
        }
        /// <summary>
        /// Initialization the control with <see cref="PcNcLib.Server"/>
        /// </summary>
        /// <param name="server">Instance of server</param>
        /// <param name="activate">Activate server or not</param>
        /// <returns>Error code</returns>
        public override ErrorCodes InitControl(AbstractServer server, bool activate) {
            return base.InitControl(server, activate);
        }
        /// <summary>
        /// Uninitialize the control
        /// </summary>
        public override void DestroyControl() {
            base.DestroyControl();
        }
        /// <summary>
        /// Update interface setting, call after update <see cref="PcNcTerminalCommon.InterfaceSettings"/> 
        /// </summary>
        /// <param name="interfaceSettings">Interface settings</param>
        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings) {
            base.UpdateInterfaceSettings(interfaceSettings);
        }
        /// <summary>
        /// Set plotter settings
        /// </summary>
        /// <param name="plotterSettings">plotter settings</param>
        public void SetPlotterSettings(GraphPlotter.PlotterSettings plotterSettings) {
            graphPlotterControl.SetSettingsPlotter(plotterSettings);
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            graphPlotterControl = new GraphPlotter.GraphPlotterControl();
            SuspendLayout();
            graphPlotterControl.Dock = DockStyle.Fill;
            graphPlotterControl.Location = new System.Drawing.Point(0, 0);
            graphPlotterControl.Name = "graphPlotterControl";
            graphPlotterControl.Size = new System.Drawing.Size(150, 150);
            graphPlotterControl.TabIndex = 0;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(graphPlotterControl);
            Name = "DiagnosticGraphControl";
            ResumeLayout(false);
        }
    }
}
