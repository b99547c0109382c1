using System;
using System.ComponentModel;
using System.Globalization;

namespace PcNcTerminalCommon
{
	/// <summary>
	/// Конвертер вещественного свойства для PropertyGrid: принимает только число (разделитель -
	/// точка или запятая); иначе PropertyGrid показывает ошибку и оставляет значение.
	/// </summary>
	public class DoubleCheckConverter : TypeConverter
	{
		readonly Type _type;

		/// <summary>
		/// The property's type, as in IntCheckConverter: a grid cell converts without a context.
		/// </summary>
		public DoubleCheckConverter(Type type)
		{
			_type = type;
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			string s = value as string;
			if (s == null)
				return base.ConvertFrom(context, culture, value);
			double number;
			if (!double.TryParse(s.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out number) ||
				double.IsNaN(number) || double.IsInfinity(number))
				throw new FormatException("Значение должно быть числом");
			Type type = (context != null && context.PropertyDescriptor != null) ? context.PropertyDescriptor.PropertyType : _type;
			return Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
		}
	}
}
