/*
 * Fills a WinForms tree with diagnostic readings from an NC communication client: per-client
 * request and event counters, channel state, drive counters and per-drive flag summaries. Every
 * visible value is written through SetTreeNodeText, which finds a child node by its key (the node
 * Name) and either updates its text or adds it, so calling the Set...ToTree methods again on each
 * refresh updates the same nodes in place instead of stacking duplicates. The channel and drive
 * list methods rebuild their child list only when the count of entries changes, then refresh each
 * child by its numbered key. SetClientInfoToTree also decodes the raw bytes of the last request
 * according to the object type it targets.
 */
using System;
using System.Windows.Forms;
using EvvaVo;
using System.Drawing;
using PcNcCommClient;

namespace WinNcTestApp
{
	/// <summary>
	/// Предоставляет способы работы с контролом TreeView.
	/// </summary>
	public sealed class LabTreeViewUtilities
	{
		/// <summary>
		/// Устанавливает при необходимости новый текст для ветви дерева.
		/// </summary>
		/// <param name="node">Ветвь.</param>
		/// <param name="key">Ключ, по которому надо находить ветвь.</param>
		/// <param name="text">Устанавливаемый текст.</param>
		/// <returns>Ветвь.</returns>
		public static TreeNode SetTreeNodeText( TreeNode node, string key, string text )
		{
			// IndexOfKey matches the child's Name, which Nodes.Add(key, text) sets, so a key added
			// once is found on every later call. The text is assigned only when it differs, so an
			// unchanged reading leaves the node untouched. The found or newly created node is
			// returned, so callers can hang further children on it.
			TreeNode int_node = null;
			int index = 0;

			//присвоим при необходимости текст
			index = node.Nodes.IndexOfKey( key );
			if( index >= 0 )
			{
				int_node = node.Nodes[index];
				if( int_node.Text != text )
					int_node.Text = text;
			}
			else
			{
				int_node = node.Nodes.Add( key, text );
			}

			return int_node;
		}

		/// <summary>
		/// Устанавливает при необходимости новый текст для ветви дерева.
		/// </summary>
		/// <param name="node">Ветвь.</param>
		/// <param name="key">Ключ, по которому надо находить ветвь.</param>
		/// <param name="text">Устанавливаемый текст.</param>
		/// <param name="tag">Устанавливаемый data.</param>
		/// <returns>Ветвь.</returns>
		public static TreeNode SetTreeNodeText( TreeNode node, string key, string text, object tag )
		{
			// Same find-or-add rule as the overload above, but the whole step sits in a try with
			// an empty catch, so a failure (for example a null node) is swallowed and the method
			// returns whatever int_node held at that moment, which is null if the failure came
			// before the lookup or the add finished.
			TreeNode int_node = null;
			int index = 0;

			try
			{
				//присвоим при необходимости текст
				index = node.Nodes.IndexOfKey( key );
				if( index >= 0 )
				{
					int_node = node.Nodes[index];
					if( int_node.Text != text )
						int_node.Text = text;
				}
				else
				{
					int_node = node.Nodes.Add( key, text );
				}
				// Tag is overwritten on every call, for both found and new nodes, even when the
				// text did not change; passing null clears it.
				int_node.Tag = tag;
			}
			catch{
			}

			return int_node;
		}

		/// <summary>
		/// Устанавливает при необходимости новый текст для ветви дерева.
		/// </summary>
		/// <param name="treeView">TreeView.</param>
		/// <param name="key">Ключ, по которому надо находить ветвь.</param>
		/// <param name="text">Устанавливаемый текст.</param>
		/// <returns>Ветвь.</returns>
		public static TreeNode SetTreeNodeTextRoot( TreeView treeView, string key, string text )
		{
			// Works on the TreeView's top-level Nodes instead of a node's children, with the same
			// find-or-add rule, so it creates or refreshes root entries by key.
			TreeNode int_node = null;
			int index = 0;

			//присвоим при необходимости текст
			index = treeView.Nodes.IndexOfKey( key );
			if( index >= 0 )
			{
				int_node = treeView.Nodes[index];
				if( int_node.Text != text )
					int_node.Text = text;
			}
			else
			{
				int_node = treeView.Nodes.Add( key, text );
			}

			return int_node;
		}

		/// <summary>
		/// Устанавливает при необходимости новый текст для ветви дерева.
		/// </summary>
		/// <param name="treeView">TreeView.</param>
		/// <param name="key">Ключ, по которому надо находить ветвь.</param>
		/// <param name="text">Устанавливаемый текст.</param>
		/// <param name="tag">Устанавливаемый data.</param>
		/// <returns>Ветвь.</returns>
		public static TreeNode SetTreeNodeTextRoot( TreeView treeView, string key, string text, object tag )
		{
			// Root-level counterpart of the tag overload: the lookup, text update and Tag
			// assignment are guarded by an empty catch, so the return value can be null after a
			// failure.
			TreeNode int_node = null;
			int index = 0;

			try
			{
				//присвоим при необходимости текст
				index = treeView.Nodes.IndexOfKey( key );
				if( index >= 0 )
				{
					int_node = treeView.Nodes[index];
					if( int_node.Text != text )
						int_node.Text = text;
				}
				else
				{
					int_node = treeView.Nodes.Add( key, text );
				}
				int_node.Tag = tag;
			}
			catch{
			}

			return int_node;
		}

		/// <summary>
		/// Устанавливает BackColor, если он отличается.
		/// </summary>
		/// <param name="node">Ветвь.</param>
		/// <param name="bk_color">Цвет.</param>
		public static void SetTreeNodeBackColor( TreeNode node, Color bk_color )
		{
			try
			{
				// The colour is compared first and written only on a change; any exception,
				// including a null node, is swallowed.
				if( node.BackColor != bk_color )
					node.BackColor = bk_color;
			}
			catch{
			}
		}

		/// <summary>
		/// Устанавливает информацию о запросах в ветвь дерева.
		/// </summary>
		/// <param name="request_node">Ветвь.</param>
		/// <param name="request">Информация о запросах.</param>
		public static void SetRequestInfoToTree( TreeNode request_node, NC_Request_Info_Data_t request )
		{
			//кол-во
			SetTreeNodeText( request_node, "req_count_key", "Кол-во " + request.RequestCounter.ToString() );
			// Each counter lives under its own fixed key, so every refresh overwrites the same
			// four children. "G3" keeps three significant digits: 12.3456 prints as 12.3 and
			// 1234.5 as 1.23E+03.
			SetTreeNodeText( request_node, "req_err_count_key", "Ошибок " + request.ErrorCounter.ToString() );
			SetTreeNodeText( request_node, "req_in_data_key", "В ядро, МБ " + request.InDataCounterMB.ToString( "G3" ) );
			SetTreeNodeText( request_node, "req_out_data_key", "Из ядра, МБ " + request.OutDataCounterMB.ToString( "G3" ) );
		}
		/// <summary>
		/// Устанавливает информацию о клиенте в ветвь дерева.
		/// </summary>
		/// <param name="client_node">Ветвь.</param>
		/// <param name="infoClientData">Информация о клиенте.</param>
		public static void SetClientInfoToTree( TreeNode client_node, NC_Client_Info_Data_t infoClientData )
		{
			// Writes the client's readings under client_node in a fixed order: connection
			// counters, last request header, its raw bytes and decoded form, the per-group request
			// statistics, then the asynchronous message counters. index and int_str are reused as
			// scratch for several steps.
			int index = 0;
			string int_str = "";

			//кол-во подключений-отключений
			SetTreeNodeText( client_node, "connect_counter_key", "Подключений " + infoClientData.ConnectCounter.ToString() );
			SetTreeNodeText( client_node, "disconnect_counter_key", "Отключений " + infoClientData.DisonnectCounter.ToString() );

			//последний запрос
			SetTreeNodeText( client_node, "last_req_type_key", "Посл.запрос (объект) " + infoClientData.LastReqInfo.Type.ToString() );
			SetTreeNodeText( client_node, "last_req_kind_key", "Посл.запрос (вид) " + infoClientData.LastReqInfo.Kind.ToString() );
			// Builds a hex dump of the last request bytes, each as 0xNN followed by a space; bytes
			// {0x01, 0xA0} give "0x01 0xA0 ", and an empty array gives an empty string.
			for( index = 0; index < infoClientData.LastReqData.Length; index++ )
			{
				int_str += "0x" + infoClientData.LastReqData[index].ToString( "X2" );
				int_str += " ";
			}
			SetTreeNodeText( client_node, "last_req_data_key", "Посл.запрос (данные) " + int_str );

			//распакуем последний запрос
			int_str = "Посл.запрос (тип) ";
			// b_pack_get becomes true only when the object type is one of the cases below and the
			// byte array is long enough for that case's fields; otherwise the decoded line shows
			// "---". The length checks keep BitConverter from being asked to read past the end of
			// the array, which it rejects with an exception.
			bool b_pack_get = false;
			if( infoClientData.LastReqData.Length > 0 )
			{
				//если пакет цел
				switch( infoClientData.LastReqInfo.Type )
				{
					case NcObjectType.Server:
						if( infoClientData.LastReqData.Length >= 2 )
						{
							// Server layout: a 2-byte request type at offset 0, read in the
							// machine's byte order as BitConverter does. On a little-endian host
							// bytes {0x05, 0x00} give 5; an undefined enum value prints as its
							// number.
							NcServerRequestType ServerRTState = (NcServerRequestType)BitConverter.ToUInt16( infoClientData.LastReqData, 0 );
							int_str += ServerRTState.ToString();
							b_pack_get = true;
						}
						break;
					case NcObjectType.Channel:
						if( infoClientData.LastReqData.Length >= 6 )
						{
							NcChannelRequestType ChanRTState = (NcChannelRequestType)BitConverter.ToInt16( infoClientData.LastReqData, 0 );
							// Channel layout: a 2-byte request type at offset 0 followed by a
							// 4-byte index at offset 2, hence the 6-byte minimum.
							int pool_index = (int)BitConverter.ToInt32( infoClientData.LastReqData, 0 + 2 );
							int_str += "канал № " + pool_index.ToString() + ", " + ChanRTState.ToString();
							b_pack_get = true;
						}
						break;
					case NcObjectType.Axis:
						if( infoClientData.LastReqData.Length >= 6 )
						{
							// Axis requests use the same 6-byte layout as channel requests: type
							// at offset 0, index at offset 2.
							NcAxisRequestType AxisRTState = (NcAxisRequestType)BitConverter.ToUInt16( infoClientData.LastReqData, 0 );
							int pool_index = (int)BitConverter.ToInt32( infoClientData.LastReqData, 0 + 2 );
							int_str += "ось (индекс) " + pool_index.ToString() + ", " + AxisRTState.ToString();
							b_pack_get = true;
						}
						break;
					case NcObjectType.File:
						if( infoClientData.LastReqData.Length >= 2 )
						{
							NcFileRequestType FileRTState = (NcFileRequestType)BitConverter.ToUInt16( infoClientData.LastReqData, 0 );
							int_str += FileRTState.ToString();
							b_pack_get = true;
						}
						break;
					case NcObjectType.PLC:
						if( infoClientData.LastReqData.Length >= 16 )
						{
							// PLC layout: four consecutive 4-byte fields at offsets 0, 4, 8 and 12
							// (device type, data kind, data type, address), hence at least 16
							// bytes.
							PlcDeviceTypes DeviceType = (PlcDeviceTypes)BitConverter.ToUInt32( infoClientData.LastReqData, 0 );
							PlcDataKinds DataKind = (PlcDataKinds)BitConverter.ToUInt32( infoClientData.LastReqData, 0 + 4 );
							PlcDataTypes DataType = (PlcDataTypes)BitConverter.ToUInt32( infoClientData.LastReqData, 0 + 8 );
							uint DataAddr = BitConverter.ToUInt32( infoClientData.LastReqData, 0 + 12 );
							int_str += DeviceType.ToString() + ", " + DataKind.ToString() + ", " + DataType.ToString() + ", addr. " + DataAddr.ToString();
							b_pack_get = true;
						}
						break;
					case NcObjectType.Driver:
						if( infoClientData.LastReqData.Length >= 4 )
						{
							// Driver layout: two 2-byte fields at offsets 0 and 2, hence the
							// 4-byte minimum.
							NcDriverRequestType DriverRTType = (NcDriverRequestType)BitConverter.ToUInt16( infoClientData.LastReqData, 0 );
							NcDriverType DriverType = (NcDriverType)BitConverter.ToUInt16( infoClientData.LastReqData, 0 + 2 );
							int_str += DriverRTType.ToString() + ", " + DriverType.ToString();
							b_pack_get = true;
						}
						break;
				}
			}
			if( b_pack_get )
				SetTreeNodeText( client_node, "last_req_data_unpack_key", int_str );
			else
				SetTreeNodeText( client_node, "last_req_data_unpack_key", "---" );
			
			//запросы
			index = client_node.Nodes.IndexOfKey( "all_req_info_key" );
			// Each request group child is looked up by key; when it exists its four counters are
			// refreshed through SetRequestInfoToTree, but when it is missing it is only created
			// with its caption, so that group's counters first appear on the following call.
			if( index >= 0 )
				SetRequestInfoToTree( client_node.Nodes[index], infoClientData.AllReqInfo );
			else
				client_node.Nodes.Add( "all_req_info_key", "Все запросы" );
			index = client_node.Nodes.IndexOfKey( "server_req_info_key" );
			if( index >= 0 )
				SetRequestInfoToTree( client_node.Nodes[index], infoClientData.ServerReqInfo );
			else
				client_node.Nodes.Add( "server_req_info_key", "Запросы сервера" );
			index = client_node.Nodes.IndexOfKey( "channel_req_info_key" );
			if( index >= 0 )
				SetRequestInfoToTree( client_node.Nodes[index], infoClientData.ChanReqInfo );
			else
				client_node.Nodes.Add( "channel_req_info_key", "Запросы каналов" );
			index = client_node.Nodes.IndexOfKey( "axis_req_info_key" );
			if( index >= 0 )
				SetRequestInfoToTree( client_node.Nodes[index], infoClientData.AxisReqInfo );
			else
				client_node.Nodes.Add( "axis_req_info_key", "Запросы осей" );
			index = client_node.Nodes.IndexOfKey( "files_req_info_key" );
			if( index >= 0 )
				SetRequestInfoToTree( client_node.Nodes[index], infoClientData.FilesReqInfo );
			else
				client_node.Nodes.Add( "files_req_info_key", "Запросы файлов" );
			index = client_node.Nodes.IndexOfKey( "plc_req_info_key" );
			if( index >= 0 )
				SetRequestInfoToTree( client_node.Nodes[index], infoClientData.PlcReqInfo );
			else
				client_node.Nodes.Add( "plc_req_info_key", "Запросы PLC" );
			index = client_node.Nodes.IndexOfKey( "driver_req_info_key" );
			if( index >= 0 )
				SetRequestInfoToTree( client_node.Nodes[index], infoClientData.DriverReqInfo );
			else
				client_node.Nodes.Add( "driver_req_info_key", "Запросы драйвера" );
			// This repeats the driver group lookup; because the block above has just created the
			// node if it was missing, this pass finds it and fills its counters on the same call.
			index = client_node.Nodes.IndexOfKey( "driver_req_info_key" );
			if( index >= 0 )
				SetRequestInfoToTree( client_node.Nodes[index], infoClientData.DriverReqInfo );
			else
				client_node.Nodes.Add( "driver_req_info_key", "Запросы драйвера" );

			//асинхронные каналы
			if( infoClientData.AsyncBusy )
				int_str = "Асинхр. канал занят";
			else
				int_str = "Асинхр. канал не занят";
			// The busy flag is shown as one of two fixed captions under a single key, so the
			// node's text flips between them rather than adding nodes.
			SetTreeNodeText( client_node, "async_busy_key", int_str );
			//кол-во асинхронных сообщ. всего
			SetTreeNodeText( client_node, "async_counter_key", "Всего асинхр. сообщ. " + infoClientData.AllEvCounter.ToString() );
			// The asynchronous event section pairs a message count with a data volume in MB for
			// all events, then per server, channel, axis, file and PLC source, each under its own
			// key and with MB values formatted by "G3".
			SetTreeNodeText( client_node, "async_counter_data_key", "Всего асинхр. данных, МБ " + infoClientData.AllEvDataCounterMB.ToString( "G3" ) );
			//кол-во асинхронных сообщ. сервера
			SetTreeNodeText( client_node, "server_async_counter_key", "Сервер - асинхр. сообщ. " + infoClientData.ServerEvCounter.ToString() );
			SetTreeNodeText( client_node, "server_async_counter_data_key", "Сервер - асинхр. данных, МБ " + infoClientData.ServerEvDataCounterMB.ToString( "G3" ) );
			SetTreeNodeText( client_node, "server_x_async_counter_data_key", "Сервер - асинхр. X данных, МБ " + infoClientData.ServerEvXDataCounterMB.ToString( "G3" ) );
			//кол-во асинх. сообщ. каналов
			SetTreeNodeText( client_node, "chan_async_counter_key", "Канал - асинхр. сообщ. " + infoClientData.ChanEvCounter.ToString() );
			SetTreeNodeText( client_node, "chan_async_counter_data_key", "Канал - асинхр. данных, МБ " + infoClientData.ChanEvDataCounterMB.ToString( "G3" ) );
			//кол-во асинх. сообщ. осей
			SetTreeNodeText( client_node, "axis_async_counter_key", "Оси - асинхр. сообщ. " + infoClientData.AxisEvCounter.ToString() );
			SetTreeNodeText( client_node, "axis_async_counter_data_key", "Оси - асинхр. данных, МБ " + infoClientData.AxisEvDataCounterMB.ToString( "G3" ) );
			//кол-во асинх. сообщ. файлов
			SetTreeNodeText( client_node, "files_async_counter_key", "Файлы - асинхр. сообщ. " + infoClientData.FilesEvCounter.ToString() );
			SetTreeNodeText( client_node, "files_async_counter_data_key", "Файлы - асинхр. данных, МБ " + infoClientData.FilesEvDataCounterMB.ToString( "G3" ) );
			//PLC
			SetTreeNodeText( client_node, "plc_async_counter_key", "ПЛК - асинхр. сообщ. " + infoClientData.PlcEvCounter.ToString() );
			SetTreeNodeText( client_node, "plc_async_counter_data_key", "ПЛК - асинхр. данных, МБ " + infoClientData.PlcEvDataCounterMB.ToString( "G3" ) );
		}
		/// <summary>
		/// Устанавливает информацию о канале в ветвь дерева.
		/// </summary>
		/// <param name="channel_node">Ветвь.</param>
		/// <param name="infoChanData">Информация о канале.</param>
		public static void SetChanInfoToTree( TreeNode channel_node, NC_Channel_Info_Data_t infoChanData )
		{
			// Each channel field is written under its own fixed key beneath channel_node, so
			// repeated calls refresh the same children; booleans print via ToString as True or
			// False.
			SetTreeNodeText( channel_node, "chan_mode_key", "Режим " + infoChanData.ChannelMode.ToString() );
			SetTreeNodeText( channel_node, "chan_state_key", "Состояние " + infoChanData.ChannelState.ToString() );
			// File positions go through GetStringFilepos, which yields the label followed by "
			// ---" when the stack level is negative.
			SetTreeNodeText( channel_node, "chan_filepos_drv_out_key", GetStringFilepos( infoChanData.DrvOutFilepos, "drv out" ) );
			SetTreeNodeText( channel_node, "chan_filepos_drv_in_key", GetStringFilepos( infoChanData.DrvInFilepos, "drv in" ) );
			SetTreeNodeText( channel_node, "chan_filepos_trans_key", GetStringFilepos( infoChanData.TransFilepos, "trans" ) );
			SetTreeNodeText( channel_node, "chan_filepos_preproc_key", GetStringFilepos( infoChanData.PreprocFilepos, "preproc" ) );
			SetTreeNodeText( channel_node, "chan_tick_key", "Тиков " + infoChanData.OnTickCounter.ToString() );
			SetTreeNodeText( channel_node, "chan_last_mcmd_key", "Последняя мкмд " + infoChanData.LastCmdCode.ToString() );
			SetTreeNodeText( channel_node, "chan_mcmd_to_drv_key", "Мкмд в драйвер " + infoChanData.McmdToDrvCounter.ToString() );
			SetTreeNodeText( channel_node, "chan_mcmd_to_drv_err_key", "Мкмд в драйвер (ошибки) " + infoChanData.McmdToDrvErrCounter.ToString() );
			SetTreeNodeText( channel_node, "chan_mcmd_from_drv_key", "Мкмд из драйвера " + infoChanData.McmdFromDrvCounter.ToString() );
			SetTreeNodeText( channel_node, "chan_mcmd_from_drv_err_key", "Мкмд из драйвера (ошибки) " + infoChanData.McmdFromDrvErrCounter.ToString() );
			SetTreeNodeText( channel_node, "perpro_thread_counter_key", "Циклов потока препроцессора " + infoChanData.PreproThreadCounter.ToString() );
			SetTreeNodeText( channel_node, "perpro_counter_key", "Циклов препроцессора " + infoChanData.PreproCounter.ToString() );
			SetTreeNodeText( channel_node, "interpr_thread_counter_key", "Циклов потока интерпретатора " + infoChanData.InterpretatorThreadCounter.ToString() );
			SetTreeNodeText( channel_node, "interpr_counter_key", "Циклов интерпретатора " + infoChanData.InterpretatorCounter.ToString() );
			SetTreeNodeText( channel_node, "trans_thread_counter_key", "Циклов потока транслятора " + infoChanData.TranslatorThreadCounter.ToString() );
			SetTreeNodeText( channel_node, "trans_counter_key", "Циклов транслятора " + infoChanData.TranslatorCounter.ToString() );
			SetTreeNodeText( channel_node, "interpol_thread_counter_key", "Циклов потока интерполятора " + infoChanData.InterpolatorThreadCounter.ToString() );
			SetTreeNodeText( channel_node, "interpol_counter_key", "Циклов интерполятора " + infoChanData.InterpolatorCounter.ToString() );
			SetTreeNodeText( channel_node, "drv_feedback_thread_counter_key", "Циклов потока запросов мкмд драйвера " + infoChanData.DriverFeedbackThreadCounter.ToString() );
			SetTreeNodeText( channel_node, "drv_feedback_counter_key", "Запросов мкмд драйвера " + infoChanData.DriverFeedbackCounter.ToString() );
			SetTreeNodeText( channel_node, "isIsoStopped_key", "Интерпретатор задержан " + infoChanData.IsIsoStopped.ToString() );
			SetTreeNodeText( channel_node, "isIsoPipeEmpty_key", "Конвейер интерпретатора пуст " + infoChanData.IsIsoPipeEmpty.ToString() );
			SetTreeNodeText( channel_node, "canBeAxesManualMoved_key", "Оси можно двигать вручную " + infoChanData.CanBeAxesManualMoved.ToString() );
			SetTreeNodeText( channel_node, "mustBeSyncIso_key", "Надо синхронизировать интерпретатор " + infoChanData.MustBeSyncIso.ToString() );
			SetTreeNodeText( channel_node, "activeM_key", "Активная М " + infoChanData.ActiveM.ToString() );
			SetTreeNodeText( channel_node, "areIpdAxesStopped", "Программные оси остановлены " + infoChanData.AreIpdAxesStopped.ToString() );
			SetTreeNodeText( channel_node, "feed", "Подача " + infoChanData.Feed.ToString() );
			SetTreeNodeText( channel_node, "path", "Путь " + infoChanData.Path.ToString() );
			SetTreeNodeText( channel_node, "time", "Время " + infoChanData.StringTime );
			SetTreeNodeText( channel_node, "percent", "% УП " + infoChanData.WorkPercent.ToString() );
			//объём
			string int_str = "";
			// Sizes above 1024 bytes get a scaled figure appended: up to 1048576 in KB, above that
			// in MB, printed with "F3". The quotient is computed in McmdSize's own type before it
			// is stored as float; 2048 gives 2 and " (2.000 KB)". Sizes of 1024 or less append
			// nothing.
			if( infoChanData.McmdSize > 1024 )
			{
				if( infoChanData.McmdSize <= 1048576 )
				{//если число Кб
					float int_Kbmcmd_data = infoChanData.McmdSize / 1024;
					int_str = " (" + int_Kbmcmd_data.ToString( "F3" ) + " КБ)";
				}
				else
				{//если число Мб
					float int_Mbmcmd_data = infoChanData.McmdSize / 1048576;
					int_str = " (" + int_Mbmcmd_data.ToString( "F3" ) + " МБ)";
				}
			}
			// "G3" keeps three significant digits of the raw byte count, so 2048 prints as
			// 2.05E+03 and is followed by the scaled figure built above.
			SetTreeNodeText( channel_node, "mcmd_size", "Объём микрокоманд " + infoChanData.McmdSize.ToString( "G3" ) + " байт" + int_str );
		}
		/// <summary>
		/// Устанавливает информацию о каналах в ветвь дерева.
		/// </summary>
		/// <param name="channels_node">Ветвь.</param>
		/// <param name="infoChannelsData">Информация о каналах.</param>
		public static void SetChannelsInfoToTree( TreeNode channels_node, NcInfoChanData infoChannelsData )
		{
			// When the number of children differs from the channel count, all children are cleared
			// and recreated as chan_key_1 to chan_key_N, which also discards their detail nodes
			// until SetChanInfoToTree adds them again. With 2 children and 3 channels the list is
			// rebuilt to three; with a count of 0 it is emptied and nothing is refreshed.
			int channum = 0;
			int index = 0;
			
			//если не совпадают кол-ва каналов - перестроим
			if( channels_node.Nodes.Count != infoChannelsData.Count )
			{
				channels_node.Nodes.Clear();
				for( channum = 1; channum <= infoChannelsData.Count; channum++ )
					channels_node.Nodes.Add( "chan_key_" + channum.ToString(), "Канал " + channum.ToString() );
			}
			//обновим информацию
			for( channum = 1; channum <= infoChannelsData.Count; channum++ )
			{
				// Keys are numbered from 1 while GetAt is zero-based, so chan_key_3 shows entry 2.
				index = channels_node.Nodes.IndexOfKey( "chan_key_" + channum.ToString() );
				if( index >= 0 )
					SetChanInfoToTree( channels_node.Nodes[index], infoChannelsData.GetAt( channum - 1 ) );
			}
		}
		/// <summary>
		/// Устанавливает информацию о приводе ЧПУ в ветвь дерева.
		/// </summary>
		/// <param name="drive_node">Ветвь.</param>
		/// <param name="infoDriveData">Информация о приводе ЧПУ.</param>
		public static void SetDriveNcInfoToTree( TreeNode drive_node, NC_Drive_Info_Data_t infoDriveData )
		{
			// Single counters get one node each; related counters are joined into one line, so act
			// 5 with 4 successes and deact 2 with 2 successes show as "Act 5 (4), deact 2 (2)".
			string int_str = "";
			SetTreeNodeText( drive_node, "cycle_counter_key", "Циклов Drive::Cycle() " + infoDriveData.cycle_counter.ToString() );
			SetTreeNodeText( drive_node, "set_cmd_values_counter_key", "SetCmdValues " + infoDriveData.set_cmd_values_counter.ToString() );
			SetTreeNodeText( drive_node, "get_cmd_values_counter_key", "GetCmdValues " + infoDriveData.get_cmd_values_counter.ToString() );
			SetTreeNodeText( drive_node, "set_cur_values_counter_key", "SetCurValues " + infoDriveData.set_cur_values_counter.ToString() );
			SetTreeNodeText( drive_node, "get_cur_values_counter_key", "GetCurValues " + infoDriveData.get_cur_values_counter.ToString() );
			int_str = "Act " + infoDriveData.act_counter.ToString();
			int_str += " (" + infoDriveData.success_act_counter.ToString() + ")";
			int_str += ", deact " + infoDriveData.deact_counter.ToString();
			int_str += " (" + infoDriveData.success_deact_counter.ToString() + ")";
			SetTreeNodeText( drive_node, "act_key", int_str );
			int_str = "InitStartPos " + infoDriveData.init_start_pos_counter.ToString();
			int_str += ", SetReady " + infoDriveData.set_ready_counter.ToString();
			int_str += ", started " + infoDriveData.started.ToString();
			SetTreeNodeText( drive_node, "start_key", int_str );
			int_str = "Enable " + infoDriveData.enable_counter.ToString();
			int_str += ", disable " + infoDriveData.disable_counter.ToString();
			SetTreeNodeText( drive_node, "enable_key", int_str );
			SetTreeNodeText( drive_node, "get_reg_cmd_values_counter_key", "GetRegCmdValues " + infoDriveData.get_reg_cmd_values_counter.ToString() );
			int_str = "Reserve " + infoDriveData.reserve1.ToString();
			int_str += " " + infoDriveData.reserve2.ToString();
			int_str += " " + infoDriveData.reserve3.ToString();
			int_str += " " + infoDriveData.reserve.ToString();
			SetTreeNodeText( drive_node, "reserve_key", int_str );
		}
		/// <summary>
		/// Устанавливает информацию о приводах ЧПУ в ветвь дерева.
		/// </summary>
		/// <param name="drives_node">Ветвь.</param>
		/// <param name="infoDrivesData">Информация о приводах ЧПУ.</param>
		public static void SetDrivesInfoToTree( TreeNode drives_node, NcDrivesInfoData infoDrivesData )
		{
			// Same rebuild-on-count-change rule as the channel list, using the length of the
			// drives array and keys drive_key_1 to drive_key_N, with key N showing drives[N - 1].
			int drnum = 0;
			int index = 0;
			
			//если не совпадают кол-ва приводов - перестроим
			if( drives_node.Nodes.Count != infoDrivesData.drives.Length )
			{
				drives_node.Nodes.Clear();
				for( drnum = 1; drnum <= infoDrivesData.drives.Length; drnum++ )
					drives_node.Nodes.Add( "drive_key_" + drnum.ToString(), "Привод " + drnum.ToString() );
			}
			//обновим информацию
			for( drnum = 1; drnum <= infoDrivesData.drives.Length; drnum++ )
			{
				index = drives_node.Nodes.IndexOfKey( "drive_key_" + drnum.ToString() );
				if( index >= 0 )
					SetDriveNcInfoToTree( drives_node.Nodes[index], infoDrivesData.drives[drnum - 1] );
			}
		}

		/// <summary>
		/// Возвращает строку состояния позиции в программе.
		/// </summary>
		/// <param name="filepos">Позиция.</param>
		/// <param name="addText">Доп. текст в начале.</param>
		/// <returns>Строка.</returns>
		public static string GetStringFilepos( NC_Channel_Filepos_t filepos, string addText )
		{
			// A negative stack level means there is no position to show: StackLevel -1 with
			// addText "trans" gives "trans ---". Otherwise position 120, file index 0 and stack
			// level 1 give "trans Позиция 120, Инд. файла 0, Ур. стека 1".
			string res = addText;

			if( filepos.StackLevel < 0 )
			{
				res += " ---";
				return res;
			}
			
			res += " Позиция " + filepos.Filepos.ToString();
			res += ", Инд. файла " + filepos.FileIndex.ToString();
			res += ", Ур. стека " + filepos.StackLevel.ToString();
			
			return res;
		}
		/// <summary>
		/// Устанавливает информацию о приводе в ветвь дерева.
		/// </summary>
		/// <param name="parentNode">Родительская ветвь.</param>
		/// <param name="dr_index">Индекс привода.</param>
		/// <param name="oper_data">Оперативные данные привода.</param>
		/// <param name="base_data">Базовые данные привода.</param>
		/// <param name="client">Клиент.</param>
		public static void SetDriveInfoToTree( TreeNode parentNode, UInt16 dr_index, DRIVE_OPER_DATA_T oper_data, DRIVE_BASE_DATA_T base_data, AbstractCommClient client )
		{
			// Builds two summary lines for one drive and stores them under the fixed keys
			// drv_prop_key and drv_prop2_key of parentNode. The first line is the drive number and
			// type followed by flag tokens; the second covers channel, command mode, bound axes,
			// master or slave role and reference state.
			string props_str = "";

			//свойства привода
			props_str = "";
			props_str += "#" + dr_index.ToString();
			props_str += " " + EnumUtilities.GetDevHandlerString( base_data.drive_type );
			if( oper_data.Active )
				props_str += " Act+";
			else
				props_str += " Act-";
			if( oper_data.Enabled )
				props_str += " En+";
			else
				props_str += " En-";
			if( oper_data.Ready )
				props_str += " Rd+";
			else
				props_str += " Rd-";
			// Motion and frequency are packed into two characters: S if stopped or V otherwise,
			// then = if the frequency is reached or ~ otherwise, so a running drive at its target
			// frequency ends its flags with " V=".
			if( oper_data.StopReached )
				props_str += " S";
			else
				props_str += " V";
			if( oper_data.FrequencyReached )
				props_str += "=";
			else
				props_str += "~";
			if( oper_data.EmergencyStopped )
				props_str += " EmSt";
			SetTreeNodeText( parentNode, "drv_prop_key", props_str );

			//свойства 2 привода
			props_str = "";
			props_str += " Ch " + base_data.chan_num.ToString();
			props_str += " " + EnumUtilities.GetDriveCmdModeString( oper_data.drive_cmd_mode );
			// Axes are listed only when a client with a non-empty axis list is given; null entries
			// and axes bound to other drive indices are skipped. One axis named X with index 0
			// bound to this drive gives " Axes [X (#0), ]", and no matching axis gives " Axes [
			// ]".
			if( client != null && client.AxesList != null && client.AxesList.GetCount() > 0 )
			{
				props_str += " Axes [";
				foreach( AbstractAxis axis in client.AxesList )
				{
					if( axis == null )
						continue;
					if( axis.DriveIndex != dr_index )
						continue;
					if( String.IsNullOrEmpty( axis.Name ) == false )
						props_str += axis.Name;
					props_str += " (#" + axis.Index.ToString() + "),";
				}
				props_str += " ]";
			}
			// master_num 0 marks a master; any other value is shown minus one as the master's
			// number, so master_num 3 prints "Slave (#2)".
			if( base_data.master_num == 0 )
				props_str += " Master";
			else
				props_str += " Slave (#" + ( base_data.master_num - 1 ).ToString() + ")";
			if( oper_data.Referred )
				props_str += " Ref+";
			else
				props_str += " Ref-";
			SetTreeNodeText( parentNode, "drv_prop2_key", props_str );
		}
	}
}
