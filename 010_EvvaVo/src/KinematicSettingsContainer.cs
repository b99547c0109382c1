/*
 * Moves per-channel kinematic settings between the holder tree, the kernel through the server's NC
 * functions, and a binary file. The channel count is read once in the constructor, and Reset and
 * Load use it again later. The holder is created only when the server and its channel list exist,
 * and the load, send and save methods use it without checking. Kernel channels are numbered from
 * 1, while collection indexes start at 0. The file holds a 12-byte header followed by one
 * fixed-size record for each channel.
 */
using System;
using System.IO;

namespace EvvaVo
{
	public class KinematicSettingsContainer
	{
		private AllChannelsKinematicSettingsHolder _SettingsHolder;
		private AbstractServer _server;
		/// <summary>
		/// Set before the file is opened by both SaveAs and Load, so it keeps the name even when
		/// the operation fails.
		/// </summary>
		public string _SettingsFileName;
		private int _chanCount;

		public KinematicSettingsContainer(AbstractServer server)
		{
			_server = server;
			if(_server != null && _server.ChanList != null)
			{
				_server.NcFunctions.GetChanCount(out _chanCount);
				_SettingsHolder = new AllChannelsKinematicSettingsHolder(_chanCount);
			}
		}
		public AllChannelsKinematicSettingsHolder SettingsHolder
		{
			get { return _SettingsHolder; }
		}

		public bool LoadFromKernel()
		{
			byte[] kin_bytes = null;
			int i;
			for (i=0; i<_SettingsHolder.KinematicParams.Count; i++)
			{
				// Stops at the first nonzero kernel result; channels read before that point keep
				// their new values.
				if ((uint)_server.NcFunctions.GetChannelKinematic(i+1, out kin_bytes) != 0)
					return false;
				int pos = 0;
				CHANNEL_KINEMATICS kin = CHANNEL_KINEMATICS.FromByteArray(kin_bytes, ref pos);
				// The type goes in first: a different type swaps in a new settings object, and the
				// struct then fills that object.
				_SettingsHolder.KinematicParams[i].Type = kin.kinematics_type;
				_SettingsHolder.KinematicParams[i].KinematicParams.InitFromChannelKinematicsStruct(kin);
			}
			return true;
		}

		public bool SendToKernel()
		{
			for (int i=0; i<_SettingsHolder.KinematicParams.Count; i++)
			{
				CHANNEL_KINEMATICS kin;
				kin = _SettingsHolder.KinematicParams[i].KinematicParams.CreateChannelKinematicsStruct();
				// Returns false at the first channel the kernel rejects; channels before it have
				// already been written.
				if ((uint)_server.NcFunctions.SetChannelKinematic(i+1, kin.GetBytes()) != 0)
					return false;
			}
			return true;
		}
		public void Reset()
		{
			if(_server != null && _server.ChanList != null)
			{
				if(_SettingsHolder != null)
				{
					_SettingsHolder.Recreate(_chanCount);
					for (int i=0; i<_SettingsHolder.KinematicParams.Count; i++)
					{
						_SettingsHolder.KinematicParams[i].Type = ChannelKinematics.NullTransform;
						_SettingsHolder.KinematicParams[i].KinematicParams.Reset();
					}
				}
			}
		}

		public bool SaveAs(string filename)
		{
			_SettingsFileName = filename;
			try
			{
				using (FileStream fstr = new FileStream(filename, FileMode.Create, FileAccess.Write, FileShare.None))
				{
					KINEMATICS_HEADER header = new KINEMATICS_HEADER();
					int count = _SettingsHolder.KinematicParams.Count;
					// KINEMATIC_SIZE_C is 12+988+5 = 1005 bytes per record, so two channels give a
					// file of 12 + 2*1005 = 2022 bytes.
					header.kinematic_size = (uint)PcNcConstants.KINEMATIC_SIZE_C;
					header.kinematics_count = (uint)count;
					header.version = 100;
					// Writes only the first three uint fields, 12 bytes, which matches the header
					// size that Load checks for.
					fstr.Write(header.GetBytes(), 0, 3*sizeof(uint));
					for (int i=0; i<count; i++)
					{
						CHANNEL_KINEMATICS kin = _SettingsHolder.KinematicParams[i].KinematicParams.CreateChannelKinematicsStruct();
						fstr.Write(kin.GetBytes(), 0, PcNcConstants.KINEMATIC_SIZE_C);
					}
				}
			}
			catch(Exception ex)
			{
				Logger.LogException(ex);
				return false;
			}
			return true;
		}

		public bool Load(string filename)
		{
			bool status = true;
			_SettingsFileName = filename;
			KINEMATICS_HEADER header = null;
			try
			{
				using (FileStream fstr = new FileStream(filename, FileMode.Open, FileAccess.Read))
				{
					long len = fstr.Length;
					// A file shorter than the header fails before the holder is touched.
					if (len < 12)
					{
						status = false;
					}
					else
					{
						byte[] source_data = new byte[fstr.Length];
						int pos = 0;
						fstr.Read(source_data, 0, (int)fstr.Length);
						header = KINEMATICS_HEADER.FromByteArray(source_data, ref pos);
						// For example, a header count of 3 needs at least 12 + 3*1005 = 3027
						// bytes. A shorter file returns false and leaves the settings unchanged.
						if (len < header.kinematics_count*PcNcConstants.KINEMATIC_SIZE_C + 12)
						{
							status = false;
						}
						else
						{					
							_SettingsHolder.Recreate(_chanCount);
							int act_count = (int)header.kinematics_count;
							// Reads no more records than there are channels: a file with 4 records
							// and 2 channels fills entries 0 and 1, and the remaining records are
							// ignored.
							if (_chanCount < act_count)		act_count = _chanCount;
							for (int i=0; i<act_count; i++)
							{
								CHANNEL_KINEMATICS kin = CHANNEL_KINEMATICS.FromByteArray(source_data, ref pos);
								_SettingsHolder.KinematicParams[i].Type = kin.kinematics_type;
								_SettingsHolder.KinematicParams[i].KinematicParams.InitFromChannelKinematicsStruct(kin);
							}
							if (_SettingsHolder.KinematicParams.Count > header.kinematics_count)
							{
								// Entries past the records in the file are reset and keep their
								// null-transform type.
								for (int i=(int)header.kinematics_count; i<_SettingsHolder.KinematicParams.Count; i++)
								{
									_SettingsHolder.KinematicParams[i].KinematicParams.Reset();
								}
							}
						}
					}
				}
			}
			catch(Exception ex)
			{
				// Any I/O or parsing exception is logged and turned into false; entries filled
				// before the exception keep their new values.
				Logger.LogException(ex);
				return false;
			}

			return status;
		}
	}
}
