using System;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Параметры движения канала (подача, разгон, точность, дискрет интерполяции).
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class ChannelMotionParamHolder
    {
        protected MachParamData _MachParamData;
        protected int _index;

        /// <summary>
        /// The holder has no storage of its own. It reads and writes the _index-th channel block of
        /// the shared MachParamData, so edits are visible to every other user of that object, and
        /// _index must be in range.
        /// </summary>
        public ChannelMotionParamHolder(MachParamData MachParamData, int index)
        {
            _MachParamData = MachParamData;
            _index = index;
        }

        public virtual void Reset()
        {
            // Only the two modes are reset. Feed, precision, discrete and lookahead keep their
            // values.
            Feed_control = FeedControlType.FEED_CONTROL_EXACT_STOP;
            Feed_curve = FeedCurveType.FEED_CURVE_LINEAR;
        }

        [DisplayName("Управление подачей")]
        [Description("Режим управления подачей в точках сопряжения кадров.")]
        [TypeConverter(typeof(EnumTypeConverter))]
        [PropertyOrder(1)]
        public FeedControlType Feed_control
        {
            get { return (FeedControlType)_MachParamData._NcMachParam_t.ChannelMachParam[_index].FeedControl; }
            // The enum is stored as one byte in the kernel block.
            set { _MachParamData._NcMachParam_t.ChannelMachParam[_index].FeedControl = (byte)value; }
        }

        [DisplayName("Вид разгона и торможения")]
        [Description("Закон изменения подачи при разгоне и торможении.")]
        [TypeConverter(typeof(EnumTypeConverter))]
        [PropertyOrder(2)]
        public FeedCurveType Feed_curve
        {
            get { return (FeedCurveType)_MachParamData._NcMachParam_t.ChannelMachParam[_index].FeedCurve; }
            set { _MachParamData._NcMachParam_t.ChannelMachParam[_index].FeedCurve = (byte)value; }
        }

        [DisplayName("Ограничение подачи, мм/мин или град/мин")]
        [Description("Максимальное значение подачи [0 - 1000000]")]
        [TypeConverter(typeof(CustomSingleTypeConverter))]
        [PropertyOrder(3)]
        public float MaxFeedProp
        {
            get { return _MachParamData._NcMachParam_t.ChannelMachParam[_index].MaxFeed; }
            set { _MachParamData._NcMachParam_t.ChannelMachParam[_index].MaxFeed = value; }
        }

        [DisplayName("Контурная точность, мм")]
        [Description("Точность интерполяции контура в мм. [0.00001 - 0.1]")]
        [TypeConverter(typeof(CustomSingleTypeConverter))]
        [PropertyOrder(4)]
        public float ContourPrecisionProp
        {
            get { return _MachParamData._NcMachParam_t.ChannelMachParam[_index].ContourPrecision; }
            set { _MachParamData._NcMachParam_t.ChannelMachParam[_index].ContourPrecision = value; }
        }

        /// <summary>
        /// pos_discr хранится в миллионных долях единицы перемещения.
        /// </summary>
        [DisplayName("Дискр. интерполяции в единицах перемещения")]
        [Description("Цена дискрета интерполяции в единицах перемещения (мм или градусы). [0.000001 - 0.1]")]
        [TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(5)]
        public double PosDiscrDbl
        {
            // The value is stored as an integer in millionths. For example, 1000 reads as 0.001,
            // and setting 0.0000015 rounds to 2. The range [0.000001 - 0.1] corresponds to
            // 1..100000.
            get { return _MachParamData._NcMachParam_t.ChannelMachParam[_index].pos_discr / 1.0e+6; }
            set { _MachParamData._NcMachParam_t.ChannelMachParam[_index].pos_discr = (UInt32)Math.Round(value * 1.0e+6); }
        }

        [DisplayName("Глубина просмотра микрокоманд")]
        [Description("Максимальное количество микрокоманд, просматриваемых при расчёте движения в режимах Auto и MDI. [1 - 10000]")]
        [PropertyOrder(6)]
        public uint MaxDrvLookaheadDepth
        {
            get { return _MachParamData._NcMachParam_t.ChannelMachParam[_index]._drv_lookahead_depth; }
            set { _MachParamData._NcMachParam_t.ChannelMachParam[_index]._drv_lookahead_depth = value; }
        }

        public override string ToString()
        {
            return "Параметры движения канала";
        }
    }
}
