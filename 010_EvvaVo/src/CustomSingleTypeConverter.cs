using System;
using System.ComponentModel;
using System.Globalization;

namespace EvvaVo
{
    /// <summary>
    /// Конвертер float для PropertyGrid: при вводе принимает и точку, и запятую как десятичный
    /// разделитель.
    /// </summary>
    public class CustomSingleTypeConverter : SingleConverter
    {
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string s = value as string;
            if (s != null)
                return Single.Parse(s.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture);
            return base.ConvertFrom(context, culture, value);
        }
    }
}
