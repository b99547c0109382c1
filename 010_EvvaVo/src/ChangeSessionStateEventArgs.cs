/*
 * Passes one session state change to handlers: the update kind, the session reason and a progress
 * pair.
 */
namespace EvvaVo
{
    using System;

    /// <summary>
    /// Событие об измении состояния сеанса обмена данными
    /// </summary>
    public class ChangeSessionStateEventArgs : EventArgs
    {
        public SessionUpdateKind updateKind;
        public SessionReasons reason;
        /// <summary>
        /// Start and update send 0 and 0, end sends 1 and 1, and state updates first clamp curValue
        /// to maxValue.
        /// </summary>
        public uint maxValue;
        public uint curValue;

        public ChangeSessionStateEventArgs(SessionUpdateKind updateKind, SessionReasons reason, uint maxValue, uint curValue)
        {
            this.updateKind = updateKind;
            this.reason = reason;
            this.maxValue = maxValue;
            this.curValue = curValue;
        }
    }
}
