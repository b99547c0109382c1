namespace PcNcTerminalCommon
{
	/// <summary>
	/// OnChangeConnectionState
	/// </summary>
	public delegate void OnChangeConnectionState(object sender, ConnectEventArgs args);
}
