/*
 * Extends the terminal UI control contract with a server binding, init and destroy calls, and an
 * Active flag.
 */
using EvvaVo;

namespace PcNcTerminalCommon
{
	/// <summary>
	/// ICommonControl
	/// </summary>
	public interface ICommonControl : ITerminalUIControl
	{
		AbstractServer Server { get; }
		ErrorCodes InitControl(AbstractServer server, bool activate);
		void DestroyControl();

		bool Active
		{
			get; set;
		}
	}
}
