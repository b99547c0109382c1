/*
 * Keeps an ordered list of channels for one server and raises ChangeChanContent when a channel is
 * added or removed. AddChannel and RemoveChannel check the list, call the overridable
 * InternalAddChannel or InternalRemoveChannel, and notify subscribers through
 * InternalChangeChanContent. DestroyData destroys every channel and detaches the server, but
 * leaves the list empty rather than null, so it can still be used afterwards.
 */
using System.Collections;


namespace EvvaVo {

	public class AbstractChanList : IEnumerable {

		protected ArrayList				chanList;
		protected AbstractServer		server;

		public event OnChangeChanContent ChangeChanContent = null;

		// ------------------------------------------------------------------
		/// <summary>
		/// Конструктор
		/// </summary>
		// ------------------------------------------------------------------
		public AbstractChanList( AbstractServer server ) {
			this.server = server;
			chanList = new ArrayList();
		}


		/// <summary>
		/// Handler exceptions are logged and swallowed, so a failing subscriber never stops an add,
		/// a remove or a teardown.
		/// </summary>
		protected void InternalChangeChanContent( bool added, AbstractChannel channel ) {
			try {
				if ( ChangeChanContent != null ) {
					ChangeChanContent( this, new ChangeChanContentEventArgs( added, channel ) );
				}
			} catch ( System.Exception err ) {
				Logger.LogException( err );
			}
		}


		public virtual void DestroyData() {
			if ( chanList == null ) {
				return;
			}
			// Walks backwards from the last channel. Each channel is announced as removed before
			// its DestroyData runs. A failing DestroyData is logged, and the remaining channels
			// are still destroyed.
			int i = chanList.Count;
			AbstractChannel ch = null;
			while ( i > 0 ) {
				i--;
				ch = (AbstractChannel) chanList[i];
				InternalChangeChanContent( false, ch );
				try {
					ch.DestroyData();
				} catch ( System.Exception err ) {
					Logger.LogException( err );
				}
				ch = null;
			}
			chanList.Clear();
			if ( server != null ) {
				server = null;
			}
		}


		public IEnumerator GetEnumerator() {
			if ( chanList == null ) {
				return null;
			}
			return chanList.GetEnumerator();
		}


		public AbstractServer Server {
			get {
				return server;
			}
		}


		public ErrorCodes AddChannel( AbstractChannel channel ) {
			if ( chanList == null ) {
				return ErrorCodes.GenericError;
			}
			ErrorCodes ec = InternalAddChannel( channel );
			if ( ec != ErrorCodes.NoError ) {
				return ec;
			}
			// Subscribers hear of the channel only after InternalAddChannel has reported success.
			InternalChangeChanContent( true, channel );
			return ErrorCodes.NoError;
		}


		protected virtual ErrorCodes InternalAddChannel( AbstractChannel channel ) {
			try {
				chanList.Add( channel );
			} catch ( System.Exception err ) {
				Logger.LogException( err );
				return ErrorCodes.GenericError;
			}
			return ErrorCodes.NoError;
		}


		public ErrorCodes RemoveChannel( AbstractChannel channel ) {
			if ( chanList == null ) {
				return ErrorCodes.GenericError;
			}
			if ( channel == null ) {
				return ErrorCodes.GenericError;
			}
			// The removal notice goes out before the channel is taken out and destroyed, so
			// handlers still see a live channel. The notice is sent even if the removal then
			// fails.
			InternalChangeChanContent( false, channel );
			ErrorCodes ec = InternalRemoveChannel( channel );
			if ( ec != ErrorCodes.NoError ) {
				return ec;
			}
			return ErrorCodes.NoError;
		}


		protected virtual ErrorCodes InternalRemoveChannel( AbstractChannel channel ) {
			try {
				// ArrayList.Remove does nothing for a channel that is not in the list, but
				// DestroyData is still called on that channel.
				chanList.Remove( channel );
				channel.DestroyData();
			} catch ( System.Exception err ) {
				Logger.LogException( err );
				return ErrorCodes.GenericError;
			}
			return ErrorCodes.NoError;
		}


		public int GetCount() {
			if ( chanList == null ) {
				return 0;
			}
			return chanList.Count;
		}


		public AbstractChannel GetAt( int index ) {
			if ( chanList == null ) {
				return null;
			}
			try {
				// An out-of-range index gives null instead of an exception.
				if ( index < 0 ) {
					return null;
				}
				if ( index >= chanList.Count ) {
					return null;
				}
				return (AbstractChannel) chanList[index];
			} catch ( System.Exception err ) {
				Logger.LogException( err );
				return null;
			}
		}


		/// <summary>
		/// Returns the first channel whose Number equals chanNum, or null. If two channels share a
		/// number, the later one is never found.
		/// </summary>
		public AbstractChannel Find( int chanNum ) {
			if ( chanList == null ) {
				return null;
			}
			if ( chanList.Count <= 0 ) {
				return null;
			}
			foreach ( AbstractChannel chan in chanList ) {
				if ( chan.Number == chanNum ) {
					return chan;
				}
			}
			return null;
		}
	}

}
