namespace PcNcTerminalCommon
{
	/// <summary>
	/// UpdatePanelsDelegate
	/// </summary>
	public delegate void UpdatePanelsDelegate(IPCNCPanel fPanel, IPCNCPanel mPanel, IPCNCPanel sPanel);
}
