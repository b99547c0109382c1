namespace EvvaVo
{
    /// <summary>
    /// Table of interface devices.
    /// </summary>
    /// 
    public enum IfaceDevTypes : byte
    {
        /// <summary>
        /// Values fit in one byte; None marks an unassigned device.
        /// </summary>
        None = 0,
        S2 = 1,
        S3 = 2,
        CoE = 3,
        SoE = 4,
        EoE = 5,
        Outer = 6,
        CAN = 7
    }
}
