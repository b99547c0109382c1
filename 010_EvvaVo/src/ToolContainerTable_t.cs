namespace EvvaVo
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// таблица контейнеров инструмента
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct ToolContainerTable_t
    {
        /// <summary>
        /// размер текущего набора
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 TableSize;

        /// <summary>
        /// описание конкретных контейнеров
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16, ArraySubType = UnmanagedType.Struct)]
        public ToolContainerObject_t[] Containers;
    };
}
