namespace PcNcTerminalCommon
{
	/// <summary>
	/// ActiveScreenChangedEventHandler delegate
	/// </summary>
	public delegate void ActiveScreenChangedEventHandler(object sender, ActiveScreenChangedEventArgs e);
}
