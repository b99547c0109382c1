namespace PCNCUserScreens
{
    /// <summary>
    /// Строки G-вектора канала (группы G-функций, с 0). TWIST - группа трансформации
    /// (G600 TOFF / G601 TORI, как подписывает GVectorControl), TLC - группа коррекции на длину
    /// инструмента (G43/G44/G49), восьмая группа G-функций.
    /// </summary>
    public enum GVectorRowIndexes
    {
        TLC = 7,
        TWIST = 21,
    }
}
