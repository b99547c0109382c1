namespace EvvaVo
{
    /// <summary>
    /// Назначение маховика.
    /// </summary>
    /// 
    public enum NcAxAssignment : byte
    {
        /// <summary>
        /// Не назначено.
        /// </summary>
        /// 
        Empty = 0,

        /// <summary>
        /// Физическая ось.
        /// </summary>
        /// 
        PhisAx = 1,

        /// <summary>
        /// Канальная ось.
        /// </summary>
        /// 
        ChanAx = 2
    }
}
