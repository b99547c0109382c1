/*
 * Selects a virtual panel layout: one of four built-in configurations, or a user file at 100.
 */
using EvvaVo;


namespace PcNcTerminalCommon
{
	/// <summary>
	/// GarriToVirtPanelLayout enum
	/// </summary>
	public enum GarriToVirtPanelLayout
	{
		PanelConfig_Micro = 0,
		PanelConfig_Small = 1,
		PanelConfig_Touch = 2,
		PanelConfig_TouchLandscape = 3,
		UserFile = 100
	}
}
