/*
 * Panel button event kinds, backed by int values zero through three.
 */
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Drawing.Design;

namespace BrameLia
{
    public enum GarriToPanelButtonEventType:int
    {
        None = 0,
        Down = 1,
        Up = 2,
        Pressed = 3
    }
}
