using System;
using System.Collections.Generic;

namespace SoftPlcLogger
{
    public class PlcLoggerHandler : IPlcLoggerHandler
    {
        protected List<PlcLogMessage> messages = new List<PlcLogMessage>();

        public event EventHandler<LogMessageEventArgs> OnAddLogMessage;

        public void AddLogMessage(PlcMsgSender sender, PlcMsgType msgType, string textHeader, string shortMessage, string fullMessage, bool showMessage)
        {
            PlcLogMessage msg = new PlcLogMessage();
            msg.MsgHeader = new PlcMsgHeader { Time = DateTime.Now, Sender = sender, MsgType = msgType, TextHeader = textHeader };
            msg.Message = new PlcMsgText { ShortMessage = shortMessage, FullMessage = fullMessage };
            msg.ShowMessage = showMessage;
            // The lock guards only the list. Subscribers are called outside it, on the thread that
            // logged.
            lock (messages)
            {
                messages.Add(msg);
            }
            if (OnAddLogMessage != null)
                OnAddLogMessage(this, new LogMessageEventArgs(msg));
        }

        public List<PlcLogMessage> GetMessages()
        {
            lock (messages)
            {
                // Returns a copy, so callers can iterate while other threads add messages.
                return new List<PlcLogMessage>(messages);
            }
        }
    }
}
