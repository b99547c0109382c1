/*
 * Stores two byte counts, SizeInBytes and DataSizeInBytes, and a version for one channel. Code in
 * the same assembly updates all three together through SetIpdBufferState, which raises
 * ChangeChannelIpdBuffer for subscribers. GetData returns the same values as a snapshot without
 * raising the event.
 */
namespace EvvaVo
{
	using System;

	public class AbstractChannelIpdBufferState
	{
		protected uint  sizeInBytes = 0;
		protected uint  dataSizeInBytes = 0;
		protected int version      =  0;
		protected AbstractChannel channel = null;

		public event OnChangeChannelIpdBuffer ChangeChannelIpdBuffer = null;

		public AbstractChannelIpdBufferState(AbstractChannel channel)
		{
			this.channel = channel;
		}

		public AbstractChannel Channel {
			get { return channel; }
		}
		
		public uint SizeInBytes {
			get { return sizeInBytes; }
		}
		
		public uint DataSizeInBytes {
			get { return dataSizeInBytes; }
		}
		
		public int Version {
			get { return version; }
		}
		
		// internal function for derived classes only
		internal void SetIpdBufferState(uint sizeInBytes, uint dataSizeInBytes, int version)
		{
			this.sizeInBytes = sizeInBytes;
			this.dataSizeInBytes = dataSizeInBytes;
			this.version  = version;
			// The event is raised on each update, whether or not anything changed. Handler
			// exceptions are logged and not rethrown, and the new values stay stored.
			try {
				if (ChangeChannelIpdBuffer != null)
					ChangeChannelIpdBuffer(this, 
											    new ChangeChannelIpdBufferEventArgs
													(channel.Number,
													 this.sizeInBytes,
													 this.dataSizeInBytes,
													 this.version));
			} catch (Exception e) {
				Logger.LogException(e);
			}
		}
		
		public void GetData(out ChangeChannelIpdBufferEventArgs args)
		{
			args = new ChangeChannelIpdBufferEventArgs
				  (channel.Number, sizeInBytes, dataSizeInBytes, version);
		}
		
	}
	
	
}
