/*
 * Adds an active channel to the base control. The ActiveChannel setter stores the value while
 * holding the shared GUI mutex, so it can't change while the host is copying its control list. It
 * then calls OnChangeChannel outside the lock so subclasses can react.
 */
using System.Windows.Forms;

namespace EvvaVo 
{
    public class AbstractNcChanControl : AbstractNcBaseControl, INcChannelControl, INcControl
    {
        protected AbstractChannel? _activeChannel;

        public AbstractNcChanControl() : base()
        {
            _activeChannel = null;
        }

        public AbstractChannel? ActiveChannel
        {
            get { return _activeChannel; }
            set 
            {
                LockGui();
                _activeChannel = value;
                UnlockGui();
                this.OnChangeChannel(); 
            }
        }

        public virtual void OnChangeChannel()
        {
        }

        bool INcControl.Visible
        {
            get { return this.Visible; }
        }
    }
}
