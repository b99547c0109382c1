/*
 * Parses one data line of a TC2 startup list into a drive parameter: its startup phase and write
 * access, interface, name, identifier and raw value bytes. ParseParamLine splits the line into
 * five fields and handles the transition and protocol columns itself. It then hands the index and
 * data columns to ParseParam_CoE, ParseParam_SoE or ParseParam_EoE. Each of these sets the header
 * or identifier, stores the value through AddValue, and records the data type, item size and
 * lengths. Failures come back as ErrorCodes, with exceptions logged rather than thrown, and
 * CheckProperties and CheckValues accept every parameter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvvaVo
{
    [System.ComponentModel.TypeConverter(typeof(PropertySorter))]
    [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
    public class Tc2DriveParameter : DriveParameter
    {
        /// <summary>
        /// Tokens for the Transition and Protocol columns. The PS forms put the parameter into the
        /// PreOp phase and the SO forms into Cycle; "&lt;IP, PS&gt;" additionally grants Boot write
        /// access.
        /// </summary>
        public sealed class Tags
        {
            public const string DriveParam_NoValue = "--";

            public const string DriveParam_Startup_PS = "PS";
            public const string DriveParam_Startup_mandPS = "<PS>";
            public const string DriveParam_Startup_mandIPPS = "<IP, PS>";
            public const string DriveParam_Startup_SO = "SO";
            public const string DriveParam_Startup_mandSO = "<SO>";
            public const string DriveParam_Startup_CoE = "CoE";
            public const string DriveParam_Startup_SoE = "SoE";
            public const string DriveParam_Startup_EoE = "EoE";
        }

        /// <summary>
        /// Current data length, set by each value parser to the same value as _max_data_len.
        /// </summary>
        protected ushort _cur_data_len;

        public Tc2DriveParameter(DriveParameters parameters) : base(parameters) { }

        /// <summary>
        /// Both checks accept any parameter, so Tc2Convertor rejects a line only when parsing or
        /// adding it fails.
        /// </summary>
        public override ErrorCodes CheckProperties()
        {
            return ErrorCodes.NoError;
        }

        public override ErrorCodes CheckValues()
        {
            return ErrorCodes.NoError;
        }

        public virtual ErrorCodes ParseParamLine(string line)
        {
            string[] strs = null;
            ErrorCodes ecs = ErrorCodes.NoError;

            try
            {
                // A fresh identifier is created for every line. The SoE path fills it from the
                // index column through TryParseStringParamID_S3, and the EoE path replaces it with
                // another new one.
                this._dp_sercos_header = new SercosParameterID();

                // The line is split into at most five fields, so semicolons inside the last column
                // stay part of the name; fewer than five fields is an error. "PS;CoE;1000:01;0x12
                // x;Speed" gives transition PS, protocol CoE, index 1000:01, data "0x12 x" and
                // name Speed.
                strs = line.Split(new string[] { ";" }, 5, StringSplitOptions.None);
                if (strs.Count() != 5)
                {
                    return ErrorCodes.Error_startup_param_iface;
                }

                // ID type
                if ((ConvertorBase.IsTag(strs[0], Tags.DriveParam_Startup_PS)) ||
                    (ConvertorBase.IsTag(strs[0], Tags.DriveParam_Startup_mandPS)) ||
                    (ConvertorBase.IsTag(strs[0], Tags.DriveParam_Startup_mandIPPS))
                    )
                {
                    // The PS forms set the startup phase to PreOp and add PreOp write access.
                    this._startup_prop.startup_phase = CommunicationPhases.PreOp;
                    this._write_access |= CommunicationPhases.PreOp;
                    if (ConvertorBase.IsTag(strs[0], Tags.DriveParam_Startup_mandIPPS))
                        this._write_access |= CommunicationPhases.Boot;

                    // mandatory PS
                    this._attribute.Attribute += 0x20000000u;
                    this._attribute.Attribute += 0x40000000u;
                }

                else if ((ConvertorBase.IsTag(strs[0], Tags.DriveParam_Startup_SO)) ||
                        (ConvertorBase.IsTag(strs[0], Tags.DriveParam_Startup_mandSO))
                        )
                {
                    // The SO forms use Cycle for both the startup phase and the write access.
                    this._startup_prop.startup_phase = CommunicationPhases.Cycle;
                    this._write_access |= CommunicationPhases.Cycle;

                    // mandatory SO
                    this._attribute.Attribute += 0x10000000u;
                }

                else
                    return ErrorCodes.Error_startup_param_iface;

                // interface type
                if (ConvertorBase.IsTag(strs[1], Tags.DriveParam_Startup_CoE))
                    this._iface = IfaceDevTypes.CoE;
                else if (ConvertorBase.IsTag(strs[1], Tags.DriveParam_Startup_SoE))
                    this._iface = IfaceDevTypes.SoE;
                else if (ConvertorBase.IsTag(strs[1], Tags.DriveParam_Startup_EoE))
                    this._iface = IfaceDevTypes.EoE;
                else
                    return ErrorCodes.Error_startup_param_iface;

                // name
                _param_name = strs[4];
                // number
                this._startup_prop.startup_number = (ushort)this._parameters.ParamCount;

                // enable
                this._enable = true;

                // The protocol column has already limited the interface to CoE, SoE or EoE. The
                // name comes from the fifth column. The startup number is the collection's
                // ParamCount at parse time, which is before Tc2Convertor adds this parameter.
                switch (this._iface)
                {
                    case IfaceDevTypes.CoE:
                        ecs = ParseParam_CoE(strs[2], strs[3]);
                        break;
                    case IfaceDevTypes.SoE:
                        ecs = ParseParam_SoE(strs[2], strs[3]);
                        break;
                    case IfaceDevTypes.EoE:
                        ecs = ParseParam_EoE(strs[2], strs[3]);
                        break;

                    default:
                        ecs = ErrorCodes.Error_startup_param_iface;
                        _enable = false;
                        break;
                }
            }

            catch (Exception ex)
            {
                // Any exception, for example from a null line, is logged and reported as
                // Error_startup_file_parse_param.
                Logger.LogException(ex);
                ecs = ErrorCodes.Error_startup_file_parse_param;
            }

            if (ErrorCodes.NoError != ecs)
            {
                return ecs;
            }


            return ErrorCodes.NoError;
        }

        protected virtual ErrorCodes ParseParam_CoE(string str_id, string str_val)
        {
            ErrorCodes ecs = ErrorCodes.NoError;

            // The index column must split on ':' into two non-empty parts: "1000:01" passes,
            // "1000:" and "1000" do not. SetHeader_CoE then receives the whole column, and
            // ParseValue_CoE stores the data.
            try
            {
                // parse index.subindex
                if (str_id.Split(new string[] { ":" }
                    , 2, StringSplitOptions.RemoveEmptyEntries).Length != 2)
                {
                    return ErrorCodes.Error_startup_file_parse_param;
                }
                ecs = SetHeader_CoE(str_id);
                if (ErrorCodes.NoError != ecs)
                {
                    return ecs;
                }

                ecs = ParseValue_CoE(str_val);
                if (ErrorCodes.NoError != ecs)
                {
                    return ecs;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.Error_startup_file_parse_param;
            }


            return ErrorCodes.NoError;
        }

        protected virtual ErrorCodes ParseValue_CoE(string str_val)
        {
            string[] strs = null;
            ErrorCodes ecs = ErrorCodes.NoError;

            ushort chnum = 0;
            byte[] bytes = null;
            uint val_32 = 0;

            try
            {
                // The data column must hold at least two space-separated tokens, and only the
                // first is used. A first token shorter than two characters makes Substring throw,
                // and the catch reports that as Error_startup_file_parse_param.
                strs = str_val.Split(new string[] { " " }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (strs.Length != 2)
                {
                    return ErrorCodes.Error_startup_file_parse_param;
                }

                string str = strs[0].Trim();

                if (str.Substring(0, 2) != "0x")
                {
                    return ErrorCodes.Error_startup_file_parse_param;
                }
                // CoE values are always hex. The data type code is shifted left by 20 bits and
                // ORed into the attribute.
                this._data_type = DriveParamDataType.UIntHex;

                val_32 = (byte)this._data_type;
                val_32 <<= 20;
                this._attribute.Attribute |= val_32;

                str = str.Remove(0, 2);
                // The number of digits after 0x sets the byte count: 2 digits give 1 byte, 4 give
                // 2 and 8 give 4, and the 2- and 4-byte cases each OR their own flag into the
                // attribute. Any other length is rejected, so "0x1234" yields chnum 2 and "0x123"
                // fails.
                switch (str.Length)
                {
                    case 2:
                        chnum = 1;
                        break;
                    case 4:
                        chnum = 2;
                        this._attribute.Attribute |= 0x10000u;
                        break;
                    case 8:
                        chnum = 4;
                        this._attribute.Attribute |= 0x20000u;
                        break;
                    default:
                        return ErrorCodes.Error_startup_file_parse_param;
                }


                // The hex digits become chnum bytes, which are stored. Item size and both lengths
                // are then set to that byte count.
                if (!BaseInvariantDataConvertor.GetBytesFromHexString(str, chnum, out bytes))
                {
                    return ErrorCodes.Error_startup_param_add_value_pasre_values;
                }

                ecs = AddValue(bytes);
                if (ErrorCodes.NoError != ecs)
                {
                    return ecs;
                }
                this._item_size = (byte)chnum;

                //коррекция длины в параметре
                _cur_data_len = chnum;
                _max_data_len = chnum;

            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.Error_startup_file_parse_param;
            }


            return ErrorCodes.NoError;
        }

        protected virtual ErrorCodes ParseParam_EoE(string str_id, string str_val)
        {
            ErrorCodes ecs = ErrorCodes.NoError;

            this._iface = IfaceDevTypes.EoE;

            byte[] bytes = null;
            uint val_32 = 0;
            ushort len = 0;

            try
            {

                // id == 0
                this._dp_sercos_header = new SercosParameterID();

                // parse text
                if (!BaseInvariantDataParser.TryParseBin(str_val, out bytes)
                    || (null == bytes)
                    || (0 == bytes.Length))
                {
                    return ErrorCodes.Error_startup_param_add_value_pasre_values;
                }

                ecs = AddValue(bytes);
                if (ErrorCodes.NoError != ecs)
                {
                    return ecs;
                }

                this._data_type = DriveParamDataType.UIntHex;
                this._item_size = 1;
                val_32 = (byte)this._data_type;
                val_32 <<= 20;
                this._attribute.Attribute |= val_32;
                this._attribute.Attribute |= 0x40000u;

                //коррекция длины в параметре
                len = (ushort)bytes.Length;
                _cur_data_len = len;
                _max_data_len = len;
            }

            catch (Exception ex)
            {
                // Unlike the CoE and SoE parsers, an exception here is reported as GenericError.
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }


            return ErrorCodes.NoError;

        }


        /// <summary>
        /// Maps a group letter to its number, 'A' to 1 through 'P' to 16. Lowercase letters and any
        /// other character give GenericError with ccd_num left at 0.
        /// </summary>
        protected virtual ErrorCodes GetCCDnum(char symb, ref byte ccd_num)
        {
            ccd_num = 0;

            switch (symb)
            {
                case 'A':
                    ccd_num = 1;
                    break;
                case 'B':
                    ccd_num = 2;
                    break;
                case 'C':
                    ccd_num = 3;
                    break;
                case 'D':
                    ccd_num = 4;
                    break;
                case 'E':
                    ccd_num = 5;
                    break;
                case 'F':
                    ccd_num = 6;
                    break;
                case 'G':
                    ccd_num = 7;
                    break;
                case 'H':
                    ccd_num = 8;
                    break;
                case 'I':
                    ccd_num = 9;
                    break;
                case 'J':
                    ccd_num = 10;
                    break;
                case 'K':
                    ccd_num = 11;
                    break;
                case 'L':
                    ccd_num = 12;
                    break;
                case 'M':
                    ccd_num = 13;
                    break;
                case 'N':
                    ccd_num = 14;
                    break;
                case 'O':
                    ccd_num = 15;
                    break;
                case 'P':
                    ccd_num = 16;
                    break;
                default:
                    return ErrorCodes.GenericError;

            }

            return ErrorCodes.NoError;
        }

        protected virtual ErrorCodes ParseParam_SoE(string str_id, string str_val)
        {
            string str = str_id;
            string str_ccd = "";
            string[] strs = null;
            ErrorCodes ecs = ErrorCodes.NoError;

            // ccd grooup selection id
            strs = str_id.Split(new string[] { " (" }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (strs.Length > 1)
            {
                str = strs[0];
                str_ccd = strs[1];
            }

            // set id
            if (!this._dp_sercos_header.TryParseStringParamID_S3(str))
                return ErrorCodes.Error_startup_file_parse_param;

            // set header
            ecs = SetHeader(this._dp_sercos_header, IfaceDevTypes.SoE);
            if (ErrorCodes.NoError != ecs)
            {
                return ecs;
            }

            // ccd group selection id
            if (null != str_ccd && str_ccd.Length > 1 && str_ccd[1] == ')')
            {
                // The suffix counts only if its second character is ')'. "B)" gives group 2, while
                // "B" alone or "BB)" is ignored; an unknown letter before ')' fails the whole
                // line.
                ecs = GetCCDnum(str_ccd[0], ref this._ccd_num);
                if (ErrorCodes.NoError != ecs)
                {
                    return ecs;
                }
            }

            // set value: item size + data from file
            ecs = ParseValue_SoE(str_val);
            if (ErrorCodes.NoError != ecs)
            {
                return ecs;
            }

            return ErrorCodes.NoError;
        }

        protected virtual ErrorCodes ParseValue_SoE(string str_val)
        {
            string[] strs = null;
            ErrorCodes ecs = ErrorCodes.NoError;

            ushort chnum = 0;
            uint val_32 = 0;
            byte[] bytes = null;

            try
            {
                // Same two-token rule as for CoE. A first token starting with 0x is a fixed-size
                // value with the same digit-count rule; anything else is read as a length-prefixed
                // byte block.
                strs = str_val.Split(new string[] { " " }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (strs.Length != 2)
                {
                    return ErrorCodes.Error_startup_file_parse_param;
                }

                string str = strs[0].Trim();

                if (str.Substring(0, 2) == "0x")
                {
                    this._data_type = DriveParamDataType.UIntHex;
                    str = str.Remove(0, 2);

                    switch (str.Length)
                    {
                        case 2:
                            chnum = 1;
                            break;
                        case 4:
                            chnum = 2;
                            this._attribute.Attribute |= 0x10000u;
                            break;
                        case 8:
                            chnum = 4;
                            this._attribute.Attribute |= 0x20000u;
                            break;
                        default:
                            return ErrorCodes.Error_startup_file_parse_param;
                    }
                    this._item_size = (byte)chnum;


                    if (!BaseInvariantDataConvertor.GetBytesFromHexString(str, chnum, out bytes))
                    {
                        return ErrorCodes.Error_startup_param_add_value_pasre_values;
                    }

                    ecs = AddValue(bytes);
                    if (ErrorCodes.NoError != ecs)
                    {
                        return ecs;
                    }
                }
                else
                {
                    this._data_type = DriveParamDataType.UIntHex;// параметры sercos3 принимаются через hex
                    this._item_size = 1; 

                    // parse hex string in quaes
                    if (!BaseInvariantDataParser.TryParseBin(str_val, out bytes)
                        || (null == bytes)
                        )
                    {
                        return ErrorCodes.Error_startup_param_add_value_pasre_values;
                    }

                    // first 4 bytes is data length
                    if (bytes.Length < 4)
                    {
                        return ErrorCodes.Error_startup_param_add_value_pasre_values;
                    }

                    // The block is parsed from the whole data column and needs at least four
                    // bytes. The first two are read as the payload length in the platform byte
                    // order, and that length plus four must equal the block size. Six bytes whose
                    // first two give 2 pass, and the two payload bytes from offset 4 are stored.
                    chnum = (ushort)bytes.Length;

                    // read data length
                    ushort len = BitConverter.ToUInt16(bytes, 0);
                    if (len + 4 != chnum)
                    {
                        return ErrorCodes.Error_startup_param_add_value_pasre_values;
                    }

                    this._attribute.Attribute |= 0x40000u;

                    // set value to 5th byte of array
                    chnum = len;
                    // A zero-length payload, a block of exactly four bytes, stores no value but
                    // still succeeds, with both lengths set to 0.
                    if (chnum > 0)
                    {
                        ecs = AddValue(bytes, 4);
                        if (ErrorCodes.NoError != ecs)
                        {
                            return ecs;
                        }
                    }

                }


                // Both branches end here. The data type code goes into the attribute shifted by 20
                // bits, and both lengths are set: to the byte count for the 0x form, or to the
                // payload length for the block form.
                val_32 = (byte)this._data_type;
                val_32 <<= 20;
                this._attribute.Attribute |= val_32;

                //коррекция длины в параметре
                _cur_data_len = chnum;
                _max_data_len = chnum;

            }
            catch (Exception ex)
            {
                // An exception from splitting, Substring or the byte conversion is logged and
                // reported as Error_startup_file_parse_param.
                Logger.LogException(ex);
                return ErrorCodes.Error_startup_file_parse_param;
            }

            return ErrorCodes.NoError;
        }


    }
}
