using System;

namespace EvvaVo
{
    /// <summary>
    /// Additional events of operator panel.
    /// </summary>
    /// 
    public interface IOpPanel2
    {
        /// <summary>
        /// Raised when a key is pressed after disconnect.
        /// </summary>
        /// 
        event EventHandler<EventArgs> OnKeyPressedAfterDisconnect;
    }
}
