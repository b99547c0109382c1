using System;
using System.ComponentModel;

// Сеть входов-выходов (группа входов-выходов) конфигурации мягкого ПЛК.

namespace EvvaVo
{
    //	Класс - описание отдельного блока входов-выходов как СЛОТа в конфигурации
	// ресурса отдельного мягкого ПЛК.
    /// <summary>
    /// Описание отдельного слота (группы входов-выходов) для устройства.
    /// </summary>
	[TypeConverter(typeof(PropertySorter))]
	[RefreshProperties(RefreshProperties.All)]
	public class IoSlot : IoConfigItem, IIoSlot
	{
		/// <summary>
		/// The slot index is given once by the parent device and is then shown read-only.
		/// </summary>
		protected uint  _slot_index;				// Индекс слота (из-за невозможности вообще передавать, теперь выводится только для чтения).
		protected IIoDevice  _device = null;		// Родительское устройство.
		protected uint  _input_length = 0;			// Длина входов блока в битах.
		protected uint  _input_dev_offset = 0;		// Смещение входов блока от входов устройства.
		protected uint  _output_length = 0;			// Длина выходов блока в битах.
		protected uint  _output_dev_offset = 0;		// Смещение выходов блока от выходов устройства.
		protected SoftPlcSlotType  _slot_type;		// Тип слота - дискретные входы?
		protected uint  _res1 = 0;					// Резервный параметр № 1.
		protected uint  _res2 = 0;					// Резервный параметр № 2.
		protected uint  _res3 = 0;					// Резервный параметр № 3.
		protected uint  _res4 = 0;					// Резервный параметр № 4.


		/// <summary>
		/// Конструктор для локального создания в рамках единого приложения.
		/// </summary>
		public IoSlot(IIoDevice device, uint slot_index): base(CfgNodeType.Slot)
		{
			_slot_index = slot_index;
			_device = device;
		}	// IoSlot(IIoDevice device)


		/// <summary>
		/// Состояние "элемента" конфигурации в целом.
		/// </summary>
		public override CfgItemState ItemState
		{
			get
			{
				switch (_slot_type)
				{
					case SoftPlcSlotType.UnknownSlot:
						return CfgItemState.Unknown;

					case SoftPlcSlotType.DigitalInput:
						// For input-only slot types only the input length is checked; the output
						// length is ignored.
						if (_input_length == 0)
							return CfgItemState.Empty;

						return CfgItemState.OK;

					case SoftPlcSlotType.DigitalOutput:
						if (_output_length == 0)
							return CfgItemState.Empty;

						return CfgItemState.OK;

					case SoftPlcSlotType.DigitalIO:
						if (_input_length == 0 && _output_length == 0)
							return CfgItemState.Empty;
						// A combined I/O slot with just one direction filled is a warning, not
						// empty.
						if (_input_length > 0 && _output_length == 0)
							return CfgItemState.Warning;
						if (_input_length == 0 && _output_length > 0)
							return CfgItemState.Warning;

						return CfgItemState.OK;


					case SoftPlcSlotType.AnalogInput:
						if (_input_length == 0)
							return CfgItemState.Empty;
						// Analog values are checked in bits, and a single bit is too short to be
						// useful, so a length of 1 is a warning.
						if (_input_length <= 1)
							return CfgItemState.Warning;

						return CfgItemState.OK;

					case SoftPlcSlotType.AnalogOutput:
						if (_output_length == 0)
							return CfgItemState.Empty;
						if (_output_length <= 1)
							return CfgItemState.Warning;

						return CfgItemState.OK;

					case SoftPlcSlotType.AnalogIO:
						if (_input_length == 0 && _output_length == 0)
							return CfgItemState.Empty;
						if (_input_length > 0 && _output_length == 0)
							return CfgItemState.Warning;
						if (_input_length == 0 && _output_length > 0)
							return CfgItemState.Warning;
						if (_input_length <= 1 || _output_length <= 1)
							return CfgItemState.Warning;

						return CfgItemState.OK;

					case SoftPlcSlotType.SSI:
						if (_output_length == 0)
							return CfgItemState.Empty;

						return CfgItemState.OK;

					case SoftPlcSlotType.DriveSlot:
						if (_input_length == 0 && _output_length == 0)
							return CfgItemState.Empty;
						// For drive slots, _res1 holds the channel number shown as DataChanNum;
						// values of 32 and above are flagged.
						if (_res1 >= 32)
							return CfgItemState.Warning;	// Группа осей "за пределами допустимого".
						// Drive slot lengths must be 0, 32, 64 or 96 bits; any other length is a
						// warning.
						if (_input_length != 0 && _input_length != 32 && _input_length != 64 && _input_length != 96)
							return CfgItemState.Warning;
						if (_output_length != 0 && _output_length != 32 && _output_length != 64 && _output_length != 96)
							return CfgItemState.Warning;

						return CfgItemState.OK;


					default:
						return CfgItemState.Unknown;
				}	// switch (_slot_type)
			}
		}	// ItemState


		/// <summary>
		/// Текстовое описание того, что есть (полезно для logger-а).
		/// </summary>
		/// <returns>Текстовое описание типа/класса.</returns>
		public override string ToString()
		{
			return "Описание отдельной группы входов-выходов (слота)";
		}	// ToString (object)


		// Реализация/перегрузка IIoSlot.


		/// <summary>
		/// Тип слота (с помощью объекта класса IoHardware::SoftPlcSlotType).
		/// </summary>
		[Category("Параметры слота"),
			DisplayName("Тип слота"),
			Description("Тип слота."),
			PropertyOrder(1)]
		public SoftPlcSlotType SlotType
		{
			get { return _slot_type; }

			set
			{
				if (value == _slot_type)
					return;

				_slot_type = value;


				// Так как что-то изменилось, то как минимум, синхронизация
				// конфигурации с оболочной теперь должна быть проведена заново.
				ClearSyncCfgState();

				// Дёргаем html-страницу по её обновлению.
				UpdateGui();
			}
		}	// SlotType


		/// <summary>
		/// Индекс слота в пределах его устройства (обзавёлся уже не свойствами, потому как вообще на месте менять не получится).
		/// </summary>
		[Category("Параметры слота"),
			DisplayName("Индекс слота"),
			Description("Индекс слота."),
			PropertyOrder(2)]
		public uint Index
		{ get { return _slot_index; } }


		/// <summary>
		/// Конфигурация, к которой относится слот (через родительское устройство).
		/// </summary>
		public override IIoConfig GetConfiguration()
		{
			if (null == _device)
				return null;

			return _device.GetConfiguration();
		}	// GetConfiguration


		/// <summary>
		/// Возвращает ссылку на родительское устройство.
		/// </summary>
		public IIoDevice GetDevice()
		{ return _device; }


		/// <summary>
		/// Объём входов дисктных (в байтах).
		/// </summary>
		[Category("Общие параметры элементов"),
			DisplayName("Объём входов"),
			Description("Объём входов в байтах."),
			PropertyOrder(10)]
		public override uint InpSizeBytes
		{
			get
			{
				// Округляем сверху - частично занятый + 1 байт "в хвосте".
				uint  resBytes = (uint)(_input_length / BITS_IN_BYTE_C);

				if ((resBytes * BITS_IN_BYTE_C) != _input_length)
					resBytes += 1;


				return resBytes;
			}	// get
		}	// InpSizeBytes


		/// <summary>
		/// Длина входов блока в битах.
		/// </summary>
		[Category("Общие параметры элементов"),
			DisplayName("Объём входов"),
			Description("Объём входов в битах."),
			PropertyOrder(11)]
		public uint InpLenBits
		{
			get { return _input_length; }

			set
			{
				_input_length = value;


				// Так как что-то изменилось, то как минимум, синхронизация
				// конфигурации с оболочной теперь должна быть проведена заново.
				ClearSyncCfgState();

				// Дёргаем html-страницу по её обновлению.
				UpdateGui();
			}
		}	// InpLenBits


		/// <summary>
		/// Смещение входов слота от входов устройства (предположительно от device->in_phys_offset) в байтах.
		/// </summary>
		[Category("Параметры слота"),
			DisplayName("Смещение входов, байт"),
			Description("Смещение входов слота относительно устройства в байтах."),
			PropertyOrder(10)]
		public uint  InpOffset
		{
			get { return _input_dev_offset; }

			set
			{
				_input_dev_offset = value;


				// Так как что-то изменилось, то как минимум, синхронизация
				// конфигурации с оболочной теперь должна быть проведена заново.
				ClearSyncCfgState();

				// Дёргаем html-страницу по её обновлению.
				UpdateGui();
			}
		}	// InpOffset


		/// <summary>
		/// Просто отображение смещения входов в байтах большими буквами в hex без 0x на конце (для удобства инсталистов).
		/// </summary>
		[Category("Параметры слота"),
			DisplayName("Смещение входов, байт (HEX)"),
			Description("Смещение входов слота относительно устройства в байтах."),
			PropertyOrder(11)]
		public string InpOffsetHex
		{
			get { return GetHexPropValue(_input_dev_offset); }
			set { SetHexPropValue(value, ref _input_dev_offset); }
		}	// InpOffsetHex


		/// <summary>
		/// Объём выходов дисктных (в байтах).
		/// </summary>
		[Category("Общие параметры элементов"),
			DisplayName("Объём выходов"),
			Description("Объём выходов в байтах."),
			PropertyOrder(20)]
		public override uint OutSizeBytes
		{
			get
			{
				// Округляем сверху - частично занятый + 1 байт "в хвосте".
				uint  resBytes = (uint)(_output_length / BITS_IN_BYTE_C);

				if ((resBytes * BITS_IN_BYTE_C) != _output_length)
					resBytes += 1;


				return resBytes;
			}	// get
		}	// OutSizeBytes


		/// <summary>
		/// Длина выходов блока в битах.
		/// </summary>
		[Category("Общие параметры элементов"),
			DisplayName("Объём выходов"),
			Description("Объём выходов в битах."),
			PropertyOrder(21)]
		public uint OutLenBits
		{
			get { return _output_length; }

			set
			{
				_output_length = value;


				// Так как что-то изменилось, то как минимум, синхронизация
				// конфигурации с оболочной теперь должна быть проведена заново.
				ClearSyncCfgState();

				// Дёргаем html-страницу по её обновлению.
				UpdateGui();
			}
		}	// OutLenBits


		/// <summary>
		/// Смещение выходов слота от выходов устройства (предположительно от device->out_phys_offset) в байтах.
		/// </summary>
		[Category("Параметры слота"),
			DisplayName("Смещение выходов, байт"),
			Description("Смещение выходов слота относительно устройства в байтах."),
			PropertyOrder(20)]
		public uint  OutOffset
		{
			get { return _output_dev_offset; }

			set
			{
				_output_dev_offset = value;


				// Так как что-то изменилось, то как минимум, синхронизация
				// конфигурации с оболочной теперь должна быть проведена заново.
				ClearSyncCfgState();

				// Дёргаем html-страницу по её обновлению.
				UpdateGui();
			}
		}	// OutOffset


		/// <summary>
		/// Просто отображение смещения выходов в байтах большими буквами в hex без 0x на конце (для удобства инсталистов).
		/// </summary>
		[Category("Параметры слота"),
			DisplayName("Смещение выходов, байт (HEX)"),
			Description("Смещение выходов слота относительно устройства в байтах."),
			PropertyOrder(21)]
		public string OutOffsetHex
		{
			get { return GetHexPropValue(_output_dev_offset); }
			set { SetHexPropValue(value, ref _output_dev_offset); }
		}	// OutOffsetHex


		/// <summary>
		/// Числовой номер канала данных для драйвера конкретных карт в слотах (например, номер привода).
		/// </summary>
		[DisplayName("Номер канала"),
			Description("Номер канала данных."),
			PropertyOrder(1)]
		public uint DataChanNum
		{
			get { return _res1; }
			set { _res1 = value; }
		}	// DataChanNum


		/// <summary>
		/// Дополнительная информация о слоте.
		/// </summary>
		[Category("Параметры слота"),
			DisplayName("Информация"),
			Description("Дополнительная автогенерируемая информация о слоте."),
			PropertyOrder(30)]
		public string Info
		{
			get
			{
				string  sRes = "";


				if (null == _device)
					return "Нет устройства !";

				// Only Sercos devices produce text; other known types give an empty string, and
				// unlisted types give an error message.
				switch (_device.DeviceType)
				{
					case SoftPlcDeviceTypes.Sercos3BusCoupler:
					case SoftPlcDeviceTypes.Sercos3Drive:
						int  connCount;
						int  connTale;

						// The device physical offset is split into a count of 128-byte blocks and
						// a remainder that includes this slot's own offset. For example, an offset
						// of 300 and a slot offset of 4 gives 2 (+ 48).
						connCount = (int)(_device.InpPhysOffset / 128);
						connTale = (int)(_device.InpPhysOffset + _input_dev_offset - connCount * 128);
						sRes += "i. conn. " + connCount.ToString();
						sRes += " (+ " + connTale.ToString() + ")";

						connCount = (int)(_device.OutPhysOffset / 128);
						connTale = (int)(_device.OutPhysOffset + _output_dev_offset - connCount * 128);
						sRes += ", o. conn. " + connCount.ToString();
						sRes += " (+ " + connTale.ToString() + ")";


						break;

					case SoftPlcDeviceTypes.UnknownDevice:
					case SoftPlcDeviceTypes.EthercatBusCoupler:
					case SoftPlcDeviceTypes.IoPort:
					case SoftPlcDeviceTypes.CommonPlcMemory:
					case SoftPlcDeviceTypes.R_1455:
					case SoftPlcDeviceTypes.R_1456:
					case SoftPlcDeviceTypes.ModbusHR:
					case SoftPlcDeviceTypes.OuterIo:
					case SoftPlcDeviceTypes.ModbusTcpDevice:
					case SoftPlcDeviceTypes.ModbusRTUIo:
					case SoftPlcDeviceTypes.ModbusRTUInpReg:
						break;

					default:
						return "Непонятный тип устройства !";
				}	// switch (...)


				return sRes;
			}	// get
		}	// Info


		/// <summary>
		/// Полный размер (в байтах) для конфигурации в ядре, с учётом максимального размера дополнительных данных.
		/// </summary>
		public override uint GetCfgSize()
		{
			// Это чисто предположения, что и как надо делать правильно ???
			return 48 + AddDataSize + DescriptionSize;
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
             // Это чисто предположения, что и как надо делать правильно ???
            // Без учёта длины доп. данных.
            int size = 48;

            // Если уже больше или равен максимально допустимому, то даём 0.
            if (size >= SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C)
                return 0;

            // Теперь считаем и возвращаем.
            return (uint)(SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C - size);
		}	// GetMaxAddDataSize


		/// <summary>
		/// Резервный параметр № 2.
		/// </summary>
		[Category("Резерв"),
			DisplayName("Резервный параметр 2 слота"),
			Description("Резервный параметр 2 слота, на случай надобности в будущем."),
			PropertyOrder(2)]
		public uint Reserve2
		{
			get { return _res2; }
			set { _res2 = value; }
		}	// Reserve2


		/// <summary>
		/// Резервный параметр № 3.
		/// </summary>
		[Category("Резерв"),
			DisplayName("Резервный параметр 3 слота"),
			Description("Резервный параметр 3 слота, на случай надобности в будущем."),
			PropertyOrder(3)]
		public uint Reserve3
		{
			get { return _res3; }
			set { _res3 = value; }
		}	// Reserve3


		/// <summary>
		/// Резервный параметр № 4.
		/// </summary>
		[Category("Резерв"),
			DisplayName("Резервный параметр 4 слота"),
			Description("Резервный параметр 4 слота, на случай надобности в будущем."),
			PropertyOrder(4)]
		public uint Reserve4
		{
			get { return _res4; }
			set { _res4 = value; }
		}	// Reserve4
	}	// public class IoSlot: IoConfigItem, IIoSlot
}


//	end of file
