using System;
using System.IO;

namespace EvvaVo
{
    /// <summary>Тип данных записи диаг. канала, должен проверяться при чтении кадра</summary>
    public struct DiagPointHeader_t
    {
        /// <summary>
        /// Ten bytes on the wire: two uint values, then data_len and data_type as single bytes.
        /// </summary>
        public UInt32 tick_count;                 // Tick counter for track related signals
        public UInt32 rel_time_mks;               // The point time relative to session start in microseconds
        public byte data_len;                     // Size of the data block in bytes, set to 0 for DiagDataAfterTimeRequest
        public DiagDataType data_type;             // Type of the sginal in data block

        public void CopyTo(ref DiagPointHeader_t header)
        {
            header.tick_count = tick_count;
            header.rel_time_mks = rel_time_mks;
            header.data_len = data_len;
            header.data_type = data_type;
        }

        #region NcRead
        /// <summary>
        /// Reads exactly 10 bytes. data_type is cast from the byte without checking it is defined.
        /// </summary>
        public bool NcRead(byte[] data, ref Int32 offset)
        {
            try
            {
                tick_count = BitConverter.ToUInt32(data, offset);
                offset += sizeof(UInt32);
                rel_time_mks = BitConverter.ToUInt32(data, offset);
                offset += sizeof(UInt32);
                data_len = data[offset];
                offset += sizeof(byte);
                data_type = (DiagDataType)data[offset];
                offset += sizeof(byte);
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
        /// <summary>
        /// The order and widths must match NcRead; data_type is narrowed to one byte.
        /// </summary>
        public bool Write(BinaryWriter w)
        {
            try
            {
                w.Write(tick_count);
                w.Write(rel_time_mks);
                w.Write(data_len);
                w.Write((byte)data_type);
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
