/*
 * Exposes the hardware section of a shared machine-parameter structure as editable properties for
 * a Windows Forms property grid. The constructor builds child holders for the PLC, eight operator
 * panels, two tool magazines and external devices, and passes each of them the same MachParamData
 * object it keeps for itself. Most properties are thin accessors over fields of HardwareMachParam.
 * They convert flags between bool and 0/1 bytes, IPv4 addresses and ports between display form and
 * network byte order, and serial port numbers between text and ushort with a 0–15 range check.
 * Reset first resets each child holder and then zeroes a few local fields.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Windows.Forms;

namespace EvvaVo
{
    /// <summary>
    /// Класс для хранения настроек устройств, подключенных к системе
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties (RefreshProperties.All)]
    public class HardwareMachParamHolder
    {
        /// <summary>
        /// Two tool magazine holders created by the constructor, each given its index 0 or 1; Reset
        /// and ToolMagParamHolders walk this array.
        /// </summary>
        protected ToolMagParamHolder[] _ToolMagParamHolders;


        /// <summary>
        /// PLC holder built on the same parameter data, exposed read-only through PlcHardware.
        /// </summary>
        protected PlcMachParamHolder _plcMachParamsHolder;

        /// <summary>
        /// Eight panel holders, each created with its index 0–7; PanelsHardware wraps them for
        /// display.
        /// </summary>
        protected NcPanelMachParamHolder[] _NcPanelMachParamHolder;

        /// <summary>
        /// External-device holder; unlike the other children it can be replaced through the
        /// OutDevMachParam setter.
        /// </summary>
        protected OutDevMachParamHolder _OutDevMachParamHolder;

        /// <summary>
        /// Shared parameter structure that every property reads and writes directly; nothing is
        /// cached here, so a change made through another holder shows up on the next read.
        /// </summary>
        protected MachParamData _MachParamData;

        /// <summary>
        /// Creates every child holder on the given parameter data and zeroes the dummy16 field and
        /// the spindle and PLC serial port numbers. Reset does not touch those three fields, so
        /// only construction puts them back to zero.
        /// </summary>
        public HardwareMachParamHolder(MachParamData MachParamData)
        {
            int i = 0;
            _MachParamData = MachParamData;

            _plcMachParamsHolder = new PlcMachParamHolder(MachParamData);

            // The count 8 is repeated in Reset's loop, so a different size here must be matched
            // there or Reset will skip holders or index past the end.
            _NcPanelMachParamHolder = new NcPanelMachParamHolder[8];
            for (i = 0; i < 8; i++)
            {
                _NcPanelMachParamHolder[i] = new NcPanelMachParamHolder(MachParamData, i);
            }


            // Reset also loops exactly twice, so this size and that loop must stay equal.
            _ToolMagParamHolders = new ToolMagParamHolder[2];
            for (i = 0; i < 2; i++)
            {
                _ToolMagParamHolders[i] = new ToolMagParamHolder(MachParamData, i);
            }

            _MachParamData._NcMachParam_t.HardwareMachParam.dummy16 = 0;
            _MachParamData._NcMachParam_t.HardwareMachParam.PortOmronF7 = 0; // порты
            _MachParamData._NcMachParam_t.HardwareMachParam.PortPLC = 0; // порты

            _OutDevMachParamHolder = new OutDevMachParamHolder(_MachParamData);

        }

        /// <summary>
        /// Restores defaults by delegating to the PLC, external-device, panel and tool-magazine
        /// holders, then zeroing the UPS port and the CAN, EtherCAT and SERCOS 2/3 adapter numbers.
        /// Every other HardwareMachParam field, including the spindle and PLC ports, keeps its
        /// current value. The method is virtual, so an override can add steps.
        /// </summary>
        public virtual void Reset()
        {
            int i = 0;

            _plcMachParamsHolder.Reset();
            // Goes through the field, so if OutDevMachParam was assigned a different holder, that
            // replacement is the one reset.
            _OutDevMachParamHolder.Reset();

            for (i = 0; i < 8; i++)
            {
                _NcPanelMachParamHolder[i].Reset();
            }

            for (i = 0; i < 2; i++)
            {
                _ToolMagParamHolders[i].Reset();
            }


            _MachParamData._NcMachParam_t.HardwareMachParam.uint16_port_UPS = 0; // порты
            _MachParamData._NcMachParam_t.HardwareMachParam.uint8_can_adapter_num = 0;
            _MachParamData._NcMachParam_t.HardwareMachParam.uint8_etherCAT_nic_num = 0;
            _MachParamData._NcMachParam_t.HardwareMachParam.uint8_sercos_2_adapter_num = 0;
            _MachParamData._NcMachParam_t.HardwareMachParam.uint8_sercos_3_adapter_num = 0;

        }

        #region Основные


        /// <summary>
        /// Spindle drive serial port number as text. The setter stores values 0–15.
        /// Convert.ToUInt16 throws FormatException for non-numeric text and OverflowException for
        /// negative values or values above 65535, and neither is caught here. A null value converts
        /// to 0 and is stored.
        /// </summary>
        [DisplayName("Порт шпинделя"), Description("Номер порта привода главного движения."), PropertyOrder(3)]
        public string OmronF7PortNum
        {
            get
            {
                return string.Format("{0}", (ushort)_MachParamData._NcMachParam_t.HardwareMachParam.PortOmronF7);
            }

            set
            {
                // For a ushort the lower bound always holds, so the upper bound decides: "3"
                // stores 3, while "16" falls to the else branch.
                if (Convert.ToUInt16(value) >= 0 && Convert.ToUInt16(value) < 16)
                {
                    _MachParamData._NcMachParam_t.HardwareMachParam.PortOmronF7 = Convert.ToUInt16(value);
                }
                else
                {
                    // Parsing a non-numeric literal always throws FormatException. That exception
                    // is logged and then replaced by PcNcSettingsException carrying the
                    // serial-port warning text, so the caller sees the settings exception and the
                    // log still gets a stack trace.
                    try
                    {
                        ushort.Parse("вызываем_исключение");
                    }
                    catch (Exception Ex)
                    {
                        Logger.LogException(Ex);
                        throw new PcNcSettingsException(PcNcConstants.warning_serial_port_1);
                    }

                }
            }
        }

        /// <summary>
        /// Read-only name of the spindle serial port, looked up in the COM port table by using the
        /// stored port number as an index and converting that entry's name bytes with
        /// TextUtilites.GetAsciiString.
        /// </summary>
        [DisplayName("Имя порта шпинделя"), Description("Имя порта привода главного движения."), PropertyOrder(4)]
        public string OmronF7PortName
        {
            get
            {
                return TextUtilites.GetAsciiString(_MachParamData._NcMachParam_t.COMPortMachParam[_MachParamData._NcMachParam_t.HardwareMachParam.PortOmronF7].port_name);
            }
        }

        /// <summary>
        /// Same text conversion, 0–15 range rule and error path as OmronF7PortNum, but it writes
        /// PortPLC.
        /// </summary>
        [DisplayName("Порт ПЛК"), Description("Номер порта ПЛК."), PropertyOrder(5)]
        public string PLCPortNum
        {
            get
            {
                return string.Format("{0}", (ushort)_MachParamData._NcMachParam_t.HardwareMachParam.PortPLC);
            }

            set
            {

                if (Convert.ToUInt16(value) >= 0 && Convert.ToUInt16(value) < 16)
                {
                    _MachParamData._NcMachParam_t.HardwareMachParam.PortPLC = Convert.ToUInt16(value);
                }
                else
                {
                    try
                    {
                        ushort.Parse("вызываем_исключение");
                    }
                    catch (Exception Ex)
                    {
                        Logger.LogException(Ex);
                        throw new PcNcSettingsException(PcNcConstants.warning_serial_port_1);
                    }
                    
                }
            }
        }

        /// <summary>
        /// Name of the PLC serial port, read from the COM port table entry at index PortPLC.
        /// </summary>
        [DisplayName("Имя порта ПЛК"), Description("Имя порта ПЛК."), PropertyOrder(6)]
        public string PLCPortName
        {
            get
            {
                return TextUtilites.GetAsciiString(_MachParamData._NcMachParam_t.COMPortMachParam[_MachParamData._NcMachParam_t.HardwareMachParam.PortPLC].port_name);
            }
        }


        /// <summary>
        /// Returns the holder created in the constructor; there is no setter, so the grid edits
        /// that holder's own properties in place.
        /// </summary>
        [Category("Все параметры"), DisplayName("ПЛК"), Description("Параметры применяемых ПЛК."), PropertyOrder(7)]
        public PlcMachParamHolder PlcHardware
        {

            get
            {
                return _plcMachParamsHolder;
            }
        }

        




        /// <summary>
        /// Builds a new collection on every read that wraps the existing panel holders. Edits made
        /// through its items reach the holders in _NcPanelMachParamHolder, but adding items to or
        /// removing items from the returned collection changes nothing here.
        /// </summary>
        [Category("Все параметры"), DisplayName("Панели управления"), Description("Параметры панелей оператора и типов применяемых ПЛК."), PropertyOrder(8), TypeConverter(typeof(ObjectTitleCollectionConverter<NcPanelMachParamHolder>))]
        public NumberedObjectTitleCollection<NcPanelMachParamHolder> PanelsHardware
        {
            get
            {
                // The constructor always fills this array, so null only occurs if a subclass
                // clears the protected field.
                if (_NcPanelMachParamHolder == null)
                    return null;
                NumberedObjectTitleCollection<NcPanelMachParamHolder> ret = new NumberedObjectTitleCollection<NcPanelMachParamHolder>();
                ret.FormatString = "Панель {0}";
                for (int i = 0; i < _NcPanelMachParamHolder.Length; i++)
                {
                    ret.Add(_NcPanelMachParamHolder[i]);
                }
                return ret;
            }
        }

        #endregion //Основные

        #region Расширенные



        /// <summary>
        /// PLC IPv4 address, stored as a 32-bit value in network byte order and shown in dotted
        /// form. Read errors are logged and give empty text.
        /// </summary>
        [Category("Все параметры"), DisplayName("Сетевой адрес ПЛК"), Description("Сетевой адрес, используемый для Ethernet-взаимодействия с ПЛК."), PropertyOrder(10)]
        public string IpAddressPlc
        {
            get
            {
                try
                {
                    // IPAddress(long) reads the value as the address bytes in memory order; on a
                    // little-endian host, 0x0A00A8C0 is shown as 192.168.0.10.
                    IPAddress ip = new IPAddress(_MachParamData._NcMachParam_t.HardwareMachParam.uint32_etherPlc_addr); // network byte order
                    return ip.ToString();
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    return "";
                }
            }
            set
            {
                try
                {
                    IPAddress ip;
                    // Empty text or text that does not parse as an address is ignored without an
                    // error, so the previous address stays in place.
                    if (!string.IsNullOrEmpty(value) && IPAddress.TryParse(value, out ip))
                    {
                        var bytes = ip.GetAddressBytes();
                        _MachParamData._NcMachParam_t.HardwareMachParam.uint32_etherPlc_addr = BitConverter.ToUInt32(bytes, 0);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }

        /// <summary>
        /// PLC TCP/UDP port, stored in network byte order and shown in host order. The casts to
        /// short select the Int16 overloads of the byte-swap helpers. In the default unchecked
        /// context, ports above 32767 keep their bit pattern through the round trip. On a
        /// little-endian host, 8080 (0x1F90) is stored as 0x901F, which is 36895, and reads back as
        /// 8080.
        /// </summary>
        [Category("Все параметры"), DisplayName("Номер порта ПЛК"), Description("Номер порта, используемого для Ethernet-взаимодействия с ПЛК."), PropertyOrder(11)]
        public ushort IpPortPlc
        {
            get
            {
                try
                {
                    return (ushort)IPAddress.NetworkToHostOrder((short)_MachParamData._NcMachParam_t.HardwareMachParam.uint16_etherPlc_port); // network byte order 
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    return 0;
                }
            }
            set
            {
                try
                {
                    _MachParamData._NcMachParam_t.HardwareMachParam.uint16_etherPlc_port = (ushort)IPAddress.HostToNetworkOrder((short)value);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }

        
		
		/// <summary>
		/// Microseconds, passed through unchanged in host order, unlike the address and port fields
		/// around it.
		/// </summary>
		[DisplayName("Timeout Ethernet ПЛК"), Description("Timeout Ethernet ПЛК, мкс."), PropertyOrder(12)]
		public uint PlcTimeoutMks
		{
			get
			{
				return _MachParamData._NcMachParam_t.HardwareMachParam.uint32_etherPlc_timeout_mks;
			}
			set
			{
				_MachParamData._NcMachParam_t.HardwareMachParam.uint32_etherPlc_timeout_mks = value;
			}
		}
        /// <summary>
        /// Any nonzero stored byte reads as true; the setter always writes exactly 1 or 0.
        /// </summary>
        [DisplayName("Ethernet ПЛК подключен"), Description("Если этот параметр установлен в True, то используется Ethernet-связь с ПЛК."), PropertyOrder(13)]
        public bool IpPlcEnabled
        {
            get
            {
                if (_MachParamData._NcMachParam_t.HardwareMachParam.bool_use_etherPlc == 0)
                    return false;
                else
                    return true;
            }
            set
            {
                if (value == true)
                {
                    _MachParamData._NcMachParam_t.HardwareMachParam.bool_use_etherPlc = 1;
                }
                else
                {
                    _MachParamData._NcMachParam_t.HardwareMachParam.bool_use_etherPlc = 0;
                }
            }
        }

        /// <summary>
        /// Same conversion and error handling as IpAddressPlc, applied to the diagnostics server
        /// address field.
        /// </summary>
        [Category("Все параметры"), DisplayName("Сетевой адрес сервера диагностики"), Description("Сетевой адрес, используемый для Ethernet диагностических сообщений."), PropertyOrder(14)]
        public string IpAddressDgn
        {
            get
            {
                try
                {
                    IPAddress ip = new IPAddress(_MachParamData._NcMachParam_t.HardwareMachParam.uint32_etherDgn_addr); // network byte order
                    return ip.ToString();
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    return "";
                }
            }
            set
            {
                try
                {
                    IPAddress ip;
                    if (!string.IsNullOrEmpty(value) && IPAddress.TryParse(value, out ip))
                    {
                        var bytes = ip.GetAddressBytes();
                        _MachParamData._NcMachParam_t.HardwareMachParam.uint32_etherDgn_addr = BitConverter.ToUInt32(bytes,0);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Same network-order swap as IpPortPlc, applied to the diagnostics port field.
        /// </summary>
        [Category("Все параметры"), DisplayName("Номер порта диагностики"), Description("Номер порта, используемого для Ethernet диагностических сообщений."), PropertyOrder(15)]
        public ushort IpPortDgn
        {
            get
            {
                try
                {
                    return (ushort)IPAddress.NetworkToHostOrder((short)_MachParamData._NcMachParam_t.HardwareMachParam.uint16_etherDgn_port); // network byte order 
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    return 0;
                }
            }
            set
            {
                try
                {
                    _MachParamData._NcMachParam_t.HardwareMachParam.uint16_etherDgn_port = (ushort)IPAddress.HostToNetworkOrder((short)value);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }
		
		/// <summary>
		/// Microseconds, passed through unchanged like PlcTimeoutMks.
		/// </summary>
		[DisplayName("Timeout Ethernet-диагностики"), Description("Timeout Ethernet-диагностики, мкс."), PropertyOrder(16)]
		public uint DgnTimeoutMks
		{
			get
			{
				return _MachParamData._NcMachParam_t.HardwareMachParam.uint32_etherDgn_timeout_mks;
			}
			set
			{
				_MachParamData._NcMachParam_t.HardwareMachParam.uint32_etherDgn_timeout_mks = value;
			}
		}
		
        /// <summary>
        /// Same 0/1 flag mapping as IpPlcEnabled, for the diagnostics switch.
        /// </summary>
        [DisplayName("Ethernet-диагностика используется"), Description("Если этот параметр установлен в True, то используются Ethernet диагностические сообщения."), PropertyOrder(17)]
        public bool IpDgnEnabled
        {
            get
            {
                if (_MachParamData._NcMachParam_t.HardwareMachParam.bool_use_etherDgn == 0)
                    return false;
                else
                    return true;
            }
            set
            {
                if (value == true)
                {
                    _MachParamData._NcMachParam_t.HardwareMachParam.bool_use_etherDgn = 1;
                }
                else
                {
                    _MachParamData._NcMachParam_t.HardwareMachParam.bool_use_etherDgn = 0;
                }
            }
        }

        /// <summary>
        /// Same network-order swap as IpPortPlc, applied to the drive port field; there is no
        /// matching address property for drives in this class.
        /// </summary>
        [Category("Все параметры"), DisplayName("Номер порта Ethernet-приводов"), Description("Номер порта, используемого для Ethernet-взаимодействия с приводами."), PropertyOrder(18)]
        public ushort IpPortDrv
        {
            get
            {
                try
                {
                    return (ushort)IPAddress.NetworkToHostOrder((short)_MachParamData._NcMachParam_t.HardwareMachParam.uint16_etherDrv_port); // network byte order 
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    return 0;
                }
            }
            set
            {
                try
                {
                    _MachParamData._NcMachParam_t.HardwareMachParam.uint16_etherDrv_port = (ushort)IPAddress.HostToNetworkOrder((short)value);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }


        /// <summary>
        /// Written straight through with no validation; the byte type alone bounds it to 0–255, and
        /// the next two limits work the same way.
        /// </summary>
        [Category("Все параметры"),DisplayName("Акт. терминалов, не более"), Description("Максимально возможное количество одновременно активных терминалов."), PropertyOrder(19)]
        public byte MaxActTermCount
        {
            get
            {
                return _MachParamData._NcMachParam_t.HardwareMachParam.uint8_max_active_term_count;
            }
            set
            {
                _MachParamData._NcMachParam_t.HardwareMachParam.uint8_max_active_term_count = value;
            }
        }

        [Category("Все параметры"), DisplayName("Акт. пультов, не более"), Description("Максимально возможное количество одновременно активных пультов."), PropertyOrder(20)]
        public byte MaxActConsoleCount
        {
            get
            {
                return _MachParamData._NcMachParam_t.HardwareMachParam.uint8_max_active_cons_count;
            }
            set
            {
                _MachParamData._NcMachParam_t.HardwareMachParam.uint8_max_active_cons_count = value;
            }
        }

        [Category("Все параметры"), DisplayName("Акт. клиентов, не более"), Description("Максимально возможное количество одновременно активных клиентов (кроме специальных)."), PropertyOrder(21)]
        public byte MaxActClientsCount
        {
            get
            {
                return _MachParamData._NcMachParam_t.HardwareMachParam.uint8_max_active_clients_count;
            }
            set
            {
                _MachParamData._NcMachParam_t.HardwareMachParam.uint8_max_active_clients_count = value;
            }
        }

        /// <summary>
        /// Milliseconds in a ushort, passed through as-is, so the largest value the grid accepts is
        /// 65535 ms; the console timeout below follows the same rule.
        /// </summary>
        [Category("Все параметры"), DisplayName("Таймаут терминалов, мс"), Description("Таймаут терминалов, мс. Если терминал не взаимодействует с ядром в течение таймаута, то он будет отключен. Нулевое значение деактивирует контроль."), PropertyOrder(22)]
        public ushort TermTimeoutMs
        {
            get
            {
                return _MachParamData._NcMachParam_t.HardwareMachParam.uint16_term_timeout_ms;
            }
            set
            {
                _MachParamData._NcMachParam_t.HardwareMachParam.uint16_term_timeout_ms = value;
            }
        }

        [Category("Все параметры"), DisplayName("Таймаут пультов, мс"), Description("Таймаут пультов, мс. Если пульт не взаимодействует с ядром в течение таймаута, то он будет отключен. Нулевое значение деактивирует контроль."), PropertyOrder(23)]
        public ushort ConsTimeoutMs
        {
            get
            {
                return _MachParamData._NcMachParam_t.HardwareMachParam.uint16_cons_timeout_ms;
            }
            set
            {
                _MachParamData._NcMachParam_t.HardwareMachParam.uint16_cons_timeout_ms = value;
            }
        }

        /// <summary>
        /// Seconds held in a byte, so at most 255; nothing here checks the value, and the OM
        /// timeout below works the same way.
        /// </summary>
        [Category("Все параметры"), DisplayName("Таймаут PM, сек"), Description("Максимальное время ожидания перехода приводов в PM (режим параметризации), сек. При нулевом значении используется значение по умолчанию."), PropertyOrder(24)]
        public byte SercosToPmTimeoutSec
        {
            get
            {
                return _MachParamData._NcMachParam_t.HardwareMachParam.uint8_sercos_to_pm_time_max_sec;
            }
            set
            {
                _MachParamData._NcMachParam_t.HardwareMachParam.uint8_sercos_to_pm_time_max_sec = value;
            }
        }

        [Category("Все параметры"), DisplayName("Таймаут OM, сек"), Description("Максимальное время ожидания перехода приводов в OM (режим циклического обмена), сек. При нулевом значении используется значение по умолчанию."), PropertyOrder(25)]
        public byte SercosToOmTimeoutSec
        {
            get
            {
                return _MachParamData._NcMachParam_t.HardwareMachParam.uint8_sercos_to_om_time_max_sec;
            }
            set
            {
                _MachParamData._NcMachParam_t.HardwareMachParam.uint8_sercos_to_om_time_max_sec = value;
            }
        }

        /// <summary>
        /// Seconds in a ushort, so at most 65535; written straight through.
        /// </summary>
        [Category("Все параметры"), DisplayName("Таймаут готовности приводов, сек"), Description("Максимальное время ожидания выхода приводов в состояние готовности, сек, с момента запуска системы. Нулевое значение означает неограниченное время ожидания."), PropertyOrder(26)]
        public ushort DrivesReadyTimeoutSec
        {
            get
            {
                return _MachParamData._NcMachParam_t.HardwareMachParam.uint16_drives_ready_wait_time_max_sec;
            }
            set
            {
                _MachParamData._NcMachParam_t.HardwareMachParam.uint16_drives_ready_wait_time_max_sec = value;
            }
        }

        /// <summary>
        /// Same 0/1 flag mapping as IpPlcEnabled.
        /// </summary>
        [DisplayName("Автоактивация приводов"), Description("Если этот параметр установлен в True, то при загрузке ядра приводы будут автоматически активированы."), PropertyOrder(27)]
        public bool DrivesAutoActivate
        {
            get
            {
                if (_MachParamData._NcMachParam_t.HardwareMachParam.bool_drives_autoactivate == 0)
                    return false;
                else
                    return true;
            }
            set
            {
                if (value == true)
                {
                    _MachParamData._NcMachParam_t.HardwareMachParam.bool_drives_autoactivate = 1;
                }
                else
                {
                    _MachParamData._NcMachParam_t.HardwareMachParam.bool_drives_autoactivate = 0;
                }
            }
        }

        #region ибп

        /// <summary>
        /// Same 0/1 flag mapping as IpPlcEnabled.
        /// </summary>
        [DisplayName("Использование ИБП"), Description("Если этот параметр установлен в True, то будет производиться мониторинг состояния ИБП."), PropertyOrder(28)]
        public bool UseUPS
        {
            get
            {
                if (_MachParamData._NcMachParam_t.HardwareMachParam.bool_use_UPS == 0)
                    return false;
                else
                    return true;
            }
            set
            {
                if (value == true)
                {
                    _MachParamData._NcMachParam_t.HardwareMachParam.bool_use_UPS = 1;
                }
                else
                {
                    _MachParamData._NcMachParam_t.HardwareMachParam.bool_use_UPS = 0;
                }
            }
        }
        /// <summary>
        /// UPS serial port number with the same text conversion, 0–15 rule and error path as
        /// OmronF7PortNum; Reset sets this field back to 0.
        /// </summary>
        [DisplayName("Порт ИБП"), Description("Номер порта ИБП."), PropertyOrder(29)]
        public string PortUPS
        {
            get
            {
                return string.Format("{0}", (ushort)_MachParamData._NcMachParam_t.HardwareMachParam.uint16_port_UPS);
            }

            set
            {

                if (Convert.ToUInt16(value) >= 0 && Convert.ToUInt16(value) < 16)
                {
                    _MachParamData._NcMachParam_t.HardwareMachParam.uint16_port_UPS = Convert.ToUInt16(value);
                }
                else
                {
                    try
                    {
                        ushort.Parse("вызываем_исключение");
                    }
                    catch (Exception Ex)
                    {
                        Logger.LogException(Ex);
                        throw new PcNcSettingsException(PcNcConstants.warning_serial_port_1);
                    }

                }
            }
        }

        /// <summary>
        /// Name of the UPS serial port, taken from the COM port table entry the stored port number
        /// points at.
        /// </summary>
        [DisplayName("Имя порта ИБП"), Description("Имя порта ИБП."), PropertyOrder(30)]
        public string UPSPortName
        {
            get
            {

                // An out-of-range port number gives empty text instead of an indexing error; for
                // example, port 5 against a table of 4 entries returns "".
                if (_MachParamData._NcMachParam_t.HardwareMachParam.uint16_port_UPS >= _MachParamData._NcMachParam_t.COMPortMachParam.Length)
                    return "";

                return TextUtilites.GetAsciiString(_MachParamData._NcMachParam_t.COMPortMachParam[_MachParamData._NcMachParam_t.HardwareMachParam.uint16_port_UPS].port_name);
            }
        }

        /// <summary>
        /// Maps the raw protocol byte to the enum and back.
        /// </summary>
        [DisplayName("Протокол связи с ИБП"), Description("Протокол связи с ИБП."), PropertyOrder(31)]
        public UPSProtocolType UPSProtocolType
        {
            get
            {
                // The cast does not check that the byte is a defined member, so an unknown byte is
                // shown as its number rather than a name.
                return (UPSProtocolType)_MachParamData._NcMachParam_t.HardwareMachParam.uint8_UPS_protocol_type;
            }
            set
            {
                _MachParamData._NcMachParam_t.HardwareMachParam.uint8_UPS_protocol_type = (byte)value;
            }
        }

            
        /// <summary>
        /// Seconds in a ushort, written straight through with no range check.
        /// </summary>
        [DisplayName("Таймаут до выключения при отключении питания, сек"), Description("Таймаут до выключения при отключении питания, сек."), PropertyOrder(32)]
        public ushort PowerFailTimeoutSec
        {
            get
            {
                return _MachParamData._NcMachParam_t.HardwareMachParam.uint16_UPS_powerfail_timeout;
            }
            set
            {
                _MachParamData._NcMachParam_t.HardwareMachParam.uint16_UPS_powerfail_timeout = value;
            }
        }
        /// <summary>
        /// Exposed as a byte, so only values 0–255 seconds can be entered through this property.
        /// </summary>
        [DisplayName("Цикл опроса ИБП, сек"), Description("Цикл опроса ИБП, сек."), PropertyOrder(33)]
        public byte UPSCycleSec
        {
            get
            {
                return _MachParamData._NcMachParam_t.HardwareMachParam.uint16_UPS_cycle_s;
            }
            set
            {
                _MachParamData._NcMachParam_t.HardwareMachParam.uint16_UPS_cycle_s = value;
            }
        }
        #endregion //ибп

        #region магазины инструментов

        /// <summary>
        /// Same pattern as PanelsHardware: a fresh collection on every read that wraps the two
        /// existing tool magazine holders.
        /// </summary>
        [DisplayName("Магазины инструментов"), Description("Параметры магазинов инструментов."), PropertyOrder(34), TypeConverter(typeof(ObjectTitleCollectionConverter<ToolMagParamHolder>))]
        public NumberedObjectTitleCollection<ToolMagParamHolder> ToolMagParamHolders
        {
            get
            {
                if (_ToolMagParamHolders == null)
                    return null;
                NumberedObjectTitleCollection<ToolMagParamHolder> ret = new NumberedObjectTitleCollection<ToolMagParamHolder>();
                ret.FormatString = "Магазин инструментов {0}";
                for (int i = 0; i < _ToolMagParamHolders.Length; i++)
                {
                    ret.Add(_ToolMagParamHolders[i]);
                }
                return ret;
            }
        }
        #endregion //магазины инструментов

        #region Ethercat

        /// <summary>
        /// Network adapter number for EtherCAT, passed straight through; Reset sets it back to 0.
        /// </summary>
        [Category("Все параметры"), DisplayName("EtherCAT-адаптер"), Description("Номер сетевого адаптера, используемого для взаимодействия с EtherCAT-устройствами."), PropertyOrder(35)]
        public byte EtherCATnicNum
        {
            get
            {
                return _MachParamData._NcMachParam_t.HardwareMachParam.uint8_etherCAT_nic_num;
            }
            set
            {
                _MachParamData._NcMachParam_t.HardwareMachParam.uint8_etherCAT_nic_num = value;
            }
        }
        /// <summary>
        /// Same 0/1 flag mapping as IpPlcEnabled, for the EtherCAT startup state.
        /// </summary>
        [Category("Все параметры"), DisplayName("Запуск EtherCAT в режиме параметризации"), Description("Если этот параметр установлен в True, то при запуске ядра EtherCAT-подсистема будет активирована в состоянии параметризации (в противном случае - в состоянии циклического обмена)."), PropertyOrder(36)]
        public bool EtherCATStartupPm
        {
            get
            {
                if (_MachParamData._NcMachParam_t.HardwareMachParam.uint8_etherCAT_startup_pm == 0)
                    return false;
                else
                    return true;
            }
            set
            {
                if (value == true)
                {
                    _MachParamData._NcMachParam_t.HardwareMachParam.uint8_etherCAT_startup_pm = 1;
                }
                else
                {
                    _MachParamData._NcMachParam_t.HardwareMachParam.uint8_etherCAT_startup_pm = 0;
                }
            }
        }

        #endregion //Ethercat

        #region Sercos 2

        /// <summary>
        /// Adapter number passed straight through; Reset sets it back to 0.
        /// </summary>
        [Category("Все параметры"), DisplayName("SERCOS2"), Description("Номер адаптера SERCANS, используемого для взаимодействия с SERCOS2-устройствами."), PropertyOrder(37)]
        public byte SERCOS2adaptNum
        {
            get
            {
                return _MachParamData._NcMachParam_t.HardwareMachParam.uint8_sercos_2_adapter_num;
            }
            set
            {
                _MachParamData._NcMachParam_t.HardwareMachParam.uint8_sercos_2_adapter_num = value;
            }
        }
        #endregion // Sercos 2
        #region Sercos 3

        /// <summary>
        /// Adapter number passed straight through; Reset sets it back to 0.
        /// </summary>
        [Category("Все параметры"), DisplayName("SERCOS3"), Description("Номер адаптера SERCANS, используемого для взаимодействия с SERCOS3-устройствами."), PropertyOrder(38)]
        public byte SERCOS3adaptNum
        {
            get
            {
                return _MachParamData._NcMachParam_t.HardwareMachParam.uint8_sercos_3_adapter_num;
            }
            set
            {
                _MachParamData._NcMachParam_t.HardwareMachParam.uint8_sercos_3_adapter_num = value;
            }
        }
        #endregion //Sercos 3

        #region CAN

        /// <summary>
        /// Adapter number passed straight through; Reset sets it back to 0.
        /// </summary>
        [Category("Все параметры"), DisplayName("CAN"), Description("Номер адаптера CAN, используемого для взаимодействия с CAN-устройствами."), PropertyOrder(39)]
        public byte CANadaptNum
        {
            get
            {
                return _MachParamData._NcMachParam_t.HardwareMachParam.uint8_can_adapter_num;
            }
            set
            {
                _MachParamData._NcMachParam_t.HardwareMachParam.uint8_can_adapter_num = value;
            }
        }
        /// <summary>
        /// Same 0/1 flag mapping as IpPlcEnabled, for the CAN startup state.
        /// </summary>
        [Category("Все параметры"), DisplayName("Запуск CAN в режиме параметризации"), Description("Если этот параметр установлен в True, то при запуске ядра CAN-подсистема будет активирована в состоянии параметризации (в противном случае - в состоянии циклического обмена)."), PropertyOrder(40)]
        public bool CANStartupPm
        {
            get
            {
                if (_MachParamData._NcMachParam_t.HardwareMachParam.uint8_CAN_startup_pm == 0)
                    return false;
                else
                    return true;
            }
            set
            {
                if (value == true)
                {
                    _MachParamData._NcMachParam_t.HardwareMachParam.uint8_CAN_startup_pm = 1;
                }
                else
                {
                    _MachParamData._NcMachParam_t.HardwareMachParam.uint8_CAN_startup_pm = 0;
                }
            }
        }
        #endregion //CAN

        /// <summary>
        /// Same 0/1 flag mapping as IpPlcEnabled.
        /// </summary>
        [DisplayName("Игнорировать ошибки параметризации приводов"), Description("Если этот параметр установлен в True и в процессе стартовой параметризации приводов возникнут ошибки, то соответствующие приводы не будут автоматически отключены."), PropertyOrder(41)]
        public bool IgnoreStartupWarning
        {
            get
            {
                if (_MachParamData._NcMachParam_t.HardwareMachParam.uint8_ignore_startup_warning == 0)
                    return false;
                else
                    return true;
            }
            set
            {
                if (value == true)
                {
                    _MachParamData._NcMachParam_t.HardwareMachParam.uint8_ignore_startup_warning = 1;
                }
                else
                {
                    _MachParamData._NcMachParam_t.HardwareMachParam.uint8_ignore_startup_warning = 0;
                }
            }
        }

        #region Параметры внешних устройств



        /// <summary>
        /// The only child holder with a setter.
        /// </summary>
        [Category("Все параметры"), DisplayName("Машинные параметры внешних устройств"), Description("Машинные параметры внешних устройств, подключенных по универсальному протоколу."), PropertyOrder(50)]
        public OutDevMachParamHolder OutDevMachParam
        {
            get
            {
                return _OutDevMachParamHolder;
            }
            set
            {
                // Replaces the holder reference; later Reset calls act on the new holder, and the
                // old one is no longer reachable from this class.
                _OutDevMachParamHolder = value;
            }
        }


        #endregion // Параметры внешних устройств



        #endregion // Расширенные

        /// <summary>
        /// Returns a fixed caption in place of the type name whenever this object is converted to
        /// text.
        /// </summary>
        public override string ToString()
        {
            return "Параметры аппаратуры системы ЧПУ и станка";
        }
    }
    



}
