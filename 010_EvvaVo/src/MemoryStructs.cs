/*
 * Byte-packed structs for exchanging buffer status, channel stop data and serial port parameters
 * with unmanaged memory. With Pack = 1 each field directly follows the previous one, so multi-byte
 * fields can sit on odd offsets, and any type or length change moves every later field. Inline
 * arrays are marshalled as exactly their SizeConst elements. They are null in a
 * default-constructed instance, so they must be allocated before marshalling.
 */
using System;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    /// <summary>
    /// Marshals as 10 bytes: two 4-byte sizes at offsets 0 and 4, then one byte each at 8 and 9.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    public struct Buffer_Info_Data_t
    {

        [MarshalAs(UnmanagedType.U4)]
        public UInt32 data_size;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 buf_size;
        [MarshalAs(UnmanagedType.U1)]
        public Byte isPipeEmpty;
        [MarshalAs(UnmanagedType.U1)]
        public Byte isPipeBusy;

    }

    /// <summary>
    /// Fixed-length fields run from offset 0 up to filepos at 689; every offset after filepos also
    /// depends on the marshalled size of DRV_DATA_FPOS_T.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct CH_STOP_DATA_T
    {

        [MarshalAs(UnmanagedType.U4)]
        public UInt32 size_of_struct;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_chan_index;
        /// <summary>
        /// Eight one-byte fields fill offsets 8 to 15, so uint32_dtStopDataTime lands on offset 16.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_stop_data_active;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_stop_data_run;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_leave_reset;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_chan_mode;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_chan_state;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_r1;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_r2;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_r3;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_dtStopDataTime;
        /// <summary>
        /// Sixteen signed 4-byte values, 64 bytes, at offsets 20 to 83.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public Int32[] stop_pos;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public Byte[] uint8_add_data;
        /// <summary>
        /// The five 4-byte version fields fill offsets 148 to 167.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_nc_major_version;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_nc_minor_version;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_nc_mp_major_version;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_nc_mp_minor_version;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_nc_fs_version;
        /// <summary>
        /// A raw 512-byte buffer at offsets 168 to 679; the marshaller does not treat it as a
        /// string.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        public Byte[] filename;
        [MarshalAs(UnmanagedType.U1)]
        public Byte uint8_file_type;
        /// <summary>
        /// Starts at offset 681, right after the one-byte uint8_file_type, so this UInt32 is
        /// unaligned.
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_file_size;
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 uint32_dtFileLastDataChange;
        public DRV_DATA_FPOS_T filepos;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public Int16[] g_vector_sint16;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)]
        public Byte[] uint8_g_reserve;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public Int16[] m_vector_sint16;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        public Byte[] uint8_m_reserve;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public Byte[] sp_ax_nums;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public Double[] sp_vel_dbl;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public Int16[] t_vector_sint16;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public Byte[] uint8_t_reserve;
        [MarshalAs(UnmanagedType.U1)]
        public Byte kinematics;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public Byte[] prog_coord_idx;
        /// <summary>
        /// Unlike prog_coord_idx, these sixteen entries are signed bytes and can hold negative
        /// values.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public SByte[] ax_nums;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public Byte[] uint8_reserve;
    }

    /// <summary>
    /// Marshals as 44 bytes: 24 bytes up to port_address, four more at 26 and 30, 34 and 38, then
    /// six single bytes.
    /// </summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack=1)]
    public struct COMPortMachParam_t
    {
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_deviceID;
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 uint16_vendorID;
        /// <summary>
        /// Despite its name, this is marshalled as a signed 32-bit integer.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public Int32 uint32_slotNum;
        /// <summary>
        /// Sixteen raw bytes at offsets 8 to 23, not a marshalled string.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        [String8]
        public Byte[] port_name; 
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 port_address;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 port_speed;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 port_interval_timeout;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 port_start_timeout;		
        [MarshalAs(UnmanagedType.U1)]
        public Byte port_parity;  
        [MarshalAs(UnmanagedType.U1)]
        public Byte port_stopbits; 
        [MarshalAs(UnmanagedType.U1)]
        public Byte port_databits; 		
        [MarshalAs(UnmanagedType.U1)]
        public Byte port_activity; //If word - exchange is on
        /// <summary>
        /// The raw byte has to be cast to COMPortType; values above 2 have no named member.
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public Byte port_type; //see enum COMPortType
        [MarshalAs(UnmanagedType.U1)]
        [Reserve]
        public Byte reserved;
    }
}
