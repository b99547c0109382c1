namespace PcNcTerminalCommon
{
	/// <summary>
	/// ActiveChannelChangedEventHandler delegate
	/// </summary>
	public delegate void ActiveChannelChangedEventHandler(object sender, ActiveChannelChangedEventArgs e);
}
