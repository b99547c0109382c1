/*
 * Holds a drive's current state as a nested NcDriverDrvValue followed by switch flags, command
 * status, a sensor position, drive status bytes and four 32-bit drive values, and copies it to and
 * from a flat byte array. ReadFromBuffer and WriteToBuffer walk the same field order and advance a
 * shared offset by ref, so a caller can chain several records through one array. GetSizeInBytes
 * must stay in step with that order. Reset zeroes every field and runs from the constructor, and
 * the properties expose the raw bytes as typed enums or booleans.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace EvvaVo
{
	/// <summary>
	/// The buffer methods below do not use this layout or the MarshalAs sizes; they place each
	/// field by hand.
	/// </summary>
	[Serializable]
	[StructLayout( LayoutKind.Sequential, Pack = 1 )]
	public class NcDriverDrvCurData : IKernelSerialize
	{
		/// <summary>
		/// The field initializer runs before the constructor body, so the object exists when Reset
		/// calls curValue.Reset.
		/// </summary>
		protected NcDriverDrvValue curValue = new NcDriverDrvValue();

		[MarshalAs( UnmanagedType.U1 )]
		protected byte phys_switch_flags;

		[MarshalAs( UnmanagedType.U1 )]
		protected byte on_switch_flags;

		[MarshalAs( UnmanagedType.U1 )]
		protected byte cur_switch_flags;

		[MarshalAs( UnmanagedType.U1 )]
		protected byte cmd_exec_flag;

		[MarshalAs( UnmanagedType.U4 )]
		protected uint cur_command_code;

		[MarshalAs( UnmanagedType.U4 )]
		protected uint last_command_error_code;

		[MarshalAs( UnmanagedType.I4 )]
		protected int sensor_pos;

		[MarshalAs( UnmanagedType.U1 )]
		protected byte drive_probe_triggered;

		[MarshalAs( UnmanagedType.U1 )]
		protected byte drive_ready;

		[MarshalAs( UnmanagedType.U1 )]
		protected byte drive_freq_reached;

		[MarshalAs( UnmanagedType.U1 )]
		protected byte drive_stop_reached;

		[MarshalAs( UnmanagedType.I4 )]
		protected int drive_cmd_vel;
		[MarshalAs( UnmanagedType.I4 )]
		protected int drive_cmd_torq;

		[MarshalAs( UnmanagedType.I4 )]
		protected int drive_ext_encoder_pos;
		[MarshalAs( UnmanagedType.I4 )]
		protected int drive_cur_accel;

		public NcDriverDrvCurData()
		{
			this.Reset();
		}

		/// <summary>
		/// Bytes beyond curValue are two groups of four single-byte flags (4 * 2) plus seven 32-bit
		/// fields (4 * 7), so 8 + 28 = 36. For example, if curValue reports 12 bytes, the record
		/// takes 48. Adding a field means changing this sum and both buffer methods together.
		/// </summary>
		public virtual int GetSizeInBytes()
		{
			return curValue.GetSizeInBytes() + 4 * 2 + 4 * 7;
		}

		public void Reset()
		{
			curValue.Reset();

			drive_probe_triggered = 0;
			drive_ready = 0;
			drive_freq_reached = 0;
			drive_stop_reached = 0;

			drive_cmd_vel = 0;
			drive_cmd_torq = 0;

			phys_switch_flags = 0;
			on_switch_flags = 0;
			cur_switch_flags = 0;
			cmd_exec_flag = 0;
			cur_command_code = 0;
			last_command_error_code = 0;
			sensor_pos = 0;

			drive_ext_encoder_pos = 0;
			drive_cur_accel = 0;
		}

		/// <summary>
		/// Example: with offset 10 and a 48-byte record, data must hold at least 58 bytes, and on
		/// success offset ends at 58. The length check covers the whole record, nested value
		/// included, before anything is read.
		/// </summary>
		public virtual ErrorCodes ReadFromBuffer(byte[] data, ref int offset)
		{
			if (data == null || data.Length < offset + this.GetSizeInBytes()) return ErrorCodes.GenericError;

			if (curValue.ReadFromBuffer(data, ref offset) != ErrorCodes.NoError)
			{
				return ErrorCodes.GenericError;
			}

			uint u32Value = 0;

			try
			{
				// This read order must match WriteToBuffer byte for byte.
				this.phys_switch_flags = (byte)data[offset++];
				this.on_switch_flags = (byte)data[offset++];
				this.cur_switch_flags = (byte)data[offset++];
				this.cmd_exec_flag = (byte)data[offset++];

				// BitConverter uses the host's byte order, so writer and reader must share it.
				u32Value = BitConverter.ToUInt32(data, offset);
				offset += 4;
				this.cur_command_code = (uint)u32Value;

				u32Value = BitConverter.ToUInt32(data, offset);
				offset += 4;
				this.last_command_error_code = (uint)u32Value;

				this.sensor_pos = BitConverter.ToInt32(data, offset);
				offset += 4;

				this.drive_probe_triggered = (byte)data[offset++];
				this.drive_ready = (byte)data[offset++];
				this.drive_freq_reached = (byte)data[offset++];
				this.drive_stop_reached = (byte)data[offset++];

				this.drive_cmd_vel = BitConverter.ToInt32(data, offset);
				offset += 4;
				this.drive_cmd_torq = BitConverter.ToInt32(data, offset);
				offset += 4;

				this.drive_ext_encoder_pos = BitConverter.ToInt32(data, offset);
				offset += 4;
				this.drive_cur_accel = BitConverter.ToInt32(data, offset);
				offset += 4;
			}
			catch (Exception ex)
			{
				// After an exception, offset stays where the failing read stopped, and fields
				// already read keep their new values.
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;
		}

		public virtual ErrorCodes WriteToBuffer(byte[] data, ref int offset)
		{
			if (data == null || data.Length < offset + this.GetSizeInBytes()) return ErrorCodes.GenericError;

			try
			{
				// The nested value comes first, mirroring the read order.
				if (curValue.WriteToBuffer(data, ref offset) != ErrorCodes.NoError)
				{
					return ErrorCodes.GenericError;
				}

				data[offset++] = phys_switch_flags;
				data[offset++] = on_switch_flags;
				data[offset++] = cur_switch_flags;
				data[offset++] = cmd_exec_flag;

				// GetBytes yields four bytes for a uint or int, copied in at offset.
				Array.Copy( BitConverter.GetBytes( cur_command_code ), 0, data, offset, 4 );
				offset += 4;

				Array.Copy( BitConverter.GetBytes( last_command_error_code ), 0, data, offset, 4 );
				offset += 4;

				Array.Copy( BitConverter.GetBytes( sensor_pos ), 0, data, offset, 4 );
				offset += 4;

				data[offset++] = drive_probe_triggered;
				data[offset++] = drive_ready;
				data[offset++] = drive_freq_reached;
				data[offset++] = drive_stop_reached;

				Array.Copy( BitConverter.GetBytes( drive_cmd_vel ), 0, data, offset, 4 );
				offset += 4;

				Array.Copy( BitConverter.GetBytes( drive_cmd_torq ), 0, data, offset, 4 );
				offset += 4;

				Array.Copy( BitConverter.GetBytes( drive_ext_encoder_pos ), 0, data, offset, 4 );
				offset += 4;

				Array.Copy( BitConverter.GetBytes( drive_cur_accel ), 0, data, offset, 4 );
				offset += 4;
			}
			catch (Exception ex)
			{
				Logger.LogException(ex);
				return ErrorCodes.GenericError;
			}

			return ErrorCodes.NoError;
		}

		/// <summary>
		/// Position, velocity and torque come from the nested value, not from fields of this class.
		/// </summary>
		public int CurPos { get { return curValue.Position; } }
		public int CurVel { get { return curValue.Velocity; } }
		public int CurTorq { get { return curValue.Torque; } }

		public int CurExtEncPos { get { return drive_ext_encoder_pos; } }

		public int CurAccel { get { return drive_cur_accel; } }

		/// <summary>
		/// This is the only flag property with a setter, so what is written here is what
		/// WriteToBuffer sends next.
		/// </summary>
		public DriveSwitchFlags PhysSwitchFlags { get { return (DriveSwitchFlags)phys_switch_flags; } set { phys_switch_flags = (byte)value; } }

		public DriveSwitchFlags CurSwitchFlags { get { return (DriveSwitchFlags)cur_switch_flags; } }

		public DriveSwitchFlags OnSwitchFlags { get { return (DriveSwitchFlags)on_switch_flags; } }

		/// <summary>
		/// Any nonzero byte reads as true, not only 1; the same holds for the drive status
		/// properties below.
		/// </summary>
		public bool IsCmdRun { get { return cmd_exec_flag != 0; } }

		public DriveCmdCodes CurCmdCode { get { return (DriveCmdCodes)cur_command_code; } }

		public DriveCmdErrorCodes LastCmdErrorCode { get { return (DriveCmdErrorCodes)last_command_error_code; } }

		public int SensorPos { get { return sensor_pos; } }

		public bool IsProbeTriggered { get { return drive_probe_triggered != 0; } }

		public bool IsDriveReady { get { return drive_ready != 0; } }

		public bool IsFrequencyReached { get { return drive_freq_reached != 0; } }

		public bool IsStopReached { get { return drive_stop_reached != 0; } }

		/// <summary>
		/// These values are settable, and whatever is set is what WriteToBuffer serializes.
		/// </summary>
		public int InternalCmdVel { get { return drive_cmd_vel; } set { drive_cmd_vel = value; } }
		public int InternalCmdTorque { get { return drive_cmd_torq; } set { drive_cmd_torq = value; } }

		/// <summary>
		/// Returns the nested object itself, so changes made through it change this record's
		/// serialized output.
		/// </summary>
		public NcDriverDrvValue CurVal { get { return curValue; } }
	}
}
