namespace WinNcTestApp
{
	/// <summary>
	/// Lab test window that takes over from the main form: Form1 hands itself over on Load and
	/// closes.
	/// </summary>
	public interface ILabTestForm
	{
		void ShowTestForm(Form1 mainForm);
	}
}
