/*
 * Parses a text dump of drive parameters into a BrDriveParameters collection, one line per call of
 * ConvertLineToParameterProp, using a state machine kept in _state. The header must come in a
 * fixed order: a line containing the SERCOS-ASCII marker, a date/time line, a line containing
 * Default, then two more info lines. After that, each parameter is a block opened by a "|" line
 * and followed by id, name, attributes, unit, minimum and maximum lines. The block then ends with
 * one value line or, for lists, with length lines and value lines. The parameter being filled is
 * kept in _last_drive_parameter between calls, and an empty line or the end of the input closes
 * the dump. ConvertState folds the detailed states into the coarser ConvertStates exposed through
 * the base property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace EvvaVo
{
    /// <summary>
    /// convertor from BR full drive dump to DriveParameters
    /// </summary>
    public class BrConvertor : ConvertorBase
    {
        /// <summary>
        /// 
        /// </summary>
        public enum BrConvertStates
        {
            /// <summary>
            /// Apart from Init, each state names the kind of line already consumed, and that
            /// state's case handles the line that arrives next. For example, in BR_DriveParam_unit
            /// the incoming line is the minimum.
            /// </summary>
            Init = 0,
            BR_SERCOS_ASCII,
            BR_SERCOS_DateTime,
            BR_SERCOS_Default,
            BR_SERCOS_FW_HW,
            BR_SERCOS_XDATA_1,
            BR_DriveParam_prestart,
            BR_DriveParam_start,
            BR_DriveParam_id,
            BR_DriveParam_name,
            BR_DriveParam_attr,
            BR_DriveParam_unit,
            BR_DriveParam_min,
            BR_DriveParam_max,
            BR_DriveParam_list_data_len,
            BR_DriveParam_max_list_data_len,
            BR_DriveParam_simple_val,
            BR_DriveParam_list_val,
            Convert_OK,
            Convert_Error
        }

        /// <summary>
        /// Current parser position; the constructor sets it to Init and afterwards it changes only
        /// through SetConvertState.
        /// </summary>
        protected BrConvertStates _state;

        #region implements protected virtual properties

        /// <summary>
        /// 
        /// </summary>
        protected override ConvertStates ConvertState
        {
            // Every parsing state maps to Process. Convert_Error and any value not listed fall to
            // the default branch and report Convert_Error.
            get
            {
                switch(_state)
                {
                    case BrConvertStates.Init:
                        return ConvertStates.Init;
                    case BrConvertStates.BR_SERCOS_ASCII:
                    case BrConvertStates.BR_SERCOS_DateTime:
                    case BrConvertStates.BR_SERCOS_Default:
                    case BrConvertStates.BR_SERCOS_FW_HW:
                    case BrConvertStates.BR_SERCOS_XDATA_1:
                    case BrConvertStates.BR_DriveParam_prestart:
                    case BrConvertStates.BR_DriveParam_start:
                    case BrConvertStates.BR_DriveParam_id:
                    case BrConvertStates.BR_DriveParam_name:
                    case BrConvertStates.BR_DriveParam_attr:
                    case BrConvertStates.BR_DriveParam_unit:
                    case BrConvertStates.BR_DriveParam_min:
                    case BrConvertStates.BR_DriveParam_max:
                    case BrConvertStates.BR_DriveParam_list_data_len:
                    case BrConvertStates.BR_DriveParam_max_list_data_len:
                    case BrConvertStates.BR_DriveParam_simple_val:
                    case BrConvertStates.BR_DriveParam_list_val:
                        {
                            return ConvertStates.Process;
                        }
                    case BrConvertStates.Convert_OK:
                        return ConvertStates.Convert_OK;
                    default:
                        return ConvertStates.Convert_Error;
                }
            }
        }

        #endregion implements protected virtual properties

        /// <summary>
        /// 
        /// </summary>
        protected DriveParametersFormat _out_format = DriveParametersFormat.BR;

        /// <summary>
        /// 
        /// </summary>
        public BrConvertor()
        {
            // A new convertor starts at Init, so the first line it receives must carry the
            // SERCOS-ASCII header marker.
            _state = BrConvertStates.Init;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        protected override DriveParameters CreateParameters()
        {
            // Supplies the BR collection type, which ConvertLineToParameterProp requires and which
            // holds the startup-number counter.
            return new BrDriveParameters();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="state"></param>
        protected virtual void SetConvertState(BrConvertStates state, DriveParameters parameters)
        {
            // Every transition made by ConvertLineToParameterProp and Convert goes through this
            // virtual method, so an override sees each new state together with the collection
            // being filled.
            _state = state;
        }

        /// <summary>
        /// converts drivearameters to text dump
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="lines"></param>
        /// <returns></returns>
        public override ErrorCodes Convert(DriveParameters parameters, out List<String> lines)
        {
            lines = null;
            return ErrorCodes.GenericError;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="parameters"></param>
        /// <param name="parameter"></param>
        /// <param name="line"></param>
        /// <returns></returns>
        protected override ErrorCodes ConvertLineToParameterProp(DriveParameters parameters, ref DriveParameter parameter, String line)
        {
            // The id helper and the target collection are checked for every line, whatever the
            // state, because the start state needs both.
            if (_param_id_helper == null || parameters == null)
            {
                return ErrorCodes.NullPointer;
            }
            ErrorCodes res = ErrorCodes.NoError;
            // A collection of another type becomes null through the as-cast and is reported as
            // NullPointer, the same code as a missing argument.
            BrDriveParameters br_params = parameters as BrDriveParameters;
            if (br_params == null)
            {
                return ErrorCodes.NullPointer;
            }
            // A null line is rejected, while an empty line is meaningful: in the value states it
            // ends the dump.
            if (line == null)
            {
                return ErrorCodes.NullPointer;
            }
            // Each case consumes exactly one line, validates it for the current position and moves
            // to the state for the next line. A failing line returns an error and leaves _state
            // unchanged, except where Convert_Error is set explicitly.
            switch (_state)
            {
                case BrConvertStates.Init:
                    {
                        // Resetting the counter numbers the writable parameters of this dump from
                        // 0. The reset runs on every Init line, whether or not the marker matches.
                        br_params.LastStartupNumber = 0;
                        // parse line
                        line = line.Trim();
                        // The marker only has to appear somewhere in the trimmed line, so other
                        // text around it is accepted. Any other first line gives GenericError and
                        // the state stays Init.
                        if (line.Contains(BrConvertor.Tags.DriveInfo_SERCOS_ASCII) == true)
                        {
                            SetConvertState(BrConvertStates.BR_SERCOS_ASCII, parameters);
                            return ErrorCodes.NoError;
                        }
                        return ErrorCodes.GenericError;
                    }
                case BrConvertStates.BR_SERCOS_ASCII:
                    {
                        // parse line
                        // test for boundary Date/Time
                        res = br_params.AddDriveInfo_DateTime(line);
                        // The date/time line is stored as an info line. An empty line passes
                        // without a date, while non-empty text that does not parse as a UTC date
                        // fails here.
                        if (res != ErrorCodes.NoError)
                        {
                            return ErrorCodes.GenericError;
                        }
                        SetConvertState(BrConvertStates.BR_SERCOS_DateTime, parameters);
                        return ErrorCodes.NoError;
                    }
                // Third header line: it must be non-empty and contain the Default tag, and it is
                // then stored verbatim as an info line.
                case BrConvertStates.BR_SERCOS_DateTime:
                    {
                        // parse line
                        // test for boundary Default
                        if (String.IsNullOrEmpty(line) == true || line.Contains(BrConvertor.Tags.DriveInfo_Default) == false)
                        {
                            return ErrorCodes.GenericError;
                        }
                        res = parameters.AddDriveInfoLine(line);
                        if (res != ErrorCodes.NoError)
                        {
                            return ErrorCodes.GenericError;
                        }
                        SetConvertState(BrConvertStates.BR_SERCOS_Default, parameters);
                        return ErrorCodes.NoError;
                    }
                // Fourth header line, stored as info without any content check.
                case BrConvertStates.BR_SERCOS_Default:
                    {
                        // parse line
                        // test for HW - SW - State
                        res = parameters.AddDriveInfoLine(line);
                        if (res != ErrorCodes.NoError)
                        {
                            return ErrorCodes.GenericError;
                        }
                        SetConvertState(BrConvertStates.BR_SERCOS_FW_HW, parameters);
                        return ErrorCodes.NoError;
                    }
                // Fifth header line, likewise stored unchecked; after it the parameter blocks must
                // begin.
                case BrConvertStates.BR_SERCOS_FW_HW:
                    {
                        // parse line
                        // test for XDATA-1
                        res = parameters.AddDriveInfoLine(line);
                        if (res != ErrorCodes.NoError)
                        {
                            return ErrorCodes.GenericError;
                        }
                        SetConvertState(BrConvertStates.BR_SERCOS_XDATA_1, parameters);
                        return ErrorCodes.NoError;
                    }
                // The first line after the header must be the "|" marker. An extra header line
                // here is a GenericError, not skipped.
                case BrConvertStates.BR_SERCOS_XDATA_1:
                    {
                        // parse line
                        // test for first Prestart
                        if (ConvertorBase.IsTag(line, BrConvertor.Tags.DriveParam_Prestart) == false)
                        {
                            return ErrorCodes.GenericError;
                        }
                        // The marker carries no data, so the next line is read directly as the id.
                        SetConvertState(BrConvertStates.BR_DriveParam_start, parameters);
                        return ErrorCodes.NoError;
                    }
                // The id line must parse as an S3 id through _param_id_helper. The helper is then
                // passed to SetHeader and its StringId is recorded, so parsing must succeed before
                // either is used.
                case BrConvertStates.BR_DriveParam_start:
                    {
                        // parse line
                        // test id
                        if (_param_id_helper.TryParseStringParamID_S3(line) == false)
                        {
                            return ErrorCodes.GenericError;
                        }
                        try
                        {
                            // Each block gets a fresh parameter, remembered in
                            // _last_drive_parameter so the following states can fill it line by
                            // line.
                            parameter = new BrDriveParameter(parameters);
                            _last_drive_parameter = parameter;
                            // A header failure marks the whole conversion as Convert_Error. Every
                            // later line then reaches the default case and returns
                            // Error_unsuitable_state.
                            res = parameter.SetHeader(_param_id_helper, IfaceDevTypes.S3);
                            if (res != ErrorCodes.NoError)
                            {
                                SetConvertState(BrConvertStates.Convert_Error, parameters);
                                return ErrorCodes.GenericError;
                            }
                            // The marker and the id text become the first two string properties.
                            // The raw lines are kept in order: marker, id, name, attributes, unit,
                            // minimum, maximum and, for non-text lists, the two length lines.
                            res = parameter.AddStringProp(BrConvertor.Tags.DriveParam_Prestart);
                            if (res != ErrorCodes.NoError)
                            {
                                return res;
                            }
                            res = parameter.AddStringProp(_param_id_helper.StringId);
                            if (res != ErrorCodes.NoError)
                            {
                                return res;
                            }
                            // The parameter joins the collection before its name and values are
                            // read, so a block that fails later is already in the collection.
                            parameters.AddDriveParameter(parameter);
                        }
                        catch (Exception ex)
                        {
                            // Exceptions from construction or header setup are logged and end the
                            // conversion in Convert_Error. The plain error returns above keep the
                            // state instead.
                            Logger.LogException(ex);
                            SetConvertState(BrConvertStates.Convert_Error, parameters);
                            return ErrorCodes.GenericError;
                        }
                        SetConvertState(BrConvertStates.BR_DriveParam_id, parameters);
                        return ErrorCodes.NoError;
                    }
                // From here on each state needs the parameter created by the start state; without
                // one it returns Error_startup_param_not_implemented.
                case BrConvertStates.BR_DriveParam_id:
                    {
                        // parse line
                        // test name
                        if (_last_drive_parameter == null)
                        {
                            return ErrorCodes.Error_startup_param_not_implemented;
                        }
                        // The cast relies on the parameter being the BrDriveParameter created in
                        // the start state.
                        res = ((BrDriveParameter)_last_drive_parameter).SetName(line);
                        if (res != ErrorCodes.NoError)
                        {
                            return ErrorCodes.GenericError;
                        }
                        SetConvertState(BrConvertStates.BR_DriveParam_name, parameters);
                        return ErrorCodes.NoError;
                    }
                case BrConvertStates.BR_DriveParam_name:
                    {
                        // parse line
                        // test attr
                        if (_last_drive_parameter == null)
                        {
                            return ErrorCodes.Error_startup_param_not_implemented;
                        }
                        // Attributes are parsed before IsList and DataType are tested after the
                        // maximum line. Writable parameters also draw the next startup number from
                        // the collection here.
                        res = ((BrDriveParameter)_last_drive_parameter).SetAttributes(line);
                        if (res != ErrorCodes.NoError)
                        {
                            return ErrorCodes.GenericError;
                        }
                        SetConvertState(BrConvertStates.BR_DriveParam_attr, parameters);
                        return ErrorCodes.NoError;
                    }
                case BrConvertStates.BR_DriveParam_attr:
                    {
                        // parse line
                        // test unit
                        if (_last_drive_parameter == null)
                        {
                            return ErrorCodes.Error_startup_param_not_implemented;
                        }
                        // Unit, minimum and maximum are stored as text, and a "--" line becomes an
                        // empty string.
                        res = ((BrDriveParameter)_last_drive_parameter).SetUnit(line);
                        if (res != ErrorCodes.NoError)
                        {
                            return ErrorCodes.GenericError;
                        }
                        SetConvertState(BrConvertStates.BR_DriveParam_unit, parameters);
                        return ErrorCodes.NoError;
                    }
                case BrConvertStates.BR_DriveParam_unit:
                    {
                        // parse line
                        // test minimum
                        if (_last_drive_parameter == null)
                        {
                            return ErrorCodes.Error_startup_param_not_implemented;
                        }
                        res = ((BrDriveParameter)_last_drive_parameter).SetMinimum(line);
                        if (res != ErrorCodes.NoError)
                        {
                            return ErrorCodes.GenericError;
                        }
                        SetConvertState(BrConvertStates.BR_DriveParam_min, parameters);
                        return ErrorCodes.NoError;
                    }
                case BrConvertStates.BR_DriveParam_min:
                    {
                        // parse line
                        // test maximum
                        if (_last_drive_parameter == null)
                        {
                            return ErrorCodes.Error_startup_param_not_implemented;
                        }
                        res = ((BrDriveParameter)_last_drive_parameter).SetMaximum(line);
                        if (res != ErrorCodes.NoError)
                        {
                            return ErrorCodes.GenericError;
                        }
                        SetConvertState(BrConvertStates.BR_DriveParam_max, parameters);
                        return ErrorCodes.NoError;
                    }
                // The line after the maximum decides the value layout. A non-list parameter takes
                // it as its single value, a text list parses it as count, maximum and text, and
                // any other list reads it as the current element count.
                case BrConvertStates.BR_DriveParam_max:
                    {
                        // parse line lists
                        if (_last_drive_parameter == null)
                        {
                            return ErrorCodes.Error_startup_param_not_implemented;
                        }
                        if (_last_drive_parameter.IsList == false)
                        {
                            // Non-list parameters are checked here, before their value. For lists,
                            // CheckProperties runs once the maximum length has been read.
                            res = _last_drive_parameter.CheckProperties();
                            if (res != ErrorCodes.NoError)
                            {
                                return ErrorCodes.GenericError;
                            }
                            // SetSimpleValue rejects "--", so a non-list parameter must carry a
                            // real value.
                            res = ((BrDriveParameter)_last_drive_parameter).SetSimpleValue(line);
                            if (res != ErrorCodes.NoError)
                            {
                                return ErrorCodes.GenericError;
                            }
                            // A simple parameter has exactly one value line; the simple_val state
                            // then accepts only "|" or an empty line.
                            SetConvertState(BrConvertStates.BR_DriveParam_simple_val, parameters);
                            return ErrorCodes.NoError;
                        }
                        else if (_last_drive_parameter.DataType == DriveParamDataType.Text)
                        {
                            // for texts following parsing
                            //  1    2025-03-18 18:25:26.000               0        1

                            res = ((BrDriveParameter)_last_drive_parameter).ParseTextLine(line);
                            if (res != ErrorCodes.NoError)
                            {
                                return ErrorCodes.GenericError;
                            }

                            // A text list also occupies a single line, so it shares the simple_val
                            // state and its terminators. CheckProperties is not called on this
                            // path.
                            SetConvertState(BrConvertStates.BR_DriveParam_simple_val, parameters);
                            return ErrorCodes.NoError;
                        }
                        // For other lists this line is the current element count, and the next
                        // line is the maximum count.
                        res = ((BrDriveParameter)_last_drive_parameter).SetListDataLen(line);
                        if (res != ErrorCodes.NoError)
                        {
                            return ErrorCodes.GenericError;
                        }
                        SetConvertState(BrConvertStates.BR_DriveParam_list_data_len, parameters);
                        return ErrorCodes.NoError;
                    }
                case BrConvertStates.BR_DriveParam_list_data_len:
                    {
                        // lists only for parse line
                        if (_last_drive_parameter == null)
                        {
                            return ErrorCodes.Error_startup_param_not_implemented;
                        }
                        // The maximum count is read before CheckProperties, so the check sees both
                        // lengths. Element lines follow until a marker or an empty line.
                        res = ((BrDriveParameter)_last_drive_parameter).SetMaxListDataLen(line);
                        if (res != ErrorCodes.NoError)
                        {
                            return ErrorCodes.GenericError;
                        }
                        res = _last_drive_parameter.CheckProperties();
                        if (res != ErrorCodes.NoError)
                        {
                            return ErrorCodes.GenericError;
                        }
                        SetConvertState(BrConvertStates.BR_DriveParam_list_val, parameters);
                        return ErrorCodes.NoError;
                    }
                case BrConvertStates.BR_DriveParam_simple_val:
                    {
                        // parse line simple
                        if (_last_drive_parameter == null)
                        {
                            return ErrorCodes.Error_startup_param_not_implemented;
                        }
                        // An empty line after the value ends the whole dump. The lengths are
                        // checked, an empty string property closes the raw record, and later lines
                        // are ignored in Convert_OK.
                        if (String.IsNullOrEmpty(line) == true) // last params has no more lines
                        {
                            res = _last_drive_parameter.CheckValues();
                            if (res != ErrorCodes.NoError)
                            {
                                return ErrorCodes.GenericError;
                            }
                            _last_drive_parameter.AddStringProp(String.Empty);
                            SetConvertState(BrConvertStates.Convert_OK, parameters);
                            return ErrorCodes.NoError;
                        }
                        else if (ConvertorBase.IsTag(line, BrConvertor.Tags.DriveParam_Prestart) == false)
                        {
                            // Anything other than an empty line or the next "|" marker would be a
                            // second value, which a simple parameter cannot have.
                            return ErrorCodes.GenericError;
                        }
                        // The finished parameter is validated before the next block starts. A
                        // CheckValues failure keeps the state, so the marker is not consumed.
                        res = _last_drive_parameter.CheckValues();
                        if (res != ErrorCodes.NoError)
                        {
                            return ErrorCodes.GenericError;
                        }
                        // The "|" line is consumed here as the next block's marker, so the
                        // following line is read as its id.
                        SetConvertState(BrConvertStates.BR_DriveParam_start, parameters);
                        return ErrorCodes.NoError;
                    }
                // List elements are collected one per line until an empty line or the next "|"
                // marker. Both terminators validate the parameter exactly as in simple_val.
                case BrConvertStates.BR_DriveParam_list_val:
                    {
                        // parse line lists only
                        if (_last_drive_parameter == null)
                        {
                            return ErrorCodes.Error_startup_param_not_implemented;
                        }
                        if (String.IsNullOrEmpty(line) == true) // last params has no more lines
                        {
                            res = _last_drive_parameter.CheckValues();
                            if (res != ErrorCodes.NoError)
                            {
                                return ErrorCodes.GenericError;
                            }
                            _last_drive_parameter.AddStringProp(String.Empty);
                            SetConvertState(BrConvertStates.Convert_OK, parameters);
                            return ErrorCodes.NoError;
                        }
                        else if (ConvertorBase.IsTag(line, BrConvertor.Tags.DriveParam_Prestart) == true)
                        {
                            res = _last_drive_parameter.CheckValues();
                            if (res != ErrorCodes.NoError)
                            {
                                return ErrorCodes.GenericError;
                            }
                            SetConvertState(BrConvertStates.BR_DriveParam_start, parameters);
                            return ErrorCodes.NoError;
                        }
                        // In a list, "--" becomes an empty element rather than an error, unlike in
                        // the simple value case.
                        res = ((BrDriveParameter)_last_drive_parameter).AddListValue(line);
                        if (res != ErrorCodes.NoError)
                        {
                            return ErrorCodes.GenericError;
                        }
                        // The state is kept, so the next line may be another element.
                        SetConvertState(BrConvertStates.BR_DriveParam_list_val, parameters);
                        return ErrorCodes.NoError;
                    }
                case BrConvertStates.Convert_OK:
                    {
                        // Once Convert_OK is reached, every further line is accepted and ignored,
                        // including trailing text.
                        return ErrorCodes.NoError;
                    }
                default:
                    {
                        // Convert_Error lands here, so after a fatal error every line returns
                        // Error_unsuitable_state.
                        return ErrorCodes.Error_unsuitable_state;
                    }
            }
        }

        /// <summary>
        /// converts string values lines to drive parameters
        /// </summary>
        /// <param name="lines">source stringlines</param>
        /// <param name="parameters"></param>
        /// <returns></returns>
        public override ErrorCodes Convert(List<String> lines, out DriveParameters parameters)
        {
            // The base conversion runs first; its result is only changed below for the
            // end-of-input case.
            ErrorCodes res = base.Convert(lines, out parameters);
            if (res == ErrorCodes.Error_unsuitable_state)
            {
                // A dump whose last line is a value, with no trailing empty line, is still
                // accepted when Error_unsuitable_state comes with the final line processed.
                // _last_line_index must equal lines.Count - 1, for example 120 for 121 lines.
                if (lines != null && _last_drive_parameter != null && _last_line_index == (lines.Count - 1))
                {
                    switch (_state)
                    {
                        // Only the two value states can end a dump. Stopping anywhere else, such
                        // as right after a maximum line, keeps the error.
                        case BrConvertStates.BR_DriveParam_simple_val:
                        case BrConvertStates.BR_DriveParam_list_val:
                            {
                                // This mirrors the empty-line terminator: validate the lengths,
                                // close the raw record with an empty string property and switch to
                                // Convert_OK.
                                res = _last_drive_parameter.CheckValues();
                                if (res != ErrorCodes.NoError)
                                {
                                    return res;
                                }
                                _last_drive_parameter.AddStringProp(String.Empty);
                                SetConvertState(BrConvertStates.Convert_OK, parameters);
                                return ErrorCodes.NoError;
                            }
                        default:
                            { 
                                break; 
                            }
                    }
                }
            }
            // Any other failure from the base pass, or an Error_unsuitable_state not resolved
            // above, is passed through unchanged.
            if (res != ErrorCodes.NoError)
            {
                return res;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// 
        /// </summary>
        public sealed class Tags
        {
            /// <summary>
            /// 
            /// </summary>
            public const String DriveInfo_SERCOS_ASCII = "SERCOS-ASCII";
            /// <summary>
            /// 
            /// </summary>
            public const String DriveInfo_Default = "Default";
            /// <summary>
            /// 
            /// </summary>
            public const String DriveParam_Prestart = "|";
            /// <summary>
            /// 
            /// </summary>
            public const String DriveParam_NoValue = "--";
        }
    } // class BrConvertor
} // namespace EvvaVo
