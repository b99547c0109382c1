/*
 * Lists ways to place the virtual panel: default, relative, absolute coordinates, or eight named
 * corner-and-side placements.
 */
namespace PcNcTerminalCommon
{
	/// <summary>
	/// GarriToVirtPanelPositionType enum
	/// </summary>
	public enum GarriToVirtPanelPositionType
	{
		Default = 0,
		Relative = 1,
		Absolute_Screen = 2,
		Absolute_Desktop = 3,
		TopLeft = 4,
		TopRight = 5,
		BottomLeft = 6,
		BottomRight = 7,
		LeftTop = 8,
		LeftBottom = 9,
		RightTop = 10,
		RightBottom = 11
	}
}
