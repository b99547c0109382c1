namespace EvvaVo
{
    /// <summary>
    /// Индексы общих для всех регуляторов коэффициентов в regulator_k (те же номера, что RegParamIndexes).
    /// </summary>
    public enum BaseRegulatorPar
    {
        AccDecelDelta = 1, // ограничение рассогласования в цикле
        DynamicMode = 3,   // ограничение рассогласования по ускорению (флаг)
        AccFF = 4,         // упреждающее ускорение, миллионные доли
        VelFF = 5,         // упреждающая скорость, миллионные доли
        V0 = 6             // доводка
    }
}
