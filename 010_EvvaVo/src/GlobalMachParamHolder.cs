/*
 * Exposes the global section of a shared machine parameter block as properties for a property
 * grid. Each property reads and writes directly through to _NcMachParam_t.GlobalMachParam, so no
 * value is cached, and changes made through any other object holding the same MachParamData show
 * up immediately. Numeric fields pass through unchanged, byte flags are shown as booleans, and
 * three size fields are converted between stored bytes and displayed kilobytes. EtherCAT settings
 * are handed to a nested EtherCatMachParamHolder built over the same data. Reset puts the global
 * section back to a freshly constructed value with version 0.0.
 */
using System;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Класс хранения глобальных машинных параметров.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public class GlobalMachParamHolder
    {
        /// <summary>
        /// Shared parameter block that every property goes through on each access, so it must be
        /// non-null before any property is read. The constructor stores the caller's argument
        /// without checking it.
        /// </summary>
        protected MachParamData _MachParamData;
        /// <summary>
        /// Nested holder for the EtherCAT settings. It is created over the same MachParamData, so
        /// its edits land in the same block, and it can be swapped out through EcatParams.
        /// </summary>
        protected EtherCatMachParamHolder _EtherHolder;

        /// <summary>
        /// Конструктор.
        /// </summary>
        public GlobalMachParamHolder(MachParamData MachParamData)
        {
            // The EtherCAT holder below is built from this field, so the field has to be assigned
            // first.
            _MachParamData = MachParamData;
            // The nested holder is created once here and is not recreated by Reset.
            _EtherHolder = new EtherCatMachParamHolder(_MachParamData);
        }

        /// <summary>
        /// Сброс параметров на параметры по умолчанию.
        /// </summary>
        public void Reset()
        {
            // Replaces the whole global section with a new value, so every flag, period and size
            // falls back to what that constructor gives. Only the fields set explicitly below get
            // different values.
            _MachParamData._NcMachParam_t.GlobalMachParam = new GlobalMachParam_t();
            // Major and minor are both set to 0, so Version reads back "0.0" after a reset.
            _MachParamData._NcMachParam_t.GlobalMachParam.major_version = 0;
            _MachParamData._NcMachParam_t.GlobalMachParam.minor_version = 0;
            // The reserved area gets a new zero-filled array of 37 bytes, replacing whatever the
            // constructor left there.
            _MachParamData._NcMachParam_t.GlobalMachParam.reserved = new byte[37];
        }

        #region Свойства

        /// <summary>
        /// Версия.
        /// </summary>
        [DisplayName("Версия")]
        [Description("Номер версии структур машинных параметров.")]
        [PropertyOrder(1)]
        public string Version
        {
            get
            {
                // Joins the two version numbers with a dot, so major 2 and minor 15 give "2.15".
                // With no setter, the grid shows this property as read-only.
                string res = _MachParamData._NcMachParam_t.GlobalMachParam.major_version.ToString()
                      + "." + _MachParamData._NcMachParam_t.GlobalMachParam.minor_version.ToString();
                return res;
            }
        }

        /// <summary>
        /// Период таймера ядра (мкс).
        /// </summary>
        [DisplayName("Таймер ядра, мкс")]
        [Description("Период таймера ядра в мкс.")]
        [PropertyOrder(2)]
        public UInt16 NcTimerPeriod
        {
            // Microseconds pass through with no range check; being UInt16, the value cannot exceed
            // 65535.
            get { return _MachParamData._NcMachParam_t.GlobalMachParam.nc_timer_period_in_mks; }
            set { _MachParamData._NcMachParam_t.GlobalMachParam.nc_timer_period_in_mks = value; }
        }

        /// <summary>
        /// Период таймера драйвера ядра (мкс).
        /// </summary>
        [DisplayName("Таймер реального времени, мкс")]
        [Description("Период таймера драйвера ядра в мкс.")]
        [PropertyOrder(3)]
        public UInt16 DrvTimerPeriod
        {
            // Passed through unchanged, like the kernel timer period, with the same 65535 µs upper
            // bound from the UInt16 type.
            get { return _MachParamData._NcMachParam_t.GlobalMachParam.drv_timer_period_in_mks; }
            set { _MachParamData._NcMachParam_t.GlobalMachParam.drv_timer_period_in_mks = value; }
        }

        /// <summary>
        /// Период SoftPlc (мкс).
        /// </summary>
        [DisplayName("Период SoftPlc, мкс")]
        [Description("Период SoftPlc в мкс. Изменение параметра применяется сразу.")]
        [PropertyOrder(4)]
        public UInt16 SoftPlcTimerPeriod
        {
            // Stored exactly as entered; no relation to the other two timer periods is enforced
            // here.
            get { return _MachParamData._NcMachParam_t.GlobalMachParam.uint16_soft_plc_timer_period_in_mks; }
            set { _MachParamData._NcMachParam_t.GlobalMachParam.uint16_soft_plc_timer_period_in_mks = value; }
        }

        /// <summary>
        /// Размер общей памяти ПЛК/ЧПУ для обмена данными (байты).
        /// </summary>
        [DisplayName("Размер общей памяти ПЛК/ЧПУ, байт")]
        [Description("Размер общей памяти ПЛК/ЧПУ, байт.")]
        [PropertyOrder(5)]
        public UInt32 CommonPlcMemSize
        {
            // A plain byte count; unlike the log and measure sizes, it is not scaled to kilobytes.
            get { return _MachParamData._NcMachParam_t.GlobalMachParam.common_plc_memory_size; }
            set { _MachParamData._NcMachParam_t.GlobalMachParam.common_plc_memory_size = value; }
        }

        /// <summary>
        /// Время задержки потоков ПЛК/ЧПУ (мс).
        /// </summary>
        [DisplayName("Время задержки потоков ПЛК/ЧПУ, мс")]
        [Description("Время задержки, используемое в потоках взаимодействия ПЛК/ЧПУ, мс. 0 означает значение по умолчанию.")]
        [PropertyOrder(6)]
        public UInt16 NcPlcThreadSleepMs
        {
            // Zero is stored as is; no default value is substituted here.
            get { return _MachParamData._NcMachParam_t.GlobalMachParam.uint16_nc_plc_thread_sleep_ms; }
            set { _MachParamData._NcMachParam_t.GlobalMachParam.uint16_nc_plc_thread_sleep_ms = value; }
        }

        /// <summary>
        /// Вариант настроек потоков взаимодействия ПЛК/ЧПУ.
        /// </summary>
        [DisplayName("Настройка потоков ПЛК/ЧПУ")]
        [Description("Выбор варианта используемых потоков взаимодействия ПЛК/ЧПУ.")]
        [PropertyOrder(7)]
        [TypeConverter(typeof(EnumTypeConverter))]
        public NcPlcThreadSettings NcPlcThreadSet
        {
            get 
            {
                try
                {
                    // The stored byte is cast straight to the enum, so a byte with no named member
                    // comes back as an unnamed enum value.
                    return (NcPlcThreadSettings)(_MachParamData._NcMachParam_t.GlobalMachParam.uint8_nc_plc_thread_settings);
                }
                catch (Exception e)
                {
                    // In the catch path, the stored byte is cleared to 0 before the exception is
                    // logged, and AllThreads is returned to the caller.
                    _MachParamData._NcMachParam_t.GlobalMachParam.uint8_nc_plc_thread_settings = 0;
                    Logger.LogException(e);
                    return NcPlcThreadSettings.AllThreads;
                }
            }
            // Writes the enum's numeric value narrowed to a byte; a member whose value is above
            // 255 would be truncated by this cast.
            set { _MachParamData._NcMachParam_t.GlobalMachParam.uint8_nc_plc_thread_settings = (byte)value; }
        }

        /// <summary>
        /// Системный период выполнения измерений.
        /// </summary>
        [DisplayName("Измерения с системным периодом")]
        [Description("Если этот параметр установлен в True, то используется таймер ядра, в противном случае - Idle поток.")]
        [PropertyOrder(26)]
        public bool OscUseNcTimer
        {
            get 
            { 
                // Any nonzero byte reads as true, so a stored 2 shows as true, while the setter
                // always writes exactly 1 or 0. Every boolean property in this class follows the
                // same mapping.
                if (_MachParamData._NcMachParam_t.GlobalMachParam.osc_use_nc_timer_period == 0) return false;
                return true;
            }
            set 
            {
                if (value)
                {
                    // True is normalized to 1, so a value that was read as true from some other
                    // nonzero byte is rewritten as 1 when saved.
                    _MachParamData._NcMachParam_t.GlobalMachParam.osc_use_nc_timer_period = 1;
                }
                else
                {
                    _MachParamData._NcMachParam_t.GlobalMachParam.osc_use_nc_timer_period = 0;
                }
            }
        }

        /// <summary>
        /// Использовать команду перемещения в Jog только после остановки.
        /// </summary>
        [DisplayName("Jog только после остановки")]
        [Description("Если этот параметр установлен в True, то команда перемещения в режиме толчкового Jog будет выполнена только остановившейся осью.")]
        [PropertyOrder(27)]
        public bool JogAfterStopOnly
        {
            get 
            { 
                // Zero maps to false and any other byte maps to true, the same as for the other
                // flags.
                if (_MachParamData._NcMachParam_t.GlobalMachParam.uint8_jog_after_stop_only == 0) return false;
                return true;
            }
            set 
            {
                if (value)
                {
                    _MachParamData._NcMachParam_t.GlobalMachParam.uint8_jog_after_stop_only = 1;
                }
                else
                {
                    _MachParamData._NcMachParam_t.GlobalMachParam.uint8_jog_after_stop_only = 0;
                }
            }
        }

        /// <summary>
        /// Пропускать команды очистки ошибок приводов.
        /// </summary>
        [DisplayName("Очистка ошибок приводов")]
        [Description("Если этот параметр установлен в True, то команды очистки ошибок приводов не пропускаются.")]
        [PropertyOrder(28)]
        public bool SkipClearDriveErrorCmd
        {
            get
            {
                // Nonzero means true; reading and writing the stored byte follow the same pattern
                // as the other flags.
                if (_MachParamData._NcMachParam_t.GlobalMachParam.uint8_drive_clear_errors_cmd == 0) return false;
                return true;
            }
            set
            {
                if (value)
                {
                    _MachParamData._NcMachParam_t.GlobalMachParam.uint8_drive_clear_errors_cmd = 1;
                }
                else
                {
                    _MachParamData._NcMachParam_t.GlobalMachParam.uint8_drive_clear_errors_cmd = 0;
                }
            }
        }

        /// <summary>
        /// Признак использования физической файловой системы.
        /// </summary>
        [DisplayName("Использовать физическую файловую систему")]
        [Description("Если этот параметр установлен в True, то УП сохраняются на физическом носителе.")]
        [PropertyOrder(29)]
        public bool UseNativeFS
        {
            get
            {
                // Same zero/nonzero mapping; the setter stores 1 or 0.
                if (_MachParamData._NcMachParam_t.GlobalMachParam.uint8_use_native_fs == 0) return false;
                return true;
            }
            set
            {
                if (value)
                {
                    _MachParamData._NcMachParam_t.GlobalMachParam.uint8_use_native_fs = 1;
                }
                else
                {
                    _MachParamData._NcMachParam_t.GlobalMachParam.uint8_use_native_fs = 0;
                }
            }
        }

        /// <summary>
        /// Принудительная загрузка ЧПУ с использованием виртуального драйвера.
        /// </summary>
        [DisplayName("Принудительно использовать виртуальный драйвер")]
        [Description("Если этот параметр установлен в True, то ядро принудительно использует виртуальный драйвер. Изменение параметра требует перезагрузки ядра.")]
        [PropertyOrder(30)]
        public bool ForcedUseVirtDriver
        {
            get
            {
                // The flag is read as nonzero/zero and written back as 1 or 0.
                if (_MachParamData._NcMachParam_t.GlobalMachParam.uint8_forced_use_virtual_driver == 0) return false;
                return true;
            }
            set
            {
                if (value)
                {
                    _MachParamData._NcMachParam_t.GlobalMachParam.uint8_forced_use_virtual_driver = 1;
                }
                else
                {
                    _MachParamData._NcMachParam_t.GlobalMachParam.uint8_forced_use_virtual_driver = 0;
                }
            }
        }

        /// <summary>
        /// Не загружать виртуальный драйвер при ошибке загрузки драйвера ОС.
        /// </summary>
        [DisplayName("Не загружать виртуальный драйвер при ошибке загрузки драйвера ОС")]
        [Description("Если этот параметр установлен в True и не установлена принудительная загрузка виртуального драйвера, то ядро при ошибке загрузки драйвера ОС не использует виртуальный драйвер. Изменение параметра требует перезагрузки ядра.")]
        [PropertyOrder(31)]
        public bool NativeDriveOnly
        {
            get
            {
                // Same byte-to-bool mapping as the other flags; how this flag combines with
                // ForcedUseVirtDriver is not checked here.
                if (_MachParamData._NcMachParam_t.GlobalMachParam.uint8_native_driver_only == 0) return false;
                return true;
            }
            set
            {
                if (value)
                {
                    _MachParamData._NcMachParam_t.GlobalMachParam.uint8_native_driver_only = 1;
                }
                else
                {
                    _MachParamData._NcMachParam_t.GlobalMachParam.uint8_native_driver_only = 0;
                }
            }
        }

        /// <summary>
        /// Создавать неиспользуемые каналы.
        /// </summary>
        [DisplayName("Создавать неиспользуемые каналы")]
        [Description("Если этот параметр установлен в True, то ядро создаёт максимальное количество каналов. Изменение параметра требует перезагрузки ядра.")]
        [PropertyOrder(32)]
        public bool CreateDisabledChannels
        {
            get
            {
                // Zero is false and anything else is true; the setter stores 1 or 0.
                if (_MachParamData._NcMachParam_t.GlobalMachParam.uint8_create_disabled_channels == 0) return false;
                return true;
            }
            set
            {
                if (value)
                {
                    _MachParamData._NcMachParam_t.GlobalMachParam.uint8_create_disabled_channels = 1;
                }
                else
                {
                    _MachParamData._NcMachParam_t.GlobalMachParam.uint8_create_disabled_channels = 0;
                }
            }
        }

        /// <summary>
        /// Запускать PLC в состоянии параметризации.
        /// </summary>
        [DisplayName("Запускать SoftPlc в OM")]
        [Description("Если этот параметр установлен в True, то SoftPlc будет активирован тогда, когда все устройства выйдут в OM, иначе - когда начнётся циклический обмен данными. Изменение параметра требует перезагрузки ядра.")]
        [PropertyOrder(33)]
        public bool ActivateSoftPlcPm
        {
            get
            {
                // The same nonzero-is-true mapping used by the other flags.
                if (_MachParamData._NcMachParam_t.GlobalMachParam.uint8_activate_soft_plc_in_om == 0) return false;
                return true;
            }
            set
            {
                if (value)
                {
                    _MachParamData._NcMachParam_t.GlobalMachParam.uint8_activate_soft_plc_in_om = 1;
                }
                else
                {
                    _MachParamData._NcMachParam_t.GlobalMachParam.uint8_activate_soft_plc_in_om = 0;
                }
            }
        }

        /// <summary>
        /// Время ожидания ожидания остановки (в частности, каналов) при завершении работы ядра (секунды).
        /// </summary>
        [DisplayName("Время остановки, сек")]
        [Description("Время ожидания остановки (в частности, каналов) при завершении работы ядра, сек. Если 0, ожидание не производится.")]
        [PropertyOrder(34)]
        public UInt16 MaxStopTime
        {
            // Seconds are stored unscaled, so the UInt16 type limits the value to 65535 s.
            get { return _MachParamData._NcMachParam_t.GlobalMachParam.uint16_chan_stop_max_wait_time_sec; }
            set { _MachParamData._NcMachParam_t.GlobalMachParam.uint16_chan_stop_max_wait_time_sec = value; }
        }

        /// <summary>
        /// Максимальное количество одновременно используемых файлов для клиента ЧПУ
        /// </summary>
        [DisplayName("Количество файлов клиента")]
        [Description("Максимальное количество файлов, которое клиент может одновременно использовать.")]
        [PropertyOrder(35)]
        public UInt32 MaxUsedFilesCount
        {
            // A 32-bit count passed through unchanged, with no lower or upper bound checked here.
            get { return _MachParamData._NcMachParam_t.GlobalMachParam.uint32_max_client_used_files; }
            set { _MachParamData._NcMachParam_t.GlobalMachParam.uint32_max_client_used_files = value; }
        }

        /// <summary>
        /// Параметры Ethercat
        /// </summary>
        [DisplayName("Параметры EtherCAT")]
        [Description("Параметры EtherCAT (время цикла, таймауты).")]
        [PropertyOrder(50)]
        public EtherCatMachParamHolder EcatParams
        {
            // Returns the nested holder itself, so edits made through it go straight into the
            // shared parameter block.
            get { return _EtherHolder; }
            // A replacement holder is used as is; if it was built over a different MachParamData,
            // its edits go to that block instead.
            set { _EtherHolder = value; }
        }

        /// <summary>
        /// Ведение лога ЧПУ.
        /// </summary>
        [DisplayName("Вести и сохранять лог")]
        [Description("Если этот параметр установлен в True, то в процессе работы ЧПУ ведётся лог событий, сохраняемый в файлах ядра. Изменение параметра требует перезагрузки ядра.")]
        [PropertyOrder(51)]
        public bool EnableLog
        {
            get
            {
                // Nonzero enables logging; the setter writes 1 or 0.
                if (_MachParamData._NcMachParam_t.GlobalMachParam.uint8_enable_log == 0) return false;
                return true;
            }
            set
            {
                if (value)
                {
                    _MachParamData._NcMachParam_t.GlobalMachParam.uint8_enable_log = 1;
                }
                else
                {
                    _MachParamData._NcMachParam_t.GlobalMachParam.uint8_enable_log = 0;
                }
            }
        }

        /// <summary>
        /// Суммарный размер лог файлов ЧПУ (килобайты).
        /// </summary>
        [DisplayName("Максимальный размер лог-файлов, КБ")]
        [Description("Максимальный размер всех лог-файлов ядра, КБ. При нулевом значении автоматически используется значение по умолчанию. Изменение параметра требует перезагрузки ядра.")]
        [PropertyOrder(52)]
        public UInt32 MaxLogsSize
        {
            // Stored in bytes but shown in kilobytes. Integer division drops any remainder, so
            // 1500 stored bytes read back as 1 KB.
            get { return _MachParamData._NcMachParam_t.GlobalMachParam.uint32_max_logs_size / 1024; }
            // Multiplies by 1024 to store bytes, so 2048 KB becomes 2097152. In an unchecked
            // context, any input above 4194303 KB wraps around in UInt32.
            set { _MachParamData._NcMachParam_t.GlobalMachParam.uint32_max_logs_size = value * 1024; }
        }

        /// <summary>
        /// Размер одного лог файла ЧПУ (килобайты).
        /// </summary>
        [DisplayName("Максимальный размер одного лог-файла, КБ")]
        [Description("Максимальный размер одного лог-файла ядра, КБ. При нулевом значении автоматически используется значение по умолчанию. Изменение параметра требует перезагрузки ядра.")]
        [PropertyOrder(53)]
        public UInt32 MaxLogSize
        {
            // Same bytes-to-kilobytes conversion, for a single log file: 3072 KB is stored as
            // 3145728 bytes and reads back as 3072.
            get { return _MachParamData._NcMachParam_t.GlobalMachParam.uint32_max_log_size / 1024; }
            // Like MaxLogsSize, the multiplication can wrap for inputs above 4194303 KB. No check
            // ties this value to the total log size.
            set { _MachParamData._NcMachParam_t.GlobalMachParam.uint32_max_log_size = value * 1024; }
        }

        /// <summary>
        /// Без начальных каналов - только плк
        /// </summary>
        [DisplayName("Только SoftPlc")]
        [Description("Если этот параметр установлен в True, в ЧПУ работает только SoftPLC.")]
        [PropertyOrder(54)]
        public bool SoftPlcOnly
        {
            get
            {
                // Nonzero means SoftPlc only; the setter stores 1 or 0.
                if (_MachParamData._NcMachParam_t.GlobalMachParam.uint8_chanless == 0) return false;
                return true;
            }
            set
            {
                if (value)
                {
                    _MachParamData._NcMachParam_t.GlobalMachParam.uint8_chanless = 1;
                }
                else
                {
                    _MachParamData._NcMachParam_t.GlobalMachParam.uint8_chanless = 0;
                }
            }
        }

        /// <summary>
        /// Максимальный размер измерения (килобайты).
        /// </summary>
        [DisplayName("Максимальный размер измерения, КБ")]
        [Description("Максимальный размер измерения, КБ. При слишком малом или слишком большом значении автоматически корректируется ядром при загрузке. Изменение параметра требует перезагрузки ядра.")]
        [PropertyOrder(57)]
        public UInt32 MaxMeasureSize
        {
            // Converted the same way as the log sizes. No range is enforced here, so whatever the
            // multiplication produces is stored.
            get { return _MachParamData._NcMachParam_t.GlobalMachParam.uint32_max_measure_size / 1024; }
            set { _MachParamData._NcMachParam_t.GlobalMachParam.uint32_max_measure_size = value * 1024; }
        }

        /// <summary>
        /// Время ожидания при запуске ядра.
        /// </summary>
        [DisplayName("Ожидание при запуске, сек")]
        [Description("Время ожидания при запуске ядра в секундах. Применяется для ожидания выхода в состояние готовности различных независимых устройств (например, контроллеров). Изменение параметра требует перезагрузки ядра.")]
        [PropertyOrder(58)]
        public UInt16 WaitPcReadySec
        {
            // Seconds passed through unscaled, limited to 65535 by the UInt16 type.
            get { return _MachParamData._NcMachParam_t.GlobalMachParam.uint16_wait_pc_ready_sec; }
            set { _MachParamData._NcMachParam_t.GlobalMachParam.uint16_wait_pc_ready_sec = value; }
        }

        #endregion

        /// <summary>
        /// Приведение к строковому типу.
        /// </summary>
        public override string ToString()
        {
            // Returns a fixed label that does not depend on any field value.
            return "Глобальные параметры";
        }
    }
}
