/*
 * Fixed-layout structs for copying a channel machine-parameter block to and from unmanaged memory.
 * Pack = 1 removes all padding, so each field's offset is the sum of the marshalled sizes before
 * it. Changing any field's type or array length therefore moves every later field.
 * ChannelGMTFunc_t and ChannelM_t records sit inside ChannelMachParam_t as inline fixed-length
 * arrays, and each ChannelM_t in turn holds eight ChannelFuncCfg_t records inline. Array fields
 * are null in a default-constructed struct and must be allocated to their SizeConst lengths before
 * marshalling.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EvvaVo
{
    /// <summary>
    /// Marshals as 3 bytes, with number at offset 0 and flags at offset 2, since Pack = 1 adds no
    /// padding.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ChannelGMTFunc_t
    {
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 number;

        [MarshalAs(UnmanagedType.U1)]
        public Byte flags;
    }

    /// <summary>
    /// Marshals as 68 bytes: the signed 4-byte number followed by eight inline 8-byte
    /// ChannelFuncCfg_t records, so ChanFuncCfg must hold eight elements when marshalled.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ChannelM_t
    {
        [MarshalAs(UnmanagedType.I4)]
        public Int32 number;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public ChannelFuncCfg_t[] ChanFuncCfg;
    }

    /// <summary>
    /// Offsets here come only from declaration order and MarshalAs sizes; a later worked offset
    /// shifts whenever an earlier field changes.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ChannelMachParam_t
    {
        /// <summary>
        /// Although private, these two 4-byte fields still take offsets 0 and 4 in the marshalled
        /// layout; without them FeedControl would move from offset 8 to 0.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        [Reserve]
        private UInt32 m_pGlobalMachParam;
        [MarshalAs(UnmanagedType.U4)]
        [Reserve]
        private UInt32 m_pNcMachParam;
        [MarshalAs(UnmanagedType.U1)]
        public Byte FeedControl;
        [MarshalAs(UnmanagedType.U1)]
        public Byte channel_enabled;
        [MarshalAs(UnmanagedType.U1)]
        public Byte FeedCurve;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_virt_mode;
        /// <summary>
        /// MaxFeed starts at offset 12, after the four single-byte fields at 8 to 11; it and
        /// ContourPrecision are 4-byte floats, not doubles.
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public Single MaxFeed;
        [MarshalAs(UnmanagedType.R4)]
        public Single ContourPrecision;
        [MarshalAs(UnmanagedType.U4)]
        [Reserve]
        public UInt32 uint32_rtc_buffer_size;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 pos_discr;
        /// <summary>
        /// Each 128-element double table takes 1024 bytes inline: FeedrateTable starts at offset
        /// 28, SpeedrateTable at 1052 and reservedArray1 at 2076.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public Double[] FeedrateTable;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public Double[] SpeedrateTable;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        [Reserve]
        public Double[] reservedArray1;
        /// <summary>
        /// A single inline 68-byte ChannelM_t at offset 3100, so its own eight-entry ChanFuncCfg
        /// array is marshalled inside this struct.
        /// </summary>
        public ChannelM_t reset_cfg;
        /// <summary>
        /// jog_rel_mode sits at offset 3168, which leaves the two following UInt16 fields on odd
        /// offsets; Pack = 1 allows that.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public Byte jog_rel_mode;
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 accelerating_time_factor;
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_m_func_time_ms;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 152)]
        [Reserve]
        public Byte[] reserved_arr_x;
        [MarshalAs(UnmanagedType.R8)]
        public Double dContourSamplingFactor;
        [MarshalAs(UnmanagedType.R8)]
        public Double dAngularAccuracy;
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_AxOvlFactor;
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_JerkOvlFactor;
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_LAFrequency;
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_LASmoothFactor;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_MaxAccelSoftMode;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_AccelCurveFactor;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_JerkCurveFactor;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_LAImperativeDirChangeStop;
        /// <summary>
        /// 256 inline 3-byte records, 768 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public ChannelGMTFunc_t[] MTFunctions;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        [Reserve]
        public UInt32[] reservedArray3;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 m_CubicSplineBlocksCount;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 macro_period_in_timer_periods;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 translate_period_in_timer_periods;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_eq_max_depth;
        /// <summary>
        /// GFunctions takes 768 bytes, and MTFunctions_old after it has only 64 entries, 192 bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public ChannelGMTFunc_t[] GFunctions;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public ChannelGMTFunc_t[] MTFunctions_old;
        /// <summary>
        /// The marshaller treats this as a raw 512-byte buffer, not a string, so any text in it has
        /// to be encoded and decoded by the code that reads or writes it.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        [String16]
        public Byte[] chan_descr;
        [MarshalAs(UnmanagedType.U1)]
        public Byte _AxSp1Num;
        [MarshalAs(UnmanagedType.U1)]
        public Byte _AxSp2Num;
        [MarshalAs(UnmanagedType.U1)]
        public Byte _AxSp3Num;
        [MarshalAs(UnmanagedType.U1)]
        public Byte _AxSp4Num;
        [MarshalAs(UnmanagedType.U1)]
        public Byte _ext_interpolator_enabled;
        [MarshalAs(UnmanagedType.U1)]
        public Byte _ToolMagNum;
        [MarshalAs(UnmanagedType.U1)]
        public Byte _plc_control_enabled;
        [MarshalAs(UnmanagedType.U1)]
        public Byte _plc_errors_enabled;
        [MarshalAs(UnmanagedType.U1)]
        public Byte _plc_control_program_enabled;
        [MarshalAs(UnmanagedType.U1)]
        public Byte _uint8_max_stop_wait_time_sec;
        [MarshalAs(UnmanagedType.U1)]
        public Byte _uint8_fire_info_state_msg;
        [MarshalAs(UnmanagedType.U1)]
        public Byte _uint8_fire_error_state_msg;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 _min_feed_over;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 _max_feed_over;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 _min_spindle_over;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 _max_spindle_over;
        /// <summary>
        /// Ten inline ChannelM_t records of 68 bytes each, 680 bytes in total, each carrying its
        /// own eight function records.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public ChannelM_t[] ChannelM;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 _max_plc_timeout_ms;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 _uint32_cplcm_G110_G111_offset;
        /// <summary>
        /// Marshalled as exactly four bytes, so the array must have four elements.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public Byte[] DefChanHandwheelAxNum;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 _drv_lookahead_depth;
    }
}
