using System.Runtime.InteropServices;

namespace EvvaVo
{
    /// <summary>
    /// Описывает значения для одной активной клавиши S1..S24. Размер равен размеру MKeyValue_t
    /// (4 байта): адреса клавиш S считаются с шагом MKeyValue_t.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public struct SKeyValue_t
    {
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.U1)]
        public byte text_index;

        [FieldOffset(1)]
        [MarshalAs(UnmanagedType.U1)]
        public byte image_index;

        [FieldOffset(2)]
        [MarshalAs(UnmanagedType.U1)]
        public KeyStateFlags state;

        [FieldOffset(3)]
        [MarshalAs(UnmanagedType.U1)]
        public byte group_index;
    }
}
