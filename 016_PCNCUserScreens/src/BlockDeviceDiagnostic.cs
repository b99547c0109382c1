/*
 * Builds a tree of property-grid setting containers over one shared PlotterSettings, so edits made
 * in the grid go straight into the plotter's settings instead of into copies. The root constructor
 * creates the view group and the vibro, termo and tenso groups, and hands each the same
 * PlotterSettings. Each leaf DiagnosticGraphSettingsContainer wraps one GraphSettings, looked up
 * by a fixed index. Vibro graphs take indices 0–23 (four sensors of six graphs each), termo graphs
 * take 24–31 and tenso graphs take 32–35. Group-level Active setters pass their value down to the
 * graphs they own.
 */
using System;
using System.Net.Sockets;
using EvvaVo;
using GraphPlotter;
using System.Drawing;
using System.ComponentModel;
using PcNcTerminalCommon;
using System.Collections.Generic;

namespace PCNCUserScreens
{
	[TypeConverter(typeof(PropertySorter))]
	[RefreshProperties(System.ComponentModel.RefreshProperties.All)]
	public class DiagnosticSettingsContainer:PCNCSettings
	{
		PlotterSettings plotterSettings;
		/// <summary>
		/// Every sub-container gets the same PlotterSettings reference, so all of them read and
		/// write one shared set of graph and visual settings.
		/// </summary>
		public DiagnosticSettingsContainer(PlotterSettings plotterSettings)
		{
			this.plotterSettings = plotterSettings;

			viewSettings = new DiagnosticViewSettingContainer(plotterSettings);
			vibroSensors = new VibroSensorsSettingsContainer(plotterSettings);
			termoSensors = new TermoSensorsSettingsContainer(plotterSettings);
			tensoSensors = new TensoSensorsSettingsContainer(plotterSettings);
		}

		DiagnosticViewSettingContainer viewSettings;
		[Category("Все параметры")]
		[DisplayName("Настройки визуализации")]
		[Description("")]
		[PropertyOrder(10)]
		public DiagnosticViewSettingContainer ViewSettings
		{
			get { return viewSettings; }
			set { viewSettings = value; }
		}

		VibroSensorsSettingsContainer vibroSensors;
		[Category("Все параметры")]
		[DisplayName("Вибродатчики")]
		[Description("")]
		[PropertyOrder(20)]
		public VibroSensorsSettingsContainer VibroSensors
		{
			get { return vibroSensors; }
			set { vibroSensors = value; }
		}

		TermoSensorsSettingsContainer termoSensors;
		[Category("Все параметры")]
		[DisplayName("Термодатчики")]
		[Description("")]
		[PropertyOrder(30)]
		public TermoSensorsSettingsContainer TermoSensors
		{
			get { return termoSensors; }
			set { termoSensors = value; }
		}

		TensoSensorsSettingsContainer tensoSensors;
		[Category("Все параметры")]
		[DisplayName("Тензодатчики")]
		[Description("")]
		[PropertyOrder(40)]
		public TensoSensorsSettingsContainer TensoSensors
		{
			get { return tensoSensors; }
			set { tensoSensors = value; }
		}
	}

	[TypeConverter(typeof(PropertySorter))]
	[RefreshProperties(System.ComponentModel.RefreshProperties.All)]
	public class DiagnosticViewSettingContainer
	{
		PlotterSettings plotterSettings;
		public DiagnosticViewSettingContainer(PlotterSettings plotterSettings)
		{
			this.plotterSettings = plotterSettings;
		}

		[DisplayName("Цвет фона")]
		[Description("")]
		[PropertyOrder(10)]
		public Color BackColor
		{
			// The container keeps no colour of its own; the value lives in the plotter's
			// VisualSettings and is read from there on each get.
			get { return plotterSettings.VisualSettings.PlotterBackColor; }
			set { plotterSettings.VisualSettings.PlotterBackColor = value; }
		}

		public override string ToString()
		{
			return "";
		}
	};

	[TypeConverter(typeof(PropertySorter))]
	[RefreshProperties(System.ComponentModel.RefreshProperties.All)]
	public class VibroSensorsSettingsContainer
	{
		PlotterSettings plotterSettings;
		public VibroSensorsSettingsContainer(PlotterSettings plotterSettings)
		{
			this.plotterSettings = plotterSettings;
			vibroSensorSettings = new List<OneVibroSensorSettingsContainer>(4);
			// Sensor i takes graph indices from i*6 upward, so the four sensors together cover
			// 0–23, which ends just below the termo range that starts at 24.
			for (int i = 0; i < 4; i++)
				vibroSensorSettings.Add(new OneVibroSensorSettingsContainer(plotterSettings, i));
		}

		bool active;
		[DisplayName("Активность вибросигналов")]
		[Description("")]
		[TypeConverter(typeof(BooleanTypeConverter))]
		[PropertyOrder(10)]
		public bool Active
		{
			get { return active; }
			// The value passes through each of the four sensors to its six graphs, so one
			// assignment writes Active on 24 GraphSettings. The getter returns the stored field
			// and does not recompute it from the children, so it can disagree with them after
			// single graphs are toggled.
			set 
			{
				active = value;
				foreach (OneVibroSensorSettingsContainer item in vibroSensorSettings)
					item.Active = value;
			}
		}

		List<OneVibroSensorSettingsContainer> vibroSensorSettings;
		[DisplayName("Датчики")]
		[Description("")]
		[ReadOnly(true)]
		[PropertyOrder(20)]
		public OneVibroSensorSettingsContainer[] VibroSensorSetting
		{
			// ToArray makes a new array on each read, but its elements are the same container
			// objects, so edits to them still reach the GraphSettings. The empty setter throws
			// away any array that is assigned.
			get { return vibroSensorSettings.ToArray(); }
			set { }
		}

		public override string ToString()
		{
			return "";
		}
	};

	[TypeConverter(typeof(PropertySorter))]
	[RefreshProperties(System.ComponentModel.RefreshProperties.All)]
	public class OneVibroSensorSettingsContainer
	{
		PlotterSettings plotterSettings;
		public OneVibroSensorSettingsContainer(PlotterSettings plotterSettings, int indexVibroSensor)
		{
			this.plotterSettings = plotterSettings;
			int count = 6;
			graphics = new List<DiagnosticGraphSettingsContainer>(count);
			// For example, indexVibroSensor 2 gives startIndex 12, so this sensor owns graphs 12
			// through 17.
			int startIndex = indexVibroSensor * count;
			for (int i = 0; i < count; i++)
				graphics.Add(new DiagnosticGraphSettingsContainer(plotterSettings, startIndex + i));
		}

		bool active;
		[DisplayName("Активность датчика")]
		[Description("")]
		[TypeConverter(typeof(BooleanTypeConverter))]
		[PropertyOrder(10)]
		public bool Active
		{
			get { return active; }
			set
			{
				active = value;
				// Passes the flag to each of this sensor's six graphs. The local field only
				// remembers the last value that was set here.
				for (int i = 0; i < graphics.Count; i++)
					graphics[i].Active = value;
			}
		}

		List<DiagnosticGraphSettingsContainer> graphics;
		[DisplayName("Октавы")]
		[Description("")]
		[ReadOnly(true)]
		[PropertyOrder(10)]
		public DiagnosticGraphSettingsContainer[] Graphics
		{
			get { return graphics.ToArray(); }
			set { }
		}

		public override string ToString()
		{
			return "Настройки вибродатчика";
		}
	}

	[TypeConverter(typeof(PropertySorter))]
	[RefreshProperties(System.ComponentModel.RefreshProperties.All)]
	public class TermoSensorsSettingsContainer
	{
		PlotterSettings plotterSettings;
		public TermoSensorsSettingsContainer(PlotterSettings plotterSettings)
		{
			this.plotterSettings = plotterSettings;
			termoSensorSettings = new List<DiagnosticGraphSettingsContainer>(8);
			// Indices 24 + i give graphs 24 through 31, which sit right after the 24 vibro graphs.
			for (int i = 0; i < 8; i++)
				termoSensorSettings.Add(new DiagnosticGraphSettingsContainer(plotterSettings, 24 + i));
		}

		List<DiagnosticGraphSettingsContainer> termoSensorSettings;
		[DisplayName("Датчики")]
		[Description("")]
		[ReadOnly(true)]
		[PropertyOrder(20)]
		public DiagnosticGraphSettingsContainer[] TermoSensorSetting
		{
			get { return termoSensorSettings.ToArray(); }
			set { }
		}

		public override string ToString()
		{
			return "";
		}
	};

	[TypeConverter(typeof(PropertySorter))]
	[RefreshProperties(System.ComponentModel.RefreshProperties.All)]
	public class TensoSensorsSettingsContainer
	{
		PlotterSettings plotterSettings;
		public TensoSensorsSettingsContainer(PlotterSettings plotterSettings)
		{
			this.plotterSettings = plotterSettings;
			tenzoSensorSettings = new List<DiagnosticGraphSettingsContainer>(4);
			// Indices 32 + i give graphs 32 through 35, which follow the eight termo graphs.
			for (int i = 0; i < 4; i++)
				tenzoSensorSettings.Add(new DiagnosticGraphSettingsContainer(plotterSettings, 32 + i));
		}

		bool active;
		[DisplayName("Активность тензосигналов")]
		[Description("")]
		[TypeConverter(typeof(BooleanTypeConverter))]
		[PropertyOrder(10)]
		public bool Active
		{
			get { return active; }
			set
			{
				// Passes the flag to all four tenso graphs. Like the vibro group, the getter
				// returns the stored field and is not derived from the graphs.
				active = value;
				foreach (DiagnosticGraphSettingsContainer item in tenzoSensorSettings)
					item.Active = value;
			}
		}

		List<DiagnosticGraphSettingsContainer> tenzoSensorSettings;
		[DisplayName("Датчики")]
		[Description("")]
		[ReadOnly(true)]
		[PropertyOrder(20)]
		public DiagnosticGraphSettingsContainer[] TermoSensorSetting
		{
			// A new array wraps the same four containers on each read, and the empty setter
			// ignores any array assigned to it.
			get { return tenzoSensorSettings.ToArray(); }
			set { }
		}

		public override string ToString()
		{
			return "";
		}
	};

	[TypeConverter(typeof(PropertySorter))]
	[RefreshProperties(System.ComponentModel.RefreshProperties.All)]
	public class DiagnosticGraphSettingsContainer
	{
		PlotterSettings plotterSettings;
		public DiagnosticGraphSettingsContainer(PlotterSettings plotterSettings, int indexGraphic)
		{
			// The GraphSettings is fetched once, here. Every property below passes straight
			// through to it, so this object keeps no copy of the signal's values.
			graphSettings = plotterSettings.GetGraphSettings(indexGraphic);
			this.plotterSettings = plotterSettings;
		}
		GraphSettings graphSettings;
		Color color = Color.Black;
		[DisplayName("Активность сигнала")]
		[Description("")]
		[TypeConverter(typeof(BooleanTypeConverter))]
		[PropertyOrder(10)]
		public bool Active
		{
			// Reads and writes go directly to the shared GraphSettings, so a change from a
			// group-level Active setter shows up here too.
			get { return graphSettings.Active; }
			set { graphSettings.Active = value; }
		}

		[DisplayName("Цвет отображения сигнала")]
		[Description("")]
		[PropertyOrder(20)]
		public Color Color
		{
			get { return graphSettings.ColorGraphic; }
			set { graphSettings.ColorGraphic = value; }
		}

		[DisplayName("Тип отображения сигнала")]
		[Description("")]
		[TypeConverter(typeof(EnumTypeConverter))]
		[PropertyOrder(30)]
		public GraphicType GraphType
		{
			get { return graphSettings.GraphicType; }
			set { graphSettings.GraphicType = value; }
		}

		[DisplayName("Толщина линии")]
		[Description("")]
		[PropertyOrder(40)]
		public float WidthLine
		{
			get { return graphSettings.WidthGraphic; }
			set { graphSettings.WidthGraphic = value; }
		}


		public override string ToString()
		{
			return "Настройки отображения сигнала";
		}
	};

    /// <summary>
    /// Displays bool properties as "Вкл" for true and "Выкл" for false. It derives from
    /// BooleanConverter, so the grid's true/false choices also appear as those two words.
    /// </summary>
    class BooleanTypeConverter:BooleanConverter
    {
        /// <summary>
        /// Returns the Russian word whatever destType or culture is asked for. The value is cast to
        /// bool, so any value that is not a bool makes the cast throw.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture,
        object value, Type destType)
        {
            if ((bool)value == false)
                return "Выкл";
            else
                return "Вкл";
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Only the exact string "Вкл" maps to true. Any other string, including "Выкл" or a
            // different letter case, maps to false.
            if ((string)value == "Вкл")
                return true;
            return false;
        }
    }
}
