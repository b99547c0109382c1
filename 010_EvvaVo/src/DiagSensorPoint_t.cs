/*
 * Holds one sensor reading: an index, a boolean byte, a reserved Int16, a signed 32-bit value and
 * a double. NcRead parses only the first 8 bytes. Read adds the double, giving the same 16-byte
 * record that Write emits and that DiagPointData_t records as the sensor data_len.
 */
using System;
using System.IO;

namespace EvvaVo
{
    public struct DiagSensorPoint_t
    {
        public byte sensorIndex;           // Sensor index
        public byte bool_value;            // Boolean sensor value
        /// <summary>
        /// This field is carried through copy, read and write so that the values after it stay at
        /// their byte positions.
        /// </summary>
        public Int16 sint16_reserve;        // 16-bit reserved
        public Int32 sint32_value;          // 32-bit singed value
        public double typed_value;         

        public void CopyTo(ref DiagSensorPoint_t dest)
        {
            dest.sensorIndex = sensorIndex;
            dest.bool_value = bool_value;
            dest.sint16_reserve = sint16_reserve;
            dest.sint32_value = sint32_value;
            dest.typed_value = typed_value;
        }

        #region NcRead
        public bool NcRead(byte[] data, ref Int32 offset)
        {
            try
            {
                sensorIndex = data[offset]; offset += sizeof(byte);
                bool_value = data[offset]; offset += sizeof(byte);
                sint16_reserve = BitConverter.ToInt16(data, offset);
                offset += sizeof(Int16);
                // NcRead stops after this field, so typed_value keeps whatever value it had
                // before.
                sint32_value = BitConverter.ToInt32(data, offset);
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
            // If NcRead fails, false is returned before the double is touched, leaving offset
            // where NcRead stopped.
            if (!NcRead(data, ref offset)) {
                return false;
            }

            // Extended field
            typed_value = BitConverter.ToDouble(data, offset);
            offset += sizeof(Double);

            return true;
        }
        #endregion

        #region Write
        public bool Write(BinaryWriter w)
        {
            try
            {
                w.Write(sensorIndex);
                w.Write(bool_value);
                w.Write(sint16_reserve);
                w.Write(sint32_value);
                // The double is written last, which is where Read expects it, after the 8 bytes
                // NcRead consumes.
                w.Write(typed_value);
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
