/*
 * Turns a DriveParameters collection into the lines of an NC text file, and through
 * CreateParameters builds the parameters object that matches the export format given to the
 * constructor. Convert writes six bracketed sections in a fixed order: [NcInfo] with file version,
 * format and export time, [ActiveParameters] with one four-line record per active parameter,
 * [Version] and [DriveInfo] copied as ';' lines, [Parameters] with each drive parameter's stored
 * strings, and [End]. Each exit from Convert records its outcome in _state through
 * SetConvertState, and the base class reads it through ConvertState. Progress goes out through
 * SafeFireProcessEvent, and an End event fires on every exit. The static
 * ConvertActParameterToLines and GetShortIDString format a single parameter and need no convertor
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Serialization;


namespace EvvaVo
{
    /// <summary>
    /// Класс, осуществляющий конвертирование файлов активных параметров драйва
    /// </summary>
    public class NcConvertor : ConvertorBase
    {
        /// <summary>
        /// Literal tokens of the NC text format, shared by Convert, ConvertActParameterToLines and
        /// GetShortIDString. The enum-to-text switches in those methods pick from the format,
        /// interface, kind, data type and startup groups, so renaming a constant changes the text
        /// of every written file.
        /// </summary>
        public sealed class Tags
        {
            // general
            public const string EmptyLine = "";
            /// <summary>
            /// Prefix written before every copied Version, DriveInfo and Parameters string, and
            /// before the first line of each active parameter record.
            /// </summary>
            public const string CommentLine = ";";
            public const string Space = " ";        // space (0x20)
            public const string Colon = ":";        // colon (0x3A)

            /// <summary>
            /// Prefix for the attribute word, which is written after it as eight uppercase hex
            /// digits.
            /// </summary>
            public const string Hex = "0x";

            // first section
            public const string section_NcInfo = "[NcInfo]";
            /// <summary>
            /// Both version keys already end in "0x". Convert appends the number as four uppercase
            /// hex digits, so a major version of 1 gives NC_PARAM_FILE_VERSION_MAJOR=0x0001.
            /// </summary>
            public const string NcVersion_major = "NC_PARAM_FILE_VERSION_MAJOR=0x";
            public const string NcVersion_minor = "NC_PARAM_FILE_VERSION_MINOR=0x";
            /// <summary>
            /// Convert writes VELRETOR, BR or TC2 for those formats. DriveParametersFormat.NC and
            /// any other value are written as NONE.
            /// </summary>
            public const string NcVersion_format = "FORMAT=";
            public const string NcVersion_format_none = "NONE";
            public const string NcVersion_format_velretor = "VELRETOR";
            public const string NcVersion_format_br = "BR";
            public const string NcVersion_format_tc2 = "TC2";
            public const string NcVersion_export_date_time = "DATE_TIME(UTC)=";
            public const string NcVersion_export_date_time_local = "DATE_TIME(Local)=";

            // second section
            public const string section_ActParameters = "[ActiveParameters]";

            /// <summary>
            /// Keys of the first line of an active parameter record. "list" is a bare flag, written
            /// only for list parameters. "dpp" is written only when the decimal point position is
            /// above zero.
            /// </summary>
            public const string param_unit = "unit:";
            public const string param_min = "min:";
            public const string param_max = "max:";
            public const string param_dpp = "dpp:";
            public const string param_list = "list";

            /// <summary>
            /// Interface names that GetShortIDString puts first on the second line of a record.
            /// </summary>
            public const string interface_SERCOS2 = "S2";
            public const string interface_SERCOS3 = "S3";
            public const string interface_SoE = "SoE";
            public const string interface_CoE = "CoE";
            public const string interface_EoE = "EoE";
            public const string interface_Outer = "Outer";
            public const string interface_CAN = "CAN";

            /// <summary>
            /// The kind token follows the interface: Cmd is written for commands and Par for
            /// everything else.
            /// </summary>
            public const string kind_parameter = "Par";
            public const string kind_command = "Cmd";
            public const string kind_wait_command = "Wtc";

            /// <summary>
            /// Data type names for the second line of a record. A DriveParamDataType value without
            /// a case in the switch is written as None.
            /// </summary>
            public const string data_type_none = "None";
            public const string data_type_bin = "Binary";
            public const string data_type_decimal = "IntDec";
            public const string data_type_float = "Float";
            public const string data_type_hex = "UIntHex";
            public const string data_type_idn2 = "Idn2";
            public const string data_type_idp4 = "Idn4";
            public const string data_type_unsigned_dec = "UIntDec";
            public const string data_type_text = "Text";

            /// <summary>
            /// Startup phase names. Unlike the data type, an unlisted CommunicationPhases value is
            /// not written as None; it makes ConvertActParameterToLines fail with GenericError.
            /// </summary>
            public const string startup_none = "None";
            public const string startup_boot = "Boot";
            public const string startup_init = "Init";
            public const string startup_preop = "PreOp";
            public const string startup_safeop = "SafeOp";
            public const string startup_cycle = "Cycle";

            // third section
            public const string section_Version = "[Version]";

            // forth section
            public const string section_DriveInfo = "[DriveInfo]";

            // fifth section
            public const string section_Parameters = "[Parameters]";

            // sixth section
            public const string section_End = "[End]";

        }

        /// <summary>
        /// Progress of the last Convert call. It is changed only through SetConvertState and read
        /// by the base class through ConvertState.
        /// </summary>
        protected ConvertStates _state;
        protected override ConvertStates ConvertState
        { get { return this._state; } }

        /// <summary>
        /// Stores the new state. The parameters argument is not used here; it is passed so that an
        /// override can react to the transition.
        /// </summary>
        protected virtual void SetConvertState(ConvertStates state, DriveParameters parameters)
        {
            _state = state;
        }

        // формат для экспорта
        private DriveParametersFormat _out_format = DriveParametersFormat.NC;

        /// <summary>
        /// Конструктор
        /// </summary>
        public NcConvertor(DriveParametersFormat out_format)
        {
            // The format decides which DriveParameters subclass CreateParameters returns; the
            // state starts at Init.
            this._out_format = out_format;
            this._state = ConvertStates.Init;
        }


        /// <summary>
        /// Создание объекта параметров
        /// </summary>
        protected override DriveParameters CreateParameters()
        {
            // Maps the export format to its DriveParameters subclass. A format without a case
            // falls through to return null. A constructor that throws is logged and also yields
            // null, so the result can be null.
            try
            {
                switch (this._out_format)
                {
                    case DriveParametersFormat.NC:
                        return new NcDriveParameters();
                    case DriveParametersFormat.VELRETOR:
                        return new VelretorDriveParameters();
                    case DriveParametersFormat.BR:
                        return new BrDriveParameters();
                    case DriveParametersFormat.TC2:
                        return new Tc2DriveParameters();
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            return null;
        }



        /// <summary>
        /// Конвертирует параметры в строки
        /// </summary>
        /// <param name="parameters">не null</param>
        /// <param name="lines">null</param>
        /// <returns></returns>
        public override ErrorCodes Convert(DriveParameters parameters, out List<string> lines)
        {
            // lines stays null when the input is rejected before the list is created.
            lines = null;

            // Each call resets the state to Init and clears the base class's last-line and
            // last-parameter markers. _last_drive_parameter is then updated as the sections are
            // walked, so after a failed record it holds the parameter that failed.
            SetConvertState(ConvertStates.Init, parameters);
            this._last_line_index = -1;
            this._last_drive_parameter = null;

            // upd_index counts items since the last progress event, now_update_display_points
            // counts all converted items, array_part is the step between events, and i and cnt
            // drive the section loops.
            int total_update_points = 0, now_update_display_points = 0, array_part = 0, upd_index = 0, i = 0, cnt = 0;

            ErrorCodes ecs = ErrorCodes.NoError;
            string str_to_write = Tags.Space;

            #region updating session
            // The finally below runs on every exit from this block. That includes the null-input
            // return, which happens before any Start event was fired.
            try
            {
                // The active parameter list is required. Version, Info and DriveParameters may be
                // null and then produce an empty section under their header.
                if (null == parameters || null == parameters.ActiveDriveParametersProp)
                {
                    SetConvertState(ConvertStates.Convert_Error, parameters);
                    return ErrorCodes.GenericError;
                }

                // Start is fired only after the input passed the null check.
                SafeFireProcessEvent("Конверсия в строки",
                            SessionUpdateKind.Start, 0, 0);

                // Marks the collection as being in a session for the whole conversion; the finally
                // clears the mark again.
                SetSessionState(parameters, true);

                #region convert to string

                try
                {
                    lines = new List<string>();

                    // The progress total is the sum of the entry counts of the lists that will be
                    // written, taken before any line is produced.
                    total_update_points = 0;
                    total_update_points += parameters.ActiveDriveParametersProp.Count;

                    if (null != parameters.VersionProp)
                    {
                        total_update_points += parameters.VersionProp.Count;
                    }

                    if (null != parameters.InfoProp)
                    {
                        total_update_points += parameters.InfoProp.Count;
                    }

                    if (null != parameters.DriveParametersProp)
                    {
                        total_update_points += parameters.DriveParametersProp.Count;
                    }

                    // Progress step: one event per hundredth of the total, and at least one item.
                    // With 250 points array_part is 2, so an event fires after every second item.
                    // With 40 points the division gives 0, which is clamped to 1, so every item
                    // fires an event.
                    array_part = total_update_points / 100;
                    if (array_part < 1)
                    {
                        array_part = 1;
                    }

                    // update points count
                    upd_index = 0;

                    #region NcInfo
                    lines.Add(Tags.section_NcInfo);
                    // major version
                    str_to_write = Tags.NcVersion_major;
                    str_to_write += parameters.MajorNcFileVersion.ToString("X4");
                    lines.Add(str_to_write);
                    // minor version
                    str_to_write = Tags.NcVersion_minor;
                    str_to_write += parameters.MinorNcFileVersion.ToString("X4");
                    lines.Add(str_to_write);

                    // format
                    str_to_write = Tags.NcVersion_format;
                    switch (parameters.Format)
                    {
                        case DriveParametersFormat.VELRETOR:
                            str_to_write += Tags.NcVersion_format_velretor;
                            break;
                        case DriveParametersFormat.BR:
                            str_to_write += Tags.NcVersion_format_br;
                            break;
                        case DriveParametersFormat.TC2:
                            str_to_write += Tags.NcVersion_format_tc2;
                            break;
                        default:
                            str_to_write += Tags.NcVersion_format_none;
                            break;
                    }
                    lines.Add(str_to_write);

                    // date time parameters created
                    str_to_write = Tags.NcVersion_export_date_time;
                    // Both timestamps use the invariant culture, so the text does not depend on
                    // the machine's locale. The conversions follow the DateTime's Kind: a value of
                    // unspecified Kind is treated as local by ToUniversalTime and as UTC by
                    // ToLocalTime.
                    str_to_write += parameters.DateTimeOfExport.ToUniversalTime().ToString(CultureInfo.InvariantCulture);
                    lines.Add(str_to_write);
                    str_to_write = Tags.NcVersion_export_date_time_local;
                    str_to_write += parameters.DateTimeOfExport.ToLocalTime().ToString(CultureInfo.InvariantCulture);
                    lines.Add(str_to_write);

                    // Two empty lines separate every pair of sections. The next header is written
                    // at once, so the loop that follows appends its lines directly under it.
                    lines.Add(Tags.EmptyLine);
                    lines.Add(Tags.EmptyLine);

                    lines.Add(Tags.section_ActParameters);
                    #endregion

                    #region ActiveParameters section
                    total_update_points += parameters.ActiveDriveParametersProp.Count;

                    cnt = 0;
                    if (null != parameters.ActiveDriveParametersProp)
                    {
                        cnt = parameters.ActiveDriveParametersProp.Count;
                    }

                    // Null entries are skipped and do not advance progress. The first record that
                    // fails to convert stops the whole conversion with that record's error code,
                    // and the partly filled list stays in the out parameter.
                    for (i = 0; i < cnt; ++i)
                    {
                        this._last_drive_parameter = parameters.ActiveDriveParametersProp[i];
                        if (null != this._last_drive_parameter)
                        {
                            ecs = ConvertActParameterToLines(parameters, this._last_drive_parameter, lines);
                            if (ErrorCodes.NoError != ecs)
                            {
                                SetConvertState(ConvertStates.Convert_Error, parameters);
                                return ecs;
                            }

                            upd_index++;
                            now_update_display_points++;

                            // upd_index is not reset between sections, so the step count carries
                            // over from one section into the next.
                            if (upd_index >= array_part)
                            {
                                SafeFireProcessEvent("Отконвертировано в строки",
                                    SessionUpdateKind.Update, (uint)total_update_points, (uint)now_update_display_points);
                                upd_index = 0;
                            }
                        }
                    }

                    #endregion

                    #region Version section
                    lines.Add(Tags.EmptyLine);
                    lines.Add(Tags.EmptyLine);

                    lines.Add(Tags.section_Version);

                    cnt = 0;
                    if (null != parameters.VersionProp)
                    {
                        cnt = parameters.VersionProp.Count;
                    }

                    // Each version string becomes one ';'-prefixed line. _last_drive_parameter is
                    // cleared because these entries are not parameters.
                    for (i = 0; i < cnt; ++i)
                    {
                        this._last_drive_parameter = null;

                        if (null == parameters.VersionProp)
                        {
                            break;
                        }

                        lines.Add(Tags.CommentLine + parameters.VersionProp[i]);

                        upd_index++;
                        now_update_display_points++;

                        if (upd_index >= array_part)
                        {
                            SafeFireProcessEvent("Отконвертировано в строки",
                                SessionUpdateKind.Update, (uint)total_update_points, (uint)now_update_display_points);
                            upd_index = 0;
                        }
                    }

                    #endregion

                    #region DriveInfo section
                    lines.Add(Tags.EmptyLine);
                    lines.Add(Tags.EmptyLine);

                    lines.Add(Tags.section_DriveInfo);

                    cnt = 0;
                    if (null != parameters.InfoProp)
                    {
                        cnt = parameters.InfoProp.Count;
                    }

                    // Same handling as the Version section, applied to the drive info strings.
                    for (i = 0; i < cnt; ++i)
                    {
                        this._last_drive_parameter = null;

                        if (null == parameters.InfoProp)
                        {
                            break;
                        }

                        lines.Add(Tags.CommentLine + parameters.InfoProp[i]);

                        upd_index++;
                        now_update_display_points++;

                        if (upd_index >= array_part)
                        {
                            SafeFireProcessEvent("Отконвертировано в строки",
                                          SessionUpdateKind.Update, (uint)total_update_points, (uint)now_update_display_points);
                            upd_index = 0;
                        }
                    }
                    #endregion

                    #region Parameters section
                    lines.Add(Tags.EmptyLine);
                    lines.Add(Tags.EmptyLine);

                    lines.Add(Tags.section_Parameters);

                    cnt = 0;
                    if (null != parameters.DriveParametersProp)
                    {
                        cnt = parameters.DriveParametersProp.Count;
                    }

                    // Each non-null parameter contributes all of its StrDriveParamProp lines,
                    // followed by all of its StrDriveParamValues lines, each prefixed with ';'. A
                    // parameter that has neither list still counts as one progress item.
                    for (i = 0; i < cnt; ++i)
                    {
                        if (null == parameters.DriveParametersProp)
                        {
                            break;
                        }

                        this._last_drive_parameter = parameters.DriveParametersProp[i];

                        if (null != this._last_drive_parameter)
                        {

                            if ((null != this._last_drive_parameter.StrDriveParamProp)
                                && (this._last_drive_parameter.StrDriveParamProp.Count > 0))
                                for (int j = 0; j < this._last_drive_parameter.StrDriveParamProp.Count; ++j)
                                    lines.Add(Tags.CommentLine + this._last_drive_parameter.StrDriveParamProp[j]);

                            if ((null != this._last_drive_parameter.StrDriveParamValues)
                                && (this._last_drive_parameter.StrDriveParamValues.Count > 0))
                                for (int j = 0; j < this._last_drive_parameter.StrDriveParamValues.Count; ++j)
                                    lines.Add(Tags.CommentLine + this._last_drive_parameter.StrDriveParamValues[j]);

                            upd_index++;
                            now_update_display_points++;

                            if (upd_index >= array_part)
                            {
                                SafeFireProcessEvent("Отконвертировано в строки",
                                             SessionUpdateKind.Update, (uint)total_update_points, (uint)now_update_display_points);
                                upd_index = 0;
                            }
                        }
                    }




                    #endregion

                    #region End section
                    lines.Add(Tags.EmptyLine);
                    lines.Add(Tags.EmptyLine);

                    // [End] closes the file; nothing is written after it.
                    lines.Add(Tags.section_End);
                    #endregion
                }
                catch (Exception ex)
                {
                    // Any exception while the lines are built is logged and reported as
                    // GenericError with state Convert_Error. lines keeps whatever had been added
                    // up to that point.
                    Logger.LogException(ex);
                    SetConvertState(ConvertStates.Convert_Error, parameters);
                    return ErrorCodes.GenericError;
                }
                #endregion convert to string


                // Reached only after every section has been written without error.
                SetConvertState(ConvertStates.Convert_OK, parameters);
            }
            finally
            {
                // Clears the session mark and fires End on every exit, so listeners always see the
                // session close, even after an error.
                SetSessionState(parameters, false);
                SafeFireProcessEvent("",
                                       SessionUpdateKind.End, 0, 0);
                if (ErrorCodes.NoError != ecs)
                {
                    SetConvertState(ConvertStates.Convert_Error, parameters);
                }
            }

            #endregion

            if (_state != ConvertStates.Convert_OK)
            {
                return ErrorCodes.Error_unsuitable_state;
            }

            return ErrorCodes.NoError;
        }


        /// <summary>
        /// Конвертирует один параметр в строки
        /// </summary>
        protected virtual ErrorCodes ConvertActParameterToLines(DriveParameters parameters, DriveParameter parameter, List<string> lines)
        {
            // Instance hook for a single active parameter. It only checks that the collection
            // exists and then calls the static overload, so an override can add output that
            // depends on the collection.
            if (null == parameters)
            {
                return ErrorCodes.NullPointer;
            }
            return ConvertActParameterToLines(parameter, lines);
            
        }


        public static string GetShortIDString(IfaceDevTypes iface, bool isCommand, string paramID)
        {
            // Builds "<interface> <kind> <id>": the SoE interface, a non-command and an ID p give
            // "SoE Par p". An interface without a case returns an empty string, with neither kind
            // nor ID.
            string str_to_write = "";
            
            switch (iface)
            {
                case IfaceDevTypes.S2:
                    str_to_write += Tags.interface_SERCOS2;
                    break;
                case IfaceDevTypes.S3:
                    str_to_write += Tags.interface_SERCOS3;
                    break;
                case IfaceDevTypes.SoE:
                    str_to_write += Tags.interface_SoE;
                    break;
                case IfaceDevTypes.CoE:
                    str_to_write += Tags.interface_CoE;
                    break;
                case IfaceDevTypes.EoE:
                    str_to_write += Tags.interface_EoE;
                    break;
                case IfaceDevTypes.Outer:
                    str_to_write += Tags.interface_Outer;
                    break;
                case IfaceDevTypes.CAN:
                    str_to_write += Tags.interface_CAN;
                    break;
                default:
                    return "";
            }
            str_to_write += Tags.Space;

            if (isCommand)
            {
                str_to_write += Tags.kind_command;
            }
            else
            {
                str_to_write += Tags.kind_parameter;
            }
            str_to_write += Tags.Space;

            str_to_write += paramID;

            return str_to_write;

        }


        /// <summary>
        /// Конвертирует один параметр в строки
        /// </summary>
        public static ErrorCodes ConvertActParameterToLines(DriveParameter parameter, List<string> lines)
        {
            // Writes one active parameter as four lines. These are a ';' header with name, unit,
            // limits and the optional list and dpp flags; the interface, kind, ID, type, sizes,
            // attribute and startup line; the value text; and an empty separator. AttributeProp
            // must be set, because its Attribute and DecPointPos are written.
            if ((null == parameter)
                || (null == parameter.AttributeProp)
                || (null == lines)
                )
            {
                return ErrorCodes.NullPointer;
            }

            // For name N, unit mm, limits 0 and 100, the list flag and dpp 2, the first line reads
            // ";N: unit:mm min:0 max:100 list dpp:2".
            string str_to_write = Tags.CommentLine;

            #region #1 line
            // display name
            str_to_write += parameter.Name;

            // display unit
            str_to_write += Tags.Colon;
            str_to_write += Tags.Space;
            str_to_write += Tags.param_unit;
            str_to_write += parameter.Unit;

            // display min
            str_to_write += Tags.Space;
            str_to_write += Tags.param_min;
            str_to_write += parameter.Minimum;

            // display max
            str_to_write += Tags.Space;
            str_to_write += Tags.param_max;
            str_to_write += parameter.Maximum;

            // display list
            if (parameter.IsList)//если список
            {
                str_to_write += Tags.Space;
                str_to_write += Tags.param_list;
            }

            // display dpp
            if ((null != parameter.AttributeProp)
                && (parameter.AttributeProp.DecPointPos > 0))
            {
                str_to_write += Tags.Space;
                str_to_write += Tags.param_dpp;
                str_to_write += parameter.AttributeProp.DecPointPos.ToString();
            }

            lines.Add(str_to_write);
            #endregion

            #region #2 line
            // The second line starts with the interface, kind and ID. For an unknown interface
            // that part is empty, so the line begins with the space added next.
            str_to_write = GetShortIDString(parameter.Interface, parameter.IsCommand, parameter.ID);
            
            str_to_write += Tags.Space;

            switch (parameter.DataType)
            {
                case DriveParamDataType.Bin:
                    str_to_write += Tags.data_type_bin;
                    break;
                case DriveParamDataType.IntDec:
                    str_to_write += Tags.data_type_decimal;
                    break;
                case DriveParamDataType.Float:
                    str_to_write += Tags.data_type_float;
                    break;
                case DriveParamDataType.UIntHex:
                    str_to_write += Tags.data_type_hex;
                    break;
                case DriveParamDataType.UInt16id:
                    str_to_write += Tags.data_type_idn2;
                    break;
                case DriveParamDataType.UInt32id:
                    str_to_write += Tags.data_type_idp4;
                    break;
                case DriveParamDataType.UIntDec:
                    str_to_write += Tags.data_type_unsigned_dec;
                    break;
                case DriveParamDataType.Text:
                    str_to_write += Tags.data_type_text;
                    break;
                default:
                    str_to_write += Tags.data_type_none;
                    break;
            }
            str_to_write += Tags.Space;

            // Sizes are zero-padded: ItemSize to at least one digit, DataLength and MaxDataLength
            // to four. A data length of 12 is written as 0012, and larger values keep all their
            // digits.
            str_to_write += parameter.ItemSize.ToString("D1");
            str_to_write += Tags.Space;
            str_to_write += parameter.DataLength.ToString("D4");

            str_to_write += Tags.Space;
            str_to_write += parameter.MaxDataLength.ToString("D4");

            str_to_write += Tags.Space;
            str_to_write += Tags.Hex;
            // For an Attribute of 31 this appends 0x0000001F.
            str_to_write += parameter.AttributeProp.Attribute.ToString("X8");

            str_to_write += Tags.Space;
            // An unlisted startup phase returns GenericError here, after the first line has
            // already been added to lines, so the caller is left with a partial record.
            switch (parameter.StartupPhase)
            {
                case CommunicationPhases.None:
                    str_to_write += Tags.startup_none;
                    break;
                case CommunicationPhases.Init:
                    str_to_write += Tags.startup_init;
                    break;
                case CommunicationPhases.Boot:
                    str_to_write += Tags.startup_boot;
                    break;
                case CommunicationPhases.PreOp:
                    str_to_write += Tags.startup_preop;
                    break;
                case CommunicationPhases.SafeOp:
                    str_to_write += Tags.startup_safeop;
                    break;
                case CommunicationPhases.Cycle:
                    str_to_write += Tags.startup_cycle;
                    break;
                default:
                    return ErrorCodes.GenericError;
            }

            // ccd group selection id
            if (0 != parameter.CCDnum)
            {
                str_to_write += Tags.Space;
                str_to_write += parameter.CCDnum.ToString("D3");
            }
            lines.Add(str_to_write);
            #endregion

            #region #3 line
            // The third line is the value text produced by the parameter itself, with no ';'
            // prefix.
            str_to_write = parameter.GetStringValue();
            lines.Add(str_to_write);
            #endregion

            lines.Add(Tags.EmptyLine);

            return ErrorCodes.NoError;
        }



        protected override ErrorCodes ConvertLineToParameterProp(DriveParameters parameters, ref DriveParameter parameter, string line)
        {
            return ErrorCodes.NoError;
        }


    }
}
