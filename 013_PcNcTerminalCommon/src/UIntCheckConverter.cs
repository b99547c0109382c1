namespace PcNcTerminalCommon
{
	/// <summary>
	/// Конвертер беззнакового целочисленного свойства для PropertyGrid
	/// </summary>
	public class UIntCheckConverter : IntCheckConverter
	{
		public UIntCheckConverter(System.Type type) : base(type)
		{
		}

		/// <summary>
		/// Zero is accepted. Any negative number is rejected with ErrorText.
		/// </summary>
		protected override bool IsAllowed(long number)
		{
			return number >= 0;
		}

		protected override string ErrorText
		{
			get { return "Значение должно быть целым неотрицательным числом"; }
		}
	}
}
