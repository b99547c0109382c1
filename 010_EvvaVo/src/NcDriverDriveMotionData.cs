/*
 * Carries a drive's motion-check status as a 45-byte record exchanged through IKernelSerialize and
 * turns its raw integers into readable values. ReadFromBuffer and WriteToBuffer move the same
 * sixteen fields in the same order and advance the caller's offset by 45 on success. The accessors
 * scale the integers stored in millionths into doubles or percents and cast two status bytes to
 * CheckMotionStopReason. IsEquiv compares two instances by serializing both and checking the
 * bytes.
 */
using System;

namespace EvvaVo
{
    public class NcDriverDriveMotionData : IKernelSerialize
    {
        #region Protected Members

        protected bool is_checked;
        protected bool is_emerg_stopped;
        /// <summary>
        /// Raw byte behind StopReason; it is not validated when read.
        /// </summary>
        protected byte emerg_stopped_reason;
        /// <summary>
        /// Raw byte behind EnabledKinds, which also exposes it as a CheckMotionStopReason.
        /// </summary>
        protected byte enabled_kinds;
        /// <summary>
        /// Stored in millionths: 1000000 means 1.0 in PosDeviation and 100 in PosDeviationPercent;
        /// the velocity and torque fields below use the same scale.
        /// </summary>
        protected int pos_deviation_micro;
        protected int vel_deviation_micro;
        protected int torq_micro;
        protected int dbg_sign1;
        protected int dbg_sign2;
        protected ushort drv_status;
        protected ushort uint16_reserve;
        protected int res1;
        protected int res2;
        protected int res3;
        protected int res4;
        protected byte reserve;

        #endregion

        #region Constructor

        /// <summary>
        /// Sets every field explicitly, so a new instance serializes to 45 zero bytes.
        /// </summary>
        public NcDriverDriveMotionData()
        {
            is_checked = false;
            is_emerg_stopped = false;
            emerg_stopped_reason = 0;
            enabled_kinds = 0;
            pos_deviation_micro = 0;
            vel_deviation_micro = 0;
            torq_micro = 0;
            dbg_sign1 = 0;
            dbg_sign2 = 0;
            drv_status = 0;
            uint16_reserve = 0;
            res1 = 0;
            res2 = 0;
            res3 = 0;
            res4 = 0;
            reserve = 0;
        }

        #endregion

        #region IKernelSerialize Interface
        public virtual int GetSizeInBytes()
        {
            // 4 single bytes + 5 ints (20) + 2 ushorts (4) + 4 ints (16) + 1 byte = 45. It must
            // stay in step with both buffer methods and with IsEquiv, which sizes its buffers from
            // it.
            return 45;
        }

        public virtual ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
        {
            if ((data == null) || (data.Length < offset + GetSizeInBytes()))
                return ErrorCodes.GenericError;
            try
            {
                // Any nonzero byte reads as true; WriteToBuffer writes true back as 1.
                is_checked = (data[offset] != 0);
                offset += 1;
                is_emerg_stopped = (data[offset] != 0);
                offset += 1;
                emerg_stopped_reason = data[offset];
                offset += 1;
                enabled_kinds = data[offset];
                offset += 1;
                pos_deviation_micro = System.BitConverter.ToInt32(data, offset);
                offset += 4;
                vel_deviation_micro = System.BitConverter.ToInt32(data, offset);
                offset += 4;
                torq_micro = System.BitConverter.ToInt32(data, offset);
                offset += 4;
                dbg_sign1 = System.BitConverter.ToInt32(data, offset);
                offset += 4;
                dbg_sign2 = System.BitConverter.ToInt32(data, offset);
                offset += 4;
                drv_status = System.BitConverter.ToUInt16(data, offset);
                offset += 2;
                uint16_reserve = System.BitConverter.ToUInt16(data, offset);
                offset += 2;
                res1 = System.BitConverter.ToInt32(data, offset);
                offset += 4;
                res2 = System.BitConverter.ToInt32(data, offset);
                offset += 4;
                res3 = System.BitConverter.ToInt32(data, offset);
                offset += 4;
                res4 = System.BitConverter.ToInt32(data, offset);
                offset += 4;
                reserve = data[offset];
                offset += 1;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes WriteToBuffer(byte[] data, ref int offset)
        {
            // Same up-front length rule as ReadFromBuffer: offset + 45 must fit, or GenericError
            // is returned with offset unchanged.
            if ((data == null) || (data.Length < offset + GetSizeInBytes()))
                return ErrorCodes.GenericError;
            try
            {
                data[offset] = (byte)(is_checked ? 1 : 0);
                offset += 1;
                data[offset] = (byte)(is_emerg_stopped ? 1 : 0);
                offset += 1;
                data[offset] = emerg_stopped_reason;
                offset += 1;
                data[offset] = enabled_kinds;
                offset += 1;
                Array.Copy(BitConverter.GetBytes(pos_deviation_micro), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(vel_deviation_micro), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(torq_micro), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(dbg_sign1), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(dbg_sign2), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(drv_status), 0, data, offset, 2);
                offset += 2;
                Array.Copy(BitConverter.GetBytes(uint16_reserve), 0, data, offset, 2);
                offset += 2;
                Array.Copy(BitConverter.GetBytes(res1), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(res2), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(res3), 0, data, offset, 4);
                offset += 4;
                Array.Copy(BitConverter.GetBytes(res4), 0, data, offset, 4);
                offset += 4;
                data[offset] = reserve;
                offset += 1;
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }
        #endregion

        #region public accessors
        public bool IsChecked => is_checked;

        public bool IsEmergStopped => is_emerg_stopped;

        public CheckMotionStopReason StopReason
        {
            get
            {
                try
                {
                    // A plain cast does no IsDefined check, so the result can be any byte value
                    // 0..255, whether or not CheckMotionStopReason declares it.
                    return (CheckMotionStopReason)emerg_stopped_reason; 
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    return CheckMotionStopReason.Unknown;
                }
                 
            }
        }

        /// <summary>
        /// Divides by 1e6 in floating point: 2500000 gives 2.5 and -1500 gives -0.0015.
        /// </summary>
        public double PosDeviation => (pos_deviation_micro / 1000000.0);

        public double VelDeviation => (vel_deviation_micro / 1000000.0);

        public double Torq => (torq_micro / 1000000.0);

        /// <summary>
        /// Integer division truncates toward zero: 1234567 / 10000 = 123, and -9999 gives 0, so
        /// deviations smaller than 0.01 read as 0 percent.
        /// </summary>
        public int PosDeviationPercent => pos_deviation_micro / 10000;

        public int VelDeviationPercent => vel_deviation_micro / 10000;

        public int TorqPercent => torq_micro / 10000;

        public CheckMotionStopReason EnabledKinds
        {
            get
            {
                try
                {
                    // The same unchecked cast as StopReason, applied to the enabled-kinds byte.
                    return (CheckMotionStopReason)enabled_kinds;
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                    return CheckMotionStopReason.Unknown;
                }

            }
        }

        public int DbgSign1 => dbg_sign1;

        public int DbgSign2 => dbg_sign2;

        public ushort DriveStatus => drv_status;

        public ushort u16_reserve => uint16_reserve;

        public int Res1 => res1;
        public int Res2 => res2;
        public int Res3 => res3;
        public int Res4 => res4;
        public byte Res => reserve;
        #endregion

        #region public methods

        /// <summary>
        /// сравнение данных с другим апписчиком, TRUE если идентичны
        /// </summary>
        /// <param name="data"></param>
        /// <returns>TRUE\FALSE</returns>
        public bool IsEquiv(NcDriverDriveMotionData data)
        {
            // сравниваем значения, просто сериализовав их друг в друга 
            // и сравнив байты. Тупо, но всегда корректно.
            try
            {
                int first_offset = 0;
                // Both buffers are sized by this instance's GetSizeInBytes; a derived argument
                // that reports a larger size fails its own length check, and the method returns
                // false.
                int size = GetSizeInBytes();
                byte[] first_byffer = new byte[size];
                if (this.WriteToBuffer(first_byffer, ref first_offset) != ErrorCodes.NoError) 
                    return false;
                first_offset = 0;

                int second_offset = 0;
                byte[] second_byffer = new byte[size];
                // A null argument throws here and lands in the empty catch, so the method returns
                // false.
                if (data.WriteToBuffer(second_byffer, ref second_offset) != ErrorCodes.NoError)
                    return false;

                // Every byte counts, including the debug and reserved fields, so records that
                // differ only in DbgSign1, DbgSign2 or Res1 to Res4 are not equivalent.
                for (int i = 0; i < size; i++)
                {
                    if (first_byffer[i] != second_byffer[i])
                        return false;
                }
                return true;
            }
            catch
            {
            }
            return false;
        }
        #endregion
    }
}
