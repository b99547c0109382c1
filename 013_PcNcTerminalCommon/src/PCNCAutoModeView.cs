/*
 * Lists the view choices for auto mode, from standard to split.
 */
namespace PcNcTerminalCommon
{
	/// <summary>
	/// PCNCAutoModeView
	/// </summary>
	public enum PCNCAutoModeView
	{
		Standard,
		GOST,
		GraphicAndInfo,
		GraphicFull,
		Split
	}
}
