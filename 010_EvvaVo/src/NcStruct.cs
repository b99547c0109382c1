using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.IO.Ports;
using System.Runtime.InteropServices;
namespace EvvaVo
{
    /// <summary>
    /// Block with the system load figures. With Pack = 1 it is 56 bytes, and total_ram falls at
    /// offset 20. Default packing would move that UInt64 to an 8-byte boundary, shift every later
    /// field and no longer match the bytes as they arrive.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct NcUsageData_t
    {
        /// <summary>
        ///     Размер структуры
        /// </summary>
        [MarshalAs(UnmanagedType.U4)] public UInt32 size_of_struct;

        /// <summary>
        ///     Версия структуры
        /// </summary>
        [MarshalAs(UnmanagedType.U4)] public UInt32 version;

        /// <summary>
        ///     Минимальное время обновления данных в микросекундах
        /// </summary>
        [MarshalAs(UnmanagedType.U4)] public UInt32 min_update_time_mks;

        /// <summary>
        ///     Количество процессоров
        /// </summary>
        [MarshalAs(UnmanagedType.U4)] public UInt32 cpu_count;

        /// <summary>
        ///     Частота процессоров
        /// </summary>
        [MarshalAs(UnmanagedType.R4)] public float cpu_freq_MHz;

        /// <summary>
        ///     Общий объем ОЗУ
        /// </summary>
        [MarshalAs(UnmanagedType.U8)] public UInt64 total_ram;

        /// <summary>
        ///     Объем доступной ОЗУ
        /// </summary>
        [MarshalAs(UnmanagedType.U8)] public UInt64 available_ram;

        /// <summary>
        ///     Процент занятой ОЗУ
        /// </summary>
        [MarshalAs(UnmanagedType.R4)] public float used_ram_percent;

        /// <summary>
        ///     Загрузка процессора всеми процессами, исключая NC
        /// </summary>
        [MarshalAs(UnmanagedType.R4)] public float allProcessesUserCpuUsage;

        /// <summary>
        ///     Загрузка процессора системными функциями, исключая процессы NC
        /// </summary>
        [MarshalAs(UnmanagedType.R4)] public float allProcessesKernelCpuUsage;

        /// <summary>
        ///     Загрузка процессора процессом NC
        /// </summary>
        [MarshalAs(UnmanagedType.R4)] public float ncProcessUserCpuUsage;

        /// <summary>
        ///     Загрузка процессора системными функциями процесса NC
        /// </summary>
        [MarshalAs(UnmanagedType.R4)] public float ncProcessKernelCpuUsage;
    }

    /// <summary>
    /// Block with the state and the axis and spindle data of one channel. With Pack = 1 and the
    /// field sizes declared here, Marshal.SizeOf gives 1388 bytes: 12 bytes of header and
    /// M-function mask, then 16 × 68 = 1088 bytes for prog_axes, 4 × 68 = 272 bytes for spindles,
    /// then 2 bytes for the mask and 14 reserve bytes. The field order is the byte order, so fields
    /// must not be reordered, removed or resized.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct NcChannelAxesData
    {
        /// <summary>
        ///     Размер структуры
        /// </summary>
        [MarshalAs(UnmanagedType.U4)] public UInt32 size_of_struct;

        /// <summary>
        ///     Режим, в котором работает канал
        /// </summary>
        [MarshalAs(UnmanagedType.U1)] public byte chan_mode;

        /// <summary>
        ///     Состояние канала
        /// </summary>
        [MarshalAs(UnmanagedType.U1)] public byte chan_state;

        /// <summary>
        ///     Состояние управляющей программы
        /// </summary>
        [MarshalAs(UnmanagedType.U1)] public byte chan_cont_state;

        /// <summary>
        ///     Резервный байт
        /// </summary>
        [MarshalAs(UnmanagedType.U1)] public byte chan_res1;

        /// <summary>
        ///     Маска состояний вспомогательных функций: M0 - M31
        /// </summary>
        [MarshalAs(UnmanagedType.U4)] public UInt32 drv_ch_MHS;

        /// <summary>
        ///     Координаты "физических" осей. Индекс (нумерация массива axes, с нуля) этого массива
        ///     определяется комплектацией станка (конфигурацией компонентов NC).
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public NcChannelAxisData[] prog_axes;

        /// <summary>
        ///     Координаты "физических" шпинделей.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public NcChannelAxisData[] spindles;

        /// <summary>
        ///     Признак наличия радиуса/диаметра у осей (каждый бит соответствует оси X, Y, Z, ...)
        /// </summary>
        [MarshalAs(UnmanagedType.U2)] public UInt16 ax_rad_diam_mask;

        /// <summary>
        ///     Выравнивание
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 14)] public byte[] uint8_reserve;
    }

    /// <summary>
    /// Block for one axis or spindle. It is 68 bytes with Pack = 1: 4 one-byte fields, 9 Int32
    /// fields, 2 Int16 fields, 4 more 32-bit fields, 4 reserve bytes and one UInt32 reserve. The 68
    /// bytes are multiplied by the array counts in NcChannelAxesData, so any change here shifts
    /// every later field of that block.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct NcChannelAxisData
    {
        /// <summary>
        ///     Признак использования оси
        /// </summary>
        [MarshalAs(UnmanagedType.U1)] public byte chan_ax_used;

        /// <summary>
        ///     Тип оси. Возможные значения enum NcChannelAxisKind.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)] public byte chan_ax_kind;

        /// <summary>
        ///     Тип движения оси.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)] public byte chan_ax_motionType;

        /// <summary>
        ///     Состояние движения оси.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)] public byte chan_ax_motionState;

        /// <summary>
        ///     Программная позиция
        /// </summary>
        [MarshalAs(UnmanagedType.I4)] public Int32 prg_pos;

        /// <summary>
        ///     Командная позиция
        /// </summary>
        [MarshalAs(UnmanagedType.I4)] public Int32 cmd_pos;

        /// <summary>
        ///     Текущая позиция
        /// </summary>
        [MarshalAs(UnmanagedType.I4)] public Int32 cur_pos;

        /// <summary>
        ///     Конечная позиция
        /// </summary>
        [MarshalAs(UnmanagedType.I4)] public Int32 end_pos;

        /// <summary>
        ///     Программная скорость
        /// </summary>
        [MarshalAs(UnmanagedType.I4)] public Int32 prg_vel;

        /// <summary>
        ///     Командная скорость
        /// </summary>
        [MarshalAs(UnmanagedType.I4)] public Int32 cmd_vel;

        /// <summary>
        ///     Текущая скорость
        /// </summary>
        [MarshalAs(UnmanagedType.I4)] public Int32 cur_vel;

        /// <summary>
        ///     Конечная скорость
        /// </summary>
        [MarshalAs(UnmanagedType.I4)] public Int32 end_vel;

        /// <summary>
        ///     Текущее ускорение
        /// </summary>
        [MarshalAs(UnmanagedType.I4)] public Int32 cur_acc;

        /// <summary>
        ///     Текущий момент
        /// </summary>
        [MarshalAs(UnmanagedType.I2)] public Int16 cur_torq_thousandth;

        /// <summary>
        ///     Выравнивание
        /// </summary>
        [MarshalAs(UnmanagedType.I2)] public Int16 sint16_reserve;

        /// <summary>
        ///     Минимальная позиция
        /// </summary>
        [MarshalAs(UnmanagedType.I4)] public Int32 min_pos;

        /// <summary>
        ///     Максимальная позиция
        /// </summary>
        [MarshalAs(UnmanagedType.I4)] public Int32 max_pos;

        /// <summary>
        ///     Максимальная скорость
        /// </summary>
        [MarshalAs(UnmanagedType.U4)] public UInt32 max_vel;

        /// <summary>
        ///     Максимальное ускорение
        /// </summary>
        [MarshalAs(UnmanagedType.U4)] public UInt32 max_acc;

        /// <summary>
        ///     Выравнивание
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)] public byte[] uint8_reserve;

        /// <summary>
        ///     Выравнивание
        /// </summary>
        [MarshalAs(UnmanagedType.U4)] public UInt32 uint32_reserve;
    }

    /// <summary>
    /// The byte values match chan_ax_kind in NcChannelAxisData, so a raw byte can be cast to this
    /// enum directly. A byte outside 0–4 gives an undefined member rather than an error.
    /// </summary>
    [TypeConverter(typeof(EnumTypeConverter))]
    public enum NcChannelAxisKind : byte
    {
        [Description("Unused")] NCAK_NU = 0,
        [Description("Unknown")] NCAK_Unk = 1,
        [Description("Feed")] NCAK_Ipd = 2,
        [Description("Spindle")] NCAK_Spindle = 3,
        [Description("Drive")] NCAK_Drive = 4
    }

    /// <summary>
    /// Tool position and orientation block. It is a plain run of OriVector and OriAngles values in
    /// the order shown, so its size is whatever those two types marshal to, multiplied out. It has
    /// no size field of its own.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct NcChannelToolPosAndOriData
    {
        /// <summary>
        ///     Программная позиция
        /// </summary>
        public OriVector prg_pos;

        /// <summary>
        ///     Командная позиция
        /// </summary>
        public OriVector cmd_pos;

        /// <summary>
        ///     Текущая позиция
        /// </summary>
        public OriVector cur_pos;

        /// <summary>
        ///     Конечная позиция
        /// </summary>
        public OriVector end_pos;

        /// <summary>
        ///     Минимальная позиция
        /// </summary>
        public OriVector min_pos;

        /// <summary>
        ///     Максимальная позиция
        /// </summary>
        public OriVector max_pos;

        /// <summary>
        ///     Программная координата вращения
        /// </summary>
        public OriAngles prg_angles;

        /// <summary>
        ///     Командная координата вращения
        /// </summary>
        public OriAngles cmd_angles;

        /// <summary>
        ///     Текущая координата вращения
        /// </summary>
        public OriAngles cur_angles;

        /// <summary>
        ///     Конечная координата вращения
        /// </summary>
        public OriAngles end_angles;

        /// <summary>
        ///     Минимальная координата вращения
        /// </summary>
        public OriAngles min_angles;

        /// <summary>
        ///     Максимальная координата вращения
        /// </summary>
        public OriAngles max_angles;
    }
    /// <summary>
    /// Codes for driver commands. The numbers are the values that go over the link. Gaps such as 6
    /// and 14–19 are not in use here, so new codes must not reuse a number without checking the
    /// other side.
    /// </summary>
    public enum NcCmdCodes : uint
    {
        Empty = 0,
        GetCmdCounter = 1, // Получить счетчик команд

        ClearUint32DiagData = 2, // Очистить uint32-данные

        GetAllDrivesOscData = 3, // Получить данные по осциллографу
        GetAllDrivesMotData = 4, // Получить данные по двигателю
        DrvStopThreads = 5, // Остановить задачи драйвера
        ChangePhaseTo4 = 6, // Перевести кольцо SERCOS в фазу 4

        GetAllDrivesBaseData = 7, // Получить базовые данные
        GetAllDrivesMiscData = 8, // Получить разные данные

        GetAllDrivesRegData = 9, // Получить данные для регулировки
        GetAllDrivesJogData = 10, // Получить данные для ручного перемещения

        SetIoDbgParams = 11, // Установить параметры отладки I/O-операций
        GetIoDbgParams = 12, // Получить параметры отладки I/O-операций

        GetIoDbgData = 13, // Получить данные отладки I/O-операций

        SensorGetData = 20, // Получить данные датчика
        SensorSetData = 21, // Установить данные датчика

        SensorGetEnable = 22, // Получить разрешение датчика
        SensorSetEnable = 23, // Установить разрешение датчика

        SensorGetValue = 24, // Получить значение датчика
        SensorGetValueSync = 25, // Получить значение датчика синхронно

        SensorSetValue = 26, // Установить значение датчика
        SensorGetShift = 27, // Получить сдвиг однооборотного датчика

        SensorSetShift = 28, // Установить сдвиг однооборотного датчика

        DeviceGetData = 40, // Получить информацию об устройстве

        DeviceSetData = 41, // Установить информацию об устройстве

        DeviceGetEnable = 42, // Получить состояние разрешения устройства

        DeviceSetEnable = 43, // Установить разрешение устройства

        GetVersion = 50, // Получить версию драйверов

        GetDbgDrvData = 63, // Получить отладочные данные
        SetDbgDrvData = 64, // Установить отладочные данные

        EnableChannel = 100, // Разрешить выполнение канала
        GetChannelBufferInfo = 101, // Получить информацию о буфере

        GetChannelState = 102, // Получить состояние

        AddChannelMicrocmd = 103, // Добавить микрокоманду
        GetChannelMicrocmd = 104, // Получить микрокоманду

        EndChannelExtOp = 105, // Закончить отложенную операцию

        ChannelStep = 106, // Команда канала - пошаговое выполнение

        ChannelSetMode = 107, // Установить режим канала

        GetLastCmdState = 998, // Получить последнее состояние команды

        /// <summary>
        /// Its own comment calls it the mandatory command separator. It sits apart at 999 next to
        /// 998 and 1000, away from the ordinary codes.
        /// </summary>
        EndOfCommandWait = 999, // Завершить ожидание со стандартным разделителем (обязательный разделитель команды)

        EmptyWait = 1000 // Ожидание завершения со стандартным разделителем
    }
    /// <summary>
    /// Each field is placed at an explicit byte offset and marshalled as one byte, whatever size
    /// its managed enum type has. The assignment byte always follows the state byte directly.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public struct NcKeyValue_t
    {
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.U1)]
        public KeyStateFlags cur_state;  // Флаг состояния клавиши

        [FieldOffset(1)]
        [MarshalAs(UnmanagedType.U1)]
        public NcButtonAssignment assignment; // Назначение

    }
    /// <summary>
    /// Header of the contour data, 16 bytes with Pack = 1: four single bytes, then version,
    /// max_data_size and cur_data_size as 32-bit values.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct NcContourInfo_t
    {
        /// <summary>
        ///     Состояние данных
        /// </summary>
        [MarshalAs(UnmanagedType.U1)] public byte contour_state;

        /// <summary>
        /// Предыдущий режим работы канала
        /// </summary>
        [MarshalAs(UnmanagedType.U1)] public byte prev_chan_mode;


        /// <summary>
        /// Предыдущее состояние канала
        /// </summary>
        [MarshalAs(UnmanagedType.U1)] public byte prev_chan_state;


        /// <summary>
        /// Резерв
        /// </summary>
        [MarshalAs(UnmanagedType.U1)] public byte reserve;

        /// <summary>
        ///     Версия данных
        /// </summary>
        [MarshalAs(UnmanagedType.I4)] public int version;

        /// <summary>
        ///     Максимальный размер данных
        /// </summary>
        [MarshalAs(UnmanagedType.U4)] public UInt32 max_data_size;

        /// <summary>
        ///     Текущий размер данных
        /// </summary>
        [MarshalAs(UnmanagedType.U4)] public UInt32 cur_data_size;
    };
    /// <summary>
    /// Server request codes as sent on the wire. The order in the source does not follow the
    /// numbers: SetDrRef = 30 is listed before 25. The value of each member matters, not its place
    /// in the list.
    /// </summary>
    public enum NcServerRequestType : ushort
    {
        Unknown = 0,
        #region Команды интерфейса сервера
        ChannelCount = 1,
        AxesCount = 2,
        SystemReset = 3,
        NcStart = 4,
        NcStop = 5,
        NcJogRelPos = 6,
        NcJogVel = 7,
        NcJogAbsPos = 8,
        CanLogin = 9,
        ChangePassword = 10,
        MeasKind = 11,
        SetMeasControl = 12,
        GetMeasInfo = 13,
        ReadMeasInfo = 14,
        MeasDataType = 15,
        NcError = 16,
        MotionBlock = 17,
        MachParamSize = 18,
        MachParamData = 19,
        NcGetVersion = 20,
        NcExit = 21,
        MessagesCount = 22,
        MessageAt = 23,
        NcReset = 24,
        SetDrRef = 30,
        NcPanelActChanNum = 25,
        NcXdata = 26,
        NcTime = 27,
        NcStartTime = 28,
        NcWorkTimeMks = 29,
        NcInfoData = 31,
        NcChanData = 32,
        NcClientsData = 33,
        PlcInfoData = 34,
        CommonPlcMemInfo = 35,
        CommonPlcMemData = 36,
        SensorsCount = 37,
        SensorData = 38,
        SensorEnable = 39,
        SensorValue = 40,
        SensorShift = 41,
        SensorInfo = 42,
        DrvDeviceCount = 43,
        DrvDeviceData = 44,
        ClientsCount = 45,
        ClientInfo = 46,
        ClientDescr = 47,
        ClientType = 48,
        ClientState = 49,
        ClientID = 50,
        ClientConfirm = 51,
        CompensationTableData = 52,
        DrAct = 53,
        DrEn = 54,
        DrivesState = 55,
        DebugMP = 56,
        NcUsage = 57,
        Measurement = 58,
        ChannelMeasurement = 59,
        NcGetVersionEx = 60,
        NcDrvInfoData = 61,
        NcInfoDevData = 62,
        NcInfoOutIfaceData = 63,
        NcUPSInfoData = 64,
        NcUPSStateData = 65,
        Hours = 66,
        AddLogRecord = 67,
        ToolTable = 70,
        ToolContainers = 71,
        ZeroShiftTable = 72,
        ClientChannel = 80,
        AllDbgData = 90,
        RunTest = 91,
        DevHandlerState = 100,
        IfaceData = 101,
        OuterCommInfo = 102,

        ClearDriveError = 105,
        AllDrvOperData = 130,
        AllBuffersData = 131,
        SetDefault = 200,
        NcRunApp = 201,
        NcStartUpdate = 202,

        /// <summary>
        /// These two take the two highest ushort values, 65534 and 65535, so no ordinary code can
        /// reach them by counting up.
        /// </summary>
        ResetEmergencyBlockMotion = 65534,
        EmergencyBlockMotion = 65535

        #endregion
    }

    /// <summary>
    /// Server-to-client notification codes, a separate number space from the request codes.
    /// </summary>
    public enum NcServerMessageType : ushort
    {
        Unknown = 0,
        #region Сообщения серверу
        Ewi = 1, // Сообщение об ошибке
        Diag = 2, // Сообщение диагностики
        Tools = 3, // Обновлена таблица инструментов
        MotionBlock = 4, // Буфер кадров ресурса "Движение"
        MachParam = 5, // Обновлены параметры станка
        NcPanelChanNum = 6, // Изменен номер канала панели стойки
        CommClients = 7, // Обновлен список коммуникационных клиентов

        DrivesState = 8, // Обновлен статус шины

        ToolTable = 9, // Обновлена таблица инструментов (iKE)

        #endregion
    }

    /// <summary>
    /// Channel request codes, numbered 1–57 without gaps. Values are wire codes, so new entries go
    /// at the end.
    /// </summary>
    public enum NcChannelRequestType : ushort
    {
        Unknown = 0,
        #region Команды канала
        ChanState = 1, // Состояние канала
        ChanMode = 2, // Режим канала
        ChanFilePos = 3, // Файловая позиция
        ChanStackDeep = 4, // Глубина стека вызова подпрограмм
        ChanStackData = 5, // Данные стека
        ChanProgSelect = 6, // Выбрать программу
        ChanMHS = 7, // Разрешенные M-H-S-функции
        ChanProcStart = 8, // Запустить управляющую программу
        ChanProcStop = 9, // Остановить управляющую программу
        ChanReset = 10, // Сброс канала
        ChanFeedrateOverride = 11, // Коэффициент осевой подачи
        ChanSpindleOverride = 12, // Коэффициент скорости шпинделя
        ChanIpdBufferState = 13, // Состояние буфера кадров
        ChanIpoData = 14, // Состояние блока ипо
        ChanGVector = 15, // Вектор скоростей
        ChanMTDVector = 16, // М-Т-Д векторы частоты вращения
        ChanCooling = 17, // Состояния СОЖ
        ChanFeedrate = 18, // Текущие скорости (осевая подача)
        ChanToolMag = 19, // Требуемый номер позиции инструментального магазина
        ChanAutoReselect = 20, // Переподгрузить программу
        ChanAutoStart = 21, // Запустить подгруженную программу в канале
        ChanMsg = 22, // Выдать сообщение оператору
        ChanMdiString = 23, // MDI-строка
        ChanExternFeedOver = 24, // Внешний коэффициент осевой подачи
        ChanTransData = 25, // Данные передачи в канал/из канала
        ChanOutBuffer = 26, // Состояние буфера передачи
        ChanTransDataClearFlag = 27, // Флаг очистки данных передачи

        // Состояние конвейеров NC:
        //   P0  - РТ: предобработка управляющей программы;
        //   P1  - РТ: разложение кадров, поиск целей компенсации;
        //   P2  - РТ: интерпретация кадров УП;
        //   P3A - РТ: буфер для корректоров контуров (вычисляются из них); 
        //   P3  - РТ: компенсация (радиус инструмента/длина);
        //   P4  - РТ: буфер разгона/торможения;
        //   P5A - РТ: буфер для корректоров формирователя скоростей (вычисляются из них); 
        //   P5B - РТ: буфер для корректоров интерполяции положения (вычисляются из них); 
        //   P5  - РТ: корректоры формирователя скоростей;
        //   P6  - РТ: интерполяция положения.

        ChanPipesState = 28, // Состояние конвейеров

        ChanVarCount = 29, // Количество переменных модуля числового программного управления
        ChanVariable = 30, // Переменная модуля числового программного управления
        ChanKinematic = 31, // Данные о кинематике
        ChanSpCount = 32, // Количество шпинделей
        ChanSpAxNum = 33, // Полный программный номер привода или шпинделя
        ChanProgFileCount = 34, // Количество файлов, ссылающихся на УП
        ChanProgFileAt = 35, // id-файла УП по индексу в таблице ссылок
        ChanGoToHomePosition = 36, // Перейти в положение исходной точки

        ChanHandwheelAxAssignment = 37, // Назначение осей каналу для работы с маховиком
        ChanContourInfo = 38, // Информация о структуре контура, всегда при старте
        ChanContourData = 39, // Данные о структуре контура
        ChanStopData = 40, // Данные о причине останова
        ChanAxesInfo = 41, // Информация об осях (название, тип и т.д.), всегда при старте
        ChanAxesData = 42, // Состояние отображаемых осей

        ChanIpoParams = 43, // Запрос обновления параметров ИПО на экране от NcPanel, только при старте
        ChanSpStart = 44, // Запрос группы к запуске и остановке от пульта
        ChanSpStop = 45,
        ChanM1Active = 46, // Опциональный останов (не в NC51)
        ChanGetChanInfo = 47, // Получение информации по каналу
        ChanRunSearch = 48, // Поиск с выполнением

        ChanFeedStop = 49, // Остановка подачи
        ChanHandledMFunc = 50, // Команда обработанной М-функции

        ChanMdiFilename = 51, // Выбранное имя MDI-файла (необходимо для отображения на панели rk500)

        ChanHandwheelData = 52, // Данные для контроля состояния механообработки электронными маховиками
        ChanIntSyncVar = 53, // Метод "Выполнить по оставнову" переменной целочисленного типа
        ChanDblSyncVar = 54, // Метод "Выполнить по оставнову" переменной вещественного типа
        ChanWorkpieceParams = 55, // Параметры и данные по заготовке

        ChanToolPosAndOriData = 56, // Позиция и ориентация инстурмента
        ChanToolData = 57, // Данные по инструменту

        #endregion
    }

    /// <summary>
    /// Block with the operator panel machine parameters. It is 6 + 64 + 64 + 122 = 256 bytes, and
    /// the reserve array pads the block to that total. If a field is added, the reserve must shrink
    /// by the same number of bytes to keep 256.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct NcPanelMachParam_t
    {
        /// <summary>
        ///     Панель активна
        /// </summary>
        [MarshalAs(UnmanagedType.U1)] public byte PanelActivity;

        /// <summary>
        ///     Тип OP
        /// </summary>
        [MarshalAs(UnmanagedType.U1)] public byte PanelType;

        /// <summary>
        ///     Номер порта связи с OP
        /// </summary>
        [MarshalAs(UnmanagedType.U2)] public UInt16 PanelPort;

        /// <summary>
        ///     Контроллер клавиатуры
        /// </summary>
        [MarshalAs(UnmanagedType.U1)] public byte KeysController;

        /// <summary>
        ///     Контроллер подсветки
        /// </summary>
        [MarshalAs(UnmanagedType.U1)] public byte HighlighyController;

        /// <summary>
        ///     Описание панели
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64), String16]
        public byte[] panel_descr;

        /// <summary>
        ///     Описание терминала
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64), String16]
        public byte[] terminal_descr;

        /// <summary>
        ///     Резерв
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 122), Reserve]
        public byte[] reserved;
    };
    /// <summary>
    /// File request codes, numbered without gaps from 0 to 27. The values go over the link, so new
    /// entries go at the end.
    /// </summary>
    public enum NcFileRequestType : ushort
    {
        Unknown = 0,
        RootDirName = 1,
        RootNcFsInfo = 2,
        NcFsInfo = 3,
        FileInfo = 4,
        DirInfo = 5,
        ChildFileCount = 6,
        ChildFileInfo = 7,
        CreateDir = 8,
        RemoveDir = 9,
        CreateFile = 10,
        RemoveFile = 11,
        GetFileCounter = 12,
        IncFileCounter = 13,
        DecFileCounter = 14,
        OpenFileForWriting = 15,
        Write = 16,
        EndWriting = 17,
        OpenFileForReading = 18,
        Read = 19,
        EndReading = 20,
        ChangeType = 21,
        OpenFileForWritingDirect = 22,
        WriteDirect = 23,
        EndWritingDirect = 24,
        MessagesInfo = 25,
        ProgTable = 26,
        HandleSpecFile = 27,
    }
    public enum NcFileMessageType : ushort
    {
        Unknown = 0,
        Update = 1
    }
    /// <summary>
    /// Zero means all threads, not none, so a default-initialised value selects all threads.
    /// </summary>
    public enum NcPlcThreadSettings : byte
    {
        [Description("Все потоки")] AllThreads = 0,
        [Description("Один поток")] OneThread = 1,
        [Description("Два потока")] TwoThreads = 2
    }
    /// <summary>
    /// Shutdown modes. NcExit_NOP uses the top ushort value, 65535, so it cannot clash with the
    /// small codes that perform an action.
    /// </summary>
    public enum NcExitCodes : ushort
    {
        [Description("Выключение NC")] NcExit_Shutdown = 1,
        [Description("Аппаратный сброс NC")] NcExit_HardReset = 2,
        [Description("Программный сброс NC")] NcExit_SoftReset = 3,
        [Description("Не выполнять действий")] NcExit_NOP = 65535
    }
    /// <summary>
    /// Result codes for client activation. OK is 0, so a zero result means success.
    /// </summary>
    public enum NcClientErrors : uint
    {
        OK                  = 0,    // Нет ошибки
        NotInit             = 1,    // Объект не был инициализирован
        WrongParameters     = 2,    //Неправильные параметры ncClient
        WrongClientType     = 3,    //Неправильный тип клиента
        TooManyActClients   = 4,    //Слишком много активных клиентов
        AlreadyActivated    = 5,    //Клиент уже активен
        NoConn              = 6,    //NC отказал в активации, возможно просто нет связи
        WrongDescr          = 7,    //Неправильная длина строки описания (>64 байт)
        UnknownError        = 8     //Неизвестная ошибка
    }
    //Состояние сервера клиента
    public enum NcClientStates : byte
    {
        Empty = 0, //Свободен (нет активного соединения)
        Connected = 1,//Подключен
        Active = 2 //Активен
    }
    /// <summary>
    /// The values are not contiguous (3, 4 and 6–12 are unnamed), so check them with Enum.IsDefined
    /// before display.
    /// </summary>
    public enum NcClientTypes : byte
    {
        Unknown = 0,//Неизвестный
        Terminal = 1, //Пульт ChPanel
        NcPanel = 2,  //Панель из С#
        Console = 5,  //Консоль
        Debug = 13 //Отладка
    }
    /// <summary>
    /// The request kind travels as one byte alongside the request code.
    /// </summary>
    public enum NcRequestKind : byte
    {
        GetData = 0,
        SetData = 1,
        Command = 2,
        Watch = 3,
        Break = 4,
    }
    /// <summary>
    /// Holds one field per request family. Which field is meaningful depends on the object type of
    /// the request.
    /// </summary>
    public struct NcRequestType
    {
        public NcServerRequest serverRequest;
        public NcChannelRequest channelRequest;
        public NcAxisRequest axisRequest;
        public NcFileRequest fileRequest;
        public NcPlcRequest plcRequest;
        public NcDriverRequest driverRequest;
    }
    /// <summary>
    /// Selects which request family applies. Driver uses 255, the top of the byte range, and stands
    /// apart from the 0–5 sequence.
    /// </summary>
    public enum NcObjectType : byte
    {
        // Серверные запросы
        Server = 0,
        Channel = 1,
        Axis = 2,
        File = 3,
        PLC = 4,
        Xdata = 5,
        Driver = 255
    }
    /// <summary>
    /// Both arrays are fixed at 8 entries by SizeConst when marshalled.
    /// </summary>
    public struct OPKeys
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public Key[] MKeys;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public Key[] FKeys;
    }
    /// <summary>
    /// Kept as ushort, so a raw 16-bit value can be cast to this enum directly.
    /// </summary>
    public enum NcPanelKind : ushort
    {
        Unknown = 0,  //Неизвестный тип
        Virtual = 1,  //Виртуальная панель (только клиент)
        Native = 2,  //Панель (только клиент)
        Embedded = 3,//Стоечная панель
    }
    public enum NcSetDefaultOptions : uint
    {
        Passwords = 0
    }
    /// <summary>
    /// Bus state values. The gap between Shutdown = 4 and Error = 0xD is in the values themselves,
    /// so a raw byte of 5–12 has no named member.
    /// </summary>
    public enum NcDrivesStates : byte
    {
        Init = 0x0,
        WaitForReady = 0x1,
        Ready = 0x2,
        Active = 0x3,
        Shutdown = 0x4,
        Error = 0xD
    }
    /// <summary>
    /// Driver type codes, 16-bit. Zero is reserved for an unknown type.
    /// </summary>
    public enum NcDriverType : ushort
    {
        Unknown = 0,  //Неизвестный тип
        SERCOS = 1
    }
    /// <summary>
    /// Driver request codes, numbered without gaps from 0 to 15.
    /// </summary>
    public enum NcDriverRequestType : ushort
    {
        Unknown = 0,
        DriverTypeValid = 1,
        WrapperCreate = 2,
        DriverLoad = 3,
        DiagData = 4,
        PortData = 5,
        PciData = 6,
        InterruptData = 7,
        MemMap = 8,
        MemMapData = 9,
        DrvStdData = 10,
        DrvSercansData = 11,
        KernelTime = 12,
        ExecuteDrvCommand = 13,
        ExecuteNcCommand = 14,
        ExecuteVarCommand = 15,
    }
    /// <summary>
    /// Channel message codes sent from the server. They are numbered separately from
    /// NcChannelRequestType, so equal names in the two enums can carry different numbers, such as
    /// FilePos = 3 here and ChanFilePos = 3 there, or ChanMHS = 17 here and 7 there.
    /// </summary>
    public enum NcChannelMessageType : ushort
    {
        Unknown = 0,
        #region Сообщения каналу
        ChanState = 1,  // Изменилось состояние канала
        ChanMode = 2,  // Изменился режим канала
        FilePos = 3,  // Новое смещение файла
        SpindleOverride = 4,  // Скорость шпинделя
        FeedOverride = 5,  // Осевая подача
        IpoBufferState = 6,  // Состояние буфера кадров
        IpoData = 7,  // Состояние блока ИПО
        ChanFunc = 8,  // M-H-S функции
        Cooling = 9,  // Состояния СОЖ
        Feed = 10, // Скорость подачи
        AutoProgSel = 11, // Переподгрузить программу (программа гружится в MDI из оболочки)
        AutoProgStart = 12, // Запустить подгруженную в MDI программу (программа гружится в MDI из оболочки)
        Msg = 13, // Сообщение канала
        MdiString = 14, // Выполнить подгруженную в MDI строку (строка гружется в MDI из оболочки)
        ExternFeedOverride = 15, // Внешний ограничитель подачи
        M1Active = 16, // Опциональный останов не в NC51
        ChanMHS = 17, // Allowed M-H-S-функции
        ChanHandAxAssign = 18, // Назначение осей для работы с маховиком
        ContourInfo = 19, // Информация о структуре контура
        AxesInfo = 20, // Информация о структуре осей
        IpoParams = 21, // Запрос обновления параметров ипо на экране от NcPanel, только при старте
        FeedStop = 22, // Остановка подачи
        MFuncHandled = 23, // Команда обработанных м-функций
        ProbeMsg       = 24, // Сообщение контроля касания
        ChanHandwheelData = 25, // Данные по контролю за механообработкой электронными маховиками
        ChanIntSyncVar    = 26, // Выполнить по останову для целочисленного типа
        ChanDblSyncVar    = 27, // Выполнить по останову для вещественного типа
        WorkpieceParams = 28, // Обновление настроек заготовки
#endregion
    }
    /// <summary>
    /// Command result codes. Run = 1 is separate from both success and failure, so a caller must
    /// handle it on its own.
    /// </summary>
    public enum NcCmdErrorCodes : uint
    {
        NoError = 0,
        Run = 1,
        GenericError = 2
    }

    /// <summary>
    /// Zero is Unknown, so an unset selector is never taken as an override assignment.
    /// </summary>
    public enum NcSelectorAssignment : byte
    {
        Unknown = 0x0,
        FeedrateOverride = 0x1,
        SpindleOverride = 0x2
    }

    /// <summary>
    /// Ordered from 0 to 5 in the sequence shown. The numbers are values to be stored and compared,
    /// not flags, so they must not be combined.
    /// </summary>
    public enum NcUserLevel : ushort
    {
        NcDeveloper = 0,
        MachineDeveloper = 1,
        TechnicalSpecialist = 2,
        Programmer = 3,
        Operator = 4,
        Spectator = 5
    }

    /// <summary>
    /// Serial settings for the operator panel. Parity and StopBits are the System.IO.Ports types,
    /// so the values can be assigned to a SerialPort directly. PortDataBits is kept as a byte, and
    /// SerialPort accepts 5 to 8 data bits.
    /// </summary>
    public struct OpPanelPortSettings
    {
        public OpPanelType PanelType;
        public string PortName;
        public int PortSpeed;
        public Parity PortParity;
        public StopBits PortStop;
        public byte PortDataBits;
        public int PortTimeout;
        public int StartPortTimeout;
    }

    /// <summary>
    /// Only one panel type is defined, and it is the default value 0, so a new OpPanelPortSettings
    /// already holds it.
    /// </summary>
    public enum OpPanelType : int
    {
        OP_ROBOKON = 0
    }

    /// <summary>
    /// Handler signatures for change events. Each one pairs the sender with its own argument type,
    /// so a handler of one kind cannot be attached to an event of another.
    /// </summary>
    public delegate void OnAxisDestroyed(object sender, EventArgs args);
    public delegate void OnChangeAxContent(object sender, ChangeAxContentEventArgs args);
    public delegate void OnChangeAxisChannel(object sender, ChangeAxisChannelEventArgs args);
    public delegate void OnChangeAxisMotionState(object sender, ChangeAxisMotionStateEventArgs args);
    public delegate void OnChangeAxisMotionType(object sender, ChangeAxisMotionTypeEventArgs args);
    public delegate void OnChangeAxisName(object sender, ChangeAxisNameEventArgs args);
    public delegate void OnChangeAxisValue(object sender, ChangeAxisValueEventArgs args);
    public delegate void OnChangeChanBool(object sender, ChangeChanBoolEventArgs args);
    public delegate void OnChangeChanContent(object sender, ChangeChanContentEventArgs args);
    public delegate void OnChangeChanContourInfo(object sender, ChanContourInfo args);
    public delegate void OnChangeChanDblSyncVar(object sender, ChangeChanDblSyncVarEventArgs args);
    public delegate void OnChangeChanHwAssign(object sender, ChangeChanHwAssignEventArgs args);
    public delegate void OnChangeChanInt(object sender, ChangeChanIntEventArgs args);
    public delegate void OnChangeChanIntSyncVar(object sender, ChangeChanIntSyncVarEventArgs args);
    public delegate void OnChangeChanMHS(object sender, ChangeChanMHSEventArgs args);
    public delegate void OnChangeChanMode(object sender, ChangeChanModeEventArgs args);
    public delegate void OnChangeChanState(object sender, ChangeChanStateEventArgs args);
    public delegate void OnChangeChannel(object sender, ChangeChannelEventArgs args);
    public delegate void OnChangeChannelBoolData(object sender, ChangeChannelBoolEventArgs args);
    public delegate void OnChangeChannelCooling(object sender, ChangeChannelCoolingEventArgs args);
    public delegate void OnChangeChannelDoubleData(object sender, ChangeChannelDoubleDataEventArgs args);
    public delegate void OnChangeChannelFilePosition(object sender, ChangeChannelFilePosEventArgs args);
    public delegate void OnChangeChannelGVector(object sender, ChangeChannelGMTDVectorEventArgs args);
    public delegate void OnChangeChannelHandwheelData(object sender, ChangeChannelHandwheelDataEventArgs args);
    public delegate void OnChangeChannelIntData(object sender, ChangeChannelIntDataEventArgs args);
    public delegate void OnChangeChannelIpdBuffer(object sender, ChangeChannelIpdBufferEventArgs args);
    public delegate void OnChangeChannelIpoData(object sender, ChangeChannelIpoDataEventArgs args);
    public delegate void OnChangeChannelMHS(object sender, ChangeChannelMHSEventArgs args);
    public delegate void OnChangeChannelMTDVector(object sender, ChangeChannelGMTDVectorEventArgs args);
    public delegate void OnChangeChannelMdiString(object sender, ChangeChannelMdiEventArgs args);
    public delegate void OnChangeChannelMode(object sender, ChangeChannelModeEventArgs args);
    public delegate void OnChangeChannelMsg(object sender, ChangeChannelMsgEventArgs args);
    public delegate void OnChangeChannelNum(object sender, ChangeChannelNumEventArgs args);
    public delegate void OnChangeChannelStack(object sender, ChangeChannelStackEventArgs args);
    public delegate void OnChangeChannelState(object sender, ChangeChannelStateEventArgs args);
    public delegate void OnChangeConnectState(object sender, ChangeConnectStateArgs args);
    public delegate void OnChangeDrContent(object sender, ChangeDrContentEventArgs args);
    public delegate void OnChangeDrivesState(object sender, ChangeDrivesStateEventArgs args);
    public delegate void OnChangeFile(object sender, ChangeFileEventArgs args);
    public delegate void OnChangeFileLinks(object sender, ChangeFileLinkEventArgs args);
    public delegate void OnChangeFileType(object sender, ChangeFileTypeEventArgs args);
    public delegate void OnChangeIpoParams(object sender, ChangeIpoParamsEventArgs args);
    public delegate void OnChangeMotionBlockState(object sender, ChangeMotionBlockEventArgs args);
    public delegate void OnChangeTool(object sender, ChangeToolEventArgs args);
    public delegate void OnChangeWorkpieceParams(object sender, ChangeWorkpieceParamsEventArgs args);
    public delegate void OnChangeXdata(object sender, ChangeXdataEventArgs args);
    public delegate void OnChannelDestroyed(object sender, EventArgs args);
    public delegate void OnChannelProbeMsg(object sender, ChannelProbeMsgEventArgs args);
    /// <summary>
    /// Returns the text shown for the item at the given index of the collection.
    /// </summary>
    public delegate string OnDisplayName<T>(ObjectTitleCollection<T> coll, int index);
    public delegate void OnEwiEvent(object sender, EwiEventArgs args);
    public delegate void OnServerDestroyed(object sender, EventArgs args);
    /// <summary>
    /// Takes no arguments, unlike the other handlers in this file.
    /// </summary>
    public delegate void OnServerExit();
}
