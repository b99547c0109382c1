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

        /// <summary>
        /// Позиция привода в дискретах, переведённая в единицы оси ("12.500 мм").
        /// </summary>
        public static string GetFormattedPos(DriveMachParamHolder drive, CommonMotionType cmt, Int32 discr)
        {
            double step = drive.GetPosDiscr(cmt, true);
            return (discr * step).ToString(GetFloatFormat(step), CultureInfo.InvariantCulture) + " " + EnumUtilities.GetPosUnit(cmt);
        }

        /// <summary>
        /// Скорость привода в дискретах, переведённая в единицы оси ("50.00 мм/сек").
        /// </summary>
        public static string GetFormattedVel(DriveMachParamHolder drive, CommonMotionType cmt, Int32 discr)
        {
            double step = drive.GetVelDiscr(cmt, true);
            return (discr * step).ToString(GetFloatFormat(step), CultureInfo.InvariantCulture) + " " + EnumUtilities.GetVelUnit(cmt);
        }

        /// <summary>
        /// Момент в тысячных долях процента от максимального ("12.5 %").
        /// </summary>
        public static string GetFormattedTorq(Int16 torq)
        {
            return (torq / 1000.0).ToString("F1", CultureInfo.InvariantCulture) + " %";
        }

        /// <summary>
        /// Текст позиции и скорости, пока данных привода нет.
        /// </summary>
        public static string GetFormattedVelPosStart()
        {
            return "---";
        }

        /// <summary>
        /// Текст момента, пока данных привода нет.
        /// </summary>
        public static string GetFormattedTorqStart()
        {
            return "---";
        }

        /// <summary>
        /// Тип привода (обработчик прерываний из машинных параметров).
        /// </summary>
        public static string GetDrTypeString(byte driveType)
        {
            return EnumUtilities.GetDevHandlerString(driveType);
        }
    }
}
