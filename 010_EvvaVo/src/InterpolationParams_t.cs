using System.Runtime.InteropServices;

namespace EvvaVo
{
    /// <summary>
    /// Параметры, количество и значения которых зависят от изменений в интерполяторе.
    /// </summary>
    /// 
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct InterpolationParams_t
    {
        /// <summary>
        /// Режим программируемой ориентации траектории рабочего инструмента.
        /// </summary>
        /// 
        [MarshalAs(UnmanagedType.U1)]
        public OrientationMotionMode ori_motion_mode;

        /// <summary>
        /// Тип задания угла колебания траектории рабочего инструмента.
        /// </summary>
        /// 
        [MarshalAs(UnmanagedType.U1)]
        public OrientationAnglesType ori_type;

        /// <summary>
        /// Тип задания направления ориентации - координаты стола или инструмента.
        /// </summary>
        /// 
        [MarshalAs(UnmanagedType.U1)]
        public OrientationBase ori_base;

        /// <summary>
        /// Индекс системы координат детали (WCS).
        /// </summary>
        /// 
        [MarshalAs(UnmanagedType.I4)]
        public int wcs_index;

        /// <summary>
        /// Индекс таблицы смещения нуля станка.
        /// </summary>
        /// 
        [MarshalAs(UnmanagedType.I4)]
        public int zeroshift_index;

        /// <summary>
        /// Признак технологического смещения нуля станка.
        /// </summary>
        /// 
        [MarshalAs(UnmanagedType.U1)]
        public byte rtcp_on;

        /// <summary>
        /// Выбранная плоскость интерполяции дуг окружностей.
        /// </summary>
        /// 
        [MarshalAs(UnmanagedType.U4)]
        public uint selected_plane;

        /// <summary>
        /// Индекс выделенного инструмента (для зеркала).
        /// </summary>
        /// 
        [MarshalAs(UnmanagedType.U4)]
        public uint tool_index;

        /// <summary>
        /// Индекс текущей кромки выбранного инструмента.
        /// </summary>
        /// 
        [MarshalAs(UnmanagedType.U4)]
        public uint tool_edge_index;

        /// <summary>
        /// Режим компенсации.
        /// </summary>
        /// 
        [MarshalAs(UnmanagedType.U4)]
        public uint tool_compens_mode;

        /// <summary>
        /// Вектор, перпендикулярный плоскости, в которой находится след центра инструмента (зеркало F241).
        /// </summary>
        /// 
        [MarshalAs(UnmanagedType.U4)]
        public int const_tool_plane;

        /// <summary>
        /// Режим управления подачей.
        /// </summary>
        /// 
        [MarshalAs(UnmanagedType.U1)]
        private FeedControlType feed_control;

        /// <summary>
        /// Кривые подач.
        /// </summary>
        /// 
        [MarshalAs(UnmanagedType.U1)]
        private FeedCurveType feed_curve;

        /// <summary>
        /// Режущие кромки инструмента.
        /// </summary>
        /// 
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4, ArraySubType = UnmanagedType.Struct)]
        public ToolCuttingEdge_t[] tool_edges;
    }
}
