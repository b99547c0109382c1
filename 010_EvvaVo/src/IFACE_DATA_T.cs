/*
 * Builds a fixed-size, byte-packed request block for reading or writing a device parameter over a
 * bus. A request is addressed by bus address plus either an index and subindex or a parameter
 * type, set and number. Each Set method first calls Reset, then selects one interface type through
 * IfaceType and fills only the addressing fields that type uses, so no value from an earlier
 * request carries over. The typed properties are casts over the byte fields. Because this is a
 * struct, Reset and the Set methods change only the variable they are called on, so calling them
 * on a copy leaves the original unchanged.
 */
using System;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    [StructLayout(LayoutKind.Sequential, Pack = 1), Serializable]
    public struct IFACE_DATA_T
    {
        [MarshalAs(UnmanagedType.U4)] public uint version;
        [MarshalAs(UnmanagedType.U2)] public UInt16 size_of_struct;
        [MarshalAs(UnmanagedType.U2)] public UInt16 bus_addr;
        [MarshalAs(UnmanagedType.U1)] public byte type;
        [MarshalAs(UnmanagedType.U1)] public byte _res1;
        [MarshalAs(UnmanagedType.U1)] public byte _res2;
        [MarshalAs(UnmanagedType.U1)] public byte data_type;
        [MarshalAs(UnmanagedType.U1)] public byte param_type;
        [MarshalAs(UnmanagedType.U1)] public byte param_set;
        [MarshalAs(UnmanagedType.U1)] public byte is_list;
        [MarshalAs(UnmanagedType.U1)] public byte dbe;
        [MarshalAs(UnmanagedType.U2)] public UInt16 param_num;
        [MarshalAs(UnmanagedType.U1)] public byte struct_inst;
        [MarshalAs(UnmanagedType.U1)] public byte struct_elem;
        [MarshalAs(UnmanagedType.U2)] public UInt16 param_index;
        [MarshalAs(UnmanagedType.U1)] public byte param_subindex;
        [MarshalAs(UnmanagedType.U1)] public byte compl_access;
        [MarshalAs(UnmanagedType.U4)] public uint timeout_mks;
        /// <summary>
        /// ByValArray fields are stored inline at their SizeConst lengths, and Reset allocates them
        /// at exactly those lengths.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 256)] public byte[] res_data;
        [MarshalAs(UnmanagedType.U2)] public UInt16 size_of_data;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)] public byte[] data;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)] public byte[] res_data2;


        /// <summary>
        /// These are static, so they are not part of the marshalled layout. Values are in
        /// microseconds, so 700000 is 0.7 s. Changing the Rx value changes the timeout that every
        /// later Reset applies.
        /// </summary>
        public static uint DefaultEcatTxTimeoutMks = 200000;
        public static uint DefaultEcatRxTimeoutMks = 700000;

        public void Reset()
        {
            this.version = 1;
            // Marshal.SizeOf measures the declared packed layout, which is 1374 bytes with Pack =
            // 1 and fits in UInt16.
            this.size_of_struct = (UInt16)System.Runtime.InteropServices.Marshal.SizeOf(this);
            this.bus_addr = 0;
            this.type = 0;
            this._res1 = 0;
            this._res2 = 0;
            // Default codes for data type and dbe; SetOuter replaces data_type, and the DbeType
            // setter can replace dbe.
            this.data_type = 8;
            this.param_type = 0;
            this.param_set = 0;
            this.is_list = 0;
            this.dbe = 7;
            this.param_num = 0;
            this.struct_inst = 0;
            this.struct_elem = 0;
            this.param_index = 0;
            this.param_subindex = 0;
            this.compl_access = 0;
            // Every request gets the Rx timeout unless SetCoE is given another value.
            this.timeout_mks = DefaultEcatRxTimeoutMks;
            this.res_data = new byte[256];
            Array.Clear(this.res_data, 0, this.res_data.Length);
            this.size_of_data = 0;
            this.data = new byte[1024];
            Array.Clear(this.data, 0, this.data.Length);
            this.res_data2 = new byte[64];
            Array.Clear(this.res_data2, 0, this.res_data2.Length);
        }

        public IfaceDevTypes IfaceType
        {
            get { return (IfaceDevTypes)type; }
            set { type = (byte)value; }
        }

        public DriveParamDataType DataType
        {
            get { return (DriveParamDataType)data_type; }
            set { data_type = (byte)value; }
        }

        public SERCOS_PARAM_TYPE ParamType
        {
            get { return (SERCOS_PARAM_TYPE)param_type; }
            set { param_type = (byte)value; }
        }

        public bool IsList
        {
            // Any nonzero byte reads as true, and the setter stores only 1 or 0; CompleteAccess
            // works the same way.
            get { return is_list != 0; }
            set
            {
                if (value)
                    is_list = 1;
                else
                    is_list = 0;
            }
        }

        public SERCOS_DBE_TYPE DbeType
        {
            get { return (SERCOS_DBE_TYPE)dbe; }
            set { dbe = (byte)value; }
        }

        public bool CompleteAccess
        {
            get { return compl_access != 0; }
            set
            {
                if (value)
                    compl_access = 1;
                else
                    compl_access = 0;
            }
        }


        /// <summary>
        /// Outer requests are addressed by slave and index and also set the data type; the subindex
        /// stays 0.
        /// </summary>
        public void SetOuter(UInt16 slave_number, UInt16 param_index,
            DriveParamDataType data_type)
        {
            this.Reset();

            IfaceType = IfaceDevTypes.Outer;

            this.bus_addr = slave_number;
            this.param_index = param_index;
            this.DataType = data_type;
        }

        /// <summary>
        /// Short form with complete access off and the default Rx timeout.
        /// </summary>
        public void SetCoE(UInt16 slave_number, UInt16 param_index, byte param_subindex)
        {
            SetCoE(slave_number, param_index, param_subindex, false, DefaultEcatRxTimeoutMks);
        }

        public void SetCoE(UInt16 slave_number, UInt16 param_index, byte param_subindex,
            bool compl_access, uint timeout)
        {
            this.Reset();

            IfaceType = IfaceDevTypes.CoE;

            this.bus_addr = slave_number;
            this.param_index = param_index;
            this.param_subindex = param_subindex;
            this.CompleteAccess = compl_access;
            this.timeout_mks = timeout;
        }

        /// <summary>
        /// SetSoE and SetSercos2 fill the same fields and differ only in interface type; SetSercos3
        /// also sets the structure instance and element.
        /// </summary>
        public void SetSoE(UInt16 slave_number, SERCOS_PARAM_TYPE paramType,
            byte paramSet, ushort paramNum)
        {
            this.Reset();

            IfaceType = IfaceDevTypes.SoE;

            this.bus_addr = slave_number;
            this.ParamType = paramType;
            this.param_num = paramNum;
            this.param_set = paramSet;
        }

        public void SetEoE(UInt16 slave_number)
        {
            this.Reset();

            IfaceType = IfaceDevTypes.EoE;

            this.bus_addr = slave_number;
        }

        public void SetSercos2(UInt16 slave_number, SERCOS_PARAM_TYPE paramType,
            byte paramSet, ushort paramNum)
        {
            this.Reset();

            IfaceType = IfaceDevTypes.S2;

            this.bus_addr = slave_number;
            this.ParamType = paramType;
            this.param_num = paramNum;
            this.param_set = paramSet;
        }

        public void SetSercos3(UInt16 slave_number, SERCOS_PARAM_TYPE paramType,
            byte paramSet, ushort paramNum, byte struct_inst, byte struct_elem)
        {
            this.Reset();

            IfaceType = IfaceDevTypes.S3;

            this.bus_addr = slave_number;
            this.ParamType = paramType;
            this.param_num = paramNum;
            this.param_set = paramSet;
            this.struct_inst = struct_inst;
            this.struct_elem = struct_elem;
        }
    }
}
