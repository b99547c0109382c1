using System;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    /// <summary>
    /// Byte-packed layout that mirrors the kernel's global machine parameter block, so field order,
    /// types and sizes must stay exactly as declared or every later field shifts.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public struct GlobalMachParam_t
    {
        [MarshalAs(UnmanagedType.U1)]
        public byte major_version;

        [MarshalAs(UnmanagedType.U1)]
        public byte minor_version;

        /// <summary>
        /// Period of the NC timer in microseconds, as the field name states.
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 nc_timer_period_in_mks;

        /// <summary>
        /// Reserved slot kept only to hold four bytes in the layout; it stays private and is not
        /// used from this side.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        [Reserve]
        private UInt32 m_pNcMachParam;

        /// <summary>
        /// Size of the memory shared between the PC and the PLC.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 common_plc_memory_size;// размер памяти для связи ПК-ПЛК

        [MarshalAs(UnmanagedType.U2)]
        public UInt16 drv_timer_period_in_mks;

        [MarshalAs(UnmanagedType.U1)]
        public byte osc_use_nc_timer_period;

        /// <summary>
        /// Nonzero allows JOG only after returning to stop.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_jog_after_stop_only; 	// Разрешить JOG только по возвращению в стоп

        /// <summary>
        /// Holds one of the three command codes listed below, 0 to 2.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_drive_clear_errors_cmd; // Команда сброса ошибок привода
        //		 0 - CCMD_CLEAR_ERROR
        //		 1 - CCMD_CLS_ERRORS
        //		 2 - CCMD_LOWERING_BITS

        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_use_native_fs; // Использовать встроенную ФС

        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_forced_use_virtual_driver; // Принудительно использовать виртуальный драйвер

        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_native_driver_only;        // Использовать только базовый драйвер

        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_create_disabled_channels;  // Создавать отключенные в файле конфигурации каналы

        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_activate_soft_plc_in_om;   // Активировать SOFT ПЛК в ОпМ (активировать в СтоП)

        /// <summary>
        /// Longest wait, in seconds, for the channel axes to stop.
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_chan_stop_max_wait_time_sec; // Максимальное время ожидания останова осей канала

        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_max_client_used_files;// Максимальное количество используемых клиентами файлов

        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_soft_plc_timer_period_in_mks;    // Период таймера Soft ПЛК

        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_ecat_cycle_period_in_mks;        // Период цикла EtherCAT

        // Расширенные параметры: Таймут EtherCAT
        //		 0 - 2500/20/60000/2000/30000
        //		 1 - 2500/20/60000/2000/4000
        //		 2 - 3500/20/60000/3000/40000
        //		 3 - 3500/20/60000/3000/5000
        public EC_TIMEOUTS_T ec_timeouts;

        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_enable_log;								// Включить лог		

        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_wait_pc_ready_sec;						// Максимальное время ожидания перевода ПК в состояние готовно к текущей инициализации (в секундах)

        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_chanless;									// Запуск ядра без использования каналов

        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_max_logs_size;							// Максимальный размер папки журналов

        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_max_log_size;							// Максимальный размер журнала

        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_max_measure_size;						// Максимальный размер файла измерения

        /// <summary>
        /// The PLC thread period is expected in the 3 to 10 ms range.
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_nc_plc_thread_sleep_ms;				// Период работы потока выполнения ПЛК 3-10 мс

        /// <summary>
        /// Settings 0, 1 and 2 match sleep times of 3, 5 and 10 ms as listed below.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_nc_plc_thread_settings;					// Настройки потоа выполнения ПЛК
        //	- 0 - то же что nc_plc_thread_sleep_ms:3
        //	- 1 - то же что nc_plc_thread_sleep_ms:5
        //	- 2 - то же что nc_plc_thread_sleep_ms:10

        [MarshalAs(UnmanagedType.U1)]
        [Reserve]
        public byte reserved_1;

        /// <summary>
        /// Four-byte EtherCAT mode field placed after the reserved byte, so it starts on an even
        /// offset.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_ecat_mode;								// Режим работы EtherCAT

        /// <summary>
        /// ByValArray needs exactly 32 elements when marshalled; assign a 32-byte array before
        /// marshalling, because a null or shorter array breaks the fixed layout.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        [Reserve]
        public byte[] reserved;  //32 зарезервированных байта
    }
}
