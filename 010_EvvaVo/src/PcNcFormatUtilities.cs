using System;
using System.Globalization;

namespace EvvaVo
{
    /// <summary>
    /// Форматирование времени и чисел для вывода оператору.
    /// </summary>
    public static class PcNcFormatUtilities
    {
        /// <summary>
        /// Интервал как "[d дн. ]чч:мм:сс[.ммм]"; миллисекунды выводятся, только если они есть.
        /// </summary>
        public static string GetStringTimeFromTimeSpan(TimeSpan ts)
        {
            string s = ts.Days > 0 ? ts.Days.ToString() + " дн. " : "";
            s += ts.Hours.ToString("D2") + ":" + ts.Minutes.ToString("D2") + ":" + ts.Seconds.ToString("D2");
            if (ts.Milliseconds > 0)
                s += "." + ts.Milliseconds.ToString("D3");
            return s;
        }

        /// <summary>
        /// Интервал в микросекундах; withMks - добавить остаток в микросекундах.
        /// </summary>
        public static string GetStringTimeFromMks(ulong mks, bool withMks)
        {
            string s = GetStringTimeFromTimeSpan(new TimeSpan((long)(mks / 1000) * TimeSpan.TicksPerMillisecond));
            if (withMks)
                s += " (" + mks.ToString() + " мкс)";
            return s;
        }

        /// <summary>
        /// Дата и время как "дд.ММ.гггг чч:мм:сс".
        /// </summary>
        public static string GetStringDataTime(DateTime dt)
        {
            return dt.ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Формат числа для ToString с таким количеством знаков после запятой, чтобы был виден шаг step.
        /// </summary>
        public static string GetFloatFormat(double step)
        {
            int digits = 0;
            step = Math.Abs(step);
            while (digits < 9 && step > 0 && step - Math.Floor(step + 1e-9) > 1e-9)
            {
                step *= 10;
                digits++;
            }
            return "F" + digits.ToString();
        }

        /// <summary>
        /// Число с decimals знаками после запятой (конечные нули отбрасываются),
        /// decimalSeparator - разделитель дробной части, groupSeparator - разделитель групп разрядов.
        /// </summary>
        public static string ConvertDoubleToString(double value, int decimals, string decimalSeparator, string groupSeparator)
        {
            NumberFormatInfo nfi = new NumberFormatInfo();
            nfi.NumberDecimalSeparator = decimalSeparator;
            nfi.NumberGroupSeparator = groupSeparator;
            return value.ToString("#,0." + new string('#', decimals), nfi);
        }
    }
}
