using System;
using System.ComponentModel;
using System.Globalization;

namespace FontToGcode.PropertyClasses
{
    /// <summary>
    /// Число в сетке свойств пишется с точкой, как в УП; при вводе принимается и точка, и запятая.
    /// </summary>
    public class SOLBENOR_DoubleConverter : DoubleConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string s)
                return double.Parse(s.Replace(',', '.'), CultureInfo.InvariantCulture);
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is double d)
                return d.ToString(CultureInfo.InvariantCulture);
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
