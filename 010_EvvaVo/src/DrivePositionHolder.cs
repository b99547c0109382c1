/*
 * Exposes one drive's stored position as editable properties in two forms: raw drive discretes and
 * axis units. The stored position is either the drive's initial position or one of its home
 * positions. The holder keeps only the shared MachParamData, a drive index and a home-position
 * index, and every property reads and writes straight into the NcMachParam_t drive array, so
 * nothing is cached. The _useInitPos flag picks the target slot for Position and Used, and
 * PhysPosition goes through Position, so it follows the same slot. GetStringValue combines Used
 * and PhysPosition into a short display text.
 */
using System;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Позиция или смещение
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)] 
    public class DrivePositionHolder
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
        /// Индекс позиции
        /// </summary>
        protected int _hp_index;
        /// <summary>
        /// если true, то используется InitPosition
        /// </summary>
        protected bool _useInitPos = false;

        /// <summary>
        /// The indexes are stored without checks. An out-of-range drive or home index only shows up
        /// later, as an exception from the array access in a property.
        /// </summary>
        public DrivePositionHolder(MachParamData MachParamData, int dr_index, int hp_index, bool useInitPos)
        {
            _dr_index = dr_index;
            _hp_index = hp_index;
            _MachParamData = MachParamData;
            _useInitPos = useInitPos;
        }

        /// <summary>
        /// Only clears the flag, so afterwards every property addresses HomePositions[_hp_index]
        /// instead of InitPosition. The stored values are left untouched.
        /// </summary>
        public virtual void Reset()
        {
            _useInitPos = false;
        }

        /// <summary>
        /// Позиция или смещение привода в единицах измерения оси
        /// </summary>
        [DisplayName("Позиция, ед. оси")]
        [Description("Позиция или смещение привода в единицах измерения оси."),
        TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(1)]
        public double PhysPosition
        {
            // Converts discretes to axis units by multiplying by the GetPosDiscr(true) factor of
            // the DriveMachParamHolder at the same drive index.
            get
            {
                DriveMachParamHolder drive = _MachParamData.DataHolder.Drives[_dr_index];
                return (double)(this.Position) * drive.GetPosDiscr(true);
            }
            set
            {
                // While DataLoadInProgress is true the assignment is dropped and nothing is
                // written. The raw Position setter has no such guard.
                if (_MachParamData.DataLoadInProgress) return;
                DriveMachParamHolder drive = _MachParamData.DataHolder.Drives[_dr_index];
                double dTemp1, dTemp2;
                dTemp1 = value / drive.GetPosDiscr(true);
                // Ceiling(x - 0.5) rounds to the nearest discrete, with exact halves going down.
                // With a factor of 0.5, 1.25 gives 2.5, then Ceiling(2.0) = 2, which reads back as
                // 1.0; -1.25 gives -2.5 and is stored as -3.
                dTemp2 = Math.Ceiling(dTemp1 - 0.5);
                this.Position = (int)dTemp2;
            }
        }

        /// <summary>
        /// Позиция или смещение привода в дискретах привода
        /// </summary>
        [DisplayName("Позиция, дискр.")]
        [Description("Позиция или смещение привода в дискретах привода.")]
        [PropertyOrder(2)]
        public int Position
        {
            get
            {
                // Uses the same slot selection as the setter and as Used, so all three always
                // refer to the same stored position.
                if (_useInitPos)
                    return _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].InitPosition._pos;
                else
                    return _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].HomePositions[_hp_index]._pos;
            }
            set
            {
                if (_useInitPos)
                    _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].InitPosition._pos = value;
                else
                    _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].HomePositions[_hp_index]._pos = value;
            }
        }

        /// <summary>
        /// Если этот параметр установлен в False, то позиция или смещение не задействуется
        /// </summary>
        [DisplayName("Используется"),
        Description("Если этот параметр установлен в False, то позиция или смещение не задействуется.")]
        [PropertyOrder(3)]
        public bool Used
        {
            get
            {
                if (_useInitPos)
                {
                    // Any non-zero stored flag reads as true. The setter only ever writes 0 or 1.
                    if (_MachParamData._NcMachParam_t.DriveMachParam[_dr_index].InitPosition._used == 0)
                        return false;
                    else
                        return true;
                }
                else
                {
                    if (_MachParamData._NcMachParam_t.DriveMachParam[_dr_index].HomePositions[_hp_index]._used == 0)
                        return false;
                    else
                        return true;
                }
            }
            set
            {
                if (_useInitPos)
                {
                    if (value)
                        _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].InitPosition._used = 1;
                    else
                        _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].InitPosition._used = 0;
                }
                else
                {
                    if (value)
                        _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].HomePositions[_hp_index]._used = 1;
                    else
                        _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].HomePositions[_hp_index]._used = 0;
                }
            }
        }

        public virtual string GetStringValue()
        {
            // Unused positions show as "---" instead of a number. Otherwise the axis-unit value is
            // printed with three decimals in the current culture, so 12.5 becomes "12.500".
            if (!this.Used) return "---";
            return this.PhysPosition.ToString("F3");
        }


        /// <summary>
        /// Выдаёт строковое представление класса
        /// </summary>
        /// <returns>Строковое представление класса</returns>
        public override string ToString()
        {
            // Returns an empty string regardless of state, unlike GetStringValue.
            string strResult;

            strResult = "";
            return strResult;
        }

    }
}
