using System.ComponentModel;

namespace EvvaVo
{
	/// <summary>
	/// Основа элемента таблицы привода: хранит копию параметров привода (массивы общие
	/// с исходной структурой) и индекс элемента.
	/// </summary>
	[TypeConverter(typeof(PropertySorter))]
	public class BaseDriveParamHolder
	{
		protected DriveMachParam_t _DriveMachParam_t;
		protected int _index;

		public BaseDriveParamHolder(DriveMachParam_t DriveMachParam, int index)
		{
			_DriveMachParam_t = DriveMachParam;
			_index = index;
		}
	}
}
