using System;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    /// <summary>
    /// PID регулятор привода: коэффициенты и текущее состояние; шесть таких блоков подряд
    /// составляют DRIVE_REG_DATA_EX_T.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PID_REG_DATA_EX_T
    {
        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_k_prop;       // пропорц. коэфф. в миллионных долях
        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_k_int;        // интегр. коэфф.
        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_k_diff;       // дифф. коэфф.
        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_k_in_int_lim; // порог работы (0 - нет ограничения)

        public PID_REG_DATA_T prd;
    }
}
