/*
 * Keeps eight client statistic records and serializes them consecutively through a shared ref
 * offset, forming a block of eight times the size of NC_Client_Info_Data_t. Each record is created
 * in the constructor with its array position as its index. Client i therefore sits at slot i, and
 * GetAt returns the same object across reads.
 */
using System;

namespace EvvaVo
{
    public class NcInfoClientsData : IKernelSerialize
    {
        protected NC_Client_Info_Data_t[] _clients;
        protected const int _clients_count = 8;

        public NcInfoClientsData()
        {
            _clients = new NC_Client_Info_Data_t[_clients_count];
            // The loop variable is uint because the record constructor takes a UInt32 index; slots
            // 0 to 7 receive indexes 0 to 7.
            for (uint i = 0; i < _clients_count; i++)
            {
                _clients[i] = new NC_Client_Info_Data_t(i);
            }
        }
        public virtual int Count
        {
            get { return _clients_count; }
        }
        public virtual NC_Client_Info_Data_t GetAt(int index)
        {
            // Returns null for indexes outside 0 to 7.
            if (index < 0 || index >= _clients_count)
                return (null);
            return _clients[index];
        }
        public virtual int GetSizeInBytes()
        {
            // Uses the static GetSize, so no instance is needed to know one client record's size.
            return _clients_count* NC_Client_Info_Data_t.GetSize();
        }
        public virtual ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
        {
            if (data == null || data.Length < (offset + GetSizeInBytes()))
                return (ErrorCodes.GenericError);

            var retCode = ErrorCodes.NoError;
            try
            {
                for (int i=0;i< _clients_count; i++)
                {
                    // Records are read in slot order; on failure that record's code is returned,
                    // and later records keep their previous values.
                    retCode = _clients[i].ReadFromBuffer(data, ref offset);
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
                for (int i = 0; i < _clients_count; i++)
                {
                    // Writes in the same slot order, so a matching ReadFromBuffer restores each
                    // client to the same slot.
                    retCode = _clients[i].WriteToBuffer(data, ref offset);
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
