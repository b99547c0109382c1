namespace FontToGcode.PropertyClasses
{
    /// <summary>
    /// Начальная точка в плоскости гравировки: смещение по первой (F) и второй (G) оси плоскости.
    /// </summary>
    public class StartPlanePointProperty
    {
        public double StartF { get; set; }
        public double StartG { get; set; }
    }
}
