/*
 * Packs and unpacks four fixed-size binary records: interrupt settings for a bus, slot and
 * function device, a physical-to-mapped memory window, a block of up to 1024 bytes at a mapped
 * address, and a pair of drive values with two flag bytes. Each class follows the same cycle.
 * Reset stamps the record's byte size and zeroes its fields, an Init method fills in a request,
 * WriteToBuffer lays the fields out at a ref offset, and ReadFromBuffer parses a reply from the
 * same layout. Because offset is passed by ref and advanced field by field, several records can be
 * written or read back to back in one buffer. Multi-byte fields go through BitConverter and so
 * follow the machine's byte order.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

namespace EvvaVo
{
    #region NcDriverInterruptData

    //uint32_t size_of_struct;///
    //uint32_t struct_num;///
    //uint32_t busInd;///
    //uint32_t slotInd;///
    //uint32_t funcInd;///
    //uint8_t int_pin;
    //uint8_t int_num;
    //uint8_t int_active;
    //ENcDriverHandlerType handlerType = ENcDriverHandlerType_NO_HANDLER;
    //uint64_t baseAddress = 0;
    //uint64_t p_driver = 0;
    //uint64_t int_counter;
    //uint64_t driver_data[4]; 
public class NcDriverInterruptData : IKernelSerialize
	{
		/// <summary>
		/// Upper bound for struct numbers in the Init methods; the checks reject only values above
		/// it, so 0 through 64 inclusive pass.
		/// </summary>
		protected readonly uint maxStructNumber = 64;
		
		protected uint	uint32_struct_num;
		protected uint	uint32_busInd;
		protected uint	uint32_slotInd;
		protected uint	uint32_funcInd;
		protected byte	uint8_int_pin;
		protected byte	uint8_int_num;
		protected bool	int_active;
		protected InterruptHandlerType int_handler_type;
		protected ulong uint64_baseAddress;
		protected ulong uint64_p_driver;
		protected ulong uint64_int_counter;
		protected ulong uint64_driver_data_1;
		protected ulong uint64_driver_data_2;
		protected ulong uint64_driver_data_3;
		protected ulong uint64_driver_data_4;
		
		/// <summary>
		/// Written first on the wire and, on read, compared with GetSizeInBytes (80), so a record
		/// with a different length is refused.
		/// </summary>
		protected uint	uint32_size_of_struct;
		
		#region CTOR
		public NcDriverInterruptData()
		{
			Reset();
		}
		#endregion
		
		/// <summary>
		/// Every Init method calls this before setting fields, so anything an Init method leaves
		/// unset goes out as zero, false or InterruptHandlerType.Empty.
		/// </summary>
		public void Reset()
		{
			uint32_size_of_struct = (uint)GetSizeInBytes();
			uint32_struct_num = 0;
			uint32_busInd = 0;
			uint32_slotInd = 0;
			uint32_funcInd = 0;
			uint8_int_pin = 0;
			uint8_int_num = 0;
			int_active = false;
			int_handler_type = InterruptHandlerType.Empty;
			uint64_baseAddress = 0;
			uint64_p_driver = 0;
			uint64_int_counter = 0;
			uint64_driver_data_1 = 0;
			uint64_driver_data_2 = 0;
			uint64_driver_data_3 = 0;
			uint64_driver_data_4 = 0;
		}

		public virtual ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
		{
			// The length check covers the whole 80-byte record up front, so the BitConverter and
			// index reads below stay inside data.
			if(data == null || data.Length < (offset + GetSizeInBytes()))
			{
				return ErrorCodes.GenericError;
			}
			
			// On any error return below, offset has already moved past the bytes read so far, so a
			// caller cannot resume parsing from it.
			uint32_size_of_struct = BitConverter.ToUInt32(data, offset); offset += 4;
			if(uint32_size_of_struct != GetSizeInBytes())
			{
				return ErrorCodes.GenericError;
			}
			
			uint32_struct_num = BitConverter.ToUInt32(data, offset); offset += 4;
			uint32_busInd = BitConverter.ToUInt32(data, offset); offset += 4;
			uint32_slotInd = BitConverter.ToUInt32(data, offset); offset += 4;
			uint32_funcInd = BitConverter.ToUInt32(data, offset); offset += 4;
			uint8_int_pin = data[offset]; offset++;
			uint8_int_num = data[offset]; offset++;
			// Any nonzero byte counts as active, while WriteToBuffer only ever emits 0 or 1.
			if (data[offset] == 0)
			{
				int_active = false;				
			}
			else
			{
				int_active = true;
			}
			offset++;
			
			// The byte is cast to the enum and checked with Enum.IsDefined, so a handler code with
			// no named member rejects the record, after the earlier fields have already been
			// overwritten.
			if(!Enum.IsDefined(typeof(InterruptHandlerType), (InterruptHandlerType)data[offset]))
			{
				return ErrorCodes.GenericError;
			}
			
			int_handler_type = (InterruptHandlerType)data[offset]; offset++;
			// Seven 8-byte fields follow and end 80 bytes after the start: 5×4 + 4×1 + 7×8.
			uint64_baseAddress = BitConverter.ToUInt64(data, offset); offset += 8;
			uint64_p_driver = BitConverter.ToUInt64(data, offset); offset += 8;
			uint64_int_counter = BitConverter.ToUInt64(data, offset); offset += 8;
			uint64_driver_data_1 = BitConverter.ToUInt64(data, offset); offset += 8;
			uint64_driver_data_2 = BitConverter.ToUInt64(data, offset); offset += 8;
			uint64_driver_data_3 = BitConverter.ToUInt64(data, offset); offset += 8;
			uint64_driver_data_4 = BitConverter.ToUInt64(data, offset); offset += 8;
			
			return ErrorCodes.NoError;
		}

		public virtual ErrorCodes WriteToBuffer(byte[] data, ref int offset)
		{
			if(data == null || data.Length < (offset + GetSizeInBytes()))
			{
				return ErrorCodes.GenericError;
			}
			
			try
			{
				Array.Copy(BitConverter.GetBytes(uint32_size_of_struct), 0, data, offset, 4); offset += 4;
				Array.Copy(BitConverter.GetBytes(uint32_struct_num), 0, data, offset, 4); offset += 4;
				Array.Copy(BitConverter.GetBytes(uint32_busInd), 0, data, offset, 4); offset += 4;
				Array.Copy(BitConverter.GetBytes(uint32_slotInd), 0, data, offset, 4); offset += 4;
				Array.Copy(BitConverter.GetBytes(uint32_funcInd), 0, data, offset, 4); offset += 4;
				data[offset] = uint8_int_pin; offset++;
				data[offset] = uint8_int_num; offset++;
				// The boolean is stored as a single byte, 1 for true and 0 for false.
				if (int_active == true)
				{
					data[offset] = 1;
				}
				else
				{
					data[offset] = 0;				
				}
				offset++;
				// The handler type takes one byte, and ReadFromBuffer accepts it back only if that
				// byte names a defined member.
				data[offset] = (byte)int_handler_type; offset++;
				Array.Copy(BitConverter.GetBytes(uint64_baseAddress), 0, data, offset, 8); offset += 8;
				Array.Copy(BitConverter.GetBytes(uint64_p_driver), 0, data, offset, 8); offset += 8;
				Array.Copy(BitConverter.GetBytes(uint64_int_counter), 0, data, offset, 8); offset += 8;
				Array.Copy(BitConverter.GetBytes(uint64_driver_data_1), 0, data, offset, 8); offset += 8;
				Array.Copy(BitConverter.GetBytes(uint64_driver_data_2), 0, data, offset, 8); offset += 8;
				Array.Copy(BitConverter.GetBytes(uint64_driver_data_3), 0, data, offset, 8); offset += 8;
				Array.Copy(BitConverter.GetBytes(uint64_driver_data_4), 0, data, offset, 8); offset += 8;
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}
			
			return ErrorCodes.NoError;
		}

		public virtual int GetSizeInBytes()
		{
			// Sums the wire layout: five uint32 fields (20), four single bytes for pin, number,
			// active flag and handler type (4), and seven uint64 fields (56), giving 80. Adding or
			// changing a field means updating this sum, ReadFromBuffer and WriteToBuffer together.
			return 4 + 4 + 4 + 4 + 4 + 1 + 1 + 1 + 1 + 8 + 8 + 8 + 8 + 8 + 8 + 8;
		}

		#region PROPERTY
		
		/// <summary>
		/// Returns the same field as StructNumber.
		/// </summary>
		public uint Number { get { return uint32_struct_num; } }
		public uint MaxStructNumber { get { return maxStructNumber; } }
			
		#endregion
		
		#region INIT
		/// <summary>
		/// Reset runs before the range check, so a rejected number still leaves the object cleared
		/// rather than holding its earlier values.
		/// </summary>
		public ErrorCodes InitForStructNumber(uint number)
		{
			Reset();
			
			if(number > maxStructNumber)
			{
				return ErrorCodes.GenericError;
			}
			
			uint32_struct_num = number;
			
			return ErrorCodes.NoError;			
		}
		
		/// <summary>
		/// Sets only the interrupt number; the active flag stays false and the struct number stays
		/// 0 from Reset.
		/// </summary>
		public ErrorCodes InitForInterruptNumber(byte int_num)
		{
			Reset();
			
			uint8_int_num = int_num;

			return ErrorCodes.NoError;			
		}
		
		/// <summary>
		/// Unlike the one-argument overload, this one also sets the active flag, together with the
		/// address, interrupt number, pin and handler type.
		/// </summary>
		public ErrorCodes InitForStructNumber(UInt32 number, ulong baseAddress, byte int_num, byte int_pin, InterruptHandlerType handlerType)
		{
			Reset();
			
			if(number > maxStructNumber)
			{
				return ErrorCodes.GenericError;
			}
			
			uint32_struct_num = number;
			uint64_baseAddress = baseAddress;
			uint8_int_num = int_num;
			uint8_int_pin = int_pin;
			int_handler_type = handlerType;
			int_active = true;
			
			return ErrorCodes.NoError;			
		}
		
		/// <summary>
		/// Identifies the device by bus, slot and function indices with the struct number fixed at
		/// 0, and sets the active flag; no range check applies here.
		/// </summary>
		public ErrorCodes InitForInterruptNumber(uint busInd, uint slotInd, uint funcInd, byte int_num, ulong baseAddress, byte int_pin, InterruptHandlerType handlerType)
		{
			Reset();

			uint32_struct_num = 0;
			uint32_busInd = busInd;
			uint32_slotInd = slotInd;
			uint32_funcInd = funcInd;
			uint64_baseAddress = baseAddress;
			uint8_int_num = int_num;
			uint8_int_pin = int_pin;
			int_handler_type = handlerType;
			int_active = true;
			
			return ErrorCodes.NoError;			
		}
        
		/// <summary>
		/// In effect the same as the one-argument InitForInterruptNumber: only the interrupt number
		/// is set and the flag is false, and the assignments below repeat what Reset already did.
		/// </summary>
		public ErrorCodes InitForInterruptDisableByNum(byte int_num)
		{
			Reset();
			
			uint32_struct_num = 0;
			uint8_int_num = int_num;
			int_active = false;
			
			return ErrorCodes.NoError;			
		}
               
		/// <summary>
		/// Range-checked like InitForStructNumber; the flag is already false from Reset as well as
		/// from the assignment below.
		/// </summary>
		public ErrorCodes InitForInterruptDisableByStruct(uint number)
		{
			Reset();
			
			if(number > maxStructNumber)
			{
				return ErrorCodes.GenericError;
			}
			
			uint32_struct_num = number;
			int_active = false;
			
			return ErrorCodes.NoError;			
		}
        #endregion
        
		#region GET
		public uint StructNumber { get { return uint32_struct_num; } }
		public byte InterruptPin { get { return uint8_int_pin; } }
		public byte InterruptNumber { get { return uint8_int_num; } }
		public bool IsActive { get { return int_active; } }
		public InterruptHandlerType HandlerType { get { return int_handler_type; } }
		public ulong Address { get { return uint64_baseAddress; } }
		/// <summary>
		/// Exposes uint64_p_driver, not the four driver_data fields, which have their own
		/// properties below.
		/// </summary>
		public ulong DriverData { get { return uint64_p_driver; } }
		public ulong InterruptCounter { get { return uint64_int_counter; } }
		public ulong DriverData1 { get { return uint64_driver_data_1; } }
		public ulong DriverData2 { get { return uint64_driver_data_2; } }
		public ulong DriverData3 { get { return uint64_driver_data_3; } }
		public ulong DriverData4 { get { return uint64_driver_data_4; } }

		#endregion
	}

	#endregion

    #region NcDriverMemMap

    //uint32_t size_of_struct;////
    //uint32_t struct_num;////
    //uint32_t sizeInBytes;////
    //uint64_t physicalAddress;////
    //uint64_t mappedAddress;////
	public class NcDriverMemMap : IKernelSerialize
	{
		protected readonly uint maxStructNumber = 64;
		
		protected uint	uint32_struct_num;
		protected uint	uint32_sizeInBytes;
		protected ulong uint64_physicalAddress;
		protected ulong uint64_mappedAddress;
		
		/// <summary>
		/// Stamped by Reset and compared on read against GetSizeInBytes (28).
		/// </summary>
		protected uint	uint32_size_of_struct;
		
		#region CTOR
		public NcDriverMemMap()
		{
			Reset();
		}
		#endregion
		
		public virtual int GetSizeInBytes()
		{
			// 28 bytes in total: three uint32 fields (12) plus two uint64 fields (16), counted
			// here as seven 4-byte words.
			return 7 * 4;
		}
		
		public void Reset()
		{
			uint32_size_of_struct = (uint)GetSizeInBytes();
			uint32_struct_num = 0;
			uint32_sizeInBytes = 0;
			uint64_physicalAddress = 0;
			uint64_mappedAddress = 0;
		}

		public virtual ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
		{
			if(data == null || data.Length < (offset + GetSizeInBytes()))
			{
				return ErrorCodes.GenericError;
			}
			
			// As in the interrupt record, a size mismatch returns GenericError after offset has
			// already advanced by 4.
			uint32_size_of_struct = BitConverter.ToUInt32(data, offset); offset += 4;
			if(uint32_size_of_struct != GetSizeInBytes())
			{
				return ErrorCodes.GenericError;
			}
			
			// Field positions from the record start are: struct number at 4, size at 8, physical
			// address at 12 and mapped address at 20, ending at 28.
			uint32_struct_num = BitConverter.ToUInt32(data, offset); offset += 4;
			uint32_sizeInBytes = BitConverter.ToUInt32(data, offset); offset += 4;
			uint64_physicalAddress = BitConverter.ToUInt64(data, offset); offset += 8;
			uint64_mappedAddress = BitConverter.ToUInt64(data, offset); offset += 8;
			
			return ErrorCodes.NoError;
		}

		public virtual ErrorCodes WriteToBuffer(byte[] data, ref int offset)
		{
			if(data == null || data.Length < (offset + GetSizeInBytes()))
			{
				return ErrorCodes.GenericError;
			}
			
			try
			{
				Array.Copy(BitConverter.GetBytes(uint32_size_of_struct), 0, data, offset, 4); offset += 4;
				Array.Copy(BitConverter.GetBytes(uint32_struct_num), 0, data, offset, 4); offset += 4;
				Array.Copy(BitConverter.GetBytes(uint32_sizeInBytes), 0, data, offset, 4); offset += 4;
				Array.Copy(BitConverter.GetBytes(uint64_physicalAddress), 0, data, offset, 8); offset += 8;
				Array.Copy(BitConverter.GetBytes(uint64_mappedAddress), 0, data, offset, 8); offset += 8;
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}
			
			return ErrorCodes.NoError;
		}
        
		#region PROPERTY
		
		public uint Number { get { return uint32_struct_num; } }
		public uint MaxStructNumber { get { return maxStructNumber; } }
		public uint MemorySize { get { return uint32_sizeInBytes; } }
		public ulong PhysicalAddress { get { return uint64_physicalAddress; } }
		public ulong MappedAddress { get { return uint64_mappedAddress; } }
			
		#endregion
		
		#region INIT
		/// <summary>
		/// Accepts 0 through 64, and Reset has already run when a larger number is rejected.
		/// </summary>
		public ErrorCodes InitForStructNumber(uint number)
		{
			Reset();
			
			if(number > maxStructNumber)
			{
				return ErrorCodes.GenericError;
			}
			
			uint32_struct_num = number;
			
			return ErrorCodes.NoError;			
		}
		
		/// <summary>
		/// The size stays 0 from Reset; the two-argument overload also sets it.
		/// </summary>
		public ErrorCodes InitForPhysicalAddress(ulong physicalAddress)
		{
			Reset();
			
			uint64_physicalAddress = physicalAddress;
			
			return ErrorCodes.NoError;			
		}
		
		public ErrorCodes InitForPhysicalAddress(ulong physicalAddress, uint size)
		{
			Reset();
			
			uint64_physicalAddress = physicalAddress;
			uint32_sizeInBytes = size;
			
			return ErrorCodes.NoError;			
		}
		
		#endregion

    }

	#endregion

    #region NcDriverData

    //uint32_t size_of_struct;////
    //uint32_t sizeInBytes;////
    //uint64_t mappedAddress;////
    //uint8_t data[1024];
    public class NcDriverMemMapData : IKernelSerialize
	{
		/// <summary>
		/// Capacity of the payload block. It is static, so every instance and MaxDataSize share it.
		/// </summary>
		protected static readonly uint maxDataSize = 1024;
		
		protected uint	uint32_size_of_struct;
		protected uint	uint32_sizeInBytes;
		protected ulong uint64_mappedAddress;
		/// <summary>
		/// Always 1024 bytes long and always transferred as a full block; uint32_sizeInBytes says
		/// how many leading bytes are meaningful.
		/// </summary>
		protected byte[] _data = new byte[maxDataSize];
		
		#region CTOR
		public NcDriverMemMapData()
		{
			Reset();
		}
        #endregion

        public static uint MaxDataSize { get { return maxDataSize; } }

		public virtual int GetSizeInBytes()
		{
			// 1040 bytes in total: size stamp and byte count (4 + 4, counted together as one 8),
			// mapped address (8), then the 1024-byte payload.
			return 2 * 8 + (int)maxDataSize;
		}
		
		public void Reset()
		{
			// Only the header fields are cleared. _data keeps bytes from earlier calls, though
			// only the first uint32_sizeInBytes of them are ever returned by Data or written out.
			uint32_size_of_struct = (uint)GetSizeInBytes();
			uint32_sizeInBytes = 0;
			uint64_mappedAddress = 0;
		}

		public virtual ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
		{
			if(data == null || data.Length < (offset + GetSizeInBytes()))
			{
				return ErrorCodes.GenericError;
			}
			
			try
			{
				uint32_size_of_struct = BitConverter.ToUInt32(data, offset); offset += 4;
				if(uint32_size_of_struct != GetSizeInBytes())
				{
					return ErrorCodes.GenericError;    // Invalid struct size in bytes !!!
				}
			
				uint32_sizeInBytes = BitConverter.ToUInt32(data, offset); offset += 4;
				uint64_mappedAddress = BitConverter.ToUInt64(data, offset); offset += 8;
				
				// A count above 1024 makes Array.Copy throw because _data holds 1024 bytes, and
				// the catch below logs it and returns GenericError. The source side is covered by
				// the earlier length check.
				if(uint32_sizeInBytes > 0)
				{
					Array.Copy(data, offset, _data, 0, uint32_sizeInBytes);
				}
				// Offset moves past the whole block whatever the count, so the next record starts
				// 1040 bytes after this one began. For example, a count of 10 read from offset 0
				// copies 10 bytes and leaves offset at 1040.
				offset += (int)maxDataSize;
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}
			
			return ErrorCodes.NoError;
		}

		public virtual ErrorCodes WriteToBuffer(byte[] data, ref int offset)
		{
			if(data == null || data.Length < (offset + GetSizeInBytes()))
			{
				return ErrorCodes.GenericError;
			}
			
			try
			{
				Array.Copy(BitConverter.GetBytes(uint32_size_of_struct), 0, data, offset, 4); offset += 4;
				Array.Copy(BitConverter.GetBytes(uint32_sizeInBytes), 0, data, offset, 4); offset += 4;
				Array.Copy(BitConverter.GetBytes(uint64_mappedAddress), 0, data, offset, 8); offset += 8;
				// Only the meaningful bytes are copied; the rest of the 1024-byte block in data is
				// left as it was, not zeroed.
				if(uint32_sizeInBytes > 0)
				{
					Array.Copy(_data, 0, data, offset, uint32_sizeInBytes);
				}
				offset += (int)maxDataSize;
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}
			
			return ErrorCodes.NoError;
		}
        
		#region PROPERTY
		public byte[] Data 
		{ 
			get 
			{ 
				// A zero count yields null, not an empty array. Otherwise the getter returns a new
				// array holding the leading bytes, so changing it does not touch _data.
				if(uint32_sizeInBytes == 0)
				{
					return null;
				}
			
				byte[] buf = new byte[uint32_sizeInBytes];
				Array.Copy(_data, 0, buf, 0, uint32_sizeInBytes);
				
				return buf;
			} 
		}
		public uint Size { get { return uint32_sizeInBytes; } }
		public ulong MappedAddress { get { return uint64_mappedAddress; } }
			
		#endregion
		
		#region INIT
		
		public ErrorCodes InitForRead(ulong mappedAddress, uint size)
		{
			// The size check runs before Reset, so a rejected size leaves the previous state
			// intact, unlike the Init methods of the other classes.
			if(size > maxDataSize)
			{
				return ErrorCodes.GenericError;
			}
			
			Reset();
			
			uint64_mappedAddress = mappedAddress;
			uint32_sizeInBytes = size;
			
			return ErrorCodes.NoError;			
		}
		
		public ErrorCodes InitForWrite(ulong mappedAddress, byte[] data)
		{
			// An empty array passes the check and leaves the count at 0, so Data will then return
			// null.
			if(data == null || data.Length > maxDataSize)
			{
				return ErrorCodes.GenericError;
			}

			Reset();
			
			uint64_mappedAddress = mappedAddress;
			uint32_sizeInBytes = (uint)data.Length;			
			try
			{
				Array.Copy(data, _data, data.Length);
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}
			
			return ErrorCodes.NoError;			
		}
        #endregion
	}

    #endregion

	#region NcDriverDrvCmdData

	/// <summary>
	/// The StructLayout and MarshalAs attributes affect only interop marshalling; ReadFromBuffer
	/// and WriteToBuffer lay the bytes out themselves.
	/// </summary>
	[Serializable]
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	public class NcDriverDrvCmdData  : IKernelSerialize
	{
		protected NcDriverDrvValue prog_value = new NcDriverDrvValue(); // заданный драйверу
		protected NcDriverDrvValue cmd_value = new NcDriverDrvValue(); // команда ЧПУ
		
		[MarshalAs(UnmanagedType.U1)]
		protected byte drive_enable;
		[MarshalAs(UnmanagedType.U1)]
		protected byte drive_active; // вошел в зону точности
		
		#region CTOR
		public NcDriverDrvCmdData()
		{
			Reset();
		}
		#endregion
		
		public virtual int GetSizeInBytes()
		{
			// The sum of both inner values plus one byte each for the two flags. The order of the
			// terms does not matter here, but on the wire prog_value comes first.
			return cmd_value.GetSizeInBytes() + prog_value.GetSizeInBytes() + 2;
		}
		
		public void Reset()
		{
			cmd_value.Reset();
			prog_value.Reset();
			drive_enable = 0;
			drive_active = 0;			
		}

		public virtual ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
		{
			if(data == null || data.Length < (offset + GetSizeInBytes()))
			{
				return ErrorCodes.GenericError;
			}
			
			try
			{
				// prog_value is read before cmd_value, matching WriteToBuffer, so swapping either
				// side would exchange the two values. Each inner call advances the shared offset
				// past its own bytes, and a failure in either one ends the read with GenericError.
				if(prog_value.ReadFromBuffer(data, ref offset) != ErrorCodes.NoError)
				{
					return ErrorCodes.GenericError;
				}
				if(cmd_value.ReadFromBuffer(data, ref offset) != ErrorCodes.NoError)
				{
					return ErrorCodes.GenericError;
				}
				// The flags are kept as raw bytes, so a nonzero value other than 1 is written back
				// unchanged, while Enable and Active treat any nonzero byte as true.
				drive_enable = data[offset]; offset++;
				drive_active = data[offset]; offset++;
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}
			
			return ErrorCodes.NoError;
		}

		public virtual ErrorCodes WriteToBuffer(byte[] data, ref int offset)
		{
			if(data == null || data.Length < (offset + GetSizeInBytes()))
			{
				return ErrorCodes.GenericError;
			}
			
			try
			{
				if(prog_value.WriteToBuffer(data, ref offset) != ErrorCodes.NoError)
				{
					return ErrorCodes.GenericError;
				}
				if(cmd_value.WriteToBuffer(data, ref offset) != ErrorCodes.NoError)
				{
					return ErrorCodes.GenericError;
				}
				data[offset] = drive_enable; offset++;
				data[offset] = drive_active; offset++;
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}
			
			return ErrorCodes.NoError;
		}
        
		#region PROPERTY
		public Int32 CmdPos { get { return cmd_value.Position; } }
		public Int32 CmdVel { get { return cmd_value.Velocity; } }
		public Int32 CmdTorque { get { return cmd_value.Torque; } }
		public Int32 ProgPos { get { return prog_value.Position; } }
		public Int32 ProgVel { get { return prog_value.Velocity; } }
		public Int32 ProgTorque { get { return prog_value.Torque; } }
		public bool Enable { get { return (drive_enable != 0); } }
		public bool Active { get { return (drive_active != 0); } }
		public NcDriverDrvValue CmdVal { get { return cmd_value; } }
		public NcDriverDrvValue ProgVal { get { return prog_value; } }
		#endregion
	}
    #endregion
}
