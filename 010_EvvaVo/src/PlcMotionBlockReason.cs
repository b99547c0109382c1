namespace EvvaVo
{
    /// <summary>
    /// Причина запрета движения от PLC (число из ядра, eCS_PlcBlockMotionReason).
    /// </summary>
    public enum PlcMotionBlockReason
    {
        /// <summary>
        /// ответ ядра не получен
        /// </summary>
        PlcErrValue = -1,
        /// <summary>
        /// движение разрешено
        /// </summary>
        PMBR_NoBlock = 0,
        /// <summary>
        /// движение запрещено (запрос клиента, флаг 1)
        /// </summary>
        Blocked = 1,
        /// <summary>
        /// программа загружена, движение запрещено
        /// </summary>
        ProgramLoaded_MovementDisabled = 2,
    }
}
