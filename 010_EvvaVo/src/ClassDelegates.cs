namespace EvvaVo
{
    /// <summary>
    /// Ивент при изменении значения параметра
    /// </summary>
    public delegate void ValueChangedEvent(object sender, ValueChangedArgs args);

    /// <summary>
    /// Ивент при изменении состояния работы
    /// </summary>
    public delegate void WorkStateChangedEvent(object sender, WorkStateChangedArgs args);
}
