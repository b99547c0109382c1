/*
 * Keeps one channel axis or spindle both as raw integer counts from the controller and as scaled
 * values, each d_ field being its raw value multiplied by a discretization factor. SetData is the
 * update path: it copies one NcChannelAxisData record, recomputes every scaled value and picks the
 * unit strings from the motion type. SetData does not set the discretization factors, the name,
 * the index or the numbering, so they must be filled before it is called. With the constructor's
 * 0.0 factors every scaled value comes out 0. Clone and AreEquiv support ChanAxesData's snapshots
 * and change tests, and ToString gives a one-line summary.
 */
using System;

namespace EvvaVo
{
    public class ChanAxisData
    {
        public AbstractChannel channel;


        /// <summary>
        /// Position of this axis's record in the channel data buffer; ChanAxesData.SetData uses it
        /// to pick the entry. The constructor sets -1.
        /// </summary>
        public int index;
        public string axname;

        /// <summary>
        /// Multipliers from raw counts to the d_ values for position, velocity and acceleration.
        /// SetData reads them but never writes them.
        /// </summary>
        public double pos_discr;
        public double vel_discr;
        public double acc_discr;

        public byte ax_number;
        public byte chan_ax_number;
        /// <summary>
        /// One-based bit number in ChanAxesData's diameter mask; 0 means the axis has no bit and is
        /// never in diameter mode.
        /// </summary>
        public byte chan_ax_ipd_number;
        public byte chan_ax_spindle_number;

        public bool used;

        public NcChannelAxisKind chan_ax_kind;
        public CommonMotionType chan_ax_motionType;
        public CommonAxisMotionState chan_ax_motionState;

        public string pos_unit;
        public int prg_pos;
        public double d_prg_pos;
        public int cmd_pos;
        public double d_cmd_pos;
        public int cur_pos;
        public double d_cur_pos;
        public int end_pos;
        public double d_end_pos;
        public int min_pos;
        public double d_min_pos;
        public int max_pos;
        public double d_max_pos;

        public string vel_unit;
        public int prg_vel;
        public double d_prg_vel;
        public int cmd_vel;
        public double d_cmd_vel;
        public int cur_vel;
        public double d_cur_vel;
        public int end_vel;
        public double d_end_vel;
        public uint max_vel;
        public double d_max_vel;

        public string acc_unit;
        public int cur_acc;
        public double d_cur_acc;
        public uint max_acc;
        public double d_max_acc;

        /// <summary>
        /// Torque as a fraction, computed from the thousandths value in SetData.
        /// </summary>
        public double rel_cur_torq;
        public bool is_diam_coords;



        public ChanAxisData(AbstractChannel channel)
        {
            this.channel = channel;

            this.index = -1;
            this.axname = "";

            this.pos_discr = 0.0;
            this.vel_discr = 0.0;
            this.acc_discr = 0.0;

            this.chan_ax_number = 0;
            this.chan_ax_ipd_number = 0;
            this.chan_ax_spindle_number = 0;

            this.used = false;

            this.chan_ax_kind = NcChannelAxisKind.NCAK_NU;
            this.chan_ax_motionType = CommonMotionType.NoMotion;
            this.chan_ax_motionState = CommonAxisMotionState.Off;

            this.pos_unit = "";
            this.prg_pos = 0;
            this.d_prg_pos = 0.0;
            this.cmd_pos = 0;
            this.d_cmd_pos = 0.0;
            this.cur_pos = 0;
            this.d_cur_pos = 0.0;
            this.end_pos = 0;
            this.d_end_pos = 0.0;
            this.min_pos = 0;
            this.d_min_pos = 0.0;
            this.max_pos = 0;
            this.d_max_pos = 0.0;

            this.vel_unit = "";
            this.prg_vel = 0;
            this.d_prg_vel = 0.0;
            this.cmd_vel = 0;
            this.d_cmd_vel = 0.0;
            this.cur_vel = 0;
            this.d_cur_vel = 0.0;
            this.end_vel = 0;
            this.d_end_vel = 0.0;
            this.max_vel = 0;
            this.d_max_vel = 0.0;

            this.acc_unit = "";
            this.cur_acc = 0;
            this.d_cur_acc = 0.0;
            this.max_acc = 0;
            this.d_max_acc = 0.0;

            this.rel_cur_torq = 0.0;
            this.is_diam_coords = false;
        }

        public virtual ErrorCodes SetData(NcChannelAxisData ax_data)
        {
            try
            {
                // Any nonzero code counts as used.
                this.used = ax_data.chan_ax_used != 0;

                // Casts keep any number, even one with no named member. A motion type that matches
                // no listed case falls into the default branch of the unit switch below.
                this.chan_ax_kind = (NcChannelAxisKind)ax_data.chan_ax_kind;
                this.chan_ax_motionType = (CommonMotionType)ax_data.chan_ax_motionType;
                this.chan_ax_motionState = (CommonAxisMotionState)ax_data.chan_ax_motionState;

                this.prg_pos = ax_data.prg_pos;
                // Example: prg_pos 12500 with pos_discr 0.001 gives d_prg_pos 12.5.
                this.d_prg_pos = prg_pos * pos_discr;
                this.cmd_pos = ax_data.cmd_pos;
                this.d_cmd_pos = cmd_pos * pos_discr;
                this.cur_pos = ax_data.cur_pos;
                this.d_cur_pos = cur_pos * pos_discr;
                this.end_pos = ax_data.end_pos;
                this.d_end_pos = end_pos * pos_discr;
                this.min_pos = ax_data.min_pos;
                this.d_min_pos = min_pos * pos_discr;
                this.max_pos = ax_data.max_pos;
                this.d_max_pos = max_pos * pos_discr;

                this.prg_vel = ax_data.prg_vel;
                this.cmd_vel = ax_data.cmd_vel;
                this.cur_vel = ax_data.cur_vel;
                this.end_vel = ax_data.end_vel;
                this.max_vel = ax_data.max_vel;

                // Only VelSpindle values are scaled without the factor 60. Every other motion
                // type, VelNotSpindle included, is multiplied by 60. Example: cur_vel 1000 with
                // vel_discr 0.001 gives d_cur_vel 60 for a Linear axis but 1 for a VelSpindle.
                if (this.chan_ax_motionType == CommonMotionType.VelSpindle)
                {
                    this.d_prg_vel = prg_vel * vel_discr;
                    this.d_cmd_vel = cmd_vel * vel_discr;
                    this.d_cur_vel = cur_vel * vel_discr;
                    this.d_end_vel = end_vel * vel_discr;
                    this.d_max_vel = max_vel * vel_discr;
                }
                else
                {
                    this.d_prg_vel = prg_vel * vel_discr * 60;
                    this.d_cmd_vel = cmd_vel * vel_discr * 60;
                    this.d_cur_vel = cur_vel * vel_discr * 60;
                    this.d_end_vel = end_vel * vel_discr * 60;
                    this.d_max_vel = max_vel * vel_discr * 60;
                }

                this.cur_acc = ax_data.cur_acc;
                // Example: cur_acc 200 with acc_discr 0.5 gives d_cur_acc 100.
                this.d_cur_acc = cur_acc * acc_discr;
                this.max_acc = ax_data.max_acc;
                this.d_max_acc = max_acc * acc_discr;

                // Dividing by 1000.0 keeps the fraction: 250 gives 0.25, and 1000 gives 1.0.
                this.rel_cur_torq = ax_data.cur_torq_thousandth / 1000.0;

                // Units are chosen last, so if an exception stops the method earlier, the previous
                // unit strings remain while some values have already been replaced.
                switch (chan_ax_motionType)
                {
                    case CommonMotionType.Linear:
                        pos_unit = "мм";
                        vel_unit = "мм/мин";
                        acc_unit = "мм/мин/сек";
                        break;
                    case CommonMotionType.Rotation:
                        pos_unit = "град";
                        vel_unit = "град/мин";
                        acc_unit = "град/мин/сек";
                        break;
                    case CommonMotionType.VelSpindle:
                        pos_unit = "град";
                        vel_unit = "об/мин";
                        acc_unit = "об/мин/сек";
                        break;
                    case CommonMotionType.VelNotSpindle:
                        pos_unit = "град";
                        vel_unit = "об/мин";
                        acc_unit = "об/мин/сек";
                        break;
                    // NoMotion and any unlisted type show "---" for all three units.
                    default:
                        pos_unit = "---";
                        vel_unit = "---";
                        acc_unit = "---";
                        break;
                }
            }
            catch (Exception exc)
            {
                Logger.LogException(exc);
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }


        /// <summary>
        /// MemberwiseClone is shallow. Value fields and strings are copied, and the copy shares the
        /// same channel object. Because the method is virtual, a subclass can override it to return
        /// its own type.
        /// </summary>
        public virtual ChanAxisData Clone()
        {
            return (ChanAxisData)this.MemberwiseClone();
        }


        /// <summary>
        /// Compares field by field with exact equality, doubles included. channel and ax_number are
        /// not compared, so axes that differ only there count as equivalent. A NaN in any compared
        /// double makes an axis unequal even to its own clone. Null on either side gives false.
        /// </summary>
        public static bool AreEquiv(ChanAxisData ax1, ChanAxisData ax2)
        {
            if (ax1 == null || ax2 == null)
                return false;

            if (ax1.index != ax2.index) return false;
            if (ax1.axname != ax2.axname) return false;
            if (ax1.pos_discr != ax2.pos_discr) return false;
            if (ax1.vel_discr != ax2.vel_discr) return false;
            if (ax1.acc_discr != ax2.acc_discr) return false;

            if (ax1.chan_ax_number != ax2.chan_ax_number) return false;
            if (ax1.chan_ax_ipd_number != ax2.chan_ax_ipd_number) return false;
            if (ax1.chan_ax_spindle_number != ax2.chan_ax_spindle_number) return false;
            if (ax1.used != ax2.used) return false;

            if (ax1.chan_ax_kind != ax2.chan_ax_kind) return false;
            if (ax1.chan_ax_motionType != ax2.chan_ax_motionType) return false;
            if (ax1.chan_ax_motionState != ax2.chan_ax_motionState) return false;

            if (ax1.pos_unit != ax2.pos_unit) return false;
            if (ax1.prg_pos != ax2.prg_pos) return false;
            if (ax1.d_prg_pos != ax2.d_prg_pos) return false;
            if (ax1.cmd_pos != ax2.cmd_pos) return false;
            if (ax1.d_cmd_pos != ax2.d_cmd_pos) return false;
            if (ax1.cur_pos != ax2.cur_pos) return false;
            if (ax1.d_cur_pos != ax2.d_cur_pos) return false;
            if (ax1.end_pos != ax2.end_pos) return false;
            if (ax1.d_end_pos != ax2.d_end_pos) return false;
            if (ax1.min_pos != ax2.min_pos) return false;
            if (ax1.d_min_pos != ax2.d_min_pos) return false;
            if (ax1.max_pos != ax2.max_pos) return false;
            if (ax1.d_max_pos != ax2.d_max_pos) return false;

            if (ax1.vel_unit != ax2.vel_unit) return false;
            if (ax1.prg_vel != ax2.prg_vel) return false;
            if (ax1.d_prg_vel != ax2.d_prg_vel) return false;
            if (ax1.cmd_vel != ax2.cmd_vel) return false;
            if (ax1.d_cmd_vel != ax2.d_cmd_vel) return false;
            if (ax1.cur_vel != ax2.cur_vel) return false;
            if (ax1.d_cur_vel != ax2.d_cur_vel) return false;
            if (ax1.end_vel != ax2.end_vel) return false;
            if (ax1.d_end_vel != ax2.d_end_vel) return false;
            if (ax1.max_vel != ax2.max_vel) return false;
            if (ax1.d_max_vel != ax2.d_max_vel) return false;

            if (ax1.acc_unit != ax2.acc_unit) return false;
            if (ax1.cur_acc != ax2.cur_acc) return false;
            if (ax1.d_cur_acc != ax2.d_cur_acc) return false;
            if (ax1.max_acc != ax2.max_acc) return false;
            if (ax1.d_max_acc != ax2.d_max_acc) return false;

            if (ax1.rel_cur_torq != ax2.rel_cur_torq) return false;
            if (ax1.is_diam_coords != ax2.is_diam_coords) return false;

            return true;
        }

        /// <summary>
        /// An unused axis prints "Unused" whatever its values. With no channel, the result is
        /// object.ToString, which gives the type name. Otherwise the scaled current position is
        /// shown to three decimals and the velocity to one.
        /// </summary>
        public override string ToString()
        {
            if (!used)
                return "Unused";
            
            if (channel != null)
                return String.Format("Ch {0}, Ax {1}, {2}, pos {3:F3}, vel {4:F1}, is diam {5}",
                    channel.Number, axname, EnumUtilities.GetDescription(chan_ax_kind), d_cur_pos, d_cur_vel, is_diam_coords);

            return base.ToString();
        }
    }
}
