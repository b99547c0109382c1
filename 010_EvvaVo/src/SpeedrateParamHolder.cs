/*
 * Exposes one slot of a channel parameter's SpeedrateTable as an editable double property, Value,
 * using the same converter as the feed-rate holder.
 */
using System.ComponentModel;

namespace EvvaVo
{
	public class SpeedrateParamHolder : BaseChannelParamHolder
	{
		public SpeedrateParamHolder(ChannelMachParam_t ChannelMachParam, int feed_index)
			: base(ChannelMachParam, feed_index)
		{
		}
		[DisplayName("Скорость, об/мин")]
		[Description("Скорость шпинделя, об/мин.")]
		[TypeConverter(typeof(CustomDoubleTypeConverter))]
		[PropertyOrder(1)]
		public double Value
		{
			// _index must be a valid SpeedrateTable position, since no range check is made here.
			get { return _ChannelMachParam.SpeedrateTable[_index]; }
			set { _ChannelMachParam.SpeedrateTable[_index] = value; }
		}

		
	}
}
