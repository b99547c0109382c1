/*
 * Holds a channel's number, state and mode as one 4-byte diagnostic record, and reads or writes it
 * in field order. Each field occupies one byte in both directions.
 */
using System;
using System.IO;

namespace EvvaVo
{
    public struct DiagDataChanPoint_t
    {
        public byte chanNum;                     // valid indixes are from 0 to MaximumChannelNumber
        public ChannelStates chanState;          // MovingStates
        public ChannelModes chanMode;            // movingAutomatic, movingManual
        public byte reserved;

        public void CopyTo(ref DiagDataChanPoint_t dest)
        {
            dest.chanNum = chanNum;
            dest.chanState = chanState;
            dest.chanMode = chanMode;
            dest.reserved = reserved;
        }

        #region NcRead
        public bool NcRead(byte[] data, ref Int32 offset)
        {
            try
            {
                chanNum = data[offset];
                offset += sizeof(byte);
                // The byte is cast to the enum without a range check, so a value the enum does not
                // name is stored unchanged.
                chanState = (ChannelStates)data[offset];
                offset += sizeof(byte);
                chanMode = (ChannelModes)data[offset];
                offset += sizeof(byte);
                reserved = data[offset];
                offset += sizeof(byte);
            }
            catch (Exception ex)
            {
                // If the buffer is too short for the 4 bytes, the exception is logged and false is
                // returned, with offset partly advanced.
                Logger.LogException(ex);
                return false;
            }

            return true;
        }
        #endregion
        #region Read
        /// <summary>
        /// There is only one layout, so Read and NcRead are identical.
        /// </summary>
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
                // The enums are narrowed to a byte so that Write emits the same 4 bytes NcRead
                // consumes.
                w.Write((byte)chanState);
                w.Write((byte)chanMode);
                w.Write(reserved);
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
