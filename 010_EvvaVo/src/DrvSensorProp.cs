/*
 * Wraps one driver sensor record, identified by its index, for editing in a property grid. Each
 * visible property reads a field of the cached record. Each setter changes that field and, when a
 * server with NcFunctions is present, writes it to the driver and usually re-reads the whole
 * record through UpdateValue, so the grid shows what the driver stored. Most setters push the full
 * record through SetSensorData, while the description, enable flag, value and shift use their own
 * driver calls. The Typed properties convert between raw integers and engineering units from the
 * sensor type, data mask and LSR value, through GetTypedValueDouble, GetTypedValueFromString and
 * GetIntValueFromTyped.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Globalization;

namespace EvvaVo
{
    /// <summary>
    /// Класс для визуализации структуры датчика в driver.dll для диалога настройки свойств объекта (HHDevAsm и др.)
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class DrvSensorProp
    {
        /// <summary>
        /// Сервер
        /// </summary>
        protected AbstractServer _server = null;

        /// <summary>
        /// Данные датчика
        /// </summary>
        protected NcSensorData _data;

        /// <summary>
        /// Номер датчика
        /// </summary>
        protected uint _index;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="server">
        /// Сервер
        /// </param>
        /// <param name="data">
        /// Данные датчика
        /// </param>
        /// <param name="index">
        /// Номер датчика
        /// </param>
        public DrvSensorProp(AbstractServer server, NcSensorData data, uint index)
        {
            // Stores the references as given without calling the driver, so the record stays
            // exactly as passed in until UpdateValue or a setter reads it again.
            this._server = server;
            this._data = data;
            this._index = index;
        }

        /// <summary>
        /// Обновляет данные из драйвера
        /// </summary>
        public virtual void UpdateValue()
        {
            // Both the server and its NcFunctions must be present; otherwise nothing happens and
            // the cached record is kept.
            if (this._server != null && this._server.NcFunctions != null)
            {
                NcSensorData data = this._data;

                // The cached record is replaced only when the driver returns NoError, so a failed
                // read leaves the previous values on screen.
                if ((uint)ErrorCodes.NoError == (uint)this._server.NcFunctions.GetSensorData(this._index, out data))
                {
                    this._data = data;
                }
            }
        }


        [DisplayName("Описание датчика")]
        [Description("Описание датчика (длина ограничена!)")]
        [PropertyOrder(1)]
        public string Description
        {
            get
            {
                // A null or empty description is shown as an empty string, so the grid and
                // ToString never receive null.
                if (String.IsNullOrEmpty(this._data.Description))
                {
                    return "";
                }
                else return this._data.Description;
            }
            set
            {
                this._data.Description = value;
                // The text goes through its own driver call and the record is then re-read, so the
                // grid shows the description as the driver holds it after the call.
                if (this._server != null && this._server.NcFunctions != null)
                {
                    this._server.NcFunctions.SetSensorDescription(this._index, this._data.Description);
                    this.UpdateValue();
                }
            }
        }

        

        [DisplayName("Используется")]
        [Description("Если true, то датчик задействован.")]
        [PropertyOrder(2)]
        public bool Enabled
        {
            get
            {
                return this._data.BaseSensorData.Enable;
            }
            set
            {
                this._data.BaseSensorData.Enable = value;
                // The enable flag is written through SetSensorEnable and, unlike most setters
                // here, the record is not read back afterwards.
                if (this._server != null && this._server.NcFunctions != null)
                {
                    this._server.NcFunctions.SetSensorEnable(this._index, this._data.BaseSensorData.Enable);
                }
            }
        }

        [DisplayName("Синхронный тип чтения")]
        [Description("Если true, то при каждом запросе значения будет производиться фактический запрос устройства.")]
        [PropertyOrder(3)]
        public bool IsSync
        {
            get
            {
                return this._data.BaseSensorData.IsSync;
            }
            set
            {
                this._data.BaseSensorData.IsSync = value;
                // Pattern shared by most setters below: the whole cached record, with this one
                // field changed, is written by SetSensorData and then read back by UpdateValue.
                // Without a server only the local copy changes and nothing reaches the driver.
                if (this._server != null && this._server.NcFunctions != null)
                {
                    this._server.NcFunctions.SetSensorData(this._index, this._data);
                    this.UpdateValue();
                }
            }
        }


        [DisplayName("Обработчик")]
        [Description("Тип обработчика устройства, которое используется как датчик.")]
        [PropertyOrder(4)]
        public EvvaVo.InterruptHandlerType DeviceHandlerType
        {
            get
            {
                return this._data.BaseSensorData.DeviceHandlerType;
            }
            set
            {
                this._data.BaseSensorData.DeviceHandlerType = value;
                if (this._server != null && this._server.NcFunctions != null)
                {
                    this._server.NcFunctions.SetSensorData(this._index, this._data);
                    this.UpdateValue();
                }
            }
        }

        /// <summary>
        /// Changing the type changes how LSR_String, SensorTypeString and every Typed property
        /// interpret the same raw numbers, since they all switch on it.
        /// </summary>
        [DisplayName("Тип")]
        [Description("Тип датчика.")]
        [PropertyOrder(5)]
        public EvvaVo.SensorTypes SensorType
        {
            get
            {
                return this._data.BaseSensorData.SensorType;
            }
            set
            {
                this._data.BaseSensorData.SensorType = value;
                if (this._server != null && this._server.NcFunctions != null)
                {
                    this._server.NcFunctions.SetSensorData(this._index, this._data);
                    this.UpdateValue();
                }
            }
        }

        [DisplayName("Индекс структуры")]
        [Description("Индекс структуры, которая используется как датчик.")]
        [PropertyOrder(6)]
        public uint StructIndex
        {
            get
            {
                return this._data.BaseSensorData.StructIndex;
            }
            set
            {
                this._data.BaseSensorData.StructIndex = value;
                if (this._server != null && this._server.NcFunctions != null)
                {
                    this._server.NcFunctions.SetSensorData(this._index, this._data);
                    this.UpdateValue();
                }
            }
        }

        /// <summary>
        /// DeviceHandlerTypeState here makes GetTypedValueDouble skip unit scaling and makes
        /// GetTypedValueString show a state name instead of a number.
        /// </summary>
        [DisplayName("Тип устройства")]
        [Description("Тип устройства, которое используется как датчик.")]
        [PropertyOrder(7)]
        public EvvaVo.DeviceTypes DeviceType
        {
            get
            {
                return this._data.BaseSensorData.DeviceType;
            }
            set
            {
                this._data.BaseSensorData.DeviceType = value;
                if (this._server != null && this._server.NcFunctions != null)
                {
                    this._server.NcFunctions.SetSensorData(this._index, this._data);
                    this.UpdateValue();
                }
            }
        }

        [DisplayName("Номер устройства")]
        [Description("Номер устройства, которое используется как датчик. Если номер не равен 0, то используется устройство с соотв. номером.")]
        [PropertyOrder(8)]
        public uint DeviceNumber
        {
            get
            {
                return this._data.BaseSensorData.DeviceNumber;
            }
            set
            {
                this._data.BaseSensorData.DeviceNumber = value;
                if (this._server != null && this._server.NcFunctions != null)
                {
                    this._server.NcFunctions.SetSensorData(this._index, this._data);
                    this.UpdateValue();
                }
            }
        }


        /// <summary>
        /// Hidden from the grid; converts the current handler type to text through EnumUtilities
        /// each time it is read.
        /// </summary>
        [Browsable(false)]
        public string DeviceHandlerTypeString
        {
            get
            {
                return EnumUtilities.GetDevHandlerString(this.DeviceHandlerType);
            }
            
        }


        /// <summary>
        /// Hidden text form of CompareFlag, built from the cached value on each read.
        /// </summary>
        [Browsable(false)]
        public string CompFlagString
        {
            get
            {
                return EnumUtilities.GetCompFlagString(this.CompareFlag);
            }
        }


        /// <summary>
        /// Hidden text form of DeviceType, built from the cached value on each read.
        /// </summary>
        [Browsable(false)]
        public string DeviceTypeString
        {
            get
            {
                return EnumUtilities.GetDevTypeString(this.DeviceType);
            }

        }

        [DisplayName("Адрес устройства")]
        [Description("Логический адрес устройства, которое используется как датчик.")]
        [PropertyOrder(9)]
        public UInt16 DeviceAddress
        {
            get
            {
                // A 16-bit field, so the grid accepts only values from 0 to 65535.
                return this._data.BaseSensorData.DeviceAddress;
            }
            set
            {
                this._data.BaseSensorData.DeviceAddress = value;
                if (this._server != null && this._server.NcFunctions != null)
                {
                    this._server.NcFunctions.SetSensorData(this._index, this._data);
                    this.UpdateValue();
                }
            }
        }

        [DisplayName("HEX адрес устройства")]
        [Description("Физический адрес устройства, которое используется как датчик.")]
        [PropertyOrder(10)]
        public string PhysAddress
        {
            get
            {
                // Shown as uppercase hex without a prefix, so an address of 0x1F0 appears as 1F0.
                return this._data.BaseSensorData.BasePhysAddress.ToString("X");
            }
            set
            {
                UInt64 l_val = 0;
                // NumberStyles.HexNumber accepts only hex digits and surrounding spaces. Input
                // such as 0x1F0, an empty string or a value over 64 bits fails to parse, and the
                // setter then returns without changing anything.
                if (!UInt64.TryParse(value, NumberStyles.HexNumber , CultureInfo.InvariantCulture, out l_val))
                {
                    return;
                }
                else
                {
                    this._data.BaseSensorData.BasePhysAddress = l_val;
                    if (this._server != null && this._server.NcFunctions != null)
                    {
                        this._server.NcFunctions.SetSensorData(this._index, this._data);
                        this.UpdateValue();
                    }
                }
            }
        }

        [DisplayName("DEC смещение адреса датчика")]
        [Description("Смещение адреса датчика относительно базового адреса устройства, которое используется как датчик.")]
        [PropertyOrder(11)]
        public uint PhysAddressOffset
        {
            get
            {
                return this._data.BaseSensorData.PhysAddressOffset;
            }
            set
            {
                this._data.BaseSensorData.PhysAddressOffset = value;
                if (this._server != null && this._server.NcFunctions != null)
                {
                    this._server.NcFunctions.SetSensorData(this._index, this._data);
                    this.UpdateValue();
                }
            }
        }

        [DisplayName("Номер адаптера")]
        [Description("Номер адаптера (например, сетевой карты).")]
        [PropertyOrder(12)]
        public byte AdapterNumber
        {
            get
            {
                return this._data.AdapterNumber;
            }
            set
            {
                // AdapterNumber sits on the record itself rather than in BaseSensorData, but it is
                // still sent with the full record.
                this._data.AdapterNumber = value;
                if (this._server != null && this._server.NcFunctions != null)
                {
                    this._server.NcFunctions.SetSensorData(this._index, this._data);
                    this.UpdateValue();
                }
            }
        }


        [Browsable(false)]
        public string SensorTypeString
        {
            get
            {
                // Short tag for the current sensor type; any type not listed in the switch gives
                // ---.
                switch (this.SensorType)
                {
                    case SensorTypes.Bool:
                        return "BOOL";
                    case SensorTypes.PosRot:
                        return "PosR";
                    case SensorTypes.VelRot:
                        return "VelR";
                    case SensorTypes.PosLin:
                        return "LinR";
                    case SensorTypes.VelLin:
                        return "LinR";

                    case SensorTypes.Int:
                        return "Int";
                    case SensorTypes.UInt:
                        return "UInt";

                    case SensorTypes.PosRotEx:
                        return "PosRE";
                    case SensorTypes.VelRotEx:
                        return "VelRE";
                    case SensorTypes.PosLinEx:
                        return "PosLE";
                    case SensorTypes.VelLinEx:
                        return "VelLE";
                    default:
                        return "---";
                }
            }
        }

        [DisplayName("Длина данных в байтах")]
        [Description("При длине данных, меньшей 4 байт (максимум), автоматически применяется маска.")]
        [PropertyOrder(13)]
        public Byte DataBytesLength
        {
            get
            {
                return this._data.BaseSensorData.DataBytesLength;
            }
            set
            {
                // Lengths above 4 are clamped, so 6 is stored as 4. Values from 0 to 4 pass
                // unchanged.
                if (value > 4)
                {
                    value = 4;
                }
                this._data.BaseSensorData.DataBytesLength = value;
                if (this._server != null && this._server.NcFunctions != null)
                {
                    this._server.NcFunctions.SetSensorData(this._index, this._data);
                    this.UpdateValue();
                }
            }
        }

        [DisplayName("HEX маска значения")]
        [Description("Если длина данных меньше 4 байт, автоматически применяется эта маска.")]
        [PropertyOrder(14)]
        public string DataMask
        {
            get
            {
                // A mask of 0 means no mask at all, because GetTypedValueDouble and
                // GetTypedValueString apply it only when it is non-zero.
                return this._data.BaseSensorData.DataMask.ToString("X");
            }
            set
            {
                uint l_val = 0;
                // Same hex rules as PhysAddress, limited to 32 bits, so text longer than eight
                // significant hex digits fails and is ignored.
                if (!uint.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out l_val))
                {
                    return;
                }
                else
                {
                    this._data.BaseSensorData.DataMask = l_val;
                    if (this._server != null && this._server.NcFunctions != null)
                    {
                        this._server.NcFunctions.SetSensorData(this._index, this._data);
                        this.UpdateValue();
                    }
                }
            }
        }

        [DisplayName("Цена МЗР")]
        [Description("Цена МЗР; контекстно-зависимый параметр (pm, mas, mkrrev/sec).")]
        [PropertyOrder(15)]
        public UInt32 LSR
        {
            get
            {
                return this._data.BaseSensorData.LSR_Value;
            }
            set
            {
                // An LSR of 0 or 1 switches unit scaling off. GetTypedValueDouble then returns
                // false, and GetIntValueFromTyped passes numbers through unchanged.
                this._data.BaseSensorData.LSR_Value = value;
                if (this._server != null && this._server.NcFunctions != null)
                {
                    this._server.NcFunctions.SetSensorData(this._index, this._data);
                    this.UpdateValue();
                }
            }
        }


        [DisplayName("Единица МЗР")]
        [Description("Единица измерения МЗР.")]
        [PropertyOrder(16)]
        public string LSR_String
        {
            get
            {
                // Gives the unit in which LSR itself is expressed for each scaled sensor type.
                // Bool shows 0/1, and Int, UInt and any other type show ---.
                switch (this.SensorType)
                {
                    case SensorTypes.Bool:
                        return "0/1";
                    case SensorTypes.PosRot:
                        return "mas (угл. мс)";
                    case SensorTypes.VelRot:
                        return "mkrrev/sec (микрооборот в секунду)";
                    case SensorTypes.PosLin:
                        return "pm (пикометр)";
                    case SensorTypes.VelLin:
                        return "nm/sec (нанометр в секунду)";

                    case SensorTypes.PosRotEx:
                        return "discr/rev (дискрет на оборот)";
                    case SensorTypes.VelRotEx:
                        return "discr/(rev/sec) (дискрет на оборот в секунду)";
                    case SensorTypes.PosLinEx:
                        return "discr/mm (дискрет на миллиметр)";
                    case SensorTypes.VelLinEx:
                        return "discr/(mm/sec) (дискрет на миллиметр в секунду)";

                    default:
                        return "---";
                }
            }
        }

        [DisplayName("Значение")]
        [Description("Текущее значение.")]
        [PropertyOrder(17)]
        public Int32 SensorValue
        {
            get
            {
                return this._data.BaseSensorData.SensorValue;
            }
            set
            {
                this._data.BaseSensorData.SensorValue = value;
                if (this._server != null && this._server.NcFunctions != null)
                {
                    // The raw value goes through SetSensorValue rather than the full record, and
                    // the record is then re-read.
                    this._server.NcFunctions.SetSensorValue(this._index, this._data.BaseSensorData.SensorValue);
                    this.UpdateValue();
                }
            }
        }

        [DisplayName("Значение с учётом типа датчика и МЗР")]
        [Description("Текущее значение.")]
        [PropertyOrder(18)]
        public string SensorValueTyped
        {
            get
            {
                double dbl;
                string unit;
                // The text is built from whatever GetTypedValueDouble leaves in its outputs. With
                // an LSR of 1 or less these are 0 and an empty unit, giving "0.000 ". For PosRot
                // with LSR 1000 and raw 3600 the text is "1.000 град".
                this.GetTypedValueDouble(this._data.BaseSensorData.SensorValue, out dbl, out unit);
                return dbl.ToString("F3") + " " + unit;
            }
            set
            {
                double dbl = 0;
                int val = 0;
                // Only the leading number of the text is used, so "1.5 град" and "1.5" give the
                // same result. Any typed unit is ignored, and the sensor's own type sets the
                // scale; for example, 1.5 on PosRot with LSR 1000 becomes raw 5400.
                if (!this.GetTypedValueFromString(value, out dbl))
                {
                    return;
                }
                // Text that parses but scales outside the Int32 range is dropped here, leaving the
                // stored value unchanged.
                if (!this.GetIntValueFromTyped(dbl, out val))
                {
                    return;
                }
                // Assigning through SensorValue reuses its driver call and re-read.
                this.SensorValue = val;
            }
        }

        [DisplayName("Смещение значения")]
        [Description("Смещение текущего значения.")]
        [PropertyOrder(19)]
        public Int32 SensorShift
        {
            get
            {
                return this._data.BaseSensorData.SensorShift;
            }
            set
            {
                this._data.BaseSensorData.SensorShift = value;
                if (this._server != null && this._server.NcFunctions != null)
                {
                    // The shift has its own driver call, like the value, followed by a re-read.
                    this._server.NcFunctions.SetSensorShift(this._index, this._data.BaseSensorData.SensorShift);
                    this.UpdateValue();
                }
            }
        }

        [DisplayName("Смещение значения с учётом типа датчика и МЗР")]
        [Description("Смещение текущего значения.")]
        [PropertyOrder(21)]
        public string SensorShiftTyped
        {
            get
            {
                double dbl;
                string unit;
                this.GetTypedValueDouble(this._data.BaseSensorData.SensorShift, out dbl, out unit);
                return dbl.ToString("F3") + " " + unit;
            }
            set
            {
                double dbl = 0;
                int val = 0;
                // Same text-to-raw path as SensorValueTyped, ending in the SensorShift setter.
                if (!this.GetTypedValueFromString(value, out dbl))
                {
                    return;
                }
                if (!this.GetIntValueFromTyped(dbl, out val))
                {
                    return;
                }
                this.SensorShift = val;
            }
        }

        [DisplayName("Логическое значение")]
        [Description("Логическое значение, вырабатываемое сравнением.")]
        [PropertyOrder(22)]
        public bool SensorBoolVal
        {
            get
            {
                // Read-only in the grid; it changes only when the record is read again from the
                // driver.
                return this._data.BaseSensorData.SensorBoolValue;
            }
        }

        /// <summary>
        /// Edited through EnumTypeConverter in the grid; CompFlagString exposes the same value as
        /// hidden text.
        /// </summary>
        [DisplayName("Вид сравнения")]
        [Description("Вид сравнения текущего значения с порогами.")]
        [PropertyOrder(23)]
        [TypeConverter(typeof(EnumTypeConverter))]
        public EvvaVo.SensorValCompareFlags CompareFlag
        {
            get
            {
                return this._data.BaseSensorData.CompareFlag;
            }
            set
            {
                this._data.BaseSensorData.CompareFlag = value;
                if (this._server != null && this._server.NcFunctions != null)
                {
                    this._server.NcFunctions.SetSensorData(this._index, this._data);
                    this.UpdateValue();
                }
            }
        }

        [DisplayName("Нижний порог")]
        [Description("Минимальное значение, с которым сравнивается текущее.")]
        [PropertyOrder(24)]
        public Int32 SensorMinCompareValue
        {
            get
            {
                return this._data.BaseSensorData.SensorMinCompareValue;
            }
            set
            {
                // Thresholds are raw integers in the same units as SensorValue; the Typed variants
                // convert them with the same sensor scaling.
                this._data.BaseSensorData.SensorMinCompareValue = value;
                if (this._server != null && this._server.NcFunctions != null)
                {
                    this._server.NcFunctions.SetSensorData(this._index, this._data);
                    this.UpdateValue();
                }
            }
        }

        [DisplayName("Нижний порог с учётом типа датчика и МЗР")]
        [Description("Минимальное значение, с которым сравнивается текущее.")]
        [PropertyOrder(25)]
        public string SensorMinCompareValueTyped
        {
            get
            {
                double dbl;
                string unit;
                this.GetTypedValueDouble(this._data.BaseSensorData.SensorMinCompareValue, out dbl, out unit);
                return dbl.ToString("F3") + " " + unit;
            }
            set
            {
                double dbl = 0;
                int val = 0;
                // Same text-to-raw conversion as SensorValueTyped, ending in the
                // SensorMinCompareValue setter.
                if (!this.GetTypedValueFromString(value, out dbl))
                {
                    return;
                }
                if (!this.GetIntValueFromTyped(dbl, out val))
                {
                    return;
                }
                this.SensorMinCompareValue = val;
            }
        }

        [DisplayName("Верхний порог")]
        [Description("Максимальное значение, с которым сравнивается текущее.")]
        [PropertyOrder(26)]
        public Int32 SensorMaxCompareValue
        {
            get
            {
                return this._data.BaseSensorData.SensorMaxCompareValue;
            }
            set
            {
                this._data.BaseSensorData.SensorMaxCompareValue = value;
                if (this._server != null && this._server.NcFunctions != null)
                {
                    this._server.NcFunctions.SetSensorData(this._index, this._data);
                    this.UpdateValue();
                }
            }
        }

        [DisplayName("Верхний порог с учётом типа датчика и МЗР")]
        [Description("Максимальное значение, с которым сравнивается текущее.")]
        [PropertyOrder(27)]
        public string SensorMaxCompareValueTyped
        {
            get
            {
                double dbl;
                string unit;
                this.GetTypedValueDouble(this._data.BaseSensorData.SensorMaxCompareValue, out dbl, out unit);
                return dbl.ToString("F3") + " " + unit;
            }
            set
            {
                double dbl = 0;
                int val = 0;
                // Same text-to-raw conversion as SensorValueTyped, ending in the
                // SensorMaxCompareValue setter.
                if (!this.GetTypedValueFromString(value, out dbl))
                {
                    return;
                }
                if (!this.GetIntValueFromTyped(dbl, out val))
                {
                    return;
                }
                this.SensorMaxCompareValue = val;
            }
        }

        [DisplayName("Адрес CPLCM основного значения")]
        [Description("Место в CPLCM, куда попадёт основное значение датчика. Если 0, то копирование в CPLCM отключено.")]
        [PropertyOrder(28)]
        public UInt32 CplcmOffset
        {
            get
            {
                // The same field that CplcmOffsetHex shows in hex. The decimal setter writes to
                // the driver even when the value is unchanged.
                return this._data.BaseSensorData.CplcmValueOffset;
            }
            set
            {
                this._data.BaseSensorData.CplcmValueOffset = value;
                if (this._server != null && this._server.NcFunctions != null)
                {
                    this._server.NcFunctions.SetSensorData(this._index, this._data);
                    this.UpdateValue();
                }
            }
        }

        [DisplayName("Адрес CPLCM (HEX) основного значения")]
        [Description("Место в CPLCM (HEX), куда попадёт основное значение датчика. Если 0, то копирование в CPLCM отключено.")]
        [PropertyOrder(29)]
        public string CplcmOffsetHex
        {
            get
            {
                return this._data.BaseSensorData.CplcmValueOffset.ToString("X");
            }
            set
            {
                uint l_val = 0;
                if (!uint.TryParse(value, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out l_val))
                {
                    return;
                }
                // Unlike the decimal setter, the hex form calls the driver only when the parsed
                // value differs from the stored one, so entering the same text again causes no
                // driver call.
                if (this._data.BaseSensorData.CplcmValueOffset != l_val)
                {
                    this._data.BaseSensorData.CplcmValueOffset = l_val;
                    if (this._server != null && this._server.NcFunctions != null)
                    {
                        this._server.NcFunctions.SetSensorData(this._index, this._data);
                        this.UpdateValue();
                    }
                }
            }
        }

        [DisplayName("Адрес CPLCM логического значения")]
        [Description("Место в CPLCM, куда попадёт логическое значение датчика. Если 0, то копирование в CPLCM отключено.")]
        [PropertyOrder(30)]
        public UInt32 CplcmBoolValueOffset
        {
            get
            {
                return this._data.BaseSensorData.CplcmBoolValueOffset;
            }
            set
            {
                this._data.BaseSensorData.CplcmBoolValueOffset = value;
                if (this._server != null && this._server.NcFunctions != null)
                {
                    this._server.NcFunctions.SetSensorData(this._index, this._data);
                    this.UpdateValue();
                }
            }
        }

        [DisplayName("Адрес CPLCM (HEX) логического значения")]
        [Description("Место в CPLCM (HEX), куда попадёт логическое значение датчика. Если 0, то копирование в CPLCM отключено.")]
        [PropertyOrder(31)]
        public string CplcmBoolValueOffsetHex
        {
            get
            {
                return this._data.BaseSensorData.CplcmBoolValueOffset.ToString("X");
            }
            set
            {
                uint l_val = 0;
                if (!uint.TryParse(value, NumberStyles.HexNumber, NumberFormatInfo.InvariantInfo, out l_val))
                {
                    return;
                }
                // As with CplcmOffsetHex, the driver is written only on a real change of the
                // stored offset.
                if (this._data.BaseSensorData.CplcmBoolValueOffset != l_val)
                {
                    this._data.BaseSensorData.CplcmBoolValueOffset = l_val;
                    if (this._server != null && this._server.NcFunctions != null)
                    {
                        this._server.NcFunctions.SetSensorData(this._index, this._data);
                        this.UpdateValue();
                    }
                }
            }
        }

        [DisplayName("Номер бита логического значения")]
        [Description("Номер бита, соответствующий логическому значению датчика. Если 0, то true пишется как 0xFF, false - как 0x00.")]
        [PropertyOrder(32)]
        public Byte CplcmBoolValueBitNum
        {
            get
            {
                return this._data.BaseSensorData.CplcmBoolValueBitNum;
            }
            set
            {
                // Bit numbers of 8 or more are not clamped to 7 but reset to 0, the whole-byte
                // mode described above; for example, 9 becomes 0.
                if (value >= 8)
                {
                    value = 0;
                }
                this._data.BaseSensorData.CplcmBoolValueBitNum = value;
                if (this._server != null && this._server.NcFunctions != null)
                {
                    this._server.NcFunctions.SetSensorData(this._index, this._data);
                    this.UpdateValue();
                }
            }
        }

        /// <summary>
        /// Hidden from the grid but still writable through code, with the same write and re-read as
        /// the other fields.
        /// </summary>
        [DisplayName("CPLCM параметры")]
        [Description("Reserved")]
        [Browsable(false)]
        [PropertyOrder(33)]
        public Byte Reserved
        {
            get
            {
                return this._data.BaseSensorData.Reserved;
            }
            set
            {
                this._data.BaseSensorData.Reserved = value;
                if (this._server != null && this._server.NcFunctions != null)
                {
                    this._server.NcFunctions.SetSensorData(this._index, this._data);
                    this.UpdateValue();
                }
            }
        }

        #region функции

        /// <summary>
        /// Преобразует типизированное представление в int
        /// </summary>
        /// <param name="dbl_val"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool GetIntValueFromTyped(double dbl_val, out int value)
        {
            // Inverse of the scaling in GetTypedValueDouble: each case multiplies by the factor
            // the display path divides by. With an LSR of 1 or less, and for Bool, Int, UInt or
            // unlisted types, the number passes through unscaled.
            double dd_val = 0;
            if (this._data.BaseSensorData.LSR_Value <= 1)
                dd_val = dbl_val;
            else switch (this.SensorType)
            {
                case SensorTypes.PosRot:
                    // Degrees become milli-arcseconds at 3,600,000 per degree and are then divided
                    // by LSR, so 2 degrees with LSR 1000 gives 7200.
                    dd_val = (dbl_val * (3600.0 * 1000.0)) / (double)this._data.BaseSensorData.LSR_Value;
                    break;
                case SensorTypes.VelRot:
                    // Revolutions per second become micro-revolutions per second, matching the
                    // mkrrev/sec unit of LSR for this type.
                    dd_val = (dbl_val * 1000 * 1000) / (double)this._data.BaseSensorData.LSR_Value;
                    break;
                case SensorTypes.PosLin:
                    // Millimetres become picometres at 1e9 per mm, so 0.005 mm with LSR 1000 gives
                    // 5000.
                    dd_val = (dbl_val * 1000 * 1000 * 1000) / (double)this._data.BaseSensorData.LSR_Value;
                    break;
                case SensorTypes.VelLin:
                    // Millimetres per second become nanometres per second, matching the nm/sec
                    // unit of LSR.
                    dd_val = (dbl_val * 1000 * 1000) / (double)this._data.BaseSensorData.LSR_Value;
                    break;
                case SensorTypes.PosRotEx:
                    // For the Ex types LSR counts discrete steps per revolution or per mm, so the
                    // value is multiplied by LSR. PosRotEx first turns degrees into revolutions,
                    // so 90 degrees with LSR 4096 gives 1024.
                    dd_val = dbl_val *this._data.BaseSensorData.LSR_Value / 360;
                    break;
                case SensorTypes.VelRotEx:
                    dd_val = dbl_val * this._data.BaseSensorData.LSR_Value;
                    break;
                case SensorTypes.PosLinEx:
                    dd_val = dbl_val *this._data.BaseSensorData.LSR_Value;
                    break;
                case SensorTypes.VelLinEx:
                    dd_val = dbl_val *this._data.BaseSensorData.LSR_Value;
                    break;
                default:
                    dd_val = dbl_val;
                    break;
            }
            // A scaled value outside the Int32 range (or NaN) is not converted; the method then
            // returns false and the caller writes nothing.
            double rounded = Math.Ceiling(dd_val - 0.5);
            // rounded is dd_val taken to the nearest integer with halves going down: 2.6 gives 3,
            // 2.5 gives 2 and -2.5 gives -3. The range test runs on this rounded number, so
            // 2147483647.4 still converts.
            if (double.IsNaN(rounded) || rounded < int.MinValue || rounded > int.MaxValue)
            {
                value = 0;
                return false;
            }
            value = (int)rounded;
            return true;
        }

        /// <summary>
        /// Преобразует int в типизированное представление
        /// </summary>
        /// <param name="value"></param>
        /// <param name="dbl_val"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public bool GetTypedValueDouble(int value, out double dbl_val, out string unit)
        {
            // Outputs start as 0 and an empty unit, and this is what callers receive on every
            // false return.
            dbl_val = 0;
            unit = String.Empty;
            // The mask works on the bit pattern, so a DataMask of FF turns raw -1 (FFFFFFFF) into
            // 255 before any scaling.
            uint u_val = (uint)value;
            if (this._data.BaseSensorData.DataMask != 0)
            {
                u_val &= this._data.BaseSensorData.DataMask;
                value = (int)u_val;
            }

            // With an LSR of 0 or 1 no scaling is defined, and this is reported as false.
            if (this._data.BaseSensorData.LSR_Value <= 1)
            {
                return false;
            }

            dbl_val = value;
            double val_dd = value;


            // Handler-state sensors return the masked raw number unscaled and with no unit.
            if (this.DeviceType == DeviceTypes.DevHandlerState)
            {
                return true;
            }

            // Int, UInt and unlisted types fall through the switch and keep the raw number with no
            // unit; Bool collapses to 0 or 1.
            switch (this.SensorType)
            {
                case SensorTypes.Bool:
                    if (value == 0)
                    {
                        dbl_val = 0;
                    }
                    else
                    {
                        dbl_val = 1;
                    }
                    break;
                case SensorTypes.PosRot:
                    // LSR reads the same LSR_Value field. Raw 3600 with LSR 1000 gives
                    // 3600·1000/3,600,000 = 1 degree.
                    dbl_val = ((dbl_val * this.LSR) / (3600.0 * 1000.0));
                    unit = "град";
                    break;
                case SensorTypes.VelRot:
                    // Micro-revolutions per second become revolutions per second, so raw 2000 with
                    // LSR 500 gives 1 об/сек.
                    dbl_val = ((dbl_val * this.LSR) / (1000.0 * 1000.0));
                    unit = "об/сек";
                    break;
                case SensorTypes.PosLin:
                    if (this.LSR == 0)
                    {
                        return false;
                    }
                    // Raw 5000 with LSR 1000 gives 5000·1000/1e9 = 0.005 mm.
                    dbl_val = ((dbl_val * this.LSR) / (1000.0 * 1000.0 * 1000.0));
                    unit = "мм";
                    break;
                case SensorTypes.VelLin:
                    dbl_val = ((dbl_val * this.LSR) / (1000.0 * 1000.0));
                    unit = "мм/сек";
                    break;

                case SensorTypes.PosRotEx:
                    // The Ex types divide by LSR as steps per unit. PosRotEx also turns
                    // revolutions into degrees, so raw 1024 with LSR 4096 gives 90.
                    dbl_val = ((val_dd * 360) / this._data.BaseSensorData.LSR_Value);
                    unit = "град";
                    break;
                case SensorTypes.VelRotEx:
                    dbl_val = ((val_dd) / this._data.BaseSensorData.LSR_Value);
                    unit = "об/сек";
                    break;
                case SensorTypes.PosLinEx:
                    dbl_val = ((val_dd) / this._data.BaseSensorData.LSR_Value);
                    unit = "мм";
                    break;
                case SensorTypes.VelLinEx:
                    dbl_val = ((val_dd) / this._data.BaseSensorData.LSR_Value);
                    unit = "мм/сек";
                    break;
            }
            return true;
        }

        /// <summary>
        /// Преобразует строку с типизированным представлением в double
        /// </summary>
        /// <param name="value">строка</param>
        /// <param name="dbl_value">результат</param>
        /// <returns>true - ok, false - ошибка</returns>
        public bool GetTypedValueFromString(string value, out double dbl_value)
        {
            dbl_value = 0;
            // Leading spaces are removed first so that the first piece of the split is the number
            // and not an empty string.
            value = value.TrimStart(new char[] { ' ' });

            string[] arr = value.Split(new char[] { ' ' });
            if (arr.Length == 0)
            {
                return false;
            }
            // Only the first space-separated piece is parsed, using the current culture's number
            // format, so whether "12,5" or "12.5" is accepted depends on the locale. Empty or
            // non-numeric text returns false with 0.
            return double.TryParse(arr[0], out dbl_value);
        }

        /// <summary>
        /// Функция выдала строку для представления значения с учётом типа и МЗР
        /// </summary>
        /// <param name="value">значение</param>
        /// <returns>строку для представления значения с учётом типа и МЗР</returns>
        public string GetTypedValueString(int value)
        {

            // The same mask as in GetTypedValueDouble is applied before a format is chosen.
            uint u_val = (uint)value;


            if (this._data.BaseSensorData.DataMask != 0)
            {
                u_val &= this._data.BaseSensorData.DataMask;
                value = (int)u_val;
            }


            // Handler-state sensors are shown by name, looked up from the low byte of the masked
            // value. If the lookup throws, the error is logged and --- is shown.
            if (this.DeviceType == DeviceTypes.DevHandlerState)
            {
                try
                {
                    return EnumUtilities.GetDevHandlerStateString((byte)(value));
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    return "---";
                }
            }

            // Scaled types are shown here with four decimals, against three in the Typed
            // properties.
            string localFormat = "F4";
            double ret_val = value;
            string unit = string.Empty;
            switch (this.SensorType)
            {
                case SensorTypes.Bool:
                    if (0 == value)
                    {
                        return "FALSE";
                    }
                    else
                    {
                        return "TRUE";
                    }

                case SensorTypes.PosRot:     //PosR
                case SensorTypes.VelRot:     //VelR
                case SensorTypes.PosLin:     // LinR
                case SensorTypes.VelLin:     // LinR

                case SensorTypes.PosRotEx:
                case SensorTypes.VelRotEx:
                case SensorTypes.PosLinEx:
                case SensorTypes.VelLinEx:
                    // --- appears when the conversion reports no scaling, which happens with an
                    // LSR of 1 or less.
                    if (this.GetTypedValueDouble(value, out ret_val, out unit))
                    {
                        return String.Format("{0} {1}", ret_val.ToString(localFormat), unit);
                    }
                    else
                    {
                        return "---";
                    }

                case SensorTypes.Int:     // Int
                    // Int values are reinterpreted at the configured width. With length 1, a
                    // masked 255 prints as -1; with length 2, 65535 prints as -1; lengths 0, 3 and
                    // 4 print the full signed 32-bit value.
                    switch (this.DataBytesLength)
                    {
                        case 1:
                            return ((sbyte)value).ToString();
                        case 2:
                            return ((short)value).ToString();
                        case 4:
                        default:
                            return ((int)value).ToString();
                    }

                case SensorTypes.UInt:     // UInt
                    // UInt uses the same widths unsigned, so raw -1 with length 4 prints
                    // 4294967295.
                    switch (this.DataBytesLength)
                    {
                        case 1:
                            return ((byte)value).ToString();
                        case 2:
                            return ((ushort)value).ToString();
                        case 4:
                        default:
                            return ((uint)value).ToString();
                    }

                default:
                    // Any other type prints the masked value in decimal.
                    return value.ToString();
            }
        }
        #endregion функции

        /// <summary>
        /// The sensor's position in the driver, passed to every driver call; hidden from the grid
        /// and fixed at construction.
        /// </summary>
        [Browsable(false)]
        public uint Index
        {
            get
            {
                return this._index;
            }
        }

        
        public override string ToString()
        {
            string str = "";
            // Summary text for the object: the on/off state, then the description after a comma if
            // there is one, so an enabled sensor without a description shows only Включен.
            if (this.Enabled)
            {
                str = "Включен";
            }
            else
            {
                str = "Выключен";
            }
            if (!string.IsNullOrEmpty(this.Description))
            {
                str += ", ";
                str += this.Description;
            }
            return str;
        }
    }
}
