/*
 * Holds one channel record of scalar fields plus a nested SERCOS_DATA, and copies it to and from a
 * byte array at a caller-supplied offset. ReadFromBuffer and WriteToBuffer use the same field
 * order, with the nested data placed between MaxLen and ControlWord. Each advances the shared ref
 * offset past what it handled, so records can be chained in one buffer. Both first check the
 * buffer length against GetSizeInBytes, so the nested object's size is part of that bound.
 * BitConverter uses the host's byte order, so the bytes match only between machines with the same
 * endianness.
 */
using System;
using System.Text;

namespace EvvaVo
{
    public class NC_SERVICE_CHN : IKernelSerialize
    {
        public NC_SERVICE_CHN()
        {
            // The field initializer has already created _Data before the constructor body runs, so
            // Reset can call into it.
            Reset();
        }

        public void Reset()
        {
            _uEIDN = 0;
            _uActLen = 0;
            _uMaxLen = 0;
            // The nested object is reset in place, not replaced, so an instance assigned through
            // the Data setter is kept.
            _Data.Reset();
            _uControlWord = 0;
            _uStatusWord = 0;
            _uAttribute = 0;
            _uValError = 0;
            _uReserved = 0;
            _uReserved2 = 0;
        }

        public UInt32 EIDN
        {
            get { return _uEIDN; }
            set { _uEIDN = value; }
        }

        public UInt16 ActLen
        {
            get { return _uActLen; }
            set { _uActLen = value; }
        }

        public UInt16 MaxLen
        {
            get { return _uMaxLen; }
            set { _uMaxLen = value; }
        }

        /// <summary>
        /// Assigning a different object changes the size that GetSizeInBytes reports and both
        /// buffer checks rely on.
        /// </summary>
        public SERCOS_DATA Data
        {
            get { return _Data; }
            set { _Data = value; }
        }

        public UInt16 ControlWord
        {
            get { return _uControlWord; }
            set { _uControlWord = value; }
        }

        public UInt16 StatusWord
        {
            get { return _uStatusWord; }
            set { _uStatusWord = value; }
        }

        public UInt32 Attribute
        {
            get { return _uAttribute; }
            set { _uAttribute = value; }
        }

        public UInt16 ValError
        {
            get { return _uValError; }
            set { _uValError = value; }
        }

        public UInt32 Reserved
        {
            get { return _uReserved; }
            set { _uReserved = value; }
        }

        public UInt16 Reserved2
        {
            get { return _uReserved2; }
            set { _uReserved2 = value; }
        }

        /// <summary>
        /// Virtual, so an override changes the bound that ReadFromBuffer and WriteToBuffer check
        /// before touching the buffer.
        /// </summary>
        public virtual int GetSizeInBytes()
        {
            // 3 * 4 + 6 * 2 + this._Data.GetSizeInBytes() = 24 + this._Data.GetSizeInBytes()
            return 24 + this._Data.GetSizeInBytes();
        }

        public ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
        {
            // check if buffer has enough payload 
            if (data == null || data.Length < offset + this.GetSizeInBytes())
            {
                // Returned before anything is read, so offset and all fields keep their old
                // values.
                return ErrorCodes.GenericError;
            }

            try
            {
                // For example, with offset 10 the three leading fields take bytes 10 to 17 and the
                // nested data starts at 18.
                this._uEIDN = BitConverter.ToUInt32(data, offset);
                offset += 4;
                this._uActLen = BitConverter.ToUInt16(data, offset);
                offset += 2;
                this._uMaxLen = BitConverter.ToUInt16(data, offset);
                offset += 2;
                // The nested read moves offset by itself. If it fails, offset and the fields
                // already read stay changed.
                if (this._Data.ReadFromBuffer(data, ref offset) != ErrorCodes.NoError) return ErrorCodes.GenericError;
                this._uControlWord = BitConverter.ToUInt16(data, offset);
                offset += 2;
                this._uStatusWord = BitConverter.ToUInt16(data, offset);
                offset += 2;
                this._uAttribute = BitConverter.ToUInt32(data, offset);
                offset += 4;
                this._uValError = BitConverter.ToUInt16(data, offset);
                offset += 2;
                this._uReserved = BitConverter.ToUInt32(data, offset);
                offset += 4;
                this._uReserved2 = BitConverter.ToUInt16(data, offset);
                offset += 2;
            }
            catch (Exception ex)
            {
                // Exceptions from BitConverter or the nested read are logged and reported as
                // GenericError. Offset may already have moved past part of the record.
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;

        }

        public ErrorCodes WriteToBuffer(byte[] data, ref int offset)
        {
            // check if buffer has enough space
            if (data == null || data.Length < offset + GetSizeInBytes())
            {
                return ErrorCodes.GenericError;
            }

            try
            {
                // Written in exactly the order ReadFromBuffer reads, so a record written here can
                // be read back with the same offset.
                Array.Copy(BitConverter.GetBytes(this._uEIDN), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(this._uActLen), 0, data, offset, 2);
                offset += 2;
                Array.Copy(BitConverter.GetBytes(this._uMaxLen), 0, data, offset, 2);
                offset += 2;
                // If the nested write fails, the first eight bytes are already in the buffer and
                // offset points past them.
                if (this._Data.WriteToBuffer(data, ref offset) != ErrorCodes.NoError) return ErrorCodes.GenericError;
                Array.Copy(BitConverter.GetBytes(this._uControlWord), 0, data, offset, 2);
                offset += 2;
                Array.Copy(BitConverter.GetBytes(this._uStatusWord), 0, data, offset, 2);
                offset += 2;
                Array.Copy(BitConverter.GetBytes(this._uAttribute), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(this._uValError), 0, data, offset, 2);
                offset += 2;
                Array.Copy(BitConverter.GetBytes(this._uReserved), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(this._uReserved2), 0, data, offset, 2);
                offset += 2;
            }
            catch (Exception ex)
            {
                // A failure here can leave a partly written record in the buffer.
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        protected UInt32 _uEIDN;
        protected UInt16 _uActLen;
        protected UInt16 _uMaxLen;
        protected UInt16 _uControlWord;
        protected UInt16 _uStatusWord;
        protected UInt32 _uAttribute;
        protected UInt16 _uValError;
        protected UInt32 _uReserved;
        protected UInt16 _uReserved2;
        protected SERCOS_DATA _Data = new SERCOS_DATA();
    }
}
