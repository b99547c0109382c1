namespace EvvaVo
{
    /// <summary>
    /// Вид параметра SERCOS (буква идентификатора: S-0-0001, P-0-0001, A..., Y...).
    /// Передаётся в ядро одним байтом (IFACE_DATA_T.param_type), по умолчанию 0 - S.
    /// </summary>
    public enum SERCOS_PARAM_TYPE : byte
    {
        S = 0, // стандартный параметр
        P = 1, // параметр производителя
        A = 2,
        Y = 3
    }
}
