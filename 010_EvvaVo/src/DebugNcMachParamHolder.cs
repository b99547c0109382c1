/*
 * Presents the CNC debug parameter block `_dbgMP` in a property grid. It turns the block's numeric
 * flags into Boolean properties and groups nested holders under general, channel, axis and drive
 * sections. The constructor builds two oscilloscope start/stop holders and four debug-signal
 * holders. It also builds fixed arrays of 8 channel, 32 axis and 32 drive holders, each given this
 * object as parent. Change notices from the oscilloscope and signal holders all funnel into
 * `OnParamChanged`, which raises this object's `ParamChanged`. `SetServer`, called after
 * construction, is the path by which a server reaches the oscilloscope, channel, axis and drive
 * holders.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace EvvaVo
{
  /// <summary>
  /// `RefreshProperties.All` tells a property grid to re-query every property after any value is
  /// edited, so related values read from the same block are shown current.
  /// </summary>
  [TypeConverter(typeof(PropertySorter))]
  [RefreshProperties(RefreshProperties.All)]
  public class DebugNcMachParamHolder
  {
    /// <summary>
    /// The block that every flag and numeric property below reads and writes directly. It is a
    /// public field, so code outside this class can also change it.
    /// </summary>
    public DebugNcMachParam_t _dbgMP;

    /// <summary>
    /// Raised only from `OnParamChanged`, when an oscilloscope or debug-signal holder reports a
    /// change. The flag setters in this class write `_dbgMP` without raising it.
    /// </summary>
    public event EventHandler<EventArgs> ParamChanged;

    /// <summary>
    /// Both oscilloscope holders share one type. The constructor passes true for the auto-start
    /// holder and false for the auto-stop holder.
    /// </summary>
    protected DbgOscAutoStartStopHolder _OscAutoStartHolder;
    protected DbgOscAutoStartStopHolder _OscAutoStopHolder;
    protected DriverDbgSignalsHolder _DriverDbgSignalsHolder;
    protected SoftPlcDbgSignalsHolder _SoftPlcDbgSignalsHolder;
    protected EthercatDbgSignalsHolder _EthercatDbgSignalsHolder;
    protected NcDbgSignalsHolder _NcDbgSignalsHolder;
    /// <summary>
    /// Sized 8, 32 and 32 by the constructor and filled with one holder per index from 0 upward.
    /// The `Channels`, `Axes` and `Drives` properties hand out these same objects.
    /// </summary>
    protected DbgMpChanHolder[] _chanHolders;
    protected DbgMpAxisHolder[] _axisHolders;
    protected DbgMpDriveHolder[] _driveHolders;    
    
    public DebugNcMachParamHolder(DebugNcMachParam_t dbgMP)
    {
      _dbgMP = dbgMP;

      // Создадим объекты для параметров свойств
      _OscAutoStartHolder = new DbgOscAutoStartStopHolder(this, true);
      // Both oscilloscope holders feed one shared handler, because either change just re-raises
      // `ParamChanged` from this object.
      _OscAutoStartHolder.ParamChanged += new System.EventHandler<System.EventArgs>(OscAutoStartStopHolder_ParamChanged);
      _OscAutoStopHolder = new DbgOscAutoStartStopHolder(this, false);
      _OscAutoStopHolder.ParamChanged += new System.EventHandler<System.EventArgs>(OscAutoStartStopHolder_ParamChanged);
      // Each debug-signal holder gets its own handler, although all four only forward to
      // `OnParamChanged`.
      _DriverDbgSignalsHolder = new DriverDbgSignalsHolder(this);
      _DriverDbgSignalsHolder.ParamChanged += new System.EventHandler<System.EventArgs>(this._DriverDbgSignalsHolder_ParamChanged);
      _SoftPlcDbgSignalsHolder = new SoftPlcDbgSignalsHolder(this);
      _SoftPlcDbgSignalsHolder.ParamChanged += new System.EventHandler<System.EventArgs>(this._SoftPlcDbgSignalsHolder_ParamChanged);
      _EthercatDbgSignalsHolder = new EthercatDbgSignalsHolder(this);
      _EthercatDbgSignalsHolder.ParamChanged += new System.EventHandler<System.EventArgs>(this._EthercatDbgSignalsHolder_ParamChanged);
      _NcDbgSignalsHolder = new NcDbgSignalsHolder(this);
      _NcDbgSignalsHolder.ParamChanged += new System.EventHandler<System.EventArgs>(this._NcDbgSignalsHolder_ParamChanged);
      // The channel, axis and drive holders are not subscribed to any event here. Each receives
      // this object and its zero-based index; for example, the fifth axis holder is built with
      // index 4.
      int i = 0;
      _chanHolders = new DbgMpChanHolder[8];
      // The loop bounds fix the counts: indices 0 to 7 for channels, then 0 to 31 for axes and for
      // drives.
      for (i = 0; i < 8; i++)
      {
        _chanHolders[i] = new DbgMpChanHolder(this, i);
      }
      _axisHolders = new DbgMpAxisHolder[32];
      for (i = 0; i < 32; i++)
      {
        _axisHolders[i] = new DbgMpAxisHolder(this, i);
      }
      _driveHolders = new DbgMpDriveHolder[32];
      for (i = 0; i < 32; i++)
      {
        _driveHolders[i] = new DbgMpDriveHolder(this, i);
      }
    }

    /// <summary>
    /// Forwards a change from the NC debug-signal holder. The original sender is dropped, and
    /// listeners see this holder as the sender instead.
    /// </summary>
    private void _NcDbgSignalsHolder_ParamChanged(object sender, EventArgs e)
    {
      OnParamChanged();
    }

    /// <summary>
    /// Like the other signal handlers, this ignores its arguments and only re-raises the event.
    /// </summary>
    private void _SoftPlcDbgSignalsHolder_ParamChanged(object sender, EventArgs e)
    {
      OnParamChanged();
    }

    private void _EthercatDbgSignalsHolder_ParamChanged(object sender, EventArgs e)
    {
      OnParamChanged();
    }

    private void _DriverDbgSignalsHolder_ParamChanged(object sender, EventArgs e)
    {
      OnParamChanged();
    }

    /// <summary>
    /// Событие изменения параметра
    /// </summary>
    protected virtual void OnParamChanged()
    {
      // A subscriber that throws is logged through `Logger.LogException` and swallowed. The child
      // holder whose change started the chain therefore never sees the exception, and later
      // subscribers in the invocation list are skipped.
      try
      {
        if (ParamChanged != null)
        {
          // Listeners receive this holder as sender and a new `EventArgs` on each raise. With no
          // subscribers nothing happens.
          ParamChanged(this, new EventArgs());
        }
      }
      catch (Exception ex)
      {
        Logger.LogException(ex);
      }
    }

    /// <summary>
    /// Shared by the auto-start and auto-stop holders. Listeners cannot tell which of the two
    /// changed, since only this object is passed on.
    /// </summary>
    private void OscAutoStartStopHolder_ParamChanged(object sender, System.EventArgs e)
    {
      OnParamChanged();
    }    

    /// <summary>
    /// Factory that pairs a new holder with a new block from
    /// `DebugNcMachParam_t.CreateDebugNcMachParam`, wiring all child holders exactly as the
    /// constructor does.
    /// </summary>
    public static DebugNcMachParamHolder CreateHolder()
    {
      return new DebugNcMachParamHolder(DebugNcMachParam_t.CreateDebugNcMachParam());
    }

    /// <summary>
    /// Keeps the server in `_server` and passes it to the two oscilloscope holders and to every
    /// channel, axis and drive holder. The four debug-signal holders are not handed it here.
    /// Calling again passes the new server to the same set of holders.
    /// </summary>
    public void SetServer(AbstractServer server)
    {
      _server = server;
      _OscAutoStartHolder.SetServer(server);
      _OscAutoStopHolder.SetServer(server);      
      // Each null and length check skips an array that is absent or empty. After the constructor
      // all three are full, so 8 + 32 + 32 = 72 indexed holders receive the server.
      if ((_chanHolders != null) && (_chanHolders.Length > 0))
      {
        foreach (var holder in _chanHolders)
        {
          holder.SetServer(server);
        }
      }
      if ((_axisHolders != null) && (_axisHolders.Length > 0))
      {
        foreach (var holder in _axisHolders)
        {
          holder.SetServer(server);
        }
      }
      if ((_driveHolders != null) && (_driveHolders.Length > 0))
      {
        foreach (var holder in _driveHolders)
        {
          holder.SetServer(server);
        }
      }
    }

    /// <summary>
    /// The last server given to `SetServer`; null until `SetServer` is first called.
    /// </summary>
    protected AbstractServer _server;

    #region Параметры

    #region Общие параметры

    /// <summary>
    /// Has a getter only, so the grid shows `size_of_struct` but offers no edit.
    /// </summary>
    [Category("Общие параметры")]
    [DisplayName("Размер")]
    [Description("Размер отладочных параметров.")]
    [PropertyOrder(1)]
    public uint Size
    {
      get
      {
        return _dbgMP.size_of_struct;
      }
    }

    /// <summary>
    /// Passed straight through in both directions with no range check; any `uint` is accepted.
    /// </summary>
    [Category("Общие параметры")]
    [DisplayName("Версия")]
    [Description("Параметры, относящиеся к системе в целом.")]
    [PropertyOrder(2)]
    public uint Version
    {
      get
      {
        return _dbgMP.version;
      }
      set
      {
        _dbgMP.version = value;
      }
    }

    /// <summary>
    /// This and every Boolean flag below map a numeric field to bool. Any nonzero value reads as
    /// true; setting true stores 1 and false stores 0. For example, a stored 2 shows as true and
    /// becomes 1 if true is then set.
    /// </summary>
    [Category("Общие параметры")]
    [DisplayName("Трасс. загрузки")] //trace_kernel_load_progress
    [Description("Трассировка процесса загрузки ядра.")]
    [PropertyOrder(3)]
    public Boolean TraceKernelLoadProgress
    {
      get
      {
          if (_dbgMP.trace_kernel_load_progress == 0)
              return false;
          return true;
      }
      set
      {
          if (value)
              _dbgMP.trace_kernel_load_progress = 1;
          else
              _dbgMP.trace_kernel_load_progress = 0;
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Трасс. PLC confirm")] //trace_plc_confirm
    [Description("Трассировка PLC confirm.")]
    [PropertyOrder(4)]
    public Boolean TracePlcConfirm
    {
      get
      {
          if (_dbgMP.trace_plc_confirm == 0)
              return false;
          return true;
      }
      set
      {
          if (value)
              _dbgMP.trace_plc_confirm = 1;
          else
              _dbgMP.trace_plc_confirm = 0;
      }
    }

    /// <summary>
    /// Getter only: the grid expands the holder object built in the constructor. Edits inside it
    /// stay on that holder and reach `ParamChanged` through its subscription.
    /// </summary>
    [Category("Общие параметры")]
    [DisplayName("Автозапуск измерений")]
    [Description("Параметры автозапуска измерений.")]
    [PropertyOrder(5)]
    public DbgOscAutoStartStopHolder OscAutoStart
    {
      get
      {
        return _OscAutoStartHolder;
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Автоостановка измерений")]
    [Description("Параметры автоостановки измерений.")]
    [PropertyOrder(6)]
    public DbgOscAutoStartStopHolder OscAutoStop
    {
      get
      {
        return _OscAutoStopHolder;
      }
    }

    /// <summary>
    /// Unlike the oscilloscope properties, the four signal properties have setters that replace the
    /// stored holder reference. The constructor's `ParamChanged` subscription remains on the holder
    /// it created.
    /// </summary>
    [Category("Общие параметры")]
    [DisplayName("Отладочные сигналы драйвера")]
    [Description("Выбор отладочных сигналов драйвера для измерений.")]
    [PropertyOrder(7)]
    public DriverDbgSignalsHolder DriverDbgSignals
    {
      get
      {
        return _DriverDbgSignalsHolder;
      }
      set
      {
        _DriverDbgSignalsHolder = value;
      }
    }
    
    [Category("Общие параметры")]
    [DisplayName("Отладочные сигналы SoftPlc")]
    [Description("Выбор отладочных сигналов SoftPlc для измерений.")]
    [PropertyOrder(8)]
    public SoftPlcDbgSignalsHolder SoftPlcDbgSignals
    {
      get
      {
        return _SoftPlcDbgSignalsHolder;
      }
      set
      {
        _SoftPlcDbgSignalsHolder = value;
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Отладочные сигналы Ethercat")]
    [Description("Выбор отладочных сигналов Ethercat для измерений.")]
    [PropertyOrder(9)]
    public EthercatDbgSignalsHolder EthercatDbgSignals
    {
      get
      {
        return _EthercatDbgSignalsHolder;
      }
      set
      {
        _EthercatDbgSignalsHolder = value;
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Отладочные сигналы ядра")]
    [Description("Выбор отладочных сигналов ядра для измерений.")]
    [PropertyOrder(10)]
    public NcDbgSignalsHolder NcDbgSignals
    {
      get
      {
        return _NcDbgSignalsHolder;
      }
      set
      {
        _NcDbgSignalsHolder = value;
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Использовать время драйвера")] //use_kernel_time
    [Description("Использовать время драйвера при измерениях.")]
    [PropertyOrder(11)]
    public Boolean UseKernelTime
    {
      get
      {
          if (_dbgMP.use_kernel_time == 0)
              return false;
          return true;
      }
      set
      {
          if (value)
              _dbgMP.use_kernel_time = 1;
          else
              _dbgMP.use_kernel_time = 0;
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Измерять Nc tick")] //meas_nc_tick
    [Description("Измерять системный период.")]
    [PropertyOrder(12)]
    public Boolean MeasNcTick
    {
      get
      {
          if (_dbgMP.meas_nc_tick == 0)
              return false;
          return true;
      }
      set
      {
          if (value)
              _dbgMP.meas_nc_tick = 1;
          else
              _dbgMP.meas_nc_tick = 0;
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Не использовать кольцевой буфер при измерениях")] //dont_use_ring_measure_buffer
    [Description("Если флаг установлен, то измерение автоматически остановится при заполнении буфера данными. В противном случае будет использоваться кольцевой буфер данных.")]
    [PropertyOrder(13)]
    public Boolean DontUseRingMeasureBuffer
    {
      get
      {
          if (_dbgMP.dont_use_ring_measure_buffer == 0)
              return false;
          return true;
      }
      set
      {
          if (value)
              _dbgMP.dont_use_ring_measure_buffer = 1;
          else
              _dbgMP.dont_use_ring_measure_buffer = 0;
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Сохранять установки до остановки потоков")] //save_settings_before_stop_threads
    [Description("Сохранять установки до остановки потоков (используется при некорректной выгрузке ядра).")]
    [PropertyOrder(20)]
    public Boolean SaveSettingsBeforeStopThreads
    {
      get
      {
          if (_dbgMP.save_settings_before_stop_threads == 0)
              return false;
          return true;
      }
      set
      {
          if (value)
              _dbgMP.save_settings_before_stop_threads = 1;
          else
              _dbgMP.save_settings_before_stop_threads = 0;
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Гудок")] //uint8_beep
    [Description("Звуковой сигнал в процессе загрузки ядра (на нестандартных платформах может привести к непредсказуемым последствиям).")]
    [PropertyOrder(21)]
    public Boolean Beep
    {
      get
      {
          if (_dbgMP.uint8_beep == 0)
              return false;
          return true;
      }
      set
      {
          if (value)
              _dbgMP.uint8_beep = 1;
          else
              _dbgMP.uint8_beep = 0;
      }
    }

    [Category("Общие параметры")]
    [DisplayName("User space SERCOS")] //uint8_use_us_sercos_handling
    [Description("Использовать работу с SERCOS в режиме user space.")]
    [PropertyOrder(22)]
    public Boolean UserSpaceSERCOS
    {
      get
      {
          if (_dbgMP.uint8_use_us_sercos_handling == 0)
              return false;
          return true;
      }
      set
      {
          if (value)
              _dbgMP.uint8_use_us_sercos_handling = 1;
          else
              _dbgMP.uint8_use_us_sercos_handling = 0;
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Запрет выгрузки ядра")] //uint8_nc_exit_forbid
    [Description("Если true, то ядро никак не будет выгружаться.")]
    [PropertyOrder(23)]
    public Boolean NcExitForbid
    {
      get
      {
          if (_dbgMP.uint8_nc_exit_forbid == 0)
              return false;
          return true;
      }
      set
      {
          if (value)
              _dbgMP.uint8_nc_exit_forbid = 1;
          else
              _dbgMP.uint8_nc_exit_forbid = 0;
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Запрет проверки готовности приводов")] //uint8_dont_check_drives_ready_in_om
    [Description("Если true, то допускается работа, если один или несколько приводов в циклическом режиме не готовы или находятся в состоянии ошибки.")]
    [PropertyOrder(24)]
    public Boolean LeaveNotReadyDrivesOM
    {
      get
      {
          if (_dbgMP.uint8_dont_check_drives_ready_in_om == 0)
              return false;
          return true;
      }
      set
      {
          if (value)
              _dbgMP.uint8_dont_check_drives_ready_in_om = 1;
          else
              _dbgMP.uint8_dont_check_drives_ready_in_om = 0;
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Запуск лога событий ядра.")] //uint8_force_log_nc_events
    [Description("Если true, то лог системы ведётся независимо от установок МП.")]
    [PropertyOrder(25)]
    public Boolean ForceLog
    {
      get
      {
          if (_dbgMP.uint8_force_log_nc_events == 0)
              return false;
          return true;
      }
      set
      {
          if (value)
              _dbgMP.uint8_force_log_nc_events = 1;
          else
              _dbgMP.uint8_force_log_nc_events = 0;
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Трассировка Startup.")] //uint8_trace_drives_startup_events
    [Description("Если true, то ведётся трассировка Startup событий приводов.")]
    [PropertyOrder(26)]
    public Boolean TraceStartup
    {
      get
      {
          if (_dbgMP.uint8_trace_drives_startup_events == 0)
              return false;
          return true;
      }
      set
      {
          if (value)
              _dbgMP.uint8_trace_drives_startup_events = 1;
          else
              _dbgMP.uint8_trace_drives_startup_events = 0;
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Сохранять трассировку в лог-файле")] //uint8_add_trace_to_log_file
    [Description("Если true, то трассировка сохраняется в лог-файле с предопределённым именем. Для применения параметра требуется перезагрузка ядра.")]
    [PropertyOrder(27)]
    public Boolean TraceToLog
    {
      get
      {
          if (_dbgMP.uint8_add_trace_to_log_file == 0)
              return false;
          return true;
      }
      set
      {
          if (value)
              _dbgMP.uint8_add_trace_to_log_file = 1;
          else
              _dbgMP.uint8_add_trace_to_log_file = 0;
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Трассировать адреса объектов")] //uint8_trace_addresses
    [Description("Если true, то трассируются адреса основных объектов ядра и их смещения. Для применения параметра требуется перезагрузка ядра.")]
    [PropertyOrder(28)]
    public Boolean TraceMem
    {
      get
      {
          if (_dbgMP.uint8_trace_addresses == 0)
              return false;
          return true;
      }
      set
      {
          if (value)
              _dbgMP.uint8_trace_addresses = 1;
          else
              _dbgMP.uint8_trace_addresses = 0;
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Игнорировать таймаут приёма-передачи")] //uint8_ignore_timeout_errors
    [Description("Если true, то вышедший таймаут приёма-передачи не приводит к разрыву соединения с ядром. Применяется немедленно для клиента, изменившего этот параметр. Для остальных клиентов требуется перезагрузка ядра.")]
    [PropertyOrder(29)]
    public Boolean IgnoreTimeoutErrors
    {
      get
      {
          if (_dbgMP.uint8_ignore_timeout_errors == 0)
              return false;
          return true;
      }
      set
      {
          if (value)
              _dbgMP.uint8_ignore_timeout_errors = 1;
          else
              _dbgMP.uint8_ignore_timeout_errors = 0;
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Трасс. файлов")] //trace_filesystem_events
    [Description("Трассировка событий файловой системы.")]
    [PropertyOrder(30)]
    public Boolean TraceFilesystemEvents
    {
      get
      {
          if (_dbgMP.trace_filesystem_events == 0)
              return false;
          return true;
      }
      set
      {
          if (value)
              _dbgMP.trace_filesystem_events = 1;
          else
              _dbgMP.trace_filesystem_events = 0;
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Трасс. приводов")] //trace_drives
    [Description("Трассировка событий приводов.")]
    [PropertyOrder(31)]
    public Boolean TraceDrivesEvents
    {
      get
      {
          if (_dbgMP.trace_drives == 0)
              return false;
          return true;
      }
      set
      {
          if (value)
              _dbgMP.trace_drives = 1;
          else
              _dbgMP.trace_drives = 0;
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Трасс. внешних устройств")] //trace_outer_devices
    [Description("Трассировка событий внешних устройств.")]
    [PropertyOrder(32)]
    public Boolean TraceOuterDevices
    {
      get
      {
          if (_dbgMP.trace_outer_devices == 0)
              return false;
          return true;
      }
      set
      {
          if (value)
              _dbgMP.trace_outer_devices = 1;
          else
              _dbgMP.trace_outer_devices = 0;
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Лог PLC")] //enable_plc_log
    [Description("Разрешить запись в лог событий PLC.")]
    [PropertyOrder(33)]
    public Boolean EnablePlcLog
    {
      get
      {
          if (_dbgMP.enable_plc_log == 0)
              return false;
          return true;
      }
      set
      {
          if (value)
              _dbgMP.enable_plc_log = 1;
          else
              _dbgMP.enable_plc_log = 0;
      }
    }
    
    [Category("Общие параметры")]
    [DisplayName("Лог PLC Ports")] //enable_plc_ports_log
    [Description("Разрешить запись в лог событий PLC портов.")]
    [PropertyOrder(34)]
    public Boolean EnablePlcPortsLog
    {
      get
      {
          if (_dbgMP.enable_plc_ports_log == 0)
              return false;
          return true;
      }
      set
      {
          if (value)
              _dbgMP.enable_plc_ports_log = 1;
          else
              _dbgMP.enable_plc_ports_log = 0;
      }
    }

    [Category("Общие параметры")]
    [DisplayName("Трассировать тесты")] //trace_tests
    [Description("Разрешить более подробную трассировку событий встроенных тестов ядра.")]
    [PropertyOrder(35)]
    public Boolean TraceTests
    {
      get
      {
          if (_dbgMP.trace_tests == 0)
              return false;
          return true;
      }
      set
      {
          if (value)
              _dbgMP.trace_tests = 1;
          else
              _dbgMP.trace_tests = 0;
      }
    }

    #endregion /Общие параметры

    #region Каналы

    /// <summary>
    /// Builds a fresh collection on every get, filled with the existing channel holders themselves,
    /// so edits made through it land on the objects in `_chanHolders`. It returns null only if that
    /// array is absent.
    /// </summary>
    [DisplayName("Каналы")]
    [Description("Параметры, относящиеся к каналам.")]
    [PropertyOrder(50)]
    [TypeConverter(typeof(ObjectTitleCollectionConverter<DbgMpChanHolder>))]
    public NumberedObjectTitleCollection<DbgMpChanHolder> Channels
    {
      get
      {
        if (_chanHolders == null)
          return null;
        NumberedObjectTitleCollection<DbgMpChanHolder> toRet = new NumberedObjectTitleCollection<DbgMpChanHolder>();
        toRet.FormatString = "Параметры канала {0}";
        toRet.ConstDisplayValue = "Параметры, относящиеся к каналам.";
        // Items are added in array order, so each holder's position in the collection matches the
        // index it was constructed with.
        for (int i = 0; i < _chanHolders.Length; i++)
        {
          toRet.Add(_chanHolders[i]);
        }
        return toRet;
      }
    }

    #endregion /Каналы

    #region Оси

    /// <summary>
    /// Same pattern as `Channels`, over the 32 axis holders with axis-specific title text.
    /// </summary>
    [DisplayName("Оси")]
    [Description("Параметры, относящиеся к осям.")]
    [PropertyOrder(60)]
    [TypeConverter(typeof(ObjectTitleCollectionConverter<DbgMpAxisHolder>))]
    public NumberedObjectTitleCollection<DbgMpAxisHolder> Axes
    {
      get
      {
        if (_axisHolders == null)
          return null;
        NumberedObjectTitleCollection<DbgMpAxisHolder> toRet = new NumberedObjectTitleCollection<DbgMpAxisHolder>();
        toRet.FormatString = "Параметры оси {0}";
        toRet.ConstDisplayValue = "Параметры, относящиеся к осям.";
        for (int i = 0; i < _axisHolders.Length; i++)
        {
          toRet.Add(_axisHolders[i]);
        }
        return toRet;
      }
    }

    #endregion /Оси

    #region Приводы

    /// <summary>
    /// Same pattern as `Channels`, over the 32 drive holders with drive-specific title text.
    /// </summary>
    [DisplayName("Приводы")]
    [Description("Параметры, относящиеся к приводам.")]
    [PropertyOrder(70)]
    [TypeConverter(typeof(ObjectTitleCollectionConverter<DbgMpDriveHolder>))]
    public NumberedObjectTitleCollection<DbgMpDriveHolder> Drives
    {
      get
      {
        if (_driveHolders == null)
          return null;
        NumberedObjectTitleCollection<DbgMpDriveHolder> toRet = new NumberedObjectTitleCollection<DbgMpDriveHolder>();
        toRet.FormatString = "Параметры привода {0}";
        toRet.ConstDisplayValue = "Параметры, относящиеся к приводам.";
        for (int i = 0; i < _driveHolders.Length; i++)
        {
          toRet.Add(_driveHolders[i]);
        }
        return toRet;
      }
    }
    #endregion /Приводы

    #endregion /Параметры

    /// <summary>
    /// A fixed caption used wherever this holder is turned into text, independent of any parameter
    /// values.
    /// </summary>
    public override string ToString()
    {
      return "Отладочные параметры системы ЧПУ";
    }
  }
}
