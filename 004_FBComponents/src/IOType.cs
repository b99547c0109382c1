/*
 * Input, output or unknown kind stored as uint, each with a display description.
 */
using System.ComponentModel;

namespace FBComponents

{
    public enum IOType : uint
    {
        [Description("Неопределенный")]
        Unknown = 2,

        [Description("Вход")]
        Input = 0,

        [Description("Выход")]
        Output = 1,
    }
}
