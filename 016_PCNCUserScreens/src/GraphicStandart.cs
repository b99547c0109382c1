/*
 * Hosts one GraphicMotionControl graphlet as a user screen and exposes it through IGraphicControl.
 * The constructor builds the graphlet, passes it the plotter settings and records it as the only
 * list entry. InitControl later links it to a server and makes it the sole child control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using GraphPlotter;

using EvvaVo;
using DravoTra;
using PcNcCommClient;
using PcNcTerminalCommon;

namespace PCNCUserScreens
{
	public class GraphicStandart : BaseUserScreen, IGraphicControl
	{
		private System.ComponentModel.IContainer components;
		private GraphicMotionControl graphicMotionControl;

		#region  Constructor and destructor

		public GraphicStandart(PlotterSettings plotterSettings)
		{
			InitializeComponent();
			
			// This must come after InitializeComponent, because the graphlet field is created
			// there and is null before it.
			graphicMotionControl.SetPlotterSettings(plotterSettings);

			CountGraphic = 1;   //Количество Графлетов

			//Добавим созданный единстаенный в этом пользовательском окне графлет в список
			ListGraphicMotionControl = new List<GraphicMotionControl>();
			// The list holds the same instance that GraphicMotionControl and GraphControl return.
			ListGraphicMotionControl.Add(graphicMotionControl);
		}

		#endregion

		#region  IGraphicControl implementation

		/// <summary>Количество Графлетов в РУ (если более одного)
		/// </summary>
		public int CountGraphic { get; set; }
		/// <summary>Список всех графлетов используемых в РУ (если более одного)
		/// </summary>
		public List<GraphicMotionControl> ListGraphicMotionControl { get; set; }
		/// <summary>Ссылка на единственный графлет в стандартном РУ
		/// </summary>
		public GraphicMotionControl GraphicMotionControl { get { return graphicMotionControl; } }
		/// <summary>Ссылка на единственный графлет в стандартном РУ
		/// </summary>
		public GraphicMotionControl GraphControl { get { return graphicMotionControl; } }
		public void SetGraphActiveChannel(AbstractChannel channel)
		{
		}
		/// <summary>Инициализация РУ (установка связи с сервером и каналом, создание дочерних элементов)
		/// </summary>
		public override ErrorCodes InitControl(AbstractServer server, bool activate)
		{
			// This method returns NoError whatever this call yields.
			graphicMotionControl.InitControl(server, activate);		//Чтобы связать графлет с каналом и сер-видом
			// Clearing first keeps repeated calls from adding the graphlet twice.
			_ChildControls.Clear();
			_ChildControls.Add(graphicMotionControl);

			return ErrorCodes.NoError;
		}
		public void UpdateView(bool showDistance, bool showNumbers)
		{
		}

		#endregion

		#region Implements IDisposable

		protected override void Dispose(bool disposing)
		{
			if( disposing && (this.components != null) )
				components.Dispose();
			
			base.Dispose(disposing);
		}

		#endregion

		#region Designer

        /// <summary>
        /// The graphlet fills the screen, and auto-scaling is off.
        /// </summary>
        private void InitializeComponent()
        {
			this.graphicMotionControl = new DravoTra.GraphicMotionControl();
			this.SuspendLayout();
			// 
			// graphicMotionControl
			// 
			this.graphicMotionControl.Active = false;
			this.graphicMotionControl.ChannelIndex = 0;
			this.graphicMotionControl.ControlBackColor = System.Drawing.SystemColors.Control;
			this.graphicMotionControl.ControlFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.graphicMotionControl.ControlFontLargeSize = 1.25F;
			this.graphicMotionControl.ControlFontSmallSize = 0.75F;
			this.graphicMotionControl.ControlForeColor = System.Drawing.SystemColors.ControlText;
			this.graphicMotionControl.CurrentCtrlFontSizeKind = PcNcTerminalCommon.FontSizeKind.NormalSize;
			this.graphicMotionControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.graphicMotionControl.HeaderBackColor = System.Drawing.Color.Empty;
			this.graphicMotionControl.HeaderFont = null;
			this.graphicMotionControl.HeaderForeColor = System.Drawing.Color.Empty;
			this.graphicMotionControl.Location = new System.Drawing.Point(0, 0);
			this.graphicMotionControl.Name = "graphicMotionControl1";
			this.graphicMotionControl.Size = new System.Drawing.Size(644, 413);
			this.graphicMotionControl.TabIndex = 0;
			this.graphicMotionControl.TabStop = false;
			// 
			// GraphicStandart
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Controls.Add(this.graphicMotionControl);
			this.Name = "GraphicStandart";
			this.Size = new System.Drawing.Size(644, 413);
			this.ResumeLayout(false);

        }
		#endregion
	}
}
