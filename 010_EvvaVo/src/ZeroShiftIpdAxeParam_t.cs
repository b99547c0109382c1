namespace EvvaVo
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// параметры смещения в IPD сущности
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct ZeroShiftIpdAxeParam_t
    {
        /// <summary>
        /// смещения по осям
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = UnmanagedType.Struct)]
        public ZeroShiftOneAxisVal_t[] axe_values;
    };
}
