/*
 * Converts whole parameter values, which may hold several items, between text and bytes by handing
 * single items to BaseSercosDataConvertor. Writing splits the text on str_val_separator and lays
 * each item's bytes end to end. Reading walks the bytes one item at a time and joins the texts
 * with the same separator. Text values are handled as one ASCII string instead (on reading, only
 * when the attribute has variable length).
 */
using System;

namespace EvvaVo
{
    public class DriveParamDataConvertor
    {
        static public bool GetBytesFromStringValues(string value, SERCOS_ATTRIBUTE attribute, out byte[] data)
        {
            data = null;
            if (attribute == null)
                return false;

            byte data_len = attribute.ItemSize;

            string[] str_parts = null;
            try
            {
                // A null value becomes a single zero byte for Text and fails for every other
                // format.
                if (value == null)
                {
                    if (attribute.DisplayFormat == DriveParamDataType.Text)
                    {
                        data = new byte[1];
                        data[0] = 0;
                        return true;
                    }

                    return false;
                }

                if (attribute.DisplayFormat == DriveParamDataType.Text)
                {
                    return BaseInvariantDataConvertor.GetBytesFromAsciiString(value,  out data);
                }

                if (data_len == 0 || value.Length <= 0)
                    return false;

                // Runs of spaces collapse because empty entries are dropped, so "1  2" gives two
                // items. With ItemSize 2, "1 2 3" fills 6 bytes.
                str_parts = value.Split(new string[] { str_val_separator }, StringSplitOptions.RemoveEmptyEntries);
                if (str_parts.Length == 0)
                    return false;

                data = new byte[data_len * str_parts.Length];
                int data_offset = 0;
                byte[] data_temp = null;

                for (int parts_index = 0; parts_index < str_parts.Length; parts_index++)
                {
                    if (!BaseSercosDataConvertor.GetBytesFromDisplayedValue(str_parts[parts_index], attribute, out data_temp))
                        return false;

                    // Exactly ItemSize bytes are copied from each item. A failing item returns
                    // false with data already allocated and partly filled.
                    Array.Copy(data_temp, 0, data, data_offset, data_len);

                    data_offset += data_len;
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return false;
            }

            return true;
        }

        static public bool GetStringValuesFromBytes(byte[] data, int offset, SERCOS_ATTRIBUTE attribute, out string values)
        {
            values = "";
            if (attribute == null)
                return false;

            if (attribute.ItemSize == 0)
                return false;

            // Only variable-length Text is read as one ASCII string. Fixed-length Text goes to
            // GetDisplayedValueFromBytes, which has no Text case and returns false.
            bool iteml_len = attribute.IsVariableLength; //false or true for X4
            bool is_text = true;
            if (iteml_len == false)
                is_text = false;
            if (attribute.DisplayFormat != DriveParamDataType.Text)
                is_text = false;
           
            int data_len = 0;

            // This counts the bytes after offset. It stays 0 for null data, which variable-length
            // Text accepts as an empty value.
            if (data != null)
                data_len = data.Length - offset;

            try
            {
                if (is_text)
                {
                    if (data_len <= 0)
                    {
                        values = "";
                        return true;
                    }
                    if (!BaseInvariantDataConvertor.GetAsciiStringFromBytes(data, offset, data_len, out values))
                        return false;
                    return true;
                }
                
                if (data == null)
                    return false;
                if (data_len <= 0)
                    return false;
                
                if (!iteml_len)
                {
                    return BaseSercosDataConvertor.GetDisplayedValueFromBytes(data, offset, attribute, out values);
                }

                int data_remainder = data.Length - offset;
                string str_temp = "";

                bool bfirst = true;
                // Only whole items are read: 7 bytes with ItemSize 2 give three values, and the
                // last byte is ignored.
                while (data_remainder >= attribute.ItemSize)
                {
                    if (!BaseSercosDataConvertor.GetDisplayedValueFromBytes(data, offset, attribute, out str_temp))
                        return false;

                    if (bfirst)
                    {
                        bfirst = false;
                    }
                    else
                    {
                        values += str_val_separator;
                    }

                    values += str_temp;

                    data_remainder -= attribute.ItemSize;
                    offset += attribute.ItemSize;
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
        /// The same separator splits written values and joins read ones, so the two directions stay
        /// consistent if it changes.
        /// </summary>
        protected static string str_val_separator = " ";
    }
}
