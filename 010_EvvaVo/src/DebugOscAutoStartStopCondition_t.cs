/*
 * Defines a byte-exact layout for interop marshaling. Sequential layout with Pack = 1 keeps the
 * fields in declaration order with no padding, and the scalar MarshalAs attributes fix widths of
 * one, four or eight bytes. A default instance leaves reserved null, whereas
 * CreateStartStopCondition supplies the array.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    [Serializable()]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    [TypeConverterAttribute(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public struct DebugOscAutoStartStopCondition_t
    {
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_OscAutoStartStopReasons;

        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_chan_num;

        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_ax_num;

        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_dr_num;

        public DRV_DATA_FPOS_T file_pos;

        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_cplm_shift;

        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_comp_cond;

        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_value;

        [MarshalAs(UnmanagedType.U8)]
        public UInt64 uint64_rel_time_mks;

        [MarshalAs(UnmanagedType.U8)]
        public UInt64 uint64_abs_time_mks;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 112)]
        public byte[] reserved;

        public static DebugOscAutoStartStopCondition_t CreateStartStopCondition()
        {
            DebugOscAutoStartStopCondition_t res = new DebugOscAutoStartStopCondition_t();
            // Allocates exactly the 112 bytes that SizeConst declares; all other fields stay zero.
            res.reserved = new byte[112];
            return res;
        }
    }
}
