/*
 * Names three icon kinds, Axis, Jog and Joystick, with implicit values 0 to 2.
 */
namespace DravoTra
{
    public enum AxisCoordControlIconTypes
    {
        Axis, Jog, Joystick
    }
}
