using System.Runtime.InteropServices;

namespace EvvaVo
{
    /// <summary>
    /// Описывает значения для одной кнопки станка.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public struct MKeyValue_t
    {
        /// <summary>
        /// Индекс текста.
        /// </summary>
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.U1)]
        public byte text_index;

        /// <summary>
        /// Индекс изоражения (узла дерева).
        /// </summary>
        [FieldOffset(1)]
        [MarshalAs(UnmanagedType.U1)]
        public byte image_index;

        /// <summary>
        /// Состояние.
        /// </summary>
        [FieldOffset(2)]
        [MarshalAs(UnmanagedType.U1)]
        public KeyStateFlags state;

        /// <summary>
        /// Fourth byte at offset 3, giving a total size of 4 bytes; changing the offsets breaks the
        /// binary layout shared with the kernel.
        /// </summary>
        [FieldOffset(3)]
        [MarshalAs(UnmanagedType.U1)]
        public byte cl_index;
    }
}
