namespace SoftPlcLogger
{
    /// <summary>
    /// Сообщение лога SoftPLC; ShowMessage - показать его пользователю в окне
    /// </summary>
    public class PlcLogMessage
    {
        public PlcMsgHeader MsgHeader { get; set; }
        public PlcMsgText Message { get; set; }
        public bool ShowMessage { get; set; }
    }
}
