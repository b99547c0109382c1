using System;
using System.Collections.Generic;
using System.ComponentModel;
using EvvaVo;

namespace WinNcTestApp
{
    /// <summary>
    /// Regulators of all drives (one per drive index) for a property grid. UpdateRegList rereads
    /// them from the controller and reports every regulator whose type changed since.
    /// </summary>
    [TypeConverter(typeof(PropertySorter))]
    public class RegulatorCollection
    {
        public const int DrivesCount = 32;

        protected NumberedObjectTitleCollection<Regulator> _regulators = new NumberedObjectTitleCollection<Regulator>();
        protected List<DriveRegulatorTypes> _types = new List<DriveRegulatorTypes>();

        public event EventHandler<ChangeRegulatorTypeEventData> RegulatorTypeChanged;

        [DisplayName("Регуляторы")]
        [Description("Регуляторы приводов.")]
        [PropertyOrder(1)]
        [TypeConverter(typeof(ObjectTitleCollectionConverter<Regulator>))]
        public NumberedObjectTitleCollection<Regulator> Regulators
        {
            get { return _regulators; }
        }

        /// <summary>
        /// Creates the regulators of all drives; with no NcFunctions they keep empty data.
        /// </summary>
        public void Init(INcFunctions iNcFunctions)
        {
            Destroy();
            _regulators.FormatString = "Привод {0}";
            _regulators.ConstDisplayValue = "Регуляторы приводов.";
            for (UInt16 i = 0; i < DrivesCount; i++)
            {
                Regulator reg = new Regulator(iNcFunctions, i);
                _regulators.Add(reg);
                _types.Add(reg.Type);
            }
        }

        public void UpdateRegList()
        {
            for (int i = 0; i < _regulators.Count; i++)
            {
                Regulator reg = _regulators[i];
                reg.ChangeData();
                if (reg.Type == _types[i])
                    continue;
                _types[i] = reg.Type;
                if (RegulatorTypeChanged != null)
                    RegulatorTypeChanged(this, new ChangeRegulatorTypeEventData(reg, reg.Type));
            }
        }

        public void Destroy()
        {
            _regulators.Clear();
            _types.Clear();
        }
    }
}
