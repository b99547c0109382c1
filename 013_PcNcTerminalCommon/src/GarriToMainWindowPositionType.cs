namespace PcNcTerminalCommon
{
	/// <summary>
	/// GarriToMainWindowPositionType enum
	/// </summary>
	public enum GarriToMainWindowPositionType
	{
		/// <summary>
		/// Explicit values, so reordering the members does not renumber them.
		/// </summary>
		Default = 0,
		Absolute_Screen = 1,
		Absolute_Desktop = 2
	}
}
