namespace EvvaVo
{
    /// <summary>
    /// Kind of a PLC channel of the M-command configuration.
    /// </summary>
    public enum PlcChannelTypes
    {
    }
}
