/*
 * Holds one device descriptor as a fixed 68-byte record that is exchanged with a byte buffer
 * through the IKernelSerialize methods. ReadFromBuffer fills every field from the buffer, and
 * WriteToBuffer emits the fields back in the same order. Both methods advance the caller's ref
 * offset, so several records can be read or written back to back. Apart from PhysAddress, the
 * public properties only expose what was last read; derived classes can change the other values
 * through the protected fields.
 */
using System;
namespace EvvaVo
{
    public class DrvDeviceData : IKernelSerialize
    {
        #region Protected Methods
        protected InterruptHandlerType _handler_type;
        protected DeviceTypes _device_type;
        protected bool _enabled;
        protected byte _reserved;
        protected UInt32 _dev_number;
        protected UInt32 _dev_bus_address;
        protected UInt32 _in_data_offset;
        protected UInt32 _in_data_len_bytes;
        protected UInt32 _out_data_offset;
        protected UInt32 _out_data_len_bytes;
        protected UInt64 _phys_address;
        protected const int DrvDevDepDataSize_C = 32;
        /// <summary>
        /// Device-dependent tail of the record: its 32 bytes are copied in and out unchanged and
        /// form the last part of the 68-byte layout.
        /// </summary>
        protected byte[] dev_dep_data;

        #endregion Protected Methods
        #region CTOR
        public DrvDeviceData()
        {
            
            // Allocated up front because both buffer methods copy exactly 32 bytes into or out of
            // this array and need it present and full size.
            dev_dep_data = new byte[DrvDevDepDataSize_C];
        }
        #endregion
        #region Publics mehods
        public virtual InterruptHandlerType DeviceHandlerType => _handler_type;

        public virtual DeviceTypes DeviceType => _device_type;

        public virtual bool Enable => _enabled;

        public virtual byte Reserved => _reserved;

        public virtual UInt32 Number => _dev_number;

        public virtual UInt32 BusAddress => _dev_bus_address;

        public virtual UInt32 InOffset => _in_data_offset;

        public virtual UInt32 InBytesLength => _in_data_len_bytes;

        public virtual UInt32 OutOffset => _out_data_offset;

        public virtual UInt32 OutBytesLength => _out_data_len_bytes;

        public virtual UInt64 PhysAddress
        {
            get
            {
                return _phys_address;
            }
            set
            {
                _phys_address = value;
            }
        }
        #endregion Publics mehods

        #region IKernelSerialize Interfaces
        public virtual int GetSizeInBytes()
        {
            // The sum of the field widths: four single bytes (handler type, device type, enabled
            // flag, reserved), six 4-byte words and one 8-byte address, then the 32-byte block, so
            // 4 + 24 + 8 + 32 = 68. Keep it in step with both buffer methods.
            return 68;
        }

        public virtual ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
        {
            // Checked before any byte is touched, so a short buffer returns GenericError with
            // offset unchanged; at offset 10 the buffer needs a Length of at least 78.
            if ((data == null) || (data.Length < offset + GetSizeInBytes()))
                return ErrorCodes.GenericError;
            try
            {
                try
                {
                    // Enum.IsDefined accepts only declared members, so a byte that matches no
                    // InterruptHandlerType value is stored as Empty.
                    if (!Enum.IsDefined(typeof(InterruptHandlerType), (InterruptHandlerType) data[offset]))
                    {
                        _handler_type = InterruptHandlerType.Empty;
                    }
                    else
                        _handler_type = (InterruptHandlerType)data[offset];
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    _handler_type = InterruptHandlerType.Empty;
                }
                offset += 1;
                try
                {
                    if (!Enum.IsDefined(typeof(DeviceTypes), (DeviceTypes) data[offset]))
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
                // Any nonzero byte means enabled; WriteToBuffer writes it back as 1, so a stored 5
                // round-trips as 1.
                if (data[offset] == 0)
                    _enabled = false;
                else
                    _enabled = true;
                offset += 1;
                _reserved = data[offset];
                offset += 1;
                // BitConverter uses the host's byte order, and the producer of the buffer must use
                // the same order.
                _dev_number = System.BitConverter.ToUInt32(data, offset);
                offset += 4;
                _dev_bus_address = System.BitConverter.ToUInt32(data, offset);
                offset += 4;
                _in_data_offset = System.BitConverter.ToUInt32(data, offset);
                offset += 4;
                _in_data_len_bytes = System.BitConverter.ToUInt32(data, offset);
                offset += 4;
                _out_data_offset = System.BitConverter.ToUInt32(data, offset);
                offset += 4;
                _out_data_len_bytes = System.BitConverter.ToUInt32(data, offset);
                offset += 4;
                _phys_address = System.BitConverter.ToUInt64(data, offset);
                offset += 8;
                Array.Copy(data, offset, dev_dep_data, 0, DrvDevDepDataSize_C);
                offset += DrvDevDepDataSize_C;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            // On success offset has moved forward by exactly 68.
            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes WriteToBuffer(byte[] data, ref int offset)
        {
            if ((data == null) || (data.Length < offset + GetSizeInBytes()))
                return ErrorCodes.GenericError;
            try
            {
                // Each enum is narrowed to one byte, matching the single byte that ReadFromBuffer
                // consumes for it.
                data[offset] = (byte) _handler_type;
                offset += 1;
                data[offset] = (byte) _device_type;
                offset += 1;
                if (_enabled) data[offset] = 1;
                else data[offset] = 0;
                offset += 1;
                data[offset] = _reserved;
                offset += 1;
                Array.Copy(BitConverter.GetBytes(_dev_number), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(_dev_bus_address), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(_in_data_offset), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(_in_data_len_bytes), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(_out_data_offset), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(_out_data_len_bytes), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(_phys_address), 0, data, offset, 8);
                offset += 8;
                Array.Copy(dev_dep_data, 0, data, offset, DrvDevDepDataSize_C);
                offset += DrvDevDepDataSize_C;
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
