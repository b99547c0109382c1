namespace SoftPlcLogger
{
    /// <summary>
    /// Вид сообщения лога SoftPLC
    /// </summary>
    public enum PlcMsgType
    {
        Info = 0,
        Message = 1,
        Success = 2,
        Warning = 3,
        Error = 4,
    }
}
