namespace EvvaVo
{
    /// <summary>
    /// Values follow declaration order from zero: Test is 0, ChangeModelState is 3.
    /// </summary>
    public enum SoftPlcMsgTypes
    {
        /// <summary>
        /// Тестовое сообщение
        /// </summary>
        Test,
        /// <summary>
        /// начало выполнения G-кода
        /// </summary>
        CommandStart,
        /// <summary>
        /// конец выполнения G-кода
        /// </summary>
        CommandEnd,
        /// <summary>
        /// для обмена режимами работы
        /// </summary>
        ChangeModelState,
    }
}
