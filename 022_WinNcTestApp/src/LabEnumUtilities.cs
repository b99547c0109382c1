/*
 * Maps an axis motion state to a display color for LabAxUtilities.GetAxStateParam.
 */
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    public sealed class LabEnumUtilities
    {
        /// <summary>
        /// The fallback is the control's background color, or the system control color when control
        /// is null; any state not listed in the switch keeps it. Left and right acceleration share
        /// red and left and right braking share green-yellow. Constant velocity splits: left
        /// matches Minus_End in deep pink, and right matches Plus_End in blue.
        /// </summary>
        public static Color GetAxisMotionStateColor(Control control, CommonAxisMotionState state)
        {
            Color res = SystemColors.Control;
            if (control != null)
            {
                res = control.BackColor;
            }
            switch (state)
            {
                case CommonAxisMotionState.Stopped:
                    res = Color.DarkGreen;
                    break;
                case CommonAxisMotionState.Accel_L:
                    res = Color.Red;
                    break;
                case CommonAxisMotionState.Accel_R:
                    res = Color.Red;
                    break;
                case CommonAxisMotionState.Minus_End:
                    res = Color.DeepPink;
                    break;
                case CommonAxisMotionState.ConstVel_L:
                    res = Color.DeepPink;
                    break;
                case CommonAxisMotionState.ConstVel_R:
                    res = Color.Blue;
                    break;
                case CommonAxisMotionState.Plus_End:
                    res = Color.Blue;
                    break;
                case CommonAxisMotionState.Brake_L:
                    res = Color.GreenYellow;
                    break;
                case CommonAxisMotionState.Brake_R:
                    res = Color.GreenYellow;
                    break;
            }
            return res;
        }
    }
}
