namespace EvvaVo
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// таблица инструментов
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct ToolTable_t
    {
        /// <summary>
        /// размер текущего набора
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 ToolTableSize;

        /// <summary>
        /// nsmax количество инструментов
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256, ArraySubType = UnmanagedType.Struct)]
        public ToolParam_t[] Tools;
    };
}
