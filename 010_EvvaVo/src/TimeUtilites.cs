/*
 * Time helpers: waits that keep the application message loop pumping, conversions between uint
 * Unix seconds and DateTime, and P/Invoke declarations for the Windows multimedia timer-resolution
 * calls. The conversions catch and log exceptions and report failure through a false return
 * instead of throwing.
 */
namespace EvvaVo
{
    using System;
    using System.Threading;
    using System.Runtime.InteropServices;
    using System.Linq.Expressions;

    public class TimeUtilites
    {
        // UNIX timestamp - elapsed time since Jan 1, 1970 (UTC) in seconds
        #region Public API

        public static void SleepDoEvents(int time_in_ms)
        {
            // Short waits sleep once; longer ones sleep in 100 ms slices with a message pump after
            // each, rounding up to a whole slice, so 250 ms actually waits 300 ms.
            const int split_max = 100;
            if (time_in_ms <= split_max)
            {
                Thread.Sleep(time_in_ms);
                return;
            }
            while (time_in_ms > 0)
            {
                // Спим 100 мс
                Thread.Sleep(split_max);
                // Пропускаем сообщения
                NcApplication.DoEvents();
                // Уменьшаем общее время сна
                time_in_ms -= split_max;
            }
        }
        /// <summary>
        /// Spins on DoEvents without sleeping until more than time_in_ms wall-clock milliseconds
        /// have passed, keeping the thread busy for the whole period.
        /// </summary>
        public static void DoEvents(int time_in_ms)
        {
            DateTime now = DateTime.Now;
            while (true)
            {
                if ((DateTime.Now - now).TotalMilliseconds > time_in_ms)
                {
                    break;
                }
                NcApplication.DoEvents();
            }
        }
        public static bool UnixTimeToDateTime(uint unixTime, out DateTime dateTime)
        {
            dateTime = DateTime.Now;
            try
            {
                // The result has Kind Unspecified; 86400, for example, gives midnight of 2 January
                // 1970.
                dateTime = new DateTime(1970, 1, 1, 0, 0, 0).AddSeconds(unixTime);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return false;
            }

            return true;
        }
        public static bool UnixTimeToLocalDateTime(uint unixTime, out DateTime dateTime)
        {
            dateTime = DateTime.Now;
            try
            {
                UnixTimeToDateTime(unixTime, out dateTime);
                // ToLocalTime treats an Unspecified value as UTC, which matches the Unix epoch.
                dateTime = dateTime.ToLocalTime();
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return false;
            }

            return true;
        }
        public static bool DateTimeToUnixTime(DateTime dt, out uint unixTime)
        {
            unixTime = 0;
            try
            {
                DateTime origLocal = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                // Subtraction ignores DateTime.Kind, so dt's clock reading is counted from the
                // epoch as is; 1970-01-01 00:01:40 gives 100, with fractional seconds truncated.
                TimeSpan diffLocal = dt - origLocal;

                unixTime = (uint)(diffLocal.TotalSeconds);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return false;
            }

            return true;
        }
        #endregion

        public sealed class WinApi
        {
            /// <summary>
            /// timeBeginPeriod and timeEndPeriod are meant to be called in matching pairs with the
            /// same value; they change the system timer resolution that governs Thread.Sleep
            /// granularity.
            /// </summary>
            [DllImport("winmm.dll", EntryPoint = "timeBeginPeriod", SetLastError = true)]
            [System.Security.SuppressUnmanagedCodeSecurity]
            public static extern uint TimeBeginPeriod(uint uMilliseconds);

            [DllImport("winmm.dll", EntryPoint = "timeEndPeriod", SetLastError = true)]
            [System.Security.SuppressUnmanagedCodeSecurity]
            public static extern uint TimeEndPeriod(uint uMilliseconds);        
        }
    }
}
