/*
 * Byte-sized tool change mode with display captions; Auto is 0 and the default.
 */
namespace EvvaVo
{
    using System.ComponentModel;

    public enum ToolChangeMode : byte
    {
        [Description("Авто")]
        Auto = 0,
        [Description("Обмен")]
        Change,
        [Description("Выбор")]
        GetSet,
    }
}
