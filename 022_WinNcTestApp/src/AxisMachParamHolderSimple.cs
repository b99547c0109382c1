/*
 * Presents one axis's machine parameters as a smaller set of properties with Russian display
 * names, descriptions and order numbers for a component-model property editor. The wrapper holds
 * nothing but the AxisMachParamHolder given to its constructor. Every getter reads the matching
 * member of that holder and every setter assigns to it, so edits made through the wrapper are not
 * kept in a separate copy here. NcMachParamHolderSimple.Axes builds these wrappers afresh on each
 * read, one for every axis whose ChanNum is not zero.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms.Design;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Параметры, относящиеся к осям с точки зрения приложения.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class AxisMachParamHolderSimple
    {
        #region Protected fields

        /// <summary>
        /// Параметры оси.
        /// </summary>
        protected AxisMachParamHolder _AxisMachParamHolder;

        #endregion Protected fields

        #region Public constructors

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="axisMachParamHolder">Параметры оси.</param>
        public AxisMachParamHolderSimple(AxisMachParamHolder axisMachParamHolder)
        {
            // Keeps the holder as given, with no null check, so a null holder only fails later,
            // when a property or ToString touches it.
            _AxisMachParamHolder = axisMachParamHolder;
        }

        #endregion Public constructors

        #region Public Properties

        /// <summary>
        /// Описание оси.
        /// </summary>
        [DisplayName("Описание")]
        [Description("Описание оси.")]
        [PropertyOrder(1)]
        public string Description
        {
            // Reads and writes go straight to the holder and nothing is cached, so the editor
            // always shows the holder's current text, including a value set by other code after
            // this wrapper was built.
            get { return _AxisMachParamHolder.Description; }
            set { _AxisMachParamHolder.Description = value; }
        }

        /// <summary>
        /// Номер канала, управляющего осью.
        /// </summary>
        [DisplayName("Канал")]
        [Description("Номер канала, управляющего осью. Если номер канала равен нулю, то ось не принадлежит никакому каналу.")]
        [PropertyOrder(2)]
        public byte ChanNum
        {
            // A byte, so 0 to 255. Zero marks an axis with no channel, and
            // NcMachParamHolderSimple.Axes leaves such axes out, so setting 0 here makes the axis
            // disappear from the next read of that list.
            get { return _AxisMachParamHolder.ChanNum; }
            set { _AxisMachParamHolder.ChanNum = value; }
        }

        /// <summary>
        /// Видимое имя оси.
        /// </summary>
        [DisplayName("Имя оси")]
        [Description("Видимое имя оси")]
        [PropertyOrder(3)]
        public string AxName
        {
            get { return _AxisMachParamHolder.AxName; }
            set { _AxisMachParamHolder.AxName = value; }
        }

        /// <summary>
        /// Номер оси у канала.
        /// </summary>
        [DisplayName("Номер оси у канала")]
        [Description("Номер оси с точки зрения канала, управляющего осью. Если не используется, то может быть равен нулю.")]
        [PropertyOrder(4)]
        public byte ChanAxNum
        {
            // Passed to the holder unchanged; nothing here checks that the number fits the channel
            // given in ChanNum.
            get { return _AxisMachParamHolder.ChanAxNum; }
            set { _AxisMachParamHolder.ChanAxNum = value; }
        }

        /// <summary>
        /// Тип движения оси.
        /// </summary>
        [DisplayName("Тип движения оси")]
        [Description("Начальный тип движения оси, устанавливаемый при загрузке ядра.")]
        [PropertyOrder(7)]
        public CommonMotionType AxMotionType
        {
            get { return _AxisMachParamHolder.AxMotionType; }
            set { _AxisMachParamHolder.AxMotionType = value; }
        }

        /// <summary>
        /// Положение левого программного концевого выключателя.
        /// </summary>
        [DisplayName("Лев. прог. конц., ед. оси")]
        [Description("Положение левого программного концевого выключателя, в единицах оси.")]
        [PropertyOrder(8)]
        public double LeftEndPosD
        {
            // The wrapper does not compare this with RightEndPosD, so a left limit set above the
            // right one is passed on as is.
            get { return _AxisMachParamHolder.LeftEndPosD; }
            set { _AxisMachParamHolder.LeftEndPosD = value; }
        }

        /// <summary>
        /// Положение правого программного концевого выключателя.
        /// </summary>
        [DisplayName("Прав. прог. конц., ед. оси")]
        [Description("Положение правого программного концевого выключателя, в единицах оси.")]
        [PropertyOrder(9)]
        public double RightEndPosD
        {
            get { return _AxisMachParamHolder.RightEndPosD; }
            set { _AxisMachParamHolder.RightEndPosD = value; }
        }

        /// <summary>
        /// Тип единиц измерения для оси.
        /// </summary>
        [DisplayName("Тип единиц измерения для оси")]
        [Description("Тип единиц измерения для оси, устанавливаемый при загрузке ядра.")]
        [PropertyOrder(10)]
        public CommonUnitType AxUnitType
        {
            get { return _AxisMachParamHolder.AxUnitType; }
            set { _AxisMachParamHolder.AxUnitType = value; }
        }

        /// <summary>
        /// Максимальная скорость Jog в мм/сек (град/сек).
        /// </summary>
        [DisplayName("Скорость Jog")]
        [Description("Скорость Jog, в мм/сек (град/сек).")]
        [PropertyOrder(11)]
        public double MaxJogVel
        {
            // No relation between MaxJogVel and MaxJogVelAccelerated is checked here; each is
            // stored independently.
            get { return _AxisMachParamHolder.MaxJogVel; }
            set { _AxisMachParamHolder.MaxJogVel = value; }
        }

        /// <summary>
        /// Максимальная скорость ускоренного Jog в мм/сек (град/сек).
        /// </summary>
        [DisplayName("Скорость уск. Jog")]
        [Description("Скорость ускоренного Jog, в мм/сек (град/сек).")]
        [PropertyOrder(12)]
        public double MaxJogVelAccelerated
        {
            get { return _AxisMachParamHolder.MaxJogVelAccelerated; }
            set { _AxisMachParamHolder.MaxJogVelAccelerated = value; }
        }

        /// <summary>
        /// Максимальное ускорение Jog в мм/сек2 (град/сек2).
        /// </summary>
        [DisplayName("Ускорение Jog")]
        [Description("Ускорение Jog, в мм/сек2 (град/сек2).")]
        [PropertyOrder(13)]
        public double MaxJogAccel
        {
            get { return _AxisMachParamHolder.MaxJogAccel; }
            set { _AxisMachParamHolder.MaxJogAccel = value; }
        }

        /// <summary>
        /// Скорость шпинделя в об/мин при управлении с панели.
        /// </summary>
        [DisplayName("Скорость шпинделя, об/мин")]
        [Description("Скорость шпинделя при управлении с панели, об/мин.")]
        [PropertyOrder(31)]
        public float DefaultSpindleSpeed
        {
            // Declared as float, unlike the double Jog values, so it carries only about seven
            // significant digits.
            get { return _AxisMachParamHolder.DefaultSpindleSpeed; }
            set { _AxisMachParamHolder.DefaultSpindleSpeed = value; }
        }


        /// <summary>
        /// Номер оси.
        /// </summary>
        [Browsable(false)]
        public Int32 Index => _AxisMachParamHolder.Index;

        #endregion Public Properties

        #region Public methods and operators

        /// <summary>
        /// Вернуть строку.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Returns the holder's own text, so the wrapper shows the same description wherever it
            // is converted to a string.
            return _AxisMachParamHolder.ToString();
        }

        #endregion Public methods and operators
    } // AxisMachParamHolderSimple
} // WinNcTestApp
