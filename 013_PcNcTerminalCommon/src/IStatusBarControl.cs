using EvvaVo;

namespace PcNcTerminalCommon
{
	/// <summary>
	/// IStatusBarControl
	/// </summary>
	public interface IStatusBarControl
	{
		/// <summary>
		/// Receives both selected channels in a single call.
		/// </summary>
		void UpdateSelectedChannels(AbstractChannel channel1, AbstractChannel channel2);
		/// <summary>
		/// Показ данных двух выбранных каналов
		/// </summary>
		bool TwoChannelsMode { get; set; }
	}
}
