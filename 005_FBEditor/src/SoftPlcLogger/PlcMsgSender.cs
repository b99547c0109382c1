namespace SoftPlcLogger
{
    /// <summary>
    /// Источник сообщения лога SoftPLC
    /// </summary>
    public enum PlcMsgSender
    {
        App = 0,
        FBEditor = 1,
        PlcEditor = 2,
    }
}
