namespace EvvaVo
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// параметры инструмента (одна запись таблицы инструментов ToolTable_t)
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct ToolParam_t
    {
        /// <summary>
        /// номер инструмента
        /// </summary>
        [MarshalAs(UnmanagedType.I2)]
        public short tool_number;

        /// <summary>
        /// имя инструмента (Unicode, 15 символов с завершающим нулём)
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
        public byte[] tool_name;

        /// <summary>
        /// группа инструмента
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public ToolGroupType tool_group;

        /// <summary>
        /// количество режущих кромок (1..4)
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte cutting_edge_count;

        /// <summary>
        /// контейнер, в котором находится инструмент
        /// </summary>
        [MarshalAs(UnmanagedType.Struct)]
        public ToolContainerDef_t tool_container;

        /// <summary>
        /// количество позиций, занимаемых в контейнере
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte tool_pos_count;

        /// <summary>
        /// выравнивание
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte dummy;

        /// <summary>
        /// индекс позиции в контейнере
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 tool_cont_index;

        /// <summary>
        /// режущие кромки
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.Struct)]
        public ToolCuttingEdge_t[] cutting_edge;

        public string ToolName
        {
            get { return tool_name == null ? "" : TextUtilites.GetUnicodeString(tool_name); }
        }
    };
}
