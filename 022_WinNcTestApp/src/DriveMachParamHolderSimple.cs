/*
 * Presents one drive's machine parameters to a PropertyGrid as a regrouped, partly read-only tree.
 * DriveMachParamHolderSimple is the top node: it builds a DriveMiscHolder, which builds a
 * DriveRoleHolder, and all three keep the same EvvaVo.DriveMachParamHolder reference, so an edit
 * at any level writes straight into that one holder. Most properties pass values through
 * unchanged. The axis-bound properties go through GetAxis, and the regulator properties index the
 * raw parameter array returned by GetMachParamData using the drive's Index. Each class's ToString
 * supplies the summary text the grid shows for a collapsed node.
 */
using System;
using System.ComponentModel;

namespace WinNcTestApp
{
    /// <summary>
    /// Вспомогательный класс для DriveRole, содержащий только значения, которые разрешены к записи.
    /// </summary>
    [TypeConverter(typeof(EvvaVo.PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class DriveRoleHolder
    {
        /// <summary>
        /// Shared with the enclosing DriveMiscHolder; nothing is cached here, so every read returns
        /// the holder's current value.
        /// </summary>
        protected EvvaVo.DriveMachParamHolder _DriveMachParamHolder;

        /// <summary>
        /// The holder must be non-null, because every accessor and ToString dereference it without
        /// a check.
        /// </summary>
        public DriveRoleHolder(EvvaVo.DriveMachParamHolder driveMachParamHolder)
        {
            _DriveMachParamHolder = driveMachParamHolder;
        }

        /// <summary>
        /// The setter writes straight into the shared holder, and the class-level
        /// RefreshProperties.All makes the grid re-read the other rows, including this object's
        /// ToString text, after the change.
        /// </summary>
        [DisplayName("Подчинение привода")]
        [Description("Подчинение привода (если Master, то привод ведущий, иначе - ведомый).")]
        [EvvaVo.PropertyOrder(80)]
        public EvvaVo.DriveRole DriveRole
        {
            get { return _DriveMachParamHolder.DriveRole; }
            set { _DriveMachParamHolder.DriveRole = value; }
        }

        [DisplayName("Номер ведущего привода")]
        [Description("Номер ведущего привода (если 0, то не используется).")]
        [EvvaVo.PropertyOrder(81)]
        public byte MasterDrvNum
        {
            get { return _DriveMachParamHolder.MasterDrvNum; }
            set { _DriveMachParamHolder.MasterDrvNum = value; }
        }

        /// <summary>
        /// There is only a getter, so the grid cannot replace the ratio object itself; any change
        /// has to go through the ReducerParamHolder that is returned.
        /// </summary>
        [DisplayName("Коэффициент редукции ведущего привода")]
        [Description("Коэффициент повторения задания ведущего привода.")]
        [EvvaVo.PropertyOrder(82)]
        public EvvaVo.ReducerParamHolder MasterRatio
        {
            get { return _DriveMachParamHolder.MasterRatio; }
        }

        /// <summary>
        /// Supplies the text shown next to the collapsed "Подчинение привода" node. For a master
        /// drive it is empty. Otherwise it joins the role name, the master drive number and the
        /// ratio's own ToString, so a slave with MasterDrvNum 3 shows the role, then 3, then the
        /// ratio text.
        /// </summary>
        public override string ToString()
        {
            if (_DriveMachParamHolder.DriveRole == EvvaVo.DriveRole.Master)
                return "";
            return  "" + _DriveMachParamHolder.DriveRole.ToString() + 
                ", ведущий привод" + MasterDrvNum.ToString() + ", " + MasterRatio.ToString();
        }
    }

    /// <summary>
    /// Вспомогательный класс для DridveMachParamHolder
    /// </summary>
    [TypeConverter(typeof(EvvaVo.PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class DriveMiscHolder
    {
        /// <summary>
        /// The same holder instance that the parent DriveMachParamHolderSimple passed in.
        /// </summary>
        protected EvvaVo.DriveMachParamHolder _DriveMachParamHolder;
        /// <summary>
        /// Created once in the constructor and returned on every DriveRole read, so the grid always
        /// expands the same object.
        /// </summary>
        protected DriveRoleHolder _DriveRoleHolder;

        /// <summary>
        /// Passes the same holder to the nested DriveRoleHolder, so role edits made under this node
        /// and under the top-level object change the same data.
        /// </summary>
        public DriveMiscHolder(EvvaVo.DriveMachParamHolder driveMachParamHolder)
        {
            _DriveMachParamHolder = driveMachParamHolder;
            _DriveRoleHolder = new DriveRoleHolder(driveMachParamHolder);
        }

        /// <summary>
        /// Returns the same object as the top-level PhysSwitchFlags row (order 48), so editing the
        /// flags in either place changes both.
        /// </summary>
        [DisplayName("Физические концевые выключатели и датчики")]
        [Description("Физически установленные концевые выключатели и датчики касания.")]
        [EvvaVo.PropertyOrder(60)]
        public EvvaVo.DriveSwitchFlagsHolder PhysSwitchFlags
        {
            get { return _DriveMachParamHolder.PhysSwitchFlags; }
        }

        [DisplayName("Номер датчика позиции рабочего органа")]
        [Description("Номер датчика позиции рабочего органа (если 0, то не используется).")]
        [EvvaVo.PropertyOrder(70)]
        public byte SensorNumTargetPos
        {
            get { return _DriveMachParamHolder.SensorNumTargetPos; }
            set { _DriveMachParamHolder.SensorNumTargetPos = value; }
        }

        /// <summary>
        /// Backed by the holder's SensorNumTargetVel, which is a separate field from
        /// SensorNumTargetPos above.
        /// </summary>
        [DisplayName("Номер датчика скорости рабочего органа")]
        [Description("Номер датчика позиции рабочего органа (если 0, то не используется).")]
        [EvvaVo.PropertyOrder(71)]
        public byte SensorNumTargetVel
        {
            get { return _DriveMachParamHolder.SensorNumTargetVel; }
            set { _DriveMachParamHolder.SensorNumTargetVel = value; }
        }

        /// <summary>
        /// Order 80 is also the order DriveRoleHolder gives its own DriveRole, but the two lists
        /// are sorted separately, one per grid level.
        /// </summary>
        [DisplayName("Подчинение привода")]
        [Description("Подчинение привода (если Master, то привод ведущий, иначе - ведомый).")]
        [EvvaVo.PropertyOrder(80)]
        public DriveRoleHolder DriveRole
        {
            get { return _DriveRoleHolder; }
        }

        /// <summary>
        /// Kept as text here; this class does no parsing or validation, and whatever the holder's
        /// setter accepts is stored.
        /// </summary>
        [DisplayName("HEX маска позиции привода")]
        [Description("HEX маска, ограничивающая значащие разряды позиции привода.")]
        [EvvaVo.PropertyOrder(90)]
        public string PosMaskHex
        {
            get { return _DriveMachParamHolder.PosMaskHex; }
            set { _DriveMachParamHolder.PosMaskHex = value; }
        }

        [DisplayName("Контроль движения")]
        [Description("Параметры контроля движения привода.")]
        [EvvaVo.PropertyOrder(100)]
        public EvvaVo.DriveCheckMotionHolder CheckMotion
        {
            get { return _DriveMachParamHolder.CheckMotion; }
        }

        [DisplayName("Параметры виртуального привода")]
        [Description("Параметры виртуального привода. Применяются при загрузке ядра.")]
        [EvvaVo.PropertyOrder(110)]
        public EvvaVo.VirtDriveParamHolder VirtDriveParams
        {
            get { return _DriveMachParamHolder.VirtDriveParams; }
        }

        /// <summary>
        /// The collection converter lets the grid show the home positions as expandable numbered
        /// entries instead of a bare type name.
        /// </summary>
        [DisplayName("Домашние позиции")]
        [Description("Таблица домашних позиций.")]
        [EvvaVo.PropertyOrder(120)]
        [TypeConverter(typeof(EvvaVo.ObjectTitleCollectionConverter<EvvaVo.DrivePositionHolder>))]
        public EvvaVo.NumberedObjectTitleCollection<EvvaVo.DrivePositionHolder> HomePositions
        {
            get { return _DriveMachParamHolder.HomePositions; }
        }

        /// <summary>
        /// A fixed label: unlike the other two ToString methods, it reads no values.
        /// </summary>
        public override string ToString()
        {
            return "Датчики, подчинение, домашние позиции, ...";
        }
    }

    /// <summary>
    /// Вспомогательный класс для DriveMachParamHolder, содержащий только значения, которые разрешены к записи.
    /// Класс может объединять значения фрагментированные в DriveMachParamHolder и имеет другую структуру иерархии.
    /// </summary>
    [TypeConverter(typeof(EvvaVo.PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class DriveMachParamHolderSimple
    {
        /// <summary>
        /// The single source of truth for every row: even Misc and its nested role node wrap this
        /// same instance.
        /// </summary>
        protected EvvaVo.DriveMachParamHolder _DriveMachParamHolder;
        /// <summary>
        /// Built in the constructor and exposed through the Misc property.
        /// </summary>
        protected DriveMiscHolder _DriveMiscHolder;

        /// <summary>
        /// Builds the whole wrapper tree at once. The holder must be non-null, since no accessor
        /// checks it.
        /// </summary>
        public DriveMachParamHolderSimple(EvvaVo.DriveMachParamHolder driveMachParamHolder)
        {
            _DriveMachParamHolder = driveMachParamHolder;
            _DriveMiscHolder = new DriveMiscHolder(driveMachParamHolder);
        }

        #region Свойства наружу
        [DisplayName("Описание")]
        [Description("Описание привода.")]
        [EvvaVo.PropertyOrder(10)]
        public string Description
        {
            get { return _DriveMachParamHolder.Description; }
            set { _DriveMachParamHolder.Description = value; }
        }

        /// <summary>
        /// The index is 0-based here, while ToString prints the axis as Index + 1.
        /// </summary>
        [DisplayName("Ось привода")]
        [Description("Индекс оси, к которой привязан привод (индексы начинаются с 0, а не с 1).")]
        [EvvaVo.PropertyOrder(11)]
        public int AxIndex
        {
            get { return _DriveMachParamHolder.AxIndex; }
            set { _DriveMachParamHolder.AxIndex = value; }
        }

        /// <summary>
        /// Read-only text built from the bound axis. For an axis name X, a ChanNum of 0 gives just
        /// "X" and a ChanNum of 2 gives "X, канал 2".
        /// </summary>
        [DisplayName("Ось и канал")]
        [Description("Имя оси, к которой привязан привод, и номер канала.")]
        [EvvaVo.PropertyOrder(12)]
        public string Axis
        {
            get
            {
                // GetAxis can return null, and the row then shows an empty string instead of
                // throwing.
                EvvaVo.AxisMachParamHolder ax = _DriveMachParamHolder.GetAxis();
                if (ax == null)
                    return "";
                if (ax.ChanNum == 0)
                    return ax.AxName;
                return ax.AxName + ", канал " + ax.ChanNum.ToString();
            }
        }

        /// <summary>
        /// Also drives the first part of ToString, where the enum is cast to byte and turned into
        /// text by GetDevHandlerString.
        /// </summary>
        [DisplayName("Тип")]
        [Description("Тип привода.")]
        [EvvaVo.PropertyOrder(13)]
        public EvvaVo.InterruptHandlerType DrvType
        {
            get { return _DriveMachParamHolder.DrvType; }
            set { _DriveMachParamHolder.DrvType = value; }
        }

        [DisplayName("Адр. привода")]
        [Description("Адрес привода.")]
        [EvvaVo.PropertyOrder(14)]
        public UInt32 Addr 
        {
            get { return _DriveMachParamHolder.Addr; }
            set { _DriveMachParamHolder.Addr = value; }
        }

        /// <summary>
        /// The max and limit velocity and acceleration values are passed through as they are; this
        /// class enforces no relation between them.
        /// </summary>
        [DisplayName("Макс. раб. скорость, об/мин")]
        [Description("Максимальная рабочая скорость об/мин.")]
        [EvvaVo.PropertyOrder(20)]
        public double MaxVelDbl
        {
            get { return _DriveMachParamHolder.MaxVelDbl; }
            set { _DriveMachParamHolder.MaxVelDbl = value; }
        }

        [DisplayName("Макс. раб. ускорение, об/мин за сек")]
        [Description("Максимальное рабочее ускорение, об/мин за сек.")]
        [EvvaVo.PropertyOrder(21)]
        public double MaxAccelDbl
        {
            get { return _DriveMachParamHolder.MaxAccelDbl; }
            set { _DriveMachParamHolder.MaxAccelDbl = value; }
        }  

        [DisplayName("Пред. раб. скорость, об/мин")]
        [Description("Предельная рабочая скорость об/мин.")]
        [EvvaVo.PropertyOrder(22)]
        public double LimitVelDbl
        {
            get { return _DriveMachParamHolder.LimitVelDbl; }
            set { _DriveMachParamHolder.LimitVelDbl = value; }
        }

        [DisplayName("Пред. раб. ускорение, об/мин за сек")]
        [Description("Предельное рабочее ускорение, об/мин за сек.")]
        [EvvaVo.PropertyOrder(23)]
        public double LimitAccelDbl
        {
            get { return _DriveMachParamHolder.LimitAccelDbl; }
            set { _DriveMachParamHolder.LimitAccelDbl = value; }
        }  

        [DisplayName("Автоустановка разрешения")]
        [Description("Автоустановка разрешения датчиков привода. Если true, то при инициализации привода автоматически устанавливается разрешение датчиков позиции и скорости привода. Применяется после перезагрузки ядра. Действует в отношении виртуальных и Sercos приводов.")]
        [EvvaVo.PropertyOrder(30)]
        public bool AutosetResolutions
        {
            get { return _DriveMachParamHolder.AutosetResolutions; }
            set { _DriveMachParamHolder.AutosetResolutions = value; }
        } 

        [DisplayName("Дискрет на 1 оборот")]
        [Description("Дискретность (количество дискрет на 1 оборот). Типичные значения: для UCSNet 131 072, для SERCOS 3 600 000.")]
        [EvvaVo.PropertyOrder(31)]
        public uint HedgPT
        {
            get { return _DriveMachParamHolder.HedgPT; }
            set { _DriveMachParamHolder.HedgPT = value; }
        }  

        [DisplayName("Шаг ШВП")]
        [Description("Шаг ШВП - 1 об. двигателя - x мм перемещения. Если двигатель не связан с исполнительным органом, обязательно ставить 1. Для шпинделя и круговых осей значение игнорируется.")]
        [EvvaVo.PropertyOrder(32)]
        public double MPT
        {
            get { return _DriveMachParamHolder.MPT; }
            set { _DriveMachParamHolder.MPT = value; }
        }

        /// <summary>
        /// There is no setter, so the grid shows this row as read-only; the value comes entirely
        /// from the holder.
        /// </summary>
        [DisplayName("Предел положения")]
        [Description("Предел положения, ограниченный разрядностью представления, в единицах оси.")]
        [EvvaVo.PropertyOrder(33)]
        public double PosLimit
        {
            get { return _DriveMachParamHolder.PosLimit; }
        }

        [DisplayName("Дискрет/сек")]
        [Description("Дискретность скорости двигателя (дискрет на оборот в секунду). Типичные значения: для UCSNet 51, для SERCOS 600 000.")]
        [EvvaVo.PropertyOrder(34)]
        public uint HPTS
        {
            get { return _DriveMachParamHolder.HPTS; }
            set { _DriveMachParamHolder.HPTS = value; }
        }

        /// <summary>
        /// Although it is named Dr, this row is backed by the holder's DblAxLeftPos. The
        /// DblAxLeftPos property of this class is a different value, the axis end position reached
        /// through GetAxis.
        /// </summary>
        [DisplayName("Левая граница привода, ед. оси")]
        [Description("Левая допустимая конечная позиция привода (в единицах оси).")]
        [EvvaVo.PropertyOrder(35)]
        public double DblDrLeftPos
        {
            get { return _DriveMachParamHolder.DblAxLeftPos; }
            set { _DriveMachParamHolder.DblAxLeftPos = value; }
        }

        /// <summary>
        /// Mirrors DblDrLeftPos, backed by the holder's DblAxRightPos.
        /// </summary>
        [DisplayName("Правая граница привода, ед. оси")]
        [Description("Правая допустимая конечная позиция привода (в единицах оси).")]
        [EvvaVo.PropertyOrder(36)]
        public double DblDrRightPos
        {
            get { return _DriveMachParamHolder.DblAxRightPos; }
            set { _DriveMachParamHolder.DblAxRightPos = value; }
        }

        /// <summary>
        /// The axis end position belongs to the bound AxisMachParamHolder, not to the drive holder.
        /// </summary>
        [DisplayName("Левая граница оси")]
        [Description("Левая допустимая конечная позиция оси.")]
        [EvvaVo.PropertyOrder(37)]
        public double DblAxLeftPos
        {
            get 
            {
                EvvaVo.AxisMachParamHolder ax = _DriveMachParamHolder.GetAxis();
                // With no bound axis the getter returns NaN as a visible placeholder, and the
                // setter below discards the value without error.
                if (ax == null)
                    return Double.NaN;
                return ax.LeftEndPosD; 
            }
            set 
            {
                EvvaVo.AxisMachParamHolder ax = _DriveMachParamHolder.GetAxis();
                if (ax == null)
                    return;
                ax.LeftEndPosD = value; 
            }
        }

        /// <summary>
        /// Works the same way as DblAxLeftPos, using RightEndPosD.
        /// </summary>
        [DisplayName("Правая граница оси")]
        [Description("Правая допустимая конечная позиция оси.")]
        [EvvaVo.PropertyOrder(38)]
        public double DblAxRightPos
        {
            get
            {
                EvvaVo.AxisMachParamHolder ax = _DriveMachParamHolder.GetAxis();
                if (ax == null)
                    return Double.NaN;
                return ax.RightEndPosD;
            }
            set
            {
                EvvaVo.AxisMachParamHolder ax = _DriveMachParamHolder.GetAxis();
                if (ax == null)
                    return;
                ax.RightEndPosD = value;
            }
        }

        [DisplayName("Инверсия направления")]
        [Description("Если true, направление движения инвертируется.")]
        [EvvaVo.PropertyOrder(40)]
        public bool Inversion
        {
            get { return _DriveMachParamHolder.Inversion; }
            set { _DriveMachParamHolder.Inversion = value; }
        }

        [DisplayName("Предварительное смещение привода, ед. оси")]
        [Description("Предварительное смещение позиции привода (до делителя) в единицах оси. Применяется при загрузке ядра.")]
        [EvvaVo.PropertyOrder(41)]
        public double DblInputRangerPreShift
        {
            get { return _DriveMachParamHolder.DblInputRangerPreShift; }
            set { _DriveMachParamHolder.DblInputRangerPreShift = value; }
        }

        /// <summary>
        /// Display-only summary of the two scale fields below. A zero in either field is shown as
        /// 1, so a stored Mul 0 and Div 4 shows "1/4", and Mul -3 with Div 0 shows "-3/1".
        /// </summary>
        [DisplayName("Масштаб позиции привода")]
        [Description("Масштаб позиции привода (перед использованием).")]
        [EvvaVo.PropertyOrder(42)]
        public string InputRangerMulDivString
        {
            get 
            {
                int mul = _DriveMachParamHolder.InputRangerMul;
                // The substitution affects only the displayed text; the stored values stay 0.
                if (mul == 0)
                    mul = 1;
                uint div = _DriveMachParamHolder.InputRangerDiv;
                if (div == 0)
                    div = 1;
                return string.Format("{0}/{1}", mul, div);
            }
        }

        [DisplayName("Множитель позиции привода")]
        [Description("Множитель позиции привода (перед использованием). Если 0 или 1, то умножение не производится. Применяется при загрузке ядра.")]
        [EvvaVo.PropertyOrder(43)]
        public int InputRangerMul
        {
            get { return _DriveMachParamHolder.InputRangerMul; }
            set { _DriveMachParamHolder.InputRangerMul = value; }
        }

        [DisplayName("Делитель позиции привода")]
        [Description("Делитель позиции привода (перед использованием). Если 0 или 1, то деление не производится. Применяется при загрузке ядра.")]
        [EvvaVo.PropertyOrder(44)]
        public uint InputRangerDiv
        {
            get { return _DriveMachParamHolder.InputRangerDiv; }
            set { _DriveMachParamHolder.InputRangerDiv = value; }
        }

        [DisplayName("Дополнительное смещение привода, ед. оси")]
        [Description("Дополнительное смещение позиции привода (после делителя) в единицах оси. Применяется при загрузке ядра.")]
        [EvvaVo.PropertyOrder(45)]
        public double DblInputRangerPostShift
        {
            get { return _DriveMachParamHolder.DblInputRangerPostShift; }
            set { _DriveMachParamHolder.DblInputRangerPostShift = value; }
        }

        [DisplayName("Физические концевые выключатели и датчики")]
        [Description("Физические концевые выключатели и датчики касания.")]
        [EvvaVo.PropertyOrder(48)]
        public EvvaVo.DriveSwitchFlagsHolder PhysSwitchFlags
        {
            get { return _DriveMachParamHolder.PhysSwitchFlags; }
        }

        /// <summary>
        /// PhysSwitchFlags and OnSwitchFlags are separate holder objects, and each is edited
        /// through the object returned.
        /// </summary>
        [DisplayName("Задействованные концевые выключатели и датчики")]
        [Description("Задействованные концевые выключатели и датчики касания.")]
        [EvvaVo.PropertyOrder(49)]
        public EvvaVo.DriveSwitchFlagsHolder OnSwitchFlags
        {
            get { return _DriveMachParamHolder.OnSwitchFlags; }
        }

        /// <summary>
        /// Unlike the pass-through rows, the regulator rows read the raw per-drive parameter array,
        /// selecting this drive's entry by Index. This one uses slot 0 of regulator_k. When
        /// GetMachParamData returns null, the getter shows 1 and the setter drops the value.
        /// </summary>
        [DisplayName("Основной коэффициент регулятора")]
        [Description("Основной коэффициент регулятора привода. Применяется сразу после изменения.")]
        [EvvaVo.PropertyOrder(50)]
        public int K_InputUnbalance
        {
            get 
            {
                EvvaVo.MachParamData machParamData = _DriveMachParamHolder.GetMachParamData();
                if(machParamData == null)
                    return 1;
                // Index comes from the holder, so it must be within the bounds of DriveMachParam
                // or the access throws.
                return (int)machParamData._NcMachParam_t.DriveMachParam[Index].regulator_k[0];
            }
            set 
            { 
                EvvaVo.MachParamData machParamData = _DriveMachParamHolder.GetMachParamData();
                if(machParamData == null)
                    return;
                machParamData._NcMachParam_t.DriveMachParam[Index].regulator_k[0] = value;
            }
        }

        /// <summary>
        /// Uses slot 2 of regulator_k; the null handling is the same as in K_InputUnbalance.
        /// </summary>
        [DisplayName("Дополнительный коэффициент регулятора")]
        [Description("Дополнительный коэффициент регулятора привода. Применяется сразу после изменения.")]
        [EvvaVo.PropertyOrder(51)]
        public int AddK
        {
            get
            {
                EvvaVo.MachParamData machParamData = _DriveMachParamHolder.GetMachParamData();
                if (machParamData == null)
                    return 1;
                return (int)machParamData._NcMachParam_t.DriveMachParam[Index].regulator_k[2];
            }
            set
            {
                EvvaVo.MachParamData machParamData = _DriveMachParamHolder.GetMachParamData();
                if (machParamData == null)
                    return;
                machParamData._NcMachParam_t.DriveMachParam[Index].regulator_k[2] = value;
            }
        }

        /// <summary>
        /// Stored as a number in slot 3 and shown as a bool: any nonzero value, such as 5, reads as
        /// true, and writing true always stores 1.
        /// </summary>
        [DisplayName("Ограничение рассогласования по ускорению")]
        [Description("Ограничение рассогласования в регуляторе по ускорению привода. Применяется сразу после изменения.")]
        [EvvaVo.PropertyOrder(52)]
        public bool RestrictDeltaForTime
        {
            get 
            {
                EvvaVo.MachParamData machParamData = _DriveMachParamHolder.GetMachParamData();
                // With no parameter data the row shows false rather than the 1 used by the integer
                // regulator rows.
                if (machParamData == null)
                    return false;
                if(machParamData._NcMachParam_t.DriveMachParam[Index].regulator_k[3] == 0)
                    return false;
                return true;
            }
            set 
            {
                EvvaVo.MachParamData machParamData = _DriveMachParamHolder.GetMachParamData();
                if (machParamData == null)
                    return;
                if(value)
                    machParamData._NcMachParam_t.DriveMachParam[Index].regulator_k[3] = 1;
                else
                    machParamData._NcMachParam_t.DriveMachParam[Index].regulator_k[3] = 0;
            }
        }

        /// <summary>
        /// Uses slot 5, while the acceleration row below uses slot 4, so the slot numbers do not
        /// follow the property order. A value of 250000 parts per million stands for a quarter of
        /// the commanded velocity.
        /// </summary>
        [DisplayName("Упреждающая скорость")]
        [Description("Упреждающая скорость в миллионных долях от командной. Применяется сразу после изменения.")]
        [EvvaVo.PropertyOrder(53)]
        public int RPI_AddCmdVel
        {
            get
            {
                EvvaVo.MachParamData machParamData = _DriveMachParamHolder.GetMachParamData();
                if (machParamData == null)
                    return 1;
                return (int)machParamData._NcMachParam_t.DriveMachParam[Index].regulator_k[5];
            }
            set
            {
                EvvaVo.MachParamData machParamData = _DriveMachParamHolder.GetMachParamData();
                if (machParamData == null)
                    return;
                machParamData._NcMachParam_t.DriveMachParam[Index].regulator_k[5] = value;
            }
        }

        /// <summary>
        /// Uses slot 4 of regulator_k.
        /// </summary>
        [DisplayName("Упреждающее ускорение")]
        [Description("Упреждающее ускорение в миллионных долях от командного. Применяется сразу после изменения.")]
        [EvvaVo.PropertyOrder(54)]
        public int RPI_AddCmdAccel
        {
            get
            {
                EvvaVo.MachParamData machParamData = _DriveMachParamHolder.GetMachParamData();
                if (machParamData == null)
                    return 1;
                return (int)machParamData._NcMachParam_t.DriveMachParam[Index].regulator_k[4];
            }
            set
            {
                EvvaVo.MachParamData machParamData = _DriveMachParamHolder.GetMachParamData();
                if (machParamData == null)
                    return;
                machParamData._NcMachParam_t.DriveMachParam[Index].regulator_k[4] = value;
            }
        }

        /// <summary>
        /// Uses slot 6, read without an int cast unlike the rows above. Slot 1 is not mapped by any
        /// property here and is reachable only through RegulatorParams.
        /// </summary>
        [DisplayName("Статическая доводка")]
        [Description("Коэффициент усиления рассогласования по положению при нулевой командной скорости в миллионных долях. Применяется сразу после изменения.")]
        [EvvaVo.PropertyOrder(55)]
        public int RPI_NullCmdVelComplete
        {
            get
            {
                EvvaVo.MachParamData machParamData = _DriveMachParamHolder.GetMachParamData();
                if (machParamData == null)
                    return 1;
                return machParamData._NcMachParam_t.DriveMachParam[Index].regulator_k[6];
            }
            set
            {
                EvvaVo.MachParamData machParamData = _DriveMachParamHolder.GetMachParamData();
                if (machParamData == null)
                    return;
                machParamData._NcMachParam_t.DriveMachParam[Index].regulator_k[6] = value;
            }
        }

        /// <summary>
        /// Exposes the full regulator parameter list as numbered entries, including slots not
        /// mapped to the named rows above.
        /// </summary>
        [DisplayName("Все параметры регулятора")]
        [Description("Все параметры регулятора привода.")]
        [EvvaVo.PropertyOrder(59)]
        [TypeConverter(typeof(EvvaVo.ObjectTitleCollectionConverter<EvvaVo.RegulatorParamHolder>))]
        public EvvaVo.NumberedObjectTitleCollection<EvvaVo.RegulatorParamHolder> RegulatorParams
        {
            get { return _DriveMachParamHolder.RegulatorParams; }
        }

        /// <summary>
        /// Returns the same DriveMiscHolder on every read, so the grid keeps a stable child node.
        /// </summary>
        [DisplayName("Разное")]
        [Description("Датчики, подчинение, домашние позиции, ...")]
        [EvvaVo.PropertyOrder(60)]
        public DriveMiscHolder Misc
        {
            get { return _DriveMiscHolder; }
        }

        #endregion

        #region Вспомогательные

        /// <summary>
        /// Hidden from the grid. The regulator accessors and ToString use it to select this drive's
        /// entry in DriveMachParam.
        /// </summary>
        [Browsable(false)]
        public int Index
        {
            get { return _DriveMachParamHolder.Index; }
        }

        #endregion

        #region Переопределенные

        /// <summary>
        /// Builds the one-line grid summary, with parts joined by "; ". A disabled drive shows only
        /// "Не используется". An enabled drive shows, in order: its type, the axis as a 1-based
        /// number with its name in parentheses if the name is not blank, the initial command mode,
        /// "инв." when inverted, the regulator description, the slave role with its master number,
        /// and the description.
        /// </summary>
        public override string ToString()
        {
            string s = "";

            // Returns early, so none of the getters below run for a disabled drive.
            if (!_DriveMachParamHolder.Enabled)
            {
                s += "Не используется";
                return s;
            }

            s += EvvaVo.EnumUtilities.GetDevHandlerString((byte)DrvType);

            EvvaVo.AxisMachParamHolder ax = _DriveMachParamHolder.GetAxis();
            if (ax != null)
            {
                s += "; ось ";
                // Adding 1 turns the 0-based axis index into a 1-based number, so axis index 0 is
                // printed as "ось 1".
                s += (ax.Index + 1).ToString();
                if (!string.IsNullOrWhiteSpace(ax.AxName))
                {
                    s += " (";
                    s += ax.AxName;
                    s += ")";
                }
            }

            s += "; ";
            s += EvvaVo.EnumUtilities.GetDriveCmdModeString((byte)_DriveMachParamHolder.InitDriveCmdMode);

            if (_DriveMachParamHolder.Inversion)
                s += "; инв.";

            // Like the property getters, this part is skipped when machParamData is null.
            EvvaVo.MachParamData machParamData = _DriveMachParamHolder.GetMachParamData();
            if (machParamData != null)
            {
                s += "; ";
                s += EvvaVo.RegulatorUtilites.GetRegulatorDescription(machParamData._NcMachParam_t.DriveMachParam[Index].uint32_regulatorType, machParamData._NcMachParam_t.DriveMachParam[Index].regulator_k);
            }

            // Only the four slave roles add text; Master, or any other value, adds nothing.
            switch(_DriveMachParamHolder.DriveRole)
            {
                case EvvaVo.DriveRole.SlavePos:
                    s += "; ведомый по поз. приводом ";
                    s += _DriveMachParamHolder.MasterDrvNum.ToString();
                    break;
                case EvvaVo.DriveRole.SlaveVel:
                    s += "; ведомый по скор. приводом ";
                    s += _DriveMachParamHolder.MasterDrvNum.ToString();
                    break;
                case EvvaVo.DriveRole.SlavePosVel:
                    s += "; ведомый по скор. и поз. приводом ";
                    s += _DriveMachParamHolder.MasterDrvNum.ToString();
                    break;
                case EvvaVo.DriveRole.SlaveTorque:
                    s += "; ведомый по моменту приводом ";
                    s += _DriveMachParamHolder.MasterDrvNum.ToString();
                    break;
            }

            // Reads this class's Description property, which reads from the holder, and skips the
            // part when the text is null or whitespace.
            if(!string.IsNullOrWhiteSpace(Description))
            {
                s += "; описание: ";
                s += Description;
            }

            return s;
        }

        #endregion
    }
}
