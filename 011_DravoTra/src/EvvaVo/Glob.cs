/*
 * Shared data types: a parser that turns a line-based text measurement file into KgMeasData, a
 * double-precision rectangle, a signal filter by type, channel, axis and sensor, and a few
 * constants. KgHandler.ParseKg reads header values from fixed line positions. It then reads
 * tab-separated point rows, whose start and count come from the header, and adds up the per-row
 * time deltas into running timestamps. It returns 0 on success, a negative code when there are too
 * few lines, or the one-based number of the line that failed.
 */
using System;
using System.Windows.Forms;
using EvvaVo;
using System.IO.Ports;
using System.Collections.Generic;
using System.Text;
using System.Drawing.Drawing2D;

namespace EvvaVo
{
    public class KgMeasData
    {
        /// <summary>
        /// Points in file order. PointsList returns this same list object, so changes made through
        /// it affect this instance.
        /// </summary>
        protected List<KgPointData> kgPointsList;

        public KgMeasData()
        {
            kgPointsList = new List<KgPointData>();
        }

        public ulong AllMeasTimeMks { get; set; }

        public uint FileFormatVersion { get; set; }

        public uint MeasPointsCount { get; set; }

        public uint MeasTimeIntervalMks { get; set; }

        public uint NomPathElemCount { get; set; }

        public uint PresetMeasPointsCount { get; set; }

        public DateTime MeasDateTime { get; set; }

        public double MeanRadius { get; set; }

        public double MeasuringAngle { get; set; }

        public double NominalFeedrate { get; set; }

        public double Speed { get; set; }

        public double StartingAngle { get; set; }

        public double RadialDeviation { get; set; }

        public MeasuringPlane MeasPlane { get; set; }

        public SpindelMotionDirection Direction { get; set; }

        public void Clear()
        {
            kgPointsList.Clear();
        }

        public void AddTwoCoordPoint(double d1, double d2, uint delta_time_mks, ulong timestamp_mks)
        {
            kgPointsList.Add(new KgPointData(d1, d2, delta_time_mks, timestamp_mks));
        }

        public List<KgPointData> PointsList
        {
            get
            {
                return kgPointsList;
            }
        }
    }

    /// <summary>
    /// d1 and d2 are a point's two coordinates. delta_time_mks is the time since the previous
    /// point, and timestamp_mks is the running total that ParseKg accumulates.
    /// </summary>
    public struct KgPointData
    {
        public double d1;
        public double d2;
        public uint delta_time_mks;
        public ulong timestamp_mks;

        public KgPointData(double d1, double d2, uint delta_time_mks, ulong timestamp_mks)
        {
            this.d1 = d1;
            this.d2 = d2;
            this.delta_time_mks = delta_time_mks;
            this.timestamp_mks = timestamp_mks;
        }
    }

    public class RectangleD
    {
        public double left;
        public double top;
        public double right;
        public double bottom;

        public RectangleD()
        {
            left = 0;
            top = 0;
            right = 0;
            bottom = 0;
        }

        public RectangleD(double left, double top, double right, double bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        /// <summary>
        /// Copies field by field; a null source throws.
        /// </summary>
        public RectangleD(RectangleD rc_src)
        {
            left = rc_src.left;
            right = rc_src.right;
            top = rc_src.top;
            bottom = rc_src.bottom;
        }

        public double Width
        {
            get { return right - left; }
        }

        /// <summary>
        /// Top minus bottom, so the height is positive only when top holds the larger value.
        /// </summary>
        public double Height
        {
            get { return top - bottom; }
        }
    }

    public sealed class KgHandler
    {
        /// <summary>
        /// Line endings are normalised to "\n" before splitting, so CRLF and LF files parse the
        /// same. A trailing newline adds one empty last entry.
        /// </summary>
        public static int ParseKg(string input, out KgMeasData data)
        {
            data = new KgMeasData();

            input = input.Replace("\r\n", "\n");
            string[] lines = input.Split('\n');

            // Needs at least 101 entries, because point rows start at zero-based index 100 or
            // later.
            if (lines.Length < 100 + 1)
            {
                return -1;
            }

            int line_num = 1;
            data.FileFormatVersion = uint.Parse(lines[line_num - 1]);

            // Only format version 7 is accepted; any other version returns 1.
            if (data.FileFormatVersion != 7)
            {
                return line_num;
            }

            line_num = 3;
            data.NomPathElemCount = uint.Parse(lines[line_num - 1]);

            line_num = 4;
            data.MeasPointsCount = uint.Parse(lines[line_num - 1]);

            // More than 8000 points is rejected with 4.
            if (data.MeasPointsCount > 8000)
            {
                return line_num;
            }

            line_num = 33;
            data.MeasDateTime = DateTime.Parse(lines[line_num - 1]);

            line_num = 34;
            double d;
            if (!BaseInvariantDataParser.TryParseDouble(lines[line_num - 1], out d))
            {
                return line_num;
            }
            data.NominalFeedrate = d;

            line_num = 35;
            if (!BaseInvariantDataParser.TryParseDouble(lines[line_num - 1], out d))
            {
                return line_num;
            }
            data.Speed = d;

            line_num = 38;
            // Any value other than -1 or 1, or unreadable text, leaves Off without failing.
            data.Direction = SpindelMotionDirection.Off;
            int n;
            if (BaseInvariantDataParser.TryParseInt32(lines[line_num - 1], out n))
            {
                if (n == -1) data.Direction = SpindelMotionDirection.CCW;
                if (n == 1) data.Direction = SpindelMotionDirection.CW;
            }

            line_num = 39;
            data.PresetMeasPointsCount = uint.Parse(lines[line_num - 1]);

            line_num = 40;
            if (!BaseInvariantDataParser.TryParseDouble(lines[line_num - 1], out d))
            {
                return line_num;
            }
            data.MeanRadius = d;

            line_num = 41;
            if (!BaseInvariantDataParser.TryParseDouble(lines[line_num - 1], out d))
            {
                return line_num;
            }
            data.RadialDeviation = d;

            line_num = 55;
            // Unreadable text leaves MeasPlane unchanged, while a readable number outside 1 to 3
            // sets Unknown.
            if (BaseInvariantDataParser.TryParseInt32(lines[line_num - 1], out n))
            {
                switch (n)
                {
                    case 1: data.MeasPlane = MeasuringPlane.XY; break;
                    case 2: data.MeasPlane = MeasuringPlane.ZX; break;
                    case 3: data.MeasPlane = MeasuringPlane.YZ; break;
                    default: data.MeasPlane = MeasuringPlane.Unknown; break;
                }
            }

            line_num = 56;
            // Starting angle, measuring angle and time interval are optional: unreadable text
            // gives 0 instead of an error.
            if (BaseInvariantDataParser.TryParseDouble(lines[line_num - 1], out d))
            {
                data.StartingAngle = d;
            }
            else
            {
                data.StartingAngle = 0;
            }

            line_num = 57;
            if (BaseInvariantDataParser.TryParseDouble(lines[line_num - 1], out d))
            {
                data.MeasuringAngle = d;
            }
            else
            {
                data.MeasuringAngle = 0;
            }

            line_num = 60;
            uint u;
            if (BaseInvariantDataParser.TryParseUInt32(lines[line_num - 1], out u))
            {
                data.MeasTimeIntervalMks = u;
            }
            else
            {
                data.MeasTimeIntervalMks = 0;
            }

            // Point rows start at zero-based index 100 + NomPathElemCount. Example: with 20 path
            // elements and 500 points, the rows are indices 120 to 619, so the file needs at least
            // 621 entries or -2 is returned.
            int beginMeasPointsInd = 100 + (int)data.NomPathElemCount;
            int endMeasPointsInd = beginMeasPointsInd + (int)data.MeasPointsCount;
            int lineNumbersCount = lines.Length;

            if (lineNumbersCount <= endMeasPointsInd)
            {
                return -2;
            }

            ulong timestamp = 0;

            for (int i = beginMeasPointsInd; i < endMeasPointsInd; i++)
            {
                // Each row holds two coordinates and a delta, separated by tabs. A row with fewer
                // than three columns makes the array index throw.
                string[] args = lines[i].Split(new char[] { '\t' });

                if (!BaseInvariantDataParser.TryParseDouble(args[0], out d))
                {
                    return i + 1;
                }
                double d1 = d;

                if (!BaseInvariantDataParser.TryParseDouble(args[1], out d))
                {
                    return i + 1;
                }
                double d2 = d;

                uint delta;
                if (!BaseInvariantDataParser.TryParseUInt32(args[2], out delta))
                {
                    return i + 1;
                }

                // Example: deltas of 10, 10 and 15 give timestamps 10, 20 and 35, so the first
                // point's timestamp equals its own delta.
                timestamp += delta;

                data.AddTwoCoordPoint(d1, d2, delta, timestamp);
            }

            return 0;
        }
    }

    /// <summary>
    /// The Add methods ignore duplicates. Enabled is only stored here, and the Contains methods
    /// answer regardless of it.
    /// </summary>
    public class MeasureFilter
    {
        protected bool _enabled;
        protected List<SignalType> _signal_types_list;
        protected List<int> _chan_num_list;
        protected List<int> _ax_ind_list;
        protected List<int> _sens_num_list;

        public MeasureFilter()
        {
            _enabled = false;
            _signal_types_list = new List<SignalType>();
            _chan_num_list = new List<int>();
            _ax_ind_list = new List<int>();
            _sens_num_list = new List<int>();
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        public void Clear()
        {
            _signal_types_list.Clear();
            _chan_num_list.Clear();
            _ax_ind_list.Clear();
            _sens_num_list.Clear();
        }

        public void AddSignalType(SignalType type)
        {
            if (!ContainsSignalType(type))
            {
                _signal_types_list.Add(type);
            }
        }

        public void AddChannel(int chan_num)
        {
            if (!ContainsChannel(chan_num))
            {
                _chan_num_list.Add(chan_num);
            }
        }

        public void AddAx(int ax_index)
        {
            if (!ContainsAx(ax_index))
            {
                _ax_ind_list.Add(ax_index);
            }
        }

        public void AddSensor(int sens_num)
        {
            if (!ContainsSensor(sens_num))
            {
                _sens_num_list.Add(sens_num);
            }
        }

        public bool ContainsSignalType(SignalType type)
        {
            if (_signal_types_list == null)
            {
                return false;
            }
            return _signal_types_list.Contains(type);
        }

        public bool ContainsChannel(int chan_num)
        {
            if (_chan_num_list == null)
            {
                return false;
            }
            return _chan_num_list.Contains(chan_num);
        }

        public bool ContainsAx(int ax_index)
        {
            if (_ax_ind_list == null)
            {
                return false;
            }
            return _ax_ind_list.Contains(ax_index);
        }

        public bool ContainsSensor(int sens_num)
        {
            if (_sens_num_list == null)
            {
                return false;
            }
            return _sens_num_list.Contains(sens_num);
        }
    }

    public sealed class LabConst
    {
        public const int def_button_height = 20;

        public const int def_button_width = 80;

        public static Encoding utf8_encoding = Encoding.UTF8;

        public static Encoding ascii_encoding = Encoding.ASCII;
    }
}
