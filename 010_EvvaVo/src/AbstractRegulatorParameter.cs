/*
 * Presents one slot of a regulator's raw integer parameter array, chosen by `_paramIndex`, in
 * three forms: the stored Int32, a scaled double and a display string. It also gives a text
 * description with an "in use" flag and a short label. The constructor takes the parameter array's
 * owner from the regulator once, and every getter reads from it. How a value is scaled and
 * described depends first on the index and then, for indices outside the fixed set, on the
 * regulator's Type. PID indices only count for the PosVelPid and PosPid types. Descriptions start
 * with the text from the virtual `GetStringValue`, and `ToString` and `IsNowInUse` both work by
 * calling `GetParamInfo`.
 */
using System;
using System.Linq;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// RefreshProperties.All asks a property browser to re-read every property of the object after
    /// any one of them changes, so the derived values and descriptions stay in step with the edited
    /// value.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public abstract class AbstractRegulatorParameter
    {
        /// <summary>
        /// May be null; `GetParamInfo` checks for this and returns a fixed "undefined" text.
        /// </summary>
        protected Regulator  _regulator;
        /// <summary>
        /// Used both as a position in the parameter array and as a RegParamIndexes value in every
        /// switch; it is not checked against the array length until a value getter runs.
        /// </summary>
        protected int        _paramIndex;
        /// <summary>
        /// Fetched once at construction; every value getter reads `parameters` from this object
        /// rather than from `_regulator`.
        /// </summary>
        protected BaseDrvRegulator _baseRegulator;

        #region  Constructors
        public AbstractRegulatorParameter(Regulator regulator, int paramIndex)
        {
            // Regulator and index are stored as given; a null regulator is allowed.
            _regulator = regulator;
            if (_regulator != null)
            {
                // Only set when a regulator is present, so with a null regulator this stays null
                // and every value getter returns its empty default before it reaches
                // `_regulator.Type`.
                _baseRegulator = _regulator.GetBaseRegulator();
            }
            _paramIndex = paramIndex;
        }
        #endregion

        #region Value

        [Browsable(false)]
        public double TypedValueDbl
        {
            get
            {
                // Returns 0 when there is no owner, no array, or the index is at or past the end;
                // for example an array of length 40 with index 44 gives 0 rather than throwing.
                if (_baseRegulator == null || _baseRegulator.parameters == null || _baseRegulator.parameters.Length <= _paramIndex)
                {
                    return 0;
                }
                // Copied into a double so that the divisions below are floating-point and keep
                // fractions instead of truncating.
                double localValue = _baseRegulator.parameters[_paramIndex];
                // Indices with a fixed meaning are converted here whatever the regulator type; any
                // other index falls to the default branch, where the regulator type decides.
                switch (_paramIndex)
                {
                    case (int)RegParamIndexes.RPI_InputUnbalance:
                        // The divisor depends on the regulator type: for PosVelAdv a raw 250000
                        // becomes 0.25, while for any other type a raw 250 becomes 2.5.
                        // `GetParamInfo` uses the same split for its short label.
                        if (_regulator.Type == DriveRegulatorTypes.PosVelAdv)
                        {
                            localValue = localValue / 1000000;
                        }
                        else
                        {
                            localValue = localValue / 100;
                        }
                        return localValue;

                    case (int)RegParamIndexes.RPI_RestrictDeltaForCycle:
                        return localValue;

                    // Uses the same type-dependent divisor as the input unbalance above.
                    case (int)RegParamIndexes.RPI_AddK:
                        if (_regulator.Type == DriveRegulatorTypes.PosVelAdv)
                        {
                            localValue = localValue / 1000000;
                        }
                        else
                        {
                            localValue = localValue / 100;
                        }
                        return localValue;

                    // These three are shown unscaled.
                    case (int)RegParamIndexes.RPI_AddCmdAccel:
                    case (int)RegParamIndexes.RPI_AddCmdVel:
                    case (int)RegParamIndexes.RPI_NullCmdVelComplete:
                        return localValue;

                    case (int)RegParamIndexes.RPI_RestrictDeltaForTime:
                        // Collapses the stored value to a 0/1 flag, so any nonzero raw value such
                        // as 7 or -5 reads as 1.
                        if (_baseRegulator.parameters[_paramIndex] == 0)
                        {
                            return 0;
                        }
                        else
                        {
                            return 1;
                        }

                    case (int)RegParamIndexes.RPI_OutUnbalanceType:
                        // The raw integer is cast to the enum and checked against its defined
                        // members; a value with no member reads as 0, and a defined one is
                        // returned unscaled.
                        if (Enum.IsDefined(typeof(RegOutUnbalanceTypes), (RegOutUnbalanceTypes)_baseRegulator.parameters[_paramIndex]))
                        {
                            return _baseRegulator.parameters[_paramIndex];
                        }
                        else
                        {
                            return 0;
                        }

                    case (int)RegParamIndexes.RPI_PID_delta_src_cmd:
                    case (int)RegParamIndexes.RPI_PID_delta_src_cur:
                        // Same check as above, against RegSrcTypes, for both delta source indices.
                        if (Enum.IsDefined(typeof(RegSrcTypes), (RegSrcTypes)_baseRegulator.parameters[_paramIndex]))
                        {
                            return _baseRegulator.parameters[_paramIndex];
                        }
                        else
                        {
                            return 0;
                        }

                    case (int)RegParamIndexes.RPI_DryFrictionCompensType:
                        // Returned raw with no enum check, although `TypedValueString` does check
                        // this index against RegDryFrictionCompensTypes.
                        return localValue;

                    case (int)RegParamIndexes.RPI_DryFrictionCompensTimeMks_L:
                    case (int)RegParamIndexes.RPI_DryFrictionCompensTimeMks_R:
                        // Divided by 10, so a raw 15 becomes 1.5; `TypedValueString` adds " ms" to
                        // this number.
                        localValue = localValue / 10;
                        return localValue;

                    case (int)RegParamIndexes.RPI_DryFrictionCompensAddK_L:
                    case (int)RegParamIndexes.RPI_DryFrictionCompensAddK_R:
                        // Divided by 1,000,000, so a raw 2500000 becomes 2.5.
                        localValue = localValue / 1000000;
                        return localValue;


                    case (int)RegParamIndexes.RPI_DryFrictionCompensAddPos_R:
                    case (int)RegParamIndexes.RPI_DryFrictionCompensAddPos_L:
                        return localValue;


                    default:
                        // Any index not handled above counts only for PID regulator types; for the
                        // simple types and PosVelAdv it always reads as 0, whatever is stored.
                        switch (_regulator.Type)
                        {
                            case DriveRegulatorTypes.PosVelSimple:
                            case DriveRegulatorTypes.PosSimple:
                            case DriveRegulatorTypes.OuterPosVelSimple:
                            case DriveRegulatorTypes.PosVelAdv:
                                return 0;

                            case DriveRegulatorTypes.PosVelPid:
                            case DriveRegulatorTypes.PosPid:
                                // Six PID groups (in, out, D, fPos, fVel, fTorq) follow one
                                // pattern. Proportional, integral and differential gains are
                                // divided by 1,000,000, so a raw 1500000 becomes 1.5. Limits are
                                // returned raw.
                                switch (_paramIndex)
                                {
                                    case (int)RegParamIndexes.RPI_PID_in_prop:
                                    case (int)RegParamIndexes.RPI_PID_in_int:
                                    case (int)RegParamIndexes.RPI_PID_in_diff:
                                        localValue = localValue / 1000000;
                                        return localValue;

                                    case (int)RegParamIndexes.RPI_PID_in_lim:
                                        return localValue;

                                    case (int)RegParamIndexes.RPI_PID_out_prop:
                                    case (int)RegParamIndexes.RPI_PID_out_int:
                                    case (int)RegParamIndexes.RPI_PID_out_diff:
                                        localValue = localValue / 1000000;
                                        return localValue;

                                    case (int)RegParamIndexes.RPI_PID_out_lim:
                                        return localValue;

                                    case (int)RegParamIndexes.RPI_PID_D_prop:
                                    case (int)RegParamIndexes.RPI_PID_D_int:
                                    case (int)RegParamIndexes.RPI_PID_D_diff:
                                        localValue = localValue / 1000000;
                                        return localValue;

                                    case (int)RegParamIndexes.RPI_PID_D_lim:
                                        return localValue;

                                    case (int)RegParamIndexes.RPI_PID_fPos_prop:
                                    case (int)RegParamIndexes.RPI_PID_fPos_int:
                                    case (int)RegParamIndexes.RPI_PID_fPos_diff:
                                        localValue = localValue / 1000000;
                                        return localValue;

                                    case (int)RegParamIndexes.RPI_PID_fPos_lim:
                                        return localValue;

                                    case (int)RegParamIndexes.RPI_PID_fVel_prop:
                                    case (int)RegParamIndexes.RPI_PID_fVel_int:
                                    case (int)RegParamIndexes.RPI_PID_fVel_diff:
                                        localValue = localValue / 1000000;
                                        return localValue;

                                    case (int)RegParamIndexes.RPI_PID_fVel_lim:
                                        return localValue;

                                    case (int)RegParamIndexes.RPI_PID_fTorq_prop:
                                    case (int)RegParamIndexes.RPI_PID_fTorq_int:
                                    case (int)RegParamIndexes.RPI_PID_fTorq_diff:
                                        localValue = localValue / 1000000;
                                        return localValue;

                                    case (int)RegParamIndexes.RPI_PID_fTorq_lim:
                                        return localValue;


                                    default:
                                        // An index that is not one of the PID gains or limits
                                        // reads as 0 even for PID regulators.
                                        return 0;

                                }

                            default:
                                // Regulator types not listed, including values with no enum
                                // member, read as 0.
                                return 0;

                        }

                }
            }
        }

        [Browsable(false)]
        public string TypedValueString
        {
            get
            {
                // Same guard as `TypedValueDbl`, but it gives an empty string.
                if (_baseRegulator == null || _baseRegulator.parameters == null || _baseRegulator.parameters.Length <= _paramIndex)
                {
                    return "";
                }
                // Numeric indices reuse `TypedValueDbl`, so scaling is defined in one place;
                // enum-like indices are shown by member name instead.
                switch (_paramIndex)
                {
                    case (int)RegParamIndexes.RPI_InputUnbalance:
                    case (int)RegParamIndexes.RPI_RestrictDeltaForCycle:
                    case (int)RegParamIndexes.RPI_AddK:
                    case (int)RegParamIndexes.RPI_AddCmdAccel:
                    case (int)RegParamIndexes.RPI_AddCmdVel:
                    case (int)RegParamIndexes.RPI_NullCmdVelComplete:
                    case (int)RegParamIndexes.RPI_DryFrictionCompensAddK_L:
                    case (int)RegParamIndexes.RPI_DryFrictionCompensAddK_R:
                        // Parameterless double.ToString uses the current culture, so 0.25 may
                        // appear with a comma as the decimal separator.
                        return TypedValueDbl.ToString();
                    case (int)RegParamIndexes.RPI_DryFrictionCompensAddPos_L:
                    case (int)RegParamIndexes.RPI_DryFrictionCompensAddPos_R:
                        return TypedValueDbl.ToString();

                    case (int)RegParamIndexes.RPI_DryFrictionCompensTimeMks_L:
                    case (int)RegParamIndexes.RPI_DryFrictionCompensTimeMks_R:
                        // Adds a unit suffix to the value already divided by 10, so a raw 15 shows
                        // as "1.5 ms".
                        return TypedValueDbl.ToString() + " ms";

                    case (int)RegParamIndexes.RPI_RestrictDeltaForTime:
                        // Zero maps to one fixed text and any nonzero value to the other, matching
                        // the 0/1 collapse in `TypedValueDbl`.
                        if (_baseRegulator.parameters[_paramIndex] == 0)
                        {
                            return "Выкл.";
                        }
                        else
                        {
                            return "Вкл.";
                        }

                    case (int)RegParamIndexes.RPI_OutUnbalanceType:
                        // Shows the enum member name for defined values and "(Null)" for anything
                        // else.
                        if (Enum.IsDefined(typeof(RegOutUnbalanceTypes), (RegOutUnbalanceTypes)_baseRegulator.parameters[_paramIndex]))
                        {
                            return ((RegOutUnbalanceTypes)_baseRegulator.parameters[_paramIndex]).ToString();
                        }
                        else
                        {
                            return "(Null)";
                        }

                    case (int)RegParamIndexes.RPI_PID_delta_src_cmd:
                    case (int)RegParamIndexes.RPI_PID_delta_src_cur:
                        if (Enum.IsDefined(typeof(RegSrcTypes), (RegSrcTypes)_baseRegulator.parameters[_paramIndex]))
                        {
                            return ((RegSrcTypes)_baseRegulator.parameters[_paramIndex]).ToString();
                        }
                        else
                        {
                            return "(Null)";
                        }

                    case (int)RegParamIndexes.RPI_DryFrictionCompensType:
                        // Checks the enum here, unlike `TypedValueDbl`, which returns the raw
                        // number for this index.
                        if (Enum.IsDefined(typeof(RegDryFrictionCompensTypes), (RegDryFrictionCompensTypes)_baseRegulator.parameters[_paramIndex]))
                        {
                            return ((RegDryFrictionCompensTypes)_baseRegulator.parameters[_paramIndex]).ToString();
                        }
                        else
                        {
                            return "(Null)";
                        }

                    default:
                        // Covers the PID indices and any other index. Because `TypedValueDbl`
                        // returns 0 for these on non-PID regulator types, the text is then "0".
                        return TypedValueDbl.ToString("G");

                }
            }
        }

        [Browsable(false)]
        public Int32 NativeValue
        {
            get
            {
                // Same guard as the other getters; when it fails, the result is 0, which cannot be
                // told apart from a stored zero.
                if (_baseRegulator == null || _baseRegulator.parameters == null || _baseRegulator.parameters.Length <= _paramIndex)
                {
                    return 0;
                }
                // The raw stored integer with no scaling or enum check.
                return _baseRegulator.parameters[_paramIndex];
            }
        }

        #endregion

        #region

        /// <summary>
        /// Four helpers build PID descriptions: each puts the `GetStringValue` text first, then a
        /// fixed phrase naming the coefficient kind and unit, with the PID stage text inserted in
        /// the middle.
        /// </summary>
        protected string ValueToStringHelperProp(string addText)
        {
            return GetStringValue() + " Пропорц. коэфф. " + addText + " в миллионных долях";
        }

        protected string ValueToStringHelperInt(string addText)
        {
            return GetStringValue() + " Интегр. коэфф. " + addText + " в 1/мкс";
        }

        protected string ValueToStringHelperDiff(string addText)
        {
            return GetStringValue() + " Дифф. коэфф. " + addText + " в мкс";
        }

        /// <summary>
        /// Text for a PID limit; the phrase notes that 0 disables the limit.
        /// </summary>
        protected string ValueToStringHelperIntLev(string addText)
        {
            return GetStringValue() + " Порог работы " + addText + " в дискретах  (0 - функция отключена, нет ограничения)";
        }


        /// <summary>
        /// The base version returns an empty string, so base descriptions begin with a space;
        /// subclasses override it to put their value text first.
        /// </summary>
        public virtual string GetStringValue()
        {
            return "";
        }

        /// <summary>
        /// Builds the full description only to read the in-use flag; the strings are discarded.
        /// </summary>
        public bool IsNowInUse()
        {
            bool in_use = false;
            string shortID;
            GetParamInfo(ref in_use, out shortID);
            return in_use;
        }

        /// <summary>
        /// Returns the long description and sets `in_use` and `shortID` through its parameters.
        /// Both are reset first, so any path that returns early leaves false and an empty label.
        /// Fixed indices are in use for any regulator type, and PID indices only for PosVelPid and
        /// PosPid. Unlike the value getters, this method does not check the parameter array, so an
        /// index past its end can still be reported as in use.
        /// </summary>
        public string GetParamInfo(ref bool in_use, out string shortID)
        {
            in_use = false;
            shortID = "";
            if (_regulator == null)
            {
                return "Не определён";
            }
            switch (_paramIndex)
            {
                case (int)RegParamIndexes.RPI_InputUnbalance:
                    in_use = true;
                    // The label and unit text follow the same PosVelAdv split that chooses the
                    // divisor in `TypedValueDbl`.
                    if (_regulator.Type == DriveRegulatorTypes.PosVelAdv)
                    {
                        shortID = "Main K 1/млн";
                        return GetStringValue() + " Коэфф. рассогласования по положению в миллионных долях";
                    }
                    else
                    {
                        shortID = "Main K%";
                        return GetStringValue() + " Коэфф. рассогласования по положению в %";
                    }


                case (int)RegParamIndexes.RPI_RestrictDeltaForCycle:
                    in_use = true;
                    shortID = "Main Lim";
                    return GetStringValue() + " Порог рассогласования по скорости в дискретах привода";

                case (int)RegParamIndexes.RPI_AddK: // 2
                    in_use = true;
                    if (_regulator.Type == DriveRegulatorTypes.PosVelAdv)
                    {
                        shortID = "Add K 1/млн";
                        return GetStringValue() + " Коэфф. рассогласования по скорости в миллионных долях";
                    }
                    else
                    {
                        shortID = "Add K %";
                        return GetStringValue() + " Коэфф. усиления рассогласования по скорости в %";
                    }

                case (int)RegParamIndexes.RPI_AddCmdVel: // 5
                    in_use = true;
                    shortID = "Add CmdVel";
                    return GetStringValue() + " Упреждающая скорость";

                case (int)RegParamIndexes.RPI_AddCmdAccel: // 4
                    in_use = true;
                    shortID = "Add CmdAcc";
                    return GetStringValue() + " Упреждающее ускорение";

                case (int)RegParamIndexes.RPI_NullCmdVelComplete: // 6
                    in_use = true;
                    shortID = "Complete";
                    return GetStringValue() + " Доводка";

                case (int)RegParamIndexes.RPI_RestrictDeltaForTime: // 3
                    in_use = true;
                    shortID = "Lim Acc";
                    return GetStringValue() + " Флаг ограничения прироста скорости по ускорению (0 - функция отключена, нет ограничения)";

                case (int)RegParamIndexes.RPI_OutUnbalanceType:
                    in_use = true;
                    shortID = "Out Type";
                    return GetStringValue() + " Тип рассогласования";

                case (int)RegParamIndexes.RPI_PID_delta_src_cmd: // 44
                    in_use = true;
                    shortID = "d CMD";
                    return GetStringValue() + " Командное значение delta";

                case (int)RegParamIndexes.RPI_PID_delta_src_cur: // 45
                    in_use = true;
                    shortID = "d CUR";
                    return GetStringValue() + " Текущее значение delta";

                case (int)RegParamIndexes.RPI_DryFrictionCompensType:
                    in_use = true;
                    shortID = "Df Type";
                    return GetStringValue() + " Вид компенсации сухого трения";

                case (int)RegParamIndexes.RPI_DryFrictionCompensTimeMks_L:
                    in_use = true;
                    shortID = "Df Time L";
                    return GetStringValue() + " Время компенсации сухого трения влево";

                case (int)RegParamIndexes.RPI_DryFrictionCompensAddK_L:
                    in_use = true;
                    shortID = "Df AddK L";
                    return GetStringValue() + " Доп. К компенсации сухого трения влево";

                case (int)RegParamIndexes.RPI_DryFrictionCompensAddPos_L:
                    in_use = true;
                    shortID = "Df AddPos L";
                    return GetStringValue() + " Доп. поз. компенсации сухого трения влево";

                case (int)RegParamIndexes.RPI_DryFrictionCompensTimeMks_R:
                    in_use = true;
                    shortID = "Df Time R";
                    return GetStringValue() + " Время компенсации сухого трения вправо";

                case (int)RegParamIndexes.RPI_DryFrictionCompensAddK_R:
                    in_use = true;
                    shortID = "Df AddK R";
                    return GetStringValue() + " Доп. К компенсации сухого трения вправо";

                case (int)RegParamIndexes.RPI_DryFrictionCompensAddPos_R:
                    in_use = true;
                    shortID = "Df AddPos R";
                    return GetStringValue() + " Доп. поз. компенсации сухого трения вправо";

                default:
                    // The fallback for the remaining indices mirrors the default branch of
                    // `TypedValueDbl`: non-PID types give the "ignored" text with `in_use` left
                    // false.
                    switch (_regulator.Type)
                    {
                        case DriveRegulatorTypes.PosVelSimple:
                        case DriveRegulatorTypes.PosSimple:
                        case DriveRegulatorTypes.OuterPosVelSimple:
                        case DriveRegulatorTypes.PosVelAdv:
                            return "Игнорируется";

                        case DriveRegulatorTypes.PosVelPid:
                        case DriveRegulatorTypes.PosPid:
                            // Each PID stage maps its prop, int, diff and lim indices to the four
                            // helpers, with the stage name passed as the inserted text.
                            switch (_paramIndex)
                            {
                                case (int)RegParamIndexes.RPI_PID_in_prop:
                                    in_use = true;
                                    shortID = "PID In prop";
                                    return ValueToStringHelperProp("входного ПИД регулятора");

                                case (int)RegParamIndexes.RPI_PID_in_int:
                                    in_use = true;
                                    shortID = "PID In int";
                                    return ValueToStringHelperInt("входного ПИД регулятора");

                                case (int)RegParamIndexes.RPI_PID_in_diff:
                                    in_use = true;
                                    shortID = "PID In diff";
                                    return ValueToStringHelperDiff("входного ПИД регулятора");

                                case (int)RegParamIndexes.RPI_PID_in_lim:
                                    in_use = true;
                                    shortID = "PID In lim";
                                    return ValueToStringHelperIntLev("входного ПИД регулятора");

                                case (int)RegParamIndexes.RPI_PID_out_prop:
                                    in_use = true;
                                    shortID = "PID Out prop";
                                    return ValueToStringHelperProp("выходного ПИД регулятора");

                                case (int)RegParamIndexes.RPI_PID_out_int:
                                    in_use = true;
                                    shortID = "PID Out int";
                                    return ValueToStringHelperInt("выходного ПИД регулятора");

                                case (int)RegParamIndexes.RPI_PID_out_diff:
                                    in_use = true;
                                    shortID = "PID Out diff";
                                    return ValueToStringHelperDiff("выходного ПИД регулятора");

                                case (int)RegParamIndexes.RPI_PID_out_lim:
                                    in_use = true;
                                    shortID = "PID Out lim";
                                    return ValueToStringHelperIntLev("выходного ПИД регулятора");

                                case (int)RegParamIndexes.RPI_PID_D_prop:
                                    in_use = true;
                                    shortID = "PID d prop";
                                    return ValueToStringHelperProp("ПИД регулятора рассогласования");

                                case (int)RegParamIndexes.RPI_PID_D_int:
                                    in_use = true;
                                    shortID = "PID d int";
                                    return ValueToStringHelperInt("ПИД регулятора рассогласования");

                                case (int)RegParamIndexes.RPI_PID_D_diff:
                                    in_use = true;
                                    shortID = "PID d diff";
                                    return ValueToStringHelperDiff("ПИД регулятора рассогласования");

                                case (int)RegParamIndexes.RPI_PID_D_lim:
                                    in_use = true;
                                    shortID = "PID d lim";
                                    return ValueToStringHelperIntLev("ПИД регулятора рассогласования");

                                case (int)RegParamIndexes.RPI_PID_fPos_prop:
                                    in_use = true;
                                    shortID = "PID fPos prop";
                                    return ValueToStringHelperProp("ПИД регулятора входной позиции");

                                case (int)RegParamIndexes.RPI_PID_fPos_int:
                                    in_use = true;
                                    shortID = "PID fPos int";
                                    return ValueToStringHelperInt("ПИД регулятора входной позиции");

                                case (int)RegParamIndexes.RPI_PID_fPos_diff:
                                    in_use = true;
                                    shortID = "PID fPos diff";
                                    return ValueToStringHelperDiff("ПИД регулятора входной позиции");

                                case (int)RegParamIndexes.RPI_PID_fPos_lim:
                                    in_use = true;
                                    shortID = "PID fPos lim";
                                    return ValueToStringHelperIntLev("ПИД регулятора входной позиции");

                                case (int)RegParamIndexes.RPI_PID_fVel_prop:
                                    in_use = true;
                                    shortID = "PID fVel prop";
                                    return ValueToStringHelperProp("ПИД регулятора входной скорости");

                                case (int)RegParamIndexes.RPI_PID_fVel_int:
                                    in_use = true;
                                    shortID = "PID fVel int";
                                    return ValueToStringHelperInt("ПИД регулятора входной скорости");

                                case (int)RegParamIndexes.RPI_PID_fVel_diff:
                                    in_use = true;
                                    shortID = "PID fVel diff";
                                    return ValueToStringHelperDiff("ПИД регулятора входной скорости");

                                case (int)RegParamIndexes.RPI_PID_fVel_lim:
                                    in_use = true;
                                    shortID = "PID fVel lim";
                                    return ValueToStringHelperIntLev("ПИД регулятора входной скорости");

                                case (int)RegParamIndexes.RPI_PID_fTorq_prop:
                                    in_use = true;
                                    shortID = "PID fTorq prop";
                                    return ValueToStringHelperProp("ПИД регулятора входного момента");

                                case (int)RegParamIndexes.RPI_PID_fTorq_int:
                                    in_use = true;
                                    shortID = "PID fTorq int";
                                    return ValueToStringHelperInt("ПИД регулятора входного момента");

                                case (int)RegParamIndexes.RPI_PID_fTorq_diff:
                                    in_use = true;
                                    shortID = "PID fTorq diff";
                                    return ValueToStringHelperDiff("ПИД регулятора входного момента");

                                case (int)RegParamIndexes.RPI_PID_fTorq_lim:
                                    in_use = true;
                                    shortID = "PID fTorq lim";
                                    return ValueToStringHelperIntLev("ПИД регулятора входного момента");

                                default:
                                    // An unknown index on a PID regulator is reported as ignored
                                    // and not in use.
                                    return "Игнорируется";

                            }

                        default:
                            return "Игнорируется";

                    }

            }
        }

        /// <summary>
        /// Gives the long description rather than the value, so lists and property views that call
        /// ToString show the description text.
        /// </summary>
        public override string ToString()
        {
            bool in_use = false;
            string shortID;
            return GetParamInfo(ref in_use, out shortID);
        }

        #endregion

    }
}
