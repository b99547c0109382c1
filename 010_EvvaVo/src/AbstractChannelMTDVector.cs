/*
 * Defines the entry type shared by the 64-entry G vector and the 24-entry MTD vector, together
 * with the MTD vector itself. Each entry keeps its position, a function number starting at -1, and
 * a version. AbstractChannelMTDVector fills its table in the constructor when a channel is given.
 * It updates entries through SetAt, which raises ChangeChannelMTDVector, and derives
 * WaitingForStart from the entries.
 */
namespace EvvaVo
{
	using System;

	public class AbstractChannelGMTDVectorData
	{
		protected int version      =  0;
		protected byte index      =  0;
		/// <summary>
		/// -1 marks an entry that has not been set yet. It matches none of the values
		/// WaitingForStart checks.
		/// </summary>
		protected short funcNum   = (-1);

		public AbstractChannelGMTDVectorData(byte index)
		{
			this.index = index;
		}

		public byte Index {
			get { return index; }
		}
		
		public short FuncNum {
			get { return funcNum; }
		}
		
		public int Version {
			get { return version; }
		}
		
		public void Set(short funcNum, int version)
		{
			this.funcNum = funcNum;
			this.version = version;
		}
	}

	public class AbstractChannelMTDVector
	{
		protected AbstractChannel channel = null;
		protected AbstractChannelGMTDVectorData[] mtd_vector = null;

		public event OnChangeChannelMTDVector ChangeChannelMTDVector = null;

		public AbstractChannelMTDVector(AbstractChannel channel)
		{
			this.channel = channel;
			if (this.channel == null)
				return;
			mtd_vector = new AbstractChannelGMTDVectorData[24];
			if (mtd_vector == null)
				return;
			for (byte i = 0; i < 24; i++) {
				mtd_vector[i] = new AbstractChannelGMTDVectorData(i);
				if (mtd_vector[i] == null) {
					mtd_vector = null;
					return;
				}
			}
		}
		
		public bool WaitingForStart {
			get {
				// Only the first 16 of the 24 entries are scanned, and the result is true as soon
				// as one holds function number 0, 1 or 66. With a null table, Length is 0 and the
				// result is false.
				for (int i = 0; i < this.Length; i++) {
					if (i >= 16)
						break;
					AbstractChannelGMTDVectorData data = GetAt(i);
					if ((data.FuncNum == 0) ||
						(data.FuncNum == 1) ||
						(data.FuncNum == 66))
						return true;
				}
				return false;
			}
		}
		
		public AbstractChannel Channel {
			get { return channel; }
		}
		
		public int Length {
			get {
				if (mtd_vector == null)
					return 0;
				return 24;
			}
		}
		
		public AbstractChannelGMTDVectorData GetAt(int index)
		{
			if ((index < 0) || (index >= 24) || (mtd_vector == null))
				return null;
			return mtd_vector[index];
		}
		
		public ErrorCodes SetAt(int index, short funcNum, int version)
		{
			AbstractChannelGMTDVectorData data = GetAt(index);
			if (data == null)
				return ErrorCodes.GenericError;
				
			// Unlike the G vector, an update is skipped only when both function number and version
			// are unchanged. A new function number with the old version still raises the event.
			if ((data.FuncNum == funcNum) && (data.Version == version))
				return ErrorCodes.NoError;
				
			data.Set(funcNum, version);
			
			if (ChangeChannelMTDVector != null)
				ChangeChannelMTDVector(this, 
								       new ChangeChannelGMTDVectorEventArgs
											(channel.Number, (byte)index, 
											 funcNum, version));
			return ErrorCodes.NoError;
		}
	}
}
