namespace FBComponents
{
    /// <summary>
    /// Handler for changes to a graphic object, with the change in the event args.
    /// </summary>
    public delegate void SoftPlcObjectDelegate(object sender, SoftPlcObjectChangedEventArgs e);

    // События, происходящие с объектами графики
    public enum SoftPlcObjectEvent
    {
        // Изменилась настройка, указывающия
        // является ли сигнал статическим
        // (ранее сигнал был динамическим)
        InOutChangeStaticAdress,

        // Изменилась переменная объекта
        // к которому подключен физический сигнал
        InOutChangeBindToVar,

        // Изменилось имя
        InOutChangeName,
    };
}
