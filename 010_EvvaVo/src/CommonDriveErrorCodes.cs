namespace EvvaVo
{
    /// <summary>
    /// Номера EWI драйвера приводов (drive2dev), диапазон 2300-2399.
    /// </summary>
    public enum CommonDriveErrorCodes
    {
        Driver = 2300,
        DriverChannelFailed = 2301,
    }
}
