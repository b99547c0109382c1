namespace EvvaVo
{
    /// <summary>
    /// Состояние обмена с внешними устройствами (OuterCommInfo.state, один байт).
    /// </summary>
    public enum OuterDevStates : byte
    {
        /// <summary>
        /// обмен не запущен
        /// </summary>
        Idle = 0,
        /// <summary>
        /// инициализация устройств
        /// </summary>
        Init = 1,
        /// <summary>
        /// работа
        /// </summary>
        Run = 2,
        /// <summary>
        /// ошибка обмена
        /// </summary>
        Error = 3,
    }
}
