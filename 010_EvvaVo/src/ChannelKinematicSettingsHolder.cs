/*
 * Pairs a channel's kinematic type with a settings object of the class that matches that type.
 * Each time the type really changes, a new object of that class is created and Reset, so the
 * values of the previous scheme are lost. Setting the same type again keeps the current object and
 * its values. KinematicParams has no setter; callers change the settings by editing the returned
 * object in place.
 */
using System;
using System.ComponentModel;

namespace EvvaVo
{
	[TypeConverter(typeof(PropertySorter))]
	[RefreshProperties(RefreshProperties.All)]
	public class ChannelKinematicSettingsHolder
	{
		private BaseKinematicSettingsHolder holder;
		private ChannelKinematics kinematics_type = ChannelKinematics.NullTransform;

		public ChannelKinematicSettingsHolder(ChannelKinematics type)
		{
			kinematics_type = type;
			// A type that no case handles leaves holder null, and KinematicParams then returns
			// null.
			switch (type)
			{
				case ChannelKinematics.LLLRR:	holder = new KinematicSettingsHolder_LLLRR(); holder.Reset(); break;
				case ChannelKinematics.RLLLR:	holder = new KinematicSettingsHolder_RLLLR(); holder.Reset(); break;
				case ChannelKinematics.RRLLL:	holder = new KinematicSettingsHolder_RRLLL(); holder.Reset(); break;
				case ChannelKinematics.NullTransform:	holder = new KinematicSettingsHolder_XYZ(); holder.Reset(); break;
			}
		}

		public override string ToString()
		{
			return "Параметры кинематики канала";
		}
	
		[DisplayName("Тип кинематики")]
		[Description("Задание типа кинематики для канала")]
		[Category("Задание типа кинематики канала"), TypeConverter(typeof(EnumTypeConverter)), PropertyOrder(1)]
		public ChannelKinematics Type
		{
			get
			{
				return kinematics_type;
			}
			set
			{
				// With an equal value the switch is skipped, so the current values stay. Callers
				// that load data set Type first and fill the settings afterwards, because a change
				// here replaces the object and would wipe values that were filled in earlier.
				if (value != kinematics_type)
				{
					switch (value)
					{
						case ChannelKinematics.LLLRR:	holder = new KinematicSettingsHolder_LLLRR(); holder.Reset(); break;
						case ChannelKinematics.RLLLR:	holder = new KinematicSettingsHolder_RLLLR(); holder.Reset(); break;
						case ChannelKinematics.RRLLL:	holder = new KinematicSettingsHolder_RRLLL(); holder.Reset(); break;
						case ChannelKinematics.NullTransform:	holder = new KinematicSettingsHolder_XYZ(); holder.Reset(); break;
					}
				}
				// The value is stored after the switch whether or not a case matched it.
				kinematics_type = value;
			}
		}

		[Category("Параметры кинематики канала"), DisplayName("Настройки кинематической схемы"), Description("Настройки кинематической схемы для канала.")]
		[PropertyOrder(2)]
		public BaseKinematicSettingsHolder KinematicParams
		{
			get
			{
				return holder;
			}
		}

	}
}
