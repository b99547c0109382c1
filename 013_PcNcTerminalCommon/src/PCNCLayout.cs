namespace PcNcTerminalCommon
{
	/// <summary>
	/// PCNCLayout
	/// </summary>
	public enum PCNCLayout
	{
		/// <summary>
		/// Turners takes the value 1 implicitly.
		/// </summary>
		Standard = 0,
		Turners
	}
}
