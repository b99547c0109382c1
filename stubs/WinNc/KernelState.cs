using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using EvvaVo;

namespace WinNc
{
	/// <summary>
	/// The kernel's state that the screens read besides channels and axes: the layout of the
	/// common PLC memory, the NC variables, each channel's workpiece and kinematics, the extended
	/// version, the measurement (oscilloscope), the PLC M-command configuration, the log, the
	/// machine parameters as a spec file, and the restart on a reset request.
	/// </summary>
	partial class Kernel
	{
		/// <summary>
		/// Size of each of the ten areas of the common PLC memory.
		/// </summary>
		const int PlcAreaSize = 0x400;
		/// <summary>
		/// The format version of the PLC M-command configuration (MCommandsConfig's
		/// NC_PLC_CFG_VERSION).
		/// </summary>
		const uint MCommandsVersion = 3;

		/// <summary>
		/// Set by a reset request (NcExit with a reset code): Program then restarts the kernel.
		/// </summary>
		public bool Restarting;
		DiagMeasureState measState = DiagMeasureState.Ready;
		DiagMeasureControl measControl = DiagMeasureControl.Clear;
		/// <summary>
		/// The M-command configuration as sent, each part without its two codes: the header, the
		/// channels and each channel's M-commands. No header sent: an empty configuration.
		/// </summary>
		byte[] mcHeader;
		readonly List<byte[]> mcChannels = new List<byte[]>();
		readonly List<List<byte[]>> mcCommands = new List<List<byte[]>>();

		/// <summary>
		/// The kernel after a restart: its start state, with the files of the kernel before.
		/// </summary>
		public Kernel(Kernel before) : this(before.Files.Root)
		{
			Files = before.Files;
			Files.MoveTo(this);
			softPlc = new SoftPlc(Files);
			StartHours();
		}

		/// <summary>
		/// Each channel starts with the blank that the cutting simulation sets by default (a box
		/// of 100 mm, 256 cells a side, milling) and the kinematics without transformation.
		/// </summary>
		void StartState()
		{
			for (int chan = 1; chan <= ChannelCount; chan++)
			{
				WorkpieceParams_t wp = new WorkpieceParams_t();
				wp.size1 = wp.size2 = wp.size3 = 100;
				wp.resolution = 256;
				wp.param = 2;
				wp.mode = 1;
				byte[] bytes = new byte[Marshal.SizeOf(wp)];
				MarshalHelper.StructToByteArray(wp, ref bytes, 0);
				values["channel" + chan + "/" + NcChannelRequestType.ChanWorkpieceParams] = bytes;
				values["channel" + chan + "/" + NcChannelRequestType.ChanKinematic] = new CHANNEL_KINEMATICS().GetBytes();
			}
		}

		/// <summary>
		/// Drops every client, both sockets, so that they connect again, and stops the runs and the
		/// message test.
		/// </summary>
		public void CloseAll()
		{
			lock (this)
			{
				runTimer.Dispose();
				StopTest();
				foreach (Connection c in connections)
				{
					c.Sync.Close();
					c.Async.Close();
				}
			}
		}

		/// <summary>
		/// Writes a message to the console and keeps it as a record of this run's log.
		/// </summary>
		public void Log(int chan, string text)
		{
			Console.WriteLine("WinNc stand-in: " + text);
			lock (this)
				Files.Log(started, chan, text);
		}

		/// <summary>
		/// Sets the password of a level (u16 level, 16-byte hash): the level's old one no longer
		/// logs in.
		/// </summary>
		ErrorCodes ChangePassword(byte[] data)
		{
			short level = BitConverter.ToInt16(data, 0);
			foreach (string old in passwords.Where(p => p.Value == level).Select(p => p.Key).ToList())
				passwords.Remove(old);
			passwords[BitConverter.ToString(data, 2, 16)] = level;
			return ErrorCodes.NoError;
		}

		/// <summary>
		/// The ten areas of the common PLC memory one after the other, in the order of
		/// CommonPlcMemInfoData (soft PLC, internal, I/O, inputs, outputs, commands, variables,
		/// drives, oscilloscope, reserve): the whole size, then size and offset of each.
		/// </summary>
		ErrorCodes CommonPlcMemInfo(BinaryWriter w)
		{
			int areas = (new CommonPlcMemInfoData().GetSizeInBytes() - 4) / 8;
			w.Write(4 + areas * 8);
			w.Write((uint)(areas * PlcAreaSize));
			for (int i = 0; i < areas; i++)
			{
				w.Write((uint)PlcAreaSize);
				w.Write((uint)(i * PlcAreaSize));
			}
			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Variable commands (NcDriverVarCommand): a write keeps the value by kind, type and
		/// offset, a read answers it (zeros if never written); the answer is the command with
		/// the value and no error. Other driver requests: no driver here.
		/// </summary>
		ErrorCodes Driver(NcDriverRequestType type, byte[] data, BinaryWriter w)
		{
			if (type != NcDriverRequestType.ExecuteVarCommand)
				return ErrorCodes.Error_not_implemented;
			NcDriverVarCommand cmd = new NcDriverVarCommand();
			int pos = 0;
			ErrorCodes ec = cmd.ReadFromBuffer(data, ref pos);
			if (ec != ErrorCodes.NoError)
				return ec;
			string key = "var/" + cmd.Kind + "/" + cmd.Type + "/" + cmd.Offset;
			if (cmd.Command == SysVarCommands.Write)
				values[key] = cmd.Data.Take(cmd.VarLength).ToArray();
			byte[] value;
			if (!values.TryGetValue(key, out value))
				value = new byte[cmd.VarLength];
			cmd.WriteData(value, 0, value.Length);
			cmd.Command = (SysVarCommands)SysVarErrors.VarNoError;
			byte[] reply = new byte[cmd.GetSizeInBytes()];
			pos = 0;
			cmd.WriteToBuffer(reply, ref pos);
			w.Write(reply.Length);
			w.Write(reply);
			return ErrorCodes.NoError;
		}

		/// <summary>
		/// A channel's kinematics, a block of KINEMATIC_SIZE_C bytes, kept as set; count + bytes.
		/// </summary>
		ErrorCodes Kinematic(NcRequestKind kind, int chan, byte[] data, BinaryWriter w)
		{
			string key = "channel" + chan + "/" + NcChannelRequestType.ChanKinematic;
			if (kind == NcRequestKind.SetData)
				values[key] = data;
			else if (kind == NcRequestKind.GetData)
			{
				w.Write(values[key].Length);
				w.Write(values[key]);
			}
			return ErrorCodes.NoError;
		}

		static byte[] Text(string s, int size)
		{
			byte[] b = new byte[size];
			byte[] t = Encoding.ASCII.GetBytes(s);
			Array.Copy(t, b, Math.Min(t.Length, size - 1));
			return b;
		}

		/// <summary>
		/// NC_VERSION_T of the stand-in: the protocol's NC and machine-parameter versions, this
		/// program's system, runtime and build time; no driver (virtual).
		/// </summary>
		ErrorCodes VersionEx(BinaryWriter w)
		{
			string os = Environment.OSVersion.ToString();
			string built = File.GetLastWriteTimeUtc(Assembly.GetExecutingAssembly().Location).ToString("yyyy-MM-dd HH:mm:ss");
			NC_VERSION_T v = new NC_VERSION_T();
			v._drv_version.os_text = Text(os, 64);
			v._drv_version.date_text = Text("", 64);
			v._drv_version.time_text = Text("", 64);
			v._drv_version.drv_desc_text = Text("", 64);
			v._drv_version.is_virtual = 1;
			v._kernel_version.os_ext_text = Text(os, 128);
			v._kernel_version.platform_text = Text((Type.GetType("Mono.Runtime") != null ? "Mono " : ".NET ") + Environment.Version, 128);
			v._kernel_version.date_time_text = Text(built, 128);
			v._kernel_version.feature_text = Text("WinNc stand-in", 128);
			v._kernel_version.reserve_text = Text("", 128);
			v._kernel_version.nc_major_version = PcNcConstants.NC_MAJOR_VERSION;
			v._kernel_version.nc_minor_version = PcNcConstants.NC_MINOR_VERSION;
			v._kernel_version.mp_major_version = PcNcConstants.NC_MP_MAJOR_VERSION_C;
			v._kernel_version.mp_minor_version = PcNcConstants.NC_MP_MINOR_VERSION_C;
			v._kernel_version.uint8_runtime_ptr_len = (byte)IntPtr.Size;
			v._kernel_version.uint8_compile_ptr_len = (byte)IntPtr.Size;
			v._libs_version.libc_text = Text("", 128);
			v._libs_version.libstdcpp_text = Text("", 128);
			byte[] bytes = new byte[Marshal.SizeOf(v)];
			MarshalHelper.StructToByteArray(v, ref bytes, 0);
			w.Write(bytes.Length);
			w.Write(bytes);
			return ErrorCodes.NoError;
		}

		/// <summary>
		/// The measurement (oscilloscope) starts Ready: Start makes it Run, Stop ends a run (End),
		/// Clear makes it Ready; each change goes out as an async Diag packet (u8 state, u8 data
		/// type, u32 size). It records nothing (size 0). GetMeasInfo: tick, maximum and current
		/// size (u32), then state, control, kind and data type (u8), kind and type as set.
		/// </summary>
		ErrorCodes Measurement(NcServerRequestType type, byte[] data, BinaryWriter w)
		{
			byte[] kind, dataType;
			values.TryGetValue("server/" + NcServerRequestType.MeasKind, out kind);
			values.TryGetValue("server/" + NcServerRequestType.MeasDataType, out dataType);
			if (type == NcServerRequestType.SetMeasControl)
			{
				measControl = (DiagMeasureControl)data[0];
				if (measControl == DiagMeasureControl.Start)
					measState = DiagMeasureState.Run;
				else if (measControl == DiagMeasureControl.Clear)
					measState = DiagMeasureState.Ready;
				else if (measState == DiagMeasureState.Run)
					measState = DiagMeasureState.End;
				MemoryStream p = new MemoryStream();
				BinaryWriter pw = new BinaryWriter(p);
				pw.Write((ushort)NcServerMessageType.Diag);
				pw.Write((byte)measState);
				pw.Write(dataType == null ? (byte)0 : dataType[0]);
				pw.Write(0u);
				SendAsync(NcObjectType.Server, p.ToArray());
				return ErrorCodes.NoError;
			}
			w.Write(0u);
			w.Write(0u);
			w.Write(0u);
			w.Write((byte)measState);
			w.Write((byte)measControl);
			w.Write(kind == null ? (byte)0 : kind[0]);
			w.Write(dataType == null ? (byte)0 : dataType[0]);
			return ErrorCodes.NoError;
		}

		/// <summary>
		/// The PLC M-command configuration (Xdata NC_XCODE_HAL_SPECIFIC_CMD, PlcNcCfgCodes): a
		/// start keeps the header and drops the channels, a channel part is added, an M-command
		/// part goes to the last channel; reads answer the parts as they were sent, with the
		/// channel and M-command counts that the kernel holds. Answers are count + bytes.
		/// </summary>
		ErrorCodes MCommands(BinaryReader r, BinaryWriter w)
		{
			r.ReadUInt32();
			PlcNcCfgCodes code = (PlcNcCfgCodes)r.ReadUInt32();
			byte[] rest = r.ReadBytes((int)(r.BaseStream.Length - r.BaseStream.Position));
			byte[] reply = new byte[0];
			switch (code)
			{
				case PlcNcCfgCodes.PLC_CFG_COMMAND_START_CONFIG:
				case PlcNcCfgCodes.PLC_CFG_COMMAND_CLEAR_CONFIG:
					mcHeader = code == PlcNcCfgCodes.PLC_CFG_COMMAND_START_CONFIG ? rest : null;
					mcChannels.Clear();
					mcCommands.Clear();
					break;
				case PlcNcCfgCodes.PLC_CFG_COMMAND_CONFIG_PART_CHANNEL:
					mcChannels.Add(rest);
					mcCommands.Add(new List<byte[]>());
					break;
				case PlcNcCfgCodes.PLC_CFG_COMMAND_CONFIG_PART_M_COMMAND:
					if (mcCommands.Count == 0)
						return ErrorCodes.BadArgs;
					mcCommands[mcCommands.Count - 1].Add(rest);
					break;
				case PlcNcCfgCodes.PLC_CFG_COMMAND_GET_CONFIG_INFO:
					reply = (byte[])(mcHeader ?? new byte[36]).Clone();
					if (mcHeader == null)
						BitConverter.GetBytes(MCommandsVersion).CopyTo(reply, 0);
					BitConverter.GetBytes(mcChannels.Count).CopyTo(reply, 8);
					break;
				case PlcNcCfgCodes.PLC_CFG_COMMAND_GET_CONFIG_PART_CHANNEL:
				case PlcNcCfgCodes.PLC_CFG_COMMAND_GET_CONFIG_PART_M_COMMAND:
					int chan = BitConverter.ToInt32(rest, 0);
					int index = code == PlcNcCfgCodes.PLC_CFG_COMMAND_GET_CONFIG_PART_CHANNEL ? -1 : BitConverter.ToInt32(rest, 4);
					if (chan >= mcChannels.Count || index >= mcCommands[chan].Count)
						return ErrorCodes.Error_no_data;
					reply = (byte[])(index < 0 ? mcChannels[chan] : mcCommands[chan][index]).Clone();
					if (index < 0)
						BitConverter.GetBytes(mcCommands[chan].Count).CopyTo(reply, 4);
					break;
				default:
					return ErrorCodes.Error_not_implemented;
			}
			w.Write(reply.Length);
			w.Write(reply);
			return ErrorCodes.NoError;
		}

		/// <summary>
		/// The machine parameters (the block that MachParamData reads and writes) as a whole
		/// NcMachParam_t; set, they go out as an async MachParam packet, so that clients reload
		/// them.
		/// </summary>
		public byte[] MachParams
		{
			get
			{
				byte[] mp = new byte[Marshal.SizeOf(typeof(NcMachParam_t))];
				byte[] block;
				if (values.TryGetValue("server/" + NcServerRequestType.MachParamData, out block))
					Array.Copy(block, mp, Math.Min(block.Length, mp.Length));
				return mp;
			}
			set
			{
				values["server/" + NcServerRequestType.MachParamData] = value;
				SendAsync(NcObjectType.Server, BitConverter.GetBytes((ushort)NcServerMessageType.MachParam));
			}
		}
	}
}
