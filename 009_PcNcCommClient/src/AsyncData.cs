using System;
using EvvaVo;

namespace PcNcCommClient
{
    /// <summary>
    /// One async message cut out of a received block: 4-byte total length, 1-byte object type,
    /// then the payload. Kept until the client handles it.
    /// </summary>
    public class AsyncData : CommClientMessage
    {
        public NcObjectType ObjectType
        {
            get { return msgType; }
        }

        /// <summary>
        /// Copies the message that starts at start; returns its length, or 0 when no whole
        /// message is there.
        /// </summary>
        public int SetData(byte[] data, int start)
        {
            if (data == null || start < 0 || data.Length - start < NcRequest.GetFixedSize())
                return 0;
            int size = (int)BitConverter.ToUInt32(data, start);
            if (size < 5 || size > PcNcConstants.TransmitBufferSize || size > data.Length - start)
                return 0;
            msgType = (NcObjectType)data[start + 4];
            msgSize = size;
            data_offset = 5;
            message = new byte[size];
            Array.Copy(data, start, message, 0, size);
            return size;
        }
    }
}
