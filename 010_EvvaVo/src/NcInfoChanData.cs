/*
 * Keeps a fixed set of eight channel records and serializes them back to back, with each channel
 * reading or writing its own slice through the shared ref offset. All eight objects are created in
 * the constructor and reused by every read. References from GetAt therefore stay valid and see
 * later updates.
 */
using System;

namespace EvvaVo
{
    public class NcInfoChanData : IKernelSerialize
    {
        protected NC_Channel_Info_Data_t[] _channels;
        /// <summary>
        /// Sets the array length, Count, the GetAt bounds and the serialized size together, so
        /// changing it changes the layout.
        /// </summary>
        protected const int _chan_count = 8;

        public NcInfoChanData()
        {
            _channels = new NC_Channel_Info_Data_t[_chan_count];
            for (int i=0;i< _chan_count; i++)
            {
                _channels[i] = new NC_Channel_Info_Data_t();
            }
        }
        public virtual int Count
        {
            get { return _chan_count; }
        }
        public virtual NC_Channel_Info_Data_t GetAt(int index)
        {
            // Out-of-range indexes give null rather than an exception.
            if (index < 0 || index >= _chan_count)
                return (null);
            return _channels[index];
        }
        public virtual int GetSizeInBytes()
        {
            // Eight times the static per-channel size, checked once up front before any channel is
            // read.
            return _chan_count * NC_Channel_Info_Data_t.GetSize();
        }
        public virtual ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
        {
            if (data == null || data.Length < (offset + GetSizeInBytes()))
                return (ErrorCodes.GenericError);

            var retCode = ErrorCodes.NoError;
            try
            {
                for (int i=0;i< _chan_count; i++)
                {
                    // A channel's failure code is returned at once; channels before it are already
                    // updated, and offset points past them.
                    retCode = _channels[i].ReadFromBuffer(data, ref offset);
                    if (retCode != ErrorCodes.NoError)
                        return retCode;
                }
            }
            catch(Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return (ErrorCodes.NoError);
        }
        public virtual ErrorCodes WriteToBuffer(byte[] data, ref int offset)
        {
            if (data == null || data.Length < (offset + GetSizeInBytes()))
                return (ErrorCodes.GenericError);

            var retCode = ErrorCodes.NoError;
            try
            {
                for (int i = 0; i < _chan_count; i++)
                {
                    // Writes in the same channel order the read loop uses, so each slice returns
                    // to the same index.
                    retCode = _channels[i].WriteToBuffer(data, ref offset);
                    if (retCode != ErrorCodes.NoError)
                        return retCode;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return (ErrorCodes.NoError);
        }
    }
}
