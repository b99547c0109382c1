/*
 * Defines the payload classes passed with the program's events: control keys and buttons,
 * selectors, handwheels, panel swaps, user level, EWI messages, channel state and data, axes,
 * connection state, raw async buffers, drive parameter conversion, application and import/export
 * state, and file changes. Most of these classes only copy their constructor arguments into public
 * fields, so a handler can read or overwrite them. ChangeXdataEventArgs and
 * ChangeChannelMsgEventArgs make their own copy of the byte buffer they receive. FileLineData and
 * FileLinesList hold the start and end position of each line in a file, and the list finds the
 * line for a position by binary search. The list must be set up with Init or the constructor
 * before use; after DestroyData most of its methods return an error code, null or 0.
 */
using System;
namespace EvvaVo
{
	#region --- KEYS ---
	#region --- Ключ ПУ изменил состояние ---
	/// <summary>
	/// Carries one control-panel key change. key_index, key_state and version are passed through
	/// unchanged, and the tick counters keep their raw values with no unit conversion.
	/// </summary>
	public class FKeyEventArgs : EventArgs 
	{
		public ushort key_index;
		public ulong down_counter;		// время в тиках от нажатия на клавишу
		public ulong up_counter;		// время в тиках от ОТПУСКАНИЯ клавиши
		public KeyStateFlags key_state;		// ФЛАГИ состояния клавиши
		public int version;
		public FKeyEventArgs(ushort key_index, ulong down_counter, 
			ulong up_counter, KeyStateFlags key_state,
			int version)
		{
			this.key_index = key_index;
			this.down_counter = down_counter;
			this.up_counter = up_counter;
			this.key_state = key_state;
			this.version = version;
		}//FKeyEventArgs
	}//FKeyEventArgs
	#endregion --- Ключ ПУ изменил состояние ---
	#region --- Ключ НЦ изменил состояние ---
	/// <summary>
	/// Carries only a text index and an image index, not the text or image itself, so the receiver
	/// must resolve both indexes against its own tables.
	/// </summary>
	public class InfoStringEventArgs : EventArgs
	{
		public byte text_index;
		public byte image_index;
		public int version;
		public InfoStringEventArgs(byte text_index, byte image_index,
			int version)
		{
			this.text_index = text_index;
			this.image_index = image_index;
			this.version = version;
		}//InfoStringEventArgs
	}//InfoStringEventArgs
	#endregion --- Ключ НЦ изменил состояние ---
	#region --- Кнопка НЦ изменила состояние ---
	/// <summary>
	/// Has the same key fields as FKeyEventArgs plus the button's assignment. The two classes are
	/// not related by inheritance, so a handler written for one cannot take the other.
	/// </summary>
	public class NcKeyEventArgs : EventArgs
	{
		public ushort key_index;
		public ulong down_counter;		// время в тиках от нажатия на клавишу
		public ulong up_counter;		// время в тиках от ОТПУСКАНИЯ клавиши
		public KeyStateFlags key_state;		// ФЛАГИ состояния клавиши
		public NcButtonAssignment assignment;
		public int version;
		public NcKeyEventArgs(ushort key_index, ulong down_counter,
			ulong up_counter, KeyStateFlags key_state,
			NcButtonAssignment assignment,
			int version)
		{
			this.key_index = key_index;
			this.down_counter = down_counter;
			this.up_counter = up_counter;
			this.key_state = key_state;
			this.assignment = assignment;
			this.version = version;
		}//NcKeyEventArgs
	}//NcKeyEventArgs
	#endregion --- Кнопка НЦ изменила состояние ---
	#endregion --- KEYS ---
	//=======================================================================
	#region --- SELECTORS ---
	public class NcSelectorEventArgs : EventArgs
	{
		/// <summary>
		/// Holds the selector position together with its upper limit, so a receiver can scale or
		/// check value against max_value without looking up the selector. Both are ulong and stored
		/// as given; no range check is made here.
		/// </summary>
		public byte index;
		public ulong value;
		public ulong max_value;
		public NcSelectorAssignment assignment;
		public int version;
		public NcSelectorEventArgs(byte index, ulong value, 
			ulong max_value, NcSelectorAssignment assignment,
			int version)
		{
			this.index = index;
			this.value = value;
			this.max_value = max_value;
			this.assignment = assignment;
			this.version = version;
		}//NcSelectorEventArgs
	}//NcSelectorEventArgs
	#endregion --- SELECTORS ---
	//=======================================================================
	#region --- HANDWHEELS ---
	public class NcHandWheelEventArgs : EventArgs
	{
		/// <summary>
		/// Carries both the new and the previous handwheel reading, so a step such as value -
		/// old_value can be worked out from this object alone. The channel and axis indexes and the
		/// ratio are stored as given.
		/// </summary>
		public byte index;
		public int value;
		public int old_value;
		public NcAxAssignment assignment;
		public int chan_index;
		public int ax_index;
		public int ratio;
		public int version;
		public NcHandWheelEventArgs(byte index, int value, 
			int old_value, NcAxAssignment assignment,
			int chan_index, int ax_index, int ratio,
			int version)
		{
			this.index = index;
			this.value = value;
			this.old_value = old_value;
			this.assignment = assignment;
			this.chan_index = chan_index;
			this.ax_index = ax_index;
			this.ratio = ratio;
			this.version = version;
		}//NcHandWheelEventArgs
	}//NcHandWheelEventArgs
	#endregion --- HANDWHEELS ---
	//=======================================================================
	#region --- PANELS ---
	#region --- Изменения Панели ПУ ---
	public class ChangeOpPanelEventArgs : EventArgs
	{
		/// <summary>
		/// Holds both the panel being replaced and its replacement, so one handler can detach from
		/// the old panel and attach to the new one.
		/// </summary>
		public IOpPanel oldPanel;
		public IOpPanel newPanel;
		public ChangeOpPanelEventArgs(IOpPanel oldPanel, IOpPanel newPanel) 
		{ 
			this.oldPanel = oldPanel;
			this.newPanel = newPanel;
		}//ChangeOpPanelEventArgs
	}//ChangeOpPanelEventArgs
	#endregion --- Изменения Панели ПУ ---
	//-------------------------------------------------------------
	#region --- Изменения Панели НЦ ---
	public class ChangeNcPanelEventArgs : EventArgs
	{
		public INcPanel oldPanel;
		public INcPanel newPanel;
		public ChangeNcPanelEventArgs(INcPanel oldPanel, INcPanel newPanel) 
		{ 
			this.oldPanel = oldPanel;
			this.newPanel = newPanel;
		}//ChangeNcPanelEventArgs
	}//ChangeNcPanelEventArgs
	#endregion --- Изменения Панели НЦ ---
	#endregion --- PANELS ---
	//=======================================================================
	#region --- USER LEVEL ---
	#region -------- Изменился уровень пользователя --------
	public class UserLevelChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Unlike most classes here, the level is kept in a private field and exposed through a
		/// get-only property, so handlers cannot change it.
		/// </summary>
		NcUserLevel level;
		public NcUserLevel Level { get { return level;}}
		public UserLevelChangedEventArgs(NcUserLevel level) { this.level = level;}//UserLevelChangedEventArgs
	}//UserLevelChangedEventArgs
	#endregion -------- Изменился уровень пользователя --------
	#endregion --- USER LEVEL ---
	//=======================================================================
	#region --- EWI ---
	public class EwiEventArgs : EventArgs
	{
		public EwiTypes type;			/* тип команды/запроса/сообщения			*/
		public EwiKinds kind;			/* для слова по номеру определяет PUSV или AXIS	*/
		public int chanNum;			/* от	      */
		public int ewiNum;			/* до (или номер резидентного монитора для RESMON_1)	*/
		public string text;			/* текст сообщения						*/
		public DateTime dateTime;		/* дата/время запуска		*/
		public int msgData;			/* ID сообщения/код ошибки/код команды			*/
		public EwiExDataKind exDataKind;
		/// <summary>
		/// The array reference is stored as passed, with no copy, so later writes to the caller's
		/// array show through this object; contrast ChangeXdataEventArgs, which copies.
		/// </summary>
		public byte[] exData;
		public uint msgCounter;
		public EwiEventArgs(EwiTypes type, EwiKinds kind, 
			int chanNum, int ewiNum, string text, DateTime dateTime,
			int msgData, EwiExDataKind exDataKind, byte[] exData,
			uint msgCounter)
		{
			this.type = type;
			this.kind = kind;
			this.chanNum = chanNum;
			this.ewiNum = ewiNum;
			this.text = text;
			this.dateTime = dateTime;
			this.msgData = msgData;
			this.exDataKind = exDataKind;
			this.exData = exData;
			this.msgCounter = msgCounter;
		}//EwiEventArgs
	}//EwiEventArgs
	#endregion --- EWI ---
	//=======================================================================
	#region --- CHANNELS ---
	#region --- ИЗМЕНИЛОСЬ СОСТОЯНИЕ КАНАЛА ---
	public class ChangeChannelStateEventArgs : EventArgs
	{
		public int chanNum;
		public ChannelStates state;
		public int version;
		public ChangeChannelStateEventArgs(int chanNum, ChannelStates state, int version)
		{
			this.chanNum = chanNum;
			this.state = state;
			this.version = version;
		}//ChangeChannelStateEventArgs
	}//ChangeChannelStateEventArgs
	#endregion --- ИЗМЕНИЛОСЬ СОСТОЯНИЕ КАНАЛА ---
	#region -------- ИЗМЕНИЛИСЬ ВРЕМЕННЫЕ ДАННЫЕ КАНАЛА - ДИАПАЗОН И ЧИСЛО ПОДГОТ.СТРОК --------
	/// <summary>
	/// Passes a channel's drv_channel_MHS value along with the channel number and version; the
	/// object is stored as given.
	/// </summary>
	public class ChangeChannelMHSEventArgs : EventArgs
	{
		public int chanNum;
		public drv_channel_MHS cmhs;
		public int version;
		public ChangeChannelMHSEventArgs(int chanNum, drv_channel_MHS cmhs, int version)
		{
			this.chanNum = chanNum;
			this.cmhs = cmhs;
			this.version = version;
		}//ChangeChannelMHSEventArgs
	}//ChangeChannelMHSEventArgs
	#endregion -------- ИЗМЕНИЛИСЬ ВРЕМЕННЫЕ ДАННЫЕ КАНАЛА - ДИАПАЗОН И ЧИСЛО ПОДГОТ.СТРОК --------
	#region --- ИЗМЕНИЛСЯ НОМЕР КАНАЛА ---
	public class ChangeChannelNumEventArgs : EventArgs
	{
		public int chanNum;
		public int version;
		public ChangeChannelNumEventArgs(int chanNum, int version)
		{
			this.chanNum = chanNum;
			this.version = version;
		}//ChangeChannelNumEventArgs
	}//ChangeChannelNumEventArgs
	#endregion --- ИЗМЕНИЛСЯ НОМЕР КАНАЛА ---
	#region -------------- Изменился Link-файл --------------
	/// <summary>
	/// useLinks is an int, not a bool, and is stored unchanged, so any nonzero meaning is left to
	/// the receiver.
	/// </summary>
	public class ChangeFileLinkEventArgs : EventArgs
	{
		public string filename;
		public int useLinks;
		public ChangeFileLinkEventArgs(string filename, int useLinks)
		{
			this.filename = filename;
			this.useLinks = useLinks;
		}//ChangeFileLinkEventArgs
	}//ChangeFileLinkEventArgs
	#endregion -------------- Изменился Link-файл --------------
	#region -------------- Изменился тип файла --------------
	public class ChangeFileTypeEventArgs : EventArgs
	{
		public string filename;
		public FileTypes type;
		public ChangeFileTypeEventArgs(string filename, FileTypes type)
		{
			this.filename = filename;
			this.type = type;
		}//ChangeFileTypeEventArgs
	}//ChangeFileTypeEventArgs
	#endregion -------------- Изменился тип файла --------------
	#region --- ИЗМЕНИЛСЯ ФЛАГ КАНАЛА ---
	/// <summary>
	/// Used for any boolean flag of a channel. The class does not record which flag changed, so the
	/// event it is raised with must tell the receiver that.
	/// </summary>
	public class ChangeChannelBoolEventArgs : EventArgs
	{
		public int chanNum;
		public bool flag;
		public int version;
		public ChangeChannelBoolEventArgs(int chanNum, bool flag, int version)
		{
			this.chanNum = chanNum;
			this.flag = flag;
			this.version = version;
		}//ChangeChannelBoolEventArgs
	}//ChangeChannelBoolEventArgs
	#endregion --- ИЗМЕНИЛСЯ ФЛАГ КАНАЛА ---
	#region --- ИЗМЕНИЛСЯ РЕЖИМ КАНАЛА ---
	public class ChangeChannelModeEventArgs : EventArgs
	{
		public int chanNum;
		public ChannelModes mode;
		public int version;
		public ChangeChannelModeEventArgs(int chanNum, ChannelModes mode, int version)
		{
			this.chanNum = chanNum;
			this.mode = mode;
			this.version = version;
		}//ChangeChannelModeEventArgs
	}//ChangeChannelModeEventArgs
	#endregion --- ИЗМЕНИЛСЯ РЕЖИМ КАНАЛА ---
	#region -------- ИЗМЕНИЛСЯ РЕЖИМ ОХЛАЖДЕНИЯ КАНАЛА --------
	public class ChangeChannelCoolingEventArgs : EventArgs
	{
		public int chanNum;
		public ChannelCooling cooling;
		public int version;
		public ChangeChannelCoolingEventArgs(int chanNum, ChannelCooling cooling, int version)
		{
			this.chanNum = chanNum;
			this.cooling = cooling;
			this.version = version;
		}//ChangeChannelCoolingEventArgs
	}//ChangeChannelCoolingEventArgs
	#endregion -------- ИЗМЕНИЛСЯ РЕЖИМ ОХЛАЖДЕНИЯ КАНАЛА --------
	#region --- ИЗМЕНИЛИСЬ ДАННЫЕ (double) КАНАЛА ---
	/// <summary>
	/// Like ChangeChannelIntDataEventArgs, this carries one bare value with no field naming which
	/// channel quantity it is; the event it travels with decides that.
	/// </summary>
	public class ChangeChannelDoubleDataEventArgs : EventArgs
	{
		public int chanNum;
		public double double_data;
		public int version;
		public ChangeChannelDoubleDataEventArgs(int chanNum, double double_data, int version)
		{
			this.chanNum = chanNum;
			this.double_data = double_data;
			this.version = version;
		}//ChangeChannelDoubleDataEventArgs
	}//ChangeChannelDoubleDataEventArgs
	#endregion --- ИЗМЕНИЛИСЬ ДАННЫЕ (double) КАНАЛА ---
	#region --- ИЗМЕНИЛИСЬ ДАННЫЕ (int) КАНАЛА ---
	public class ChangeChannelIntDataEventArgs : EventArgs
	{
		public int chanNum;
		public int int_data;
		public int version;
		public ChangeChannelIntDataEventArgs(int chanNum, int int_data, int version)
		{
			this.chanNum = chanNum;
			this.int_data = int_data;
			this.version = version;
		}//ChangeChannelIntDataEventArgs
	}//ChangeChannelIntDataEventArgs
	#endregion --- ИЗМЕНИЛИСЬ ДАННЫЕ (int) КАНАЛА ---
	#region -------- ИЗМЕНИЛИСЬ ПАРАМЕТРЫ БУФЕРА IPD --------
	/// <summary>
	/// Holds two sizes in bytes for a channel's IPD buffer: sizeInBytes and dataSizeInBytes. No
	/// check that one is at most the other is made here.
	/// </summary>
	public class ChangeChannelIpdBufferEventArgs : EventArgs
	{
		public int chanNum;
		public uint sizeInBytes;
		public uint dataSizeInBytes;
		public int version;
		public ChangeChannelIpdBufferEventArgs(int chanNum, uint sizeInBytes, uint dataSizeInBytes, int version)
		{
			this.chanNum = chanNum;
			this.sizeInBytes = sizeInBytes;
			this.dataSizeInBytes = dataSizeInBytes;
			this.version = version;
		}//ChangeChannelIpdBufferEventArgs
	}//ChangeChannelIpdBufferEventArgs
	#endregion -------- ИЗМЕНИЛИСЬ ПАРАМЕТРЫ БУФЕРА IPD --------
	#region -------- ИЗМЕНИЛИСЬ СОСТОЯНИЯ IPO --------
	public class ChangeChannelIpoDataEventArgs : EventArgs
	{
		public int chanNum;
		public IpoModes ipoMode;
		public IpoStates ipoState;
		public int version;
		public ChangeChannelIpoDataEventArgs(int chanNum, IpoModes ipoMode, IpoStates ipoState, int version)
		{
			this.chanNum = chanNum;
			this.ipoMode = ipoMode;
			this.ipoState = ipoState;
			this.version = version;
		}//ChangeChannelIpoDataEventArgs
	}//ChangeChannelIpoDataEventArgs
	#endregion -------- ИЗМЕНИЛИСЬ СОСТОЯНИЯ IPO --------
	#region -------- ИЗМЕНИЛИСЬ ДАННЫЕ GMTD КАНАЛА --------
	/// <summary>
	/// funcIndex is a byte and funcNum a short, so values outside those ranges must be narrowed by
	/// the caller before construction.
	/// </summary>
	public class ChangeChannelGMTDVectorEventArgs : EventArgs
	{
		public int chanNum;
		public byte funcIndex;
		public short funcNum;
		public int version;
		public ChangeChannelGMTDVectorEventArgs(int chanNum, byte funcIndex, short funcNum, int version)
		{
			this.chanNum = chanNum;
			this.funcIndex = funcIndex;
			this.funcNum = funcNum;
			this.version = version;
		}//ChangeChannelGMTDVectorEventArgs
	}//ChangeChannelGMTDVectorEventArgs
	#endregion -------- ИЗМЕНИЛИСЬ ДАННЫЕ GMTD КАНАЛА --------
	#region -------- ИЗМЕНИЛИСЬ ТВД ИНСТРУМЕНТ (НОМЕРА МАГАЗИНОВ, ИНСТРУМЕНТОВ, ТЕКУЩЕГО ИНСТРУМЕНТА) --------
	/// <summary>
	/// Only the magazine and tool indexes travel with the event; the tool data itself is not
	/// included.
	/// </summary>
	public class ChangeToolEventArgs:EventArgs
	{ 
		public uint mag_index;
		public uint tool_index;
		public int version;
		public ChangeToolEventArgs(uint mag_index, uint tool_index, 
			int version)
		{
			this.mag_index = mag_index;
			this.tool_index = tool_index;
			this.version = version;
		}//ChangeToolEventArgs
	}//ChangeToolEventArgs
	#endregion -------- ИЗМЕНИЛИСЬ ТВД ИНСТРУМЕНТ (НОМЕРА МАГАЗИНОВ, ИНСТРУМЕНТОВ, ТЕКУЩЕГО ИНСТРУМЕНТА) --------
	#region --------- ИЗМЕНИЛИСЬ XDATA КАНАЛА ---------
	/// <summary>
	/// Unlike most classes here, this one keeps its own copy of the xdata bytes, so the event stays
	/// valid after the sender reuses its buffer.
	/// </summary>
	public class ChangeXdataEventArgs : EventArgs
	{
		/// <summary>
		/// версия данных
		/// </summary>
		public int version;
		/// <summary>
		/// время относительно начала текущего кадра в мкс
		/// (начало текущего кадра равно 0)
		/// (у всех записей xdata, относящихся к одному кадру, 
		/// устанавливается одинаковое значение)
		/// </summary>
		public uint relTime_in_mks;
		/// <summary>
		/// идентификатор xdata (один из XDATA_...)
		/// </summary>
		public uint data_ID;
		/// <summary>
		/// длина xdata в байтах
		/// </summary>
		public uint data_len;
		/// <summary>
		/// копия содержимого xdata
		/// </summary>
		public byte[] data;

		/// <summary>
		/// Works in a fixed order: store the scalar fields, clear data, then copy. The result is
		/// either data_len bytes in a new array or data = null with data_len = 0.
		/// </summary>
		public ChangeXdataEventArgs(int version, uint relTime_in_mks,
			uint data_ID, uint data_len, byte [] data)
		{
			this.version = version;
			this.relTime_in_mks = relTime_in_mks;
			this.data_ID = data_ID;
			// data is set to null before any other step, so each early return or failure below
			// leaves it null rather than unset.
			this.data = null;
			this.data_len = data_len;
			// A zero length skips the copy, and the source array is not touched at all, so it may
			// be null here. The result is data == null with data_len == 0.
			if(data_len == 0)
			{
				return;
			}
			try
			{
				// The new array is exactly data_len bytes long. Only the first data_len bytes of
				// the source are copied, so a longer source is cut off.
				this.data = new byte[data_len];
				// Array.Copy throws if the source is null or shorter than data_len. For example,
				// data_len 8 with a 4-byte source ends in the catch below.
				Array.Copy(data, this.data, data_len);
			}
			catch(Exception exc)
			{
				// On failure, data and data_len are both reset, so receivers never see a length
				// that does not match the array.
				Logger.LogException(exc);
				this.data = null;
				this.data_len = 0;
			}
		}//ChangeXdataEventArgs
	}//ChangeXdataEventArgs
	#endregion --------- ИЗМЕНИЛИСЬ XDATA КАНАЛА ---------
	#region --------- ИЗМЕНИЛИСЬ MDI КАНАЛА ---------
	/// <summary>
	/// mdiString is stored as given; no null or empty check is made here.
	/// </summary>
	public class ChangeChannelMdiEventArgs : EventArgs
	{
		public int chanNum;
		public int version;
		public string mdiString;
		public ChangeChannelMdiEventArgs(int chanNum, int version,
			string mdiString)
		{
			this.chanNum = chanNum;
			this.version = version;
			this.mdiString = mdiString;
		}
	}
	#endregion --------- ИЗМЕНИЛИСЬ MDI КАНАЛА ---------
	#region --------- ИЗМЕНИЛИСЬ MSG КАНАЛА ---------
	/// <summary>
	/// Like ChangeChannelXdataEventArgs, this keeps a private copy of the message bytes alongside
	/// its position in the program file.
	/// </summary>
	public class ChangeChannelMsgEventArgs : EventArgs
	{
		public int chanNum;
		public int version;
		/* полная позиция в ПНУ */
		public uint filepos;           
		/* уровень стека */             
		public byte stack_level;       
		/* индекс файла в таблице файлов */
		public byte file_index;        
		/* длина msg */
		public uint data_len;
		/* копия содержимого msg */
		public byte [] data;

		/// <summary>
		/// Follows the same copy rules as the ChangeXdataEventArgs constructor: either a
		/// data_len-byte copy of the source, or data = null with data_len = 0.
		/// </summary>
		public ChangeChannelMsgEventArgs(int chanNum,
			int version,
			uint filepos,
			byte stack_level,
			byte file_index,
			uint data_len,
			byte [] data)
		{
			this.chanNum = chanNum;
			this.version = version;
			this.filepos = filepos;
			this.stack_level = stack_level;
			this.file_index = file_index;
			// data is cleared first, so the zero-length return and the catch both leave it null.
			this.data = null;
			this.data_len = data_len;
			if(data_len == 0)
			{
				return;
			}
			try
				{
					// Copies only the first data_len bytes. If the source is null or shorter than
					// data_len, Array.Copy throws and control passes to the catch.
					this.data = new byte[data_len];
					Array.Copy(data, this.data, data_len); 
				}
				catch(Exception exc)
				{
					// The exception is logged and both fields are reset, so data_len never claims
					// bytes that data does not hold.
					Logger.LogException(exc);
					this.data = null;
					this.data_len = 0;
				}
		}
	}
	#endregion --------- ИЗМЕНИЛИСЬ MSG КАНАЛА ---------
	#region --- ИЗМЕНИЛАСЬ ПОЗИЦИЯ В ПНУ ---
	#region -------------------------------------------------------
	/// <summary>
	/// Unlike ChangeChannelMsgEventArgs, the position here is an int and the stack level an int. It
	/// also carries the file name as a string instead of a file index.
	/// </summary>
	public class ChangeChannelFilePosEventArgs : EventArgs
	{
		public int chanNum;			/* номер канала									*/
		public string filename;			/* имя PNU файла с синтаксическим анализом	*/
		public int filepos;			/* текущая позиция в PNU файле						*/
		public int level;			/* уровень стека PNU  подпрограмм					*/
		public int subprog_version;
		public int version;
		public ChangeChannelFilePosEventArgs(int chanNum, string filename, 
			int filepos, int level, int subprog_version, int version)
		{
			this.chanNum = chanNum;
			this.filename = filename;
			this.filepos = filepos;
			this.level = level;
			this.subprog_version = subprog_version;
			this.version = version;
		}//ChangeChannelFilePosEventArgs
	}//ChangeChannelFilePosEventArgs
	#endregion -------------------------------------------------------
	#endregion --- ИЗМЕНИЛАСЬ ПОЗИЦИЯ В ПНУ ---
	#region -------- ИЗМЕНИЛИСЬ CHANNEL STACK TREE --------
	/// <summary>
	/// Passes object references to the channel and to the affected stack level, not copies, so
	/// handlers see the live objects. updateType tells which kind of change happened.
	/// </summary>
	public class ChangeChannelStackEventArgs : EventArgs
	{
		public AbstractChannel channel;
		public ChannelStackUpdateTypes updateType;
		public AbstractChannelStackLevel stackLevel;
		public ChangeChannelStackEventArgs(AbstractChannel channel, 
			ChannelStackUpdateTypes updateType,
			AbstractChannelStackLevel stackLevel)
		{
			this.channel = channel;
			this.updateType = updateType;
			this.stackLevel = stackLevel;
		}//ChangeChannelStackEventArgs
	}//ChangeChannelStackEventArgs
	#endregion -------- ИЗМЕНИЛИСЬ CHANNEL STACK TREE --------
	#region -------- ИЗМЕНИЛИСЬ ДАННЫЕ ХВП --------
	/// <summary>
	/// The handwheel data is stored as passed, together with a reference to the owning channel.
	/// </summary>
	public class ChangeChannelHandwheelDataEventArgs : EventArgs
	{
		public AbstractChannel channel;
		public ChannelHandwheel_t handwheelData;
		public ChangeChannelHandwheelDataEventArgs(AbstractChannel channel,
			ChannelHandwheel_t hwlData)
		{
			this.channel = channel;
			this.handwheelData = hwlData;
		}
	}
	#endregion -------- ИЗМЕНИЛИСЬ ДАННЫЕ ХВП --------
	#endregion --- CHANNELS ---
	//=======================================================================
	//					   --- AXES ---
	#region --- ИЗМЕНИЛИСЬ ЗНАЧЕНИЕ ОСИ ---
	//-----------------------------------------------------------
	//-----------------------------------------------------------
	public class ChangeAxisValueEventArgs : EventArgs
	{
		/// <summary>
		/// The constructor assigns ax_value before axIndex; the order has no effect, since both are
		/// plain field stores.
		/// </summary>
		public int axIndex;
		public double ax_value;
		public ChangeAxisValueEventArgs(int axIndex, double ax_value)
		{
			this.ax_value = ax_value;
			this.axIndex = axIndex;
		}//ChangeAxisValueEventArgs
	}//ChangeAxisValueEventArgs
	#endregion --- ИЗМЕНИЛИСЬ ЗНАЧЕНИЕ ОСИ ---
	#region --- ИЗМЕНИЛОСЬ СОСТОЯНИЕ ДВИЖЕНИЯ ОСИ ---
	//-----------------------------------------------------------
	//-----------------------------------------------------------
	public class ChangeAxisMotionStateEventArgs : EventArgs
	{
		public int axIndex;
		public CommonAxisMotionState state;
		public ChangeAxisMotionStateEventArgs(int axIndex, 
			CommonAxisMotionState state)
		{
			this.axIndex = axIndex;
			this.state = state;
		}//ChangeAxisMotionStateEventArgs
	}//ChangeAxisMotionStateEventArgs
	#endregion --- ИЗМЕНИЛОСЬ СОСТОЯНИЕ ДВИЖЕНИЯ ОСИ ---
	#region --- ИЗМЕНИЛСЯ ССАСБ КООРДИНАТНЫЙ ТИП ОСИ ---
	//-----------------------------------------------------------
	//-----------------------------------------------------------
	public class ChangeAxisMotionTypeEventArgs : EventArgs
	{
		public int axIndex;
		public CommonMotionType type;
		public ChangeAxisMotionTypeEventArgs(int axIndex, 
			CommonMotionType type)
		{
			this.axIndex = axIndex;
			this.type = type;
		}//ChangeAxisMotionTypeEventArgs
	}//ChangeAxisMotionTypeEventArgs
	#endregion --- ИЗМЕНИЛСЯ ССАСБ КООРДИНАТНЫЙ ТИП ОСИ ---
	//					  --- AXES ---
	//=======================================================================
	#region --- CONNECTIONS ---
	#region --- ИЗМЕНИЛОСЬ СОСТОЯНИЕ ПОЛЬЗОВАТЕЛЬСКОГО СОКЕТА ---
	public class ChangeConnectStateArgs : EventArgs
	{
		/// <summary>
		/// Carries only the new connection state, not the previous one, so a receiver that needs
		/// the transition must remember the old state itself.
		/// </summary>
		public ConnectStates state;
		public ChangeConnectStateArgs(ConnectStates state)
		{
			this.state = state;
		}//ChangeConnectStateArgs
	}//ChangeConnectStateArgs
	#endregion --- ИЗМЕНИЛОСЬ СОСТОЯНИЕ ПОЛЬЗОВАТЕЛЬСКОГО СОКЕТА ---
	#endregion --- CONNECTIONS ---
	//=======================================================================
	#region --- ASYNC EVENTS ---
	public class AsyncEventArgs : EventArgs
	{
		/// <summary>
		/// Holds the raw buffer by reference with an offset into it. No length is kept, so the
		/// reader must decide from the bytes how far to read past offset.
		/// </summary>
		public byte[] data;
		public int offset;
		public AsyncEventArgs(byte[] data, int offset)
		{
			this.data = data;
			this.offset = offset;
		}
	}
	#endregion --- ASYNC EVENTS ---
	//=======================================================================
	#region --- PARAMETERS ---
	#region --- НАБОР ПАРАМЕТРОВ И КОНВЕРТАЦИЯ ---
	public class DriveParamConvertEventArgs : EventArgs
	{
		/// <summary>
		/// Reports one conversion outcome: the error code and the file and line it refers to, with
		/// references to both the parameter set and the single parameter involved.
		/// </summary>
		public ConvertKind kind;
		public ErrorCodes error;
		public string fileName;
		public uint line_num;
		public DriveParameters drive_parameters;
		public DriveParameter drive_parameter;
		public DriveParamConvertEventArgs(ConvertKind kind, ErrorCodes error,
			string fileName, uint line_num, 
			DriveParameters drive_parameters, 
			DriveParameter drive_parameter)
		{
			this.kind = kind;
			this.error = error;
			this.fileName = fileName;
			this.line_num = line_num;
			this.drive_parameters = drive_parameters;
			this.drive_parameter = drive_parameter;
		}//DriveParamConvertEventArgs
	}//DriveParamConvertEventArgs
	#endregion --- НАБОР ПАРАМЕТРОВ И КОНВЕРТАЦИЯ ---
	#endregion --- PARAMETERS---
	//=======================================================================
	#region --- OP_PANEL ---
	#region -------------- Текст кнопки был изменен. --------------
	public class ValueChangedArgs : EventArgs
	{
		/// <summary>
		/// escape is a public field that starts false on each new instance; a handler may set it,
		/// and whoever raised the event can read it back afterwards.
		/// </summary>
		public bool escape;
		public string text;
		public ValueChangedArgs(string text)
		{
			this.text = text;
			escape = false;
		}
	}
	#endregion -------------- Текст кнопки был изменен. --------------
	#endregion --- OP_PANEL ---
	#region -------- ИЗМЕНИЛОСЬ СОСТОЯНИЕ ПРИЛОЖЕНИЯ --------
	/// <summary>
	/// Carries only the new application state, stored as given.
	/// </summary>
	public class WorkStateChangedArgs:EventArgs
	{
		public WorkState state;
		public WorkStateChangedArgs(WorkState state) { this.state = state;}
	}//WorkStateChangedArgs
	#endregion -------- ИЗМЕНИЛОСЬ СОСТОЯНИЕ ПРИЛОЖЕНИЯ --------
	#region -------- ИЗМЕНИЛОСЬ СОСТОЯНИЕ ИМПОРТА/ЭКСПОРТА --------
	public class ExpImpStateChangedArgs : EventArgs
	{
		public ExpImpState state;
		public ExpImpStateChangedArgs(ExpImpState state) { this.state = state; }
	}
	#endregion -------- ИЗМЕНИЛОСЬ СОСТОЯНИЕ ИМПОРТА/ЭКСПОРТА --------
	#region -------- СТРУКТУРЫ ДАННЫХ ФАЙЛОВОЙ СИСТЕМЫ --------
	#region -------- СТРОКА В ФАЙЛЕ --------
	/// <summary>
	/// A line's text together with its start and end positions in the file. The private setters
	/// make it read-only once built, so lines shared between lists cannot be changed through either
	/// list.
	/// </summary>
	public class FileLineData
	{
		/// <summary>
		/// Конструктор данных строки
		/// </summary>
		/// <param name="line"> Текст строки</param>
		/// <param name="startPosition"> Стартовая позиция строки в файле</param>
		/// <param name="endPosition"> Конечная позиция строки в файле</param>
		public FileLineData(string line, int startPosition, int endPosition)
		{
			// The positions are stored without checking that startPosition <= endPosition.
			// GetLineDataForPosition treats both ends as inclusive.
			Line = line; StartPosition = startPosition; EndPosition = endPosition;
		}//FileLineData
		/// <summary>
		/// Текст строки.
		/// </summary>
		public string Line { get; private set; }
		/// <summary>
		/// Стартовая позиция строки в файле.
		/// </summary>
		public int StartPosition { get; private set; }
		/// <summary>
		/// Конечная позиция строки в файле.
		/// </summary>
		public int EndPosition { get; private set; }
	}//FileLineData
	#endregion -------- СТРОКА В ФАЙЛЕ --------
	#region -------- СПИСОК СТРОК В ФАЙЛЕ --------
	/// <summary>
	/// Wraps a List&lt;FileLineData&gt; that may be null after DestroyData, so every method checks
	/// for null first. Position lookups use binary search, which relies on the lines being added in
	/// file order with ranges that do not overlap; AddLine and AddLines only append and never sort.
	/// </summary>
	public class FileLinesList : System.Collections.IEnumerable
	{
		/// <summary>
		/// Конструктор списка.
		/// </summary>
		public FileLinesList()
		{
			// The constructor already creates an empty list, so Init is only needed to reset the
			// list or to set a starting capacity.
			lineList = new System.Collections.Generic.List<FileLineData>();
		}//FileLinesList
		/// <summary>
		/// Инициализация списка.
		/// </summary>
		/// <param name="capacity"> Требуемый начальный объем. </param>
		/// <returns> Код ошибки. </returns>
		public virtual ErrorCodes Init(int capacity = 0)
		{
			// чистим...
			if(lineList != null)
			{
				// Any existing list is emptied and dropped before a new one is made, so Init also
				// serves as a reset. A negative capacity makes the List constructor throw, and
				// that exception is not caught here.
				this.Clear();
				lineList = null;
			}
			// создаем...
			lineList = new System.Collections.Generic.List<FileLineData>(capacity);
			// проверяем создание...
			if(lineList == null)
			{
				return ErrorCodes.GenericError;
			}
			return ErrorCodes.NoError;
		}//Init
		/// <summary>
		/// Чистка списка.
		/// </summary>
		public virtual void Clear()
		{
			if(lineList == null)
			{
				return;
			}
			lineList.Clear();		// удаляем все объекты данных
			// List.Clear keeps the allocated array. Setting Capacity to 0 afterwards releases it
			// as well.
			lineList.Capacity = 0;
		}//Clear
		/// <summary>
		/// Клонирование объекта.
		/// </summary>
		/// <returns> Клон. </returns>
		public virtual FileLinesList Clone()
		{
			// If lineList is null after DestroyData, reading Count throws; the catch logs it and
			// returns null, so callers must check the result.
			try
			{
				FileLinesList nlinesdata = new FileLinesList();

				// The count is read once before the loop; the loop does not change this list.
				int count = lineList.Count;
				FileLineData fld = null;
				for(int i = 0; i < count; i++)
				{
					fld = lineList[i];
					// Null entries, which AddLines can add, are skipped, so the clone may have
					// fewer lines than the original.
					if(fld != null)
					{
						// Each line is rebuilt as a new FileLineData with the same text and
						// positions, so the clone shares no entry objects with the original.
						nlinesdata.AddLine(fld.Line, fld.StartPosition, fld.EndPosition);
					}
				}
				return nlinesdata;
			}
			catch(Exception exc)
			{
				Logger.LogException(exc);
				return null;
			}
		}//Clone
		/// <summary>
		/// Уничтожение данных.
		/// </summary>
		public virtual void DestroyData()
		{
			// Unlike Clear, this also drops the list itself. Afterwards the add methods return
			// GenericError, GetCount returns 0 and GetEnumerator returns null, until Init is
			// called.
			if(lineList == null)
			{
				return;
			}
			this.Clear();
			lineList = null;
		}//DestroyData
		/// <summary>
		/// Получить данные строки по позиции - используется бинарный поиск.
		/// </summary>
		/// <param name="pos"> Позиция. </param>
		/// <param name="index"> Возвращаемый индекс. </param>
		/// <returns> Если получилось - указатель на данные. </returns>
		public FileLineData GetLineDataForPosition(int pos, out int index)
		{
			// A destroyed list reports not found: null with index -1.
			if(lineList == null)
			{
				index = -1;
				return null;
			}
			try
			{
				// high starts at Count and is moved down to middle - 1, while the final check
				// after the loop covers the case where low and high end up equal.
				int low = 0;							// низ поиска
				int high = lineList.Count;				// верх поиска
				while(low < high)
				{
					// ищем середину множества.
					int middle = (high + low) / 2;
					// A line matches when StartPosition <= pos <= EndPosition. For example, with
					// lines [0..9], [10..19], [20..29] and pos 25: middle 1 has end 19 < 25, so
					// low becomes 2; then middle 2 contains 25 and index 2 is returned.
					if(pos > lineList[middle].EndPosition)
					{							// интересуемая позиция находится выше...
						// pos lies past this line's end, so the search continues in the upper
						// part, above middle.
						low = middle + 1;
					}
					else if(pos < lineList[middle].StartPosition)
					{						// позиция находится ниже...
						high = middle - 1;
					}
					else
					{
						// Если не true (на данной итерации), значит,
						// найдена правильная строка.
						// искомая строка для позиции pos (отчет с 0).
						index = middle;
						// Both bounds matched, so this line holds pos and its list index is
						// returned through the out parameter.
						return lineList[middle];
					}
				}
				// последняя проверка - при выходе из цикла
				if(low == high && low < lineList.Count)
				{
					// When the loop ends with low equal to high, that one line is tested directly,
					// with the same inclusive bounds as inside the loop.
					if((pos >= lineList[low].StartPosition) && (pos <= lineList[low].EndPosition))
					{
						index = low;
						return lineList[low];
					}
				}
			}
			catch(Exception exc)
			{
				// Any exception during the search is logged and the lookup falls through to the
				// not-found result below.
				Logger.LogException(exc);
			}
			// Not found, whether from an empty list, a position outside every range or an
			// exception, always gives null with index -1.
			index = -1;
			return null;
		}//GetLineDataForPosition
		/// <summary>
		/// Получить индекс строки по позиции - используется бинарный поиск.
		/// </summary>
		/// <param name="pos"> Позиция. </param>
		/// <returns> Если получилось - индекс строки. </returns>
		public int GetLineIndexForPosition(int pos)
		{
			// The out index is -1 whenever the lookup fails, so -1 here means no line holds pos.
			int index = -1;
			this.GetLineDataForPosition(pos, out index);
			return index;
		}//GetLineIndexForPosition
		/// <summary>
		/// Получить данные строки по индексу.
		/// </summary>
		/// <param name="index"> Индекс строки. </param>
		/// <returns> Если получилось - указатель на данные. </returns>
		public FileLineData GetLineDataForIndex(int index)
		{
			// Returns null without logging for a destroyed list or an index out of range. GetAt
			// does the same bounds job through an exception and logs it.
			if(lineList == null)
			{
				return null;
			}
			int size = lineList.Count;
			// Valid indexes run from 0 to Count - 1; for example, with 3 lines, index 3 gives
			// null.
			if(index < 0 || index >= size)
			{
				return null;
			}
			return lineList[index];
		}//GetLineDataForIndex
		/// <summary>
		/// Получить позицию в файле строки.
		/// </summary>
		/// <param name="index"> Индекс строки. </param>
		/// <returns> Если получилось - позиция в файле, иначе -1. </returns>
		public int GetLinePositionForIndex(int index)
		{
			// Gives the line's StartPosition, or -1 when the index is out of range or the list was
			// destroyed.
			FileLineData fld = this.GetLineDataForIndex(index);
			if(fld == null)
			{
				return -1;
			}
			return fld.StartPosition;
		}//GetLinePositionForIndex
		/// <summary>
		/// Получение перечислителя коллекции.
		/// </summary>
		/// <returns> Перечислитель коллекции. </returns>
		public System.Collections.IEnumerator GetEnumerator()
		{
			// Returns null rather than an empty enumerator after DestroyData. The items are
			// untyped, so they must be cast to FileLineData.
			if(lineList == null)
			{
				return null;
			}
			return lineList.GetEnumerator();
		}//GetEnumerator
		/// <summary>
		/// Добавляем описание строки в список.
		/// </summary>
		/// <param name="line">Строка в файле</param>
		/// <param name="startPosition">Стартовая позиция в файле</param>
		/// <param name="endPosition">Конечная позиция в файле</param>
		/// <returns>Код ошибки</returns>
		public ErrorCodes AddLine(string line, int startPosition, int endPosition)
		{
			// Once DestroyData has been called, adding fails with GenericError until Init creates
			// a new list.
			if(lineList == null)
			{
				return ErrorCodes.GenericError;
			}
			try
			{
				// A new FileLineData is built from the arguments, so positions are not checked for
				// order or overlap with earlier lines.
				FileLineData fld = new FileLineData(line, startPosition, endPosition);
				if(fld == null)
				{
					return ErrorCodes.GenericError;
				}
				lineList.Add(fld);
			}
			catch(Exception exc)
			{
				Logger.LogException(exc);
				return ErrorCodes.GenericError;
			}
			return ErrorCodes.NoError;
		}//AddLine
		/// <summary>
		/// Добавляем описание строки в список.
		/// </summary>
		/// <param name="lineData"> Строка в файле. </param>
		/// <returns> Код ошибки. </returns>
		public ErrorCodes AddLine(FileLineData lineData)
		{
			if(lineList == null)
			{
				return ErrorCodes.GenericError;
			}
			// A null entry is refused here, but AddLines does not filter nulls out of its input.
			if(lineData == null)
			{
				return ErrorCodes.GenericError;
			}
			try
			{
				lineList.Add(lineData);
			}
			catch(Exception exc)
			{
				Logger.LogException(exc);
				return ErrorCodes.GenericError;
			}
			return ErrorCodes.NoError;
		}//AddLine
		/// <summary>
		/// Добавить новые строки.
		/// </summary>
		/// <param name="lines"> Строки. </param>
		/// <returns> Код ошибки. </returns>
		public ErrorCodes AddLines(System.Collections.Generic.IEnumerable<FileLineData> lines)
		{
			if(lineList == null)
			{
				return ErrorCodes.GenericError;
			}
			if(lines == null)
			{
				return ErrorCodes.GenericError;
			}
			try
			{
				// Appends every item of lines, nulls included, in the order enumerated. Any
				// exception is logged and reported as GenericError.
				lineList.AddRange(lines);
			}
			catch(Exception exc)
			{
				Logger.LogException(exc);
				return ErrorCodes.GenericError;
			}
			return ErrorCodes.NoError;
		}//AddLines
		/// <summary>
		/// Получить текущую длину списка.
		/// </summary>
		/// <returns> Текущая длина. </returns>
		public int GetCount()
		{
			// A destroyed list counts as empty, so loops bounded by GetCount run zero times.
			if(lineList == null)
			{
				return 0;
			}
			return lineList.Count;
		}//GetCount
		/// <summary>
		/// Получить указатель на данные строки по индексу.
		/// </summary>
		/// <param name="index"> Индекс строки. </param>
		/// <returns> Данные строки. </returns>
		public FileLineData GetAt(int index)
		{
			if(lineList == null)
			{
				return null;
			}
			try
			{
				// No explicit bounds check is made. An index outside 0..Count-1 makes the List
				// indexer throw, and the catch below turns that into null.
				return lineList[index];
			}
			catch(Exception exc)
			{
				// The out-of-range exception is logged each time, unlike GetLineDataForIndex,
				// which returns null silently.
				Logger.LogException(exc);
				return null;
			}
		}//GetAt
		/// <summary>
		/// Массив.
		/// </summary>
		private System.Collections.Generic.List<FileLineData> lineList = null;

	}//FileLinesList
	#endregion -------- СПИСОК СТРОК В ФАЙЛЕ --------
	#region -------- ДАННЫЕ ПО ФАЙЛУ (Ссылки на параметры, на данные, код операции) --------
	/// <summary>
	/// Holds two FileData references, fd and fd_Item, together with the reason for the change; both
	/// references are stored as given.
	/// </summary>
	public class ChangeFileEventArgs : EventArgs
	{
		public FileData fd;
		public FileEventReasons reason;
		public FileData fd_Item;
		public ChangeFileEventArgs(FileData fd, FileEventReasons reason,
			FileData fd_Item)
		{
			this.fd = fd;
			this.reason = reason;
			this.fd_Item = fd_Item;
		}
	}
	#endregion -------- ДАННЫЕ ПО ФАЙЛУ (Ссылки на параметры, на данные, код операции) --------
	#region -------- ВЫБРАННЫЙ ФАЙЛ ИЗМЕНИЛСЯ --------
	/// <summary>
	/// Carries only the newly selected file's FileData reference, stored as given.
	/// </summary>
	public class ChangeSelectedFileEventArgs : EventArgs
	{
		public FileData fd;
		public ChangeSelectedFileEventArgs(FileData fd)
		{
			this.fd = fd;
		}
	}
	#endregion -------- ВЫБРАННЫЙ ФАЙЛ ИЗМЕНИЛСЯ --------
	#endregion -------- СТРУКТУРЫ ДАННЫХ ФАЙЛОВОЙ СИСТЕМЫ --------
}//EvvaVo
