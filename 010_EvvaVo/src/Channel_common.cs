/*
 * Event-argument types for channel notifications. Each one carries the channel it concerns plus
 * the changed value, and several add a version number delivered alongside that value.
 * ChanContourInfo also converts a raw NcContourInfo_t record into typed fields.
 */
using System;
using System.Windows.Forms;


namespace EvvaVo
{
	public class ChangeChannelEventArgs : EventArgs
	{
		public AbstractChannel channel;
		public ChangeChannelEventArgs(AbstractChannel channel)
		{
			this.channel = channel;
		}
	}
    /// <summary>
    /// Carries the new mode together with its version.
    /// </summary>
    public class ChangeChanModeEventArgs : EventArgs
	{
		public AbstractChannel channel;
		public ChannelModes mode;
		public int version;
		public ChangeChanModeEventArgs(AbstractChannel channel, ChannelModes mode, int version)
		{
			this.channel = channel;
			this.mode = mode;
			this.version = version;
		}
	}
    /// <summary>
    /// One shape reused for any boolean channel flag change, with its version.
    /// </summary>
    public class ChangeChanBoolEventArgs : EventArgs
    {
        public AbstractChannel channel;
        public bool flag;
        public int version;
        public ChangeChanBoolEventArgs(AbstractChannel channel, bool flag, int version)
        {
            this.channel = channel;
            this.flag = flag;
            this.version = version;
        }
    }
    /// <summary>
    /// One shape reused for any integer channel value change, with its version.
    /// </summary>
    public class ChangeChanIntEventArgs : EventArgs
    {
        public AbstractChannel channel;
        public int int_value;
        public int version;
        public ChangeChanIntEventArgs(AbstractChannel channel, int int_value, int version)
        {
            this.channel = channel;
            this.int_value = int_value;
            this.version = version;
        }
    }
    /// <summary>
    /// Identifies a sync variable by index with its new integer value; the double variant below
    /// differs only in value type.
    /// </summary>
    public class ChangeChanIntSyncVarEventArgs : EventArgs
    {
        public AbstractChannel channel;
        public int index;
        public long value;
        public ChangeChanIntSyncVarEventArgs(AbstractChannel channel, int index, long value)
        {
            this.channel = channel;
            this.value = value;
            this.index = index;
        }
    }
    public class ChangeChanDblSyncVarEventArgs : EventArgs
    {
        public AbstractChannel channel;
        public int index;
        public double value;
        public ChangeChanDblSyncVarEventArgs(AbstractChannel channel, int index, double value)
        {
            this.channel = channel;
            this.value = value;
            this.index = index;
        }
    }
	public class ChangeChanStateEventArgs : EventArgs
	{
		public AbstractChannel channel;
		public ChannelStates state;
		public int version;
		public ChangeChanStateEventArgs(AbstractChannel channel, ChannelStates state, int version)
		{
			this.channel = channel;
			this.state = state;
			this.version = version;
		}
	}
    /// <summary>
    /// Reports which channel axis number a handwheel index is assigned to.
    /// </summary>
    public class ChangeChanHwAssignEventArgs : EventArgs
    {
        public AbstractChannel channel;
        public UInt32 handwheel_index;
        public UInt32 chan_ax_number;
        public ChangeChanHwAssignEventArgs(AbstractChannel channel, UInt32 handwheel_index, UInt32 chan_ax_number)
        {
            this.channel = channel;
            this.handwheel_index = handwheel_index;
            this.chan_ax_number = chan_ax_number;
        }
    }
    /// <summary>
    /// Carries the channel's drv_channel_MHS data as received, with its version.
    /// </summary>
    public class ChangeChanMHSEventArgs : EventArgs
    {
        public AbstractChannel channel;
        public drv_channel_MHS cmhs;
        public int version;
        public ChangeChanMHSEventArgs(AbstractChannel channel, drv_channel_MHS cmhs, int version)
        {
            this.channel = channel;
            this.cmhs = cmhs;
            this.version = version;
        }
    }
    /// <summary>
    /// Membership change for channel lists; added is false for removals.
    /// </summary>
    public class ChangeChanContentEventArgs : EventArgs
	{
		public bool added; // true - added, false - removed
		public AbstractChannel channel;
		public ChangeChanContentEventArgs(bool added, AbstractChannel channel)
		{
			this.added = added;
			this.channel = channel;
		}
	}
    
    /// <summary>
    /// Snapshot of a channel's contour state built from a raw NcContourInfo_t. Both sizes count
    /// bytes, so free space is max_data_size minus cur_data_size; for example, 4096 and 1000 leave
    /// 3096.
    /// </summary>
    public class ChanContourInfo : EventArgs
    {
        public AbstractChannel channel;
        public ChannelContourStates ccs;
        public ChannelModes prev_chan_mode; // mode prior to any target mode switcing, used to determine if INC mode to be restored automatically
        public int version;
        public UInt32 max_data_size; // Size of allocated buffer in SoftNc
        public UInt32 cur_data_size; // Current number of bytes in buffer

        public ChanContourInfo(AbstractChannel channel, NcContourInfo_t nci)
        {
            this.channel = channel;
            // If the conversion throws, the exception is logged and the state falls back to
            // Inactive, so construction still completes.
            try { this.ccs = (ChannelContourStates)nci.contour_state; }
            catch (Exception eh) { Logger.LogException(eh); ccs = ChannelContourStates.Inactive; }
            // Same fallback for the previous mode, which becomes ChannelModes.Inactive on failure.
            try { prev_chan_mode = (ChannelModes)nci.prev_chan_mode; }
            catch (Exception eh) { Logger.LogException(eh); prev_chan_mode = ChannelModes.Inactive; }
            // Version and both sizes are copied as they are, without checks.
            version = nci.version;
            max_data_size = nci.max_data_size;
            cur_data_size = nci.cur_data_size;
        }
    }

    /// <summary>
    /// Wraps a probe message together with its channel.
    /// </summary>
    public class ChannelProbeMsgEventArgs : EventArgs
    {
        public AbstractChannel channel;
        public ChProbeMsg msg;
        public ChannelProbeMsgEventArgs(AbstractChannel channel, ChProbeMsg msg)
        {
            this.channel = channel;
            this.msg = msg;
        }
    }

}
