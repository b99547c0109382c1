using System.Runtime.InteropServices;

namespace EvvaVo
{
    /// <summary>
    /// Message state.
    /// </summary>
    /// Описывает значение для информационной строки.
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public struct InfoStringValue_t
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
    }
}
