namespace PcNcTerminalCommon
{
	/// <summary>
	/// OnBeforeExitDelegate
	/// </summary>
	public delegate bool OnBeforeExitDelegate();
}
