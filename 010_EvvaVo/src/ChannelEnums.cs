using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Состояние канала ЧПУ, регистр uint32_chan_state
    /// </summary>
    public enum ChannelStates : UInt32
    {
        /// <summary>
        /// Выключен
        /// </summary>
        Inactive = 0x00000000,
        /// <summary>
        /// Инициализация
        /// </summary>
        Init = 0x000000001,
        /// <summary>
        /// Выключен, готов к запуску
        /// </summary>
        Ready = 0x00000002,
        /// <summary>
        /// Подготовка к старту
        /// </summary>
        Prepare = 0x00000003,
        /// <summary>
        /// Выключен, подготовлен к запуску
        /// </summary>
        ReadyForStart = 0x00000004,
        /// <summary>
        /// Работает программа
        /// </summary>
        Run = 0x00000005,
        /// <summary>
        /// Выполнение приостановлено
        /// </summary>
        Paused = 0x00000006,
        /// <summary>
        /// В канале есть ошибка
        /// </summary>
        Error = 0x00000007,
        /// <summary>
        /// Неизвестное состояние, не используется
        /// </summary>
        Unknown = 0x00000008,
        /// <summary>
        /// Идет подготовка операции выхода на контур
        /// </summary>
        ExtOpPrep = 0x00000009,
        /// <summary>
        /// Выполняется выход на контур
        /// </summary>
        ExtOp = 0x0000000A,
        /// <summary>
        /// Идет обработка команды GoToHp (хождения по истории)
        /// </summary>
        GoToHp = 0x0000000B,
        /// <summary>
        /// Подготавливается поиск кадра. Производится предварительное чтение файла
        /// </summary>
        Search = 0x0000000C,
        /// <summary>
        /// Производятся обработка и воспроизведение кадров, начиная с начала файла, до кадра поиска, после чего устанавливается состояние PAUSE и начальный эфект (M-функции и т.д.)
        /// </summary>
        RunHistory = 0x0000000D

    }

    /// <summary>
    /// Возможные режимы работы, регистр uint32_chan_mode
    /// </summary>
    
    public enum ChannelModes : UInt32
    {
        /// <summary>
        /// Выключен
        /// </summary>
        Inactive = 0,
        /// <summary>
        /// Режим автомат
        /// </summary>
        Auto = 1,
        /// <summary>
        /// Режим покадровый
        /// </summary>
        Step = 2,
        /// <summary>
        /// Режим MDI
        /// </summary>
        MDI = 3,
        /// <summary>
        /// Режим наладка
        /// </summary>
        Jog = 4,
        /// <summary>
        /// Режим базирования
        /// </summary>
        Reference = 5,
        /// <summary>
        /// Режим ввод-вывод
        /// </summary>
        Manage = 6,
        /// <summary>
        /// Режим хождение по истории
        /// </summary>
        ReturnToContour = 7,
        /// <summary>
        /// Ручной
        /// </summary>
        Manual = 8,
        /// <summary>
        /// Режим Hbk: наладка
        /// </summary>
        HbkSetting = 9,
        /// <summary>
        /// Режим Hbk: программирование
        /// </summary>
        HbkProgramming = 10,
        /// <summary>
        /// Режим Hbk: симуляция
        /// </summary>
        HbkSimulation = 11
    }

    /// <summary>
    /// Состояние контура (используется для хождения по истории)
    /// </summary>
    public enum ChannelContourStates : byte
    {
        /// <summary>
        /// Отключен (в этом состоянии находится после запуска yczvb), так же устанавливается в режимах хождения по истории, инициированого ПУ (в этом состоянии нет смысла)
        /// </summary>
        Inactive = 0,
        /// <summary>
        /// Устанавливается ЦУ/ПУ при приостановке выполнения программы, характеризует то, что ведётся запись в историю перемещений, можно инициировать хождение по истории
        /// </summary>
        CanBeContourInterrupted = 1,
        /// <summary>
        /// Устанавливается ЦУ/ПУ при выполнении всех фаз хождения по истории
        /// </summary>
        ContourInterrupted = 2,
        /// <summary>
        /// Можно инициировать возврат. Если задана новая траектория - необходимо сбросить данное состояние на инактив
        /// </summary>
        ContourInterrupted_full_buffer = 3,
        /// <summary>
        /// Устанавливает ПУ, определяет режим хождения по истории - прямое
        /// </summary>
        ReturnToContour = 4,
        /// <summary>
        /// Устанавливает ПУ, определяет режим хождения по истории - инверсное, во время инверсного хождения действительные перемещения не производятся (пока ручкой не начнём двигать в нужном направлении)
        /// </summary>
        ReturnToContour_run = 5
    }

    /// <summary>
    /// M-функции ПЛК
    /// </summary>
    public enum ChannelFunc_Type : byte
    {
        /// <summary>
        /// Description strings are display text for the UI, while the numeric value is what is
        /// stored in the configuration.
        /// </summary>
        [Description("Не исп.")]
        NotInit = 0,
        [Description("М ПЛК")]
        M_PLC = 1,
        [Description("М канала")]
        M_Chan = 2,
        [Description("Задержка, мс")]
        WaitMs = 3,
        [Description("Дом. поз.")]
        HomePos = 4,
        [Description("Уст. вых.")]
        SetOut = 5,
        [Description("Программа")]
        Program = 6,
        [Description("Авт. выб. прог.")]
        AutoSelectProgram = 7
    }

    /// <summary>
    /// Варианты поля ChannelFuncCfg_t.type, указывающего тип самой M-функции ПЛК
    /// </summary>
    public enum ChanFuncTypes : byte
    {
        ChanFuncEmpty = 0,
        ChanFunc_MT = 1,
        ChanFunc_G = 2
    }

    /// <summary>
    /// Свойства маховика канала
    /// </summary>
    public enum ChanHandwheelProperty : byte
    {
        None = 0,
        Enabled = 1,
        Present = 2,
        Active = 3,
        Remote_Active = 4,
        Chan_ax_num = 6,
        Jog_rapid = 7,
        Jog_cont = 8,
        Jog_var = 9,
        Jog_mult = 10,
        FullStruct = 11
    }

    /// <summary>
    /// This command code is exchanged with the controller. Each Find* value is the reply to the
    /// request that comes right before it: 5 answers 1 and 7 answers 6.
    /// </summary>
    public enum ChanVarCommands : UInt32
    {
        /// <summary>
        /// No operation(default state)
        /// </summary>
        Nop = 0,

        SetVarAlias = 1,

        /// <summary>
        /// add var to list - nc1->nc100
        /// </summary>
        AddVar = 2,

        /// <summary>
        /// delete var from list - nc1->nc100
        /// </summary>
        DelVar = 3,

        /// <summary>
        /// writing var to list - nc1->nc100
        /// </summary>
        WriteVarValue = 4,

        /// <summary>
        /// SetVarAlias reaction - filling "addr"
        /// </summary>
        FindVarForAlias = 5,

        SetVarProgName = 6,

        /// <summary>
        /// SetVarForProgName reaction - answer under "addr"
        /// </summary>
        FindVarProgName = 7
    }

    /// <summary>
    /// Косая маска для обработки состояний контура
    /// </summary>
    [Flags]
    public enum ChannelPipesFlags : byte
    {
        Null = 0x00,
        Feedback = 0x01,
        Driver = 0x02, 
        Interpolator = 0x04, 
        Translator = 0x08,
        Interpreter = 0x10, 
        Preprocessor = 0x20,
        Reserved = 0x40
    }

    /// <summary>
    /// The values are implicit, running from 0 to 3 in declaration order, so inserting a member
    /// renumbers every member after it.
    /// </summary>
    public enum ChannelStackUpdateTypes
    {
        PosChange = 0,
        LevelAdd,
        LevelPreRelease,
        LevelRelease
    }

    /// <summary>
    /// Варианты управления охлаждением
    /// </summary>
    public enum ChannelCooling : uint
    {
        Cooling_Inactive = 0,
        Cooling_1 = 1,
        Cooling_2 = 2
    }

    /// <summary>
    /// Варианты типов кинематических схем
    /// </summary>
    public enum ChannelKinematics : byte
    {
        /// <summary>
        /// Numbering starts at 1, so 0 is not a valid kinematics value. The kinematics byte in
        /// CH_STOP_DATA_T is stored raw.
        /// </summary>
        [Description("Базовая кинематическая схема (без осевых трансформаций)")]
        NullTransform = 1,
        [Description("LLLRR+R (голова с двумя осями ориентации)")]
        LLLRR = 2,
        [Description("RLLLR+R (поворотный стол и голова с одной осью ориентации")]
        RLLLR = 3,
        [Description("RRLLL+R (глобусный стол)")]
        RRLLL = 4
    }

    /// <summary>
    /// The values are implicit, from 0 to 2. EnumTypeConverter is applied for display in property
    /// grids.
    /// </summary>
    [TypeConverter(typeof(EnumTypeConverter))]
    public enum ChannelAxesShowMode : int
    {
        [Description("Много")]
        AllData,
        [Description("Средне")]
        MediumData,
        [Description("Мало")]
        ShortData
    }

    /// <summary>
    /// Варианты команд канала ЧПУ
    /// </summary>
    public enum ChannelCommandTypes : UInt32
    {
        /// <summary>
        /// Быстро остановить канал ChMode->INACTIVE
        /// </summary>
        Reset,
        /// <summary>
        /// Остановить канал ЧПУ (пауза)
        /// </summary>
        Stop,
        /// <summary>
        /// Экстренный останов, Стоп-кран
        /// </summary>
        EmergencyStop,
        /// <summary>
        /// Загрузить в канал .nc файл из ПК
        /// </summary>
        LoadPcFile,
        /// <summary>
        /// Загрузить в канал .nc файл из ЧПУ
        /// </summary>
        LoadNcFile,
        /// <summary>
        /// Загрузить MDI-программу в канал ЧПУ
        /// </summary>
        LoadMDI,
        /// <summary>
        /// Запуск программы Старт
        /// </summary>
        Start,
        /// <summary>
        /// Смена режима работы
        /// </summary>
        ChangeMode
    }
}
