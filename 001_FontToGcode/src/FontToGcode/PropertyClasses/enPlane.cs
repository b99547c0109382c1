namespace FontToGcode.PropertyClasses
{
    /// <summary>
    /// Плоскость гравировки; имя значения выводится в УП как код плоскости.
    /// </summary>
    public enum enPlane
    {
        G17 = 17,
        G18 = 18,
        G19 = 19
    }
}
