namespace PcNcTerminalCommon
{
	/// <summary>
	/// DisabledButtonClicked delegate
	/// </summary>
	public delegate void DisabledButtonClicked();

}
