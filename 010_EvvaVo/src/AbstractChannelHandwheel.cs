/*
 * Mirrors the state of one handwheel of a channel and forwards change requests to the channel's
 * server. Reads come from the cached ChannelHandwheel_t record. The Set methods leave that cache
 * alone: they pass the request to Server.NcFunctions and return its error code. The cache is
 * refreshed only through the two Internal methods, which raise ChangeChanHwAssign when the
 * assigned axis number changes.
 */
namespace EvvaVo
{
	using System;

	public class AbstractChannelHandwheel 
	{
		#region Attributes
		
		/// <summary>
		/// Cached handwheel record. Its index is set once by the constructor and used to filter
		/// incoming updates.
		/// </summary>
		protected ChannelHandwheel_t _hwlData = new ChannelHandwheel_t();
		protected AbstractChannel _channel = null;
		
		#endregion

		#region Events
		
		public event OnChangeChanHwAssign ChangeChanHwAssign = null;
		
		#endregion

		#region Constructors

		public AbstractChannelHandwheel(AbstractChannel channel, uint hw_index)
		{
			_channel = channel;
			// The index is truncated to a byte, so a hw_index of 256 would be stored as 0.
			_hwlData.index = (byte) hw_index;
		}

		#endregion

		#region Properties 
		
		public AbstractChannel Channel {
			get { return _channel; }
		}
		
		
		public uint Index {
			get { return _hwlData.index; }
		}
		
		public uint ChanAxNumber {
			get { return _hwlData.chan_ax_num; }
		}

		public uint JogRatio {
			get { return _hwlData.jog_mult; }
		}
		
		public bool JogRapid {
			get { return _hwlData.jog_rapid; }
		}
		
		public bool JogCont {
			get { return _hwlData.jog_cont; }
		}
		
		public bool RemoteActive {
			get { return _hwlData.remote_active; }
		}

		public bool Active {
			get { return _hwlData.active; }
		}
		public bool Enabled {
			get { return _hwlData.enabled; }
		}
		
		
		public AbstractAxis Axis {
			get {
				try {
					// chan_ax_num is 1-based and 0 means no axis; for example, chan_ax_num 3 maps
					// to AxesList.GetAt(2). Any exception while resolving the axis is logged and
					// yields null.
					if ((_hwlData.chan_ax_num == 0) ||
						(_channel == null) ||
					    (_channel.AxesList == null) ||
					    (_channel.AxesList.GetCount() == 0))
						return null;
					return _channel.AxesList.GetAt(_hwlData.chan_ax_num - 1);
				} catch (Exception e) {
					Logger.LogException(e);
					return null;
				}
			}
		}

		#endregion

		#region Functions
		
		public void InternalSetChanHwAssign(AbstractChannel channel, 
										    uint handwheel_index, 
											uint chan_ax_number)
		{
			// Updates for another channel or another handwheel are ignored, as are updates
			// carrying the axis number already stored. So the event fires only on a real change.
			if ((_channel == null) || !_channel.Equals(channel))
				return;
			if (_hwlData.index != handwheel_index)
				return;
			if (_hwlData.chan_ax_num == chan_ax_number)
				return;
			// Truncated to a byte, like the index.
			_hwlData.chan_ax_num = (byte) chan_ax_number;
			try {
				if (ChangeChanHwAssign != null)
					ChangeChanHwAssign(this, 
								       new ChangeChanHwAssignEventArgs
									     (_channel, 
										  _hwlData.index, 
										  _hwlData.chan_ax_num));
			} catch (Exception e) {
				Logger.LogException(e);
			}
		}

		public void InternalSetChanHwData(ChannelHandwheel_t hwlData)
		{
			if ((_channel == null)|| 
			    (_hwlData.index != hwlData.index))	// channel has to exist
			    return;
			// The axis number must be compared before the record is replaced, because the old
			// value is lost afterwards.
			bool old_chan_ax_num = true;
			if (_hwlData.chan_ax_num != hwlData.chan_ax_num)
				old_chan_ax_num = false;
			
			// The whole record is replaced, including the jog and active flags, but only an axis
			// change raises ChangeChanHwAssign; changes to the other fields are silent.
			_hwlData = hwlData;
			
			try {
				if (ChangeChanHwAssign != null) {
					if (!old_chan_ax_num)
						ChangeChanHwAssign(this, 
					 	   new ChangeChanHwAssignEventArgs
							     (_channel, 
								  _hwlData.index, 
								  _hwlData.chan_ax_num));
				}
			} catch (Exception e) {
				Logger.LogException(e);
			}
			
		}

		public ErrorCodes SetChanAxNumber(uint chan_ax_number)
		{
			if ((_channel == null) || (_channel.Server == null) 
							    || (_channel.Server.NcFunctions == null))
				return ErrorCodes.GenericError;
			ErrorCodes res = ErrorCodes.NoError;
			// The cached axis number is left as it is. It changes only when one of the Internal
			// methods receives the new value.
			res = _channel.Server.NcFunctions.SetChannelHandwheelAxNum(_channel.Number, _hwlData.index, 
																	   chan_ax_number);
			if (res != ErrorCodes.NoError)
				return res;

			return ErrorCodes.NoError;
		}

		public ErrorCodes SetJogRatio(uint jogRatio)
		{
			if ((_channel == null) || (_channel.Server == null) 
							    || (_channel.Server.NcFunctions == null))
				return ErrorCodes.GenericError;
			// Each flag setter sends one ChanHandwheelProperty with its value and returns the
			// server's result. The cached flag keeps its old value until InternalSetChanHwData
			// delivers fresh data.
			return _channel.Server.NcFunctions.SetChannelHandwheelData(_channel.Number, Index, 
																	   ChanHandwheelProperty.Jog_mult, 
																	   jogRatio);
		}
		
		public ErrorCodes SetJogRapid(Boolean value)
		{
			if ((_channel == null) || (_channel.Server == null) 
							    || (_channel.Server.NcFunctions == null))
				return ErrorCodes.GenericError;
			return _channel.Server.NcFunctions.SetChannelHandwheelData(_channel.Number, Index, 
																	   ChanHandwheelProperty.Jog_rapid, 
																	   value);
		}
		
		public ErrorCodes SetJogCont(Boolean value)
		{
			if ((_channel == null) || (_channel.Server == null) 
							    || (_channel.Server.NcFunctions == null))
				return ErrorCodes.GenericError;
			return _channel.Server.NcFunctions.SetChannelHandwheelData(_channel.Number, Index, 
																	   ChanHandwheelProperty.Jog_cont, 
																	   value);
		}
		
		public ErrorCodes SetRemoteActive(Boolean value)
		{
			if ((_channel == null) || (_channel.Server == null) 
							    || (_channel.Server.NcFunctions == null))
				return ErrorCodes.GenericError;
			return _channel.Server.NcFunctions.SetChannelHandwheelData(_channel.Number, Index, 
																	   ChanHandwheelProperty.Remote_Active, 
																	   value);
		}
		
		public ErrorCodes SetActive(Boolean value)
		{
			if ((_channel == null) || (_channel.Server == null) 
							    || (_channel.Server.NcFunctions == null))
				return ErrorCodes.GenericError;
			return _channel.Server.NcFunctions.SetChannelHandwheelData(_channel.Number, Index, 
																	   ChanHandwheelProperty.Active, 
																	   value);
		}


		#endregion
	}
	
}
