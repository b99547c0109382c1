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

        /// <summary>
        /// Selects display units, default visibility and the name; dataType separately selects how
        /// raw values are unboxed.
        /// </summary>
        public SignalType type;

        public DiagUserDataType dataType;

        public string format;

        // -----------------------------------

        // --- Свойства в окне свойств (меняются в рантайме) ---

        public double min_native_value;
        /// <summary>
        /// Running extremes kept by AddPoint; all three pairs stay 0 until the first point arrives.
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
            // Time-range lookups compare against min_rel_time_mks, so with no points every
            // non-negative time passes that check.
            kind = SignalKind.Undefined;
            dataType = DiagUserDataType.Unknown;
            format = "";
            min_native_value = 0;
            max_native_value = 0;
            min_tick_count = 0;
            max_tick_count = 0;
            min_rel_time_mks = 0;
            max_rel_time_mks = 0;
            discret_value = 1.0;

            this.measure = measure;
        }

        // тип сигнала
        [TypeConverter(typeof(EnumTypeConverter))]
        public SignalType Type
        {
            get { return (type); }
        }

        public int SignalTypeInt
        {
            // A sort priority from EnumUtilities, not the enum's numeric value.
            get { return (EnumUtilities.SignalTypeSignalPriority(type)); }
        }

        /// <summary>
        /// виден ли сигнал по умолчанию или нет
        /// </summary>
        public bool IsDefaultVisible
        {
            get { return (IsSignalDefaultVisible(type)); }
        }

        /// <summary>
        /// видим ли сигнал по умолчанию
        /// </summary>
        /// <param name="type"></param>
        public static bool IsSignalDefaultVisible(SignalType type)
        {
            // Controls only the initial visibility; isVisible itself starts true for every signal.
            switch (type)
            {
                // --- по умолчанию видимы ---
                case SignalType.DrTick:
                case SignalType.DrWork:
                case SignalType.Drv1:
                case SignalType.Drv2:
                case SignalType.Drv3:
                case SignalType.Drv4:
                case SignalType.Drv5:
                case SignalType.Drv6:
                case SignalType.Drv7:
                case SignalType.Drv8:
                case SignalType.Drv9:
                case SignalType.Drv10:
                case SignalType.SoftPlcTick:
                case SignalType.SoftPlcWork:
                case SignalType.SoftPlcIoRead:
                case SignalType.SoftPlcIoWrite:
                case SignalType.SoftPlc1:
                case SignalType.SoftPlc2:
                case SignalType.SoftPlc3:
                case SignalType.SoftPlc4:
                case SignalType.SoftPlc5:
                case SignalType.SoftPlc6:
                case SignalType.SoftPlc7:
                case SignalType.SoftPlc8:
                case SignalType.EthercatTick:
                case SignalType.EthercatWork:
                case SignalType.EthercatIoRead:
                case SignalType.EthercatIoWrite:
                case SignalType.Ethercat1:
                case SignalType.Ethercat2:
                case SignalType.Ethercat3:
                case SignalType.Ethercat4:
                case SignalType.Ethercat5:
                case SignalType.Ethercat6:
                case SignalType.Ethercat7:
                case SignalType.Ethercat8:
                case SignalType.NcTick:
                case SignalType.NcWork:
                case SignalType.Nc1:
                case SignalType.Nc2:
                case SignalType.Nc3:
                case SignalType.Nc4:
                case SignalType.Nc5:
                case SignalType.Nc6:
                case SignalType.DrCurPos:
                case SignalType.DrCurVel:
                case SignalType.ChFilePos:
                case SignalType.SensTyp:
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
                switch (type)
                {
                    // Undefined gives an empty name, while unknown values fall through to "---".
                    case SignalType.Undefined: return "";
                    case SignalType.Time: return "Time";
                    case SignalType.DrTick: return "DrvTick";
                    case SignalType.DrWork: return "DrvWork";
                    case SignalType.Drv1: return "Drv1";
                    case SignalType.Drv2: return "Drv2";
                    case SignalType.Drv3: return "Drv3";
                    case SignalType.Drv4: return "Drv4";
                    case SignalType.Drv5: return "Drv5";
                    case SignalType.Drv6: return "Drv6";
                    case SignalType.Drv7: return "Drv7";
                    case SignalType.Drv8: return "Drv8";
                    case SignalType.Drv9: return "Drv9";
                    case SignalType.Drv10: return "Drv10";
                    case SignalType.SoftPlcTick: return "SoftPlcTick";
                    case SignalType.SoftPlcWork: return "SoftPlcWork";
                    case SignalType.SoftPlcIoRead: return "SoftPlcIoRead";
                    case SignalType.SoftPlcIoWrite: return "SoftPlcIoWrite";
                    case SignalType.SoftPlc1: return "SoftPlc1";
                    case SignalType.SoftPlc2: return "SoftPlc2";
                    case SignalType.SoftPlc3: return "SoftPlc3";
                    case SignalType.SoftPlc4: return "SoftPlc4";
                    case SignalType.SoftPlc5: return "SoftPlc5";
                    case SignalType.SoftPlc6: return "SoftPlc6";
                    case SignalType.SoftPlc7: return "SoftPlc7";
                    case SignalType.SoftPlc8: return "SoftPlc8";
                    case SignalType.EthercatTick: return "EthercatTick";
                    case SignalType.EthercatWork: return "EthercatWork";
                    case SignalType.EthercatIoRead: return "EthercatIoRead";
                    case SignalType.EthercatIoWrite: return "EthercatIoWrite";
                    case SignalType.Ethercat1: return "Ethercat1";
                    case SignalType.Ethercat2: return "Ethercat2";
                    case SignalType.Ethercat3: return "Ethercat3";
                    case SignalType.Ethercat4: return "Ethercat4";
                    case SignalType.Ethercat5: return "Ethercat5";
                    case SignalType.Ethercat6: return "Ethercat6";
                    case SignalType.Ethercat7: return "Ethercat7";
                    case SignalType.Ethercat8: return "Ethercat8";
                    case SignalType.NcTick: return "NcTick";
                    case SignalType.NcWork: return "NcWork";
                    case SignalType.Nc1: return "Nc1";
                    case SignalType.Nc2: return "Nc2";
                    case SignalType.Nc3: return "Nc3";
                    case SignalType.Nc4: return "Nc4";
                    case SignalType.Nc5: return "Nc5";
                    case SignalType.Nc6: return "Nc6";
                    case SignalType.AxActPos: return "AxActPos";
                    case SignalType.AxEndPos: return "AxEndPos";
                    case SignalType.AxActVel: return "AxActVel";
                    case SignalType.AxEndVel: return "AxEndVel";
                    case SignalType.AxProgVel: return "AxProgVel";
                    case SignalType.DrCurAcc: return "DrCurAcc";
                    case SignalType.DrCurPos: return "DrCurPos";
                    case SignalType.DrEncPos: return "DrEncPos";
                    case SignalType.DrCurVel: return "DrCurVel";
                    case SignalType.DrCmdPos: return "DrCmdPos";
                    case SignalType.DrCmdVel: return "DrCmdVel";
                    case SignalType.DrRegOut: return "DrRegOut";
                    case SignalType.DrSwitch: return "DrSwitch";
                    case SignalType.DrCalcVel: return "DrCalcVel";
                    case SignalType.DrCmdAcc: return "DrCmdAcc";
                    case SignalType.PosCompens: return "PosCompens";
                    case SignalType.DrStatus: return "DrStatus";
                    case SignalType.DrDbg1: return "Dbg 1";
                    case SignalType.DrDbg2: return "Dbg 2";
                    case SignalType.DrCmdMode: return "DrCmdMode";
                    case SignalType.DrRelTorq: return "DrRelTorq";
                    case SignalType.AxState: return "AxState";
                    case SignalType.DrFreq: return "DrFreq";
                    case SignalType.DrStop: return "DrStop";
                    case SignalType.DrEn: return "DrEn";
                    case SignalType.DrAct: return "DrAct";
                    case SignalType.DrReady: return "DrReady";
                    case SignalType.DrEmStop: return "DrEmStop";
                    case SignalType.DrProbe: return "DrProbe";
                    case SignalType.DrIsReferred: return "DrIsReferred";
                    case SignalType.AxIsVel: return "AxIsVel";
                    case SignalType.AxOutJogCmd: return "AxOutJogCmd";
                    case SignalType.AxZeroShift: return "AxZeroShift";
                    case SignalType.AxDrActRun: return "AxDrActRun";
                    case SignalType.AxDrDeactRun: return "AxDrDeactRun";
                    case SignalType.AxJogCmd: return "AxJogCmd";
                    case SignalType.AxStop: return "AxStop";
                    case SignalType.AxCanManMov: return "AxCanManMov";
                    case SignalType.ChState: return "ChState";
                    case SignalType.ChMode: return "ChMode";
                    case SignalType.ChIpoState: return "ChIpoState";
                    case SignalType.ChIpoMode: return "ChIpoMode";
                    case SignalType.ChIpoErr: return "ChIpoErr";
                    case SignalType.ChFilePos: return "ChFilePos";
                    case SignalType.ChICmd: return "ChICmd";
                    case SignalType.ChICmdCnt: return "ChICmdCnt";
                    case SignalType.ChIpd: return "ChIpd";
                    case SignalType.ChUser: return "ChUser";
                    case SignalType.NcUser: return "NcUser";
                    case SignalType.SensPhys: return "SensPhys";
                    case SignalType.SensTyp: return "SensTyp";
                    case SignalType.SensLog: return "SensLog";
                    case SignalType.Dr_CurPosMinusCmdPos: return "Dr(Cur-Cmd)Pos";
                    case SignalType.Dr_EncPosMinusCmdPos: return "Dr(Enc-Cmd)Pos";
                    case SignalType.Dr_CurPosMinusEncPos: return "Dr(Cur-Enc)Pos";
                    case SignalType.Dr_CurVelMinusCmdVel: return "Dr(Cur-Cmd)Vel";
                    case SignalType.Dr_CalcVelMinusCmdVel: return "Dr(Calc-Cmd)Vel";
                    case SignalType.Dr_RegOutMinusCmdVel: return "Dr(Reg-Cmd)Vel";
                    default: return "---";
                }
            }
        } // SignalTypeString

        // надо рисовать этот сигнал или нет
        public bool Visible
        {
            get { return (isVisible); }
            // The event fires only on a real change, so setting the same value repeatedly raises
            // nothing.
            set
            {
                try
                {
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
            // A linear scan that assumes points were added in non-decreasing time order;
            // out-of-order points make it return the point before the first later one, not the
            // closest.
            if (time < min_rel_time_mks || pointList == null)
            {
                return null;
            }

            AbstractMeasPoint lastMeasPoint = null;
            AbstractMeasPoint prevMeasPoint = null;
            for (int ii = 0; ii < pointList.Count; ii++)
            {
                // Returns the last point at or before time; for example points at 0, 100 and 200
                // mks with time 150 give the 100 point, and time 250 gives the 200 point.
                lastMeasPoint = pointList[ii];
                // проскочили время
                if (lastMeasPoint.rel_time_mks > time)
                {
                    // If the very first point is already later, prevMeasPoint is null and the
                    // method returns null.
                    lastMeasPoint = prevMeasPoint;
                    break;
                }
                prevMeasPoint = lastMeasPoint;
            }
            // Also reached when pointList is empty.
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
            // Same rule as the time lookup but by controller ticks; tick order must also be
            // non-decreasing.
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
            string visval = "";
            switch (type)
            {
                // координата
                case SignalType.AxActPos:
                case SignalType.AxEndPos:
                case SignalType.DrCurPos:
                case SignalType.DrEncPos:
                case SignalType.DrCmdPos:
                case SignalType.PosCompens:
                case SignalType.Dr_CurPosMinusCmdPos:
                case SignalType.Dr_EncPosMinusCmdPos:
                case SignalType.Dr_CurPosMinusEncPos:
                    double posVal = (double)value * discret_value;
                    visval += (posVal).ToString("F4") + " [mm]";
                    break;

                // скорость
                case SignalType.AxActVel:
                case SignalType.AxEndVel:
                case SignalType.DrCurVel:
                case SignalType.AxProgVel:
                case SignalType.DrCmdVel:
                case SignalType.DrRegOut:
                case SignalType.DrCalcVel:
                case SignalType.Dr_CurVelMinusCmdVel:
                case SignalType.Dr_CalcVelMinusCmdVel:
                case SignalType.Dr_RegOutMinusCmdVel:
                    double speedVal = (double)value * discret_value;
                    visval += (speedVal).ToString("F4") + " [mm/sec]";
                    break;

                // ускорение
                case SignalType.DrCurAcc:
                case SignalType.DrCmdAcc:
                    double accVal = (double)value * discret_value;
                    visval += (accVal).ToString("F4") + " [mm/sec2]";
                    break;

                // момент
                case SignalType.DrRelTorq:
                    // Torque is in tenths of a percent: 1234 becomes "123.4%".
                    double torqueVal = ((double)value) / 10.0;
                    visval += (torqueVal).ToString("F1") + "%";
                    break;

                // времена
                case SignalType.DrTick:
                case SignalType.DrWork:
                case SignalType.SoftPlcTick:
                case SignalType.SoftPlcWork:
                case SignalType.SoftPlcIoRead:
                case SignalType.SoftPlcIoWrite:
                case SignalType.EthercatTick:
                case SignalType.EthercatWork:
                case SignalType.EthercatIoRead:
                case SignalType.EthercatIoWrite:
                case SignalType.NcTick:
                case SignalType.NcWork:
                    visval += (value).ToString("G") + " [mks]";
                    break;

                // пользовательские сигналы и другие
                case SignalType.Drv1:
                case SignalType.Drv2:
                case SignalType.Drv3:
                case SignalType.Drv4:
                case SignalType.Drv5:
                case SignalType.Drv6:
                case SignalType.Drv7:
                case SignalType.Drv8:
                case SignalType.Drv9:
                case SignalType.Drv10:
                case SignalType.SoftPlc1:
                case SignalType.SoftPlc2:
                case SignalType.SoftPlc3:
                case SignalType.SoftPlc4:
                case SignalType.SoftPlc5:
                case SignalType.SoftPlc6:
                case SignalType.SoftPlc7:
                case SignalType.SoftPlc8:
                case SignalType.Ethercat1:
                case SignalType.Ethercat2:
                case SignalType.Ethercat3:
                case SignalType.Ethercat4:
                case SignalType.Ethercat5:
                case SignalType.Ethercat6:
                case SignalType.Ethercat7:
                case SignalType.Ethercat8:
                case SignalType.Nc1:
                case SignalType.Nc2:
                case SignalType.Nc3:
                case SignalType.Nc4:
                case SignalType.Nc5:
                case SignalType.Nc6:
                case SignalType.DrDbg1:
                case SignalType.DrDbg2:
                    visval += (value).ToString("G");
                    break;

                default:
                    // An empty format string falls back to the general format.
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
            return (SignalTypeString);

        } // GetName

        // ============================================================
        // задание значений полей
        // выбор типа сообщения
        public virtual ErrorCodes Init()
        {
            // new never returns null, so the error branch is unreachable; calling Init again drops
            // all existing points.
            pointList = new AbstractTypedList<AbstractMeasPoint>();
            if (pointList == null)
            {
                return (ErrorCodes.MeasSignalNotInit);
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
                pointList.Clear();
            }

        } // Clear

        // добавление новой точки
        public virtual ErrorCodes AddPoint(AbstractMeasPoint point)
        {
            // Init must have been called first; otherwise every point is rejected with the
            // not-initialised code.
            if (point == null || pointList == null)
            {
                return (ErrorCodes.MeasSignalNotInit);
            }
            // The owner is set before GetNativeValue so overrides that need the signal can see it.
            point.signal = this;

            double new_value = point.GetNativeValue();
            // если это первая добавка, то инициализируем min/max на нее
            if (pointList.GetCount() <= 0)
            {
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
                if (min_native_value > new_value) min_native_value = new_value;
                if (max_native_value < new_value) max_native_value = new_value;

                if (min_tick_count > point.tick_count) min_tick_count = point.tick_count;
                if (max_tick_count < point.tick_count) max_tick_count = point.tick_count;

                if (min_rel_time_mks > point.rel_time_mks) min_rel_time_mks = point.rel_time_mks;
                if (max_rel_time_mks < point.rel_time_mks) max_rel_time_mks = point.rel_time_mks;

                // проиндексируем точки молча
                point.index = (uint)pointList.Count;
            }

            // min/max and the index are already updated even if Add reports an error.
            return (pointList.Add(point));

        } // AddPoint

        // ============================================================
        // получение строкового представления всех точек
        public string GetStringSignalData(CancellationToken? ct = null, Action<int, int> progressCallback = null, object[] args = null)
        {
            string chanLabel = "";
            if (channel != null)
            {
                // When several owners are set, sensor overrides axis, which overrides channel;
                // axes are shown 1-based.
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
            // About 100 progress reports at most, never more than 1000 points apart and never a
            // step of 0: 50 points give step 1, 250,000 give 1000.
            int progressStep = Math.Max(1, Math.Min(localCount / 100, 1000));

            for (int ii = 0; ii < localCount; ii++)
            {
                // Проверяем, есть ли ct, и не запрошена ли отмена
                if (ct != null && ct!= CancellationToken.None)
                {
                    // Cancelling returns the text built so far, not an empty string.
                    if (((CancellationToken)ct).IsCancellationRequested)
                        break;
                }

                // отправить прогресс
                if (progressCallback != null && ii % progressStep == 0)
                {
                    progressCallback(ii, localCount);
                }

                point = pointList[ii];
                if (point != null)
                {
                    // The difference column for the first point is its own time, since lastTimeMs
                    // starts at 0; null entries leave lastTimeMs unchanged, so the next gap spans
                    // them.
                    timeMs = ((double)point.rel_time_mks) / 1000.0;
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
                    // Channel state signals are shown as enum names; if the boxed value does not
                    // unbox to the enum, the error is logged and the dataType formatting below is
                    // used.
                    case SignalType.ChState:
                        ChannelStates chState = (ChannelStates)data;
                        return (chState.ToString());

                    case SignalType.ChMode:
                        ChannelModes chMode = (ChannelModes)data;
                        return (chMode.ToString());

                    case SignalType.ChIpoState:
                        IpoStates ipoState = (IpoStates)data;
                        return (ipoState.ToString());

                    case SignalType.ChIpoMode:
                        IpoModes ipoMode = (IpoModes)data;
                        return (ipoMode.ToString());

                    case SignalType.ChIpoErr:
                        IpoErrors ipoErr = (IpoErrors)data;
                        return (ipoErr.ToString());

                }
            }
            catch (Exception exc1)
            {
                Logger.LogException(exc1);
            }

            switch (dataType)
            {
                case DiagUserDataType.BOOL:
                    if (data is bool)
                    {
                      // BOOL accepts a boxed bool or byte, matching SetData.
                      return (((bool)data ? "true" : "false"));
                    }
                    else
                    {
                        return 
                            ((byte)data == 0) ? "false" : "true";
                    }

                case DiagUserDataType.SignedInt8:
                    return ((sbyte)data).ToString(format);

                case DiagUserDataType.UnsignedInt8:
                    return ((byte)data).ToString(format);

                case DiagUserDataType.SignedInt16:
                    return ((Int16)data).ToString(format);

                case DiagUserDataType.UnsignedInt16:
                    return ((UInt16)data).ToString(format);

                case DiagUserDataType.SignedInt32:
                    return ((Int32)data).ToString(format);

                case DiagUserDataType.UnsignedInt32:
                    return ((UInt32)data).ToString(format);

                case DiagUserDataType.Float64:
                    return ((double)data).ToString(format);

                case DiagUserDataType.String:
                    // Requires the raw byte[]; a string stored in data fails this cast, and the
                    // exception is not caught here.
                    return (Encoding.ASCII.GetString((byte[])data));

                case DiagUserDataType.EnumFile:
                    return (data.ToString());

                case DiagUserDataType.Boolean:
                default:
                    // типы между Float64 и String выводим как есть, прочие не поддерживаются
                    if (dataType > DiagUserDataType.Float64 && dataType < DiagUserDataType.String)
                    {
                        return (data.ToString());
                    }
                    return "";
            }

        } // GetVisibleValueForObject

    } // AbstractMeasureSignal
} // EvvaVo
