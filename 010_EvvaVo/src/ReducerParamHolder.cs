/*
 * Exposes one gear ratio of a drive as a numerator/denominator pair plus a derived ratio. A flag
 * set at construction decides whether the pair is the drive's master ratio or entry _red_index of
 * its Reducers array. Both accessors read and write NcMachParam_t directly, so edits land in the
 * shared configuration immediately. Ratio and ToString are computed from the same two properties,
 * so they follow the same slot.
 */
using System;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Описывает данные редуктора
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)] 
    public class ReducerParamHolder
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
        /// Индекс редуктора
        /// </summary>
        protected int _red_index;
        /// <summary>
        /// Если значение_true, то используется основное передаточное отношение привода
        /// </summary>
        protected bool _useMasterRatio;

        /// <summary>
        /// Indexes are not checked. red_index is only used while useMasterRatio is false.
        /// </summary>
        public ReducerParamHolder(MachParamData MachParamData, int dr_index, int red_index, bool useMasterRatio)
        {
            _dr_index = dr_index;
            _red_index = red_index;
            _MachParamData = MachParamData;
            _useMasterRatio = useMasterRatio;
        }

        /// <summary>
        /// Clearing the flag switches this holder from the master ratio to Reducers[_red_index].
        /// The stored numbers are not changed.
        /// </summary>
        public virtual void Reset()
        {
            _useMasterRatio = false;
        }

        /// <summary>
        /// Числитель редуктора
        /// </summary>
        [DisplayName("Числитель"),
        Description("Числитель редуктора.")]
        [PropertyOrder(1)]
        public int Numerator
        {
            get
            {
                // These accessors have no DataLoadInProgress guard and store the value as given,
                // with no unit conversion.
                if (_useMasterRatio)
                    return _MachParamData._NcMachParam_t.DriveMachParam[_dr_index]._master_ratio.numerator;
                else
                    return _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].Reducers[_red_index].numerator;
            }
            set
            {
                if (_useMasterRatio)
                    _MachParamData._NcMachParam_t.DriveMachParam[_dr_index]._master_ratio.numerator = value;
                else
                    _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].Reducers[_red_index].numerator = value;
            }
        }

        /// <summary>
        /// Знаменатель редуктора
        /// </summary>
        [DisplayName("Знаменатель"),
        Description("Знаменатель редуктора.")]
        [PropertyOrder(2)]
        public UInt32 Denominator
        {
            get
            {
                if (_useMasterRatio)
                    return _MachParamData._NcMachParam_t.DriveMachParam[_dr_index]._master_ratio.denominator;
                else
                    return _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].Reducers[_red_index].denominator;
            }
            set
            {
                if (_useMasterRatio)
                    _MachParamData._NcMachParam_t.DriveMachParam[_dr_index]._master_ratio.denominator = value;
                else
                    _MachParamData._NcMachParam_t.DriveMachParam[_dr_index].Reducers[_red_index].denominator = value;
            }
        }

        /// <summary>
        /// Передаточное отношение редуктора
        /// </summary>
        [DisplayName("Передаточное отношение"),
        Description("Передаточное отношение редуктора."),
        TypeConverter(typeof(CustomDoubleTypeConverter))]
        [PropertyOrder(3)]
        public double Ratio
        {
            get
            {
                // A zero denominator yields 0.0 instead of a division by zero. Otherwise 3/4 gives
                // 0.75 and -3/4 gives -0.75, because Numerator is signed.
                if (Denominator == 0)
                    return 0.0;
                else
                    return (double)Numerator / (double)Denominator;
            }
        }

        /// <summary>
        /// Выдаёт строковое представление класса
        /// </summary>
        /// <returns>Строковое представление класса</returns>
        public override string ToString()
        {
            string strResult;

            // Shows the raw pair, for example "3/4", rather than the computed ratio.
            strResult = Numerator.ToString() + "/" + Denominator.ToString();

            return strResult;
        }

    }
}
