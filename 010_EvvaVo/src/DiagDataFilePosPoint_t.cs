/*
 * Holds a channel's program position, meaning stack level, file offset and version numbers, as a
 * 14-byte diagnostic record. NcRead and Write use the same order: byte, sbyte, then three 4-byte
 * integers. Read only forwards to NcRead.
 */
using System;
using System.IO;

namespace EvvaVo
{
    public struct DiagDataFilePosPoint_t
    {
        public byte chanNum;                    // valid indixes are from 0 to MaximumChannelNumber
        public sbyte level;                             // stack position: 0 = main program, 1, 2, ...
        public uint filepos;
        public int subprog_version;             // >0 - subprogram stack, = 0 main program, <0 not assigned 
        public int version;                     // >0 - main version of program

        public void CopyTo(ref DiagDataFilePosPoint_t dest)
        {
            dest.chanNum = chanNum;
            dest.level = level;
            dest.filepos = filepos;
            dest.subprog_version = subprog_version;
            dest.version = version;
        }

        #region NcRead
        public bool NcRead(byte[] data, ref Int32 offset)
        {
            try
            {
                chanNum = data[offset];
                offset += sizeof(byte);
                // Reinterpreting the byte as sbyte keeps the sign, so 0xFF reads as -1 rather than
                // 255.
                level = (sbyte)data[offset];
                offset += sizeof(sbyte);
                // filepos is unsigned, while the two version fields that follow are signed. This
                // is what allows negative version values such as the "not assigned" case.
                filepos = BitConverter.ToUInt32(data, offset);
                offset += sizeof(UInt32);
                subprog_version = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);
                version = BitConverter.ToInt32(data, offset);
                offset += sizeof(Int32);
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
                // BinaryWriter writes an sbyte as one byte, so a level of -1 goes out as 0xFF and
                // reads back as -1.
                w.Write(level);
                w.Write(filepos);
                w.Write(subprog_version);
                w.Write(version);
            }
            catch (Exception ex)
            {
                // Writer exceptions are logged and reported as false. Fields already written stay
                // in the stream.
                Logger.LogException(ex);
                return false;
            }

            return true;
        }
        #endregion
    }

}
