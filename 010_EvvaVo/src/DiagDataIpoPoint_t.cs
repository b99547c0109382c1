/*
 * Holds an interpolator's channel, state, mode and error code as a 4-byte diagnostic record.
 * NcRead and Write each take one byte per field in declaration order, and Read only forwards to
 * NcRead.
 */
using System;
using System.IO;

namespace EvvaVo
{
    public struct DiagDataIpoPoint_t
    {
        public byte chanNum;                    // valid indixes are from 0 to MaximumChannelNumber
        public IpoStates ipoState;              // MovingStates
        public IpoModes ipoMode;             // (movingAutomatic, movingManual)
        public IpoErrors ipoError;              // errInternal, ...

        public void CopyTo(ref DiagDataIpoPoint_t dest)
        {
            dest.chanNum = chanNum;
            dest.ipoState = ipoState;
            dest.ipoMode = ipoMode;
            dest.ipoError = ipoError;
        }

        #region NcRead
        public bool NcRead(byte[] data, ref Int32 offset)
        {
            try
            {
                chanNum = data[offset];
                offset += sizeof(byte);
                // The three enums are cast directly from single bytes without any range check. An
                // unnamed value is stored as is and written back unchanged.
                ipoState = (IpoStates)data[offset];
                offset += sizeof(byte);
                ipoMode = (IpoModes)data[offset];
                offset += sizeof(byte);
                ipoError = (IpoErrors)data[offset];
                offset += sizeof(byte);
            }
            catch (Exception ex)
            {
                // A buffer shorter than 4 bytes from offset ends here: the exception is logged and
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
                w.Write((byte)ipoState);
                w.Write((byte)ipoMode);
                // Narrowing to a byte keeps the output at 4 bytes, matching NcRead.
                w.Write((byte)ipoError);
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
