/*
 * Tracks a cursor on a plotted measurement and tells listeners through three events when its
 * position, visibility or active state changes. A cursor is either tied to the points of one
 * signal or free on the time axis. The constructor picks the kind from whether a signal is given,
 * and for a signal with points it starts on the first point. SetNewPosition maps a tick or
 * microsecond value to a point, and SetNearPoint steps by point index. Both copy the chosen
 * point's tick and time into the cursor, so point, Tick and TimeInMks stay in step before
 * UpdateCursorPos is raised. GetMeasureTime reads the position back in ticks or microseconds,
 * depending on the signal's TimeTick flag.
 */
using EvvaVo;
using System;
using System.Drawing;

namespace EvvaVo
{
    public class AbstractGraphicCursor
    {
        /// <summary>
        /// Both constructor branches replace None. If Kind is later set back to None,
        /// SetNewPosition and SetNearPoint both return false.
        /// </summary>
        protected CursorKind kind = CursorKind.None;

        /// <summary>
        /// Point of the signal that the cursor sits on. It is null when the signal has no points,
        /// when reading the list failed, or when a lookup in SetNewPosition found nothing.
        /// </summary>
        protected AbstractMeasPoint point;

        protected AbstractGraphicSignal signal;

        protected bool isActive;

        protected bool isVisible;

        /// <summary>
        /// Cursor position in microseconds, kept next to tick. GetMeasureTime reports one or the
        /// other, depending on the signal's TimeTick flag.
        /// </summary>
        protected double time_in_mks;

        protected uint tick;

        public event EventHandler<EventArgs> UpdateCursorPos;

        public event EventHandler<EventArgs> CursorVisibleChanged;

        public event EventHandler<EventArgs> CursorActiveChanged;

        /// <summary>
        /// A null signal gives a TimePoints cursor with no point; any other signal gives a
        /// SignalPoints cursor.
        /// </summary>
        public AbstractGraphicCursor(AbstractGraphicSignal signal)
        {
            this.signal = signal;

            if (this.signal != null)
            {
                kind = CursorKind.SignalPoints;

                // A null meas_signal or any other failure while reading the list is logged and
                // leaves point null, so the error does not escape the constructor.
                try
                {
                    if (this.signal.meas_signal.pointList == null ||
                        this.signal.meas_signal.pointList.Count <= 0)
                    {
                        point = null;
                    }
                    else
                    {
                        point = this.signal.meas_signal.pointList[0];
                        tick = point.tick_count;
                        time_in_mks = point.rel_time_mks;
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                    point = null;
                }
            }
            else
            {
                kind = CursorKind.TimePoints;
            }
        }

        public void DestroyData()
        {
        }

        /// <summary>
        /// Exceptions thrown by subscribers are logged and swallowed, so a failing handler cannot
        /// undo a position that has already been stored.
        /// </summary>
        public void OnUpdatePosition()
        {
            try
            {
                if (UpdateCursorPos != null)
                {
                    UpdateCursorPos(this, new EventArgs());
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        public AbstractGraphicSignal Signal
        {
            get
            {
                return signal;
            }
        }

        public bool IsActive
        {
            get
            {
                return isActive;
            }
            // CursorActiveChanged is raised on every assignment, even when the value does not
            // change.
            set
            {
                isActive = value;

                try
                {
                    if (CursorActiveChanged != null)
                    {
                        CursorActiveChanged(this, new EventArgs());
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }

        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            // The visibility event fires before the cursor is deactivated, so its handlers still
            // see the old IsActive. Hiding the cursor then also fires CursorActiveChanged.
            set
            {
                isVisible = value;

                try
                {
                    if (CursorVisibleChanged != null)
                    {
                        CursorVisibleChanged(this, new EventArgs());
                    }

                    if (!value)
                    {
                        //делаем курсор неактивным, если он становится невидимым
                        IsActive = false;
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Setting Point directly neither updates Tick and TimeInMks nor raises UpdateCursorPos.
        /// </summary>
        public AbstractMeasPoint Point
        {
            get
            {
                return point;
            }
            set
            {
                point = value;
            }
        }

        public CursorKind Kind
        {
            get
            {
                return kind;
            }
            set
            {
                kind = value;
            }
        }

        public double TimeInMks
        {
            get
            {
                return time_in_mks;
            }
            set
            {
                time_in_mks = value;
            }
        }

        public uint Tick
        {
            get
            {
                return tick;
            }
            set
            {
                tick = value;
            }
        }

        /// <summary>
        /// Returns false with 0 when there is no signal or graphic measure, so a cursor built
        /// without a signal always returns false here.
        /// </summary>
        public bool GetMeasureTime(out double measure_time)
        {
            measure_time = 0;

            if (signal == null || signal.measureGraphicData == null)
            {
                return false;
            }

            if (signal.measureGraphicData.TimeTick)
            {
                measure_time = this.tick;
            }
            else
            {
                measure_time = this.time_in_mks;
            }

            return true;
        }

        /// <summary>
        /// measure_time is in ticks when TimeTick is set and in microseconds otherwise. The method
        /// returns false and leaves all state untouched when there is no signal or the signal has
        /// no points.
        /// </summary>
        public bool SetNewPosition(double measure_time)
        {
            if (signal == null || signal.meas_signal == null ||
                signal.meas_signal.pointList == null || signal.meas_signal.pointList.Count <= 0 ||
                signal.measureGraphicData == null)
            {
                return false;
            }

            AbstractMeasPoint meas_point = null;
            AbstractMeasureSignal meas_signal = signal.meas_signal;
            int pts_count = meas_signal.pointList.Count;

            // A value at or below zero goes straight to the first point. If the lookup returns
            // null, the cursor clamps to the last point when the value is at or past the signal's
            // maximum, and to the first point otherwise, so a SignalPoints cursor always ends on a
            // point. Example: with max_tick_count 500, a request for 800 that finds no point lands
            // on the last point.
            if (Kind == CursorKind.SignalPoints)
            {
                if (signal.measureGraphicData.TimeTick)
                {
                    if (measure_time <= 0)
                    {
                        meas_point = meas_signal.pointList[0];
                    }
                    else
                    {
                        meas_point = meas_signal.GetPointForTick((uint)measure_time);
                    }

                    if (meas_point == null)
                    {
                        if (measure_time >= meas_signal.max_tick_count)
                        {
                            meas_point = meas_signal.pointList[pts_count - 1];
                        }
                        else
                        {
                            meas_point = meas_signal.pointList[0];
                        }
                    }
                }
                else
                {
                    if (measure_time <= 0)
                    {
                        meas_point = meas_signal.pointList[0];
                    }
                    else
                    {
                        meas_point = meas_signal.GetPointForTime((uint)measure_time);
                    }

                    if (meas_point == null)
                    {
                        if (measure_time >= meas_signal.max_rel_time_mks)
                        {
                            meas_point = meas_signal.pointList[pts_count - 1];
                        }
                        else
                        {
                            meas_point = meas_signal.pointList[0];
                        }
                    }
                }
            }
            else if (Kind == CursorKind.TimePoints)
            {
                if (signal.measureGraphicData.TimeTick)
                {
                    if (measure_time > 0)
                    {
                        meas_point = meas_signal.GetPointForTick((uint)measure_time);
                        Tick = (uint)measure_time;
                    }
                    else
                    {
                        meas_point = meas_signal.GetPointForTick(0);
                        Tick = 0;
                    }
                }
                else
                {
                    if (measure_time > 0)
                    {
                        meas_point = meas_signal.GetPointForTime(measure_time);
                    }
                    else
                    {
                        meas_point = meas_signal.GetPointForTime(0);
                    }
                    TimeInMks = measure_time;
                }
            }
            else
            {
                return false;
            }

            Point = meas_point;

            //данные курсора должны соответсвовать данным точки измерения, 
            //чтобы их можно было корректно отображать
            if (Point != null)
            {
                Tick = Point.tick_count;
                TimeInMks = Point.rel_time_mks;
            }
            // Raised even when the position did not change, unlike in SetNearPoint.
            OnUpdatePosition();
            return true;
        }

        /// <summary>
        /// Moves a SignalPoints cursor one point forward or back, clamped to both ends of the list.
        /// Without a current point it steps from the first point. Example: with 10 points and the
        /// cursor on the last one, a forward step stays on it and no event is raised, but true is
        /// still returned.
        /// </summary>
        public bool SetNearPoint(bool bNext)
        {
            if (Kind != CursorKind.SignalPoints)
            {
                return false;
            }

            if (signal == null || signal.meas_signal == null ||
                signal.meas_signal.pointList == null || signal.meas_signal.pointList.Count <= 0 ||
                signal.measureGraphicData == null)
            {
                return false;
            }

            AbstractMeasPoint meas_point = null;
            AbstractMeasureSignal meas_signal = signal.meas_signal;

            int next_ind = 0;
            meas_point = this.point;
            if (meas_point == null)
            {
                meas_point = meas_signal.pointList[0];
            }

            // The list position comes from the point's own index field, so that field must match
            // the point's place in pointList for the step to reach its neighbour.
            next_ind = (int)(meas_point.index);

            if (bNext)
            {
                next_ind++;
            }
            else
            {
                next_ind--;
            }

            if (next_ind < 0)
            {
                next_ind = 0;
            }
            if (next_ind >= meas_signal.pointList.Count)
            {
                next_ind = meas_signal.pointList.Count - 1;
            }

            meas_point = meas_signal.pointList[next_ind];
            if (Point == meas_point && Tick == meas_point.tick_count && TimeInMks == meas_point.rel_time_mks)
            {
            }
            else
            {
                Point = meas_point;
                Tick = meas_point.tick_count;
                TimeInMks = meas_point.rel_time_mks;
                OnUpdatePosition();
            }

            return true;
        }
    }
}
