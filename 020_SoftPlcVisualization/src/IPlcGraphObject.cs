using EvvaVo;

namespace SoftPlcVisualization
{
	/// <summary>
	/// Объект визуализации сигнала ПЛК: форма привязывает его к серверу и по своему таймеру
	/// обновляет из общей памяти ПЛК.
	/// </summary>
	public interface IPlcGraphObject
	{
		/// <summary>
		/// Обновляется ли объект сам; форма выключает это, когда обновляет объекты своим таймером.
		/// </summary>
		bool AutoUpdate { get; set; }

		/// <summary>
		/// Привязывает объект к серверу PC-NC.
		/// </summary>
		void Initialize(AbstractServer server);

		/// <summary>
		/// Считывает данные из общей памяти ПЛК и показывает их.
		/// </summary>
		void UpdateData();
	}
}
