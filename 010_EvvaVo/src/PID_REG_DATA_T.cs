using System;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    /// <summary>
    /// Текущее состояние PID регулятора привода (как его отдаёт ядро).
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct PID_REG_DATA_T
    {
        [MarshalAs(UnmanagedType.I8)]
        public Int64 sint64_In;                // вход
        [MarshalAs(UnmanagedType.I8)]
        public Int64 sint64_PrevIn;            // предыдущий вход
        [MarshalAs(UnmanagedType.I8)]
        public Int64 sint64_int_counter_discr; // накопитель
        [MarshalAs(UnmanagedType.I8)]
        public Int64 sint64_PropOut;           // выход пропорц. части
        [MarshalAs(UnmanagedType.I8)]
        public Int64 sint64_IntOut;            // выход интегр. части
        [MarshalAs(UnmanagedType.I8)]
        public Int64 sint64_DiffOut;           // выход дифф. части
        [MarshalAs(UnmanagedType.I8)]
        public Int64 sint64_Out;               // выход
    }
}
