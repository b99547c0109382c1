/*
 * Declares enums for graph style, movement direction and points-versus-contour drawing;
 * Description attributes attach display labels to styles.
 */
using System.ComponentModel;

namespace GraphPlotter
{
    public enum GraphicType
    {
        [Description("Линейный")]
        Line,
        [Description("Столбцовый")]
        Column
    }

    public enum MoveDirection
    {
        Left,
        Right,
        Up,
        Down
    }
    
    public enum Contoured
    {
        Points,
        Contour
    }
}
