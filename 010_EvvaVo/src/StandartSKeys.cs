/*
 * Navigation and action keys, numbered implicitly from 0 (PageUp) to 8 (Checked).
 */
namespace EvvaVo
{
    public enum StandartSKeys
    {
        PageUp,
        Up,
        Left,
        Right,
        Down,
        PageDown,
        Enter,
        Tab,
        Checked,
    };
}
