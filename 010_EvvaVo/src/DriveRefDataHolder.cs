/*
 * Presents a drive's referencing settings as editable properties: strategy flags, coarse and fine
 * approach speeds, and the left, right and zero sensor positions. Like the other holders, it
 * stores only MachParamData and a drive index and works directly on drive_ref_data inside the
 * NcMachParam_t drive array. Speeds are converted with the drive's GetVelDiscr(true) factor and
 * positions with GetPosDiscr(true), both taken from the DriveMachParamHolder at the same index. On
 * write, each value is rounded to the nearest stored integer. Reset derives defaults from the
 * drive's maximum velocity and position limits, and GetStringValue uses the strategy to pick which
 * sensor position to report.
 */
using System;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Параметры реферирования привода
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)] 
    public class DriveRefDataHolder
    {
        /// <summary>
        /// Указатель на экземпляр класса, описывающего все конфигурационные параметры управляющей программы
        /// </summary>
        protected MachParamData _MachParamData;

        /// <summary>
        /// Индекс привода
        /// </summary>
        protected int _dr_index;

        /// <summary>
        /// There is no index check here. A bad dr_index fails on the first property access.
        /// </summary>
        public DriveRefDataHolder(MachParamData MachParamData, int dr_index)
        {
            _dr_index = dr_index;
            _MachParamData = MachParamData;
        }

        /// <summary>
        /// Rebuilds defaults from the drive's own limits. The coarse speed becomes the maximum
        /// velocity and the fine speed a tenth of it, and the left and right sensors move to
        /// min_position and max_position. For example, limits of -1000 and 3000 give a zero
        /// position of 1000.
        /// </summary>
        public virtual void Reset()
        {
            _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].drive_ref_data.ref_flags = 0x00000000;
            _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].drive_ref_data.high_approach_speed = 
                                        _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].max_data.uint32_max_vel;
            _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].drive_ref_data.low_approach_speed =
                                        _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].max_data.uint32_max_vel/10;
            _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].drive_ref_data.left_pos =
                                        _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].min_position;
            _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].drive_ref_data.right_pos =
                                        _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].max_position;
            // Must come after the left_pos and right_pos assignments, because it averages those
            // just-written fields rather than the previous sensor positions.
            _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].drive_ref_data.zero_pos =
                                       (_MachParamData._NcMachParam_t.DriveMachParam[_dr_index].drive_ref_data.left_pos + 
                                        _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].drive_ref_data.right_pos)/2;
        }

        /// <summary>
        /// Способ реферирования (по какому или каким датчикам)
        /// </summary>
        [DisplayName("Способ реферирования"),
        Description("Способ реферирования (по какому или каким датчикам)."),
        TypeConverter(typeof(EnumTypeConverter))]
        [PropertyOrder(1)]
        public ReferenceStrategy RefStrategy
        {
            get
            {
                // The raw flag word is cast to the enum without validation, so a stored value
                // matching no member is still returned unchanged.
                return (ReferenceStrategy)_MachParamData._NcMachParam_t.DriveMachParam[_dr_index].drive_ref_data.ref_flags;

            }
            set
            {
                // Writes are ignored while data is loading, as in all the unit-converted setters
                // of this class.
                if (_MachParamData.DataLoadInProgress) return;
                _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].drive_ref_data.ref_flags = (uint)value;
            }
        }

        /// <summary>
        /// Скорость первоначального подъезда привода к датчику в единицах измерения оси (мм/сек или град/сек)
        /// </summary>
        [DisplayName("Скорость грубого подъезда, ед. оси"),
        Description("Скорость первоначального подъезда привода к датчику в единицах измерения оси (мм/сек или град/сек)."),
        TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(2)]
        public double HighVel
        {
            get
            {
                DriveMachParamHolder drive = _MachParamData.DataHolder.Drives[_dr_index];
                return (double)(_MachParamData._NcMachParam_t.DriveMachParam[_dr_index].drive_ref_data.high_approach_speed) 
                    * drive.GetVelDiscr(true);
            }
            set
            {
                if (_MachParamData.DataLoadInProgress) return;
                // Taking the absolute value makes a negative entry store the same speed as its
                // positive counterpart.
                if (value < 0)
                    value = -value;
                DriveMachParamHolder drive = _MachParamData.DataHolder.Drives[_dr_index];
                double dTemp = value / drive.GetVelDiscr(true);
                // Rounds to the nearest stored unit, with exact halves going down. With a factor
                // of 0.5, 1.25 gives 2.5 and Ceiling(2.0) stores 2.
                _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].drive_ref_data.high_approach_speed = (uint)(Math.Ceiling(dTemp - 0.5));
            }
        }

        /// <summary>
        /// Скорость точного подъезда привода к датчику в единицах измерения оси (мм/сек или град/сек)
        /// </summary>
        [DisplayName("Скорость точного подъезда, ед. оси"),
        Description("Скорость точного подъезда привода к датчику в единицах измерения оси (мм/сек или град/сек)."),
        TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(3)]
        public double LowVel
        {
            get
            {
                DriveMachParamHolder drive = _MachParamData.DataHolder.Drives[_dr_index];
                // Same conversion as HighVel, applied to low_approach_speed.
                return (double)(_MachParamData._NcMachParam_t.DriveMachParam[_dr_index].drive_ref_data.low_approach_speed)
                    * drive.GetVelDiscr(true);
            }
            set
            {
                // Behaves like the HighVel setter: ignored during loading, sign dropped, value
                // rounded to nearest.
                if (_MachParamData.DataLoadInProgress) return;
                if (value < 0)
                    value = -value;
                DriveMachParamHolder drive = _MachParamData.DataHolder.Drives[_dr_index];
                double dTemp = value / drive.GetVelDiscr(true);
                _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].drive_ref_data.low_approach_speed = (uint)(Math.Ceiling(dTemp - 0.5));
            }
        }

        /// <summary>
        /// Позиция левого датчика реферирования привода в единицах измерения оси
        /// </summary>
        [DisplayName("Позиция левого датчика, ед. оси"),
        Description("Позиция левого датчика реферирования привода в единицах измерения оси."),
        TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(4)]
        public double PhysPositionL
        {
            get
            {
                DriveMachParamHolder drive = _MachParamData.DataHolder.Drives[_dr_index];
                // Left sensor position in axis units: stored discretes multiplied by
                // GetPosDiscr(true).
                return (double)(_MachParamData._NcMachParam_t.DriveMachParam[_dr_index].drive_ref_data.left_pos) * drive.GetPosDiscr(true);
            }
            set
            {
                // Positions keep their sign, unlike the speeds. The value is divided by the
                // position factor and rounded to the nearest discrete, with halves going down.
                if (_MachParamData.DataLoadInProgress) return;
                DriveMachParamHolder drive = _MachParamData.DataHolder.Drives[_dr_index];
                double dTemp = value / drive.GetPosDiscr(true);
                _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].drive_ref_data.left_pos = (int)(Math.Ceiling(dTemp-0.5));
            }
        }

        /// <summary>
        /// Позиция правого датчика реферирования привода в единицах измерения оси
        /// </summary>
        [DisplayName("Позиция правого датчика, ед. оси"),
        Description("Позиция правого датчика реферирования привода в единицах измерения оси."),
        TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(5)]
        public double PhysPositionR
        {
            get
            {
                DriveMachParamHolder drive = _MachParamData.DataHolder.Drives[_dr_index];
                // Same conversion as PhysPositionL, applied to right_pos.
                return (double)(_MachParamData._NcMachParam_t.DriveMachParam[_dr_index].drive_ref_data.right_pos) * drive.GetPosDiscr(true);
            }
            set
            {
                // Same guard and rounding as PhysPositionL; a negative value such as -1.25 with a
                // factor of 0.5 stores -3.
                if (_MachParamData.DataLoadInProgress) return;
                DriveMachParamHolder drive = _MachParamData.DataHolder.Drives[_dr_index];
                double dTemp = value / drive.GetPosDiscr(true);
                _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].drive_ref_data.right_pos = (int)(Math.Ceiling(dTemp-0.5));
            }
        }

        /// <summary>
        /// Позиция датчика нуля реферирования привода в единицах измерения оси
        /// </summary>
        [DisplayName("Позиция датчика нуля, ед. оси"),
        Description("Позиция датчика нуля реферирования привода в единицах измерения оси."),
        TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(6)]
        public double PhysPositionZ
        {
            get
            {
                DriveMachParamHolder drive = _MachParamData.DataHolder.Drives[_dr_index];
                // Same conversion as the sensor positions, applied to zero_pos.
                return (double)(_MachParamData._NcMachParam_t.DriveMachParam[_dr_index].drive_ref_data.zero_pos) * drive.GetPosDiscr(true);
            }
            set
            {
                // Overwrites the midpoint that Reset computed; later edits of the left or right
                // sensors do not move it.
                if (_MachParamData.DataLoadInProgress) return;
                DriveMachParamHolder drive = _MachParamData.DataHolder.Drives[_dr_index];
                double dTemp = value / drive.GetPosDiscr(true);
                _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].drive_ref_data.zero_pos = (int)(Math.Ceiling(dTemp-0.5));
            }
        }

        public virtual string GetStringValue()
        {
            string strResult;

            // Uses the strategy to choose which sensor position to append. L and SL show the left
            // position, R and SR the right, and ZL, ZR and Z1 the zero position, each with three
            // decimals.
            switch ((ReferenceStrategy)this._MachParamData._NcMachParam_t.DriveMachParam[_dr_index].drive_ref_data.ref_flags)
            {
                case ReferenceStrategy.L:
                    strResult = string.Format("Реферирование по левому датчику реферирования, {0}.", PhysPositionL.ToString("F3"));
                    break;
                case ReferenceStrategy.SL:
                    strResult = string.Format("Реферирование по левому концевому датчику, {0}.", PhysPositionL.ToString("F3"));
                    break;
                case ReferenceStrategy.R:
                    strResult = string.Format("Реферирование по правому датчику реферирования, {0}.", PhysPositionR.ToString("F3"));
                    break;
                case ReferenceStrategy.SR:
                    strResult = string.Format("Реферирование по правому концевому датчику, {0}.", PhysPositionR.ToString("F3"));
                    break;
                case ReferenceStrategy.ZL:
                    strResult = string.Format("Реферирование по датчику 0 влево, {0}.", PhysPositionZ.ToString("F3"));
                    break;
                case ReferenceStrategy.ZR:
                    strResult = string.Format("Реферирование по датчику 0 вправо, {0}.", PhysPositionZ.ToString("F3"));
                    break;
                case ReferenceStrategy.Z1:
                    strResult = string.Format("Реферирование по датчику 0, один оборот, {0}.", PhysPositionZ.ToString("F3"));
                    break;

                // Any other flag value, including bit combinations that match no listed member,
                // yields the "referencing not allowed" text.
                default:
                    strResult = "Реферирование не разрешено.";
                    break;
            }
            return strResult;
        }


        /// <summary>
        /// Выдаёт строковое представление класса
        /// </summary>
        /// <returns>Строковое представление класса</returns>
        public override string ToString()
        {
            // Makes any string conversion of this object, such as a property grid row, show the
            // same summary as GetStringValue.
            return this.GetStringValue();
        }

    }
}
