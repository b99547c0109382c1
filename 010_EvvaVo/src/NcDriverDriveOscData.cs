/*
 * Stores one drive's eleven signed 32-bit samples, five current values followed by six command
 * values, and converts them to and from a fixed 44-byte block. ReadFromBuffer and WriteToBuffer
 * handle the fields in declaration order. Both advance a ref offset by 4 per field, so an
 * enclosing record can place several drives in sequence. Getters expose the decoded values
 * unchanged.
 */
using System;

namespace EvvaVo
{
    //=========================================================================
    public class NcDriverDriveOscData : IKernelSerialize
    {
        //  текущие данные
        protected Int32 sint32_curPos;    //message.sint32_value[0]
        protected Int32 sint32_encPos;    //message.sint32_value[1]
        protected Int32 sint32_curVel;    //message.sint32_value[2]
        protected Int32 sint32_curCalcVel;//message.sint32_value[3]
        protected Int32 sint32_curTorq;   //message.sint32_value[4]
        //  команда
        protected Int32 sint32_cmdPos;    //message.sint32_value[5]
        protected Int32 sint32_cmdVel;    //message.sint32_value[6]
        protected Int32 sint32_cmdRegVel; //message.sint32_value[7]
        protected Int32 sint32_cmdTorq;   //message.sint32_value[8]
        protected Int32 sint32_cmdRegTorq;//message.sint32_value[9]
        protected Int32 sint32_cmd_acc;   //message.sint32_value[10]

        //=====================================================================
        public NcDriverDriveOscData()
        {
        }
        //---------------------------------------------
        public virtual int GetSizeInBytes()
        {
            // Eleven Int32 fields at 4 bytes each give 44; this value must change together with
            // the field lists in both serialization methods.
            return (44);
        }
        public virtual ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
        {
            // Rejects a null or short buffer before reading, so a partial record is never decoded;
            // starting from offset 100, for instance, the buffer needs at least 144 bytes.
            if (data == null || data.Length < (offset + GetSizeInBytes()))
                return (ErrorCodes.GenericError);

            try
            {
                // Each value is decoded in the machine's byte order and offset is advanced right
                // after it. The eleven reads step through offsets o, o+4 up to o+40 and leave
                // offset at o+44.
                sint32_curPos = BitConverter.ToInt32(data, offset); offset += 4;
                sint32_encPos = BitConverter.ToInt32(data, offset); offset += 4;
                sint32_curVel = BitConverter.ToInt32(data, offset); offset += 4;
                sint32_curCalcVel = BitConverter.ToInt32(data, offset); offset += 4;
                sint32_curTorq = BitConverter.ToInt32(data, offset); offset += 4;

                sint32_cmdPos = BitConverter.ToInt32(data, offset); offset += 4;
                sint32_cmdVel = BitConverter.ToInt32(data, offset); offset += 4;
                sint32_cmdRegVel = BitConverter.ToInt32(data, offset); offset += 4;
                sint32_cmdTorq = BitConverter.ToInt32(data, offset); offset += 4;
                sint32_cmdRegTorq = BitConverter.ToInt32(data, offset); offset += 4;

                sint32_cmd_acc = BitConverter.ToInt32(data, offset); offset += 4;
            }
            catch (Exception ex)
            {
                // Logs any exception and reports GenericError to the caller instead of letting it
                // propagate.
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return (ErrorCodes.NoError);
        }
        public virtual ErrorCodes WriteToBuffer(byte[] data, ref int offset)
        {
            // Uses the same length check as ReadFromBuffer, so the caller must size the buffer for
            // the full 44 bytes from offset.
            if (data == null || data.Length < (offset + GetSizeInBytes()))
                return (ErrorCodes.GenericError);

            try
            {
                // Writes fields in the same order ReadFromBuffer reads them; swapping two lines on
                // one side only would load values into the wrong fields on the other.
                Array.Copy(BitConverter.GetBytes(sint32_curPos), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(sint32_encPos), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(sint32_curVel), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(sint32_curCalcVel), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(sint32_curTorq), 0, data, offset, 4); offset += 4;

                Array.Copy(BitConverter.GetBytes(sint32_cmdPos), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(sint32_cmdVel), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(sint32_cmdRegVel), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(sint32_cmdTorq), 0, data, offset, 4); offset += 4;
                Array.Copy(BitConverter.GetBytes(sint32_cmdRegTorq), 0, data, offset, 4); offset += 4;

                Array.Copy(BitConverter.GetBytes(sint32_cmd_acc), 0, data, offset, 4); offset += 4;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return (ErrorCodes.NoError);
        }
        //---------------------------------------
        public int CurPos
        {
            // The getters return the raw integers with no scaling or unit conversion.
            get { return sint32_curPos; }
        }
        public int EncPos
        {
            get { return sint32_encPos; }
        }
        public int CurVel
        {
            get { return sint32_curVel; }
        }
        public int CurCalcVel
        {
            get { return sint32_curCalcVel; }
        }
        public int CurTorq
        {
            get { return sint32_curTorq; }
        }
        public int CmdPos
        {
            get { return sint32_cmdPos; }
        }
        public int CmdVel
        {
            get { return sint32_cmdVel; }
        }
        public int CmdRegVel
        {
            get { return sint32_cmdRegVel; }
        }
        public int CmdTorq
        {
            get { return sint32_cmdTorq; }
        }
        public int CmdRegTorq
        {
            get { return sint32_cmdRegTorq; }
        }

        public int CmdAcc
        {
            get { return sint32_cmd_acc; }
        }
    }
}
