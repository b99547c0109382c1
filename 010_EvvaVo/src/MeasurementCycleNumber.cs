/*
 * Maps four measurement cycle names to ushort numbers 1 to 4.
 */
namespace EvvaVo
{
    public enum MeasurementCycleNumber : ushort
    {
        G124 = 1,
        G102 = 2,
        G103 = 3,
        G104 = 4
    }
}
