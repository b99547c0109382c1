using System.Collections.Generic;
using System.IO;
using EvvaVo;

namespace WinNc
{
	/// <summary>
	/// The kernel's compensation tables: none at the start; each kept by its index as a client
	/// sets it, its header (a CompensationTableHeader record) and its values (CompensationValue
	/// records, as many as the header's measure count), and read back the same. They compensate
	/// no axis.
	/// </summary>
	partial class Kernel
	{
		readonly List<byte[]> compHeaders = new List<byte[]>();
		readonly List<byte[]> compValues = new List<byte[]>();

		/// <summary>
		/// CompensationTableData: u32 index, u32 operation (CompensationType), two u32 arguments.
		/// A get: TypeVar the header of the index, TypeMeas its values from the first argument, as
		/// many as the second (both count + bytes), and 2 (the same word four times) the count of
		/// tables (u32). A set: TypeVar the header after the block, for a kept table (its values
		/// start anew as zeros) or the next one; TypeMeas the values after the block, as a get
		/// reads them; TypeRemoveAll removes all.
		/// </summary>
		ErrorCodes Compensations(NcRequestKind kind, BinaryReader r, BinaryWriter w)
		{
			int index = r.ReadInt32();
			CompensationType op = (CompensationType)r.ReadUInt32();
			int start = r.ReadInt32();
			int count = r.ReadInt32();
			bool set = kind == NcRequestKind.SetData;
			int size = CompensationValue.GetSizeInBytes();
			if (!set && op == CompensationType.TypeRemove)
			{
				w.Write((uint)compHeaders.Count);
				return ErrorCodes.NoError;
			}
			if (set && op == CompensationType.TypeRemoveAll)
			{
				compHeaders.Clear();
				compValues.Clear();
				return ErrorCodes.NoError;
			}
			bool add = set && op == CompensationType.TypeVar && index == compHeaders.Count;
			if (index < 0 || index >= compHeaders.Count && !add)
				return ErrorCodes.BadArgs;
			switch (op)
			{
				case CompensationType.TypeVar:
					if (!set)
					{
						w.Write(compHeaders[index].Length);
						w.Write(compHeaders[index]);
						break;
					}
					byte[] header = r.ReadBytes(CompensationTableHeader.GetSizeInBytes());
					int pos = 0;
					CompensationTableHeader h = CompensationTableHeader.FromByteArray(header, ref pos);
					if (h == null)
						return ErrorCodes.BadArgs;
					if (add)
					{
						compHeaders.Add(null);
						compValues.Add(null);
					}
					compHeaders[index] = header;
					compValues[index] = new byte[h.GetMeasureCount() * size];
					break;
				case CompensationType.TypeMeas:
					if (start < 0 || count < 0 || (start + count) * size > compValues[index].Length)
						return ErrorCodes.BadArgs;
					if (set)
						r.Read(compValues[index], start * size, count * size);
					else
					{
						w.Write(count * size);
						w.Write(compValues[index], start * size, count * size);
					}
					break;
				default:
					return ErrorCodes.Error_not_implemented;
			}
			return ErrorCodes.NoError;
		}
	}
}
