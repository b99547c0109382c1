/*
 * Presents one drive's dry-friction compensation settings, read from a DRIVE_REG_INFO_DATA_T
 * record, as read-only, display-scaled properties that PropertySorter orders by PropertyOrder.
 * Every getter reads the held record, so calling ChangeData makes all properties and ToString
 * reflect the new data. ToString combines the type name with the left and right parameters.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace EvvaVo
{
	[TypeConverter(typeof(PropertySorter))]
	[RefreshProperties(RefreshProperties.All)]
	public class DryFrictionCompensHolder
	{
		/// <summary>
		/// Single source for every getter; replaced wholesale by ChangeData.
		/// </summary>
		protected DRIVE_REG_INFO_DATA_T _data;

		public DryFrictionCompensHolder(DRIVE_REG_INFO_DATA_T data)
		{
			_data = data;
		}

		public void ChangeData(DRIVE_REG_INFO_DATA_T data)
		{
			_data = data;
		}

		[DisplayName("Вид компенсации сухого трения")]
		[Description("Вид компенсации сухого трения.")]
		[PropertyOrder(1)]
		public string DryFrictionCompensType
		{
			get
			{
				// An integer outside the enum's defined values shows as "(Null)" instead of a bare
				// number.
				if (Enum.IsDefined(typeof(RegDryFrictionCompensTypes), (RegDryFrictionCompensTypes)_data.sint32_RPI_DryFrictionCompensType))
					return ((RegDryFrictionCompensTypes)_data.sint32_RPI_DryFrictionCompensType).ToString();
				else
					return "(Null)";

			}
			// Assignments are discarded, so displayed values always come from _data.
			set { }
		}

		[DisplayName("Время компенсации сухого трения влево")]
		[Description("Время компенсации сухого трения влево, мс")]
		[PropertyOrder(20)]
		public double DryFrictionCompensTimeMs_L
		{
			// Stored in microseconds and shown in milliseconds, e.g. 2500 gives 2.5.
			get { return (double)_data.sint32_RPI_DryFrictionCompensTimeMks_L / 1000; }
			set { }
		}

		[DisplayName("AddK_L")]
		[Description("Доп. Кус компенсации сухого трения влево")]
		[PropertyOrder(21)]
		public double DryFrictionCompensAddK_L
		{
			// Stored scaled by a million, e.g. 1500000 gives 1.5.
			get { return (double)_data.sint32_RPI_DryFrictionCompensAddK_L / 1000000; }
			set { }
		}

		[DisplayName("AddPos_L")]
		[Description("Доп. поз компенсации сухого трения влево в дискретах привода")]
		[PropertyOrder(22)]
		public double DryFrictionCompensAddPos_L
		{
			// Raw drive discretes, shown unscaled.
			get { return _data.sint32_RPI_DryFrictionCompensAddPos_L; }
			set { }
		}

		[DisplayName("Время компенсации сухого трения вправо")]
		[Description("Время компенсации сухого трения вправо, мс")]
		[PropertyOrder(30)]
		public double DryFrictionCompensTimeMs_R
		{
			get { return (double)_data.sint32_RPI_DryFrictionCompensTimeMks_R / 1000; }
			set { }
		}

		[DisplayName("AddK_R")]
		[Description("Доп. Кус компенсации сухого трения вправо")]
		[PropertyOrder(31)]
		public double DryFrictionCompensAddK_R
		{
			get { return (double)_data.sint32_RPI_DryFrictionCompensAddK_R / 1000000; }
			set { }
		}

		[DisplayName("AddPos_R")]
		[Description("Доп. поз компенсации сухого трения вправо в дискретах привода")]
		[PropertyOrder(32)]
		public double DryFrictionCompensAddPos_R
		{
			get { return _data.sint32_RPI_DryFrictionCompensAddPos_R; }
			set { }
		}

		/// <summary>
		/// Unlike the DryFrictionCompensType property, an undefined value falls back to off here,
		/// so ToString treats it like off.
		/// </summary>
		RegDryFrictionCompensTypes GetDryFrictionCompensType()
		{
			if (Enum.IsDefined(typeof(RegDryFrictionCompensTypes), (RegDryFrictionCompensTypes)_data.sint32_RPI_DryFrictionCompensType))
				return (RegDryFrictionCompensTypes)_data.sint32_RPI_DryFrictionCompensType;
			else
				return RegDryFrictionCompensTypes.off;
		}
		public override string ToString()
		{
			string s = DryFrictionCompensType;
			RegDryFrictionCompensTypes dryFCompType = GetDryFrictionCompensType();
			double timeL = DryFrictionCompensTimeMs_L,
				addKL = DryFrictionCompensAddK_L,
				addPosL = DryFrictionCompensAddPos_L;
			double timeR = DryFrictionCompensTimeMs_R,
				addKR = DryFrictionCompensAddK_R,
				addPosR = DryFrictionCompensAddPos_R;
			// Only type k appends the six parameters; any other type returns just the name. "F0"
			// rounds time to whole milliseconds, e.g. 2.4 prints as "2".
			if (dryFCompType == RegDryFrictionCompensTypes.k)
			{
				s += ", " + "time_l = " + timeL.ToString("F0");
				s += ", " + "addK_l = " + addKL.ToString("G");
				s += ", " + "addPos_l = " + addPosL.ToString("G");

				s += ", " + "time_r = " + timeR.ToString("F0");
				s += ", " + "addK_r = " + addKR.ToString("G");
				s += ", " + "addPos_r = " + addPosR.ToString("G");
			}
			else
			{
				return s;
			}

			return s;

		}

	}
}
