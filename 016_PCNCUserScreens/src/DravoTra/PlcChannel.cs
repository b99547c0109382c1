/*
 * Models one PLC channel node of an M-command configuration tree as an ordered list of PlcMCommand
 * children. Adding, pasting and removing children keeps each command's Index equal to its position
 * in the list. The channel's byte size is its fixed header plus its own extra data and
 * description, plus the size of each command. The attributed properties carry the category,
 * display name and description used when the channel is shown in a property grid. Adding,
 * removing, pasting and clearing children end with a call to ClearSyncConfigState.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using EvvaVo;

namespace DravoTra
{
	[TypeConverter(typeof(PropertySorter))]
	[RefreshProperties(System.ComponentModel.RefreshProperties.All)]
	public class PlcChannel : AbstractMCommConfigItem
	{
		#region Поля

		protected MCommandsConfig plcConfig;
		protected PlcChannelTypes channelType;
		protected uint channelIndex;
		protected uint channelSize;
		protected uint commandsCount;
		protected uint chan_number;
		protected string chanUserName = string.Empty;
		protected uint chanEnabled;

		protected uint reserve1;
		protected uint reserve2;
		protected uint reserve3;
		protected uint reserve4;

		#endregion

		/// <summary>
		/// Child commands in list order. AddChild and PasteMcommand append with Index equal to the
		/// old count, and RemoveChild renumbers the commands that follow.
		/// </summary>
		protected List<PlcMCommand> mCommandList = new List<PlcMCommand>();
		/// <summary>
		/// The index given here is the channel's position and can be reset later by Recalculation.
		/// The reserve words start at zero.
		/// </summary>
		public PlcChannel(MCommandsConfig plcConfig, uint channelIndex) : base(ConfigNodeType.Channel)
		{
			this.plcConfig = plcConfig;
			this.channelIndex = channelIndex;

			reserve1 = 0;
			reserve2 = 0;
			reserve3 = 0;
			reserve4 = 0;
		}

		#region Свойства

        [Category("Параметры канала")]
        [DisplayName("Индекс канала")]
        [Description("Индекс канала.")]		
		[PropertyOrder(2)]
		public uint Index { get { return channelIndex; }}

        [Category("Параметры канала")]
        [DisplayName("Тип канала")]
        [Description("Тип канала.")]
		[PropertyOrder(1)]
		public PlcChannelTypes DeviceType {	get { return channelType; } }

		/// <summary>
		/// Размер канала.
		/// </summary>
		[Category("Параметры канала")]
        [DisplayName("Размер конфигурации")]
        [Description("Текущий размер конфигурации канала в байтах.")]
		[PropertyOrder(2)]
		public uint ChannelSize { get { return GetConfigSize(); } }
		/// <summary>
		/// Количество команд в канале.
		/// </summary>
		[Category("Параметры канала")]
        [DisplayName("Количество команд")]
        [Description("Количество команд конфигурации в штуках.")]
		[PropertyOrder(3)]
		public uint CommandsCount {	get { return (uint)mCommandList.Count; } }

		/// <summary>
		/// Номер канала в соответствии с конфигурацией. Позиция канала в конфигурации может отличаться от номера канала.
		/// </summary>
        [Category("Параметры канала")]
        [DisplayName("Номер канала")]
        [Description("Порядковый номер канала.")]
		[PropertyOrder(4)]
		public uint ChanNumber { get { return chan_number; } 
			set { chan_number = value; } }

		/// <summary>
		/// Имя канала, заданное пользователем.
		/// </summary>
		[Category("Параметры канала")]
		[DisplayName("Имя канала")]
		[Description("Пользовательское имя канала.")]
		[PropertyOrder(5)]
		public string ChanUserName { get { return chanUserName; } 
			set { chanUserName = value;} }

		/// <summary>
		/// ChanEnabled - флаг, определяющий, разрешена работа канала или нет.
		/// </summary>
		[Category("Параметры канала")]
		[DisplayName("Активность канала")]
		[Description("Активность канала.")]
		[PropertyOrder(6)]
		public uint ChanEnabled { get { return chanEnabled; } set { chanEnabled = value; } }
		#endregion

		#region Переопределение виртуальных методов

		public override uint GetConfigSize()
		{
			// Adds the fixed 80-byte header, this channel's extra data and description, and each
			// command's own size. For example, a channel with no extra data or description and two
			// bare commands gives 80 + 48 + 48 = 176 bytes.
			uint size = PlcChannel.SIZEOF_CFG_ELEM + AddDataSize + DescriptionSize;
			for (int i = 0; i < mCommandList.Count; i++)
				size += mCommandList[i].GetConfigSize();
			return size;
		}

		private const int SIZEOF_CFG_ELEM = 80;

		/// <summary>
		/// Room for extra data is the soft PLC data block limit minus the fixed 80-byte header
		/// only. It is 0 when the header alone reaches the limit.
		/// </summary>
		public override uint GetMaxAddDataSize()
		{
			int maxSize = PlcChannel.SIZEOF_CFG_ELEM;
			if (maxSize >= SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C)
				return 0;
			return (uint)(SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C - maxSize);
		}

		public override void Clear()
		{
			// Each command is cleared before the list drops it. Only the commands and the reserve
			// words are reset; the index, number, user name and enabled flag keep their values.
			int iNum = mCommandList.Count;
			for (int i = 0; i < iNum; i++)
				mCommandList[i].Clear();

			mCommandList.Clear();

			reserve1 = 0;
			reserve2 = 0;
			reserve3 = 0;
			reserve4 = 0;

			ClearSyncConfigState();
		}

		/// <summary>
		/// Sets only the position index; the configured ChanNumber is left as it is.
		/// </summary>
		public void Recalculation(int i)
		{
			channelIndex = (uint)i;
		}

		public override void RemoveChild(int index)
		{
			// A negative index returns with nothing changed and sync state untouched.
			if (index < 0) 
				return;

			mCommandList[index].Clear();
			mCommandList.RemoveAt(index);
			// Commands after the removed one shift down and are renumbered. Removing index 1 from
			// four commands turns the former indexes 2 and 3 into 1 and 2.
			for (int cmdIndex = index; cmdIndex < mCommandList.Count; cmdIndex++)
				mCommandList[cmdIndex].Recalculation(cmdIndex);

			ClearSyncConfigState();
		}

		public override IConfigItem AddChild()
		{
			PlcMCommand mCommandItem = null;

			try
			{
				// The new command's index is the current count, which is its position once it is
				// appended.
				mCommandItem = new PlcMCommand(this, (uint)mCommandList.Count);
			    mCommandList.Add(mCommandItem);
			}
			catch (Exception ex)
			{
				// On failure the error is logged and null is returned, but sync state is still
				// cleared below.
				Logger.LogException(ex);
				mCommandItem = null;
			}

			ClearSyncConfigState();
			return mCommandItem;
		}

		public override int GetChildCount()
		{
			return mCommandList.Count;
		}
		#endregion

		#region Дополнительные методы

		public PlcMCommand GetMCommandAt(int index)
		{
			// Empty or out-of-range lookups return null instead of throwing.
			if (mCommandList == null || mCommandList.Count <= 0 || index < 0 || index >= mCommandList.Count)
				return null;

			return mCommandList[index];
		}

		public IConfigItem PasteMcommand(PlcMCommand buffer)
		{
			// The copy gets the next free index and goes to the end of the list. The array
			// properties are assigned by reference, so the copy shares the buffer's IntData and
			// FloatData arrays.
			PlcMCommand mCommandItem = new PlcMCommand(this, (uint)mCommandList.Count);
			try
			{
				mCommandItem.AddData		= buffer.AddData;
				mCommandItem.AddDataSize	= buffer.AddDataSize;
				mCommandItem.CommandName	= buffer.CommandName;
				mCommandItem.Description	= buffer.Description;

				mCommandItem.FloatData		= buffer.FloatData;
				mCommandItem.FloatDataSize	= buffer.FloatDataSize;
				mCommandItem.IntData		= buffer.IntData;
				mCommandItem.IntDataSize	= buffer.IntDataSize;

				mCommandItem.NumBitNc		= buffer.NumBitNc;
				mCommandItem.NumBitPlc		= buffer.NumBitPlc;

				mCommandItem.Time_Mfunc		= buffer.Time_Mfunc;

				mCommandItem.Reserve1		= buffer.Reserve1;
				mCommandItem.Reserve2		= buffer.Reserve2;
				mCommandItem.Reserve3		= buffer.Reserve3;
				mCommandItem.Reserve4		= buffer.Reserve4;

				// The sync state is cleared once the command is added.
				mCommandList.Add(mCommandItem);
				ClearSyncConfigState();
			}
			catch(Exception ex)
			{
				// If a setter throws, the error is logged and the command is returned without
				// having been added to the list.
				Logger.LogException(ex);
			}

			return mCommandItem;
		}
		#endregion

		/// <summary>
		/// The reserve setters store the value without calling ClearSyncConfigState.
		/// </summary>
		[Category("Резерв")]
        [DisplayName("Резервный параметр устройства 1")]
        [Description("Резервный параметр устройства 1, для будущего использования.")]
		[PropertyOrder(10)]
		public uint Reserve1 { get { return reserve1; } set { reserve1 = value; } }
		[Category("Резерв")]
        [DisplayName("Резервный параметр устройства 2")]
        [Description("Резервный параметр устройства 2, для будущего использования.")]
		[PropertyOrder(11)]
		public uint Reserve2 { get { return reserve2; } set { reserve2 = value; } }
		[Category("Резерв")]
        [DisplayName("Резервный параметр устройства 3")]
        [Description("Резервный параметр устройства 3, для будущего использования.")]
		[PropertyOrder(12)]
		public uint Reserve3 { get { return reserve3; } set { reserve3 = value; } }
		[Category("Резерв")]
        [DisplayName("Резервный параметр устройства 4")]
        [Description("Резервный параметр устройства 4, для будущего использования.")]
		[PropertyOrder(13)]
		public uint Reserve4 { get { return reserve4; } set { reserve4 = value; } }
	}
}
