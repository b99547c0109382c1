/*
 * Tracks the MDI string and its version for one channel. ChangeChannelMdiString records the new
 * version. Only when ChangeChanMdiString has subscribers does it also read the string back from
 * the server's NcFunctions and raise the event.
 */
namespace EvvaVo
{
	using System;

	public class AbstractChannelMdiString
	{

		#region Attributes

		protected AbstractChannel _channel = null;
		
		protected int _version;
		protected string _mdiString = "";

		#endregion

		#region Events


		public event OnChangeChannelMdiString ChangeChanMdiString = null;

		#endregion

		#region Constructors

		public AbstractChannelMdiString(AbstractChannel channel)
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

		public string MdiString {
			get { return _mdiString; }
		}

		#endregion

		#region Functions

		public ErrorCodes ChangeChannelMdiString(int version, string mdiString)
		{
			try {
				_version     = version;
				// Without subscribers only the version changes, and MdiString keeps its previous
				// value.
				if (ChangeChanMdiString != null) {
					string newMdiString;
					_channel.Server.NcFunctions.GetChannelMdiString(_channel.Number, 
																	out newMdiString);
					_mdiString = newMdiString;
					ChangeChanMdiString(this,
									 new ChangeChannelMdiEventArgs(
															_channel.Number,
															_version,
															_mdiString));
				}
			} catch (Exception e) {
				// Any failure, such as a missing server, is logged and reported as GenericError.
				// By then the version has already been updated.
				Logger.LogException(e);
				return ErrorCodes.GenericError;
			}
			return ErrorCodes.NoError;
		}
		
		#endregion

	}
}
