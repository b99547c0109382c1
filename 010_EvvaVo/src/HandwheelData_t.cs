/*
 * Packed, explicit layout of one handwheel record for native interop, 22 bytes in all with no
 * padding between fields.
 */
using System;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    [StructLayout(LayoutKind.Explicit, Pack=1)]
    public struct HandwheelData_t
    {
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.U1)]
        public byte index;
        [FieldOffset(1)]
        [MarshalAs(UnmanagedType.I4)]
        public Int32 value;
        [FieldOffset(5)]
        [MarshalAs(UnmanagedType.I4)]
        public Int32 old_value;
        /// <summary>
        /// Marshaled as a single byte at offset 9, which is why chan_index starts at 10.
        /// </summary>
        [FieldOffset(9)]
        [MarshalAs(UnmanagedType.U1)]
        public NcAxAssignment assignment;
        [FieldOffset(10)]
        [MarshalAs(UnmanagedType.I4)]
        public Int32 chan_index;
        [FieldOffset(14)]
        [MarshalAs(UnmanagedType.I4)]
        public Int32 ax_index;
        [FieldOffset(18)]
        [MarshalAs(UnmanagedType.I4)]
        public Int32 ratio;
    }
}
