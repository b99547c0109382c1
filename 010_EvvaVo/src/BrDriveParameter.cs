/*
 * Holds one parameter block read by BrConvertor and turns each of its lines into properties and
 * values. The convertor calls the setters in dump order: name, attributes, unit, minimum and
 * maximum, then the value lines. The setters from name to list lengths first record their raw line
 * with AddStringProp. Values go through AddStringValue, which keeps the displayed text and appends
 * bytes converted according to the attribute word. _cur_data_len and the inherited _max_data_len
 * are the two counts compared by CheckValues, and SetAttributes advances the startup counter held
 * by the owning BrDriveParameters.
 */
using System;
using System.Linq;

namespace EvvaVo
{
    /// <summary>
    /// 
    /// </summary>
    [System.ComponentModel.TypeConverter(typeof(PropertySorter))]
    [System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
    public class BrDriveParameter : DriveParameter
    {
        /// <summary>
        /// Declared element count. For non-lists it mirrors _max_data_len, for lists it comes from
        /// the list-length line, and for text it comes from the first field of the text line.
        /// </summary>
        protected UInt16 _cur_data_len;

        /// <summary>
        /// 
        /// </summary>
        /// <param name="parameters"></param>
        public BrDriveParameter(DriveParameters parameters)
            : base(parameters)
        {
        }

        #region methods

        #region implements public virtual

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override ErrorCodes CheckProperties()
        {
            // Accepts every property set, so the CheckProperties calls made by BrConvertor never
            // fail for this type.
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override ErrorCodes CheckValues()
        {
            // Only the declared counts are compared: current 5 against maximum 4 fails, while 4
            // against 4 passes. The number of value lines actually added plays no part.
            if (_cur_data_len > _max_data_len)
            {
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        #endregion implements public virtual

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public virtual ErrorCodes SetName(String name)
        {
            ErrorCodes res = ErrorCodes.NoError;
            // The name is kept both as the parameter name and as the next raw line of the block.
            _param_name = name;
            res = AddStringProp(name);
            if (res != ErrorCodes.NoError)
            {
                return res;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public virtual ErrorCodes SetAttributes(String line)
        {
            ErrorCodes res = ErrorCodes.NoError;
            UInt32 int32 = 0;

            // The raw attribute line is recorded before parsing, so it stays in the record even
            // when parsing fails.
            res = AddStringProp(line);
            if (res != ErrorCodes.NoError)
            {
                return res;
            }

            try
            {
                if (BaseInvariantDataParser.TryParseBinUInt32(line, out int32) == false)
                {
                    return ErrorCodes.GenericError;
                }
                _attribute.Attribute = int32;
                // The new attribute word is applied through SetPropertiesFromAttribute before
                // IsReadOnlyCP2 is read from it.
                res = SetPropertiesFromAttribute();
                if (res != ErrorCodes.NoError)
                {
                    return ErrorCodes.GenericError;
                }

                // Parameters not marked IsReadOnlyCP2 are enabled with phase PreOp and the
                // collection's running number. For example, the first three such parameters in a
                // dump get 0, 1 and 2.
                if (_attribute.IsReadOnlyCP2 == false)
                {
                    _startup_prop.startup_phase = CommunicationPhases.PreOp;
                    // The cast throws if the owning collection is not BrDriveParameters, and the
                    // catch turns that into GenericError. The UInt16 counter wraps from 65535 to 0
                    // in the default unchecked context.
                    _startup_prop.startup_number = ((BrDriveParameters)_parameters).LastStartupNumber;
                    ((BrDriveParameters)_parameters).LastStartupNumber++;
                    _enable = true;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            // Non-lists get their current count set to the maximum, so CheckValues passes for them
            // unless a later call changes either count.
            if (_is_list == false)
            {
                _cur_data_len = _max_data_len;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public virtual ErrorCodes SetUnit(String line)
        {
            ErrorCodes res = ErrorCodes.NoError;
            try
            {
                res = AddStringProp(line);
                if (res != ErrorCodes.NoError)
                {
                    return res;
                }
                // "--" marks an absent unit and is stored as an empty string, while the raw record
                // above still holds the "--" line.
                if (ConvertorBase.IsTag(line, Tags.DriveParam_NoValue) == true)
                {
                    line = String.Empty;
                }
                _param_unit = line;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public virtual ErrorCodes SetMinimum(String line)
        {
            ErrorCodes res = ErrorCodes.NoError;
            try
            {
                res = AddStringProp(line);
                if (res != ErrorCodes.NoError)
                {
                    return res;
                }
                // Same "--" handling as the unit.
                if (ConvertorBase.IsTag(line, Tags.DriveParam_NoValue) == true)
                {
                    line = String.Empty;
                }
                _str_minimum = line;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public virtual ErrorCodes SetMaximum(String line)
        {
            ErrorCodes res = ErrorCodes.NoError;
            try
            {
                res = AddStringProp(line);
                if (res != ErrorCodes.NoError)
                {
                    return res;
                }
                // Same "--" handling as the unit.
                if (ConvertorBase.IsTag(line, Tags.DriveParam_NoValue) == true)
                {
                    line = String.Empty;
                }
                _str_maximum = line;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public virtual ErrorCodes SetListDataLen(String line)
        {
            ErrorCodes res = ErrorCodes.NoError;
            try
            {
                res = AddStringProp(line);
                if (res != ErrorCodes.NoError)
                {
                    return res;
                }
                // A list needs a numeric count, so "--" is an error here. The trimmed line must
                // parse as UInt16; for example, "12" gives 12.
                if (ConvertorBase.IsTag(line, Tags.DriveParam_NoValue) == true)
                {
                    return ErrorCodes.GenericError;
                }
                line = line.Trim();
                UInt16 u16 = 0;
                if (BaseInvariantDataParser.TryParseUInt16(line, out u16) == false)
                {
                    return ErrorCodes.GenericError;
                }
                _cur_data_len = u16;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public virtual ErrorCodes SetMaxListDataLen(String line)
        {
            ErrorCodes res = ErrorCodes.NoError;
            try
            {
                res = AddStringProp(line);
                if (res != ErrorCodes.NoError)
                {
                    return res;
                }
                // The maximum count follows the same rule; once both are set, CheckValues compares
                // them.
                if (ConvertorBase.IsTag(line, Tags.DriveParam_NoValue) == true)
                {
                    return ErrorCodes.GenericError;
                }
                UInt16 u16 = 0;
                if (BaseInvariantDataParser.TryParseUInt16(line, out u16) == false)
                {
                    return ErrorCodes.GenericError;
                }
                _max_data_len = u16;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public virtual ErrorCodes SetSimpleValue(String line)
        {
            try
            {
                // A simple value must be present, so "--" fails instead of becoming empty.
                if (ConvertorBase.IsTag(line, Tags.DriveParam_NoValue) == true)
                {
                    return ErrorCodes.GenericError;
                }
                if (AddStringValue(line) != ErrorCodes.NoError)
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public virtual ErrorCodes AddListValue(String line)
        {
            try
            {
                // In lists "--" stands for an empty element, which is still appended.
                if (ConvertorBase.IsTag(line, Tags.DriveParam_NoValue) == true)
                {
                    line = String.Empty;
                }
                if (AddStringValue(line) != ErrorCodes.NoError)
                {
                    return ErrorCodes.GenericError;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public override ErrorCodes AddStringValue(String val)
        {
            ErrorCodes res = ErrorCodes.NoError;
            // The base call records the displayed text first. If the byte conversion below fails,
            // that text stays recorded without matching bytes.
            res = base.AddStringValue(val);
            if (res != ErrorCodes.NoError)
            {
                return res;
            }
            Byte[] tmp_buffer = null;
            try
            {
                // The text is turned into bytes according to _attribute, so SetAttributes must
                // have run before any value is added.
                if (BaseSercosDataConvertor.GetBytesFromDisplayedValue(val, _attribute, out tmp_buffer) == false)
                {
                    return ErrorCodes.GenericError;
                }
                res = AddValue(tmp_buffer);
                if (res != ErrorCodes.NoError)
                {
                    return res;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="line"></param>
        /// <returns></returns>
        public virtual ErrorCodes ParseTextLine(String line)
        {
            String[] sa_param_entry = null;
            // The whole line is recorded through the base method, bypassing this class's override,
            // so the line is not converted as a displayed value.
            ErrorCodes res = base.AddStringValue(line);
            if (res != ErrorCodes.NoError)
            {
                return res;
            }
            UInt16 u16 = 0;
            Byte[] ba;
            try
            {
                // Splitting into at most three parts keeps spaces inside the text: "3 10 two
                // words" yields count 3, maximum 10 and text "two words".
                sa_param_entry = line.Split(new string[] { " " }, 
                                            3, System.StringSplitOptions.RemoveEmptyEntries);
                // Fewer than three parts, for example a line with no text field, is rejected.
                if (sa_param_entry.Count() != 3) 
                {
                    return ErrorCodes.GenericError;
                }

                if (BaseInvariantDataParser.TryParseUInt16(sa_param_entry[0], out u16) == false)
                {
                    return ErrorCodes.GenericError;
                }
                _cur_data_len = u16;

                if (BaseInvariantDataParser.TryParseUInt16(sa_param_entry[1], out u16) == false)
                {
                    return ErrorCodes.GenericError;
                }
                _max_data_len = u16;

                // The text part is converted as ASCII and appended as the value.
                if (BaseInvariantDataConvertor.GetBytesFromAsciiString(sa_param_entry[2], out ba) == false)
                {
                    return ErrorCodes.GenericError;
                }
                res = AddValue(ba);
                if (res != ErrorCodes.NoError)
                {
                    return res;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }
            return ErrorCodes.NoError;
        }

        #endregion methods

        /// <summary>
        /// 
        /// </summary>
        public sealed class Tags
        {
            /// <summary>
            /// Line text meaning "no value"; it is the same string as
            /// BrConvertor.Tags.DriveParam_NoValue.
            /// </summary>
            public const String DriveParam_NoValue = "--";
        }
    } // class BrDriveParameter
} // namespace EvvaVo
