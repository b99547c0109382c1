/*
 * Draws a measurement as an oscillogram into an off-screen 32-bit ARGB bitmap. The drawing has a
 * time axis with rounded ticks and grid lines, stepped or cross-marked traces for each visible
 * signal, cursor lines with their values, and a value scale for one chosen signal. Most view state
 * lives in measureData (an AbstractGraphicMeasure holding the pixel rectangle, time range, scales,
 * signal list and cursor list), alongside the fonts, brushes and two DoubleSeries built by
 * CreateGraphics. The expected order is: construct or Init with a measure, call ReCreateBitmap
 * with the target size, then call RedrawContent; a redraw that reaches the end raises
 * InvalidateRequired so a host can show DrawBmp. DestroyData drops the measure and disposes every
 * drawing resource.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Drawing.Imaging;

namespace EvvaVo
{
    /// <summary>
    /// Owns the drawing resources and view parameters for one measurement and turns its signals
    /// into pixels; the host supplies the bitmap size and the redraw kind and listens to the events
    /// below.
    /// </summary>
    public class AbstractMeasureProcessor
    {
        /// <summary>
        /// Raised from the TimeShift setter with the new hor_shift, and only when the value differs
        /// from the stored one; exceptions thrown by handlers are logged and never reach the
        /// caller.
        /// </summary>
        public event EventHandler<DoubleEventArgs> TimeShiftChanged = null;
        /// <summary>
        /// Raised from the TimeKoeff setter under the same rule: no event for an equal value,
        /// handler exceptions logged.
        /// </summary>
        public event EventHandler<DoubleEventArgs> TimeKoeffChanged = null;
        /// <summary>
        /// Raised through PseudoInvalidate when RedrawContent has finished drawing signals, telling
        /// the host that DrawBmp holds a new picture.
        /// </summary>
        public event EventHandler<EventArgs> InvalidateRequired = null;

        // Текущее Измерение - экземпляр класса AbstractMeasure
        public AbstractMeasure measure = null;
        // Копия данных экземпляра класса AbstractMeasure для отрисовки
        public AbstractGraphicMeasure measureData = null;
        // Фиксированный набор множителей значений измерения
        public DoubleSeries multiplier_series = null;
        // Фиксированный набор коэффициентов увеличения значений измерения
        public DoubleSeries zoom_series = null;

        /// <summary>
        /// Dash style for the extrapolated parts of Points and Levels traces: the horizontal runs
        /// before the first visible point and after the last point, and the whole-window line when
        /// every point lies outside the window.
        /// </summary>
        public DashStyle line_end_style = DashStyle.DashDot;

        // Битмап для отрисовки
        protected Bitmap draw_bmp = null;
        // Графические объекты для отрисовки
        protected Graphics draw_gr = null;

        // ширина формы для отрисовки
        protected int bmp_width = 100;
        // высота формы для отрисовки
        protected int bmp_height = 100;
        // смещение вывода осцилограмм по горизонтали
        protected int _x_offset = 0;
        // смещение вывода осцилограмм по вертикали
        protected int _y_offset = 0;

        // дельта в пикселях для автоматического захвата точки при установке активного курсора
        protected uint _point_catch_delta = 10;

        // шрифт для вывода данных
        protected Font _coords_font = null;
        // цвет для вывода данных
        protected SolidBrush _coords_brush = null;
        // цвет для вывода данных в окрестностях главного времени
        protected SolidBrush _sub_coords_brush = null;
        // шрифт для вывода системных сообщений
        protected Font _warning_font = null;
        // цвет для вывода системных сообщений
        protected SolidBrush _warning_brush = null;
        /// <summary>
        /// Calls CreateGraphics at once, so the fonts, brushes, measureData and both series exist
        /// right after construction; its error code is not checked here, and a failure is only
        /// logged inside it. No bitmap exists until ReCreateBitmap is called.
        /// </summary>
        public AbstractMeasureProcessor() : base()
        {
            CreateGraphics();
        }

        /// <summary>
        /// Wraps the InvalidateRequired call in try/catch, so an exception from a subscriber is
        /// logged and cannot abort the redraw that calls this.
        /// </summary>
        public void PseudoInvalidate()
        {
            try
            {
                if(InvalidateRequired != null)
                {
                    InvalidateRequired(this, new EventArgs());
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }

        /// <summary>
        /// The setter destroys the old font first and then stores a new Font built from value, so
        /// the caller keeps its own instance; value must not be null, because value.Style is read
        /// after the old font is already gone.
        /// </summary>
        public Font CoordsTextFont
        {
            get
            {
                return _coords_font;
            }
            set
            {
                LabObjUtilites.Destroy(ref _coords_font);
                _coords_font = new Font(value, value.Style);
            }
        }
        /// <summary>
        /// The getter reads the colour of the current brush; the setter replaces that brush. This
        /// brush draws the tick labels on the time axis and the value-scale labels.
        /// </summary>
        public Color CoordsTextColor
        {
            get
            {
                return _coords_brush.Color;
            }
            set
            {
                LabObjUtilites.Destroy(ref _coords_brush);
                _coords_brush = new SolidBrush(value);
            }
        }
        /// <summary>
        /// This brush draws the second label row under each time tick, which appears only when
        /// measureData.time_shift is non-zero.
        /// </summary>
        public Color SubCoordsTextColor
        {
            get
            {
                return _sub_coords_brush.Color;
            }
            set
            {
                LabObjUtilites.Destroy(ref _sub_coords_brush);
                _sub_coords_brush = new SolidBrush(value);
            }
        }
        /// <summary>
        /// Used with WarningColor for the full-screen messages drawn at the top-left corner when
        /// there is no measure, no visible signal, or only empty signals.
        /// </summary>
        public Font WarningFont
        {
            get
            {
                return _warning_font;
            }
            set
            {
                LabObjUtilites.Destroy(ref _warning_font);
                _warning_font = new Font(value, value.Style);
            }
        }
        public Color WarningColor
        {
            get
            {
                return _warning_brush.Color;
            }
            set
            {
                LabObjUtilites.Destroy(ref _warning_brush);
                _warning_brush = new SolidBrush(value);
            }
        }
        /// <summary>
        /// Reads and writes measureData.hor_shift directly, so measureData must exist. An exactly
        /// equal value returns early, which keeps repeated assignments, such as those from each
        /// RECALC_AXIS redraw, from raising TimeShiftChanged.
        /// </summary>
        public double TimeShift
        {
            get
            {
                return measureData.hor_shift;
            }
            set
            {
                if (measureData.hor_shift == value)
                {
                    return;
                }

                measureData.hor_shift = value;

                try
                {
                    if (TimeShiftChanged != null)
                    {
                        TimeShiftChanged(this, new DoubleEventArgs(measureData.hor_shift));
                    }
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                }
            }
        }
        /// <summary>
        /// Asks multiplier_series for a rounded step covering measureData.left_time..right_time
        /// split into x_CoordScale_points_for_screen points; that count is cast to uint before the
        /// call.
        /// </summary>
        public double TimeShiftStep
        {
            get
            {
                return multiplier_series.GetRoundStep(measureData.left_time, measureData.right_time,
                    (uint)measureData.x_CoordScale_points_for_screen);
            }
        }
        /// <summary>
        /// Same pattern as TimeShift for measureData.hor_koeff: the field is written first, then
        /// TimeKoeffChanged is raised, and equal values are ignored.
        /// </summary>
        public double TimeKoeff
        {
            get
            {
                return measureData.hor_koeff;
            }
            set
            {
                if (measureData.hor_koeff == value)
                {
                    return;
                }
                measureData.hor_koeff = value;

                try
                {
                    if (TimeKoeffChanged != null)
                    {
                        TimeKoeffChanged(this, new DoubleEventArgs(measureData.hor_koeff));
                    }
                }
                catch (Exception e)
                {
                    Logger.LogException(e);
                }
            }
        }
        /// <summary>
        /// Looks up the neighbour of the current hor_koeff in zoom_series (1, 2, 5); the result at
        /// the ends of the series is whatever DoubleSeries.GetPrevValue returns.
        /// </summary>
        public double TimePrevCoeff
        {
            get
            {
                return zoom_series.GetPrevValue(measureData.hor_koeff);
            }
        }
        public double TimeNextCoeff
        {
            get
            {
                return zoom_series.GetNextValue(measureData.hor_koeff);
            }
        }
        /// <summary>
        /// Stored as given, with a default of 10 pixels; nothing else in this class reads it.
        /// </summary>
        public uint PointCatchDelta
        {
            get
            {
                return _point_catch_delta;
            }
            set
            {
                if(value < 0)
                {// Паранойя
                    return;
                }

                _point_catch_delta = value;
            }
        }

        /// <summary>
        /// Same lookups as TimePrevCoeff and TimeNextCoeff, but for any coefficient supplied by the
        /// caller instead of the current one.
        /// </summary>
        public double GetPrevCoeff(double value)
        {
            return zoom_series.GetPrevValue(value);
        }
        public double GetNextCoeff(double value)
        {
            return zoom_series.GetNextValue(value);
        }

        /// <summary>
        /// Builds the default appearance: Arial 8 in cyan for coordinates, dark cyan for
        /// shifted-time labels, and Arial 20 in red for warnings. It also creates a fresh
        /// AbstractGraphicMeasure that receives this processor, and both series. Any exception is
        /// logged and turned into GenericError. Because Init calls this again, fonts and colours
        /// set earlier through the properties return to these defaults.
        /// </summary>
        protected ErrorCodes CreateGraphics()
        {
            try
            {
                // Перья для цветов
                // шрифт для вывода данных
                _coords_font = new Font("Arial", 8);
                // цвет для вывода данных
                _coords_brush = new SolidBrush(Color.Cyan);
                // цвет для вывода данных в окрестностях главного времени
                _sub_coords_brush = new SolidBrush(Color.DarkCyan);
                // шрифт для вывода системных сообщений
                _warning_font = new Font("Arial", 20);
                // цвет для вывода системных сообщений
                _warning_brush = new SolidBrush(Color.Red);

                // Графические данные осцилограммы
                measureData = new AbstractGraphicMeasure(this);
                // When this fails, the method returns before the series are built, so
                // multiplier_series and zoom_series keep their previous objects, which are null on
                // the first call.
                ErrorCodes erc = measureData.CreateGraphics();
                if (erc != ErrorCodes.NoError)
                {
                    return ErrorCodes.GenericError;
                }

                // такая серия может быть стандартной для любой осцилограммы
                multiplier_series = new DoubleSeries();
                // задаем множители значений измерения
                multiplier_series.AddItem(1);
                // multiplier_series feeds every GetRoundStep, GetLeftRoundValue and
                // GetRoundedValueMin call in this class: the time grid step, the value grid step,
                // TimeShiftStep and the RECALC_AXIS coefficient and shift.
                multiplier_series.AddItem(2);
                multiplier_series.AddItem(4);
                multiplier_series.AddItem(5);
                multiplier_series.AddItem(7.5);

                // такая серия может быть стандартной для любой осцилограммы
                zoom_series = new DoubleSeries();
                // задаем коэффициенты увеличения значений измерения
                zoom_series.AddItem(1);
                // zoom_series is used only for stepping the horizontal coefficient through
                // TimePrevCoeff, TimeNextCoeff, GetPrevCoeff and GetNextCoeff.
                zoom_series.AddItem(2);
                zoom_series.AddItem(5);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }
        /// <summary>
        /// Disposes the old bitmap and Graphics before creating replacements. The Bitmap
        /// constructor throws for a width or height of zero or less; that exception is logged and
        /// both fields stay null, so RedrawContent(kind) returns at its bitmap check until a valid
        /// size is given.
        /// </summary>
        public void ReCreateBitmap(int width, int height)
        {
            if (draw_bmp != null)
            {
                draw_bmp.Dispose();
                draw_bmp = null;
            }

            if (draw_gr != null)
            {
                draw_gr.Dispose();
                draw_gr = null;
            }

            try
            {
                draw_bmp = new Bitmap(width, height, PixelFormat.Format32bppArgb);
                if (draw_bmp == null)
                {
                    return;
                }
            }
            catch (Exception e)
            {
                Logger.LogException(e);
                return;
            }

            // The Graphics object is created only after the bitmap succeeded, so draw_gr always
            // draws into the current draw_bmp.
            draw_gr = Graphics.FromImage(draw_bmp);
        }
        /// <summary>
        /// Redraws into the processor's own bitmap; the protected overload does the work.
        /// </summary>
        public void RedrawContent(RecalcKind kind)
        {
            RedrawContent(draw_gr, draw_bmp, kind);
        }
        /// <summary>
        /// Returns the live bitmap field; ReCreateBitmap and DestroyGraphics dispose it and replace
        /// it, so callers should not hold it across those calls.
        /// </summary>
        public Bitmap DrawBmp
        {
            get
            {
                return draw_bmp;
            }
        }
        public int Bmp_x_offset
        {
            get
            {
                return _x_offset;
            }
            set
            {
                _x_offset = value;
            }
        }
        public int Bmp_y_offset
        {
            get
            {
                return _y_offset;
            }
            set
            {
                _y_offset = value;
            }
        }

        /// <summary>
        /// Places the signal name at the height of the first point's value. Returns without drawing
        /// when the signal, its data or its point list is missing or empty.
        /// </summary>
        protected void DrawSignalLabel(Graphics gr, AbstractGraphicSignal graphSignal)
        {
            if (gr == null || graphSignal == null || graphSignal.meas_signal == null ||
                graphSignal.meas_signal.pointList == null || graphSignal.meas_signal.pointList.GetCount() <= 0)
            {
                return;
            }

            DrawSignalLabel(gr, graphSignal, (float)(graphSignal.GetImageFromValueY(
                graphSignal.meas_signal.pointList[0].GetNativeValue())));
        }
        /// <summary>
        /// Horizontal position is one fifth of the plot width left of the right edge: with
        /// pix_right 600 and pix_width 500 the label starts at x = 500.
        /// </summary>
        protected void DrawSignalLabel(Graphics gr, AbstractGraphicSignal graphSignal, float top)
        {
            DrawSignalLabel(gr, graphSignal, (float)(measureData.pix_right - measureData.pix_width / 5), top);
        }
        /// <summary>
        /// Draws a dotted horizontal line where the signal's value 0 falls, across the plot. It
        /// saves the pen's DashStyle and restores it afterwards, so the trace drawn next keeps its
        /// own style.
        /// </summary>
        protected void DrawSignalNull(Graphics gr, AbstractGraphicSignal graphSignal)
        {
            if (gr == null || graphSignal == null || graphSignal.meas_signal == null ||
                graphSignal.meas_signal.pointList == null || graphSignal.meas_signal.pointList.GetCount() <= 0)
            {
                return;
            }

            // The line is skipped when zero maps outside pix_top..pix_top+pix_height; with pix_top
            // 20 and pix_height 300, a zero at pixel 50 is drawn and a zero at pixel 400 is not.
            double pix_y = graphSignal.GetImageFromValueY(0);
            if (pix_y < measureData.pix_top)
            {
                return;
            }
            if (pix_y > (measureData.pix_top + measureData.pix_height))
            {
                return;
            }

            DashStyle current_dash_style = graphSignal.oscSignalPen.DashStyle;
            graphSignal.oscSignalPen.DashStyle = DashStyle.Dot;
            gr.DrawLine(
                graphSignal.oscSignalPen, (float)measureData.pix_left, 
                (float)pix_y, (float)measureData.pix_right, (float)pix_y);
            graphSignal.oscSignalPen.DashStyle = current_dash_style;
        }
        /// <summary>
        /// Draws GetFullName in the coordinates font using the brush of the signal's pen, so the
        /// label matches the trace colour.
        /// </summary>
        protected void DrawSignalLabel(Graphics gr, AbstractGraphicSignal graphSignal, float left, float top)
        {
            if (gr == null || graphSignal == null)
            {
                return;
            }
            gr.DrawString(graphSignal.GetFullName(), _coords_font, graphSignal.Pen.Brush, left, top);
        }
        /// <summary>
        /// Releases everything CreateGraphics and ReCreateBitmap made, through
        /// LabObjUtilites.Destroy. Init rebuilds the fonts, brushes, measureData and series
        /// afterwards, but drawing also needs another ReCreateBitmap.
        /// </summary>
        protected void DestroyGraphics()
        {
            LabObjUtilites.Destroy(ref _coords_font);
            LabObjUtilites.Destroy(ref _coords_brush);
            LabObjUtilites.Destroy(ref _sub_coords_brush);
            LabObjUtilites.Destroy(ref _warning_font);
            LabObjUtilites.Destroy(ref _warning_brush);

            LabObjUtilites.Destroy(ref draw_bmp);
            LabObjUtilites.Destroy(ref draw_gr);
            LabObjUtilites.Destroy(ref measureData);

            LabObjUtilites.Destroy(ref zoom_series);
            LabObjUtilites.Destroy(ref multiplier_series);
        }

        /// <summary>
        /// Restores default graphics (with a new measureData), drops any previous measure, then
        /// attaches the new one through measureData.SetMeasure. A null measure or a failed
        /// SetMeasure returns GenericError and leaves no measure attached, so RedrawContent shows
        /// the "no measure" message.
        /// </summary>
        public ErrorCodes Init(AbstractMeasure measure)
        {
            // Создаем графические объекты
            ErrorCodes erc=CreateGraphics();
            if(erc != ErrorCodes.NoError)
            {
                return ErrorCodes.GenericError;
            }

            ReleaseMeasure();

            // Проверяем визуализатор измерения
            if ((measureData==null))
            {
                return ErrorCodes.GenericError;
            }

            // При создании визуализатор будет уже настроен
            measureData.ReleaseMeasure();

            // Устанавливаем измерение
            this.measure = measure;
            // The null check comes after the assignment and after measureData was cleared, so a
            // null argument still empties the processor.
            if (this.measure == null)
            {
                return ErrorCodes.GenericError;
            }

            // Получаем измерение
            erc = measureData.SetMeasure(this.measure);
            if (erc != ErrorCodes.NoError)
            {
                // On failure both sides are cleared, so measure and measureData never disagree
                // about which measurement is shown.
                ReleaseMeasure();
                this.measure = null;
                return ErrorCodes.GenericError;
            }

            return ErrorCodes.NoError;
        }
        /// <summary>
        /// ReleaseMeasure must run first: it dereferences measureData, which DestroyGraphics
        /// destroys.
        /// </summary>
        public void DestroyData()
        {
            ReleaseMeasure();

            DestroyGraphics();
        }
        /// <summary>
        /// Dereferences measureData without a check, so it must run before DestroyGraphics. The
        /// measure itself is not disposed here; only the reference is dropped.
        /// </summary>
        public void ReleaseMeasure()
        {
            measureData.ReleaseMeasure();

            if (measure == null)
            {
                return;
            }

            measure = null;
        }

        /// <summary>
        /// Counts the signals that IsRedrawedSignal accepts, or returns 0 when the list is missing
        /// or empty. RedrawContent refuses to draw signals when this is 0, and RedrawSignals
        /// divides the plot height by it.
        /// </summary>
        protected int GetRedrawedSignCount()
        {
            if (measureData == null || measureData.signalList == null ||
                measureData.signalList.Count <= 0)
            {
                return 0;
            }

            int ret_val = 0;
            foreach (AbstractGraphicSignal graphSignal in measureData.signalList)
            {
                if(IsRedrawedSignal(graphSignal))
                {
                    ret_val++;
                }
            }

            return ret_val;
        }
        /// <summary>
        /// Redraws with each signal's stored value_mul_koeff and value_shift and lays out no bands;
        /// RedrawContent uses it for RECALC_NONE. Visible non-active signals are drawn in list
        /// order, and the active signal is drawn last so it ends up on top.
        /// </summary>
        protected void RedrawSignalsSimple(Graphics gr, Bitmap bmp)
        {
            if (gr == null || bmp == null || measureData == null || measureData.signalList == null ||
                measureData.signalList.Count <= 0)
            {
                return;
            }

            AbstractGraphicSignal graphSignal = null;
            AbstractGraphicSignal act_graphSignal = measureData.ActiveSignal;

            int nn = measureData.signalList.Count;
            int i = 0;

            // Перерисовка всех сигналов кроме активного
            for (i = 0; i < nn; i++)
            {
                graphSignal = measureData.signalList[i];

                // When no signal is active, act_graphSignal is null and Equals(null) is false, so
                // every visible signal is drawn in this loop.
                if (IsRedrawedSignal(graphSignal) && !graphSignal.Equals(act_graphSignal))
                    {
                    RedrawSignal(gr, bmp, graphSignal);
                }
            }

            if (act_graphSignal != null)
            {
                // Перерисовка активного сигнала
                RedrawSignal(gr, bmp, act_graphSignal);
            }
        }
        /// <summary>
        /// Splits the plot height into equal bands, one per visible signal in list order. It sets
        /// each signal's value_mul_koeff and value_shift so that the signal's min..max range fills
        /// the middle half of its band. Example: pix_height 400 with 4 visible signals gives
        /// v_pixels 100 and local_height 98; a signal ranging 0..10 gets 9.8, halved to 4.9, so its
        /// trace spans 49 pixels centred in its band.
        /// </summary>
        protected void RedrawSignals(Graphics gr, Bitmap bmp)
        {

            if (gr == null || bmp == null || measureData == null || measureData.signalList == null ||
                measureData.signalList.Count <= 0)
            {
                return;
            }

            AbstractGraphicSignal graphSignal = null;
            AbstractGraphicSignal act_graphSignal = measureData.ActiveSignal;

            int nn = measureData.signalList.Count;
            int i = 0;

            int graph_sign_count = GetRedrawedSignCount();
            // Integer division; any remainder pixels stay unused at the bottom. RedrawContent
            // calls this only after GetRedrawedSignCount returned a positive count.
            int v_pixels = (int)(measureData.pix_height / graph_sign_count);
            int local_top = (int)(measureData.pix_top);
            // Two pixels less than the band pitch leave a small gap between neighbouring bands.
            int local_height = v_pixels - 2;
            int local_bottom = local_top + local_height;

            // Перерисовка всех сигналов кроме активного
            for (i = 0; i < nn; i++)
            {
                graphSignal = measureData.signalList[i];

                if (IsRedrawedSignal(graphSignal))
                {
                    // В любом случае устанавливаем ширину и  цвет
                    if (System.Math.Abs((float)(graphSignal.meas_signal.max_native_value - graphSignal.meas_signal.min_native_value)) <= float.Epsilon)
                    {
                        graphSignal.value_mul_koeff = 1;
                    }
                    else
                    {
                        try
                        {
                            graphSignal.value_mul_koeff = local_height / 
                                (float)(graphSignal.meas_signal.max_native_value - graphSignal.meas_signal.min_native_value);
                            // A range so wide that the float scale rounds to 0 is also reset to 1,
                            // so the signal cannot collapse to a single line.
                            if(graphSignal.value_mul_koeff == 0)
                            {
                                graphSignal.value_mul_koeff = 1;
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.LogException(e);
                            graphSignal.value_mul_koeff = 1;
                        }
                    }

                    // Halving leaves a quarter of the band empty above and below the trace.
                    graphSignal.value_mul_koeff = graphSignal.value_mul_koeff / 2;

                    
                    // act_y is the midpoint of the native range, graph_y is the pixel centre of
                    // the band, and coor_y is that centre in measureData's local coordinates. The
                    // shift below solves (act_y + value_shift) * value_mul_koeff = coor_y; with
                    // scale 4.9, act_y 5 and coor_y 49, value_shift is 10 - 5 = 5.
                    float act_y = (float)(graphSignal.meas_signal.max_native_value + graphSignal.meas_signal.min_native_value) / 2;
                    float graph_y = (local_top + local_bottom) / 2f;
                    float coor_y = (float)(measureData.GetLocalCoordsFromImageY(graph_y));

                    try
                    {
                        graphSignal.value_shift = coor_y / graphSignal.value_mul_koeff - act_y;
                    }
                    catch (Exception e)
                    {
                        Logger.LogException(e);
                        // If the division throws, the shift falls back to the band centre pixel.
                        graphSignal.value_shift = graph_y;
                    }

                    // The active signal still gets its band scale and shift computed here, but it
                    // is drawn last so that it lies on top of the others. Every visible signal
                    // moves the band down, so the active one keeps its own band.
                    if (!graphSignal.Equals(act_graphSignal))
                    {
                        RedrawSignal(gr, bmp, graphSignal);
                    }

                    local_top += v_pixels;
                    local_bottom += v_pixels;
                }
            }

            if (act_graphSignal != null)
            {
                // Перерисовка активного сигнала
                RedrawSignal(gr, bmp, act_graphSignal);
            }
        }
        /// <summary>
        /// Checks run in order: a bitmap exists, measureData exists, the plot rectangle is taken
        /// from the bitmap size, a Graphics exists, the background is cleared, and the plot is
        /// large enough; after that, warnings handle a missing measure, no visible signal or a zero
        /// time span. Everything is inside one try, so an exception is logged, the bitmap may be
        /// left partly drawn, and InvalidateRequired is not raised.
        /// </summary>
        protected void RedrawContent(Graphics gr, Bitmap bmp, RecalcKind recalc_kind)
        {
            try
            {
                if (bmp == null)
                {
                    return;
                }

                if(measureData == null)
                {
                    return;
                }

                // The rectangle is updated before the Graphics check, so measureData tracks the
                // bitmap size even when nothing can be drawn.
                measureData.SetMainRect(bmp.Width, bmp.Height);

                if (gr == null)
                {
                    return;
                }

                // Очищаем экран перед перерисовкой
                gr.Clear(measureData.oscBackColor);

                // A plot of 20 pixels or less in either direction gets only the cleared
                // background, with no message and no event.
                if (measureData.pix_width <= 20 || measureData.pix_height <= 20)
                {
                    return;
                }

                if (measure == null)
                {
                    gr.DrawString("Нет измерения", _warning_font, _warning_brush, (float)0.0, (float)0.0);
                    return;
                }

                if (GetRedrawedSignCount() <= 0)
                {
                    gr.DrawString("Нет сигналов для отбражения", _warning_font, _warning_brush, (float)0.0, (float)0.0);
                    return;
                }



                // A span of zero between the left and right times means no signal has any extent,
                // so only the message is drawn.
                uint delta_time = measureData.right_time - measureData.left_time;

                // Если не установлен ни один сигнал
                if(delta_time == 0 && _warning_brush != null)
                {
                    gr.DrawString("Только пустые сигналы ", _warning_font, _warning_brush, (float)0.0, (float)0.0);

                    return;
                }

                // RECALC_NONE draws with the stored per-signal scales and returns early.
                // RECALC_AXIS recomputes TimeKoeff and TimeShift and then continues to the full
                // band layout. Any other kind goes straight to the full layout.
                switch (recalc_kind)
                {
                    case RecalcKind.RECALC_NONE:
                        // With SignalsToFront, the axes, value scale and cursors are drawn first
                        // so the traces paint over them; otherwise the traces go first and the
                        // grid and cursors lie over them.
                        if (measureData.SignalsToFront == true)
                        {
                            RedrawCoordAxes(gr);
                            RedrawValueScaleIfNecessary(gr, bmp);
                            RedrawActivePoints(draw_gr, draw_bmp);
                            RedrawSignalsSimple(gr, bmp);
                        }
                        else
                        {
                            RedrawSignalsSimple(gr, bmp);
                            RedrawCoordAxes(gr);
                            RedrawValueScaleIfNecessary(gr, bmp);
                            RedrawActivePoints(draw_gr, draw_bmp);
                        }

                        PseudoInvalidate();
                        return;
                    case RecalcKind.RECALC_AXIS:
                        // Видимый коэффициент растягивания осей
                        double tmp_del = 0;

                        // tmp_del is plot pixels per unit of time; a zero result is forced to 1 so
                        // that sever_val_0 stays finite.
                        tmp_del = measureData.pix_width / delta_time;

                        if (tmp_del == 0)
                        {
                            tmp_del = 1;
                        }

                        // Рассчитываем коэффициент по времени
                        double sever_val_0 = (((double)measureData.pix_left / tmp_del) - measureData.left_time);
                        // Сдвиг по оси времени
                        double tmp_value_time_shift = multiplier_series.GetRoundStep(measureData.pix_width, 10);

                        // Assigned through the properties, so TimeKoeffChanged and
                        // TimeShiftChanged fire only when the rounded values actually change.
                        TimeKoeff = multiplier_series.GetRoundedValueMin(tmp_del);
                        TimeShift = multiplier_series.GetLeftRoundValue(sever_val_0, tmp_value_time_shift);
                        break;
                    default:
                        break;
                }


                if(measureData.SignalsToFront == true)
                {
                    // Перерисовка основных осей координат
                    RedrawCoordAxes(gr);
                    RedrawActivePoints(draw_gr, draw_bmp);
                    RedrawValueScaleIfNecessary(gr, bmp);
                    RedrawSignals(gr, bmp);
                }
                else
                {
                    // Перерисовка сигналов
                    RedrawSignals(gr, bmp);
                    // Перерисовка уровней координат
                    RedrawCoordAxes(gr);
                    RedrawActivePoints(draw_gr, draw_bmp);
                    RedrawValueScaleIfNecessary(gr, bmp);
                }

                PseudoInvalidate();
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }
        /// <summary>
        /// A signal is drawn only when it has measured data, a defined kind and Visible set;
        /// GetRedrawedSignCount and both redraw loops apply the same test.
        /// </summary>
        public bool IsRedrawedSignal(AbstractGraphicSignal graphSignal)
        {
            if (graphSignal == null || graphSignal.meas_signal == null || 
                graphSignal.meas_signal.kind == SignalKind.Undefined
                || graphSignal.meas_signal.Visible == false)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Sets the pen width to the active or the normal width from measureData, and the width
        /// stays set afterwards. It then draws the zero line and the label, and dispatches on the
        /// kind flags in the order Points, Levels, Events; a kind with several flags is drawn by
        /// the first match only.
        /// </summary>
        protected void RedrawSignal(Graphics gr, Bitmap bmp, AbstractGraphicSignal graphSignal)
        {
            // В любом случае устанавливаем ширину пера
            if (ReferenceEquals(graphSignal.measureGraphicData.ActiveSignal, graphSignal))
            {
                graphSignal.Pen.Width = graphSignal.measureGraphicData.oscActSignalsPen_Width;
            }
            else
            {
                graphSignal.Pen.Width = graphSignal.measureGraphicData.oscSignalsPen_Width;
            }

            // Рисуем начало координат сигнала
            DrawSignalNull(gr, graphSignal);
            // Рисуем заголовок сигнала
            DrawSignalLabel(gr, graphSignal);

            if ((graphSignal.meas_signal.kind & SignalKind.Points) == SignalKind.Points)
            {
                // Рисуем точечные данные
                RedrawSignal_Points(gr, bmp, graphSignal);
            }
            else if ((graphSignal.meas_signal.kind & SignalKind.Levels) == SignalKind.Levels)
            {
                // Рисуем уровневые данные
                RedrawSignal_Levels(gr, bmp, graphSignal);
            }
            else if ((graphSignal.meas_signal.kind & SignalKind.Events) == SignalKind.Events)
            {
                // Рисуем событийные данные
                RedrawSignal_Events(gr, bmp, graphSignal);
            }
        }
        /// <summary>
        /// Converts a point to pixels. Y comes from its native value; X comes from tick_count when
        /// TimeTick is set, otherwise from rel_time_mks. Y is clamped to 0..screen_bottom and X to
        /// 0..screen_right, so a Y of -15 becomes 0. On an exception, the outputs may be only
        /// partly updated.
        /// </summary>
        protected void GetPointCoords(AbstractMeasPoint point, AbstractGraphicSignal graphSignal,
            ref float pix_x, ref float pix_y)
        {
            try
            {
                pix_y = (float)graphSignal.GetImageFromValueY(point.GetNativeValue());
                if(pix_y < 0)
                {
                    pix_y = 0;
                }
                if (pix_y > (float)measureData.screen_bottom)
                {
                    pix_y = (float)measureData.screen_bottom;
                }


                if (measureData.TimeTick == true)
                {
                    pix_x = (float)graphSignal.GetImageFromValueX(point.tick_count);
                }
                else
                {
                    pix_x = (float)graphSignal.GetImageFromValueX(point.rel_time_mks);
                }

                if (pix_x < 0)
                {
                    pix_x = 0;
                }
                if (pix_x > (float)measureData.screen_right)
                {
                    pix_x = (float)measureData.screen_right;
                }
            }
            catch(Exception e)
            {
                Logger.LogException(e);
            }
        }
        /// <summary>
        /// Draws a sample-and-hold trace: each point adds a horizontal run at the previous value
        /// followed by a vertical step to the new value. If the last point lies at or left of the
        /// window, or the first point at or right of it, the window gets one dashed line at that
        /// point's value. Otherwise, phase one walks past points left of the window, and phase two
        /// draws steps until a point passes the right edge or the list ends.
        /// </summary>
        protected void RedrawSignal_Points(Graphics gr, Bitmap bmp, AbstractGraphicSignal graphSignal)
        {
            float pix_x = 0;
            float pix_y = 0;
            float ant_pix_x = 0;
            float ant_pix_y = 0;
            bool need_draw = true;
            bool post_draw_hor = true;
            // n_i_1 is the point count, so index n_i_1 - 1 is the last point and is checked before
            // the first one.
            int n_i_1 = graphSignal.meas_signal.pointList.GetCount();
            AbstractMeasPoint measPoint = null;

            // Отрисовка последней точки
            if (graphSignal.meas_signal.pointList.GetAt(n_i_1 - 1, ref measPoint) != ErrorCodes.NoError)
            {
                return;
            }
            GetPointCoords(measPoint, graphSignal, ref pix_x, ref pix_y);
            if (pix_x <= measureData.pix_left)
            {
                graphSignal.SetOscPenDash(line_end_style);
                gr.DrawLine(graphSignal.oscSignalPen, (float)measureData.pix_left, pix_y,
                    (float)measureData.pix_right, pix_y);
                return;
            }

            // Отрисовка первой точки
            if (graphSignal.meas_signal.pointList.GetAt(0, ref measPoint) != ErrorCodes.NoError)
            {
                return;
            }
            GetPointCoords(measPoint, graphSignal, ref pix_x, ref pix_y);
            if (pix_x >= measureData.pix_right)
            {
                graphSignal.SetOscPenDash(line_end_style);
                gr.DrawLine(graphSignal.oscSignalPen, (float)measureData.pix_left, pix_y,
                    (float)measureData.pix_right, pix_y);
                return;
            }



            // Пробегаем список сигналов
            for (int j = 0; j < n_i_1; j++)
            {
                if (graphSignal.meas_signal.pointList.GetAt(j, ref measPoint) == ErrorCodes.NoError)
                {
                    GetPointCoords(measPoint, graphSignal, ref pix_x, ref pix_y);

                    // need_draw stays true while every point so far lies left of the window.
                    if (need_draw)
                    {// Этап 1 пролигаем за левый экран осцилограммы
                        if (pix_x < measureData.pix_left)
                        {
                            ant_pix_x = pix_x;
                            ant_pix_y = pix_y;
                            post_draw_hor = false;
                        }
                        else
                        {// Начали попадать в окно
                            need_draw = false;
                            // post_draw_hor is still true only when no earlier point lay left of
                            // the window. In that case the first visible value is extended back to
                            // the left edge with a dashed line; otherwise the previous value is
                            // held solidly from the left edge to this point, followed by a
                            // vertical step.
                            if (post_draw_hor)
                            {
                                graphSignal.SetOscPenDash(line_end_style);
                                gr.DrawLine(graphSignal.oscSignalPen, (float)measureData.pix_left, pix_y, pix_x, pix_y);
                                post_draw_hor = false;
                            }
                            else
                            {
                                graphSignal.SetOscPenDash(DashStyle.Solid);
                                gr.DrawLine(graphSignal.oscSignalPen, (float)measureData.pix_left, ant_pix_y, pix_x, ant_pix_y);
                                gr.DrawLine(graphSignal.oscSignalPen, pix_x, ant_pix_y, pix_x, pix_y);
                            }

                            ant_pix_x = pix_x;
                            ant_pix_y = pix_y;

                            // If the first visible point is also the last, its value is extended
                            // dashed to the right edge here, since phase two never runs.
                            if (j == (n_i_1 - 1))
                            {
                                graphSignal.SetOscPenDash(line_end_style);
                                gr.DrawLine(graphSignal.oscSignalPen, pix_x, pix_y, (float)measureData.pix_right, pix_y);
                            }
                        }
                    }
                    else
                    {// Этап 2
                        // The first point past the right edge ends the trace by holding the
                        // previous value to the edge; later points are not read.
                        if (pix_x > measureData.pix_right)
                        {
                            graphSignal.SetOscPenDash(DashStyle.Solid);
                            gr.DrawLine(graphSignal.oscSignalPen, ant_pix_x, ant_pix_y, (float)measureData.pix_right, ant_pix_y);
                            break;
                        }
                        // Moves under one pixel in both X and Y are skipped, and the anchor is not
                        // moved. From (100.2, 50) to (100.7, 50.4) draws nothing, so small moves
                        // build up until one axis differs by a full pixel.
                        if ((System.Math.Abs(ant_pix_x - pix_x) >= 1) ||
                            (System.Math.Abs(ant_pix_y - pix_y) >= 1 ))
                        {
                            graphSignal.SetOscPenDash(DashStyle.Solid);
                            gr.DrawLine(graphSignal.oscSignalPen, ant_pix_x, ant_pix_y, pix_x, ant_pix_y);
                            gr.DrawLine(graphSignal.oscSignalPen, pix_x, ant_pix_y, pix_x, pix_y);
                            ant_pix_x = pix_x;
                            ant_pix_y = pix_y;
                        }
                        // After the last point, its value is held to the right edge in the end
                        // style.
                        if (j == (n_i_1 - 1))
                        {
                            graphSignal.SetOscPenDash(line_end_style);
                            graphSignal.oscSignalPen.DashStyle = line_end_style;
                            gr.DrawLine(graphSignal.oscSignalPen, pix_x, pix_y, (float)measureData.pix_right, pix_y);
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same stepped trace as Points, with these differences: coordinates are not clamped, moves
        /// under one pixel are still drawn, and dashes are set directly on oscSignalPen and then
        /// reset to Solid. If the last point is left of the window, a single dashed line spans the
        /// window at its value.
        /// </summary>
        protected void RedrawSignal_Levels(Graphics gr, Bitmap bmp, AbstractGraphicSignal graphSignal)
        {
            float pix_x = 0;
            float pix_y = 0;
            float ant_pix_x = 0;
            float ant_pix_y = 0;
            int n_i_1 = graphSignal.meas_signal.pointList.GetCount();
            AbstractMeasPoint measPoint = null;
            bool need_draw = true;
            AbstractMeasPoint last_measPoint = null;

            if (graphSignal.meas_signal.pointList.GetAt(n_i_1 - 1, ref last_measPoint) != ErrorCodes.NoError)
            {
                return;
            }
            pix_y = (float)graphSignal.GetImageFromValueY(last_measPoint.GetNativeValue());
            if (measureData.TimeTick == true)
            {
                pix_x = (float)graphSignal.GetImageFromValueX(last_measPoint.tick_count);
            }
            else
            {
                pix_x = (float)graphSignal.GetImageFromValueX(last_measPoint.rel_time_mks);
            }
            if (pix_x < measureData.pix_left)
            {
                graphSignal.oscSignalPen.DashStyle = line_end_style;
                gr.DrawLine(graphSignal.oscSignalPen, (float)measureData.pix_left, pix_y, (float)measureData.pix_right, pix_y);
                graphSignal.oscSignalPen.DashStyle = DashStyle.Solid;
                return;
            }

            // сигналы рисуем
            for (int j = 0; j < n_i_1; j++)
            {
                if (graphSignal.meas_signal.pointList.GetAt(j, ref measPoint) == ErrorCodes.NoError)
                {
                    pix_y = (float)graphSignal.GetImageFromValueY(measPoint.GetNativeValue());

                    if (measureData.TimeTick == true)
                    {
                        pix_x = (float)graphSignal.GetImageFromValueX(measPoint.tick_count);
                    }
                    else
                    {
                        pix_x = (float)graphSignal.GetImageFromValueX(measPoint.rel_time_mks);
                    }


                    // A point left of the window sets need_draw to false and moves the anchor to
                    // the left edge at that point's value. The next point inside the window is
                    // then drawn in the solid branch, from the left edge at the held value.
                    if (need_draw || pix_x < measureData.pix_left)
                    {
                        if (pix_x < measureData.pix_left)
                        {
                            need_draw = false;
                            ant_pix_x = (float)measureData.pix_left;
                            ant_pix_y = pix_y;
                        }
                        else
                        {
                            // Reached only when the very first point is already inside the window:
                            // its value is extended dashed back to the left edge, then the pen
                            // returns to Solid.
                            graphSignal.oscSignalPen.DashStyle = line_end_style;
                            need_draw = false;
                            ant_pix_x = (float)measureData.pix_left;
                            gr.DrawLine(graphSignal.oscSignalPen, ant_pix_x, pix_y, ant_pix_x, pix_y);
                            gr.DrawLine(graphSignal.oscSignalPen, ant_pix_x, pix_y, pix_x, pix_y);
                            graphSignal.oscSignalPen.DashStyle = DashStyle.Solid;

                            ant_pix_x = pix_x;
                            ant_pix_y = pix_y;
                            if (j == (n_i_1 - 1))
                                gr.DrawLine(graphSignal.oscSignalPen, pix_x, pix_y, (float)measureData.pix_right, pix_y);
                        }
                    }
                    else
                    {
                        // A point past the right edge holds the previous value to the edge and
                        // stops the loop.
                        if (pix_x > measureData.pix_right)
                        {
                            gr.DrawLine(graphSignal.oscSignalPen, ant_pix_x, ant_pix_y, (float)measureData.pix_right, ant_pix_y);
                            break;
                        }

                        gr.DrawLine(graphSignal.oscSignalPen, ant_pix_x, ant_pix_y, pix_x, ant_pix_y);
                        gr.DrawLine(graphSignal.oscSignalPen, pix_x, ant_pix_y, pix_x, pix_y);

                        // At the last point the value is held to the right edge with the solid
                        // pen, unlike the dashed tail of Points.
                        if (j == (n_i_1 - 1))
                        {
                            gr.DrawLine(graphSignal.oscSignalPen, pix_x, pix_y, (float)measureData.pix_right, pix_y);
                            break;
                        }

                        ant_pix_x = pix_x;
                        ant_pix_y = pix_y;
                    }
                }
            }
        }
        /// <summary>
        /// Marks each event with a cross on the signal's zero line at the event's time. Points left
        /// of the window are skipped until the first one at or right of pix_left; from then on
        /// every point is drawn where it lands, including any right of pix_right.
        /// </summary>
        protected void RedrawSignal_Events(Graphics gr, Bitmap bmp, AbstractGraphicSignal graphSignal)
        {
            float pix_x = 0;
            float pix_y = 0;
            int n_i_1 = graphSignal.meas_signal.pointList.GetCount();
            AbstractMeasPoint measPoint = null;
            bool need_draw = true;

            // сигналы рисуем
            for (int j = 0; j < n_i_1; j++)
            {
                if (graphSignal.meas_signal.pointList.GetAt(j, ref measPoint) == ErrorCodes.NoError)
                {
                    pix_y = (float)graphSignal.GetImageFromValueY(0);
                    if (measureData.TimeTick == true)
                    {
                        pix_x = (float)graphSignal.GetImageFromValueX(measPoint.tick_count);
                    }
                    else
                    {
                        pix_x = (float)graphSignal.GetImageFromValueX(measPoint.rel_time_mks);
                    }

                    if(need_draw)
                    {
                        if (!(pix_x < measureData.pix_left))
                        {
                            need_draw = false;
                            DrawPoint(gr, graphSignal.oscSignalPen, pix_x, pix_y);
                        }
                    }
                    else
                    {
                        DrawPoint(gr, graphSignal.oscSignalPen, pix_x, pix_y);
                    }
                }
            }
        }
        /// <summary>
        /// Draws an X six pixels wide: for (100, 50) the strokes run from (97, 47) to (103, 53) and
        /// from (97, 53) to (103, 47).
        /// </summary>
        private void DrawPoint(Graphics gr, Pen pen, float pix_x, float pix_y)
        {
            float half_len = 3;
            gr.DrawLine(pen, pix_x - half_len, pix_y - half_len, pix_x + half_len, pix_y + half_len);
            gr.DrawLine(pen, pix_x - half_len, pix_y + half_len, pix_x + half_len, pix_y - half_len);
        }

        /// <summary>
        /// Draws the time axis at y_CoordScale and the vertical axis at x_CoordScale, then the time
        /// grid. The visible range comes from the pixel edges, and the step from multiplier_series
        /// for x_CoordScale_points_for_screen points. Each grid time gets a ±2-pixel tick, a
        /// full-height line, a label above the axis and, when time_shift is non-zero, a shifted
        /// label below it.
        /// </summary>
        private void RedrawCoordAxes(Graphics gr)
        {
            // Сначала время

            gr.DrawLine(measureData.oscCoordScalePen, (float)measureData.pix_left, (float)measureData.y_CoordScale,
                (float)measureData.pix_right, (float)measureData.y_CoordScale);

            gr.DrawLine(measureData.oscCoordScalePen, (float)measureData.x_CoordScale, (float)measureData.pix_top,
                (float)measureData.x_CoordScale, (float)measureData.pix_bottom);

            if ((measureData.signalList == null) ||
                (measureData.signalList.Count <= 0) ||
                (multiplier_series == null) ||
                (multiplier_series.GetItemsCount() <= 0)
                )
            {
                return;
            }

            // Видимый диапазон для измерений
            double left_tm = measureData.GetTimeFromImageX(measureData.pix_left);
            double right_tm = measureData.GetTimeFromImageX(measureData.pix_right);

            // An empty or reversed visible range leaves only the two axis lines.
            if (left_tm >= right_tm)
            {
                return;
            }

            // Видимый шаг для измерений
            double dt_for_screen = multiplier_series.GetRoundStep(left_tm, right_tm,
                (uint)measureData.x_CoordScale_points_for_screen);
            // Если не определили этот шаг, то вернулись
            if (dt_for_screen <= 0)
            {
                // A step of zero or less would stop the loop below from advancing, so the grid is
                // skipped.
                return;
            }

            // Левое округленное значение
            double x_tm_beg = multiplier_series.GetLeftRoundValue(left_tm, dt_for_screen);

            // Локальная переменная для отрисовки шкалы координат
            double tick_count = x_tm_beg;
            // Сократили вложенные значения
            double local_tm_shift = tick_count;
            float pix_x = 0;

            while (tick_count <= right_tm)
            {
                pix_x = (float)measureData.GetImageXFromTime(tick_count);

                // риска с главной линией в точке tm_shift - niNorm * deltaInVisibleCoords
                gr.DrawLine(measureData.oscCoordScalePen, pix_x, (float)measureData.y_CoordScale - 2,
                    pix_x, (float)measureData.y_CoordScale + 2);

                // Линия, продолжающая риску
                gr.DrawLine(measureData.oscCoordScalePen, (float)pix_x, (float)measureData.pix_top,
                    (float)pix_x, (float)measureData.pix_bottom);

                // Текст с координатами в главной точке координат
                string s = "";
                // In tick mode the raw tick is shown; otherwise the time in microseconds is
                // divided by 1,000,000 and labelled in seconds, so 2,500,000 becomes 2.5 before
                // formatting.
                if (measureData.TimeTick)
                {
                    s = PcNcFormatUtilities.ConvertDoubleToString(tick_count, 12, ",", " ");
                }
                else
                {
                    s = PcNcFormatUtilities.ConvertDoubleToString(tick_count / 1000000.0f, 12, ",", " ") + " сек";
                }

                gr.DrawString(s, _coords_font, _coords_brush, 
                    pix_x, (float)measureData.y_CoordScale-(_coords_font.Height+2));

                // Теперь дополнительная с учетом смещения главного времени
                if (measureData.time_shift != 0)
                {
                    // The lower label adds measureData.time_shift to the grid time. G4 and G3 keep
                    // only four or three significant digits, so a large tick such as 123456 prints
                    // as 1.235E+05.
                    local_tm_shift = tick_count + measureData.time_shift;
                    if (measureData.TimeTick)
                    {
                        s = local_tm_shift.ToString("G4");
                    }
                    else
                    {
                        s = (local_tm_shift / 1000000.0f).ToString("G3") + " сек";
                    }

                    gr.DrawString(s, _coords_font, _sub_coords_brush, pix_x, (float)measureData.y_CoordScale);
                }

                // The step is positive (checked above), so tick_count eventually exceeds right_tm
                // and the loop ends.
                tick_count += dt_for_screen;
            }
        }

        /// <summary>
        /// For each visible cursor that has a signal with data, draws a vertical line through the
        /// whole bitmap height at the cursor's time, in the signal's pen colour. The pen width is
        /// oscActCursorsPen_Width for the active cursor and oscCursorsPen_Width for the others, and
        /// the pen's own width is restored after each line. The cursor's value text is then drawn
        /// at the top.
        /// </summary>
        private void RedrawActivePoints(Graphics gr, Bitmap bmp)
        {
            if (measureData == null || measureData.cursorList == null)
            {
                return;
            }
 
            int signal_count = 0;
            int i = 0;
    
            // Перерисовка активных (а пассивных не бывает)
            // курсоров на каждом сигнале

            signal_count = measureData.cursorList.Count;

            AbstractGraphicCursor actCursor = null;
            AbstractMeasPoint measPoint = null;
            double deltaTick = 0;
            float pix_x = 0;

            for (i = 0; i < signal_count; i++)
            {
                actCursor = measureData.cursorList[i];

                if (actCursor == null ||
                    actCursor.Signal == null ||
                    actCursor.Signal.meas_signal == null ||
                    actCursor.IsVisible == false
                    )
                {
                    continue;
                }

                switch (actCursor.Kind)
                {
                    // A SignalPoints cursor takes its position from its attached point and is
                    // skipped without one; a TimePoints cursor uses its own tick or microsecond
                    // time; any other kind is skipped.
                    case CursorKind.SignalPoints:
                        measPoint = actCursor.Point;
                        if (measPoint == null)
                        {
                            continue;
                        }
                        if (measureData.TimeTick)
                        {
                            deltaTick = measPoint.tick_count; 
                        }
                        else
                        {
                            deltaTick = measPoint.rel_time_mks; 
                        }
                        break;
                    case CursorKind.TimePoints:
                        if (measureData.TimeTick )
                        {
                            deltaTick = actCursor.Tick; 
                        }
                        else
                        {
                            deltaTick = actCursor.TimeInMks; 
                        }
                        break;
                    default:
                        continue;
                }

                // Симво абцисс
                pix_x = (float)measureData.GetImageXFromTime(deltaTick);

                if (actCursor.IsActive)
                {
                    // сохраняем текущую ширину активного сигнала
                    float tmpWidth = actCursor.Signal.Pen.Width;

                    // Устанавливаем дополнительную ширину
                    actCursor.Signal.Pen.Width = measureData.oscActCursorsPen_Width;

                    // Рисуем линию больше
                    gr.DrawLine(actCursor.Signal.Pen, pix_x, 0, pix_x, bmp.Height);

                    // Востанавливаем
                    actCursor.Signal.Pen.Width = tmpWidth;
                }
                else
                {// сохраняем текущую ширину пассивного сигнала
                    float tmpWidth = actCursor.Signal.Pen.Width;

                    // Устанавливаем дополнительную ширину
                    actCursor.Signal.Pen.Width = measureData.oscCursorsPen_Width;

                    // Рисуем линию просто
                    gr.DrawLine(actCursor.Signal.Pen, pix_x, 0, pix_x, bmp.Height);

                    // Востанавливаем
                    actCursor.Signal.Pen.Width = tmpWidth;
                }

                RedrawCursorData(gr, bmp, actCursor, pix_x);
            }
        }
        /// <summary>
        /// Chooses the signal that gets the value scale: the active cursor's signal if there is an
        /// active cursor, otherwise the active signal if it is found in signalList, otherwise
        /// PrevActiveSignal. With none of these, nothing is drawn. signalList is read without a
        /// null check; RedrawContent reaches this only after a positive GetRedrawedSignCount.
        /// </summary>
        private void RedrawValueScaleIfNecessary(Graphics gr, Bitmap bmp)
        {
            AbstractGraphicSignal graphSignal = null;
            int signal_count = measureData.signalList.Count;
            int i = 0;
            AbstractGraphicSignal act_graphSignal = null;

            if (measureData.ActiveCursor != null)
            {
                graphSignal = measureData.ActiveCursor.Signal;
            }
            else
            {
                for (i = 0; i < signal_count; i++)
                {
                    act_graphSignal = measureData.signalList[i];

                    if ((measureData.ActiveSignal == act_graphSignal))
                    {
                        graphSignal = act_graphSignal;
                        break;
                    }
                }
            }

            if (graphSignal == null)
            {
                if (measureData.PrevActiveSignal != null)
                {
                    graphSignal = measureData.PrevActiveSignal;
                }
                else
                {
                    return;
                }
            }

            RedrawCoordsForSignal(gr, bmp, graphSignal);
        }
        /// <summary>
        /// Chooses the text for a cursor. A SignalPoints cursor with a point shows that point's
        /// visible value. Any other cursor asks the signal for its visible value at the cursor's
        /// tick or time, depending on TimeTick. The text is drawn at the top of the cursor line in
        /// the signal's colour, and any exception is logged.
        /// </summary>
        private void RedrawCursorData(Graphics gr, Bitmap bmp, AbstractGraphicCursor cursor, float cursorPos)
        {
            try
            {
                string s = "";
                if (cursor.Kind == CursorKind.SignalPoints && cursor.Point != null)
                {
                    s = cursor.Point.GetVisibleValue();
                }
                else
                {
                    if (measureData.TimeTick)
                    {
                        s = cursor.Signal.meas_signal.GetVisibleValueForTick(cursor.Tick);
                    }
                    else
                    {// показ значения сигнала по времени (тика), а именно значения сигнала в точке после него <= затем до него
                        s = cursor.Signal.meas_signal.GetVisibleValueForTime(cursor.TimeInMks);
                    }
                }

                gr.DrawString(s, _coords_font, cursor.Signal.Pen.Brush, cursorPos, 0);
            }
            catch (Exception e)
            {
                Logger.LogException(e);
            }
        }
        /// <summary>
        /// Draws horizontal value grid lines for one signal. The values at the top and bottom plot
        /// edges come from the signal's own scale; the step comes from multiplier_series for
        /// y_CoordScale_points_for_screen points. Each line is labelled at the left edge with the
        /// number and, in brackets, the signal's visible form of it.
        /// </summary>
        private void RedrawCoordsForSignal(Graphics gr, Bitmap bmp, AbstractGraphicSignal signal)
        {
            if (signal == null || signal.meas_signal==null)
            {
                return; // Не весь экран
            }

            double up_value = signal.GetValueFromImageY(measureData.pix_top);
            double down_value = signal.GetValueFromImageY(measureData.pix_bottom);

            // The top edge must map to the larger value; an equal or reversed pair means no scale
            // can be drawn.
            if (down_value >= up_value)
            {
                return;
            }


            // Видимый шаг для измерений
            double dt_for_screen = multiplier_series.GetRoundStep(down_value, up_value,
                (uint)measureData.y_CoordScale_points_for_screen);
            // Если не определили этот шаг, то вернулись
            if (dt_for_screen <= 0)
            {
                return;
            }

            // Левое округленное значение
            double x_tm_beg = multiplier_series.GetLeftRoundValue(down_value, dt_for_screen);

            if (down_value > up_value)
            {
                // Up - value_min
                while (x_tm_beg >= down_value)
                {
                    x_tm_beg -= dt_for_screen;
                }
            }
            else
            {
                // Moves the first line strictly above down_value: for down_value 3.2, step 1 and a
                // rounded start of 3, it moves to 4, and a start equal to down_value is moved up
                // too, so the bottom edge gets no line.
                while (x_tm_beg <= down_value)
                {
                    x_tm_beg += dt_for_screen;
                }
            }

            float y = 0;

            // The step is positive (checked above), so the loop stops once the value rises above
            // the top edge's value.
            while (x_tm_beg <= up_value)
            {
                y = (float)signal.GetImageFromValueY(x_tm_beg);

                // линия, продолжающая риску в точке tm_shift - niNorm * deltaInVisibleCoords
                gr.DrawLine(measureData.oscCoordScalePen, (float)measureData.pix_left, y, (float)measureData.pix_right, y);

                // текст с координатами в главной точке координат
                string s = PcNcFormatUtilities.ConvertDoubleToString(x_tm_beg, 12, ",", " ");
                s += " (";
                s += signal.meas_signal.GetVisibleValueForDblValue(x_tm_beg);
                s += ")";

                // The label is drawn at the line's Y, so its text hangs just below the grid line.
                gr.DrawString(s, _coords_font, _coords_brush, (float)measureData.pix_left, y);

                x_tm_beg += dt_for_screen;
            }

        }
    }
}
