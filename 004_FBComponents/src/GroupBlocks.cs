/*
 * Two enums: block palette groups, IN_OUT through UNKNOWN as 0 to 7 plus USERBLOCKS at 100, and
 * the sides and corners a region can be resized by.
 */
namespace FBComponents
{
	public enum GroupBlocks
    {
        IN_OUT = 0,
        LOGIC = 1,
        ARITHMETIC = 2,
        TRIGGER = 3,
        COUNTING = 4,
        FUNCTIONS = 5,
        MOTION = 6,
        UNKNOWN = 7,

        USERBLOCKS = 100
    }

    public enum RegionResizeSide
    {
        None = 0,
        Top = 1,
        Bottom = 2,
        Left = 3,
        Right = 4,
        TopLeft = 5,
        TopRight = 6,
        BottomLeft = 7,
        BottomRight = 8,
    };
}
