/*
 * Declares fixed binary layouts for drive machine parameters, positions, reducer ratios,
 * reference-run data and reposition commands, plus the enums that name their coded values. Each
 * struct uses sequential or explicit layout with Pack = 1 and a MarshalAs on its fields, so the
 * marshaler places fields back to back with no padding. DriveMachParam_t embeds the smaller
 * structs by value, so changing any of them moves every later field. Fixed-size arrays use
 * ByValArray, and their length must equal SizeConst when marshaled.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// A ratio in 8 bytes: signed numerator over unsigned denominator, so only the numerator
    /// carries a sign, e.g. -3/4 is numerator -3 and denominator 4.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DriveReducerData_t
    {
        [MarshalAs(UnmanagedType.I4)]
        public Int32 numerator;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 denominator;
    }

    /// <summary>
    /// Same leading 8 bytes as DriveReducerData_t, then post_shift at offset 8 and the 64-bit
    /// pre_shift at offset 12, 20 bytes in all; with Pack = 1 the Int64 is not 8-byte aligned.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DriveReducerDataEx_t
    {
        [MarshalAs(UnmanagedType.I4)]
        public Int32 numerator;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 denominator;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 post_shift;
        [MarshalAs(UnmanagedType.I8)]
        public Int64 pre_shift;
    }

    /// <summary>
    /// Eight bytes: a 32-bit position, the _used byte and three reserve bytes, so arrays of it step
    /// by 8, e.g. HomePositions takes 8 × 8 = 64 bytes.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DrivePosition_t
    {
        [MarshalAs(UnmanagedType.I4)]
        public Int32 _pos;
        [MarshalAs(UnmanagedType.U1)]
        public Byte _used;
        [MarshalAs(UnmanagedType.U1)]
        public Byte _reserve1;
        [MarshalAs(UnmanagedType.U1)]
        public Byte _reserve2;
        [MarshalAs(UnmanagedType.U1)]
        public Byte _reserve3;
    }

    /// <summary>
    /// Six 32-bit fields, 24 bytes in all; ref_flags is kept as a raw UInt32, not a typed enum.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DriveRefData_t
    {
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 ref_flags;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 high_approach_speed;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 low_approach_speed;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 left_pos;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 right_pos;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 zero_pos;
    }

    /// <summary>
    /// Field order here is the binary order with no padding: mm_per_turn starts at offset 14 (1 + 1
    /// + 4 + 4 + 4), uint32_regulatorType at 64 after the 16 reserve bytes, and regulator_k fills
    /// offsets 68 to 323 (64 × 4). Adding, removing or resizing a field shifts every offset after
    /// it.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DriveMachParam_t
    {
        [MarshalAs(UnmanagedType.U1)]
        public Byte driveType;
        [MarshalAs(UnmanagedType.U1)]
        public Byte enabled;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 address;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 axis_index;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 hedgehogs_per_turn;
        [MarshalAs(UnmanagedType.R8)]
        public Double mm_per_turn;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 hedgehogs_per_turn_in_second;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 home_position;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 deltapos;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 cycle_time_mks;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 min_position;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 max_position;
        /// <summary>
        /// One byte each, the same width as DriveSwitchFlags, so casting either value to that enum
        /// keeps every bit.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public Byte physSwitchFlags;
        [MarshalAs(UnmanagedType.U1)]
        public Byte onSwitchFlags;
        /// <summary>
        /// Sixteen reserve bytes at offsets 48 to 63; like every ByValArray field, this is null in
        /// a default-constructed struct, and its length must equal SizeConst when marshaled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        [Reserve]
        public Byte[] param_reserved;

        /// <summary>
        /// UInt32, the same underlying type as DriveRegulatorTypes, so casts between them are
        /// exact; the 64 coefficients after it take 256 bytes, and in 16.16 form a gain of 1.5 is
        /// stored as 98304 (1.5 × 65536).
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_regulatorType;

        // * коэфициенты регулятора, пока как 16.16
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64, ArraySubType = UnmanagedType.I4)]
        public Int32[] regulator_k;

        /// <summary>
        /// Seven UInt32 limits and tolerances start here at offset 324 and end at 351.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_reach_pos_time_limit_mks;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_reach_pos_counter_limit;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_pos_const_tolerance;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_reach_vel_time_limit_mks;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_reach_vel_counter_limit;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_vel_null_const_tolerance;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_vel_const_tolerance;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_vel_tolerance_percent;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_vel_compare_kind;

        /// <summary>
        /// The two reserve bytes bring the offset to 356, where max_data starts.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        [Reserve]
        public Byte uint8_reserve1;
        [MarshalAs(UnmanagedType.U1)]
        [Reserve]
        public Byte uint8_reserve2;

        /// <summary>
        /// Embedded by value, so every later offset in this struct depends on the size of
        /// DRIVE_MAX_DATA_T.
        /// </summary>
        public DRIVE_MAX_DATA_T max_data;
        [MarshalAs(UnmanagedType.U8)]
        public UInt64 uint64_io_address;

        /// <summary>
        /// Each mask is a single byte and can select any of 8 bits; e.g. 0x05 selects bits 0 and 2.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_step_mask;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_dir_mask;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_enable_mask;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_inverse_mask;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_delay_time_mks;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_imp_time_mks;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_drv_time_const_1_mks;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_drv_time_const_2_mks;

        /// <summary>
        /// Ten single-byte sensor numbers, each 0 to 255, laid out consecutively up to
        /// uint8_num_sensor_zero_pos.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_num_sensor_pos_drv;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_num_sensor_vel_drv;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_num_sensor_pos_target;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_num_sensor_vel_target;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_num_sensor_torq_drv;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_num_sensor_left_limit;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_num_sensor_right_limit;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_num_sensor_left_ref;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_num_sensor_right_ref;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_num_sensor_zero_pos;

        /// <summary>
        /// A 64-byte block tagged String16; the array must hold exactly 64 elements when marshaled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        [String16]
        public Byte[] drv_descr;

        // * роль оси
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_driveRole;

        // * номер ведущей оси для режима "slave"
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_masterNum;
        /// <summary>
        /// Stored inline as 8 bytes, directly after the one-byte uint8_masterNum.
        /// </summary>
        public DriveReducerData_t _master_ratio;

        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_plc_confirm_activate;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_plc_confirm_deactivate;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_init_cmd_mode;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_no_autoset_resolution;

        // * параметры имитатора
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_v_probe_dist_percent;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_v_auto_handle_limits;
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_v_ready_time_sec;

        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_v_init_pos;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_v_ext_enc_shift;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_v_pos_noise;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_v_vel_noise;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_v_zero_switch_width;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        [Reserve]
        public Byte[] virt_param_reserved;

        /// <summary>
        /// Eight DriveReducerData_t values stored inline, 8 × 8 = 64 bytes; the array must have
        /// exactly 8 elements.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public DriveReducerData_t[] Reducers;

        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_active_reducer_number;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_plc_confirm_run;

        /// <summary>
        /// Eight inline DrivePosition_t entries take 64 bytes, and InitPosition after them adds 8
        /// more.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public DrivePosition_t[] HomePositions;

        public DrivePosition_t InitPosition;

        [MarshalAs(UnmanagedType.U8)]
        public UInt64 uint64_pos_mask;
        [MarshalAs(UnmanagedType.U8)]
        public UInt64 uint64_vel_mask;
        [MarshalAs(UnmanagedType.U8)]
        public UInt64 uint64_torq_mask;

        /// <summary>
        /// These 15 reserve bytes plus the single byte after them make a 16-byte span.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
        [Reserve]
        public Byte[] reserved1;

        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_num_sensor_probe_pos;

        /// <summary>
        /// DriveCheckMotionParams_t is embedded by value, so its size shifts everything after it.
        /// </summary>
        public DriveCheckMotionParams_t check_motion_params;

        /// <summary>
        /// A 64-byte block tagged String8; its length must be exactly 64 when marshaled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        [String8]
        public Byte[] startup_filename;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_startup_param_write_repeat;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_startup_param_write_delay_ms;

        /// <summary>
        /// Extended ratio stored inline as 20 bytes, laid out as in DriveReducerDataEx_t.
        /// </summary>
        public DriveReducerDataEx_t input_ranger;

        /// <summary>
        /// Fifteen reserve bytes plus uint8_inversion make a 16-byte span, as with reserved1.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
        [Reserve]
        public Byte[] reserved2;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_inversion;
        /// <summary>
        /// A second DRIVE_MAX_DATA_T, the same type and size as max_data.
        /// </summary>
        public DRIVE_MAX_DATA_T limit_data;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_jerk_feed;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_jerk_rapid;

        public DRIVE_INIT_DATA_T init_oper_data;

        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_compens_using_kind;

        /// <summary>
        /// The 24-byte DriveRefData_t sits inline, and a 120-byte reserve tail closes the struct.
        /// </summary>
        public DriveRefData_t drive_ref_data;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 120)]
        [Reserve]
        public Byte[] reserved;
    }

    /// <summary>
    /// Explicit values 0 to 3 on a 32-bit base type; None = 0 is also the default value.
    /// </summary>
    public enum EtherCATMode : uint
    {
        None = 0,
        FreeRun = 1,
        SyncManager = 2,
        DistributedClock = 3
    }

    /// <summary>
    /// Each member carries a Description for display text; values run 0 to 7 without gaps, and None
    /// = 0 is the default.
    /// </summary>
    public enum DriveRegulatorTypes : uint
    {
        [Description("Отключен")]
        None = 0,
        [Description("PosVelSimple")]
        PosVelSimple = 1,
        [Description("PosVelPid")]
        PosVelPid = 2,
        [Description("PosSimple")]
        PosSimple = 3,
        [Description("PosPid")]
        PosPid = 4,
        [Description("0 на выходе")]
        RefZeroVel = 5,
        [Description("Внешний")]
        OuterPosVelSimple = 6,
        [Description("PosVelAdv")]
        PosVelAdv = 7
    }

    /// <summary>
    /// Byte-sized; the stepping states use 0 to 11 while EndOK and Error sit apart at 100 and 101,
    /// so bytes 12 to 99 and above 101 match no named member.
    /// </summary>
    public enum DriveRefStates : byte
    {
        Inactive = 0,
        HighVel = 1,
        HighVelReturn = 2,
        LowVel = 3,
        LowVelReturn = 4,
        SearchL = 5,
        SearchR = 6,
        OnZeroSwitch = 7,
        GoToLHighVel = 8,
        GoToRLowVel = 9,
        GoToRHighVel = 10,
        GoToLLowVel = 11,
        EndOK = 100,
        Error = 101
    };

    /// <summary>
    /// A fixed 776-byte command: two 32-bit numbers (8 bytes), 32 positions of 8 bytes (256) and a
    /// 512-byte reserve.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DrivesReposCmdData_t
    {
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 channelNumber;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 rtcRecordNumber;

        /// <summary>
        /// Exactly 32 elements are required when marshaled, and every slot takes its 8 bytes
        /// whatever it holds.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public DrivePosition_t[] positions;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        public Byte[] reserved;
    }

    /// <summary>
    /// Byte-sized role code with display descriptions; Master = 0 is the default value.
    /// </summary>
    public enum DriveRole : byte
    {
        [Description("Ведущий")]
        Master = 0,
        [Description("Ведомый по позиции")]
        SlavePos = 1,
        [Description("Ведомый по скорости")]
        SlaveVel = 2,
        [Description("Ведомый по скорости и позиции")]
        SlavePosVel = 3,
        [Description("Ведомый по моменту")]
        SlaveTorque = 4
    }

    /// <summary>
    /// The values are single bits 0x01 to 0x80 filling one byte, but the enum has no [Flags]
    /// attribute, so ToString on a combination such as Enable | Ready (0x14) prints the number, not
    /// member names.
    /// </summary>
    public enum DriveStateFlags : byte
    {
        Empty = 0x0,
        StopReached = 0x1,
        FreqReached = 0x2,
        Enable = 0x4,
        Active = 0x8,
        Ready = 0x10,
        EmStop = 0x20,
        ProbeTriggered = 0x40,
        IsReferred = 0x80
    }

    /// <summary>
    /// Explicit layout puts cur_state at byte 0 and cl_index at byte 1, 2 bytes in all; cur_state
    /// is marshaled as U1, so its KeyStateFlags value must fit in one byte.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public struct FKeyValue_t
    {
        [FieldOffset(0), MarshalAs(UnmanagedType.U1)]
        public KeyStateFlags cur_state;
        [FieldOffset(1), MarshalAs(UnmanagedType.U1)]
        public Byte cl_index;
    }

    /// <summary>
    /// All 16 bits are named. The low six share positions with DriveSwitchFlags (0x08 is
    /// ProbeSensor here and LimitSensor there), so status &amp; 0x3F gives that byte. Example:
    /// PowerOn | Enable | Ready = 0x0800 | 0x0400 | 0x1000 = 0x1C00.
    /// </summary>
    [Flags]
    public enum DriveStatusFlags : UInt16
    {
        None = 0,
        LLimSw = 0x0001,
        RLimSw = 0x0002,
        ZeroSw = 0x0004,
        ProbeSensor = 0x0008,
        LProgLimSw = 0x0010,
        RProgLimSw = 0x0020,
        TorqMax = 0x0040,
        TempMax = 0x0080,
        EasyStartup = 0x0100,
        Active = 0x0200,
        Enable = 0x0400,
        PowerOn = 0x0800,
        Ready = 0x1000,
        Warning = 0x2000,
        Error = 0x4000,
        EmStop = 0x8000
    };

    /// <summary>
    /// NC = 0x521 (1313) stands apart from the consecutive codes 0 to 4.
    /// </summary>
    public enum DriveParametersFormat : Int32
    {
        Unknown = 0,
        VELRETOR     = 1,
        BR      = 2,
        TC2     = 3,
        TC2STARTUP = 4,
        NC = 0x521
    }

    /// <summary>
    /// None is 8, not 0, so a default DriveParamDataType is Bin.
    /// </summary>
    public enum DriveParamDataType : byte
    {
        Bin     = 0,
        UIntDec = 1,
        IntDec  = 2,
        UIntHex = 3,
        Text    = 4,
        UInt16id = 5,
        Float = 6,
        UInt32id = 7,
        None = 8
    }
}
