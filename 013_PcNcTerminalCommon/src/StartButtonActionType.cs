/*
 * What a start button does: nothing, show a screen, or run an app.
 */
namespace PcNcTerminalCommon
{
	/// <summary>
	/// StartButtonActionType
	/// </summary>
	public enum StartButtonActionType
	{
		None = 0,
		ShowScreen,
		RunApp, 
		RunRemoteApp
	}
}
