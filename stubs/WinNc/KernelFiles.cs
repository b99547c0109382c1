using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using EvvaVo;

namespace WinNc
{
	/// <summary>
	/// What the kernel keeps besides the NC files: the files written directly (outside the NC
	/// file system, e.g. the firmware), kept with the native files by name, and the logs. These
	/// stay when the kernel restarts.
	/// </summary>
	partial class NcFiles
	{
		const int LogRecordSize = 512;
		const int LogNameSize = 32;

		/// <summary>
		/// The logs by name (the kernel's start, in microseconds since 1970, hex): records of 512
		/// ASCII bytes "time;line;channel;axis;drive;value;text" (LogLine.Fields), after a first
		/// record that readers skip.
		/// </summary>
		readonly SortedDictionary<string, List<byte[]>> logs = new SortedDictionary<string, List<byte[]>>(StringComparer.Ordinal);

		/// <summary>
		/// The files go over to the kernel that follows a restart.
		/// </summary>
		public void MoveTo(Kernel restarted)
		{
			kernel = restarted;
		}

		static string Microseconds(DateTime utc)
		{
			uint seconds;
			TimeUtilites.DateTimeToUnixTime(utc, out seconds);
			return ((ulong)seconds * 1000000 + (ulong)(utc.Ticks % TimeSpan.TicksPerSecond / 10)).ToString("X");
		}

		/// <summary>
		/// Adds a record to the log of the kernel started at start.
		/// </summary>
		public void Log(DateTime start, int chan, string text)
		{
			List<byte[]> log;
			if (!logs.TryGetValue(Microseconds(start), out log))
				logs[Microseconds(start)] = log = new List<byte[]> { new byte[LogRecordSize] };
			byte[] line = Encoding.ASCII.GetBytes(Microseconds(DateTime.UtcNow) + ";;" + chan + ";;;;" + text);
			byte[] record = new byte[LogRecordSize];
			Array.Copy(line, record, Math.Min(line.Length, LogRecordSize - 1));
			log.Add(record);
		}

		/// <summary>
		/// Spec-file Create: MainLog opens the list of the logs (LogHeader_t, then a 32-byte name
		/// each), Log the named log, Mp the machine parameters (taken back at EndIo with
		/// MpApply). The answer is the size; the content is then read or written in blocks.
		/// </summary>
		byte[] Create(Connection c, SpecFileCreateOp op, string name)
		{
			MemoryStream ms = new MemoryStream();
			List<byte[]> log;
			c.SpecReadName = null;
			switch (op)
			{
				case SpecFileCreateOp.MainLog:
					LogHeader_t header = new LogHeader_t();
					header.struct_size = (uint)Marshal.SizeOf(header);
					header.res_data = new byte[128];
					byte[] bytes = new byte[header.struct_size];
					MarshalHelper.StructToByteArray(header, ref bytes, 0);
					ms.Write(bytes, 0, bytes.Length);
					foreach (string logName in logs.Keys)
					{
						byte[] record = new byte[LogNameSize];
						Encoding.ASCII.GetBytes(logName).CopyTo(record, 0);
						ms.Write(record, 0, record.Length);
					}
					break;
				case SpecFileCreateOp.Log:
					if (!logs.TryGetValue(name, out log))
						return null;
					foreach (byte[] record in log)
						ms.Write(record, 0, record.Length);
					break;
				case SpecFileCreateOp.Mp:
					c.SpecMp = true;
					byte[] mp = kernel.MachParams;
					ms.Write(mp, 0, mp.Length);
					break;
				default:
					return null;
			}
			c.SpecBuffer = ms.ToArray();
			return BitConverter.GetBytes((uint)c.SpecBuffer.Length);
		}

		/// <summary>
		/// A file written directly under a name outside the NC file system is kept by that name
		/// with the native files.
		/// </summary>
		ErrorCodes OpenDirect(string name, BinaryWriter w)
		{
			nativeFiles[name] = new byte[0];
			handles[++lastHandle] = name;
			w.Write(lastHandle);
			return ErrorCodes.NoError;
		}

		ErrorCodes WriteDirect(string name, int pos, byte[] block, BinaryWriter w)
		{
			byte[] file = nativeFiles[name];
			if (file.Length < pos + block.Length)
				Array.Resize(ref file, pos + block.Length);
			block.CopyTo(file, pos);
			nativeFiles[name] = file;
			w.Write(block.Length);
			return ErrorCodes.NoError;
		}
	}
}
