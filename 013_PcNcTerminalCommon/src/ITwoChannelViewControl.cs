/*
 * Marks a control that can switch to showing two channels.
 */
namespace PcNcTerminalCommon
{
	/// <summary>
	/// ITwoChannelViewControl
	/// </summary>
	public interface ITwoChannelViewControl
	{
		bool TwoChannelsMode { get; set; }
	}
}
