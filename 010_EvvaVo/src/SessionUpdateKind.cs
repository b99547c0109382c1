namespace EvvaVo
{
    /// <summary>
    /// Вид извещения о ходе сессии / процесса.
    /// </summary>
    public enum SessionUpdateKind
    {
        Start = 0,   // начало
        Update,      // прогресс (maxValue, curValue)
        End,         // окончание
        NewText,     // новый текст (загружены строки)
        ChangeState  // изменилось состояние (готова модель)
    }
}
