namespace PcNcTerminalCommon
{
	/// <summary>
	/// PCNCButtonType
	/// </summary>
	public enum PCNCButtonType
	{
		/// <summary>
		/// Checkbox is 1; it goes with the Checked property of IPCNCButton.
		/// </summary>
		Button = 0,
		Checkbox
	}
}
