/*
 * Holds the latest double value and its version for one channel. Code in the same assembly pushes
 * new values through SetData, which stores them and notifies ChangeChannelDoubleData subscribers.
 * Readers can instead pull a snapshot of channel number, value and version with GetData.
 */
namespace EvvaVo
{
	using System;

	public class AbstractChannelDoubleData
	{
		protected double double_data = 0.0;
		protected int version      =  0;
		protected AbstractChannel channel = null;

		public event OnChangeChannelDoubleData ChangeChannelDoubleData = null;

		public AbstractChannelDoubleData(AbstractChannel channel)
		{
			this.channel = channel;
		}

		public AbstractChannel Channel {
			get { return channel; }
		}
		
		public double DoubleData {
			get { return double_data; }
		}
		
		public int Version {
			get { return version; }
		}
		
		// internal function for derived classes only
		internal void SetData(double double_data, int version)
		{
			this.double_data = double_data;
			this.version  = version;
			// The event is raised whenever there are subscribers, even if value and version did
			// not change. The new values are stored before handlers run, and handler exceptions
			// are logged, not passed to the caller.
			try {
				if (ChangeChannelDoubleData != null)
					ChangeChannelDoubleData(this, 
											    new ChangeChannelDoubleDataEventArgs
													(channel.Number,
													 this.double_data,
													 this.version));
			} catch (Exception e) {
				Logger.LogException(e);
			}
		}
		
		public void GetData(out ChangeChannelDoubleDataEventArgs args)
		{
			args = new ChangeChannelDoubleDataEventArgs
				  (channel.Number, this.double_data, this.version);
		}
		
	}
}
