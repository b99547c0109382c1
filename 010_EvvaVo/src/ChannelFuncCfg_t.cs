/*
 * Marshals as one 8-byte record: type and byte_param at offsets 0 and 1, number at 2 and int_param
 * at 4.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace EvvaVo
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ChannelFuncCfg_t
    {
        [MarshalAs(UnmanagedType.U1)]
        public Byte type; // enum ChanFuncTypes

        [MarshalAs(UnmanagedType.U1)]
        public Byte byte_param;

        [MarshalAs(UnmanagedType.U2)]
        public UInt16 number;

        [MarshalAs(UnmanagedType.I4)]
        public Int32 int_param;
    }
}
