namespace EvvaVo
{
    /// <summary>
    /// Состояние объекта сервера (AbstractServer.ServerState).
    /// </summary>
    public enum ServerStates
    {
        Inactive = 0,
        Init = 1,
        Active = 2,
        Stopped = 3,
        Error = 4,
    }
}
