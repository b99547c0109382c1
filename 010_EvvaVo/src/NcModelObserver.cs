/*
 * Exposes one auto-start or auto-stop measurement trigger condition of a debug parameter record as
 * editable properties, and defines the packed record that holds both conditions.
 * DbgOscAutoStartStopHolder reads and writes straight into the start or the stop condition inside
 * the record owned by the DebugNcMachParamHolder it receives, choosing which one by the flag given
 * at construction. Every setter ignores a value equal to the stored one and otherwise raises
 * ParamChanged. Setting a server, an axis number or a drive number recomputes the position and
 * velocity scale factors, which turn the raw integer threshold into object units.
 * DebugNcMachParam_t fixes the byte layout of the whole record, and its factory allocates every
 * fixed-size array.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;

using static EvvaVo.DebugNcMachParamHolder;
using Debug = System.Diagnostics.Debug;

namespace EvvaVo
{
    /// <summary>
    /// Both a start and a stop editor can wrap the same holder, each one touching only its own
    /// condition block. RefreshProperties.All makes a property grid re-read every property after
    /// any edit, so derived values such as PosLSR and LevValueTyped show changes caused by editing
    /// another property.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class DbgOscAutoStartStopHolder
    {
        /// <summary>
        /// The holder owns the parameter record that every property reads and writes; the class
        /// keeps no copy of the condition values.
        /// </summary>
        protected DebugNcMachParamHolder _dbgMPH = null;
        protected AbstractServer _server = null;
        /// <summary>
        /// True selects auto_start_measure_condition and false selects auto_stop_measure_condition
        /// for every property below.
        /// </summary>
        protected bool _start;
        public event EventHandler<EventArgs> ParamChanged;
        /// <summary>
        /// The try/catch logs any exception a subscriber throws instead of passing it to the setter
        /// that raised the event. Because a multicast delegate stops at the first exception,
        /// handlers later in the list are skipped when an earlier one throws.
        /// </summary>
        protected virtual void OnParamChanged()
        {
            try
            {
                if (ParamChanged != null)
                    ParamChanged(this, new EventArgs());
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }
        /// <summary>
        /// Scale factors start at 1 and are forced back to 1 whenever found non-positive. This
        /// keeps PosDiscr, VelDiscr and the LevValueTyped setter from dividing by zero before a
        /// server has supplied real values.
        /// </summary>
        protected double _pos_lsr = 1;
        protected double _vel_lsr = 1;

        /// <summary>
        /// No server is known yet, so the scale factors stay at 1 until SetServer is called.
        /// </summary>
        public DbgOscAutoStartStopHolder(DebugNcMachParamHolder dbgMPH, bool start)
        {
            _dbgMPH = dbgMPH;
            _start = start;
        }

        /// <summary>
        /// The scale factors are refreshed before listeners are notified, so handlers already see
        /// the values taken from the new server's axis or drive.
        /// </summary>
        public void SetServer(AbstractServer server)
        {
            _server = server;
            UpdateLsr();
            OnParamChanged();
        }

        /// <summary>
        /// The reason decides how ToString describes the condition and how LevValueTyped converts
        /// the threshold. Changing it reinterprets the raw LevValue already stored rather than
        /// converting it.
        /// </summary>
        [DisplayName("Тип автозапуска (автоостановки)")]
        [Description("Тип автозапуска или автоостановки измерений.")]
        [PropertyOrder(1)]
        public DebugOscAutoStartStopReasons AutoStartStopReason
        {
            // The byte is cast to the enum without a range check, so an unknown stored value
            // yields an undefined enum member and ToString reports it as an incorrect value.
            get { return _start ? (DebugOscAutoStartStopReasons)_dbgMPH._dbgMP.auto_start_measure_condition.uint8_OscAutoStartStopReasons : (DebugOscAutoStartStopReasons)_dbgMPH._dbgMP.auto_stop_measure_condition.uint8_OscAutoStartStopReasons; }
            set
            {
                // Returning early on an equal value keeps a write of an unchanged value from
                // raising ParamChanged; the same guard appears in every setter of this class.
                if (_start)
                {
                    if (_dbgMPH._dbgMP.auto_start_measure_condition.uint8_OscAutoStartStopReasons == (byte)value)
                        return;
                    _dbgMPH._dbgMP.auto_start_measure_condition.uint8_OscAutoStartStopReasons = (byte)value;
                }
                else
                {
                    if (_dbgMPH._dbgMP.auto_stop_measure_condition.uint8_OscAutoStartStopReasons == (byte)value)
                        return;
                    _dbgMPH._dbgMP.auto_stop_measure_condition.uint8_OscAutoStartStopReasons = (byte)value;
                }
                OnParamChanged();
            }
        }
        /// <summary>
        /// ToString treats channels 1 to 8 as valid. For the error or emergency-stop reason, 0
        /// means any channel.
        /// </summary>
        [DisplayName("Номер канала")]
        [Description("Номер канала для измерений.")]
        [PropertyOrder(2)]
        public byte ChanNumber
        {
            get { return _start ? _dbgMPH._dbgMP.auto_start_measure_condition.uint8_chan_num : _dbgMPH._dbgMP.auto_stop_measure_condition.uint8_chan_num; }
            set
            {
                if (_start)
                {
                    if (_dbgMPH._dbgMP.auto_start_measure_condition.uint8_chan_num == value)
                        return;
                    _dbgMPH._dbgMP.auto_start_measure_condition.uint8_chan_num = value;
                }
                else
                {
                    if (_dbgMPH._dbgMP.auto_stop_measure_condition.uint8_chan_num == value)
                        return;
                    _dbgMPH._dbgMP.auto_stop_measure_condition.uint8_chan_num = value;
                }
                OnParamChanged();
            }
        }
        /// <summary>
        /// Used for the file-position reasons. ToString appends this value, not LevValue, after the
        /// comparison text.
        /// </summary>
        [DisplayName("Позиция файла")]
        [Description("Позиция файла для измерений.")]
        [PropertyOrder(3)]
        public UInt32 ChanFilePos
        {
            get { return _start ? _dbgMPH._dbgMP.auto_start_measure_condition.file_pos.filepos : _dbgMPH._dbgMP.auto_stop_measure_condition.file_pos.filepos; }
            set
            {
                if (_start)
                {
                    if (_dbgMPH._dbgMP.auto_start_measure_condition.file_pos.filepos == value)
                        return;
                    _dbgMPH._dbgMP.auto_start_measure_condition.file_pos.filepos = value;
                }
                else
                {
                    if (_dbgMPH._dbgMP.auto_stop_measure_condition.file_pos.filepos == value)
                        return;
                    _dbgMPH._dbgMP.auto_stop_measure_condition.file_pos.filepos = value;
                }
                OnParamChanged();
            }
        }
        [DisplayName("Индекс файла")]
        [Description("Индекс файла для измерений.")]
        [PropertyOrder(4)]
        public byte ChanFileIndex
        {
            get { return _start ? _dbgMPH._dbgMP.auto_start_measure_condition.file_pos.file_index : _dbgMPH._dbgMP.auto_stop_measure_condition.file_pos.file_index; }
            set
            {
                if (_start)
                {
                    if (_dbgMPH._dbgMP.auto_start_measure_condition.file_pos.file_index == value)
                        return;
                    _dbgMPH._dbgMP.auto_start_measure_condition.file_pos.file_index = value;
                }
                else
                {
                    if (_dbgMPH._dbgMP.auto_stop_measure_condition.file_pos.file_index == value)
                        return;
                    _dbgMPH._dbgMP.auto_stop_measure_condition.file_pos.file_index = value;
                }
                OnParamChanged();
            }
        }
        /// <summary>
        /// This is a signed byte, unlike the other file-position fields, so negative levels can be
        /// stored.
        /// </summary>
        [DisplayName("Уровень стека")]
        [Description("Уровень стека для измерений.")]
        [PropertyOrder(5)]
        public sbyte ChanStackLevel
        {
            get { return _start ? _dbgMPH._dbgMP.auto_start_measure_condition.file_pos.stack_level : _dbgMPH._dbgMP.auto_stop_measure_condition.file_pos.stack_level; }
            set
            {
                if (_start)
                {
                    if (_dbgMPH._dbgMP.auto_start_measure_condition.file_pos.stack_level == value)
                        return;
                    _dbgMPH._dbgMP.auto_start_measure_condition.file_pos.stack_level = value;
                }
                else
                {
                    if (_dbgMPH._dbgMP.auto_stop_measure_condition.file_pos.stack_level == value)
                        return;
                    _dbgMPH._dbgMP.auto_stop_measure_condition.file_pos.stack_level = value;
                }
                OnParamChanged();
            }
        }
        /// <summary>
        /// Axis numbers are one-based. A non-zero axis takes precedence over the drive number both
        /// in UpdateLsr and in ToString.
        /// </summary>
        [DisplayName("Номер оси")]
        [Description("Номер оси для измерений.")]
        [PropertyOrder(10)]
        public byte AxNumber
        {
            get { return _start ? _dbgMPH._dbgMP.auto_start_measure_condition.uint8_ax_num : _dbgMPH._dbgMP.auto_stop_measure_condition.uint8_ax_num; }
            set
            {
                if (_start)
                {
                    if (_dbgMPH._dbgMP.auto_start_measure_condition.uint8_ax_num == value)
                        return;
                    _dbgMPH._dbgMP.auto_start_measure_condition.uint8_ax_num = value;
                }
                else
                {
                    if (_dbgMPH._dbgMP.auto_stop_measure_condition.uint8_ax_num == value)
                        return;
                    _dbgMPH._dbgMP.auto_stop_measure_condition.uint8_ax_num = value;
                }
                // Only a change of axis or drive can change the scale factors, so only these two
                // setters call UpdateLsr before notifying.
                UpdateLsr();
                OnParamChanged();
            }
        }
        /// <summary>
        /// The drive number is consulted only while AxNumber is 0.
        /// </summary>
        [DisplayName("Номер привода")]
        [Description("Номер привода для измерений.")]
        [PropertyOrder(20)]
        public byte DrNumber
        {
            get { return _start ? _dbgMPH._dbgMP.auto_start_measure_condition.uint8_dr_num : _dbgMPH._dbgMP.auto_stop_measure_condition.uint8_dr_num; }
            set
            {
                if (_start)
                {
                    if (_dbgMPH._dbgMP.auto_start_measure_condition.uint8_dr_num == value)
                        return;
                    _dbgMPH._dbgMP.auto_start_measure_condition.uint8_dr_num = value;
                }
                else
                {
                    if (_dbgMPH._dbgMP.auto_stop_measure_condition.uint8_dr_num == value)
                        return;
                    _dbgMPH._dbgMP.auto_stop_measure_condition.uint8_dr_num = value;
                }
                UpdateLsr();
                OnParamChanged();
            }
        }

        /// <summary>
        /// Takes PosDiscr and VelDiscr from the axis AxNumber or, when AxNumber is 0, from the
        /// drive DrNumber, using zero-based index number minus one. For example, AxNumber 3 with
        /// five axes in the list reads GetAt(2). When no branch applies, the server is missing or
        /// the list entry is null, the previous factors are kept rather than reset. One example is
        /// AxNumber 40.
        /// </summary>
        protected virtual void UpdateLsr()
        {
            // The factors are sanitised first, so they are positive even when the method returns
            // early below.
            if (_pos_lsr <= 0)
                _pos_lsr = 1;
            if (_vel_lsr <= 0)
                _vel_lsr = 1;
            if (_server == null)
                return;
            // The count check stops GetAt from being called past the end of the list. Axis numbers
            // above 32 are never looked up, even if the list is longer.
            if (AxNumber > 0 && AxNumber <= 32 && _server.AxesList != null && _server.AxesList.GetCount() >= AxNumber)
            {
                AbstractAxis ax = _server.AxesList.GetAt(AxNumber - 1);
                if (ax == null)
                    return;
                // Factors copied here are not checked. A zero from the axis is only corrected the
                // next time a getter or UpdateLsr sees it.
                _pos_lsr = ax.PosDiscr;
                _vel_lsr = ax.VelDiscr;
            }
            else if (AxNumber == 0 && DrNumber > 0 && DrNumber <= 32 && _server != null && _server.DrivesList != null && _server.DrivesList.GetCount() >= DrNumber)
            {
                // This branch is reached only when AxNumber is 0, so an out-of-range non-zero axis
                // number never falls back to the drive.
                AbstractDrive dr = _server.DrivesList.GetAt(DrNumber - 1);
                if (dr == null)
                    return;
                _pos_lsr = dr.PosDiscr;
                _vel_lsr = dr.VelDiscr;
            }
        }

        /// <summary>
        /// Read-only: the value comes only from UpdateLsr, so it is the size of one raw position
        /// unit in axis units.
        /// </summary>
        [DisplayName("Дискрет по положению")]
        [Description("Дискрет по положению, ед.оси.")]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(31)]
        public double PosLSR
        {
            get { return _pos_lsr; }
        }
        /// <summary>
        /// Reciprocal of PosLSR, giving raw units per axis unit. For example, a PosLSR of 0.001
        /// gives 1000. The guard resets a non-positive factor to 1 before dividing.
        /// </summary>
        [DisplayName("Единица положения")]
        [Description("Единица оси по положению, дискр.")]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(32)]
        public double PosDiscr
        {
            get 
            {
                if (_pos_lsr <= 0)
                    _pos_lsr = 1;
                return 1/_pos_lsr; 
            }
        }
        /// <summary>
        /// Read-only counterpart of PosLSR for velocities, also filled only by UpdateLsr.
        /// </summary>
        [DisplayName("Дискрет по скорости")]
        [Description("Дискрет по скорости, ед. оси.")]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(33)]
        public double VelLSR
        {
            get { return _vel_lsr; }
        }
        /// <summary>
        /// Reciprocal of VelLSR, with the same reset to 1 when the factor is not positive.
        /// </summary>
        [DisplayName("Единица скорости")]
        [Description("Единица оси по скорости, дискр.")]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(34)]
        public double VelDiscr
        {
            get 
            {
                if (_vel_lsr <= 0)
                    _vel_lsr = 1;
                return 1 / _vel_lsr; 
            }
        }
        /// <summary>
        /// ToString shows this address for the CPLM reason. The compared byte itself comes from the
        /// low byte of LevValue.
        /// </summary>
        [DisplayName("Адрес байта CPLM")]
        [Description("Адрес байта CPLM для измерений.")]
        [PropertyOrder(39)]
        public UInt32 CplmShift
        {
            get { return _start ? _dbgMPH._dbgMP.auto_start_measure_condition.uint32_cplm_shift : _dbgMPH._dbgMP.auto_stop_measure_condition.uint32_cplm_shift; }
            set
            {
                if (_start)
                {
                    if (_dbgMPH._dbgMP.auto_start_measure_condition.uint32_cplm_shift == value)
                        return;
                    _dbgMPH._dbgMP.auto_start_measure_condition.uint32_cplm_shift = value;
                }
                else
                {
                    if (_dbgMPH._dbgMP.auto_stop_measure_condition.uint32_cplm_shift == value)
                        return;
                    _dbgMPH._dbgMP.auto_stop_measure_condition.uint32_cplm_shift = value;
                }
                OnParamChanged();
            }
        }
        /// <summary>
        /// Stored as a byte and cast back without a range check. ToString shows its Description
        /// text between the trigger description and the threshold.
        /// </summary>
        [DisplayName("Сравнение")]
        [Description("Тип сравнения для срабатывания.")]
        [PropertyOrder(40)]
        public CompareConditions CompareCondition
        {
            get { return _start ? (CompareConditions)_dbgMPH._dbgMP.auto_start_measure_condition.uint8_comp_cond : (CompareConditions )_dbgMPH._dbgMP.auto_stop_measure_condition.uint8_comp_cond; }
            set
            {
                if (_start)
                {
                    if (_dbgMPH._dbgMP.auto_start_measure_condition.uint8_comp_cond == (byte)value)
                        return;
                    _dbgMPH._dbgMP.auto_start_measure_condition.uint8_comp_cond = (byte)value;
                }
                else
                {
                    if (_dbgMPH._dbgMP.auto_stop_measure_condition.uint8_comp_cond == (byte)value)
                        return;
                    _dbgMPH._dbgMP.auto_stop_measure_condition.uint8_comp_cond = (byte)value;
                }
                OnParamChanged();
            }
        }
        /// <summary>
        /// Unit-converted view of LevValue, chosen by AutoStartStopReason. Set the reason before
        /// setting this property, because the setter picks its conversion from the current reason.
        /// </summary>
        [DisplayName("Приведённое значение порога")]
        [Description("Значение порога для измерений, приведённое к единицам объекта.")]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(41)]
        public double LevValueTyped
        {
            get 
            {
                // The getter also repairs the factors, so a zero copied from an axis or drive
                // never reaches the multiplications below.
                if (_pos_lsr <= 0)
                    _pos_lsr = 1;
                if (_vel_lsr <= 0)
                    _vel_lsr = 1;

                switch (AutoStartStopReason)
                {
                    case DebugOscAutoStartStopReasons.ChanFilePosIn:
                    case DebugOscAutoStartStopReasons.ChanFilePosOut:
                        // The raw signed value is reinterpreted as unsigned, so a stored -1 reads
                        // as 4294967295. This matches the unsigned range of the setter below.
                        return (UInt32)LevValue;
                    case DebugOscAutoStartStopReasons.CPLM:
                        // Only the low byte is meaningful for CPLM. A raw value of 0x1234 reads as
                        // 0x34, which is 52.
                        return (byte)(LevValue & 0xFF);
                    case DebugOscAutoStartStopReasons.CmdPos:
                    case DebugOscAutoStartStopReasons.CurPos:
                        // For example, a raw 7 with PosLSR 0.5 reads as 3.5 axis units.
                        return LevValue * _pos_lsr;
                    case DebugOscAutoStartStopReasons.CmdVel:
                    case DebugOscAutoStartStopReasons.CurVel:
                        return LevValue * _vel_lsr;
                    default:
                        return LevValue;
                }
            }

            // Writes go through LevValue, so the equal-value check and the ParamChanged
            // notification happen there.
            set 
            {
                if (_pos_lsr <= 0)
                    _pos_lsr = 1;
                if (_vel_lsr <= 0)
                    _vel_lsr = 1;

                switch (AutoStartStopReason)
                {
                    case DebugOscAutoStartStopReasons.ChanFilePosIn:
                    case DebugOscAutoStartStopReasons.ChanFilePosOut:
                        // Going through UInt32 lets file positions above Int32.MaxValue be stored
                        // as their bit pattern in the signed field, and the getter turns them back
                        // into the same unsigned number.
                        LevValue = (int)(UInt32)value;
                        break;
                    case DebugOscAutoStartStopReasons.CPLM:
                        // The double is truncated to a byte, so 200.7 is stored as 200.
                        LevValue = (byte)(value);
                        break;
                    case DebugOscAutoStartStopReasons.CmdPos:
                    case DebugOscAutoStartStopReasons.CurPos:
                        // Division truncates toward zero. With PosLSR 0.5, setting 3.6 gives 7.2
                        // and stores 7, which reads back as 3.5.
                        LevValue = (int)(value / _pos_lsr);
                        break;
                    case DebugOscAutoStartStopReasons.CmdVel:
                    case DebugOscAutoStartStopReasons.CurVel:
                        LevValue = (int)(value / _vel_lsr);
                        break;
                    default:
                        LevValue = (int)(value);
                        break;
                }
            }
        }

        /// <summary>
        /// Raw signed threshold as stored in the record; LevValueTyped is the unit-converted view
        /// of this same value.
        /// </summary>
        [DisplayName("Значение порога")]
        [Description("Значение порога для измерений.")]
        [PropertyOrder(42)]
        public Int32 LevValue
        {
            get { return _start ? _dbgMPH._dbgMP.auto_start_measure_condition.sint32_value : _dbgMPH._dbgMP.auto_stop_measure_condition.sint32_value; }
            set
            {
                if (_start)
                {
                    if (_dbgMPH._dbgMP.auto_start_measure_condition.sint32_value == value)
                        return;
                    _dbgMPH._dbgMP.auto_start_measure_condition.sint32_value = value;
                }
                else
                {
                    if (_dbgMPH._dbgMP.auto_stop_measure_condition.sint32_value == value)
                        return;
                    _dbgMPH._dbgMP.auto_stop_measure_condition.sint32_value = value;
                }
                OnParamChanged();
            }
        }

        /// <summary>
        /// Used by the relative-time reason; counted in microseconds from system start.
        /// </summary>
        [DisplayName("Время от старта, мкс")]
        [Description("Время от старта системы, мкс.")]
        [PropertyOrder(43)]
        public UInt64 TimeRelMks
        {
            get { return _start ? _dbgMPH._dbgMP.auto_start_measure_condition.uint64_rel_time_mks : _dbgMPH._dbgMP.auto_stop_measure_condition.uint64_rel_time_mks; }
            set
            {
                if (_start)
                {
                    if (_dbgMPH._dbgMP.auto_start_measure_condition.uint64_rel_time_mks == value)
                        return;
                    _dbgMPH._dbgMP.auto_start_measure_condition.uint64_rel_time_mks = value;
                }
                else
                {
                    if (_dbgMPH._dbgMP.auto_stop_measure_condition.uint64_rel_time_mks == value)
                        return;
                    _dbgMPH._dbgMP.auto_stop_measure_condition.uint64_rel_time_mks = value;
                }
                OnParamChanged();
            }
        }

        /// <summary>
        /// TimeSpan ticks are 100 ns, so one microsecond is 10 ticks. For example, 1,500,000 µs
        /// becomes 15,000,000 ticks, or 1.5 s.
        /// </summary>
        [DisplayName("Время от старта")]
        [Description("Время от старта системы.")]
        [PropertyOrder(44)]
        public TimeSpan TimeRel
        {
            get
            {
                return new TimeSpan((Int64)(TimeRelMks * 10));
            }
            set
            {
                // Integer division drops any sub-microsecond ticks, so a span of 15 ticks is
                // stored as 1 µs.
                UInt64 val = (UInt64)(value.Ticks)/10;
                TimeRelMks = val;
            }
        }

        /// <summary>
        /// Microseconds counted from DateTime's zero point, so the same value converts to a
        /// DateTime by multiplying by 10. A value of 0 shows as DateTime.MinValue.
        /// </summary>
        [DisplayName("Абсолютное время")]
        [Description("Абсолютное время, мкс.")]
        [PropertyOrder(45)]
        public UInt64 TimeAbsMks
        {
            get { return _start ? _dbgMPH._dbgMP.auto_start_measure_condition.uint64_abs_time_mks : _dbgMPH._dbgMP.auto_stop_measure_condition.uint64_abs_time_mks; }
            set
            {
                if (_start)
                {
                    if (_dbgMPH._dbgMP.auto_start_measure_condition.uint64_abs_time_mks == value)
                        return;
                    _dbgMPH._dbgMP.auto_start_measure_condition.uint64_abs_time_mks = value;
                }
                else
                {
                    if (_dbgMPH._dbgMP.auto_stop_measure_condition.uint64_abs_time_mks == value)
                        return;
                    _dbgMPH._dbgMP.auto_stop_measure_condition.uint64_abs_time_mks = value;
                }
                OnParamChanged();
            }
        }

        /// <summary>
        /// The date part and the time-of-day part are edited separately. Each setter rebuilds the
        /// full value by combining the new part with the current value of the other part.
        /// </summary>
        [DisplayName("Абсолютное время (день)")]
        [Description("Абсолютное время (день).")]
        [PropertyOrder(46)]
        public DateTime TimeAbsDate
        {
            get
            {
                DateTime tmp = new DateTime((Int64)(TimeAbsMks * 10));
                //C# DateTime referred from 0001-01-01.
                return tmp.Date;
            }
            set
            {
                // The incoming value is assumed to be a bare date. Any time it carries is added on
                // top of the kept time of day rather than replacing it.
                DateTime dt_val = value + TimeAbsTimeOfDay;
                UInt64 val = (UInt64)(dt_val.Ticks) / 10;
                TimeAbsMks = val;
            }
        }
        /// <summary>
        /// Time-of-day half of TimeAbsMks. Its setter keeps the date returned by TimeAbsDate.
        /// </summary>
        [DisplayName("Абсолютное время (время дня)")]
        [Description("Абсолютное время (время дня).")]
        [PropertyOrder(47)]
        public TimeSpan TimeAbsTimeOfDay
        {
            get
            {
                DateTime tmp = new DateTime((Int64)(TimeAbsMks * 10));
                //C# DateTime referred from 0001-01-01.
                return tmp.TimeOfDay;
            }
            set
            {
                // TimeAbsDate is already midnight of the stored day, so adding the new span
                // replaces only the time of day.
                DateTime dt_val = TimeAbsDate + value;
                UInt64 val = (UInt64)(dt_val.Ticks) / 10;
                TimeAbsMks = val;
            }
        }
        /// <summary>
        /// Hidden from the property grid, where the date and time-of-day halves are shown instead.
        /// ToString uses it to format the whole moment.
        /// </summary>
        [DisplayName("Абсолютное время (день и время)")]
        [Description("Абсолютное время (день и время).")]
        [PropertyOrder(48)]
        [Browsable(false)]
        public DateTime TimeAbsDateTime
        {
            get
            {
                DateTime tmp = new DateTime((Int64)(TimeAbsMks * 10));
                //C# DateTime referred from 0001-01-01.
                return tmp;
            }
            set
            {
                UInt64 val = (UInt64)(value.Ticks) / 10;
                TimeAbsMks = val;
            }
        }

        /// <summary>
        /// Builds a one-line summary in two passes. The first switch produces the trigger
        /// description, or returns at once for None, NcInit, unknown reasons and out-of-range
        /// numbers. The second switch appends ", &lt;comparison&gt; &lt;threshold&gt;" only for
        /// reasons that use a threshold.
        /// </summary>
        public override string ToString()
        {
            string result = "";
            string cond = "";
            switch (AutoStartStopReason)
            {
                case DebugOscAutoStartStopReasons.None:
                    return "Отключено";
                case DebugOscAutoStartStopReasons.NcInit:
                    return "При запуске ядра";
                case DebugOscAutoStartStopReasons.ChanFilePosIn:
                case DebugOscAutoStartStopReasons.ChanFilePosOut:
                    // Both file-position reasons accept only channels 1 to 8; any other number
                    // stops the summary with an error text.
                    if (ChanNumber > 0 && ChanNumber <= 8)
                        result = String.Format("По позиции файла канала {0}", ChanNumber);
                    else
                        return "Некорректный номер канала";
                    break;
                case DebugOscAutoStartStopReasons.CPLM:
                    result = String.Format("По сравнению с байтом CPLM по адресу {0}", CplmShift);
                    break;
                case DebugOscAutoStartStopReasons.CmdPos:
                    // An axis 1 to 32 is described first; otherwise a drive 1 to 32 is described;
                    // if neither is valid the summary stops. The three cases after this one repeat
                    // the same rule.
                    if (AxNumber > 0 && AxNumber <= 32)
                        result = String.Format("По командной позиции оси {0}", AxNumber);
                    else if (DrNumber > 0 && DrNumber <= 32)
                        result = String.Format("По командной позиции привода {0}", DrNumber);
                    else
                        return "Некорректный номер оси или привода";
                    break;
                case DebugOscAutoStartStopReasons.CurPos:
                    if (AxNumber > 0 && AxNumber <= 32)
                        result = String.Format("По текущей позиции оси {0}", AxNumber);
                    else if (DrNumber > 0 && DrNumber <= 32)
                        result = String.Format("По текущей позиции привода {0}", DrNumber);
                    else
                        return "Некорректный номер оси или привода";
                    break;
                case DebugOscAutoStartStopReasons.CmdVel:
                    if (AxNumber > 0 && AxNumber <= 32)
                        result = String.Format("По командной скорости оси {0}", AxNumber);
                    else if (DrNumber > 0 && DrNumber <= 32)
                        result = String.Format("По командной скорости привода {0}", DrNumber);
                    else
                        return "Некорректный номер оси или привода";
                    break;
                case DebugOscAutoStartStopReasons.CurVel:
                    if (AxNumber > 0 && AxNumber <= 32)
                        result = String.Format("По текущей скорости оси {0}", AxNumber);
                    else if (DrNumber > 0 && DrNumber <= 32)
                        result = String.Format("По текущей скорости привода {0}", DrNumber);
                    else
                        return "Некорректный номер оси или привода";
                    break;
                case DebugOscAutoStartStopReasons.TimeRel:
                    // Splits microseconds into whole seconds and the remainder. For example,
                    // 2,500,000 µs gives 2 sec and 500000 µs.
                    UInt64 tm_sec = TimeRelMks / (1000 * 1000);
                    Int64 rem_mks = (Int64)TimeRelMks - (Int64)tm_sec * (1000 * 1000);
                    result = String.Format("От старта системы {0} сек {1} мкс", tm_sec, rem_mks);
                    break;
                case DebugOscAutoStartStopReasons.TimeAbs:
                    result = String.Format("По дате и времени");
                    break;
                case DebugOscAutoStartStopReasons.ErrOrEmStop:
                    // Channel 0 is accepted here and means any channel. No comparison suffix is
                    // added for this reason.
                    if (ChanNumber == 0)
                        result = String.Format("Аварийный останов либо ошибка любого канала");
                    else if (ChanNumber > 0 && ChanNumber <= 8)
                        result = String.Format("Аварийный останов либо ошибка канала {0}", ChanNumber);
                    else
                        return "Некорректный номер канала";
                    break;
                default:
                    return "Некорректное значение";
            }
            
            // The comparison text is fetched even for reasons that add no suffix below. In that
            // case it is simply unused.
            cond = EnumUtilities.GetDescription(CompareCondition);
            switch (AutoStartStopReason)
            {
                // File-position reasons compare against ChanFilePos rather than the threshold
                // value.
                case DebugOscAutoStartStopReasons.ChanFilePosIn:
                case DebugOscAutoStartStopReasons.ChanFilePosOut:
                    result += ", ";
                    result += cond;
                    result += " ";
                    result += ChanFilePos.ToString();
                    break;
                case DebugOscAutoStartStopReasons.CPLM:
                    result += ", ";
                    result += cond;
                    result += " ";
                    result += LevValueTyped.ToString();
                    break;
                case DebugOscAutoStartStopReasons.CmdPos:
                case DebugOscAutoStartStopReasons.CurPos:
                case DebugOscAutoStartStopReasons.CmdVel:
                case DebugOscAutoStartStopReasons.CurVel:
                    result += ", ";
                    result += cond;
                    result += " ";
                    result += LevValueTyped.ToString();
                    break;
                case DebugOscAutoStartStopReasons.TimeRel:
                    result += ", ";
                    result += cond;
                    result += " ";
                    result += TimeRel.ToString();
                    break;
                case DebugOscAutoStartStopReasons.TimeAbs:
                    result += ", ";
                    result += cond;
                    result += " ";
                    // The "G" format prints the general date and long time in the current culture.
                    result += TimeAbsDateTime.ToString("G");
                    break;
                default:
                    break;
            }

            return result;
        }
    }

    #pragma warning disable 169
    /// <summary>
    /// Pack = 1 with sequential layout places the fields back to back in declaration order with no
    /// padding bytes. Adding, removing or reordering a field changes the marshalled layout and its
    /// size.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public struct DebugNcMachParam_t
    {
        /// <summary>
        /// Length of the trailing reserved block. Changing it changes the size of the whole record.
        /// </summary>
        public const int reserve_size = 193;

        [MarshalAsAttribute(UnmanagedType.U4)]
        public UInt32 size_of_struct;
        [MarshalAsAttribute(UnmanagedType.U4)]
        public UInt32 version;
        [MarshalAsAttribute(UnmanagedType.U1)]
        public byte trace_kernel_load_progress;
        [MarshalAsAttribute(UnmanagedType.U1)]
        public byte trace_plc_confirm;
        /// <summary>
        /// Both condition blocks share one struct type; the editor class selects between these two
        /// fields by its start flag.
        /// </summary>
        public DebugOscAutoStartStopCondition_t auto_start_measure_condition;
        public DebugOscAutoStartStopCondition_t auto_stop_measure_condition;
        //values
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8, ArraySubType = UnmanagedType.Struct)]
        public DebugChannel_t[] chanParam;
        /// <summary>
        /// The by-value arrays are marshalled inline with their SizeConst length, which must equal
        /// the lengths allocated in CreateDebugNcMachParam.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32, ArraySubType = UnmanagedType.Struct)]
        public DebugAxis_t[] axParam;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32, ArraySubType = UnmanagedType.Struct)]
        public DebugDrive_t[] drParam;

        [MarshalAsAttribute(UnmanagedType.U1)]
        public byte use_kernel_time;
        [MarshalAsAttribute(UnmanagedType.U1)]
        public byte meas_nc_tick;
        [MarshalAsAttribute(UnmanagedType.U1)]
        public byte save_settings_before_stop_threads;
        //misc
        [MarshalAsAttribute(UnmanagedType.U1)]
        public byte uint8_beep;
        [MarshalAsAttribute(UnmanagedType.U1)]
        public byte uint8_use_us_sercos_handling;
        [MarshalAsAttribute(UnmanagedType.U1)]
        public byte uint8_nc_exit_forbid;
        [MarshalAsAttribute(UnmanagedType.U1)]
        public byte uint8_dont_check_drives_ready_in_om;
        [MarshalAsAttribute(UnmanagedType.U1)]
        public byte uint8_force_log_nc_events;
        [MarshalAsAttribute(UnmanagedType.U1)]
        public byte uint8_trace_drives_startup_events;
        [MarshalAsAttribute(UnmanagedType.U1)]
        public byte uint8_add_trace_to_log_file;
        [MarshalAsAttribute(UnmanagedType.U1)]
        public byte uint8_trace_addresses;
        //EventManager
        [MarshalAsAttribute(UnmanagedType.U1)]
        public byte uint8_ignore_timeout_errors;
        //TracerFileSystem
        [MarshalAsAttribute(UnmanagedType.U1)]
        public byte trace_filesystem_events;
        //Drives
        [MarshalAsAttribute(UnmanagedType.U1)]
        public byte trace_drives;
        /// <summary>
        /// These flag blocks are embedded structs laid out inline, so their own layouts form part
        /// of this record's size.
        /// </summary>
        public DRV_DBG_DATA_FLAGS dbg_drv_sig_flags;
        public SoftPlcDbgDataFlags_t soft_plc_dbg_sig_flags;
        public NcDbgDataFlags_t nc_dbg_sig_flags;
        [MarshalAsAttribute(UnmanagedType.U1)]
        public byte trace_outer_devices;
        [MarshalAsAttribute(UnmanagedType.U1)]
        public byte enable_plc_log;
        [MarshalAsAttribute(UnmanagedType.U1)]
        public byte enable_plc_ports_log;
        [MarshalAsAttribute(UnmanagedType.U1)]
        public byte dont_use_ring_measure_buffer;//используем данные из буфера nc_sys вместо кольцевого
        [MarshalAsAttribute(UnmanagedType.U1)]
        public byte trace_tests;
        public EthercatDbgDataFlags_t ethercat_dbg_sig_flags;

        //reserved
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = reserve_size)]
        public byte[] reserved;

        /// <summary>
        /// A default struct leaves every array null. The factory allocates each array at its
        /// SizeConst length and sets up both trigger conditions through their own factory. The
        /// version field is left at 0.
        /// </summary>
        public static DebugNcMachParam_t CreateDebugNcMachParam()
        {
            DebugNcMachParam_t dbgMP = new DebugNcMachParam_t();
            // The record's own marshalled size is stored in its first field.
            dbgMP.size_of_struct = MarshalHelper.SizeOf(dbgMP);
            dbgMP.auto_start_measure_condition = DebugOscAutoStartStopCondition_t.CreateStartStopCondition();
            dbgMP.auto_stop_measure_condition = DebugOscAutoStartStopCondition_t.CreateStartStopCondition();

            //value
            dbgMP.chanParam = new DebugChannel_t[8];
            // Each element is set explicitly from a default-constructed struct, so every slot
            // starts zeroed.
            for (int i = 0; i < 8; i++)
                dbgMP.chanParam[i] = new DebugChannel_t();
            dbgMP.axParam = new DebugAxis_t[32];
            for (int i = 0; i < 32; i++)
                dbgMP.axParam[i] = new DebugAxis_t();
            dbgMP.drParam = new DebugDrive_t[32];
            for (int i = 0; i < 32; i++)
                dbgMP.drParam[i] = new DebugDrive_t();

            // The reserved block is allocated with exactly reserve_size zeroed bytes, matching its
            // SizeConst.
            dbgMP.reserved = new byte[reserve_size];

            return dbgMP;
        }
    };
    #pragma warning restore 169
}
