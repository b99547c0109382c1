using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace EvvaVo
{
    /// <summary>
    /// режимы интерфейса
    /// </summary>
    public enum DriveCmdMode : byte
    {
        /// <summary>
        /// Прямое управление
        /// </summary>
        [Description("Прямое управление")]
        None,
        /// <summary>
        /// Управление по скорости и позиции
        /// </summary>
        [Description("Управление по скорости и позиции")]
        VelPos,
        /// <summary>
        /// Управление по скорости (шпиндель)
        /// </summary>
        [Description("Управление по скорости (шпиндель)")]
        VelSpindle,
        /// <summary>
        /// Управление по позиции
        /// </summary>
        [Description("Управление по позиции")]
        CmdPos,
        /// <summary>
        /// Управление по скорости (не шпиндель)
        /// </summary>
        [Description("Управление по скорости (не шпиндель)")]
        VelNotSpindle
    };

    /// <summary>
    /// коды команд для привода
    /// </summary>
    public enum DriveCmdCodes : uint
    {
        /// <summary>
        /// Values are exchanged with the control kernel as raw numbers, so every member keeps its
        /// explicit or implied value; inserting a member in this run shifts every later code by
        /// one.
        /// </summary>
        Empty,
        SetPhysSwitchFlags,
        ClearA022, // сбросить ошибку привода A022
        /// <summary>
        /// GetOvers is 3, SetOver 4, SetExtOver 5.
        /// </summary>
        GetOvers = 3,
        SetOver,
        SetExtOver,
        /// <summary>
        /// Explicit value leaves 6 unassigned; SetStatus is 7 and the following members count on
        /// from 8 (GetCurValues) up to 50 (SetDrvReferred).
        /// </summary>
        SetStatus = 7,
        GetCurValues,
        SetCurValues,
        GetCmdValues,
        SetCmdValues,
        GetRegulator,
        SetRegulator,
        GetRegValues,
        GetReachConstData,
        SetReachConstData,
        GetMaxData,
        SetMaxData,
        GetAddData,
        SetAddData,
        GetZeroShift,
        SetCurSwitchFlags,
        ClearCurSwitchFlags,
        ReadAllCurSwitchFlags,
        WriteAllCurSwitchFlags,
        GetStepDirIo,
        SetStepDirIo,
        ChangeCmdMode,
        SetZeroShiftValue,
        SetDriveActivateFlag,
        SetDriveEnableFlag,
        ResetDriveStdData,
        InitDriveStdData,
        SetDriveReadyFlag,
        GetVirtDriveData,
        SetVirtDriveData,
        SetSdNullPos,
        GetDrvRegInfo,
        GetDrvData,
        SetDrvData,
        GetDrvSrcExtData,
        SetDrvSrcExtData,
        WriteRtControlBit,
        ReadRtStatusBit,
        GetCmdMode,
        GetCheckMotionConstData,
        SetCheckMotionConstData,
        SetCurValuesEx,
        GetCmdValuesEx,
        GetDrvCompensData,
        SetDrvCompensData,
        /// <summary>
        /// New codes go after this member, never in the middle, so existing numbers stay stable.
        /// </summary>
        SetDrvReferred,

        /// <summary>
        /// Separate numbering block starting at 999, kept apart from the 0..50 run so the two
        /// ranges cannot collide as the first grows.
        /// </summary>
        EndOfCommandWait = 999,

        /// <summary>
        /// Codes from 1000 form their own block; 1001 is unassigned, ProbeOn is 1002.
        /// </summary>
        EmptyWait = 1000,
        ProbeOn = 1002,
        ProbeOff = 1003,
        SetOnSwitchFlags = 1004
    };

    /// <summary>
    /// коды ошибок для команд с приводом
    /// </summary>
    public enum DriveCmdErrorCodes : uint
    {
        /// <summary>
        /// Stored as uint32_cmdErrorCode in DRIVE_CUR_DATA_T, so values 0, 1 and 2 must stay fixed.
        /// </summary>
        NoError,
        Run,
        GenericError
    }

    /// <summary>
    /// Текущее состояние привода
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DRIVE_CUR_DATA_T
    {
        /// <summary>
        /// Nested struct, marshalled inline as 12 bytes (three 4-byte ints) at the start of the
        /// layout.
        /// </summary>
        public DRIVE_VAL_DATA_T curValue;

        /// <summary>
        /// Pack = 1 means no padding: these four bytes sit right after curValue, at offsets 12..15,
        /// and the following uint starts at offset 16.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_physSwitchFlags;
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_onSwitchStateFlags;
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_curSwitchStateFlags;
        /// <summary>
        /// Boolean carried as one byte; the kernel side reads it as a single byte, not as a 4-byte
        /// bool.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte bool_cmd_exec_flag;

        /// <summary>
        /// Holds a DriveCmdCodes value as a raw uint.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public uint uint32_curCmdCode;
        /// <summary>
        /// Holds a DriveCmdErrorCodes value as a raw uint.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public uint uint32_cmdErrorCode;
        [MarshalAs(UnmanagedType.I4)]
        public int sint32_sensorPos;

        /// <summary>
        /// Four one-byte flags at offsets 28..31, keeping the next int at offset 32.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte bool_drvProbeTriggered;
        [MarshalAs(UnmanagedType.U1)]
        public byte bool_drvReady;
        [MarshalAs(UnmanagedType.U1)]
        public byte bool_drvFrequencyReached;
        [MarshalAs(UnmanagedType.U1)]
        public byte bool_drvStopReached;

        /// <summary>
        /// Total size with Pack = 1 is 48 bytes; adding, removing or reordering fields changes the
        /// layout the kernel expects.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public int sint32_driveCmdVel;
        [MarshalAs(UnmanagedType.I4)]
        public int sint32_driveCmdTorq;
        [MarshalAs(UnmanagedType.I4)]
        public int sint32_drv_ext_encoder_pos;
        [MarshalAs(UnmanagedType.I4)]
        public int sint32_drv_cur_accel;
    };

    /// <summary>
    /// With Pack = 1 the size is 3*8 + 2*8 + 4 + 1 = 45 bytes, reserves included; the reserve
    /// fields keep that size fixed for both sides.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DRIVE_INIT_DATA_T
    {
        /// <summary>
        /// Three consecutive 8-byte fields at offsets 0, 8 and 16.
        /// </summary>
        [MarshalAs(UnmanagedType.U8)]
        public ulong drPosSensor_mask;
        [MarshalAs(UnmanagedType.I8)]
        public Int64 drPosSensor_min;
        [MarshalAs(UnmanagedType.I8)]
        public Int64 drPosSensor_max;

        /// <summary>
        /// Резерв
        /// </summary>
        [MarshalAs(UnmanagedType.I8)]
        [Reserve]
        public Int64 reserve64_1;
        /// <summary>
        /// Резерв
        /// </summary>
        [MarshalAs(UnmanagedType.I8)]
        [Reserve]
        public Int64 reserve64_2;
        /// <summary>
        /// Резерв
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        [Reserve]
        public Int32 reserve32;
        /// <summary>
        /// Резерв
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        [Reserve]
        public byte reserve8;
    }

    /// <summary>
    /// макс. данные для привода
    /// (это для виртуального привода, но можно и установить для реального)
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DRIVE_MAX_DATA_T
    {
        /// <summary>
        /// Three uints, 12 bytes in all, with no padding.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public uint uint32_max_vel;
        [MarshalAs(UnmanagedType.U4)]
        public uint uint32_max_accel;
        [MarshalAs(UnmanagedType.U4)]
        public uint uint32_max_torq;
    }

    /// <summary>
    /// Six PID_REG_DATA_EX_T blocks laid out back to back in this order; the kernel reads them by
    /// position, so the order must not change.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DRIVE_REG_DATA_EX_T
    {
        public PID_REG_DATA_EX_T pid_in;
        public PID_REG_DATA_EX_T pid_feedback_pos;
        public PID_REG_DATA_EX_T pid_feedback_vel;
        public PID_REG_DATA_EX_T pid_delta;
        public PID_REG_DATA_EX_T pid_feedback_torq;
        public PID_REG_DATA_EX_T pid_out;
    }

    /// <summary>
    /// Four single bytes, 4 bytes in all; fields are byte in C# but marshalled as I1, so values
    /// above 127 come out as negative on the native side.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DRIVE_SERCOS_EXT_DATA_T
    {
        [MarshalAs(UnmanagedType.I1)]
        public byte rt_control_bit1;
        [MarshalAs(UnmanagedType.I1)]
        public byte rt_control_bit2;
        [MarshalAs(UnmanagedType.I1)]
        public byte rt_status_bit1;
        [MarshalAs(UnmanagedType.I1)]
        public byte rt_status_bit2;
    };

    /// <summary>
    /// 12 bytes: position, velocity, torque as signed 32-bit values in this order.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DRIVE_VAL_DATA_T
    {
        [MarshalAs(UnmanagedType.I4)]
        public int sint32_pos;
        [MarshalAs(UnmanagedType.I4)]
        public int sint32_vel;
        [MarshalAs(UnmanagedType.I4)]
        public int sint32_torq;
    };

    /// <summary>
    /// 6 bytes with Pack = 1: 4-byte position, then index and stack level one byte each.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DRV_DATA_FPOS_T
    {
        /// <summary>
        /// Позиция файла.
        /// </summary>
        [Description("Позиция файла.")]
        [MarshalAs(UnmanagedType.U4)]
        public uint filepos;
        /// <summary>
        /// Индекс файла.
        /// </summary>
        [Description("Индекс файла.")]
        [MarshalAs(UnmanagedType.U1)]
        public byte file_index;
        /// <summary>
        /// Уровень стека.
        /// </summary>
        [Description("Уровень стека.")]
        [MarshalAs(UnmanagedType.I1)]
        public sbyte stack_level;
    };

    /// <summary>
    /// 8-byte mask followed by four one-byte flags, 12 bytes in all.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DRV_DBG_CHANNEL_PARAMS_T
    {
        /// <summary>
        /// Маска приводов в канале.
        /// </summary>
        [MarshalAs(UnmanagedType.U8)]
        public ulong uint64_drive_mask;
        /// <summary>
        /// Трассировка движения.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte trace_drv_chan_motion;
        /// <summary>
        /// Трассировка команд.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte trace_drv_chan_cmd;
        /// <summary>
        /// Трассировка состояния.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte trace_drv_chan_state;
        /// <summary>
        /// Резерв.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte trace_drv_chan_res1;
    };

    /// <summary>
    /// Значения рассчитанных движущихся осей в виде 64битового целого знакового
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DRV_REG_DIAG_DATA_T
    {
        /// <summary>
        /// Sixteen 8-byte values, 128 bytes in all; the fields are addressed only by position.
        /// </summary>
        [MarshalAs(UnmanagedType.I8)]
        public long sint64_1;
        [MarshalAs(UnmanagedType.I8)]
        public long sint64_2;
        [MarshalAs(UnmanagedType.I8)]
        public long sint64_3;
        [MarshalAs(UnmanagedType.I8)]
        public long sint64_4;
        [MarshalAs(UnmanagedType.I8)]
        public long sint64_5;
        [MarshalAs(UnmanagedType.I8)]
        public long sint64_6;
        [MarshalAs(UnmanagedType.I8)]
        public long sint64_7;
        [MarshalAs(UnmanagedType.I8)]
        public long sint64_8;
        [MarshalAs(UnmanagedType.I8)]
        public long sint64_9;
        [MarshalAs(UnmanagedType.I8)]
        public long sint64_10;
        [MarshalAs(UnmanagedType.I8)]
        public long sint64_11;
        [MarshalAs(UnmanagedType.I8)]
        public long sint64_12;
        [MarshalAs(UnmanagedType.I8)]
        public long sint64_13;
        [MarshalAs(UnmanagedType.I8)]
        public long sint64_14;
        [MarshalAs(UnmanagedType.I8)]
        public long sint64_15;
        [MarshalAs(UnmanagedType.I8)]
        public long sint64_16;
    };

    /// <summary>
    /// Layout: four uints (16 bytes), four bytes including reserve1 which keeps the next uint at
    /// offset 20, then two uints; 28 bytes in all.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct DriveCheckMotionParams_t
    {
        /// <summary>
        /// Время интегрирования позиционной части (мкс).
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public uint pos_time_const_mks;
        /// <summary>
        /// Допустимая заштриховка позиционной части.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public uint pos_tolerance;

        /// <summary>
        /// Время интегрирования скоростной части (мкс).
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public uint vel_time_const_mks;
        /// <summary>
        /// Допустимая заштриховка скоростной части.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public uint vel_tolerance;
        /// <summary>
        /// Процент допуска заштриховки скоростной части.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte vel_tolerance_percent;
        /// <summary>
        /// Режим сравнения:
        /// 0 - не учитывать,
        /// 1 - по модулю,
        /// 2 - по знаку
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte vel_compare_kind;
        /// <summary>
        /// Разрешить аварийный останов при превышении допусков.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte enable_emerg_stop;
        /// <summary>
        /// Резерв.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        [Reserve]
        public byte reserve1;

        /// <summary>
        /// Время интегрирования заштриховки по моменту (мкс).
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public uint torq_time_const_mks;
        /// <summary>
        /// Допустимая заштриховка по моменту .
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public uint torq_tolerance;
    };

    /// <summary>
    /// No StructLayout or Serializable here, so this struct is not marshalled like the layouts
    /// above.
    /// </summary>
    public struct DiagMeasInfo_t
    {
        public uint tick_value;
        public uint max_meas_size;
        public uint cur_meas_size;
        public DiagMeasureState meas_state;
        public DiagMeasureControl meas_control;
        public DiagMeasureKind meas_kind;
        public DiagDataType meas_data_type;
    }

    /// <summary>
    /// Состояние измерения
    /// </summary>
    public enum DiagMeasureState : byte
    {
        /// <summary>
        /// End is 0, so a zero-filled value reads as a finished measurement.
        /// </summary>
        End,
        Ready,
        Run
    };

    /// <summary>
    /// Управление измерением
    /// </summary>
    public enum DiagMeasureControl : byte
    {
        /// <summary>
        /// Остановить измерение
        /// </summary>
        Stop,
        /// <summary>
        /// Очистить измерение
        /// </summary>
        Clear,
        /// <summary>
        /// Запустить измерение
        /// </summary>
        Start
    };

    /// <summary>
    /// Вид измерения
    /// </summary>
    public enum DiagMeasureKind : byte
    {
        /// <summary>
        /// None is 0, the default of a zeroed DiagMeasInfo_t.
        /// </summary>
        None, Time, Event
    };

    /// <summary>
    /// Marked [Flags], yet DbgDrvData is 0 and the values 0x81..0x83 overlap the bits of Sensor and
    /// the low flags; test these with equality, not HasFlag, since HasFlag(DbgDrvData) is always
    /// true and DbgSoftPlc (0x81) also contains Sensor and AxisPoint.
    /// </summary>
    [Flags]
    public enum DiagDataType : byte
    {
        /// <summary>
        /// Отладочные данные привода.
        /// </summary>
        DbgDrvData = 0,
        /// <summary>
        /// Данные оси - заданная позиция.
        /// </summary>
        AxisPoint = 0x01,
        /// <summary>
        /// состояние канала.
        /// </summary>
        ChanState = 0x02,
        /// <summary>
        /// Данные состояния выдачи результатов канала.
        /// </summary>
        IpoState = 0x04,
        /// <summary>
        /// Данные файловой позиции
        /// </summary>
        FilePos = 0x08,
        /// <summary>
        /// Bit 4 of the flag set.
        /// </summary>
        IpoCmd = 0x10,
        /// <summary>
        /// Пользовательские данные из программ PLC
        /// </summary>
        User = 0x20,
        /// <summary>
        /// 8-биные значения из память
        /// </summary>
        IpdData = 0x40,
        /// <summary>
        /// Bit 7; the next values reuse this bit combined with the low bits.
        /// </summary>
        Sensor = 0x80,
        /// <summary>
        /// Значения из Software PLC
        /// </summary>
        DbgSoftPlc = 0x81,
        /// <summary>
        /// Значения из Nc
        /// </summary>
        DbgNc = 0x82,
        /// <summary>
        /// 0x83 equals Sensor | AxisPoint | ChanState as bits.
        /// </summary>
        DbgEthercat = 0x83
    }

    /// <summary>
    /// Values count from 0; the scalar types come first, then the matching array types in the same
    /// order, so Bool_Arr minus Bool and Double_Arr minus Double are both 9.
    /// </summary>
    public enum DiagUserDataType : byte
    {
        None,
        Bin,
        Bool,
        Int8,
        UInt8,
        Int16,
        UInt16,
        Int32,
        UInt32,
        Double,

        /// <summary>
        /// Array kinds start at 10.
        /// </summary>
        Bool_Arr,
        Int8_Arr,
        UInt8_Arr,
        Int16_Arr,
        UInt16_Arr,
        Int32_Arr,
        UInt32_Arr,
        Double_Arr,

        /// <summary>
        /// String is 18, Enum is 19.
        /// </summary>
        String,

        Enum,

        /// <summary>
        /// 64-bit and float kinds follow from 20, scalars then arrays.
        /// </summary>
        Int64,
        UInt64,
        Float,
        Int64_Arr,
        UInt64_Arr,
        Float_Arr
    }

    /// <summary>
    /// Причины автозапуска и автоостанова Осциллографа.
    /// </summary>
    [TypeConverter(typeof(EnumTypeConverter))]
    public enum DebugOscAutoStartStopReasons : byte
    {
        /// <summary>
        /// Не используется
        /// </summary>
        [Description("Не используется")]
        None = 0x00,

        /// <summary>
        /// Запуск ядра
        /// </summary>
        [Description("Запуск ядра")]
        NcInit = 0x01,

        /// <summary>
        /// Позиция файла до выполнения
        /// </summary>
        [Description("Позиция файла до выполнения")]
        ChanFilePosIn = 0x02,

        /// <summary>
        /// Позиция файла при выполнении
        /// </summary>
        [Description("Позиция файла при выполнении")]
        ChanFilePosOut = 0x03,

        /// <summary>
        /// Байт в CPLM
        /// </summary>
        [Description("Байт в CPLM")]
        CPLM,

        /// <summary>
        /// Командная позиция оси или привода
        /// </summary>
        [Description("Командная позиция оси или привода")]
        CmdPos,

        /// <summary>
        /// Текущая позиция оси или привода
        /// </summary>
        [Description("Текущая позиция оси или привода")]
        CurPos,

        /// <summary>
        /// Командная скорость оси или привода
        /// </summary>
        [Description("Командная скорость оси или привода")]
        CmdVel,

        /// <summary>
        /// Текущая скорость оси или привода
        /// </summary>
        [Description("Текущая скорость оси или привода")]
        CurVel,

        /// <summary>
        /// Время от старта системы
        /// </summary>
        [Description("Время от старта системы")]
        TimeRel,

        /// <summary>
        /// Абсолютное время
        /// </summary>
        [Description("Абсолютное время")]
        TimeAbs,

        /// <summary>
        /// Аварийный останов либо переход канала в состояние ошибки
        /// </summary>
        [Description("Аварийный останов либо переход канала в состояние ошибки")]
        ErrOrEmStop
    }

    /// <summary>
    /// Состояние обработчика устройства
    /// </summary>
    public enum DevHandlerState : byte
    {
        /// <summary>
        /// Инициализация
        /// </summary>
        Init,
        /// <summary>
        /// Инициализация данных
        /// </summary>
        Load,
        /// <summary>
        /// Переход в процесс
        /// </summary>
        ToPM,
        /// <summary>
        /// Процесс
        /// </summary>
        PM,
        /// <summary>
        /// Активация
        /// </summary>
        Activate,
        /// <summary>
        /// Такт
        /// </summary>
        Cycle,
        /// <summary>
        /// Member without a comment between Cycle and Deactivate; its value is 6 and the following
        /// members depend on this position.
        /// </summary>
        OM,
        /// <summary>
        /// Деактивация
        /// </summary>
        Deactivate,
        /// <summary>
        /// Деинициализация
        /// </summary>
        Destroy,
        /// <summary>
        /// Error is 9, the last value.
        /// </summary>
        Error
    };

    /// <summary>
    /// Values are implicit starting from Unknown = 0; new members go at the end so stored values
    /// stay valid.
    /// </summary>
    public enum DeviceTypes : byte
    {
        Unknown,
        Drive,
        BusCoupler,
        IoPort,
        CommonPlcMemory,
        Counter,
        DrvData,
        DevHandlerState
    }

    /// <summary>
    /// Команды сетевого устройста.
    /// </summary>
    public enum DeviceHandlerCommands : uint
    {
        /// <summary>
        /// Nop is 0, so a zeroed command field means no operation.
        /// </summary>
        Nop,
        Load,
        ToPM,
        ToOM,
        Unload
    };

    /// <summary>
    /// Shared callback signatures, matched by parameter type only.
    /// </summary>
    public delegate void DlgAxisMotionState(CommonAxisMotionState state);
    public delegate void DlgBool(bool value);
    public delegate bool DlgBoolVoid();
    public delegate void DlgChanMHS(drv_channel_MHS cmhs);
    public delegate void DlgChanMode(ChannelModes mode);
    public delegate void DlgChanState(ChannelStates state);
    public delegate void DlgChannel(AbstractChannel channel);
    public delegate void DlgDouble(double value);
    public delegate void DlgEwi(EwiEventArgs ewi);
    public delegate void DlgExpImpState(ExpImpState state);
    public delegate void DlgFont(Font value);
    public delegate void DlgInt(int value);
    public delegate void DlgMotionBlockState(PlcMotionBlockReason state);
    public delegate void DlgNativeFileNames(NativeFileNames nfn);
    public delegate void DlgString(string value);
    public delegate void DlgUInt(uint value);
    public delegate void DlgUPSState(NcUPSStateData_t state);
    public delegate void DlgVoid();
    public delegate void DlgWorkState(WorkState state);
    public delegate void Dlg2UInt(uint value1, uint value2);
}
