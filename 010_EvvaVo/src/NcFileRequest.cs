/*
 * Serializes a file request into unmanaged memory and back, starting at an offset the caller
 * gives. The layout is a 2-byte request type and a 4-byte payload size, followed by the payload
 * bytes. Both directions log any exception and report it as false instead of throwing.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    public class NcFileRequest
    {
        public NcFileRequestType requestType;                   // the requested operation
        public uint transferredToNcDataSize;         // size of send data
        public byte[] transferredToNcData;           // send data

        public NcFileRequest() { }

        public uint GetSize()
        {
            // There is no index field here, so a 10-byte payload takes 2 + 4 + 10 = 16 bytes.
            return 2 + 4 + // requestType + transferredToNcDataSize
                transferredToNcDataSize;
        }

        public bool Serialize(IntPtr ptr, int offset)
        {
            try
            {
                Marshal.WriteInt16(ptr, offset, (Int16)requestType); offset += 2;
                Marshal.WriteInt32(ptr, offset, (Int32)transferredToNcDataSize); offset += 4;
                // The header is written before this loop, so a failure here leaves a partly
                // written buffer.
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
                requestType = (NcFileRequestType)Marshal.ReadInt16(ptr, offset); offset += 2;
                transferredToNcDataSize = (uint)Marshal.ReadInt32(ptr, offset); offset += 4;
                // A zero size returns true at once and keeps the previous transferredToNcData.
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
