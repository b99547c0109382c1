/*
 * Marshalled mirrors of native records for UPS data, drive info, bus devices and external
 * interface handlers, with read-only properties that render them in a property editor. Every
 * struct here uses sequential layout with Pack = 1, so field order and sizes must match the native
 * side, and fixed arrays are sized by SizeConst. The ALL_ structs wrap fixed arrays of the
 * per-item structs, expose them as numbered title collections for display, and refresh themselves
 * by copying a source instance into their existing arrays through the per-item UpdateValues
 * methods. Byte codes are mapped to enums with Enum.IsDefined checks, so unknown values fall back
 * to a default member.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace EvvaVo {

    // Информация об ИБП
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct NcUPSInformation_t {
        /// <summary>
        /// Three 16-byte text buffers, 48 bytes in all, decoded by the properties below.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] company;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] model;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] version;

        public String Company {
            get { return "" + TextUtilites.GetAsciiString(this.company); }
        }

        public String Model {
            get { return "" + TextUtilites.GetAsciiString(this.model); }
        }

        public String Version {
            get { return "" + TextUtilites.GetAsciiString(this.version); }
        }
    }

    // Состояние ИБП
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct NcUPSStateData_t {
        /// <summary>
        /// Six 4-byte floats come first, then two single bytes and a 16-bit reserve, for 28 bytes
        /// in total.
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float fInputVoltage;
        [MarshalAs(UnmanagedType.R4)]
        public float fInputFaultVoltage;
        [MarshalAs(UnmanagedType.R4)]
        public float fOutputVoltage;
        [MarshalAs(UnmanagedType.R4)]
        public float fInputFrequency;
        [MarshalAs(UnmanagedType.R4)]
        public float fBatteryVoltage;
        [MarshalAs(UnmanagedType.R4)]
        public float fTemperature;
        [MarshalAs(UnmanagedType.U1)]
        public byte nOutputCurrent;
        /// <summary>
        /// Bit flags decoded by the boolean properties below, from bit 0 up to bit 7.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte nState;
        /// <summary>
        /// Keeps the struct at 28 bytes to match the native size.
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public ushort nReserved;

        public bool BeeperOn {
            get {
                // Each flag property masks one bit of nState; for nState = 0x48 (bits 3 and 6)
                // only UPSStandby and BatteryLow are true.
                if ((this.nState & (0x01)) == 0x01) return true;
                return false;
            }
        }

        public bool ShutdownActive {
            get {
                // The mask 0x01 << 1 equals 2, the second bit.
                if ((this.nState & (0x01 << 1)) == (0x01 << 1)) return true;
                return false;
            }
        }

        public bool TestInProgress {
            get {
                if ((this.nState & (0x01 << 2)) == (0x01 << 2)) return true;
                return false;
            }
        }

        public bool UPSStandby {
            get {
                if ((this.nState & (0x01 << 3)) == (0x01 << 3)) return true;
                return false;
            }
        }

        public bool UPSFailed {
            get {
                if ((this.nState & (0x01 << 4)) == (0x01 << 4)) return true;
                return false;
            }
        }

        public bool BBBActive {
            get {
                if ((this.nState & (0x01 << 5)) == (0x01 << 5)) return true;
                return false;
            }
        }

        public bool BatteryLow {
            get {
                if ((this.nState & (0x01 << 6)) == (0x01 << 6)) return true;
                return false;
            }
        }

        public bool UtilityFail {
            get {
                // Bit 7, mask 0x80, is the highest bit a byte holds, so this is the last flag.
                if ((this.nState & (0x01 << 7)) == (0x01 <<7)) return true;
                return false;
            }
        } 
    };

    // Информация о приводах
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class NcDrivesInfoData {
        /// <summary>
        /// Marshalled inline as 32 consecutive entries.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public NC_Drive_Info_Data_t[] drives;

        /// <summary>
        /// Allocates exactly 32 entries to match SizeConst and fills each slot with a newly
        /// constructed element.
        /// </summary>
        public NcDrivesInfoData() {
            this.drives = new NC_Drive_Info_Data_t[32];
            for (int c = 0; c < 32; c++) {
                this.drives[c] = new NC_Drive_Info_Data_t();
            }
        }
    }

    // Коробочка для информации об устройстве
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public struct DEVICE_DATA_T{

        // Коробочка для типа обработчика
        [MarshalAs(UnmanagedType.U1)]
        public byte handler_type;

        // Коробочка для типа устройства
        [MarshalAs(UnmanagedType.U1)]
        public byte device_type;

        // 1 - на данном устройстве разрешена работа
        [MarshalAs(UnmanagedType.U1)]
        public byte b_enabled;

        // Коробочка для зарезервированного поля выравнивания
        [MarshalAs(UnmanagedType.U1)]
        public byte reserved;

        // Коробочка для номера устройства
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 device_number;

        // Коробочка для адреса на шине 
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 device_bus_address;

        // Коробочка для смещения входных данных
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 in_data_offset;

        // Коробочка для количества входных байт
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 in_data_len_bytes;

        // Коробочка для смещения выходных данных
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 out_data_offset;

        // Коробочка для количества выходных байт
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 out_data_len_bytes;

        // Коробочка для физического адреса обработчика
        [MarshalAs(UnmanagedType.U8)]
        public UInt64 phys_address;

        // Коробочка для порции данных, которая должна быть индивидуальной для
        // каждого устройства
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public Byte[] dev_dep_data;

        /// <summary>
        /// The fields above total 68 bytes: four single bytes, six 32-bit values, one 64-bit
        /// address and 32 device-dependent bytes; the reserved byte keeps device_number at offset
        /// 4.
        /// </summary>
        [DisplayName("Номер")]
        [Description("Номер устройства")]
        [PropertyOrder(1)]
        public uint Number {
            get { return this.device_number; }
        }

        [DisplayName("Разрешено")]
        [Description("Разрешение работы устройства")]
        [PropertyOrder(2)]
        public String Enabled {
            get {
                // Any nonzero b_enabled counts as enabled, not only 1.
                if (this.b_enabled == 0) return "Отключено";
                else return "Включено";
            }
        }

        
        [DisplayName("Тип")]
        [Description("Тип устройства")]
        [PropertyOrder(3)]
        public DeviceTypes DevType {
            get { 
                try {
                    // A cast from byte to the enum cannot fail by itself, so codes with no
                    // matching DeviceTypes member are caught by IsDefined and reported as Unknown
                    // instead of a bare number.
                    if (!Enum.IsDefined(typeof(DeviceTypes), (DeviceTypes)this.device_type))
                        return DeviceTypes.Unknown;
                    return (DeviceTypes)this.device_type;
                } catch (Exception exc) {
                    Logger.LogException(exc);
                    return DeviceTypes.Unknown;
                };
            }

        }

        [DisplayName("Обработчик")]
        [Description("Тип обработчика устройства.")]
        [PropertyOrder(4)]
        public InterruptHandlerType HandlerType {
            get {
                try {
                    // Same mapping for the handler code; undefined codes and exceptions both give
                    // Empty.
                    if (!Enum.IsDefined(typeof(InterruptHandlerType), (InterruptHandlerType)this.handler_type))
                        return InterruptHandlerType.Empty;
                    return (InterruptHandlerType)this.handler_type;
                } catch(Exception exc) {
                    Logger.LogException(exc);
                    return InterruptHandlerType.Empty;
                };
            }
        }

        [DisplayName("Адрес")]
        [Description("Адрес устройства (на шине)")]
        [PropertyOrder(5)]
        public UInt32 BusAddress {
            get { return this.device_bus_address; }
        }

        [DisplayName("Физ. адрес")]
        [Description("Физический адрес устройства")]
        [PropertyOrder(6)]
        public String PhysAddress {
            // Formats in uppercase hex without leading zeros, so 4096 gives "0x1000".
            get { return "0x" + this.phys_address.ToString("X"); }
        }

        [DisplayName("Длина входов")]
        [Description("Размер входных данных (от устройства), байт")]
        [PropertyOrder(7)]
        public UInt32 InLen {
            get { return this.in_data_len_bytes; }
        }

        [DisplayName("Смещение входов")]
        [Description("Смещение входов устройства")]
        [PropertyOrder(8)]
        public String InOffset {
            // Shows the offset in decimal and then in hex, so 256 gives "256 (0x100)".
            get { return this.in_data_offset.ToString() + " (0x" + this.in_data_offset.ToString("X") + ")"; }
        }

        [DisplayName("Длина выходов")]
        [Description("Размер выходных данных (к устройству), байт")]
        [PropertyOrder(9)]
        public UInt32 OutLen {
            get { return this.out_data_len_bytes; }
        }

        [DisplayName("Смещение выходов")]
        [Description("Смещение выходов устройства")]
        [PropertyOrder(10)]
        public String OutOffset {
            // Same decimal-plus-hex format as InOffset.
            get { return this.out_data_offset.ToString() + " (0x" + this.out_data_offset.ToString("X") + ")"; }
        }

        [DisplayName("Дополнительные данные")]
        [Description("Устройство - зависимые данные")]
        [PropertyOrder(20)]
        public String DevDepData {
            get {
                // A null or empty buffer is shown as "---".
                if ((this.dev_dep_data == null) || (this.dev_dep_data.Length == 0))
                    return "---";
                String str = "";
                Int32 index = 0;
                try {
                    // Goes through the HandlerType property, so an unknown handler code falls
                    // through to the byte dump; for EtherCAT the buffer is read as two 32-bit
                    // values in the machine's byte order, bytes 0 to 3 as state and bytes 4 to 7
                    // as type.
                    if (this.HandlerType == InterruptHandlerType.EtherCAT) {
                        UInt32 slState = BitConverter.ToUInt32(this.dev_dep_data, index);
                        index += 4;
                        UInt32 slType = BitConverter.ToUInt32(this.dev_dep_data, index);
                        index += 4;
                        // The type is appended before the state, even though the state is read
                        // first.
                        str += "SlaveType = " + slType.ToString();
                        str += "SlaveState = " + slState.ToString();

                    } else {
                        // Any other handler gets every byte in decimal, each followed by a space,
                        // so bytes 1, 0, 255 give "1 0 255 "; zero bytes are included.
                        for (int c = 0; c < this.dev_dep_data.Length; c++) {
                            str += this.dev_dep_data[c];
                            str += " ";
                        }
                    }
                } catch(Exception exc) {
                    Logger.LogException(exc);
                    return "---except---";
                }
                return str;
            }
        }


        // Выдает строку содержащую номер устройства, тип обработчика, адрес
        // устройства на шине, тип устройства и размер входных-выходных данных
        public override string ToString() {
            String str = "";
            // Number 0 is treated as an unused slot and gets a prefix, but the rest of the line is
            // still built.
            if (this.device_number == 0) {
                str += "Не задействовано, ";
            }
            // Example: number 3, bus address 5, 16 input and 8 output bytes give "3 <handler> адр:
            // 5 <type> вх-вых: 16/8", with the handler and type words supplied by EnumUtilities.
            str += this.device_number.ToString();
            str += " ";
            str += EnumUtilities.GetDevHandlerString(this.handler_type);
            str += " адр: ";
            str += this.device_bus_address.ToString();
            str += " ";
            str += EnumUtilities.GetDevTypeString(this.device_type);
            str += " вх-вых: ";
            str += this.in_data_len_bytes.ToString();
            str += "/";
            str += this.out_data_len_bytes.ToString();
            return str;
        }

        /// <summary>
        /// Copies every field from src_data into this instance; as a struct method it changes the
        /// variable it is called on, so callers must call it on the stored value, such as an array
        /// element, and not on a copy.
        /// </summary>
        public void UpdateValues(DEVICE_DATA_T src_data) {
            this.handler_type = src_data.handler_type;
            this.device_type = src_data.device_type;
            this.b_enabled = src_data.b_enabled;
            this.reserved = src_data.reserved;
            this.device_number = src_data.device_number;
            this.device_bus_address = src_data.device_bus_address;
            this.in_data_offset = src_data.in_data_offset;
            this.in_data_len_bytes = src_data.in_data_len_bytes;
            this.out_data_offset = src_data.out_data_offset;
            this.out_data_len_bytes = src_data.out_data_len_bytes;
            this.phys_address = src_data.phys_address;
            // The buffer contents are copied into the existing array instead of replacing the
            // reference, so this.dev_dep_data keeps its identity and length; if it is null or
            // empty, the device-dependent bytes are left as they were.
            if ((this.dev_dep_data != null) && (this.dev_dep_data.Length != 0))
                Array.Copy(src_data.dev_dep_data, this.dev_dep_data, this.dev_dep_data.Length);
        }
    }

    // Коробочка для информации от устройств
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public struct ALL_DEV_DATA_T {

        // Коробочка для массива устройств
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public DEVICE_DATA_T[] devices;

        /// <summary>
        /// The fixed array holds 128 entries of 68 bytes, 8704 bytes in all.
        /// </summary>
        [DisplayName("Устройства")]
        [Description("Устройства.")]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<DEVICE_DATA_T>))]
        public NumberedObjectTitleCollection<DEVICE_DATA_T> Devices {
            get {
                // A default struct has no array, so null is returned rather than an empty
                // collection.
                if (this.devices == null) return null;
                // A new collection is built on every read, and each struct is copied as it is
                // added, so the result is a snapshot and edits to it cannot reach devices.
                NumberedObjectTitleCollection<DEVICE_DATA_T> data = new NumberedObjectTitleCollection<DEVICE_DATA_T>();
                data.FormatString = "Устройство {0}";
                data.ConstDisplayValue = "Параметры, относящиеся к устройствам.";
                for (int c = 0; c < this.devices.Length; c++) {
                    data.Add(this.devices[c]);
                }
                return data;
            }
        }

        public void UpdateValues(ALL_DEV_DATA_T src_data) {
            try {
                // Walks this.devices by its own length and reads src_data at the same index;
                // calling UpdateValues on this.devices[c] changes the array element itself,
                // because an array element is a variable and not a copy.
                for (int c = 0; c < this.devices.Length; c++) {
                    this.devices[c].UpdateValues(src_data.devices[c]);
                }
            } catch (Exception exc) {
                Logger.LogException(exc);
            }
        }
    }

    // Коробочка для задания и получения данных об интерфейсе
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public struct OUT_IFACE_DATA_T {

        // Коробочка для типа обработчика
        [MarshalAs(UnmanagedType.U1)]
        public byte handler_type;

        // Коробочка для состояния обработчика
        [MarshalAs(UnmanagedType.U1)]
        public byte handler_state;

        // Коробочка для номера адаптера
        [MarshalAs(UnmanagedType.U1)]
        public byte adapter_num;

        // Коробочка для зарезервированного байта
        [MarshalAs(UnmanagedType.U1)]
        public byte reserve;

        // Коробочка для количества привязанных устройств
        [MarshalAs(UnmanagedType.U2)]
        public ushort slaves_count;

        // Коробочка для массива номеров привязанных устройств
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public ushort[] device_numbers;

        /// <summary>
        /// The struct is four single bytes, a 16-bit count and 128 16-bit device numbers, 262 bytes
        /// in all; this mapping matches DEVICE_DATA_T.HandlerType, with undefined codes and
        /// exceptions both giving Empty.
        /// </summary>
        public InterruptHandlerType GetHandlerType() {
            try {
                if (!Enum.IsDefined(typeof(InterruptHandlerType), (InterruptHandlerType)this.handler_type))
                    return InterruptHandlerType.Empty;
                return (InterruptHandlerType)this.handler_type;
            } catch (Exception exc) {
                Logger.LogException(exc);
                return InterruptHandlerType.Empty;
            }
        }

        [DisplayName("Состояние")]
        [Description("Состояние обработчика.")]
        public DevHandlerState HandlerState {
            get {
                try {
                    // Unlike the handler mapping, an undefined state code falls back to Init while
                    // an exception falls back to Error, so the two cases can be told apart.
                    if (!Enum.IsDefined(typeof(DevHandlerState), (DevHandlerState)this.handler_state))
                        return DevHandlerState.Init;
                    return (DevHandlerState)this.handler_state;
                } catch (Exception exc) {
                    Logger.LogException(exc);
                    return DevHandlerState.Error;
                }
            }
        }

        [DisplayName("Количество")]
        [Description("Количество устройств")]
        public uint Count {
            // The 16-bit count widens to uint without loss; it is returned as stored and not
            // checked against the 128 slots of device_numbers.
            get { return this.slaves_count; }
        }

        //Обновляет текущие значения
        public void UpdateValues(OUT_IFACE_DATA_T src_data) {
            // The scalar fields are copied before the try, so they are updated even if the array
            // copy below fails.
            this.handler_type = src_data.handler_type;
            this.handler_state = src_data.handler_state;
            this.adapter_num = src_data.adapter_num;
            this.reserve = src_data.reserve;
            this.slaves_count = src_data.slaves_count;
            try {
                // Copies element by element into the existing array, by this array's length; a
                // null or shorter source array throws, is logged, and leaves the remaining numbers
                // unchanged.
                for (int i = 0; i < this.device_numbers.Length; i++) {
                    this.device_numbers[i] = src_data.device_numbers[i];
                }
            } catch (Exception exc) {
                Logger.LogException(exc);
            }
        }


        public override string ToString() {
            // An interface whose handler code is Empty or unknown is reported as unused without
            // reading any other field.
            if (this.GetHandlerType() == InterruptHandlerType.Empty)
                return "Не используется";
            String str = "";
            // Example: 4 slaves on adapter 1 give "<handler> <state> устр: 4 адапт: 1", with the
            // handler and state words supplied by EnumUtilities.
            str += EnumUtilities.GetDevHandlerString(this.GetHandlerType());
            str += " ";
            str += EnumUtilities.GetDevHandlerStateString(this.HandlerState);
            str += " устр: ";
            str += this.slaves_count.ToString();
            str += " адапт: ";
            str += this.adapter_num.ToString();
            return str;
        }
    }

    
    // Коробочка для информации от внешних обработчиков
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public struct ALL_OUT_IFACE_DATA_T {

        // Коробочка для массива внешних обработчиков
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        public OUT_IFACE_DATA_T[] ifaces;

        [DisplayName("Интерфейсы")]
        [Description("Внешние интерфейсы.")]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<OUT_IFACE_DATA_T>))]
        public NumberedObjectTitleCollection<OUT_IFACE_DATA_T> Interfaces {
            get {
                // As with Devices, a default struct yields null, and each read builds a new
                // snapshot of copied elements.
                if (this.ifaces == null) return null;
                NumberedObjectTitleCollection<OUT_IFACE_DATA_T> data = new NumberedObjectTitleCollection<OUT_IFACE_DATA_T>();
                data.FormatString = "Параметры интерфейса {0}";
                data.ConstDisplayValue = "Параметры, относящиеся ко внешним интерфейсам.";
                for (int c = 0; c < this.ifaces.Length; c++) {
                    data.Add(this.ifaces[c]);
                }
                return data;
            }
        }

        //Обновляет ТЕКУЩИЕ значения
        public void UpdateValues(ALL_OUT_IFACE_DATA_T src_data) {
            try {
                // Each ifaces[c] is updated in place; 32 slots of 262 bytes make this block 8384
                // bytes.
                for (int c = 0; c < this.ifaces.Length; c++) {
                    this.ifaces[c].UpdateValues(src_data.ifaces[c]);
                }
            } catch (Exception exc) {
                Logger.LogException(exc);
            }
        }

    }
}
