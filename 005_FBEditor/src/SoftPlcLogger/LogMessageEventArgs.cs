using System;

namespace SoftPlcLogger
{
    /// <summary>
    /// Carries the same message instance that the handler stores in its log.
    /// </summary>
    public class LogMessageEventArgs : EventArgs
    {
        public PlcLogMessage LogMessage { get; private set; }

        public LogMessageEventArgs(PlcLogMessage logMessage)
        {
            LogMessage = logMessage;
        }
    }
}
