using System;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Тип коммуникации с PLC SERCOS с точки зрения общих модулей
    /// </summary>
    [Flags]
    public enum CommunicationPhases : byte
    {
        /// <summary>
        /// Флаг - комм. фаза отсутствует
        /// </summary>
        [Description("Никакая комм. фаза")]
        None = 0x00,
        /// <summary>
        /// Начальная фаза
        /// </summary>
        [Description("Начальная фаза (0)")]
        Init = 0x01,
        /// <summary>
        /// Фаза загрузки
        /// </summary>
        [Description("Загрузка (1)")]
        Boot = 0x02,
        /// <summary>
        /// Фаза параметризации
        /// </summary>
        [Description("Параметризация (2)")]
        PreOp = 0x04,
        /// <summary>
        /// Фаза прецикла
        /// </summary>
        [Description("Прецикл (3)")]
        SafeOp = 0x08,
        /// <summary>
        /// Основная фаза цикла
        /// </summary>
        [Description("Цикл (4)")]
        Cycle = 0x10,
        /// <summary>
        /// Флаг - прогресс установки
        /// </summary>
        [Description("Прогресс")]
        Progress = 0x40,
        /// <summary>
        /// Флаг - ошибка установки
        /// </summary>
        [Description("Ошибка")]
        Error = 0x80,
        /// <summary>
        /// Вне циклического обмена
        /// </summary>
        [Description("Нет коммуникаций (-1)")]
        Nrt = 0xFF,
        /// <summary>
        /// Все рабочие фазы комм. обмена
        /// </summary>
        [Description("Все комм. фазы (1,2,3,4)")]
        All = Boot | PreOp | SafeOp | Cycle
    }

    /// <summary>
    /// Состояние установки связи на оси с SERCOS-приводом
    /// </summary>
    public enum ConnectStates : uint
    {
        [Description("Отключено")]
        Disconnected = 0x00, //no exchanging at all
        [Description("Подключается")]
        ConnectInProgress = 0x01,//connect in progress(phase flags will be set each loop)
        [Description("Подключено")]
        Connected = 0x02, //exchanging on boot && phase up
        [Description("Отключается")]
        DisconnectInProgress = 0x03,
    }

    /// <summary>
    /// Состояние движения оси
    /// </summary>
    public enum CommonAxisMotionState : uint
    {
        Off = 0,
        Auto = 1,
        Stopped = 2,
        Minus_End = 3,
        Plus_End = 4,
        Accel_R = 5,
        Accel_L = 6,
        ConstVel_R = 7,
        ConstVel_L = 8,
        Brake_R = 9,
        Brake_L = 10,
        // состояния привода и механики оси
        DriveRtoReset = 11,
        DriveWaitSync = 12,
        ParkingOn = 13,
        ParkingOff = 14,
        BrakingOn = 15,
        BrakingOff = 16
    }

    /// <summary>
    /// Тип оси
    /// </summary>
    public enum CommonAxisType : uint
    {
        NoDrive = 0,
        Feed = 1,
        NoFeed = 2
    }

    /// <summary>
    /// Тип движения оси
    /// </summary>
    public enum CommonMotionType : uint
    {
        NoMotion = 0,
        Linear = 1,
        Rotation = 2,
        VelSpindle = 3,
        VelNotSpindle = 4
    }

    /// <summary>
    /// Единицы измерения
    /// </summary>
    public enum CommonUnitType : uint
    {
        NoUnit = 0,
        Metric = 1,
        Inch = 2,
        Degree = 3,
        Vel = 4
    }

    /// <summary>
    /// Варианты преобразования параметров
    /// </summary>
    public enum ConvertKind
    {
        /// <summary>
        /// Reading from a file uses values 1 to 4 and writing to a file uses 101 to 104. For each
        /// format the two codes differ by exactly 100.
        /// </summary>
        Unknown = 0,
        NC_file_to_Model = 1,
        VELRETOR_file_to_model = 2,
        BR_file_to_model = 3,
        TC2_file_to_model = 4,
        Model_to_nc_file = 101,
        Model_to_velretor_file = 102,
        Model_to_br_file = 103,
        Model_to_TC2_file = 104
    }

    /// <summary>
    /// Системы координат
    /// </summary>
    public enum CoordinateSystemType
    {
        /// <summary>
        /// There is no zero member, so default(CoordinateSystemType) is not a named system.
        /// </summary>
        MCS = 1,
        WCS = 2,
        UCS = 3,
        PCS = 4
    }

    /// <summary>
    /// Вид курсора
    /// </summary>
    public enum CursorKind
    {
        SignalPoints = 0,
        TimePoints = 1,
        None = 2
    }
}
