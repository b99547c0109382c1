namespace EvvaVo
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// параметры контейнера инструмента
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct ToolContainerObject_t
    {
        /// <summary>
        /// определение контейнера
        /// </summary>
        [MarshalAs(UnmanagedType.Struct)]
        public ToolContainerDef_t cont_def;

        /// <summary>
        /// тип магазина
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public ToolMagazineType mag_type;

        /// <summary>
        /// режим обработки смены
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public ToolChangeMode change_mode;

        /// <summary>
        /// режим расчета коррекций длин
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public WearCalcTarget wear_calc;
        
        /// <summary>
        /// номер диска (если MG_TYPE= 2)
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte drive_num;

        /// <summary>
        /// номер канала (заодно с MG_TYPE= 2 и DRIVE_NUM)
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte chan_num;

        /// <summary>
        /// ёмкость
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public ushort capacity;        

        /// <summary>
        /// имя контейнера
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 30)]
        public byte[] name;

        /// <summary>
        /// резерв 
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public int reserve_i1;
        /// <summary>
        /// Reserve fields keep the packed size fixed: 4 + 4 + 8 + 8 bytes follow the name.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public int reserve_i2;
        [MarshalAs(UnmanagedType.R8)]
        public double reserve_d1;
        [MarshalAs(UnmanagedType.R8)]
        public double reserve_d2;
    };
}
