/*
 * Keeps a configuration as a list of channels, each owning commands, and moves it between the
 * kernel (through a handler object), XML files picked in file dialogs, and a property grid.
 * SetConfigHandler must be called before LoadFromKernel or SaveToKernel, which otherwise return
 * GenericError without touching anything. AddChild, RemoveChild, CloneChannel and PasteMcommand
 * call ClearSyncConfigState. Successful kernel transfers set the state to Sync, which raises
 * UpdateConfigurationState. SaveConfig writes sizes and counts as attributes that LoadConfig
 * checks against the child elements it finds, and versionOnXmlLoad tells the command reader which
 * attributes a file must have.
 */
using PcNcCommClient;
using GraphPlotter;
using PcNcTerminalCommon;
using System;
using System.ComponentModel.Design;
using System.Xml;

namespace DravoTra
{
	/// <summary>
	/// Конфигурация плк
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(EvvaVo.PropertySorter))]
	[System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.All)]
	public class MCommandsConfig : AbstractMCommConfigItem
	{

		//спец.сообщения
		private PlcConfigHandler configHandler;
		/// <summary>
		/// Stores the handler that LoadFromKernel and SaveToKernel use and puts the state back to
		/// Edit, so a newly attached configuration stays in Edit until a transfer succeeds.
		/// </summary>
		public void SetConfigHandler(PlcConfigHandler configHandler)
		{
			this.configHandler = configHandler;
			SetConfigState(EvvaVo.ConfigState.Edit);
		}

		/// <summary>
		/// События вызываемые конфигом
		/// </summary>
		public event EventHandler<EventArgs> UpdateConfigurationState;

		//параметры конфигурации
		protected static readonly uint NC_PLC_CFG_VERSION_OLD = 1;//Старая версия конфигурации
		private readonly uint NC_PLC_CFG_VERSION_OLD2 = 2;//Старая версия конфигурации
		protected static readonly uint NC_PLC_CFG_VERSION = 3;//Номер версии настройки ПЛК
		protected uint version = NC_PLC_CFG_VERSION;
		/// <summary>
		/// Version of the XML being read. LoadConfig sets it from the file's Version attribute
		/// before any channel is created, and CreateMCommandFromXml requires NumBitConfNc only when
		/// it is at least NC_PLC_CFG_VERSION. After a full load, LoadConfig resets it to version.
		/// </summary>
		protected uint versionOnXmlLoad = NC_PLC_CFG_VERSION;

		//Пул устройств
		protected System.Collections.Generic.List<PlcChannel> channelList = new System.Collections.Generic.List<PlcChannel>();//каналы
		/// <summary>
		/// Starts as Edit. In this class only SetConfigState writes it, so each change raises
		/// UpdateConfigurationState.
		/// </summary>
		protected EvvaVo.ConfigState stateConfig = EvvaVo.ConfigState.Edit;//состояние конфигурации стенда

		/// <summary>
		/// Passes the Config node type to the base; the channel list starts empty.
		/// </summary>
		public MCommandsConfig() : base(EvvaVo.ConfigNodeType.Config)
		{
		}

		/// <summary>
		/// Получение себя как типа конфигурации устройств
		/// </summary>
		/// <returns>
		/// Конфигурация данного устройства.
		/// </returns>
		public override MCommandsConfig GetConfig()
		{
			return this;
		}

		/// <summary>
		/// Read-only. Nothing in this class assigns version after initialization, so this shows
		/// NC_PLC_CFG_VERSION, which SaveConfig writes and LoadConfig compares against.
		/// </summary>
		[System.ComponentModel.Category("Параметры конфигурации")]
		[System.ComponentModel.DisplayName("Версия ")]
		[System.ComponentModel.Description("Текущий номер версии ")]
		[EvvaVo.PropertyOrder(1)]
		public uint Version
		{
			get { return version; }
		}

		/// <summary>
		/// Состояние конфигурации стенда на гуи 
		/// </summary>
		[System.ComponentModel.Category("Параметры конфигурации")]
		[System.ComponentModel.DisplayName("Состояние конфигурации")]
		[System.ComponentModel.Description("Текущее состояние конфигурации.")]
		[EvvaVo.PropertyOrder(2)]
		public EvvaVo.ConfigState StateConfig
		{
			get { return stateConfig; }
		}

		/// <summary>
		/// Метод обновляет состояние конфигурации стенда на гуи
		/// </summary>
		public void SetConfigState(EvvaVo.ConfigState state)
		{
			// The early return means listeners hear only real transitions; for example, a repeated
			// successful SaveToKernel while already Sync raises no second event.
			if (stateConfig == state)
				return;
			stateConfig = state;

			// An exception thrown by a subscriber is logged and swallowed, so the new state stays
			// in place even if the UI update fails.
			try
			{
				if (UpdateConfigurationState != null)
					UpdateConfigurationState(this, new EventArgs());
			}
			catch (Exception ex) { EvvaVo.Logger.LogException(ex); }
		}
		
		
		/// <summary>
		/// Размер конфигурации
		/// </summary>
		[System.ComponentModel.Category("Параметры конфигурации")]
		[System.ComponentModel.DisplayName("Размер конфигурации")]
		[System.ComponentModel.Description("Текущий размер конфигурации в байтах.")]
		[EvvaVo.PropertyOrder(3)]
		public uint ConfigSize
		{
			// Computed anew on every read, so the grid shows the current total after channels or
			// data change.
			get { return GetConfigSize(); }
		}

		//--------каналы--------
		/// <param name="index">индекс устройства</param>
		public PlcChannel GetChannelAt(int index)
		{
			// Returns null instead of throwing for an empty list or an out-of-range index; with
			// three channels, both 3 and -1 give null.
			if (channelList == null || channelList.Count <= 0)
				return null;
			if (index < 0 || index >= channelList.Count)
				return null;
			return channelList[index];
		}

		//Потомки 
		public override int GetChildCount()
		{
			if (channelList == null)
				return 0;
			return channelList.Count;
		}

		[System.ComponentModel.Category("Параметры конфигурации")]
		[System.ComponentModel.DisplayName("Количество устройств")]
		[System.ComponentModel.Description("Количество устройств конфигурации в штуках.")]
		[EvvaVo.PropertyOrder(4)]
		public uint DeviceCount
		{
			// Counts channels, which are what this configuration's children are.
			get { return (uint)channelList.Count; }
		}

		//максимальный размер данных конфигурации канала
		public override uint GetMaxAddDataSize()
		{
			// Keeps 32 bytes of the block for the accompanying structure; if the block constant
			// were 256, a channel could hold 224 bytes of added data.
			int SizeOfAdditionalStruct = 32;

			//для снижаем влияние ошибки несоответствия размера 
			if (SizeOfAdditionalStruct >= SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C)
				return 0;
			// Reached only when the constant exceeds 32, so the subtraction is positive before the
			// unsigned cast; otherwise the guard above returns 0.
			return (uint)(SOFT_PLC_MAX_DATA_BLOCK_SIZE_IN_BYTES_C - SizeOfAdditionalStruct);// максимальный размер данных конфигурации канала
		}

		/// <summary>
		/// Метод возвращает размер конфигурации в байтах
		/// </summary>
		/// <returns>
		/// Размер конфигурации в байтах
		/// </returns>
		public override uint GetConfigSize()
		{
			// Total is 32 plus this level's added data and description, plus every channel's own
			// size. With AddDataSize 4, DescriptionSize 10 and two channels of 40 and 60 bytes,
			// the result is 32+4+10+40+60 = 146.
			uint size = 32; //предварительно резервируем место под саму структуру конфигурации

			size += AddDataSize; //плюс размер доп.данных конфигурации
			size += DescriptionSize; //плюс размер доп.описания конфигурации
			int count = channelList.Count;
			for (int i = 0; i < count; i++)
			{
				size += channelList[i].GetConfigSize();//плюс размер всех комманд и их данных и т.д
			}
			return size;
		}

		/// <summary>
		/// Метод очищает контейнер конфигурации.
		/// </summary>
		public override void Clear()
		{
			// The base is cleared first, then each channel clears its own contents before the list
			// is emptied. The reserves are zeroed here because LoadConfig and LoadFromKernel call
			// Clear before applying the values they read.
			base.Clear();
			int count = channelList.Count;
			for (int i = 0; i < count; i++)
			{
				channelList[i].Clear();
			}
			channelList.Clear();
			reserve1 = 0;
			reserve2 = 0;
			reserve3 = 0;
			reserve4 = 0;
			ClearSyncConfigState();
		}

		/// <summary>
		/// Метод удаляет дочерний элемент из конфигурации.
		/// </summary>
		/// <param name="index">Индекс удаляемого дочернего объекта конфигурации.</param>
		public override void RemoveChild(int index)
		{
			// Only negative indexes are filtered; an index at or past the count throws from the
			// list indexer, so the index passed must be a valid position.
			if (index < 0)
				return;
			channelList[index].Clear();
			channelList.RemoveAt(index);
			//надо пересчитать номера канала, в последующих
			for (int i = index; i < channelList.Count; i++)
			{
				// Channels after the removed one shift down a slot and are renumbered to their new
				// position; removing index 1 of four renumbers the former channels 2 and 3 as 1
				// and 2.
				channelList[i].Recalculation(i);
			}

			ClearSyncConfigState();
		}

		/// <summary>
		/// Метод добавляет пустой дочерний канал конфигурации.
		/// </summary>
		public override IConfigItem AddChild()
		{
			PlcChannel channel = null;
			try
			{
				// The new channel takes the current count as its number, so with three channels it
				// becomes number 3 at index 3, matching its place in the list.
				channel = new PlcChannel(this, (uint)channelList.Count);
				channelList.Add(channel);
			}
			catch (Exception ex)
			{
				// A failed construction or add is logged and reported as null, which
				// CreateDeviceFromXml checks for.
				EvvaVo.Logger.LogException(ex);
				channel = null;
			}
			// Runs whether or not the add succeeded.
			ClearSyncConfigState();
			return channel;
		}

		/// <summary>
		/// Метод добавляет дочерний канал конфигурации по копии указанного.
		/// </summary>
		/// <param name="index">Индекс клонируемого канала.</param>
		/// <returns>После добавления новый канал.</returns>
		public override IConfigItem CloneChannel(int index)
		{
			// Numbered by the current count, as in AddChild, then given the source channel's
			// fields and a pasted copy of each of its commands.
			PlcChannel channel = new PlcChannel(this, (uint)channelList.Count);
			try
			{

				channel.ChanNumber = channelList[index].ChanNumber;
				channel.ChanUserName = channelList[index].ChanUserName;
				channel.ChanEnabled = channelList[index].ChanEnabled;
				channel.Reserve1 = channelList[index].Reserve1;
				channel.Reserve2 = channelList[index].Reserve2;
				channel.Reserve3 = channelList[index].Reserve3;
				channel.Reserve4 = channelList[index].Reserve4;
				channel.Description = channelList[index].Description;
				channel.AddData = channelList[index].AddData;
				channel.AddDataSize = channelList[index].AddDataSize;
				for (int i = 0; i < channelList[index].GetChildCount(); i++)
				{
					channel.PasteMcommand(channelList[index].GetMCommandAt(i));
				}
				// Added only after every copy step succeeds, so an exception above leaves the list
				// as it was; the exception is logged and not passed on.
				channelList.Add(channel);
			}
			catch (Exception ex)
			{
				EvvaVo.Logger.LogException(ex);
			}
			ClearSyncConfigState();
			return channel;

		}


		/// <summary>
		/// Holds the command copied by CopyMcommand for PasteMcommand. It stays null until a copy
		/// succeeds, and pasting does not clear it, so one copy can be pasted more than once.
		/// </summary>
		PlcMCommand Buffer_Mcommand;
		/// <summary>
		/// Returns null in every case; its result is the stored buffer, not the return value.
		/// </summary>
		public override IConfigItem CopyMcommand(int c_index, int m_index)
		{

			try
			{

				// A copy of the command is stored, made as a paste makes one, so renumbering it on
				// paste leaves the source command as it is; later edits to the source do not reach it.
				PlcMCommand source = channelList[c_index].GetMCommandAt(m_index);
				// The throwaway channel, with no parent and number 0, serves only to produce the
				// copy and is not added to the configuration.
				Buffer_Mcommand = source == null ? null : (PlcMCommand)new PlcChannel(null, 0).PasteMcommand(source);

			}
			catch (Exception ex)
			{
				EvvaVo.Logger.LogException(ex);
			}
			return null;
		}

		public override IConfigItem PasteMcommand(int index)
		{
			try
			{
				// The buffer is renumbered to the target channel's command count so that it lands
				// at the end; pasting into a channel with five commands gives it index 5. A null
				// buffer or an invalid channel index throws here, and the exception is logged.
				Buffer_Mcommand.Recalculation(channelList[index].GetChildCount());
				channelList[index].PasteMcommand(Buffer_Mcommand);
			}
			catch (Exception ex)
			{
				EvvaVo.Logger.LogException(ex);
			}

			ClearSyncConfigState();
			return null;
		}

		//Доп.функции конфигурации

		/// <summary>
		/// Метод загружает конфигурацию из ЧПУ
		/// </summary>
		public EvvaVo.ErrorCodes LoadFromKernel()
		{
			// Without a handler nothing is fetched and the state stays as it was.
			if (configHandler == null)
				return EvvaVo.ErrorCodes.GenericError;

			uint num_channels = 0;
			// The summary is fetched before Clear, so a failed read leaves the local configuration
			// intact and changes only the state, to LoadFromKernelError.
			MCommandsConfig src_conf_PLC = configHandler.LoadConfigInfoFromKernel(out num_channels);
			if (src_conf_PLC == null)
			{
				SetConfigState(EvvaVo.ConfigState.LoadFromKernelError);
				return EvvaVo.ErrorCodes.GenericError;
			}

			// From here on, every early return goes through Clear, so the outcome is either a full
			// load or an empty configuration, never old channels mixed with new ones.
			Clear();//сначала очищаем конфигурацию
			addData = src_conf_PLC.AddData;
			Description = src_conf_PLC.Description;
			Reserve1 = src_conf_PLC.Reserve1;
			Reserve2 = src_conf_PLC.Reserve2;
			Reserve3 = src_conf_PLC.Reserve3;
			Reserve4 = src_conf_PLC.Reserve4;
			EvvaVo.ErrorCodes ret = EvvaVo.ErrorCodes.NoError;

			uint num_channel_commands = 0;
			for (uint c = 0; c < num_channels; c++)
			{
				PlcChannel subobject = null;
				// The handler builds each channel against this configuration and reports how many
				// commands it has, which bounds the inner loop.
				ret = configHandler.GetChannelAt(this, c, out subobject, out num_channel_commands);
				if (ret != EvvaVo.ErrorCodes.NoError)
				{
					Clear();
					return ret;
				}

				for (uint m = 0; m < num_channel_commands; m++)
				{
					PlcMCommand plcMCommand = null;
					ret = configHandler.GetMCommandAt(subobject, m, out plcMCommand);
					if (ret != EvvaVo.ErrorCodes.NoError)
					{
						// ошибка на последней команде канала не прерывает загрузку
						if (m == num_channel_commands - 1)
							continue;


						Clear();
						return ret;
					}
				}
			}
			// Sync is set only after every channel and command has been read.
			SetConfigState(EvvaVo.ConfigState.Sync);
			return EvvaVo.ErrorCodes.NoError;
		}

		/// <summary>
		/// Метод с выдачей ошибок, сохраняет локальную конфигурацию в ЧПУ
		/// </summary>
		public EvvaVo.ErrorCodes SaveToKernel()
		{
			if (configHandler == null)
				return EvvaVo.ErrorCodes.GenericError;
			// The state becomes Sync only on NoError; on any other code it is left as it was and
			// the code goes back to the caller.
			var plcErrorCodes = configHandler.SendConfigToKernel(this);
			if (plcErrorCodes == EvvaVo.ErrorCodes.NoError)
				SetConfigState(EvvaVo.ConfigState.Sync);
			return plcErrorCodes;
		}

		/// <summary>
		/// Метод с выдачей ошибок, загружает конфигурацию из XML файла, предлагая выбрать имя файла в файловом диалоге.
		/// </summary>
		/// <returns>Состояние конфигурации после загрузки из файла или не загрузки.</returns>
		public EvvaVo.ConfigState LoadFromFile()
		{

			// The using block disposes the dialog on every exit path, including the early returns
			// inside it.
			using (System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog())
			{
				openFileDialog.Filter = "Файлы конфигурации ПЛК (*.plccfg_xml)|*.plccfg_xml";
				if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					try
					{
						// Success and failure both return Edit, and cancelling returns stateConfig
						// unchanged. Nothing here calls SetConfigState, so applying the returned
						// value is left to the caller.
						if (LoadConfig(openFileDialog.FileName))
						{
							return EvvaVo.ConfigState.Edit;
						}
						else
						{
							System.Windows.Forms.MessageBox.Show("Ошибка при загрузке конфигурации");
							return EvvaVo.ConfigState.Edit;
						}
					}
					catch (Exception ex)
					{
						EvvaVo.Logger.LogException(ex);
						System.Windows.Forms.MessageBox.Show("Ошибка при загрузке конфигурации");
						return EvvaVo.ConfigState.Edit;
					}
				}
			}
			return stateConfig;
		}

		/// <summary>
		/// Метод с выдачей ошибок, сохраняет локальную конфигурацию в XML файл, предлагая выбрать имя файла в файловом диалоге.
		/// </summary>
		public EvvaVo.ErrorCodes SaveToFile()
		{
			using (System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog())
			{
				saveFileDialog.Filter = "Файлы конфигурации ПЛК (*.plccfg_xml)|*.plccfg_xml";
				// The dialog asks before replacing an existing file; SaveConfig itself overwrites
				// without asking.
				saveFileDialog.OverwritePrompt = true;
				if (saveFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					try
					{
						if (SaveConfig(saveFileDialog.FileName))
						{
							return EvvaVo.ErrorCodes.NoError;
						}
						else
						{
							System.Windows.Forms.MessageBox.Show("Ошибка при сохранении конфигурации");
							return EvvaVo.ErrorCodes.GenericError;
						}
					}
					catch (Exception ex)
					{
						EvvaVo.Logger.LogException(ex);
						System.Windows.Forms.MessageBox.Show("Ошибка при сохранении конфигурации");
						return EvvaVo.ErrorCodes.GenericError;
					}
				}
			}
			// Cancelling returns NoError just as a successful save does, so the code alone does
			// not tell a skipped save from a written one.
			return EvvaVo.ErrorCodes.NoError;
		}

		/// <summary>
		/// Метод сохранения конфигурации в файл
		/// </summary>
		/// <param name="filename">Путь к файлу в который необходимо сохранить конфиг. </param>
		/// <returns> Возвращает true после сохранения </returns>
		public bool SaveConfig(string filename)
		{
			// Begins with a document holding only an empty Config root; everything else is added
			// as attributes and child elements of it.
			System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
			xmlDoc.LoadXml("<?xml version=\"1.0\" encoding=\"utf-8\"?><Config></Config>");
			System.Xml.XmlElement docElement = xmlDoc.DocumentElement;

			XmlElement addDataElem = null;
			XmlElement IntDataElem = null;
			XmlElement FloatDataElem = null;
			XmlElement chanElem = null;
			XmlElement mCommandElem = null;
			int addDataSizeTmp = 0;
			int idataSizeTmp = 0;
			int fdataSizeTmp = 0;
			int i = 0;
			int j = 0;
			int k = 0;
			int countChan = 0;
			int countCommand = 0;
			PlcChannel currentChannel = null;
			PlcMCommand currentMCommand = null;

			//заполняет Version конфигурации в XML
			docElement.SetAttribute("Version", version.ToString());
			// ConfigSize and ChanCount are computed at save time. LoadConfig requires both to
			// parse and checks ChanCount against the number of Channel elements.
			docElement.SetAttribute("ConfigSize", GetConfigSize().ToString());
			docElement.SetAttribute("ChanCount", GetChildCount().ToString());
			docElement.SetAttribute("Reserve1", Reserve1.ToString());
			docElement.SetAttribute("Reserve2", Reserve2.ToString());
			docElement.SetAttribute("Reserve3", Reserve3.ToString());
			docElement.SetAttribute("Reserve4", Reserve4.ToString());

			//заполняет настройки конфигурации в XML
			docElement.SetAttribute("AddDataSize", AddDataSize.ToString());
			// DescSize decides on load whether the Desc element is read at all; with 0, the
			// description in the file is ignored.
			docElement.SetAttribute("DescSize", DescriptionSize.ToString());

			//заполняет описание конфигурации в XML
			System.Xml.XmlElement descElem = XmlUtils.AddChildElement(xmlDoc, docElement, "Desc", Description);

			//заполняет AddData конфигурации в XML
			addDataElem = XmlUtils.AddChildElement(xmlDoc, docElement, "AddData", null);
			// An AddData element is written even when empty, so every level has the same shape.
			// Its Data children follow the array length while the attribute holds AddDataSize, and
			// LoadConfig rejects a file where the two differ.
			if (AddDataSize > 0)
			{
				addDataSizeTmp = addData.Length;
				for (i = 0; i < addDataSizeTmp; i++)
				{
					XmlUtils.AddChildElement(xmlDoc, addDataElem, "Data", addData[i].ToString());
				}
			}

			// Channels are written in list order, which becomes their numbering again on load
			// because LoadConfig re-adds them through AddChild.
			countChan = GetChildCount();
			for (i = 0; i < countChan; i++)
			{                              //Channels
				currentChannel = GetChannelAt(i);
				chanElem = XmlUtils.AddChildElement(xmlDoc, docElement, "Channel", null);
				// ChannelSize and CommandsCount are written, and the reader requires them to
				// parse, but it creates commands from the MCommand elements actually present.
				chanElem.SetAttribute("ChannelSize", currentChannel.ChannelSize.ToString());
				chanElem.SetAttribute("CommandsCount", currentChannel.CommandsCount.ToString());
				chanElem.SetAttribute("Number", currentChannel.ChanNumber.ToString());
				chanElem.SetAttribute("UserName", currentChannel.ChanUserName.ToString());
				chanElem.SetAttribute("Enabled", currentChannel.ChanEnabled.ToString());
				chanElem.SetAttribute("Reserve1", currentChannel.Reserve1.ToString());
				chanElem.SetAttribute("Reserve2", currentChannel.Reserve2.ToString());
				chanElem.SetAttribute("Reserve3", currentChannel.Reserve3.ToString());
				chanElem.SetAttribute("Reserve4", currentChannel.Reserve4.ToString());
				chanElem.SetAttribute("AddDataSize", currentChannel.AddDataSize.ToString());
				chanElem.SetAttribute("DescSize", currentChannel.DescriptionSize.ToString());
				XmlUtils.AddChildElement(xmlDoc, chanElem, "Desc", currentChannel.Description);
				addDataElem = XmlUtils.AddChildElement(xmlDoc, chanElem, "AddData", null);
				if (currentChannel.AddDataSize > 0)
				{
					addDataSizeTmp = currentChannel.AddData.Length;
					for (j = 0; j < addDataSizeTmp; j++)
					{
						XmlUtils.AddChildElement(xmlDoc, addDataElem, "Data", currentChannel.AddData[j].ToString());
					}
				}
				countCommand = currentChannel.GetChildCount();
				for (j = 0; j < countCommand; j++)
				{
					currentMCommand = currentChannel.GetMCommandAt(j);
					mCommandElem = XmlUtils.AddChildElement(xmlDoc, chanElem, "MCommand", null);

					// The reader does not read Index; commands get their positions from document
					// order when they are re-added.
					mCommandElem.SetAttribute("Index", currentMCommand.Index.ToString());
					mCommandElem.SetAttribute("MfuncSize", currentMCommand.GetConfigSize().ToString());
					mCommandElem.SetAttribute("CommandName", currentMCommand.CommandName.ToString());
					mCommandElem.SetAttribute("NumBitNc", currentMCommand.NumBitNc.ToString());
					mCommandElem.SetAttribute("NumBitPlc", currentMCommand.NumBitPlc.ToString());
					mCommandElem.SetAttribute("NumBitConfNc", currentMCommand.NumBitConfNc.ToString());
					// Time_Mfunc is stored under the attribute name DataChanNum, and
					// CreateMCommandFromXml reads that name back into Time_Mfunc, so both sides
					// must change together.
					mCommandElem.SetAttribute("DataChanNum", currentMCommand.Time_Mfunc.ToString());
					mCommandElem.SetAttribute("Reserve1", currentMCommand.Reserve1.ToString());
					mCommandElem.SetAttribute("Reserve2", currentMCommand.Reserve2.ToString());
					mCommandElem.SetAttribute("Reserve3", currentMCommand.Reserve3.ToString());
					mCommandElem.SetAttribute("Reserve4", currentMCommand.Reserve4.ToString());
					mCommandElem.SetAttribute("AddDataSize", currentMCommand.AddDataSize.ToString());
					mCommandElem.SetAttribute("DescSize", currentMCommand.DescriptionSize.ToString());
					mCommandElem.SetAttribute("IntDataSize", currentMCommand.IntDataSize.ToString());
					mCommandElem.SetAttribute("FloatDataSize", currentMCommand.FloatDataSize.ToString());
					XmlUtils.AddChildElement(xmlDoc, mCommandElem, "Desc", currentMCommand.Description);
					addDataElem = XmlUtils.AddChildElement(xmlDoc, mCommandElem, "AddData", null);
					if (currentMCommand.AddDataSize > 0)
					{
						addDataSizeTmp = currentMCommand.AddData.Length;
						for (k = 0; k < addDataSizeTmp; k++)
						{
							XmlUtils.AddChildElement(xmlDoc, addDataElem, "Data", currentMCommand.AddData[k].ToString());
						}
					}
					// IntData and FloatData elements are always written, empty when their size is
					// 0, and the reader checks their child counts against IntDataSize and
					// FloatDataSize.
					IntDataElem = XmlUtils.AddChildElement(xmlDoc, mCommandElem, "IntData", null);
					if (currentMCommand.IntDataSize > 0)
					{
						idataSizeTmp = currentMCommand.IntData.Length;
						for (k = 0; k < idataSizeTmp; k++)
						{
							XmlUtils.AddChildElement(xmlDoc, IntDataElem, "IData", currentMCommand.IntData[k].ToString());
						}
					}
					FloatDataElem = XmlUtils.AddChildElement(xmlDoc, mCommandElem, "FloatData", null);
					if (currentMCommand.FloatDataSize > 0)
					{
						fdataSizeTmp = currentMCommand.FloatData.Length;

						for (k = 0; k < fdataSizeTmp; k++)
						{
							// Floats are formatted with the current culture, matching the
							// culture-dependent float.TryParse in CreateMCommandFromXml.
							XmlUtils.AddChildElement(xmlDoc, FloatDataElem, "FData", currentMCommand.FloatData[k].ToString());
						}
					}
				}
			}

			// Errors while writing propagate as exceptions, which SaveToFile catches and reports;
			// otherwise the method returns true.
			xmlDoc.Save(filename);

			return true;
		}


		/// <summary>
		/// Обработка загрузки конфигурации - логи не нужны
		/// </summary>
		/// <param name="filename">Путь к файлу из которого грузить конфиг. </param>
		/// <returns> В случае ошибки при загрузке возвращает false </returns>
		public bool LoadConfig(string filename)
		{

			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver, the document does not fetch external DTDs or entities while
			// loading.
			xmlDoc.XmlResolver = null;
			// A missing file or malformed XML throws here; LoadFromFile catches it and shows its
			// error message.
			xmlDoc.Load(filename);
			System.Xml.XmlElement docElement = xmlDoc.DocumentElement;
			UInt32 version_ = 0;
			UInt32 configSize = 0;
			UInt32 countChannel = 0;
			UInt32 reserve1 = 0;
			UInt32 reserve2 = 0;
			UInt32 reserve3 = 0;
			UInt32 reserve4 = 0;
			UInt32 addDataSize = 0;
			UInt32 descSize = 0;
			int i = 0;
			System.Xml.XmlNodeList channelList = null;
			System.Xml.XmlNodeList addData = null;
			System.Xml.XmlElement descElem = null;

			//Обработка version конфига
			if (docElement == null || !XmlUtils.GetAttributeUInt32(docElement, "Version", out version_) || version_ != this.version)
			{
				// Files whose Version equals neither the current version nor
				// NC_PLC_CFG_VERSION_OLD are rejected here before anything changes, and that
				// includes version 2.
				if (version_ != NC_PLC_CFG_VERSION_OLD)
				{
					return false;
				}
				else
				{
					//признак того, что загружается конфигурация предыдущей версии
					versionOnXmlLoad = version_;
				}
			}

			//версия загружаемой конфигурации
			versionOnXmlLoad = version_;

			//Обработка размера конфига
			if (!XmlUtils.GetAttributeUInt32(docElement, "ConfigSize", out configSize))
				return false;

			//Обработка количества каналов
			if (!XmlUtils.GetAttributeUInt32(docElement, "ChanCount", out countChannel))
				return false;

			//резервный параметр 1
			if (!XmlUtils.GetAttributeUInt32(docElement, "Reserve1", out reserve1))
				return false;

			//резервный параметр 2
			if (!XmlUtils.GetAttributeUInt32(docElement, "Reserve2", out reserve2))
				return false;
			
			//резервный параметр 3
			if (!XmlUtils.GetAttributeUInt32(docElement, "Reserve3", out reserve3))
				return false;
				
			//резервный параметр 4
			if (!XmlUtils.GetAttributeUInt32(docElement, "Reserve4", out reserve4))
				return false;

			//Размер доп.данных конфигурации
			if (!XmlUtils.GetAttributeUInt32(docElement, "AddDataSize", out addDataSize))
				return false;

			//Обработка размера конфига описания
			if (!XmlUtils.GetAttributeUInt32(docElement, "DescSize", out descSize))
				return false;

			//Обработка каналов
			if (countChannel > 0)
			{
				channelList = docElement.GetElementsByTagName("Channel");
				// GetElementsByTagName searches all descendants, so the number of Channel elements
				// anywhere under the root must equal ChanCount. This check and the attribute
				// checks above all run before Clear, so a rejected header leaves the current
				// configuration untouched.
				if (channelList == null || channelList.Count != countChannel)
					return false;
			}

			// Once Clear has run, any later failure leaves a partly loaded configuration instead
			// of the previous one.
			Clear();

			// Locals with the same names shadow the reserve fields, so the this qualifier is what
			// writes the fields.
			this.reserve1 = reserve1;

			this.reserve2 = reserve2;

			this.reserve3 = reserve3;

			this.reserve4 = reserve4;

			//Обработка описания конфигурации
			if (descSize > 0)
			{
				// Only a direct Desc child is taken, and only when DescSize is nonzero.
				descElem = docElement.SelectSingleNode("Desc") as System.Xml.XmlElement;
				if (descElem != null)
					Description = descElem.InnerText;
			}

			//----Загрузка AddData------
			AddDataSize = addDataSize;
			if (addDataSize > 0)
			{
				System.Xml.XmlElement elem = docElement.SelectSingleNode("AddData") as System.Xml.XmlElement;
				addData = elem.GetElementsByTagName("Data");
				// The number of Data elements must equal the declared size exactly; with
				// AddDataSize 4 and three Data elements, the load stops here with false.
				if (addData.Count != addDataSize)
					return false;
				for (i = 0; i < addData.Count; i++)
				{
					byte adData = 0;
					// Text that does not parse as a byte, such as a value above 255, stores 0
					// instead of failing the load.
					byte.TryParse(addData[i].InnerText, out adData);
					this.addData[i] = adData;
				}
			}
			//если нет каналов - то загрузка закончена
			if (countChannel == 0)
				return true;
			//Создание каналов

			foreach (System.Xml.XmlElement chanElem in channelList)
			{
				// Each Channel element becomes a channel appended through AddChild, so channels
				// are numbered in document order.
				CreateDeviceFromXml(chanElem);
			}

			//признак того, что загружается конфигурация текущей версии
			versionOnXmlLoad = version;

			return true;
		}

		/// <summary>
		/// Reads one Channel element's attributes, adds a channel, fills it, and then creates its
		/// commands. Returns false when a required attribute is missing or unparsable, when
		/// AddChild fails, or when the Data count differs from AddDataSize.
		/// </summary>
		private bool CreateDeviceFromXml(System.Xml.XmlElement chanElem)
		{
			if (chanElem == null)
				return false;
			UInt32 chanSize = 0;
			UInt32 commandsCount = 0;
			UInt32 number = 0;
			string userName = string.Empty;
			UInt32 enabled = 0;
			uint reserve1 = 0;
			uint reserve2 = 0;
			uint reserve3 = 0;
			uint reserve4 = 0;
			UInt32 addDataSize = 0;
			UInt32 descSize = 0;
			PlcChannel chan = null;
			System.Xml.XmlElement descElem = null;
			System.Xml.XmlNodeList addData = null;
			System.Xml.XmlNodeList mCommands = null;
			int i = 0;

			//Обработка размера конфига - лишнее будет отображаться в конфиге устройства

			if (!XmlUtils.GetAttributeUInt32(chanElem, "ChannelSize", out chanSize))
				return false;

			//Обработка количества команд
			if (!XmlUtils.GetAttributeUInt32(chanElem, "CommandsCount", out commandsCount))
				return false;
			//Обработка номера канала
			if (!XmlUtils.GetAttributeUInt32(chanElem, "Number", out number))
				return false;
			//Обработка имени канала
			userName = XmlUtils.GetAttributeValue(chanElem, "UserName");
			// A missing UserName becomes an empty name instead of failing the channel, unlike the
			// numeric attributes.
			if (userName == null)
				userName = string.Empty;
			//Обработка поля включенности канала
			if (!XmlUtils.GetAttributeUInt32(chanElem, "Enabled", out enabled))
				return false;

			//резервный параметр 1
			if (!XmlUtils.GetAttributeUInt32(chanElem, "Reserve1", out reserve1))
				return false;

			//резервный параметр 2
			if (!XmlUtils.GetAttributeUInt32(chanElem, "Reserve2", out reserve2))
				return false;

			//резервный параметр 3
			if (!XmlUtils.GetAttributeUInt32(chanElem, "Reserve3", out reserve3))
				return false;

			//резервный параметр 4
			if (!XmlUtils.GetAttributeUInt32(chanElem, "Reserve4", out reserve4))
				return false;

			//Размер доп.данных конфигурации
			if (!XmlUtils.GetAttributeUInt32(chanElem, "AddDataSize", out addDataSize))
				return false;

			//Обработка размера конфига описания
			if (!XmlUtils.GetAttributeUInt32(chanElem, "DescSize", out descSize))
				return false;

			//Добавляем канал в конфигурацию
			chan = AddChild() as PlcChannel;
			// All attributes are validated before the channel is created, so a bad attribute adds
			// nothing; the AddData count check below runs after the channel is already in the
			// list.
			if (chan == null)
				return false;
			
			chan.ChanEnabled = enabled;
			chan.ChanNumber = number;
			chan.ChanUserName = userName;
			chan.Reserve1 = reserve1;
			chan.Reserve2 = reserve2;
			chan.Reserve3 = reserve3;
			chan.Reserve4 = reserve4;

			//Обработка описания конфигурации
			if (descSize > 0)
			{
				descElem = chanElem.SelectSingleNode("Desc") as System.Xml.XmlElement;
				if (descElem != null)
					chan.Description = descElem.InnerText;
			}

			//----Загрузка AddData------
			chan.AddDataSize = addDataSize;
			if (addDataSize > 0)
			{
				System.Xml.XmlElement elem = chanElem.SelectSingleNode("AddData") as System.Xml.XmlElement;
				addData = elem.GetElementsByTagName("Data");
				if (addData.Count != addDataSize)
					return false;
				for (i = 0; i < addData.Count; i++)
				{
					byte adData = 0;
					byte.TryParse(addData[i].InnerText, out adData);
					// As at the configuration level, unparsable byte text is stored as 0.
					chan.AddData[i] = adData;
				}
			}
			//если нет команд - то загрузка канала закончена
			mCommands = chanElem.GetElementsByTagName("MCommand");
			// No MCommand elements means an empty channel, which is a successful load.
			if (mCommands == null || mCommands.Count <= 0)
				return true;

			

			foreach (System.Xml.XmlElement mCommandElem in mCommands)
			{
				// Each command is appended through the channel's AddChild, so its position follows
				// document order.
				CreateMCommandFromXml(mCommandElem, chan);
			}

			return true;
		}

		/// <summary>
		/// Reads one MCommand element into a new command appended to the given channel.
		/// NumBitConfNc is read only for files at NC_PLC_CFG_VERSION or newer, so commands from
		/// older files keep 0.
		/// </summary>
		private bool CreateMCommandFromXml(System.Xml.XmlElement mCommand_elem, PlcChannel channel)
		{
			if (mCommand_elem == null || channel == null)
				return false;

			EvvaVo.PlcMCommandType plcMCommandType = EvvaVo.PlcMCommandType.CMT_DATA_TRANSFER;
			UInt32 numBitNc = 0;
			UInt32 numBitPlc = 0;
			uint numBitConfNc = 0;
			uint addDataSize = 0;
			uint descSize = 0;
			uint intSize = 0;
			uint floatSize = 0;
			uint timeoutMc = 0;
			string commandName = string.Empty;
			System.Xml.XmlElement descElem = null;
			System.Xml.XmlNodeList addData = null;
			System.Xml.XmlNodeList intData = null;
			System.Xml.XmlNodeList floatData = null;
			PlcMCommand newMCmd = null;//результат чтения комманды
			int i = 0;

			uint reserve1 = 0;
			uint reserve2 = 0;
			uint reserve3 = 0;
			uint reserve4 = 0;

			//------ Читаем атрибуты комманды ------
			//Длина комманды - обработка размера конфига
			if (!XmlUtils.GetAttributeUInt32(mCommand_elem, "MfuncSize", out descSize))
				return false;
			//команда
			commandName = XmlUtils.GetAttributeValue(mCommand_elem, "CommandName");
			if (commandName == null)
				commandName = string.Empty;
			
			//обработка бита для ЧПУ
			if (!XmlUtils.GetAttributeUInt32(mCommand_elem, "NumBitNc", out numBitNc))
				return false;

			//обработка бита для ПЛК
			if (!XmlUtils.GetAttributeUInt32(mCommand_elem, "NumBitPlc", out numBitPlc))
				return false;

			//бит подтверждения читается только в конфигурации текущей версии
			if (versionOnXmlLoad >= NC_PLC_CFG_VERSION)
			{
				// For files of an older version the attribute is not read even if present, so
				// numBitConfNc stays 0.
				if (!XmlUtils.GetAttributeUInt32(mCommand_elem, "NumBitConfNc", out numBitConfNc))
					return false;
			}

			// Read into timeoutMc and stored as Time_Mfunc, mirroring the name SaveConfig uses.
			if (!XmlUtils.GetAttributeUInt32(mCommand_elem, "DataChanNum", out timeoutMc))
				return false;

			//резервный параметр 1
			if (!XmlUtils.GetAttributeUInt32(mCommand_elem, "Reserve1", out reserve1))
				return false;

			//резервный параметр 2
			if (!XmlUtils.GetAttributeUInt32(mCommand_elem, "Reserve2", out reserve2))
				return false;

			//резервный параметр 3
			if (!XmlUtils.GetAttributeUInt32(mCommand_elem, "Reserve3", out reserve3))
				return false;

			//резервный параметр 4
			if (!XmlUtils.GetAttributeUInt32(mCommand_elem, "Reserve4", out reserve4))
				return false;

			//Размер доп.данных конфигурации
			if (!XmlUtils.GetAttributeUInt32(mCommand_elem, "AddDataSize", out addDataSize))
				return false;

			//Обработка размера конфига описания
			if (!XmlUtils.GetAttributeUInt32(mCommand_elem, "DescSize", out descSize))
				return false;
			
			//обработка размера поля Intданных
			if (!XmlUtils.GetAttributeUInt32(mCommand_elem, "IntDataSize", out intSize))
				return false;

			//обработка размера поля floatданных
			if (!XmlUtils.GetAttributeUInt32(mCommand_elem, "FloatDataSize", out floatSize))
				return false;

			//----------------------- Присвоение считанных атрибутов новой комманде и дополнительной инфы
			//выделяем место под будущую комманду в соответственном устройстве
			newMCmd = channel.AddChild() as PlcMCommand;
			// As with channels, every attribute check runs before the command is created, so a bad
			// attribute adds no command.
			if (newMCmd == null)
				return false;

			// The type is not stored in the XML, so every loaded command gets CMT_DATA_TRANSFER.
			newMCmd.MCommandType = plcMCommandType;
			newMCmd.CommandName = commandName;
			newMCmd.NumBitNc = numBitNc;
			newMCmd.NumBitPlc = numBitPlc;
			newMCmd.NumBitConfNc = numBitConfNc;
			newMCmd.Time_Mfunc = timeoutMc;
			newMCmd.Reserve1 = reserve1;
			newMCmd.Reserve2 = reserve2;
			newMCmd.Reserve3 = reserve3;
			newMCmd.Reserve4 = reserve4;

			//Обработка описания конфигурации
			if (descSize > 0)
			{
				descElem = mCommand_elem.SelectSingleNode("Desc") as System.Xml.XmlElement;
				if (descElem != null)
					newMCmd.Description = descElem.InnerText;
			}

			//----Загрузка AddData------
			newMCmd.AddDataSize = addDataSize;
			if (addDataSize > 0)
			{
				System.Xml.XmlElement elem = mCommand_elem.SelectSingleNode("AddData") as System.Xml.XmlElement;
				addData = elem.GetElementsByTagName("Data");
				// Same exact-count rule as for channel and configuration added data.
				if (addData.Count != addDataSize)
					return false;
				for (i = 0; i < addData.Count; i++)
				{
					byte adData = 0;
					byte.TryParse(addData[i].InnerText, out adData);
					newMCmd.AddData[i] = adData;
				}
			}
			//----Загрузка IntData------
			newMCmd.IntDataSize = intSize;
			if (intSize > 0)
			{
				System.Xml.XmlElement elem = mCommand_elem.SelectSingleNode("IntData") as System.Xml.XmlElement;
				intData = elem.GetElementsByTagName("IData");
				// The number of IData elements must equal IntDataSize, or the command is left in
				// the channel with the data filled so far.
				if (intData.Count != intSize)
					return false;
				for (i = 0; i < intData.Count; i++)
				{
					int iData = 0;
					// int.TryParse gives 0 for text that does not parse or overflows Int32.
					int.TryParse(intData[i].InnerText, out iData);
					newMCmd.IntData[i] = iData;
				}
			}
			//----Загрузка FloatData------
			newMCmd.FloatDataSize = floatSize;
			if (floatSize > 0)
			{
				System.Xml.XmlElement elem = mCommand_elem.SelectSingleNode("FloatData") as System.Xml.XmlElement;
				floatData = elem.GetElementsByTagName("FData");
				if (floatData.Count != floatSize)
					return false;
				for (i = 0; i < floatData.Count; i++)
				{
					float fData = 0;
					// Parsed with the current culture; text that does not parse stores 0.
					float.TryParse(floatData[i].InnerText, out fData);
					newMCmd.FloatData[i] = fData;
				}
			}
			
			return true;
		}

		/// <summary>
		/// Plain accessors over reserve1 to reserve4. SaveConfig writes them as attributes, while
		/// LoadConfig and LoadFromKernel set them after Clear has zeroed them.
		/// </summary>
		[System.ComponentModel.Category("Резерв")]
		[System.ComponentModel.DisplayName("Резервный параметр конфигурации 1")]
		[System.ComponentModel.Description("Резервный параметр конфигурации 1, на случай надобности в будущем.")]
		[EvvaVo.PropertyOrder(1)]
		public UInt32 Reserve1
		{
			get { return reserve1; }
			set { reserve1 = value; }
		}

		[System.ComponentModel.Category("Резерв")]
		[System.ComponentModel.DisplayName("Резервный параметр конфигурации 2")]
		[System.ComponentModel.Description("Резервный параметр конфигурации 2, на случай надобности в будущем.")]
		[EvvaVo.PropertyOrder(2)]
		public UInt32 Reserve2
		{
			get { return reserve2; }
			set { reserve2 = value; }
		}

		[System.ComponentModel.Category("Резерв")]
		[System.ComponentModel.DisplayName("Резервный параметр конфигурации 3")]
		[System.ComponentModel.Description("Резервный параметр конфигурации 3, на случай надобности в будущем.")]
		[EvvaVo.PropertyOrder(3)]
		public UInt32 Reserve3
		{
			get { return reserve3; }
			set { reserve3 = value; }
		}

		[System.ComponentModel.Category("Резерв")]
		[System.ComponentModel.DisplayName("Резервный параметр конфигурации 4")]
		[System.ComponentModel.Description("Резервный параметр конфигурации 4, на случай надобности в будущем.")]
		[EvvaVo.PropertyOrder(4)]
		public UInt32 Reserve4
		{
			get { return reserve4; }
			set { reserve4 = value; }
		}


		/// <summary>
		/// Zeroed by Clear; GetConfigSize does not count them separately.
		/// </summary>
		protected uint reserve1 = 0;
		protected uint reserve2 = 0;
		protected uint reserve3 = 0;
		protected uint reserve4 = 0;

	}
}
