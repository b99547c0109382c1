using System;

namespace FBComponents
{
    /// <summary>
    /// Класс предназначен для добавления атрибута, указывающего допустимый диапазон значений свойства.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class MinMaxAttribute : Attribute
    {
        // Минимальное значение.
        public decimal Min { get; private set; }

        // Максимальное значение.
        public decimal Max { get; private set; }

        // Инкремент (шаг изменения).
        public decimal Increment { get; private set; }

        // Количество знаков после запятой.
        public int DecimalPlaces { get; private set; }

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="max">Максимальное значение.</param>
        public MinMaxAttribute(ushort max)
            : this(0, max, 1, 0)
        {
        }

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="min">Минимальное значение.</param>
        /// <param name="max">Максимальное значение.</param>
        /// <param name="increment">Инкремент (шаг изменения). По умолчанию 1.</param>
        public MinMaxAttribute(int min, int max, int increment = 1)
            : this(min, max, increment, 0)
        {
        }

        /// <summary>
        /// Конструктор класса.
        /// </summary>
        /// <param name="min">Минимальное значение.</param>
        /// <param name="max">Максимальное значение.</param>
        /// <param name="increment">Инкремент (шаг изменения).</param>
        /// <param name="decimalPlaces">Количество знаков после запятой.</param>
        public MinMaxAttribute(decimal min, decimal max, decimal increment = 1, int decimalPlaces = 0)
        {
            Min = min;
            Max = max;
            Increment = increment;
            DecimalPlaces = decimalPlaces;
        }

        /// <summary>
        /// Метод проверяет, находится ли значение в заданном диапазоне.
        /// </summary>
        public bool IsInRange(object value)
        {
            // Any value Convert.ChangeType can turn into decimal is accepted; a null or
            // non-convertible value throws instead of returning false. Both bounds are inclusive.
            decimal tmp = (decimal)Convert.ChangeType(value, typeof(decimal));
            return tmp <= Max && tmp >= Min;
        }

        /// <summary>
        /// Метод, если необходимо, корректирует переданное значение так, чтобы оно было в заданном диапазоне.
        /// </summary>
        public decimal PutInRange(object value)
        {
            // Clamps rather than rejects: with Min 0 and Max 100, an input of 150 gives 100 and -5
            // gives 0. Values inside the range pass through unchanged.
            decimal tmp = (decimal)Convert.ChangeType(value, typeof(decimal));

            // Min is not checked against Max; if Min is above Max, any value above Max is returned
            // as Max even though it is below Min.
            if (tmp > Max)
            {
                tmp = Max;
            }
            else if (tmp < Min)
            {
                tmp = Min;
            }

            return tmp;
        }
    }
}
