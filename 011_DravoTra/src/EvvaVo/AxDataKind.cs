namespace EvvaVo
{
    /// <summary>
    /// Какую позицию оси брать из точки диагностики (DiagPointData_t.ax_data).
    /// </summary>
    public enum AxDataKind
    {
        /// <summary>
        /// Актуальное местоположение оси (axActPos).
        /// </summary>
        ACTUAL = 0,
        /// <summary>
        /// Текущие местоположения в приводах (axDrPos).
        /// </summary>
        DRVASS = 1,
        /// <summary>
        /// Заданная позиция в приводах (cmd_dr_pos).
        /// </summary>
        COMMAND = 2,
        /// <summary>
        /// Позиция энкодера привода (axEncPos).
        /// </summary>
        ENCODER = 3,
    }
}
