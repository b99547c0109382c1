using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace EvvaVo
{
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  [TypeConverter(typeof(PropertySorter))]
  [RefreshProperties(RefreshProperties.All)]
  public struct DRIVE_MISC_DATA_T
  {
    [MarshalAs(UnmanagedType.I4)]
    public Int32 min_position;              // минимальная позиция в коде
    [MarshalAs(UnmanagedType.I4)]
    public Int32 max_position;              // максимальная позиция в коде
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 max_vel;                  // максимальная скорость
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 max_accel;                // максимальное ускорение
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 max_torque;               // максимальный момент в тысячных %
    public DriveReducerDataEx_t input_ranger; // диапазон входного сигнала
    [MarshalAs(UnmanagedType.U1)]           // Sign - инверсия направления
    public byte inversion;                  // 1 обратно/0 прямо
    [MarshalAs(UnmanagedType.U1)]           // Для ведущих приводов количество ведомых, иначе 0
    public byte num_slaves;
    [MarshalAs(UnmanagedType.U1)]           // последнее направление перемещения LastMotionDirection перечисление
    public byte last_motion_dir;
    [MarshalAs(UnmanagedType.U1)]           // motor_jog: использовать ли максимальную скорость и ускорение при выполнении перемещения в наладочном режиме (0/1)
    public byte jog_mode;
    [MarshalAs(UnmanagedType.U1)]           // is_jog_continue: является ли наладочное перемещение непрерывным (0/1)
    public byte uint8_jog_continue_mode;    // motor_jog_mode_t. 6-24-232

    #region Properties

    public bool Inverted => inversion != 0;

    [DisplayName("Последнее направление движения")]
    [Description("Последнее направление движения (по командной скорости).")]
    public LastMotionDirection LastMotionDir
    {
      get
      {
        try
        {
          // The raw byte is cast first so that IsDefined checks the value against
          // LastMotionDirection's members. Any byte that is not a member maps to Unknown instead
          // of showing a bare number in the editor.
          if (!Enum.IsDefined(typeof(LastMotionDirection), (LastMotionDirection)last_motion_dir))
          {
            return LastMotionDirection.Unknown;
          }
          return (LastMotionDirection)last_motion_dir;
        }
        catch (Exception e)
        {
          Logger.LogException(e);
          return LastMotionDirection.Unknown;
        }
      }
    }

    #endregion Properties

    #region Methods

    /// <summary>
    /// src_data is a by-value copy, so passing it by ref to CopyStruct cannot change the caller's
    /// struct. Only this instance is overwritten.
    /// </summary>
    public void CopyFrom(DRIVE_MISC_DATA_T src_data)
    {
      MarshalHelper.CopyStruct(ref src_data, ref this);
    }

    #endregion Methods
  }

  // DRIVE_MISC_DATA_T drives[MAX_NUM_OF_DRIVES];
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  [TypeConverter(typeof(PropertySorter))]
  [RefreshProperties(RefreshProperties.All)]
  public struct ALL_DRIVES_MISC_T
  {
    /// <summary>
    /// The array length must equal SizeConst (32) for marshalling to this layout. A struct made
    /// with default holds null here until it is filled or marshalled.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public DRIVE_MISC_DATA_T[] drives;

    [DisplayName("Приводы")]
    [Description("Приводы.")]
    [TypeConverter(typeof(ObjectTitleCollectionConverter<DRIVE_MISC_DATA_T>))]
    public NumberedObjectTitleCollection<DRIVE_MISC_DATA_T> Drives
    {
      get
      {
        // Returns null for a struct whose array was never allocated, so the editor shows no list
        // instead of failing.
        if (drives == null)
        {
          return null;
        }

        // A new collection is built on every read. Because the elements are structs, it holds
        // copies of them taken at that moment.
        var title_coll = new NumberedObjectTitleCollection<DRIVE_MISC_DATA_T>()
        {
          FormatString = "Привод {0}",
          ConstDisplayValue = "Параметры, относящиеся к приводам."
        };
        for (int i = 0; i < drives.Length; i++)
        {
          title_coll.Add(drives[i]);
        }
        return title_coll;
      }
    }
    #region Methods

    public void CopyFrom(ALL_DRIVES_MISC_T src_data)
    {
      MarshalHelper.CopyStruct(ref src_data, ref this);
    }

    #endregion Methods
  }

  // uint8_t drive_type;          // Тип привода – значение из перечисления рабочих обработчиков прерываний InterruptHandlerType
  // uint16_t driveAddress;       // Адрес привода на шине в CAN-модуле
  // uint8_t chan_num;            // 0-based номер канала
  // uint32_t discr_per_turn;     // дискретов на полный оборот
  // uint32_t discr_per_turn_in_second; // дискретов на полный оборот за секунду
  // uint32_t cycleTimeMks;       // длительность цикла обновления привода в мкс
  // int32_t spindle_shift_discr; // смещение для привода шпинделя в дискретах
  // uint8_t plc_controlled;      // признак подключения к ПЛК (0 - НЕТ, 1 - ДА)
  // uint8_t driveRole;           // роль привода - значение из перечисления DriveRole
  // uint8_t master_num;          // номер ведущей оси, если это slave... Для ведущих приводов - количество ведомых
  // int32_t cmd_torq;            // максимальный задаваемый на привод момент в тысячных %
  // int32_t cmd_acc;             // ускорение, робототехника
  // int32_t cur_acc;             // текущее ускорение в процессе перемещения. Обновляется непосредственно в менеджере прерываний
  // // Номера каналов сенсоров приводов
  // uint8_t num_sensor_pos_drv;       // Датчик позиции привода, -1 (0xFF) – нет такого сенсора
  // uint8_t num_sensor_vel_drv;       // Датчик скорости привода (при отсутствии датчика позиции), -1 (0xFF) – нет такого сенсора
  // uint8_t num_sensor_pos_target;    // Датчик позиции нагрузки, -1 (0xFF) – нет такого сенсора
  // uint8_t num_sensor_vel_target;    // Датчик скорости нагрузки (при отсутствии датчика позиции), -1 (0xFF) – нет такого сенсора
  // uint8_t num_sensor_torq_drv;      // Датчик момента на приводе, -1 (0xFF) – нет такого сенсора
  // uint8_t num_sensor_left_limit;    // Левый конечный выключатель, -1 (0xFF) – нет такого сенсора
  // uint8_t num_sensor_right_limit;   // Правый конечный выключатель, -1 (0xFF) – нет такого сенсора
  // uint8_t num_sensor_left_ref;      // Левый референцный выключатель, -1 (0xFF) – нет такого сенсора
  // uint8_t num_sensor_right_ref;     // Правый референцный выключатель, -1 (0xFF) – нет такого сенсора
  // uint8_t num_sensor_zero_pos;      // Сенсор, регистрирующий срабатывание референции по самому нулю привода, когда нет референцных выключателей, -1 (0xFF) – нет такого сенсора
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  [TypeConverter(typeof(PropertySorter))]
  [RefreshProperties(RefreshProperties.All)]
  public struct DRIVE_BASE_DATA_T
  {
    [MarshalAs(UnmanagedType.U1)]
    public byte drive_type;          // Тип привода – значение из перечисления рабочих обработчиков прерываний InterruptHandlerType
    [MarshalAs(UnmanagedType.U2)]
    public UInt16 driveAddress;       // Адрес привода на шине в CAN-модуле
    [MarshalAs(UnmanagedType.U1)]
    public byte chan_num;            // 0-based номер канала
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 discr_per_turn;     // дискретов на полный оборот
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 discr_per_turn_in_second; // дискретов на полный оборот за секунду
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 cycleTimeMks;       // длительность цикла обновления привода в мкс
    [MarshalAs(UnmanagedType.I4)]
    public Int32 spindle_shift_discr; // смещение для привода шпинделя в дискретах
    [MarshalAs(UnmanagedType.U1)]
    public byte plc_controlled;      // признак подключения к ПЛК (0 - НЕТ, 1 - ДА)
    [MarshalAs(UnmanagedType.U1)]
    public byte driveRole;           // роль привода - значение из перечисления DriveRole
    [MarshalAs(UnmanagedType.U1)]
    public byte master_num;          // номер ведущей оси, если это slave... Для ведущих приводов - количество ведомых
    [MarshalAs(UnmanagedType.I4)]
    public Int32 cmd_torq;            // максимальный задаваемый на привод момент в тысячных %
    [MarshalAs(UnmanagedType.I4)]
    public Int32 cmd_acc;             // ускорение, робототехника
    [MarshalAs(UnmanagedType.I4)]
    public Int32 cur_acc;             // текущее ускорение в процессе перемещения. Обновляется непосредственно в менеджере прерываний
    // Номера каналов сенсоров приводов
    [MarshalAs(UnmanagedType.U1)]
    public byte num_sensor_pos_drv;       // Датчик позиции привода, -1 (0xFF) – нет такого сенсора
    [MarshalAs(UnmanagedType.U1)]
    public byte num_sensor_vel_drv;       // Датчик скорости привода (при отсутствии датчика позиции), -1 (0xFF) – нет такого сенсора
    [MarshalAs(UnmanagedType.U1)]
    public byte num_sensor_pos_target;    // Датчик позиции нагрузки, -1 (0xFF) – нет такого сенсора
    [MarshalAs(UnmanagedType.U1)]
    public byte num_sensor_vel_target;    // Датчик скорости нагрузки (при отсутствии датчика позиции), -1 (0xFF) – нет такого сенсора
    [MarshalAs(UnmanagedType.U1)]
    public byte num_sensor_torq_drv;      // Датчик момента на приводе, -1 (0xFF) – нет такого сенсора
    [MarshalAs(UnmanagedType.U1)]
    public byte num_sensor_left_limit;    // Левый конечный выключатель, -1 (0xFF) – нет такого сенсора
    [MarshalAs(UnmanagedType.U1)]
    public byte num_sensor_right_limit;   // Правый конечный выключатель, -1 (0xFF) – нет такого сенсора
    [MarshalAs(UnmanagedType.U1)]
    public byte num_sensor_left_ref;      // Левый референцный выключатель, -1 (0xFF) – нет такого сенсора
    [MarshalAs(UnmanagedType.U1)]
    public byte num_sensor_right_ref;     // Правый референцный выключатель, -1 (0xFF) – нет такого сенсора
    [MarshalAs(UnmanagedType.U1)]
    public byte num_sensor_zero_pos;      // Сенсор, регистрирующий срабатывание референции по самому нулю привода, когда нет референцных выключателей, -1 (0xFF) – нет такого сенсора

    #region Properties

    /// <summary>
    /// Cast without a range check, so a byte that is not an InterruptHandlerType member comes
    /// through as a bare number. Writing a value keeps only its low byte.
    /// </summary>
    public InterruptHandlerType DriveType
    {
      get => (InterruptHandlerType)drive_type;
      set => drive_type = (byte)value;
    }

    public bool PlcControlled
    {
      get => plc_controlled != 0;
      // Any true value is stored as 1 and false as 0. On read, any nonzero byte counts as true.
      set => plc_controlled = (byte)(value ? 1 : 0);
    }

    public DriveRole Role
    {
      get => (DriveRole)driveRole;
      // Cast without a range check, in the same way as DriveType; only the low byte of the value
      // is stored.
      set => driveRole = (byte)value;
    }

    #endregion Properties

    #region Methods

    public void CopyFrom(DRIVE_BASE_DATA_T src_data)
    {
      MarshalHelper.CopyStruct(ref src_data, ref this);
    }

    #endregion Methods
  }

  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  [TypeConverter(typeof(PropertySorter))]
  [RefreshProperties(RefreshProperties.All)]
  public struct ALL_DRIVES_BASE_T
  {
    /// <summary>
    /// The array length must equal SizeConst (32), and the array is null until allocated or
    /// marshalled in.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public DRIVE_BASE_DATA_T[] drives;

    [DisplayName("Приводы")]
    [Description("Приводы.")]
    [TypeConverter(typeof(ObjectTitleCollectionConverter<DRIVE_BASE_DATA_T>))]
    public NumberedObjectTitleCollection<DRIVE_BASE_DATA_T> Drives
    {
      get
      {
        // Returns null when the array was never allocated, so the editor shows no list instead of
        // failing.
        if (drives == null)
        {
          return null;
        }

        // A new collection of element copies is built on each read.
        var title_coll = new NumberedObjectTitleCollection<DRIVE_BASE_DATA_T>()
        {
          FormatString = "Привод {0}",
          ConstDisplayValue = "Параметры, относящиеся к приводам."
        };
        for (int i = 0; i < drives.Length; i++)
        {
          title_coll.Add(drives[i]);
        }
        return title_coll;
      }
    }
    #region Methods

    public void CopyFrom(ALL_DRIVES_BASE_T src_data)
    {
      MarshalHelper.CopyStruct(ref src_data, ref this);
    }

    #endregion Methods
  }

  // Общие данные приводов, изменяемые во время работы и необходимые для отображения
  // int32_t cur_pos;                // текущая позиция привода (-1 при ошибке вычисления)
  // int32_t cur_vel;                // текущая скорость привода
  // int32_t dr_cmd_vel;             // скорость движения в дискретах
  // int32_t enc_pos;                // абсолютная позиция энкодера
  // int32_t cmd_pos;                // текущая командная позиция привода
  // int32_t cmd_vel;                // Текущая командная скорость (для робототехники)
  // int32_t sensor_pos;             // позиция для датчиков
  // int32_t zero_shift;             // смещение нуля
  // uint16_t drive_status;          // состояние привода (битовое поле 16) регистр asdk_sts
  // uint8_t onSwitchFlags;          // Текущие состояния конечников, bit0 - CCW, bit1 - CW, ...
  // uint8_t curSwitchFlags;         // Произведенные из текущих переключения конечников
  // uint8_t drive_state;            // состояние привода (битовое поле 8)
  // uint8_t drive_cmd_mode;         // текущий режим рабочего задания
  // int16_t cur_torq;               // Считанное значение момента на двигателе в % от максимального в тысячных долях процента
  // uint8_t ref_strat;              // Псевдостратегия работы приводов перед и во время отработки референциирования, см. ReferenceStrategy
  // uint8_t ref_state;              // Отдельное текущее состояние перед и во время отработки референциирования, см. DriveRefStates
  // uint8_t reserved[4];            // резерв
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  [TypeConverter(typeof(PropertySorter))]
  [RefreshProperties(RefreshProperties.All)]
  public struct DRIVE_OPER_DATA_T
  {
    [MarshalAs(UnmanagedType.I4)]
    public Int32 cur_pos;            // текущая позиция привода (-1 при ошибке вычисления)
    [MarshalAs(UnmanagedType.I4)]
    public Int32 cur_vel;            // текущая скорость привода
    [MarshalAs(UnmanagedType.I4)]
    public Int32 dr_cmd_vel;         // скорость движения в дискретах
    [MarshalAs(UnmanagedType.I4)]
    public Int32 enc_pos;            // абсолютная позиция энкодера
    [MarshalAs(UnmanagedType.I4)]
    public Int32 cmd_pos;            // текущая командная позиция привода
    [MarshalAs(UnmanagedType.I4)]
    public Int32 cmd_vel;            // Текущая командная скорость (для робототехники)
    [MarshalAs(UnmanagedType.I4)]
    public Int32 sensor_pos;         // позиция для датчиков
    [MarshalAs(UnmanagedType.I4)]
    public Int32 zero_shift;         // смещение нуля
    [MarshalAs(UnmanagedType.U2)]
    public UInt16 drive_status;       // состояние привода (битовое поле 16) регистр asdk_sts
    [MarshalAs(UnmanagedType.U1)]
    public byte onSwitchFlags;       // Текущие состояния конечников, bit0 - CCW, bit1 - CW, ...
    [MarshalAs(UnmanagedType.U1)]
    public byte curSwitchFlags;      // Произведенные из текущих переключения конечников
    [MarshalAs(UnmanagedType.U1)]
    public byte drive_state;         // состояние привода (битовое поле 8)
    [MarshalAs(UnmanagedType.U1)]
    public byte drive_cmd_mode;      // текущий режим рабочего задания
    [MarshalAs(UnmanagedType.I2)]
    public Int16 cur_torq;            // Считанное значение момента на двигателе в % от максимального в тысячных долях процента
    [MarshalAs(UnmanagedType.U1)]
    public byte ref_strat;           // Псевдостратегия работы приводов перед и во время отработки референциирования, см. ReferenceStrategy
    [MarshalAs(UnmanagedType.U1)]
    public byte ref_state;           // Отдельное текущее состояние перед и во время отработки референциирования, см. DriveRefStates
    /// <summary>
    /// The array must be 4 bytes long, as SizeConst requires, when the struct is marshalled out.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    [Reserve]
    public byte[] reserved;           // резерв


    #region Properties

    public ReferenceStrategy RefStrategy => (ReferenceStrategy)ref_strat;

    /// <summary>
    /// Текущее состояние в процессе отработки референцирования
    /// </summary>
    public DriveRefStates RefState => (DriveRefStates)ref_state;

    /// <summary>
    /// Сработала проба.
    /// </summary>
    public bool ProbeTriggered => DriveState.HasFlag(DriveStateFlags.ProbeTriggered);

    /// <summary>
    /// Привод готов к работе.
    /// </summary>
    public bool Ready => DriveStatus.HasFlag(DriveStatusFlags.Ready);

    /// <summary>
    /// Достигнута заданная скорость.
    /// </summary>
    public bool FrequencyReached => DriveState.HasFlag(DriveStateFlags.FreqReached);

    /// <summary>
    /// Достигнута позиция останова.
    /// </summary>
    public bool StopReached => DriveState.HasFlag(DriveStateFlags.StopReached);

    public DriveStatusFlags DriveStatus
    {
      get => (DriveStatusFlags)drive_status;
      set => drive_status = (UInt16)value;
    }//DriveStatus

    /// <summary>
    /// Состояние привода
    /// </summary>
    public DriveStateFlags DriveState
    {
      get => (DriveStateFlags)drive_state;
      set => drive_state = (Byte)value;
    }//DriveState

    public DriveSwitchFlags OnSwitchFlags
    {
      get => (DriveSwitchFlags)onSwitchFlags;
      set => onSwitchFlags = (Byte)value;
    }//OnSwitchFlags

    public DriveSwitchFlags CurSwitchFlags
    {
      get => (DriveSwitchFlags)curSwitchFlags;
      set => curSwitchFlags = (Byte)value;
    }

    /// <summary>
    /// Привод включен
    /// </summary>
    public bool Enabled => DriveState.HasFlag(DriveStateFlags.Enable);

    /// <summary>
    /// Привод активен.
    /// </summary>
    public bool Active => DriveState.HasFlag(DriveStateFlags.Active);

    /// <summary>
    /// Текущий режим выполнения движений
    /// </summary>
    public DriveCmdMode CmdMode
    {
      get => (DriveCmdMode)drive_cmd_mode;
      set => drive_cmd_mode = (Byte)value;
    }

    /// <summary>
    /// Привод отреференцирован.
    /// </summary>
    public bool Referred => DriveState.HasFlag(DriveStateFlags.IsReferred);

    /// <summary>
    /// Привод остановлен по аварийному выключателю.
    /// </summary>
    public bool EmergencyStopped => DriveState.HasFlag(DriveStateFlags.EmStop);

    /// <summary>
    /// Текущий момент в процентах от максимального
    /// </summary>
    public Double CurTorqPercent => cur_torq / 1000.0;

    #endregion Properties

    #region Methods

    public void CopyFrom(DRIVE_OPER_DATA_T src_data)
    {
      MarshalHelper.CopyStruct(ref src_data, ref this);
    }

    /// <summary>
    /// Zeroes every live value and flag but leaves reserved as it is. On a freshly made struct,
    /// reserved is still null after this call.
    /// </summary>
    public void Reset()
    {
      cur_pos = 0;
      cur_vel = 0;
      dr_cmd_vel = 0;
      enc_pos = 0;
      cmd_pos = 0;
      cmd_vel = 0;
      sensor_pos = 0;
      zero_shift = 0;
      drive_status = 0;
      OnSwitchFlags = DriveSwitchFlags.None;
      CurSwitchFlags = DriveSwitchFlags.None;
      drive_state = 0;
      CmdMode = DriveCmdMode.None;
      cur_torq = 0;
      ref_strat = 0;
      ref_state = 0;
    }

    #endregion Methods
  }


  // DRIVE_OPER_DATA_T drives[MAX_NUM_OF_DRIVES];    // состояние подключенных к индексам приводов
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  [TypeConverter(typeof(PropertySorter))]
  [RefreshProperties(RefreshProperties.All)]
  public struct ALL_DRIVES_OPER_T
  {
    /// <summary>
    /// The array length must equal SizeConst (32). Init allocates the array at that length.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public DRIVE_OPER_DATA_T[] drives;

    [DisplayName("Приводы")]
    [Description("Приводы.")]
    [TypeConverter(typeof(ObjectTitleCollectionConverter<DRIVE_OPER_DATA_T>))]
    public NumberedObjectTitleCollection<DRIVE_OPER_DATA_T> Drives
    {
      get
      {
        if (drives == null)
        {
          return null;
        }

        var title_coll = new NumberedObjectTitleCollection<DRIVE_OPER_DATA_T>()
        {
          FormatString = "Привод {0}",
          ConstDisplayValue = "Параметры, относящиеся к приводам."
        };
        for (int i = 0; i < drives.Length; i++)
        {
          title_coll.Add(drives[i]);
        }
        return title_coll;
      }
    }

    #region Methods
    public void CopyFrom(ALL_DRIVES_OPER_T src_data)
    {
      MarshalHelper.CopyStruct(ref src_data, ref this);
    }

    public void Init()
    {
      // Allocates exactly 32 elements to match SizeConst. The loop then resets each element in
      // place through the array element itself, not through a copy.
      drives = new DRIVE_OPER_DATA_T[32];
      for (int num_of_axe = 0; num_of_axe < drives.Length; num_of_axe++)
      {
        (drives[num_of_axe]).Reset();
      }

    }
    #endregion Methods
  }

  // uint8_t jog_mode;           // Использовать ли максимальную скорость и ускорение при выполнении перемещения в наладочном режиме (0/1)
  // uint8_t continue_mode;      // Является ли наладочное перемещение непрерывным
  // uint8_t stop_reqv;          // остановка наладочного перемещения по запросу
  // uint8_t stop_resp;          // остановка наладочного перемещения в связи с внешним событием
  // int32_t jog_cmd_pos;        // для manipulator заданное наладочное перемещение
  // int32_t jog_cmd_vel;        // для manipulator заданная скорость в результате наладочного перемещения
  // uint8_t state;              // машина состояний финишной линии в режиме наладки
  // uint8_t cmd_state;          // машина состояний фиксации командной позиции
  // uint8_t last_motion_dir_cmd_vel;// последнее направление перемещения (по командной скорости) LastMotionDirection
  // uint8_t uint8_reserved;     // резерв
  // int32_t max_vel;            // максимальная скорость для наладочного режима
  // int32_t accel;              // ускорение для наладочного режима
  // uint64_t time_mks;          // время в мкс для заправки на таймер наладочного перемещения
  // int32_t start_cmd_pos;      // командная позиция в начальной точке при начале наладочного перемещения
  // int32_t start_cmd_vel;      // командная скорость в начальной точке при начале наладочного перемещения
  // uint8_t reserved[5];        // резерв
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  [TypeConverter(typeof(PropertySorter))]
  [RefreshProperties(RefreshProperties.All)]
  public struct DRIVE_JOG_DATA_2_T
  {
    [MarshalAs(UnmanagedType.U1)]
    public byte jog_mode;           // использовать ли максимальную скорость и ускорение при выполнении перемещения в наладочном режиме (0/1). motor_jog_mode_t. 6-24-232
    [MarshalAs(UnmanagedType.U1)]
    public byte continue_mode;      // является ли наладочное перемещение непрерывным. is_jog_continue. 0-1
    [MarshalAs(UnmanagedType.U1)]
    public byte stop_reqv;          // остановка наладочного перемещения по запросу
    [MarshalAs(UnmanagedType.U1)]
    public byte stop_resp;          // остановка наладочного перемещения в связи с внешним событием
    [MarshalAs(UnmanagedType.I4)]
    public Int32 jog_cmd_pos;        // для manipulator заданное наладочное перемещение
    [MarshalAs(UnmanagedType.I4)]
    public Int32 jog_cmd_vel;        // для manipulator заданная скорость в результате наладочного перемещения
    [MarshalAs(UnmanagedType.U1)]
    public byte state;              // машина состояний финишной линии в режиме наладки. finish_line_state_t
    [MarshalAs(UnmanagedType.U1)]
    public byte cmd_state;          // машина состояний фиксации командной позиции. fix_cmd_pos_state_t
    [MarshalAs(UnmanagedType.U1)]
    public byte last_motion_dir_cmd_vel;// последнее направление перемещения (по командной скорости) LastMotionDirection
    [MarshalAs(UnmanagedType.U1)]
    public byte uint8_reserved;     // выравнивание структуры
    [MarshalAs(UnmanagedType.I4)]
    public Int32 max_vel;            // максимальная скорость для наладочного режима
    [MarshalAs(UnmanagedType.I4)]
    public Int32 accel;              // ускорение для наладочного режима
    /// <summary>
    /// A 64-bit field. Under Pack = 1 it starts at offset 24 with no padding inserted before it.
    /// </summary>
    [MarshalAs(UnmanagedType.U8)]
    public UInt64 time_mks;           // время в мкс для заправки на таймер наладочного перемещения
    [MarshalAs(UnmanagedType.I4)]
    public Int32 start_cmd_pos;      // командная позиция в начальной точке при начале наладочного перемещения
    [MarshalAs(UnmanagedType.I4)]
    public Int32 start_cmd_vel;      // командная скорость в начальной точке при начале наладочного перемещения
    /// <summary>
    /// The array must hold 5 bytes, as SizeConst requires, when the struct is marshalled out.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
    public byte[] reserved;         // резерв

    #region Properties
    [DisplayName("Последнее направление движения")]
    [Description("Последнее направление движения (по командной скорости).")]
    public LastMotionDirection LastMotionDir
    {
      get
      {
        try
        {
          // Works the same way as the other LastMotionDir property: a byte that is not a member,
          // or any exception, gives Unknown.
          if (!Enum.IsDefined(typeof(LastMotionDirection), (LastMotionDirection)last_motion_dir_cmd_vel))
          {
            return LastMotionDirection.Unknown;
          }
          return (LastMotionDirection)last_motion_dir_cmd_vel;
        }
        catch (Exception e)
        {
          Logger.LogException(e);
          return LastMotionDirection.Unknown;
        }
      }
    }

    #endregion Properties

    #region Methods

    public void CopyFrom(DRIVE_JOG_DATA_2_T src_data)
    {
      MarshalHelper.CopyStruct(ref src_data, ref this);
    }

    #endregion Methods
  }

  // DRIVE_JOG_DATA_2_T drives[MAX_NUM_OF_DRIVES];
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  [TypeConverter(typeof(PropertySorter))]
  [RefreshProperties(RefreshProperties.All)]
  public struct ALL_DRIVES_JOG_T
  {
    /// <summary>
    /// The array length must equal SizeConst (32). A struct made with default holds null here.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public DRIVE_JOG_DATA_2_T[] drives;

    [DisplayName("Приводы")]
    [Description("Приводы.")]
    [TypeConverter(typeof(ObjectTitleCollectionConverter<DRIVE_JOG_DATA_2_T>))]
    public NumberedObjectTitleCollection<DRIVE_JOG_DATA_2_T> Drives
    {
      get
      {
        // Returns null when the array was never allocated, so the editor shows no list instead of
        // failing.
        if (drives == null)
        {
          return null;
        }

        // A new collection of element copies is built on each read.
        var title_coll = new NumberedObjectTitleCollection<DRIVE_JOG_DATA_2_T>()
        {
          FormatString = "Привод {0}",
          ConstDisplayValue = "Параметры, относящиеся к приводам."
        };
        for (int i = 0; i < drives.Length; i++)
        {
          title_coll.Add(drives[i]);
        }
        return title_coll;
      }
    }

    #region Methods

    public void CopyFrom(ALL_DRIVES_JOG_T src_data)
    {
      MarshalHelper.CopyStruct(ref src_data, ref this);
    }

    #endregion Methods
  }

  // uint32_t regulatorType;       // тип регулятора
  // int32_t regulator_k[MAX_REGULATOR_K_CNT_PER_DRV]; // коэффициенты регуляторов
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  [TypeConverter(typeof(PropertySorter))]
  [RefreshProperties(RefreshProperties.All)]
  public struct DRIVE_REG_VALUES_T
  {
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 regulatorType;       // тип регулятора
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
    public Int32[] regulator_k; // коэффициенты регуляторов


    #region Properties

    [DisplayName("Тип")]
    [Description("Тип регулятора.")]
    [PropertyOrder(1)]
    public DriveRegulatorTypes Type
    {
      get
      {
        // A stored number that is not a DriveRegulatorTypes member reads as None. The setter,
        // however, stores any value unchecked, so a read can differ from what was written.
        if (!Enum.IsDefined(typeof(DriveRegulatorTypes), (DriveRegulatorTypes)regulatorType))
        {
          return DriveRegulatorTypes.None;
        }
        return (DriveRegulatorTypes)regulatorType;
      }
      set
      {
        regulatorType = (UInt32)value;
      }
    } // Type 

    #endregion Properties

    #region Methods

    /// <summary>
    /// Every coefficient is set to -1, and regulatorType is left as it is, so on a fresh struct it
    /// stays 0.
    /// </summary>
    public void Reset()
    {
      // A new array replaces the old one, so any earlier reference to regulator_k keeps its old
      // values.
      regulator_k = new Int32[10];
      for (int i = 0; i < regulator_k.Length; i++)
      {
        regulator_k[i] = -1;
      }
    }

    #endregion Methods
  }

  // DRIVE_REG_VALUES_T drive_k[MAX_NUM_OF_DRIVES];
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct ALL_DRIVE_REG_VALUES_T
  {
    /// <summary>
    /// The array length must equal SizeConst (32), which Reset provides. A struct made with default
    /// holds null here.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
    public DRIVE_REG_VALUES_T[] drive_k;

    #region Methods

    public void Reset()
    {
      // Allocates exactly 32 drives to match SizeConst, then resets each element in place through
      // the array element.
      drive_k = new DRIVE_REG_VALUES_T[32];
      for (int i = 0; i < drive_k.Length; i++)
      {
        drive_k[i].Reset();
      }
    }

    #endregion Methods
  }

  // char axname[40];                        // имя оси (нуль терминированное)
  // double pos_discr;                       // дискрета позиции
  // double vel_discr;                       // дискрета скорости
  // double acc_discr;                       // дискрета ускорения
  // uint8_t ax_number;                      // порядковый номер оси (ось не используется - номер 0, 1-based)
  // uint8_t chan_ax_number;                 // 1-based номер оси в канале, 0 - не входит в описание осей канала
  // uint8_t chan_ax_ipd_number;             // 0-based номер привода оси в канале, 0xFF - не входит в описание осей канала
  // uint8_t chan_ax_spindle_number;         // 0-based номер шпинделя канала, 0xFF - не является шпинделем канала
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct NcChannelAxisInfo
  {
    /// <summary>
    /// The name is raw bytes, not a .NET string, so the 40-byte width stays fixed whatever its text
    /// is; ToString turns it into text through TextUtilites.GetUnicodeString.
    /// </summary>
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
    public byte[] axname;
    [MarshalAs(UnmanagedType.R8)]
    public double pos_discr;
    [MarshalAs(UnmanagedType.R8)]
    public double vel_discr;
    [MarshalAs(UnmanagedType.R8)]
    public double acc_discr;
    [MarshalAs(UnmanagedType.U1)]
    public byte ax_number;
    [MarshalAs(UnmanagedType.U1)]
    public byte chan_ax_number;
    [MarshalAs(UnmanagedType.U1)]
    public byte chan_ax_ipd_number;
    [MarshalAs(UnmanagedType.U1)]
    public byte chan_ax_spindle_number;

    public override string ToString()
    {
      // ax_number 0 marks an unused axis and is checked before anything else, so an unused slot
      // never shows its name.
      if (ax_number == 0)
      {
        return "Unused";
      }
      else if (chan_ax_number > 0)
      {
        return string.Format("Ch ax num {0}, Ax {1}", chan_ax_number, TextUtilites.GetUnicodeString(axname));
      }
      else
      {
        // An axis that is used but not part of the channel (chan_ax_number 0) falls back to
        // ValueType.ToString, which gives the type name.
        return base.ToString();
      }

    }
  }

  // uint32_t size_of_struct;                  // размер структуры в байтах
  // channel_ax_info_t prog_axes[16];          // описания осей канала
  // channel_ax_info_t spindles[4];            // описания шпинделей
  // uint8_t chan_kin;                         // кинематика канала
  // uint8_t uint8_reserve[15];                // резерв
  [Serializable]
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  public struct NcChannelAxesInfo
  {
    [MarshalAs(UnmanagedType.U4)]
    public UInt32 size_of_struct;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
    public NcChannelAxisInfo[] prog_axes;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
    public NcChannelAxisInfo[] spindles;
    [MarshalAs(UnmanagedType.U1)]
    public byte chan_kin;                         // кинематика канала
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
    public byte[] uint8_reserve;                                        // резерв

    #region Methods

    /// <summary>
    /// Compares only the layout fields: size, kinematics and, per axis, the four numbering bytes.
    /// Names, the pos/vel/acc discretes and uint8_reserve are ignored, so two infos that differ
    /// only in those count as equal. A null array counts as length 0, so null and empty match each
    /// other. The method returns false at the first difference.
    /// </summary>
    public bool IsStaticDataEqual(NcChannelAxesInfo info)
    {
      if (size_of_struct != info.size_of_struct)
      {
        return false;
      }
      if (chan_kin != info.chan_kin)
      {
        return false;
      }
      int i = 0;
      // A struct made with default has null arrays until it is marshalled in, so a null array is
      // read as length 0 instead of being dereferenced.
      int length = prog_axes != null ? prog_axes.Length : 0;
      int not_length = info.prog_axes != null ? info.prog_axes.Length : 0;
      if (length != not_length)
      {
        return false;
      }
      if (length > 0)
      {
        // Both lengths are equal at this point, so indexing info.prog_axes with the same i stays
        // in range.
        for (i = 0; i < length; i++)
        {
          if (prog_axes[i].ax_number != info.prog_axes[i].ax_number)
          {
            return false;
          }
          if (prog_axes[i].chan_ax_number != info.prog_axes[i].chan_ax_number)
          {
            return false;
          }
          if (prog_axes[i].chan_ax_ipd_number != info.prog_axes[i].chan_ax_ipd_number)
          {
            return false;
          }
          if (prog_axes[i].chan_ax_spindle_number != info.prog_axes[i].chan_ax_spindle_number)
          {
            return false;
          }
        }
      }
      length = spindles != null ? spindles.Length : 0;
      not_length = info.spindles != null ? info.spindles.Length : 0;
      if (length != not_length)
      {
        return false;
      }
      if (length > 0)
      {
        for (i = 0; i < length; i++)
        {
          if (spindles[i].ax_number != info.spindles[i].ax_number)
          {
            return false;
          }
          if (spindles[i].chan_ax_number != info.spindles[i].chan_ax_number)
          {
            return false;
          }
          if (spindles[i].chan_ax_ipd_number != info.spindles[i].chan_ax_ipd_number)
          {
            return false;
          }
          if (spindles[i].chan_ax_spindle_number != info.spindles[i].chan_ax_spindle_number)
          {
            return false;
          }
        }
      }
      return true;
    }

    #endregion Methods
  }
}
