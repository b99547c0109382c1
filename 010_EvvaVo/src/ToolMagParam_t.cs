namespace EvvaVo
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// параметры магазина
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct ToolMagParam_t
    {
        /// <summary>
        /// описание магазина
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        [String16]
        public byte[] tool_mag_descr;        

        /// <summary>
        /// номер диска присутствует в ГДИ если MG_TYPE=1
        /// запоминается впервые в момент доступа к нему
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_ToolMagDriveNum;

        /// <summary>
        /// резерв
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        [Reserve]
        public byte uint8_reserve;
     };
}
