using System;
using System.ComponentModel;
using System.Globalization;

namespace PcNcTerminalCommon
{
	/// <summary>
	/// Конвертер целочисленного свойства для PropertyGrid: принимает только целое число,
	/// помещающееся в тип свойства; иначе PropertyGrid показывает ошибку и оставляет значение.
	/// </summary>
	public class IntCheckConverter : TypeConverter
	{
		readonly Type _type;

		/// <summary>
		/// TypeDescriptor gives a converter named in TypeConverterAttribute the property's type,
		/// for the callers that convert without a context (a grid cell, ConvertFromString).
		/// </summary>
		public IntCheckConverter(Type type)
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
			long number;
			if (!long.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out number) || !IsAllowed(number))
				throw new FormatException(ErrorText);
			Type type = (context != null && context.PropertyDescriptor != null) ? context.PropertyDescriptor.PropertyType : _type;
			// Out of the property type's range gives OverflowException, also shown by the grid.
			return Convert.ChangeType(number, type, CultureInfo.InvariantCulture);
		}

		protected virtual bool IsAllowed(long number)
		{
			return true;
		}

		protected virtual string ErrorText
		{
			get { return "Значение должно быть целым числом"; }
		}
	}
}
