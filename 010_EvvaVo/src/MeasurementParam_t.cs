/*
 * Packed sequential measurement parameter block: a 32-bit size field, then four fixed arrays of
 * ChannelVariable structs, one for each direction of two axes.
 */
using System.Runtime.InteropServices;

namespace EvvaVo
{
    /// <summary>
    /// Parametrs for measurement.
    /// </summary>
    [System.Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MeasurementParam_t
    {
        /// <summary>
        /// Must be set on user side.
        /// </summary>
        /// 
        [MarshalAs(UnmanagedType.U4)]
        public uint size_of_struct;

        /// <summary>
        /// Each of the four arrays is marshaled inline as exactly eight ChannelVariable entries, so
        /// the struct's unmanaged size grows with ChannelVariable.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8, ArraySubType = UnmanagedType.Struct)]
        public ChannelVariable[] axis1Plus;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8, ArraySubType = UnmanagedType.Struct)]
        public ChannelVariable[] axis1Minus;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8, ArraySubType = UnmanagedType.Struct)]
        public ChannelVariable[] axis2Plus;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8, ArraySubType = UnmanagedType.Struct)]
        public ChannelVariable[] axis2Minus;
    }
}
