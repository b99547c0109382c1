using System.Windows.Forms;

namespace WinNcTestApp
{
	/// <summary>
	/// Работа с контролами типа ComboBox.
	/// </summary>
	public sealed class LabComboBoxUtilities
	{
		/// <summary>
		/// Возвращает высоту комбо-бокса.
		/// </summary>
		public static int GetComboHeight()
		{
			// Creates a temporary ComboBox only to read its default height, then disposes of it.
			ComboBox comb = new ComboBox();
			int res = comb.Height;
			comb.Dispose();
			return res;
		}
	}
}
