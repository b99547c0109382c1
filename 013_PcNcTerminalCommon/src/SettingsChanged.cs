namespace PcNcTerminalCommon
{
	/// <summary>
	/// SettingsChanged
	/// </summary>
	public delegate void SettingsChanged();
}
