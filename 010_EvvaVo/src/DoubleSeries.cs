using System;
using System.Collections.Generic;

namespace EvvaVo
{
	/// <summary>
	/// Класс списка double значений
	/// </summary>
	public class DoubleSeries : IDisposable
	{
		#region Конструкторы
		/// <summary>
		/// Any constructed instance is ready for use. Init is needed only after Dispose has cleared
		/// the list.
		/// </summary>
		public DoubleSeries()
		{
			double_list = new List<double>();
			if (double_list != null)
				isInit = true;
		}
		#endregion

		#region Поля и константы
		protected List<double> double_list;
		protected bool isInit = false;

		/// <summary>
		/// Минимально допустимое различие между значениями
		/// </summary>
		protected const double DBL_DELTA = 1000000.0; // Одна миллионная
		#endregion

		#region Public-члены класса
		public bool Init()
		{
			if (isInit) return true;
			double_list = new List<double>();
			if (double_list == null) return false;
			isInit = true;
			return true;
		}

		public void Dispose()
		{
			// Dispose can be called repeatedly. After it runs, AddItem returns false until Init is
			// called.
			if (!isInit) return;
			if (double_list != null)
			{
				double_list.Clear();
				double_list = null;
			}
			isInit = false;
		}

		/// <summary>
		/// Добавление нового значения в список
		/// </summary>
		/// <param name="value">Новое значение</param>
		/// <returns>true - если успешно, false - в противном случае</returns>
		public bool AddItem(double value)
		{
			// Each value is stored in normalized form, scaled into the range 10..100, so a series
			// works the same way at every power of ten. For example, adding 2, 20 or 2000 stores
			// 20.
			if (double_list == null) return false;
			value = NormalizeValue(value);
			if (double_list.Count <= 0)
			{
				double_list.Add(value);
				return true;
			}
			// The list is kept ascending and free of exact duplicates after normalization. A
			// duplicate still returns true.
			if (double_list.Contains(value)) return true;
			double cur_value = 0;
			int items = double_list.Count;
			for (int i = 0; i < items; i++)
			{
				cur_value = double_list[i];
				// The value is inserted before the first larger element, which keeps the list
				// ascending. If no element is larger, the value is appended.
				if (value < cur_value)
				{
					double_list.Insert(i, value);
					return true;
				}
			}
			double_list.Add(value);
			return true;
		}

		/// <summary>
		/// Очистка списка
		/// </summary>
		public void Clear()
		{
			if (double_list != null) 
				double_list.Clear();
		}

		/// <summary>
		/// Нормализация double значения: X.XXXXX * 10 ^ n
		/// </summary>
		/// <param name="value">Значение</param>
		/// <returns></returns>
		public double NormalizeValue(double value)
		{
			int exp = 0;
			bool sign = false;
			return NormalizeValue(value, out exp, out sign);
		}

		/// <summary>
		/// Нормализация double значения: X.XXXXX * 10 ^ n
		/// </summary>
		/// <param name="value">Значение</param>
		/// <param name="exp">Степень, в которую возводится 10</param>
		/// <param name="sign">Знак, с которым делали нормализацию</param>
		/// <returns></returns>
		public double NormalizeValue(double value, out int exp, out bool sign)
		{
			// The result is sign = true for zero or positive input and false for negative input.
			// Infinity and NaN are returned unscaled with exp = 0.
			exp = 0; sign = true;
			if (double.IsInfinity(value) || double.IsNaN(value) || (value == 0.0)) return value;
			if (value < 0) sign = false;
			value = Math.Abs(value);
			// The magnitude is scaled into the range 10..100, and exp counts the shifts. For
			// example, 0.0345 becomes 34.5 with exp = -3, and 2500 becomes 25 with exp = 2.
			// Exactly 100 is left as it is.
			while (value < 10.0)
			{
				value *= 10.0;
				exp--;
			}
			while (value > 100.0)
			{
				value /= 10.0;
				exp++;
			}
			return value;
		}

		/// <summary>
		/// Денормализация double значения: X.XXXXX * 10 ^ n
		/// </summary>
		/// <param name="value">Значение</param>
		/// <param name="exp">Степень, в которую возводится 10</param>
		/// <param name="sign">Знак, с которым делали денормализацию</param>
		/// <returns></returns>
		public double DenormalizeValue(double value, int exp, bool sign)
		{
			if (double.IsInfinity(value) || double.IsNaN(value)) return value;
			// This undoes the scaling of NormalizeValue. For example, 34.5 with exp = -3 becomes
			// 0.0345. A negative sign is applied last.
			while (exp > 0)
			{
				value *= 10.0;
				exp--;
			}
			while (exp < 0)
			{
				value /= 10.0;
				exp++;
			}
			if (!sign) value = -value;
			return value;
		}

		/// <summary>
		/// Округление заданного значения по списку
		/// </summary>
		/// <param name="value">Округляемое значение</param>
		/// <param name="bMin">Округлять вниз?</param>
		/// <returns></returns>
		public double GetRoundedValue(double value, bool bMin)
		{
			if (double.IsInfinity(value) || double.IsNaN(value) ||
				(value == 0.0) || (double_list == null)) return value;
			int exp = 0;
			bool sign = true;
			value = NormalizeValue(value, out exp, out sign);
			// The search walks the ascending list from its largest element downwards. It stops at
			// the first element that is not greater than the value, with max_value holding the
			// element just above it. The value 100 acts as the upper bound beyond the last
			// element.
			double min_value = 100, max_value = value;
			int count = double_list.Count - 1;
			// Worked example with the list {10, 20, 50} and the value 35. First min is 50 and max
			// is 100, then min is 20 and max is 50, and the walk stops. Rounding down gives 20 and
			// rounding up gives 50. The value 70 stops at min = 50, max = 100, so rounding up
			// gives 100, which is 10 at the next power of ten.
			while ((count >= 0) && (value < min_value))
			{
				max_value = min_value;
				min_value = double_list[count];
				count--;
			}
			if ((double_list.Count > 0) && (value < min_value))
			{
				max_value = min_value;
				min_value = double_list[double_list.Count - 1] / 10.0;
			}
			if (bMin)
			{
				// A value already equal to a bound is kept as it is, so values on the grid are
				// never moved.
				if (value == max_value)
					value = max_value;
				else
					value = min_value;
			}
			else
			{
				if (value == min_value)
					value = min_value;
				else
					value = max_value;
			}
			// The scaling and sign found above are restored. A negative input therefore rounds by
			// magnitude, so rounding "down" moves it towards zero.
			return DenormalizeValue(value, exp, sign);
		}

		/// <summary>
		/// Округление заданного значения по списку вниз
		/// </summary>
		/// <param name="value">Округляемое значение</param>
		/// <returns></returns>
		public double GetRoundedValueMin(double value)
		{
			return GetRoundedValue(value, true);
		}

		/// <summary>
		/// Округление заданного значения по списку вверх
		/// </summary>
		/// <param name="value">Округляемое значение</param>
		/// <returns></returns>
		public double GetRoundedValueMax(double value)
		{
			return GetRoundedValue(value, false);
		}

		/// <summary>
		/// Получить количество элементов в списке
		/// </summary>
		/// <returns>Количество элементов в списке</returns>
		public int GetItemsCount()
		{
			if (double_list == null) return 0;
			return double_list.Count;
		}

		/// <summary>
		/// Получить элемент списка по заданному индексу
		/// </summary>
		/// <param name="index">Индекс</param>
		/// <param name="value">Значение</param>
		/// <returns></returns>
		public ErrorCodes GetAt(int index, out double value)
		{
			value = 0;
			if ((double_list == null) || (index < 0) || (index >= double_list.Count))
				return ErrorCodes.GenericError;
			value = double_list[index];
			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Получение следующего от заданного значения значения
		/// </summary>
		/// <param name="value">Заданное значения</param>
		/// <returns>Следующее от заданного значение</returns>
		public double GetNextValue(double value)
		{
			if (double.IsInfinity(value) || double.IsNaN(value)) return value;
			double src_val = GetRoundedValueMax(value);
			// A value already on the grid would round to itself. In that case it is nudged up by
			// one part in a million, so the next grid value is returned. For example, with the
			// list {10, 20, 50}, the next value after 20 is 50 and the next value after 0.5 is 1.
			if (Math.Abs(src_val - value) < Math.Abs(value / DBL_DELTA)) // Если значения слишком близки (эпсилон - лямбда)
				src_val = GetRoundedValueMax(value * 1.000001);
			return src_val;
		}

		/// <summary>
		/// Получение предыдущего от заданного значения значения
		/// </summary>
		/// <param name="value">Заданное значения</param>
		/// <returns>Предыдущее от заданного значения</returns>
		public double GetPrevValue(double value)
		{
			if (double.IsInfinity(value) || double.IsNaN(value)) return value;
			double src_val = GetRoundedValueMin(value);
			// This mirrors GetNextValue. A value on the grid is nudged down by one part in a
			// million to reach the grid point below. For example, the previous value before 50 is
			// 20.
			if (Math.Abs(src_val - value) < Math.Abs(value / DBL_DELTA)) // Если значения слишком близки (эпсилон - лямбда)
				src_val = GetRoundedValueMin(value * 0.999999);
			return src_val;
		}

		/// <summary>
		/// Получить такую координату, чтобы левый край относительно этой координаты
		/// делился на равномерные интервалы длиной step
		/// </summary>
		/// <param name="left">Исходная левая координата</param>
		/// <param name="step">Шаг</param>
		/// <returns>Скорректированная левая координата</returns>
		public double GetLeftRoundValue(double left, double step)
		{
			if (double.IsInfinity(left) || double.IsNaN(left) ||
				double.IsInfinity(step) || double.IsNaN(step) ||
				(step <= 0)) return (left - step);
			// The search starts from a grid value near left - step and then moves in whole steps
			// until it crosses left. From above, it stops at the first value that is not greater
			// than left. From below, it stops at the first value that is not less than left.
			double new_val = GetPrevValue(left - step);
			if (new_val > left)
			{
				while (new_val > left) new_val -= step;
			}
			else
			{
				while (new_val < left) new_val += step;
			}
			return new_val;
		}
		#endregion

		#region Вспомогательные методы
		public double GetRoundStep(double width, uint points_count)
		{
			if (double.IsInfinity(width) || double.IsNaN(width) ||
				(points_count == 0) || (width <= 0)) return width;
			// The raw step is width / points_count, and it is rounded down to a grid value. The
			// rounded step is therefore never larger than the raw one, so at least points_count
			// intervals fit. For example, width 7 with 3 points and the list {10, 20, 50} gives
			// 2.33, which rounds to 2.
			double round_step = width / points_count;
			return GetPrevValue(round_step);
		}

		public double GetRoundStep(double left_value, double right_value, uint points_count)
		{
			if (double.IsInfinity(left_value) || double.IsNaN(left_value) ||
				double.IsInfinity(right_value) || double.IsNaN(right_value) ||
				(points_count == 0) || (left_value >= right_value)) return left_value;
			// This is the same as the width-based overload, using the span right - left. Invalid
			// or empty ranges return left_value as they are.
			double round_step = (right_value - left_value) / points_count;
			return GetPrevValue(round_step);
		}
		#endregion
	}
}
