using System;
using System.IO;
using System.Text;
using EvvaVo;

namespace WinNc
{
	/// <summary>
	/// The block search on a channel's selected program. A search command (ChannelSearchData_t:
	/// strategy and file position) is kept with the program's name as its file name, and the
	/// channel is in Search for a block period; then the run's next block is the one that holds
	/// the position (past the end: the end), the channel reports its file position and is
	/// ReadyForStart, so the next start runs from there. With history, and from the beginning with
	/// calculations, the X/Y/Z words of the blocks before it become the axes' positions first.
	/// A get reads the kept search back.
	/// </summary>
	partial class Kernel
	{
		ErrorCodes Search(NcRequestKind kind, int chan, byte[] data, BinaryWriter w)
		{
			string key = "channel" + chan + "/" + NcChannelRequestType.ChanRunSearch;
			if (kind != NcRequestKind.Command)
				return Value("channel/" + NcChannelRequestType.ChanRunSearch, key, kind, data, w);
			if (program[chan] == null)
				return ErrorCodes.BadArgs;
			ChannelSearchData_t search = new ChannelSearchData_t();
			MarshalHelper.ByteArrayToStruct(data, 0, ref search);
			search.filename = Fixed(program[chan], search.filename.Length);
			values[key] = Bytes(search);
			SetChannel(chan, NcChannelRequestType.ChanState, (uint)ChannelStates.Search);
			return ErrorCodes.NoError;
		}

		/// <summary>
		/// The channels' info records (NcInfoChanData: an NC_Channel_Info_Data_t for each channel
		/// that its layout has room for) as count + bytes: each channel's mode and state, and as
		/// the preprocessor's, translator's and drive's in and out positions the run's file position
		/// (at level and file index 0, as the file position message gives it); the rest zeros (the
		/// stand-in counts no threads, commands or times). The search screen takes the file index
		/// and stack level of its search from there, the debug program view the positions.
		/// </summary>
		ErrorCodes ChannelsInfo(NcRequestKind kind, BinaryWriter w)
		{
			if (kind != NcRequestKind.GetData)
				return ErrorCodes.NoError;
			byte[] info = new byte[new NcInfoChanData().GetSizeInBytes()];
			for (int chan = 1; chan <= ChannelCount; chan++)
			{
				int offset = (chan - 1) * NC_Channel_Info_Data_t.GetSize();
				BitConverter.GetBytes(ChannelValue(chan, NcChannelRequestType.ChanMode)).CopyTo(info, offset);
				BitConverter.GetBytes(ChannelValue(chan, NcChannelRequestType.ChanState)).CopyTo(info, offset + 4);
				// The positions (u32 position, i8 level, u8 file index): drive in, translator, drive out, preprocessor.
				foreach (int at in new[] { 120, 128, 134, 140 })
					BitConverter.GetBytes(filePos[chan]).CopyTo(info, offset + at);
			}
			w.Write(info.Length);
			w.Write(info);
			return ErrorCodes.NoError;
		}

		void EndSearch(int chan)
		{
			ChannelSearchData_t search = new ChannelSearchData_t();
			MarshalHelper.ByteArrayToStruct(values["channel" + chan + "/" + NcChannelRequestType.ChanRunSearch], 0, ref search);
			string path = Files.HostPath(program[chan]);
			byte[] text = File.Exists(path) ? File.ReadAllBytes(path) : new byte[0];
			int pos = (int)Math.Min(search.fpos.filepos, (uint)text.Length);
			// The block starts after the line break before the position.
			int start = pos == 0 || pos == text.Length ? pos : Array.LastIndexOf(text, (byte)'\n', pos - 1) + 1;
			if (search.Strategy == SearchStrategy.WithHistory || search.Strategy == SearchStrategy.FromBeginingWithCalculations)
				TakeAxisWords(chan, Encoding.UTF8.GetString(text, 0, start));
			nextBlock[chan] = start;
			SetFilePos(chan, start);
			SetChannel(chan, NcChannelRequestType.ChanState, (uint)ChannelStates.ReadyForStart);
		}
	}
}
