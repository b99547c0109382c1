namespace EvvaVo
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// определение контейнера инструмента: тип и логический номер
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct ToolContainerDef_t
    {
        /// <summary>
        /// тип контейнера
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public ToolContainerType type;

        /// <summary>
        /// логический номер контейнера
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte number;

        public void Reset()
        {
            type = ToolContainerType.Null;
            number = 0;
        }

        public bool IsEqualTo(ToolContainerDef_t cont)
        {
            return type == cont.type && number == cont.number;
        }
    };
}
