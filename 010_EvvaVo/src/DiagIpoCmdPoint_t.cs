/*
 * Holds the state of one interpolator command: channel, type, state, two flags, stack level, file
 * position, a command count and a reserve word. It is serialized as an 18-byte record, six single
 * bytes followed by three 32-bit integers. NcRead and Write mirror each other, and Read only
 * forwards to NcRead.
 */
using System;
using System.Linq;
using System.IO;

namespace EvvaVo
{
    public struct DiagIpoCmdPoint_t
    {
        public byte chanNum;                        // valid indixes are from 0 to MaximumChannelNumber
        public IpoCommandType commandType;          // command type
        public IpoCommandState commandState;        // command state
        public bool bLastCommand;
        public bool bPreStart;
        public byte stack_level;                    // level of the code: 0 - main program, 1,2,... - subprogram   
        public uint filepos;
        public uint cmd_count;
        /// <summary>
        /// This field is read and written like any other, so its value survives a read-then-write
        /// round trip.
        /// </summary>
        public uint reserve; // (use for alignment)


        public void CopyTo(ref DiagIpoCmdPoint_t dest)
        {
            dest.chanNum = chanNum;
            dest.commandType = commandType;
            dest.commandState = commandState;
            dest.bLastCommand = bLastCommand;
            dest.bPreStart = bPreStart;
            dest.stack_level = stack_level;
            dest.filepos = filepos;
            dest.cmd_count = cmd_count;
            dest.reserve = reserve;
        }

        #region NcRead
        public bool NcRead(byte[] data, ref Int32 offset)
        {
            try
            {
                chanNum = data[offset];
                offset += sizeof(byte);
                commandType = (IpoCommandType)data[offset];
                offset += sizeof(byte);
                commandState = (IpoCommandState)data[offset];
                offset += sizeof(byte);
                // Any non-zero byte counts as true.
                bLastCommand = (data[offset] != 0);
                offset += sizeof(byte);
                bPreStart = (data[offset] != 0);
                offset += sizeof(byte);
                stack_level = data[offset];
                offset += sizeof(byte);
                filepos = BitConverter.ToUInt32(data, offset);
                offset += sizeof(UInt32);
                cmd_count = BitConverter.ToUInt32(data, offset);
                offset += sizeof(UInt32);
                // reserve is read even though it carries no meaning here, so that offset lands on
                // the next record.
                reserve = BitConverter.ToUInt32(data, offset);
                offset += sizeof(UInt32);
            }
            catch (Exception ex)
            {
                // If the buffer holds fewer than 18 bytes from offset, the exception is logged and
                // false is returned, with offset partly advanced.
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
                w.Write((byte)commandType);
                w.Write((byte)commandState);
                // Flags are written as exactly 1 or 0. A flag read from a byte of 2 therefore
                // comes back out as 1.
                w.Write((byte)((bLastCommand != false) ? 1 : 0));
                w.Write((byte)((bPreStart != false) ? 1 : 0));
                w.Write(stack_level);
                w.Write(filepos);
                w.Write(cmd_count);
                w.Write(reserve);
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
