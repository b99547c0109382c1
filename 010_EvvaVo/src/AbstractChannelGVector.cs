/*
 * Keeps a fixed table of 64 entries for one channel, each holding a function number and a version,
 * and raises ChangeChannelGVector when an entry is updated. The constructor fills every slot with
 * an entry whose index matches its position, unless no channel is given; then the table stays null
 * and Length reports 0. SetAt finds its entry through GetAt, which returns null for indices
 * outside 0..63.
 */
namespace EvvaVo
{
	using System;

	public class AbstractChannelGVector
	{
		protected AbstractChannel channel = null;
		protected AbstractChannelGMTDVectorData[] g_vector = null;

		public event OnChangeChannelGVector ChangeChannelGVector = null;

		public AbstractChannelGVector(AbstractChannel channel)
		{
			this.channel = channel;
			
			if (this.channel == null)
				return;
			g_vector = new AbstractChannelGMTDVectorData[64];
			if (g_vector == null)
				return;
			for (byte i = 0; i < 64; i++) {
				g_vector[i] = new AbstractChannelGMTDVectorData(i);
				if (g_vector[i] == null) {
					g_vector = null;
					return;
				}
			}
		}
		
		public AbstractChannel Channel {
			get { return channel; }
		}
		
		public int Length {
			get {
				if (g_vector == null)
					return 0;
				return 64;
			}
		}
		
		public AbstractChannelGMTDVectorData GetAt(int index)
		{
			if ((index < 0) || (index >= 64) || (g_vector == null))
				return null;
			return g_vector[index];
		}
		
		public ErrorCodes SetAt(int index, short funcNum, int version)
		{
			AbstractChannelGMTDVectorData data = GetAt(index);
			if (data == null)
				return ErrorCodes.GenericError;
				
			// Only the version decides whether an update is new: a call with the same version but
			// a different funcNum is ignored and raises no event.
			if (data.Version == version)
				return ErrorCodes.NoError;
				
			data.Set(funcNum, version);
			
			if (ChangeChannelGVector != null)
				ChangeChannelGVector(this, 
								     new ChangeChannelGMTDVectorEventArgs
											(channel.Number, (byte)index, 
											 funcNum, version));
			return ErrorCodes.NoError;
		}
	}
}
