using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using EvvaVo;

namespace WinNc
{
	/// <summary>
	/// An axis of the stand-in: its name in its channel, the channel, its 1-based number there, its
	/// position in mm and whether a reference run marked it referenced.
	/// </summary>
	class Axis
	{
		public readonly string Name;
		public readonly int Channel;
		public readonly int ChanAxNumber;
		public double Position;
		public bool Referenced;

		public Axis(string name, int channel, int chanAxNumber)
		{
			Name = name;
			Channel = channel;
			ChanAxNumber = chanAxNumber;
		}
	}

	/// <summary>
	/// The channels' axes and runs. Channel 1 has the axes X, Y, Z, channel 2 an axis X of its own;
	/// axis i is on drive i, so the machine parameters start with the two channels, the four axes
	/// (linear, in mm) and their drives enabled. Positions go in discretes of PosDiscr mm.
	/// A start in Reference mode marks the channel's axes referenced. Otherwise start makes the
	/// channel Run, and every BlockPeriodMs a running channel without feed stop takes the next block
	/// (line) of its selected program or its MDI file: it reports the block's file position, its
	/// X/Y/Z words (the channel's axis names) become the axes' positions, and at M30, M2 or the end
	/// of the file the channel is Ready. A jog moves an axis by the step it is given. Feed stop,
	/// the overrides, the file position and the handwheels go out as async packets when they change.
	/// </summary>
	partial class Kernel
	{
		const double PosDiscr = 0.001;
		const int BlockPeriodMs = 250;
		const int HandwheelCount = 4;
		/// <summary>
		/// The subprogram version of the file positions: a run never calls a subprogram.
		/// </summary>
		const int SubprogVersion = 1;

		readonly Axis[] axes = { new Axis("X", 1, 1), new Axis("Y", 1, 2), new Axis("Z", 1, 3), new Axis("X", 2, 1) };
		readonly string[] program = new string[ChannelCount + 1];
		readonly int[] filePos = new int[ChannelCount + 1];
		readonly int[] nextBlock = new int[ChannelCount + 1];
		readonly int[] filePosVersion = new int[ChannelCount + 1];
		/// <summary>
		/// ChannelHandwheel_t records by channel and index; a property's code is its offset there.
		/// </summary>
		readonly byte[][][] handwheels = new byte[ChannelCount + 1][][];
		Timer runTimer;

		static readonly Regex Word = new Regex(@"([A-Za-z])\s*([-+]?(?:\d+\.?\d*|\.\d+))");

		void InitChannels()
		{
			NcMachParam_t mp = NcMachParam_t.Create();
			for (int i = 0; i < mp.DriveMachParam.Length; i++)
				mp.DriveMachParam[i].axis_index = -1;
			for (int chan = 1; chan <= ChannelCount; chan++)
			{
				mp.ChannelMachParam[chan - 1].channel_enabled = 1;
				// Plain override limits, in millionths: feed 0..120 %, spindle 50..120 %.
				mp.ChannelMachParam[chan - 1]._max_feed_over = 1200000;
				mp.ChannelMachParam[chan - 1]._min_spindle_over = 500000;
				mp.ChannelMachParam[chan - 1]._max_spindle_over = 1200000;
				values["channel" + chan + "/" + NcChannelRequestType.ChanFeedrateOverride] = BitConverter.GetBytes(1.0);
				values["channel" + chan + "/" + NcChannelRequestType.ChanSpindleOverride] = BitConverter.GetBytes(1.0);
				values["channel" + chan + "/" + NcChannelRequestType.ChanExternFeedOver] = BitConverter.GetBytes((uint)PcNcConstants.ExternalFeedOver_1_C);
				handwheels[chan] = new byte[HandwheelCount][];
				for (int i = 0; i < HandwheelCount; i++)
				{
					handwheels[chan][i] = new byte[Marshal.SizeOf(typeof(ChannelHandwheel_t))];
					handwheels[chan][i][0] = (byte)i;
					BitConverter.GetBytes(1u).CopyTo(handwheels[chan][i], (int)ChanHandwheelProperty.Jog_mult);
				}
			}
			for (int i = 0; i < axes.Length; i++)
			{
				mp.AxesMachParam[i].m_axname = Fixed(axes[i].Name, 32);
				mp.AxesMachParam[i].m_nChanNum = (byte)axes[i].Channel;
				mp.AxesMachParam[i].m_nChanAxNum = (byte)axes[i].ChanAxNumber;
				mp.AxesMachParam[i].m_InitMotionType = (byte)CommonMotionType.Linear;
				mp.AxesMachParam[i].m_InitUnitType = (byte)CommonUnitType.Metric;
				mp.AxesMachParam[i].uint32_default_imp_jog_value = 1000;
				mp.AxesMachParam[i].uint32_default_acc_imp_jog_value = 10000;
				mp.DriveMachParam[i].enabled = 1;
				mp.DriveMachParam[i].axis_index = i;
			}
			values["server/" + NcServerRequestType.MachParamData] = Bytes(mp);
			runTimer = new Timer(s => { lock (this) RunBlocks(); }, null, BlockPeriodMs, BlockPeriodMs);
		}

		static byte[] Fixed(string s, int size)
		{
			byte[] b = new byte[size];
			Encoding.Unicode.GetBytes(s).CopyTo(b, 0);
			return b;
		}

		static byte[] Bytes(object s)
		{
			byte[] b = new byte[Marshal.SizeOf(s)];
			MarshalHelper.StructToByteArray(s, ref b, 0);
			return b;
		}

		/// <summary>
		/// A struct of the layout's size, all zeros (its arrays allocated).
		/// </summary>
		static T Zeros<T>() where T : new()
		{
			T s = new T();
			MarshalHelper.ByteArrayToStruct(new byte[Marshal.SizeOf(typeof(T))], 0, ref s);
			return s;
		}

		static void WriteBlob(BinaryWriter w, object s)
		{
			byte[] b = Bytes(s);
			w.Write(b.Length);
			w.Write(b);
		}

		uint ChannelValue(int chan, NcChannelRequestType type)
		{
			return BitConverter.ToUInt32(values["channel" + chan + "/" + type], 0);
		}

		Axis[] ChannelAxes(int chan)
		{
			return axes.Where(a => a.Channel == chan).ToArray();
		}

		int Discretes(double mm)
		{
			return (int)Math.Round(mm / PosDiscr);
		}

		/// <summary>
		/// Async channel packet: i32 channel, u16 message type, then the message's fields.
		/// </summary>
		void ChannelEvent(int chan, NcChannelMessageType type, params object[] fields)
		{
			MemoryStream p = new MemoryStream();
			BinaryWriter pw = new BinaryWriter(p);
			pw.Write(chan);
			pw.Write((ushort)type);
			foreach (object f in fields)
			{
				if (f is byte[])
					pw.Write((byte[])f);
				else
					pw.Write((int)f);
			}
			SendAsync(NcObjectType.Channel, p.ToArray());
		}

		/// <summary>
		/// Feed stop (u32) and the overrides (double; the external one u32) as they were set, then
		/// the version.
		/// </summary>
		void ValueChanged(int chan, NcChannelRequestType type, byte[] data)
		{
			NcChannelMessageType msg = type == NcChannelRequestType.ChanFeedStop ? NcChannelMessageType.FeedStop
				: type == NcChannelRequestType.ChanFeedrateOverride ? NcChannelMessageType.FeedOverride
				: type == NcChannelRequestType.ChanSpindleOverride ? NcChannelMessageType.SpindleOverride
				: NcChannelMessageType.ExternFeedOverride;
			ChannelEvent(chan, msg, data, 0);
		}

		/// <summary>
		/// The file position: name length, position, level, subprogram version, version, name.
		/// </summary>
		void SetFilePos(int chan, int pos)
		{
			filePos[chan] = pos;
			byte[] name = Encoding.Unicode.GetBytes(program[chan] ?? "");
			ChannelEvent(chan, NcChannelMessageType.FilePos, name.Length, pos, 0, SubprogVersion, ++filePosVersion[chan], name);
		}

		void Select(int chan, string name)
		{
			program[chan] = name;
			nextBlock[chan] = 0;
			SetFilePos(chan, 0);
		}

		void Start(int chan)
		{
			if (ChannelValue(chan, NcChannelRequestType.ChanMode) == (uint)ChannelModes.Reference)
			{
				foreach (Axis a in ChannelAxes(chan))
					a.Referenced = true;
				return;
			}
			SetChannel(chan, NcChannelRequestType.ChanState, (uint)ChannelStates.Run);
		}

		void RunBlocks()
		{
			for (int chan = 1; chan <= ChannelCount; chan++)
			{
				if (ChannelValue(chan, NcChannelRequestType.ChanState) == (uint)ChannelStates.Run
					&& !(values.ContainsKey("channel" + chan + "/" + NcChannelRequestType.ChanFeedStop) && ChannelValue(chan, NcChannelRequestType.ChanFeedStop) != 0))
					RunBlock(chan);
				else if (ChannelValue(chan, NcChannelRequestType.ChanState) == (uint)ChannelStates.Search)
					EndSearch(chan);
			}
		}

		void RunBlock(int chan)
		{
			string path = program[chan] == null ? null : Files.HostPath(program[chan]);
			byte[] text = path != null && File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
			int pos = nextBlock[chan];
			if (pos >= text.Length)
			{
				SetChannel(chan, NcChannelRequestType.ChanState, (uint)ChannelStates.Ready);
				return;
			}
			int end = Array.IndexOf(text, (byte)'\n', pos);
			end = end < 0 ? text.Length : end + 1;
			nextBlock[chan] = end;
			SetFilePos(chan, pos);
			if (TakeAxisWords(chan, Encoding.UTF8.GetString(text, pos, end - pos)))
				SetChannel(chan, NcChannelRequestType.ChanState, (uint)ChannelStates.Ready);
		}

		/// <summary>
		/// The axis words of NC text (comments and @variable names left out) become the channel's
		/// axis positions; true when the text ends the program (M2, M30).
		/// </summary>
		bool TakeAxisWords(int chan, string text)
		{
			bool last = false;
			foreach (Match m in Word.Matches(Regex.Replace(text, @"\(.*?\)|;.*|@\w+", "")))
			{
				string letter = m.Groups[1].Value.ToUpperInvariant();
				double value = double.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture);
				Axis ax = ChannelAxes(chan).FirstOrDefault(a => a.Name == letter);
				if (ax != null)
					ax.Position = value;
				else if (letter == "M" && (value == 2 || value == 30))
					last = true;
			}
			return last;
		}

		/// <summary>
		/// The channel's file position, program stack and file table, MDI block, axes, tool position
		/// and handwheels.
		/// </summary>
		ErrorCodes ChannelData(NcRequestKind kind, NcChannelRequestType type, int chan, byte[] data, BinaryWriter w)
		{
			if (kind == NcRequestKind.Watch || kind == NcRequestKind.Break)
				return ErrorCodes.NoError;
			byte[] name = Encoding.Unicode.GetBytes(program[chan] ?? "");
			Axis[] chanAxes = ChannelAxes(chan);
			switch (type)
			{
				case NcChannelRequestType.ChanFilePos:
					w.Write(name.Length);
					w.Write(filePos[chan]);
					w.Write(0);
					w.Write(SubprogVersion);
					w.Write(filePosVersion[chan]);
					w.Write(name);
					break;
				case NcChannelRequestType.ChanStackDeep:
					w.Write(program[chan] == null ? 0 : 1);
					break;
				case NcChannelRequestType.ChanStackData:
					if (program[chan] == null || BitConverter.ToUInt32(data, 0) != 0)
						return ErrorCodes.BadArgs;
					w.Write(name.Length);
					w.Write(filePos[chan]);
					w.Write(name);
					break;
				case NcChannelRequestType.ChanProgFileAt:
					// The file at an index of the channel's file table: the program, at 0.
					if (program[chan] == null || BitConverter.ToInt32(data, 0) != 0)
						return ErrorCodes.BadArgs;
					WriteString(w, program[chan]);
					break;
				case NcChannelRequestType.ChanMdiString:
					// The client wrote the block into the channel's MDI file.
					if (kind != NcRequestKind.Command)
						return ErrorCodes.BadArgs;
					Select(chan, PcNcConstants.RootDirName_C + "/mdi" + chan + ".mpf");
					SetChannel(chan, NcChannelRequestType.ChanState, (uint)ChannelStates.ReadyForStart);
					string path = Files.HostPath(program[chan]);
					byte[] text = Encoding.Unicode.GetBytes(File.Exists(path) ? File.ReadAllText(path) : "");
					ChannelEvent(chan, NcChannelMessageType.MdiString, 0, text.Length, text);
					break;
				case NcChannelRequestType.ChanAxesInfo:
					NcChannelAxesInfo info = Zeros<NcChannelAxesInfo>();
					info.size_of_struct = (uint)Marshal.SizeOf(info);
					foreach (Axis a in chanAxes)
					{
						int slot = a.ChanAxNumber - 1;
						info.prog_axes[slot].axname = Fixed(a.Name, 40);
						info.prog_axes[slot].pos_discr = PosDiscr;
						info.prog_axes[slot].vel_discr = PosDiscr;
						info.prog_axes[slot].acc_discr = PosDiscr;
						info.prog_axes[slot].ax_number = (byte)(Array.IndexOf(axes, a) + 1);
						info.prog_axes[slot].chan_ax_number = (byte)a.ChanAxNumber;
						info.prog_axes[slot].chan_ax_ipd_number = (byte)slot;
						info.prog_axes[slot].chan_ax_spindle_number = 0xFF;
					}
					WriteBlob(w, info);
					break;
				case NcChannelRequestType.ChanAxesData:
					NcChannelAxesData axesData = Zeros<NcChannelAxesData>();
					axesData.size_of_struct = (uint)Marshal.SizeOf(axesData);
					axesData.chan_mode = (byte)ChannelValue(chan, NcChannelRequestType.ChanMode);
					axesData.chan_state = (byte)ChannelValue(chan, NcChannelRequestType.ChanState);
					foreach (Axis a in chanAxes)
					{
						int slot = a.ChanAxNumber - 1;
						axesData.prog_axes[slot].chan_ax_used = 1;
						axesData.prog_axes[slot].chan_ax_kind = (byte)NcChannelAxisKind.NCAK_Ipd;
						axesData.prog_axes[slot].chan_ax_motionType = (byte)CommonMotionType.Linear;
						axesData.prog_axes[slot].chan_ax_motionState = (byte)CommonAxisMotionState.Stopped;
						int pos = Discretes(a.Position);
						axesData.prog_axes[slot].prg_pos = pos;
						axesData.prog_axes[slot].cmd_pos = pos;
						axesData.prog_axes[slot].cur_pos = pos;
						axesData.prog_axes[slot].end_pos = pos;
					}
					WriteBlob(w, axesData);
					break;
				case NcChannelRequestType.ChanToolPosAndOriData:
					OriVector tool = new OriVector();
					foreach (Axis a in chanAxes)
					{
						if (a.Name == "X")
							tool.x = a.Position;
						else if (a.Name == "Y")
							tool.y = a.Position;
						else if (a.Name == "Z")
							tool.z = a.Position;
					}
					NcChannelToolPosAndOriData toolData = new NcChannelToolPosAndOriData();
					toolData.prg_pos = toolData.cmd_pos = toolData.cur_pos = toolData.end_pos = tool;
					WriteBlob(w, toolData);
					break;
				case NcChannelRequestType.ChanHandwheelAxAssignment:
				case NcChannelRequestType.ChanHandwheelData:
					uint index = BitConverter.ToUInt32(data, 0);
					if (index >= HandwheelCount)
						return ErrorCodes.BadArgs;
					byte[] hw = handwheels[chan][index];
					if (kind == NcRequestKind.GetData)
					{
						if (type == NcChannelRequestType.ChanHandwheelAxAssignment)
							w.Write((uint)hw[(int)ChanHandwheelProperty.Chan_ax_num]);
						else
						{
							w.Write(hw.Length);
							w.Write(hw);
						}
						break;
					}
					if (type == NcChannelRequestType.ChanHandwheelAxAssignment)
						hw[(int)ChanHandwheelProperty.Chan_ax_num] = data[4];
					else
					{
						// u32 index, u8 property, u32 length, value; a whole record keeps its index.
						ChanHandwheelProperty property = (ChanHandwheelProperty)data[4];
						int length = property == ChanHandwheelProperty.Chan_ax_num ? 1 : BitConverter.ToInt32(data, 5);
						if (property == ChanHandwheelProperty.FullStruct)
							Array.Copy(data, 10, hw, 1, hw.Length - 1);
						else
							Array.Copy(data, 9, hw, (int)property, length);
					}
					// All handwheels of the channel: count, the records, the version.
					ChannelEvent(chan, NcChannelMessageType.ChanHandwheelData, HandwheelCount,
						handwheels[chan].SelectMany(h => h).ToArray(), 0);
					break;
			}
			return ErrorCodes.NoError;
		}

		/// <summary>
		/// A jog (u8 assignment, i32 channel, i32 axis: in the channel or of the server, i32
		/// discretes) moves the axis by the discretes or to them.
		/// </summary>
		ErrorCodes Jog(NcServerRequestType type, byte[] data)
		{
			int chan = BitConverter.ToInt32(data, 1);
			int index = BitConverter.ToInt32(data, 5);
			Axis ax = ((NcAxAssignment)data[0] == NcAxAssignment.ChanAx ? ChannelAxes(chan) : axes).ElementAtOrDefault(index);
			if (ax == null)
				return ErrorCodes.BadArgs;
			ax.Position = (type == NcServerRequestType.NcJogRelPos ? ax.Position : 0) + BitConverter.ToInt32(data, 9) * PosDiscr;
			return ErrorCodes.NoError;
		}

		/// <summary>
		/// The drives' operating data: drive i has the position of axis i and is referred with it.
		/// </summary>
		ErrorCodes DriveOperData(BinaryWriter w)
		{
			ALL_DRIVES_OPER_T drives = Zeros<ALL_DRIVES_OPER_T>();
			for (int i = 0; i < axes.Length; i++)
			{
				drives.drives[i].cur_pos = drives.drives[i].cmd_pos = Discretes(axes[i].Position);
				drives.drives[i].drive_state = (byte)(axes[i].Referenced ? DriveStateFlags.IsReferred : DriveStateFlags.Empty);
			}
			WriteBlob(w, drives);
			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Axis info, discretisation (three doubles: position, velocity, acceleration), reference
		/// state (a byte), the reference point (a double: the axis is there and referenced) and the
		/// positions (a double in mm and the version 0): the axis', its drive's and encoder's are its
		/// position, and so is its end position, since a move takes it there at once.
		/// </summary>
		ErrorCodes AxisData(NcRequestKind kind, NcAxisRequestType type, int index, byte[] data, BinaryWriter w)
		{
			Axis ax = axes[index];
			switch (type)
			{
				case NcAxisRequestType.AxisInfo:
					AxInfo_t info = new AxInfo_t();
					info.axIndex = (uint)index;
					info.chan_num = (uint)ax.Channel;
					info.name = Fixed(ax.Name, 40);
					info.name_len_bytes = (uint)Encoding.Unicode.GetByteCount(ax.Name);
					info.ax_type = (uint)CommonAxisType.Feed;
					info.unit_type = (uint)CommonUnitType.Metric;
					info.ax_pos_value = info.dr_pos_value = info.enc_pos_value = info.ax_end_pos_value = ax.Position;
					info.mot_state = (uint)CommonAxisMotionState.Stopped;
					info.mot_type = (uint)CommonMotionType.Linear;
					info.nc_ax_info = new NcAxisInfo_t();
					info.nc_ax_info.axisPosDiscr = info.nc_ax_info.axisVelDiscr = info.nc_ax_info.axisAccDiscr = PosDiscr;
					info.reserved = new byte[784];
					WriteBlob(w, info);
					break;
				case NcAxisRequestType.AxisDiscr:
					w.Write(3 * sizeof(double));
					w.Write(PosDiscr);
					w.Write(PosDiscr);
					w.Write(PosDiscr);
					break;
				case NcAxisRequestType.AxisIsRef:
					w.Write((byte)(ax.Referenced ? 1 : 0));
					break;
				case NcAxisRequestType.AxisSetRefPoint:
					if (kind != NcRequestKind.SetData)
						return ErrorCodes.BadArgs;
					ax.Position = BitConverter.ToDouble(data, 0);
					ax.Referenced = true;
					break;
				case NcAxisRequestType.AxisPosition:
				case NcAxisRequestType.AxisDrPosition:
				case NcAxisRequestType.AxisEncPosition:
				case NcAxisRequestType.AxisEndPosition:
					w.Write(ax.Position);
					w.Write(0);
					break;
			}
			return ErrorCodes.NoError;
		}
	}
}
