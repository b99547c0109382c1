/*
 * Presents a PID_REG_DATA_EX_T struct as text properties for a property grid. Each getter formats
 * one field from the wrapped struct, and each setter discards its input, so the values are
 * read-only. Gains are stored as integers in millionths. When the proportional gain is zero, the
 * other gains are shown as placeholders.
 */
using System.ComponentModel;
using EvvaVo;

namespace WinNcTestApp
{
	[TypeConverter(typeof(PropertySorter))]
	[RefreshProperties(RefreshProperties.All)]
	public class PidRegData
	{
		/// <summary>
		/// ChangeData replaces this value whole. Every getter reads it at call time, so no
		/// formatted value is cached.
		/// </summary>
		protected PID_REG_DATA_EX_T _data;

		public PidRegData(PID_REG_DATA_EX_T data)
		{
			ChangeData(data);
		}

		public void ChangeData(PID_REG_DATA_EX_T data)
		{
			_data = data;
		}

		[DisplayName("Вход")]
		[Description("Вход.")]
		[PropertyOrder(1)]
		public string In
		{
			get
			{
				return _data.prd.sint64_In.ToString();
			}
			set { }
		}

		[DisplayName("Выход")]
		[Description("Выход.")]
		[PropertyOrder(2)]
		public string Out
		{
			get
			{
				return _data.prd.sint64_Out.ToString();
			}
			set { }
		}

		[DisplayName("Накопитель")]
		[Description("Накопитель.")]
		[PropertyOrder(3)]
		public string Integr
		{
			get
			{
				return _data.prd.sint64_int_counter_discr.ToString();
			}
			set { }
		}

		[DisplayName("Пред. вход")]
		[Description("Пред. вход.")]
		[PropertyOrder(4)]
		public string PrevIn
		{
			get
			{
				return _data.prd.sint64_PrevIn.ToString();
			}
			set { }
		}

		[DisplayName("K")]
		[Description("K.")]
		[PropertyOrder(5)]
		public string K
		{
			get
			{
				// The gain is an integer in millionths, so 1500000 becomes 1.5 and F6 prints it as
				// 1.500000.
				double v = _data.sint32_k_prop;
				v /= (double)1000000;
				return v.ToString("F6");
			}
			set { }
		}

		public string GetK()
		{
			double v = _data.sint32_k_prop;
			v /= (double)1000000;
			// G6 keeps six significant digits and drops trailing zeros, so 1500000 gives 1.5 here
			// for the compact ToString line.
			return v.ToString("G6");
		}

		[DisplayName("K int")]
		[Description("K int")]
		[PropertyOrder(6)]
		public string K_int
		{
			get
			{
				// A zero proportional gain hides the integral gain as --- whatever its own value.
				if (_data.sint32_k_prop == 0) return "---";
				double v = _data.sint32_k_int;
				v /= (double)1000000;
				return v.ToString("F6");
			}
			set { }
		}

		[DisplayName("Int lim")]
		[Description("K int")]
		[PropertyOrder(7)]
		public string Int_lim
		{
			get
			{
				// The limit needs both the proportional gain and itself nonzero. It is printed
				// raw, without the million scaling.
				if (_data.sint32_k_prop == 0 || _data.sint32_k_in_int_lim == 0) return "---";
				return _data.sint32_k_in_int_lim.ToString("");
			}
			set { }
		}

		public string GetK_int()
		{
			if (_data.sint32_k_prop == 0) return "---";
			double v = _data.sint32_k_int;
			v /= (double)1000000;
			return v.ToString("G6");
		}

		public string GetK_diff()
		{
			if (_data.sint32_k_prop == 0) return "---";
			double v = _data.sint32_k_diff;
			v /= (double)1000000;
			return v.ToString("G6");
		}

		[DisplayName("K diff")]
		[Description("K diff")]
		[PropertyOrder(8)]
		public string K_diff
		{
			get
			{
				if (_data.sint32_k_prop == 0) return "---";
				double v = _data.sint32_k_diff;
				v /= (double)1000000;
				return v.ToString("F6");
			}
			set { }
		}

		[DisplayName("Проп. выход")]
		[Description("Пропорциональная компонента выхода")]
		[PropertyOrder(9)]
		public string PropOut
		{
			get
			{
				return _data.prd.sint64_PropOut.ToString();
			}
			set { }
		}

		[DisplayName("Инт. выход")]
		[Description("Интегральная компонента выхода")]
		[PropertyOrder(10)]
		public string IntOut
		{
			get
			{
				return _data.prd.sint64_IntOut.ToString();
			}
			set { }
		}

		[DisplayName("Дифф. выход")]
		[Description("Дифференциальная компонента выхода")]
		[PropertyOrder(11)]
		public string DiffOut
		{
			get
			{
				return _data.prd.sint64_DiffOut.ToString();
			}
			set { }
		}

		public override string ToString()
		{
			// A zero proportional gain reduces the summary to --- and the input. Otherwise it
			// reads like 1.5; 0.2; 0 100 -> (150, 20, 0).
			if (_data.sint32_k_prop == 0) return "--- " + In;
			return GetK() + "; " + GetK_int() + "; " + GetK_diff() + " " + In + " -> (" + PropOut + ", " + IntOut + ", " + DiffOut + ")";
		}
	}
}
