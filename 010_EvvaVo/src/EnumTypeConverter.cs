/*
 * A TypeConverter for one enum type, converting only to and from string. Members are shown by
 * their DescriptionAttribute text and parsed back from it, with member names and Enum.Parse as the
 * fallback.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace EvvaVo
{
    public class EnumTypeConverter : EnumConverter
    {
        private Type _enumType;
        public EnumTypeConverter(Type type)
            : base(type)
        {
            _enumType = type;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            // A single named member uses its description. A combined or undefined value has no
            // name and is shown by ToString.
            string name = Enum.GetName(_enumType, value);
            if (name == null)
            {
                return value.ToString();
            }
            DescriptionAttribute da = (DescriptionAttribute)Attribute.GetCustomAttribute(_enumType.GetField(name), typeof(DescriptionAttribute));
            if (da != null)
            {
                return da.Description;
            }
            return value.ToString();
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
        {
            return srcType == typeof(string);
        }
        /// <summary>
        /// Exact, case-sensitive match against each field's description, with the first match
        /// winning. Fields without a description, such as the enum's value field, are skipped. Text
        /// that matches no description goes to Enum.Parse, which accepts member names,
        /// comma-separated lists and numbers, and throws on anything else.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            foreach (FieldInfo fi in _enumType.GetFields())
            {
                DescriptionAttribute da = (DescriptionAttribute)Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute));
                if ((da != null) && ((string)value == da.Description))
                    return Enum.Parse(_enumType, fi.Name);
            }

            return Enum.Parse(_enumType, (string)value);
        }
    }
};
