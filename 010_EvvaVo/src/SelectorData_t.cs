using System;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    /// <summary>
    /// Описатель поворотного переключателя ПУ УЧПУ в общей памяти (10 байт, без выравнивания).
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack=1)]
    public struct SelectorData_t
    {
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.U1)]
        public byte index;
        [FieldOffset(1)]
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 value;
        [FieldOffset(5)]
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 max_value;
        [FieldOffset(9)]
        [MarshalAs(UnmanagedType.U1)]
        public NcSelectorAssignment assignment;
    }
}
