/*
 * Writes a channel request to unmanaged memory and reads it back, in a fixed layout starting at an
 * offset the caller gives. The layout is a 2-byte request type, a 4-byte channel number and a
 * 4-byte payload size, followed by the payload bytes. The caller must allocate at least GetSize
 * bytes past the offset.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    public class NcChannelRequest
    {
        public NcChannelRequestType requestType;                   // the requested operation
        public uint channelNum;                           // requested channel number
        public uint transferredToNcDataSize;         // size of send data
        public byte[] transferredToNcData;           // send data

        public NcChannelRequest() { }

        public uint GetSize()
        {
            // For example, an 8-byte payload needs 2 + 4 + 4 + 8 = 18 bytes.
            return 2 + 4 + 4 + // requestType + channelNum + transferredToNcDataSize
                transferredToNcDataSize;
        }

        public bool Serialize(IntPtr ptr, int offset)
        {
            try
            {
                Marshal.WriteInt16(ptr, offset, (Int16)requestType); offset += 2;
                Marshal.WriteInt32(ptr, offset, (Int32)channelNum); offset += 4;
                Marshal.WriteInt32(ptr, offset, (Int32)transferredToNcDataSize); offset += 4;
                // With a zero size the loop does not run, so transferredToNcData may be null;
                // otherwise it must hold at least that many bytes, or the caught exception yields
                // false.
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
                requestType = (NcChannelRequestType)Marshal.ReadInt16(ptr, offset); offset += 2;
                channelNum = (uint)Marshal.ReadInt32(ptr, offset); offset += 4;
                transferredToNcDataSize = (uint)Marshal.ReadInt32(ptr, offset); offset += 4;
                // Zero is the only case stopped here, and any earlier payload array stays in
                // place.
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
