namespace EvvaVo
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Таблица смещения
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct ZeroShiftTable_t
    {
        /// <summary>
        /// таблица смещения в IPD сущности
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 192, ArraySubType = UnmanagedType.Struct)]
        public ZeroShiftIpdAxeParam_t[] wcs_zs_tables;

        /// <summary>
        /// таблица смещения (полное) в IPD сущности
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 192, ArraySubType = UnmanagedType.Struct)]
        public ZeroShiftIpdAxeParam_t[] wcs_tables;

        /// <summary>
        /// таблица смещения (полное) в NC сущности
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 192, ArraySubType = UnmanagedType.Struct)]
        public ZeroShiftNcAxeParam_t[] acs_tables;
    };
}
