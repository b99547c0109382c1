namespace EvvaVo
{
    /// <summary>
    /// Вид диагностического сообщения PLC.
    /// </summary>
    public enum PlcDiagnosticMessageType
    {
        Error = 0,
        Warning = 1,
        Info = 2,
    }
}
