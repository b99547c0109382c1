/*
 * Packed log header with no padding: two 32-bit fields, then a 128-byte array inline, 136 bytes in
 * total when marshaled.
 */
using System.Runtime.InteropServices;

namespace EvvaVo
{
    /// <summary>
    /// Stucture for log header.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct LogHeader_t
    {
        [MarshalAs(UnmanagedType.U4)]
        public uint version;

        [MarshalAs(UnmanagedType.U4)]
        public uint struct_size;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[] res_data;
    }
}
