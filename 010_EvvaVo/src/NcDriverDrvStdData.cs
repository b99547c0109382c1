/*
 * Holds one drive's configuration and runtime data, and copies it to and from a flat byte buffer
 * in a fixed field order using BitConverter, so the byte order is the machine's own.
 * ReadFromBuffer and WriteToBuffer walk the fields in the same sequence, advancing a shared ref
 * offset and handing the buffer to the nested command and current data objects after the first 12
 * bytes. The size header written in the buffer must equal GetSizeInBytes, which Reset also stores,
 * so the constructor must run Reset before any write. The properties and string helpers then
 * expose the fields, converting raw counts to revolutions or revolutions per minute when a scale
 * is known.
 */
using System;

namespace EvvaVo
{
	/// <summary>
	/// The Serializable and StructLayout attributes only describe the managed and marshaled layout.
	/// The byte image used by ReadFromBuffer and WriteToBuffer is built field by field in code, so
	/// adding or reordering a field means editing both methods and GetSizeInBytes together.
	/// </summary>
	[Serializable]
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 1)]
	public class NcDriverDrvStdData : IKernelSerialize
	{
		// 12 bytes start
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
		protected uint size_of_struct;

		//in device manager / in driver manager
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)]
		protected UInt16 drive_index;

		/// <summary>
		/// Each of the four header fields takes its own slot in the 12-byte header: size_of_struct
		/// 4 bytes, drive_index 2, drive_address 2 and cycle_time_mks 4, in that order.
		/// </summary>
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)]
		protected UInt16 drive_address;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
		protected UInt32 cycle_time_mks;

		/// <summary>
		/// Created by the field initializer, so it already exists when the constructor's Reset call
		/// resets it. Its own GetSizeInBytes is added into this class's size, and it serializes
		/// itself right after the 12-byte header.
		/// </summary>
		protected NcDriverDrvCmdData cmd_data = new NcDriverDrvCmdData();

		/// <summary>
		/// Also created by the initializer for the same reason. It serializes directly after
		/// cmd_data, and its byte count also enters GetSizeInBytes.
		/// </summary>
		protected NcDriverDrvCurData cur_data = new NcDriverDrvCurData();

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U8)]
		protected UInt64 cycle_read_address;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U8)]
		protected UInt64 cycle_write_address;

		/// <summary>
		/// Stored as a raw byte and exposed through DriveType as InterruptHandlerType.
		/// ReadFromBuffer rejects the buffer if this byte is not a defined value of that enum.
		/// </summary>
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected byte drive_type;

		/// <summary>
		/// Exposed as DriveCmdMode through CmdMode. ReadFromBuffer validates it against that enum
		/// the same way it validates drive_type.
		/// </summary>
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected byte drive_cmd_mode;

		//Extended info after SDO
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
		protected Int32 min_pos;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
		protected Int32 max_pos;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
		protected UInt32 max_vel;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
		protected UInt32 max_accel;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
		protected UInt32 max_torq;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
		protected Int32 zero_shift;

		/// <summary>
		/// Any nonzero byte reads as true through IsReferred.
		/// </summary>
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected byte is_referred;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected byte chan_num;

		/// <summary>
		/// Scaled by one million in OverPercent. The same scaling applies to ext_over in
		/// ExtOverPercent.
		/// </summary>
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
		protected UInt32 over;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
		protected UInt32 ext_over;

		/// <summary>
		/// Counts per revolution, used as the divisor in the position strings. A value of 0 turns
		/// the conversion off, and the raw count is shown instead.
		/// </summary>
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
		protected UInt32 discr_rev;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
		protected Int32 spindle_shift_discr;

		/// <summary>
		/// Divisor in the velocity and acceleration strings, which compute value * 60 / discr_rps.
		/// A value of 0 turns that conversion off.
		/// </summary>
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
		protected UInt32 discr_rps;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected byte slaves_count;

		/// <summary>
		/// Occupies one byte in the buffer image. PlcControlled treats any nonzero value as true.
		/// </summary>
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
		protected byte is_plc_controlled;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
		protected Int32 calc_cur_drive_vel;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
		protected Int32 dbg_signal_1;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected byte num_sensor_pos_drive;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected byte num_sensor_vel_drive;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected byte num_sensor_pos_target;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected byte num_sensor_vel_target;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected byte num_sensor_torq_drive;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected byte num_sensor_left_limit;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected byte num_sensor_right_limit;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected byte num_sensor_left_ref;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected byte num_sensor_right_ref;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected byte num_sensor_zero_pos;

		/// <summary>
		/// Exposed as DriveRole. ReadFromBuffer fails when the byte is not a defined DriveRole
		/// value.
		/// </summary>
		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected byte drive_role;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected byte master_drive_number;

		/// <summary>
		/// Serialized as an Int32 numerator followed by a UInt32 denominator, 8 bytes in all. Reset
		/// sets it to 1/1, so MasterRatioDbl reads 1.0 until data arrives.
		/// </summary>
		protected DriveReducerData_t master_ratio;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U8)]
		protected UInt64 pos_mask;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U8)]
		protected UInt64 vel_mask;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U8)]
		protected UInt64 torq_mask;

		/// <summary>
		/// Takes 20 bytes in the buffer. The order is numerator (4), denominator (4), post_shift
		/// (4), then pre_shift (8), so post_shift comes before pre_shift even though Reset clears
		/// them in the other order.
		/// </summary>
		protected DriveReducerDataEx_t input_ranger;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected byte motion_inversion;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		protected byte is_emergency_stopped;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U2)]
		protected UInt16 drive_status;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
		protected Int32 calc_cmd_drive_accel;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
		protected Int32 pos_compens;

		[System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
		protected Int32 dbg_signal_2;
		
		/// <summary>
		/// Reset sets size_of_struct from GetSizeInBytes. Because that method is virtual, a derived
		/// override is the one whose size gets recorded here.
		/// </summary>
		public NcDriverDrvStdData()
		{
			Reset();
		}

		/// <summary>
		/// The constants add up to 166 fixed bytes: a 12-byte header, two 8-byte addresses, and the
		/// scalar fields, ending with 14 bytes for drive_status, calc_cmd_drive_accel, pos_compens
		/// and dbg_signal_2. The nested command and current data sizes are added to that. Each
		/// literal groups consecutive fields, such as 10 for the ten sensor numbers and 24 for the
		/// three masks.
		/// </summary>
		virtual public int GetSizeInBytes()
		{
			return 12 + cmd_data.GetSizeInBytes() + cur_data.GetSizeInBytes() + 16 + 2 + 12 + 12 + 1 + 1 + 8 + 8 + 4 + 2 + 8 + 10 + 2 + 8 + 24 + 20 + 1 + 1 + 14;
		}

		/// <summary>
		/// Returns every field to zero, except master_ratio, which becomes 1/1, and size_of_struct,
		/// which becomes the current serialized size. The nested data objects are reset in place,
		/// not replaced.
		/// </summary>
		public void Reset()
		{
			// This stored size is what WriteToBuffer emits as the header. ReadFromBuffer also
			// requires incoming data to carry this exact value.
			size_of_struct = (uint)GetSizeInBytes();
			drive_index = 0;
			drive_address = 0;
			cycle_time_mks = 0;
			cmd_data.Reset();
			cur_data.Reset();
			cycle_read_address = 0;
			cycle_write_address = 0;
			drive_type = 0;
			drive_cmd_mode = 0;
			min_pos = 0;
			max_pos = 0;
			max_vel = 0;
			max_accel = 0;
			max_torq = 0;
			zero_shift = 0;
			is_referred = 0;
			chan_num = 0;
			over = 0;
			ext_over = 0;
			discr_rev = 0;
			spindle_shift_discr = 0;
			discr_rps = 0;
			slaves_count = 0;
			is_plc_controlled = 0;
			calc_cur_drive_vel = 0;
			dbg_signal_1 = 0;
			num_sensor_pos_drive = 0;
			num_sensor_vel_drive = 0;
			num_sensor_pos_target = 0;
			num_sensor_vel_target = 0;
			num_sensor_torq_drive = 0;
			num_sensor_left_limit = 0;
			num_sensor_right_limit = 0;
			num_sensor_left_ref = 0;
			num_sensor_right_ref = 0;
			num_sensor_zero_pos = 0;
			drive_role = 0;
			master_drive_number = 0;
			// Using 1 over 1 keeps MasterRatioDbl from hitting the zero-denominator branch and
			// gives a neutral 1.0 ratio.
			master_ratio.numerator = 1;
			master_ratio.denominator = 1;
			pos_mask = 0;
			vel_mask = 0;
			torq_mask = 0;
			input_ranger.numerator = 0;
			input_ranger.denominator = 0;
			input_ranger.pre_shift = 0;
			input_ranger.post_shift = 0;
			motion_inversion = 0;
			is_emergency_stopped = 0;
			drive_status = 0;
			calc_cmd_drive_accel = 0;
			pos_compens = 0;
			dbg_signal_2 = 0;
		}

		//только этот метод должен учитывать конкретный layout
		virtual public ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
		{
			// Checks up front that the whole block fits from offset onward, so the fixed-size
			// reads below stay inside the array. The offset advances as each field is consumed. If
			// it returns early, the offset stays where reading stopped, and any fields already
			// read keep their new values.
			if (data == null || data.Length < offset + GetSizeInBytes() )
				return ErrorCodes.GenericError;

			ErrorCodes res = ErrorCodes.NoError;
			try
			{
				// Reads the 4-byte size header first so the layout can be verified before anything
				// else is interpreted.
				size_of_struct = BitConverter.ToUInt32(data, offset);
				offset += 4;

				// A size mismatch means the sender's layout differs from this class, for example
				// when either side has a different nested data size. Reading stops here instead of
				// misaligning every later field.
				if (size_of_struct != GetSizeInBytes())
					return ErrorCodes.GenericError;

				drive_index = BitConverter.ToUInt16(data, offset);
				offset += 2;

				drive_address = BitConverter.ToUInt16(data, offset);
				offset += 2;

				cycle_time_mks = BitConverter.ToUInt32(data, offset);
				offset += 4;

				// The nested object reads its own bytes and moves offset past them. Any error it
				// returns is passed through unchanged, and the later fields are not read.
				res = cmd_data.ReadFromBuffer(data, ref offset);
				if (res != ErrorCodes.NoError)
					return res;

				res = cur_data.ReadFromBuffer(data, ref offset);
				if (res != ErrorCodes.NoError)
					return res;

				cycle_read_address = BitConverter.ToUInt64(data, offset);
				offset += 8;

				cycle_write_address = BitConverter.ToUInt64(data, offset);
				offset += 8;

				// The enum check looks at the byte before it is stored, so a rejected value never
				// reaches drive_type. For example, a byte outside InterruptHandlerType's defined
				// values returns GenericError, with offset left pointing at that byte.
				if (!Enum.IsDefined(typeof(InterruptHandlerType), (InterruptHandlerType)(data[offset])))
					return ErrorCodes.GenericError;

				drive_type = data[offset];
				offset += 1;

				if (!Enum.IsDefined(typeof(DriveCmdMode), (DriveCmdMode)(data[offset])))
					return ErrorCodes.GenericError;

				drive_cmd_mode = data[offset];
				offset += 1;

				// From here on, 4-byte fields are read with the signed or unsigned converter that
				// matches each field's type, so negative positions and shifts keep their sign.
				min_pos = BitConverter.ToInt32(data, offset);
				offset += 4;

				max_pos = BitConverter.ToInt32(data, offset);
				offset += 4;

				max_vel = BitConverter.ToUInt32(data, offset);
				offset += 4;

				max_accel = BitConverter.ToUInt32(data, offset);
				offset += 4;

				max_torq = BitConverter.ToUInt32(data, offset);
				offset += 4;

				zero_shift = BitConverter.ToInt32(data, offset);
				offset += 4;

				is_referred = data[offset];
				offset += 1;

				chan_num = data[offset];
				offset += 1;

				over = BitConverter.ToUInt32(data, offset);
				offset += 4;

				ext_over = BitConverter.ToUInt32(data, offset);
				offset += 4;

				discr_rev = BitConverter.ToUInt32(data, offset);
				offset += 4;

				spindle_shift_discr = BitConverter.ToInt32(data, offset);
				offset += 4;

				discr_rps = BitConverter.ToUInt32(data, offset);
				offset += 4;

				slaves_count = data[offset];
				offset += 1;

				is_plc_controlled = data[offset];
				offset += 1;

				calc_cur_drive_vel = BitConverter.ToInt32(data, offset);
				offset += 4;

				dbg_signal_1 = BitConverter.ToInt32(data, offset);
				offset += 4;

				num_sensor_pos_drive = data[offset];
				offset += 1;

				num_sensor_vel_drive = data[offset];
				offset += 1;

				num_sensor_pos_target = data[offset];
				offset += 1;

				num_sensor_vel_target = data[offset];
				offset += 1;

				num_sensor_torq_drive = data[offset];
				offset += 1;

				num_sensor_left_limit = data[offset];
				offset += 1;

				num_sensor_right_limit = data[offset];
				offset += 1;

				num_sensor_left_ref = data[offset];
				offset += 1;

				num_sensor_right_ref = data[offset];
				offset += 1;

				num_sensor_zero_pos = data[offset];
				offset += 1;

				// Same enum check as drive_type, done before master_drive_number and the ratio are
				// read.
				if (!Enum.IsDefined(typeof(DriveRole), (DriveRole)(data[offset])))
					return ErrorCodes.GenericError;

				drive_role = data[offset];
				offset += 1;

				master_drive_number = data[offset];
				offset += 1;

				master_ratio.numerator = BitConverter.ToInt32(data, offset);
				offset += 4;

				master_ratio.denominator = BitConverter.ToUInt32(data, offset);
				offset += 4;

				pos_mask = BitConverter.ToUInt64(data, offset);
				offset += 8;

				vel_mask = BitConverter.ToUInt64(data, offset);
				offset += 8;

				torq_mask = BitConverter.ToUInt64(data, offset);
				offset += 8;

				input_ranger.numerator = BitConverter.ToInt32(data, offset);
				offset += 4;

				input_ranger.denominator = BitConverter.ToUInt32(data, offset);
				offset += 4;

				// post_shift is read before pre_shift, matching the order in WriteToBuffer.
				// Swapping them would shift the 8-byte and 4-byte values onto the wrong bytes.
				input_ranger.post_shift = BitConverter.ToInt32(data, offset);
				offset += 4;

				input_ranger.pre_shift = BitConverter.ToInt64(data, offset);
				offset += 8;

				motion_inversion = data[offset];
				offset += 1;

				is_emergency_stopped = data[offset];
				offset += 1;

				drive_status = BitConverter.ToUInt16(data, offset);
				offset += 2;

				calc_cmd_drive_accel = BitConverter.ToInt32(data, offset);
				offset += 4;

				pos_compens = BitConverter.ToInt32(data, offset);
				offset += 4;

				// After this last field, offset has advanced by 166 plus whatever the nested
				// objects consumed.
				dbg_signal_2 = BitConverter.ToInt32(data, offset);
				offset += 4;
			}
			catch (Exception e)
			{
				// Any exception thrown while converting, including one raised inside the nested
				// readers, is logged and turned into GenericError instead of being passed to the
				// caller.
				Logger.LogException(e);
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;
		}
		//только этот метод должен учитывать конкретный layout
		virtual public ErrorCodes WriteToBuffer(byte[] data, ref int offset)
		{
			// Mirrors ReadFromBuffer byte for byte and applies the same length check up front. No
			// enum or size validation is done here: the fields are written exactly as stored.
			if (data == null || data.Length < offset + GetSizeInBytes())
				return ErrorCodes.GenericError;

			ErrorCodes res = ErrorCodes.NoError;
			try
			{
				// Emits the stored size_of_struct, which Reset or a previous ReadFromBuffer has
				// set. A reader on the other side compares it against its own expected size.
				Array.Copy(BitConverter.GetBytes(size_of_struct), 0, data, offset, 4);
				offset += 4;

				Array.Copy(BitConverter.GetBytes(drive_index), 0, data, offset, 2);
				offset += 2;

				Array.Copy(BitConverter.GetBytes(drive_address), 0, data, offset, 2);
				offset += 2;

				Array.Copy(BitConverter.GetBytes(cycle_time_mks), 0, data, offset, 4);
				offset += 4;


				// The nested writers advance the same offset. A failure in either one returns its
				// error immediately, leaving the remaining bytes of the block unwritten.
				res = cmd_data.WriteToBuffer(data, ref offset);
				if (res != ErrorCodes.NoError)
					return res;

				res = cur_data.WriteToBuffer(data, ref offset);
				if (res != ErrorCodes.NoError)
					return res;

				Array.Copy(BitConverter.GetBytes(cycle_read_address), 0, data, offset, 8);
				offset += 8;

				Array.Copy(BitConverter.GetBytes(cycle_write_address), 0, data, offset, 8);
				offset += 8;

				// The enum-backed bytes are written as raw values, so an out-of-range value set
				// through DriveType, CmdMode or Role will be rejected by the next ReadFromBuffer.
				data[offset] = drive_type;
				offset += 1;

				data[offset] = drive_cmd_mode;
				offset += 1;

				Array.Copy(BitConverter.GetBytes(min_pos), 0, data, offset, 4);
				offset += 4;

				Array.Copy(BitConverter.GetBytes(max_pos), 0, data, offset, 4);
				offset += 4;

				Array.Copy(BitConverter.GetBytes(max_vel), 0, data, offset, 4);
				offset += 4;

				Array.Copy(BitConverter.GetBytes(max_accel), 0, data, offset, 4);
				offset += 4;

				Array.Copy(BitConverter.GetBytes(max_torq), 0, data, offset, 4);
				offset += 4;

				Array.Copy(BitConverter.GetBytes(zero_shift), 0, data, offset, 4);
				offset += 4;

				data[offset] = is_referred;
				offset += 1;

				data[offset] = chan_num;
				offset += 1;

				Array.Copy(BitConverter.GetBytes(over), 0, data, offset, 4);
				offset += 4;

				Array.Copy(BitConverter.GetBytes(ext_over), 0, data, offset, 4);
				offset += 4;

				Array.Copy(BitConverter.GetBytes(discr_rev), 0, data, offset, 4);
				offset += 4;

				Array.Copy(BitConverter.GetBytes(spindle_shift_discr), 0, data, offset, 4);
				offset += 4;

				Array.Copy(BitConverter.GetBytes(discr_rps), 0, data, offset, 4);
				offset += 4;

				data[offset] = slaves_count;
				offset += 1;

				data[offset] = is_plc_controlled;
				offset += 1;

				Array.Copy(BitConverter.GetBytes(calc_cur_drive_vel), 0, data, offset, 4);
				offset += 4;

				Array.Copy(BitConverter.GetBytes(dbg_signal_1), 0, data, offset, 4);
				offset += 4;

				data[offset] = num_sensor_pos_drive;
				offset += 1;

				data[offset] = num_sensor_vel_drive;
				offset += 1;

				data[offset] = num_sensor_pos_target;
				offset += 1;

				data[offset] = num_sensor_vel_target;
				offset += 1;

				data[offset] = num_sensor_torq_drive;
				offset += 1;

				data[offset] = num_sensor_left_limit;
				offset += 1;

				data[offset] = num_sensor_right_limit;
				offset += 1;

				data[offset] = num_sensor_left_ref;
				offset += 1;

				data[offset] = num_sensor_right_ref;
				offset += 1;

				data[offset] = num_sensor_zero_pos;
				offset += 1;

				data[offset] = drive_role;
				offset += 1;

				data[offset] = master_drive_number;
				offset += 1;

				Array.Copy(BitConverter.GetBytes(master_ratio.numerator), 0, data, offset, 4);
				offset += 4;

				Array.Copy(BitConverter.GetBytes(master_ratio.denominator), 0, data, offset, 4);
				offset += 4;

				Array.Copy(BitConverter.GetBytes(pos_mask), 0, data, offset, 8);
				offset += 8;

				Array.Copy(BitConverter.GetBytes(vel_mask), 0, data, offset, 8);
				offset += 8;

				Array.Copy(BitConverter.GetBytes(torq_mask), 0, data, offset, 8);
				offset += 8;

				Array.Copy(BitConverter.GetBytes(input_ranger.numerator), 0, data, offset, 4);
				offset += 4;

				Array.Copy(BitConverter.GetBytes(input_ranger.denominator), 0, data, offset, 4);
				offset += 4;

				// Keeps post_shift before pre_shift, the same order ReadFromBuffer expects.
				Array.Copy(BitConverter.GetBytes(input_ranger.post_shift), 0, data, offset, 4);
				offset += 4;

				Array.Copy(BitConverter.GetBytes(input_ranger.pre_shift), 0, data, offset, 8);
				offset += 8;

				data[offset] = motion_inversion;
				offset += 1;

				data[offset] = is_emergency_stopped;
				offset += 1;

				Array.Copy(BitConverter.GetBytes(drive_status), 0, data, offset, 2);
				offset += 2;

				Array.Copy(BitConverter.GetBytes(calc_cmd_drive_accel), 0, data, offset, 4);
				offset += 4;

				Array.Copy(BitConverter.GetBytes(pos_compens), 0, data, offset, 4);
				offset += 4;

				Array.Copy(BitConverter.GetBytes(dbg_signal_2), 0, data, offset, 4);
				offset += 4;
			}
			catch (Exception e)
			{
				// Exceptions from BitConverter, Array.Copy or the nested writers are logged and
				// reported as GenericError. The buffer may already hold some of the bytes by then.
				Logger.LogException(e);
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;

		}

		public UInt16 DriveIndex
		{
			get { return drive_index; }
			set { drive_index = value; }
		}

		public UInt16 DriveAddress
		{
			get { return drive_address; }
			set { drive_address = value; }
		}
		public UInt32 CycleTimeMks
		{
			get { return cycle_time_mks; }
			set { cycle_time_mks = value; }
		}

		/// <summary>
		/// Returns the live nested object, not a copy, so changes made through it go straight into
		/// the next WriteToBuffer.
		/// </summary>
		public NcDriverDrvCmdData CmdData
		{ get { return cmd_data; } }

		public NcDriverDrvCurData CurData
		{ get { return cur_data; } }

		/// <summary>
		/// Divides the raw position by discr_rev when that is positive, then shows both forms. For
		/// example, with CurPos 25000 and discr_rev 10000 and the default "F4", the result begins
		/// "2.5000", followed by the revolution suffix and the raw 25000 in parentheses. An empty
		/// or null format falls back to "F4".
		/// </summary>
		public string CurPosString(string format)
		{
			if(string.IsNullOrEmpty(format))
				format = "F4";
			double val = cur_data.CurPos;
			if(discr_rev > 0)
				val/=discr_rev;
			return val.ToString(format) + " об ( " + cur_data.CurPos.ToString() + " дискр.)";
		}
		public string CmdPosString(string format)
		{
			if (string.IsNullOrEmpty(format))
				format = "F4";
			double val = cmd_data.CmdPos;
			if (discr_rev > 0)
				val /= discr_rev;
			return val.ToString(format) + " об ( " + cmd_data.CmdPos.ToString() + " дискр.)";
		}
		public string ProgPosString(string format)
		{
			if (string.IsNullOrEmpty(format))
				format = "F4";
			double val = cmd_data.ProgPos;
			if (discr_rev > 0)
				val /= discr_rev;
			return val.ToString(format) + " об ( " + cmd_data.ProgPos.ToString() + " дискр.)";
		}
		public string PosCompensString(string format)
		{
			if (string.IsNullOrEmpty(format))
				format = "F4";
			double val = this.PosCompens;
			if (discr_rev > 0)
				val /= discr_rev;
			return val.ToString(format) + " об ( " + this.PosCompens.ToString() + " дискр.)";
		}
		/// <summary>
		/// Converts raw velocity as value * 60 / discr_rps. For example, 5000 with discr_rps 10000
		/// gives 30, shown as "30.0000" in revolutions per minute, followed by the raw 5000. When
		/// discr_rps is 0, the raw value appears in both places.
		/// </summary>
		public string CurVelString(string format)
		{
			if (string.IsNullOrEmpty(format))
				format = "F4";
			double val = cur_data.CurVel;
			if (discr_rps > 0)
				val = val * 60 / discr_rps;
			return val.ToString(format) + " об/мин ( " + cur_data.CurVel.ToString() + " дискр.)";
		}
		public string CmdVelString(string format)
		{
			if (string.IsNullOrEmpty(format))
				format = "F4";
			double val = cmd_data.CmdVel;
			if (discr_rps > 0)
				val = val * 60 / discr_rps;
			return val.ToString(format) + " об/мин ( " + cmd_data.CmdVel.ToString() + " дискр.)";
		}
		public string ProgVelString(string format)
		{
			if (string.IsNullOrEmpty(format))
				format = "F4";
			double val = cmd_data.ProgVel;
			if (discr_rps > 0)
				val = val * 60 / discr_rps;
			return val.ToString(format) + " об/мин ( " + cmd_data.ProgVel.ToString() + " дискр.)";
		}
		/// <summary>
		/// Uses the current data's InternalCmdVel, with the same * 60 / discr_rps scaling as the
		/// other velocity strings.
		/// </summary>
		public string OutRegVelString(string format)
		{
			if (string.IsNullOrEmpty(format))
				format = "F4";
			double val = cur_data.InternalCmdVel;
			if (discr_rps > 0)
				val = val * 60 / discr_rps;
			return val.ToString(format) + " об/мин ( " + cur_data.InternalCmdVel.ToString() + " дискр.)";
		}

		public UInt64 CycleReadAddress
		{
			get { return cycle_read_address; }
			set { cycle_read_address = value; }
		}
		public UInt64 CycleWriteAddress
		{
			get { return cycle_write_address; }
			set { cycle_write_address = value; }
		}

		/// <summary>
		/// The cast does no range check in either direction. Validation happens only in
		/// ReadFromBuffer.
		/// </summary>
		public InterruptHandlerType DriveType
		{
			get { return (InterruptHandlerType)(drive_type);  }
			set { drive_type = (byte)value;  }
		}
		public DriveCmdMode CmdMode
		{
			get { return (DriveCmdMode)(drive_cmd_mode); }
			set { drive_cmd_mode = (byte)value; }
		}

		public Int32 MinPosition
		{
			get { return min_pos; }
			set { min_pos = value; }
		}
		public Int32 MaxPosition
		{
			get { return max_pos; }
			set { max_pos = value; }
		}

		/// <summary>
		/// These limits have no setter. Within this class, only ReadFromBuffer and Reset change
		/// them.
		/// </summary>
		public UInt32 MaxVel
		{
			get { return max_vel; }
		}

		public UInt32 MaxAccel
		{
			get { return max_accel; }
		}

		public UInt32 MaxTorq
		{
			get { return max_torq; }
		}

		public Int32 ZeroShift
		{
			get { return zero_shift; }
		}
		
		public bool IsReferred
		{
			get { return (is_referred != 0); }
		}
		public byte ChanNumber
		{
			get { return chan_num; }
		}

		public UInt32 Over
		{
			get { return over; }
		}
		/// <summary>
		/// Divides by one million. For example, over = 1500000 yields 1.5, and 0 yields 0.0.
		/// </summary>
		public double OverPercent
		{
			get { return over / 1000000.0; }
		}

		public UInt32 ExtOver
		{
			get { return ext_over; }
		}
		public double ExtOverPercent
		{
			get { return ext_over / 1000000.0; }
		}


		/// <summary>
		/// Changing this value immediately changes every position string, because they divide by it
		/// on each call.
		/// </summary>
		public UInt32 DiscrPerTurn
		{
			get { return discr_rev; }
			set { discr_rev = value; }
		}

		public Int32 SpindleShift
		{
			get { return spindle_shift_discr; }
			set { spindle_shift_discr = value; }
		}

		public UInt32 DiscrPerTurnInSec
		{
			get { return discr_rps; }
			set { discr_rps = value; }
		}

		public byte NumSlaves
		{
			get { return slaves_count; }
		}

		public bool PlcControlled
		{
			get { return (is_plc_controlled != 0); }
		}

		/// <summary>
		/// Produces the same text as CalcCurDrvVelString, because both scale calc_cur_drive_vel by
		/// * 60 / discr_rps.
		/// </summary>
		public string CurCalcVelString(string format)
		{
			if (string.IsNullOrEmpty(format))
				format = "F4";
			double val = calc_cur_drive_vel;
			if (discr_rps > 0)
				val = val * 60 / discr_rps;
			return val.ToString(format) + " об/мин ( " + calc_cur_drive_vel.ToString() + " дискр.)";
		}

		public Int32 DbgSign1
		{
			get { return dbg_signal_1; }
			set { dbg_signal_1 = value; }
		}
		public Int32 DbgSign2
		{
			get { return dbg_signal_2; }
			set { dbg_signal_2 = value; }
		}

		public byte SensorNumDrvPos
		{
			get { return num_sensor_pos_drive; }
			set { num_sensor_pos_drive = value; }
		}
		public byte SensorNumDrvVel
		{
			get { return num_sensor_vel_drive; }
			set { num_sensor_vel_drive = value; }
		}
		public byte SensorNumTargetPos
		{
			get { return num_sensor_pos_target; }
			set { num_sensor_pos_target = value; }
		}
		public byte SensorNumTargetVel
		{
			get { return num_sensor_vel_target; }
			set { num_sensor_vel_target = value; }
		}
		public byte SensorNumDrvTorq
		{
			get { return num_sensor_torq_drive; }
			set { num_sensor_torq_drive = value; }
		}
		public byte SensorNumPosLimLeft
		{
			get { return num_sensor_left_limit; }
			set { num_sensor_left_limit = value; }
		}
		public byte SensorNumPosLimRight
		{
			get { return num_sensor_right_limit; }
			set { num_sensor_right_limit = value; }
		}
		public byte SensorNumRefLeft
		{
			get { return num_sensor_left_ref; }
			set { num_sensor_left_ref= value; }
		}
		public byte SensorNumRefRight
		{
			get { return num_sensor_right_ref; }
			set { num_sensor_right_ref = value; }
		}
		public byte SensorNumZeroPos
		{
			get { return num_sensor_zero_pos; }
			set { num_sensor_zero_pos = value; }
		}

		public DriveRole Role
		{
			get { return (DriveRole)(drive_role); }
			set { drive_role = (byte)value; }
		}
		public byte MasterNum
		{
			get { return master_drive_number; }
			set { master_drive_number = value; }
		}
		public DriveReducerData_t MasterRatio
		{
			get { return master_ratio; }
			set { master_ratio = value; }
		}
		/// <summary>
		/// Returns 0.0 instead of dividing when the denominator is zero. Otherwise it divides the
		/// two values as doubles; for example, numerator -3 over denominator 2 gives -1.5.
		/// </summary>
		public double MasterRatioDbl
		{
			get
			{
				if (master_ratio.denominator == 0)
					return 0.0;
				return ((double)master_ratio.numerator) / ((double)master_ratio.denominator);
			}
		}

		/// <summary>
		/// As with the other flag bytes, any nonzero value counts as true.
		/// </summary>
		public bool IsInverted
		{
			get { return (motion_inversion != 0); }
		}
		public bool IsEmergencyStopped
		{
			get { return (is_emergency_stopped != 0); }
		}

		public UInt16 DriveStatus
		{
			get { return drive_status; }
			set { drive_status = value; }
		}

		public string CalcCurDrvVelString(string format)
		{
			if (string.IsNullOrEmpty(format))
				format = "F4";
			double val = calc_cur_drive_vel;
			if (discr_rps > 0)
				val = val * 60 / discr_rps;
			return val.ToString(format) + " об/мин ( " + calc_cur_drive_vel.ToString() + " дискр.)";
		}
		/// <summary>
		/// Applies the same * 60 / discr_rps scaling as the velocity strings, with a per-second
		/// suffix. For example, 20000 with discr_rps 10000 gives "120.0000".
		/// </summary>
		public string CalcCmdDrvAccString(string format)
		{
			if (string.IsNullOrEmpty(format))
				format = "F4";
			double val = calc_cmd_drive_accel;
			if (discr_rps > 0)
				val = val * 60 / discr_rps;
			return val.ToString(format) + " об/мин за сек ( " + calc_cmd_drive_accel.ToString() + " дискр.)";
		}

		public int CmdAccel
		{
			get { return calc_cmd_drive_accel; }
		}

		/// <summary>
		/// PosCompensString reads this value and divides it by discr_rev in the same way as the
		/// other position strings.
		/// </summary>
		public int PosCompens
		{
			get { return pos_compens; }
		}

	}//end of class NcDriverDrvStdData
}
