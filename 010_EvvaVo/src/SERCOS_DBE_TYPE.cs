namespace EvvaVo
{
    /// <summary>
    /// Элемент блока данных параметра SERCOS (IFACE_DATA_T.dbe, по умолчанию 7 - данные).
    /// </summary>
    public enum SERCOS_DBE_TYPE : byte
    {
        DBE_ATTR = 3, // атрибут
        DBE_DATA = 7  // рабочие данные
    }
}
