namespace EvvaVo
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// структура значения смещения
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct ZeroShiftOneAxisVal_t
    {
        /// <summary>
        /// Значение для конкретной оси
        /// </summary>
        [MarshalAs(UnmanagedType.R8)]
        public double value;
    };
}
