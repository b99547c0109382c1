using System;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    /// <summary>
    /// Byte-packed hardware parameter block; the field order and sizes must follow the kernel
    /// layout exactly.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct HardwareMachParam_t
    {
        /// <summary>
        /// Two filler bytes at the head of the block; removing them shifts every later field.
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 dummy16;						// Выравнивание (выровнено)

        [MarshalAs(UnmanagedType.U2)]
        public UInt16 PortOmronF7;					// Порт для связи с ПЛК

        [MarshalAs(UnmanagedType.U2)]
        public UInt16 PortPLC;						// Порт для связи с ПЛК

        [MarshalAs(UnmanagedType.U2)]
        public UInt16 PortNCPanel;					// Порт для связи с панелью оператора

        /// <summary>
        /// Fixed 16-byte name; byte 15 must stay zero so the string is always terminated.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        [String8]
        public byte[] op_panel_plc_port_name;		// Имя порта для связи ОперИнтерфейс-ПЛК ( [15] == '\0' )

        /// <summary>
        /// Serial port speed for the operator-interface to PLC link.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 op_panel_plc_port_speed;		// Скорость порта

        /// <summary>
        /// The next three bytes hold the parity, stop-bit and data-bit settings, and a spare byte
        /// pads them out to four.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte op_panel_plc_port_parity;		// Четность                                    

        [MarshalAs(UnmanagedType.U1)]
        public byte op_panel_plc_port_stopbits;		// Cтоп-бит

        [MarshalAs(UnmanagedType.U1)]
        public byte op_panel_plc_port_databits;		// Количество data-бит

        [MarshalAs(UnmanagedType.U1)]
        public byte op_panel_plc_port_reserved;

        /// <summary>
        /// Longest gap allowed between characters while reading, in milliseconds, as described
        /// below.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 op_panel_plc_port_interval_timeout;		// Время, в мс, самого длинного интервала ожидания между символами в строке при чтении.
        //	Предназначен для того, чтобы не задерживать возврат из вызова ReadFile надолго, если строка только что закончилась, 
        //	но счётчик символов для чтения ещё не ноль. Считается, что признак конца пришёл, если от прихода последнего 
        //	символа и до сообщения о наличии символа в буфере UART было меньше, чем интервал таймаута
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 op_panel_plc_port_start_timeout;		// Время таймаута когда функция чтения еще ждет прихода первого символа. Если в течение этого времени первый символ еще нет функция чтения выходит. 

        /// <summary>
        /// Panel type, taken from the NcPanelTypes values.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 NcPanelType;					// Тип панели оператора (определяется из NcPanelTypes)

        [MarshalAs(UnmanagedType.U1)]
        public byte plc_emu_usage;					// Использовать Qemu

        /// <summary>
        /// Changes only the colour scheme and look of the interface.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte plc_type_usage;					// Тип ПЛК. Это поле определяет только цветовую схему и внешний вид интерфейса. 

        /// <summary>
        /// Boards without a watchdog timer must keep working whatever this value is.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte plc_watch_dog_usage;			// Использовать сторожевой таймер ПЛК. Если плата не содержит сторожевого таймера, то этот параметр не должен влиять на ее работоспособность.

        /// <summary>
        /// I/O address used to service the PLC watchdog.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 plc_wd_register;				// Адрес ввода-вывода для контроля сторожевого таймера
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 plc_wd_update_rate;			// Частота обновления сторожевого таймера

        /// <summary>
        /// The adapter is chosen by position in the list of available adapters, from 1 to 10.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_etherCAT_nic_num;		// Порядковый номер EtherCAT адаптера - выбирается из списка доступных адаптеров (1..10) 

        /// <summary>
        /// The IPv4 address is held as one 32-bit number.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_etherPlc_addr;			// IP-Адрес EtherNet ПЛК

        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_etherPlc_port;		// Порт EtherNet ПЛК

        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_etherDgn_addr;		// IP-Адрес EtherNet устройства для диагностики

        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_etherDgn_port;		// Порт EtherNet устройства диагностики

        [MarshalAs(UnmanagedType.U1)]
        public byte bool_use_etherPlc;				// Использовать EtherNet ПЛК
        [MarshalAs(UnmanagedType.U1)]
        public byte bool_use_etherDgn;				// Использовать Ether диагностику EtherNet

        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_etherDrv_port;		// Порт EtherNet драйвера

        /// <summary>
        /// The comment gives milliseconds but the name ends in mks; check which unit the kernel
        /// reads before changing values.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_etherPlc_timeout_mks;	// Таймаут (в миллисекундах) на обмен с EtherNet PLC

        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_etherDgn_timeout_mks;	// Таймаут (в миллисекундах) на обмен с EtherNet Diagnostic

        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_etherOutDev_addr;		// IP-Адрес устройства вывода информации по TCP/UDP протоколам

        /// <summary>
        /// A two-byte field, so the timeout cannot go above 65535.
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_etherOutDev_timeout_mks;	// Таймаут (в миллисекундах) на обмен по TCP/UDP протоколам

        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_etherOutDev_cycle_mks;	// Таймаут цикла выдачи информации по TCP/UDP протоколам

        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_etherOutDev_portUDP;	// Порт UDP сокета

        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_etherOutDev_portTCP;	// Порт TCP сокета

        [MarshalAs(UnmanagedType.U1)]
        public byte etherOutDev_nic_num;			// Сетевой адаптер для выода информации

        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_etherOutDev_protocol;	// Протокол вывода информации

        /// <summary>
        /// Two spare bytes kept to hold the layout.
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_etherOutDev_reserve;

        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_etherOutDev_startup_pm;	// Давать запуск внешней PM программе по EtherOut

        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_max_active_term_count;   // Максимальное количество активных терминалов

        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_max_active_cons_count;   // Максимальное количество активных консолей

        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_max_active_clients_count;// Максимальное количество активных клиентов

        /// <summary>
        /// Terminal connection timeout in milliseconds, held in two bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_term_timeout_ms;		// Таймут соединения терминала

        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_cons_timeout_ms;		// Таймут соединения консоли

        /// <summary>
        /// The next two one-byte fields cap the Sercos start-up delay at 255 seconds.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_sercos_to_pm_time_max_sec;	// Maximum time of Sercos delay from plan manager run to sercos cycle start (in seconds)

        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_sercos_to_om_time_max_sec;	// Maximum time of Sercos delay from oper manager run to sercos cycle start (in seconds)

        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_drives_ready_wait_time_max_sec;	// Maximum time of waitng drives ready state (in seconds)

        [MarshalAs(UnmanagedType.U1)]
        public byte bool_drives_autoactivate;		// Авто-активация приводов Sercos	

        [MarshalAs(UnmanagedType.U1)]
        public byte bool_use_UPS;					// Использовать ИБП

        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_port_UPS;				// Порт связи с ИБП

        /// <summary>
        /// Protocol codes 1, 2 and 3 are listed in the comment; other values are not described.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_UPS_protocol_type;		// 1 - модем, 2 - тестовый режим (КНТР-65), 3- модем на контактах

        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_UPS_powerfail_timeout;	// Таймут задержки при пропадание напряжения

        /// <summary>
        /// Only one byte despite the uint16 in its name; values above 255 do not fit.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte uint16_UPS_cycle_s;			// Частота опроса ИБП (в секундах)

        /// <summary>
        /// Exactly two tool magazine records are marshalled inline, so the array must hold two
        /// elements.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public ToolMagParam_t[] ToolMagInfo;		// Information about tool magazines //2 items

        /// <summary>
        /// Zero means no adapter is present; nonzero values are used as indexes into the adapter
        /// array.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_sercos_2_adapter_num;		// Номер адаптера для обмена по шине SERCOS-II. Должно быть в диапазоне возможных значений.
        //                                                        Равное 0 значение говорит об отсутствии адаптера. Не равные 0 значение должны обрабатываться 
        //                                                        при работе кодов как адресс в массиве адаптеров в KernelData.

        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_sercos_3_adapter_num;		// Номер адаптера для обмена по шине SERCOS-III. Должно быть в диапазоне возможных значений.
        //                                                        Равное 0 значение говорит об отсутствии адаптера. Не равные 0 значение должны обрабатываться 
        //                                                        при работе кодов как адресс в массиве адаптеров в KernelData.

        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_can_adapter_num;			// Номер адаптера для обмена по шине CAN. Должно быть в диапазоне возможных значений.
        //                                                        Равное 0 значение говорит об отсутствии адаптера. Не равные 0 значение должны обрабатываться 
        //                                                        при работе кодов как адресс в массиве адаптеров в KernelData.

        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_ignore_startup_warning;	// 1 - игнорировать предупреждения при запуске ySim 

        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_etherCAT_startup_pm;			// Давать запуск внешней PM программе по EtherCAT

        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_CAN_startup_pm;				// Давать запуск внешней PM программе по CAN

        /// <summary>
        /// Two trailing reserved bytes; the array must have length 2 when marshalled.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        [Reserve]
        public byte[] reserved;  //reserved[2];

    }
}
