namespace EvvaVo
{
    /// <summary>
    /// Состояния
    /// object IPO (CNCProject: 301)
    /// object DIPO (CNCProject: 302)
    /// </summary>
    ///     
    public enum IpoStates : uint
    {
        /// <summary>
        /// Инициализация других объектов и воссоздание (реинициализация) собственных.
        /// </summary>
        /// 
        Init            = 0,

        /// <summary>
        /// Сброс указателей, параметров, режимов.
        /// </summary>
        ///
        Reset           = 1,

        /// <summary>
        /// Работа интерполятора.
        /// </summary>
        ///
        Run             = 2,

        /// <summary>
        /// Временная остановка.
        /// </summary>
        /// 
        Paused          = 3,

        /// <summary>
        /// Ошибка.
        /// </summary>
        ///
        Error           = 4,

        /// <summary>
        /// Останов, готов к запуску интерпретатора.
        /// </summary>
        ///
        ReadyAuto       = 5,

        /// <summary>
        /// Достигнут конец программы.
        /// </summary>
        /// 
        EndProgram      = 6,

        /// <summary>
        /// Останов, готов к запуску исполнения ручных движений.
        /// </summary>
        ///
        ReadyManual     = 7,

        /// <summary>
        /// Выполняется ручное перемещение.
        /// </summary>
        ///
        ManualMoving    = 8,

        /// <summary>
        /// Подготовка перед запуском.
        /// </summary>
        ///
        Prepare         = 9
    }

    /// <summary>
    /// Interpolator operating mode: automatic or one of the manual modes (impulse, continuous
    /// moving, step).
    /// </summary>
    public enum IpoModes: uint
    {
        /// <summary>
        /// Value 0 is the mode before initialisation completes.
        /// </summary>
        Init            = 0,

        Auto            = 1,

        ManImp          = 2,

        ManMov          = 3,

        ManStep         = 4
    }

    /// <summary>
    /// Result codes of interpolator command processing; 0 means success.
    /// </summary>
    public enum IpoErrors: uint
    {
        OK              = 0,

        /// <summary>
        /// The last command of the sequence has been processed.
        /// </summary>
        LastCommand     = 1,

        /// <summary>
        /// No command data is available to process.
        /// </summary>
        NoData          = 2,

        /// <summary>
        /// Processing ended by a forced stop.
        /// </summary>
        EnforcStop      = 3
    }

    /// <summary>
    /// Signed, unlike IpoStates, because it is marshalled as a 32-bit int.
    /// </summary>
    public enum InterpolStates : int
    {
        Init            = 0,

        Ready           = 1,

        Run             = 2,

        /// <summary>
        /// Off command received, not yet executed.
        /// </summary>
        OffReceived     = 3,

        Error           = 4
    }

    /// <summary>
    /// One-byte status of a single interpolator command slot.
    /// </summary>
    public enum IpoCommandState : byte
    {
        Ready           = 0x00,

        Processed       = 0x01,

        /// <summary>
        /// The spelling Interupt is part of the public name; renaming it breaks callers.
        /// </summary>
        Interupt        = 0x02,

        Empty           = 0x03,

        Error           = 0x04
    }

    /// <summary>
    /// One-byte type tag of an interpolator command. The numeric values are a wire format, so they
    /// must not be renumbered.
    /// </summary>
    public enum IpoCommandType : byte
    {
        Based             = 0x00,

        Linear            = 0x01,

        Circular          = 0x02,

        Spline            = 0x03,

        M                 = 0x04,

        Delay             = 0x05,

        Akima             = 0x06,

        Nurbs             = 0x07,

        Cubic             = 0x08,

        GMTDVector        = 0x09,

        Message           = 0x0A
    }
}
