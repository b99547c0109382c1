namespace EvvaVo
{
    /// <summary>
    /// Kind of a PLC M-command.
    /// </summary>
    public enum PlcMCommandType
    {
        CMT_DATA_TRANSFER = 0,
    }
}
