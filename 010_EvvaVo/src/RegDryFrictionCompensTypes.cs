namespace EvvaVo
{
    /// <summary>
    /// Вид компенсации сухого трения (RPI_DryFrictionCompensType).
    /// </summary>
    public enum RegDryFrictionCompensTypes
    {
        off = 0, // нет
        k = 1    // по времени, коэфф. и позиции влево/вправо
    }
}
