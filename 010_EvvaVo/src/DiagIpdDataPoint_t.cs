/*
 * Holds a channel number and two 32-bit size counters as a 9-byte diagnostic record. NcRead and
 * Write use the same order, and Read only forwards to NcRead.
 */
using System;
using System.Linq;
using System.IO;

namespace EvvaVo
{
    public struct DiagIpdDataPoint_t
    {
        public byte chanNum;                    // valid indixes are from 0 to MaximumChannelNumber
        public uint max_size;
        public uint size;

        public void CopyTo(ref DiagIpdDataPoint_t dest)
        {
            dest.chanNum = chanNum;
            dest.max_size = max_size;
            dest.size = size;
        }

        #region NcRead
        public bool NcRead(byte[] data, ref Int32 offset)
        {
            try
            {
                chanNum = data[offset];
                offset += sizeof(byte);
                // On the wire, size comes before max_size, which is the reverse of the declaration
                // order. Write keeps that wire order.
                size = BitConverter.ToUInt32(data, offset);
                offset += sizeof(UInt32);
                max_size = BitConverter.ToUInt32(data, offset);
                offset += sizeof(UInt32);
            }
            catch (Exception ex)
            {
                // Too few bytes remaining causes the exception to be logged and false to be
                // returned.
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
                w.Write(size);
                w.Write(max_size);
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
