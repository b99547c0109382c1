namespace EvvaVo
{
    /// <summary>
    /// Команды драйвера SERCANS (uint32 в NcDriverSercansData).
    /// </summary>
    public enum SercansCommands : uint
    {
        /// <summary>
        /// Codes are implicit: None is 0 and each next member adds one. For example, ReInitDrives
        /// is 4, Nc_SendCommand is 34, and SysChan_SetPciIntAckReg is 35.
        /// </summary>
        None = 0,
        Get_Sercans_2,
        Get_Sercans_3,
        Sercans_GetState,
        ReInitDrives,

        SysChan_ClearError,
        SysChan_ClearAllErrors,
        SysChan_GetPhase,
        SysChan_SetPhase,
        SysChan_StoreParams,
        SysChan_SetNcLifecounter,
        SysChan_SetLifecounterDiff,
        SysChan_GetSyncErrorCounter,
        SysChan_GetSysTime,
        SysChan_GetMaxPciIntReactTime,
        SysChan_GetPciErrCounter,
        SysChan_GetSercansLifecounter,
        SysChan_GetPciIntCause,
        SysChan_GetOpHoursCounter,
        SysChan_GetRingNumber,
        SysChan_GetSysErrNumber,
        SysChan_GetSercansDiagMsg,

        GetEIDN,
        GetCycleData,
        SetCycleData,

        Hmi_Read,
        Hmi_Write,
        Hmi_GetContainer,
        Hmi_SetContainer,
        Hmi_SendCommand,

        Nc_Read,
        Nc_Write,
        Nc_GetContainer,
        Nc_SetContainer,
        Nc_SendCommand,

        // в конце, чтобы коды прежних команд не сдвинулись
        SysChan_SetPciIntAckReg
    }
}
