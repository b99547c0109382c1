using System;

namespace EvvaVo
{
    /// <summary>
    /// Вид сигнала измерения. Младшие биты - способ отрисовки (Points, Levels, Events),
    /// старшие - происхождение сигнала.
    /// </summary>
    [Flags]
    public enum SignalKind
    {
        Undefined = 0,
        /// <summary>
        /// Точки, соединённые линиями.
        /// </summary>
        Points = 0x01,
        /// <summary>
        /// Уровни (ступеньки).
        /// </summary>
        Levels = 0x02,
        /// <summary>
        /// События (только время).
        /// </summary>
        Events = 0x04,

        AXIS_SIGNAL = 0x10 | Points,
        STATE_SIGNAL = 0x20 | Levels,
        USER_SIGNAL = 0x40 | Points,
        SIGKIND_CAPTURED = 0x80 | Points,
        SIGKIND_DIGBOOL = 0x100 | Levels,
    }
}
