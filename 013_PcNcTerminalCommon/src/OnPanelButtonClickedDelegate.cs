namespace PcNcTerminalCommon
{
	/// <summary>
	/// OnPanelButtonClickedDelegate
	/// </summary>
	public delegate void OnPanelButtonClickedDelegate(IPCNCButton button);
}
