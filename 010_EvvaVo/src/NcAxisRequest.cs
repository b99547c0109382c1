/*
 * Packs an axis request into unmanaged memory and unpacks it back, in a fixed layout starting at a
 * byte offset the caller gives. The layout is a 2-byte request type, a 4-byte axis index and a
 * 4-byte payload size, followed by that many payload bytes. GetSize reports the total, so the
 * caller can size the buffer before calling Serialize.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    public class NcAxisRequest
    {
        public NcAxisRequestType requestType;                   // the requested operation
        public uint axisIndex;                               // requested axis index
        public uint transferredToNcDataSize;         // size of send data
        public byte[] transferredToNcData;           // send data

        public NcAxisRequest() { }

        /// <summary>
        /// With a 3-byte payload this gives 2 + 4 + 4 + 3 = 13 bytes.
        /// </summary>
        public uint GetSize()
        {
            return 2 + 4 + 4 + // requestType + axisIndex + transferredToNcDataSize
                transferredToNcDataSize;
        }

        /// <summary>
        /// offset is advanced only locally. Any exception, such as transferredToNcData being
        /// shorter than the size field, is logged and returned as false, possibly after the header
        /// has already been written.
        /// </summary>
        public bool Serialize(IntPtr ptr, int offset)
        {
            try
            {
                Marshal.WriteInt16(ptr, offset, (Int16)requestType); offset += 2;
                Marshal.WriteInt32(ptr, offset, (Int32)axisIndex); offset += 4;
                Marshal.WriteInt32(ptr, offset, (Int32)transferredToNcDataSize); offset += 4;
                if (transferredToNcDataSize <= 0)
                    return true;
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
                requestType = (NcAxisRequestType)Marshal.ReadInt16(ptr, offset); offset += 2;
                axisIndex = (uint)Marshal.ReadInt32(ptr, offset); offset += 4;
                transferredToNcDataSize = (uint)Marshal.ReadInt32(ptr, offset); offset += 4;
                // The size is unsigned, so this check only catches zero, and transferredToNcData
                // then keeps whatever it held before.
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
