using System;


namespace PcNcTerminalCommon
{
    /// <summary>
    /// Hours include whole days so they don't wrap at 24. For example, 1 day 2 h 3 min 4 s gives
    /// "026:03:04", and 5 h gives "05:00:00".
    /// </summary>
    public static class TimeHelper
    {
        /// <summary>
        /// Builds a time string as hh:mm:ss for a timespan
        /// </summary>
        /// <param name="ts">TimeSpan</param>
        /// <returns>String</returns>
        public static string GetTimeString(TimeSpan ts)
        {
            // hours may be more than 2 digits
            string s = (ts.Days * 24 + ts.Hours).ToString(ts.Days > 0? "d3" : "d2") + ":" +
                       ts.Minutes.ToString("d2") + ":" +
                       ts.Seconds.ToString("d2");
            return s;
        }
    }
}
