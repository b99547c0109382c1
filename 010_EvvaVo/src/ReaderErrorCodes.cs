namespace EvvaVo
{
    /// <summary>
    /// Result codes of the operator panel reader (IOpReader).
    /// </summary>
    public enum ReaderErrorCodes
    {
        NO_ERROR = 0,
        PORT_NOT_CONNECTED = 1,
        CONNECTION_WAS_LOST = 2,
    }
}
