using System;
using System.ComponentModel;
using System.Collections.Generic;

using Microsoft.Win32;

using System.Windows.Forms;

using System.Drawing.Design;

// Сеть входов-выходов (одно из устройств) конфигурации мягкого ПЛК.

namespace EvvaVo
{
    //	Класс - описание устройства входов-выходов в ресурсе оболочки мягкого ПЛК.
    /// <summary>
    /// Описание одного устройства входов-выходов в конфигурации IEC ресурса мягкого ПЛК.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
	[RefreshProperties(RefreshProperties.All)]
	public class IoDevice: IoConfigItem, IIoDevice
	{
		protected IoConfig  _ioConfig;				// Конфигурация, к которой отоносится устройство.
		protected bool  _enabled = false;			// Используется ли (если не true - для резерва, деактивировано, ещё не настроено и т.п.).
		protected SoftPlcDeviceTypes  _dev_type;	// Тип устройства.
		protected uint  _dev_index;					// Индекс устройства в цепи (выведено только для чтения - не установишь).
		protected uint  _hardware_address;			// Адрес в цепи (например, SERCOS-адрес).
		protected ulong  _base_address;				// Базовый физический адрес устройства.
		protected uint  _in_length_bytes;			// Длина входов дискретных (в байтах).
		protected uint  _in_phys_offset;			// Смещение входов дискретных от физического адреса устройства.
		protected uint  _in_cplcm_offset;			// Смещение входов дискретных в ОЗУ ПЛК.
		protected uint  _out_length_bytes = 0;		// Длина выходов дискретных (в байтах).
		protected uint  _out_phys_offset;			// Смещение выходов дискретных от физического адреса устройства.
		protected uint  _out_cplcm_offset;			// Смещение выходов дискретных в ОЗУ ПЛК.
		protected uint  _res1;						// Резервный параметр № 1.
		protected uint  _res2;						// Резервный параметр № 2.
		protected uint  _res3;						// Резервный параметр № 3.
		protected uint  _res4;						// Резервный параметр № 4.


		// Список "детей".
		protected List<IoSlot>  _slotList = new List<IoSlot>();


		/// <summary>
		/// Конструктор для локального создания в рамках единого приложения.
		/// </summary>
		public IoDevice(IoConfig ioConfig, uint dev_index): base(CfgNodeType.Device)
		{
			// The owning configuration and the index are fixed at construction; Index has no
			// setter, so the position in the chain can only change by creating a new object.
			_ioConfig = ioConfig;
			_dev_index = dev_index;
			// The reserve fields start at zero explicitly so a new device matches one that has
			// just been cleared.
			_res1 = 0;
			_res2 = 0;
			_res3 = 0;
			_res4 = 0;
		}	// IoDevice(IoConfig ioConfig)


		/// <summary>
		/// Состояние "элемента" конфигурации в целом.
		/// </summary>
		public override CfgItemState ItemState
		{
			get
			{
				// The state starts at Empty and each check can only be merged upward through
				// CalcNewState, so the result reflects the worst finding.
				CfgItemState state = CfgItemState.Empty;

				int slotCnt;

				// Проверяем потомков - пустых не должно быть (нечего устройства создавать, если без них).
				if (null == _slotList || _slotList.Count <= 0)
					state = CalcNewState(state, CfgItemState.Empty);

				// Ошибку даём, только если оба признака объёмов нулевые.
				if (_in_length_bytes == 0 && _out_length_bytes == 0)
					state = CalcNewState(state, CfgItemState.Warning);


				// Если флаг включения активности устройства не установлен,
				// то ничего предварительно ни с чем делать не надо - до конца.
				if (!_enabled)
				{
					// A disabled device stops here with at least a warning, so type-specific
					// address checks and slot states are never merged for it.
					state = CalcNewState(state, CfgItemState.Warning);

					return state;
				}	// if (!_enabled)


				// По типу устройства выполняем ту или иную дополнительную проверку.
				switch (_dev_type)
				{
					// Точно не понятно что, но ...
					case SoftPlcDeviceTypes.UnknownDevice:
						state = CalcNewState(state, CfgItemState.Warning);

						break;


					case SoftPlcDeviceTypes.Sercos3BusCoupler:
					case SoftPlcDeviceTypes.Sercos3Drive:
						// Sercos devices need a nonzero chain address; zero marks the entry as an
						// error, then control falls through to the shared slot check below.
						if (_hardware_address == 0)
							state = CalcNewState(state, CfgItemState.Error);
						goto case SoftPlcDeviceTypes.CommonPlcMemory;

					case SoftPlcDeviceTypes.EthercatBusCoupler:
						if (_hardware_address == 0)
							state = CalcNewState(state, CfgItemState.Error);
						goto case SoftPlcDeviceTypes.CommonPlcMemory;

					case SoftPlcDeviceTypes.IoPort:
						// An I/O port is addressed by its physical base address rather than a
						// chain address, so only a zero base address is an error here.
						if (_base_address == 0)
							state = CalcNewState(state, CfgItemState.Error);
						goto case SoftPlcDeviceTypes.CommonPlcMemory;


					case SoftPlcDeviceTypes.R_1455:
					case SoftPlcDeviceTypes.R_1456:
					case SoftPlcDeviceTypes.ModbusHR:
					case SoftPlcDeviceTypes.ModbusTcpDevice:
						if (_hardware_address == 0)
							state = CalcNewState(state, CfgItemState.Error);
						goto case SoftPlcDeviceTypes.CommonPlcMemory;

					case SoftPlcDeviceTypes.ModbusRTUIo:
					case SoftPlcDeviceTypes.ModbusRTUInpReg:
						if (_hardware_address == 0)
							state = CalcNewState(state, CfgItemState.Error);
						goto case SoftPlcDeviceTypes.CommonPlcMemory;


					// Every typed case with a known layout ends here, so slot states are merged
					// into the device state only for these types; unknown or unlisted types never
					// look at their slots.
					case SoftPlcDeviceTypes.CommonPlcMemory:
					case SoftPlcDeviceTypes.OuterIo:
						if (_slotList != null && _slotList.Count > 0)
						{
							slotCnt = _slotList.Count;
							for (int k = 0; k < slotCnt; k++)
							{
								// A null entry in the slot list counts as an error instead of
								// being skipped, so a hole in the list is still reported.
								if (_slotList[k] == null)
									state = CalcNewState(state, CfgItemState.Error);
								else
									state = CalcNewState(state, _slotList[k].ItemState);
							}	// for (k over _slotList)
						}	// if (_slotList != null && _slotList.Count > 0)

						break;


					default:
						state = CalcNewState(state, CfgItemState.Warning);

						break;
				}	// switch (_dev_type)


				return state;
			}
		}	// ItemState


		/// <summary>
		/// Текстовое описание того, что есть (полезно для logger-а).
		/// </summary>
		/// <returns>Текстовое описание типа/класса.</returns>
		public override string ToString()
		{
			return "Описание устройства (bus coupler-а, платы входов-выходов и т.п.)";
		}	// ToString (object)


		// Реализация/перегрузка IIoDevice.


		/// <summary>
		/// Тип устройства: например, UnknownDevice, Sercos3BusCoupler, Sercos3Drive, IoPort, R_1455, CommonPlcMemory и т.п.
		/// </summary>
		[Category("Параметры устройства"),
			DisplayName("Тип устройства"),
			Description("Тип устройства."),
		 	TypeConverter(typeof(EnumTypeConverter)),
			PropertyOrder(1)]
		public SoftPlcDeviceTypes DeviceType
		{
			get { return _dev_type; }

			set
			{
				if (value == _dev_type)
					return;

				_dev_type = value;

				// Так как что-то изменилось, то как минимум, синхронизация
				// конфигурации с оболочной теперь должна быть проведена заново.
				ClearSyncCfgState();

				// Дёргаем html-страницу по её обновлению.
				UpdateGui();
			}
		}	// DeviceType


		/// <summary>
		/// Индекс устройства в списке всех устройств конфигурации.
		/// </summary>
		[Category("Параметры устройства"),
			DisplayName("Индекс устройства"),
			Description("Индекс устройства."),
			PropertyOrder(2)]
		public uint Index
		{ get { return _dev_index; } }


		/// <summary>
		/// Используется ли устройство (или же ему запрещено приобрести состояние "active").
		/// </summary>
		[Category("Параметры устройства"),
			DisplayName("Активность"),
			Description("Если true, то устройство активно и должно работать (этот флаг может быть сброшен ядром, если ему что-то не понравится)."),
			PropertyOrder(3)]
		public bool Enabled
		{
			get { return _enabled; }

			set
			{
				if (value.Equals(_enabled))
					return;

				_enabled = value;

				// Так как что-то изменилось, то как минимум, синхронизация
				// конфигурации с оболочной теперь должна быть проведена заново.
				ClearSyncCfgState();

				// Дёргаем html-страницу по её обновлению.
				UpdateGui();
			}
		}	// Enabled


		/// <summary>
		/// Адрес устройства в цепи (например, SERCOS-адрес).
		/// </summary>
		[Category("Параметры устройства"),
			DisplayName("Логический адрес"),
			Description("Как правило, адрес устройства в цепи однотипных (например, SERCOS-адрес)."),
			PropertyOrder(3)]
		public uint HardwareAddress
		{
			get { return _hardware_address; }

			set
			{
				if (value == _hardware_address)
					return;

				_hardware_address = value;

				// Так как что-то изменилось, то как минимум, синхронизация
				// конфигурации с оболочной теперь должна быть проведена заново.
				ClearSyncCfgState();

				// Дёргаем html-страницу по её обновлению.
				UpdateGui();
			}
		}	// HardwareAddress


		/// <summary>
		/// Физический адрес устройства (для некоторых типов будет изменён ядром при загрузке - например, для SERCOS).
		/// </summary>
		[Category("Параметры устройства"),
			DisplayName("Физический адрес"),
			Description("Физический адрес устройства (для некоторых типов будет изменён ядром при загрузке - например, для SERCOS)."),
			PropertyOrder(4)]
		public ulong BasePhysAddress
		{
			get { return _base_address; }

			set
			{
				if (value == _base_address)
					return;

				_base_address = value;

				// Так как что-то изменилось, то как минимум, синхронизация
				// конфигурации с оболочной теперь должна быть проведена заново.
				ClearSyncCfgState();

				// Дёргаем html-страницу по её обновлению.
				UpdateGui();
			}
		}	// BasePhysAddress


		/// <summary>
		/// Просто отображение базового физического адреса большими буквами в hex без 0x на конце (для удобства инсталистов).
		/// </summary>
		[Category("Параметры устройства"),
			DisplayName("Физический адрес HEX"),
			Description("Физический адрес устройства (для некоторых типов будет изменён ядром при загрузке - например, для SERCOS)."),
			PropertyOrder(5)]
		public string BaseAddressHex
		{
			get { return GetHexPropValue(_base_address); }
			// Editing the hex view writes the base address directly through the shared helper;
			// unlike BasePhysAddress, this path shown here does not call ClearSyncCfgState or
			// UpdateGui.
			set { SetHexPropValue(value, ref _base_address); }
		}	// BaseAddressHex


		/// <summary>
		/// Конфигурация, к которой отоносится ресурс.
		/// </summary>
		public override IIoConfig GetConfiguration()
		{ return _ioConfig; }


		/// <summary>
		/// Полный размер (в байтах) для конфигурации в ядре, с учётом максимального размера дополнительных данных.
		/// </summary>
		public override uint GetCfgSize()
		{
			// 80 bytes is the fixed device record; the additional data and description sizes are
			// added to it, followed by the size of each slot. For example, with no extra data and
			// two bare slots of 48 bytes each, the total is 80 + 48 + 48 = 176.
			uint size = 80;

			// Дополнительные данные.
			size += AddDataSize;

			// Дополнительное описание.
			size += DescriptionSize;

			// Добавляем размеры всех подчинённых элементов (объекты групп входов-выходов).
			for (int k = 0, count = _slotList.Count; k < count; k++)
				size += _slotList[k].GetCfgSize();


			return size;
		}	// GetCfgSize


		/// <summary>
		/// Максимально возможный размер блока дополнительных данных с учётом того,
		/// что всё нужно впихнуть в уже имеющееся ограничение на максимальный размер
		/// одного блока в конфигурации мягкого ПЛК.
		/// </summary>
		/// Под максимально возможный размер мы понимаем общий размер всей конфигурации
		/// мягкого ПЛК, не считая дополнительных данных в конкретном элменте.
		/// Как только получается результат вычитания максимального размера всей конфигурации
		/// и GetCfgSize() для элемента, значит нам ещё осталось:
		/// остаток = max_size_cfg - size_except_add_data;
		/// Имеем остаток, превышать нельзя (в конфигурации для длины дополнительных данных
		/// отводится всего один байт), но на упреждение - как только это значение
		/// равно или больше имеющегося максимального, так оставляем 0.
		public override uint GetMaxAddDataSize()
		{
			// Без учёта длины доп. данных.
			int size = 80;

			// Если уже больше или равен максимально допустимому, то даём 0.
			if (size >= SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C)
				return 0;

			// Теперь считаем и возвращаем.
			return (uint)(SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C - size);
		}	// GetMaxAddDataSize


		/// <summary>
		/// Объём входов дисктных (в байтах).
		/// </summary>
		[Category("Общие параметры элементов"),
			DisplayName("Объём входов"),
			Description("Объём входов в байтах (для некоторых типов будет изменён ядром при загрузке - например, для SERCOS)."),
			PropertyOrder(10)]
		public uint InpSizeBytes
		{
			get { return _in_length_bytes; }

			set
			{
				// Unlike the type, address and enable setters, the size and offset setters store
				// the value without resetting sync state or refreshing the page.
				_in_length_bytes = value;
			}
		}	// InpSizeBytes


		/// <summary>
		/// Смещение области входов устройства от базового физического адреса.
		/// </summary>
		[Category("Параметры устройства"),
			DisplayName("Смещение физического адреса для входов"),
			Description("Смещение области входов устройства от физического адреса (для некоторых типов будет изменён ядром при загрузке - например, для SERCOS)."),
			PropertyOrder(10)]
		public uint InpPhysOffset
		{
			get { return _in_phys_offset; }

			set
			{
				_in_phys_offset = value;
			}
		}	// InpPhysOffset


		/// <summary>
		/// Смещение области входов устройства в ОЗУ ПЛК.
		/// </summary>
		[Category("Параметры устройства"),
			DisplayName("Смещение входов в CPLCM"),
			Description("Место в CPLCM, куда попадут значения входов, получаемые устройством."),
			PropertyOrder(11)]
		public uint InpCplcmOffset
		{
			get { return _in_cplcm_offset; }

			set
			{
				_in_cplcm_offset = value;
			}
		}	// InpCplcmOffset


		/// <summary>
		/// Просто отображение смещения входов в БРАМ большими буквами в hex без 0x на конце (для удобства инсталистов).
		/// </summary>
		[Category("Параметры устройства"),
			DisplayName("Смещение входов в CPLCM (HEX)"),
			Description("Место в CPLCM, куда попадут значения входов, получаемые устройством."),
			PropertyOrder(12)]
		public string InpCplcmOffsetHex
		{
			get { return GetHexPropValue(_in_cplcm_offset); }
			set { SetHexPropValue(value, ref _in_cplcm_offset); }
		}	// InpCplcmOffsetHex


		/// <summary>
		/// Объём выходов дисктных (в байтах).
		/// </summary>
		[Category("Общие параметры элементов"),
			DisplayName("Объём выходов"),
			Description("Объём выходов в байтах (для некоторых типов будет изменён ядром при загрузке - например, для SERCOS)."),
			PropertyOrder(20)]
		public uint OutSizeBytes
		{
			get { return _out_length_bytes; }

			set
			{
				_out_length_bytes = value;
			}
		}	// OutSizeBytes


		/// <summary>
		/// Смещение области выходов устройства от базового физического адреса.
		/// </summary>
		[Category("Параметры устройства"),
			DisplayName("Смещение физического адреса для выходов"),
			Description("Смещение области выходов устройства от физического адреса (для некоторых типов будет изменён ядром при загрузке - например, для SERCOS)."),
			PropertyOrder(20)]
		public uint OutPhysOffset
		{
			get { return _out_phys_offset; }

			set
			{
				_out_phys_offset = value;
			}
		}	// OutPhysOffset


		/// <summary>
		/// Смещение области выходов устройства в ОЗУ ПЛК.
		/// </summary>
		[Category("Параметры устройства"),
			DisplayName("Смещение выходов в CPLCM"),
			Description("Место в CPLCM, откуда устройство будет брать новые значения выходов."),
			PropertyOrder(21)]
		public uint OutCplcmOffset
		{
			get { return _out_cplcm_offset; }

			set
			{
				_out_cplcm_offset = value;
			}
		}	// OutCplcmOffset


		/// <summary>
		/// Просто отображение смещения выходов в БРАМ большими буквами в hex без 0x на конце (для удобства инсталистов).
		/// </summary>
		[Category("Параметры устройства"),
			DisplayName("Смещение выходов в CPLCM (HEX)"),
			Description("Место в CPLCM, откуда устройство будет брать новые значения выходов."),
			PropertyOrder(22)]
		public string OutCplcmOffsetHex
		{
			get { return GetHexPropValue(_out_cplcm_offset); }
			set { SetHexPropValue(value, ref _out_cplcm_offset); }
		}	// OutCplcmOffsetHex


		/// <summary>
		/// Производит полную очистку всех данных в описании устройства (как будто)
		/// ничего не случилось (конфигурация к дефолтной) состоянию.
		/// </summary>
		public override void  Clear()
		{
			// Каждому ребёнку тоже даём по команде "Clear",
			// а потом весь список чисто на всякий случай чистим.
			for (int k = 0, count = _slotList.Count; k < count; k++)
				_slotList[k].Clear();
			// The slots are cleared first, one by one, and only then is the list emptied, so each
			// slot can reset its own state while it is still reachable.
			_slotList.Clear();


			// Поля "из разных времён" (по максимуму).
			_res1 = 0;
			_res2 = 0;
			_res3 = 0;
			_res4 = 0;


			// Так как что-то изменилось, то как минимум, синхронизация
			// конфигурации с оболочной теперь должна быть проведена заново.
			ClearSyncCfgState();

			// Дёргаем html-страницу по её обновлению.
			UpdateGui();
		}	// public override void  Clear()


		/// <summary>
		/// Удаление текущего последнего элемента в списке дочерних (если был).
		/// </summary>
		public override void RemoveLastChild()
		{
			int childLen = _slotList.Count;


			if (childLen <= 0)
				return;


			// Последнего - сначала в ноль, на всякий случай для обработки внутри него.
			_slotList[childLen - 1].Clear();
			_slotList.RemoveAt(childLen - 1);


			// Так как что-то изменилось, то как минимум, синхронизация
			// конфигурации с оболочной теперь должна быть проведена заново.
			ClearSyncCfgState();

			// Дёргаем html-страницу по её обновлению.
			UpdateGui();
		}	// RemoveLastChild()


		/// <summary>
		/// Создание и добавление ещё одного "ребёнка" к текущему объекту.
		/// </summary>
		public override IIoConfigItem AddChild()
		{
			IoSlot  res = null;


			try
			{
				// The new slot gets the current count as its index, so indices stay 0..n-1 only
				// while slots are added and removed at the end of the list.
				res = new IoSlot(this, (uint)_slotList.Count);

				_slotList.Add(res);
			}	// try
			catch (Exception e)
			{
				// On failure the exception is logged and null is returned; the sync state is still
				// cleared and the page is still refreshed.
				Logger.LogException(e);
				res = null;
			}	// catch


			// Так как что-то изменилось, то как минимум, синхронизация
			// конфигурации с оболочной теперь должна быть проведена заново.
			ClearSyncCfgState();

			// Дёргаем html-страницу по её обновлению.
			UpdateGui();


			return res;
		}	// AddChild


		/// <summary>
		/// Возвращает текущее количество "детей" объекта.
		/// </summary>>
		public override int GetChildCount()
		{ return _slotList.Count; }


		// Реализация/перегрузка IIoDevice.


		/// <summary>
		/// Возвращает ссылку на очередной слот (NULL при ошибке или реальном NULL).
		/// </summary>
		public IIoSlot GetSlotAt(int index)
		{
			// Any index out of range, or an empty or null list, yields null instead of throwing.
			if ((null == _slotList) || (_slotList.Count <= 0) || (0 > index) || (index >= _slotList.Count))
				return null;

			return _slotList[index];
		}	// GetSlotAt


		/// <summary>
		/// Резервный параметр № 1.
		/// </summary>
		[Category("Резерв"),
			DisplayName("Резервный параметр устройства 1"),
			Description("Резервный параметр устройства 1, на случай надобности в будущем."),
			PropertyOrder(10)]
		public uint Reserve1
		{
			get { return _res1; }
			set { _res1 = value; }
		}	// Reserve1


		/// <summary>
		/// Резервный параметр № 2.
		/// </summary>
		[Category("Резерв"),
			DisplayName("Резервный параметр устройства 2"),
			Description("Резервный параметр устройства 2, на случай надобности в будущем."),
			PropertyOrder(11)]
		public uint Reserve2
		{
			get { return _res2; }
			set { _res2 = value; }
		}	// Reserve2


		/// <summary>
		/// Резервный параметр № 3.
		/// </summary>
		[Category("Резерв"),
			DisplayName("Резервный параметр устройства 3"),
			Description("Резервный параметр устройства 3, на случай надобности в будущем."),
			PropertyOrder(12)]
		public uint Reserve3
		{
			get { return _res3; }
			set { _res3 = value; }
		}	// Reserve3


		/// <summary>
		/// Резервный параметр № 4.
		/// </summary>
		[Category("Резерв"),
			DisplayName("Резервный параметр устройства 4"),
			Description("Резервный параметр устройства 4, на случай надобности в будущем."),
			PropertyOrder(13)]
		public uint Reserve4
		{
			get { return _res4; }
			set { _res4 = value; }
		}	// Reserve4
	}	// public class IoDevice: IoConfigItem, IIoDevice
}


//	end of file
