using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvvaVo;

namespace WinNc
{
	/// <summary>
	/// Each channel's variables: ChannelVariable records by index, in the order they were added;
	/// a channel starts with none.
	/// </summary>
	partial class Kernel
	{
		readonly List<ChannelVariable>[] chanVars = Enumerable.Range(0, ChannelCount + 1).Select(i => new List<ChannelVariable>()).ToArray();

		/// <summary>
		/// ChanVarCount answers the count (u32). ChanVariable: a get reads the variable of an
		/// index (u32) as count + record, a set replaces the variable of the record's name, and a
		/// command is one of ChannelVarCommand.
		/// </summary>
		ErrorCodes ChannelVars(NcRequestKind kind, NcChannelRequestType type, int chan, byte[] data, BinaryWriter w)
		{
			List<ChannelVariable> vars = chanVars[chan];
			if (type == NcChannelRequestType.ChanVarCount)
				w.Write((uint)vars.Count);
			else if (kind == NcRequestKind.GetData)
			{
				int index = BitConverter.ToInt32(data, 0);
				if (index < 0 || index >= vars.Count)
					return ErrorCodes.BadArgs;
				w.Write(ChannelVariable.SizeInBytes);
				w.Write(vars[index].GetBytes());
			}
			else if (kind == NcRequestKind.SetData)
			{
				ChannelVariable v = new ChannelVariable();
				int pos = 0;
				v.ReadFromBuffer(data, ref pos);
				int index = vars.FindIndex(x => x.VarName == v.VarName);
				if (index < 0)
					return ErrorCodes.BadArgs;
				vars[index] = v;
			}
			else if (kind == NcRequestKind.Command)
				return ChannelVarCommand(vars, data, w);
			return ErrorCodes.NoError;
		}

		/// <summary>
		/// A variable command, its operation (u32) first: 1 add the record (answers 4 and the new
		/// index), 2 set the alias of an index (VarName_t), 3 delete an index, 4 write an index's
		/// value (8 bytes of its type), 5 find by alias, 7 find by name (VarName_t; both answer
		/// count + record + index).
		/// </summary>
		ErrorCodes ChannelVarCommand(List<ChannelVariable> vars, byte[] data, BinaryWriter w)
		{
			uint op = BitConverter.ToUInt32(data, 0);
			int index = BitConverter.ToInt32(data, 4);
			int pos = 4;
			VarName_t name = new VarName_t();
			switch (op)
			{
				case (uint)ChannelVarOperationsKind.chanvaroperadd:
					ChannelVariable v = new ChannelVariable();
					v.ReadFromBuffer(data, ref pos);
					vars.Add(v);
					w.Write(4);
					w.Write(vars.Count - 1);
					return ErrorCodes.NoError;
				case 5:
				case 7:
					name.ReadFromBuffer(data, ref pos);
					index = vars.FindIndex(x => (op == 7 ? x.VarName : x.VarAlias) == name.Name);
					if (index < 0)
						return ErrorCodes.Error_no_data;
					w.Write(ChannelVariable.SizeInBytes + 4);
					w.Write(vars[index].GetBytes());
					w.Write(index);
					return ErrorCodes.NoError;
			}
			if (index < 0 || index >= vars.Count)
				return ErrorCodes.BadArgs;
			switch (op)
			{
				case (uint)ChannelVarOperationsKind.chanvaropersetalias:
					pos = 8;
					name.ReadFromBuffer(data, ref pos);
					vars[index].VarAlias = name.Name;
					break;
				case 3:
					vars.RemoveAt(index);
					break;
				case 4:
					if (vars[index].VarType == SysVarTypes.DOUBLE)
						vars[index].VarValue = BitConverter.ToDouble(data, 8);
					else
						vars[index].VarValueInt = BitConverter.ToInt64(data, 8);
					break;
				default:
					return ErrorCodes.Error_not_implemented;
			}
			return ErrorCodes.NoError;
		}
	}
}
