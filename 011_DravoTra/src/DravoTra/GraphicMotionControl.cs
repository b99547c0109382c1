/*
 * Hosts a plotter that draws from the data storage of the GraphMotionManager singleton and shows
 * the graph for the active channel and the chosen coordinate system. ChangeCoordinateSystem
 * applies or clears the per-axis visualization offsets, then calls
 * UpdateViewByActiveChannelAndCoordinateSystem, which hides every graph and activates the one for
 * that channel and system. SetUserZeroOffset refreshes the user offsets in the manager and
 * reapplies them when UCS is on screen. A handler subscribed in both constructors switches the
 * axis units between millimetres and inches whenever the shared settings change.
 */
using GraphPlotter;
using EvvaVo;
using PcNcTerminalCommon;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DravoTra {
    /// <summary>
    /// Control for showing graphic motion
    /// </summary>
    public class GraphicMotionControl : BaseUserControl {
        /// <summary>
        /// Zero-based channel index, overwritten from the active channel each time the view is
        /// updated, so a value set through ChannelIndex lasts only until the next update.
        /// </summary>
        private int channelIndex = 0;
        private System.ComponentModel.IContainer components;
        private GraphPlotterControl graphPlotterControl;

        /// <summary>
        /// Last system passed to ChangeCoordinateSystem, starting as WCS; it selects the graph to
        /// show and tells SetUserZeroOffset whether to reapply offsets.
        /// </summary>
        CoordinateSystemType currrentCoordinateSystem = CoordinateSystemType.WCS;
        /// <summary>
        /// Index of channel
        /// </summary>
        public int ChannelIndex {
            get {
                return channelIndex;
            }
            set {
                channelIndex = value;
            }
        }
        /// <summary>
        /// Instance of plotter control
        /// </summary>
        public GraphPlotterControl GraphPlotter {
            get {
                return graphPlotterControl;
            }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public GraphicMotionControl() {
            InitializeComponent();
            graphPlotterControl.InitPlotter(Singleton<GraphMotionManager>.Instance.DataStorage);
            // Subscribing here lets a unit change in the settings rescale the plot while the
            // control is alive.
            _ScreenManager.SettingsContainer.eventPropertiesChanged += SettingsContainer_eventPropertiesChanged;
        }
        /// <summary>
        /// Constructor with setting plotter
        /// </summary>
        /// <param name="plotterSettings">Instance plotter settings</param>
        public GraphicMotionControl(PlotterSettings plotterSettings) {
            InitializeComponent();
            graphPlotterControl.InitPlotter(Singleton<GraphMotionManager>.Instance.DataStorage);
            graphPlotterControl.SetSettingsPlotter(plotterSettings);
            _ScreenManager.SettingsContainer.eventPropertiesChanged += SettingsContainer_eventPropertiesChanged;
        }
        /// <summary>
        /// Initialization the control with <see cref="Server"/>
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
            // Drawing is stopped before the base teardown runs.
            graphPlotterControl.StopDraw();
            base.DestroyControl();
        }
        /// <summary>
        /// Update interface setting, call after update <see cref="InterfaceSettings"/> 
        /// </summary>
        /// <param name="interfaceSettings">Interface settings</param>
        public override void UpdateInterfaceSettings(InterfaceSettings interfaceSettings) {
            base.UpdateInterfaceSettings(interfaceSettings);
            // The plotter's coordinate label uses the status bar font from the interface settings.
            graphPlotterControl.coordinateLabel.Font = interfaceSettings.StatusBarFont;
        }
        /// <summary>
        /// Set plotter settings
        /// </summary>
        /// <param name="plotterSettings">plotter settings</param>
        public void SetPlotterSettings(PlotterSettings plotterSettings) {
            graphPlotterControl.SetSettingsPlotter(plotterSettings); 
        }
        /// <summary>
        /// Handle event change of interface properties
        /// </summary>
        private void SettingsContainer_eventPropertiesChanged() {
            if (_ScreenManager.SettingsContainer.LayoutSettings.UseImperialValues) {
                // 0.0393701 converts millimetres to inches, so 25.4 mm is shown as about 1.0; the
                // axis unit labels change to match.
                graphPlotterControl.MainPlotter.PlotterSettings.AdditionalFactor = 0.0393701f;
                graphPlotterControl.MainPlotter.PlotterSettings.HorizontalAxisDimension = "дюйм";
                graphPlotterControl.MainPlotter.PlotterSettings.VerticalAxisDimension = "дюйм";
            } else {
                graphPlotterControl.MainPlotter.PlotterSettings.AdditionalFactor = 1.0f;
                graphPlotterControl.MainPlotter.PlotterSettings.HorizontalAxisDimension = "мм";
                graphPlotterControl.MainPlotter.PlotterSettings.VerticalAxisDimension = "мм";
            }
            // Changing the factor changes the displayed ranges, so the view is rescaled and then
            // redrawn.
            graphPlotterControl.AutoScale();
            graphPlotterControl.RefreshAll();
        }
        /// <summary>
        /// Method for updating variable offset for current graph
        /// </summary>
        public void SetUserZeroOffset() {
            // The manager's user offsets are recomputed first; they are reapplied to the plot only
            // when UCS is the current system, otherwise they take effect the next time UCS is
            // chosen.
            Singleton<GraphMotionManager>.Instance.UpdateOffset(CoordinateSystemType.UCS);
            if (currrentCoordinateSystem == CoordinateSystemType.UCS) {
                ChangeCoordinateSystem(currrentCoordinateSystem);
            }


        }
        /// <summary>
        /// Sets the current system and prepares offsets: WCS, MCS and PCS clear all visualization
        /// offsets, while UCS gives each non-spindle axis of the active channel its user offset, so
        /// with 3 axes, indices 0 to 2 receive AxisUserOffset[0] to [2]. AxisUserOffset must
        /// therefore hold at least as many entries as the channel has such axes.
        /// </summary>
        public void ChangeCoordinateSystem(CoordinateSystemType cst) {
            currrentCoordinateSystem = cst;
            int countAxes = Singleton<ScreenManager>.Instance.ActiveChannel.AxesListWithoutSpindles.Count;
            switch (cst) {
                case CoordinateSystemType.WCS:
                    graphPlotterControl.MainPlotter.DrawingPlane.ResetAllOffsetForVisualization();
                    break;
                case CoordinateSystemType.MCS:
                    graphPlotterControl.MainPlotter.DrawingPlane.ResetAllOffsetForVisualization();
                    break;
                case CoordinateSystemType.UCS:
                    for (int i = 0; i < countAxes; i++) {
                        graphPlotterControl.MainPlotter.DrawingPlane.SetAxisOffsetForVisualization(i,
                            Singleton<GraphMotionManager>.Instance.AxisUserOffset[i], false);
                    }
                    // Screen extents are recomputed once, after all axis offsets are set.
                    graphPlotterControl.MainPlotter.DrawingPlane.UpdateMinMaxScreenValuesOfAxis();
                    break;
                case CoordinateSystemType.PCS:
                    graphPlotterControl.MainPlotter.DrawingPlane.ResetAllOffsetForVisualization();
                    break;
            }
            UpdateViewByActiveChannelAndCoordinateSystem();
        }

        public void UpdateViewByActiveChannelAndCoordinateSystem() {
            // Channel numbers start at 1, so channel 2 maps to index 1.
            channelIndex = Singleton<ScreenManager>.Instance.ActiveChannel.Number - 1;
            int graphicId = Singleton<GraphMotionManager>.Instance.GetGraphicId(channelIndex, currrentCoordinateSystem);
            
            // Every graph is deactivated first so that, after the next step, only the graph for
            // this channel and system is shown.
            for (int i = 0; i < Singleton<GraphMotionManager>.Instance.DataStorage.CountGraphics; i++) {
                graphPlotterControl.SettingsPlotter.GetGraphSettings(i).Active = false;
            }

            graphPlotterControl.SettingsPlotter.GetGraphSettings(graphicId).Active = true;
            graphPlotterControl.RefreshAll();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            graphPlotterControl = new GraphPlotterControl();
            SuspendLayout();
            graphPlotterControl.Dock = DockStyle.Fill;
            graphPlotterControl.Location = new Point(0, 0);
            graphPlotterControl.Name = "graphPlotterControl";
            graphPlotterControl.Size = new Size(729, 423);
            graphPlotterControl.TabIndex = 0;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(graphPlotterControl);
            Name = "GraphicMotionControl";
            Size = new Size(729, 423);
            ResumeLayout(false);
        }
    }
}
