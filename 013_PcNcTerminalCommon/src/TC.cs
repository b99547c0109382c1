namespace PcNcTerminalCommon
{
	/// <summary>
	/// TC
	/// </summary>
	public static class TC
	{
		/// <summary>
		/// As a const, its value is compiled into each assembly that uses it.
		/// </summary>
		public const int StandartMargin = 5;
	}
}
