/*
 * Stores one channel's IpoModes and IpoStates values with a version. SetIpoData, reachable only
 * inside the assembly, writes all three and raises ChangeChannelIpoData. GetData builds the same
 * event arguments on demand, so a reader can get the current values without subscribing.
 */
namespace EvvaVo
{
	using System;

	public class AbstractChannelIpoData
	{
		/// <summary>
		/// Both fields hold the enum value 0 until the first SetIpoData call.
		/// </summary>
		protected IpoModes  ipoMode = 0;
		protected IpoStates     ipoState = 0;
		protected int version      =  0;
		protected AbstractChannel channel = null;

		public event OnChangeChannelIpoData ChangeChannelIpoData = null;

		public AbstractChannelIpoData(AbstractChannel channel)
		{
			this.channel = channel;
		}

		public AbstractChannel Channel {
			get { return channel; }
		}
		
		public IpoModes IpoMode {
			get { return ipoMode; }
		}
		
		public IpoStates IpoState {
			get { return ipoState; }
		}
		
		public int Version {
			get { return version; }
		}
		
		// internal function for derived classes only
		internal void SetIpoData(IpoModes ipoMode, IpoStates ipoState, int version)
		{
			this.ipoMode = ipoMode;
			this.ipoState = ipoState;
			this.version  = version;
			// Handler exceptions are caught and logged, so a failing subscriber cannot undo or
			// abort the update, which is already stored.
			try {
				if (ChangeChannelIpoData != null)
					ChangeChannelIpoData(this, 
											    new ChangeChannelIpoDataEventArgs
													(channel.Number,
													 this.ipoMode,
													 this.ipoState,
													 this.version));
			} catch (Exception e) {
				Logger.LogException(e);
			}
		}
		
		public void GetData(out ChangeChannelIpoDataEventArgs args)
		{
			args = new ChangeChannelIpoDataEventArgs
				  (channel.Number, ipoMode, ipoState, version);
		}
		
	}
}
