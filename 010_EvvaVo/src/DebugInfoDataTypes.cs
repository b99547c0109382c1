/*
 * Byte-packed sequential classes laid out for exchange with native code: a client descriptor, plus
 * debug-measurement blocks for the NC core, SoftPLC, EtherCAT and the driver. Each measurement
 * block pairs a flags class, with one byte per measurement or signal slot, and a signals class of
 * Int32 values whose timing fields are named in microseconds, under a container that owns one of
 * each. Constructors leave scalars at zero and allocate each array at its SizeConst length, so a
 * fresh instance already has the shape the marshaller lays out. AllDbgData_t combines the driver,
 * SoftPLC and NC containers.
 */
using System;
using System.Security.Cryptography;
using System.Runtime.InteropServices;

namespace EvvaVo {
    /// <summary>
    /// With Pack = 1 the native image is 4 + 4 + 4 + 500 = 512 bytes, with no padding.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable()]
    public class NcCommClientData_t {

        protected const int res_len = 500;

        [MarshalAs(UnmanagedType.U4)]
        protected uint size_of_struct;   /* !< Structure size */
        [MarshalAs(UnmanagedType.U4)]
        protected uint version;          /* !< data structure version */
        [MarshalAs(UnmanagedType.U4)]
        protected UInt32 client_index;        // Индекс клиента
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = res_len)]
        protected byte[] reserved;

        /// <summary>
        /// Конструктор полей для обмена по PC_IOCTL
        /// </summary>
        public NcCommClientData_t() {
            // The fields are protected and exposed only through read-only getters, so any nonzero
            // size, version or client index has to be written by a subclass or by unmarshalling
            // into the object.
            size_of_struct = 0;
            version = 0;
            client_index = 0;
            reserved = new byte[res_len];
        }

        public uint SizeOfStruct {
            get { return size_of_struct; }
        }
        public uint Version {
            get { return version; }
        }
        public UInt32 ClientIndex {
            get { return client_index; }
        }
    }

    #region Информация об устройствах на периферийной шине

    /// <summary>
    /// NC core flags take 1 + 1 + 6 = 8 bytes packed; uint8_use_sig has six entries, matching the
    /// six signals in NcDbgDataSignals_t.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable()]
    public class NcDbgDataFlags_t {
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_meas_tick;
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_meas_worktime;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public byte[] uint8_use_sig;

        public NcDbgDataFlags_t() {
            this.uint8_meas_tick = 0;
            this.uint8_meas_worktime = 0;
            this.uint8_use_sig = new byte[6];
        }
    }

    /// <summary>
    /// Packed to 4 + 4 + 6 × 4 = 32 bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable()]
    public class NcDbgDataSignals_t {
        [MarshalAs(UnmanagedType.I4)]
        public Int32 tick_mks;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 worktime_mks;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public Int32[] signals;
        public NcDbgDataSignals_t() {
            this.tick_mks = 0;
            this.worktime_mks = 0;
            this.signals = new Int32[6];
        }
   }

    /// <summary>
    /// Field order matters for the sequential layout: flags come before signals.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable()]
    public class NcDbgData_t {
        public NcDbgDataFlags_t flags;
        public NcDbgDataSignals_t signals;

        public NcDbgData_t() {
            this.flags = new NcDbgDataFlags_t();
            this.signals = new NcDbgDataSignals_t();
        }
    }

    #region SoftPLC

    /// <summary>
    /// SoftPLC flags add io read and io write measurement bytes to the tick and worktime ones, 4 +
    /// 8 = 12 bytes packed, with eight signal bytes matching SoftPlcDbgDataSignals_t.signals.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable()]
    public class SoftPlcDbgDataFlags_t {
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_meas_tick;
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_meas_worktime;
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_meas_io_read;
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_meas_io_write;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] uint8_use_sig;

        public SoftPlcDbgDataFlags_t() {
            this.uint8_meas_tick = 0;
            this.uint8_meas_worktime = 0;
            this.uint8_meas_io_read = 0;
            this.uint8_meas_io_read = 0;
            this.uint8_use_sig = new byte[8];
        }
    }

    /// <summary>
    /// Four Int32 timings followed by eight signals: 16 + 32 = 48 bytes packed.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable()]
    public class SoftPlcDbgDataSignals_t {
        [MarshalAs(UnmanagedType.I4)]
        public Int32 tick_mks;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 worktime_mks;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 io_read_mks;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 io_write_mks;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public Int32[] signals;
        public SoftPlcDbgDataSignals_t() {
            this.tick_mks = 0;
            this.worktime_mks = 0;
            this.io_read_mks = 0;
            this.io_write_mks = 0;
            this.signals = new Int32[8];
        }
    }

    /// <summary>
    /// Container for the SoftPLC pair; it is the softPlcDbgData member of AllDbgData_t.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable()]
    public class SoftPlcDbgData_t {
        public SoftPlcDbgDataFlags_t flags;
        public SoftPlcDbgDataSignals_t signals;

        public SoftPlcDbgData_t() {
            this.flags = new SoftPlcDbgDataFlags_t();
            this.signals = new SoftPlcDbgDataSignals_t();
        }
    }

    #endregion

    #region EtherCAT

    /// <summary>
    /// Same field layout as SoftPlcDbgDataFlags_t, 12 bytes packed, but declared as a separate
    /// type.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable()]
    public class EthercatDbgDataFlags_t {
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_meas_tick;
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_meas_worktime;
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_meas_io_read;
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_meas_io_write;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] uint8_use_sig;

        public EthercatDbgDataFlags_t() {
            this.uint8_meas_tick = 0;
            this.uint8_meas_worktime = 0;
            this.uint8_meas_io_read = 0;
            this.uint8_meas_io_read = 0;
            this.uint8_use_sig = new byte[8];
        }
    }

    /// <summary>
    /// Same 48-byte packed layout as SoftPlcDbgDataSignals_t.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable()]
    public class EthercatDbgDataSignals_t {
        [MarshalAs(UnmanagedType.I4)]
        public Int32 tick_mks;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 worktime_mks;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 io_read_mks;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 io_write_mks;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public Int32[] signals;
        public EthercatDbgDataSignals_t() {
            this.tick_mks = 0;
            this.worktime_mks = 0;
            this.io_read_mks = 0;
            this.io_write_mks = 0;
            this.signals = new Int32[8];
        }
    }

    /// <summary>
    /// Pairs the EtherCAT flags and signals in the same flags-then-signals order as the other
    /// containers.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable()]
    public class EthercatDbgData_t {
        public EthercatDbgDataFlags_t flags;
        public EthercatDbgDataSignals_t signals;

        public EthercatDbgData_t() {
            this.flags = new EthercatDbgDataFlags_t();
            this.signals = new EthercatDbgDataSignals_t();
        }
    }

    #endregion

    #region Драйверовский

    /// <summary>
    /// Driver flags name their two measurements after the NC tick and worktime and carry ten signal
    /// bytes: 2 + 10 = 12 bytes packed.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable()]
    public class DRV_DBG_DATA_FLAGS {
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_meas_nc_tick;
        [MarshalAs(UnmanagedType.U1)]
        public byte uint8_meas_nc_worktime;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] uint8_use_sig;
        public DRV_DBG_DATA_FLAGS() {
            this.uint8_meas_nc_tick = 0;
            this.uint8_meas_nc_worktime = 0;
            this.uint8_use_sig = new byte[10];
        }
    }

    /// <summary>
    /// Two Int32 NC measurements followed by ten signals: 8 + 40 = 48 bytes packed; both this array
    /// and uint8_use_sig in DRV_DBG_DATA_FLAGS have ten entries.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable()]
    public class DRV_DBG_DATA_SIGNALS {
        [MarshalAs(UnmanagedType.I4)]
        public Int32 meas_nc_tick;
        [MarshalAs(UnmanagedType.I4)]
        public Int32 meas_nc_worktime;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public Int32[] signals;

        public DRV_DBG_DATA_SIGNALS() {
            this.meas_nc_tick = 0;
            this.meas_nc_worktime = 0;
            this.signals = new Int32[10];
        }
    }

    /// <summary>
    /// Container used as drvDbgData, the first member of AllDbgData_t.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable()]
    public class DRV_DBG_DATA_T {
        public DRV_DBG_DATA_FLAGS flags;
        public DRV_DBG_DATA_SIGNALS signals;

        public DRV_DBG_DATA_T() {
            this.flags = new DRV_DBG_DATA_FLAGS();
            this.signals = new DRV_DBG_DATA_SIGNALS();
        }
    }

    #endregion

    #endregion
}
