using System;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// One drive parameter addressed through an interface (SERCOS, SoE, CoE, EoE, Outer, CAN):
    /// its identifier, name, value as written in a parameter file, and how the value is packed into
    /// an IFACE_DATA_T for ReadIfaceData/WriteIfaceData.
    /// </summary>
    public class DriveParamData
    {
        public IfaceDevTypes iface = IfaceDevTypes.None;
        /// <summary>
        /// 1-based drive number; 0 means no drive.
        /// </summary>
        public ushort driveNumber = 0;
        public string param_name = "";
        public string nativeStringValue = "";

        public SERCOS_PARAM_TYPE param_type = SERCOS_PARAM_TYPE.S;
        public byte param_set = 0;
        public ushort param_num = 0;
        public byte struct_inst = 0;
        public byte struct_elem = 0;

        public ushort param_index = 0;
        public byte param_subindex = 0;

        public DriveParamDataType data_type = DriveParamDataType.IntDec;
        public ushort size_of_data = 0;
        public SERCOS_ATTRIBUTE attribute = null;

        public string NativeStringValue
        {
            get { return nativeStringValue; }
            set { nativeStringValue = value; }
        }

        /// <summary>
        /// Identifier in the form the parameter files use: "S-0-0100" for SERCOS and SoE,
        /// "0x6040:0" for CoE, "0x0010" for Outer and CAN; empty for EoE and unknown interfaces.
        /// </summary>
        public string ParamID
        {
            get
            {
                switch (iface)
                {
                    case IfaceDevTypes.S2:
                    case IfaceDevTypes.SoE:
                        return BaseSercosDataConvertor.GetStringIdn16(BaseSercosDataConvertor.GetIdn16(param_type, param_set, param_num));
                    case IfaceDevTypes.S3:
                        return BaseSercosDataConvertor.GetStringIdn16(BaseSercosDataConvertor.GetIdn16(param_type, param_set, param_num))
                            + "." + struct_inst.ToString() + "." + struct_elem.ToString();
                    case IfaceDevTypes.CoE:
                        return "0x" + param_index.ToString("X4") + ":" + param_subindex.ToString();
                    case IfaceDevTypes.Outer:
                    case IfaceDevTypes.CAN:
                        return "0x" + param_index.ToString("X4");
                    default:
                        return "";
                }
            }
        }

        public virtual void Reset()
        {
            iface = IfaceDevTypes.None;
            driveNumber = 0;
            param_name = "";
            nativeStringValue = "";
            param_type = SERCOS_PARAM_TYPE.S;
            param_set = 0;
            param_num = 0;
            struct_inst = 0;
            struct_elem = 0;
            param_index = 0;
            param_subindex = 0;
            data_type = DriveParamDataType.IntDec;
            size_of_data = 0;
            attribute = null;
        }

        /// <summary>
        /// The attribute read from the drive for SERCOS parameters; for the others it is built from
        /// the data type and size (bits 16-17 item size, bits 20-22 display format).
        /// </summary>
        protected SERCOS_ATTRIBUTE GetAttribute()
        {
            if (attribute != null)
                return attribute;

            uint size_bits = 0;
            switch (size_of_data)
            {
                case 2: size_bits = 1; break;
                case 4: size_bits = 2; break;
                case 8: size_bits = 3; break;
            }
            return new SERCOS_ATTRIBUTE(((uint)data_type << 20) | (size_bits << 16));
        }

        /// <summary>
        /// Fills the request for this parameter of the device at bus_addr.
        /// </summary>
        public bool SetIfaceData(ref IFACE_DATA_T data, ushort bus_addr)
        {
            switch (iface)
            {
                case IfaceDevTypes.S2:
                    data.SetSercos2(bus_addr, param_type, param_set, param_num);
                    break;
                case IfaceDevTypes.S3:
                    data.SetSercos2(bus_addr, param_type, param_set, param_num);
                    data.IfaceType = IfaceDevTypes.S3;
                    data.struct_inst = struct_inst;
                    data.struct_elem = struct_elem;
                    break;
                case IfaceDevTypes.SoE:
                    data.SetSoE(bus_addr, param_type, param_set, param_num);
                    break;
                case IfaceDevTypes.CoE:
                    data.SetCoE(bus_addr, param_index, param_subindex);
                    break;
                case IfaceDevTypes.EoE:
                    data.SetEoE(bus_addr);
                    break;
                case IfaceDevTypes.Outer:
                case IfaceDevTypes.CAN:
                    data.SetOuter(bus_addr, param_index, data_type);
                    data.IfaceType = iface;
                    break;
                default:
                    return false;
            }
            data.DataType = data_type;
            data.size_of_data = size_of_data;
            return true;
        }

        public string GetStringValue(ref IFACE_DATA_T data)
        {
            string s;
            if (data.data == null || data.size_of_data == 0)
                return "";
            byte[] bytes = new byte[data.size_of_data];
            Array.Copy(data.data, bytes, Math.Min(bytes.Length, data.data.Length));
            if (!DriveParamDataConvertor.GetStringValuesFromBytes(bytes, 0, GetAttribute(), out s))
                return "";
            return s;
        }

        public bool SetStringValue(string value, ref IFACE_DATA_T data)
        {
            byte[] bytes;
            if (!DriveParamDataConvertor.GetBytesFromStringValues(value, GetAttribute(), out bytes) || bytes == null
                || data.data == null || bytes.Length > data.data.Length)
                return false;
            Array.Copy(bytes, data.data, bytes.Length);
            data.size_of_data = (ushort)bytes.Length;
            return true;
        }
    }
}
