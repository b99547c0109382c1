using System.ComponentModel;

namespace EvvaVo
{
	/// <summary>
	/// Основа элемента таблицы канала: хранит копию параметров канала (массивы таблиц общие
	/// с исходной структурой) и индекс элемента.
	/// </summary>
	[TypeConverter(typeof(PropertySorter))]
	public class BaseChannelParamHolder
	{
		protected ChannelMachParam_t _ChannelMachParam;
		protected int _index;

		public BaseChannelParamHolder(ChannelMachParam_t ChannelMachParam, int index)
		{
			_ChannelMachParam = ChannelMachParam;
			_index = index;
		}
	}
}
