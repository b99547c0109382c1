/*
 * Builds sorted lists of the programmed axes and spindles a channel uses from the fixed slot
 * arrays in NcChannelAxesInfo. Each list method copies every occupied slot into a new ChanAxisData
 * bound to the channel and records the slot position in index. It then sorts with one of the
 * nested comparers: axes by chan_ax_number and spindles by chan_ax_spindle_number, both ascending.
 */
using System;
using System.Collections.Generic;

namespace EvvaVo
{
    public sealed class NcChannelAxesHelper
    {
        public class ProgAxesComparer : IComparer<ChanAxisData>
        {
            public int Compare(ChanAxisData x, ChanAxisData y)
            {
                try
                {
                    // A null on either side compares as equal instead of being ordered first or
                    // last.
                    if (x == null || y == null)
                        return 0;

                    if (x.chan_ax_number > y.chan_ax_number)
                        return 1;
                    if (x.chan_ax_number < y.chan_ax_number)
                        return -1;
                    return 0;
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    return 0;
                }
            }
        }
        public class SpindlesComparer : IComparer<ChanAxisData>
        {
            public int Compare(ChanAxisData x, ChanAxisData y)
            {
                try
                {
                    if (x == null || y == null)
                        return 0;

                    if (x.chan_ax_spindle_number > y.chan_ax_spindle_number)
                        return 1;
                    if (x.chan_ax_spindle_number < y.chan_ax_spindle_number)
                        return -1;
                    return 0;
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    return 0;
                }
            }
        }

        static public List<ChanAxisData> GetUsedAxesList(AbstractChannel channel, NcChannelAxesInfo info)
        {
            List<ChanAxisData> list = new List<ChanAxisData>();

            // Returns null, not an empty list, when the array is missing or has fewer than 16
            // entries. Only the first 16 slots are read.
            if (info.prog_axes == null || info.prog_axes.Length < 16)
                return null;

            for (int i = 0; i < 16; i++)
            {
                // A slot counts as used only when both its axis number and its channel axis number
                // are non-zero.
                if (info.prog_axes[i].ax_number != 0 && info.prog_axes[i].chan_ax_number != 0)
                {
                    ChanAxisData ax = new ChanAxisData(channel);
                    // index keeps the slot position from before sorting, so it still points back
                    // into prog_axes afterwards.
                    ax.index = i;
                    ax.ax_number = info.prog_axes[i].ax_number;
                    ax.axname = TextUtilites.GetUnicodeString(info.prog_axes[i].axname);
                    ax.chan_ax_number = info.prog_axes[i].chan_ax_number;
                    ax.chan_ax_ipd_number = info.prog_axes[i].chan_ax_ipd_number;
                    ax.chan_ax_spindle_number = info.prog_axes[i].chan_ax_spindle_number;
                    ax.pos_discr = info.prog_axes[i].pos_discr;
                    ax.vel_discr = info.prog_axes[i].vel_discr;
                    ax.acc_discr = info.prog_axes[i].acc_discr;
                    list.Add(ax);
                }
            }
            // List.Sort is not stable, so axes with the same chan_ax_number may come out in any
            // order.
            list.Sort(new ProgAxesComparer());
            return list;
        }

        static public List<ChanAxisData> GetUsedSpindlesList(AbstractChannel channel, NcChannelAxesInfo info)
        {
            List<ChanAxisData> list = new List<ChanAxisData>();

            // The four spindle slots follow the same rules: null for a missing or short array, and
            // a slot is used when its axis and spindle numbers are both non-zero.
            if (info.spindles == null || info.spindles.Length < 4)
                return null;

            for (int i = 0; i < 4; i++)
            {
                if (info.spindles[i].ax_number != 0 && info.spindles[i].chan_ax_spindle_number != 0)
                {
                    ChanAxisData ax = new ChanAxisData(channel);
                    ax.index = i;
                    ax.ax_number = info.spindles[i].ax_number;
                    ax.axname = TextUtilites.GetUnicodeString(info.spindles[i].axname);
                    ax.chan_ax_number = info.spindles[i].chan_ax_number;
                    ax.chan_ax_ipd_number = info.spindles[i].chan_ax_ipd_number;
                    ax.chan_ax_spindle_number = info.spindles[i].chan_ax_spindle_number;
                    ax.pos_discr = info.spindles[i].pos_discr;
                    ax.vel_discr = info.spindles[i].vel_discr;
                    ax.acc_discr = info.spindles[i].acc_discr;
                    list.Add(ax);
                }
            }
            list.Sort(new SpindlesComparer());
            return list;
        }
    }

}
