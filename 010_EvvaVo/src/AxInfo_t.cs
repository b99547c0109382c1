/*
 * Mirrors one axis record as a byte-packed block for marshalling between managed and native
 * memory, and adds read-only properties that turn the raw numeric codes and the name buffer into
 * typed values for display. Pack = 1 puts the fields back to back with no padding, so the field
 * order and each MarshalAs size define the layout. Reordering or retyping any field shifts every
 * later offset. Each position, velocity, acceleration and motion value is followed by an int
 * version field. The typed properties catch exceptions, log them and fall back to a default, so
 * reading them does not throw to the caller.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.ComponentModel;

namespace EvvaVo
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]     // КОСТЫЛЬ ПОТОМУ ЧТО Properties ЧИТАЮТСЯ ТОЛЬКО ОДИН РАЗ
    public struct AxInfo_t
    {
        [MarshalAs(UnmanagedType.U4)]
        public uint axIndex;
        [MarshalAs(UnmanagedType.U4)]
        public uint chan_num;
        [MarshalAs(UnmanagedType.I4)]
        public int chan_num_version;
        /// <summary>
        /// ByValArray with SizeConst = 40 stores the name inline as exactly 40 bytes rather than as
        /// a pointer; the Name property decodes it through TextUtilites.GetUnicodeString.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 40)]
        public byte[] name;
        [MarshalAs(UnmanagedType.U4)]
        public uint name_len_bytes;
        [MarshalAs(UnmanagedType.U4)]
        public uint ax_type;
        [MarshalAs(UnmanagedType.U4)]
        public uint unit_type;

        [MarshalAs(UnmanagedType.R8)]
        public double ax_pos_value;
        [MarshalAs(UnmanagedType.I4)]
        public int ax_pos_version;
        [MarshalAs(UnmanagedType.R8)]
        public double dr_pos_value;
        [MarshalAs(UnmanagedType.I4)]
        public int dr_pos_version;
        [MarshalAs(UnmanagedType.R8)]
        public double enc_pos_value;
        [MarshalAs(UnmanagedType.I4)]
        public int enc_pos_version;
        [MarshalAs(UnmanagedType.R8)]
        public double ax_end_pos_value;
        [MarshalAs(UnmanagedType.I4)]
        public int ax_end_pos_version;

        [MarshalAs(UnmanagedType.R8)]
        public double ax_vel_value;
        [MarshalAs(UnmanagedType.I4)]
        public int ax_vel_version;
        [MarshalAs(UnmanagedType.R8)]
        public double dr_vel_value;
        [MarshalAs(UnmanagedType.I4)]
        public int dr_vel_version;
        [MarshalAs(UnmanagedType.R8)]
        public double ax_end_vel_value;
        [MarshalAs(UnmanagedType.I4)]
        public int ax_end_vel_version;

        [MarshalAs(UnmanagedType.R8)]
        public double ax_acc_value;
        [MarshalAs(UnmanagedType.I4)]
        public int ax_acc_version;
        [MarshalAs(UnmanagedType.U4)]
        public uint mot_state;
        [MarshalAs(UnmanagedType.I4)]
        public int mot_state_version;
        [MarshalAs(UnmanagedType.U4)]
        public uint mot_type;
        [MarshalAs(UnmanagedType.I4)]
        public int mot_type_version;

        /// <summary>
        /// The nested struct is embedded inline, so its own size moves the offset of the reserved
        /// block that follows.
        /// </summary>
        public NcAxisInfo_t nc_ax_info;

        /// <summary>
        /// Trailing 784 bytes stored inline; they count toward the total marshalled size of the
        /// record.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 784)]
        public byte[] reserved;



        public string Name
        {
            get 
            {
                try
                {
                    // A length under 2 bytes yields an empty string without decoding the buffer,
                    // so name_len_bytes of 0 or 1 gives "".
                    if (name_len_bytes < 2)
                        return "";

                    return TextUtilites.GetUnicodeString(name);
                }
                catch (Exception exc)
                {
                    Logger.LogException(exc);
                    return "";
                }
            }
        }

        /// <summary>
        /// A cast of the raw code to an enum keeps any number, including one with no named member,
        /// so this and the other typed properties can return a value that matches no defined
        /// member.
        /// </summary>
        public CommonAxisType Type
        {
            get
            {
                try
                {
                    return (CommonAxisType)ax_type;
                }
                catch (Exception exc)
                {
                    Logger.LogException(exc);
                    return CommonAxisType.NoDrive;
                }
            }
        }

        public CommonUnitType UnitType
        {
            get
            {
                try
                {
                    return (CommonUnitType)unit_type;
                }
                catch (Exception exc)
                {
                    Logger.LogException(exc);
                    return CommonUnitType.NoUnit;
                }
            }
        }

        public CommonMotionType MotionType
        {
            get
            {
                try
                {
                    return (CommonMotionType)mot_type;
                }
                catch (Exception exc)
                {
                    Logger.LogException(exc);
                    return CommonMotionType.NoMotion;
                }
            }
        }

        public CommonAxisMotionState MotionState
        {
            get
            {
                try
                {
                    return (CommonAxisMotionState)mot_state;
                }
                catch (Exception exc)
                {
                    Logger.LogException(exc);
                    return CommonAxisMotionState.Off;
                }
            }
        }

        /// <summary>
        /// axIndex is shown one-based: axIndex 0, chan_num 2, ax_pos_value 12.34567 and
        /// ax_vel_value 150.04 give "Ax №1, name, motion description, Ch 2, pos 12.346, vel 150.0".
        /// Position is rounded to three decimals and velocity to one.
        /// </summary>
        public override string ToString()
        {
            return String.Format("Ax №{0}, {1}, {2}, Ch {3}, pos {4:F3}, vel {5:F1}", 
                axIndex + 1, Name, EnumUtilities.GetDescription(MotionType), chan_num, ax_pos_value, ax_vel_value);
        }
    }
}
