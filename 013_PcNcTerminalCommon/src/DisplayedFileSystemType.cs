namespace PcNcTerminalCommon
{
	/// <summary>
	/// DisplayedFileSystemType enum
	/// </summary>
	public enum DisplayedFileSystemType
	{
		/// <summary>
		/// System takes the value 1 implicitly, following Internal.
		/// </summary>
		Internal = 0,
		System
	}
}
