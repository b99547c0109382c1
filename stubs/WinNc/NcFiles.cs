using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using EvvaVo;

namespace WinNc
{
	/// <summary>
	/// The NC file system, kept as a folder of its own whose top is the NC root (/NC), and the
	/// kernel's native files (spec-file requests), kept in memory by name.
	/// </summary>
	partial class NcFiles
	{
		public readonly string Root;
		Kernel kernel;
		readonly Dictionary<string, int> useCounters = new Dictionary<string, int>();
		readonly Dictionary<string, FileTypes> types = new Dictionary<string, FileTypes>();
		readonly Dictionary<string, string> progTable = new Dictionary<string, string>();
		readonly Dictionary<ulong, string> handles = new Dictionary<ulong, string>();
		readonly Dictionary<string, byte[]> nativeFiles = new Dictionary<string, byte[]>();
		ulong lastHandle;

		public NcFiles(Kernel kernel, string root)
		{
			this.kernel = kernel;
			Root = Path.GetFullPath(root);
			Directory.CreateDirectory(Root);
			// The folder where the terminal's measuring cycles write their programs.
			Directory.CreateDirectory(Path.Combine(Root, "cycles"));
		}

		public byte[] GetNativeFile(string name)
		{
			byte[] data;
			nativeFiles.TryGetValue(name, out data);
			return data;
		}

		public void RemoveNativeFile(string name)
		{
			nativeFiles.Remove(name);
		}

		/// <summary>
		/// Host path of an NC name under /NC, or null.
		/// </summary>
		public string HostPath(string ncName)
		{
			string top = PcNcConstants.RootDirName_C;
			if (ncName != top && !ncName.StartsWith(top + "/"))
				return null;
			string rel = ncName.Substring(top.Length).Trim('/');
			if (rel.Split('/').Contains(".."))
				return null;
			return rel.Length == 0 ? Root : Path.Combine(Root, rel.Replace('/', Path.DirectorySeparatorChar));
		}

		static string ReadName(BinaryReader r, int byteCount)
		{
			return Encoding.Unicode.GetString(r.ReadBytes(byteCount));
		}

		static string Rest(BinaryReader r)
		{
			return ReadName(r, (int)(r.BaseStream.Length - r.BaseStream.Position));
		}

		static string NameWithLength(BinaryReader r)
		{
			return ReadName(r, r.ReadInt32());
		}

		NcFileInfo Info(string ncName, string path)
		{
			NcFileInfo info = new NcFileInfo();
			info.FileName = ncName;
			bool dir = Directory.Exists(path);
			FileTypes type;
			info.Type = types.TryGetValue(ncName, out type) ? type : dir ? FileTypes.Directory : FileTypes.ReadWrite;
			int counter;
			useCounters.TryGetValue(ncName, out counter);
			info.UseCounter = counter;
			info.Size = dir ? 0 : (uint)new FileInfo(path).Length;
			info.DtLastDataChange = dir ? Directory.GetLastWriteTimeUtc(path) : File.GetLastWriteTimeUtc(path);
			info.DtLastReadAccess = info.DtLastDataChange;
			info.DtLastStatusChange = info.DtLastDataChange;
			return info;
		}

		static void WriteStruct(BinaryWriter w, object s)
		{
			byte[] bytes = new byte[MarshalHelper.SizeOf(s)];
			MarshalHelper.StructToByteArray(s, ref bytes, 0);
			w.Write(bytes);
		}

		/// <summary>
		/// Async file packet: u16 message type, i32 name byte length, u32 kind, i32 info type,
		/// i32 info value, u32 unix time, UTF-16 name.
		/// </summary>
		void FileEvent(EwiFileKinds kind, string ncName, EwiFileInfoTypes infoType, int infoValue)
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			byte[] name = Encoding.Unicode.GetBytes(ncName);
			uint now;
			TimeUtilites.DateTimeToUnixTime(DateTime.UtcNow, out now);
			w.Write((ushort)NcFileMessageType.Update);
			w.Write(name.Length);
			w.Write((uint)kind);
			w.Write((int)infoType);
			w.Write(infoValue);
			w.Write(now);
			w.Write(name);
			kernel.SendAsync(NcObjectType.File, ms.ToArray());
		}

		public ErrorCodes Handle(Connection c, NcFileRequestType type, byte[] data, BinaryWriter w)
		{
			BinaryReader r = new BinaryReader(new MemoryStream(data));
			string name, path;
			int handle, pos, count;
			switch (type)
			{
				case NcFileRequestType.RootDirName:
					Kernel.WriteString(w, PcNcConstants.RootDirName_C);
					return ErrorCodes.NoError;
				case NcFileRequestType.RootNcFsInfo:
				case NcFileRequestType.NcFsInfo:
					DriveInfo drive = new DriveInfo(Root);
					w.Write((double)drive.TotalSize);
					w.Write((double)drive.AvailableFreeSpace);
					return ErrorCodes.NoError;
				case NcFileRequestType.FileInfo:
				case NcFileRequestType.DirInfo:
					name = Rest(r);
					path = HostPath(name);
					if (path == null || !(type == NcFileRequestType.DirInfo ? Directory.Exists(path) : File.Exists(path)))
						return type == NcFileRequestType.DirInfo ? ErrorCodes.Error_folder_absent : ErrorCodes.Error_file_absent;
					WriteStruct(w, Info(name, path));
					return ErrorCodes.NoError;
				case NcFileRequestType.ChildFileCount:
				case NcFileRequestType.ChildFileInfo:
					int index = type == NcFileRequestType.ChildFileInfo ? r.ReadInt32() : 0;
					name = type == NcFileRequestType.ChildFileInfo ? NameWithLength(r) : Rest(r);
					path = HostPath(name);
					if (path == null || !Directory.Exists(path))
						return ErrorCodes.Error_folder_absent;
					string[] children = Directory.GetFileSystemEntries(path).Select(Path.GetFileName).OrderBy(s => s, StringComparer.Ordinal).ToArray();
					if (type == NcFileRequestType.ChildFileCount)
						w.Write(children.Length);
					else if (index < 0 || index >= children.Length)
						return ErrorCodes.Error_file_absent;
					else
						WriteStruct(w, Info(name + "/" + children[index], Path.Combine(path, children[index])));
					return ErrorCodes.NoError;
				case NcFileRequestType.CreateDir:
				case NcFileRequestType.CreateFile:
					name = Rest(r);
					path = HostPath(name);
					if (path == null || File.Exists(path) || Directory.Exists(path) || !Directory.Exists(Path.GetDirectoryName(path)))
						return ErrorCodes.Error_file_name;
					if (type == NcFileRequestType.CreateDir)
						Directory.CreateDirectory(path);
					else
						File.WriteAllBytes(path, new byte[0]);
					FileEvent(type == NcFileRequestType.CreateDir ? EwiFileKinds.CreateDir : EwiFileKinds.CreateFile, name, EwiFileInfoTypes.Unknown, 0);
					return ErrorCodes.NoError;
				case NcFileRequestType.RemoveDir:
				case NcFileRequestType.RemoveFile:
					name = Rest(r);
					path = HostPath(name);
					if (type == NcFileRequestType.RemoveDir)
					{
						if (path == null || path == Root || !Directory.Exists(path))
							return ErrorCodes.Error_folder_absent;
						Directory.Delete(path, false);
					}
					else
					{
						if (path == null || !File.Exists(path))
							return ErrorCodes.Error_file_absent;
						File.Delete(path);
					}
					useCounters.Remove(name);
					types.Remove(name);
					FileEvent(type == NcFileRequestType.RemoveDir ? EwiFileKinds.RemoveDir : EwiFileKinds.RemoveFile, name, EwiFileInfoTypes.Unknown, 0);
					return ErrorCodes.NoError;
				case NcFileRequestType.GetFileCounter:
				case NcFileRequestType.IncFileCounter:
				case NcFileRequestType.DecFileCounter:
					name = Rest(r);
					if (HostPath(name) == null || !File.Exists(HostPath(name)))
						return ErrorCodes.Error_file_absent;
					int counter;
					useCounters.TryGetValue(name, out counter);
					if (type != NcFileRequestType.GetFileCounter)
					{
						counter += type == NcFileRequestType.IncFileCounter ? 1 : -1;
						useCounters[name] = counter;
						FileEvent(EwiFileKinds.ChangeUseCounter, name, EwiFileInfoTypes.UseCounter, counter);
					}
					w.Write(counter);
					return ErrorCodes.NoError;
				case NcFileRequestType.ChangeType:
					FileTypes newType = (FileTypes)r.ReadUInt32();
					name = NameWithLength(r);
					if (HostPath(name) == null || !File.Exists(HostPath(name)))
						return ErrorCodes.Error_file_absent;
					types[name] = newType;
					FileEvent(EwiFileKinds.ChangeType, name, EwiFileInfoTypes.FileType, (int)newType);
					return ErrorCodes.NoError;
				case NcFileRequestType.OpenFileForWriting:
				case NcFileRequestType.OpenFileForWritingDirect:
					r.ReadInt32();
					name = NameWithLength(r);
					path = HostPath(name);
					if (path == null && type == NcFileRequestType.OpenFileForWritingDirect)
						return OpenDirect(name, w);
					if (path == null || Directory.Exists(path) || !Directory.Exists(Path.GetDirectoryName(path)))
						return ErrorCodes.Error_file_name;
					bool created = !File.Exists(path);
					File.WriteAllBytes(path, new byte[0]);
					if (created)
						FileEvent(EwiFileKinds.CreateFile, name, EwiFileInfoTypes.Unknown, 0);
					handles[++lastHandle] = name;
					if (type == NcFileRequestType.OpenFileForWriting)
						w.Write((int)lastHandle);
					else
						w.Write(lastHandle);
					return ErrorCodes.NoError;
				case NcFileRequestType.Write:
				case NcFileRequestType.WriteDirect:
					ulong h = type == NcFileRequestType.Write ? (ulong)r.ReadInt32() : r.ReadUInt64();
					pos = r.ReadInt32();
					count = r.ReadInt32();
					if (type == NcFileRequestType.Write)
						r.ReadBytes(r.ReadInt32() - count);
					if (!handles.TryGetValue(h, out name))
						return ErrorCodes.BadArgs;
					if (HostPath(name) == null)
						return WriteDirect(name, pos, r.ReadBytes(count), w);
					using (FileStream f = new FileStream(HostPath(name), FileMode.Open, FileAccess.Write))
					{
						f.Position = pos;
						f.Write(r.ReadBytes(count), 0, count);
					}
					w.Write(count);
					return ErrorCodes.NoError;
				case NcFileRequestType.EndWriting:
				case NcFileRequestType.EndWritingDirect:
					h = type == NcFileRequestType.EndWriting ? (ulong)r.ReadInt32() : r.ReadUInt64();
					if (!handles.TryGetValue(h, out name))
						return ErrorCodes.BadArgs;
					handles.Remove(h);
					if (HostPath(name) != null)
						FileEvent(EwiFileKinds.ChangeFile, name, EwiFileInfoTypes.FileSize, (int)new FileInfo(HostPath(name)).Length);
					return ErrorCodes.NoError;
				case NcFileRequestType.OpenFileForReading:
					name = Rest(r);
					path = HostPath(name);
					if (path == null || !File.Exists(path))
						return ErrorCodes.Error_file_absent;
					handles[++lastHandle] = name;
					w.Write((int)lastHandle);
					w.Write((int)new FileInfo(path).Length);
					return ErrorCodes.NoError;
				case NcFileRequestType.Read:
					handle = r.ReadInt32();
					pos = r.ReadInt32();
					count = r.ReadInt32();
					if (!handles.TryGetValue((ulong)handle, out name))
						return ErrorCodes.BadArgs;
					byte[] content = File.ReadAllBytes(HostPath(name));
					int n = Math.Max(0, Math.Min(count, content.Length - pos));
					w.Write(n);
					w.Write(content, Math.Min(pos, content.Length), n);
					w.Write(new byte[count - n]);
					return ErrorCodes.NoError;
				case NcFileRequestType.EndReading:
					handles.Remove((ulong)r.ReadInt32());
					return ErrorCodes.NoError;
				case NcFileRequestType.MessagesInfo:
					w.Write(0);
					w.Write(PcNcConstants.MaxFileCount_C);
					return ErrorCodes.NoError;
				case NcFileRequestType.ProgTable:
					uint number = r.ReadUInt32();
					if (data.Length > 4)
						progTable[number.ToString()] = NameWithLength(r);
					else
					{
						string prog;
						progTable.TryGetValue(number.ToString(), out prog);
						Kernel.WriteString(w, prog ?? "");
					}
					return ErrorCodes.NoError;
				case NcFileRequestType.HandleSpecFile:
					return SpecFile(c, data, w);
			}
			return ErrorCodes.Error_not_implemented;
		}

		/// <summary>
		/// Spec-file commands (SpecFileCommand_t): native files are read by size then blocks, and
		/// written by creating a buffer of the final size, blocks, then saving it under a name.
		/// Every answer is count + bytes.
		/// </summary>
		ErrorCodes SpecFile(Connection c, byte[] data, BinaryWriter w)
		{
			SpecFileCommand_t cmd = new SpecFileCommand_t();
			ErrorCodes ec = MarshalHelper.ByteArrayToStruct(ref data, 0, ref cmd);
			if (ec != ErrorCodes.NoError)
				return ec;
			uint p0 = BitConverter.ToUInt32(cmd.op_params, 0);
			int p1 = BitConverter.ToInt32(cmd.op_params, 4);
			string name = Encoding.ASCII.GetString(cmd.op_data).TrimEnd('\0');
			byte[] reply = new byte[0];
			byte[] file;
			switch ((SpecFileCommand_t.FileOp)cmd.fileop)
			{
				case SpecFileCommand_t.FileOp.GetNativeFileName:
					NativeFileNames kind = (NativeFileNames)p0;
					if (!Enum.IsDefined(typeof(NativeFileNames), kind))
						return ErrorCodes.Error_file_absent;
					reply = Encoding.ASCII.GetBytes(kind == NativeFileNames.SoftPlcModelFile ? PcNcConstants.ModelFileKernelName : kind.ToString());
					break;
				case SpecFileCommand_t.FileOp.GetNativeFileSize:
					file = GetNativeFile(name) ?? new byte[0];
					c.SpecReadName = name;
					reply = BitConverter.GetBytes((uint)file.Length);
					break;
				case SpecFileCommand_t.FileOp.Read:
					file = c.SpecReadName != null ? GetNativeFile(c.SpecReadName) : c.SpecBuffer;
					if (file == null || p0 + p1 > file.Length)
						return ErrorCodes.Error_file_read;
					reply = new byte[p1];
					Array.Copy(file, p0, reply, 0, p1);
					break;
				case SpecFileCommand_t.FileOp.CreateNativeFileForWrite:
					c.SpecBuffer = new byte[p0];
					break;
				case SpecFileCommand_t.FileOp.Write:
					if (c.SpecBuffer == null || p0 + p1 > c.SpecBuffer.Length)
						return ErrorCodes.Error_file_write;
					Array.Copy(cmd.op_data, 0, c.SpecBuffer, p0, p1);
					reply = new byte[p1];
					break;
				case SpecFileCommand_t.FileOp.SaveToMap:
					if (c.SpecBuffer == null)
						return ErrorCodes.Error_file_write;
					nativeFiles[name] = c.SpecBuffer;
					break;
				case SpecFileCommand_t.FileOp.EndIo:
					if (c.SpecMp && (p0 & (uint)SpecFileCommand_t.EndIoFlags.MpApply) != 0)
						kernel.MachParams = c.SpecBuffer;
					c.SpecMp = false;
					c.SpecBuffer = null;
					c.SpecReadName = null;
					break;
				case SpecFileCommand_t.FileOp.IsFileExists:
					if (!nativeFiles.ContainsKey(name))
						return ErrorCodes.Error_file_absent;
					break;
				case SpecFileCommand_t.FileOp.RemoveFile:
					if (!nativeFiles.Remove(name))
						return ErrorCodes.Error_file_absent;
					break;
				case SpecFileCommand_t.FileOp.Create:
					reply = Create(c, (SpecFileCreateOp)p1, name);
					if (reply == null)
						return ErrorCodes.Error_file_absent;
					break;
				case SpecFileCommand_t.FileOp.ClearLogs:
					logs.Clear();
					break;
				default:
					return ErrorCodes.Error_not_implemented;
			}
			w.Write(reply.Length);
			w.Write(reply);
			return ErrorCodes.NoError;
		}
	}
}
