namespace EvvaVo
{
    /// <summary>
    /// 64-bit underlying type so the value fits the wide operation word; Unknown is 0 and later
    /// members count up from 1.
    /// </summary>
    public enum SpecFileCloseOp : ulong
    {
        Unknown = 0,
        
        /// <summary>
        /// Закрыть файл уставок без проверки и перечитывания
        /// </summary>
        MpSet,

        /// <summary>
        /// Закрыть файл не трогая контрольную сумму (если он был открыт на запись)
        /// </summary>
        LockNcSave
    }
}
