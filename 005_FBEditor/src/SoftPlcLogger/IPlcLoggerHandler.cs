using System;
using System.Collections.Generic;

namespace SoftPlcLogger
{
    /// <summary>
    /// Лог сообщений SoftPLC: хранит сообщения и извещает о каждом новом
    /// </summary>
    public interface IPlcLoggerHandler
    {
        event EventHandler<LogMessageEventArgs> OnAddLogMessage;

        void AddLogMessage(PlcMsgSender sender, PlcMsgType msgType, string textHeader, string shortMessage, string fullMessage, bool showMessage);

        /// <summary>
        /// Копия накопленных сообщений (для окна лога)
        /// </summary>
        List<PlcLogMessage> GetMessages();
    }
}
