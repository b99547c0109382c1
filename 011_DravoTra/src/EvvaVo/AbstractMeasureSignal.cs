/*
 * Represents one recorded signal: its kind, type and data type, a list of time-stamped points, and
 * running min/max of value, tick and time that AddPoint keeps up to date. Owners are linked
 * through measure, channel, axis or sensor, and GetMeasure tries them in that order. Lookups by
 * time or tick return the latest point that is not later than the request. Display text comes from
 * two formatters: GetVisibleValueForObject for a point's boxed data and GetVisibleValueForDblValue
 * for scaled doubles. Init must create the point list before AddPoint accepts points.
 */
using System;
using System.Text;
using System.Data;
using System.ComponentModel;
using System.Windows.Forms;
using System.Threading;

namespace EvvaVo
{
    // абстрактный сигнал с меткой времени
    // в конкретной удаленной системе будут конкретные реализации подклассов, 
    // которые будут хранить данные таким же образом
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class AbstractMeasureSignal
    {
        // --- Свойства в окне свойств (не меняются в рантайме) ---

        public SignalKind kind;

        public SignalType type;

        public DiagUserDataType dataType;

        public string format;

        // -----------------------------------

        // --- Свойства в окне свойств (меняются в рантайме) ---

        public double min_native_value;
        /// <summary>
        /// These ranges, together with the min fields above, are seeded by the first AddPoint and
        /// only widened afterwards. Clear leaves them untouched, and the next first point resets
        /// them.
        /// </summary>
        public double max_native_value;

        public UInt32 min_tick_count;
        public UInt32 max_tick_count;

        public UInt32 min_rel_time_mks;
        public UInt32 max_rel_time_mks;

        // -----------------------------------

        // список точек с которыми работает сигнал
        public AbstractTypedList<AbstractMeasPoint> pointList;

        // измерение-владелец
        public AbstractMeasure measure;

        // канал-владелец
        public AbstractMeasureChannel channel;

        // ось-владелец
        public AbstractMeasureAxis axis;

        // датчик-владелец
        public AbstractMeasureSensor sensor;

        // используется ли сигнал для визуализации в таблице и на графике
        protected bool isVisible = true;

        // событие изменения видимости сигнала
        public event EventHandler<EventArgs> VisibleSignalChanged;

        // внутренний множитель - чтобы не было рассинхронизации
        public double discret_value = 1.0;
        
        // ============================================================
        // конструктор
        public AbstractMeasureSignal(AbstractMeasure measure)
        {
            // The signal starts with no kind or data type, an empty format, zero ranges and a
            // scale of 1. pointList stays null until Init, so AddPoint fails with NullPointer
            // before that.
            kind = SignalKind.Undefined;
            dataType = DiagUserDataType.None;
            format = "";
            min_native_value = 0;
            max_native_value = 0;
            min_tick_count = 0;
            max_tick_count = 0;
            min_rel_time_mks = 0;
            max_rel_time_mks = 0;
            discret_value = 1.0;

            // measure may be null; GetMeasure then falls back to the channel, axis or sensor
            // links.
            this.measure = measure;
        }

        // тип сигнала
        [TypeConverter(typeof(EnumTypeConverter))]
        public SignalType Type
        {
            // Read-only view of type for the property grid, displayed through EnumTypeConverter;
            // code changes the public type field directly.
            get { return (type); }
        }

        public int SignalTypeInt
        {
            // The number comes from EnumUtilities.SignalTypeSignalPriority, not from the enum's
            // underlying value.
            get { return (EnumUtilities.SignalTypeSignalPriority(type)); }
        }

        /// <summary>
        /// виден ли сигнал по умолчанию или нет
        /// </summary>
        public bool IsDefaultVisible
        {
            // Depends only on type, not on the current Visible state.
            get { return (IsSignalDefaultVisible(type)); }
        }

        /// <summary>
        /// видим ли сигнал по умолчанию
        /// </summary>
        /// <param name="type"></param>
        public static bool IsSignalDefaultVisible(SignalType type)
        {
            // Types listed here start visible, and every other type, including Undefined and Time,
            // starts hidden; a SignalType not added to this list is hidden by default.
            switch (type)
            {
                // --- по умолчанию видимы ---
                case SignalType.DbgDrvTickTime:
                case SignalType.DbgDrvWorkTime:
                case SignalType.DbgDrvSig1:
                case SignalType.DbgDrvSig2:
                case SignalType.DbgDrvSig3:
                case SignalType.DbgDrvSig4:
                case SignalType.DbgDrvSig5:
                case SignalType.DbgDrvSig6:
                case SignalType.DbgDrvSig7:
                case SignalType.DbgDrvSig8:
                case SignalType.DbgDrvSig9:
                case SignalType.DbgDrvSig10:
                case SignalType.SoftPlcTickTime:
                case SignalType.SoftPlcWorkTime:
                case SignalType.SoftPlcIoReadTime:
                case SignalType.SoftPlcIoWriteTime:
                case SignalType.SoftPlcSig1:
                case SignalType.SoftPlcSig2:
                case SignalType.SoftPlcSig3:
                case SignalType.SoftPlcSig4:
                case SignalType.SoftPlcSig5:
                case SignalType.SoftPlcSig6:
                case SignalType.SoftPlcSig7:
                case SignalType.SoftPlcSig8:
                case SignalType.EthercatTickTime:
                case SignalType.EthercatWorkTime:
                case SignalType.EthercatIoReadTime:
                case SignalType.EthercatIoWriteTime:
                case SignalType.EthercatSig1:
                case SignalType.EthercatSig2:
                case SignalType.EthercatSig3:
                case SignalType.EthercatSig4:
                case SignalType.EthercatSig5:
                case SignalType.EthercatSig6:
                case SignalType.EthercatSig7:
                case SignalType.EthercatSig8:
                case SignalType.NcTickTime:
                case SignalType.NcWorkTime:
                case SignalType.NcSig1:
                case SignalType.NcSig2:
                case SignalType.NcSig3:
                case SignalType.NcSig4:
                case SignalType.NcSig5:
                case SignalType.NcSig6:
                case SignalType.AxDrPos:
                case SignalType.AxDrVel:
                case SignalType.ChanFilePos:
                case SignalType.SensorTyped:
                    return (true);

                // по умолчанию не видимы
                default:
                    return (false);
            } // SignalType

        } // IsSignalDefaultVisible

        // строковое имя типа сигнала
        public string SignalTypeString
        {
            get
            {
                // Short labels used by GetName and GetStringSignalData. Undefined gives an empty
                // string and any type not listed gives "---". Several labels differ from the enum
                // names; for example, AxDrPos shows as "DrCurPos".
                switch (type)
                {
                    case SignalType.Undefined: return "";
                    case SignalType.Time: return "Time";
                    case SignalType.DbgDrvTickTime: return "DrvTick";
                    case SignalType.DbgDrvWorkTime: return "DrvWork";
                    case SignalType.DbgDrvSig1: return "Drv1";
                    case SignalType.DbgDrvSig2: return "Drv2";
                    case SignalType.DbgDrvSig3: return "Drv3";
                    case SignalType.DbgDrvSig4: return "Drv4";
                    case SignalType.DbgDrvSig5: return "Drv5";
                    case SignalType.DbgDrvSig6: return "Drv6";
                    case SignalType.DbgDrvSig7: return "Drv7";
                    case SignalType.DbgDrvSig8: return "Drv8";
                    case SignalType.DbgDrvSig9: return "Drv9";
                    case SignalType.DbgDrvSig10: return "Drv10";
                    case SignalType.SoftPlcTickTime: return "SoftPlcTick";
                    case SignalType.SoftPlcWorkTime: return "SoftPlcWork";
                    case SignalType.SoftPlcIoReadTime: return "SoftPlcIoRead";
                    case SignalType.SoftPlcIoWriteTime: return "SoftPlcIoWrite";
                    case SignalType.SoftPlcSig1: return "SoftPlc1";
                    case SignalType.SoftPlcSig2: return "SoftPlc2";
                    case SignalType.SoftPlcSig3: return "SoftPlc3";
                    case SignalType.SoftPlcSig4: return "SoftPlc4";
                    case SignalType.SoftPlcSig5: return "SoftPlc5";
                    case SignalType.SoftPlcSig6: return "SoftPlc6";
                    case SignalType.SoftPlcSig7: return "SoftPlc7";
                    case SignalType.SoftPlcSig8: return "SoftPlc8";
                    case SignalType.EthercatTickTime: return "EthercatTick";
                    case SignalType.EthercatWorkTime: return "EthercatWork";
                    case SignalType.EthercatIoReadTime: return "EthercatIoRead";
                    case SignalType.EthercatIoWriteTime: return "EthercatIoWrite";
                    case SignalType.EthercatSig1: return "Ethercat1";
                    case SignalType.EthercatSig2: return "Ethercat2";
                    case SignalType.EthercatSig3: return "Ethercat3";
                    case SignalType.EthercatSig4: return "Ethercat4";
                    case SignalType.EthercatSig5: return "Ethercat5";
                    case SignalType.EthercatSig6: return "Ethercat6";
                    case SignalType.EthercatSig7: return "Ethercat7";
                    case SignalType.EthercatSig8: return "Ethercat8";
                    case SignalType.NcTickTime: return "NcTick";
                    case SignalType.NcWorkTime: return "NcWork";
                    case SignalType.NcSig1: return "Nc1";
                    case SignalType.NcSig2: return "Nc2";
                    case SignalType.NcSig3: return "Nc3";
                    case SignalType.NcSig4: return "Nc4";
                    case SignalType.NcSig5: return "Nc5";
                    case SignalType.NcSig6: return "Nc6";
                    case SignalType.AxActPos: return "AxActPos";
                    case SignalType.AxEndPos: return "AxEndPos";
                    case SignalType.AxActVel: return "AxActVel";
                    case SignalType.AxEndVel: return "AxEndVel";
                    case SignalType.AxProgVel: return "AxProgVel";
                    case SignalType.AxAccel: return "DrCurAcc";
                    case SignalType.AxDrPos: return "DrCurPos";
                    case SignalType.AxEncPos: return "DrEncPos";
                    case SignalType.AxDrVel: return "DrCurVel";
                    case SignalType.DrCmdPos: return "DrCmdPos";
                    case SignalType.DrCmdVel: return "DrCmdVel";
                    case SignalType.DrRegVel: return "DrRegOut";
                    case SignalType.DrSwitchFlags: return "DrSwitch";
                    case SignalType.DrCalcVel: return "DrCalcVel";
                    case SignalType.DrCmdAcc: return "DrCmdAcc";
                    case SignalType.DrPosCompens: return "PosCompens";
                    case SignalType.DrStatus: return "DrStatus";
                    case SignalType.DrDbgSign1: return "Dbg 1";
                    case SignalType.DrDbgSign2: return "Dbg 2";
                    case SignalType.DrCmdMode: return "DrCmdMode";
                    case SignalType.DrRelTorq: return "DrRelTorq";
                    case SignalType.AxState: return "AxState";
                    case SignalType.DrFreqReached: return "DrFreq";
                    case SignalType.DrStopReached: return "DrStop";
                    case SignalType.DrEnable: return "DrEn";
                    case SignalType.DrActive: return "DrAct";
                    case SignalType.DrReady: return "DrReady";
                    case SignalType.DrEmStop: return "DrEmStop";
                    case SignalType.DrProbeTriggered: return "DrProbe";
                    case SignalType.DrIsReferred: return "DrIsReferred";
                    case SignalType.AxIsVel: return "AxIsVel";
                    case SignalType.AxOutJogCmd: return "AxOutJogCmd";
                    case SignalType.AxZeroShiftInProgress: return "AxZeroShift";
                    case SignalType.AxActInProgress: return "AxDrActRun";
                    case SignalType.AxDeactInProgress: return "AxDrDeactRun";
                    case SignalType.AxJogCmd: return "AxJogCmd";
                    case SignalType.AxStopped: return "AxStop";
                    case SignalType.AxCanManMov: return "AxCanManMov";
                    case SignalType.ChanState: return "ChState";
                    case SignalType.ChanMode: return "ChMode";
                    case SignalType.ChanIpoState: return "ChIpoState";
                    case SignalType.ChanIpoMode: return "ChIpoMode";
                    case SignalType.ChanIpoError: return "ChIpoErr";
                    case SignalType.ChanFilePos: return "ChFilePos";
                    case SignalType.ChanIpoCmd: return "ChICmd";
                    case SignalType.ChanIpoCmdCount: return "ChICmdCnt";
                    case SignalType.ChanIpdData: return "ChIpd";
                    case SignalType.ChanUserData: return "ChUser";
                    case SignalType.NcUserData: return "NcUser";
                    case SignalType.Sensor32: return "SensPhys";
                    case SignalType.SensorTyped: return "SensTyp";
                    case SignalType.SensorBool: return "SensLog";
                    case SignalType.CompAxPos_DrCur_DrCmd: return "Dr(Cur-Cmd)Pos";
                    case SignalType.CompAxPos_DrEnc_DrCmd: return "Dr(Enc-Cmd)Pos";
                    case SignalType.CompAxPos_DrCur_DrEnc: return "Dr(Cur-Enc)Pos";
                    case SignalType.CompAxVel_DrCur_DrCmd: return "Dr(Cur-Cmd)Vel";
                    case SignalType.CompAxVel_DrCalc_DrCmd: return "Dr(Calc-Cmd)Vel";
                    case SignalType.CompAxVel_DrReg_DrCmd: return "Dr(Reg-Cmd)Vel";
                    default: return "---";
                }
            }
        } // SignalTypeString

        // надо рисовать этот сигнал или нет
        public bool Visible
        {
            get { return (isVisible); }
            set
            {
                try
                {
                    // The event fires only on an actual change, so setting the same value twice
                    // raises it once. An exception from a handler is logged and the new value
                    // stays set.
                    if (isVisible != value)
                    {
                        isVisible = value;
                        if (VisibleSignalChanged != null)
                        {
                            VisibleSignalChanged.Invoke(this, new EventArgs());
                        }
                    }
                }
                catch (Exception exc1)
                {
                    Logger.LogException(exc1);
                }
            } // set
        } // Visible

        // получение точки сигнала для момента времени time_mks
        public AbstractMeasPoint GetPointForTime(double time)
        {
            // A time before the earliest recorded point, or a signal without a list, gives null at
            // once.
            if (time < min_rel_time_mks || pointList == null)
            {
                return null;
            }

            AbstractMeasPoint lastMeasPoint = null;
            AbstractMeasPoint prevMeasPoint = null;
            // Scans from the start, stops at the first point later than time and returns the point
            // before it; if no point is later, the last point is returned. With points at 0, 100
            // and 200 mks, time 150 gives the 100 point and time 250 gives the 200 point. If the
            // first point is already later than time, the result is null. The scan is linear in
            // the number of points.
            for (int ii = 0; ii < pointList.Count; ii++)
            {
                lastMeasPoint = pointList[ii];
                // проскочили время
                if (lastMeasPoint.rel_time_mks > time)
                {
                    lastMeasPoint = prevMeasPoint;
                    break;
                }
                prevMeasPoint = lastMeasPoint;
            }
            // Reached when the list is empty or the first point is already past the requested
            // time.
            if (lastMeasPoint == null)
            {
                // это не должно наступить
                return null;
            }

            return (lastMeasPoint);

        } // GetPointForTime

        // получение точки сигнала для момента времени tick>
        public AbstractMeasPoint GetPointForTick(UInt32 tick)
        {
            // Same scan as GetPointForTime but on tick_count; the early reject compares against
            // min_tick_count.
            if (tick < (double)min_tick_count || pointList == null)
            {
                return null;
            }

            AbstractMeasPoint lastMeasPoint = null;
            AbstractMeasPoint prevMeasPoint = null;
            for (int ii = 0; ii < pointList.Count; ii++)
            {
                lastMeasPoint = pointList[ii];
                // проскочили время
                if (lastMeasPoint.tick_count > tick)
                {
                    lastMeasPoint = prevMeasPoint;
                    break;
                }
                prevMeasPoint = lastMeasPoint;
            }
            if (lastMeasPoint == null)
            {
                // это не должно наступить
                return null;
            }

            return (lastMeasPoint);

        } // GetPointForTick

        // получение видимого значения для момента времени time_mks
        public string GetVisibleValueForTime(double time)
        {
            // Empty text when no point covers the time; otherwise the point's own GetVisibleValue
            // chooses the format.
            AbstractMeasPoint measPoint = GetPointForTime(time);
            if (measPoint == null)
            {
                return "";
            }

            return (measPoint.GetVisibleValue());

        } // GetVisibleValueForTime

        // получение видимого значения для момента времени time_mks
        public string GetVisibleValueForTick(UInt32 tick)
        {
            AbstractMeasPoint measPoint = GetPointForTick(tick);
            if (measPoint == null)
            {
                return "";
            }

            return (measPoint.GetVisibleValue());

        } // GetVisibleValueForTick

        // получение строки с учетом корректировок по типу данных сигнала
        // value - уже нормализован с помощью discret_value
        public virtual string GetVisibleValueForDblValue(double value)
        {
            // Position, speed and acceleration types are scaled by discret_value and printed with
            // four decimals plus a unit: value 12345 with discret_value 0.001 gives "12.3450
            // [mm]". The decimal separator follows the current culture.
            string visval = "";
            switch (type)
            {
                // координата
                case SignalType.AxActPos:
                case SignalType.AxEndPos:
                case SignalType.AxDrPos:
                case SignalType.AxEncPos:
                case SignalType.DrCmdPos:
                case SignalType.DrPosCompens:
                case SignalType.CompAxPos_DrCur_DrCmd:
                case SignalType.CompAxPos_DrEnc_DrCmd:
                case SignalType.CompAxPos_DrCur_DrEnc:
                    double posVal = (double)value * discret_value;
                    visval += (posVal).ToString("F4") + " [mm]";
                    break;

                // скорость
                case SignalType.AxActVel:
                case SignalType.AxEndVel:
                case SignalType.AxDrVel:
                case SignalType.AxProgVel:
                case SignalType.DrCmdVel:
                case SignalType.DrRegVel:
                case SignalType.DrCalcVel:
                case SignalType.CompAxVel_DrCur_DrCmd:
                case SignalType.CompAxVel_DrCalc_DrCmd:
                case SignalType.CompAxVel_DrReg_DrCmd:
                    double speedVal = (double)value * discret_value;
                    visval += (speedVal).ToString("F4") + " [mm/sec]";
                    break;

                // ускорение
                case SignalType.AxAccel:
                case SignalType.DrCmdAcc:
                    double accVal = (double)value * discret_value;
                    visval += (accVal).ToString("F4") + " [mm/sec2]";
                    break;

                // момент
                case SignalType.DrRelTorq:
                    // The value is divided by 10 and discret_value is not applied, so 253 shows as
                    // "25.3%".
                    double torqueVal = ((double)value) / 10.0;
                    visval += (torqueVal).ToString("F1") + "%";
                    break;

                // времена
                case SignalType.DbgDrvTickTime:
                case SignalType.DbgDrvWorkTime:
                case SignalType.SoftPlcTickTime:
                case SignalType.SoftPlcWorkTime:
                case SignalType.SoftPlcIoReadTime:
                case SignalType.SoftPlcIoWriteTime:
                case SignalType.EthercatTickTime:
                case SignalType.EthercatWorkTime:
                case SignalType.EthercatIoReadTime:
                case SignalType.EthercatIoWriteTime:
                case SignalType.NcTickTime:
                case SignalType.NcWorkTime:
                    // Timing types are printed unscaled in general format with a microsecond unit.
                    visval += (value).ToString("G") + " [mks]";
                    break;

                // пользовательские сигналы и другие
                case SignalType.DbgDrvSig1:
                case SignalType.DbgDrvSig2:
                case SignalType.DbgDrvSig3:
                case SignalType.DbgDrvSig4:
                case SignalType.DbgDrvSig5:
                case SignalType.DbgDrvSig6:
                case SignalType.DbgDrvSig7:
                case SignalType.DbgDrvSig8:
                case SignalType.DbgDrvSig9:
                case SignalType.DbgDrvSig10:
                case SignalType.SoftPlcSig1:
                case SignalType.SoftPlcSig2:
                case SignalType.SoftPlcSig3:
                case SignalType.SoftPlcSig4:
                case SignalType.SoftPlcSig5:
                case SignalType.SoftPlcSig6:
                case SignalType.SoftPlcSig7:
                case SignalType.SoftPlcSig8:
                case SignalType.EthercatSig1:
                case SignalType.EthercatSig2:
                case SignalType.EthercatSig3:
                case SignalType.EthercatSig4:
                case SignalType.EthercatSig5:
                case SignalType.EthercatSig6:
                case SignalType.EthercatSig7:
                case SignalType.EthercatSig8:
                case SignalType.NcSig1:
                case SignalType.NcSig2:
                case SignalType.NcSig3:
                case SignalType.NcSig4:
                case SignalType.NcSig5:
                case SignalType.NcSig6:
                case SignalType.DrDbgSign1:
                case SignalType.DrDbgSign2:
                    // Debug and user signals also skip discret_value and are printed raw in
                    // general format.
                    visval += (value).ToString("G");
                    break;

                default:
                    // Every other type is scaled and formatted with the signal's format string; an
                    // empty format behaves like "G".
                    visval += (value * discret_value).ToString(format);
                    break;

            } // switch (type)

            return (visval);

        } // GetVisibleValueForDblValue

        // получение измерения-владельца сигнала
        public virtual AbstractMeasure GetMeasure()
        {
            // возможные варианты
            if (measure != null)
            {
                // The first non-null link wins, in the order measure, channel, axis, sensor; a
                // signal with none of them returns null.
                return (measure);
            }
            else if (channel != null)
            {
                return (channel.measure);
            }
            else if (axis != null)
            {
                return (axis.measure);
            }
            else if (sensor != null)
            {
                return (sensor.measure);
            }

            return (null);

        } // GetMeasure

        // получение имени, описывающего сигнал
        // без привязки к каналу, оси
        public string GetName()
        {
            // Returns only the type label, so signals of the same type on different owners share a
            // name; GetStringSignalData adds the owner prefix.
            return (SignalTypeString);

        } // GetName

        // ============================================================
        // задание значений полей
        // выбор типа сообщения
        public virtual ErrorCodes Init()
        {
            // Each call replaces pointList with a new empty list and discards earlier points. The
            // min/max fields are not reset here, but the next AddPoint reseeds them because the
            // list is empty.
            pointList = new AbstractTypedList<AbstractMeasPoint>();
            if (pointList == null)
            {
                return (ErrorCodes.NullPointer);
            }
            return (ErrorCodes.NoError);

        } // Init

        // ============================================================
        // уничтожение данных
        public virtual void DestroyData()
        {
            Clear();

        } // DestroyData

        // ============================================================
        // очистка
        public virtual void Clear()
        {
            if (pointList != null)
            {
                // Only the points are removed; pointList stays allocated, so AddPoint works again
                // without another Init.
                pointList.Clear();
            }

        } // Clear

        // добавление новой точки
        public virtual ErrorCodes AddPoint(AbstractMeasPoint point)
        {
            if (point == null || pointList == null)
            {
                return (ErrorCodes.NullPointer);
            }
            // The back link lets the point's GetVisibleValue and GetMeasure reach this signal; it
            // is set even when the later Add fails.
            point.signal = this;

            // GetNativeValue turns exceptions into 0, so a failing value read counts as 0 in the
            // ranges.
            double new_value = point.GetNativeValue();
            // если это первая добавка, то инициализируем min/max на нее
            if (pointList.GetCount() <= 0)
            {
                // An empty list means this is the first point: all three ranges collapse onto its
                // values and its index is 0.
                min_native_value = new_value;
                max_native_value = min_native_value;

                min_tick_count = point.tick_count;
                max_tick_count = min_tick_count;

                min_rel_time_mks = point.rel_time_mks;
                max_rel_time_mks = min_rel_time_mks;

                point.index = 0;
            }
            else
            {
                // Later points widen each range independently; for example, times 500, 200 and 900
                // leave min 200 and max 900 whatever their arrival order.
                if (min_native_value > new_value) min_native_value = new_value;
                if (max_native_value < new_value) max_native_value = new_value;

                if (min_tick_count > point.tick_count) min_tick_count = point.tick_count;
                if (max_tick_count < point.tick_count) max_tick_count = point.tick_count;

                if (min_rel_time_mks > point.rel_time_mks) min_rel_time_mks = point.rel_time_mks;
                if (max_rel_time_mks < point.rel_time_mks) max_rel_time_mks = point.rel_time_mks;

                // проиндексируем точки молча
                point.index = (uint)pointList.Count;
            }

            // The index equals the list count before the add, so the third point gets 2; the
            // return code of Add is passed back to the caller.
            return (pointList.Add(point));

        } // AddPoint

        // ============================================================
        // получение строкового представления всех точек
        public string GetStringSignalData(CancellationToken? ct = null, Action<int, int> progressCallback = null, object[] args = null)
        {
            // When several owner links are set, each later check overrides the earlier label, so
            // sensor beats axis and axis beats channel. The axis number is shown one-based, so
            // axIndex 0 prints as "ось 1".
            string chanLabel = "";
            if (channel != null)
            {
                chanLabel = "канал " + (channel.chanNum).ToString() + " ";
            }
            if (axis != null)
            {
                chanLabel = "ось " + (axis.axIndex + 1).ToString() + " ";
            }
            if (sensor != null)
            {
                chanLabel = "датчик " + (sensor.sensorNum).ToString() + " ";
            }
            string signalTitle = chanLabel + " " + (GetName());
            StringBuilder sb = new StringBuilder(
            "Сигнал " + signalTitle + "\r\n");

            // No list or no points gives the title line followed by "Нет данных".
            if (pointList == null || pointList.Count <= 0)
            {
                sb.Append("Нет данных");
                return (sb.ToString());
            }

            AbstractMeasPoint point = null;

            sb.Append("Номер - тики - время в мс - разница в мс - значение\r\n");
            string lineStr;
            double lastTimeMs = 0;
            double timeMs;

            // ------------------------ Шаг отправки прогресса ----------------
            int localCount = pointList.Count;
            // Progress is reported every 1% of points, clamped to between 1 and 1000 points: 50
            // points report on every point, 20000 on every 200th and 500000 on every 1000th.
            int progressStep = Math.Max(1, Math.Min(localCount / 100, 1000));

            for (int ii = 0; ii < localCount; ii++)
            {
                // Проверяем, есть ли ct, и не запрошена ли отмена
                if (ct != null && ct!= CancellationToken.None)
                {
                    // Cancellation is checked before each point; on request the loop stops and the
                    // text built so far is returned without any marker.
                    if (((CancellationToken)ct).IsCancellationRequested)
                        break;
                }

                // отправить прогресс
                if (progressCallback != null && ii % progressStep == 0)
                {
                    // The callback gets the current index and the total; because it is called only
                    // inside the loop, it never receives an index equal to the total.
                    progressCallback(ii, localCount);
                }

                point = pointList[ii];
                // Null entries are skipped and do not change the time difference on the next line.
                if (point != null)
                {
                    // Microseconds become milliseconds, so 1500 mks prints as 1.500. The
                    // difference column is relative to the previous printed point; for the first
                    // point it is relative to 0 and so equals that point's own time.
                    timeMs = ((double)point.rel_time_mks) / 1000.0;
                    // Index and ticks are zero-padded to six digits; larger values simply print
                    // wider.
                    lineStr = "№" + (point.index).ToString("D6") +
                        " " + (point.tick_count).ToString("D6") +
                        " " + (timeMs).ToString("F3") +
                        " " + ((timeMs - lastTimeMs)).ToString("F3") +
                        " " + (point.GetVisibleValue()) +
                        "\r\n";

                    sb.Append(lineStr);
                    lastTimeMs = timeMs;
                }
            }

            return (sb.ToString());

        } // GetStringSignalData

        // возвращает видимое значение для заданного объекта
        public virtual string GetVisibleValueForObject(object data)
        {
            if (data == null)
            {
                return "";
            }

            try
            {
                // специализация вывода
                switch (type)
                {
                    // Channel and interpolator status signals are shown by enum name. The cast
                    // works when data holds that enum or a boxed value of its underlying type; a
                    // failed cast is logged and control falls through to the dataType formatting
                    // below.
                    case SignalType.ChanState:
                        ChannelStates chState = (ChannelStates)data;
                        return (chState.ToString());

                    case SignalType.ChanMode:
                        ChannelModes chMode = (ChannelModes)data;
                        return (chMode.ToString());

                    case SignalType.ChanIpoState:
                        IpoStates ipoState = (IpoStates)data;
                        return (ipoState.ToString());

                    case SignalType.ChanIpoMode:
                        IpoModes ipoMode = (IpoModes)data;
                        return (ipoMode.ToString());

                    case SignalType.ChanIpoError:
                        IpoErrors ipoErr = (IpoErrors)data;
                        return (ipoErr.ToString());

                }
            }
            catch (Exception exc1)
            {
                Logger.LogException(exc1);
            }

            // Numeric types unbox to the exact CLR type that SetData stores for that
            // DiagUserDataType and are formatted with the signal's format string; an empty format
            // gives the general form.
            switch (dataType)
            {
                case DiagUserDataType.Bool:
                    // Both a boxed bool and a boxed byte are accepted, matching SetData(object).
                    if (data is bool)
                    {
                      return (((bool)data ? "true" : "false"));
                    }
                    else
                    {
                        return 
                            ((byte)data == 0) ? "false" : "true";
                    }

                case DiagUserDataType.Int8:
                    return ((sbyte)data).ToString(format);

                case DiagUserDataType.UInt8:
                    return ((byte)data).ToString(format);

                case DiagUserDataType.Int16:
                    return ((Int16)data).ToString(format);

                case DiagUserDataType.UInt16:
                    return ((UInt16)data).ToString(format);

                case DiagUserDataType.Int32:
                    return ((Int32)data).ToString(format);

                case DiagUserDataType.UInt32:
                    return ((UInt32)data).ToString(format);

                case DiagUserDataType.Double:
                    return ((double)data).ToString(format);

                case DiagUserDataType.String:
                    // Here data is cast to a byte array and decoded as ASCII.
                    return (Encoding.ASCII.GetString((byte[])data));

                case DiagUserDataType.Enum:
                    // Enum data is printed with its boxed value's ToString, which for the UInt32
                    // stored by SetData is the plain number.
                    return (data.ToString());

                case DiagUserDataType.Bin:
                default:
                    // типы между Double и String выводим как есть, прочие не поддерживаются
                    if (dataType > DiagUserDataType.Double && dataType < DiagUserDataType.String)
                    {
                        return (data.ToString());
                    }
                    // Bin, and any type outside the range between Double and String in the
                    // DiagUserDataType order, gives an empty string.
                    return "";
            }

        } // GetVisibleValueForObject

    } // AbstractMeasureSignal
} // EvvaVo
