/*
 * A panel of buttons that can be cleared and that raises a ButtonClicked event.
 */
namespace PcNcTerminalCommon
{
	/// <summary>
	/// IPCNCPanel
	/// </summary>
	public interface IPCNCPanel
	{
		IPCNCButton[] Buttons { get; }

		void Clear();
		event ButtonClicked eventButtonClicked;
	}
}
