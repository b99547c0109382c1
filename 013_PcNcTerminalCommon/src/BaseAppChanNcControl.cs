/*
 * Adds a current channel to the NC control base. Assigning ActiveChannel stores it under the GUI
 * lock and then calls the OnChangeChannel hook.
 */
using EvvaVo;

namespace PcNcTerminalCommon
{
    public class BaseAppChanNcControl : BaseAppNcControl
    {
        protected AbstractChannel _activeChannel = null;

        public BaseAppChanNcControl():base()
        {
        }
        
        public AbstractChannel ActiveChannel
        {
            get
            {
                return _activeChannel;
            }
            set
            {
                // The store happens while the GUI mutex is held. If LoadControl was given no
                // mutex, LockGui and UnlockGui do nothing. The hook runs only after the lock is
                // released.
                LockGui();
                _activeChannel = value;
                UnlockGui();
                OnChangeChannel();
            }
        }


        /// <summary>
        /// Overridable handler for channel change (subordinates should re-subscribe).
        /// </summary>
        public virtual void OnChangeChannel()
        {
        }
    }
}
