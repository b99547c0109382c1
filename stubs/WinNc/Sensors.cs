using System;
using System.IO;
using System.Text;
using EvvaVo;

namespace WinNc
{
	/// <summary>
	/// The kernel's sensors: two, each an NcSensorData record (all zeros at the start) that a
	/// client sets whole or by its enable flag, value, shift and description, and reads back the
	/// same ways. They read no device.
	/// </summary>
	partial class Kernel
	{
		const int SensorsCount = 2;
		const int SensorInfoSize = 512;

		readonly NcSensorData[] sensors = { new NcSensorData(), new NcSensorData() };

		/// <summary>
		/// SensorsCount: u32. The others take the u32 index first. SensorData: the record (count +
		/// its bytes); SensorEnable: a byte; SensorValue (also the synchronized read, a command)
		/// and SensorShift: i32; SensorInfo: the description, UTF-16 in 512 bytes (count + bytes).
		/// A set sends the same after the index.
		/// </summary>
		ErrorCodes Sensor(NcRequestKind kind, NcServerRequestType type, BinaryReader r, BinaryWriter w)
		{
			if (type == NcServerRequestType.SensorsCount)
			{
				w.Write((uint)SensorsCount);
				return ErrorCodes.NoError;
			}
			uint index = r.ReadUInt32();
			if (index >= SensorsCount)
				return ErrorCodes.BadArgs;
			NcSensorData s = sensors[index];
			bool set = kind == NcRequestKind.SetData;
			switch (type)
			{
				case NcServerRequestType.SensorData:
					byte[] record = new byte[s.GetSizeInBytes()];
					int pos = 0;
					if (set)
					{
						r.Read(record, 0, record.Length);
						return s.ReadFromBuffer(record, ref pos);
					}
					s.WriteToBuffer(record, ref pos);
					w.Write(record.Length);
					w.Write(record);
					break;
				case NcServerRequestType.SensorEnable:
					if (set)
						s.BaseSensorData.Enable = r.ReadByte() != 0;
					else
						w.Write(s.BaseSensorData.Enable);
					break;
				case NcServerRequestType.SensorValue:
					if (set)
						s.BaseSensorData.SensorValue = r.ReadInt32();
					else
						w.Write(s.BaseSensorData.SensorValue);
					break;
				case NcServerRequestType.SensorShift:
					if (set)
						s.BaseSensorData.SensorShift = r.ReadInt32();
					else
						w.Write(s.BaseSensorData.SensorShift);
					break;
				case NcServerRequestType.SensorInfo:
					if (set)
						s.Description = TextUtilites.GetUnicodeString(r.ReadBytes(SensorInfoSize));
					else
					{
						byte[] text = new byte[SensorInfoSize];
						Encoding.Unicode.GetBytes(s.Description).CopyTo(text, 0);
						w.Write(text.Length);
						w.Write(text);
					}
					break;
			}
			return ErrorCodes.NoError;
		}
	}
}
