/*
 * Defines fixed-size binary records that implement IKernelSerialize: a table of PLC memory sizes
 * and offsets, a block of NC counters with a reserved tail, a fixed-width variable name, and a
 * channel file position. Every ReadFromBuffer and WriteToBuffer walks its fields in one fixed
 * order at the caller's offset and advances that offset by exactly GetSizeInBytes(). A caller can
 * therefore pass the same ref offset through several records in a row. Each method first checks
 * that the whole record fits; if it does not, it returns GenericError and leaves the offset
 * unchanged. Exceptions are logged through Logger and also turned into GenericError. Numbers are
 * encoded with BitConverter, so they use the host's byte order.
 */
namespace EvvaVo
{
	/// <summary>
	/// base class for common PLC memory data
	/// </summary>
	public class CommonPlcMemInfoData : IKernelSerialize
	{
		/// <summary>
		/// Each field is a 32-bit value with a matching read-only property. Apart from the first,
		/// they come in size/offset pairs, and they are serialized in exactly this declaration
		/// order.
		/// </summary>
		protected uint _common_plc_mem_size;
		protected uint _soft_plc_mem_size;
		protected uint _soft_plc_mem_offset;
		protected uint _internal_mem_size;
		protected uint _internal_mem_offset;
		protected uint _io_mem_size;
		protected uint _io_mem_offset;
		protected uint _inputs_mem_size;
		protected uint _inputs_mem_offset;
		protected uint _outputs_mem_size;
		protected uint _outputs_mem_offset;
		protected uint _commands_mem_size;
		protected uint _commands_mem_offset;
		protected uint _var_mem_size;
		protected uint _var_mem_offset;
		protected uint _drives_mem_size;
		protected uint _drives_mem_offset;
		protected uint _osc_mem_size;			//osc memory
		protected uint _osc_mem_offset;
		protected uint _reserved_mem_size;
		protected uint _reserved_mem_offset;
		public CommonPlcMemInfoData()
		{
		}
		public virtual uint CommonPlcMemSize
		{
			get { return _common_plc_mem_size; }
		}
		public virtual uint SoftPlcMemSize
		{
			get { return _soft_plc_mem_size; }
		}
		public virtual uint SoftPlcMemOffset
		{
			get { return _soft_plc_mem_offset; }
		}
		public virtual uint InternalPlcMemSize
		{
			get { return _internal_mem_size; }
		}
		public virtual uint InternalPlcMemOffset
		{
			get { return _internal_mem_offset; }
		}
		public virtual uint IoMemSize
		{
			get { return _io_mem_size; }
		}
		public virtual uint IoMemOffset
		{
			get { return _io_mem_offset; }
		}
		public virtual uint InputsMemSize
		{
			get { return _inputs_mem_size; }
		}
		public virtual uint InputsMemOffset
		{
			get { return _inputs_mem_offset; }
		}
		public virtual uint OutputsMemSize
		{
			get { return _outputs_mem_size; }
		}
		public virtual uint OutputsMemOffset
		{
			get { return _outputs_mem_offset; }
		}
		public virtual uint CommandsMemSize
		{
			get { return _commands_mem_size; }
		}
		public virtual uint CommandsMemOffset
		{
			get { return _commands_mem_offset; }
		}
		public virtual uint VarMemSize
		{
			get { return _var_mem_size; }
		}
		public virtual uint VarMemOffset
		{
			get { return _var_mem_offset; }
		}
		public virtual uint DrivesMemSize
		{
			get { return _drives_mem_size; }
		}
		public virtual uint DrivesMemOffset
		{
			get { return _drives_mem_offset; }
		}
		public virtual uint OscMemSize
		{
			get { return _osc_mem_size; }
		}
		public virtual uint OscMemOffset
		{
			get { return _osc_mem_offset; }
		}
		public virtual uint ReservedMemSize
		{
			get { return _reserved_mem_size; }
		}
		public virtual uint ReservedMemOffset
		{
			get { return _reserved_mem_offset; }
		}
	#region IKernelSerialize Members
		/// <summary>
		/// The record holds 21 uint fields of 4 bytes each, so it takes 84 bytes; a new uint field
		/// has to be added here as well as in both serialization methods.
		/// </summary>
		public virtual int GetSizeInBytes()
		{
			return 21*4;
		}
		public virtual ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
		{
			// The whole 84-byte record is checked before anything is read. For example, with
			// offset 10 the array needs at least 94 bytes; a shorter array returns GenericError
			// without changing any field or the offset.
			if (data == null || data.Length < offset + GetSizeInBytes())
				return ErrorCodes.GenericError;
			try
			{
				// Fields are read in declaration order, each from 4 bytes; reordering any pair
				// here without doing the same in WriteToBuffer would swap values on the wire.
				_common_plc_mem_size = System.BitConverter.ToUInt32(data, offset);
				offset += 4;
				_soft_plc_mem_size = System.BitConverter.ToUInt32(data, offset);
				offset += 4;
				_soft_plc_mem_offset = System.BitConverter.ToUInt32(data, offset);
				offset += 4;
				_internal_mem_size = System.BitConverter.ToUInt32(data, offset);
				offset += 4;
				_internal_mem_offset = System.BitConverter.ToUInt32(data, offset);
				offset += 4;
				_io_mem_size = System.BitConverter.ToUInt32(data, offset);
				offset += 4;
				_io_mem_offset = System.BitConverter.ToUInt32(data, offset);
				offset += 4;
				_inputs_mem_size = System.BitConverter.ToUInt32(data, offset);
				offset += 4;
				_inputs_mem_offset = System.BitConverter.ToUInt32(data, offset);
				offset += 4;
				_outputs_mem_size = System.BitConverter.ToUInt32(data, offset);
				offset += 4;
				_outputs_mem_offset = System.BitConverter.ToUInt32(data, offset);
				offset += 4;
				_commands_mem_size = System.BitConverter.ToUInt32(data, offset);
				offset += 4;
				_commands_mem_offset = System.BitConverter.ToUInt32(data, offset);
				offset += 4;
				_var_mem_size = System.BitConverter.ToUInt32(data, offset);
				offset += 4;
				_var_mem_offset = System.BitConverter.ToUInt32(data, offset);
				offset += 4;
				_drives_mem_size = System.BitConverter.ToUInt32(data, offset);
				offset += 4;
				_drives_mem_offset = System.BitConverter.ToUInt32(data, offset);
				offset += 4;
                _osc_mem_size = System.BitConverter.ToUInt32(data, offset);
                offset += 4;
                _osc_mem_offset = System.BitConverter.ToUInt32(data, offset);
                offset += 4;
				_reserved_mem_size = System.BitConverter.ToUInt32(data, offset);
				offset += 4;
				_reserved_mem_offset = System.BitConverter.ToUInt32(data, offset);
				offset += 4;
			}
			catch (System.Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}
			return ErrorCodes.NoError;
		}
		/// <summary>
		/// Mirrors ReadFromBuffer field for field, so a write followed by a read at the same
		/// starting offset restores every value and advances the offset by 84 both times.
		/// </summary>
		public virtual ErrorCodes WriteToBuffer(byte[] data, ref int offset)
		{
			if (data == null || data.Length < offset + GetSizeInBytes())
				return ErrorCodes.GenericError;
			try
			{
				// BitConverter.GetBytes on a uint yields 4 bytes, and exactly those 4 are copied
				// into the caller's array at the current offset.
				System.Array.Copy(System.BitConverter.GetBytes(_common_plc_mem_size), 0, data, offset, 4);
				offset += 4;
				System.Array.Copy(System.BitConverter.GetBytes(_soft_plc_mem_size), 0, data, offset, 4);
				offset += 4;
				System.Array.Copy(System.BitConverter.GetBytes(_soft_plc_mem_offset), 0, data, offset, 4);
				offset += 4;
				System.Array.Copy(System.BitConverter.GetBytes(_internal_mem_size), 0, data, offset, 4);
				offset += 4;
				System.Array.Copy(System.BitConverter.GetBytes(_internal_mem_offset), 0, data, offset, 4);
				offset += 4;
				System.Array.Copy(System.BitConverter.GetBytes(_io_mem_size), 0, data, offset, 4);
				offset += 4;
				System.Array.Copy(System.BitConverter.GetBytes(_io_mem_offset), 0, data, offset, 4);
				offset += 4;
				System.Array.Copy(System.BitConverter.GetBytes(_inputs_mem_size), 0, data, offset, 4);
				offset += 4;
				System.Array.Copy(System.BitConverter.GetBytes(_inputs_mem_offset), 0, data, offset, 4);
				offset += 4;
				System.Array.Copy(System.BitConverter.GetBytes(_outputs_mem_size), 0, data, offset, 4);
				offset += 4;
				System.Array.Copy(System.BitConverter.GetBytes(_outputs_mem_offset), 0, data, offset, 4);
				offset += 4;
				System.Array.Copy(System.BitConverter.GetBytes(_commands_mem_size), 0, data, offset, 4);
				offset += 4;
				System.Array.Copy(System.BitConverter.GetBytes(_commands_mem_offset), 0, data, offset, 4);
				offset += 4;
				System.Array.Copy(System.BitConverter.GetBytes(_var_mem_size), 0, data, offset, 4);
				offset += 4;
				System.Array.Copy(System.BitConverter.GetBytes(_var_mem_offset), 0, data, offset, 4);
				offset += 4;
				System.Array.Copy(System.BitConverter.GetBytes(_drives_mem_size), 0, data, offset, 4);
				offset += 4;
				System.Array.Copy(System.BitConverter.GetBytes(_drives_mem_offset), 0, data, offset, 4);
				offset += 4;
                System.Array.Copy(System.BitConverter.GetBytes(_osc_mem_size), 0, data, offset, 4);
                offset += 4;
                System.Array.Copy(System.BitConverter.GetBytes(_osc_mem_offset), 0, data, offset, 4);
                offset += 4;
				System.Array.Copy(System.BitConverter.GetBytes(_reserved_mem_size), 0, data, offset, 4);
				offset += 4;
				System.Array.Copy(System.BitConverter.GetBytes(_reserved_mem_offset), 0, data, offset, 4);
				offset += 4;
			}
			catch (System.Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}
			return ErrorCodes.NoError;
		}
	#endregion
	}


	/// <summary>
	/// base class for NC memory data
	/// </summary>
	public class NcInfoData : IKernelSerialize
	{
		/// <summary>
		/// Eight 64-bit counters, serialized in this declaration order; only the constructor and
		/// ReadFromBuffer set them, and the properties expose them read-only.
		/// </summary>
		protected ulong _on_idle_counter;
		protected ulong _on_tick_counter;
		protected ulong _on_soft_plc_tick_counter;
		protected ulong _on_tick_plc_counter;
		protected ulong _on_errors_plc_count;
		protected ulong _on_time_plc_request;
		protected ulong _on_plc_port_reads;
		protected ulong _on_plc_time_write;
		/// <summary>
		/// This is the only 32-bit value, and it sits after the eight counters, so on the wire it
		/// starts at byte 64 of the record.
		/// </summary>
		protected uint _free_fs_async_msg_count;	//free Async message count
		/// <summary>
		/// The trailing bytes are kept as a raw array so they can be read and written back
		/// unchanged. The constructor sizes the array to _reserve_count, which is what the array
		/// copies in both serialization methods rely on.
		/// </summary>
		protected byte[] _reserve;
		protected const int _reserve_count = 972;
		/// <summary>
		/// All counters start at zero, and the reserved array is allocated here; a new instance can
		/// be written out before any read without hitting a null array.
		/// </summary>
		public NcInfoData()
		{
			_on_idle_counter = 0;
			_on_tick_counter = 0;
			_on_soft_plc_tick_counter = 0;
			_on_tick_plc_counter = 0;
			_on_errors_plc_count = 0;
			_on_time_plc_request = 0;
			_on_plc_port_reads = 0;
			_on_plc_time_write = 0;
			_free_fs_async_msg_count = 0;
			_reserve = new byte[_reserve_count];
		}
		public virtual ulong OnIdleCounter
		{
			get { return _on_idle_counter; }
		}
		public virtual ulong OnTickCounter
		{
			get { return _on_tick_counter; }
		}
		public virtual ulong OnSoftPlcTickCounter
		{
			get { return _on_soft_plc_tick_counter; }
		}
		public virtual ulong OnTickPlcCounter
		{
			get { return _on_tick_plc_counter; }
		}
		public virtual ulong OnErrorsPlcCounter
		{
			get { return _on_errors_plc_count; }
		}
		public virtual ulong OnTimePlcRequest
		{
			get { return _on_time_plc_request; }
		}
		public virtual ulong OnPlcTimeWrite
		{
			get { return _on_plc_time_write; }
		}
		public virtual ulong OnPlcPortReads
		{
			get { return _on_plc_port_reads; }
		}
		public virtual uint FreeAsyncFsMsgCount
		{
			get { return _free_fs_async_msg_count; }
		}
		/// <summary>
		/// Returns the internal array itself, so a caller that changes its bytes changes what the
		/// next WriteToBuffer sends.
		/// </summary>
		public virtual byte[] ReservedBytes
		{
			get { return _reserve; }
		}
	#region IKernelSerialize Members
		/// <summary>
		/// 8 counters of 8 bytes plus one 4-byte value plus 972 reserved bytes gives 1040. The
		/// literal 972 equals _reserve_count, and the two must stay equal for the length check to
		/// match what is copied.
		/// </summary>
		public virtual int GetSizeInBytes()
		{
			return 8*8 + 4 + 972;
		}
		public virtual ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
		{
			// On a short buffer this returns GenericError before any counter is touched, so the
			// previous values survive a failed read.
			if (data == null || data.Length < offset + GetSizeInBytes())
				return ErrorCodes.GenericError;
			try
			{
				//8 uint64 fields, 1 uint32, reserved
				_on_idle_counter = System.BitConverter.ToUInt64(data, offset);
				offset += 8;
				_on_tick_counter = System.BitConverter.ToUInt64(data, offset);
				offset += 8;
				_on_soft_plc_tick_counter = System.BitConverter.ToUInt64(data, offset);
				offset += 8;
                _on_tick_plc_counter = System.BitConverter.ToUInt64(data, offset);
                offset += 8;
                _on_errors_plc_count = System.BitConverter.ToUInt64(data, offset);
                offset += 8;
                _on_time_plc_request = System.BitConverter.ToUInt64(data, offset);
                offset += 8;
                // Port reads come before time write on the wire, although the properties for these
                // two appear in the opposite order.
                _on_plc_port_reads = System.BitConverter.ToUInt64(data, offset);
                offset += 8;
                _on_plc_time_write = System.BitConverter.ToUInt64(data, offset);
                offset += 8;
				_free_fs_async_msg_count = System.BitConverter.ToUInt32(data, offset);
				offset += 4;
                // The reserved bytes are copied verbatim into the existing _reserve array, which
                // is not replaced, so a reference taken earlier through ReservedBytes sees the new
                // content.
                System.Array.Copy(data, offset, _reserve, 0, _reserve_count);
                offset += _reserve_count;
			}
			catch (System.Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}
			return ErrorCodes.NoError;
		}
		public virtual ErrorCodes WriteToBuffer(byte[] data, ref int offset)
		{
			// WriteToBuffer emits the same 1040-byte layout as ReadFromBuffer, including the
			// reserved bytes as they are currently held.
			if (data == null || data.Length < offset + GetSizeInBytes())
				return ErrorCodes.GenericError;
			try
			{
				System.Array.Copy(System.BitConverter.GetBytes(_on_idle_counter), 0, data, offset, 8);
				offset += 8;
				System.Array.Copy(System.BitConverter.GetBytes(_on_tick_counter), 0, data, offset, 8);
				offset += 8;
				System.Array.Copy(System.BitConverter.GetBytes(_on_soft_plc_tick_counter), 0, data, offset, 8);
				offset += 8;
                System.Array.Copy(System.BitConverter.GetBytes(_on_tick_plc_counter), 0, data, offset, 8);
                offset += 8;
                System.Array.Copy(System.BitConverter.GetBytes(_on_errors_plc_count), 0, data, offset, 8);
                offset += 8;
                System.Array.Copy(System.BitConverter.GetBytes(_on_time_plc_request), 0, data, offset, 8);
                offset += 8;
                System.Array.Copy(System.BitConverter.GetBytes(_on_plc_port_reads), 0, data, offset, 8);
                offset += 8;
                System.Array.Copy(System.BitConverter.GetBytes(_on_plc_time_write), 0, data, offset, 8);
                offset += 8;
				System.Array.Copy(System.BitConverter.GetBytes(_free_fs_async_msg_count), 0, data, offset, 4);
				offset += 4;
				System.Array.Copy(_reserve, 0, data, offset, _reserve_count);
				offset += _reserve_count;
			}
			catch (System.Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}
			return ErrorCodes.NoError;
		}
	#endregion
	}


	/// <summary>
	/// class contains var name
	/// </summary>
	public class VarName_t : IKernelSerialize
	{
		/// <summary>
		/// The buffer has a fixed 128 bytes and is allocated by the field initializer. It is
		/// therefore ready before the constructor calls Reset, and it is never reallocated.
		/// </summary>
		protected byte[] _var_name = new byte[GetSize()];
		public VarName_t()
		{
			Reset();
		}
		/// <summary>
		/// Zeroes the whole buffer so the stored name becomes empty; an exception here is only
		/// logged, and nothing is returned to signal it.
		/// </summary>
		public void Reset()
		{
			try
			{
				System.Array.Clear(_var_name, 0, GetSize());
			}
			catch (System.Exception ex)
			{
				Logger.LogException(ex);
			}
		}
		public string Name	//name in Unicode format
		{
			// Decoding is delegated to TextUtilites.GetUnicodeString, which is given the whole
			// 128-byte buffer.
			get { return EvvaVo.TextUtilites.GetUnicodeString(_var_name); }
			set
			{
				// Encoding.Unicode produces UTF-16 little-endian, two bytes per ordinary
				// character, and no terminator is added here.
				byte[] bytes = System.Text.Encoding.Unicode.GetBytes(value);	//ushort in bytes
				int count = bytes.Length;		//count of bytes
				// When the encoded name would fill or exceed the buffer, it is cut to 126 bytes so
				// the last two bytes stay zero. For example, a 70-character name gives 140 bytes
				// and keeps its first 63 characters, and a 64-character name gives exactly 128
				// bytes and also keeps 63. A 63-character name takes 126 bytes and fits whole.
				if (count >= GetSize())//don't forget zero at end
					count = GetSize() - 2;//wide char
				// The buffer is cleared before copying so that no bytes of a longer previous name
				// remain after a shorter new one.
				System.Array.Clear(_var_name, 0, GetSize());
				System.Array.Copy(bytes, _var_name, count);
			}
		}
		/// <summary>
		/// Static, so it can size the field initializer before any instance exists; GetSizeInBytes
		/// returns the same value.
		/// </summary>
		public static int GetSize()
		{
			return 128;
		}
	#region IKernelSerialize Members
		public virtual int GetSizeInBytes()
		{
			return GetSize();
		}
		public virtual ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
		{
			// The check uses the fixed 128 bytes; with offset 0, an array of 127 bytes is rejected
			// and the stored name is left as it was.
			if (data == null || data.Length < offset + GetSize())
				return ErrorCodes.GenericError;
			try
			{
				// All 128 bytes are copied raw, including any padding after the terminator, so a
				// read followed by a write reproduces the buffer exactly.
				System.Array.Copy(data, offset, _var_name, 0, GetSize());
				offset += GetSize();
			}
			catch (System.Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}
			return ErrorCodes.NoError;
		}
		public virtual ErrorCodes WriteToBuffer(byte[] data, ref int offset)
		{
			if (data == null || data.Length < offset + GetSizeInBytes())
				return ErrorCodes.GenericError;
			try
			{
				System.Array.Copy(_var_name, 0, data, offset, GetSize());
				offset += GetSize();
			}
			catch (System.Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}
			return ErrorCodes.NoError;
		}
		/// <summary>
		/// Exposes the internal 128-byte buffer itself, so writing to it changes the name without
		/// going through the Name setter.
		/// </summary>
		public virtual byte[] Data
		{
			get { return _var_name; }
		}
	#endregion
	}


	/// <summary>
	/// class contains file position data
	/// </summary>
	public class NC_Channel_Filepos_t : IKernelSerialize
	{
		/// <summary>
		/// These three fields are serialized as filepos, then stack level, then file index, which
		/// differs from their declaration order.
		/// </summary>
		protected uint _filepos;
		protected byte _file_index;
		/// <summary>
		/// Defaults to -1 in both the initializer and the constructor, and it stays -1 until it is
		/// read or set.
		/// </summary>
		protected sbyte _stack_level = -1;
		public NC_Channel_Filepos_t()
		{
			_filepos = 0;
			_stack_level = -1;
			_file_index = 0;
		}
	#region IKernelSerialize Members
		public virtual ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
		{
			if (data == null || data.Length < offset + GetSizeInBytes())
				return ErrorCodes.GenericError;
			try
			{
				_filepos = System.BitConverter.ToUInt32(data, offset);
				offset += 4;
				// The single byte is reinterpreted as signed, so 0xFF reads back as -1 and 0x80 as
				// -128.
				_stack_level = (sbyte)data[offset];
				offset += 1;
				_file_index = data[offset];
				offset += 1;
			}
			catch (System.Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}
			return ErrorCodes.NoError;
		}
		public virtual ErrorCodes WriteToBuffer(byte[] data, ref int offset)
		{
			if (data == null || data.Length < offset + GetSizeInBytes())
				return ErrorCodes.GenericError;
			try
			{
				System.Array.Copy(System.BitConverter.GetBytes(_filepos), 0, data, offset, 4);
				offset += 4;
				// The cast back to byte keeps the bit pattern, so -1 is written as 0xFF and
				// survives a round trip through ReadFromBuffer.
				data[offset] = (byte)_stack_level;
				offset += 1;
				data[offset] = _file_index;
				offset += 1;
			}
			catch (System.Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}
			return ErrorCodes.NoError;
		}
		public virtual int GetSizeInBytes()
		{
			return GetSize();
		}
		public static int GetSize()
		{
			// 4 bytes of position, 1 byte of stack level and 1 byte of file index make 6 bytes,
			// with no padding between them.
			return 4 + 1 + 1;
		}
	#endregion
		public uint Filepos
		{
			get { return _filepos; }
			set { _filepos = value; }
		}
		public sbyte StackLevel
		{
			get { return _stack_level; }
			set { _stack_level = value; }
		}
		public byte FileIndex
		{
			get { return _file_index; }
			set { _file_index = value; }
		}
		/// <summary>
		/// Returns true only when all three fields match; a null argument returns false rather than
		/// throwing.
		/// </summary>
		public virtual bool IsEquiv(NC_Channel_Filepos_t fp)
		{
			if (fp == null ||
			    _filepos != fp._filepos ||
			    _stack_level != fp._stack_level ||
			    _file_index != fp._file_index)
				return false;
			else
				return true;
		}
	}
}
