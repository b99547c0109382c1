using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using EvvaVo;

namespace WinNc
{
	/// <summary>
	/// One connected client: its index, its async socket and its open spec-file transfer.
	/// </summary>
	class Connection
	{
		public readonly int Id;
		public TcpClient Sync;
		public TcpClient Async;
		public byte[] SpecBuffer;
		public string SpecReadName;
		public bool SpecMp;

		public Connection(int id)
		{
			Id = id;
		}
	}

	/// <summary>
	/// The kept state and the answers. Every request is handled under one lock. Two channels (the
	/// first active on the panel), their axes and runs (Channels.cs). Values that the kernel does
	/// not compute are kept as the bytes that a client set, keyed by request, and read back from
	/// there; a value never set reads as zeros. A request type that the protocol enums do not name,
	/// a driver request other than a variable command or any other object type answers an error.
	/// </summary>
	partial class Kernel
	{
		const int ChannelCount = 2;
		const int AxesCount = 4;
		/// <summary>
		/// Zeros after a kept value, so that every reader of a fixed layout (values, version words,
		/// marshalled structs) finds its bytes.
		/// </summary>
		const int ValuePadding = 4096;

		public readonly NcFiles Files;
		readonly DateTime started = DateTime.UtcNow;
		readonly List<Connection> connections = new List<Connection>();
		readonly byte[][] clients = new byte[PcNcConstants.MaxConnectedClients_C][];
		readonly Dictionary<string, byte[]> values = new Dictionary<string, byte[]>();
		readonly Dictionary<string, byte[]> plcMemory = new Dictionary<string, byte[]>();
		/// <summary>
		/// User level by password hash (ChangePassword sets the one of a level, CanLogin looks it
		/// up; an unknown hash is refused). None is known at the start.
		/// </summary>
		readonly Dictionary<string, short> passwords = new Dictionary<string, short>();
		readonly SoftPlc softPlc;
		int clientsVersion;

		public Kernel(string root)
		{
			Files = new NcFiles(this, root);
			softPlc = new SoftPlc(Files);
			values["server/" + NcServerRequestType.NcPanelActChanNum] = BitConverter.GetBytes(1);
			for (int chan = 1; chan <= ChannelCount; chan++)
			{
				values["channel" + chan + "/" + NcChannelRequestType.ChanState] = BitConverter.GetBytes((uint)ChannelStates.Ready);
				values["channel" + chan + "/" + NcChannelRequestType.ChanMode] = BitConverter.GetBytes((uint)ChannelModes.Jog);
			}
			StartState();
			InitChannels();
			StartHours();
		}

		#region Clients and async packets

		public int AddClient()
		{
			lock (this)
			{
				for (int i = 0; i < clients.Length; i++)
				{
					if (clients[i] != null)
						continue;
					Client_Info_t info = new Client_Info_t((uint)i);
					clients[i] = new byte[info.GetSizeInBytes()];
					int pos = 0;
					info.WriteToBuffer(clients[i], ref pos);
					clients[i][69] = (byte)NcClientStates.Connected;
					return i;
				}
				return -1;
			}
		}

		public void AddConnection(Connection c)
		{
			lock (this)
			{
				connections.Add(c);
				ClientsChanged();
			}
		}

		public void RemoveClient(Connection c)
		{
			lock (this)
			{
				connections.Remove(c);
				clients[c.Id] = null;
				ClientsChanged();
			}
			if (c.Async != null)
				c.Async.Close();
		}

		/// <summary>
		/// Async server packet on every change of the clients list: u16 message type, i32 version.
		/// </summary>
		void ClientsChanged()
		{
			byte[] p = new byte[6];
			BitConverter.GetBytes((ushort)NcServerMessageType.CommClients).CopyTo(p, 0);
			BitConverter.GetBytes(++clientsVersion).CopyTo(p, 2);
			SendAsync(NcObjectType.Server, p);
		}

		/// <summary>
		/// Async packet: u32 length (with itself), u8 object type, payload.
		/// </summary>
		public void SendAsync(NcObjectType type, byte[] payload)
		{
			byte[] packet = new byte[5 + payload.Length];
			Array.Copy(BitConverter.GetBytes(packet.Length), packet, 4);
			packet[4] = (byte)type;
			payload.CopyTo(packet, 5);
			foreach (Connection c in connections)
			{
				try
				{
					c.Async.GetStream().Write(packet, 0, packet.Length);
				}
				catch (Exception)
				{
				}
			}
		}

		#endregion

		/// <summary>
		/// Answers one request: i32 status, then (on success) the payload that the client's parser
		/// of that request reads.
		/// </summary>
		public byte[] Handle(Connection c, byte[] packet, out bool exit)
		{
			exit = false;
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			w.Write(0);
			ErrorCodes status;
			NcRequest q = new NcRequest();
			bool parsed = q.Deserialize(packet);
			if (!parsed)
				status = ErrorCodes.BadArgs;
			else
			{
				lock (this)
				{
					try
					{
						status = Dispatch(c, q, w, out exit);
					}
					catch (Exception e)
					{
						Console.WriteLine(e);
						status = ErrorCodes.ExceptionError;
					}
				}
			}
			if (status != ErrorCodes.NoError)
			{
				Console.WriteLine("WinNc stand-in: client {0}: {1} {2} {3}: {4}", c.Id, q.ObjectType, q.Kind, parsed ? RequestName(q) : "", status);
				return BitConverter.GetBytes((int)status);
			}
			return ms.ToArray();
		}

		static object RequestName(NcRequest q)
		{
			NcRequestType m = q.MainType;
			switch (q.ObjectType)
			{
				case NcObjectType.Server: return m.serverRequest.requestType;
				case NcObjectType.Channel: return m.channelRequest.requestType;
				case NcObjectType.Axis: return m.axisRequest.requestType;
				case NcObjectType.File: return m.fileRequest.requestType;
				case NcObjectType.PLC: return m.plcRequest.dataType;
				case NcObjectType.Driver: return m.driverRequest.requestType;
			}
			return "";
		}

		static byte[] Data(byte[] data)
		{
			return data ?? new byte[0];
		}

		ErrorCodes Dispatch(Connection c, NcRequest q, BinaryWriter w, out bool exit)
		{
			exit = false;
			NcRequestType m = q.MainType;
			switch (q.ObjectType)
			{
				case NcObjectType.Server:
					return Server(c, q.Kind, m.serverRequest.requestType, Data(m.serverRequest.transferredToNcData), w, out exit);
				case NcObjectType.Channel:
					return Channel(q.Kind, m.channelRequest.requestType, (int)m.channelRequest.channelNum, Data(m.channelRequest.transferredToNcData), w);
				case NcObjectType.Axis:
					return Axis(q.Kind, m.axisRequest.requestType, (int)m.axisRequest.axisIndex, Data(m.axisRequest.transferredToNcData), w);
				case NcObjectType.File:
					return Files.Handle(c, m.fileRequest.requestType, Data(m.fileRequest.transferredToNcData), w);
				case NcObjectType.PLC:
					return Plc(q.Kind, m.plcRequest, Data(m.plcRequest.transferredToNcData), w);
				case NcObjectType.Driver:
					return Driver(m.driverRequest.requestType, Data(m.driverRequest.transferredToNcData), w);
			}
			return ErrorCodes.Error_not_implemented;
		}

		#region Kept values

		/// <summary>
		/// Requests whose answer is a marshalled struct sent as count + exactly its bytes: the
		/// struct that the client's parser reads.
		/// </summary>
		static readonly Dictionary<string, Type> blobTypes = new Dictionary<string, Type>
		{
			{ "channel/" + NcChannelRequestType.ChanIpoParams, typeof(InterpolationParams_t) },
			{ "channel/" + NcChannelRequestType.ChanWorkpieceParams, typeof(WorkpieceParams_t) },
			{ "channel/" + NcChannelRequestType.ChanGetChanInfo, typeof(OperChannelData_t) },
			{ "channel/" + NcChannelRequestType.ChanToolData, typeof(ToolParam_t) },
			{ "channel/" + NcChannelRequestType.ChanContourInfo, typeof(NcContourInfo_t) },
			{ "channel/" + NcChannelRequestType.ChanContourData, typeof(DrivesReposCmdData_t) },
			{ "channel/" + NcChannelRequestType.ChanRunSearch, typeof(ChannelSearchData_t) },
			{ "axis/" + NcAxisRequestType.AxisInfoEx, typeof(NcAxisInfo_t) },
		};

		/// <summary>
		/// A set keeps the request's data, a get answers it; never set, it reads as zeros (a struct
		/// whose first field is size_of_struct gets its size there). A plain value is followed by
		/// zeros; a struct goes as count + exactly its bytes. Watch and break answer OK.
		/// </summary>
		ErrorCodes Value(string kindKey, string key, NcRequestKind kind, byte[] data, BinaryWriter w)
		{
			if (kind == NcRequestKind.SetData)
				values[key] = data;
			Type blob;
			blobTypes.TryGetValue(kindKey, out blob);
			byte[] v;
			if (kind != NcRequestKind.GetData)
				v = new byte[0];
			else if (!values.TryGetValue(key, out v))
			{
				v = new byte[blob != null ? Marshal.SizeOf(blob) : 0];
				FieldInfo first = blob == null ? null : blob.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)[0];
				if (first != null && first.Name.EndsWith("size_of_struct"))
					BitConverter.GetBytes(v.Length).CopyTo(v, 0);
			}
			if (blob != null && kind == NcRequestKind.GetData)
			{
				Array.Resize(ref v, Marshal.SizeOf(blob));
				w.Write(v.Length);
				w.Write(v);
				return ErrorCodes.NoError;
			}
			w.Write(v);
			w.Write(new byte[ValuePadding]);
			return ErrorCodes.NoError;
		}

		#endregion

		#region Server

		ErrorCodes Server(Connection c, NcRequestKind kind, NcServerRequestType type, byte[] data, BinaryWriter w, out bool exit)
		{
			exit = false;
			BinaryReader r = new BinaryReader(new MemoryStream(data));
			switch (type)
			{
				case NcServerRequestType.ChannelCount:
					w.Write(ChannelCount);
					return ErrorCodes.NoError;
				case NcServerRequestType.AxesCount:
					w.Write(AxesCount);
					return ErrorCodes.NoError;
				case NcServerRequestType.NcGetVersion:
					w.Write(PcNcConstants.NC_MAJOR_VERSION);
					w.Write(PcNcConstants.NC_MINOR_VERSION);
					return ErrorCodes.NoError;
				case NcServerRequestType.NcTime:
				case NcServerRequestType.NcStartTime:
					uint t;
					TimeUtilites.DateTimeToUnixTime(type == NcServerRequestType.NcTime ? DateTime.UtcNow : started, out t);
					w.Write((ulong)t);
					return ErrorCodes.NoError;
				case NcServerRequestType.NcExit:
					exit = BitConverter.ToUInt16(data, 0) == (ushort)NcExitCodes.NcExit_Shutdown;
					Restarting = !exit;
					return ErrorCodes.NoError;
				case NcServerRequestType.MachParamSize:
					w.Write((uint)Marshal.SizeOf(typeof(NcMachParam_t)));
					w.Write((uint)PcNcConstants.NC_MP_MAJOR_VERSION_C);
					w.Write(PcNcConstants.NC_MP_MINOR_VERSION_C);
					return ErrorCodes.NoError;
				case NcServerRequestType.MachParamData:
				case NcServerRequestType.ToolTable:
				case NcServerRequestType.ToolContainers:
				case NcServerRequestType.ZeroShiftTable:
				case NcServerRequestType.CommonPlcMemData:
					return Block(kind, "server/" + type, r, w);
				case NcServerRequestType.NcJogRelPos:
				case NcServerRequestType.NcJogAbsPos:
					return Jog(type, data);
				case NcServerRequestType.AllDrvOperData:
					return DriveOperData(w);
				case NcServerRequestType.NcChanData:
					return ChannelsInfo(kind, w);
				case NcServerRequestType.ClientsCount:
					w.Write((uint)clients.Length);
					return ErrorCodes.NoError;
				case NcServerRequestType.ClientID:
					w.Write((uint)c.Id);
					return ErrorCodes.NoError;
				case NcServerRequestType.ClientConfirm:
				case NcServerRequestType.NcWorkTimeMks:
					w.Write((ulong)(DateTime.UtcNow - started).Ticks / 10);
					return ErrorCodes.NoError;
				case NcServerRequestType.ClientInfo:
				case NcServerRequestType.ClientDescr:
				case NcServerRequestType.ClientType:
				case NcServerRequestType.ClientState:
				case NcServerRequestType.ClientChannel:
					return Client(kind, type, r, data.Length, w);
				case NcServerRequestType.ChangePassword:
					return ChangePassword(data);
				case NcServerRequestType.MotionBlock:
					// A set goes out to every client: u16 message type, i32 reason (the value set).
					if (kind == NcRequestKind.SetData)
					{
						byte[] p = new byte[6];
						BitConverter.GetBytes((ushort)NcServerMessageType.MotionBlock).CopyTo(p, 0);
						Array.Copy(data, 0, p, 2, 4);
						SendAsync(NcObjectType.Server, p);
					}
					break;
				case NcServerRequestType.CanLogin:
					short level;
					if (!passwords.TryGetValue(BitConverter.ToString(data, 0, 16), out level))
						return ErrorCodes.BadArgs;
					w.Write((int)level);
					return ErrorCodes.NoError;
				case NcServerRequestType.NcXdata:
					if (kind == NcRequestKind.Watch || kind == NcRequestKind.Break)
						return ErrorCodes.NoError;
					if (BitConverter.ToUInt32(data, 0) == (uint)NcTxcCodes.NC_XCODE_HAL_SPECIFIC_CMD)
						return MCommands(r, w);
					return softPlc.Handle(r, w);
				case NcServerRequestType.CommonPlcMemInfo:
					return CommonPlcMemInfo(w);
				case NcServerRequestType.NcGetVersionEx:
					return VersionEx(w);
				case NcServerRequestType.GetMeasInfo:
				case NcServerRequestType.SetMeasControl:
					return Measurement(type, data, w);
				case NcServerRequestType.AddLogRecord:
					Log(BitConverter.ToInt32(data, 0), Encoding.ASCII.GetString(data, 8, BitConverter.ToInt32(data, 4)));
					return ErrorCodes.NoError;
				case NcServerRequestType.SensorsCount:
				case NcServerRequestType.SensorData:
				case NcServerRequestType.SensorEnable:
				case NcServerRequestType.SensorValue:
				case NcServerRequestType.SensorShift:
				case NcServerRequestType.SensorInfo:
					return Sensor(kind, type, r, w);
				case NcServerRequestType.Hours:
					return Hours(kind, w);
				case NcServerRequestType.CompensationTableData:
					return Compensations(kind, r, w);
				case NcServerRequestType.RunTest:
					return MessageTest(kind, data, w);
			}
			if (!Enum.IsDefined(typeof(NcServerRequestType), type))
				return ErrorCodes.Error_not_implemented;
			return Value("server/" + type, "server/" + type, kind, data, w);
		}

		/// <summary>
		/// Byte blocks read and written in slices: u32 address, u32 count (+ count bytes to write);
		/// a read answers count + the bytes.
		/// </summary>
		ErrorCodes Block(NcRequestKind kind, string key, BinaryReader r, BinaryWriter w)
		{
			int address = r.ReadInt32();
			int count = r.ReadInt32();
			byte[] block;
			if (!values.TryGetValue(key, out block))
				block = new byte[0];
			if (block.Length < address + count)
				Array.Resize(ref block, address + count);
			values[key] = block;
			if (kind == NcRequestKind.SetData)
			{
				r.Read(block, address, count);
				return ErrorCodes.NoError;
			}
			w.Write(count);
			w.Write(block, address, count);
			return ErrorCodes.NoError;
		}

		/// <summary>
		/// The clients list: one Client_Info_t record per slot (u32 index, 64-byte description, u8
		/// type, u8 state, u32 channel); a free slot has the state Empty.
		/// </summary>
		ErrorCodes Client(NcRequestKind kind, NcServerRequestType type, BinaryReader r, int length, BinaryWriter w)
		{
			uint index = r.ReadUInt32();
			if (index >= clients.Length)
				return ErrorCodes.BadArgs;
			byte[] rec = clients[index];
			if (rec == null)
			{
				rec = new byte[new Client_Info_t(index).GetSizeInBytes()];
				int pos = 0;
				new Client_Info_t(index).WriteToBuffer(rec, ref pos);
				if (kind != NcRequestKind.GetData)
					return ErrorCodes.BadArgs;
			}
			switch (type)
			{
				case NcServerRequestType.ClientInfo:
					w.Write(rec.Length);
					w.Write(rec);
					break;
				case NcServerRequestType.ClientDescr:
					if (kind == NcRequestKind.SetData)
						r.Read(rec, 4, 64);
					else
					{
						w.Write(64);
						w.Write(rec, 4, 64);
					}
					break;
				case NcServerRequestType.ClientType:
					rec[68] = r.ReadByte();
					break;
				case NcServerRequestType.ClientState:
					// Without a state byte this asks whether the client may activate: OK.
					if (length > 4)
						rec[69] = r.ReadByte();
					else
						w.Write((uint)NcClientErrors.OK);
					break;
				case NcServerRequestType.ClientChannel:
					if (kind == NcRequestKind.SetData)
						r.Read(rec, 70, 4);
					else
						w.Write(rec, 70, 4);
					break;
			}
			// A request with more than the index wrote to the record.
			if (length > 4)
				ClientsChanged();
			return ErrorCodes.NoError;
		}

		#endregion

		#region Channels and axes

		/// <summary>
		/// Channels start Ready in Jog mode. Reset makes a channel Ready, a selected program ReadyForStart, start makes it Run
		/// (Channels.cs), stop makes it Paused, a block search Search and then ReadyForStart (Search.cs); a new state or mode
		/// goes out as an async packet.
		/// </summary>
		ErrorCodes Channel(NcRequestKind kind, NcChannelRequestType type, int chan, byte[] data, BinaryWriter w)
		{
			if (chan < 1 || chan > ChannelCount || !Enum.IsDefined(typeof(NcChannelRequestType), type))
				return ErrorCodes.BadArgs;
			switch (type)
			{
				case NcChannelRequestType.ChanMdiFilename:
					WriteString(w, PcNcConstants.RootDirName_C + "/mdi" + chan + ".mpf");
					return ErrorCodes.NoError;
				case NcChannelRequestType.ChanState:
				case NcChannelRequestType.ChanMode:
					if (kind == NcRequestKind.SetData && data.Length >= 4)
						SetChannel(chan, type, BitConverter.ToUInt32(data, 0));
					break;
				case NcChannelRequestType.ChanReset:
					SetChannel(chan, NcChannelRequestType.ChanState, (uint)ChannelStates.Ready);
					break;
				case NcChannelRequestType.ChanProgSelect:
					if (kind == NcRequestKind.SetData)
					{
						Select(chan, Encoding.Unicode.GetString(data));
						SetChannel(chan, NcChannelRequestType.ChanState, (uint)ChannelStates.ReadyForStart);
					}
					break;
				case NcChannelRequestType.ChanProcStart:
					Start(chan);
					break;
				case NcChannelRequestType.ChanProcStop:
					SetChannel(chan, NcChannelRequestType.ChanState, (uint)ChannelStates.Paused);
					break;
				case NcChannelRequestType.ChanKinematic:
					return Kinematic(kind, chan, data, w);
				case NcChannelRequestType.ChanVarCount:
				case NcChannelRequestType.ChanVariable:
					return ChannelVars(kind, type, chan, data, w);
				case NcChannelRequestType.ChanRunSearch:
					return Search(kind, chan, data, w);
				case NcChannelRequestType.ChanFeedStop:
				case NcChannelRequestType.ChanFeedrateOverride:
				case NcChannelRequestType.ChanSpindleOverride:
				case NcChannelRequestType.ChanExternFeedOver:
					if (kind == NcRequestKind.SetData)
						ValueChanged(chan, type, data);
					break;
				case NcChannelRequestType.ChanFilePos:
				case NcChannelRequestType.ChanStackDeep:
				case NcChannelRequestType.ChanStackData:
				case NcChannelRequestType.ChanProgFileAt:
				case NcChannelRequestType.ChanMdiString:
				case NcChannelRequestType.ChanAxesInfo:
				case NcChannelRequestType.ChanAxesData:
				case NcChannelRequestType.ChanToolPosAndOriData:
				case NcChannelRequestType.ChanHandwheelAxAssignment:
				case NcChannelRequestType.ChanHandwheelData:
					return ChannelData(kind, type, chan, data, w);
			}
			return Value("channel/" + type, "channel" + chan + "/" + type, kind, data, w);
		}

		void SetChannel(int chan, NcChannelRequestType type, uint value)
		{
			values["channel" + chan + "/" + type] = BitConverter.GetBytes(value);
			if (type == NcChannelRequestType.ChanState)
				ChannelHours(chan, value);
			MemoryStream p = new MemoryStream();
			BinaryWriter pw = new BinaryWriter(p);
			pw.Write(chan);
			pw.Write((ushort)(type == NcChannelRequestType.ChanState ? NcChannelMessageType.ChanState : NcChannelMessageType.ChanMode));
			pw.Write(value);
			pw.Write(0);
			SendAsync(NcObjectType.Channel, p.ToArray());
		}

		ErrorCodes Axis(NcRequestKind kind, NcAxisRequestType type, int index, byte[] data, BinaryWriter w)
		{
			if (index < 0 || index >= AxesCount || !Enum.IsDefined(typeof(NcAxisRequestType), type))
				return ErrorCodes.BadArgs;
			string key = "axis" + index + "/" + type;
			switch (type)
			{
				case NcAxisRequestType.AxisName:
					WriteString(w, axes[index].Name);
					return ErrorCodes.NoError;
				case NcAxisRequestType.AxisChannel:
					if (kind == NcRequestKind.GetData && !values.ContainsKey(key))
						values[key] = BitConverter.GetBytes(axes[index].Channel);
					break;
				case NcAxisRequestType.AxisInfo:
				case NcAxisRequestType.AxisDiscr:
				case NcAxisRequestType.AxisIsRef:
				case NcAxisRequestType.AxisSetRefPoint:
				case NcAxisRequestType.AxisPosition:
				case NcAxisRequestType.AxisDrPosition:
				case NcAxisRequestType.AxisEncPosition:
				case NcAxisRequestType.AxisEndPosition:
					return AxisData(kind, type, index, data, w);
			}
			return Value("axis/" + type, key, kind, data, w);
		}

		public static void WriteString(BinaryWriter w, string s)
		{
			byte[] b = Encoding.Unicode.GetBytes(s);
			w.Write(b.Length);
			w.Write(b);
		}

		#endregion

		#region PLC memory

		/// <summary>
		/// PLC memory by device and data kind, addressed in bytes: a bit (index in the data; a write
		/// adds the value byte), a byte, or count bytes (u32 count first).
		/// </summary>
		ErrorCodes Plc(NcRequestKind kind, NcPlcRequest p, byte[] data, BinaryWriter w)
		{
			string key = p.deviceType + "/" + p.dataKind;
			byte[] mem;
			if (!plcMemory.TryGetValue(key, out mem))
				mem = new byte[0];
			int count = p.dataType == PlcDataTypes.PlcDataTypes_Data ? BitConverter.ToInt32(data, 0) : 1;
			if (mem.Length < p.address + count)
				Array.Resize(ref mem, (int)p.address + count);
			plcMemory[key] = mem;
			int a = (int)p.address;
			bool write = kind == NcRequestKind.SetData;
			switch (p.dataType)
			{
				case PlcDataTypes.PlcDataTypes_Bit:
					int bit = data[0];
					if (!write)
						w.Write((byte)((mem[a] >> bit) & 1));
					else if (data[1] != 0)
						mem[a] |= (byte)(1 << bit);
					else
						mem[a] &= (byte)~(1 << bit);
					return ErrorCodes.NoError;
				case PlcDataTypes.PlcDataTypes_Byte:
					if (write)
						mem[a] = data[0];
					else
						w.Write(mem[a]);
					return ErrorCodes.NoError;
				case PlcDataTypes.PlcDataTypes_Data:
					if (write)
						Array.Copy(data, 4, mem, a, count);
					else
					{
						w.Write(count);
						w.Write(mem, a, count);
					}
					return ErrorCodes.NoError;
			}
			return ErrorCodes.Error_not_implemented;
		}

		#endregion
	}
}
