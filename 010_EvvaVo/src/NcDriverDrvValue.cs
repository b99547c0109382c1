/*
 * Holds three 32-bit drive readings and copies them to and from a 12-byte block of a shared byte
 * buffer. ReadFromBuffer and WriteToBuffer use the same field order (position, velocity, torque)
 * and advance the caller's offset by 12 on success, so several objects can be packed back to back
 * with one running offset. Byte order is BitConverter's, which follows the machine's endianness.
 */
using System;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class NcDriverDrvValue : IKernelSerialize
    {
        [MarshalAs(UnmanagedType.U4)]
        protected int pos;// encoder position
        [MarshalAs(UnmanagedType.U4)]
        protected int vel;// encoder velocity
        [MarshalAs(UnmanagedType.U4)]
        protected int torq; // current torque
        #region "Constructor"
        public NcDriverDrvValue()
        {
            Reset();
        }
        public void Reset()
        {
            pos = 0;
            vel = 0;
            torq = 0;
        }
        #endregion
        #region "KernelSerialise"
        /// <summary>
        /// Three 4-byte ints give 12; this must stay in step with the reads and writes below.
        /// </summary>
        public virtual int GetSizeInBytes()
        {
            // because GetType().StructLayoutAttribute.Size returns 1 all the time, the size have to be calculated on your own
            return 12;
        }
        public virtual ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
        {
            // The whole block is checked before anything is read, so a short buffer fails with
            // offset untouched; for example, offset 8 with length 19 needs 20 bytes and is
            // rejected.
            if (data == null || data.Length < offset + GetSizeInBytes())
                return ErrorCodes.GenericError;
            try
            {
                pos = BitConverter.ToInt32(data, offset);
                offset += 4;
                vel = BitConverter.ToInt32(data, offset);
                offset += 4;
                torq = BitConverter.ToInt32(data, offset);
                offset += 4;
            }
            catch (Exception e) { Logger.LogException(e); return ErrorCodes.GenericError; }
            return ErrorCodes.NoError;
        }
        public virtual ErrorCodes WriteToBuffer(byte[] data, ref int offset)
        {
            // The same up-front check as ReadFromBuffer keeps a short buffer from being partly
            // written.
            if (data == null || data.Length < offset + GetSizeInBytes())
                return ErrorCodes.GenericError;
            try
            {
                // BitConverter.GetBytes on an int always yields 4 bytes, matching the fixed step
                // of 4.
                Array.Copy(BitConverter.GetBytes(pos), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(vel), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(torq), 0, data, offset, 4);
                offset += 4;
            }
            catch (Exception e) { Logger.LogException(e); return ErrorCodes.GenericError; }
            return ErrorCodes.NoError;
        }
        #endregion
        #region "Properties"
        public int Position
        {
            get { return pos; }
            set { pos = value; }
        }
        public int Velocity
        {
            get { return vel; }
            set { vel = value; }
        }
        public int Torque
        {
            get { return torq; }
            set { torq = value; }
        }
        #endregion
    }
}
