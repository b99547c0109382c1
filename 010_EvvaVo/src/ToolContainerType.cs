/*
 * Byte-sized tool container kinds with display captions. Null (0), shown as dashes, is the
 * default; the other kinds run from 1 to 3.
 */
namespace EvvaVo
{
    using System.ComponentModel;

    /// <summary>
    /// типы контейнеров инструмента
    /// </summary>
    public enum ToolContainerType : byte
    {
        [Description("---")]
        Null = 0,
        [Description("Магазин")]
        Magazine,
        [Description("Шпиндель")]
        Spindel,
        [Description("Ручн. смены")]
        Manual
    }
}
