using System;

namespace SoftPlcLogger
{
    /// <summary>
    /// Заголовок сообщения лога: время, источник, вид и текст заголовка
    /// </summary>
    public class PlcMsgHeader
    {
        public DateTime Time { get; set; }
        public PlcMsgSender Sender { get; set; }
        public PlcMsgType MsgType { get; set; }
        public string TextHeader { get; set; }
    }
}
