/*
 * Defines the VELRETOR forms of a single parameter and of a parameter collection.
 * VelretorDriveParameter is filled line by line. AddStringProp splits each "Tag: value" line and
 * dispatches it to setters that turn the text into item size, data type, write access, startup
 * phase and number, flags and the attribute. AddStringValue then turns value lines into bytes
 * according to the data type already set. CheckProperties runs once all lines are in: it rejects
 * inconsistent type and size combinations and derives the enable state from the startup phase and
 * write access. VelretorDriveParameters reads the export date out of the drive info lines, and
 * NcDriveParameters only sets its own format and short-info text.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace EvvaVo
{
    #region VelretorDriveParameter

    /// <summary>
    /// VELRETOR variant of a drive parameter, filled one "Tag: value" property line at a time and then
    /// checked by CheckProperties.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class VelretorDriveParameter : DriveParameter
    {
        // Protected variables
        protected ushort _flags = 0;
        /// <summary>
        /// Set only by SetFunction; the writer turns it back into the Mandatory suffix of the
        /// Function line.
        /// </summary>
        protected CommunicationPhases _func_mandatory = CommunicationPhases.None;


        #region Construction

        public VelretorDriveParameter(DriveParameters parameters) : base(parameters)
        {

        }
        #endregion

        // Общие свойства параметра

        [DisplayName("Flags")]
        [Description("Flags параметра.")]
        [PropertyOrder(50)]
        public virtual ushort Flags
        {
            get { return _flags; }
        }


        // Спец.свойства VELRETOR параметра

        public virtual CommunicationPhases FuncMandatory
        {
            get { return _func_mandatory; }
        }


        #region Set properties methods

        /// <summary>
        /// The base class handles the line first, and any error it reports is returned as is.
        /// </summary>
        public override ErrorCodes AddStringProp(string val)
        {
            ErrorCodes ret = ErrorCodes.NoError;

            // базовый конвертор
            ret = base.AddStringProp(val);
            if (ret != ErrorCodes.NoError)
                return ret;

            string[] arr = null;
            ushort flags = 0;

            try
            {
                // Splits at the first ": " only, so a value may itself contain ": ". A line ending
                // in a bare colon, such as "Flags:", yields one entry; its last character is cut
                // off and the value is empty.
                arr = val.Split(new string[] { ": " }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (arr.Length == 1)
                    arr = new string[] { arr[0].Remove((arr[0].Length - 1)), ""};
                else
                if (arr.Length != 2)
                    return ErrorCodes.GenericError;

                // Tag names are matched exactly and case-sensitively, so "Data Type" and "Data
                // type" go to different setters. Unknown tags return GenericError.
                switch (arr[0])
                {
                    case Tags.Name:
                        // A "-" value means no name and is stored as an empty string; Unit,
                        // Minimum and Maximum follow the same rule.
                        if (string.Equals(arr[1], Tags.NoValue))
                            _param_name = "";
                        else
                            _param_name = arr[1];
                        break;
                    case Tags.Unit:
                        if (string.Equals(arr[1], Tags.NoValue))
                            _param_unit = "";
                        else
                            _param_unit = arr[1];
                        break;
                    case Tags.Function:
                        return SetFunction(arr[1]);
                    case Tags.DataLength:
                        return SetDataLength(arr[1]);
                    case Tags.DataType:
                        return SetDataType(arr[1]);
                    case Tags.WriteAccess:
                        return SetWriteAccess(arr[1]);
                    case Tags.Startuplist:
                        return SetStartupProp(arr[1]);
                    case Tags.Minimum:
                        if (string.Equals(arr[1], Tags.NoValue))
                            _str_minimum = "";
                        else
                            _str_minimum = arr[1];
                        return ErrorCodes.NoError;
                    case Tags.Maximum:
                        if (string.Equals(arr[1], Tags.NoValue))
                            _str_maximum = "";
                        else
                            _str_maximum = arr[1];
                        return ErrorCodes.NoError;
                    case Tags.Attribute:
                        return SetHexStringAttribute(arr[1]);
                    case Tags.Flags:
                        // The value must be exactly six characters, and only its last four are
                        // parsed as hex, so "0x0006" gives 6; the first two characters are not
                        // checked.
                        if (arr[1].Length != 6)   // F00006 === 0006
                            return ErrorCodes.GenericError;

                        if (!ushort.TryParse(arr[1].Substring(2, 4), NumberStyles.HexNumber, null, out flags))
                            return ErrorCodes.GenericError;

                        _flags = flags;
                        return ErrorCodes.NoError;


                    // --- новые теги
                    case Tags.Protocol:
                        // Service, OpCode, Flag and ExtraFlag values are only checked to parse as
                        // an 8-bit hex number; nothing is stored.
                        return SetProtocol(arr[1]);
                    case Tags.Service:
                        return SetService(arr[1]);
                    case Tags.OpCode:
                        return SetOpCode(arr[1]);
                    case Tags.Flag:
                        return SetFlag(arr[1]);
                    case Tags.ExtraFlag:
                        return SetExtraFlag(arr[1]);
                    case Tags.Transition:
                        return SetTransition(arr[1]);
                    case Tags.DataType2:
                        return SetDataType2(arr[1]);
                    default:
                        return ErrorCodes.GenericError;
                }
            }
            catch (Exception ex)
            {
                // An exception is logged, and the line still counts as accepted.
                Logger.LogException(ex);
            }
            return ErrorCodes.NoError;
        }

        protected virtual ErrorCodes SetStartupProp(string val)
        {
            // An empty or "-" value clears the startup entry to number 0 and phase None.
            if (string.IsNullOrEmpty(val) || string.Equals(val, Tags.NoValue))
            {
                _startup_prop.startup_number = 0;
                _startup_prop.startup_phase = CommunicationPhases.None;
                return ErrorCodes.NoError;
            }

            string[] arr = null;
            ushort stup_num = 0;

            try
            {
                // The value is a phase name followed by a number, so "PreOp #0012" gives phase
                // PreOp and number 12. "Op" maps to the Cycle phase.
                arr = val.Split(new string[] { " " }, 2, StringSplitOptions.RemoveEmptyEntries);
                if (arr.Length != 2)
                    return ErrorCodes.GenericError;

                switch (arr[0])
                {
                    case Tags.PreOp:
                        _startup_prop.startup_phase = CommunicationPhases.PreOp;
                        break;
                    case Tags.SafeOp:
                        _startup_prop.startup_phase = CommunicationPhases.SafeOp;
                        break;
                    case Tags.Op:
                        _startup_prop.startup_phase = CommunicationPhases.Cycle;
                        break;
                    default:
                        return ErrorCodes.GenericError;
                }

                // Only a five-character number such as "#0012" is parsed; any other length keeps
                // the previous number.
                if (arr[1] != null && arr[1].Length == 5)
                {
                    if (!ushort.TryParse((arr[1].Replace("#", "")), NumberStyles.Number, null, out stup_num))
                        return ErrorCodes.GenericError;

                    _startup_prop.startup_number = stup_num;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        protected virtual ErrorCodes SetWriteAccess(string val)
        {
            // Write access is rebuilt from scratch on every Write Access line.
            _write_access = CommunicationPhases.None;
            if (string.IsNullOrEmpty(val) || string.Equals(val, Tags.NoValue))
            {
                _enable = false;
                return ErrorCodes.NoError;
            }

            if (string.Equals(val, Tags.WriteProtected))
            {
                _enable = false;
                return ErrorCodes.NoError;
            }

            string[] arr = null;

            try
            {
                // Each word adds its phase bit, so "PreOp SafeOp" gives PreOp|SafeOp. The split
                // stops at five parts, so a sixth word stays joined to the fifth and fails. An
                // unknown word returns an error, but the bits from earlier words stay set.
                arr = val.Split(new string[] { " " }, 5, StringSplitOptions.RemoveEmptyEntries);
                if (!arr.Any())
                    return ErrorCodes.GenericError;

                foreach (string str in arr)
                {
                    if (!string.IsNullOrEmpty(str))
                        switch (str)
                        {
                            case Tags.PreOp:
                                _write_access |= CommunicationPhases.PreOp;
                                break;
                            case Tags.SafeOp:
                                _write_access |= CommunicationPhases.SafeOp;
                                break;
                            case Tags.Op:
                                _write_access |= CommunicationPhases.Cycle;
                                break;
                            default:
                                _enable = false;
                                return ErrorCodes.GenericError;
                        }
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                _enable = false;
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        protected virtual ErrorCodes SetFunction(string val)
        {
            // Unlike the other setters, a missing or "-" Function is an error.
            _func_mandatory = CommunicationPhases.None;
            if (string.IsNullOrEmpty(val) || string.Equals(val, Tags.NoValue))
                return ErrorCodes.GenericError;

            if (string.Equals(val, Tags.Parameter))
            {
                _is_command = false;
                return ErrorCodes.NoError;
            }

            if (val.Contains(Tags.ParameterMandatory))
            {
                _is_command = false;
                // After the prefix is removed, "SafeOp)" remains, and cutting the last character
                // leaves the phase name. A mandatory phase also sets _enable, which
                // CheckProperties later recomputes.
                string str = val.Replace(Tags.ParameterMandatory, "");
                if (string.IsNullOrEmpty(str) || str.Length < 2)
                    return ErrorCodes.GenericError;

                str = str.Substring(0, (str.Length - 1));
                switch (str)
                {
                    case Tags.PreOp:
                        _func_mandatory = CommunicationPhases.PreOp;
                        _enable = true;
                        return ErrorCodes.NoError;
                    case Tags.SafeOp:
                        _func_mandatory = CommunicationPhases.SafeOp;
                        _enable = true;
                        return ErrorCodes.NoError;
                    default:
                        return ErrorCodes.GenericError;
                }

            }
            // Any other Function text is rejected.
            return ErrorCodes.GenericError;
        }

        protected virtual ErrorCodes SetDataLength(string val)
        {
            // The size is cleared first, so an unknown length leaves it at 0, which
            // CheckProperties rejects for every data type.
            _item_size = 0;
            if (string.IsNullOrEmpty(val) || string.Equals(val, Tags.NoValue))
                return ErrorCodes.GenericError;

            switch (val)
            {
                case Tags.Bit8List:
                    _item_size = 1;
                    _is_list = true;
                    break;
                case Tags.Bit16List:
                    _item_size = 2;
                    _is_list = true;
                    break;
                case Tags.Bit16:
                    _item_size = 2;
                    _is_list = false;
                    break;
                case Tags.Bit32:
                    _item_size = 4;
                    _is_list = false;
                    break;
                default:
                    return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        protected virtual ErrorCodes SetDataType2(string val)
        {
            _data_type = DriveParamDataType.Bin;
            // Combined "type length (attribute)" form. "Decimal, Bit32 (0x12345678)" splits into
            // "Decimal", "Bit32" and "(0x12345678)", and the parentheses are trimmed before the
            // attribute is parsed. Fewer than three parts is an error.
            string[] arr = val.Split(new string[] { " ", ",", }, 3, System.StringSplitOptions.RemoveEmptyEntries);

            if (arr.Length < 3)
                return ErrorCodes.GenericError;

            ErrorCodes rc = ErrorCodes.NoError;
            // SetDataType runs before SetDataLength, so its IDN check sees the item size left by
            // an earlier line, not the length given in this one.
            rc = SetDataType(arr[0]);
            if (rc != ErrorCodes.NoError)
                return rc;

            rc = SetDataLength(arr[1]);
            if (rc != ErrorCodes.NoError)
                return rc;

            string str = arr[2].Trim('(', ')', ' ');

            rc = SetHexStringAttribute(str);
            if (rc != ErrorCodes.NoError)
                return rc;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Hides the base SetDataType. The type is reset to Bin first, so an unknown name leaves
        /// Bin, which CheckProperties rejects. IDN is accepted only after a 16-bit length has been
        /// read, so Data Length must come before Data Type IDN.
        /// </summary>
        protected virtual new ErrorCodes SetDataType(string val)
        {
            _data_type = DriveParamDataType.Bin;
            switch (val)
            {
                case Tags.Float:
                    _data_type = DriveParamDataType.Float;
                    break;
                case Tags.HexaDec:
                    _data_type = DriveParamDataType.UIntHex;
                    break;
                case Tags.UnsigDec:
                    _data_type = DriveParamDataType.UIntDec;
                    break;
                case Tags.Text:
                    _data_type = DriveParamDataType.Text;
                    break;
                case Tags.IDN:
                    if (_item_size == 2)
                    {
                        _data_type = DriveParamDataType.UInt16id;
                    }
                    else
                    {
                        return ErrorCodes.GenericError;
                    }
                    break;
                case Tags.Decimal:
                    _data_type = DriveParamDataType.IntDec;
                    break;
                default:
                    return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        protected virtual ErrorCodes SetProtocol(string val)
        {
            if (string.IsNullOrEmpty(val) || string.Equals(val, Tags.NoValue))
                return ErrorCodes.GenericError;

            // Only SoE is accepted.
            if (val == Tags.interface_SoE)
            {
                _iface = IfaceDevTypes.SoE;
                return ErrorCodes.NoError;
            }
            else
            {
                return ErrorCodes.GenericError;
            }
        }

        protected virtual ErrorCodes SetService(string val)
        {
            if (string.IsNullOrEmpty(val) || string.Equals(val, Tags.NoValue))
                return ErrorCodes.GenericError;

            byte scvid = 0;
            if (!BaseInvariantDataParser.TryParseHex8(val, out scvid))
                return ErrorCodes.GenericError;

            return ErrorCodes.NoError;
        }

        protected virtual ErrorCodes SetOpCode(string val)
        {
            if (string.IsNullOrEmpty(val) || string.Equals(val, Tags.NoValue))
                return ErrorCodes.GenericError;

            byte opcode = 0;
            if (!BaseInvariantDataParser.TryParseHex8(val, out opcode))
                return ErrorCodes.GenericError;

            return ErrorCodes.NoError;
        }

        protected virtual ErrorCodes SetFlag(string val)
        {
            if (string.IsNullOrEmpty(val) || string.Equals(val, Tags.NoValue))
                return ErrorCodes.GenericError;

            byte flag = 0;
            if (!BaseInvariantDataParser.TryParseHex8(val, out flag))
                return ErrorCodes.GenericError;

            return ErrorCodes.NoError;
        }

        protected virtual ErrorCodes SetExtraFlag(string val)
        {
            if (string.IsNullOrEmpty(val) || string.Equals(val, Tags.NoValue))
                return ErrorCodes.GenericError;

            byte flag = 0;
            if (!BaseInvariantDataParser.TryParseHex8(val, out flag))
                return ErrorCodes.GenericError;

            return ErrorCodes.NoError;
        }

        protected virtual ErrorCodes SetTransition(string val)
        {
            if (string.IsNullOrEmpty(val) || string.Equals(val, Tags.NoValue))
                return ErrorCodes.GenericError;

            // "PS" is the only known transition; it sets the startup phase to PreOp.
            if (val == Tags.transition_PS)
            {
                _startup_prop.startup_phase = CommunicationPhases.PreOp;
                _enable = true;
                return ErrorCodes.NoError;
            }
            else
            {
                return ErrorCodes.GenericError;
            }
        }

        /// <summary>
        /// The converter calls this after a parameter's closing tag. It rejects commands and
        /// type-size mismatches: the integer types need a single non-zero-size value, Float a
        /// single 4-byte value, IDN 2-byte items and Text a list of bytes. Bin and any other type
        /// fail.
        /// </summary>
        public override ErrorCodes CheckProperties()
        {
            if (_is_command)
                return ErrorCodes.GenericError;

            switch (_data_type)
            {
                case DriveParamDataType.UIntDec:
                case DriveParamDataType.IntDec:
                case DriveParamDataType.UIntHex:
                    if (_item_size == 0 || _is_list)
                        return ErrorCodes.GenericError;
                    break;
                case DriveParamDataType.Float:
                    if (_item_size != 4 || _is_list)
                        return ErrorCodes.GenericError;
                    break;
                case DriveParamDataType.UInt16id:
                    if (_item_size != 2)
                        return ErrorCodes.GenericError;
                    break;
                case DriveParamDataType.Text:
                    if (_item_size != 1 || !_is_list)
                        return ErrorCodes.GenericError;
                    break;
                default:
                    return ErrorCodes.GenericError;
            }
            // _enable is recomputed here, replacing whatever the setters stored.
            _enable = false;
            if (CanBeEnabled)
            {
                // The startup phase is kept, and the parameter enabled, only when write access
                // includes that phase; otherwise the phase is cleared. For example, startup PreOp
                // with write access SafeOp only ends with phase None and _enable false. Init|Boot
                // together, Cycle and other values leave the phase as it is, with _enable false.
                switch (_startup_prop.startup_phase)
                {
                    case CommunicationPhases.Init | CommunicationPhases.Boot:
                        break;
                    case CommunicationPhases.Init:
                        if ((_write_access & CommunicationPhases.Init) == CommunicationPhases.Init)
                            _enable = true;
                        else
                            _startup_prop.startup_phase = CommunicationPhases.None;
                        break;
                    case CommunicationPhases.Boot:
                        if ((_write_access & CommunicationPhases.Boot) == CommunicationPhases.Boot)
                            _enable = true;
                        else
                            _startup_prop.startup_phase = CommunicationPhases.None;
                        break;
                    case CommunicationPhases.PreOp:
                        if ((_write_access & CommunicationPhases.PreOp) == CommunicationPhases.PreOp)
                            _enable = true;
                        else
                            _startup_prop.startup_phase = CommunicationPhases.None;
                        break;
                    case CommunicationPhases.SafeOp:
                        if ((_write_access & CommunicationPhases.SafeOp) == CommunicationPhases.SafeOp)
                            _enable = true;
                        else
                            _startup_prop.startup_phase = CommunicationPhases.None;
                        break;
                    default:
                        break;
                }
            }
            // The data length limit is taken from the attribute once the checks have passed.
            _max_data_len = _attribute.MaxDataLength;

            return ErrorCodes.NoError;
        }
        #endregion
        #region Set value methods

        /// <summary>
        /// How a value line is converted depends on the data type set by earlier property lines.
        /// </summary>
        public override ErrorCodes AddStringValue(string val)
        {
            ErrorCodes ret = base.AddStringValue(val);
            if (ret != ErrorCodes.NoError)
                return ret;

            byte[] bytes = null;
            try
            {
                switch (_data_type)
                {
                    case DriveParamDataType.UIntHex:
                        // HexaDec lines must be longer than two characters. The first two
                        // characters are dropped and any further "0x" removed, so "0x001A" becomes
                        // "001A" before conversion.
                        if (string.IsNullOrEmpty(val) || val.Length <= 2)
                            return ErrorCodes.GenericError;
                        val = val.Substring(2);
                        if (val.Contains("0x"))
                            val = val.Replace("0x", "");
                        break;
                    case DriveParamDataType.UInt16id:
                        // IDN values are converted by the id parser and appended directly, without
                        // the attribute-based conversion.
                        if (!BaseSercosDataConvertor.GetBytesParamId16(val, out bytes))
                            return ErrorCodes.GenericError;
                        ret = AddValue(bytes);
                        if (ret != ErrorCodes.NoError)
                            return ret;
                        return ErrorCodes.NoError;
                }

                // All other types, and the stripped hex text, are converted using the attribute
                // and appended to the value bytes.
                if (!DriveParamDataConvertor.GetBytesFromStringValues(val, _attribute, out bytes))
                    return ErrorCodes.GenericError;

                ret = AddValue(bytes);
                if (ret != ErrorCodes.NoError)
                    return ret;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Always succeeds, so the converter's value check never stops a VELRETOR parameter.
        /// </summary>
        public override ErrorCodes CheckValues()
        {
            return ErrorCodes.NoError;
        }
        #endregion


        /// <summary>
        /// Hides the base Tags class. These are the exact texts that AddStringProp and the setters
        /// compare against.
        /// </summary>
        public new sealed class Tags
        {
            public const string Name = "Name";
            public const string Function = "Function";
            public const string DataLength = "Data Length";
            public const string DataType = "Data Type";
            public const string WriteAccess = "Write Access";
            public const string Startuplist = "Startup list";
            public const string Minimum = "Minimum";
            public const string Maximum = "Maximum";
            public const string Attribute = "Attribute";
            public const string Unit = "Unit";

            public const string Flags = "Flags";

            // тэговые строки значений
            public const string NoValue = "-";

            public const string PreOp = "PreOp";
            public const string SafeOp = "SafeOp";
            public const string Op = "Op";

            public const string WriteProtected = "Write protected";
            public const string Parameter = "Parameter";
            public const string ParameterMandatory = "Parameter (Mandatory in ";

            public const string Bit8List = "Bit8List";
            public const string Bit16List = "Bit16List";
            public const string Bit16 = "Bit16";
            public const string Bit32 = "Bit32";

            public const string Float = "Float";
            public const string HexaDec = "HexaDec";
            public const string UnsigDec = "UnsigDec";
            public const string Decimal = "Decimal";
            public const string IDN = "IDN";
            public const string Text = "Text";

            public const string Protocol = "Protocol";
            public const string interface_SoE = "SoE";

            public const string Service = "Service";

            public const string OpCode = "OpCode";

            public const string Flag = "Flag";
            public const string ExtraFlag = "ExtraFlag";

            public const string Transition = "Transition";
            public const string transition_PS = "PS";

            /// <summary>
            /// Differs from DataType only in the lowercase "t", and selects the combined
            /// SetDataType2 form.
            /// </summary>
            public const string DataType2 = "Data type";
        }
    }
    #endregion


    #region DriveParameters

    public class NcDriveParameters : DriveParameters
    {
        #region Construction

        public NcDriveParameters() : base()
        {
            _format = DriveParametersFormat.NC;
        }
        #endregion

        // Public methods

        public override string GetShortInfo()
        {
            if (_drive_info == null || _drive_info.Count <= 0)
            {
                return "";
            }
            // Empty when no info lines were read; otherwise the format name plus the export time
            // in local time, using the current culture's "f" pattern.
            return ("NC" + ", " + _dt.ToLocalTime().ToString("f"));
        }
    }
    #endregion


    #region VelretorDriveParameters

    public class VelretorDriveParameters : DriveParameters
    {
        #region Construction

        public VelretorDriveParameters() : base()
        {
            _format = DriveParametersFormat.VELRETOR;
        }
        #endregion

        #region Methods

        public override string GetShortInfo()
        {
            if (_drive_info == null || _drive_info.Count <= 0)
            {
                return "";
            }
            // Same rule as the NC collection, with the VELRETOR name.
            return ("VELRETOR" + ", " + _dt.ToLocalTime().ToString("f"));
        }

        /// <summary>
        /// The base class handles the line first. If the line contains the export-date text, that
        /// text is removed and the rest trimmed, so "  Date of export: &lt;time&gt;" leaves just
        /// the time, which is parsed with the invariant culture.
        /// </summary>
        public override ErrorCodes AddDriveInfoLine(string line)
        {
            ErrorCodes ret = base.AddDriveInfoLine(line);
            if (ret != ErrorCodes.NoError)
                return ret;

            if (string.IsNullOrEmpty(line))
                return ErrorCodes.NoError;

            try
            {
                if (!line.Contains(Tags.DateOfExport))
                    return ErrorCodes.NoError;

                line = line.Replace(Tags.DateOfExport, "");
                string str_dt = line.Trim();
                try
                {
                    _dt = DateTime.Parse(str_dt, CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    // An unparsable date is logged and replaced by the current time in UTC; the
                    // line itself is still accepted.
                    _dt = DateTime.Now.ToUniversalTime();
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }
        #endregion
        public new sealed class Tags
        {
            public const string DateOfExport = "Date of export: ";
        }
    }
    #endregion
}
