/*
 * Builds a fixed, ordered list of settings for an axis-deviation measurement cycle under a display
 * heading. Each entry pairs a name with a default value written as text, a description and a type.
 */
using System.Collections.Generic;

namespace PCNCUserScreens
{
    class AxisDeviationParams
    {
        private readonly IList<MeasurementParametr> _parametrs = new List<MeasurementParametr>();

        public AxisDeviationParams()
        {
            _parametrs.Add(new MeasurementParametr("Dd", "10", "Диаметр калибровочного кольца.", typeof(double)));
            _parametrs.Add(new MeasurementParametr("Zz", "-10", "Координата калибровочной плоскости.", typeof(double)));
            _parametrs.Add(new MeasurementParametr("Tt", "1", "Номер инструмента, к которому привязана ИГ.", typeof(uint)));
            // Per its description, the default 17 selects the XY plane. Likewise, "Mm" defaults to
            // "true", meaning millimetres rather than inches.
            _parametrs.Add(new MeasurementParametr("Pl", "17", "Номер плоскости измерения. 17 - XY. 18 - ZX. 19 - YZ", typeof(uint)));
            _parametrs.Add(new MeasurementParametr("Mm", "true", "true - цикл работает в миллиметрах. false - цикл работает в дюймах", typeof(bool)));
            _parametrs.Add(new MeasurementParametr("Tс", "0", "Компенсация инструмента.", typeof(double)));
            _parametrs.Add(new MeasurementParametr("Ff", "100", "Подача при быстром подходе к щупу", typeof(double)));
        }
        
        public string Name
        {
            get { return "Параметры измерения"; }
        }

        /// <summary>
        /// Returns the field's own list, so a caller's additions or removals change what every
        /// later reader sees.
        /// </summary>
        public IList<MeasurementParametr> Parametrs
        {
            get { return _parametrs; }
        }      
    }
}
