using System;

namespace EvvaVo
{
    /// <summary>
    /// Hints combine as bits; the trailing numbers list sub-options that the bit does not encode.
    /// </summary>
    [Flags]
    public enum ErrorHint : uint
    {
        NoActions = 0x0,
        SendMsg = 0x1,
        ChanRst = 0x2,
        CorrPrg = 0x4,
        CorrMp = 0x8,		//0 - проверить 1-й кадр , 1 – изм. програм. скорость
        ChkKin = 0x10,		// 0 – проверить ограничения, 1 – без ограничений, 2 – учитывая ограничения
        FreeMem = 0x20,
        KernRst = 0x40,
        CorrPlc = 0x80,	//0-проверить предус. fdl, 1-проверить усл. fdl, 2-проверить i2c_io; 3-проверить CAN Bus, 4-проверить ethcat
        RstNcPrg = 0x100,
        ChkTools = 0x200,
        ChngTool = 0x400,	// 0-проверить 1-й кадр, 1 – изменить программную скорость
        RepAction = 0x800, //0 – повторить, 1 – закрыть файл, 2 – продолжить
        SyncKernFw = 0x1000, //синхронизировать ПО ЦПУ
        CorrIoCfg = 0x2000, //исправить конфигурацию УСО
        CheckNetwork = 0x4000, //проверить IP-сеть
        LoadParams = 0x8000, //загрузить параметры из машины
        LoadNcPrgs = 0x10000, //загрузить УП из машины
        CheckZeroTbl = 0x20000, //проверить ТСК по умол.
        CheckMConf = 0x40000, //проверить конф. машины
        CheckPassw = 0x80000, //проверить пароль
        CheckPlcEwi = 0x100000, //проверить FDL PLC на вызовы EWI
    }
    /// <summary>
    /// Numbering has gaps between groups; a new code belongs inside its group's range, and existing
    /// numbers must stay fixed.
    /// </summary>
    public enum ErrorCodes : uint
    {
        NoError = 0,
        GenericError = 1,
        TransferError = 2,
        FsFileError = 3,
        FsVersionError = 4,
        FsEmbedOnly = 5,
        BadArgs = 6,
        NullPointer = 7,
        VersionError = 8,
        KinematicError = 9,
        ExceptionError = 10,
        TooBigOutData = 11,
        CallDriverError = 12,
        StopError = 13,
        CmdPosError = 14,
        CmdVelError = 15,
        CurPosError = 16,
        CurVelError = 17,
        FsConsistError = 18,
        FsSizeError = 19,  // повреждённый размер файла в файловой системе
        Error_mem_alloc = 20,		// невозможно выделить память для данных
        Error_folder_absent = 21,		// невозможно открыть папку
        Error_file_absent = 22,		// невозможно открыть файл
        Error_file_size = 23,		// размер файла слишком большой
        Error_file_read = 24,		// ошибка чтения данных из файла
        Error_file_write = 25,
        Error_file_attr = 26,
        Error_file_name = 27,
        Error_no_data = 28,		// нет данных для принятия решения
        Error_crc = 29,		// ошибка CRC
        Error_low_buffer = 30,		// маленький буфер для записи данных
        Error_file_busy = 31,		// файл занят
        Error_empty_mcmd = 40,		// пустой файл описаний макровызовов
        Error_motion_blocked = 50,		// программа не может быть инициализирована - все или часть осей заблокирована
        Error_axes_cannot_manual_moved = 51,		// оси не могут перемещаться вручную
        Error_ipd_axes_not_stopped = 52,
        Error_direct_motion = 53,		// ось заблокирована при выполнении прямого перемещения
        Error_wait_direct_motion_end = 54,		// задержка выполнения Ч/П кадра до окончания прямого перемещения
        Error_spindle_1_is_absent = 55,
        Error_spindle_2_is_absent = 56,
        Error_spindle_3_is_absent = 57,
        Error_spindle_4_is_absent = 58,
        Error_no_adapters = 100,		// нет подходящих адаптеров
        Error_no_adapter = 101,		// нет подходящих адаптеров
        Error_init_err = 102,		// не смог инициализировать драйвер
        Error_no_slaves = 103,		// нет подключённых устройств к ригелю
        Error_config_slaves = 104,		// ошибка конфигурирования подключённых устройств
        Error_unsuitable_state = 105,		// недопустимое действие в текущем состоянии
        Error_unknown_device = 106,		// неизвестное устройство от драйвера ETHERCAT
        Error_startup_file_absent_or_null = 107,		// нет файла или ошибка доступа
        Error_startup_file_malloc = 108,
        Error_startup_file_read = 109,
        Error_startup_file_parse = 110,
        Error_startup_file_parse_param = 111,
        Error_startup_param_iface = 112,
        Error_startup_param_kind = 113,
        Error_startup_param_id = 114,
        Error_startup_param_type = 115,
        Error_startup_param_item_size = 116,
        Error_startup_param_cur_size = 117,
        Error_startup_param_max_size = 118,
        Error_startup_param_attr = 119,
        Error_startup_param_phase = 120,
        Error_startup_param_add_text = 121,
        Error_startup_param_add_value_bad_type = 122,
        Error_startup_param_no_empty_value = 123,
        Error_startup_param_add_value_empty_string = 124,
        Error_startup_param_add_value_pasre_values = 125,
        Error_startup_param_add_value_too_long_line = 126,
        Error_startup_param_add_value_no_value = 127,
        Error_startup_param_add_value_null_item_size = 128,
        Error_startup_param_add_value_too_long_substring = 129,
        Error_startup_param_add_value_too_big_data = 130,
        Error_startup_param_add_value_bad_item_size = 131,
        Error_startup_param_mem_alloc = 132,
        Error_startup_param_add_value_bad_datatype = 133,
        Error_startup_param_add_value_negative = 134,
        Error_startup_param_add_value_bad_hex = 135,
        Error_startup_param_add_value_bad_dpp = 136,
        Error_startup_param_add_value_empty_val = 137,
        Error_startup_param_add_value_too_short_substring = 138,
        Error_startup_param_unsuitable_iface = 139,
        Error_startup_param_not_implemented = 140,
        Error_startup_param_apply = 141,				// ошибка доступа к драйверу
        Error_probe_wait_ipo = 150,		// ожидание проброса - процедура ЧПУ
        Error_probe_wait_driver = 151,		// ожидание проброса - драйверы
        Error_probe_driver_on = 152,		// проба зафиксирована датчиком между ЧПУ и процедурой ЧПУ
        Error_probe_ipo_on = 153,		// проба зафиксирована датчиком между процедурой ЧПУ и драйвером
        Error_timeout = 154,		// тайм-аут ответа
        Error_nc_exit = 155,
        /// <summary>
        /// Tells the caller to retry rather than to report a failure.
        /// </summary>
        Error_TryAgain = 200,       // операция не окончена, попробуйте ещё раз
        /// <summary>
        /// 0x521 is 1313 decimal, apart from the other groups.
        /// </summary>
        Error_not_implemented = 0x521,
        FsReadNativeFileError = 3000,
        FsCreateNcFileError = 3001,
        /// <summary>
        /// Codes at 40000 and above are unrelated to the kernel's groups.
        /// </summary>
        TimeoutError = 40000,
        OperationCancelled = 40001,
        OperationResultIncomplete = 40002,
    };

    #region Files

    /// <summary>
    /// Values are implicit starting at 0; a reorder renumbers them.
    /// </summary>
    public enum EwiKinds : UInt16
    { Pulse, Set, Clear };
    public enum EwiTypes : UInt16
    { CriticalError, Error, Warning, Info, DevInfo };
    public enum EwiExDataKind : UInt16
    { Null, Filepos, Startup, Request };

    /// <summary>
    /// Values are implicit starting at 0; a reorder renumbers them.
    /// </summary>
    public enum EwiFileKinds : UInt32
    {
        Unknown,
        ChangeUseCounter,
        ChangeType,
        CreateFile,
        CreateDir,
        RemoveFile,
        RemoveDir,
        ChangeFile,
        ChangeDir,
    };

    public enum EwiFileInfoTypes : Int32
    {
        Unknown,
        UseCounter,
        FileType,
        FileSize,
    };

    /// <summary>
    /// ReadWrite is the OR of ReadAccess and WriteAccess, not a separate bit.
    /// </summary>
    [Flags]
    public enum FileTypes : UInt32
    {
        Empty = 0x0,

        ReadAccess = 0x1,
        WriteAccess = 0x2,
        ReadWrite = 0x3,
        Directory = 0x4,
        NoAccess = 0x8,
        Protected = 0x10,
        Invisible = 0x20,
    };

    public enum FileEventReasons : uint
    {
        Access,
        Content,
        AddItem,
        RemoveItem,
        Destroy
    };
    #endregion

    /// <summary>
    /// Bit values, though the enum lacks [Flags].
    /// </summary>
    public enum GMFuncFlags : byte
    {
        NotInit = 0x00,
        Init = 0x01,
        Used = 0x02,
        Hidden = 0x04
    };
}
