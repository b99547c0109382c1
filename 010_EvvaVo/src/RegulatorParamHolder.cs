/*
 * Exposes one coefficient of a drive parameter's regulator_k table, the slot at _index, as an
 * editable integer property named Value.
 */
using System.ComponentModel;

namespace EvvaVo
{
	public class RegulatorParamHolder : BaseDriveParamHolder
	{
		public RegulatorParamHolder(DriveMachParam_t DriveMachParam, int param_index)
			: base(DriveMachParam, param_index)
		{
		}
		[DisplayName("Значение")]
		[Description("Значение параметра регулятора.")]
		[PropertyOrder(1)]
		public int Value
		{
			// No range check is made on _index.
			get { return _DriveMachParam_t.regulator_k[_index]; }
			set { _DriveMachParam_t.regulator_k[_index] = value; }
		}

		
	}
}
