using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Включено/выключено для PropertyGrid (показывается через EnumTypeConverter как "+" / "-").
    /// </summary>
    public enum PlusMinus
    {
        [Description("-")]
        Minus = 0,
        [Description("+")]
        Plus = 1,
    }
}
