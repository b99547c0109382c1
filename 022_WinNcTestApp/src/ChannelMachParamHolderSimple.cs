/*
 * Presents one channel's machine parameters as a reduced set of properties with Russian names,
 * descriptions and order numbers for a component-model property editor. Scalar values pass
 * straight through to the wrapped ChannelMachParamHolder. Some go to the holder's own members, and
 * the motion-related ones go to its MotionParams object. The G, M, configurable-M and handwheel
 * tables are returned exactly as the holder's properties return them, with no setter here.
 * ToString builds a one-line summary from the maximum feed, the feed curve and the feed control
 * mode. NcMachParamHolderSimple.Channels creates one wrapper per enabled channel on every read.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms.Design;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Параметры, относящиеся к каналам с точки зрения приложения.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class ChannelMachParamHolderSimple
    {
        #region Protected fields

        /// <summary>
        /// Параметры канала
        /// </summary>
        protected ChannelMachParamHolder _ChannelMachParamHolder;

        #endregion Protected fields

        #region Public constructors

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="channelMachParamHolder">Параметры канала.</param>
        public ChannelMachParamHolderSimple(ChannelMachParamHolder channelMachParamHolder)
        {
            // Stores the holder without a null check. MotionParams is read on every access of the
            // motion properties, so a holder whose MotionParams is null fails only when one of
            // those properties or ToString is used.
            _ChannelMachParamHolder = channelMachParamHolder;
        }

        #endregion Public constructors

        #region Public Properties

        /// <summary>
        /// Описание канала
        /// </summary>
        [DisplayName("Описание")]
        [Description("Описание канала.")]
        [PropertyOrder(1)]
        public string Description
        {
            // Every read goes back to the holder, so nothing held here can fall out of step with
            // it.
            get { return _ChannelMachParamHolder.Description; }
            set { _ChannelMachParamHolder.Description = value; }
        }

        /// <summary>
        /// Вид управления подачей.
        /// </summary>
        [DisplayName("Управление подачей")]
        [Description("Режим управления подачей в точках сопряжения кадров.")]
        [TypeConverter(typeof(EnumTypeConverter))]
        [PropertyOrder(3)]
        public FeedControlType Feed_control
        {
            // Stored in the holder's MotionParams, not in the holder itself; the EnumTypeConverter
            // attribute supplies the string conversion used for this enum in the editor.
            get { return _ChannelMachParamHolder.MotionParams.Feed_control; }
            set { _ChannelMachParamHolder.MotionParams.Feed_control = value; }
        }

        /// <summary>
        /// Вид разгона и торможения.
        /// </summary>
        [DisplayName("Вид разгона и торможения")]
        [Description("Закон изменения подачи при разгоне и торможении.\nРежим \"С ограничением рывка\" обеспечивает соблюдение ограничений на рывок осей.")]
        [TypeConverter(typeof(EnumTypeConverter))]
        [PropertyOrder(4)]
        public FeedCurveType Feed_curve
        {
            // Also a MotionParams member; ToString prints this value's enum name as the second
            // part of its summary.
            get { return _ChannelMachParamHolder.MotionParams.Feed_curve; }
            set { _ChannelMachParamHolder.MotionParams.Feed_curve = value; }
        }

        /// <summary>
        /// Ограничение подачи. [0 - 1000000]
        /// </summary>
        [DisplayName("Ограничение подачи, мм/мин или град/мин")]
        [Description("Максимальное значение подачи [0 - 1000000]")]
        [PropertyOrder(5)]
        public float MaxFeedProp
        {
            // The range 0 to 1000000 named in the description is not enforced here; the float goes
            // to MotionParams unchanged, and ToString prints it after "Fmax = ".
            get { return _ChannelMachParamHolder.MotionParams.MaxFeedProp; }
            set { _ChannelMachParamHolder.MotionParams.MaxFeedProp = value; }
        }

        /// <summary>
        /// Контурная точность. [0.00001 - 0.1]
        /// </summary>
        [DisplayName("Контурная точность, мм")]
        [Description("Точность интерполяции контура в мм. Определяет максимальное отклонение интерполируемой траектории от идеального контура, заданного управляющей программой. [0.00001 - 0.1]")]
        [PropertyOrder(6)]
        public float ContourPrecisionProp
        {
            // A float, so a value near the 0.00001 lower bound is held only approximately; no
            // clamping to the stated range happens in this wrapper.
            get { return _ChannelMachParamHolder.MotionParams.ContourPrecisionProp; }
            set { _ChannelMachParamHolder.MotionParams.ContourPrecisionProp = value; }
        }

        /// <summary>
        /// Дискрет интерполяции. [0.000001 - 0.1]
        /// </summary>
        [DisplayName("Дискр. интерполяции в единицах перемещения")]
        [Description("Цена дискрета интерполяции в единицах перемещения (мм при линейных перемещениях или градусы при круговых). [0.000001 - 0.1]")]
        [PropertyOrder(9)]
        public double PosDiscrDbl
        {
            // A double, unlike the neighbouring float precision and feed, so a discrete as small
            // as 0.000001 keeps more precision; it is passed through without range checks.
            get { return _ChannelMachParamHolder.MotionParams.PosDiscrDbl; }
            set { _ChannelMachParamHolder.MotionParams.PosDiscrDbl = value; }
        }

        /// <summary>
        /// Период интерполяции.
        /// </summary>
        [DisplayName("Период интерполяции")]
        [Description("Период интерполяции, в периодах главного таймера.")]
        [PropertyOrder(15)]
        public uint InterpolPeriod
        {
            // Counted in main timer periods and taken from the holder itself, not MotionParams; as
            // a uint, zero is accepted here as is.
            get { return _ChannelMachParamHolder.InterpolPeriod; }
            set { _ChannelMachParamHolder.InterpolPeriod = value; }
        }

        /// <summary>
        /// Период трансляции.
        /// </summary>
        [DisplayName("Период трансляции")]
        [Description("Период трансляции, в периодах главного таймера.")]
        [PropertyOrder(16)]
        public uint TransPeriod
        {
            // Same source and unit as InterpolPeriod; no relation between the two periods is
            // checked here.
            get { return _ChannelMachParamHolder.TransPeriod; }
            set { _ChannelMachParamHolder.TransPeriod = value; }
        }

        /// <summary>
        /// Таблица G-функций.
        /// </summary>
        [DisplayName(@"Табл. G-функций")]
        [Description(@"Таблица допустимых G-функций.")]
        [PropertyOrder(17)]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<ChannelGFuncHolder>))]
        public NumberedObjectTitleCollection<ChannelGFuncHolder> GFunctionsProp
        {
            // Getter only, so the editor cannot assign a different table. It gets whatever
            // collection the holder's GFunctionsProp returns, shown through the collection
            // converter named above.
            get { return _ChannelMachParamHolder.GFunctionsProp; }
        }

        /// <summary>
        /// Таблица M-функций.
        /// </summary>
        [DisplayName(@"Табл. M-функций")]
        [Description(@"Таблица допустимых M-функций.")]
        [PropertyOrder(18)]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<ChannelMTFuncHolder>))]
        public NumberedObjectTitleCollection<ChannelMTFuncHolder> MTFunctionsProp
        {
            get { return _ChannelMachParamHolder.MTFunctionsProp; }
        }

        /// <summary>
        /// Таблица конфигурируемых M-функций.
        /// </summary>
        [DisplayName(@"M - конфигурация")]
        [Description(@"Таблица конфигурируемых M функций.")]
        [PropertyOrder(19)]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<ChannelMFuncCfgHolder>))]
        public NumberedObjectTitleCollection<ChannelMFuncCfgHolder> CfgMFunctionsProp
        {
            get { return _ChannelMachParamHolder.CfgMFunctionsProp; }
        }

        /// <summary>
        /// Номер оси шпинделя 1.
        /// </summary>
        [DisplayName("Шпиндель 1")]
        [Description("Номер оси для шпинделя 1. Если 0, шпиндель не используется.")]
        [PropertyOrder(20)]
        public byte AxSp1Num
        {
            // Zero means spindle 1 is unused. Any byte value is passed on, and nothing here ties
            // it to an axis of this channel.
            get { return _ChannelMachParamHolder.AxSp1Num; }
            set { _ChannelMachParamHolder.AxSp1Num = value; }
        }

        /// <summary>
        /// Имя оси шпинделя 1.
        /// </summary>
        [DisplayName("Ось шпинделя 1")]
        [Description("Имя оси шпинделя 1.")]
        [PropertyOrder(21)]
        public string AxisSp1
        {
            // Read-only. Because the class carries RefreshProperties.All, a property grid re-reads
            // all properties after an edit, so a name that the holder derives from AxSp1Num can
            // show the change at once.
            get { return _ChannelMachParamHolder.AxisSp1; }
        }

        /// <summary>
        /// Номер оси шпинделя 2.
        /// </summary>
        [DisplayName("Шпиндель 2")]
        [Description("Номер оси для шпинделя 2. Если 0, шпиндель не используется.")]
        [PropertyOrder(22)]
        public byte AxSp2Num
        {
            // Same rules as AxSp1Num: zero means unused, and the byte goes to the holder
            // unchecked.
            get { return _ChannelMachParamHolder.AxSp2Num; }
            set { _ChannelMachParamHolder.AxSp2Num = value; }
        }

        /// <summary>
        /// Имя оси шпинделя 2.
        /// </summary>
        [DisplayName("Ось шпинделя 2")]
        [Description("Имя оси шпинделя 2.")]
        [PropertyOrder(23)]
        public string AxisSp2
        {
            get { return _ChannelMachParamHolder.AxisSp2; }
        }

        /// <summary>
        /// Номер оси шпинделя 3.
        /// </summary>
        [DisplayName("Шпиндель 3")]
        [Description("Номер оси для шпинделя 3. Если 0, шпиндель не используется.")]
        [PropertyOrder(24)]
        public byte AxSp3Num
        {
            get { return _ChannelMachParamHolder.AxSp3Num; }
            set { _ChannelMachParamHolder.AxSp3Num = value; }
        }

        /// <summary>
        /// Имя оси шпинделя 3.
        /// </summary>
        [DisplayName("Ось шпинделя 3")]
        [Description("Имя оси шпинделя 3.")]
        [PropertyOrder(25)]
        public string AxisSp3
        {
            get { return _ChannelMachParamHolder.AxisSp3; }
        }

        /// <summary>
        /// Номер оси шпинделя 4.
        /// </summary>
        [DisplayName("Шпиндель 4")]
        [Description("Номер оси для шпинделя 4. Если 0, шпиндель не используется.")]
        [PropertyOrder(26)]
        public byte AxSp4Num
        {
            get { return _ChannelMachParamHolder.AxSp4Num; }
            set { _ChannelMachParamHolder.AxSp4Num = value; }
        }

        /// <summary>
        /// Имя оси шпинделя 4.
        /// </summary>
        [DisplayName("Ось шпинделя 4")]
        [Description("Имя оси шпинделя 4.")]
        [PropertyOrder(27)]
        public string AxisSp4
        {
            get { return _ChannelMachParamHolder.AxisSp4; }
        }

        /// <summary>
        /// Таблица осей по умолчанию для маховиков канала.
        /// </summary>
        [DisplayName(@"Маховики")]
        [Description(@"Таблица осей по умолчанию для маховиков канала.")]
        [PropertyOrder(52)]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<ChanHandwheelAxNumHolder>))]
        public NumberedObjectTitleCollection<ChanHandwheelAxNumHolder> ChanHandwheelAxNumHolderProp
        {
            // Getter only, like the function tables; the handwheel table comes from the holder as
            // is.
            get { return _ChannelMachParamHolder.ChanHandwheelAxNumHolderProp; }
        }

        /// <summary>
        /// Глубина просмотра микрокоманд.
        /// </summary>
        [DisplayName(@"Глубина просмотра микрокоманд")]
        [Description(@"Максимальное количество микрокоманд, просматриваемых при расчёте движения в режимах Auto и MDI. [1 - 10000]")]
        [PropertyOrder(53)]
        public uint MaxDrvLookaheadDepth
        {
            // The stated range 1 to 10000 is not enforced here; a uint of 0 would be passed
            // through to MotionParams unchanged.
            get { return _ChannelMachParamHolder.MotionParams.MaxDrvLookaheadDepth; }
            set { _ChannelMachParamHolder.MotionParams.MaxDrvLookaheadDepth = value; }
        }

        /// <summary>
        /// Номер канала.
        /// </summary>
        [Browsable(false)]
        public Int32 Index => _ChannelMachParamHolder.Index;

        #endregion Public Properties

        #region Public methods and operators

        /// <summary>
        /// Вернуть строку.
        /// </summary>
        /// <returns>Строковое представление.</returns>
        public override string ToString()
        {
            // Builds the first two parts. MaxFeedProp is formatted with the current culture, then
            // comes Feed_curve's enum member name (or its number if the value is undefined), each
            // followed by ", ". For 5000 the text begins "Fmax = 5000, ", and under a culture with
            // a comma decimal separator 1500.5 prints as 1500,5.
            string curText = "Fmax = " + MaxFeedProp.ToString() + ", " +
                                        _ChannelMachParamHolder.MotionParams.Feed_curve.ToString() + ", ";

            // Only the two named modes get their own text; every other Feed_control value,
            // including undefined ones, falls to the default branch.
            switch (_ChannelMachParamHolder.MotionParams.Feed_control)
            {
                case FeedControlType.FEED_CONTROL_EXACT_STOP: curText += "Стоп в конце кадра"; break;
                case FeedControlType.FEED_CONTROL_CONTINUOUS: curText += "Непрерывная подача"; break;
                default: curText += "Подача Х"; break;
            } // switch

            // For exact stop and a feed of 5000, the result reads "Fmax = 5000, " plus the curve
            // name, ", " and "Стоп в конце кадра".
            return curText;
        } // ToString

        #endregion Public methods and operators
    } // ChannelMachParamHolderSimple
} // WinNcTestApp
