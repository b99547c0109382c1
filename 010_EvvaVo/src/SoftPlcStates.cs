namespace EvvaVo
{
    /// <summary>
    /// Values are explicit and not contiguous (7 to 9 and 11 to 12 are absent). A cast from a raw
    /// state number may yield a value not named here.
    /// </summary>
    public enum SoftPlcStates
    {
        /// <summary>
        /// неопределённая ошибка
        /// </summary>
        SOFT_PLC_UNK_C = 0,
        /// <summary>
        /// конфигурация пуста 
        /// </summary>
        SOFT_PLC_NO_CFG_C = 1,
        /// <summary>
        /// создание нового конф. файла 
        /// </summary>
        SOFT_PLC_CREATE_CFG_C = 2,
        /// <summary>
        /// готов к загрузке конфигурации 
        /// </summary>
        SOFT_PLC_READY_C = 3,
        /// <summary>
        ///  работа
        /// </summary>
        SOFT_PLC_RUN_C = 4,
        /// <summary>
        ///  остановлен - Pause
        /// </summary>
        SOFT_PLC_PAUSE_C = 5,
        /// <summary>
        ///  полная остановка - Stop 
        /// </summary>
        SOFT_PLC_SHUTDOWN_C = 6,
        /// <summary>
        /// подготовка к удалению устройств из конфигурации
        /// </summary>
        SOFT_PLC_PREPARE_C = 10,
        /// <summary>
        /// ошибка выполнения
        /// </summary>
        SOFT_PLC_ERROR_C = 13,
    }
}
