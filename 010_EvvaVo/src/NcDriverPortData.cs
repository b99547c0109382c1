/*
 * Holds one port access request, made of an address, a value and its width of 1, 2 or 4 bytes, as
 * a 20-byte record copied to and from a byte buffer. The Byte, Word and Dword setters store the
 * value and set the width together, and the matching getters cut the stored 32-bit value down to
 * their width. IsRequestValid checks the size field, the width and the address before the record
 * is sent.
 */
using System;
using System.Text;

namespace EvvaVo
{
    public class NcDriverPortData : IKernelSerialize
    {
        //size reporting before data
        protected uint uint32_size_of_struct;

        protected UInt64 uint64_baseAddress;
        protected uint uint32_data;
        protected uint uint32_sizeInBytes;

        public NcDriverPortData()
        {
            // Sets the size field to 20; the width stays 0, so a new instance is invalid until
            // Byte, Word or Dword is set.
            this.uint32_size_of_struct = (uint)GetSizeInBytes();
        }

        //request validation
        public virtual bool IsRequestValid
        {
            get
            {
                if (this.uint32_size_of_struct != this.GetSizeInBytes())
                {
                    return false;
                }
                // Width must be between 1 and 4; 0 is what a new record holds before a value
                // setter runs.
                if (this.uint32_sizeInBytes == 0 || this.uint32_sizeInBytes > 4)
                {
                    return false;
                }
                // An address of 0 means no address has been set.
                if (this.uint64_baseAddress == 0)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Reads size, address, value and width at record offsets 0, 4, 12 and 16 and moves offset
        /// forward by 20. The fields are overwritten before the size field is compared.
        /// </summary>
        public virtual ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
        {
            if (data == null || data.Length < offset + GetSizeInBytes())
            {
                return ErrorCodes.GenericError;
            }

            this.uint32_size_of_struct = BitConverter.ToUInt32(data, offset); offset += 4;
            this.uint64_baseAddress = BitConverter.ToUInt64(data, offset); offset += 8;
            this.uint32_data = BitConverter.ToUInt32(data, offset); offset += 4;
            this.uint32_sizeInBytes = BitConverter.ToUInt32(data, offset); offset += 4;

            if (this.uint32_size_of_struct != this.GetSizeInBytes())
            {
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Writes the four fields in the reader's order; a null or short buffer returns
        /// GenericError before anything is written.
        /// </summary>
        public virtual ErrorCodes WriteToBuffer(byte[] data, ref int offset)
        {
            if (data == null || data.Length < offset + GetSizeInBytes())
            {
                return ErrorCodes.GenericError;
            }

            try
            {
                Array.Copy(BitConverter.GetBytes(this.uint32_size_of_struct), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(this.uint64_baseAddress), 0, data, offset, 8); offset += 8;
                Array.Copy(BitConverter.GetBytes(this.uint32_data), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(this.uint32_sizeInBytes), 0, data, offset, 4); offset += 4;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// 4 + 8 + 4 + 4 = 20 bytes, used by both bounds checks and the size comparison.
        /// </summary>
        public virtual int GetSizeInBytes()
        {
            //NOTE: any modification with structure have to be repeat in functions: ReadFromBuffer, WriteToBuffer

            //4 uint32_size_of_struct
            //8 uint64_baseAddress
            //4 uint32_data
            //4 uint32_sizeInBytes

            return 4 + 8 + 4 + 4;
        }

        public int DataLength
        {
            get { return (int)this.uint32_sizeInBytes; }
        }

        public bool IsByte
        {
            get
            {
                if (this.uint32_sizeInBytes == 1)
                    return true;
                else
                    return false;
            }
        }

        public byte Byte
        {
            // Reading truncates: after Dword = 0x12345678 this returns 0x78, and Word returns
            // 0x5678.
            get { return (byte)this.uint32_data; }
            set { this.uint32_data = value; this.uint32_sizeInBytes = 1; }
        }

        public bool IsWord
        {
            get
            {
                if (this.uint32_sizeInBytes == 2)
                    return true;
                else
                    return false;
            }
        }

        public UInt16 Word
        {
            get { return (UInt16)this.uint32_data; }
            set { this.uint32_data = value; this.uint32_sizeInBytes = 2; }
        }

        public bool IsDword
        {
            get
            {
                if (this.uint32_sizeInBytes == 4)
                    return true;
                else
                    return false;
            }
        }

        public UInt32 Dword
        {
            get { return this.uint32_data; }
            set { this.uint32_data = value; this.uint32_sizeInBytes = 4; }
        }

        public UInt64 Address
        {
            get { return this.uint64_baseAddress; }
            // Setting the address leaves the value and width as they are.
            set { this.uint64_baseAddress = value; }
        }
    }
}
