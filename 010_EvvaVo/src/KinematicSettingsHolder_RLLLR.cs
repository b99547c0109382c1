/*
 * Settings for the RLLLR scheme, which build on the shared five-coordinate base. This class adds
 * the direction of the tool tilt axis, kept as byte 0 of the struct's parameters. The Create, Init
 * and Reset overrides each call the base first and then apply only the scheme's own type, axis and
 * bytes. The properties show the base's length fields in the grid under this scheme's captions.
 */
using System.ComponentModel;

namespace EvvaVo
{
	[TypeConverter(typeof(PropertySorter))]
	[RefreshProperties(RefreshProperties.All)]
	public class KinematicSettingsHolder_RLLLR : KinematicSettingsHolder_Base5Coord
	{
		/// <summary>
		/// Stored in the struct as a single byte, so its values must fit in 0..255.
		/// </summary>
		private ToolInclinationAxe  tool_ax; 
		public override CHANNEL_KINEMATICS CreateChannelKinematicsStruct()
		{
			CHANNEL_KINEMATICS kin;
			// The base fills the common fields first; the lines below then overwrite the type and
			// the scheme-specific bytes.
			kin = base.CreateChannelKinematicsStruct();
			kin.kinematics_type = ChannelKinematics.RLLLR;
			kin.parameters[0] = (byte)tool_ax;
			// Byte 3 is always written as zero for this scheme, whatever the base put there.
			kin.parameters[3] = 0;
			return kin;
		}
		public override void InitFromChannelKinematicsStruct(CHANNEL_KINEMATICS kin)
		{
			base.InitFromChannelKinematicsStruct(kin);
			// A byte that matches no enum member is still accepted as it is, because C# enum casts
			// do not check the value.
			tool_ax = (ToolInclinationAxe)(byte)kin.parameters[0];
		}
		public override void Reset()
		{
			// Base first, so its reset cannot overwrite the Y default set after it.
			base.Reset();			
			tool_ax = ToolInclinationAxe.Y;
		}

		public override string ToString()
		{
			return "Параметры 6-координатной схемы с вращающимся столом RLLLR+R";
		}

		// Константные параметры
		[DisplayName("L1 X")]
		[Description("Координата X нуля БСКД относительно центра стола (оси R1)")]
		[Category("Параметры 5-координатной схемы"), TypeConverter(typeof(CustomDoubleTypeConverter)), PropertyOrder(20)]
		public double L1x
		{
			// Each property reads and writes the base field directly, with no range check on the
			// value.
			get { return m_L1x; }
			set { m_L1x = value; }
		}
		[DisplayName("L1 Y")]
		[Description("Координата Y нуля БСКД относительно центра стола (оси R1)")]
		[Category("Параметры 5-координатной схемы"), TypeConverter(typeof(CustomDoubleTypeConverter)), PropertyOrder(21)]
		public double L1y
		{
			get { return m_L1y; }
			set { m_L1y = value; }
		}
		[DisplayName("L2 X")]
		[Description("Координата X конца нулевого инструмента (нуля БСКД) относительно оси R2")]
		[Category("Параметры 5-координатной схемы"), TypeConverter(typeof(CustomDoubleTypeConverter)), PropertyOrder(23)]
		public double L2x
		{
			get { return m_L2x; }
			set { m_L2x = value; }
		}
		[DisplayName("L2 Y")]
		[Description("Координата Y конца нулевого инструмента (нуля БСКД) относительно оси R2")]
		[Category("Параметры 5-координатной схемы"), TypeConverter(typeof(CustomDoubleTypeConverter)), PropertyOrder(24)]
		public double L2y
		{
			get { return m_L2y;}
			set {m_L2y = value;}
		}
		/// <summary>
		/// Its category string is not the same as the other length fields', so the grid groups L2 Z
		/// with the axis direction and not with L1 and L2 X/Y.
		/// </summary>
		[DisplayName("L2 Z")]
		[Description("Координата Z конца нулевого инструмента (нуля БСКД) относительно оси R2")]
		[Category("Параметры 5-координатной схемы RLLLR"), TypeConverter(typeof(CustomDoubleTypeConverter)), PropertyOrder(26)]
		public double L2z
		{
			get { return m_L2z; }
			set { m_L2z = value; }
		}		
			
		[DisplayName("Направление оси поворота инструмента")]
		[Description("Направление оси R2 относительно станочной системы координат")]
		[Category("Параметры 5-координатной схемы RLLLR"), PropertyOrder(30)]
		public ToolInclinationAxe ToolIncAx
		{
			get { return tool_ax; }
			set { tool_ax = value; }
		}
	}
}
