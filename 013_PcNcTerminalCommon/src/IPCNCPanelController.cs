/*
 * Contract for refreshing the main and side button panels and for handling button clicks from
 * either panel.
 */
namespace PcNcTerminalCommon
{
	/// <summary>
	/// IPCNCPanelController
	/// </summary>
	public interface IPCNCPanelController
	{
		void UpdatePanels();
		void UpdatePanels(IPCNCPanel mainPanel, IPCNCPanel sidePanel);
		void OnMainPanelButtonClicked(IPCNCButton button);
		void OnSidePanelButtonClicked(IPCNCButton button);
	}
}
