namespace EvvaVo
{
    /// <summary>
    /// Operation of a CompensationTableData request; the second uint of its 16-byte block.
    /// </summary>
    public enum CompensationType : uint
    {
        TypeVar = 0,        // заголовок таблицы
        TypeMeas = 1,       // значения таблицы (начало, количество)
        TypeRemove = 2,
        TypeRemoveAll = 3,
        TypeActivate = 4,
    }
}
