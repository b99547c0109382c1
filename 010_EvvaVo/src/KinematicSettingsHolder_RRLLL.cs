/*
 * Settings for the RRLLL scheme, built on the same five-coordinate base as the other scheme
 * classes. The only field it adds is the table tilt axis direction, stored in byte 0 of the
 * struct's parameters. Create and Init run the base first and then handle the type, axis and
 * bytes. Reset sets the axis to Y. The properties give the base fields this scheme's captions.
 */
using System.ComponentModel;

namespace EvvaVo
{
	[TypeConverter(typeof(PropertySorter))]
	[RefreshProperties(RefreshProperties.All)]
	public class KinematicSettingsHolder_RRLLL : KinematicSettingsHolder_Base5Coord
	{
		private ToolInclinationAxe  tool_ax; 
		public override CHANNEL_KINEMATICS CreateChannelKinematicsStruct()
		{
			CHANNEL_KINEMATICS kin;
			kin = base.CreateChannelKinematicsStruct();
			// This type tag is read by the loaders, which then recreate this class when the data
			// comes back from the kernel or a file.
			kin.kinematics_type = ChannelKinematics.RRLLL;
			kin.parameters[0] = (byte)tool_ax;
			// As in the other rotary scheme, byte 3 is cleared after the base has filled the
			// parameters.
			kin.parameters[3] = 0;
			return kin;
		}
		public override void InitFromChannelKinematicsStruct(CHANNEL_KINEMATICS kin)
		{
			base.InitFromChannelKinematicsStruct(kin);
			// Reads the axis back from the same byte 0 that Create writes; the cast does not check
			// whether the value is valid.
			tool_ax = (ToolInclinationAxe)(byte)kin.parameters[0];
		}
		public override void Reset()
		{
			base.Reset();			
			// Y is the default only after the base reset, so a fresh or reset holder starts with a
			// Y tilt axis.
			tool_ax = ToolInclinationAxe.Y;
		}

		public override string ToString()
		{
			return "Параметры 6-координатной схемы с глобусным столом RRLLL+R";
		}

		// Константные параметры
		[DisplayName("L1 X")]
		[Description("Координата X оси R2 относительно оси R1")]
		[Category("Параметры 5-координатной схемы"), TypeConverter(typeof(CustomDoubleTypeConverter)), PropertyOrder(20)]
		public double L1x
		{
			// The wrappers have no validation; any double, including NaN, reaches the struct
			// unchanged.
			get { return m_L1x; }
			set { m_L1x = value; }
		}
		[DisplayName("L1 Y")]
		[Description("Координата Y оси R2 относительно оси R1")]
		[Category("Параметры 5-координатной схемы"), TypeConverter(typeof(CustomDoubleTypeConverter)), PropertyOrder(21)]
		public double L1y
		{
			get { return m_L1y; }
			set { m_L1y = value; }
		}
		[DisplayName("L2 X")]
		[Description("Координата X нуля БСКД относительно оси R2")]
		[Category("Параметры 5-координатной схемы"), TypeConverter(typeof(CustomDoubleTypeConverter)), PropertyOrder(23)]
		public double L2x
		{
			get { return m_L2x; }
			set { m_L2x = value; }
		}
		[DisplayName("L2 Y")]
		[Description("Координата Y нуля БСКД относительно оси R2")]
		[Category("Параметры 5-координатной схемы"), TypeConverter(typeof(CustomDoubleTypeConverter)), PropertyOrder(24)]
		public double L2y
		{
			get { return m_L2y;}
			set {m_L2y = value;}
		}
		/// <summary>
		/// Shares its group with ToolIncAx and not with the other lengths, because its category
		/// string is different.
		/// </summary>
		[DisplayName("L2 Z")]
		[Description("Координата Z нуля БСКД относительно оси R2")]
		[Category("Параметры 5-координатной схемы RRLLL"), TypeConverter(typeof(CustomDoubleTypeConverter)), PropertyOrder(26)]
		public double L2z
		{
			get { return m_L2z; }
			set { m_L2z = value; }
		}		
		
		[DisplayName("Направление оси наклона стола")]
		[Description("Направление оси R2 относительно станочной системы координат")]
		[Category("Параметры 5-координатной схемы RRLLL"), PropertyOrder(30)]
		public ToolInclinationAxe ToolIncAx
		{
			get { return tool_ax; }
			set { tool_ax = value; }
		}
	}
}
