namespace PcNcTerminalCommon
{
	/// <summary>
	/// FontSizeKind
	/// </summary>
	public enum FontSizeKind
	{
		/// <summary>
		/// Values 0, 1 and 2, in increasing size order.
		/// </summary>
		SmallSize = 0,
		NormalSize,
		LargeSize
	}
}
