using System.Runtime.InteropServices;

namespace EvvaVo
{
    /// <summary>
    /// Содержит значение переменной и атрибуты (get и set)
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MeasurementChannelVariable_t
    {
        /// <summary>
        /// Размер структуры.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public uint uint32_size_of_struct;

        /// <summary>
        /// Name as 64 UTF-16 code units, a fixed 128 bytes on the wire.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public ushort[] var_name;

        /// <summary>
        /// Alias in the same fixed 64-unit UTF-16 form as the name.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public ushort[] var_alias;

        /// <summary>
        /// Тип переменной
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_var_type;

        /// <summary>
        /// Вид переменной
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_var_kind;
        /// <summary>
        /// Длина
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte var_length;

        /// <summary>
        /// Integer value slot; marshalled as U8 although declared as signed long, so the bit
        /// pattern is passed through unchanged.
        /// </summary>
        [MarshalAs(UnmanagedType.U8)]
        public long sint64_var_value;

        /// <summary>
        /// Floating-point value slot; uint8_var_type decides which of the two value fields is
        /// meaningful.
        /// </summary>
        [MarshalAs(UnmanagedType.R8)]
        public double double_var_value;

        /// <summary>
        /// Флаг чтения
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte can_be_read;

        /// <summary>
        /// Флаг записи.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte can_be_write;
    }
}
