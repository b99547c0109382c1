/*
 * Maps a measurement's signals and time cursors onto a rectangular oscilloscope drawing area and
 * converts between image pixels, local plot coordinates and time. CreateGraphics builds the lists,
 * the map and the axis pen. SetMeasure then wraps each non-null signal of the axes, channels and
 * calculated map, plus three signals from each sensor, in a graphic signal. It indexes each
 * wrapper by its measured signal and calls RecalcSelf to find the overall time range in ticks or
 * in relative microseconds. SetMainRect fixes the pixel frame that the conversion methods read,
 * while hor_koeff and hor_shift set the horizontal scale and offset. The active signal and cursor
 * properties, the visibility helpers and the filters raise change events, log handler exceptions
 * and ask the measure processor to redraw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EvvaVo
{
    /// <summary>
    /// Holds the drawing state for one measurement: graphic wrappers of its signals, time cursors,
    /// pixel frame and time range; the measure processor given to the constructor is asked to
    /// redraw after display changes.
    /// </summary>
    public class AbstractGraphicMeasure
    {
        /// <summary>
        /// Graphic signals in the order SetMeasure creates them; this order sets their index and
        /// decides which signal FindSignalFromImage returns first when several lie under one point.
        /// </summary>
        public AbstractTypedList<AbstractGraphicSignal> signalList = null;
        /// <summary>
        /// Finds the graphic wrapper of a measured signal; SetMeasure fills it together with
        /// signalList, so both hold the same wrappers.
        /// </summary>
        public Dictionary<AbstractMeasureSignal, AbstractGraphicSignal> signalMap = null;
        /// <summary>
        /// Time cursors; CreateGraphics subscribes to its ContentChanged so that added cursors
        /// report visibility changes.
        /// </summary>
        public AbstractTypedList<AbstractGraphicCursor> cursorList = null;

        public AbstractMeasureProcessor measureProc = null;
        public AbstractMeasure measure = null;

        /// <summary>
        /// Pixels per time unit on the horizontal axis; every time/pixel conversion below
        /// multiplies or divides by it.
        /// </summary>
        public double hor_koeff = 1.0;
        public Color oscBackColor           = Color.DarkGreen;          // фоновый цвет

        /// <summary>
        /// Created by CreateGraphics only when null and disposed in DestroyGraphics.
        /// </summary>
        public Pen oscCoordScalePen         = null;                     // перо для оси координат    
        public float oscCoordScalePen_Width = 1;                        // толщина пера для оси координат    
        public double oscCoordScalePen_HorRelShift = 0.0;               // горизонтальный относительный сдвиг оси координат
        /// <summary>
        /// With 1.0 the horizontal axis line sits at pix_top + pix_height, the bottom edge of the
        /// frame (see SetMainRect).
        /// </summary>
        public double oscCoordScalePen_VertRelShift = 1.0;              // вертикальный относительный сдвиг оси координат
        
        public float oscFrameMargin = 20;                               // предельный отступ до окна по всем сторонам    

        public float oscSignalsPen_Width = 1;                           // толщина пера для сигналов
        public float oscActSignalsPen_Width = 3;                        // толщина пера для активного сигнала

        public float oscCursorsPen_Width = 1;                           // толщина пера для курсоров
        public float oscActCursorsPen_Width = 3;                        // толщина пера для активного курсора

        // events
        public event EventHandler<ChangeActiveObjectEventArgs> ActiveSignalChanged;
        
        protected AbstractGraphicSignal active_graphSignal  = null;
        /// <summary>
        /// Set to the outgoing signal only when ActiveSignal is cleared and reset when a new signal
        /// becomes active, so it names the signal that was active before the last clearing.
        /// </summary>
        protected AbstractGraphicSignal prev_active_graphSignal = null;

        public AbstractGraphicSignal PrevActiveSignal { get { return prev_active_graphSignal; } }

        public AbstractGraphicSignal ActiveSignal
        {
            get { return active_graphSignal; }
            set
            {
                if (active_graphSignal == value) { return; }
                // Example: with A active, setting null stores A here; setting B afterwards resets
                // this to null.
                if (value != null) { prev_active_graphSignal = null; } else { prev_active_graphSignal = active_graphSignal; }
                // An active signal must be shown, so a hidden one is made visible before it
                // becomes active.
                if (value != null && value.meas_signal != null &&  !value.meas_signal.Visible)
                {
                    value.meas_signal.Visible = true;
                }
                active_graphSignal = value;

                // Handler exceptions are logged and swallowed, so a failing subscriber cannot
                // interrupt a change that is already stored.
                try
                {
                    if (ActiveSignalChanged != null)
                    {
                        ActiveSignalChanged(this, new ChangeActiveObjectEventArgs(active_graphSignal));
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }

        public event EventHandler<ChangeActiveCursorEventArgs> ActiveCursorChanged;
        protected AbstractGraphicCursor active_graphCursor = null;
        public AbstractGraphicCursor ActiveCursor
        {
            get { return active_graphCursor; }
            set
            {
                if (active_graphCursor == value) { return; }

                // Only the active cursor is subscribed to UpdateCursorPos; the handler moves from
                // the old cursor to the new one, so moves of other cursors are never propagated.
                if (active_graphCursor != null)
                {
                    active_graphCursor.UpdateCursorPos -= new EventHandler<EventArgs>(active_graphCursor_UpdateCursorPos);
                }

                active_graphCursor = value;

                if (active_graphCursor != null)
                {
                    active_graphCursor.UpdateCursorPos += new EventHandler<EventArgs>(active_graphCursor_UpdateCursorPos);
                    // As with ActiveSignal, activating a hidden cursor shows it.
                    if (!active_graphCursor.IsVisible)
                    {
                        active_graphCursor.IsVisible = true;
                    }
                }

                try
                {
                    if (ActiveCursorChanged != null)
                    {
                        ActiveCursorChanged(this, new ChangeActiveCursorEventArgs(active_graphCursor));
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }


        /// <summary>
        /// In common-cursor mode, copies the active cursor's time to each other cursor that reports
        /// a different time. Returns early when the mode is off, when the sender is not the active
        /// cursor, or when the active cursor reports no time. Example: the active cursor moves to
        /// 1500 while others sit at 1200 and 1500; only the first is moved.
        /// </summary>
        void active_graphCursor_UpdateCursorPos(object sender, EventArgs e)
        {
            AbstractGraphicCursor source_cursor = sender as AbstractGraphicCursor;
            if (source_cursor == null) { return; }

            double ms = 0;
            double ms2 = 0;

            if (!isCommonCursor) { return; }
            if (source_cursor != active_graphCursor) { return; }
            if (!active_graphCursor.GetMeasureTime(out ms)) { return; }

            int count = cursorList.Count;
            for (int i = 0; i < count; i++)
            {
                try
                {
                    // The sender variable is reused as the loop variable; the active cursor is
                    // skipped so it is not repositioned onto itself.
                    source_cursor = cursorList[i];
                    if (source_cursor == active_graphCursor) { continue; }

                    if (source_cursor.GetMeasureTime(out ms2))
                    {
                        // Cursors already at the same time get no SetNewPosition call.
                        if (ms2 != ms)
                        {
                            source_cursor.SetNewPosition(ms);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // An exception on one cursor is logged and the loop goes on with the rest.
                    Logger.LogException(ex);
                }
            }
        }

        /// <summary>
        /// When true the time range uses tick counts; when false it uses relative times in
        /// microseconds (see RecalcSelf).
        /// </summary>
        protected bool isTimeTick = false;

        public event EventHandler<ChangeBoolEventArgs> TimeTickChanged;
        public bool TimeTick
        {
            get { return isTimeTick; }
            set
            {
                // An unchanged value returns at once, with no recompute, redraw or event.
                if (isTimeTick.Equals(value)) { return; }
                isTimeTick = value;
                // RecalcSelf runs before the redraw, so the redraw sees left_time and right_time
                // in the new unit.
                RecalcSelf();
                if (measureProc != null) { measureProc.RedrawContent(RecalcKind.RECALC_NONE); }
                try
                {
                    if (TimeTickChanged != null)
                    {
                        TimeTickChanged(this, new ChangeBoolEventArgs(isTimeTick));
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }

        protected bool isCommonCursor = true;

        public event EventHandler<ChangeBoolEventArgs> IsCommonCursorChanged;
        /// <summary>
        /// Switching on does not align the cursors at once; they follow the next position update of
        /// the active cursor. Like TimeTick, a change also recomputes the time range and redraws.
        /// </summary>
        public bool IsCommonCursor
        {
            get { return isCommonCursor; }
            set
            {
                if (isCommonCursor.Equals(value)) { return; }
                isCommonCursor = value;
                RecalcSelf();
                if (measureProc != null) { measureProc.RedrawContent(RecalcKind.RECALC_NONE); }
                try
                {
                    if (IsCommonCursorChanged != null)
                    {
                        IsCommonCursorChanged(this, new ChangeBoolEventArgs(isCommonCursor));
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }

        protected bool signals_to_front = false;
        public event EventHandler<ChangeBoolEventArgs> SignalsToFrontChanged;

        /// <summary>
        /// Only a redraw follows a change here; the time range is unaffected, so RecalcSelf is not
        /// called.
        /// </summary>
        public bool SignalsToFront
        {
            get { return signals_to_front; }
            set
            {
                if (signals_to_front.Equals(value)) { return; }
                signals_to_front = value;
                if (measureProc != null) { measureProc.RedrawContent(RecalcKind.RECALC_NONE); }
                try
                {
                    if (SignalsToFrontChanged != null)
                    {
                        SignalsToFrontChanged(this, new ChangeBoolEventArgs(signals_to_front));
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogException(ex);
                }
            }
        }

        public byte x_CoordScale_points_for_screen = 5;
        public byte y_CoordScale_points_for_screen = 5;

        /// <summary>
        /// Starts with left above right, an empty range, and keeps these values until RecalcSelf
        /// sees at least one signal.
        /// </summary>
        public uint left_time   = 0xffffffff;
        public uint right_time  = 0;
        /// <summary>
        /// Set by SetSubTimeShift to a copy of hor_shift or to zero.
        /// </summary>
        public double time_shift = 0.0;
        /// <summary>
        /// Time offset added before scaling in GetImageXFromTime and subtracted after scaling in
        /// GetTimeFromImageX.
        /// </summary>
        public double hor_shift     = 0.0;

        /// <summary>
        /// Frame edges in image pixels, set by SetMainRect; local X is measured from pix_left and
        /// local Y from the vertical middle of the frame.
        /// </summary>
        public double pix_left   = 0.0;
        public double pix_top    = 0.0;
        public double pix_right  = 0.0;
        public double pix_bottom = 0.0;

        public double pix_width   = 0.0;
        public double pix_height  = 0.0;

        public double screen_right = 0.0;
        public double screen_bottom = 0.0;

        /// <summary>
        /// Pixel positions of the coordinate axis lines, derived in SetMainRect from the frame and
        /// the relative shifts.
        /// </summary>
        public double x_CoordScale = 0.0;
        public double y_CoordScale = 0.0;

        /// <summary>
        /// Stores the processor only; CreateGraphics must run before SetMeasure, which returns
        /// NullPointer while the lists are null.
        /// </summary>
        public AbstractGraphicMeasure(AbstractMeasureProcessor measureProc)
        {
            this.measureProc = measureProc;
        }

        // получение внутренних координат Image для заданных локальных координат
        public void GetLocalCoordsFromImage(double imgX, double imgY, out double locX, out double locY)
        {
            // Local Y grows upward from the vertical middle of the frame. Example: pix_top 20 and
            // pix_height 200 put the middle at imgY 120, so imgY 70 gives locY 50 and imgY 170
            // gives -50.
            locX = imgX - pix_left;
            locY = pix_top + (pix_height / 2) - imgY;
        }

        public double GetLocalCoordsFromImageX(double imgX)
        {
            return imgX - pix_left;
        }

        public double GetLocalCoordsFromImageY(double imgY)
        {
            return (pix_top + (pix_height / 2) - imgY);
        }

        // получение внешних координат Image для заданных внутренних координат
        public void GetImageFromLocalCoords(double locX, double locY, out double imgX, out double imgY)
        {
            // Inverse of GetLocalCoordsFromImage; the Y mapping is its own inverse, so the same
            // expression serves both directions.
            imgX = locX + pix_left;
            imgY = pix_top + (pix_height / 2) - locY;
        }

        public double GetImageFromLocalCoordsX(double locX)
        {
            return locX + pix_left;
        }

        public double GetImageFromLocalCoordsY(double locY)
        {
            return pix_top + (pix_height / 2) - locY;
        }

        public double GetTimeFromImageX(double imgX)
        {
            try
            {
                // Example: pix_left 20, hor_koeff 0.5, hor_shift 10: imgX 120 gives local 100, 100
                // / 0.5 = 200, minus 10 = 190. A zero hor_koeff gives an infinite or NaN result,
                // since double division does not throw.
                return (GetLocalCoordsFromImageX(imgX) / hor_koeff) - hor_shift;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return 0.0;
            }
        }

        public double GetTimeDeltaFromImageX(double imgXdelta)
        {
            try
            {
                // Deltas leave out pix_left and hor_shift because the offsets cancel in a
                // difference.
                return imgXdelta / hor_koeff;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return 0.0;
            }
        }

        public double GetImageXFromTime(double time)
        {
            try
            {
                // Inverse of GetTimeFromImageX: with the numbers there, time 190 gives (190 + 10)
                // * 0.5 = 100, plus pix_left 20 = 120.
                return GetImageFromLocalCoordsX((time + hor_shift) * hor_koeff);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return 0.0;
            }
        }

        public double GetImageXFromTimeDelta(double time_delta)
        {
            try
            {
                return time_delta * hor_koeff;
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return 0.0;
            }
        }

        // во внутреннюю систему координат
        public void SetMainRect(int widthInPix, int heightInPix)
        {
            // The margin applies on every side. Example: 640 by 480 with margin 20 gives the frame
            // 20..620 by 20..460, so pix_width is 600 and pix_height 440, and the default shifts
            // put the axis origin at (20, 460).
            pix_left     = oscFrameMargin;
            pix_top      = oscFrameMargin;

            screen_right    = widthInPix;
            screen_bottom   = heightInPix;

            pix_right   = screen_right    - oscFrameMargin;
            pix_bottom  = screen_bottom   - oscFrameMargin;

            // A window no larger than twice the margin yields a zero-size frame; the early return
            // leaves x_CoordScale and y_CoordScale at their previous values.
            if (pix_right <= pix_left || pix_bottom <= pix_top)
            {
                pix_width = 0;
                pix_height = 0;
                return;
            }

            pix_width = pix_right - pix_left;
            pix_height = pix_bottom - pix_top;

            x_CoordScale = pix_left + pix_width  * oscCoordScalePen_HorRelShift;
            y_CoordScale = pix_top  + pix_height * oscCoordScalePen_VertRelShift;
        }

        public Color GetColorForSignal(AbstractGraphicSignal signal)
        {
            // Color depends only on the signal type, so signals of one type share a color; null
            // gets black.
            if (signal == null) { return Color.Black; }
            return EnumUtilities.GetSignalTypeColor(signal.SignalType);
        }
        
        /// <summary>
        /// Creates the lists, map and axis pen only where they are missing, so existing contents
        /// survive. Every call adds the cursor-list subscription, which DestroyGraphics removes. If
        /// anything throws, it logs the exception and returns GenericError.
        /// </summary>
        public ErrorCodes CreateGraphics()
        {
            try
            {
                // создаем список курсоров времени
                if (cursorList == null)
                {
                    cursorList = new AbstractTypedList<AbstractGraphicCursor>();
                }

                cursorList.ContentChanged += new EventHandler<ChangeContentEventArgs<AbstractGraphicCursor>>(cursorList_ContentChanged);

                // создаем список со списками графических примитивов для данных
                if (signalList == null)
                {
                    signalList = new AbstractTypedList<AbstractGraphicSignal>();
                }

                if (signalMap == null)
                {
                    signalMap = new Dictionary<AbstractMeasureSignal, AbstractGraphicSignal>();
                }

                // создаем вспомогательные графические объекты
                // ось координат
                if (oscCoordScalePen == null)
                {
                    oscCoordScalePen = new Pen(Color.Green, oscCoordScalePen_Width);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }

        void cursorList_ContentChanged(object sender, ChangeContentEventArgs<AbstractGraphicCursor> e)
        {
            // Added cursors are subscribed to their visibility change and removed ones
            // unsubscribed, so hiding a listed cursor can clear the active one; events without an
            // object are ignored.
            if (e == null || e.obj == null) { return; }
            try
            {
                if (e.added)
                {
                    e.obj.CursorVisibleChanged += new EventHandler<EventArgs>(obj_CursorVisibleChanged);
                }
                else // removed
                {
                    e.obj.CursorVisibleChanged -= new EventHandler<EventArgs>(obj_CursorVisibleChanged);
                }
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        void obj_CursorVisibleChanged(object sender, EventArgs e)
        {
            AbstractGraphicCursor cursor = sender as AbstractGraphicCursor;
            if (cursor == null) { return; }

            // проверяем в этом случае, не является ли данный курсор активным
            if (!cursor.IsVisible && active_graphCursor == cursor)
            {
                active_graphCursor = null; // сбрасываем активный
            }
        }

        protected void DestroyGraphics()
        {
            // Clearing the active cursor and signal through their properties raises their change
            // events and detaches the cursor move handler while the objects still exist. The
            // cursor list is only unsubscribed, not cleared. Afterwards CreateGraphics must run
            // again before SetMeasure can succeed.
            ActiveCursor = null;
            ActiveSignal = null;
            prev_active_graphSignal = null;
            if (cursorList != null)
            {
                cursorList.ContentChanged -= new EventHandler<ChangeContentEventArgs<AbstractGraphicCursor>>(cursorList_ContentChanged);
            }
            if (signalMap != null)
            {
                signalMap.Clear();
                signalMap = null;
            }
            // сигналы
            AbstractGraphicSignal graphSignal = null;
            if (signalList != null)
            {
                for (int i = 0; i < signalList.Count; i++)
                {
                    // Each wrapper gets DestroyData before the list is cleared, because after
                    // Clear the loop could no longer reach them.
                    graphSignal = signalList[i];
                    if (graphSignal != null)
                    {
                        graphSignal.DestroyData();
                    }
                }

                signalList.Clear();
                signalList.DestroyData();
                signalList = null;
            }
            if (oscCoordScalePen != null)
            {
                oscCoordScalePen.Dispose();
                oscCoordScalePen = null;
            }
        }

        public void DestroyData()
        {
            DestroyGraphics();
        }

        /// <summary>
        /// Rebuilds the graphic signals for a new measure and returns RecalcSelf's code. The
        /// measure is stored before the checks, so on NullPointer it stays referenced although no
        /// signals were built.
        /// </summary>
        public ErrorCodes SetMeasure(AbstractMeasure measure)
        {
            // ReleaseMeasure clears the cursor and trace lists and signalMap, and drops the active
            // trace and cursor.
            ReleaseMeasure();
            this.measure = measure;
            if (this.measure == null ||
                this.measure.axesList == null ||
                this.measure.chanList == null ||
                this.measure.nc_signMap == null ||
                signalList == null ||
                signalMap == null)
            {
                return ErrorCodes.NullPointer;
            }

            AbstractGraphicSignal graphSignal = null;
            // A new measure starts without the time shift of the previous one.
            time_shift = 0;

            // общие параметры
            int count = 0;
            int i = 0;
            int k = 0;

            int cnt = 0;

            int m = 0;
            int l = 0;

            // One running counter across all four groups keeps the indices unique, in the order
            // axes, channels, calculated signals, sensors; two axis signals and one channel signal
            // get 0, 1 and 2.
            int indexSignal = 0;

            // оси
            AbstractMeasureAxis axis = null;

            count = this.measure.axesList.GetCount();
            for (i = 0; i < count; i++)
            {
                // получаем ось
                if (this.measure.axesList.GetAt(i, ref axis) == ErrorCodes.NoError && axis != null)
                {
                    // если у оси есть сигналы
                    if (axis.signalList != null && axis.signalList.Count > 0)
                    {
                        foreach (AbstractMeasureSignal signal in axis.signalList)
                        {
                            if (signal != null)
                            {
                                graphSignal = new AbstractGraphicSignal(this, signal, indexSignal);
                                indexSignal += 1;
                                signalList.Add(graphSignal);
                                // Dictionary.Add throws when the measured signal is already a key,
                                // and nothing here catches it, so a measured signal may appear
                                // only once across all groups.
                                signalMap.Add(graphSignal.meas_signal, graphSignal);
                                graphSignal.SetPen(GetColorForSignal(graphSignal), oscSignalsPen_Width);
                            }
                        }
                    }
                }
            }

            // каналы
            AbstractMeasureChannel chan = null;

            cnt = this.measure.chanList.GetCount();
            for (m = 0; m < cnt; m++)
            {
                // получаем канал
                if (this.measure.chanList.GetAt(m, ref chan) == ErrorCodes.NoError && chan != null)
                {
                    // если у канала есть сигналы
                    if (chan.signalList != null && chan.signalList.Count > 0)
                    {
                        foreach (AbstractMeasureSignal signal in chan.signalList)
                        {
                            if (signal != null)
                            {
                                graphSignal = new AbstractGraphicSignal(this, signal, indexSignal);
                                indexSignal += 1;
                                signalList.Add(graphSignal);
                                signalMap.Add(graphSignal.meas_signal, graphSignal);
                                graphSignal.SetPen(GetColorForSignal(graphSignal), oscSignalsPen_Width);
                            }
                        }
                    }
                }
            }

            // вычисляемые
            if (this.measure.nc_signMap != null)
            {
                // Calculated signals follow the enumeration order of nc_signMap.
                foreach (AbstractMeasureSignal signal in this.measure.nc_signMap.Values)
                {
                    if (signal != null)
                    {
                        graphSignal = new AbstractGraphicSignal(this, signal, indexSignal);
                        indexSignal += 1;
                        signalList.Add(graphSignal);
                        signalMap.Add(graphSignal.meas_signal, graphSignal);
                        graphSignal.SetPen(GetColorForSignal(graphSignal), oscSignalsPen_Width);
                    }
                }
            }

            // датчики, считанные через COM порт
            AbstractMeasureSensor sensor = null;
            l = this.measure.sensList.GetCount();
            for (k = 0; k < l; k++)
            {
                // получаем датчик
                if (this.measure.sensList.GetAt(k, ref sensor) == ErrorCodes.NoError && sensor != null)
                {
                    // Each sensor contributes three graphic signals: typed, 32 and bool, in that
                    // order.
                    graphSignal = new AbstractGraphicSignal(this, sensor.signal_typed, indexSignal);
                    indexSignal += 1;
                    signalList.Add(graphSignal);
                    signalMap.Add(graphSignal.meas_signal, graphSignal);
                    graphSignal.SetPen(GetColorForSignal(graphSignal), oscSignalsPen_Width);

                    graphSignal = new AbstractGraphicSignal(this, sensor.signal_32, indexSignal);
                    indexSignal += 1;
                    signalList.Add(graphSignal);
                    signalMap.Add(graphSignal.meas_signal, graphSignal);
                    graphSignal.SetPen(GetColorForSignal(graphSignal), oscSignalsPen_Width);

                    graphSignal = new AbstractGraphicSignal(this, sensor.signal_bool, indexSignal);
                    indexSignal += 1;
                    signalList.Add(graphSignal);
                    graphSignal.SetPen(GetColorForSignal(graphSignal), oscSignalsPen_Width);
                    signalMap.Add(graphSignal.meas_signal, graphSignal);
                }
            }


            // The overall time range depends on the signals just added, so it is recomputed last.
            return RecalcSelf();
        }

        /// <summary>
        /// Computes the union of the signals' time spans: the smallest start and the largest end
        /// over signalList, in tick counts or relative microseconds per isTimeTick. Example: spans
        /// 100..500 and 50..400 give left_time 50 and right_time 500. Returns NullPointer at the
        /// first null entry, leaving the range partly updated; an empty list leaves it unchanged.
        /// </summary>
        protected ErrorCodes RecalcSelf()
        {
            if (signalList == null) { return ErrorCodes.NullPointer; }
            AbstractGraphicSignal graphSignal = null;
            int count = signalList.Count;
            int i = 0;
            for (i = 0; i < count; i++)
            {
                graphSignal = signalList[i];
                if (graphSignal == null || graphSignal.meas_signal == null)
                {
                    return ErrorCodes.NullPointer;
                }
                // The first signal sets both bounds outright, so the starting values of left_time
                // and right_time never take part.
                if (i == 0)
                {
                    if (isTimeTick)
                    {
                        left_time   = graphSignal.meas_signal.min_tick_count;
                        right_time  = graphSignal.meas_signal.max_tick_count;
                    }
                    else
                    {
                        left_time   = graphSignal.meas_signal.min_rel_time_mks;
                        right_time  = graphSignal.meas_signal.max_rel_time_mks;
                    }
                }
                else // if (i != 0)
                {
                    if (isTimeTick)
                    {
                        if (left_time > graphSignal.meas_signal.min_tick_count)
                        {
                            left_time = graphSignal.meas_signal.min_tick_count;
                        }
                        if (right_time < graphSignal.meas_signal.max_tick_count)
                        {
                            right_time = graphSignal.meas_signal.max_tick_count;
                        }
                    }
                    else
                    {
                        if (left_time > graphSignal.meas_signal.min_rel_time_mks)
                        {
                            left_time = graphSignal.meas_signal.min_rel_time_mks;
                        }
                        if (right_time < graphSignal.meas_signal.max_rel_time_mks)
                        {
                            right_time = graphSignal.meas_signal.max_rel_time_mks;
                        }
                    }
                }
            }

            return ErrorCodes.NoError;
        }

        /// <summary>
        /// Does not destroy the signal wrappers or dispose the pen; the emptied lists stay ready
        /// for the next SetMeasure.
        /// </summary>
        public void ReleaseMeasure()
        {
            ActiveCursor = null;
            ActiveSignal = null;
            prev_active_graphSignal = null;
            if (signalMap != null) { signalMap.Clear(); }
            if (cursorList != null)
            {
                cursorList.Clear();
            }
            if (this.signalList != null) { this.signalList.Clear(); }
            measure = null;
        }

        // поиск сигнала по абстрактному сигналу
        public AbstractGraphicSignal FindSignalGraphicData(AbstractMeasureSignal signal)
        {
            // Dictionary.ContainsKey throws on a null key, so the signal passed in must not be
            // null.
            if (signalMap == null || !signalMap.ContainsKey(signal)) { return null; }
            return signalMap[signal];
        }

        // поиск сигнала по позиции
        public AbstractGraphicSignal FindSignalFromImage(double imgX, double imgY, bool visible_only)
        {
            // Returns the first signal in list order that claims the point, so axis signals win
            // over others drawn at the same place.
            if (signalList == null || signalList.Count <= 0) { return null; }

            foreach (AbstractGraphicSignal sg in signalList)
            {
                if (sg != null)
                {
                    if (sg.IsMyPoint(imgX, imgY, visible_only))
                    {
                        return sg;
                    }
                }
            }
            return null;
        }

        public bool AutoscaleSignals()
        {
            // Each graphic signal autoscales, then one redraw follows; false only when there are
            // no signals.
            if (signalList == null || signalList.Count <= 0) { return false; }

            foreach (AbstractGraphicSignal sg in signalList)
            {
                if (sg != null)
                {
                    sg.Autoscale();
                }
            }

            if (measureProc != null) { measureProc.RedrawContent(RecalcKind.RECALC_NONE); }
            return true;
        }


        /// <summary>
        /// Leaves only the given axis visible: if that axis already shows some signals it keeps
        /// them, and if it shows none it gets its defaults. Every other axis is hidden, and the
        /// active signal is cleared first when it belongs to such an axis, so no hidden signal
        /// stays active. measure must be set.
        /// </summary>
        public virtual void ShowAxOnly(int ax_index)
        {   
            int count = 0; 
            int i     = 0;

            AbstractMeasureAxis ax = null;

            if (measure.axesList == null) { return; }
            count = measure.axesList.GetCount();
            for (i = 0; i < count; i++)
            {
                if (measure.axesList.GetAt(i, ref ax) == ErrorCodes.NoError && ax != null)
                {
                    if (ax.axIndex == ax_index)
                    {
                        if (!ax.HasVisibleSignals())
                        {
                            ax.SetVisibleAllDefaultSignals();
                        }
                    }
                    else // if (ax.axIndex != ax_index)
                    {
                        // если графический примитив абстрактного сигнала невидим, то не устанавливаем активным
                        // но при условии, что этот сигнал не относится к оси, которая становится активной 
                        if (active_graphSignal != null && active_graphSignal.meas_signal != null && ax.ContainsSignal(active_graphSignal.meas_signal))
                        {
                            this.ActiveSignal = null;
                        }
                        ax.SetVisibleAllSignals(false);
                    }
                }
            }
            // Clearing the active signal above stored it as previous; resetting here drops that
            // memory.
            prev_active_graphSignal = null;
        }

        /// <summary>
        /// Unlike ShowAxOnly, always applies the default signal set and leaves other axes and the
        /// active signal as they are; no redraw is requested here.
        /// </summary>
        public virtual void ShowAx(int ax_index)
        {   
            int count = 0; 
            int i     = 0;

            AbstractMeasureAxis ax = null;

            if (measure.axesList != null)
            {
                count = measure.axesList.GetCount();
                for (i = 0; i < count; i++)
                {
                    if (measure.axesList.GetAt(i, ref ax) == ErrorCodes.NoError && ax != null && ax.axIndex == ax_index)
                    {
                        ax.SetVisibleAllDefaultSignals();
                    }
                }
            }
        }

        // показываем только сигналы осей
        public virtual void ShowOnlyAxesSignals()
        {
            // Hides each signal whose measured signal has no axis, leaving axis signals as they
            // are; no redraw is requested.
            if (signalList == null || signalList.Count <= 0) { return; }

            foreach (AbstractGraphicSignal graphSignal in signalList)
            {
                if (graphSignal != null && graphSignal.meas_signal != null && graphSignal.meas_signal.axis == null)
                {
                    // остальные должны становиться невидимыми при любом раскладе
                    // если невидим только что сделанный активным сигнал, то сбрасываем его
                    if (active_graphSignal != null && active_graphSignal.Equals(graphSignal))
                    {
                        this.ActiveSignal = null;
                    }
                    graphSignal.meas_signal.Visible = false;
                }
            }
        }

        public virtual void HideAllSignals()
        {
            if (signalList == null || signalList.Count <= 0) { return; }
            // Active and previous signals are cleared before hiding, so nothing hidden stays
            // active or can be restored; an empty list returns above without clearing them.
            ActiveSignal = null;
            prev_active_graphSignal = null;

            foreach (AbstractGraphicSignal signal in signalList)
            {
                if (signal != null && signal.meas_signal != null && signal.meas_signal.Visible) 
                {
                    signal.meas_signal.Visible = false;
                }
            }

            if (measureProc == null) { return; }

            try
            {
                measureProc.RedrawContent(RecalcKind.RECALC_NONE);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            // PseudoInvalidate still runs when the redraw throws, since that exception is logged
            // and swallowed above.
            measureProc.PseudoInvalidate();
        }

        // ------------------------
        // семейства осциллограмм, фильтрация вычисляемых сигналов для расчетов и вывода в лог сообщения
        // ------------------------
        public void FilterSignal(AbstractGraphicSignal graphSignal)
        {
            // Recomputes an axis's calculated position-difference signal from its two sources,
            // then redraws. Only the three CompAxPos types are filtered; the velocity types are
            // listed but left unchanged. A signal without an axis returns before any redraw, while
            // one of any other type still triggers a redraw.
            if (graphSignal == null || graphSignal.meas_signal == null || graphSignal.meas_signal.axis == null) { return; }

            AbstractMeasureAxis ax = graphSignal.meas_signal.axis;

            switch (graphSignal.meas_signal.type)
            {
                case SignalType.CompAxPos_DrCur_DrCmd:
                    {
                        // CompAxPos_DrCur_DrCmd is rebuilt as AxDrPos minus DrCmdPos; the two
                        // cases below follow the same pattern with their own sources.
                        this.FilterCalculatedSignal(
                            ax.FindSignal(SignalType.AxDrPos),
                            ax.FindSignal(SignalType.DrCmdPos),
                            ax.FindSignal(SignalType.CompAxPos_DrCur_DrCmd));

                    } break;
                case SignalType.CompAxPos_DrEnc_DrCmd:
                    {
                        this.FilterCalculatedSignal(
                            ax.FindSignal(SignalType.AxEncPos),
                            ax.FindSignal(SignalType.DrCmdPos),
                            ax.FindSignal(SignalType.CompAxPos_DrEnc_DrCmd));

                    } break;
                case SignalType.CompAxPos_DrCur_DrEnc:
                    {
                        this.FilterCalculatedSignal(
                            ax.FindSignal(SignalType.AxDrPos),
                            ax.FindSignal(SignalType.AxEncPos),
                            ax.FindSignal(SignalType.CompAxPos_DrCur_DrEnc));

                    } break;
                case SignalType.CompAxVel_DrCur_DrCmd:
                    {
                        // не требуется
                    } break;
                case SignalType.CompAxVel_DrCalc_DrCmd:
                    {
                        // не требуется
                    } break;
                case SignalType.CompAxVel_DrReg_DrCmd:
                    {
                        // не требуется
                    } break;
            }
            if (measureProc == null) { return; }

            try
            {
                measureProc.RedrawContent(RecalcKind.RECALC_NONE);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            measureProc.PseudoInvalidate();
        }

        // временной сдвиг
        public void SetSubTimeShift(bool set)
        {
            // Makes the current horizontal shift the time shift when set is true and clears it
            // otherwise; nothing happens without measure data.
            if (measureProc == null || measureProc.measureData == null) { return; }
            if (set)
            {
                time_shift = hor_shift;
            }
            else
            {
                time_shift = 0;
            }

            try
            {
                measureProc.RedrawContent(RecalcKind.RECALC_NONE);
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }

            measureProc.PseudoInvalidate();
        }

        /// <summary>
        /// Fast path for inputs sampled exactly like the result: all three need more than three
        /// points, the same count, the same min and max relative time and equal rel_time_mks at
        /// every index; otherwise it returns false and writes nothing. Result point i gets
        /// val1_prev - val2_prev, where the held values advance only after both inputs have changed
        /// since the last advance.
        /// </summary>
        protected virtual bool FilterCalculatedSignalSimple(AbstractMeasureSignal signal_1, AbstractMeasureSignal signal_2, AbstractMeasureSignal signal_res)
        {
            if (signal_1 == null || signal_1.pointList == null || signal_1.pointList.Count <= 3 ||
                signal_2 == null || signal_2.pointList == null || signal_2.pointList.Count <= 3 ||
                signal_res == null || signal_res.pointList == null || signal_res.pointList.Count <= 3)
            {
                return false;
            }

            // строим точно такие же, как и у захваченного сигнала
            // количество точек
            int count = signal_res.pointList.Count;
            if (signal_1.pointList.Count != count || signal_2.pointList.Count != count) { return false; }

            uint min_rel = signal_res.min_rel_time_mks;
            
            // минимальное время первого и времена пятки
            if (signal_1.min_rel_time_mks != min_rel ||
                signal_2.min_rel_time_mks != min_rel)
            {
                return false;
            }

            uint max_rel = signal_res.max_rel_time_mks;
            
            // максимальное время первого и времена вершины
            if (signal_1.max_rel_time_mks != max_rel ||
                signal_2.max_rel_time_mks != max_rel)
            {
                return false;
            }

            uint rel_cur = 0;

            int i = 0;

            // проверяем - может это вычислимый точно 1 к 1
            for (i = 0; i < count; i++)
            {
                rel_cur = signal_res.pointList[i].rel_time_mks;
                if (signal_1.pointList[i].rel_time_mks != rel_cur ||
                    signal_2.pointList[i].rel_time_mks != rel_cur)
                {
                    return false;
                }
            }

            double val1_prev     = 0;
            double val1_cur      = 0;
            bool found_1_diff    = false;

            double val2_prev    = 0;
            double val2_cur     = 0;
            bool found_2_diff   = false;

            // Example: input 1 is 0,0,5,5,5 and input 2 is 0,0,0,3,3. At index 2 only input 1
            // changed, so the result stays 0 rather than 5; at index 3 input 2 changes too, the
            // held values advance to 5 and 3, and the result becomes 2 and stays 2. A step in one
            // source that the other has not yet followed does not show as a spike.
            for (i = 0; i < count; i++)
            {
                // нас интересует значения точек, у которых изменения в 1-м и 2-м векторах отличны от нуля
                if (i == 0)
                {
                    val1_prev       = signal_1.pointList[i].InternalGetNativeValue();
                    val2_prev       = signal_2.pointList[i].InternalGetNativeValue();
                    signal_res.pointList[i].InternalSetNativeValue(val1_prev - val2_prev);
                }
                else
                {
                    val1_cur        = signal_1.pointList[i].InternalGetNativeValue();
                    val2_cur        = signal_2.pointList[i].InternalGetNativeValue();
                    if (val1_cur != val1_prev)
                    {
                        found_1_diff = true;
                    }

                    if (val2_cur != val2_prev)
                    {
                        found_2_diff = true;
                    }

                    // The change flags latch until both are set, so changes of the two inputs at
                    // different indices still count together.
                    if (found_1_diff && found_2_diff)
                    {
                        found_1_diff    = false;
                        found_2_diff    = false;

                        val1_prev       = val1_cur;
                        val2_prev       = val2_cur;
                    }

                    signal_res.pointList[i].InternalSetNativeValue(val1_prev - val2_prev);
                }
            }
            return true;
        }

        /// <summary>
        /// General path used when the simple one rejects the inputs. Each result point takes the
        /// input points with the same tick_count via GetPointForTick and applies the same
        /// both-changed rule. When either input lacks a point for that tick, the result repeats the
        /// last difference. The first result point always pairs index 0 of both inputs, whatever
        /// their ticks.
        /// </summary>
        protected virtual void FilterCalculatedSignal(AbstractMeasureSignal signal_1, AbstractMeasureSignal signal_2, AbstractMeasureSignal signal_res)
        {
            if (FilterCalculatedSignalSimple(signal_1, signal_2, signal_res))
            {
                return;
            }

            // The size checks are repeated because the simple path also returns false for inputs
            // that pass them but differ in count or timing, which this path handles.
            if (signal_1 == null || signal_1.pointList == null || signal_1.pointList.Count <= 3 ||
                signal_2 == null || signal_2.pointList == null || signal_2.pointList.Count <= 3 ||
                signal_res == null || signal_res.pointList == null || signal_res.pointList.Count <= 3)
            {
                return;
            }

            double val1_prev    = 0;
            AbstractMeasPoint point1 = null;
            double val1_cur     = 0;
            bool found_1_diff   = false;

            double val2_prev    = 0;
            AbstractMeasPoint point2 = null;
            double val2_cur     = 0;
            bool found_2_diff   = false;

            bool first = true;

            foreach (AbstractMeasPoint point in signal_res.pointList)
            {
                if (first)
                {
                    val1_prev = signal_1.pointList[0].InternalGetNativeValue();
                    val2_prev = signal_2.pointList[0].InternalGetNativeValue();
                    first = false;
                    signal_res.pointList[0].InternalSetNativeValue(val1_prev - val2_prev);
                }
                else
                {
                    // находим точки первого сигнала и второго сигнала с одинаковыми временами № такта
                    point1 = signal_1.GetPointForTick(point.tick_count);
                    point2 = signal_2.GetPointForTick(point.tick_count);
                    if (point1 == null || point2 == null)
                    {
                        point.InternalSetNativeValue(val1_prev - val2_prev);
                        continue;
                    }
                    // нас интересует значения точек, у которых изменения в 1-м и 2-м векторах отличны от нуля
                    val1_cur        = point1.InternalGetNativeValue();
                    val2_cur        = point2.InternalGetNativeValue();
                    if (val1_cur != val1_prev)
                    {
                        found_1_diff = true;
                    }

                    if (val2_cur != val2_prev)
                    {
                        found_2_diff = true;
                    }

                    if (found_1_diff && found_2_diff)
                    {
                        found_1_diff    = false;
                        found_2_diff    = false;

                        val1_prev       = val1_cur;
                        val2_prev       = val2_cur;
                    }

                    point.InternalSetNativeValue(val1_prev - val2_prev);
                }
            }
        }
    }
}
