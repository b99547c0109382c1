/*
 * Byte-sized selector between NC (0) and PLC (1), with display captions.
 */
namespace EvvaVo
{
    using System.ComponentModel;

    /// <summary>
    /// коррекции
    /// </summary>
    public enum WearCalcTarget : byte
    {
        [Description("ЧПУ")]
        NC = 0,
        [Description("ПЛК")]
        PLC,
    }
}
