namespace EvvaVo
{
    /// <summary>
    /// Обозначения осей в IPD сущности: номер - индекс значения оси в таблицах смещений
    /// (ZeroShiftIpdAxeParam_t.axe_values) и в списке имён осей "A", "X", "Z", "Y", "B", "C", ...
    /// </summary>
    public enum HardwareAxisLabels
    {
        A_AXIS = 0,
        X_AXIS = 1,
        Z_AXIS = 2,
        Y_AXIS = 3,
        B_AXIS = 4,
        C_AXIS = 5
    }
}
