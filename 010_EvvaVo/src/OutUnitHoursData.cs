/*
 * Byte-packed block of operating-time counters. Its properties present the second counts as
 * TimeSpan values and the two timestamps as local DateTime values through
 * TimeUtilites.UnixTimeToLocalDateTime.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace EvvaVo
{
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct OutUnitHoursData
    {
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 sum_work_time;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 cur_work_time;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 last_act_time;

        [MarshalAs(UnmanagedType.U8)]
        public UInt64 start_counter;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 first_act_time;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public UInt32[] op_data;

        public TimeSpan SumWorkTime
        {
            // The raw count is in seconds, so 3600 gives a one-hour span and 90 gives 1 minute 30
            // seconds.
            get { return new TimeSpan(0, 0, (int)sum_work_time); }
        }

        public TimeSpan CurWorkTime
        {
            get { return new TimeSpan(0, 0, (int)cur_work_time); }
        }

        public DateTime LastActDateTime
        {
            get
            {
                DateTime dt;
                // Whatever the conversion writes to dt is returned; its return value is not
                // checked.
                TimeUtilites.UnixTimeToLocalDateTime(last_act_time, out dt);
                return dt;
            }
        }

        public DateTime FirstActDateTime
        {
            get
            {
                DateTime dt;
                TimeUtilites.UnixTimeToLocalDateTime(first_act_time, out dt);
                return dt;
            }
        }
    }
}
