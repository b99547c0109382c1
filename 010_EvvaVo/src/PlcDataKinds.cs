namespace EvvaVo
{
    /// <summary>
    /// Область данных PLC-запроса (NcPlcRequest.dataKind, 4 байта).
    /// </summary>
    public enum PlcDataKinds : uint
    {
        /// <summary>
        /// входы
        /// </summary>
        Input = 0,
        /// <summary>
        /// выходы
        /// </summary>
        Output = 1,
        /// <summary>
        /// маркеры (M-область)
        /// </summary>
        Marker = 2,
    }
}
