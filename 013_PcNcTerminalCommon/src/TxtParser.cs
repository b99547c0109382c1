using System.Text;

namespace PcNcTerminalCommon
{
	/// <summary>
	/// Разбор текста, введённого оператором
	/// </summary>
	public static class TxtParser
	{
		/// <summary>
		/// Строка без пробельных символов: " 1, 3 " даёт "1,3"
		/// </summary>
		public static string RemoveSpaces(string text)
		{
			StringBuilder sb = new StringBuilder(text.Length);
			foreach (char c in text)
			{
				if (!char.IsWhiteSpace(c))
					sb.Append(c);
			}
			return sb.ToString();
		}
	}
}
