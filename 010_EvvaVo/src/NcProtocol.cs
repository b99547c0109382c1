using System;
using System.Linq;
using System.Text;

namespace EvvaVo
{
    /// <summary>
    /// NC kernel request header.
    /// </summary>
    public class NcRequest_Header_t
        : IKernelSerialize
    {
        /// <summary>
        /// Request size in bytes with header.
        /// </summary>
        protected UInt32 _requestSize;
        /// <summary>
        /// Object type.
        /// </summary>
        protected Byte _requestObjectType;
        /// <summary>
        /// Request kind.
        /// </summary>
        protected Byte _requestKind;
        /// <summary>
        /// Request CRC.
        /// </summary>
        protected UInt16 _requestCheck;
        /// <summary>
        /// Constructor.
        /// </summary>
        public NcRequest_Header_t()
        {
        }
        /// <summary>
        /// Request size in bytes with header.
        /// </summary>
        public virtual UInt32 Size
        {
            get { return _requestSize; }
        }
        /// <summary>
        /// Object type.
        /// </summary>
        public virtual NcObjectType Type
        {
            get
            {
                try
                {
                    return (NcObjectType)_requestObjectType;
                }
                catch (Exception exc)
                {
                    Logger.LogException(exc);
                    return NcObjectType.Server;
                }
            }
        }
        /// <summary>
        /// Request kind.
        /// </summary>
        public virtual NcRequestKind Kind
        {
            get
            {
                try
                {
                    return (NcRequestKind)_requestKind;
                }
                catch (Exception exc)
                {
                    Logger.LogException(exc);
                    return NcRequestKind.Command;
                }
            }
        }
        /// <summary>
        /// Request CRC.
        /// </summary>
        public virtual UInt16 Checksum
        {
            get { return _requestCheck; }
        }

        #region IKernelSerialize Members

        /// <summary>
        /// Get NcRequestHeader_t size in Bytes.
        /// </summary>
        /// <returns></returns>
        public static int GetSize()
        {
            // The header is 8 bytes, packed: a 4-byte size, 1-byte object type, 1-byte kind and
            // 2-byte check value.
            int res = 0;
            res += sizeof(UInt32);
            res += sizeof(Byte);
            res += sizeof(Byte);
            res += sizeof(UInt16);
            return res;
        }
        /// <summary>
        /// Get NcRequestHeader_t size in Bytes.
        /// </summary>
        /// <returns></returns>
        public virtual int GetSizeInBytes()
        {
            return GetSize();
        }
        /// <summary>
        ///Read from buffer, start from offset.
        /// </summary>
        /// <param name="data"> Input buffer.</param>
        /// <param name="offset">Input buffer offset.</param>
        /// <returns> Return Error Code.</returns>
        public virtual ErrorCodes ReadFromBuffer(Byte[] data, ref int offset)
        {
            // The whole 8-byte header must fit from offset, or the method fails before reading
            // anything.
            if (data == null || data.Length < offset + GetSizeInBytes())
            { return ErrorCodes.GenericError; }

            try
            {
                _requestSize = BitConverter.ToUInt32(data, offset);
                offset += sizeof(UInt32);

                // The type and kind are stored as raw bytes. Converting them to the enums happens
                // only in the Type and Kind properties.
                _requestObjectType = data[offset];
                offset += sizeof(Byte);

                _requestKind = data[offset];
                offset += sizeof(Byte);

                _requestCheck = BitConverter.ToUInt16(data, offset);
                offset += sizeof(UInt16);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }
        /// <summary>
        /// Write to buffer, start from offset.
        /// </summary>
        /// <param name="data"> Output buffer.</param>
        /// <param name="offset">Output buffer offset.</param>
        /// <returns> Return Error Code.</returns>
        public virtual ErrorCodes WriteToBuffer(Byte[] data, ref int offset)
        {
            // The write mirrors the read order, so a header written here reads back field for
            // field.
            if (data == null || data.Length < offset + GetSizeInBytes())
            { return ErrorCodes.GenericError; }

            try
            {
                Array.Copy(BitConverter.GetBytes(_requestSize), 0, data, offset, sizeof(UInt32));
                offset += sizeof(UInt32);

                data[offset] = _requestObjectType;
                offset += sizeof(Byte);

                data[offset] = _requestKind;
                offset += sizeof(Byte);

                Array.Copy(BitConverter.GetBytes(_requestCheck), 0, data, offset, sizeof(UInt16));
                offset += sizeof(UInt16);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        #endregion
    }
    /// <summary>
    /// NC kernel client info.
    /// </summary>
    public class Client_Info_t
        : IKernelSerialize
    {
        /// <summary>
        /// Client index.
        /// </summary>
        protected UInt32 _client_index;
        /// <summary>
        /// Client type.
        /// </summary>
        protected NcClientTypes _client_type;
        /// <summary>
        /// Client state.
        /// </summary>
        protected NcClientStates _client_state;
        /// <summary>
        /// Channel which client joind (0-32).
        /// </summary>
        protected UInt32 _client_channel;
        /// <summary>
        /// Client description.
        /// </summary>
        protected Byte[] _description = new Byte[64];
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="client_index"> Client index.</param>
        public Client_Info_t(UInt32 client_index)
        {
            // Only the index is set here. The description stays all zero bytes until
            // ReadFromBuffer fills it.
            _client_index = client_index;
        }
        /// <summary>
        /// Client index.
        /// </summary>
        public virtual UInt32 Index
        {
            get { return _client_index; }
        }
        /// <summary>
        /// Channel which client joind (0-32).
        /// </summary>
        public virtual UInt32 ChannelNumber
        {
            get { return _client_channel; }
        }
        /// <summary>
        /// Client description.
        /// </summary>
        public String Description
        {
            // The raw 64 bytes are decoded by TextUtilites on every access.
            get { return TextUtilites.GetUnicodeString(_description); }
        }
        /// <summary>
        /// Client type.
        /// </summary>
        public virtual NcClientTypes Type
        {
            get { return _client_type; }
        }
        /// <summary>
        /// Client state.
        /// </summary>
        public virtual NcClientStates State
        {
            get { return _client_state; }
        }

        #region IKernelSerialize Members

        /// <summary>
        /// Return NcClientInfo_t size in bytes.
        /// </summary>
        /// <returns> Return NcClientInfo_t size in bytes.</returns>
        public static int GetSize()
        {
            //_client_index + _description + _client_type + _client_state + _client_channel;
            return 4 + 64 + 1 + 1 + 4;
        }
        /// <summary>
        /// Return NcClientInfo_t size in bytes.
        /// </summary>
        /// <returns> Return NcClientInfo_t size in bytes.</returns>
        public virtual int GetSizeInBytes()
        {
            return GetSize();
        }
        /// <summary>
        ///Read from buffer, start from offset.
        /// </summary>
        /// <param name="data"> Input buffer.</param>
        /// <param name="offset">Input buffer offset.</param>
        /// <returns> Return Error Code.</returns>
        public virtual ErrorCodes ReadFromBuffer(Byte[] data, ref int offset)
        {
            // The whole 74-byte record must fit from offset before anything is read.
            if (data == null || data.Length < offset + GetSizeInBytes())
            { return ErrorCodes.GenericError; }

            try
            {
                _client_index = BitConverter.ToUInt32(data, offset);
                offset += sizeof(UInt32);

                // This copies exactly 64 bytes with no terminator handling. Trimming is left to
                // TextUtilites when Description is read.
                Array.Copy(data, offset, _description, 0, 64);
                offset += 64;

                // A type byte with no defined NcClientTypes member rejects the record. By then
                // offset has already moved 68 bytes, and the index and description have already
                // been overwritten.
                if(!Enum.IsDefined(typeof(NcClientTypes), (NcClientTypes)data[offset]))
                { return ErrorCodes.GenericError; }
                _client_type = (NcClientTypes)data[offset];
                offset += sizeof(Byte);

                // An undefined state byte fails in the same way. At that point the type has
                // already been stored, and offset has advanced by 69 bytes.
                if (!Enum.IsDefined(typeof(NcClientStates), (NcClientStates)data[offset]))
                { return ErrorCodes.GenericError; }
                _client_state = (NcClientStates)data[offset];
                offset += sizeof(Byte);

                _client_channel = BitConverter.ToUInt32(data, offset);
                offset += sizeof(UInt32);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }
        /// <summary>
        /// Write to buffer, start from offset.
        /// </summary>
        /// <param name="data"> Output buffer.</param>
        /// <param name="offset">Output buffer offset.</param>
        /// <returns> Return Error Code.</returns>
        public virtual ErrorCodes WriteToBuffer(Byte[] data, ref int offset)
        {
            if (data == null || data.Length < offset + GetSizeInBytes())
            { return ErrorCodes.GenericError; }

            try
            {
                Array.Copy(BitConverter.GetBytes(_client_index), 0, data, offset, sizeof(UInt32));
                offset += sizeof(UInt32);

                Array.Copy(_description, 0, data, offset ,64);
                offset += 64;

                // The enums are narrowed to one byte each. Any member value above 255 would lose
                // its upper bits on the wire.
                data[offset] = (Byte)_client_type;
                offset += sizeof(Byte);

                data[offset] = (Byte)_client_state;
                offset += sizeof(Byte);

                Array.Copy(BitConverter.GetBytes(_client_channel), 0, data, offset, sizeof(UInt32));
                offset += sizeof(UInt32);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        #endregion
    }
}
