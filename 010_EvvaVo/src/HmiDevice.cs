/*
 * Decodes and stores the raw words of a SERCOS-style device channel. Two wrapper classes turn a
 * 16-bit interrupt-source word and a 32-bit attribute word into named flags and small fields by
 * masking bits. SERCOS_DATA and PARAM_DATA each own one 8-byte buffer, and their nested indexer
 * classes read that same buffer as bytes, 16-bit words, 32-bit words or floats. HMI_SERVICE_CHN is
 * a fixed-order record of header fields around a SERCOS_DATA. It copies itself to and from a flat
 * byte buffer with BitConverter, so the host byte order applies. It hands the 8 data bytes to
 * SERCOS_DATA's own read and write methods.
 */
using System.Text;
using System.Xml.Serialization;
using System;

namespace EvvaVo
{
    // ********************* SERCOS_INTERRUPT_SOURCES **********************

    public class SERCOS_INTERRUPT_SOURCES
    {
        /// <summary>
        /// The raw 16-bit word. Each bool property below tests one bit of it, and assigning Sources
        /// replaces every flag at once.
        /// </summary>
        protected ushort _sources;

        public SERCOS_INTERRUPT_SOURCES()
        {
            _sources = 0;
        }

        public SERCOS_INTERRUPT_SOURCES(ushort value)
        {
            _sources = value;
        }

        public ushort Sources
        {
            get { return _sources; }
            set { _sources = value; }
        }

        /// <summary>
        /// Bits 0 to 8 map in order to Error1 through AT, and bits 11 to 14 map to PhaseChanged
        /// through TopologyChanged. Bits 9, 10 and 15 have no property. For example, Sources =
        /// 0x0804 makes CommError and PhaseChanged true and every other flag false.
        /// </summary>
        public bool Error1
        {
            get
            {
                if ((_sources & 0x0001) == 0x0001) return true;
                else return false;
            }
        }

        public bool Error2
        {
            get
            {
                if ((_sources & 0x0002) == 0x0002) return true;
                else return false;
            }
        }

        public bool CommError
        {
            get
            {
                if ((_sources & 0x0004) == 0x0004) return true;
                else return false;
            }
        }

        public bool Phase0
        {
            get
            {
                if ((_sources & 0x0008) == 0x0008) return true;
                else return false;
            }
        }

        public bool CommandError
        {
            get
            {
                if ((_sources & 0x0010) == 0x0010) return true;
                else return false;
            }
        }

        public bool ParamRWError
        {
            get
            {
                if ((_sources & 0x0020) == 0x0020) return true;
                else return false;
            }
        }

        public bool IPrec
        {
            get
            {
                if ((_sources & 0x0040) == 0x0040) return true;
                else return false;
            }
        }

        public bool IPtrans
        {
            get
            {
                if ((_sources & 0x0080) == 0x0080) return true;
                else return false;
            }
        }

        public bool AT
        {
            get
            {
                if ((_sources & 0x0100) == 0x0100) return true;
                else return false;
            }
        }

        /// <summary>
        /// Tests bit 11 (0x0800), which skips the two undecoded bits that follow AT's 0x0100.
        /// </summary>
        public bool PhaseChanged
        {
            get
            {
                if ((_sources & 0x0800) == 0x0800) return true;
                else return false;
            }
        }

        public bool CommandCompleted
        {
            get
            {
                if ((_sources & 0x1000) == 0x1000) return true;
                else return false;
            }
        }

        public bool ParamRWCompleted
        {
            get
            {
                if ((_sources & 0x2000) == 0x2000) return true;
                else return false;
            }
        }

        public bool TopologyChanged
        {
            get
            {
                if ((_sources & 0x4000) == 0x4000) return true;
                else return false;
            }
        }
    }

    // ********************* SERCOS_ATTRIBUTE *******************************

    public class SERCOS_ATTRIBUTE
    {
        /// <summary>
        /// The raw 32-bit word. Apart from Attribute itself, only ConversionFactor can write into
        /// it; the other properties only decode it.
        /// </summary>
        protected uint _attribute;

        public SERCOS_ATTRIBUTE()
        {
            _attribute = 0;
        }

        public SERCOS_ATTRIBUTE(uint attribute)
        {
            _attribute = attribute;
        }

        public uint Attribute
        {
            get { return _attribute; }
            set { _attribute = value; }
        }

        /// <summary>
        /// Bit 15 (0x00008000) of the attribute word.
        /// </summary>
        public bool ConversionFactor
        {
            get
            {
                uint mask = 0x00008000;
                if ((_attribute & mask) == mask) return true;
                else return false;
            }

            set
            {
                uint mask = 0x00008000;
                // The bit is cleared first, so assigning false really turns off a bit that was
                // already set. An OR on its own could only ever set it.
                _attribute = _attribute & (~mask); //clear bit
                if (value == true) _attribute = _attribute | mask; //set to 1
            }
        }

        /// <summary>
        /// This is the inverse of bit 15: it is true exactly when ConversionFactor is false.
        /// </summary>
        public bool MustBeDataConvertedForDisplay
        {
            get
            {
                return !ConversionFactor;
            }
        }

        public bool IsConstLength
        {
            get
            {
                return !IsVariableLength;
            }
        }

        /// <summary>
        /// Bit 18 (0x00040000). IsConstLength is its inverse, so every attribute is exactly one of
        /// the two.
        /// </summary>
        public bool IsVariableLength
        {
            get
            {
                if ((_attribute & 0x00040000) == 0x00040000) return true;
                else return false;
            }
        }

        /// <summary>
        /// Decodes a two-bit field at bits 16 and 17 into a byte width.
        /// </summary>
        public byte ItemSize
        {
            get
            {
                bool bit0 = false; bool bit1 = false;

                if ((_attribute & 0x00010000) == 0x00010000) bit0 = true;

                if ((_attribute & 0x00020000) == 0x00020000) bit1 = true;

                // The both-bits case has to be tested first, because the bit1-only branch would
                // also match when both bits are set. For example, 0x00030000 gives 8, 0x00020000
                // gives 4, 0x00010000 gives 2, and neither bit gives 1.
                if (bit0 && bit1) return 8;
                else if (bit1) return 4;
                else if (bit0) return 2;

                return 1;
            }
        }

        public bool IsParameter
        {
            get { return !IsCommand; }
        }

        /// <summary>
        /// Bit 19 (0x00080000). IsParameter is its inverse, so an attribute is always either a
        /// command or a parameter, never both.
        /// </summary>
        public bool IsCommand
        {
            get
            {
                if ((_attribute & 0x00080000) == 0x00080000) return true;
                else return false;
            }
        }

        public DriveParamDataType DisplayFormat
        {
            // Masks bits 20 to 22 and shifts them down to 0..7 before the cast. For example,
            // 0x00500000 yields 5. The cast does not check whether the enum defines a member for
            // that value.
            get { return (DriveParamDataType)((_attribute & 0x00700000) >> 20); }
        }

        public byte DecPointPos
        {
            // Masks bits 24 to 27, giving 0..15. For example, 0x0A000000 yields 10.
            get { return (byte)((_attribute & 0x0F000000) >> 24); }
        }

        /// <summary>
        /// The three read-only flags are bits 30, 29 and 28 in turn; bit 31 is not decoded.
        /// </summary>
        public bool IsReadOnlyCP4
        {
            get
            {
                if ((_attribute & 0x40000000) == 0x40000000) return true;
                else return false;
            }
        }

        public bool IsReadOnlyCP3
        {
            get
            {
                if ((_attribute & 0x20000000) == 0x20000000) return true;
                else return false;
            }
        }

        public bool IsReadOnlyCP2
        {
            get
            {
                if ((_attribute & 0x10000000) == 0x10000000) return true;
                else return false;
            }
        }

        /// <summary>
        /// A constant-length attribute returns ItemSize (1, 2, 4 or 8). A variable-length one
        /// always returns 0xFFFC, whatever its other bits are.
        /// </summary>
        public ushort MaxDataLength
        {
            get
            {
                if (IsConstLength)
                {
                    return (ushort)ItemSize;
                }
                else
                {
                    return 0xFFFC;
                }

            }  
        }
    }

    #region --------------------------- SERCOS_DATA ---------------------------
    /// <summary>
    /// An 8-byte store with typed views. Every view reads and writes the same _data array, so a
    /// value written through one view changes what the others read.
    /// </summary>
    public class SERCOS_DATA : IKernelSerialize
    {
        /// <summary>
        /// The index is a byte offset, 0 to 7. Any other index throws IndexOutOfRangeException from
        /// the array access.
        /// </summary>
        public class SERCOS_DATA_BYTE
        {
            protected SERCOS_DATA _data;

            public SERCOS_DATA_BYTE(SERCOS_DATA data)
            {
                _data = data;
            }

            public byte this[int index]
            {
                get { return _data._data[index]; }
                set { _data._data[index] = value; }
            }
        }

        public class SERCOS_DATA_SBYTE
        {
            protected SERCOS_DATA _data;

            public SERCOS_DATA_SBYTE(SERCOS_DATA data)
            {
                _data = data;
            }

            public sbyte this[int index]
            {
                get { return (sbyte)_data._data[index]; }
                set { _data._data[index] = (byte)value; }
            }
        }

        /// <summary>
        /// The index counts 2-byte elements, so the byte offset is index*2 and the valid indices
        /// are 0 to 3. For example, uWord[1] reads bytes 2 and 3 in host byte order.
        /// </summary>
        public class SERCOS_DATA_UINT16
        {
            protected SERCOS_DATA _data;

            public SERCOS_DATA_UINT16(SERCOS_DATA data)
            {
                _data = data;
            }

            public ushort this[int index]
            {
                get { return BitConverter.ToUInt16(_data._data, index * 2); }

                set
                {
                    // Copies only the two bytes of the new value into place and leaves the other
                    // six bytes untouched. An index of 4 or more makes Array.Copy throw.
                    Array.Copy(
                        BitConverter.GetBytes(value),
                        0,
                        _data._data,
                        index * 2,

                        2);
                }
            }
        }

        public class SERCOS_DATA_SINT16
        {
            protected SERCOS_DATA _data;

            public SERCOS_DATA_SINT16(SERCOS_DATA data)
            {
                _data = data;
            }

            public short this[int index]
            {
                get { return BitConverter.ToInt16(_data._data, index * 2); }

                set
                {
                    Array.Copy(
                        BitConverter.GetBytes(value),
                        0,
                        _data._data,
                        index * 2,

                        2);
                }
            }
        }

        /// <summary>
        /// The index counts 4-byte elements, so the valid indices are 0 and 1. For example,
        /// uLong[1] covers bytes 4 to 7, the same bytes as uWord[2] and uWord[3].
        /// </summary>
        public class SERCOS_DATA_UINT32
        {
            protected SERCOS_DATA _data;

            public SERCOS_DATA_UINT32(SERCOS_DATA data)
            {
                _data = data;
            }

            public uint this[int index]
            {
                get { return BitConverter.ToUInt32(_data._data, index * 4); }

                set
                {
                    Array.Copy(
                        BitConverter.GetBytes(value),
                        0,
                        _data._data,
                        index * 4,

                        4);
                }
            }
        }

        public class SERCOS_DATA_SINT32
        {
            protected SERCOS_DATA _data;

            public SERCOS_DATA_SINT32(SERCOS_DATA data)
            {
                _data = data;
            }

            public int this[int index]
            {
                get { return BitConverter.ToInt32(_data._data, index * 4); }

                set
                {
                    Array.Copy(
                        BitConverter.GetBytes(value),
                        0,
                        _data._data,
                        index * 4,

                        4);
                }
            }
        }

        /// <summary>
        /// Uses the same 4-byte layout as the 32-bit views but reinterprets the bits as a
        /// single-precision float, so fData[0] and uLong[0] share bytes 0 to 3.
        /// </summary>
        public class SERCOS_DATA_FLOAT
        {
            protected SERCOS_DATA _data;

            public SERCOS_DATA_FLOAT(SERCOS_DATA data)
            {
                _data = data;
            }

            public float this[int index]
            {
                get { return BitConverter.ToSingle(_data._data, index * 4); }

                set
                {
                    Array.Copy(
                        BitConverter.GetBytes(value),
                        0,
                        _data._data,
                        index * 4,

                        4);
                }
            }
        }

        /// <summary>
        /// Eight bytes, enough for one 64-bit value or two 32-bit ones. It sets both the initial
        /// array length and the range Reset clears.
        /// </summary>
        protected static readonly uint dataSize = 4 * 2;

        /// <summary>
        /// Each view keeps a reference to its owning instance rather than to the array. Because of
        /// this, the views still see the new array after the u64, s64 or dValue setters replace
        /// _data.
        /// </summary>
        protected SERCOS_DATA_BYTE _uData;
        protected SERCOS_DATA_SBYTE _sData;
        protected SERCOS_DATA_UINT16 _uWord;
        protected SERCOS_DATA_SINT16 _sWord; 
        protected SERCOS_DATA_UINT32 _uLong;
        protected SERCOS_DATA_SINT32 _sLong;
        protected SERCOS_DATA_FLOAT _fData;

        protected byte[] _data = new byte[dataSize];

        public SERCOS_DATA()
        {
            _uData = new SERCOS_DATA_BYTE(this);
            _sData = new SERCOS_DATA_SBYTE(this);
            _uWord = new SERCOS_DATA_UINT16(this);
            _sWord = new SERCOS_DATA_SINT16(this);
            _uLong = new SERCOS_DATA_UINT32(this);
            _sLong = new SERCOS_DATA_SINT32(this);
            _fData = new SERCOS_DATA_FLOAT(this);

            // A new array is already all zeros. Reset is kept as a method so that
            // HMI_SERVICE_CHN.Reset can clear the data in place.
            Reset();
        }

        public void Reset()
        {
            for (int i = 0; i < dataSize; i++)
            {
                _data[i] = 0;
            }
        }

        /// <summary>
        /// Assigning a view from another SERCOS_DATA makes this property read and write that other
        /// instance's bytes, because a view is bound to the instance it was built with.
        /// </summary>
        public SERCOS_DATA_BYTE uData
        {
            get { return _uData; }
            set { _uData = value; }
        }

        public SERCOS_DATA_SBYTE sData
        {
            get { return _sData; }
            set { _sData = value; }
        }

        public SERCOS_DATA_UINT16 uWord
        {
            get { return _uWord; }
            set { _uWord = value; }
        }

        public SERCOS_DATA_SINT16 sWord
        {
            get { return _sWord; }
            set { _sWord = value; }
        }

        public SERCOS_DATA_UINT32 uLong
        {
            get { return _uLong; }
            set { _uLong = value; }
        }

        public SERCOS_DATA_SINT32 sLong
        {
            get { return _sLong; }
            set { _sLong = value; }
        }

        public SERCOS_DATA_FLOAT fData
        {
            get { return _fData; }
            set { _fData = value; }
        }

        /// <summary>
        /// Reads all 8 bytes as one value. The setter swaps in a fresh 8-byte array instead of
        /// copying into the old one, so the length stays 8.
        /// </summary>
        public UInt64 u64
        {
            get
            {
                return BitConverter.ToUInt64(_data, 0);
            }
            set
            {
                _data = BitConverter.GetBytes(value);
            }
        }

        public Int64 s64
        {
            get
            {
                return BitConverter.ToInt64(_data, 0);
            }
            set
            {
                _data = BitConverter.GetBytes(value);
            }
        }

        /// <summary>
        /// Shares the same 8 bytes as u64 and s64, reinterpreted as a double.
        /// </summary>
        public double dValue
        {
            get
            {
                return BitConverter.ToDouble(_data, 0);
            }
            set
            {
                _data = BitConverter.GetBytes(value);
            }
        }

        #region IKernelModuleSerialize Members

        /// <summary>
        /// Follows the current array length, which is 8 in every path shown.
        /// </summary>
        public virtual int GetSizeInBytes()
        {
            return _data.Length;
        }

        /// <summary>
        /// The call fails, leaving both offset and the buffer unchanged, unless all 8 bytes are
        /// present from offset onward. For example, with offset 12 and a 32-byte buffer it reads
        /// bytes 12 to 19 and leaves offset at 20.
        /// </summary>
        public virtual ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
        {
            if (data == null || data.Length < offset + this.GetSizeInBytes())
            {
                return ErrorCodes.GenericError;
            }

            Array.Copy(data, offset, _data, 0, this.GetSizeInBytes());
            offset += this.GetSizeInBytes();

            return ErrorCodes.NoError;
        }

        // read count bytes
        public virtual ErrorCodes ReadFromBuffer(byte[] data, ushort count, ref int offset)
        {
            // Only the first count bytes are overwritten, and the rest keep their earlier values.
            // A count of 0 passes this check, copies nothing and leaves offset where it was.
            if (data == null || count > GetSizeInBytes() || data.Length < offset + count)
            {
                return ErrorCodes.GenericError;
            }

            Array.Copy(data, offset, _data, 0, count);
            offset += count;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Writes all 8 bytes at offset and advances offset by 8, the mirror of the full read.
        /// </summary>
        public virtual ErrorCodes WriteToBuffer(byte[] data, ref int offset)
        {
            if (data == null || data.Length < offset + this.GetSizeInBytes())
            {
                return ErrorCodes.GenericError;
            }

            Array.Copy(_data, 0, data, offset, GetSizeInBytes());
            offset += this.GetSizeInBytes();

            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes WriteToBuffer(byte[] data, ushort count, ref int offset)
        {
            // Unlike the counted read, this rejects a count of zero. Only the first count bytes of
            // the store are copied out.
            if (data == null || count == 0 || count > GetSizeInBytes() || data.Length < offset + count)
            {
                return ErrorCodes.GenericError;
            }

            Array.Copy(_data, 0, data, offset, count);
            offset += GetSizeInBytes();

            return ErrorCodes.NoError;
        }
        #endregion
    }
    #endregion

    #region --------------------------- PARAM_DATA ---------------------------
    /// <summary>
    /// Same 8-byte layout and serialization as SERCOS_DATA, but it has no float view and no dValue.
    /// The two types are separate, so one cannot be assigned where the other is expected.
    /// </summary>
    public class PARAM_DATA : IKernelSerialize
    {
        public class PARAM_DATA_BYTE
        {
            protected PARAM_DATA _data;

            public PARAM_DATA_BYTE(PARAM_DATA data)
            {
                _data = data;
            }

            public byte this[int index]
            {
                get { return _data._data[index]; }
                set { _data._data[index] = value; }
            }
        }

        public class PARAM_DATA_SBYTE
        {
            protected PARAM_DATA _data;

            public PARAM_DATA_SBYTE(PARAM_DATA data)
            {
                _data = data;
            }

            public sbyte this[int index]
            {
                get { return (sbyte)_data._data[index]; }
                set { _data._data[index] = (byte)value; }
            }
        }

        public class PARAM_DATA_UINT16
        {
            protected PARAM_DATA _data;

            public PARAM_DATA_UINT16(PARAM_DATA data)
            {
                _data = data;
            }

            /// <summary>
            /// Like the SERCOS_DATA views, the index counts 2-byte elements (0 to 3), and the bytes
            /// are in host order.
            /// </summary>
            public ushort this[int index]
            {
                get { return BitConverter.ToUInt16(_data._data, index * 2); }

                set
                {
                    Array.Copy(
                        BitConverter.GetBytes(value),
                        0,
                        _data._data,
                        index * 2,
                        2);
                }
            }
        }

        public class PARAM_DATA_SINT16
        {
            protected PARAM_DATA _data;

            public PARAM_DATA_SINT16(PARAM_DATA data)
            {
                _data = data;
            }

            public short this[int index]
            {
                get { return BitConverter.ToInt16(_data._data, index * 2); }

                set
                {
                    Array.Copy(
                        BitConverter.GetBytes(value),
                        0,
                        _data._data,
                        index * 2,
                        2);
                }
            }
        }

        public class PARAM_DATA_UINT32
        {
            protected PARAM_DATA _data;

            public PARAM_DATA_UINT32(PARAM_DATA data)
            {
                _data = data;
            }

            /// <summary>
            /// The index counts 4-byte elements, so only 0 and 1 are in range.
            /// </summary>
            public uint this[int index]
            {
                get { return BitConverter.ToUInt32(_data._data, index * 4); }

                set
                {
                    Array.Copy(
                        BitConverter.GetBytes(value),
                        0,
                        _data._data,
                        index * 4,
                        4);
                }
            }
        }

        public class PARAM_DATA_SINT32
        {
            protected PARAM_DATA _data;

            public PARAM_DATA_SINT32(PARAM_DATA data)
            {
                _data = data;
            }

            public int this[int index]
            {
                get { return BitConverter.ToInt32(_data._data, index * 4); }

                set
                {
                    Array.Copy(
                        BitConverter.GetBytes(value),
                        0,
                        _data._data,
                        index * 4,
                        4);
                }
            }
        }

        protected static readonly uint dataSize = 4 * 2;

        protected PARAM_DATA_BYTE _uData;
        protected PARAM_DATA_SBYTE _sData;
        protected PARAM_DATA_UINT16 _uWord;
        protected PARAM_DATA_SINT16 _sWord;
        protected PARAM_DATA_UINT32 _uLong;
        protected PARAM_DATA_SINT32 _sLong;

        protected byte[] _data = new byte[dataSize];

        public PARAM_DATA()
        {
            _uData = new PARAM_DATA_BYTE(this);
            _sData = new PARAM_DATA_SBYTE(this);
            _uWord = new PARAM_DATA_UINT16(this);
            _sWord = new PARAM_DATA_SINT16(this);
            _uLong = new PARAM_DATA_UINT32(this);
            _sLong = new PARAM_DATA_SINT32(this);

            Reset();
        }

        public void Reset()
        {
            for (int i = 0; i < dataSize; i++)
            {
                _data[i] = 0;
            }
        }

        public PARAM_DATA_BYTE uData
        {
            get { return _uData; }
            set { _uData = value; }
        }

        public PARAM_DATA_SBYTE sData
        {
            get { return _sData; }
            set { _sData = value; }
        }

        public PARAM_DATA_UINT16 uWord
        {
            get { return _uWord; }
            set { _uWord = value; }
        }

        public PARAM_DATA_SINT16 sWord
        {
            get { return _sWord; }
            set { _sWord = value; }
        }

        public PARAM_DATA_UINT32 uLong
        {
            get { return _uLong; }
            set { _uLong = value; }
        }

        public PARAM_DATA_SINT32 sLong
        {
            get { return _sLong; }
            set { _sLong = value; }
        }

        /// <summary>
        /// The setter replaces the whole 8-byte array. The views keep working because they reach
        /// the array through this instance.
        /// </summary>
        public UInt64 u64
        {
            get
            {
                return BitConverter.ToUInt64(_data, 0);
            }
            set
            {
                _data = BitConverter.GetBytes(value);
            }
        }

        public Int64 s64
        {
            get
            {
                return BitConverter.ToInt64(_data, 0);
            }
            set
            {
                _data = BitConverter.GetBytes(value);
            }
        }

        #region IKernelModuleSerialize Members

        public virtual int GetSizeInBytes()
        {
            return _data.Length;
        }

        /// <summary>
        /// Needs all 8 bytes after offset. On success it advances offset by 8; on failure it
        /// changes nothing.
        /// </summary>
        public virtual ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
        {
            if (data == null || data.Length < offset + this.GetSizeInBytes())
            {
                return ErrorCodes.GenericError;
            }

            Array.Copy(data, offset, _data, 0, this.GetSizeInBytes());
            offset += this.GetSizeInBytes();

            return ErrorCodes.NoError;
        }

        // read count bytes
        public virtual ErrorCodes ReadFromBuffer(byte[] data, ushort count, ref int offset)
        {
            // A partial read fills only the leading count bytes, and a count of zero is accepted.
            if (data == null || count > this.GetSizeInBytes() || data.Length < offset + count)
            {
                return ErrorCodes.GenericError;
            }

            Array.Copy(data, offset, _data, 0, count);
            offset += count;

            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes WriteToBuffer(byte[] data, ref int offset)
        {
            if (data == null || data.Length < offset + this.GetSizeInBytes())
            {
                return ErrorCodes.GenericError;
            }

            Array.Copy(_data, 0, data, offset, this.GetSizeInBytes());
            offset += this.GetSizeInBytes();

            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes WriteToBuffer(byte[] data, ushort count, ref int offset)
        {
            // Zero, or more than 8 bytes, is rejected before anything is copied.
            if (data == null ||
                count == 0 ||
                count > this.GetSizeInBytes() ||
                data.Length < offset + count)
            {
                return ErrorCodes.GenericError;
            }

            Array.Copy(_data, 0, data, offset, count);
            offset += this.GetSizeInBytes();

            return ErrorCodes.NoError;
        }

        #endregion
    }
    #endregion

    // ********************* HMI_SERVICE_CHN ********************
    public class HMI_SERVICE_CHN : IKernelSerialize
    {
        /// <summary>
        /// The fields are declared in the same order that ReadFromBuffer and WriteToBuffer use on
        /// the wire. Each ushort takes 2 bytes and each uint takes 4.
        /// </summary>
        protected ushort _uDevAddr;
        protected ushort _uReserved;
        protected uint _uEIDN;
        protected ushort _uActLen;
        protected ushort _uMaxLen;
        /// <summary>
        /// Created by a field initializer, so the constructor's Reset can call _Data.Reset without
        /// a null check.
        /// </summary>
        protected SERCOS_DATA _Data = new SERCOS_DATA();
        protected ushort _uControlWord;
        protected ushort _uStatusWord;
        protected uint _uAttribute;
        protected ushort _uValError;
        protected ushort _uReserved2;

        public HMI_SERVICE_CHN()
        {
            Reset();
        }

        public void Reset()
        {
            _uDevAddr = 0;
            _uReserved = 0;
            _uEIDN = 0;
            _uActLen = 0;
            _uMaxLen = 0;
            // Clears the existing data object in place rather than replacing it, so a reference
            // obtained earlier through Data sees the zeros.
            _Data.Reset();
            _uControlWord = 0;
            _uStatusWord = 0;
            _uAttribute = 0;
            _uValError = 0;
            _uReserved2 = 0;
        }

        public ushort DevAddr
        {
            set { _uDevAddr = value; }
            get { return _uDevAddr; }
        }

        public ushort Reserved
        {
            set { _uReserved = value; }
            get { return _uReserved; }
        }

        public uint EIDN
        {
            set { _uEIDN = value; }
            get { return _uEIDN; }
        }

        public ushort ActLen
        {
            set { _uActLen = value; }
            get { return _uActLen; }
        }

        public ushort MaxLen
        {
            set { _uMaxLen = value; }
            get { return _uMaxLen; }
        }

        /// <summary>
        /// Replacing Data also changes the record's size and layout, because GetSizeInBytes and
        /// both serializers ask the current object.
        /// </summary>
        public SERCOS_DATA Data
        {
            set { _Data = value; }
            get { return _Data; }
        }

        public ushort ControlWord
        {
            set { _uControlWord = value; }
            get { return _uControlWord; }
        }

        public ushort StatusWord
        {
            set { _uStatusWord = value; }
            get { return _uStatusWord; }
        }

        public uint Attribute
        {
            set { _uAttribute = value; }
            get { return _uAttribute; }
        }

        public ushort ValError
        {
            set { _uValError = value; }
            get { return _uValError; }
        }

        public ushort Reserved2
        {
            set { _uReserved2 = value; }
            get { return _uReserved2; }
        }

        #region IKernelModuleSerialize Members
        /// <summary>
        /// The 24 comes from 12 bytes of fields before the data (2+2+4+2+2) plus 12 bytes after it.
        /// With the 8-byte SERCOS_DATA this gives 32.
        /// </summary>
        public virtual int GetSizeInBytes()
        {
            return (24 + _Data.GetSizeInBytes());
        }

        public ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
        {
            // Checks up front that the whole record fits. For example, at offset 0 a buffer of at
            // least 32 bytes is needed, and no field is touched when the check fails.
            if (data == null || data.Length < offset + GetSizeInBytes())
            {
                return ErrorCodes.GenericError;
            }

            try
            {
                // Each field is read with BitConverter in host byte order, and offset moves
                // forward by that field's width. On success offset ends exactly GetSizeInBytes
                // past where it started.
                _uDevAddr = BitConverter.ToUInt16(data, offset);
                offset += 2;
                _uReserved = BitConverter.ToUInt16(data, offset);
                offset += 2;
                _uEIDN = BitConverter.ToUInt32(data, offset);
                offset += 4;
                _uActLen = BitConverter.ToUInt16(data, offset);
                offset += 2;
                _uMaxLen = BitConverter.ToUInt16(data, offset);
                offset += 2;

                // The data object reads its own 8 bytes and advances offset itself. Both codes are
                // cast to uint only so they can be compared.
                if ((uint)_Data.ReadFromBuffer(data, ref offset) != (uint)ErrorCodes.NoError)
                {
                    // Returning here leaves the first five fields already overwritten and offset
                    // already advanced by 12.
                    return ErrorCodes.GenericError;
                }

                _uControlWord = BitConverter.ToUInt16(data, offset);
                offset += 2;
                _uStatusWord = BitConverter.ToUInt16(data, offset);
                offset += 2;
                _uAttribute = BitConverter.ToUInt32(data, offset);
                offset += 4;
                _uValError = BitConverter.ToUInt16(data, offset);
                offset += 2;
                _uReserved2 = BitConverter.ToUInt16(data, offset);
                offset += 2;
            }
            catch (Exception e)
            {
                // Any exception is logged and turned into GenericError. Offset may by then be
                // partly advanced, and some fields may already hold new values.
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        public ErrorCodes WriteToBuffer(byte[] data, ref int offset)
        {
            // Requires room for the whole record before writing, so a short buffer receives no
            // bytes at all.
            if (data == null || data.Length < offset + GetSizeInBytes())
            {
                return ErrorCodes.GenericError;
            }

            try
            {
                // Writes the fields in the same order and widths that ReadFromBuffer reads them,
                // so a record written at an offset reads back identically from that offset on the
                // same machine.
                Array.Copy(BitConverter.GetBytes(_uDevAddr), 0, data, offset, 2);
                offset += 2;
                Array.Copy(BitConverter.GetBytes(_uReserved), 0, data, offset, 2);
                offset += 2;
                Array.Copy(BitConverter.GetBytes(_uEIDN), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(_uActLen), 0, data, offset, 2);
                offset += 2;
                Array.Copy(BitConverter.GetBytes(_uMaxLen), 0, data, offset, 2);
                offset += 2;
                // Delegates the middle 8 bytes to the data object, which advances offset on its
                // own. Its failure stops the write after 12 bytes of header.
                if ((uint)_Data.WriteToBuffer(data, ref offset) != (uint)ErrorCodes.NoError)
                {
                    return ErrorCodes.GenericError;
                }
                Array.Copy(BitConverter.GetBytes(_uControlWord), 0, data, offset, 2);
                offset += 2;
                Array.Copy(BitConverter.GetBytes(_uStatusWord), 0, data, offset, 2);
                offset += 2;
                Array.Copy(BitConverter.GetBytes(_uAttribute), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(_uValError), 0, data, offset, 2);
                offset += 2;
                Array.Copy(BitConverter.GetBytes(_uReserved2), 0, data, offset, 2);
                offset += 2;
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
