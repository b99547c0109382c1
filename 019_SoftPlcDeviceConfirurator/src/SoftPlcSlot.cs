/*
 * Models one slot of a soft PLC device in the configuration tree. It stores input and output sizes
 * in bits, their byte offsets relative to the owning device's data, a slot type, and four reserve
 * values. The System.ComponentModel attributes give each property its category, display name and
 * order for a property editor. Setters for the slot type, bit lengths and offsets call
 * ClearSyncConfigState and UpdateGui, so an edit marks the configuration as out of sync and
 * refreshes the view. Byte sizes are derived from the bit lengths. GetConfig and Info both depend
 * on the owning device.
 */
using System;
using System.Linq;
using System.ComponentModel;
using EvvaVo;

namespace SoftPlcDeviceConfirurator
{
	//=========================================================================
	[TypeConverter(typeof(PropertySorter))]
	[RefreshProperties(RefreshProperties.All)]
	public class SoftPlcSlot : AbstractSoftPlcItem
	{
		/// <summary>
		/// Set only by the constructor and exposed read-only through Index.
		/// </summary>
		protected uint slotIndex;
		/// <summary>
		/// The owning device may be null, which GetConfig and Info check before using it.
		/// </summary>
		protected SoftPlcDevice plcDevice;

		/// <summary>
		/// InpSizeBytes rounds this value up to whole bytes.
		/// </summary>
		protected uint inputLength      = 0;								// Объём входов в битах
		/// <summary>
		/// Editable in decimal through InpOffset and in hex through InpOffsetHex, and added to the
		/// device's physical input offset in Info.
		/// </summary>
		protected uint inputDeviceOffset = 0;								// Смещение в байтах входов слота относительно входов устройства
		protected uint outputLength     = 0;								// Объём выходов в битах
		protected uint outputDeviceOffset = 0;								// Смещение в байтах выходов слота относительно выходов устройства
		protected SoftPlcSlotType slotType;									// Тип слота

		// Резервные параметры слота
		protected uint reserve1 = 0;
		/// <summary>
		/// reserve1 above is exposed as DataChanNum, and these three back Reserve2 to Reserve4.
		/// None of the four setters clears the sync state or refreshes the GUI.
		/// </summary>
		protected uint reserve2 = 0;
		protected uint reserve3 = 0;
		protected uint reserve4 = 0;

		/// <summary>
		/// The base receives CfgNodeType.Slot as the node type, and the device argument is stored
		/// without a null check.
		/// </summary>
		public SoftPlcSlot( SoftPlcDevice device, uint slotIndex ) : base( CfgNodeType.Slot )
		{
			this.slotIndex = slotIndex;
			this.plcDevice = device;
		}

		//---------------------------------------------------------------------
		[CategoryAttribute("Параметры слота"),
		 DisplayName("Индекс слота"),
		 PropertyOrder(2),
		 DescriptionAttribute("Индекс слота.")
		]
		public uint Index { get { return slotIndex; } }

		//---------------------------------------------------------------------
		[CategoryAttribute("Параметры слота"),
		 DisplayName("Тип слота"),
		 PropertyOrder(1),
		 DescriptionAttribute("Тип слота."),
		 TypeConverter( typeof( EnumTypeConverter ) )
		]
		public SoftPlcSlotType SlotType
		{
			get { return slotType; }
			// Comparing first means that assigning the current type does not clear the sync state
			// or redraw.
			set { if ( value != slotType )
				  { slotType = value; ClearSyncConfigState(); UpdateGui(); }
				}
		}

		//---------------------------------------------------------------------
		public override SoftPlcConfig GetConfig()
		{
			// A slot has no configuration of its own, so it returns its device's configuration, or
			// null when there is no device.
			if ( plcDevice == null ) return null;
			return plcDevice.GetConfig();
		}

		public SoftPlcDevice GetDevice()
		{
			return plcDevice;
		}

		//------------------------------------------------------------
		// Возвращает объём входных данных
		[CategoryAttribute("Общие параметры элементов"),
		 DisplayName("Объём входов"),
		 PropertyOrder(10),
		 DescriptionAttribute("Объём входов в байтах.")
		]
		public override uint InpSizeBytes
		{
			get
			{
				// Rounds up: integer division, then one more byte if any bits remain. With eight
				// bits per byte, 13 bits give 13/8 = 1, and since 1*8 ≠ 13 the result is 2, while
				// 16 bits give exactly 2 and 0 bits give 0.
				uint byteLength = (uint)(inputLength / BITS_IN_BYTE_C);
				if ( (byteLength * BITS_IN_BYTE_C) != inputLength ) byteLength++;
				return byteLength;
			}
		}

		//------------------------------------------------------------
		[CategoryAttribute("Общие параметры элементов"),
		 DisplayName("Объём входов"),
		 PropertyOrder(11),
		 DescriptionAttribute("Объём входов в битах.")
		]
		public uint InpLengthBits { get { return inputLength; } set { inputLength = value; ClearSyncConfigState(); UpdateGui(); } }

		//------------------------------------------------------------
		// Получить/Установить смещение входов слота относительно устройства в байтах
		[CategoryAttribute("Параметры слота"),
		 DisplayName("Смещение входов, байт"),
		 PropertyOrder(10),
		 DescriptionAttribute("Смещение входов слота относительно устройства в байтах.")
		]
		public uint InpOffset { get { return inputDeviceOffset; } set { inputDeviceOffset = value; ClearSyncConfigState(); UpdateGui(); } }

		/// <summary>
		/// Shows the same field as inputDeviceOffset in hex, converted by the base helpers
		/// GetHexPropValue and SetHexPropValue.
		/// </summary>
		[CategoryAttribute("Параметры слота"),
		 DisplayName("Смещение входов, байт (HEX)"),
		 PropertyOrder(11),
		 DescriptionAttribute("Смещение входов слота относительно устройства в байтах.")
		]
		public string InpOffsetHex { get { return GetHexPropValue( inputDeviceOffset ); } set { SetHexPropValue( value, ref inputDeviceOffset ); } }

		//------------------------------------------------------------
		// Возвращает объём выходных данных
		[CategoryAttribute("Общие параметры элементов"),
		 DisplayName("Объём выходов"),
		 PropertyOrder(20),
		 DescriptionAttribute("Объём выходов в байтах.")
		]
		public override uint OutSizeBytes
		{
			get
			{
				// Uses the same round-up rule as InpSizeBytes, applied to outputLength.
				uint byteLength = (uint)(outputLength / BITS_IN_BYTE_C);
				if ( (byteLength * BITS_IN_BYTE_C) != outputLength ) byteLength++;
				return byteLength;
			}
		}

		//------------------------------------------------------------
		[CategoryAttribute("Общие параметры элементов"),
		 DisplayName("Объём выходов"),
		 PropertyOrder(21),
		 DescriptionAttribute("Объём выходов в битах.")
		]
		public uint OutLengthBits { get { return outputLength; } set { outputLength = value; ClearSyncConfigState(); UpdateGui(); } }

		//------------------------------------------------------------
		// Получить/Установить смещение выходов слота относительно устройства в байтах
		[CategoryAttribute("Параметры слота"),
		 DisplayName("Смещение выходов, байт"),
		 PropertyOrder(20),
		 DescriptionAttribute("Смещение выходов слота относительно устройства в байтах.")
		]
		public uint OutOffset { get { return outputDeviceOffset; } set { outputDeviceOffset = value; ClearSyncConfigState(); UpdateGui(); } }

		/// <summary>
		/// Hex view of outputDeviceOffset, converted by the same helpers as InpOffsetHex.
		/// </summary>
		[CategoryAttribute("Параметры слота"),
		 DisplayName("Смещение выходов, байт (HEX)"),
		 PropertyOrder(21),
		 DescriptionAttribute("Смещение выходов слота относительно устройства в байтах.")
		]
		public string OutOffsetHex { get { return GetHexPropValue( outputDeviceOffset ); } set { SetHexPropValue( value, ref outputDeviceOffset ); } }

		//------------------------------------------------------------
		[CategoryAttribute("Параметры слота"),
		 DisplayName("Информация"),
		 PropertyOrder(30),
		 DescriptionAttribute("Дополнительная автогенерируемая информация о слоте.")
		]
		public string Info
		{
			get
			{
			// Stays empty for every non-Sercos device type listed below, so those types show a
			// blank Info.
			string str = "";

				if ( plcDevice == null ) return "Нет устройства !";

				switch ( plcDevice.DeviceType )
				{
					case SoftPlcDeviceTypes.Sercos3BusCoupler:
					case SoftPlcDeviceTypes.Sercos3Drive:
					// Входы
					int connNum = (int)(plcDevice.InpPhysOffset / 128);
					int dataOffset = (int)((plcDevice.InpPhysOffset + inputDeviceOffset) - (connNum * 128));
					str += "i. conn. " + connNum.ToString();
					str += " (+ " + dataOffset.ToString() + ")";
					// Выходы
					connNum = (int)(plcDevice.OutPhysOffset / 128);
					// The outputs follow the same arithmetic, using OutPhysOffset and
					// outputDeviceOffset.
					dataOffset = (int)((plcDevice.OutPhysOffset + outputDeviceOffset) - (connNum * 128));
					str += ", o. conn. " + connNum.ToString();
					str += " (+ " + dataOffset.ToString() + ")";
					return str;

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
					return str;
				}
				// Reached for any device type value that is not named in the switch.
				return "Непонятный тип устройства !";
			}
		}

		//------------------------------------------------------------
		public override uint GetConfigSize()
		{
			// The serialized slot size is a fixed 48 bytes plus the current additional data and
			// description sizes.
			return 48 + AddDataSize + DescriptionSize;
		}

		public override uint GetMaxAddDataSize()
		{
			// The additional data may use whatever remains of
			// SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C after the 48-byte fixed part, or 0 if the
			// block is not larger than that. The description size is not subtracted here.
			int size = 48;
			if ( size >= SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C ) return 0;
			return (uint)(SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C - size);
		}

		//-------------------------------------------------------------------------
		[DisplayName("Номер канала"),
		 PropertyOrder(1),
		 DescriptionAttribute("Номер канала данных.")
		]
		public uint DataChanNum { get { return reserve1; } set { reserve1 = value; } }

		//------------------------------------------------------------
		[CategoryAttribute("Резерв"),
		 DisplayName("Резервный параметр 2 слота"),
		 PropertyOrder(2),
		 DescriptionAttribute("Резервный параметр 2 слота, на случай надобности в будущем.")
		]
		public uint Reserve2 { get { return reserve2; } set { reserve2 = value; } }

		[CategoryAttribute("Резерв"),
		 DisplayName("Резервный параметр 3 слота"),
		 PropertyOrder(3),
		 DescriptionAttribute("Резервный параметр 3 слота, на случай надобности в будущем.")
		]
		public uint Reserve3 { get { return reserve3; } set { reserve3 = value; } }

		/// <summary>
		/// Like Reserve2 and Reserve3, this is plain storage whose setter does not call
		/// ClearSyncConfigState or UpdateGui.
		/// </summary>
		[CategoryAttribute("Резерв"),
		 DisplayName("Резервный параметр 4 слота"),
		 PropertyOrder(4),
		 DescriptionAttribute("Резервный параметр 4 слота, на случай надобности в будущем.")
		]
		public uint Reserve4 { get { return reserve4; } set { reserve4 = value; } }
	}
}
