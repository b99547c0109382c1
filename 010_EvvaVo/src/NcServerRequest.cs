/*
 * Converts a server-level request to and from unmanaged memory at an offset the caller gives, in
 * the same six-byte header layout as NcFileRequest: a 2-byte request type and a 4-byte payload
 * size, followed by the payload bytes.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    public class NcServerRequest
    {
        public NcServerRequestType requestType;                   // the requested operation
        public uint transferredToNcDataSize;         // size of send data
        public byte[] transferredToNcData;           // send data

        public NcServerRequest() { }

        public uint GetSize()
        {
            // A 5-byte payload, for example, makes 2 + 4 + 5 = 11 bytes.
            return 2 + 4 + // requestType + transferredToNcDataSize
                transferredToNcDataSize;
        }

        /// <summary>
        /// The caller must have allocated GetSize bytes past offset; errors are logged and reported
        /// as false.
        /// </summary>
        public bool Serialize(IntPtr ptr, int offset)
        {
            try
            {
                Marshal.WriteInt16(ptr, offset, (Int16)requestType); offset += 2;
                Marshal.WriteInt32(ptr, offset, (Int32)transferredToNcDataSize); offset += 4;
                for (uint i = 0; i < transferredToNcDataSize; i++, offset++)
                    Marshal.WriteByte(ptr, offset, transferredToNcData[i]);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return false;
            }

            return true;
        }

        public bool Deserialize(IntPtr ptr, int offset)
        {
            try
            {
                requestType = (NcServerRequestType)Marshal.ReadInt16(ptr, offset); offset += 2;
                // The Int32 read is reinterpreted as unsigned, and only zero skips the payload; a
                // nonzero size allocates a fresh array and copies the payload byte by byte.
                transferredToNcDataSize = (uint)Marshal.ReadInt32(ptr, offset); offset += 4;
                if (transferredToNcDataSize <= 0)
                    return true;

                transferredToNcData = new byte[transferredToNcDataSize];
                if (transferredToNcData == null)
                    return false;
                for (uint i = 0; i < transferredToNcDataSize; i++, offset++)
                    transferredToNcData[i] = Marshal.ReadByte(ptr, offset);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return false;
            }

            return true;
        }
    }
}
