using System.Runtime.InteropServices;

namespace EvvaVo
{
    /// <summary>
    /// Parameters for debugging drivers.
    /// </summary>
    ///
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct IO_DBG_PARAMS_T
    {
        /// <summary>
        /// State of driver.
        /// </summary>
        /// 
        [MarshalAs(UnmanagedType.U4)]
        public DriverIoDbgStates state;

        /// <summary>
        /// Max count data to collect.
        /// </summary>
        /// 
        [MarshalAs(UnmanagedType.U4)]
        public uint max_count;

        /// <summary>
        /// Current number of data.
        /// </summary>
        /// 
        [MarshalAs(UnmanagedType.U4)]
        public uint data_number;
    }
}
