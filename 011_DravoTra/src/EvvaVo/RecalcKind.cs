namespace EvvaVo
{
    /// <summary>
    /// Что пересчитывать при перерисовке окна измерения (AbstractMeasureProcessor.RedrawContent).
    /// </summary>
    public enum RecalcKind
    {
        /// <summary>
        /// Перерисовка в прежних масштабах и сдвигах.
        /// </summary>
        RECALC_NONE = 0,
        /// <summary>
        /// Пересчёт масштабов сигналов (полосы по высоте) при прежней оси времени.
        /// </summary>
        RECALC_SUBMEASURES = 1,
        /// <summary>
        /// Пересчёт оси времени и масштабов сигналов (исходное масштабирование).
        /// </summary>
        RECALC_AXIS = 2,
    }
}
