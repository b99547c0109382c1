/*
 * Describes one M-function entry of a PLC channel: the NC and PLC bit numbers, confirmation bit,
 * type, timeout, reserve words and optional int and float parameter arrays. Most value setters
 * call ClearSyncConfigState after storing; the reserve setters do not. Configuration lookup goes
 * through the owning PlcChannel. The entry's byte size is a fixed 48 bytes plus its extra data and
 * description, and the channel adds this into its own size. The byte-number properties are derived
 * from the bit numbers by rounding up.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using EvvaVo;
using DravoTra;

namespace DravoTra 
{ 
	[TypeConverter(typeof(PropertySorter)), RefreshProperties(System.ComponentModel.RefreshProperties.All)]
    public class PlcMCommand: AbstractMCommConfigItem
	{
		#region Поля

		/// <summary>
		/// Position of this command in its channel's list, kept in step by Recalculation.
		/// </summary>
		protected uint mCommandIndex;
		/// <summary>
		/// Owning channel; GetConfig and Info both go through it.
		/// </summary>
		protected PlcChannel _plcChannel;
        //Номер бита команды со стороны NC
		protected uint nc_num;
		//Номер бита, по наличию которого определяется факт выполнения команды на стороне NC
		protected uint nc_conf_num;
		//Номер бита команды со стороны PLC
		protected uint plc_num;
		//Тип М_функции
		protected PlcMCommandType mCommandType;
		//Время ожидания выполнения М_функ
		protected uint time;

		protected uint reserve1;
		protected uint reserve2;
		protected uint reserve3;
		protected uint reserve4;

		/// <summary>
		/// Optional parameter arrays; null means none. The size setters below create, trim or drop
		/// these arrays.
		/// </summary>
		protected int[] intData;
		protected float[] floatData;
		protected string commandName = string.Empty;

		#endregion

		public PlcMCommand(PlcChannel channel, uint mCommandIndex) : base(ConfigNodeType.Mfunction)
		{
			this.mCommandIndex = mCommandIndex;
			_plcChannel = channel;
		}

		#region Свойства
		/// <summary>
		/// Индекс М команды.
		/// </summary>
        [Category("Параметры команды")]
        [DisplayName("Индекс команды")]
        [Description("Порядковый номер М команды в конфигурации.")]
		[PropertyOrder(2)]
		public uint Index { get { return mCommandIndex; }}
		/// <summary>
		/// Тип М команды.
		/// </summary>
        [Category("Параметры команды")]
        [DisplayName("Тип ")]
        [Description("Тип команды.")]
		[PropertyOrder(1)]
		public PlcMCommandType MCommandType 
		{ 
			get { return mCommandType; }	
			set 
			{ 
				// Assigning the same type again is a no-op, so sync state is cleared only on a
				// real change.
				if (value == mCommandType)
					return;

				mCommandType = value;
				ClearSyncConfigState();
			} 
		}

		/// <summary>Название типа команды.</summary>
        [Category("Параметры команды")]
        [DisplayName("Имя команды")]
        [Description("Имя команды.")]
		[PropertyOrder(0)]
		public string CommandName
		{
			get { return commandName; }	
			set 
			{ 
				// Unlike MCommandType, any assignment clears sync state, even one with the same
				// name.
				commandName = value;
				ClearSyncConfigState();
			} 
		}

		public override MCommandsConfig GetConfig()
		{
			// A command without a channel has no configuration; otherwise the channel supplies it.
			if (_plcChannel == null)
				return null;

			return _plcChannel.GetConfig();
		}

		public PlcChannel GetChannel()
		{
			return _plcChannel;
		}

		/// <summary>
		/// Number of bytes needed for the NC bit number: the quotient by BITS_IN_BYTE_C, rounded
		/// up. With a divisor of 8, bit 9 gives 1, then 2 because 1*8 is not 9, while bit 16 gives
		/// exactly 2 and bit 0 gives 0.
		/// </summary>
		public uint NumByteNc
		{
			get
			{
				uint res = (uint)(nc_num / BITS_IN_BYTE_C);
				if (res * BITS_IN_BYTE_C != nc_num)
					++res;
				return res;
			}
		}

        [Category("Параметры команды")]
        [DisplayName("Номер команды в ядре")]
        [Description("Номер бита команды со стороны ЧПУ.")]
		[PropertyOrder(11)]
		public uint NumBitNc 
		{ 
			set	
			{ 
				nc_num = value;
				ClearSyncConfigState();
			}
			get { return nc_num;}
		}

        [Category("Параметры команды")]
        [DisplayName("Номер байта в ПЛК")]
        [Description("Номер байта команды со стороны ПЛК.")]
		[PropertyOrder(20)]
		public uint NumBytePlc
		{
			// Applies the same rounding up as NumByteNc to the PLC bit number.
			get
			{
				uint res = (uint)(plc_num / BITS_IN_BYTE_C);
				if (res * BITS_IN_BYTE_C != plc_num)
					++res;
				return res;
			}
		}

        [Category("Параметры команды")]
        [DisplayName("Номер бита в ПЛК")]
        [Description("Номер бита команды со стороны ПЛК.")]
		[PropertyOrder(21)]
		public uint NumBitPlc
		{
			set
			{
				plc_num = value;
				ClearSyncConfigState();
			}
			get { return plc_num; }
		}

        [Category("Параметры команды")]
        [DisplayName("Номер бита подтверждения команды в ПЛК.")]
        [Description("Номер бита подтверждения команды со стороны ПЛК. Если 0, то подтверждение команды не запрашивается у ПЛК.")]
		[PropertyOrder(22)]
		public uint NumBitConfNc 
		{ 
			set	
			{ 
				// Values above 16 are ignored without notice, leaving both the previous bit and
				// the sync state unchanged. Values from 0 to 16 are stored.
				if (value > 16)
					return;
				nc_conf_num = value;
				ClearSyncConfigState();
			}
			get { return nc_conf_num;}
		}

        [Category("Параметры команды")]
        [DisplayName("Номер канала")]
        [Description("Номер канала для данной М_функции.")]
		[PropertyOrder(30)]
		public string Info 
		{ get 
			{
				string info = "";
				// Channel number 0 counts as unset and is shown as a warning text instead of a
				// number.
				if (_plcChannel.ChanNumber == 0)
					return "Не установлен !"; 
				
				info = _plcChannel.ChanNumber.ToString();

				return info;
			}
		}
		#endregion

		#region Переопределение виртуальных методов

		public override uint GetConfigSize()
		{
			// The fixed 48-byte entry plus extra data and description; the owning channel adds
			// this into its own total.
			return PlcMCommand.SIZEOF_CFG_ELEM + AddDataSize + DescriptionSize;
		}
		private const int SIZEOF_CFG_ELEM = 48;

		/// <summary>
		/// Follows the same rule as the channel: the block limit minus the fixed 48 bytes, or 0
		/// when the fixed size reaches the limit.
		/// </summary>
		public override uint GetMaxAddDataSize()
		{
			int maxSize = PlcMCommand.SIZEOF_CFG_ELEM;
			if (maxSize >= SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C)
				return 0;
			return (uint)(SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C - maxSize);
		}
		#endregion

		/// <summary>
		/// Тайм-аут.
		/// </summary>
		[DisplayName("Тайм-аут")]
		[Description("Время ожидания выполнения М_функции .")]
		[PropertyOrder(1)]
		public uint Time_Mfunc 
		{ get { return time; } set { time = value; ClearSyncConfigState(); } }

		/// <summary>
		/// The reserve setters do not call ClearSyncConfigState.
		/// </summary>
		[Category("Резерв")]
        [DisplayName("Резервный параметр 1 слота")]
        [Description("Резервный параметр 1 слота, на случай надобности в будущем.")]
		[PropertyOrder(2)]
		public uint Reserve1
		{ get { return reserve1; } set { reserve1 = value; } }

		[Category("Резерв")]
        [DisplayName("Резервный параметр 2 слота")]
        [Description("Резервный параметр 2 слота, на случай надобности в будущем.")]
		[PropertyOrder(3)]
		public uint Reserve2
		{ get { return reserve2; } set { reserve2 = value; } }

		[Category("Резерв")]
        [DisplayName("Резервный параметр 3 слота")]
        [Description("Резервный параметр 3 слота, на случай надобности в будущем.")]
		[PropertyOrder(4)]
		public uint Reserve3
		{ get { return reserve3; } set { reserve3 = value; } }

		[Category("Резерв")]
        [DisplayName("Резервный параметр 4 слота")]
        [Description("Резервный параметр 4 слота, на случай надобности в будущем.")]
		[PropertyOrder(5)]
		public uint Reserve4
		{ get { return reserve4; } set { reserve4 = value; } }

		[Category("Прочее")]
		[DisplayName("Параметры типа int")]
		[Description("Дополнительные параметры функции типа int (увеличение длины дополнительных данных приводит к уменьшению допустимой длины описания).")]
		[PropertyOrder(3)]
		public virtual int[] IntData
		{
			get { return intData; }
			set
			{
				try
				{
					// An array equal to the current one changes nothing. Otherwise the reference
					// itself is stored rather than a copy, so later edits to the caller's array
					// show through here.
					if (LabObjUtilites.ArrayEquals(value, intData))
						return;

					if (value == null)
					{
						intData = null;
					}
					else
					{
						intData = value;
					}
					ClearSyncConfigState();
				}
				catch (Exception ex)
				{
					// If the comparison or the store throws, the parameters are dropped to null
					// and sync state is still cleared.
					Logger.LogException(ex);
					intData = null;
					ClearSyncConfigState();
				}

			}
		}

		[Category("Прочее")]
		[DisplayName("Размер параметров типа int, байт")]
		[Description("Текущий размер параметров типа int для функции в байтах.")]
		[PropertyOrder(4)]
		public virtual uint IntDataSize
		{
			// Reports at most MaxIpdCycleIntParamCount_C, even when a longer array was assigned
			// through IntData.
			get
			{
				if (intData == null)
					return 0;
				if (intData.Length > PcNcConstants.MaxIpdCycleIntParamCount_C)
					return (uint)PcNcConstants.MaxIpdCycleIntParamCount_C;
				return (uint)intData.Length;
			}
			set
			{
				// Casting a uint above the int range gives a negative count, which ends up as 0
				// and drops the array. Counts above the maximum are capped to it.
				int newSize = (int)value;
				if (newSize > PcNcConstants.MaxIpdCycleIntParamCount_C)
					newSize = PcNcConstants.MaxIpdCycleIntParamCount_C;
				if (newSize < 0)
					newSize = 0;
				int oldSize = 0;
				if (intData != null)
					oldSize = intData.Length;
				// Setting the same size is a no-op. Size 0 drops the array, and a first allocation
				// is all zeros.
				if (newSize == oldSize)
					return;
				if (newSize == 0)
				{
					intData = null;
					ClearSyncConfigState();
					return;
				}
				if (intData == null)
				{
					intData = new int[newSize];
					ClearSyncConfigState();
					return;
				}
				// Resizing keeps the leading elements that fit. Three values grown to five keep
				// all three and add two zeros; five values shrunk to two keep the first two.
				int[] dataIntTmp = new int[newSize];
				if (newSize >= oldSize)
				{
					System.Array.Copy(intData, dataIntTmp, oldSize);
				}
				else
				{
					System.Array.Copy(intData, dataIntTmp, newSize);
				}
				intData = dataIntTmp;
				ClearSyncConfigState();
			}
		}

		[Category("Прочее")]
		[DisplayName("Параметры типа float")]
		[Description("Дополнительные параметры функции типа float (увеличение длины дополнительных данных приводит к уменьшению допустимой длины описания).")]
		[PropertyOrder(3)]
		public virtual float[] FloatData
		{
			get { return floatData; }
			set
			{
				try
				{
					// Follows the same rules as IntData: equal arrays change nothing, other arrays
					// are stored by reference, and a failure drops the array to null.
					if (LabObjUtilites.ArrayEquals(value, floatData))
						return;

					if (value == null)
					{
						floatData = null;
					}
					else
					{
						floatData = value;
					}
					ClearSyncConfigState();
				}
				catch (Exception ex)
				{
					Logger.LogException(ex);
					floatData = null;
					ClearSyncConfigState();
				}

			}
		}

		[Category("Прочее")]
		[DisplayName("Размер параметров типа float, байт")]
		[Description("Текущий размер параметров типа float  для функции в байтах.")]
		[PropertyOrder(4)]
		public virtual uint FloatDataSize
		{
			// Capped by MaxIpdCycleFloatParamCount_C, in the same way IntDataSize is capped.
			get
			{
				if (floatData == null)
					return 0;
				if (floatData.Length > PcNcConstants.MaxIpdCycleFloatParamCount_C)
					return (uint)PcNcConstants.MaxIpdCycleFloatParamCount_C;
				return (uint)floatData.Length;
			}
			set
			{
				// Uses the same clamping and resizing as IntDataSize, with the float maximum.
				int newSize = (int)value;
				if (newSize > PcNcConstants.MaxIpdCycleFloatParamCount_C)
					newSize = PcNcConstants.MaxIpdCycleFloatParamCount_C;
				if (newSize < 0)
					newSize = 0;
				int oldSize = 0;
				if (floatData != null)
					oldSize = floatData.Length;
				if (newSize == oldSize)
					return;
				if (newSize == 0)
				{
					floatData = null;
					ClearSyncConfigState();
					return;
				}
				if (floatData == null)
				{
					floatData = new float[newSize];
					ClearSyncConfigState();
					return;
				}
				float[] dataFloatTmp = new float[newSize];
				if (newSize >= oldSize)
				{
					System.Array.Copy(floatData, dataFloatTmp, oldSize);
				}
				else
				{
				    Array.Copy(floatData, dataFloatTmp, newSize);
				}
				floatData = dataFloatTmp;
				ClearSyncConfigState();
			}
		}

		/// <summary>
		/// Called by the channel's RemoveChild to keep Index equal to the list position; it does
		/// not clear sync state.
		/// </summary>
		public void Recalculation(int i)
		{
			mCommandIndex = (uint)i;
		}

	}
}
