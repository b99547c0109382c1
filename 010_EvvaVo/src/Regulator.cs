using System;
using System.ComponentModel;

namespace EvvaVo
{
    /// <summary>
    /// Регулятор одного привода: тип и параметры читаются из ядра (GetRegulator)
    /// и записываются в него при каждом изменении (SetRegulator).
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(RefreshProperties.All)]
    public class Regulator
    {
        protected INcFunctions _iNcFunctions;
        protected UInt16 _drIndex;
        protected BaseDrvRegulator _baseRegulator = new BaseDrvRegulator();

        public Regulator(INcFunctions iNcFunctions, UInt16 drIndex)
        {
            _iNcFunctions = iNcFunctions;
            _drIndex = drIndex;
            // The returned code is discarded here. If the read fails, the default BaseDrvRegulator
            // stays until ChangeData is called again.
            ChangeData();
        }

        /// <summary>
        /// Перечитать регулятор из ядра.
        /// </summary>
        public ErrorCodes ChangeData()
        {
            // The regulator is passed by ref, so the call may replace the held object.
            return DrvCommandUtilites.GetRegulator(_iNcFunctions, _drIndex, ref _baseRegulator);
        }

        public BaseDrvRegulator GetBaseRegulator()
        {
            return _baseRegulator;
        }

        [DisplayName("Тип")]
        [Description("Тип регулятора.")]
        [PropertyOrder(1)]
        public DriveRegulatorTypes Type
        {
            get { return _baseRegulator.type; }
            // The new type is put in place first because SetRegulator sends the whole regulator,
            // not one field.
            set
            {
                DriveRegulatorTypes old = _baseRegulator.type;
                _baseRegulator.type = value;
                // If the kernel rejects the change, the old type is restored, so the property
                // keeps showing what the kernel holds.
                if (DrvCommandUtilites.SetRegulator(_iNcFunctions, _drIndex, ref _baseRegulator) != ErrorCodes.NoError)
                    _baseRegulator.type = old;
            }
        }

        /// <summary>
        /// An out-of-range index returns false and leaves value as the caller passed it.
        /// </summary>
        public bool GetParamValue(int index, ref int value)
        {
            if (index < 0 || index >= _baseRegulator.parameters.Length)
                return false;
            value = _baseRegulator.parameters[index];
            return true;
        }

        /// <summary>
        /// Записывает параметр в ядро; при ошибке прежнее значение остаётся.
        /// </summary>
        public bool SetParamValue(int index, int value)
        {
            if (index < 0 || index >= _baseRegulator.parameters.Length)
                return false;
            int old = _baseRegulator.parameters[index];
            _baseRegulator.parameters[index] = value;
            // All parameters are sent together. On failure only this index is rolled back, so the
            // others keep their current values.
            if (DrvCommandUtilites.SetRegulator(_iNcFunctions, _drIndex, ref _baseRegulator) != ErrorCodes.NoError)
            {
                _baseRegulator.parameters[index] = old;
                return false;
            }
            return true;
        }
    }
}
