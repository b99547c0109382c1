using System;
using System.Linq;
using System.Text;

namespace EvvaVo
{
    /// <summary>
    /// NC kernel clients request statistic.
    /// </summary>
    public class NC_Request_Info_Data_t
        : IKernelSerialize
    {
        /// <summary>
        /// Request counter to kernel.
        /// </summary>
        protected UInt32 _request_counter;
        /// <summary>
        /// Input requests data counter from kernel to Client.
        /// </summary>
        protected ulong _in_data_counter;
        /// <summary>
        /// Output requests data counter from Client to kernel.
        /// </summary>
        protected ulong _out_data_counter;
        /// <summary>
        /// Requests error counter.
        /// </summary>
        protected UInt32 _error_counter;
        /// <summary>
        /// Request in processing flag.
        /// </summary>
        protected Byte _busy;

        /// <summary>
        /// Constructor.
        /// </summary>
        public NC_Request_Info_Data_t()
        {
        }
        /// <summary>
        /// Request counter to kernel.
        /// </summary>
        public virtual UInt32 RequestCounter
        {
            get { return _request_counter; }
        }
        /// <summary>
        /// Input requests data counter from kernel to Client.
        /// </summary>
        public virtual ulong InDataCounter
        {
            get { return _in_data_counter; }
        }
        /// <summary>
        /// Input requests data counter from kernel to Client in megabytes.
        /// </summary>
        public virtual double InDataCounterMB
        {
            // Divides by 1048576 (2^20), so this is binary megabytes. For example, 3,145,728 bytes
            // gives 3.0.
            get { return ((double)_in_data_counter) / 1048576.0; }
        }
        /// <summary>
        /// Output requests data counter from Client to kernel.
        /// </summary>
        public virtual ulong OutDataCounter
        { 
            get { return _out_data_counter; } 
        }
        /// <summary>
        /// Output requests data counter from Client to kernel in megabytes.
        /// </summary>
        public virtual double OutDataCounterMB
        {
            // Uses the same 2^20 divisor as InDataCounterMB.
            get { return ((double)_out_data_counter) / 1048576.0; }
        }
        /// <summary>
        /// Request error counter.
        /// </summary>
        public virtual UInt32 ErrorCounter 
        { 
            get { return _error_counter; } 
        }
        /// <summary>
        /// Flag, that request in processing.
        /// </summary>
        public virtual Boolean Busy
        {
            // Any non-zero byte means busy.
            get { if (_busy == 0) { return false; } else { return true; } }
        }

        #region IKernelSerialize Members

        /// <summary>
        /// Get NcRequestInfoData_t size in Bytes.
        /// </summary>
        /// <returns></returns>
        public static int GetSize()
        {
            //_request_counter + _in_data_counter + _out_data_counter + _error_counter + _busy;
            return 4 + 8 + 8 + 4 + 1;
        }
        /// <summary>
        /// Get NcRequestInfoData_t size in Bytes.
        /// </summary>
        /// <returns></returns>
        public virtual int GetSizeInBytes()
        {
            return GetSize();
        }
        /// <summary>
        /// Read from buffer, start from offset.
        /// </summary>
        /// <param name="data"> Input buffer.</param>
        /// <param name="offset">Input buffer offset.</param>
        /// <returns> Return Error Code.</returns>
        public virtual ErrorCodes ReadFromBuffer(Byte[] data, ref int offset)
        {
            // The record is 25 bytes, packed with no padding: 4 + 8 + 8 + 4 + 1. The whole length
            // is checked before any field is read.
            if (data == null || data.Length < offset + GetSizeInBytes())
            { return ErrorCodes.GenericError; }

            try
            {
                // The field order here must match WriteToBuffer and the kernel layout exactly.
                _request_counter = BitConverter.ToUInt32(data, offset);
                offset += sizeof(UInt32);

                _in_data_counter = BitConverter.ToUInt64(data, offset);
                offset += sizeof(ulong);

                _out_data_counter = BitConverter.ToUInt64(data, offset);
                offset += sizeof(ulong);

                _error_counter = BitConverter.ToUInt32(data, offset);
                offset += sizeof(UInt32);

                _busy = data[offset];
                offset += sizeof(Byte);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }
        /// <summary>
        /// Write to buffer, start from offset.
        /// </summary>
        /// <param name="data"> Output buffer.</param>
        /// <param name="offset">Output buffer offset.</param>
        /// <returns> Return Error Code.</returns>
        public virtual ErrorCodes WriteToBuffer(Byte[] data, ref int offset)
        {
            // The buffer must hold 25 bytes from offset, or nothing is written.
            if (data == null || data.Length < offset + GetSizeInBytes())
            { return ErrorCodes.GenericError; }

            try
            {
                Array.Copy(BitConverter.GetBytes(_request_counter), 0, data, offset, sizeof(UInt32));
                offset += sizeof(UInt32);

                Array.Copy(BitConverter.GetBytes(_in_data_counter), 0, data, offset, sizeof(ulong));
                offset += sizeof(ulong);

                Array.Copy(BitConverter.GetBytes(_out_data_counter), 0, data, offset, sizeof(ulong));
                offset += sizeof(ulong);

                Array.Copy(BitConverter.GetBytes(_error_counter), 0, data, offset, sizeof(UInt32));
                offset += sizeof(UInt32);

                data[offset] = _busy;
                offset += sizeof(Byte);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        #endregion
    }
}
