namespace EvvaVo
{
    /// <summary>
    /// Устройство PLC-запроса (NcPlcRequest.deviceType, 4 байта).
    /// </summary>
    public enum PlcDeviceTypes : uint
    {
        /// <summary>
        /// память ПЛК
        /// </summary>
        PLC = 0,
        /// <summary>
        /// пульт оператора
        /// </summary>
        OpPanel = 1,
        /// <summary>
        /// панель ЧПУ
        /// </summary>
        NcPanel = 2,
        /// <summary>
        /// электроавтоматика
        /// </summary>
        Electric = 3,
    }
}
