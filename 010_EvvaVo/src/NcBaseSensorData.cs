/*
 * Describes a sensor as a 64-byte base record. A wrapper class adds an adapter number and a
 * 512-byte UTF-16 description, giving a 577-byte record. NcSensorData hands the first 64 bytes to
 * its NcBaseSensorData and then handles its own 513 bytes, so both advance the same ref offset in
 * sequence. Reads map unknown enum bytes to Empty or Unknown and turn nonzero flag bytes into
 * true; writes emit the fields in the identical order, with flags as 0 or 1. Failures are logged
 * and returned as GenericError rather than thrown.
 */
using System;

namespace EvvaVo
{
    /// <summary>
    /// The wire layout is set only by the order of statements in ReadFromBuffer and WriteToBuffer;
    /// that order currently matches the field declarations below, and both methods must stay in
    /// step.
    /// </summary>
    public class NcBaseSensorData : IKernelSerialize
    {
        #region Protected Fields

        protected InterruptHandlerType _device_handler_type;
        protected bool _enable;
        protected DeviceTypes _device_type;
        protected SensorTypes _sensor_type;
        // состояние и тип (морда\привод\и.т.д.)
        protected ushort _dev_address;
        protected bool _sync;
        protected byte _len_bytes;
        // формат абсолютного адреса или смещения датчика
        protected UInt64 _phys_address_base;
        protected UInt32 _phys_address_offset;
        // число и битовая маска из декодированного значения
        protected int _value;
        protected int _value_shift;
        protected UInt32 _mask;
        // параметры преобразования из декодированного числа в действительное значение датчика
        protected UInt32 _lsr;
        // номер чипа расширения
        protected UInt32 _dev_number;
        // индекс? в конфиг. структуре
        protected UInt32 _struct_index;
        // минимум\максимум для срабатывания защит?
        protected int _min_value;
        protected int _max_value;
        // критерий проверок для срабатывания защит
        protected SensorValCompareFlags _compare_flags;
        // декодированное булево значение
        protected bool _bool_value;
        // смещения в области данных для ПЛК
        protected UInt32 _cplcm_value_offset;
        protected UInt32 _cplcm_bool_value_offset;
        protected byte _cplcm_bool_value_bit_num;
        // выравнивание
        protected byte _uint8_reserve;

        #endregion Protected Fields

        #region CTOR
        public NcBaseSensorData()
        {

        }
        #endregion

        #region IKernelSerialize Interface
        public virtual int GetSizeInBytes()
        {
            // 10 single-byte fields (handler, enable, device type, sensor type, sync, length,
            // compare flags, bool value, bit number, reserve) + 2-byte address + 8-byte base
            // address + 11 four-byte words = 10 + 2 + 8 + 44 = 64.
            return 64;
        }

        public virtual ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
        {
            // Length is checked up front; at offset 100 the buffer needs at least 164 bytes,
            // otherwise GenericError is returned with offset untouched.
            if ((data == null) || (data.Length < offset + GetSizeInBytes()))
                return ErrorCodes.GenericError;
            try
            {
                try
                {
                    // A byte that is not a declared InterruptHandlerType value becomes Empty; any
                    // exception here is logged, the field is set to Empty and reading continues
                    // with the next byte.
                    if (!Enum.IsDefined(typeof(InterruptHandlerType), (InterruptHandlerType) data[offset]))
                    {
                        _device_handler_type = InterruptHandlerType.Empty;
                    }
                    else
                        _device_handler_type = (InterruptHandlerType)data[offset];
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    _device_handler_type = InterruptHandlerType.Empty;
                }
                offset += 1;
                // Any nonzero byte reads as true.
                if (data[offset] == 0)
                    _enable = false;
                else
                    _enable = true;
                offset += 1;
                try
                {
                    // Same declared-value rule, with Unknown as the fallback for device types.
                    if (!Enum.IsDefined(typeof(DeviceTypes), (DeviceTypes)data[offset]))
                    {
                        _device_type = DeviceTypes.Unknown;
                    }
                    else _device_type = (DeviceTypes)data[offset];
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    _device_type = DeviceTypes.Unknown;
                }
                offset += 1;
                try
                {
                    if (!Enum.IsDefined(typeof(SensorTypes), (SensorTypes) data[offset]))
                    {
                        _sensor_type = SensorTypes.Empty;
                    }
                    else
                        _sensor_type = (SensorTypes)data[offset];
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    _sensor_type = SensorTypes.Empty;
                }
                offset += 1;
                // Read in host byte order, like every BitConverter call in this file.
                _dev_address = System.BitConverter.ToUInt16(data, offset);
                offset += 2;
                if (data[offset] == 0)
                    _sync = false;
                else
                    _sync = true;
                offset += 1;
                _len_bytes = data[offset];
                offset += 1;
                _phys_address_base = System.BitConverter.ToUInt64(data, offset);
                offset += 8;
                _phys_address_offset = System.BitConverter.ToUInt32(data, offset);
                offset += 4;
                // _value and _value_shift are read as signed integers, unlike the neighbouring
                // mask and lsr words.
                _value = System.BitConverter.ToInt32(data, offset);
                offset += 4;
                _value_shift = System.BitConverter.ToInt32(data, offset);
                offset += 4;
                _mask = System.BitConverter.ToUInt32(data, offset);
                offset += 4;
                _lsr = System.BitConverter.ToUInt32(data, offset);
                offset += 4;
                _dev_number = System.BitConverter.ToUInt32(data, offset);
                offset += 4;
                _struct_index = System.BitConverter.ToUInt32(data, offset);
                offset += 4;
                _min_value = System.BitConverter.ToInt32(data, offset);
                offset += 4;
                _max_value = System.BitConverter.ToInt32(data, offset);
                offset += 4;
                try
                {
                    // Same declared-value rule: a byte that matches no declared
                    // SensorValCompareFlags member is stored as Empty.
                    if (!Enum.IsDefined(typeof(SensorValCompareFlags), (SensorValCompareFlags) data[offset]))
                    {
                        _compare_flags = SensorValCompareFlags.Empty;
                    }
                    else
                        _compare_flags = (SensorValCompareFlags)data[offset];
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    _compare_flags = SensorValCompareFlags.Empty;
                }
                offset += 1;
                if (data[offset] == 0)
                    _bool_value = false;
                else
                    _bool_value = true;
                offset += 1;
                _cplcm_value_offset = System.BitConverter.ToUInt32(data, offset);
                offset += 4;
                _cplcm_bool_value_offset = System.BitConverter.ToUInt32(data, offset);
                offset += 4;
                // Stored as read, without the 0..7 limit that the CplcmBoolValueBitNum setter
                // applies.
                _cplcm_bool_value_bit_num = data[offset];
                offset += 1;
                _uint8_reserve = data[offset];
                offset += 1;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            // On success offset has advanced by exactly 64.
            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes WriteToBuffer(byte[] data, ref int offset)
        {
            if ((data == null) || (data.Length < offset + GetSizeInBytes()))
                return ErrorCodes.GenericError;
            try
            {
                // Each enum is narrowed to a single byte, matching the one byte read back for it.
                data[offset] = (byte) _device_handler_type;
                offset += 1;
                // Written as 1 or 0, so a flag that was read from any nonzero byte is written back
                // as 1.
                if (_enable == true)
                    data[offset] = 1;
                else
                    data[offset] = 0;
                offset += 1;
                data[offset] = (byte) _device_type;
                offset += 1;
                data[offset] = (byte) _sensor_type;
                offset += 1;
                // GetBytes of a ushort yields exactly two bytes, in host order.
                Array.Copy(BitConverter.GetBytes(_dev_address), 0, data, offset, 2);
                offset += 2;
                if (_sync == true)
                    data[offset] = 1;
                else
                    data[offset] = 0;
                offset += 1;
                data[offset] = _len_bytes;
                offset += 1;
                Array.Copy(BitConverter.GetBytes(_phys_address_base), 0, data, offset, 8);
                offset += 8;
                Array.Copy(BitConverter.GetBytes(_phys_address_offset), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(_value), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(_value_shift), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(_mask), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(_lsr), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(_dev_number), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(_struct_index), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(_min_value), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(_max_value), 0, data, offset, 4);
                offset += 4;
                data[offset] = (byte) _compare_flags;
                offset += 1;
                if (_bool_value == true)
                    data[offset] = 1;
                else
                    data[offset] = 0;
                offset += 1;
                Array.Copy(BitConverter.GetBytes(_cplcm_value_offset), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(_cplcm_bool_value_offset), 0, data, offset, 4);
                offset += 4;
                data[offset] = _cplcm_bool_value_bit_num;
                offset += 1;
                data[offset] = _uint8_reserve;
                offset += 1;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }
        #endregion

        #region public accessors
        public virtual InterruptHandlerType DeviceHandlerType
        {
            get
            {
                return _device_handler_type; 
            }
            set
            {
                _device_handler_type = value; 
            }
        }
        public virtual bool Enable
        {
            get
            {
                return _enable;
            }
            set
            {
                _enable = value;
            }
        }

        public virtual DeviceTypes DeviceType
        {
            get
            {
                return _device_type;
            }
            set
            {
                _device_type = value;
            }
        }

        public virtual SensorTypes SensorType
        {
            get
            {
                return _sensor_type;
            }
            set
            {
                _sensor_type = value;
            }
        }

        public virtual ushort DeviceAddress
        {
            get
            {
                return _dev_address;
            }
            set
            {
                _dev_address = value;
            }
        }

        public virtual bool IsSync
        {
            get
            {
                return _sync;
            }
            set
            {
                _sync = value;
            }
        }

        public virtual byte DataBytesLength
        {
            get
            {
                return _len_bytes;
            }
            set
            {
                _len_bytes = value;
            }
        }

        public virtual UInt64 BasePhysAddress
        {
            get
            {
                return _phys_address_base;
            }
            set
            {
                _phys_address_base = value;
            }
        }

        public virtual UInt32 PhysAddressOffset
        {
            get
            {
                return _phys_address_offset;
            }
            set
            {
                _phys_address_offset = value;
            }
        }

        public virtual int SensorValue
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        public virtual int SensorShift
        {
            get
            {
                return _value_shift;
            }
            set
            {
                _value_shift = value;
            }
        }

        public virtual UInt32 DataMask
        {
            get
            {
                return _mask;
            }
            set
            {
                _mask = value;
            }
        }


        public virtual UInt32 LSR_Value
        {
            get
            {
                return _lsr;
            }
            set
            {
                _lsr = value;
            }
        }

        public virtual UInt32 DeviceNumber
        {
            get
            {
                return _dev_number;
            }
            set
            {
                _dev_number = value;
            }
        }


        public virtual UInt32 StructIndex
        {
            get
            {
                return _struct_index;
            }
            set
            {
                _struct_index = value;
            }
        }

        public virtual SensorValCompareFlags CompareFlag
        {
            get
            {
                return _compare_flags;
            }
            set
            {
                _compare_flags = value;
            }
        }

        public virtual int SensorMinCompareValue
        {
            get
            {
                return _min_value;
            }
            set
            {
                _min_value = value;
            }
        }

        public virtual int SensorMaxCompareValue
        {
            get
            {
                return _max_value;
            }
            set
            {
                _max_value = value;
            }
        }

        public virtual bool SensorBoolValue
        {
            get
            {
                return _bool_value;
            }
            set
            {
                _bool_value = value;
            }
        }

        public virtual UInt32 CplcmValueOffset
        {
            get
            {
                return _cplcm_value_offset;
            }
            set
            {
                _cplcm_value_offset = value;
            }
        }

        public virtual UInt32 CplcmBoolValueOffset
        {
            get
            {
                return _cplcm_bool_value_offset;
            }
            set
            {
                _cplcm_bool_value_offset = value;
            }
        }

        public virtual byte CplcmBoolValueBitNum
        {
            get
            {
                return _cplcm_bool_value_bit_num;
            }
            set
            {
                // Values of 8 and above are ignored without error and the previous bit number is
                // kept: 7 is accepted, while 8 leaves the field unchanged.
                if (value >= 8)
                    return;
                _cplcm_bool_value_bit_num = value;
            }
        }
        public virtual byte Reserved
        {
            get
            {
                return _uint8_reserve;
            }
            set
            {
                _uint8_reserve = value;
            }
        }
        #endregion public accessors
    }

    /// <summary>
    /// Wraps a base sensor record with an adapter number and a fixed 512-byte description. The base
    /// record comes first in the buffer, then the adapter byte, then the description.
    /// </summary>
    public class NcSensorData : IKernelSerialize
    {
        public NcSensorData()
        {

        }


        #region Protected Properties
        protected byte _adapter_number; 
        /// <summary>
        /// Created with the instance; GetSizeInBytes and both buffer methods treat a null here as a
        /// failure.
        /// </summary>
        protected NcBaseSensorData _BaseSensorData = new NcBaseSensorData(); 
        /// <summary>
        /// Description stored as UTF-16 bytes, always 512 long because the layout reserves exactly
        /// that many.
        /// </summary>
        protected byte[] _description = new byte[512]; 
        #endregion Protected Properties

        #region IKernelSerialize Interface
        public virtual int GetSizeInBytes()
        {
            if ((_BaseSensorData == null) || (_description == null))
                return 0;
            // 64 from the base record + 1 adapter byte + 512 description bytes = 577. The method
            // returns 0 when either part is null, which lets any buffer pass the length check, but
            // the buffer methods then reject the null parts themselves.
            return (_BaseSensorData.GetSizeInBytes() + 1 + 512);
        }

        public string Description
        {
            get
            {
                return TextUtilites.GetUnicodeString(_description);
            }
            set
            {
                // Encoding.Unicode gives 2 bytes per UTF-16 code unit; a null value makes GetBytes
                // throw ArgumentNullException before the buffer is touched.
                byte[] desc_buf = System.Text.Encoding.Unicode.GetBytes(value);
                int count = desc_buf.Length;
                // Text of 256 or more code units (512 or more bytes) is cut to 510 bytes, 255 code
                // units, which leaves the final two bytes zero; a 300-character string keeps its
                // first 255 characters.
                if (count >= 512)
                    count = 512 - 2;
                // Cleared first so that a shorter new text leaves no tail of the old one; "Temp"
                // fills 8 bytes and the other 504 stay zero.
                Array.Clear(_description, 0, 512);
                Array.Copy(desc_buf, _description, count);
            }
        }
        
        public virtual NcBaseSensorData BaseSensorData => _BaseSensorData;

        public virtual byte AdapterNumber
        {
            get
            {
                return _adapter_number ;
            }
            set
            {
                _adapter_number = value;
            }
        }

        public virtual ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
        {
            // GetSizeInBytes already includes the base record, so offset + 577 must fit before any
            // byte is read.
            if ((data == null) || (data.Length < offset + GetSizeInBytes()) || (_BaseSensorData == null) || (_description == null))
                return ErrorCodes.GenericError;
            try
            {
                // The base record consumes the first 64 bytes and moves offset past them; if it
                // fails, the read stops with GenericError and offset may already have moved.
                if (_BaseSensorData.ReadFromBuffer(data, ref offset) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;
                _adapter_number = data[offset];
                offset += 1;
                // Copied raw; the bytes are turned into text only when the Description getter is
                // used.
                Array.Copy(data, offset, _description, 0, 512);
                offset += 512;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes WriteToBuffer(byte[] data, ref int offset)
        {
            if ((data == null) || (data.Length < offset + GetSizeInBytes()) || (_BaseSensorData == null) || (_description == null))
                return ErrorCodes.GenericError;
            try
            {
                // Writes the base 64 bytes first, the same order ReadFromBuffer expects.
                if (_BaseSensorData.WriteToBuffer(data, ref offset) != ErrorCodes.NoError)
                    return ErrorCodes.GenericError;
                data[offset] = _adapter_number;
                offset += 1;
                Array.Copy(_description, 0, data, offset, 512);
                offset += 512;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }
        #endregion
    }
}
