/*
 * Contract for a screen that accepts a FileData object handed to it.
 */
using EvvaVo;

namespace PcNcTerminalCommon
{
	/// <summary>
	/// IFileReceiverScreen
	/// </summary>
	public interface IFileReceiverScreen
	{
		void ReceiveFile( FileData file );
	}
}
