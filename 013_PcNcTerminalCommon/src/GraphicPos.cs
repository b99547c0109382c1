namespace PcNcTerminalCommon
{
	/// <summary>
	/// GraphicPos
	/// </summary>
	public enum GraphicPos
	{
		/// <summary>
		/// CurPos and CmdPos are fixed at 0 and 1.
		/// </summary>
		CurPos = 0,
		CmdPos = 1
	}
}
