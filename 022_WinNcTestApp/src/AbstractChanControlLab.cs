/*
 * Adds a current channel to the server-bound control. Setting ActiveChannel moves the work to the
 * UI thread when needed, lets InternalSetChannel store the channel, then raises ChangeChannel.
 * Exceptions from the hook and from event handlers are caught and logged separately, so a failed
 * store still raises the event.
 */
using System;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
	/// <summary>
	/// Abstract base class for Lab controls whose content can be set to a channel object
	/// </summary>
	public class AbstractChanControlLab : AbstractBaseControlLab
	{
        public event OnChangeChannel ChangeChannel;

		protected AbstractChannel _activeChannel = null;

		public AbstractChanControlLab()
		{
		}

        public AbstractChannel ActiveChannel
        {
            set
            {
                SafeSetChannel(value);
            }

            get
            {
                return _activeChannel;
            }
        }

        // make call threadsafe
        protected virtual void SafeSetChannel(AbstractChannel channel)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    DlgChannel d = new DlgChannel(SetChannel);
                    // BeginInvoke returns before SetChannel runs, so reading ActiveChannel right
                    // after a cross-thread set can still give the previous channel.
                    this.BeginInvoke(d, new object[] { channel });
                }
                else
                {
                    SetChannel(channel);
                }
            }
            catch (Exception exc)
            {
                EvvaVo.Logger.LogException(exc);
            }
        }

        // shall only be called from within the right thread context
        protected virtual void SetChannel(AbstractChannel channel)        
        {
            try
            {
                InternalSetChannel(channel);
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }

            try
            {
                if (ChangeChannel != null)
                {
                    // The event carries _activeChannel rather than the argument, so an override of
                    // InternalSetChannel that keeps or replaces the channel is reported as stored.
                    ChangeChannel(this, new ChangeChannelEventArgs(_activeChannel));
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
            }
        }

        protected virtual void InternalSetChannel(AbstractChannel channel)
        {
            // Overrides that skip this call leave _activeChannel, and so the reported channel,
            // unchanged.
            _activeChannel = channel;
        }
	}
}
