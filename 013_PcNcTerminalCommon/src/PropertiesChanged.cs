namespace PcNcTerminalCommon
{
	/// <summary>
	/// PropertiesChanged
	/// </summary>
	public delegate void PropertiesChanged();
}
