namespace EvvaVo
{
    /// <summary>
    /// Kind of PLC object in an async PLC message; one byte after the device type.
    /// </summary>
    public enum PlcObjectTypes : byte
    {
        M_Keys = 0,
        F_Keys = 1,
        Keyboard = 2,
        InfoString = 3,
        S_Keys = 4,
        NC_Keys = 5,
        NC_Selectors = 6,
        NC_Handwheels = 7,
    }
}
