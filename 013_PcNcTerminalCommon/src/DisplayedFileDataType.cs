namespace PcNcTerminalCommon
{
	/// <summary>
	/// DisplayedFileDataType enum
	/// </summary>
	public enum DisplayedFileDataType
	{
		/// <summary>
		/// Only LevelUp has an explicit value; the rest follow as 1, 2 and 3.
		/// </summary>
		LevelUp = 0,
		New,
		Normal,
		Folder
	}
}
