/*
 * Declares enums naming draw steps and clear-or-add operations on graphics.
 */
namespace GraphPlotter
{
    public enum DrawAction
    {
        None,
        Render,
        Refresh
    }

    public enum GraphicAction
    {
        Clear,
        Add
    }
}
