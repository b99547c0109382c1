/*
 * Turns diagnostic measurement records into geometry for a circle test. Raw records come either
 * from the controller over the server connection (ReadMeasure reads the bytes and
 * InternalReadMeasureFromNc parses them) or from Kg text (ReadKgMeasure creates two axis records
 * per sample), and both paths fill the inherited rawPointsList. PreparePointsForCircDiag builds XY
 * points from two axes with GetXyData, thins them in time and drops repeats. NormalizeXyData then
 * finds the circle centre by comparing the mean radii of four sides and shifts the points so the
 * centre is at the origin. The travel direction comes from the Kg data when it is present and is
 * otherwise inferred from the command coordinates. _kg_data is set by ReadKgMeasure and reset to
 * null whenever controller data is read.
 */
using System.IO;
using System;
using System.Runtime.InteropServices;



using System.Collections.Generic;



using System.Diagnostics;

using System.Windows.Forms;
using Tuple = System.Tuple;
using StringBuilder = System.Text.StringBuilder;
using System.Linq;


using System.Security.Permissions;

using System.Net.Sockets;
using System.Threading;

namespace EvvaVo
{
    /// <summary>
    /// A measurement that adds circle-test and Kg-file handling on top of NcMeasure. It reuses the
    /// inherited server, rawPointsList and rawMeasInfo, and keeps the parsed Kg content in
    /// _kg_data.
    /// </summary>
    public class KgNcMeasure : NcMeasure
    {
        /// <summary>
        /// One XY sample holding the commanded position (x_cmd, y_cmd), the measured position
        /// (x_cur, y_cur), its time in microseconds and the travel direction assigned to it.
        /// Instances are reference objects that several lists can share, so the in-place shifts and
        /// filters below change every list that holds the same points.
        /// </summary>
        public class CircleXyPoint
        {
            /// <summary>
            /// Quadrants of the plane, numbered clockwise from top right. MyCircleSegment picks one
            /// from the command coordinates only.
            /// </summary>
            public enum CircleSegment
            {
                TopRight = 0,
                BottomRight = 1,
                BottomLeft = 2,
                TopLeft = 3
            }
            /// <summary>
            /// Unknown marks a point whose direction has not been found yet; SetXyClockWise and
            /// PreparePointsForCircDiag replace it with CW or CCW.
            /// </summary>
            public enum Direction
            {
                Unknown = 0,
                CW = 1,
                CCW = 2
            }

            /// <summary>
            /// GetXyData fills x_cmd and y_cmd from the command position and x_cur and y_cur from
            /// the encoder or drive position, each multiplied by the position discretization.
            /// </summary>
            public double x_cmd;
            public double x_cur;
            public double y_cmd;
            public double y_cur;
            /// <summary>
            /// Relative time in microseconds, copied from the record header. RangeXyData and
            /// FilterXyData assume it does not decrease along the list.
            /// </summary>
            public uint time_mks;
            public Direction dir;

            public CircleXyPoint()
            {
                x_cmd = 0;
                x_cur = 0;
                y_cmd = 0;
                y_cur = 0;
                time_mks = 0;
                dir = Direction.Unknown;
            }

            public CircleXyPoint(double x_cmd, double x_cur, double y_cmd, double y_cur, uint time_mks)
            {
                this.x_cmd = x_cmd;
                this.x_cur = x_cur;
                this.y_cmd = y_cmd;
                this.y_cur = y_cur;
                this.time_mks = time_mks;
                dir = Direction.Unknown;
            }

            /// <summary>
            /// Copies every field, including dir, so CloneXyData yields independent points that
            /// keep their direction.
            /// </summary>
            public CircleXyPoint(CircleXyPoint pt)
            {
                this.x_cmd = pt.x_cmd;
                this.x_cur = pt.x_cur;
                this.y_cmd = pt.y_cmd;
                this.y_cur = pt.y_cur;
                this.time_mks = pt.time_mks;
                this.dir = pt.dir;
            }

            /// <summary>
            /// Compares all four coordinates with exact floating-point equality and ignores time
            /// and direction, so two samples taken at different times at the same positions count
            /// as equal.
            /// </summary>
            public bool EqualCoords(CircleXyPoint pt)
            {
                if (this.x_cmd == pt.x_cmd && this.x_cur == pt.x_cur && this.y_cmd == pt.y_cmd && this.y_cur == pt.y_cur)
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Decided by the command coordinates alone; the measured coordinates play no part.
            /// </summary>
            public CircleSegment MyCircleSegment
            {
                get
                {
                    // Points on an axis are resolved by the order of the branches: y_cmd = 0 with
                    // x_cmd >= 0 gives TopRight, y_cmd = 0 with x_cmd < 0 gives TopLeft, x_cmd = 0
                    // with y_cmd < 0 gives BottomRight, and the origin gives TopRight.
                    if (this.x_cmd >= 0 && this.y_cmd >= 0)
                    {
                        return CircleSegment.TopRight;
                    }
                    else if (this.x_cmd >= 0 && this.y_cmd <= 0)
                    {
                        return CircleSegment.BottomRight;
                    }
                    else if (this.x_cmd < 0 && this.y_cmd >= 0)
                    {
                        return CircleSegment.TopLeft;
                    }
                    else
                    {
                        return CircleSegment.BottomLeft;
                    }
                }
            }

            /// <summary>
            /// Works out the direction of travel from prev_pt to this point and assumes the circle
            /// is centred at the origin. A null previous point gives Unknown.
            /// </summary>
            public Direction MyCircleDirection(CircleXyPoint prev_pt)
            {
                if (prev_pt == null)
                {
                    return Direction.Unknown;
                }

                CircleSegment seg1 = MyCircleSegment;
                CircleSegment seg2 = prev_pt.MyCircleSegment;

                // The points are in different quadrants. Only a move into a neighbouring quadrant
                // gives a direction: prev TopLeft to this TopRight is CW, and prev BottomRight to
                // TopRight is CCW. A jump to the opposite quadrant gives Unknown.
                if (seg1 != seg2)
                {
                    switch (seg1)
                    {
                        case CircleSegment.TopRight:
                            {
                                switch (seg2)
                                {
                                    case CircleSegment.BottomRight:
                                        return Direction.CCW;
                                    case CircleSegment.TopLeft:
                                        return Direction.CW;
                                    default:
                                        return Direction.Unknown;
                                }
                            }
                        case CircleSegment.BottomRight:
                            {
                                switch (seg2)
                                {
                                    case CircleSegment.TopRight:
                                        return Direction.CW;
                                    case CircleSegment.BottomLeft:
                                        return Direction.CCW;
                                    default:
                                        return Direction.Unknown;
                                }
                            }
                        case CircleSegment.BottomLeft:
                            {
                                switch (seg2)
                                {
                                    case CircleSegment.BottomRight:
                                        return Direction.CW;
                                    case CircleSegment.TopLeft:
                                        return Direction.CCW;
                                    default:
                                        return Direction.Unknown;
                                }
                            }
                        case CircleSegment.TopLeft:
                            {
                                switch (seg2)
                                {
                                    case CircleSegment.TopRight:
                                        return Direction.CCW;
                                    case CircleSegment.BottomLeft:
                                        return Direction.CW;
                                    default:
                                        return Direction.Unknown;
                                }
                            }

                        default:
                            return Direction.Unknown;
                    }
                }
                else
                {
                    // The points are in the same quadrant, so the sign of the change in x or y
                    // decides. In TopRight, clockwise travel raises x or lowers y, so prev (1, 2)
                    // to this (2, 1) gives CW. Each test uses strict inequalities joined by "or",
                    // so a point with the same coordinates as prev_pt comes out as CCW.
                    switch (seg1)
                    {
                        case CircleSegment.TopRight:
                            {
                                if (this.x_cmd > prev_pt.x_cmd || this.y_cmd < prev_pt.y_cmd)
                                {
                                    return Direction.CW;
                                }
                                else
                                {
                                    return Direction.CCW;
                                }
                            }
                        case CircleSegment.BottomRight:
                            {
                                if (this.x_cmd < prev_pt.x_cmd || this.y_cmd < prev_pt.y_cmd)
                                {
                                    return Direction.CW;
                                }
                                else
                                {
                                    return Direction.CCW;
                                }
                            }
                        case CircleSegment.BottomLeft:
                            {
                                if (this.x_cmd < prev_pt.x_cmd || this.y_cmd > prev_pt.y_cmd)
                                {
                                    return Direction.CW;
                                }
                                else
                                {
                                    return Direction.CCW;
                                }
                            }
                        case CircleSegment.TopLeft:
                            {
                                if (this.x_cmd > prev_pt.x_cmd || this.y_cmd > prev_pt.y_cmd)
                                {
                                    return Direction.CW;
                                }
                                else
                                {
                                    return Direction.CCW;
                                }
                            }
                        default:
                            return Direction.Unknown;
                    }
                }
            }

        }

        /// <summary>
        /// A plain three-coordinate position, built by GetXyzData from axes 0, 1 and 2 and written
        /// out by SaveXyzData.
        /// </summary>
        public class XyzPoint
        {
            public double x;
            public double y;
            public double z;

            public XyzPoint()
            {
                x = 0;
                y = 0;
                z = 0;
            }

            public XyzPoint(double x_v, double y_v, double z_v)
            {
                x = x_v;
                y = y_v;
                z = z_v;
            }

        }

        /// <summary>
        /// Parsed Kg content. ReadKgMeasure sets it, and ReadMeasure and ReadMeasureFromNc reset it
        /// to null. PreparePointsForCircDiag takes such an object as kg_data to choose its Kg
        /// branch.
        /// </summary>
        protected KgMeasData _kg_data;

        public KgNcMeasure()
        {
            _kg_data = null;
        }

        public KgMeasData KgData
        {
            get
            {
                return _kg_data;
            }
            set
            {
                _kg_data = value;
            }
        }

        /// <summary>
        /// Returns the raw integer position of the requested kind from an axis record; callers
        /// multiply it by pos_discr to get units. Any kind not listed yields 0.
        /// </summary>
        public static int GetPointValue(DiagPointData_t point, AxDataKind kind)
        {
            switch (kind)
            {
                case AxDataKind.ACTUAL:
                    {
                        return point.ax_data.axActPos;
                    }
                case AxDataKind.DRVASS:
                    {
                        return point.ax_data.axDrPos;
                    }
                case AxDataKind.COMMAND:
                    {
                        return point.ax_data.cmd_dr_pos;
                    }
                case AxDataKind.ENCODER:
                    {
                        return point.ax_data.axEncPos;
                    }

                default:
                    return 0;
            }

        }

        #region Methods for handle circ diag


        /// <summary>
        /// Subtracts the shift from both the command and the measured coordinates of every point,
        /// in place. Other lists that hold the same point objects see the change too. Example: a
        /// shift of (1, -2) moves (5, 5) to (4, 7). A null list gives BadArgs, and an empty one
        /// gives NoError with nothing done.
        /// </summary>
        public static ErrorCodes ShiftXyData(
            ref List<CircleXyPoint> xyPointsList,
            double x_shift, double y_shift)
        {

            if (xyPointsList == null)
            {
                return ErrorCodes.BadArgs;
            }

            if (xyPointsList.Count <= 0)
            {
                return ErrorCodes.NoError;
            }

            int count = xyPointsList.Count;
            int i = 0;
            for (i = 0; i < count; ++i)
            {
                xyPointsList[i].x_cmd -= x_shift;
                xyPointsList[i].x_cur -= x_shift;
                xyPointsList[i].y_cmd -= y_shift;
                xyPointsList[i].y_cur -= y_shift;
            }

            return ErrorCodes.NoError;
        }


        /// <summary>
        /// Collects the distinct axis indexes found in AxisPoint records and sorts them ascending:
        /// records with indexes 2, 0, 2, 1 give [0, 1, 2]. Other record types are ignored. A null
        /// or empty input returns Error_file_absent with a null list, and an exception returns
        /// ExceptionError.
        /// </summary>
        public static ErrorCodes GetAxesIndexesList(
            List<DiagPointData_t> rawPointsList,
            out List<int> ax_indexes_list)
        {
            ax_indexes_list = null;
            if (rawPointsList == null || rawPointsList.Count <= 0)
            {
                return ErrorCodes.Error_file_absent;
            }

            try
            {
                ax_indexes_list = new List<int>();
                int count = rawPointsList.Count;

                for (int i = 0; i < count; ++i)
                {
                    if (rawPointsList[i].header.data_type != DiagDataType.AxisPoint)
                    {
                        continue;
                    }

                    if (rawPointsList[i].header.data_type == DiagDataType.AxisPoint
                        && !ax_indexes_list.Contains((int)rawPointsList[i].ax_data.axIndex)
                        )
                    {
                        ax_indexes_list.Add((int)rawPointsList[i].ax_data.axIndex);
                        continue;
                    }
                }

                ax_indexes_list.Sort();
            }
            catch
            {
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Builds one stream of XY points from the interleaved per-axis records of two axes. Each X
        /// or Y record updates only its own axis and emits a point that holds the latest value of
        /// both axes. Records X1, Y1, X2 therefore give a leading point (X1,Y1) built from each
        /// axis's first value, then (X1,Y1), (X1,Y1) and (X2,Y1). use_enc selects the encoder
        /// position over the drive position for the measured coordinates.
        /// </summary>
        public static ErrorCodes GetXyData(
            List<DiagPointData_t> srcPointsList,
            uint ax_x_index, uint ax_y_index, bool use_enc,
            out List<CircleXyPoint> xyPointsList)
        {
            xyPointsList = null;
            int count = 0;
            List<DiagPointData_t> axDataPointsList = null;
            List<DiagPointData_t> createdPointsList = null;
            int initial_time_mks = -1;
            if (srcPointsList == null || srcPointsList.Count <= 0)
            {
                return ErrorCodes.Error_no_data;
            }

            double pos_discr_x = 0;
            double pos_discr_y = 0;

            int x_encpos = 0;
            int y_encpos = 0;

            bool b_init_x = false;
            bool b_init_y = false;

            int x_cmd_pos = 0;
            int y_cmd_pos = 0;

            try
            {
                axDataPointsList = new List<DiagPointData_t>();
                createdPointsList = new List<DiagPointData_t>();
                xyPointsList = new List<CircleXyPoint>();

                double discr_x = 0;
                double aver_discr = 0;

                // The first pass keeps axis records of any axis and sums their pos_discr to form
                // an average. discr_x ends up holding the value of the last record.
                foreach (DiagPointData_t pt in srcPointsList)
                {
                    var _pt = pt;

                    if (_pt.header.data_type != DiagDataType.AxisPoint)
                    {
                        continue;
                    }
                    axDataPointsList.Add(_pt);
                    discr_x = _pt.ax_data.pos_discr;
                    aver_discr += discr_x;
                }

                count = axDataPointsList.Count;
                if (count <= 0)
                {
                    return ErrorCodes.Error_file_absent;
                }

                // If the last record's discretization differs from the average by more than a
                // tenth of itself, the average is rounded to the decimal place of its own
                // magnitude and used instead. An average of 0.000996 gives -log10 of about 3.0, so
                // it rounds to 3 places, giving 0.001. When the two agree, the last record's value
                // is used.
                aver_discr /= count;
                if (Math.Abs(discr_x - aver_discr) > discr_x / 10)
                {
                    Int32 digits_discr = (Int32)Math.Round(-Math.Log10(aver_discr));
                    aver_discr = Math.Round(aver_discr, digits_discr);
                    discr_x = aver_discr;
                }

                // The second pass takes the first value of each requested axis as its starting
                // position and the first time of either axis as the starting time. It keeps only X
                // and Y records in createdPointsList. If both indexes are equal, a record counts
                // for both X and Y here.
                foreach (DiagPointData_t pt in axDataPointsList)
                {
                    var _ax_pt = pt;

                    bool bprocessed = false;
                    if (_ax_pt.ax_data.axIndex == ax_x_index)
                    {
                        bprocessed = true;
                        if (!b_init_x)
                        {
                            b_init_x = true;
                            if (initial_time_mks < 0)
                            {
                                initial_time_mks = (int)_ax_pt.header.rel_time_mks;
                            }
                            x_cmd_pos = GetPointValue(_ax_pt, AxDataKind.COMMAND);
                            if (use_enc)
                            {
                                x_encpos = GetPointValue(_ax_pt, AxDataKind.ENCODER);
                            }
                            else
                            {
                                x_encpos = GetPointValue(_ax_pt, AxDataKind.DRVASS);
                            }
                        }
                    }
                    if (_ax_pt.ax_data.axIndex == ax_y_index)
                    {
                        bprocessed = true;
                        if (!b_init_y)
                        {
                            b_init_y = true;
                            if (initial_time_mks < 0)
                            {
                                initial_time_mks = (int)_ax_pt.header.rel_time_mks;
                            }

                            y_cmd_pos = GetPointValue(_ax_pt, AxDataKind.COMMAND);
                            if (use_enc)
                            {
                                y_encpos = GetPointValue(_ax_pt, AxDataKind.ENCODER);
                            }
                            else
                            {
                                y_encpos = GetPointValue(_ax_pt, AxDataKind.DRVASS);
                            }
                        }
                    }


                    if (bprocessed)
                    {
                        createdPointsList.Add(_ax_pt);
                    }
                }
                // When no record belongs to either axis, initial_time_mks stays negative and
                // Error_no_data is returned.
                if (createdPointsList.Count <= 0 || initial_time_mks < 0)
                {
                    return ErrorCodes.Error_no_data;
                }

                // X and Y share the single factor found above.
                pos_discr_x = discr_x;
                pos_discr_y = discr_x;

                // The leading point is built from the first value seen for each axis; an axis with
                // no record stays at 0.
                xyPointsList.Add(new CircleXyPoint(
                    pos_discr_x * x_cmd_pos,
                    pos_discr_x * x_encpos,
                    pos_discr_y * y_cmd_pos,
                    pos_discr_y * y_encpos,
                    (uint)initial_time_mks));
                // In this pass an index equal to both X and Y updates only X, because of the
                // else-if.
                foreach (DiagPointData_t pt in createdPointsList)
                {
                    var _pt = pt;
                    if (_pt.ax_data.axIndex == ax_x_index)
                    {

                        x_cmd_pos = GetPointValue(_pt, AxDataKind.COMMAND);
                        if (use_enc)
                        {
                            x_encpos = GetPointValue(_pt, AxDataKind.ENCODER);
                        }
                        else
                        {
                            x_encpos = GetPointValue(_pt, AxDataKind.DRVASS);
                        }
                    }
                    else if (_pt.ax_data.axIndex == ax_y_index)
                    {
                        y_cmd_pos = GetPointValue(_pt, AxDataKind.COMMAND);
                        if (use_enc)
                        {
                            y_encpos = GetPointValue(_pt, AxDataKind.ENCODER);
                        }
                        else
                        {
                            y_encpos = GetPointValue(_pt, AxDataKind.DRVASS);
                        }
                    }
                    else
                    {
                        continue;
                    }

                    // Emits one point per X or Y record, stamped with that record's time. Points
                    // that repeat the previous coordinates are later removed by RemoveDoubleXyData
                    // in PreparePointsForCircDiag.
                    xyPointsList.Add(new CircleXyPoint(
                        pos_discr_x * x_cmd_pos, pos_discr_x * x_encpos,
                        pos_discr_y * y_cmd_pos, pos_discr_y * y_encpos,
                        _pt.header.rel_time_mks)
                        );
                }

                if (xyPointsList.Count <= 0)
                {
                    return ErrorCodes.Error_no_data;
                }


            }

            catch
            {
                return ErrorCodes.Error_no_data;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Computes the bounding box of the command or measured coordinates, with y growing upward:
        /// top is the largest y and bottom the smallest. Points (1,2), (-3,0), (2,-1) give left -3,
        /// right 2, top 2, bottom -1. A null or empty list returns Error_no_data with a new default
        /// rectangle.
        /// </summary>
        public static ErrorCodes GetMaxXyData(
           List<CircleXyPoint> xyPointsList,
           bool cmd,
           out RectangleD rc_max)
        {
            double next_x = 0;
            double next_y = 0;
            rc_max = new RectangleD();

            if (xyPointsList == null || xyPointsList.Count <= 0)
            {
                return ErrorCodes.Error_no_data;
            }

            next_x = cmd ? xyPointsList[0].x_cmd : xyPointsList[0].x_cur;
            next_y = cmd ? xyPointsList[0].y_cmd : xyPointsList[0].y_cur;
            rc_max.left = next_x;
            rc_max.top = next_y;
            rc_max.right = next_x;
            rc_max.bottom = next_y;
            
            int count = xyPointsList.Count;
            for (int i = 1; i < count; ++i)
            {
                next_x = cmd ? xyPointsList[i].x_cmd : xyPointsList[i].x_cur;
                next_y = cmd ? xyPointsList[i].y_cmd : xyPointsList[i].y_cur;

                if (rc_max.left > next_x)
                {
                    rc_max.left = next_x;
                }
                if (rc_max.right < next_x)
                {
                    rc_max.right = next_x;
                }
                if (rc_max.top < next_y)
                {
                    rc_max.top = next_y;
                }
                if (rc_max.bottom > next_y)
                {
                    rc_max.bottom = next_y;
                }
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Computes the centroid of the chosen coordinates, the sum over all points divided by
        /// their count: (0,0), (2,0), (2,2), (0,2) give (1,1). x and y are written only on success.
        /// </summary>
        public static ErrorCodes GetCenterShiftXyData(
            List<CircleXyPoint> xyPointsList,
            bool b_cmd, ref double x, ref double y)
        {
            double next_x = 0;
            double next_y = 0;
            if (xyPointsList == null || xyPointsList.Count <= 0)
            {
                return ErrorCodes.Error_no_data;
            }

            next_x = b_cmd ? xyPointsList[0].x_cmd : xyPointsList[0].x_cur;
            next_y = b_cmd ? xyPointsList[0].y_cmd : xyPointsList[0].y_cur;

            int count = xyPointsList.Count;
            for (int i = 1; i < count; ++i)
            {
                next_x += b_cmd ? xyPointsList[i].x_cmd : xyPointsList[i].x_cur;
                next_y += b_cmd ? xyPointsList[i].y_cmd : xyPointsList[i].y_cur;
            }

            x = next_x / count;
            y = next_y / count;

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Keeps the first point and then each point whose command position differs from the last
        /// kept one, so a run of equal command positions collapses to its first point. Measured
        /// coordinates do not matter here. The kept entries are the same objects as in the source
        /// list. Fewer than two points returns Error_no_data.
        /// </summary>
        public static ErrorCodes GetCmdXyData(
            List<CircleXyPoint> xyPointsList,
            out List<CircleXyPoint> new_xyPointsList
            )
        {
            new_xyPointsList = null;
            if (xyPointsList == null || xyPointsList.Count <= 1)
            {
                return ErrorCodes.Error_no_data;
            }

            try
            {
                new_xyPointsList = new List<CircleXyPoint>();
                CircleXyPoint prev = xyPointsList[0];
                new_xyPointsList.Add(prev);
                int count = xyPointsList.Count;
                for (int i = 1; i < count; ++i)
                {
                    if (prev.x_cmd != xyPointsList[i].x_cmd
                        || prev.y_cmd != xyPointsList[i].y_cmd
                        )
                    {
                        prev = xyPointsList[i];
                        new_xyPointsList.Add(prev);
                    }
                }
            }
            catch
            {
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Collapses repeats like GetCmdXyData but compares all four coordinates with EqualCoords.
        /// The caller's list object is cleared before the ref is pointed at the new list, so any
        /// other reference to the old list sees it empty. Fewer than two points returns
        /// Error_no_data and leaves the list unchanged.
        /// </summary>
        public static ErrorCodes RemoveDoubleXyData(
            ref List<CircleXyPoint> xyPointsList
            )
        {
            if (xyPointsList == null || xyPointsList.Count <= 1)
            {
                return ErrorCodes.Error_no_data;
            }

            try
            {
                var double_xyPointsList = new List<CircleXyPoint>();

                CircleXyPoint prev = xyPointsList[0];
                double_xyPointsList.Add(prev);
                int count = xyPointsList.Count;
                for (int i = 1; i < count; ++i)
                {
                    if (!prev.EqualCoords(xyPointsList[i])
                        )
                    {
                        prev = xyPointsList[i];
                        double_xyPointsList.Add(prev);
                    }
                }

                xyPointsList.Clear();
                xyPointsList = double_xyPointsList;
            }
            catch
            {
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Averages the distance of the chosen coordinates from the origin, so the result is a
        /// circle radius only after the points have been centred. (3,4) and (0,5) give 5. A null or
        /// empty list returns BadArgs with radius 0.
        /// </summary>
        public static ErrorCodes GetXyMeanRadius(
            List<CircleXyPoint> xyPointsList,
            bool b_cmd, ref double radius)
        {
            radius = 0;
            if (xyPointsList == null || xyPointsList.Count <= 0)
            {
                return ErrorCodes.BadArgs;
            }
            try
            {
                double sum_rad = 0;
                CircleXyPoint pt = new CircleXyPoint();
                int count = xyPointsList.Count;
                for (int i = 0; i < count; ++i)
                {
                    pt = xyPointsList[i];
                    if (b_cmd)
                    {
                        sum_rad += Math.Sqrt(pt.x_cmd * pt.x_cmd + pt.y_cmd * pt.y_cmd);
                    }
                    else
                    {
                        sum_rad += Math.Sqrt(pt.x_cur * pt.x_cur + pt.y_cur * pt.y_cur);
                    }
                }

                radius = sum_rad / count;
            }
            catch
            {
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Takes the mean radius of each of the four sides found by GetXySegments. Any failure,
        /// including a side with fewer than two points, returns that error and leaves the outputs
        /// after the failing step unchanged.
        /// </summary>
        public static ErrorCodes GetXySegmentRadius(
            List<CircleXyPoint> xyPointsList,
            bool b_cmd,
            ref double r_left,
            ref double r_top,
            ref double r_right,
            ref double r_bottom
            )
        {
            ErrorCodes ec = ErrorCodes.NoError;
            List<CircleXyPoint> xyLeft;
            List<CircleXyPoint> xyTop;
            List<CircleXyPoint> xyRigth;
            List<CircleXyPoint> xyBottom;

            ec = GetXySegments(xyPointsList, b_cmd, out xyLeft, out xyTop, out xyRigth, out xyBottom);
            if (ec != ErrorCodes.NoError)
            {
                return ec;
            }

            ec = GetXyMeanRadius(xyLeft, b_cmd, ref r_left);
            if (ec != ErrorCodes.NoError)
            {
                return ec;
            }

            ec = GetXyMeanRadius(xyTop, b_cmd, ref r_top);
            if (ec != ErrorCodes.NoError)
            {
                return ec;
            }

            ec = GetXyMeanRadius(xyRigth, b_cmd, ref r_right);
            if (ec != ErrorCodes.NoError)
            {
                return ec;
            }

            ec = GetXyMeanRadius(xyBottom, b_cmd, ref r_bottom);
            if (ec != ErrorCodes.NoError)
            {
                return ec;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Splits the points into left, top, right and bottom sides around the origin. At least
        /// four points are needed. Each side must also end up with at least two points; otherwise
        /// Error_no_data is returned after the lists have been filled.
        /// </summary>
        public static ErrorCodes GetXySegments(
            List<CircleXyPoint> xyPointsList,
            bool b_cmd,
            out List<CircleXyPoint> xyLeft,
            out List<CircleXyPoint> xyTop,
            out List<CircleXyPoint> xyRigth,
            out List<CircleXyPoint> xyBottom
            )
        {
            xyLeft = null;
            xyTop = null;
            xyRigth = null;
            xyBottom = null;

            if (xyPointsList == null || xyPointsList.Count <= 0)
            {
                return ErrorCodes.BadArgs;
            }
            if (xyPointsList.Count < 4)
            { // слишком мало точек
                return ErrorCodes.BadArgs;
            }

            try
            {
                xyLeft = new List<CircleXyPoint>();
                xyTop = new List<CircleXyPoint>();
                xyRigth = new List<CircleXyPoint>();
                xyBottom = new List<CircleXyPoint>();

                CircleXyPoint pt = new CircleXyPoint();

                int count = xyPointsList.Count;
                for (int i = 0; i < count; ++i)
                {
                    pt = xyPointsList[i];

                    var next_x = b_cmd ? pt.x_cmd : pt.x_cur;
                    var next_y = b_cmd ? pt.y_cmd : pt.y_cur;
                    // The points are split by the diagonals y = x and y = -x: top and bottom
                    // take the points nearer the y axis, left and right those nearer the x axis.
                    // A point on a diagonal goes to the left or right side.
                    if (next_y > 0)
                    {
                        if (next_y > Math.Abs(next_x))
                        {
                            xyTop.Add(pt);
                        }
                        else if (next_x > 0)
                        {
                            xyRigth.Add(pt);
                        }
                        else
                        {
                            xyLeft.Add(pt);
                        }
                    }
                    else
                    {
                        // A point with y exactly 0 is handled in this branch. The origin and
                        // points on the positive x axis go right; points on the negative x axis go
                        // left.
                        if (-next_y > Math.Abs(next_x))
                        {
                            xyBottom.Add(pt);
                        }
                        else if (next_x < 0)
                        {
                            xyLeft.Add(pt);
                        }
                        else
                        {
                            xyRigth.Add(pt);
                        }
                    }
                }
            }
            catch
            {
                return ErrorCodes.ExceptionError;
            }

            if (xyLeft.Count <= 1 || xyTop.Count <= 1 || xyRigth.Count <= 1 || xyBottom.Count <= 1)
            {
                return ErrorCodes.Error_no_data;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Infers one travel direction from the command coordinates and writes it into every point.
        /// It walks the points whose command position changes and sets each one's dir against the
        /// last point that gave a known direction. It then fills the Unknown entries of the full
        /// list forward from the latest known value, using the first known direction for the
        /// leading entries. The dir values set in the loop reach xyPointsList because GetCmdXyData
        /// keeps the same objects.
        /// </summary>
        public static ErrorCodes SetXyClockWise(
            ref List<CircleXyPoint> xyPointsList)
        {
            ErrorCodes ec = ErrorCodes.NoError;
            if (xyPointsList == null || xyPointsList.Count <= 1)
            {
                return ErrorCodes.BadArgs;
            }

            List<CircleXyPoint> newPointsList = null;
            ec = GetCmdXyData(xyPointsList, out newPointsList);
            if (ec != ErrorCodes.NoError)
            {
                return ec;
            }
            if (newPointsList == null || newPointsList.Count < 1)
            {
                return ErrorCodes.Error_no_data;
            }
            try
            {
                CircleXyPoint pt = new CircleXyPoint();
                CircleXyPoint next_pt;
                CircleXyPoint.Direction dir = CircleXyPoint.Direction.Unknown;

                int count = newPointsList.Count;
                for (int i = 0; i < count; ++i)
                {
                    if (i == 0)
                    {
                        pt = newPointsList[i];
                        continue;
                    }
                    next_pt = newPointsList[i];
                    // pt advances only when a direction is found. A point that jumps across
                    // quadrants is skipped, and the next point is compared with the last accepted
                    // one.
                    next_pt.dir = next_pt.MyCircleDirection(pt);
                    if (next_pt.dir != CircleXyPoint.Direction.Unknown)
                    {
                        pt = next_pt;
                        if (dir == CircleXyPoint.Direction.Unknown)
                        {
                            dir = next_pt.dir;
                        }
                    }
                }

                // No pair of points gave a direction, for instance when the command position never
                // moves and GetCmdXyData returned a single point.
                if (dir == CircleXyPoint.Direction.Unknown)
                {
                    return ErrorCodes.Error_no_data;
                }

                // Example of the fill: dirs Unknown, CW, Unknown, CCW, Unknown, with CW found
                // first, become CW, CW, CW, CCW, CCW.
                count = xyPointsList.Count;
                for (int i = 0; i < count; ++i)
                {
                    if (xyPointsList[i].dir == CircleXyPoint.Direction.Unknown)
                    {
                        xyPointsList[i].dir = dir;
                    }
                    else
                    {
                        dir = xyPointsList[i].dir;
                    }
                }
            }
            catch
            {
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Drops points whose distance from the origin lies outside radius plus or minus
        /// radius_percent percent of radius. Radius 10 with 5 percent keeps distances from 9.5 to
        /// 10.5 inclusive, and 100 percent keeps 0 to 20. A percent of 0 returns NoError without
        /// checking the list at all. If fewer than four points survive, Error_no_data is returned
        /// and the list is left as it was.
        /// </summary>
        public static ErrorCodes RemoveRemotePoints(
            ref List<CircleXyPoint> xyPointsList, bool b_cmd,
            double radius, uint radius_percent)
        {
            if (radius_percent == 0)
            {
                return ErrorCodes.NoError;
            }
            if (xyPointsList == null || xyPointsList.Count <= 1 || radius <= 0)
            {
                return ErrorCodes.Error_no_data;
            }

            double dr = radius * radius_percent / 100.0;
            double r_up = radius + dr;
            double r_down = radius - dr;
            double cur_r = 0;
            List<CircleXyPoint> newPointsList = null;

            try
            {
                newPointsList = new List<CircleXyPoint>();

                foreach (CircleXyPoint pt in xyPointsList)
                {
                    if (b_cmd)
                    {
                        cur_r = Math.Sqrt(pt.x_cmd * pt.x_cmd + pt.y_cmd * pt.y_cmd);
                    }
                    else
                    {
                        cur_r = Math.Sqrt(pt.x_cur * pt.x_cur + pt.y_cur * pt.y_cur);
                    }

                    if (cur_r < r_down || cur_r > r_up)
                    {
                        continue;
                    }

                    newPointsList.Add(pt);
                }

                if (newPointsList.Count < 4)
                {
                    return ErrorCodes.Error_no_data;
                }

                xyPointsList = newPointsList;
            }
            catch
            {
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }


        /// <summary>
        /// Makes a deep copy through the copy constructor, so shifting the clone leaves the source
        /// points unchanged. An existing clone list is emptied and reused; a null one is created.
        /// </summary>
        public static ErrorCodes CloneXyData(
            List<CircleXyPoint> src,
            ref List<CircleXyPoint> clone
            )
        {
            if (src == null || src.Count <= 0)
            {
                return ErrorCodes.BadArgs;
            }

            try
            {
                if (clone == null)
                {
                    clone = new List<CircleXyPoint>();
                }
                else
                {
                    clone.Clear();
                }

                foreach (CircleXyPoint pt in src)
                {
                    CircleXyPoint new_pt = new CircleXyPoint(pt);
                    clone.Add(new_pt);
                }
            }
            catch
            {
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Finds the circle centre and radius without changing the input, working on a clone. It
        /// moves the centroid of the command coordinates to the origin and drops points farther
        /// than twice the mean radius. It then refines the centre cycles times, trims the points to
        /// radius_percent around the current radius, and refines cycles times again. x_shift_mm and
        /// y_shift_mm return the total offset of the centre from the original origin. radius_mm is
        /// the mean of the four side radii, rounded to 0.1.
        /// </summary>
        public static ErrorCodes FindShiftAndRadius(
            List<CircleXyPoint> xyPointsList,
            bool b_cmd, uint cycles,
            uint radius_percent,
            ref double x_shift_mm, ref double y_shift_mm, ref double radius_mm)
        {
            x_shift_mm = 0;
            y_shift_mm = 0;
            radius_mm = 0;

            double next_x_shift_mm = 0;
            double next_y_shift_mm = 0;

            double r_left = 0;
            double r_top = 0;
            double r_right = 0;
            double r_bottom = 0;

            ErrorCodes ec = ErrorCodes.NoError;

            uint i = 0;

            if (xyPointsList == null || xyPointsList.Count <= 0)
            {
                return ErrorCodes.BadArgs;
            }

            List<CircleXyPoint> next_xyPointsList = null;

            try
            {
                ec = CloneXyData(xyPointsList, ref next_xyPointsList);
                if (ec != ErrorCodes.NoError)
                {
                    return ec;
                }

                // The first centring always uses the command coordinates, whatever b_cmd says. The
                // shifts it returns start the running total.
                ec = CenteringXyData(ref next_xyPointsList, true, ref x_shift_mm, ref y_shift_mm);
                if (ec != ErrorCodes.NoError)
                {
                    return ec;
                }

                ec = GetXyMeanRadius(next_xyPointsList, b_cmd, ref radius_mm);
                if (ec != ErrorCodes.NoError)
                {
                    return ec;
                }

                // A band of 100 percent keeps only distances from 0 to twice the mean radius,
                // which removes far outliers before the side radii are measured.
                ec = RemoveRemotePoints(ref next_xyPointsList, b_cmd, radius_mm, 100);
                if (ec != ErrorCodes.NoError)
                {
                    return ec;
                }
                for (i = 0; i < cycles; ++i)
                {
                    ec = GetXySegmentRadius(next_xyPointsList, b_cmd, ref r_left, ref r_top, ref r_right, ref r_bottom);
                    if (ec != ErrorCodes.NoError)
                    {
                        return ec;
                    }

                    // Suppose the true centre lies 0.1 to the right of the current origin. Points
                    // on the right side are then about r + 0.1 from the origin and points on the
                    // left about r - 0.1, so (r_right - r_left) / 2 = 0.1. Shifting by that amount
                    // moves the centre onto the origin, and repeated cycles shrink the remaining
                    // error. The radius is taken as the mean of the four side radii.
                    next_x_shift_mm = (r_right - r_left) / 2;
                    next_y_shift_mm = (r_top - r_bottom) / 2;
                    radius_mm = (r_left + r_top + r_right + r_bottom) / 4;

                    ec = ShiftXyData(ref next_xyPointsList, next_x_shift_mm, next_y_shift_mm);
                    if (ec != ErrorCodes.NoError)
                    {
                        return ec;
                    }

                    x_shift_mm += next_x_shift_mm;
                    y_shift_mm += next_y_shift_mm;
                }

                // The second trimming uses the caller's band. With cycles set to 0, radius_mm here
                // is still the mean radius from the centring step.
                ec = RemoveRemotePoints(ref next_xyPointsList, b_cmd, radius_mm, radius_percent);
                if (ec != ErrorCodes.NoError)
                {
                    return ec;
                }
                for (i = 0; i < cycles; ++i)
                {
                    ec = GetXySegmentRadius(next_xyPointsList, b_cmd, ref r_left, ref r_top, ref r_right, ref r_bottom);
                    if (ec != ErrorCodes.NoError)
                    {
                        return ec;
                    }

                    next_x_shift_mm = (r_right - r_left) / 2;
                    next_y_shift_mm = (r_top - r_bottom) / 2;
                    radius_mm = (r_left + r_top + r_right + r_bottom) / 4;

                    ec = ShiftXyData(ref next_xyPointsList, next_x_shift_mm, next_y_shift_mm);
                    if (ec != ErrorCodes.NoError)
                    {
                        return ec;
                    }

                    x_shift_mm += next_x_shift_mm;
                    y_shift_mm += next_y_shift_mm;
                }

                radius_mm = Math.Round(radius_mm, 1);
            }
            catch
            {
                return ErrorCodes.ExceptionError;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Moves the centroid of the chosen coordinates to the origin and returns it in x_shift and
        /// y_shift. Both the command and the measured coordinates are shifted by it.
        /// </summary>
        public static ErrorCodes CenteringXyData(
           ref List<CircleXyPoint> xyPointsList,
           bool b_cmd,
           ref double x_shift, ref double y_shift)
        {
            ErrorCodes ec = ErrorCodes.NoError;
            if (xyPointsList == null || xyPointsList.Count <= 0)
            {
                return ErrorCodes.BadArgs;
            }
            x_shift = 0;
            y_shift = 0;
            ec = GetCenterShiftXyData(xyPointsList, b_cmd, ref x_shift, ref y_shift);
            if (ec != ErrorCodes.NoError)
            {
                return ec;
            }

            ec = ShiftXyData(ref xyPointsList, x_shift, y_shift);
            if (ec != ErrorCodes.NoError)
            {
                return ec;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Writes one trace line per point whose time lies within [min, max]. Each line gives the
        /// time, the command x, y and radius, then the measured x, y and radius, with three
        /// decimals. Nothing is traced when trace_time_max_mks is 0, except the message for an
        /// empty list.
        /// </summary>
        public static void TracePoints(
            List<CircleXyPoint> xyPointsList,
            uint trace_time_min_mks,
            uint trace_time_max_mks)
        {
            if (xyPointsList == null || xyPointsList.Count <= 0)
            {
                Trace.WriteLine("Empty list");
                return;
            }

            if (trace_time_max_mks > 0)
            {
                Trace.WriteLine(xyPointsList.Count.ToString() + " points");
                foreach (CircleXyPoint pt in xyPointsList)
                {
                    if (pt.time_mks > trace_time_max_mks || pt.time_mks < trace_time_min_mks)
                    {
                        continue;
                    }
                    Trace.WriteLine(""
                        + pt.time_mks + " "
                        + " cmd: " + pt.x_cmd.ToString("F3") + " " + pt.y_cmd.ToString("F3")
                        + " " + Math.Sqrt(pt.x_cmd * pt.x_cmd + pt.y_cmd * pt.y_cmd).ToString("F3") + " "
                        + ", cur: " + pt.x_cur.ToString("F3") + " " + pt.y_cur.ToString("F3")
                        + " " + Math.Sqrt(pt.x_cur * pt.x_cur + pt.y_cur * pt.y_cur).ToString("F3")
                        + " "
                        );
                }
            }
        }

        /// <summary>
        /// Thins the list in time. The window length is the whole time span divided by twice the
        /// point count, and only the last point of each window is kept. A new window opens at the
        /// first point past the current one. Fewer than three points return BadArgs.
        /// </summary>
        public static ErrorCodes RangeXyData(ref List<CircleXyPoint> xyPointsList)
        {
            if (xyPointsList == null || xyPointsList.Count <= 2)
            {
                return ErrorCodes.BadArgs;
            }

            List<CircleXyPoint> new_xyPointsList = null;
            uint next_time_mks = 0;
            uint delta_time_mks = 0;

            bool b1stPt = false;
            CircleXyPoint last_xyPt = null;

            uint trace_time_min_mks = 0;
            uint trace_time_max_mks = 0;

            try
            {
                new_xyPointsList = new List<CircleXyPoint>();

                // Times from 1000 to 21000 over 100 points give 20000 / 200 = 100 mks windows. The
                // subtraction is on unsigned values, so the list is expected to start with its
                // earliest time.
                delta_time_mks = (xyPointsList[xyPointsList.Count - 1].time_mks - xyPointsList[0].time_mks) / (uint)(2 * xyPointsList.Count);
                if (trace_time_max_mks > 0)
                {
                    Trace.WriteLine("Before RangeXyData");
                    TracePoints(xyPointsList, trace_time_min_mks, trace_time_max_mks);
                }

                foreach (CircleXyPoint pt in xyPointsList)
                {
                    if (!b1stPt)
                    {
                        b1stPt = true;
                        next_time_mks = pt.time_mks + delta_time_mks;
                        last_xyPt = pt;
                        continue;
                    }
                    // A point inside the window replaces the held one. The first point past the
                    // window causes the held point to be written and starts the next window at the
                    // new point's time. With times 0, 40, 90, 130, 260 and a 100 mks window, the
                    // held point goes 0, 40, 90. At 130, point 90 is written and the window
                    // becomes 130 to 230; at 260, point 130 is written.
                    if (pt.time_mks <= next_time_mks)
                    {
                        last_xyPt = pt;
                    }
                    else
                    {
                        new_xyPointsList.Add(last_xyPt);
                        last_xyPt = pt;
                        next_time_mks = pt.time_mks + delta_time_mks;
                    }
                }

                xyPointsList.Clear();
                // As in RemoveDoubleXyData, the old list object is cleared before the ref is
                // replaced.
                xyPointsList = new_xyPointsList;
            }
            catch
            {
                return ErrorCodes.ExceptionError;
            }

            if (trace_time_max_mks > 0)
            {
                Trace.WriteLine("After RangeXyData");
                TracePoints(xyPointsList, trace_time_min_mks, trace_time_max_mks);
            }
            return ErrorCodes.NoError;
        }


        /// <summary>
        /// Uses five refinement cycles.
        /// </summary>
        public static ErrorCodes NormalizeXyData(
            ref List<CircleXyPoint> xyPointsList,
            bool b_cmd, uint radius_percent,
            out double radius_mm)
        {
            return NormalizeXyData(ref xyPointsList, b_cmd, 5, radius_percent, out radius_mm);
        }


        /// <summary>
        /// Finds the centre with FindShiftAndRadius, then shifts the caller's own points by the
        /// total offset so the fitted centre sits at the origin. radius_mm comes back rounded to
        /// 0.1. Fewer than four points give BadArgs. The shift is applied to the original points,
        /// so the outliers removed inside FindShiftAndRadius are still present in the list.
        /// </summary>
        public static ErrorCodes NormalizeXyData(
            ref List<CircleXyPoint> xyPointsList,
            bool b_cmd, uint cycles, uint radius_percent,
            out double radius_mm)
        {
            radius_mm = 0;
            if (xyPointsList == null || xyPointsList.Count <= 3)
            {
                return ErrorCodes.BadArgs;
            }

            ErrorCodes ec = ErrorCodes.NoError;

            double x_shift_mm = 0;
            double y_shift_mm = 0;

            ec = FindShiftAndRadius(xyPointsList, b_cmd, cycles, radius_percent, ref x_shift_mm, ref y_shift_mm, ref radius_mm);
            if (ec != ErrorCodes.NoError)
            {
                return ec;
            }

            ec = ShiftXyData(ref xyPointsList, x_shift_mm, y_shift_mm);
            if (ec != ErrorCodes.NoError)
            {
                return ec;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Limits how far each point may move from the one before it. On each axis the step is
        /// clamped to max_delta_for_mks times the time gap, in place, on either the command or the
        /// measured coordinates. With 0.001 per mks and a 100 mks gap the limit is 0.1, so x going
        /// 5.0, 5.3, 5.3 becomes 5.0, 5.1, 5.2. Each clamped point becomes the reference for the
        /// next one.
        /// </summary>
        public static ErrorCodes FilterXyData(ref List<CircleXyPoint> xyPointsList,
            double max_delta_for_mks,
            bool cmd
            )
        {

            if (xyPointsList == null || xyPointsList.Count <= 2 || max_delta_for_mks <= 0)
            {
                return ErrorCodes.BadArgs;
            }

            CircleXyPoint prev_pt = xyPointsList[0];
            CircleXyPoint next_pt = new CircleXyPoint();
            double delta_time_mks = 0;
            double max_delta = 0;
            for (int i = 1; i < xyPointsList.Count; ++i)
            {
                next_pt = xyPointsList[i];
                delta_time_mks = next_pt.time_mks - prev_pt.time_mks;

                // A point with the same time as the reference is skipped, and the reference stays
                // where it was.
                if (delta_time_mks <= 0)
                {
                    continue;
                }
                max_delta = max_delta_for_mks * delta_time_mks;
                if (cmd)
                {
                    if (next_pt.x_cmd > prev_pt.x_cmd)
                    {
                        if (next_pt.x_cmd - prev_pt.x_cmd > max_delta)
                        {
                            next_pt.x_cmd = prev_pt.x_cmd + max_delta;
                        }
                    }
                    else if (next_pt.x_cmd < prev_pt.x_cmd)
                    {
                        if (prev_pt.x_cmd - next_pt.x_cmd > max_delta)
                        {
                            next_pt.x_cmd = prev_pt.x_cmd - max_delta;
                        }
                    }
                    if (next_pt.y_cmd > prev_pt.y_cmd)
                    {
                        if (next_pt.y_cmd - prev_pt.y_cmd > max_delta)
                        {
                            next_pt.y_cmd = prev_pt.y_cmd + max_delta;
                        }
                    }
                    else if (next_pt.y_cmd < prev_pt.y_cmd)
                    {
                        if (prev_pt.y_cmd - next_pt.y_cmd > max_delta)
                        {
                            next_pt.y_cmd = prev_pt.y_cmd - max_delta;
                        }
                    }
                }
                else
                {
                    if (next_pt.x_cur > prev_pt.x_cur)
                    {
                        if (next_pt.x_cur - prev_pt.x_cur > max_delta)
                        {
                            next_pt.x_cur = prev_pt.x_cur + max_delta;
                        }
                    }
                    else if (next_pt.x_cur < prev_pt.x_cur)
                    {
                        if (prev_pt.x_cur - next_pt.x_cur > max_delta)
                        {
                            next_pt.x_cur = prev_pt.x_cur - max_delta;
                        }
                    }
                    if (next_pt.y_cur > prev_pt.y_cur)
                    {
                        if (next_pt.y_cur - prev_pt.y_cur > max_delta)
                        {
                            next_pt.y_cur = prev_pt.y_cur + max_delta;
                        }
                    }
                    else if (next_pt.y_cur < prev_pt.y_cur)
                    {
                        if (prev_pt.y_cur - next_pt.y_cur > max_delta)
                        {
                            next_pt.y_cur = prev_pt.y_cur - max_delta;
                        }
                    }
                }
                prev_pt = next_pt;
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Builds XYZ positions from axes 0, 1 and 2 the same way GetXyData builds XY. There is one
        /// leading point from each axis's first value, then one point per record of these axes with
        /// only that axis updated. All three coordinates are scaled by the pos_discr of the last
        /// axis record read. kind picks which position field is used, and a missing axis stays at
        /// 0.
        /// </summary>
        public ErrorCodes GetXyzData(
            List<DiagPointData_t> rawPointsList,
            AxDataKind kind,
            out List<XyzPoint> xyzPointsList)
        {
            xyzPointsList = null;
            int count = 0;
            int i = 0;
            List<DiagPointData_t> createdPointsList = null;
            if (rawPointsList == null || rawPointsList.Count <= 0)
            {
                return ErrorCodes.Error_file_absent;
            }

            double pos_discr_x = 0;

            int x_pos = 0;
            int y_pos = 0;
            int z_pos = 0;

            bool b_init_x = false;
            bool b_init_y = false;
            bool b_init_z = false;

            try
            {
                xyzPointsList = new List<XyzPoint>();
                createdPointsList = new List<DiagPointData_t>();

                count = rawPointsList.Count;
                for (i = 0; i < count; ++i)
                {
                    bool bprocessed = false;
                    if (rawPointsList[i].header.data_type != DiagDataType.AxisPoint)
                    {
                        continue;
                    }

                    pos_discr_x = rawPointsList[i].ax_data.pos_discr;

                    if (rawPointsList[i].ax_data.axIndex == 0)
                    {
                        bprocessed = true;
                        if (!b_init_x)
                        {
                            b_init_x = true;
                            x_pos = GetPointValue(rawPointsList[i], kind);
                        }
                    }
                    if (rawPointsList[i].ax_data.axIndex == 1)
                    {
                        bprocessed = true;
                        if (!b_init_y)
                        {
                            b_init_y = true;
                            y_pos = GetPointValue(rawPointsList[i], kind);
                        }
                    }
                    if (rawPointsList[i].ax_data.axIndex == 2)
                    {
                        bprocessed = true;

                        if (!b_init_z)
                        {
                            b_init_z = true;
                            z_pos = GetPointValue(rawPointsList[i], kind);
                        }
                    }

                    if (bprocessed)
                    {
                        createdPointsList.Add(rawPointsList[i]);
                    }
                }

                if (createdPointsList.Count <= 0)
                {
                    return ErrorCodes.Error_file_absent;
                }

                xyzPointsList.Add(new XyzPoint(pos_discr_x * x_pos, pos_discr_x * y_pos, pos_discr_x * z_pos));
                count = createdPointsList.Count;
                for (i = 0; i < count; ++i)
                {
                    switch (createdPointsList[i].ax_data.axIndex)
                    {
                        case 0:
                            {
                                x_pos = GetPointValue(createdPointsList[i], kind);
                                break;
                            }
                        case 1:
                            {
                                y_pos = GetPointValue(createdPointsList[i], kind);
                                break;
                            }
                        case 2:
                            {
                                z_pos = GetPointValue(createdPointsList[i], kind);
                                break;
                            }
                        default:
                            continue;
                    }

                    xyzPointsList.Add(new XyzPoint(pos_discr_x * x_pos, pos_discr_x * y_pos, pos_discr_x * z_pos));
                }

                if (xyzPointsList.Count <= 0)
                {
                    return ErrorCodes.Error_file_absent;
                }

            }

            catch
            {
                return ErrorCodes.Error_file_absent;
            }

            return ErrorCodes.NoError;
        }



        /// <summary>
        /// Writes the XYZ drive positions to a text file, one space-separated line per point with
        /// four decimals in invariant culture, such as "1.2346 -0.5000 10.0000". Progress goes to a
        /// server session, which is closed both on success and in the exception handler. The file
        /// is created before the data is built, so an early return leaves an empty file behind.
        /// </summary>
        public ErrorCodes SaveXyzData(List<DiagPointData_t> rawPointsList, string fullFileName)
        {
            if (rawPointsList == null || rawPointsList.Count <= 0 || string.IsNullOrEmpty(fullFileName))
            {
                return ErrorCodes.Error_file_absent;
            }

            ErrorCodes ec = ErrorCodes.NoError;
            Guid session_id = Guid.Empty;
            int count = rawPointsList.Count;
            // One hundredth of the raw record count, at least 2. For 5000 records, progress is
            // reported and window messages are pumped every 50 lines.
            int percent_count = count / 100;
            if (percent_count <= 1)
            {
                percent_count = 2;
            }

            int j = 0;
            List<XyzPoint> xyzPointsList = null;

            try
            {
                // Create makes a new file or empties an existing one.
                using (FileStream fs = new FileStream(fullFileName, FileMode.Create))
                {
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        ec = GetXyzData(rawPointsList, AxDataKind.DRVASS, out xyzPointsList);
                        if (ec != ErrorCodes.NoError)
                        {
                            return ec;
                        }

                        count = xyzPointsList.Count;
                        if (count <= 2)
                        {
                            return ErrorCodes.Error_file_absent;
                        }
                        // Without a server, no progress session is opened and only the message
                        // pumping remains.
                        if (server != null)
                        {
                            session_id = server.StartOfSession(SessionReasons.ReadFile);
                        }
                        for (int i = 0; i < count; ++i)
                        {
                            sw.WriteLine(String.Format(System.Globalization.NumberFormatInfo.InvariantInfo,
                                    "{0:F4} {1:F4} {2:F4}",
                                    xyzPointsList[i].x,
                                    xyzPointsList[i].y,
                                    xyzPointsList[i].z
                                    ));
                            ++j;
                            if (j >= percent_count)
                            {
                                j = 0;
                                if (server != null)
                                {
                                    server.UpdateSessionState(session_id, (UInt32)count, (UInt32)i);
                                }
                                NcApplication.DoEvents();
                            }
                        }

                        if (server != null)
                        {
                            server.EndOfSession(session_id);
                        }
                        sw.Flush();
                        sw.Close();

                    }
                    fs.Close();
                }

            }
            catch
            {
                if (server != null)
                {
                    server.EndOfSession(session_id);
                }
                return ErrorCodes.Error_file_write;
            }

            return ErrorCodes.NoError;
        }
        #endregion
        /// <summary>
        /// Reads the controller's current measurement buffer in blocks and parses it into
        /// rawPointsList. It requires a server, a successful GetMeasInfo, a state other than Ready
        /// and a non-empty buffer; otherwise it returns BadArgs. A block that still fails after the
        /// retries ends the reading. A failure within the first block gives TransferError. A later
        /// failure keeps the data read so far, cuts cur_meas_size to it, and reports
        /// OperationResultIncomplete when parsing succeeds.
        /// </summary>
        public override ErrorCodes ReadMeasure(FilterSettings filter)
        {
            if (rawPointsList == null)
            {
                rawPointsList = new List<DiagPointData_t>();
            }
            if (rawPointsList == null)
            {
                return ErrorCodes.BadArgs;
            }
            Clear();

            _kg_data = null;

            if (server == null
                || server.NcFunctions.GetMeasInfo(out rawMeasInfo) != ErrorCodes.NoError
                || rawMeasInfo.meas_state == DiagMeasureState.Ready
                || rawMeasInfo.cur_meas_size == 0
                )
            {
                return ErrorCodes.BadArgs;
            }

            byte[] data = new byte[rawMeasInfo.cur_meas_size];
            ErrorCodes ec = ErrorCodes.NoError;

            Int32 iReadBufferSize = PcNcConstants.FileBufferSize;
            // Example: 10000 bytes with a buffer size of 4096 give 3 blocks of 4096, 4096 and 1808
            // bytes. The last size comes from the shortening below.
            Int32 iBlocks = (Int32)Math.Ceiling((double)rawMeasInfo.cur_meas_size / iReadBufferSize);
            int cur_pos = 0;

            int inc_size = iReadBufferSize;

            int read_size = 0;
            Guid sesId = Guid.Empty;

            int j = 0;
            const int percent_size = 100;

            const int tryes = 5;

            sesId = server.StartOfSession(SessionReasons.SesDiag);
            try
            {
                for (int iBlock = 0; iBlock < iBlocks; iBlock++)
                {
                    if (cur_pos >= rawMeasInfo.cur_meas_size)
                    {
                        break;
                    }

                    if (server != null)
                    {
                        server.UpdateSessionState(sesId, (UInt32)iBlocks, (UInt32)iBlock);
                    }

                    inc_size = iReadBufferSize;
                    if ((Int32)rawMeasInfo.cur_meas_size - cur_pos < iReadBufferSize)
                    {
                        inc_size = (Int32)rawMeasInfo.cur_meas_size - cur_pos;
                    }

                    // A failed read is tried again, up to five times; the first good read ends
                    // the tries.
                    if (server != null) for(int ii = 0; ii < tryes; ++ii)
                     {
                            ec = server.NcFunctions.ReadMeasData(cur_pos, inc_size, cur_pos, ref data, out read_size);
                        if (ec != ErrorCodes.NoError)
                        {
                            System.Threading.Thread.Sleep(50);
                            NcApplication.DoEvents();
                        }
                        else
                        {
                            break;
                        }
                    }

                    // After a failure, data is filled only up to cur_pos, because cur_pos advances
                    // only after a good read.
                    if (ec != ErrorCodes.NoError)
                    {
                        if (cur_pos < iReadBufferSize)
                        {
                            break;
                        }
                        else
                        {
                            // The buffer is cut to the bytes read so far and the measurement size
                            // is reduced to match, so the parser sees only data from successful
                            // reads.
                            var new_data = new byte[cur_pos];
                            rawMeasInfo.cur_meas_size = (uint)cur_pos;
                            Array.Copy(data, new_data, cur_pos);
                            data = new_data;
                            ec = ErrorCodes.OperationResultIncomplete;
                            break;
                        }
                    }

                    cur_pos += inc_size;
                    ++j;
                    if (j >= percent_size)
                    {
                        j = 0;
                        NcApplication.DoEvents();
                    }
                }
            }
            finally
            {
                // The session opened above is closed here even if a read throws.
                server.EndOfSession(sesId);

            }


            // Parsing runs on both full and shortened data. An incomplete flag from either the
            // read or the parse makes the whole result OperationResultIncomplete; any other parse
            // failure becomes TransferError.
            switch (ec)
            {
                case ErrorCodes.NoError:
                case ErrorCodes.OperationResultIncomplete:
                    {
                        ErrorCodes ec_read = ReadMeasureFromNc(data, filter);
                        switch (ec_read)
                        {
                            case ErrorCodes.NoError:
                            case ErrorCodes.OperationResultIncomplete:
                                {
                                    if (ec == ErrorCodes.OperationResultIncomplete || ec_read == ErrorCodes.OperationResultIncomplete)
                                    {
                                        return ErrorCodes.OperationResultIncomplete;
                                    }
                                    return ErrorCodes.NoError;
                                }
                            default:
                                return ErrorCodes.TransferError;
                        }


                    }
                default:
                    return ErrorCodes.TransferError;
            }
        }



        /// <summary>
        /// Parses raw bytes after dropping any Kg data. A parse error still counts as partial
        /// success when PointsList already holds points, giving OperationResultIncomplete; with no
        /// points it gives TransferError.
        /// </summary>
        public override ErrorCodes ReadMeasureFromNc(byte[] data, FilterSettings filter)
        {
            _kg_data = null;
            var ec = InternalReadMeasureFromNc(data, filter);
            if (ec != ErrorCodes.NoError)
            {
                if (PointsList != null && PointsList.Count > 0)
                {
                    return ErrorCodes.OperationResultIncomplete;
                }

                return ErrorCodes.TransferError;
            }

            return ec;
        }

        /// <summary>
        /// Decodes a byte stream of records, each a header followed by a payload chosen by the
        /// header's type, and appends them to rawPointsList. A header or payload that fails to read
        /// ends parsing with TransferError, and records added before that stay in the list.
        /// Progress goes to a server session that the finally block closes on every exit.
        /// </summary>
        public virtual ErrorCodes InternalReadMeasureFromNc(byte[] data, FilterSettings filter)
        {
            if (server == null || rawPointsList == null
                || data == null || data.Length == 0
                )
            {
                return ErrorCodes.BadArgs;
            }

            NcSensorDataHelper sensorHelper = null;

            int iDataSize = data.Length;
            Int32 iOffset = 0;
            Guid sesId = Guid.Empty;
            ErrorCodes ec = ErrorCodes.NoError;
            DiagPointData_t RawPoint;

            AbstractAxis act_axis = null;

            try
            {
                // The sensor helper is connected and disconnected before parsing. Only its Sensors
                // list is read later, when Sensor records supply a sensorIndex.
                sensorHelper = new NcSensorDataHelper();

                ec = sensorHelper.Connect(server);
                if (ec != ErrorCodes.NoError)
                {
                    return ec;
                }

                sensorHelper.Disconnect();
            }
            catch
            {
                return ErrorCodes.TransferError;
            }

            sesId = server.StartOfSession(SessionReasons.SesDiag_Read);

            Int32 counter = 0;
            // Progress is sent every iDataSize / 100 records, at least 2. The interval counts
            // records even though it is derived from the byte size, and the offset reported is in
            // bytes.
            Int32 iBlocks = iDataSize / 100;
            if (iBlocks <= 1)
            {
                iBlocks = 2;
            }
            int i = 0;
            double discr = 0;
            string txt = "";

            try
            {
                while (iOffset < iDataSize)
                {
                    counter++;
                    try
                    {
                        RawPoint = new DiagPointData_t();
                        // iOffset is passed by reference to each NcRead, and the loop ends once it
                        // reaches the data size.
                        if (RawPoint.header.NcRead(data, ref iOffset) == false)
                        {
                            return ErrorCodes.TransferError;
                        }

                        switch (RawPoint.header.data_type)
                        {
                            case DiagDataType.DbgNc:
                                {
                                    if (RawPoint.dbgNcData.NcRead(data, ref iOffset) == false)
                                    {
                                        return ErrorCodes.TransferError;
                                    }
                                    rawPointsList.Add(RawPoint);
                                    break;
                                }
                            case DiagDataType.DbgSoftPlc:
                                {
                                    if (RawPoint.dbgSoftPlcData.NcRead(data, ref iOffset) == false)
                                    {
                                        return ErrorCodes.TransferError;
                                    }
                                    rawPointsList.Add(RawPoint);
                                    break;
                                }
                            case DiagDataType.DbgEthercat:
                                {
                                    if (RawPoint.dbgEthercatData.NcRead(data, ref iOffset) == false)
                                    {
                                        return ErrorCodes.TransferError;
                                    }
                                    rawPointsList.Add(RawPoint);
                                    break;
                                }
                            case DiagDataType.DbgDrvData:
                                {
                                    if (RawPoint.dbgDrvData.NcRead(data, ref iOffset) == false)
                                    {
                                        return ErrorCodes.TransferError;
                                    }
                                    rawPointsList.Add(RawPoint);
                                    break;
                                }
                            case DiagDataType.AxisPoint:
                                {
                                    if (RawPoint.ax_data.NcRead(data, ref iOffset) == false)
                                    {
                                        return ErrorCodes.TransferError;
                                    }
                                    // An axis that the filter disables is still read, so the
                                    // offset stays in step, but it is not stored. Axes beyond the
                                    // end of the filter's list are kept.
                                    if (filter != null && filter.Axes != null && filter.Axes.Count > RawPoint.ax_data.axIndex
                                       && filter.Axes[(int)RawPoint.ax_data.axIndex].Enabled == false
                                        )
                                    {
                                        break;
                                    }

                                    // The discretizations of the server's axis with the same index
                                    // are copied into the record, so later scaling in GetXyData
                                    // and GetXyzData uses them. Without such an axis, the fields
                                    // are left as read.
                                    act_axis = server.AxesList.GetAt((int)RawPoint.ax_data.axIndex);
                                    if (act_axis != null)
                                    {
                                        RawPoint.ax_data.pos_discr = act_axis.PosDiscr;
                                        RawPoint.ax_data.vel_discr = act_axis.VelDiscr;
                                        RawPoint.ax_data.acc_discr = act_axis.AccDiscr;
                                    }
                                    rawPointsList.Add(RawPoint);
                                    break;
                                }
                            case DiagDataType.ChanState:
                                {
                                    if (RawPoint.ch_data.NcRead(data, ref iOffset) == false)
                                    {
                                        return ErrorCodes.TransferError;
                                    }
                                    rawPointsList.Add(RawPoint);
                                    break;
                                }
                            case DiagDataType.IpoState:
                                {
                                    if (RawPoint.ipo_data.NcRead(data, ref iOffset) == false)
                                    {
                                        return ErrorCodes.TransferError;
                                    }
                                    rawPointsList.Add(RawPoint);
                                    break;
                                }
                            case DiagDataType.FilePos:
                                {
                                    if (RawPoint.fp_data.NcRead(data, ref iOffset) == false)
                                    {
                                        return ErrorCodes.TransferError;
                                    }
                                    rawPointsList.Add(RawPoint);
                                    break;
                                }
                            case DiagDataType.IpoCmd:
                                {
                                    if (RawPoint.cmd_data.NcRead(data, ref iOffset) == false)
                                    {
                                        return ErrorCodes.TransferError;
                                    }
                                    rawPointsList.Add(RawPoint);
                                    break;
                                }
                            case DiagDataType.User:
                                {
                                    if (RawPoint.user_data.NcRead(data, ref iOffset) == false)
                                    {
                                        return ErrorCodes.TransferError;
                                    }
                                    rawPointsList.Add(RawPoint);
                                    break;
                                }
                            case DiagDataType.IpdData:
                                {
                                    if (RawPoint.ipd_data.NcRead(data, ref iOffset) == false)
                                    {
                                        return ErrorCodes.TransferError;
                                    }
                                    rawPointsList.Add(RawPoint);
                                    break;
                                }
                            case DiagDataType.Sensor:
                                {
                                    if (RawPoint.sensor_data.NcRead(data, ref iOffset) == false)
                                    {
                                        return ErrorCodes.TransferError;
                                    }
                                    // The sensor's own conversion gives the typed value; when the
                                    // conversion reports failure, the raw integer is used as it
                                    // is.
                                    if (sensorHelper.Sensors[(int)RawPoint.sensor_data.sensorIndex].GetTypedValueDouble(RawPoint.sensor_data.sint32_value, out discr, out txt))
                                    {
                                        RawPoint.sensor_data.typed_value = discr;
                                    }
                                    else
                                    {
                                        RawPoint.sensor_data.typed_value = RawPoint.sensor_data.sint32_value;
                                    }
                                    rawPointsList.Add(RawPoint);
                                    break;
                                }
                            default:
                                {
                                    // A record of unknown type is skipped by its declared length
                                    // and logged with the record counter, so the records after it
                                    // can still be read.
                                    iOffset += RawPoint.header.data_len;
                                    System.Diagnostics.Trace.WriteLine("LabNcMeasure::ReadMeasureFromNc - error, counter = " + counter.ToString());
                                    break;
                                }
                        }
                    }
                    catch
                    {
                        ec = ErrorCodes.TransferError;
                        break;
                    }

                    if (ec != ErrorCodes.NoError)
                    {
                        break;
                    }
                    i++;
                    if (i >= iBlocks)
                    {
                        i = 0;
                        server.UpdateSessionState(sesId, (UInt32)iDataSize, (UInt32)iOffset);
                        NcApplication.DoEvents();
                    }
                }
            }
            finally
            {
                server.EndOfSession(sesId);
            }

            return ec;
        }

        /// <summary>
        /// A missing file returns Error_file_absent; otherwise the whole text is passed to
        /// ReadKgMeasure.
        /// </summary>
        public virtual ErrorCodes ReadKgFile(string filename)
        {
            if (!File.Exists(filename))
            {
                return ErrorCodes.Error_file_absent;
            }

            var kg_text = File.ReadAllText(filename);

            return ReadKgMeasure(kg_text);
        }

        /// <summary>
        /// Parses Kg text into _kg_data and turns each sample into two axis records with the same
        /// timestamp: axis 0 from d1 and axis 1 from d2. This lets the circle code treat Kg data
        /// like a controller measurement. rawMeasInfo is filled to describe a finished time
        /// measurement whose size is the number of samples. A parse failure gives
        /// Error_file_absent, no samples gives Error_no_data, and an exception gives
        /// ExceptionError.
        /// </summary>
        public virtual ErrorCodes ReadKgMeasure(string content)
        {
            try
            {
                if (KgHandler.ParseKg(content, out _kg_data) != 0)
                {
                    return ErrorCodes.Error_file_absent;
                }

                if (_kg_data.PointsList == null || _kg_data.PointsList.Count <= 0)
                {
                    return ErrorCodes.Error_no_data;
                }

                if (rawPointsList == null)
                {
                    rawPointsList = new List<DiagPointData_t>();
                }
                if (rawPointsList == null)
                {
                    return ErrorCodes.BadArgs;
                }
                Clear();

                // At 100 mks per tick, a sample at 2500 mks gets tick_count 25.
                rawMeasInfo.tick_value = 100; // mks
                rawMeasInfo.max_meas_size = (uint)_kg_data.PointsList.Count;
                rawMeasInfo.cur_meas_size = (uint)_kg_data.PointsList.Count;
                rawMeasInfo.meas_state = DiagMeasureState.End;
                rawMeasInfo.meas_control = DiagMeasureControl.Stop;
                rawMeasInfo.meas_kind = DiagMeasureKind.Time;
                rawMeasInfo.meas_data_type = DiagDataType.AxisPoint;

                int i = 0;
                KgPointData pt;

                DiagPointData_t rawPt1;
                DiagPointData_t rawPt2;

                // Kg coordinates are stored as integer counts of 1e-5, rounded to the nearest
                // 0.00001.
                double pos_discr = 1e-5; // разрешение координаты [ед/дискрету]
                double vel_discr = 1e-4;

                double x_prev = 0;
                double y_prev = 0;
                double x_vel = 0;
                double y_vel = 0;

                double d1 = 0;
                double d2 = 0;
                UInt64 mks = 0;

                for (i = 0; i < _kg_data.PointsList.Count; ++i)
                {
                    pt = _kg_data.PointsList[i];
                    d1 = pt.d1;
                    d2 = pt.d2;
                    mks = pt.timestamp_mks;

                    rawPt1 = new DiagPointData_t();
                    rawPt1.header.tick_count = (UInt32)(mks / rawMeasInfo.tick_value);
                    rawPt1.header.rel_time_mks = (UInt32)mks;
                    rawPt1.header.data_len = 12;
                    rawPt1.header.data_type = DiagDataType.AxisPoint;
                    rawPt1.ax_data.axIndex = 0;
                    // For example, d1 = 12.345678 is stored as 1234568 counts, which pos_discr
                    // scales back to 12.34568.
                    rawPt1.ax_data.axDrPos = (Int32)Math.Round(d1 / pos_discr);
                    rawPt1.ax_data.pos_discr = pos_discr;
                    rawPt1.ax_data.vel_discr = vel_discr;


                    rawPt2 = new DiagPointData_t();
                    rawPt2.header.tick_count = (UInt32)(mks / rawMeasInfo.tick_value);
                    rawPt2.header.rel_time_mks = (UInt32)mks;
                    rawPt2.header.data_len = 12;
                    rawPt2.header.data_type = DiagDataType.AxisPoint;
                    rawPt2.ax_data.axIndex = 1;
                    rawPt2.ax_data.axDrPos = (Int32)Math.Round(d2 / pos_discr);
                    rawPt2.ax_data.pos_discr = pos_discr;
                    rawPt2.ax_data.vel_discr = vel_discr;

                    if (i != 0)
                    {

                        // Velocity is in units per second, taken from the change since the
                        // previous sample, and stored in counts of 1e-4. A change of 0.01 over
                        // 1000 mks is 10 per second, or 100000 counts. The first sample, and any
                        // sample with a zero gap, get no velocity set.
                        if (pt.delta_time_mks > 0)
                        {
                            x_vel = (pt.d1 - x_prev) * 1000000 / pt.delta_time_mks;
                            y_vel = (pt.d2 - y_prev) * 1000000 / pt.delta_time_mks;
                            rawPt1.ax_data.axDrVel = (Int32)(x_vel / vel_discr);
                            rawPt2.ax_data.axDrVel = (Int32)(y_vel / vel_discr);

                        }

                    }
                    rawPointsList.Add(rawPt1);
                    rawPointsList.Add(rawPt2);
                    x_prev = pt.d1;
                    y_prev = pt.d2;
                }

                // The last sample's timestamp is taken as the total measuring time.
                // PreparePointsForCircDiag uses it to choose the Kg branch and to spread the angle
                // over time.
                _kg_data.AllMeasTimeMks = mks;

            }
            catch
            {
                return ErrorCodes.ExceptionError;
            }
            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Prepares circle-test points from raw records: it builds XY data for the two axes, thins
        /// it in time, drops repeats, centres it and sets each point's direction. With Kg data of
        /// positive duration, the centre comes from the measured coordinates, the command circle
        /// may be replaced by an ideal one, and the direction comes from the Kg data. Otherwise the
        /// centre and direction are both found from the command coordinates. Failures return a code
        /// with a message for display, and radius_mm is the fitted radius.
        /// </summary>
        public static Tuple<ErrorCodes, string> PreparePointsForCircDiag(
            List<DiagPointData_t> rawPointsList, KgMeasData kg_data,
            int ax_x_index, int ax_y_index, bool use_enc,
            uint del_rem_pt_percent,
            out List<CircleXyPoint> xyPointsList, out double radius_mm)
        {
            radius_mm = 0;
            xyPointsList = null;
            // Negative indexes are rejected before they are cast to uint for GetXyData.
            if (ax_x_index < 0 || ax_y_index < 0)
            {
                return new Tuple<ErrorCodes, string>(ErrorCodes.BadArgs, "Не определены оси для показа");
            }
            if (rawPointsList == null || rawPointsList.Count <= 0)
            {
                return new Tuple<ErrorCodes, string>(ErrorCodes.BadArgs, "Нет данных для показа");
            }

            try
            {
                if (GetXyData(rawPointsList, (uint)ax_x_index, (uint)ax_y_index,
                    use_enc, out xyPointsList) != ErrorCodes.NoError)
                {
                    return new Tuple<ErrorCodes, string>(ErrorCodes.BadArgs, "Нет данных для показа");
                }

                // At least four points are needed, which matches the minimum of NormalizeXyData.
                if (xyPointsList.Count <= 3)
                {
                    return new Tuple<ErrorCodes, string>(ErrorCodes.BadArgs, "Нет данных для показа");
                }

                // Each of these steps replaces the list only when it succeeds; otherwise
                // processing continues with the list as it was.
                RangeXyData(ref xyPointsList);
                RemoveDoubleXyData(ref xyPointsList);

                int i = 0;


                if (kg_data != null && kg_data.AllMeasTimeMks > 0)
                {
                    if (NormalizeXyData(ref xyPointsList, false, del_rem_pt_percent, out radius_mm) != ErrorCodes.NoError)
                    {
                        return new Tuple<ErrorCodes, string>(ErrorCodes.BadArgs, "Не удалось определить параметры окружности");
                    }

                    // When the Kg data has no nominal path elements, a positive mean radius and a
                    // swept angle, the command coordinates are replaced by a circle of the fitted
                    // radius. Its angle grows linearly with time, starting from StartingAngle.
                    if (kg_data.NomPathElemCount == 0 && kg_data.MeanRadius > 0 && kg_data.MeasuringAngle != kg_data.StartingAngle)
                    {
                        // The factor is in degrees per microsecond. A start of 0, a measuring
                        // angle of 360 and 2000000 mks give 0.00018, so a point at 500000 mks sits
                        // at 90 degrees, which is (0, radius_mm).
                        double k = (kg_data.MeasuringAngle - kg_data.StartingAngle) / kg_data.AllMeasTimeMks;

                        for (i = 0; i < xyPointsList.Count; ++i)
                        {
                            CircleXyPoint pt = xyPointsList[i];
                            double angle_grad;
                            angle_grad = kg_data.StartingAngle + k * pt.time_mks;
                            double angle_rad = angle_grad * 2 * Math.PI / 360;

                            pt.x_cmd = (radius_mm * Math.Cos(angle_rad));
                            pt.y_cmd = (radius_mm * Math.Sin(angle_rad));
                        }
                    }


                    // Off leaves the directions as they are. CW sets CW on every point, and any
                    // other value sets CCW.
                    if (kg_data.Direction != SpindelMotionDirection.Off)
                    {
                        CircleXyPoint.Direction dir = CircleXyPoint.Direction.Unknown;
                        if (kg_data.Direction == SpindelMotionDirection.CW)
                        {
                            dir = CircleXyPoint.Direction.CW;
                        }
                        else
                        {
                            dir = CircleXyPoint.Direction.CCW;
                        }
                        int count = xyPointsList.Count;
                        for (i = 0; i < count; ++i)
                        {
                            xyPointsList[i].dir = dir;
                        }
                    }



                }
                else
                {
                    // Without Kg timing, the fit uses the command coordinates, and the direction
                    // must then be found from them by SetXyClockWise.
                    if (NormalizeXyData(ref xyPointsList, true, del_rem_pt_percent, out radius_mm) != ErrorCodes.NoError)
                    {
                        return new Tuple<ErrorCodes, string>(ErrorCodes.BadArgs, "Не удалось определить параметры окружности");
                    }


                    if (SetXyClockWise(ref xyPointsList) != ErrorCodes.NoError)
                    {
                        return new Tuple<ErrorCodes, string>(ErrorCodes.BadArgs, "Не удалось определить направление движения по окружности");
                    }
                }

            }

            catch
            {
                return new Tuple<ErrorCodes, string>(ErrorCodes.ExceptionError, "Исключение при обработке данных");
            }

            return new Tuple<ErrorCodes, string>(ErrorCodes.NoError, "");
        }


    }

}
