/*
 * Builds short display strings, state colors and column widths for the axes and spindles of a
 * channel. GetAxisMotionTypeString maps an axis motion type to a short label and hands spindle
 * axes to GetSpindleString, which numbers them by their place in the channel's spindle list.
 * GetAxStateParam pairs the motion state text from EnumUtilities with the matching color from
 * LabEnumUtilities. The four GetMax...MeasLen methods measure one text field of every programmed
 * axis and spindle with a given Graphics and Font and return the widest, so callers can size a
 * column to fit.
 */
using System.Drawing;
using System.Windows.Forms;
using EvvaVo;

namespace WinNcTestApp
{
    public sealed class LabAxUtilities
    {
        /// <summary>
        /// Labels a spindle by its index in the channel's spindle list. The first spindle (index 0)
        /// stays plain SP, while index 1 is shifted to 2 and gives SP2, and index 2 gives SP3. A
        /// null axis, channel or list, or a zero or negative index, also yields SP.
        /// </summary>
        public static string GetSpindleString(AbstractAxis ax)
        {
            string res = "SP";
            int spShift = 0;
            if (ax == null || ax.Channel == null || ax.Channel.SpindlesList == null)
            {
                return res;
            }
            spShift = ax.Channel.SpindlesList.FindListIndex(ax);
            if (spShift > 0)
            {
                spShift++;
                res += spShift.ToString();
            }
            return res;
        }

        /// <summary>
        /// Both outputs are set before the null check, so a null axis leaves empty text and the
        /// system control color. Otherwise text and color both come from the same MotionState, and
        /// control is passed on to supply the fallback color.
        /// </summary>
        public static void GetAxStateParam(Control control, AbstractAxis ax, out string text, out Color color)
        {
            color = SystemColors.Control;
            text = "";
            if (ax == null)
            {
                return;
            }
            text = EnumUtilities.GetAxisMotionStateString(ax.MotionState);
            color = LabEnumUtilities.GetAxisMotionStateColor(control, ax.MotionState);
        }

        /// <summary>
        /// A null axis gives Unk and any motion type not listed gives ???, so every path returns a
        /// non-empty label. Only VelSpindle labels depend on the axis's channel and spindle list.
        /// </summary>
        public static string GetAxisMotionTypeString(AbstractAxis ax)
        {
            if (ax == null)
            {
                return "Unk";
            }
            switch (ax.MotionType)
            {
                case CommonMotionType.Linear:
                    return "Lin";
                case CommonMotionType.Rotation:
                    return "Rot";
                case CommonMotionType.VelNotSpindle:
                    return "Vel";
                case CommonMotionType.VelSpindle:
                    return GetSpindleString(ax);
                default:
                    return "???";
            }
        }

        ////////////////////////////
        // measuring of axis strings
        public static int GetMaxAxNameMeasLen(ChanAxesData cad, Graphics gr, Font font)
        {
            // If either list is null the result is 0, even when the other list holds names. Empty
            // lists also give 0, since res starts at 0 and only grows.
            if (gr == null || font == null || cad == null || cad.prog_axes == null || cad.spindles == null)
            {
                return 0;
            }
            int res = 0;
            int width = 0;
            if (cad.prog_axes.Count > 0)
            {
                foreach (ChanAxisData cad0 in cad.prog_axes)
                {
                    width = LabGuiUtilities.GetTextWidth(gr, font, cad0.axname);
                    if (res < width)
                    {
                        res = width;
                    }
                }
            }
            // Spindles are measured after the programmed axes with the same running maximum, so
            // the result is the widest name across both lists.
            if (cad.spindles.Count > 0)
            {
                foreach (ChanAxisData cad0 in cad.spindles)
                {
                    width = LabGuiUtilities.GetTextWidth(gr, font, cad0.axname);
                    if (res < width)
                    {
                        res = width;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Runs the same scan as GetMaxAxNameMeasLen but over pos_unit, returning the widest
        /// position unit text of both lists, or 0 on any null argument or list.
        /// </summary>
        public static int GetMaxPosUnitMeasLen(ChanAxesData cad, Graphics gr, Font font)
        {
            if (gr == null || font == null || cad == null || cad.prog_axes == null || cad.spindles == null)
            {
                return 0;
            }
            int res = 0;
            int width = 0;
            if (cad.prog_axes.Count > 0)
            {
                foreach (ChanAxisData cad0 in cad.prog_axes)
                {
                    width = LabGuiUtilities.GetTextWidth(gr, font, cad0.pos_unit);
                    if (res < width)
                    {
                        res = width;
                    }
                }
            }
            if (cad.spindles.Count > 0)
            {
                foreach (ChanAxisData cad0 in cad.spindles)
                {
                    width = LabGuiUtilities.GetTextWidth(gr, font, cad0.pos_unit);
                    if (res < width)
                    {
                        res = width;
                    }
                }
            }
            return res;            
        }

        /// <summary>
        /// Runs the same two-list scan over vel_unit, with the same null and empty handling.
        /// </summary>
        public static int GetMaxVelUnitMeasLen(ChanAxesData cad, Graphics gr, Font font)
        {
            if (gr == null || font == null || cad == null || cad.prog_axes == null || cad.spindles == null)
            {
                return 0;
            }
            int res = 0;
            int width = 0;
            if (cad.prog_axes.Count > 0)
            {
                foreach (ChanAxisData cad0 in cad.prog_axes)
                {
                    width = LabGuiUtilities.GetTextWidth(gr, font, cad0.vel_unit);
                    if (res < width)
                    {
                        res = width;
                    }
                }
            }
            if (cad.spindles.Count > 0)
            {
                foreach (ChanAxisData cad0 in cad.spindles)
                {
                    width = LabGuiUtilities.GetTextWidth(gr, font, cad0.vel_unit);
                    if (res < width)
                    {
                        res = width;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Runs the same two-list scan over acc_unit, with the same null and empty handling.
        /// </summary>
        public static int GetMaxAccUnitMeasLen(ChanAxesData cad, Graphics gr, Font font)
        {
            if (gr == null || font == null || cad == null || cad.prog_axes == null || cad.spindles == null)
            {
                return 0;
            }
            int res = 0;
            int width = 0;
            if (cad.prog_axes.Count > 0)
            {
                foreach (ChanAxisData cad0 in cad.prog_axes)
                {
                    width = LabGuiUtilities.GetTextWidth(gr, font, cad0.acc_unit);
                    if (res < width)
                    {
                        res = width;
                    }
                }
            }
            if (cad.spindles.Count > 0)
            {
                foreach (ChanAxisData cad0 in cad.spindles)
                {
                    width = LabGuiUtilities.GetTextWidth(gr, font, cad0.acc_unit);
                    if (res < width)
                    {
                        res = width;
                    }
                }
            }
            return res;
        }
    }
}
