/*
 * Converts Sercos parameter identifiers and parameter values between raw bytes and display text.
 * The GetIdn methods pack identifiers into 16-bit or 32-bit numbers, and ConvertIdn16 and the
 * GetStringIdn methods unpack and print them. The TryParseStringParamID overloads read identifier
 * text such as S-0-0092 or S-0-0092.1.2; the full S3 parse runs the S2 parse first and then reads
 * the dotted element and instance. Values go through GetDisplayedValueFromBytes and
 * GetBytesFromDisplayedValue, which choose a path from the attribute's DisplayFormat, ItemSize and
 * DecPointPos. The Try and Get methods report failure by returning false and log caught exceptions
 * instead of throwing them, and the static bin_separator is the only state they share.
 */
using System;
using System.Globalization;
using System.Text;

namespace EvvaVo
{
    /// <summary>
    /// All members are static. The unqualified helpers called below, such as GetBinString,
    /// GetBytesFromIntString and GetBytesFromHexString, are inherited from the base class.
    /// </summary>
    public class BaseSercosDataConvertor : BaseInvariantDataConvertor
    {
        /// <summary>
        /// Every Bin value printed by GetDisplayedValueFromBytes passes this character to
        /// GetBinString. Changing it therefore changes Bin output for all later callers in the
        /// process.
        /// </summary>
        static public char bin_separator = '.';

        /// <summary>
        /// Puts the number in the low bits, adds 0x8000 (bit 15) for type P and adds the set
        /// shifted left by 12; S, A and Y get no flag. Example: P, set 1, number 92 gives 92 +
        /// 0x8000 + 0x1000 = 0x905C.
        /// </summary>
        static public UInt16 GetIdn16(SERCOS_PARAM_TYPE type, byte paramSet, UInt16 paramNum)
        {
            UInt16 id_16 = paramNum;
            if (type == SERCOS_PARAM_TYPE.P)
                id_16 += 0x8000;

            UInt16 ps = paramSet;
            id_16 += (UInt16)(ps << 12);   // Param. SET
            return id_16;
        }

        /// <summary>
        /// Reverses GetIdn16: bit 15 selects P (otherwise S), bits 12–14 give the set and bits 0–11
        /// the number, so 0x905C unpacks to P, 1, 92. A and Y are never reported from a 16-bit id.
        /// </summary>
        static public void ConvertIdn16(UInt16 id, out SERCOS_PARAM_TYPE type, out byte paramSet, out UInt16 paramNum)
        {
            type = SERCOS_PARAM_TYPE.S;
            paramSet = 0;
            paramNum = 0;

            //type
            UInt16 p4mask = 0x8000;
            if ((id & p4mask) != 0)
                type = SERCOS_PARAM_TYPE.P;

            // Param. SET
            p4mask = 0x7;
            paramSet = (byte)((id >> 12) & p4mask);

            // Param. Num
            p4mask = 0xFFF;
            paramNum = (UInt16)(id & p4mask);
        }

        /// <summary>
        /// Example:'S-0-0092',id_16=0x5c
        /// </summary>
        static public string GetStringIdn16(UInt16 id)
        {
            // Prints the type letter, the set and the number padded to four digits. The number has
            // at most 12 bits (0–4095), so D4 always gives exactly four digits, and 0x905C prints
            // as P-1-0092.
            string param_id = "";

            SERCOS_PARAM_TYPE type = SERCOS_PARAM_TYPE.S;
            Byte paramSet = 0;
            UInt16 paramNum = 0;

            // The unpacking reuses ConvertIdn16, so only S or P can appear in this text.
            ConvertIdn16(id, out type, out paramSet, out paramNum);

            if ((byte)type == (byte)SERCOS_PARAM_TYPE.S)
                param_id += "S-";
            else
                param_id += "P-";
            param_id += paramSet.ToString();
            param_id += "-";
            param_id += paramNum.ToString("D4");

            return param_id;
        }
        /// <summary>
        /// The number goes in bits 0–11 and the set from bit 12. The type flags are 0x8000 for P,
        /// 0x10000 for A and 0x40000 for Y; element starts at bit 16 and instance at bit 24, and
        /// all parts are added together. Example: S, set 0, number 92, instance 2, element 1 gives
        /// 92 + 0x10000 + 0x2000000 = 0x0201005C.
        /// </summary>
        static public UInt32 GetIdn32(SERCOS_PARAM_TYPE type, byte paramSet, UInt16 paramNum, byte structInstance, byte structElement)
        {
            UInt32 paramId32 = 0;
            paramId32 += paramNum;

            switch (type)
            {
                case SERCOS_PARAM_TYPE.A:
                    paramId32 += 0x10000;
                    break;
                case SERCOS_PARAM_TYPE.P:
                    paramId32 += 0x8000;
                    break;
                case SERCOS_PARAM_TYPE.Y:
                    paramId32 += 0x40000;
                    break;
                default:
                    break;
            }

            // With element and instance 0, S and P ids equal the 16-bit form. For example P, set
            // 1, number 92 gives 92 + 0x8000 + 0x1000 = 0x905C here as well as in GetIdn16.
            paramId32 += (UInt32)paramSet << 12;
            paramId32 += (UInt32)structElement << 16;
            paramId32 += (UInt32)structInstance << 24;

            return paramId32;
        }

        /// <summary>
        /// Produces type-set-number.element.instance, so 0x0201005C prints as S-0-0092.1.2. The
        /// flags are tested in the order P, A, Y, and the first one set decides the letter.
        /// </summary>
        static public string GetStringIdn32(UInt32 id)
        {
            string paramName = "";
            UInt32 mask = 0;

            //Type
            if ((id & 0x8000) > 0)
                paramName += "P-";
            else if ((id & 0x10000) > 0)
                paramName += "A-";
            else if ((id & 0x40000) > 0)
                paramName += "Y-";
            else
                paramName += "S-";

            //Param SET
            mask = 0x58000;
            // 0x58000 is 0x8000 + 0x10000 + 0x40000, so all three type flags are cleared before
            // the set is read from bits 12–15.
            UInt32 paramId = id & ~mask;
            mask = 0xF000;
            UInt32 paramSet = (paramId & mask) >> 12;
            paramName += paramSet.ToString();
            paramName += "-";

            //Param. NUM
            mask = 0xFFF;
            UInt32 paramNum = paramId & mask;
            paramName += paramNum.ToString("D4");
            paramName += ".";

            //Element
            mask = 0xFF0000;
            UInt32 structElement = (id & mask) >> 16;
            paramName += structElement.ToString();
            paramName += ".";

            //Instance
            mask = 0xFF000000;
            UInt32 structInstance = (id & mask) >> 24;
            paramName += structInstance.ToString();

            return paramName;
        }
        /// <summary>
        /// Convenience overload that returns only the decoded type, set and number; both packed ids
        /// are computed and dropped.
        /// </summary>
        static public bool TryParseStringParamID_S2(string s_id,
            out SERCOS_PARAM_TYPE type, out byte paramSet, out UInt16 paramNum)
        {

            //Variable to get II-16 (count it lastly and return it as a last parameter)
            UInt16 param_id_16 = 0;
            //Variable to get II-32 (count it lastly and return it as a last parameter)
            UInt32 param_id_32 = 0;
            return TryParseStringParamID_S2
                (s_id, out type, out paramSet, out paramNum, out param_id_16, out param_id_32);
        }

        /// <summary>
        /// Returns only the 16-bit id. Text after the first dot is ignored by the S2 parse, and the
        /// 16-bit form has no room for element or instance anyway.
        /// </summary>
        static public bool TryParseStringParamID_S2(string s_id, out UInt16 param_id_16)
        {
            //Variable to get type
            SERCOS_PARAM_TYPE type = SERCOS_PARAM_TYPE.S;
            //Variable to get parameter set
            byte paramSet = 0;
            //Variable to get param num
            UInt16 paramNum = 0;
            //Variable to get II-32 (count it lastly and return it as a last parameter)
            UInt32 param_id_32 = 0;

            return TryParseStringParamID_S2(s_id, out type, out paramSet, out paramNum,
                                            out param_id_16, out param_id_32);
        }
        /// <summary>
        /// The 32-bit id from the S2 parse is always built with element and instance 0, even for
        /// text such as S-0-0092.1.2; the S3 overload keeps them.
        /// </summary>
        static public bool TryParseStringParamID_S2(string s_id, out UInt32 param_id_32)
        {
            //Variable to get type
            SERCOS_PARAM_TYPE type = SERCOS_PARAM_TYPE.S;
            //Variable to get parameter set
            byte paramSet = 0;
            //Variable to get param num
            UInt16 paramNum = 0;
            //Variable to get II-16 (count it lastly and return it as a last parameter)
            UInt16 param_id_16 = 0;

            return TryParseStringParamID_S2(s_id, out type, out paramSet, out paramNum,
                                            out param_id_16, out param_id_32);
        }
        /// <summary>
        /// Parses by the S3 rules and returns the 16-bit id as two bytes in BitConverter's byte
        /// order. When parsing fails, data stays null.
        /// </summary>
        static public bool GetBytesParamId16(string s_id, out Byte[] data)
        {
            data = null;
            try
            {
                ushort param_id_16 = 0;
                // The S3 rules accept element and instance text, but the 16-bit id used here never
                // contains them.
                if (!TryParseStringParamID_S3(s_id, out param_id_16))
                {
                    return false;
                }
                data = BitConverter.GetBytes(param_id_16);
            }
            catch (Exception ex)
            {
                // Any exception is logged and reported as false instead of reaching the caller.
                Logger.LogException(ex);
                return false;
            }
            return true;
        }
        static public bool GetBytesParamId32(string s_id, out Byte[] data)
        {
            data = null;
            try
            {
                uint param_id_32 = 0;
                // The 32-bit id keeps element and instance when the text has both. On a
                // little-endian machine, S-0-0092.1.2 gives the bytes 5C 00 01 02.
                if (!TryParseStringParamID_S3(s_id, out param_id_32))
                {
                    return false;
                }
                data = BitConverter.GetBytes(param_id_32);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Parses type-set-number text, taking the type from the first character and accepting S,
        /// P, A or Y. Any dotted suffix after the number is cut off here. Both ids are packed with
        /// element and instance 0. On failure, the out values hold zeros or whatever the steps that
        /// already succeeded wrote.
        /// </summary>
        static public bool TryParseStringParamID_S2(string s_id,
                                                                       out SERCOS_PARAM_TYPE type, out byte paramSet,
                                                                       out UInt16 paramNum, out UInt16 param_id_16, out UInt32 param_id_32)
        {
            type = SERCOS_PARAM_TYPE.S;
            paramSet = 0;
            paramNum = 0;
            param_id_16 = 0;
            param_id_32 = 0;

            string[] str_parts = null;

            byte structInstance = 0;
            byte structElement = 0;

            try
            {
                if (string.IsNullOrEmpty(s_id))
                    return false;

                // Text of five characters or fewer, such as S-0-1, is rejected before any
                // splitting.
                if (s_id.Length <= 5) //S-0-0282(0)
                    return false;

                // Splits into at most three parts and drops empty entries; the third part keeps
                // the rest of the string, including any dots.
                str_parts = s_id.Split(new string[] { "-" },
                                       3, StringSplitOptions.RemoveEmptyEntries);
                // Anything that does not yield three non-empty parts fails here.
                if (str_parts.Length != 3)
                    return false;

                if (string.IsNullOrEmpty(str_parts[0]))
                    return false;

                // Only the first character of the first part is examined, so other characters
                // after the letter do not cause a failure.
                switch (str_parts[0][0])
                {
                    case 'S': type = SERCOS_PARAM_TYPE.S;
                        break;
                    case 'P': type = SERCOS_PARAM_TYPE.P;
                        break;
                    case 'A': type = SERCOS_PARAM_TYPE.A;
                        break;
                    case 'Y': type = SERCOS_PARAM_TYPE.Y;
                        break;
                    default:
                        return false;
                }

                if (!BaseInvariantDataParser.TryParseUInt8(str_parts[1], out paramSet))
                    return false;

                string str_param_num = str_parts[2];

                // For S-0-0092.1.2 the third part is 0092.1.2 and only 0092 is kept; the S3 parse
                // reads the element and instance instead.
                if (str_param_num.Contains("."))
                {
                    str_parts = str_param_num.Split(new string[] { "." },
                                                    3, StringSplitOptions.RemoveEmptyEntries);
                    str_param_num = str_parts[0];
                }

                if (!BaseInvariantDataParser.TryParseUInt16(str_param_num, out paramNum))
                    return false;

                // Both ids come from the same parts while structInstance and structElement are
                // still 0, so S-0-0092 gives 0x5C for both.
                param_id_16 = BaseSercosDataConvertor.GetIdn16(type, paramSet, paramNum);
                param_id_32 = BaseSercosDataConvertor.GetIdn32(type, paramSet, paramNum, structInstance, structElement);

            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }
            return true;

        }
        /// <summary>
        /// Runs the S2 parse first. For text longer than eight characters it then splits on dots,
        /// reads the second and third pieces as element and instance, and repacks both ids.
        /// Example: S-0-0092.1.2 gives element 1, instance 2 and a 32-bit id of 0x0201005C.
        /// S-0-0092 is exactly eight characters, so it returns after the S2 step with element and
        /// instance 0.
        /// </summary>
        static public bool TryParseStringParamID_S3(string s_id, out SERCOS_PARAM_TYPE type,
                                                                                   out byte paramSet,
                                                                                   out UInt16 paramNum, out byte structInstance, out byte structElement,
                                                                                   out UInt16 param_id_16, out UInt32 param_id_32)
        {
            structInstance = 0;
            structElement = 0;
            paramSet = 0;
            paramNum = 0;
            type = SERCOS_PARAM_TYPE.S;
            param_id_16 = 0;
            param_id_32 = 0;

            if (string.IsNullOrEmpty(s_id))
                return false;

            string[] str_parts = null;
            // The S2 step fills type, set, number and both ids; if it fails, its false is returned
            // unchanged.
            bool bRes = TryParseStringParamID_S2(s_id, out type, out paramSet, out paramNum,
                                      out param_id_16, out param_id_32);
            if (!bRes)
                return bRes;

            // Text of at most eight characters, the length of forms like P-1-1234, keeps the S2
            // result with no element or instance.
            if (s_id.Length <= 8)
                return bRes;

            try
            {
                // Longer text that does not split into at least three dotted pieces fails, for
                // example S-0-00092 or S-0-0092.1. In that case false is returned even though the
                // S2 parse succeeded, and the out values keep their S2 results.
                str_parts = s_id.Split(new string[] { "." },
                                       3, StringSplitOptions.RemoveEmptyEntries);
                if (str_parts.Length < 3)
                    return false;

                // The second dotted piece is the element and the third the instance, the same
                // order GetStringIdn32 prints them in.
                if (!BaseInvariantDataParser.TryParseUInt8(str_parts[1], out structElement))
                    return false;

                if (!BaseInvariantDataParser.TryParseUInt8(str_parts[2], out structInstance))
                    return false;
                // Only the 32-bit id can change here. The 16-bit id is rebuilt from the same type,
                // set and number, so it equals the S2 value.
                param_id_16 = BaseSercosDataConvertor.GetIdn16(type, paramSet, paramNum);
                param_id_32 = BaseSercosDataConvertor.GetIdn32(type, paramSet, paramNum, structInstance, structElement);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }

            return true;
        }
        /// <summary>
        /// Returns only the 32-bit id under the S3 rules, which includes element and instance when
        /// the text has them.
        /// </summary>
        static public bool TryParseStringParamID_S3(string s_id, out UInt32 param_id_32)
        {
            //Variable to get type
            SERCOS_PARAM_TYPE type = SERCOS_PARAM_TYPE.S;
            //Variable to get parameter set
            byte paramSet = 0;
            //Variable to get param num
            UInt16 paramNum = 0;
            //Variable to get II-16 (count it lastly and return it as a last parameter)
            UInt16 param_id_16 = 0;
            byte structInstance = 0;
            byte structElement = 0;

            return TryParseStringParamID_S3(s_id, out type, out paramSet, out paramNum,
                                            out structInstance, out structElement,
                                            out param_id_16, out param_id_32);
        }
        /// <summary>
        /// Returns only the 16-bit id; under the S3 rules it always equals the S2 result.
        /// </summary>
        static public bool TryParseStringParamID_S3(string s_id, out UInt16 param_id_16)
        {
            //Variable to get type
            SERCOS_PARAM_TYPE type = SERCOS_PARAM_TYPE.S;
            //Variable to get parameter set
            byte paramSet = 0;
            //Variable to get param num
            UInt16 paramNum = 0;
            //Variable to get II-32 (count it lastly and return it as a last parameter)
            UInt32 param_id_32 = 0;
            byte structInstance = 0;
            byte structElement = 0;

            return TryParseStringParamID_S3(s_id, out type, out paramSet, out paramNum,
                                            out structInstance, out structElement,
                                            out param_id_16, out param_id_32);
        }
        /// <summary>
        /// Reads one item at offset as a double, which holds every 4-byte integer exactly. Sizes
        /// 1, 2, 4 and 8 are read unsigned for Bin, UIntDec and UIntHex, and signed for IntDec.
        /// Float accepts 4 or 8 bytes. Other sizes and formats return false.
        /// </summary>
        static protected bool GetFloatValueFromBytes(byte[] data, int offset,
                                                                                SERCOS_ATTRIBUTE attribute, out double value)
        {
            value = 0;
            // A null attribute, zero ItemSize, or null or empty data returns false with value 0.
            // The offset is not checked up front; reading past the end throws inside the try, is
            // logged, and also returns false.
            if (attribute == null)
                return false;
            if (attribute.ItemSize == 0)
                return false;
            if (data == null)
                return false;
            if (data.Length == 0)
                return false;
            try
            {
                switch (attribute.DisplayFormat)
                {
                    case DriveParamDataType.Bin:
                    case DriveParamDataType.UIntDec:
                    case DriveParamDataType.UIntHex:
                        {
                            switch (attribute.ItemSize)
                            {
                                case 1: value = data[offset];
                                    break;
                                case 2: value = BitConverter.ToUInt16(data, offset);
                                    break;
                                case 4: value = BitConverter.ToUInt32(data, offset);
                                    break;
                                case 8: value = BitConverter.ToUInt64(data, offset);
                                    break;
                                default:
                                    return false;
                            }
                        }
                        break;
                    case DriveParamDataType.IntDec:
                        {
                            switch (attribute.ItemSize)
                            {
                                // The cast reinterprets the byte as two's complement, so 0xFF
                                // reads as -1.
                                case 1: value = (sbyte)data[offset];
                                    break;
                                case 2: value = BitConverter.ToInt16(data, offset);
                                    break;
                                case 4: value = BitConverter.ToInt32(data, offset);
                                    break;
                                case 8: value = BitConverter.ToInt64(data, offset);
                                    break;
                                default:
                                    return false;
                            }
                        }
                        break;
                    case DriveParamDataType.Float:
                        {
                            switch (attribute.ItemSize)
                            {
                                // A 4-byte float widens to double without loss.
                                case 4: value = BitConverter.ToSingle(data, offset);
                                    break;
                                case 8: value = BitConverter.ToDouble(data, offset);
                                    break;
                                default:
                                    return false;
                            }
                        }
                        break;
                    default:
                        return false;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Formats one item at offset as display text according to DisplayFormat. Bin uses
        /// GetBinString, decimal formats are scaled by DecPointPos, hex gets 0x and a fixed width,
        /// ids use Sercos notation, and floats use the invariant culture. Text and any unlisted
        /// format return false, as do short data and unsupported sizes.
        /// </summary>
        static public bool GetDisplayedValueFromBytes(byte[] data, int offset, SERCOS_ATTRIBUTE attribute, out string str_value)
        {
            str_value = "";
            if (attribute == null)
                return false;
            if (attribute.ItemSize == 0)
                return false;
            if (data == null)
                return false;

            bool bRes = true;
            float value = 0;
            double dvalue = 0;
            // Builds a fixed-point format with DecPointPos decimals, such as F2. Only the scaled
            // decimal paths use it.
            string format = "F" + attribute.DecPointPos.ToString();
            ushort param_id_16 = 0;
            uint param_id_32 = 0;

            try
            {
                switch (attribute.DisplayFormat)
                {
                    case DriveParamDataType.Bin:
                        {
                            bRes = GetBinString(data, offset, attribute.ItemSize, bin_separator, out str_value);
                        }
                        break;
                    case DriveParamDataType.UIntDec:
                        {
                            // Scaled path: a raw 115 with DecPointPos 2 becomes 115 / 100 and
                            // prints as 1.15. The invariant culture always uses '.' as the
                            // separator.
                            if (attribute.DecPointPos > 0)
                            {
                                bRes = GetFloatValueFromBytes(data, offset, attribute, out dvalue);
                                if (!bRes)
                                    break;

                                dvalue /= Math.Pow(10, attribute.DecPointPos);

                                str_value = dvalue.ToString(format, CultureInfo.InvariantCulture);

                                return true;
                            }

                            switch (attribute.ItemSize)
                            {
                                case 1:
                                    {
                                        str_value = data[offset].ToString();
                                        return true;
                                    }
                                case 2:
                                    {
                                        str_value = BitConverter.ToUInt16(data, offset).ToString();
                                        return true;
                                    }
                                case 4:
                                    {
                                        str_value = BitConverter.ToUInt32(data, offset).ToString();
                                        return true;
                                    }
                                case 8:
                                    {
                                        str_value = BitConverter.ToUInt64(data, offset).ToString();
                                        return true;
                                    }
                                default:
                                    bRes = false;
                                    break;
                            }
                        }
                        break;
                    case DriveParamDataType.IntDec:
                        {
                            // Works like the UIntDec path but signed. A 2-byte 0xFF8D reads as
                            // -115 and prints as -1.15 with DecPointPos 2.
                            if (attribute.DecPointPos > 0)
                            {
                                bRes = GetFloatValueFromBytes(data, offset, attribute, out dvalue);
                                if (!bRes)
                                    break;

                                dvalue /= Math.Pow(10, attribute.DecPointPos);
                                str_value = dvalue.ToString(format, CultureInfo.InvariantCulture);
                                return true;
                            }

                            switch (attribute.ItemSize)
                            {
                                case 1:
                                    {
                                        str_value = ((sbyte)data[offset]).ToString();
                                        return true;
                                    }
                                case 2:
                                    {
                                        str_value = BitConverter.ToInt16(data, offset).ToString();
                                        return true;
                                    }
                                case 4:
                                    {
                                        str_value = BitConverter.ToInt32(data, offset).ToString();
                                        return true;
                                    }
                                case 8:
                                    {
                                        str_value = BitConverter.ToInt64(data, offset).ToString();
                                        return true;
                                    }
                                default:
                                    bRes = false;
                                    break;
                            }
                        }
                        break;
                    case DriveParamDataType.UIntHex:
                        {
                            // Hex output uses two upper-case digits per byte, so a 2-byte 92
                            // prints as 0x005C. DecPointPos plays no part here.
                            string format_hex = "0x";
                            switch (attribute.ItemSize)
                            {
                                case 1:
                                    {
                                        str_value = format_hex + data[offset].ToString("X2");
                                        return true;
                                    }
                                case 2:
                                    {
                                        str_value = format_hex + BitConverter.ToUInt16(data, offset).ToString("X4");
                                        return true;
                                    }
                                case 4:
                                    {
                                        str_value = format_hex + BitConverter.ToUInt32(data, offset).ToString("X8");
                                        return true;
                                    }
                                case 8:
                                    {
                                        str_value = format_hex + BitConverter.ToUInt64(data, offset).ToString("X16");
                                        return true;
                                    }
                                default:
                                    bRes = false;
                                    break;
                            }
                        }
                        break;
                    case DriveParamDataType.UInt16id:
                        {
                            if (attribute.ItemSize == 2)
                            {
                                // The 16-bit id is printed as type-set-number, so 0x905C becomes
                                // P-1-0092.
                                param_id_16 = BitConverter.ToUInt16(data, offset);
                                str_value = GetStringIdn16(param_id_16);
                            }
                            else if (attribute.ItemSize == 4)
                            {
                                param_id_32 = BitConverter.ToUInt32(data, offset);
                                // Only the low 16 bits of a 4-byte item are kept. Anything
                                // GetIdn32 places above bit 15, such as element and instance, is
                                // not shown.
                                param_id_16 = (ushort)param_id_32;
                                str_value = GetStringIdn16(param_id_16);
                            }
                            else
                            {
                                bRes = false;
                            }
                        }
                        break;
                    case DriveParamDataType.Float:
                        {
                            switch (attribute.ItemSize)
                            {
                                case 4:
                                    {
                                        value = BitConverter.ToSingle(data, offset);

                                        // Floats and doubles print in the invariant culture with
                                        // '.' as the separator, and DecPointPos is ignored.
                                        str_value = value.ToString(CultureInfo.InvariantCulture);
                                        return true;
                                    }
                                case 8:
                                    {
                                        dvalue = BitConverter.ToDouble(data, offset);

                                        str_value = dvalue.ToString(CultureInfo.InvariantCulture);
                                        return true;
                                    }
                                default:
                                    bRes = false;
                                    break;
                            }
                        }
                        break;
                    case DriveParamDataType.UInt32id:
                        {
                            if (attribute.ItemSize != 4)
                            {
                                bRes = false;
                            }
                            else
                            {
                                param_id_32 = BitConverter.ToUInt32(data, offset);
                                // The full 32-bit id is shown as type-set-number.element.instance,
                                // for example S-0-0092.1.2.
                                str_value = GetStringIdn32(param_id_32);
                            }
                        }
                        break;
                    default:
                        bRes = false;
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }

            // Failures inside the switch arrive here as bRes false. Successful branches have
            // either returned already or left bRes true.
            if (!bRes)
                return false;

            return true;
        }

        /// <summary>
        /// Reverses GetDisplayedValueFromBytes for a single item: the parser is chosen by
        /// DisplayFormat, and data receives that parser's bytes.
        /// </summary>
        static public bool GetBytesFromDisplayedValue(string value, SERCOS_ATTRIBUTE attribute, out byte[] data)
        {
            data = null;
            if (attribute == null)
                return false;

            // ItemSize is the byte count of one item. It is checked for zero only after the
            // empty-text case, so Text with size 0 still gets its zero byte.
            byte data_len = attribute.ItemSize;

            bool bRes = true;


            try
            {
                // Empty text is accepted only for Text, which becomes a single zero byte. A
                // non-empty Text value has no case below and reaches the default, which rejects
                // it.
                if (string.IsNullOrEmpty(value))
                {
                    if (attribute.DisplayFormat == DriveParamDataType.Text)
                    {
                        data = new byte[1];
                        data[0] = 0;
                        return true;
                    }

                    return false;
                }

                if (data_len == 0)
                    return false;

                switch (attribute.DisplayFormat)
                {
                    // Bin and UIntHex text go to the inherited GetBytesFromBinString and
                    // GetBytesFromHexString, which are given the item size.
                    case DriveParamDataType.Bin:
                        bRes = GetBytesFromBinString(value, data_len, false, out data);
                        if (bRes)
                            return true;
                        break;
                    case DriveParamDataType.UIntDec:
                        {
                            // Without decimals the text is an integer for GetBytesFromIntString,
                            // whose third argument is false here and true for IntDec. With
                            // decimals, GetIntBytesFromFloatString scales it, so 1.15 at
                            // DecPointPos 2 stores 115.
                            if (attribute.DecPointPos == 0)
                            {
                                bRes = GetBytesFromIntString(value, data_len, false, out data);
                                if (!bRes)
                                    break;

                                return true;
                            }
                            bRes = GetIntBytesFromFloatString(value, attribute, out data);
                            if (bRes)
                                return true;
                        }
                        break;
                    case DriveParamDataType.IntDec:
                        {
                            if (attribute.DecPointPos == 0)
                            {
                                bRes = GetBytesFromIntString(value, data_len, true, out data);
                                if (!bRes)
                                    break;
                                return true;
                            }

                            bRes = GetIntBytesFromFloatString(value, attribute, out data);
                            if (bRes)
                                return true;
                        }
                        break;
                    case DriveParamDataType.UIntHex:
                        {
                            bRes = GetBytesFromHexString(value, data_len, out data);
                            if (bRes)
                                return true;
                        }
                        break;
                    case DriveParamDataType.UInt16id:
                        {
                            // The item size picks the id width. A size of 2 stores the 16-bit id,
                            // and 4 stores the full 32-bit id with element and instance, although
                            // displaying this format shows only the low 16 bits.
                            switch (data_len)
                            {
                                case 2:
                                    bRes = GetBytesParamId16(value, out data);
                                    if (bRes)
                                        return true;
                                    break;
                                case 4:
                                    bRes = GetBytesParamId32(value, out data);
                                    if (bRes)
                                        return true;
                                    break;
                                default:
                                    bRes = false;
                                    break;
                            }
                        }
                        break;
                    case DriveParamDataType.Float:
                        {
                            // A size of 4 stores a float and 8 a double; other sizes fail.
                            switch (data_len)
                            {
                                case 4:
                                    bRes = GetBytesFromFloatString(value, out data);
                                    if (bRes)
                                        return true;
                                    break;
                                case 8:
                                    bRes = GetBytesFromDoubleString(value, out data);
                                    if (bRes)
                                        return true;
                                    break;
                                default:
                                    bRes = false;
                                    break;
                            }
                        }
                        break;
                    case DriveParamDataType.UInt32id:
                        {
                            bRes = GetBytesParamId32(value, out data);
                            if (bRes)
                                return true;
                        }
                        break;
                    default:
                        bRes = false;
                        break;
                }

            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }
            // Every success returns early, so reaching this line means a parser or size check
            // failed and bRes is false.
            return bRes;
        }

        /// <summary>
        /// Turns decimal text into the raw integer of one item scaled by 10^DecPointPos. ItemSize
        /// picks the integer width and DisplayFormat picks signed or unsigned; formats other than
        /// UIntDec and IntDec return false.
        /// </summary>
        static protected bool GetIntBytesFromFloatString(string str, SERCOS_ATTRIBUTE attribute, out byte[] data)
        {

            data = null;
            if (attribute == null)
                return false;

            byte data_len = attribute.ItemSize;
            if (data_len == 0)
                return false;

            try
            {
                if (string.IsNullOrEmpty(str))
                    return false;

                // The text is scaled exactly as a decimal, so "1.15" with DecPointPos 2 gives 115,
                // and the double holds every 4-byte integer.
                decimal d_val = 0;
                // Parses with BaseInvariantDataParser's number style and format info rather than
                // the current culture.
                if (!decimal.TryParse(str, BaseInvariantDataParser.ns_float, BaseInvariantDataParser.nfi, out d_val))
                    return false;

                // The integer casts below drop any fraction toward zero: 1.155 at DecPointPos 2
                // gives 115.5 and stores 115, and -1.155 stores -115. A decimal overflow caused by
                // a large value or scale throws, is logged, and returns false.
                double f_val = (double)(d_val * (decimal)Math.Pow(10, attribute.DecPointPos));

                switch (attribute.DisplayFormat)
                {
                    case DriveParamDataType.UIntDec:
                        {
                            switch (data_len)
                            {
                                case 1:
                                    {
                                        data = new byte[1];
                                        data[0] = (byte)f_val;
                                    }
                                    break;
                                case 2: data = BitConverter.GetBytes((UInt16)f_val);
                                    break;
                                case 4: data = BitConverter.GetBytes((UInt32)f_val);
                                    break;
                                case 8: data = BitConverter.GetBytes((UInt64)f_val);
                                    break;
                                default:
                                    return false;
                            }
                        }
                        break;
                    case DriveParamDataType.IntDec:
                        {
                            switch (data_len)
                            {
                                case 1:
                                    {
                                        data = new byte[1];
                                        // Going through sbyte stores negatives as two's
                                        // complement, so -5 becomes 0xFB.
                                        data[0] = (byte)((sbyte)f_val);
                                    }
                                    break;
                                case 2: data = BitConverter.GetBytes((Int16)f_val);
                                    break;
                                case 4: data = BitConverter.GetBytes((Int32)f_val);
                                    break;
                                case 8: data = BitConverter.GetBytes((Int64)f_val);
                                    break;
                                default:
                                    return false;
                            }
                        }
                        break;
                    default:
                        return false;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }
            return true;
        }
    }
}
