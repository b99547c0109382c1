namespace EvvaVo
{
    /// <summary>
    /// Тип рассогласования (RPI_OutUnbalanceType).
    /// </summary>
    public enum RegOutUnbalanceTypes
    {
        Null = 0, // рассогласование по скорости и ускорению
        Pos = 1   // рассогласование по положению и скорости
    }
}
