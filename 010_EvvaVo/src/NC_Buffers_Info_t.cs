using System;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    /// <summary>
    /// Structure for present of the input/output/free space.
    /// </summary>
    /// 
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct NC_Buffers_Info_Data_t
    {
        /// <summary>
        /// Channel buffers info array.
        /// </summary>
        /// 
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public NC_Channel_Buffers_Info_Data_t[] channels;
    }

    /// <summary>
    /// Structure for present of the input/output/free space
    /// for the each channel.
    /// </summary>
    /// 
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct NC_Channel_Buffers_Info_Data_t
    {
        /// <summary>
        /// Is the channel enabled.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte is_chan_enabled;

        /// <summary>
        /// FEEDBACK.
        /// </summary>
        /// 
        public Buffer_Info_Data_t feedback;

        /// <summary>
        /// DRIVER_OUT.
        /// </summary>
        /// 
        public Buffer_Info_Data_t driver_out;

        /// <summary>
        /// DRIVER_IN.
        /// </summary>
        /// 
        public Buffer_Info_Data_t driver_in;

        /// <summary>
        /// INTERPOL.
        /// </summary>
        /// 
        public Buffer_Info_Data_t interpol;

        /// <summary>
        /// TRANS.
        /// </summary>
        /// 
        public Buffer_Info_Data_t trans;

        /// <summary>
        /// INTERPR.
        /// </summary>
        /// 
        public Buffer_Info_Data_t interpr;

        /// <summary>
        /// PREPRO.
        /// </summary>
        /// 
        public Buffer_Info_Data_t prepro;
    }
}
