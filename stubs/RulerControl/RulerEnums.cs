// Stand-in for the outside ruler library (Lyquidity.UtilityLibrary.Controls): its enums, only the values 001_FontToGcode uses.
namespace Lyquidity.UtilityLibrary.Controls
{
    public enum enumOrientation
    {
        orHorizontal,
        orVertical
    }

    public enum enumRulerAlignment
    {
        raBottomOrRight
    }

    public enum enumScaleMode
    {
        smMillimetres
    }
}
