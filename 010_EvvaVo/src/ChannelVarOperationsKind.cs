namespace EvvaVo
{
    /// <summary>
    /// Operation code at the start of a ChanVariable command (3 delete, 4 write, 5 find by alias,
    /// 7 find by program name are written as numbers by their callers).
    /// </summary>
    public enum ChannelVarOperationsKind : uint
    {
        chanvaroperadd = 1,
        chanvaropersetalias = 2,
    }
}
