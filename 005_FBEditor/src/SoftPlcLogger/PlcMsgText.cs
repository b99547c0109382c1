namespace SoftPlcLogger
{
    /// <summary>
    /// Текст сообщения лога: краткий (для окна сообщения) и полный
    /// </summary>
    public class PlcMsgText
    {
        public string ShortMessage { get; set; }
        public string FullMessage { get; set; }
    }
}
