/*
 * Exposes one serial-port record of the shared machine-parameter structure as properties that a
 * property grid can edit, with display names, descriptions and an order for each. Every accessor
 * reads or writes straight into MachParamData._NcMachParam_t.COMPortMachParam[_index], so nothing
 * is cached here and each edit lands in the shared structure at once. The constructor only stores
 * the data object and the index, and any property access then indexes that array. Reset goes
 * through the same setters as the grid. The address, DeviceID and VendorID properties share one
 * hex-or-decimal parse that zeroes the field and throws a settings exception on bad input.
 */
using System;
using System.Globalization;
using System.ComponentModel;



namespace EvvaVo
{
    /// <summary>
    /// Класс для работы со свойствами COM-портов (станочные панели, датчики перегрева) PC-NC системы.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class COMPortMachParamHolder
    {
        /// <summary>
        /// Конструктор класса COMPortMachParamHolder. Создает объект класса для работы со свойствами COM-портов.
        /// </summary>
        /// <param name="MachParamData">Объект класса для загрузки/выгрузки станочных параметров CNC, чтобы читать/записывать значения.</param>
        /// <param name="index">Номер COM-порта.</param>
        public COMPortMachParamHolder(MachParamData MachParamData, int index)
        {
            // The index is not checked against the array length here. An index out of range only
            // surfaces as an IndexOutOfRangeException on the first property access.
            _index = index;
            _MachParamData = MachParamData;
        } //COMPortMachParamHolder


        /// <summary>
        /// Устанавливает значения свойств COM-порта в значения по умолчанию.
        /// </summary>
        public virtual void Reset()
        {
            // Only activity and name are reset. Type, address, speed, framing, timeouts and the
            // PCI fields keep whatever values they had.
            PortActivity = false;
            // With an empty string the PortName setter zeroes all 16 name bytes and copies
            // nothing, so the stored name becomes an empty zero-filled buffer. This holds only if
            // that buffer exists and is at least 16 bytes long.
            PortName = "";
        } //Reset


        #region Windows-Свойства
        /// <summary>
        /// Возвращает или задает тип COM-порта.
        /// </summary>
        [DisplayName("Тип")]
        [Description("Тип порта.")]
        [PropertyOrder(1)]
        public COMPortType PortType
        {
            get
            {
                // The raw stored byte is cast to the enum without a range check. A byte that
                // matches no named member comes back as an unnamed enum value rather than failing.
                return (COMPortType)_MachParamData._NcMachParam_t.COMPortMachParam[_index].port_type;
            }
            set
            {
                // The enum is narrowed to a single byte for storage.
                _MachParamData._NcMachParam_t.COMPortMachParam[_index].port_type = (byte)value;
            }
        }

        /// <summary>
        /// Возвращает или задает признак разрешения использования COM-порта.
        /// </summary>
        [DisplayName("Используется")]
        [Description("Если этот параметр установлен в False, то управление данным портом отключено.")]
        [PropertyOrder(2)]
        public bool PortActivity
        {
            get
            {
                // Any non-zero stored byte reads as true. The setter below only ever writes 1 or
                // 0.
                if (_MachParamData._NcMachParam_t.COMPortMachParam[_index].port_activity == 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }

            }
            set
            {
                if (value)
                {
                    _MachParamData._NcMachParam_t.COMPortMachParam[_index].port_activity = 1;
                }
                else
                {
                    _MachParamData._NcMachParam_t.COMPortMachParam[_index].port_activity = 0;
                }
            }
        }

        /// <summary>
        /// Возвращает или задает базовый адрес последовательного COM-порта.
        /// </summary>
        [DisplayName("Базовый адрес послед. порта")]
        [Description("Физический адрес порта для работы через регистры последовательного порта.")]
        [PropertyOrder(3)]
        public string PortAddress
        {
            get
            {
                // The value is formatted as uppercase hex without leading zeros and with a
                // lowercase prefix. For example, a stored 1016 is shown as "0x3F8".
                return "0x" + String.Format("{0:X}", Convert.ToUInt16(_MachParamData._NcMachParam_t.COMPortMachParam[_index].port_address));
            }
            set
            {
                try
                {
                    // Only a lowercase "0x" at position 0 selects hex parsing. "0x3F8" has the
                    // prefix removed and parses to 1016, while "1016" takes the decimal branch and
                    // gives the same value. "0X3F8" falls through to the decimal parse and fails.
                    if (value.IndexOf("0x") == 0)
                    {
                        _MachParamData._NcMachParam_t.COMPortMachParam[_index].port_address
                        = UInt16.Parse(value.Replace("0x", ""), NumberStyles.HexNumber);
                    }
                    else
                    {
                        // The decimal branch accepts 0..65535. Larger numbers, negative numbers
                        // and non-digits throw and are handled by the catch below.
                        _MachParamData._NcMachParam_t.COMPortMachParam[_index].port_address
                        = UInt16.Parse(value);
                    }
                }
                catch (Exception ex)
                {
                    // A null value makes IndexOf throw, and that exception is caught here as well.
                    Logger.LogException(ex);
                    // On any parse failure the previous address is cleared to 0 before the
                    // exception is raised. A rejected entry therefore does not leave the old value
                    // in place.
                    _MachParamData._NcMachParam_t.COMPortMachParam[_index].port_address = 0;
                    // The exception carries a fixed warning text for the UI, while the original
                    // exception is only logged.
                    throw new PcNcSettingsException(PcNcConstants.warning_serial_port_2);
                }
            }
        }

        /// <summary>
        /// Возвращает или задает имя COM-порта.
        /// </summary>
        [DisplayName("Имя порта")]
        [Description("Имя последовательного порта.")]
        [PropertyOrder(4)]
        public string PortName
        {
            get
            {
                // The stored name is a fixed byte buffer, which is decoded here as ASCII text.
                return TextUtilites.GetAsciiString(_MachParamData._NcMachParam_t.COMPortMachParam[_index].port_name);
            }

            set
            {
                // If the buffer is missing or shorter than 16 bytes, the setter returns silently
                // and nothing is stored. Every later step assumes a buffer of at least 16 bytes.
                if ((_MachParamData._NcMachParam_t.COMPortMachParam[_index].port_name == null) ||
                    (_MachParamData._NcMachParam_t.COMPortMachParam[_index].port_name.Length < 16)) return;

                // ASCII encoding replaces each non-ASCII character with '?', so a name with such
                // characters is stored altered, not rejected.
                byte[] NewValueBuf = System.Text.Encoding.ASCII.GetBytes(value);
                int len;

                // All 16 bytes are cleared first. Without this step, a new name shorter than the
                // old one would leave the old name's tail after it.
                for (int i = 0; i < 16; i++)
                {
                    _MachParamData._NcMachParam_t.COMPortMachParam[_index].port_name[i] = 0;
                }

                if (NewValueBuf == null) return;
                
                len = NewValueBuf.Length;
                // At most 15 bytes are copied, so byte 15 always stays zero and terminates the
                // name. For example, a 20-character name keeps only its first 15 characters.
                if (len >= 16) len = 15;
                
                // Only the first len bytes are overwritten. The rest keep the zeros written by the
                // loop above.
                System.Array.Copy(NewValueBuf, _MachParamData._NcMachParam_t.COMPortMachParam[_index].port_name, len);
            }
        }

        /// <summary>
        /// Возвращает или задает скорость COM-порта.
        /// </summary>
        [DisplayName("Скор. порта, бод")]
        [Description("Скорость порта.")]
        [PropertyOrder(5)]
        [TypeConverter(typeof(PortSpeedConverter))]
        public int PortSpeed
        {
            get
            {
                // The speed is stored as a plain int. This class does no range or standard-rate
                // check; the PortSpeedConverter attribute only affects how the grid shows and
                // converts the value.
                return _MachParamData._NcMachParam_t.COMPortMachParam[_index].port_speed;
            }
            set
            {
                _MachParamData._NcMachParam_t.COMPortMachParam[_index].port_speed = value;
            }
        }

        /// <summary>
        /// Возвращает или задает чётность COM-порта.
        /// </summary>
        [DisplayName("Чётность порта")]
        [Description("Чётность порта.")]
        [PropertyOrder(6)]
        public bool PortParity
        {
            get
            {
                // Any non-zero stored byte means parity is on. The setter writes only 1 or 0.
                return (_MachParamData._NcMachParam_t.COMPortMachParam[_index].port_parity != 0);
            }

            set
            {
                if (value)
                {
                    _MachParamData._NcMachParam_t.COMPortMachParam[_index].port_parity = 1;
                }
                else
                {
                    _MachParamData._NcMachParam_t.COMPortMachParam[_index].port_parity = 0;
                }
            }
        }

        /// <summary>
        /// Возвращает или задает количество стоповых бит COM-порта.
        /// </summary>
        [DisplayName("Стоп. бит порта")]
        [Description("Количество стоповых бит порта.")]
        [PropertyOrder(7)]
        public byte PortStopBits
        {
            get
            {
                // The stop-bit count is passed through as a raw byte with no range check.
                return _MachParamData._NcMachParam_t.COMPortMachParam[_index].port_stopbits;
            }
            set
            {
                _MachParamData._NcMachParam_t.COMPortMachParam[_index].port_stopbits = value;
            }
        }

        /// <summary>
        /// Возвращает или задает количество бит данных COM-порта.
        /// </summary>
        [DisplayName("Данн. бит порта")]
        [Description("Количество бит данных порта.")]
        [PropertyOrder(8)]
        public byte PortDataBits
        {
            get
            {
                // The data-bit count is passed through as a raw byte with no range check.
                return _MachParamData._NcMachParam_t.COMPortMachParam[_index].port_databits;
            }
            set
            {
                _MachParamData._NcMachParam_t.COMPortMachParam[_index].port_databits = value;
            }
        }

        /// <summary>
        /// Возвращает или задает таймаут COM-порта.
        /// </summary>
        [DisplayName("Таймаут порта, мкс")]
        [Description("Таймаут порта.")]
        [PropertyOrder(9)]
        public int PortIntervalTimeout
        {
            get
            {
                // The interval timeout is stored as entered. The microsecond unit in the display
                // name is not converted here.
                return _MachParamData._NcMachParam_t.COMPortMachParam[_index].port_interval_timeout;
            }
            set
            {
                _MachParamData._NcMachParam_t.COMPortMachParam[_index].port_interval_timeout = value;
            }
        }

        /// <summary>
        /// Возвращает или задает стартовый таймаут COM-порта.
        /// </summary>
        [DisplayName("Нач. таймаут порта, мкс")]
        [Description("Стартовый таймаут порта.")]
        [PropertyOrder(10)]
        public int StartPortTimeout
        {
            get
            {
                // The start timeout is stored unchanged, in microseconds like the interval
                // timeout.
                return _MachParamData._NcMachParam_t.COMPortMachParam[_index].port_start_timeout;
            }
            set
            {
                _MachParamData._NcMachParam_t.COMPortMachParam[_index].port_start_timeout = value;
            }
        }

        /// <summary>
        /// Возвращает или задает Device ID PCI-карты последовательного порта.
        /// </summary>
        [DisplayName("DeviceID")]
        [Description("Шестнадцатиразрядный регистр Device ID. Назначается изготовителем устройства.")]
        [PropertyOrder(11)]
        public string DeviceID
        {
            get
            {
                // DeviceID uses the same hex display as PortAddress, so a stored value of 0 shows
                // as "0x0".
                return "0x" + String.Format("{0:X}", Convert.ToUInt16(_MachParamData._NcMachParam_t.COMPortMachParam[_index].uint16_deviceID));
            }
            set
            {
                try
                {
                    // DeviceID uses the same rule as the address: the lowercase "0x" prefix
                    // selects hex, and anything else must be a decimal value from 0 to 65535.
                    if (value.IndexOf("0x") == 0)
                    {
                        _MachParamData._NcMachParam_t.COMPortMachParam[_index].uint16_deviceID
                      = UInt16.Parse(value.Replace("0x", ""), NumberStyles.HexNumber);
                    }
                    else
                    {
                        _MachParamData._NcMachParam_t.COMPortMachParam[_index].uint16_deviceID
                        = UInt16.Parse(value);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    // A failed parse zeroes the DeviceID before throwing. The exception uses the
                    // same warning text as the address setter.
                    _MachParamData._NcMachParam_t.COMPortMachParam[_index].uint16_deviceID = 0;
                    throw new PcNcSettingsException(PcNcConstants.warning_serial_port_2);
                }
            }
        }

        /// <summary>
        /// Возвращает или задает Vendor ID PCI-карты последовательного порта.
        /// </summary>
        [DisplayName("VendorID")]
        [Description(" Шестнадцатиразрядный регистр Vendor ID. Выдаётся организацией PCI SIG.")]
        [PropertyOrder(12)]
        public string VendorID
        {
            get
            {
                return "0x" + String.Format("{0:X}", Convert.ToUInt16(_MachParamData._NcMachParam_t.COMPortMachParam[_index].uint16_vendorID));
            }
            set
            {
                try
                {
                    // VendorID follows the same parse rules as DeviceID and PortAddress.
                    if (value.IndexOf("0x") == 0)
                    {
                        _MachParamData._NcMachParam_t.COMPortMachParam[_index].uint16_vendorID
                      = UInt16.Parse(value.Replace("0x", ""), NumberStyles.HexNumber);
                    }
                    else
                    {
                        _MachParamData._NcMachParam_t.COMPortMachParam[_index].uint16_vendorID
                        = UInt16.Parse(value);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    // A failed parse clears the VendorID to 0, then raises the shared serial-port
                    // warning.
                    _MachParamData._NcMachParam_t.COMPortMachParam[_index].uint16_vendorID = 0;
                    throw new PcNcSettingsException(PcNcConstants.warning_serial_port_2);
                }
            }
        }

        /// <summary>
        /// Возвращает или задает номер слота PCI-карет последовательного порта.
        /// </summary>
        [DisplayName("Номер слота")]
        [Description("Номер слота карты на PCI-шине.")]
        [PropertyOrder(13)]
        public int SlotNum
        {
            get
            {
                // The slot number is read and written directly as an int, with no bounds check.
                return _MachParamData._NcMachParam_t.COMPortMachParam[_index].uint32_slotNum;
            }
            set
            {
                _MachParamData._NcMachParam_t.COMPortMachParam[_index].uint32_slotNum = value;
            }
        }
        #endregion




        #region Методы преобразования
        /// <summary>
        /// Метод преобразования.
        /// </summary>
        /// <returns>Строка - название класса.</returns>
        public override string ToString()
        {
            // This fixed caption is what the grid shows for the object, whatever port index it
            // wraps, so all port entries display the same text.
            return "Параметры последовательного порта";
        } //ToString

        #endregion


        #region Защищенные свойства
        /// <summary>
        /// Номер COM-порта, доступ к свойствам которого предоставляет данный класс.
        /// </summary>
        protected int _index;
        #endregion

        #region Объекты других классов
        /// <summary>
        /// Объект класса для загрузки/выгрузки станочных параметров CNC, чтобы читать/записывать значения.
        /// </summary>
        protected MachParamData _MachParamData;
        #endregion


    } //COMPortMachParamHolder
}
