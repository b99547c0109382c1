/*
 * Exposes the external-device network settings from the hardware section of a shared MachParamData
 * as grid-editable properties. Reads and writes go directly to _NcMachParam_t.HardwareMachParam.
 * The IP address is converted between dotted text and a packed 32-bit value. The TCP port is
 * stored in network byte order but shown in host order. Conversion exceptions are logged and
 * turned into an empty string or zero instead of being rethrown. ToString summarizes the settings,
 * or reports that external devices are off when the adapter number is 0.
 */
using System;
using System.ComponentModel;
using System.Net;

namespace EvvaVo
{
    /// <summary>
    /// Класс хранения машинных параметров внешних устройств.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshPropertiesAttribute(RefreshProperties.All)]
    public class OutDevMachParamHolder
    {
        /// <summary>
        /// Shared parameter block read on every property access, so it must be non-null before use.
        /// </summary>
        protected MachParamData _MachParamData;

        /// <summary>
        /// Конструктор.
        /// </summary>
        public OutDevMachParamHolder(MachParamData MachParamData)
        {
            _MachParamData = MachParamData;
        }

        /// <summary>
        /// Сброс параметров на параметры по умолчанию.
        /// </summary>
        public virtual void Reset()
        {
            // Clears only the adapter number, the protocol and the startup flag; address, port,
            // cycle and timeout keep their current values. Being virtual, this method can be
            // overridden by a derived holder.
            _MachParamData._NcMachParam_t.HardwareMachParam.etherOutDev_nic_num = 0;
            _MachParamData._NcMachParam_t.HardwareMachParam.uint8_etherOutDev_protocol = 0;
            _MachParamData._NcMachParam_t.HardwareMachParam.uint8_etherOutDev_startup_pm = 0; // выходим в "Цикл" при запуске подсистемы внешних устройств
        }

        #region Свойства

        /// <summary>
        /// Номер сетевого адаптера, через который обслуживаются внешние устройства.
        /// 0, если не используются.
        /// </summary>
        [CategoryAttribute("Все параметры")]
        [DisplayName("Адаптер")]
        [Description("Номер сетевого адаптера, используемого для взаимодействия с внешними устройствами. Если 0, то внешние устройства не обслуживакются.")]
        [PropertyOrder(10)]
        public Byte OutDevNicNum
        {
            // Zero is the value ToString checks to decide that external devices are not in use.
            get { return _MachParamData._NcMachParam_t.HardwareMachParam.etherOutDev_nic_num; }
            set { _MachParamData._NcMachParam_t.HardwareMachParam.etherOutDev_nic_num = value; }
        }

        /// <summary>
        /// Сетевой адрес, через который обслуживаются внешние устройства.
        /// </summary>
        [CategoryAttribute("Все параметры")]
        [DisplayName("Сетевой адрес внешних устройств")]
        [Description("Сетевой адрес, используемый для Ethernet-взаимодействия с внешними устройствами.")]
        [PropertyOrder(30)]
        public string OutDevIpAddress
        {
            get 
            {
                try
                {
                    // The stored packed value is handed to IPAddress as is. On a little-endian
                    // host its lowest byte becomes the first octet, which matches how the setter
                    // packs the address.
                    return new IPAddress(_MachParamData._NcMachParam_t.HardwareMachParam.uint32_etherOutDev_addr).ToString();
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
                    IPAddress addr;
                    // Null, empty or unparsable text is silently ignored, leaving the stored
                    // address unchanged.
                    if (!String.IsNullOrEmpty(value) && IPAddress.TryParse(value, out addr))
                    { 
                        byte[] sip = addr.GetAddressBytes(); 
                        _MachParamData._NcMachParam_t.HardwareMachParam.uint32_etherOutDev_addr = BitConverter.ToUInt32(sip, 0);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Номер порта TCP, через который обслуживаются внешние устройства.
        /// </summary>
        [CategoryAttribute("Все параметры")]
        [DisplayName("Номер порта TCP")]
        [Description("Номер порта, используемого для TCP-взаимодействия с внешними устройствами (по умолчанию 55558).")]
        [PropertyOrder(40)]
        public UInt16 OutDevTcpPort
        {
            get
            {
                try
                {
                    // Storage holds the port in network byte order, and this converts it back. The
                    // short casts only select the 16-bit overload; in an unchecked context they
                    // keep the bit pattern, so ports above 32767 survive the round trip.
                    return (UInt16)(IPAddress.NetworkToHostOrder((short)_MachParamData._NcMachParam_t.HardwareMachParam.uint16_etherOutDev_portTCP));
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
                    // On a little-endian host, 55558 (0xD906) is stored as 0x06D9, which is 1753,
                    // and reads back as 55558.
                    _MachParamData._NcMachParam_t.HardwareMachParam.uint16_etherOutDev_portTCP = (UInt16)(IPAddress.HostToNetworkOrder((short)value));
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Настройка запуска подсистемы внешних устройств в состоянии параметризации.
        /// </summary>
        [CategoryAttribute("Все параметры")]
        [DisplayName("Запуск внешних устройств в режиме параметризации")]
        [Description("Если этот параметр установлен в True, то при запуске ядра подсистема внешних устройств будет активирована в состоянии параметризации (в противном случае - в состоянии циклического обмена).")]
        [PropertyOrder(50)]
        public bool OuterStartupPm
        {
            get 
            { 
                // Nonzero means start in parameterization; zero means cyclic exchange.
                return (_MachParamData._NcMachParam_t.HardwareMachParam.uint8_etherOutDev_startup_pm == 0) ? false : true; 
            }
            set 
            {
                if (value)
                {
                    _MachParamData._NcMachParam_t.HardwareMachParam.uint8_etherOutDev_startup_pm = 1;
                }
                else
                {
                    _MachParamData._NcMachParam_t.HardwareMachParam.uint8_etherOutDev_startup_pm = 0;
                }
            }
        }

        /// <summary>
        /// Время цикла внешних устройств - мкс
        /// </summary>
        [CategoryAttribute("Все параметры")]
        [DisplayName("Цикл внешних устройств")]
        [Description("Время цикла внешних устройств, мкс.")]
        [PropertyOrder(60)]
        public UInt16 OutDevCycleMks
        {
            // Microseconds are passed through unscaled; no relation to the timeout is enforced.
            get { return _MachParamData._NcMachParam_t.HardwareMachParam.uint16_etherOutDev_cycle_mks; }
            set { _MachParamData._NcMachParam_t.HardwareMachParam.uint16_etherOutDev_cycle_mks = value; }
        }

        /// <summary>
        /// Таймаут внешних устройств - мкс
        /// </summary>
        [CategoryAttribute("Все параметры")]
        [DisplayName("Таймаут внешних устройств")]
        [Description("Таймаут внешних устройств, мкс.")]
        [PropertyOrder(70)]
        public UInt16 OutDevTimeoutMks
        {
            // Stored as entered, in microseconds, with the UInt16 range as the only limit.
            get { return _MachParamData._NcMachParam_t.HardwareMachParam.uint16_etherOutDev_timeout_mks; }
            set { _MachParamData._NcMachParam_t.HardwareMachParam.uint16_etherOutDev_timeout_mks = value; }
        }

        #endregion

        /// <summary>
        /// Приведение к строковому типу.
        /// </summary>
        public override string ToString()
        {
            // Adapter number 0 returns early, so the address and port are never read or formatted.
            if (OutDevNicNum == 0) return "Внешние устройства не подключены";
            
            string res = OutDevIpAddress + ", TCP " + OutDevTcpPort.ToString() +
                ", цикл " + OutDevCycleMks.ToString() + " мкс" +
                ", таймаут " + OutDevTimeoutMks.ToString() + " мкс";
            return res;
        }
    }
}
