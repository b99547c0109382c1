using EvvaVo;

namespace SoftPlcDeviceConfirurator
{
	//==================================================
	// Интерфейс для конфигурационных узлов
	//--------------------------------------------------
	public interface IConfigItem
	{
		//--------------------------------------------------
		// Методы
		CfgNodeType ConfigType { get; }

		/// <summary>
		/// Total bytes this node needs in the configuration block, including additional data and
		/// description.
		/// </summary>
		uint GetConfigSize();
		/// <summary>
		/// Room left for additional data once the node's fixed part is counted; zero when none is
		/// left.
		/// </summary>
		uint GetMaxAddDataSize();
		SoftPlcConfig GetConfig();
		void Clear();
		int GetChildCount();

		//--------------------------------------------------
		// Свойства
		uint InpSizeBytes { get; }
		uint OutSizeBytes { get; }

		string Description { get; set; }
		uint DescriptionSize { get; }

		byte[] AddData { get; set; }
		uint AddDataSize { get; }

		//--------------------------------------------------
		// Функции работы над списком

		// Удалить последний элемент из списка потомков
		void RemoveLastChild();

		// Добавить в список потомков 1 доп. элемент
		IConfigItem AddChild();

		// Удалить элемент из списка потомков
		void RemoveChild( AbstractSoftPlcItem item );

		// Перемещение в списке вверх/вниз на 1 позицию
		void MoveUp( AbstractSoftPlcItem item );
		void MoveDown( AbstractSoftPlcItem item );
	}
	//--------------------------------------------------
}
