using System;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    /// <summary>
    /// Машинные параметры оси (образ блока ядра, побайтно без выравнивания).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public struct AxisMachParam_t
    {
        /// <summary>
        /// Pack = 1 means no padding. The field order and sizes must match the kernel block byte
        /// for byte: 64+32+4+24+8+4+4+20+4 = 164 bytes. Arrays must have exactly SizeConst elements
        /// when marshalled, or marshalling throws ArgumentException.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        [String16]
        public Byte[] ax_descr;                         // описание оси
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        [String16]
        public Byte[] m_axname;                         // имя оси
        [MarshalAs(UnmanagedType.U1)]
        public Byte m_nChanNum;                         // номер канала
        [MarshalAs(UnmanagedType.U1)]
        public Byte m_nChanAxNum;                       // номер оси в канале
        [MarshalAs(UnmanagedType.U1)]
        public Byte m_InitMotionType;                   // CommonMotionType
        [MarshalAs(UnmanagedType.U1)]
        public Byte m_InitUnitType;                     // CommonUnitType
        [MarshalAs(UnmanagedType.R8)]
        public Double m_dMaxJogVel_mm_sec;
        [MarshalAs(UnmanagedType.R8)]
        public Double m_dMaxJogVelAccelerated_mm_sec;
        [MarshalAs(UnmanagedType.R8)]
        public Double m_dMaxJogAccel_mm_sec2;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 m_LeftEndPos;                      // левая граница, дискреты
        [MarshalAs(UnmanagedType.I4)]
        public Int32 m_RightEndPos;                     // правая граница, дискреты
        [MarshalAs(UnmanagedType.U1)]
        public Byte bool_pos_adjust_enable;
        [MarshalAs(UnmanagedType.U1)]
        public Byte bool_dont_needs_reference;
        [MarshalAs(UnmanagedType.U1)]
        public Byte m_can_be_diam_prog;
        /// <summary>
        /// This reserve byte keeps sint32_backlash_compensation at offset 136. Removing it shifts
        /// every later field.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        [Reserve]
        public Byte uint8_reserve;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 sint32_backlash_compensation;      // компенсация люфта, дискреты
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_default_imp_jog_value;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_default_cont_jog_value;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_default_pos_discr;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_default_acc_imp_jog_value;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_default_acc_cont_jog_value;
        [MarshalAs(UnmanagedType.R4)]
        public Single fl_default_spindle_speed;
    }
}
