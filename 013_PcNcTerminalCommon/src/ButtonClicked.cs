namespace PcNcTerminalCommon
{
	/// <summary>
	/// Button clicked delegate
	/// </summary>
	public delegate void ButtonClicked(IPCNCButton button);
}
