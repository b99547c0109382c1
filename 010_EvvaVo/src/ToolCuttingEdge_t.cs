namespace EvvaVo
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// параметры лезвия инструмента
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct ToolCuttingEdge_t
    {
        /// <summary>
        /// лезвие включено/выключено
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 active;

        /// <summary>
        /// резерв
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float reserve0;

        /// <summary>
        /// 1ая длина резца режущего инструмента
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float lenght1;

        /// <summary>
        /// 2ая длина резца режущего инструмента
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float lenght2;
        
        /// <summary>
        /// 3ья длина резца фрезерного инструмента
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float lenght3;
        
        /// <summary>
        /// радиус нижней части
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float radius;
        
        /// <summary>
        /// радиус верхней части
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float radius1;
        
        /// <summary>
        /// длина верхней части (высота)
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float H;
        
        /// <summary>
        /// высота средней части
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float h;
        
        /// <summary>
        /// длина нижней конической части
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float e;

        /// <summary>
        /// бета - задний угол на конце резца [рад]
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float beta;

        /// <summary>
        /// износ первой длины
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float wlenght1;

        /// <summary>
        /// износ второй длины
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float wlenght2;
        
        /// <summary>
        /// износ третьей длины
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float wlenght3;

        /// <summary>
        /// износ верхнего радиуса
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float wradius;
        
        /// <summary>
        /// износ нижнего радиуса
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float wradius1;
        
        /// <summary>
        /// резерв
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float reserve1;

        /// <summary>
        /// резерв
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float reserve2;

        /// <summary>
        /// резерв
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float reserve3;

        /// <summary>
        /// резерв
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float reserve4;

        /// <summary>
        /// резерв
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float reserve5;

        /// <summary>
        /// резерв
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float reserve6;

        /// <summary>
        /// позиция корректора для станков,
        /// ориентирующмх инструмент по линкейной оси
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte ToolEdgePos;

        /// <summary>
        /// выравнивание
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte dummy1;

        /// <summary>
        /// выравнивание
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 dummy2;

        /// <summary>
        /// угол наклона лезвия для станков,
        /// ориентирующих инструмент поворотом около линейно оси
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float angle;

        /// <summary>
        /// количество зубьев инструмента
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 teethcount;

        /// <summary>
        /// ресурс(предустановленное значение)
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float endurance;

        /// <summary>
        /// остаток ресурса
        /// </summary>
        [MarshalAs(UnmanagedType.R4)]
        public float endurance_rem;
    };
}
