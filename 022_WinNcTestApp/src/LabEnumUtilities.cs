using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    public sealed class LabEnumUtilities
    {
        /// <summary>
        /// States not listed, and any unknown value, keep the control's back colour, or the system
        /// control colour when control is null.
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
                case CommonAxisMotionState.ACCELERATING:
                    res = Color.DarkGreen;
                    break;
                // Some colours are shared by several states, so the colour alone does not identify
                // the state or its direction.
                case CommonAxisMotionState.ACCELERATING_NEG:
                    res = Color.Red;
                    break;
                case CommonAxisMotionState.ACCELERATING_POS:
                    res = Color.Red;
                    break;
                case CommonAxisMotionState.CONSTANT:
                    res = Color.DeepPink;
                    break;
                case CommonAxisMotionState.CONSTANT_NEG:
                    res = Color.DeepPink;
                    break;
                case CommonAxisMotionState.CONSTANT_POS:
                    res = Color.Blue;
                    break;
                case CommonAxisMotionState.DECELERATING:
                    res = Color.Blue;
                    break;
                case CommonAxisMotionState.DECELERATING_NEG:
                    res = Color.GreenYellow;
                    break;
                case CommonAxisMotionState.DECELERATING_POS:
                    res = Color.GreenYellow;
                    break;
            }
            return res;
        }
    }
}
