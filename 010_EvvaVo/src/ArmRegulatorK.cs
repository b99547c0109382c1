namespace EvvaVo
{
    /// <summary>
    /// Индексы коэффициентов усиления простых регуляторов в regulator_k (в сотых долях).
    /// </summary>
    public enum ArmRegulatorK
    {
        PosGain = 0, // входной коэфф. усиления
        VelGain = 2  // дополнительный коэфф. усиления
    }
}
