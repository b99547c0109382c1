namespace EvvaVo
{
	/// <summary>
	/// Инструментальный магазин канала (AbstractChannel.ToolMagazin).
	/// </summary>
	public class AbstractToolMagazin
	{
		// канал, которому принадлежит магазин
		protected AbstractChannel _channel;

		public AbstractToolMagazin(AbstractChannel channel)
		{
			_channel = channel;
		}
	}
}
