/*
 * Holds one channel's kinematics, its programmed-axis and spindle lists and a diameter-mode bit
 * mask, and refreshes them from controller data in two steps. SetInfo builds the lists from an
 * NcChannelAxesInfo through NcChannelAxesHelper and must run first, since SetData returns
 * NullPointer while either list is null. SetData then copies each listed axis's values out of an
 * NcChannelAxesData buffer, picking the entry by the axis's index, and sets each axis's diameter
 * flag from the mask. Clone and AreEquiv let callers keep a snapshot and test whether newer data
 * differs from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvvaVo
{
    public class ChanAxesData
    {
        public AbstractChannel channel;

        public ChannelKinematics kin;
        public List<ChanAxisData> prog_axes;
        public List<ChanAxisData> spindles;

        /// <summary>
        /// One bit per axis: bit n belongs to the axis whose chan_ax_ipd_number is n + 1. SetData
        /// copies it from data.ax_rad_diam_mask.
        /// </summary>
        public ushort ax_diam_mask;

        public ChanAxesData(AbstractChannel channel)
        {
            this.kin = ChannelKinematics.NullTransform;
            this.prog_axes = null;
            this.spindles = null;
            this.channel = channel;
            this.ax_diam_mask = 0;
        }

        public ChanAxesData Clone()
        {
            // In the copy the lists are always new and non-null, even when the source's are null,
            // and each element is copied with ChanAxisData.Clone, so the copy's axes can change
            // without touching the source.
            ChanAxesData ax_data = new ChanAxesData(channel);

            ax_data.channel = this.channel;
            ax_data.kin = this.kin;
            ax_data.ax_diam_mask = this.ax_diam_mask;

            ax_data.prog_axes = new List<ChanAxisData>();
            ax_data.spindles = new List<ChanAxisData>();
            int i = 0;
            if (this.prog_axes != null && this.prog_axes.Count > 0)
            {
                for (i = 0; i < this.prog_axes.Count; i++)
                {
                    ax_data.prog_axes.Add(this.prog_axes[i].Clone());
                }
            }
            if (this.spindles != null && this.spindles.Count > 0)
            {
                for (i = 0; i < this.spindles.Count; i++)
                {
                    ax_data.spindles.Add(this.spindles[i].Clone());
                }
            }

            return ax_data;
        }

        public static bool AreEquiv(ChanAxesData cad1, ChanAxesData cad2)
        {
            if (cad1 == null || cad2 == null)
                return false;

            if (cad1.channel != cad2.channel || cad1.kin != cad2.kin)
                return false;

            // Any null list makes the result false, so two objects that have not had SetInfo never
            // compare equal, nor does an object with null lists match its own Clone, whose lists
            // are empty.
            if (cad1.prog_axes == null || cad2.prog_axes == null || cad1.spindles == null || cad2.spindles == null)
                return false;

            if (cad1.prog_axes.Count != cad2.prog_axes.Count || cad1.spindles.Count != cad2.spindles.Count)
                return false;

            int i = 0;
            // Axes are compared pairwise by position, so the same axes in another order count as
            // different.
            for (i = 0; i < cad1.prog_axes.Count; i++)
            {
                if (!ChanAxisData.AreEquiv(cad1.prog_axes[i], cad2.prog_axes[i]))
                    return false;
            }

            for (i = 0; i < cad1.spindles.Count; i++)
            {
                if (!ChanAxisData.AreEquiv(cad1.spindles[i], cad2.spindles[i]))
                    return false;
            }

            if (cad1.ax_diam_mask != cad2.ax_diam_mask)
                return false;

            return true;
        }

        public ErrorCodes SetInfo(NcChannelAxesInfo info)
        {
            ErrorCodes res = ErrorCodes.NoError;
            try
            {
                // If the spindle lookup throws, prog_axes has already been replaced, so after
                // ExceptionError the two lists may come from different calls.
                prog_axes = NcChannelAxesHelper.GetUsedAxesList(this.channel, info);
                spindles = NcChannelAxesHelper.GetUsedSpindlesList(this.channel, info);

                this.kin = (ChannelKinematics)info.chan_kin;
            }
            catch
            {
                res = ErrorCodes.ExceptionError;
            }
            if (res != ErrorCodes.NoError)
                return res;

            return ErrorCodes.NoError;
        }

        public ErrorCodes SetData(NcChannelAxesData data, CoordinateSystemType cst)
        {
            if (this.prog_axes == null || this.spindles == null || data.prog_axes == null || data.spindles == null)
                return ErrorCodes.NullPointer;

            int buf_id = 0;
            ErrorCodes res = ErrorCodes.NoError;
            try
            {
                // The mask is stored before any axis is updated. If an axis fails part way, its
                // error is returned with the mask and the earlier axes already changed.
                ax_diam_mask = data.ax_rad_diam_mask;

                if (prog_axes.Count > 0)
                {
                    foreach (ChanAxisData chan_ax in prog_axes)
                    {
                        buf_id = chan_ax.index;
                        // chan_ax.index selects the entry in data.prog_axes; an index outside that
                        // array throws, and the catch below returns ExceptionError.
                        res = chan_ax.SetData(data.prog_axes[buf_id]);
                        if (res != ErrorCodes.NoError)
                            return res;

                        if (chan_ax.chan_ax_ipd_number > 0)
                        {
                            // Example: chan_ax_ipd_number 3 gives ipd_id 2 and ax_bit 4, and with
                            // a mask of 0b0101 that bit is set, so the axis is in diameter mode.
                            // Numbers 17 to 32 give a bit above the 16-bit mask and so always give
                            // false.
                            int ipd_id = chan_ax.chan_ax_ipd_number - 1;
                            int ax_bit = 1 << ipd_id;
                            chan_ax.is_diam_coords = (this.ax_diam_mask & ax_bit) == ax_bit;
                        }
                        else
                        {
                            chan_ax.is_diam_coords = false;
                        }
                    }
                }

                // Spindles receive their values here, but their is_diam_coords is left unchanged.
                if (spindles.Count > 0)
                {
                    foreach (ChanAxisData chan_sp in spindles)
                    {
                        buf_id = chan_sp.index;
                        res = chan_sp.SetData(data.spindles[buf_id]);
                        if (res != ErrorCodes.NoError)
                            return res;
                    }
                }
            }
            catch
            {
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }
    }
}
