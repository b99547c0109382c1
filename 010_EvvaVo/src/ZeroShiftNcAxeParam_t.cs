namespace EvvaVo
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// параметры смещения в NC сущности(двухслойные nсmax)
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct ZeroShiftNcAxeParam_t
    {
        /// <summary>
        /// смещения по осям
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32, ArraySubType = UnmanagedType.Struct)]
        public ZeroShiftOneAxisVal_t[] axe_values;
    };
}
