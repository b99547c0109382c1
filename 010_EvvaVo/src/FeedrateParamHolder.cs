/*
 * Wraps one slot of a channel parameter's FeedrateTable as an editable double property, Value,
 * with metadata for property-grid style editors.
 */
using System.ComponentModel;

namespace EvvaVo
{
	public class FeedrateParamHolder : BaseChannelParamHolder
	{
		public FeedrateParamHolder(ChannelMachParam_t ChannelMachParam, int feed_index)
			: base(ChannelMachParam, feed_index)
		{
		}
		[DisplayName("Величина подачи")]
		[Description("Величина подачи в мм/мин.")]
		[TypeConverter(typeof(CustomDoubleTypeConverter))]
		[PropertyOrder(1)]
		public double Value
		{
			// _index must be a valid FeedrateTable position, since no range check is made here.
			get { return _ChannelMachParam.FeedrateTable[_index]; }
			set { _ChannelMachParam.FeedrateTable[_index] = value; }
		}

		
	}
}
