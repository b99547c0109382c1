/*
 * Exposes one drive's entry, DriveMachParam[_index] inside the shared MachParamData, as attributed
 * properties for a component-model property editor. Each getter reads the field straight from that
 * shared structure and each setter writes it back, so this object holds no values of its own
 * beyond the index and its sub-holders. Paired "Dbl" and Hex properties convert the same raw
 * fields to axis units, rpm or hexadecimal text through GetPosDiscr, GetVelDiscr, GetVelDiscrByRpm
 * and GetReducerRatio. Most converting setters do nothing while DataLoadInProgress is set. The
 * sub-holders built in the constructor, and the collections built on each get, all point at the
 * same data and index.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Globalization;

namespace EvvaVo
{
    /// <summary>
    /// RefreshProperties.All makes the component model requery every property after any edit, so a
    /// derived value such as DblAxLeftPos is shown again when HedgPT, MPT or the active reducer
    /// changes underneath it.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class DriveMachParamHolder
    {
        /// <summary>
        /// Position of this drive in DriveMachParam. Every accessor indexes with it, and it is
        /// passed unchanged to every sub-holder, so all of them address the same drive entry.
        /// </summary>
        protected int _index;
        /// <summary>
        /// Shared parameter store. All reads and writes go through it on every access, so edits
        /// made elsewhere show up here at once and nothing needs syncing.
        /// </summary>
        protected MachParamData _MachParamData;
        /// <summary>
        /// Built with the flag true and exposed as PhysSwitchFlags. _OnSwitchFlagsHolder below is
        /// built with false and otherwise the same arguments.
        /// </summary>
        protected DriveSwitchFlagsHolder _PhisSwitchFlagsHolder;
        protected DriveSwitchFlagsHolder _OnSwitchFlagsHolder;
        protected VirtDriveParamHolder _VirtDriveParamHolder;
        protected StepDirDriveParamHolder _StepDirDriveParamHolder;
        /// <summary>
        /// Separate reducer holder at slot 0, built with the flag true. It is exposed as
        /// MasterRatio and is distinct from the eight ordinary reducers in _Reducers.
        /// </summary>
        protected ReducerParamHolder _MasterRatioHolder;
        /// <summary>
        /// Eight reducer holders at indices 0..7. They match ActiveReducerNum values 1..8, which
        /// the ratio helpers turn into an array index by subtracting one.
        /// </summary>
        protected ReducerParamHolder[] _Reducers;
        /// <summary>
        /// Initial-shift holder at slot 0, built with the flag true. The home-position table below
        /// uses the flag false for all eight slots.
        /// </summary>
        protected DrivePositionHolder _InitPosition;
        protected DrivePositionHolder[] _HomePositions;
        protected DriveCheckMotionHolder _CheckMotionHolder;
        protected DriveRefDataHolder _DriveRefDataHolder;

        /// <summary>
        /// Creates every sub-holder up front with the same MachParamData and index. Their getters
        /// therefore return stable instances, and the fixed size of 8 for reducers and home
        /// positions matches the range checks used later.
        /// </summary>
        public DriveMachParamHolder(MachParamData MachParamData, int index)
        {
            _MachParamData = MachParamData;
            _index = index;
            _PhisSwitchFlagsHolder = new DriveSwitchFlagsHolder(_MachParamData, _index, true);
            _OnSwitchFlagsHolder = new DriveSwitchFlagsHolder(_MachParamData, _index, false);
            _VirtDriveParamHolder = new VirtDriveParamHolder(_MachParamData, _index);
            _StepDirDriveParamHolder = new StepDirDriveParamHolder(_MachParamData, _index);
            _MasterRatioHolder = new ReducerParamHolder(_MachParamData, _index, 0, true);
            _Reducers = new ReducerParamHolder[8];
            _CheckMotionHolder = new DriveCheckMotionHolder(_MachParamData, _index);
            int i = 0;
            // Slot i of the holder array maps to reducer i of the drive entry. ActiveReducerNum n
            // therefore selects _Reducers[n - 1].
            for (i = 0; i < 8; i++)
                _Reducers[i] = new ReducerParamHolder(_MachParamData, _index, i, false);
            _InitPosition = new DrivePositionHolder(_MachParamData, _index, 0, true);
            _HomePositions = new DrivePositionHolder[8];
            for (i = 0; i < 8; i++)
                _HomePositions[i] = new DrivePositionHolder(_MachParamData, _index, i, false);
            _DriveRefDataHolder = new DriveRefDataHolder(_MachParamData, _index);
        }

        /// <summary>
        /// Virtual accessor for the shared store, so a derived holder can supply or wrap it.
        /// </summary>
        public virtual MachParamData GetMachParamData()
        {
            return _MachParamData;
        }

        /// <summary>
        /// Clears only the description, the enable flag, all eight reducers and home positions, the
        /// input-ranger values, inversion and regulator type. Address, HedgPT, MPT, limits, masks
        /// and sensor numbers keep their current values.
        /// </summary>
        public virtual void Reset()
        {
            // Goes through the Description setter, so the text buffer is rewritten by
            // SetUnicodeStringProperty rather than assigned directly.
            this.Description = "";
            this.Enabled = false;
            for (int i = 0; i < 8; i++)
                _Reducers[i].Reset();
            for (int i = 0; i < 8; i++)
                _HomePositions[i].Reset();
            // Zero for InputRangerMul and InputRangerDiv does not mean a zero factor.
            // GetInputRangeMulDiv treats both as 1, so after Reset the ranger acts as 1/1 with no
            // shifts.
            this.InputRangerPreShift = 0;
            this.InputRangerMul = 0;
            this.InputRangerDiv = 0;
            this.InputRangerPostShift = 0;
            this.Inversion = false;
            this.Regulator = 0;
        }

        [DisplayName("Описание")]
        [Description("Описание привода.")]
        [PropertyOrder(1)]
        public string Description
        {
            // Decodes the drv_descr buffer as text. Any exception is logged and yields "", so the
            // editor and ToString never fail on a bad buffer.
            get
            {
                try
                {
                    return TextUtilites.GetUnicodeString(_MachParamData._NcMachParam_t.DriveMachParam[_index].drv_descr);
                }
                catch (Exception E)
                {
                    Logger.LogException(E);
                    return "";
                }
            }
            set
            {
                TextUtilites.SetUnicodeStringProperty(_MachParamData._NcMachParam_t.DriveMachParam[_index].drv_descr, value);
            }
        }

        [DisplayName("Тип")]
        [Description("Тип привода.")]
        [PropertyOrder(2)]
        public InterruptHandlerType DrvType
        {
            get
            {
                // Plain byte cast with no Enum.IsDefined test, unlike InitDriveCmdMode. An unknown
                // code is shown as the bare number.
                return (InterruptHandlerType)_MachParamData._NcMachParam_t.DriveMachParam[_index].driveType;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].driveType = (byte)value;
            }
        }

        [DisplayName("Используется")]
        [Description("Если этот параметр установлен в False, то управление данным приводом отключено.")]
        [PropertyOrder(3)]
        public bool Enabled
        {
            get
            {
                // Any nonzero byte reads as enabled. The setter only ever writes 1 or 0.
                if (_MachParamData._NcMachParam_t.DriveMachParam[_index].enabled == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].enabled = 1;
                else
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].enabled = 0;
            }
        }

        [DisplayName("Начальный режим")]
        [Description("Начальный режим управления привода.")]
        [PropertyOrder(4)]
        public DriveCmdMode InitDriveCmdMode
        {
            get
            {
                // A stored byte that is not a DriveCmdMode member reads as DriveCmdMode.None. The
                // raw byte is left unchanged until a value is set.
                if (Enum.IsDefined(typeof(DriveCmdMode), (DriveCmdMode)_MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_init_cmd_mode) == false)
                    return DriveCmdMode.None;
                return (DriveCmdMode)_MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_init_cmd_mode;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_init_cmd_mode = (byte)value;
            }
        }

        [DisplayName("Адр. привода")]
        [Description("Адрес привода.")]
        [PropertyOrder(5)]
        public uint Addr
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].address;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].address = value;
            }
        }

        [DisplayName("Ось привода")]
        [Description("Индекс оси, к которой привязан привод (индексы начинаются с 0, а не с 1).")]
        [PropertyOrder(6)]
        public int AxIndex
        {
            get
            {
                // Zero-based axis index. GetAxis matches it against AxisMachParamHolder.Index, and
                // GetPosDiscr(bool) accepts only 0..31 before indexing AxesMachParam.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].axis_index;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].axis_index = value;
            }
        }

        /// <summary>
        /// Scans DataHolder.Axes for the holder whose Index equals axis_index, so the match does
        /// not depend on the order of the collection. It returns null for a null or empty
        /// collection or when nothing matches, and skips null entries.
        /// </summary>
        public AxisMachParamHolder GetAxis()
        {
            int ax_ind = _MachParamData._NcMachParam_t.DriveMachParam[_index].axis_index;
            NumberedObjectTitleCollection<AxisMachParamHolder> Axes = _MachParamData.DataHolder.Axes;
            if (Axes == null) return null;
            if (Axes.Count <= 0) return null;
            for (int i = 0; i < Axes.Count; i++)
            {
                if (Axes[i] == null) continue;
                if (Axes[i].Index == ax_ind) return Axes[i];
            }
            return null;
        }

        [DisplayName("Имя оси")]
        [Description("Имя оси, к которой привязан привод.")]
        [PropertyOrder(7)]
        public string AxisName
        {
            get
            {
                // Read-only. Gives "" when no axis matches axis_index.
                AxisMachParamHolder Axis = GetAxis();
                if (Axis == null) return "";
                return Axis.AxName;
            }
        }

        [DisplayName("Дискрет на 1 оборот")]
        [Description("Дискретность (количество дискрет на 1 оборот). Типичные значения: для SERCOS 3 600 000.")]
        [PropertyOrder(8)]
        public uint HedgPT
        {
            get
            {
                // Position discretes per motor turn. A zero here makes both GetPosDiscr and
                // GetVelDiscr fall back to a factor of 1.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].hedgehogs_per_turn;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].hedgehogs_per_turn = value;
            }
        }

        [DisplayName("Шаг ШВП")]
        [Description("Шаг ШВП - 1 об. двигателя - x мм перемещения (без учёта редуктора, или для редуктора 1:1). Если двигатель не связан с исполнительным органом, обязательно ставить 1. Для шпинделя и круговых осей значение игнорируется.")]
        [PropertyOrder(9)]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        public double MPT
        {
            get
            {
                // A zero MPT also forces GetPosDiscr and GetVelDiscr to return 1 for every motion
                // type, including Rotation and velocity types whose formulas never use MPT.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].mm_per_turn;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].mm_per_turn = value;
            }
        }

        [DisplayName("Предел положения")]
        [Description("Предел положения, ограниченный разрядностью представления, в единицах оси.")]
        [PropertyOrder(10)]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        public double PosLimit
        {
            get
            {
                // Largest 32-bit discrete count times the axis-unit size of one discrete. With
                // Linear, MPT 5, HedgPT 1,000,000 and no reducer the factor is 0.000005, giving
                // about 10737.4; an active 1/2 reducer halves that to about 5368.7.
                return Int32.MaxValue * GetPosDiscr(true);
            }
        }

        [DisplayName("Дискрет/сек")]
        [Description("Дискретность скорости двигателя (дискрет на оборот в секунду). Типичные значения: для SERCOS 600 000.")]
        [PropertyOrder(11)]
        public uint HPTS
        {
            get
            {
                // Velocity resolution used as the divisor in GetVelDiscr and GetVelDiscrByRpm, and
                // in the jerk formulas. Zero makes those fall back to 1 or 0.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].hedgehogs_per_turn_in_second;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].hedgehogs_per_turn_in_second = value;
            }
        }

        [DisplayName("Нуль")]
        [Description("Нулевая позиция (в дискретах).")]
        [PropertyOrder(12)]
        public int HP
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].home_position;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].home_position = value;
            }
        }

        [DisplayName("Мёртвая зона, в дискретах привода")]
        [Description("Минимальная величина перемещения (в дискретах привода). Если перемещение меньше этой дельты, то оно не передаётся на привод.")]
        [PropertyOrder(13)]
        public uint Delta
        {
            get
            {
                // Unsigned dead band in drive discretes, stored as given with no unit conversion.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].deltapos;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].deltapos = value;
            }
        }

        [DisplayName("Цикл")]
        [Description("Время цикла опроса привода, мкс.")]
        [PropertyOrder(14)]
        public uint CycleTime
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].cycle_time_mks;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].cycle_time_mks = value;
            }
        }

        [DisplayName("Левая граница, дискр.")]
        [Description("Левая допустимая конечная позиция (в дискретах привода).")]
        [PropertyOrder(15)]
        public int LeftPos
        {
            get
            {
                // Raw discrete limit. DblAxLeftPos reads and writes the same min_position field in
                // axis units.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].min_position;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].min_position = value;
            }
        }

        [DisplayName("Правая граница, дискр.")]
        [Description("Правая допустимая конечная позиция (в дискретах привода).")]
        [PropertyOrder(16)]
        public int RightPos
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].max_position;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].max_position = value;
            }
        }

        /// <summary>
        /// Returns the element of DriveMachParam at this holder's index, for code that needs the
        /// whole record rather than single properties.
        /// </summary>
        public DriveMachParam_t GetDriveMachParam()
        {
            return _MachParamData._NcMachParam_t.DriveMachParam[_index];
        }

        /// <summary>
        /// Ratio of the active reducer, with ActiveReducerNum counted from 1. It returns 1 when the
        /// Reducers array is null, the number is 0 or above 8, or either term of the selected
        /// reducer is 0. For example, active number 2 with Reducers[1] = 3/4 gives 0.75.
        /// </summary>
        public double GetReducerRatio()
        {
            DriveMachParam_t DrvMP = _MachParamData._NcMachParam_t.DriveMachParam[_index];
            if (DrvMP.Reducers == null) return 1;
            if (DrvMP.uint8_active_reducer_number == 0 || DrvMP.uint8_active_reducer_number > 8) return 1;
            if (DrvMP.Reducers[DrvMP.uint8_active_reducer_number - 1].numerator == 0 || DrvMP.Reducers[DrvMP.uint8_active_reducer_number - 1].denominator == 0)
                return 1;
            return ((double)DrvMP.Reducers[DrvMP.uint8_active_reducer_number - 1].numerator) / ((double)DrvMP.Reducers[DrvMP.uint8_active_reducer_number - 1].denominator);
        }

        /// <summary>
        /// Takes the motion type from m_InitMotionType of the axis the drive is bound to, then
        /// delegates. A null store or an axis_index outside 0..31 returns 1 without touching
        /// AxesMachParam.
        /// </summary>
        public double GetPosDiscr(bool with_reducer)
        {
            if (_MachParamData == null || _MachParamData._NcMachParam_t.DriveMachParam[_index].axis_index < 0 || _MachParamData._NcMachParam_t.DriveMachParam[_index].axis_index >= 32)
                return 1;
            return GetPosDiscr((CommonMotionType)_MachParamData._NcMachParam_t.AxesMachParam[_MachParamData._NcMachParam_t.DriveMachParam[_index].axis_index].m_InitMotionType, with_reducer);
        }
        /// <summary>
        /// Size of one position discrete in axis units for the given motion type, optionally scaled
        /// by the active reducer. Every failure path, whether a zero parameter or an exception,
        /// yields 1 so callers can multiply without testing.
        /// </summary>
        public double GetPosDiscr(CommonMotionType cmt, bool with_reducer)
        {
            double dres = 1;
            try
            {
                // A zero HedgPT would divide by zero and a zero MPT would zero the Linear factor.
                // Either one ends the call with 1 before the switch.
                if (_MachParamData == null || _MachParamData._NcMachParam_t.DriveMachParam[_index].hedgehogs_per_turn == 0 || _MachParamData._NcMachParam_t.DriveMachParam[_index].mm_per_turn == 0)
                    return 1;
                switch (cmt)
                {
                    case CommonMotionType.Linear:
                        // Linear: axis units per discrete = MPT / HedgPT. MPT 10 and HedgPT
                        // 3,600,000 give about 0.0000027778.
                        dres = (double)_MachParamData._NcMachParam_t.DriveMachParam[_index].mm_per_turn / (double)_MachParamData._NcMachParam_t.DriveMachParam[_index].hedgehogs_per_turn;
                        break;
                    case CommonMotionType.Rotation:
                        // Rotation: one turn spans 360 axis units, so HedgPT 3,600,000 gives
                        // 0.0001 per discrete.
                        dres = 360.0 / (double)_MachParamData._NcMachParam_t.DriveMachParam[_index].hedgehogs_per_turn;
                        break;
                    // Both velocity-controlled types use the same 360-per-turn position scale as
                    // Rotation.
                    case CommonMotionType.VelSpindle:
                    case CommonMotionType.VelNotSpindle:
                        dres = 360.0 / (double)_MachParamData._NcMachParam_t.DriveMachParam[_index].hedgehogs_per_turn;
                        break;
                    default:
                        // Any other motion type value also falls back to the 360-per-turn scale.
                        dres = 360.0 / (double)_MachParamData._NcMachParam_t.DriveMachParam[_index].hedgehogs_per_turn;
                        break;
                }
                // Scales by numerator/denominator of the active reducer only when with_reducer is
                // set, the active number is 1..8 and both terms are nonzero, the same validity
                // test GetReducerRatio applies. For example, 0.0001 with reducer 1/3 becomes about
                // 0.0000333.
                if (with_reducer && _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_active_reducer_number > 0 && _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_active_reducer_number <= 8
                    && _MachParamData._NcMachParam_t.DriveMachParam[_index].Reducers[_MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_active_reducer_number - 1].denominator != 0
                    && _MachParamData._NcMachParam_t.DriveMachParam[_index].Reducers[_MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_active_reducer_number - 1].numerator != 0)
                    dres *= ((double)_MachParamData._NcMachParam_t.DriveMachParam[_index].Reducers[_MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_active_reducer_number - 1].numerator) /
                        ((double)_MachParamData._NcMachParam_t.DriveMachParam[_index].Reducers[_MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_active_reducer_number - 1].denominator);
            }
            catch (Exception E)
            {
                // An exception, for example from an index beyond the array sizes, is logged and
                // the neutral factor 1 is returned.
                Logger.LogException(E);
                return 1;
            }
            return dres;
        }

        [DisplayName("Левая граница, ед. оси")]
        [Description("Левая допустимая конечная позиция (в единицах оси).")]
        [PropertyOrder(17)]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        public double DblAxLeftPos
        {
            get
            {
                // Converts min_position to axis units through GetPosDiscr(true), so the same
                // discrete limit reads differently when the active reducer or the axis motion type
                // changes.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].min_position * GetPosDiscr(true);
            }
            set
            {
                // While DataLoadInProgress is set the assignment is dropped. Loading therefore
                // fills only the raw min_position, and the conversion never runs against partly
                // loaded HedgPT, MPT or reducer data.
                if (_MachParamData.DataLoadInProgress) return;
                // Ceiling(x - 0.5) rounds to the nearest discrete, with exact halves going down.
                // With a factor of 0.1, 0.26 becomes 2.6 and then 3, 0.25 becomes 2.5 and then 2,
                // and -0.25 becomes -3.
                _MachParamData._NcMachParam_t.DriveMachParam[_index].min_position = (int)Math.Ceiling(value / GetPosDiscr(true) - 0.5);
            }
        }

        [DisplayName("Правая граница, ед. оси")]
        [Description("Правая допустимая конечная позиция (в единицах оси).")]
        [PropertyOrder(18)]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        public double DblAxRightPos
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].max_position * GetPosDiscr(true);
            }
            set
            {
                if (_MachParamData.DataLoadInProgress) return;
                // Same conversion and rounding as DblAxLeftPos, applied to max_position.
                _MachParamData._NcMachParam_t.DriveMachParam[_index].max_position = (int)Math.Ceiling(value / GetPosDiscr(true) - 0.5);
            }
        }

        [DisplayName("Физические концевые выключатели и датчики")]
        [Description("Физически установленные концевые выключатели и датчики касания.")]
        [PropertyOrder(19)]
        public DriveSwitchFlagsHolder PhysSwitchFlags
        {
            get
            {
                // Returns the same holder instance on every call, so the editor edits the shared
                // flags directly rather than a copy.
                return _PhisSwitchFlagsHolder;
            }
        }

        [DisplayName("Задействованные концевые выключатели и датчики")]
        [Description("Задействованные концевые выключатели и датчики касания.")]
        [PropertyOrder(20)]
        public DriveSwitchFlagsHolder OnSwitchFlags
        {
            get
            {
                return _OnSwitchFlagsHolder;
            }
        }

        [DisplayName("Тип регулятора")]
        [Description("Тип регулятора привода.")]
        [PropertyOrder(21)]
        public uint Regulator
        {
            get
            {
                // Regulator type code. GetStringValues passes it through
                // RegulatorUtilites.GetDriveRegulatorType to pick the description shown for the
                // parameter list.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_regulatorType;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_regulatorType = value;
            }
        }

        /// <summary>
        /// Builds the editor label for regulator parameter param_ind from regulator_k[param_ind] of
        /// this drive, not from the collection entry. Labels number parameters from 1, and some
        /// indices are rescaled before display.
        /// </summary>
        public string OnDisplayRegParamName<RegulatorParamHolder>(ObjectTitleCollection<RegulatorParamHolder> coll, int param_ind)
        {
            int k_ind_val = _MachParamData._NcMachParam_t.DriveMachParam[_index].regulator_k[param_ind];
            String SR = String.Format("Параметр {0}", param_ind + 1);
            double dkv = (double)k_ind_val;
            // Index 0 and index 2 divide by 100, so 250 shows as 2.5. Indices 1 and 3 show off for
            // values at or below 0. Indices 48 and 55 divide by 1000. Indices 49 and 56 divide by
            // 1,000,000 and print 3 decimals, so 1,500,000 shows as 1.500. Indices 50 and 57 are
            // converted to axis units with GetPosDiscr(true). Any other index prints the raw
            // integer.
            switch (param_ind)
            {
                case 0:
                    dkv /= 100.0;
                    SR = String.Format("Параметр {0} (Входной коэфф. усил.) = {1}", param_ind + 1, dkv.ToString());
                    break;
                case 1:
                    // A zero or negative value marks the limit as switched off. A positive value
                    // is printed unscaled.
                    if (k_ind_val <= 0)
                        SR = String.Format("Параметр {0} (Ограничение рассогласования в цикле) выключен", param_ind + 1);
                    else
                        SR = String.Format("Параметр {0} (Ограничение рассогласования в цикле) = {1}", param_ind + 1, k_ind_val.ToString());
                    break;
                case 2:
                    dkv /= 100.0;
                    SR = String.Format("Параметр {0} (Дополн. коэфф. усил.) = {1}", param_ind + 1, dkv.ToString());
                    break;
                case 3:
                    // Only the sign matters here: the label says on or off without showing the
                    // number.
                    if (k_ind_val <= 0)
                        SR = String.Format("Параметр {0} (Ограничение рассогласования по ускор.) выключен", param_ind + 1);
                    else
                        SR = String.Format("Параметр {0} (Ограничение рассогласования по ускор.) включен", param_ind + 1);
                    break;
                case 5:
                    SR = String.Format("Параметр {0} (Упрежд. скор.) = {1}", param_ind + 1, dkv.ToString());
                    break;
                case 4:
                    SR = String.Format("Параметр {0} (Упрежд. уск.) = {1}", param_ind + 1, dkv.ToString());
                    break;
                case 6:
                    SR = String.Format("Параметр {0} (Доводка) = {1}", param_ind + 1, dkv.ToString());
                    break;
                case 47:
                    // Zero means the compensation is off. Any other value is shown as a mode code.
                    if (k_ind_val == 0)
                        SR = String.Format("Параметр {0} (Компенсация сухого трения отключена)", param_ind + 1);
                    else
                        SR = String.Format("Параметр {0} (Вид компенсации сухого трения) = {1}", param_ind + 1, k_ind_val.ToString());
                    break;
                case 48:
                    dkv /= 1000.0;
                    SR = String.Format("Параметр {0} (Время компенсации сухого трения влево, мс) = {1}", param_ind + 1, dkv.ToString("G"));
                    break;
                case 49:
                    dkv /= 1000000.0;
                    SR = String.Format("Параметр {0} (Доп. К компенсации сухого трения влево) = {1}", param_ind + 1, dkv.ToString("F3"));
                    break;
                case 50:
                    // Raw value treated as a count of discretes: 200 with a factor of 0.0001 shows
                    // as 0.020.
                    dkv *= GetPosDiscr(true);
                    SR = String.Format("Параметр {0} (Доп. поз. компенсации сухого трения влево, ед. оси) = {1}", param_ind + 1, dkv.ToString("F3"));
                    break;
                case 55:
                    dkv /= 1000.0;
                    SR = String.Format("Параметр {0} (Время компенсации сухого трения вправо, мс) = {1}", param_ind + 1, dkv.ToString("G"));
                    break;
                case 56:
                    dkv /= 1000000.0;
                    SR = String.Format("Параметр {0} (Доп. К компенсации сухого трения вправо) = {1}", param_ind + 1, dkv.ToString("F3"));
                    break;
                case 57:
                    dkv *= GetPosDiscr(true);
                    SR = String.Format("Параметр {0} (Доп. поз. компенсации сухого трения вправо, ед. оси) = {1}", param_ind + 1, dkv.ToString("F3"));
                    break;
                default:
                    // Parameters with no specific meaning are labelled by number with the raw
                    // integer value.
                    SR = SR + " = " + k_ind_val.ToString();
                    break;
            }
            return SR;
        }

        [DisplayName("Параметры регулятора")]
        [Description("Параметры регулятора привода.")]
        [PropertyOrder(22)]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<RegulatorParamHolder>))]
        public NumberedObjectTitleCollection<RegulatorParamHolder> RegulatorParams
        {
            get
            {
                // Returns null when the drive has no regulator_k array. Otherwise it builds a
                // fresh collection on every read, one RegulatorParamHolder per array element, with
                // OnDisplayRegParamName as the label callback.
                if (_MachParamData._NcMachParam_t.DriveMachParam[_index].regulator_k == null) return null;
                NumberedObjectTitleCollection<RegulatorParamHolder> res_col = new NumberedObjectTitleCollection<RegulatorParamHolder>();
                res_col.DisplayNameCallback = new OnDisplayName<RegulatorParamHolder>(OnDisplayRegParamName<RegulatorParamHolder>);
                // Summary text for the whole collection, computed from the regulator type and
                // current coefficients each time the property is read.
                res_col.ConstDisplayValue = GetStringValues();
                for (int i = 0; i < _MachParamData._NcMachParam_t.DriveMachParam[_index].regulator_k.Length; i++)
                {
                    RegulatorParamHolder RPH = new RegulatorParamHolder(_MachParamData._NcMachParam_t.DriveMachParam[_index], i);
                    res_col.Add(RPH);
                }
                return res_col;
            }
        }

        /// <summary>
        /// Virtual so a derived holder can change the summary. The default asks RegulatorUtilites
        /// to describe regulator_k for the current regulator type.
        /// </summary>
        public virtual String GetStringValues()
        {
            return RegulatorUtilites.GetRegulatorDescription(
            RegulatorUtilites.GetDriveRegulatorType(_MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_regulatorType),
            _MachParamData._NcMachParam_t.DriveMachParam[_index].regulator_k);
        }

        [DisplayName("Время ожидания прихода в заданную позицию, мс")]
        [Description("Время ожидания прихода в заданную позицию, мс; если 0 - параметр игнорируется.")]
        [PropertyOrder(23)]
        public uint ReachPosTimeLimitMs
        {
            get
            {
                // Stored in microseconds and shown in milliseconds by integer division, so 1500
                // stored shows as 1. The setter multiplies by 1000, so values above 4,294,967 ms
                // do not fit the unsigned 32-bit field.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_reach_pos_time_limit_mks / 1000;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_reach_pos_time_limit_mks = value * 1000;
            }
        }

        [DisplayName("Циклы прихода в заданную позицию")]
        [Description("Количество циклов ожидания прихода в заданную позицию; если 0 - параметр игнорируется.")]
        [PropertyOrder(24)]
        public uint ReachPosCounterLimit
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_reach_pos_counter_limit;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_reach_pos_counter_limit = value;
            }
        }

        [DisplayName("Допуск прихода в заданную позицию, дискр.")]
        [Description("Допуск прихода в заданную позицию в дискретах привода. Если 0, то допуск не контролируется.")]
        [PropertyOrder(25)]
        public uint ReachPosTolerance
        {
            get
            {
                // Raw tolerance in discretes. Zero disables the check, per the description, and
                // DblReachPosTolerance edits the same field.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_pos_const_tolerance;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_pos_const_tolerance = value;
            }
        }

        [DisplayName("Допуск прихода в заданную позицию, ед. оси")]
        [Description("Допуск прихода в заданную позицию (в единицах оси). Если 0, то допуск не контролируется.")]
        [PropertyOrder(26)]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        public double DblReachPosTolerance
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_pos_const_tolerance * GetPosDiscr(true);
            }
            set
            {
                if (_MachParamData.DataLoadInProgress) return;
                // Negative input is made positive before conversion because the tolerance is
                // stored unsigned. With a factor of 0.001, -0.0126 becomes 12.6 and then 13.
                if (value < 0.0) value = -value;
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_pos_const_tolerance = (uint)Math.Ceiling(value / GetPosDiscr(true) - 0.5);
            }
        }

        [DisplayName("Время ожидания заданной скорости, мс")]
        [Description("Время ожидания заданной скорости, мс; если 0 - параметр игнорируется.")]
        [PropertyOrder(27)]
        public uint ReachVelTimeLimitMs
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_reach_vel_time_limit_mks / 1000;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_reach_vel_time_limit_mks = value * 1000;
            }
        }

        [DisplayName("Циклы ожидания заданной скорости")]
        [Description("Количество циклов ожидания заданной скорости; если 0 - параметр игнорируется.")]
        [PropertyOrder(28)]
        public uint ReachVelCounterLimit
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_reach_vel_counter_limit;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_reach_vel_counter_limit = value;
            }
        }

        [DisplayName("Допуск скорости при останове, дискр.")]
        [Description("Допуск скорости при останове в дискретах привода.")]
        [PropertyOrder(29)]
        public uint ReachNullVelTolerance
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_vel_null_const_tolerance;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_vel_null_const_tolerance = value;
            }
        }

        [DisplayName("Допуск скорости при останове, ед. оси")]
        [Description("Допуск скорости при останове в единицах оси.")]
        [PropertyOrder(30)]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        public double ReachNullVelToleranceDbl
        {
            get
            {
                // Takes the velocity factor from the drive at the same index in DataHolder.Drives
                // rather than from this instance, so a derived drive holder registered there can
                // supply its own GetVelDiscr.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_vel_null_const_tolerance * _MachParamData.DataHolder.Drives[_index].GetVelDiscr(true);
            }
            set
            {
                if (_MachParamData.DataLoadInProgress) return;
                double dv = value / _MachParamData.DataHolder.Drives[_index].GetVelDiscr(true);
                // A negative result, from negative input, stores the minimum tolerance 1 instead
                // of 0 or the absolute value.
                if (dv < 0.0)
                {
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_vel_null_const_tolerance = 1;
                    return;
                }
                // Rounds to the nearest count with halves going down, as in DblAxLeftPos.
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_vel_null_const_tolerance = (uint)Math.Ceiling(dv - 0.5);
            }
        }

        [DisplayName("Допуск скорости при пуске, дискр.")]
        [Description("Допуск скорости при ненулевой командной скорости в дискретах привода.")]
        [PropertyOrder(31)]
        public uint ReachVelTolerance
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_vel_const_tolerance;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_vel_const_tolerance = value;
            }
        }

        [DisplayName("Допуск скорости при пуске, ед. оси")]
        [Description("Допуск скорости при ненулевой командной скорости в единицах оси.")]
        [PropertyOrder(32)]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        public double ReachVelToleranceDbl
        {
            get
            {
                // Same pattern as ReachNullVelToleranceDbl, but for uint32_vel_const_tolerance,
                // the tolerance used at nonzero command speed.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_vel_const_tolerance * _MachParamData.DataHolder.Drives[_index].GetVelDiscr(true);
            }
            set
            {
                if (_MachParamData.DataLoadInProgress) return;
                double dv = value / _MachParamData.DataHolder.Drives[_index].GetVelDiscr(true);
                if (dv < 0.0)
                {
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_vel_const_tolerance = 1;
                    return;
                }
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_vel_const_tolerance = (uint)Math.Ceiling(dv - 0.5);
            }
        }

        [DisplayName("Дополнительный допуск скорости, %")]
        [Description("Дополнительный допуск скорости в процентах от командного значения.")]
        [PropertyOrder(33)]
        public byte ReachVelAddTolerancePercent
        {
            get
            {
                // Byte percentage of the command value. The field allows 0..255 and is not
                // range-checked.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_vel_tolerance_percent;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_vel_tolerance_percent = value;
            }
        }

        [DisplayName("Вид сравнения скорости")]
        [TypeConverter(typeof(EnumTypeConverter))]
        [Description("Вид сравнения скорости при определении достижения заданного значения.")]
        [PropertyOrder(34)]
        public ReachDriveParamKinds ReachVelCompareKind
        {
            get
            {
                // An unknown byte reads as CurVel_CmdVel, so the editor always shows a valid
                // member.
                if (Enum.IsDefined(typeof(ReachDriveParamKinds), (ReachDriveParamKinds)_MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_vel_compare_kind) == false)
                    return ReachDriveParamKinds.CurVel_CmdVel;
                return (ReachDriveParamKinds)_MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_vel_compare_kind;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_vel_compare_kind = (byte)value;
            }
        }

        /// <summary>
        /// Reserved byte, hidden from the editor but still readable and writable in code.
        /// </summary>
        [Browsable(false)]
        [PropertyOrder(35)]
        public byte Reserve1
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_reserve1;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_reserve1 = value;
            }
        }

        [Browsable(false)]
        [PropertyOrder(36)]
        public byte Reserve2
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_reserve2;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_reserve2 = value;
            }
        }

        [DisplayName("Максимальная рабочая скорость, дискр.")]
        [Description("Максимальная рабочая скорость в дискретах привода.")]
        [PropertyOrder(40)]
        public uint MaxVel
        {
            get
            {
                // Raw maximum speed in velocity discretes. MaxVelDbl shows it in rpm.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].max_data.uint32_max_vel;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].max_data.uint32_max_vel = value;
            }
        }

        /// <summary>
        /// Motor-side rpm per velocity discrete: 60 / HPTS, with no reducer or motion type
        /// involved. HPTS 600,000 gives 0.0001, so MaxVel 30,000,000 reads as 3000 rpm. A null
        /// store or zero HPTS gives 1.
        /// </summary>
        public double GetVelDiscrByRpm()
        {
            if (_MachParamData == null || _MachParamData._NcMachParam_t.DriveMachParam[_index].hedgehogs_per_turn_in_second == 0)
                return 1;
            return 60.0 / ((double)_MachParamData._NcMachParam_t.DriveMachParam[_index].hedgehogs_per_turn_in_second);
        }

        /// <summary>
        /// Takes the motion type from m_InitMotionType of the bound axis and delegates. It indexes
        /// AxesMachParam with axis_index directly, so it expects that index to be valid.
        /// </summary>
        public double GetVelDiscr(bool with_reducer)
        {
            return GetVelDiscr((CommonMotionType)(_MachParamData._NcMachParam_t.AxesMachParam[_MachParamData._NcMachParam_t.DriveMachParam[_index].axis_index].m_InitMotionType), with_reducer);
        }
        /// <summary>
        /// Axis units per second for one velocity discrete, optionally scaled by the active
        /// reducer. Zero HedgPT, HPTS or MPT, or any exception, gives 1.
        /// </summary>
        public double GetVelDiscr(CommonMotionType cmt, bool with_reducer)
        {
            double vd = 1;
            try
            {
                if (_MachParamData == null || _MachParamData._NcMachParam_t.DriveMachParam[_index].hedgehogs_per_turn == 0
                    || _MachParamData._NcMachParam_t.DriveMachParam[_index].hedgehogs_per_turn_in_second == 0
                    || _MachParamData._NcMachParam_t.DriveMachParam[_index].mm_per_turn == 0)
                    return 1;
                switch (cmt)
                {
                    case CommonMotionType.Linear:
                        // Linear: MPT / HPTS, so MPT 10 with HPTS 600,000 gives about 0.0000167
                        // per discrete.
                        vd = (double)_MachParamData._NcMachParam_t.DriveMachParam[_index].mm_per_turn / (double)_MachParamData._NcMachParam_t.DriveMachParam[_index].hedgehogs_per_turn_in_second;
                        break;
                    case CommonMotionType.Rotation:
                        // Rotation uses 360 per turn divided by HPTS. HPTS 600,000 gives 0.0006.
                        vd = 360.0 / (double)_MachParamData._NcMachParam_t.DriveMachParam[_index].hedgehogs_per_turn_in_second;
                        break;
                    case CommonMotionType.VelSpindle:
                    case CommonMotionType.VelNotSpindle:
                        // Velocity types use 60 per turn, an rpm scale: HPTS 600,000 gives 0.0001,
                        // the same as GetVelDiscrByRpm before any reducer is applied.
                        vd = 60.0 / (double)_MachParamData._NcMachParam_t.DriveMachParam[_index].hedgehogs_per_turn_in_second;
                        break;
                    default:
                        vd = 360.0 / (double)_MachParamData._NcMachParam_t.DriveMachParam[_index].hedgehogs_per_turn_in_second;
                        break;
                }
                // Applies the active reducer under the same validity test as GetPosDiscr.
                if (with_reducer && _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_active_reducer_number > 0 && _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_active_reducer_number <= 8
                    && _MachParamData._NcMachParam_t.DriveMachParam[_index].Reducers[_MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_active_reducer_number - 1].denominator != 0
                    && _MachParamData._NcMachParam_t.DriveMachParam[_index].Reducers[_MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_active_reducer_number - 1].numerator != 0)
                    vd *= ((double)_MachParamData._NcMachParam_t.DriveMachParam[_index].Reducers[_MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_active_reducer_number - 1].numerator) /
                        ((double)_MachParamData._NcMachParam_t.DriveMachParam[_index].Reducers[_MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_active_reducer_number - 1].denominator);
            }
            catch (Exception E)
            {
                Logger.LogException(E);
                return 1;
            }
            return vd;
        }

        [DisplayName("Максимальная рабочая скорость, об/мин")]
        [Description("Максимальная рабочая скорость, об/мин.")]
        [PropertyOrder(41)]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        public double MaxVelDbl
        {
            get
            {
                // Uses GetVelDiscrByRpm, so the rpm value is motor speed and ignores both the
                // reducer and the axis motion type.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].max_data.uint32_max_vel * GetVelDiscrByRpm();
            }
            set
            {
                if (_MachParamData.DataLoadInProgress) return;
                // A negative rpm gives a negative count, which is stored as 1. Other values are
                // rounded to the nearest count with halves going down.
                double dv = value / GetVelDiscrByRpm();
                if (dv < 0.0)
                {
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].max_data.uint32_max_vel = 1;
                    return;
                }
                _MachParamData._NcMachParam_t.DriveMachParam[_index].max_data.uint32_max_vel = (uint)Math.Ceiling(dv - 0.5);
            }
        }

        [DisplayName("Максимальное рабочее ускорение, дискр/сек")]
        [Description("Максимальное рабочее ускорение в дискретах привода за секунду (набор скорости за секунду).")]
        [PropertyOrder(42)]
        public uint MaxAccel
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].max_data.uint32_max_accel;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].max_data.uint32_max_accel = value;
            }
        }

        [DisplayName("Максимальное рабочее ускорение, об/мин за сек")]
        [Description("Максимальное рабочее ускорение, об/мин за сек.")]
        [PropertyOrder(43)]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        public double MaxAccelDbl
        {
            get
            {
                // Acceleration shares the rpm-per-discrete factor of speed. With a factor of
                // 0.0001, 5,000,000 reads as 500 rpm per second.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].max_data.uint32_max_accel * GetVelDiscrByRpm();
            }
            set
            {
                if (_MachParamData.DataLoadInProgress) return;
                double dv = value / GetVelDiscrByRpm();
                if (dv < 0.0)
                {
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].max_data.uint32_max_accel = 1;
                    return;
                }
                _MachParamData._NcMachParam_t.DriveMachParam[_index].max_data.uint32_max_accel = (uint)Math.Ceiling(dv - 0.5);
            }
        }

        [DisplayName("Максимальный рабочий момент, дискр.")]
        [Description("Максимальный рабочий момент в дискретах привода.")]
        [Browsable(false)]
        [PropertyOrder(44)]
        public uint MaxTorq
        {
            get
            {
                // Hidden from the editor but still readable and writable through code.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].max_data.uint32_max_torq;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].max_data.uint32_max_torq = value;
            }
        }

        [DisplayName("Предельная скорость, дискр.")]
        [Description("Предельная скорость в дискретах привода.")]
        [PropertyOrder(45)]
        public uint LimitVel
        {
            get
            {
                // Limit values live in limit_data, separate from the working maxima in max_data,
                // though they use the same field names.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].limit_data.uint32_max_vel;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].limit_data.uint32_max_vel = value;
            }
        }

        [DisplayName("Предельная скорость, об/мин")]
        [Description("Предельная скорость, об/мин.")]
        [PropertyOrder(46)]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        public double LimitVelDbl
        {
            get
            {
                // Same rpm conversion as MaxVelDbl, applied to the limit speed.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].limit_data.uint32_max_vel * GetVelDiscrByRpm();
            }
            set
            {
                if (_MachParamData.DataLoadInProgress) return;
                double dv = value / GetVelDiscrByRpm();
                if (dv < 0.0)
                {
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].limit_data.uint32_max_vel = 1;
                    return;
                }
                _MachParamData._NcMachParam_t.DriveMachParam[_index].limit_data.uint32_max_vel = (uint)Math.Ceiling(dv - 0.5);
            }
        }

        [DisplayName("Предельное ускорение, дискр/сек")]
        [Description("Предельное ускорение в дискретах привода за секунду (набор скорости за секунду).")]
        [PropertyOrder(47)]
        public uint LimitAccel
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].limit_data.uint32_max_accel;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].limit_data.uint32_max_accel = value;
            }
        }

        [DisplayName("Предельное ускорение, об/мин за сек")]
        [Description("Предельное рабочее ускорение, об/мин за сек.")]
        [PropertyOrder(48)]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        public double LimitAccelDbl
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].limit_data.uint32_max_accel * GetVelDiscrByRpm();
            }
            set
            {
                if (_MachParamData.DataLoadInProgress) return;
                // Negative input stores 1. Other input is rounded to the nearest count with halves
                // going down.
                double dv = value / GetVelDiscrByRpm();
                if (dv < 0.0)
                {
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].limit_data.uint32_max_accel = 1;
                    return;
                }
                _MachParamData._NcMachParam_t.DriveMachParam[_index].limit_data.uint32_max_accel = (uint)Math.Ceiling(dv - 0.5);
            }
        }

        [DisplayName("Максимальный рывок подачи, мкс")]
        [Description("Максимальный рывок подачи, мкс на достижение предельного ускорения.")]
        [PropertyOrder(50)]
        public uint JerkFeedMks
        {
            get
            {
                // Time in microseconds to build up LimitAccel. The two jerk properties below are
                // derived from this field and LimitAccel.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_jerk_feed;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_jerk_feed = value;
            }
        }

        [DisplayName("Максимальный рывок подачи, мм/с3")]
        [Description("Максимальный рывок подачи, с учётом редуктора, мм/с3.")]
        [PropertyOrder(51)]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        public double JerkFeedMs3
        {
            get
            {
                // JerkFeedRevS3 × MPT × GetReducerRatio(). With a ratio of 1, MPT 5 and
                // JerkFeedRevS3 10, it reads 50.
                return JerkFeedRevS3 * MPT * GetReducerRatio();
            }
            set
            {
                if (_MachParamData.DataLoadInProgress) return;
                // A zero or negative MPT would divide by zero or flip the sign, so the edit is
                // ignored.
                if (MPT <= 0) return;
                JerkFeedRevS3 = value / (MPT * GetReducerRatio());
            }
        }

        [DisplayName("Максимальный рывок подачи, об/с3")]
        [Description("Максимальный рывок подачи, с учётом редуктора, об/с3.")]
        [PropertyOrder(52)]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        public double JerkFeedRevS3
        {
            get
            {
                // A zero jerk time or zero HPTS returns 0 instead of dividing by zero.
                if (_MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_jerk_feed == 0
                    || _MachParamData._NcMachParam_t.DriveMachParam[_index].hedgehogs_per_turn_in_second == 0) return 0;
                // Acceleration in turns/s² is LimitAccel × ratio / HPTS, and dividing by the jerk
                // time in seconds (µs / 1,000,000) gives turns/s³. LimitAccel 600,000, ratio 1,
                // HPTS 600,000 and 100,000 µs give 10.
                return 1000000.0 * ((double)LimitAccel * GetReducerRatio()) /
                    (((double)JerkFeedMks) * ((double)_MachParamData._NcMachParam_t.DriveMachParam[_index].hedgehogs_per_turn_in_second));
            }
            set
            {
                if (_MachParamData.DataLoadInProgress) return;
                // Non-positive input or zero HPTS is ignored, so the stored time never becomes
                // infinite or negative.
                if (value <= 0 || _MachParamData._NcMachParam_t.DriveMachParam[_index].hedgehogs_per_turn_in_second == 0) return;
                // Inverts the getter to get a time in microseconds. Input 20 with the numbers
                // above gives 50,000. The stored time depends on LimitAccel at the moment of the
                // edit, so changing LimitAccel afterwards changes the jerk that is read back.
                double dv = (1000000.0 * ((double)LimitAccel) * GetReducerRatio())/ (value * ((double)_MachParamData._NcMachParam_t.DriveMachParam[_index].hedgehogs_per_turn_in_second));
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_jerk_feed = (uint)Math.Ceiling(dv - 0.5);
            }
        }

        [DisplayName("Предельный момент, дискр.")]
        [Description("Предельный момент в дискретах привода.")]
        [Browsable(false)]
        [PropertyOrder(58)]
        public uint LimitTorq
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].limit_data.uint32_max_torq;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].limit_data.uint32_max_torq = value;
            }
        }

        [DisplayName("Автоустановка разрешения")]
        [Description("Автоустановка разрешения датчиков привода. Если true, то при инициализации привода автоматически устанавливается разрешение датчиков позиции и скорости привода. Применяется после перезагрузки ядра. Действует в отношении виртуальных и Sercos приводов.")]
        [PropertyOrder(60)]
        public bool AutosetResolutions
        {
            get
            {
                // Stored inverted: a zero byte means autoset is on, and the setter writes 1 to
                // turn it off.
                if (_MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_no_autoset_resolution == 0)
                    return true;
                return false;
            }
            set
            {
                if (value == true)
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_no_autoset_resolution = 0;
                else
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_no_autoset_resolution = 1;
            }
        }

        [DisplayName("Постоянная времени двигателя 1, мс")]
        [Description("Постоянная времени двигателя 1, мс.")]
        [PropertyOrder(70)]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        [Browsable(false)]
        public double TimeConstMs1
        {
            get
            {
                // Stored in microseconds and shown as fractional milliseconds.
                return ((double)_MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_drv_time_const_1_mks) / 1000.0;
            }
            set
            {
                // The cast truncates, so 1.2345 ms stores 1234 µs. This setter has no
                // DataLoadInProgress check.
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_drv_time_const_1_mks = (uint)(value * 1000);
            }
        }

        [DisplayName("Постоянная времени двигателя 2, мс")]
        [Description("Постоянная времени двигателя 2, мс.")]
        [PropertyOrder(71)]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        [Browsable(false)]
        public double TimeConstMs2
        {
            get
            {
                return ((double)_MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_drv_time_const_2_mks) / 1000.0;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint32_drv_time_const_2_mks = (uint)(value * 1000);
            }
        }

        [DisplayName("Номер датчика позиции привода")]
        [Description("Номер датчика позиции привода (если 0, то не используется).")]
        [PropertyOrder(72)]
        [Browsable(false)]
        public byte SensorNumDrvPos
        {
            // Read-only in this holder. Sensor numbers use 0 for unused, per the descriptions.
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_num_sensor_pos_drv;
            }
        }

        [DisplayName("Номер датчика скорости привода")]
        [Description("Номер датчика скорости привода (если 0, то не используется).")]
        [PropertyOrder(73)]
        [Browsable(false)]
        public byte SensorNumDrvVel
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_num_sensor_vel_drv;
            }
        }

        [DisplayName("Номер датчика позиции рабочего органа")]
        [Description("Номер датчика позиции рабочего органа (если 0, то не используется).")]
        [PropertyOrder(74)]
        public byte SensorNumTargetPos
        {
            get
            {
                // Editable sensor number for the target position. Zero means no sensor.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_num_sensor_pos_target;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_num_sensor_pos_target = value;
            }
        }

        [DisplayName("Номер датчика скорости рабочего органа")]
        [Description("Номер датчика позиции рабочего органа (если 0, то не используется).")]
        [PropertyOrder(75)]
        public byte SensorNumTargetVel
        {
            get
            {
                // Reads and writes uint8_num_sensor_vel_target. Its description text is the one
                // used for the position sensor.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_num_sensor_vel_target;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_num_sensor_vel_target = value;
            }
        }

        [DisplayName("Номер датчика момента привода")]
        [Description("Номер датчика момента привода (если 0, то не используется).")]
        [PropertyOrder(76)]
        [Browsable(false)]
        public byte SensorNumDrvTorq
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_num_sensor_torq_drv;
            }
        }

        [DisplayName("Номер датчика левого концевика")]
        [Description("Номер датчика левого концевика (если 0, то не используется).")]
        [PropertyOrder(77)]
        public byte SensorNumPosLimLeft
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_num_sensor_left_limit;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_num_sensor_left_limit = value;
            }
        }

        [DisplayName("Номер датчика правого концевика")]
        [Description("Номер датчика правого концевика (если 0, то не используется).")]
        [PropertyOrder(78)]
        public byte SensorNumPosLimRight
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_num_sensor_right_limit;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_num_sensor_right_limit = value;
            }
        }

        [DisplayName("Номер датчика левого реферирования")]
        [Description("Номер датчика левого концевика реферирования (если 0, то не используется).")]
        [PropertyOrder(79)]
        public byte SensorNumRefLeft
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_num_sensor_left_ref;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_num_sensor_left_ref = value;
            }
        }

        [DisplayName("Номер датчика правого реферирования")]
        [Description("Номер датчика правого концевика реферирования (если 0, то не используется).")]
        [PropertyOrder(90)]
        public byte SensorNumRefRight
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_num_sensor_right_ref;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_num_sensor_right_ref = value;
            }
        }

        [DisplayName("Номер датчика нуля")]
        [Description("Номер датчика нуля (если 0, то не используется).")]
        [PropertyOrder(91)]
        public byte SensorNumZeroPos
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_num_sensor_zero_pos;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_num_sensor_zero_pos = value;
            }
        }

        [DisplayName("Номер датчика касания")]
        [Description("Номер датчика касания (если 0, то не используется).")]
        [PropertyOrder(92)]
        public byte SensorProbe
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_num_sensor_probe_pos;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_num_sensor_probe_pos = value;
            }
        }

        [DisplayName("Подчинение привода")]
        [Description("Подчинение привода (если Master, то привод ведущий, иначе - ведомый).")]
        [PropertyOrder(100)]
        public DriveRole DriveRole
        {
            get
            {
                // Plain byte cast with no definition check. ToString adds text only for the four
                // slave roles.
                return (DriveRole)_MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_driveRole;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_driveRole = (byte)value;
            }
        }

        [DisplayName("Номер ведущего привода")]
        [Description("Номер ведущего привода (если 0, то не используется).")]
        [PropertyOrder(101)]
        public byte MasterDrvNum
        {
            get
            {
                // Master drive number. ToString prints it as stored after the slave role text.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_masterNum;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_masterNum = value;
            }
        }

        [DisplayName("Коэффициент редукции ведущего привода")]
        [Description("Коэффициент повторения задания ведущего привода.")]
        [PropertyOrder(102)]
        public ReducerParamHolder MasterRatio
        {
            get
            {
                // Fixed holder instance built with slot 0 and the flag true. It is separate from
                // the eight entries returned by Reducers.
                return _MasterRatioHolder;
            }
        }

        [DisplayName("ПЛК подтверждение активации")]
        [Description("Подтверждение активации привода со стороны ПЛК. Если true, то для активации требуется разрешение ПЛК.")]
        [PropertyOrder(103)]
        public bool PlcConfirmActivate
        {
            get
            {
                // Any nonzero byte reads as true. The setter writes only 1 or 0.
                if (_MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_plc_confirm_activate == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_plc_confirm_activate = 1;
                else
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_plc_confirm_activate = 0;
            }
        }

        [DisplayName("ПЛК подтверждение деактивации")]
        [Description("Подтверждение деактивации привода со стороны ПЛК. Если true, то для деактивации требуется разрешение ПЛК.")]
        [PropertyOrder(104)]
        public bool PlcConfirmDeactivate
        {
            get
            {
                if (_MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_plc_confirm_deactivate == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_plc_confirm_deactivate = 1;
                else
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_plc_confirm_deactivate = 0;
            }
        }

        [DisplayName("ПЛК подтверждение движения")]
        [Description("Если true, то для движения в ручных режимах требуется разрешение ПЛК.")]
        [PropertyOrder(105)]
        public bool PlcConfirmRun
        {
            get
            {
                if (_MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_plc_confirm_run == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_plc_confirm_run = 1;
                else
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_plc_confirm_run = 0;
            }
        }

        /// <summary>
        /// Label callback for the reducer list: "Reducer n" numbered from 1, marked unused when the
        /// entry is null or its Denominator is 0, otherwise followed by the holder's Ratio.
        /// </summary>
        public string OnDisplayReducersName(ObjectTitleCollection<ReducerParamHolder> coll, int ind)
        {
            ReducerParamHolder RPH = coll[ind];
            String SR = String.Format("Редуктор {0}", ind + 1);
            if (RPH == null || RPH.Denominator == 0)
                return SR + " не используется";
            SR = SR + " = ";
            SR += RPH.Ratio.ToString();
            return SR;
        }

        [DisplayName("Редукторы")]
        [Description("Параметры редукторов.")]
        [PropertyOrder(110)]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<ReducerParamHolder>))]
        public NumberedObjectTitleCollection<ReducerParamHolder> Reducers
        {
            get
            {
                // Each read wraps the same eight holder instances in a new collection, so edits
                // reach the shared data while the collection itself is rebuilt.
                if (_Reducers == null) return null;
                NumberedObjectTitleCollection<ReducerParamHolder> res_col = new NumberedObjectTitleCollection<ReducerParamHolder>();
                res_col.DisplayNameCallback = new OnDisplayName<ReducerParamHolder>(OnDisplayReducersName);
                for (int i = 0; i < _Reducers.Length; i++)
                    res_col.Add(_Reducers[i]);
                return res_col;
            }
        }

        [DisplayName("Номер активного редуктора")]
        [Description("Номер активного редуктора (если 0, то не используется).")]
        [PropertyOrder(111)]
        public byte ActiveReducerNum
        {
            get
            {
                // Counted from 1, and 0 means no reducer. Values above 8 are treated as no reducer
                // by GetReducerRatio, GetPosDiscr and GetVelDiscr.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_active_reducer_number;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_active_reducer_number = value;
            }
        }

        [DisplayName("Передаточное отношение активного редуктора")]
        [Description("Передаточное отношение активного редуктора (если действительно).")]
        [PropertyOrder(112)]
        public string ActiveReducerRatio
        {
            get
            {
                // Shows "numerator\denominator", for example 3\4. It shows "---" when the active
                // number is outside 1..8 or the denominator is 0. A zero numerator is still shown,
                // such as 0\4, while GetReducerRatio gives 1 for it.
                if (ActiveReducerNum > 8 || ActiveReducerNum == 0 ||
                  _MachParamData._NcMachParam_t.DriveMachParam[_index].Reducers[ActiveReducerNum - 1].denominator == 0)
                    return "---";
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].Reducers[ActiveReducerNum - 1].numerator.ToString() +
                    "\\" + _MachParamData._NcMachParam_t.DriveMachParam[_index].Reducers[ActiveReducerNum - 1].denominator.ToString();
            }
        }

        [DisplayName("Параметры виртуального привода")]
        [Description("Параметры виртуального привода. Применяются при загрузке ядра.")]
        [PropertyOrder(120)]
        public VirtDriveParamHolder VirtDriveParams
        {
            get
            {
                return _VirtDriveParamHolder;
            }
        }

        [DisplayName("Параметры шагового привода")]
        [Description("Параметры шагового привода. Применяются при загрузке ядра.")]
        [PropertyOrder(130)]
        public StepDirDriveParamHolder StepDirDriveParams
        {
            get
            {
                return _StepDirDriveParamHolder;
            }
        }

        /// <summary>
        /// Label callback for home positions, numbered from 1. An entry is marked unused when it is
        /// null or its Used flag is false, and otherwise shows its Position.
        /// </summary>
        public string OnDisplayHpName(ObjectTitleCollection<DrivePositionHolder> coll, int ind)
        {
            DrivePositionHolder DPH = coll[ind];
            String SR = String.Format("Домашняя позиция {0}", ind + 1);
            if (DPH == null || !DPH.Used)
                return SR + " не используется";
            SR = SR + " = ";
            SR += DPH.Position.ToString();
            return SR;
        }

        [DisplayName("Домашние позиции")]
        [Description("Таблица домашних позиций.")]
        [PropertyOrder(140)]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<DrivePositionHolder>))]
        public NumberedObjectTitleCollection<DrivePositionHolder> HomePositions
        {
            get
            {
                // Rebuilt on each read around the same eight home-position holders, as Reducers
                // does.
                if (_HomePositions == null) return null;
                NumberedObjectTitleCollection<DrivePositionHolder> res_col = new NumberedObjectTitleCollection<DrivePositionHolder>();
                res_col.DisplayNameCallback = new OnDisplayName<DrivePositionHolder>(OnDisplayHpName);
                for (int i = 0; i < _HomePositions.Length; i++)
                    res_col.Add(_HomePositions[i]);
                return res_col;
            }
        }

        [DisplayName("Начальное смещение")]
        [Description("Начальное смещение привода.")]
        [PropertyOrder(150)]
        public DrivePositionHolder InitShift
        {
            get
            {
                // Returns the single holder built with slot 0 and the flag true, which is separate
                // from the home-position table.
                return _InitPosition;
            }
        }

        [DisplayName("Маска позиции привода")]
        [Description("Маска, ограничивающая значащие разряды датчика позиции привода.")]
        [PropertyOrder(151)]
        public UInt64 PosMask
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint64_pos_mask;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint64_pos_mask = value;
            }
        }

        [DisplayName("HEX маска позиции привода")]
        [Description("HEX маска, ограничивающая значащие разряды позиции привода.")]
        [PropertyOrder(152)]
        public String PosMaskHex
        {
            get
            {
                // Format "X" gives uppercase hex with no prefix or padding, for example FF00.
                return PosMask.ToString("X");
            }
            set
            {
                if (_MachParamData.DataLoadInProgress) return;
                UInt64 dres = 0;
                // NumberStyles.HexNumber accepts hex digits with surrounding white space but no
                // "0x" prefix or sign. Text that fails to parse is ignored and the mask keeps its
                // old value.
                if (UInt64.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out dres) == false) return;
                PosMask = dres;
            }
        }

        [DisplayName("Маска скорости привода")]
        [Description("Маска, ограничивающая значащие разряды скорости привода.")]
        [PropertyOrder(153)]
        public UInt64 VelMask
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint64_vel_mask;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint64_vel_mask = value;
            }
        }

        [DisplayName("HEX маска скорости привода")]
        [Description("HEX маска, ограничивающая значащие разряды скорости привода.")]
        [PropertyOrder(154)]
        public String VelMaskHex
        {
            get
            {
                return VelMask.ToString("X");
            }
            set
            {
                if (_MachParamData.DataLoadInProgress) return;
                UInt64 dres = 0;
                // Same parse-or-ignore rule as PosMaskHex, writing through VelMask.
                if (UInt64.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out dres) == false) return;
                VelMask = dres;
            }
        }

        [DisplayName("Маска момента привода")]
        [Description("Маска, ограничивающая значащие разряды момента привода.")]
        [PropertyOrder(155)]
        public UInt64 TorqMask
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint64_torq_mask;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint64_torq_mask = value;
            }
        }

        [DisplayName("HEX маска момента привода")]
        [Description("HEX маска, ограничивающая значащие разряды момента привода.")]
        [PropertyOrder(156)]
        public String TorqMaskHex
        {
            get
            {
                return TorqMask.ToString("X");
            }
            set
            {
                if (_MachParamData.DataLoadInProgress) return;
                UInt64 dres = 0;
                // Same parse-or-ignore rule as PosMaskHex, writing through TorqMask.
                if (UInt64.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out dres) == false) return;
                TorqMask = dres;
            }
        }

        [DisplayName("Контроль движения")]
        [Description("Параметры контроля движения привода.")]
        [PropertyOrder(157)]
        public DriveCheckMotionHolder CheckMotion
        {
            get
            {
                // Fixed sub-holder for motion checks, sharing this drive's data and index.
                return _CheckMotionHolder;
            }
        }

        [DisplayName("Реферирование")]
        [Description("Параметры реферирования привода.")]
        [PropertyOrder(158)]
        public DriveRefDataHolder RefDataHolder
        {
            get
            {
                // Fixed sub-holder for referencing parameters, sharing this drive's data and
                // index.
                return _DriveRefDataHolder;
            }
        }

        [DisplayName("Файл параметризации")]
        [Description("Имя файла стартовой параметризации привода (должен располагаться в рабочей директории).")]
        [PropertyOrder(200)]
        public String StartupFilename
        {
            get
            {
                try
                {
                    // Decodes the fixed startup_filename byte buffer as ASCII text. A failure is
                    // logged and yields "".
                    return TextUtilites.GetAsciiString(_MachParamData._NcMachParam_t.DriveMachParam[_index].startup_filename);
                }
                catch (Exception E)
                {
                    Logger.LogException(E);
                    return "";
                }
            }
            set
            {
                try
                {
                    // The buffer must hold at least 64 bytes, otherwise the edit is skipped.
                    // Encoding.ASCII turns non-ASCII characters into '?'.
                    if (_MachParamData._NcMachParam_t.DriveMachParam[_index].startup_filename == null ||
                      _MachParamData._NcMachParam_t.DriveMachParam[_index].startup_filename.Length < 64)
                        return;
                    // Encoding runs before the buffer is cleared. A null value throws here and is
                    // logged, and the old name stays intact.
                    Byte[] byte_arr = System.Text.Encoding.ASCII.GetBytes(value);
                    for (int i = 0; i < 64; i++)
                        _MachParamData._NcMachParam_t.DriveMachParam[_index].startup_filename[i] = 0;
                    if (byte_arr == null) return;
                    int copy_cnt = byte_arr.Length;
                    // At most 63 bytes are copied, so byte 64 always stays zero after the clearing
                    // loop. A 70-character name keeps its first 63 characters.
                    if (copy_cnt >= 64) copy_cnt = 63;
                    Array.Copy(byte_arr, _MachParamData._NcMachParam_t.DriveMachParam[_index].startup_filename, copy_cnt);
                }
                catch (Exception E)
                {
                    Logger.LogException(E);
                    return;
                }
            }
        }

        [DisplayName("Повтор записи startup параметров")]
        [Description("Число повторов записи startup параметров в случае ошибки.")]
        [PropertyOrder(201)]
        public byte StartupParamWriteRepeat
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_startup_param_write_repeat;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_startup_param_write_repeat = value;
            }
        }

        [DisplayName("Задержка записи startup параметров")]
        [Description("Задержка записи startup параметров, мс.")]
        [PropertyOrder(202)]
        public byte StartupParamWriteDelayMs
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_startup_param_write_delay_ms;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_startup_param_write_delay_ms = value;
            }
        }

        /// <summary>
        /// Input-ranger factor numerator/denominator, with a zero in either term treated as 1. A
        /// negative numerator gives a negative factor.
        /// </summary>
        public double GetInputRangeMulDiv()
        {
            int NumVal = _MachParamData._NcMachParam_t.DriveMachParam[_index].input_ranger.numerator;
            if (NumVal == 0) NumVal = 1;
            uint DenomVal = _MachParamData._NcMachParam_t.DriveMachParam[_index].input_ranger.denominator;
            if (DenomVal == 0) DenomVal = 1;
            return ((double)NumVal) / ((double)DenomVal);
        }

        /// <summary>
        /// Pre-divider discretes per motor turn: HedgPT divided by the ranger factor, with HedgPT
        /// below 1 raised to 1. HedgPT 1,000,000 with a factor of 4/1 gives 250,000.
        /// </summary>
        public double GetTurnInPreDiscr()
        {
            double mul_div_val = GetInputRangeMulDiv();
            double mach_val = (double)_MachParamData._NcMachParam_t.DriveMachParam[_index].hedgehogs_per_turn;
            if (mach_val < 1) mach_val = 1;
            return mach_val / mul_div_val;
        }

        [DisplayName("Предварительное смещение привода, ед. оси")]
        [Description("Предварительное смещение позиции привода (до делителя) в единицах оси. Применяется при загрузке ядра.")]
        [PropertyOrder(210)]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        public double DblInputRangerPreShift
        {
            get
            {
                double mach_div = GetTurnInPreDiscr();
                // pre_shift counted in turns, times MPT and the active ratio. For example, 500,000
                // / 250,000 = 2 turns, times MPT 5 gives 10, and an active 1/2 reducer gives 5.
                return (((double)_MachParamData._NcMachParam_t.DriveMachParam[_index].input_ranger.pre_shift) / mach_div) * ((double)_MachParamData._NcMachParam_t.DriveMachParam[_index].mm_per_turn) * GetReducerRatio();
            }
            set
            {
                if (_MachParamData.DataLoadInProgress) return;
                try
                {
                    double mach_div = GetTurnInPreDiscr();
                    double res_div = (double)_MachParamData._NcMachParam_t.DriveMachParam[_index].mm_per_turn;
                    // A zero or negative MPT would divide by zero or reverse the sign, so the edit
                    // is ignored.
                    if (res_div <= 0) return;
                    // Inverse of the getter, rounded to the nearest long with halves going down.
                    // GetReducerRatio never returns 0, so dividing by it cannot fail.
                    double dres = value / (res_div * GetReducerRatio()) * mach_div;
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].input_ranger.pre_shift = (long)Math.Ceiling(dres - 0.5);
                }
                catch (Exception E)
                {
                    Logger.LogException(E);
                    return;
                }
            }
        }

        [DisplayName("Предварительное смещение привода, дискр.")]
        [Description("Предварительное смещение позиции привода (до делителя) в дискретах. Применяется при загрузке ядра.")]
        [PropertyOrder(211)]
        public long InputRangerPreShift
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].input_ranger.pre_shift;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].input_ranger.pre_shift = value;
            }
        }

        [DisplayName("Множитель позиции привода")]
        [Description("Множитель позиции привода (перед использованием). Если 0 или 1, то умножение не производится. Применяется при загрузке ядра.")]
        [PropertyOrder(212)]
        public int InputRangerMul
        {
            get
            {
                // Also the numerator of GetInputRangeMulDiv, where 0 is treated like 1.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].input_ranger.numerator;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].input_ranger.numerator = value;
            }
        }

        [DisplayName("Делитель позиции привода")]
        [Description("Делитель позиции привода (перед использованием). Если 0 или 1, то деление не производится. Применяется при загрузке ядра.")]
        [PropertyOrder(213)]
        public uint InputRangerDiv
        {
            get
            {
                // Denominator of the ranger factor. A stored 0 is treated as 1 by
                // GetInputRangeMulDiv.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].input_ranger.denominator;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].input_ranger.denominator = value;
            }
        }

        [DisplayName("Дополнительное смещение привода, дискр.")]
        [Description("Дополнительное смещение позиции привода (после делителя) в дискретах. Применяется при загрузке ядра.")]
        [PropertyOrder(214)]
        public int InputRangerPostShift
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].input_ranger.post_shift;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].input_ranger.post_shift = value;
            }
        }

        [DisplayName("Дополнительное смещение привода, ед. оси")]
        [Description("Дополнительное смещение позиции привода (после делителя) в единицах оси. Применяется при загрузке ядра.")]
        [PropertyOrder(215)]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        public double DblInputRangerPostShift
        {
            get
            {
                // After the divider the shift is counted against HedgPT alone, without the ranger
                // factor. HedgPT below 1 is raised to 1 only in this getter.
                double res_div = (double)_MachParamData._NcMachParam_t.DriveMachParam[_index].hedgehogs_per_turn;
                if (res_div < 1) res_div = 1;
                // For example, post_shift 250,000 with HedgPT 1,000,000 is a quarter turn, so MPT
                // 8 and ratio 1 give 2.
                return (((double)_MachParamData._NcMachParam_t.DriveMachParam[_index].input_ranger.post_shift) / res_div) * 
                  ((double)_MachParamData._NcMachParam_t.DriveMachParam[_index].mm_per_turn) * GetReducerRatio();
            }
            set
            {
                if (_MachParamData.DataLoadInProgress) return;
                double dres = value;
                try
                {
                    double mach_res = (double)_MachParamData._NcMachParam_t.DriveMachParam[_index].mm_per_turn;
                    // A non-positive MPT leaves post_shift unchanged. Otherwise the value is
                    // converted back to discretes and rounded with halves going down.
                    if (mach_res > 0)
                    {
                        dres = (dres / mach_res) * ((double)_MachParamData._NcMachParam_t.DriveMachParam[_index].hedgehogs_per_turn) / GetReducerRatio();
                        _MachParamData._NcMachParam_t.DriveMachParam[_index].input_ranger.post_shift = (int)Math.Ceiling(dres - 0.5);
                    }
                }
                catch (Exception E)
                {
                    Logger.LogException(E);
                    return;
                }
            }
        }

        [DisplayName("Инверсия направления")]
        [Description("Если true, направление движения инвертируется.")]
        [PropertyOrder(220)]
        public bool Inversion
        {
            get
            {
                // Any nonzero byte reads as inverted. ToString tests the same byte directly.
                if (_MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_inversion == 0)
                    return false;
                return true;
            }
            set
            {
                if (value == true)
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_inversion = 1;
                else
                    _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_inversion = 0;
            }
        }

        [DisplayName("Левая граница датчика положения, дискр.")]
        [Description("Левая граница датчика положения (в дискретах привода).")]
        [PropertyOrder(300)]
        public long LeftSensorPos
        {
            get
            {
                // Raw 64-bit lower bound of the position sensor. LeftSensorPosHex edits it as
                // text.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].init_oper_data.drPosSensor_min;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].init_oper_data.drPosSensor_min = value;
            }
        }

        [DisplayName("HEX левая граница датчика положения")]
        [Description("HEX левая граница датчика положения (в дискретах привода).")]
        [PropertyOrder(301)]
        public String LeftSensorPosHex
        {
            get
            {
                // A negative long prints as its 16-digit two's complement, so -1 shows as
                // FFFFFFFFFFFFFFFF.
                return LeftSensorPos.ToString("X");
            }
            set
            {
                if (_MachParamData.DataLoadInProgress) return;
                long dres = 0;
                // Int64 hex parsing reads the text as two's complement, so FFFFFFFFFFFFFFFF parses
                // back to -1. Invalid text is ignored.
                if (Int64.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out dres) == false) return;
                LeftSensorPos = dres;
            }
        }

        [DisplayName("Левая граница датчика положения, ед. оси")]
        [Description("Левая граница датчика положения (в единицах оси).")]
        [PropertyOrder(302)]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        public double DblLeftSensorPos
        {
            get
            {
                // Read-only view in axis units through GetPosDiscr(true). Edits go through
                // LeftSensorPos or its hex form.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].init_oper_data.drPosSensor_min * GetPosDiscr(true);
            }
        }

        [DisplayName("Правая граница датчика положения, дискр.")]
        [Description("Правая граница датчика положения (в дискретах привода).")]
        [PropertyOrder(303)]
        public long RightSensorPos
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].init_oper_data.drPosSensor_max;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].init_oper_data.drPosSensor_max = value;
            }
        }

        [DisplayName("HEX правая граница датчика положения")]
        [Description("HEX правая граница датчика положения (в дискретах привода).")]
        [PropertyOrder(304)]
        public String RightSensorPosHex
        {
            get
            {
                return RightSensorPos.ToString("X");
            }
            set
            {
                if (_MachParamData.DataLoadInProgress) return;
                long dres = 0;
                // Same two's-complement hex rule as LeftSensorPosHex, for the upper bound.
                if (Int64.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out dres) == false) return;
                RightSensorPos = dres;
            }
        }

        [DisplayName("Правая граница датчика положения, ед. оси")]
        [Description("Правая граница датчика положения (в единицах оси).")]
        [PropertyOrder(305)]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        public double DblRightSensorPos
        {
            get
            {
                // Read-only. It multiplies the upper bound by the same factor as DblLeftSensorPos.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].init_oper_data.drPosSensor_max * GetPosDiscr(true);
            }
        }

        [DisplayName("Маска датчика положения привода")]
        [Description("Маска датчика положения привода, ограничивающая диапазон перехода шпиндель-ось.")]
        [PropertyOrder(306)]
        public UInt64 PosSensorMask
        {
            get
            {
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].init_oper_data.drPosSensor_mask;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].init_oper_data.drPosSensor_mask = value;
            }
        }

        [DisplayName("HEX маска датчика положения привода")]
        [Description("HEX маска датчика положения привода, ограничивающая диапазон перехода шпиндель-ось.")]
        [PropertyOrder(307)]
        public String PosSensorMaskHex
        {
            get
            {
                return PosSensorMask.ToString("X");
            }
            set
            {
                if (_MachParamData.DataLoadInProgress) return;
                UInt64 dres = 0;
                // Parses unsigned hex. Invalid or prefixed text is ignored.
                if (UInt64.TryParse(value, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out dres) == false) return;
                PosSensorMask = dres;
            }
        }
        [DisplayName("Маска датчика положения привода, ед. оси")]
        [Description("Маска датчика положения привода, ограничивающая диапазон перехода шпиндель-ось (в единицах оси).")]
        [PropertyOrder(308)]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        public double DblPosSensorMask
        {
            get
            {
                // Read-only. The 64-bit mask is converted to double before scaling, so very large
                // masks lose their lowest bits of precision.
                return _MachParamData._NcMachParam_t.DriveMachParam[_index].init_oper_data.drPosSensor_mask * GetPosDiscr(true);
            }
        }
        [DisplayName("Использование таблицы компенсаций")]
        [Description("Определяет способ применения значений дополнительных смещений, содержащихся в таблице компенсаций. Применяется немедленно.")]
        [PropertyOrder(400)]
        [TypeConverter(typeof(EnumTypeConverter))]
        public CompensationTableUsing CompensationTableUsingKind
        {
            get
            {
                // An unknown byte reads as Off.
                if (Enum.IsDefined(typeof(CompensationTableUsing), (CompensationTableUsing)_MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_compens_using_kind) == false)
                    return CompensationTableUsing.Off;
                return (CompensationTableUsing)_MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_compens_using_kind;
            }
            set
            {
                _MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_compens_using_kind = (byte)value;
            }
        }

        [Browsable(false)]
        public int Index
        {
            get
            {
                // Read-only copy of the constructor index, hidden from the editor.
                return _index;
            }
        }

        /// <summary>
        /// Builds a one-line summary. A disabled drive gives only the unused text. Otherwise it
        /// joins the handler type, the bound axis, the start mode, inversion, any slave role with
        /// the master number, and the description.
        /// </summary>
        public override String ToString()
        {
            String res = "";
            if (Enabled == false)
            {
                res += "Не используется";
                return res;
            }
            res += EnumUtilities.GetDevHandlerString((byte)DrvType);
            AxisMachParamHolder ax_mp_holder = GetAxis();
            if (ax_mp_holder != null)
            {
                res += ", ось ";
                // The axis is printed from 1 with its name in parentheses when the name is not
                // blank, for example ", ось 2 (Y)".
                res += (ax_mp_holder.Index + 1).ToString();
                if (String.IsNullOrWhiteSpace(ax_mp_holder.AxName) == false)
                {
                    res += " (";
                    res += ax_mp_holder.AxName;
                    res += ")";
                }
            }
            res += ", ";
            res += EnumUtilities.GetDriveCmdModeString((byte)InitDriveCmdMode);
            if (_MachParamData._NcMachParam_t.DriveMachParam[_index].uint8_inversion != 0)
                res += ", инвертирован";
            // Only the four slave roles add text. Any other role adds nothing.
            switch (DriveRole)
            {
                case DriveRole.SlavePos:
                    res += ", ведомый по поз. приводом ";
                    res += MasterDrvNum.ToString();
                    break;
                case DriveRole.SlaveVel:
                    res += ", ведомый по скор. приводом ";
                    res += MasterDrvNum.ToString();
                    break;
                case DriveRole.SlavePosVel:
                    res += ", ведомый по скор. и поз. приводом ";
                    res += MasterDrvNum.ToString();
                    break;
                case DriveRole.SlaveTorque:
                    res += ", ведомый по моменту приводом ";
                    res += MasterDrvNum.ToString();
                    break;
            }
            // A blank or whitespace-only description is left out of the summary.
            if (String.IsNullOrWhiteSpace(Description) == false)
            {
                res += ", Описание: ";
                res += Description;
            }
            return res;
        }
    }
}
