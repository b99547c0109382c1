namespace PcNcTerminalCommon
{
	/// <summary>
	/// PanelOrientation
	/// </summary>
	public enum PanelOrientation
	{
		/// <summary>
		/// Vertical takes the value 1 implicitly.
		/// </summary>
		Horizontal = 0,
		Vertical
	}
}
