using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using EvvaVo;

namespace WinNc
{
	/// <summary>
	/// The soft-PLC requests (Xdata: u32 task id, u32 op code, data; answer u32 count + bytes):
	/// its version, and a model that is loaded from the native model file (Ready), run, paused,
	/// stopped (Ready again) and cleared (no configuration). It executes nothing; a loaded model counts as one object.
	/// The device configuration is kept as it was sent and read back from there.
	/// The model id, the PLC settings (7 bytes) and the object values are kept as a client sets them and read back.
	/// </summary>
	class SoftPlc
	{
		/// <summary>
		/// Soft-PLC version 1.8: major in the high 16 bits, minor in the low.
		/// </summary>
		const uint Version = (1u << 16) | 8;

		readonly NcFiles files;
		SoftPlcStates state = SoftPlcStates.SOFT_PLC_NO_CFG_C;
		byte[] modelId = new byte[8];
		byte[] settings = { 9, 0, 0, 0, 0, 1, 0 };
		byte[] values = new byte[4];
		/// <summary>
		/// The device configuration as it was sent (ReceiveCfgHeader, ReceiveDevice, ReceiveSlot:
		/// the bytes after the op code), answered back as it was (SendCfgHeader, SendDevice,
		/// SendSlot). A device is kept by its index (3rd word), a slot by its device's index (3rd
		/// word) and its own (2nd word).
		/// </summary>
		readonly Dictionary<string, byte[]> config = new Dictionary<string, byte[]>();

		public SoftPlc(NcFiles files)
		{
			this.files = files;
		}

		public ErrorCodes Handle(BinaryReader r, BinaryWriter w)
		{
			r.ReadUInt32();
			byte[] reply;
			SoftPlcOpCodes op = (SoftPlcOpCodes)r.ReadUInt32();
			byte[] rest = r.ReadBytes((int)(r.BaseStream.Length - r.BaseStream.Position));
			switch (op)
			{
				case SoftPlcOpCodes.ReceiveCfgHeader:
				case SoftPlcOpCodes.ReceiveDevice:
				case SoftPlcOpCodes.ReceiveSlot:
					config[op == SoftPlcOpCodes.ReceiveCfgHeader ? "header" : op == SoftPlcOpCodes.ReceiveDevice
						? "device" + BitConverter.ToUInt32(rest, 8) : "slot" + BitConverter.ToUInt32(rest, 8) + "/" + BitConverter.ToUInt32(rest, 4)] = rest;
					reply = new byte[0];
					break;
				case SoftPlcOpCodes.SendCfgHeader:
				case SoftPlcOpCodes.SendDevice:
				case SoftPlcOpCodes.SendSlot:
					string key = op == SoftPlcOpCodes.SendCfgHeader ? "header" : op == SoftPlcOpCodes.SendDevice
						? "device" + BitConverter.ToUInt32(rest, 0) : "slot" + BitConverter.ToUInt32(rest, 0) + "/" + BitConverter.ToUInt32(rest, 4);
					if (!config.TryGetValue(key, out reply))
						return ErrorCodes.Error_no_data;
					break;
				case SoftPlcOpCodes.GetDeviceCount:
				case SoftPlcOpCodes.GetSlotCount:
					string prefix = op == SoftPlcOpCodes.GetDeviceCount ? "device" : "slot" + BitConverter.ToUInt32(rest, 0) + "/";
					reply = BitConverter.GetBytes((uint)config.Keys.Count(k => k.StartsWith(prefix)));
					break;
				case SoftPlcOpCodes.ResetAll:
					config.Clear();
					reply = new byte[0];
					break;
				case SoftPlcOpCodes.GetVersion:
					reply = BitConverter.GetBytes(Version);
					break;
				case SoftPlcOpCodes.GetSoftPlcState:
				case SoftPlcOpCodes.GetModelState:
					reply = BitConverter.GetBytes((uint)state);
					break;
				case SoftPlcOpCodes.GetSoftPlcObjectsCount:
				case SoftPlcOpCodes.GetSoftPlcObjectsWithLevel0Count:
					reply = BitConverter.GetBytes(state == SoftPlcStates.SOFT_PLC_NO_CFG_C ? 0u : 1u);
					break;
				case SoftPlcOpCodes.PrepareReloadSoftPlcModelFromFile:
					byte[] model = files.GetNativeFile(PcNcConstants.ModelFileKernelName);
					state = model != null && model.Length > 0 ? SoftPlcStates.SOFT_PLC_READY_C : SoftPlcStates.SOFT_PLC_ERROR_C;
					reply = new byte[0];
					break;
				case SoftPlcOpCodes.RunPlcObjects:
				case SoftPlcOpCodes.PausePlcObjects:
				case SoftPlcOpCodes.StopPlcObjects:
					if (state == SoftPlcStates.SOFT_PLC_NO_CFG_C || state == SoftPlcStates.SOFT_PLC_ERROR_C)
						return ErrorCodes.StopError;
					state = op == SoftPlcOpCodes.RunPlcObjects ? SoftPlcStates.SOFT_PLC_RUN_C
						: op == SoftPlcOpCodes.PausePlcObjects ? SoftPlcStates.SOFT_PLC_PAUSE_C : SoftPlcStates.SOFT_PLC_READY_C;
					reply = new byte[0];
					break;
				case SoftPlcOpCodes.ClearModel:
					state = SoftPlcStates.SOFT_PLC_NO_CFG_C;
					modelId = new byte[8];
					reply = new byte[0];
					break;
				case SoftPlcOpCodes.GetModelId:
					reply = modelId;
					break;
				case SoftPlcOpCodes.SetModelId:
					modelId = rest.Take(8).ToArray();
					reply = new byte[0];
					break;
				case SoftPlcOpCodes.GetSettings:
					reply = settings;
					break;
				case SoftPlcOpCodes.SetSettings:
					settings = rest.Take(settings.Length).ToArray();
					reply = new byte[0];
					break;
				case SoftPlcOpCodes.GetSoftPlcValues:
					reply = values;
					break;
				case SoftPlcOpCodes.SetSoftPlcValues:
					values = rest;
					reply = new byte[0];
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
