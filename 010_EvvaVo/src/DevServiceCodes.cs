namespace EvvaVo
{
    /// <summary>
    /// Код службы устройства в первых 4 байтах запроса HandleXdata (IoConfigHandler).
    /// Вызывающие номер не задают; он отличается от кода 25 запроса памяти ПЛК (CommonPlcMemoryWrapper).
    /// </summary>
    public enum DevServiceCodes : uint
    {
        DEV_SERVICE_OTHER_C = 1,
    }
}
