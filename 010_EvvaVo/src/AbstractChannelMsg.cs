/*
 * Holds the latest message for one channel: a version, a file position, a stack level, a file
 * index and a byte payload. ChangeChannelMessage replaces all of these, copying the payload into a
 * new array, and then raises ChangeChannelMsg. Any exception along the way is logged and returned
 * as GenericError.
 */
namespace EvvaVo
{
	using System;

	public class AbstractChannelMsg
	{

		#region Attributes

		protected AbstractChannel _channel = null;
		
		protected int _version;
		protected uint  _filepos;
		protected byte   _stack_level;
		protected byte   _file_index;
		/// <summary>
		/// Byte count of _data; it is 0 whenever _data is null.
		/// </summary>
		protected uint  _data_len = 0;
		protected byte[] _data    = null;

		#endregion

		#region Events


		public event OnChangeChannelMsg ChangeChannelMsg = null;

		#endregion

		#region Constructors

		public AbstractChannelMsg(AbstractChannel channel)
		{
			_channel = channel;
		}

		#endregion

		#region Properties

		public AbstractChannel Channel {
			get { return _channel; }
		}
		
		public int Version {
			get { return _version; }
		}

		public uint Filepos {
			get { return _filepos; }
		}

		public byte StackLevel {
			get { return _stack_level; }
		}

		public byte FileIndex {
			get { return _file_index; }
		}
		
		public uint Length {
			get { return _data_len; }
		}

		public byte[] Data {
			get { return _data; }
		}

		#endregion

		#region Functions

		public ErrorCodes ChangeChannelMessage(int version, 
											   UInt32 filepos, 
											   Byte stack_level,
											   Byte file_index,
											   UInt32 data_len, 
											   Byte[] data)
		{
			try {
				_version     = version;
				_filepos     = filepos;
				_stack_level = stack_level;
				_file_index  = file_index;
				_data_len    = data_len;
				// The first data_len bytes are copied into a fresh array, so later changes to the
				// caller's buffer do not reach Data; a data_len of 0 leaves Data null. If data is
				// null or shorter than data_len, Array.Copy throws, and the method returns
				// GenericError with the other fields already overwritten.
				if (data_len > 0) {
					_data = new byte[data_len];
					Array.Copy(data, _data, data_len);
				}
				else
					_data = null;
				if (ChangeChannelMsg != null)
					ChangeChannelMsg(this,
									 new ChangeChannelMsgEventArgs(
															_channel.Number,
															_version,
															_filepos,
															_stack_level,
															_file_index,
															_data_len, 
															_data));
			} catch (Exception e) {
				Logger.LogException(e);
				return ErrorCodes.GenericError;
			}
			return ErrorCodes.NoError;
		}
		
		#endregion

	}
}
