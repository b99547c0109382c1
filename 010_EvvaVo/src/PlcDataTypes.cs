namespace EvvaVo
{
    /// <summary>
    /// Размер данных PLC-запроса (NcPlcRequest.dataType, 4 байта).
    /// </summary>
    public enum PlcDataTypes : uint
    {
        PlcDataTypes_Bit = 0,
        PlcDataTypes_Byte = 1,
        PlcDataTypes_Data = 2,
    }
}
