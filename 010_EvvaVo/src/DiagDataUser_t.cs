/*
 * Holds a user-defined diagnostic value, stored as raw bytes together with a type tag and a byte
 * length. The wire form is a 4-byte header (channel, type, 2-byte length) followed by that many
 * bytes. NcRead, Read and Write all use it, and CopyTo gives the destination its own array.
 */
using System;
using System.Linq;
using System.IO;

namespace EvvaVo
{
    public struct DiagDataUser_t
    {
        public byte chanNum;                            // valid indixes are from 0 to MaximumChannelNumber
        public DiagUserDataType type;
        public ushort size_in_bytes;
        public byte[] data;

        public void CopyTo(ref DiagDataUser_t dest)
        {
            dest.chanNum = chanNum;
            dest.type = type;
            dest.size_in_bytes = size_in_bytes;
            // When size_in_bytes is 0, dest.data is not assigned and keeps whatever array it
            // already held.
            if (size_in_bytes > 0)
            {
                dest.data = new byte[size_in_bytes];
                // The copy is sized by size_in_bytes, not by data.Length.
                Array.Copy(data, dest.data, size_in_bytes);
            }
        }

        #region NcRead
        public bool NcRead(byte[] data, ref Int32 offset)
        {
            try
            {
                chanNum = data[offset];
                offset += sizeof(byte);
                type = (DiagUserDataType)data[offset];
                offset += sizeof(byte);
                size_in_bytes = BitConverter.ToUInt16(data, offset);
                offset += sizeof(UInt16);

                // A zero length ends the record after the 4-byte header. this.data is then left as
                // it was.
                if (size_in_bytes == 0) return true;
                this.data = new byte[size_in_bytes];

                // Every listed type is copied the same way, as raw bytes. An unlisted type returns
                // false after the header has been consumed and the array allocated.
                switch (type)
                {
                    case DiagUserDataType.String:
                    case DiagUserDataType.Bool:
                    case DiagUserDataType.UInt8:
                    case DiagUserDataType.Int8:
                    case DiagUserDataType.Int16:
                    case DiagUserDataType.UInt16:
                    case DiagUserDataType.Int32:
                    case DiagUserDataType.UInt32:
                    case DiagUserDataType.Int64:
                    case DiagUserDataType.UInt64:
                    case DiagUserDataType.Float:
                    case DiagUserDataType.Double:
                    case DiagUserDataType.UInt8_Arr:
                    case DiagUserDataType.Int8_Arr:
                    case DiagUserDataType.Int16_Arr:
                    case DiagUserDataType.UInt16_Arr:
                    case DiagUserDataType.Int32_Arr:
                    case DiagUserDataType.UInt32_Arr:
                    case DiagUserDataType.Int64_Arr:
                    case DiagUserDataType.UInt64_Arr:
                    case DiagUserDataType.Float_Arr:
                    case DiagUserDataType.Double_Arr:
                        // The parameter named data is the input buffer, and this.data is the
                        // field. For example, type Int32 with length 4 copies 4 bytes, and offset
                        // ends 8 past where it started.
                        Array.Copy(data, offset, this.data, 0, size_in_bytes); 
                        offset += size_in_bytes;
                        break;

                    default:
                        return false;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }


            return true;
        }
        #endregion
        #region Read
        public bool Read(byte[] data, ref Int32 offset)
        {
            return NcRead(data, ref offset);
        }
        #endregion

        #region Write
        public bool Write(BinaryWriter w)
        {
            try
            {
                w.Write(chanNum);
                w.Write((byte)type);
                w.Write(size_in_bytes);
                // The payload is written only when the length is non-zero, which mirrors NcRead's
                // early return.
                if (size_in_bytes > 0)
                {
                    w.Write(data, 0, (int)size_in_bytes);
                }

            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }

            return true;
        }
        #endregion
    }

}
