/*
 * Describes the probe: its offset from the spindle axis in X and Y, a ball radius for each of the
 * four X and Y directions, its length and a type entry. Every numeric default is zero.
 */
using System.Collections.Generic;

namespace PCNCUserScreens
{
    class AxisDeviationProbeParams
    {      
        private readonly IList<MeasurementParametr> _parametrs = new List<MeasurementParametr>();

        public AxisDeviationProbeParams()
        {
            _parametrs.Add(new MeasurementParametr("X", "0", "Отклонение оси щупа от оси шпинделя по оси X.", typeof(double)));
            _parametrs.Add(new MeasurementParametr("Y", "0", "Отклонение оси щупа от оси шпинделя по оси Y.", typeof(double)));
            _parametrs.Add(new MeasurementParametr("RX+", "0", "Радиус шарика в направлении X+.", typeof(double)));
            _parametrs.Add(new MeasurementParametr("RX-", "0", "Радиус шарика в направлении X-.", typeof(double)));
            _parametrs.Add(new MeasurementParametr("RY+", "0", "Радиус шарика в направлении Y+.", typeof(double)));
            _parametrs.Add(new MeasurementParametr("RY-", "0", "Радиус шарика в направлении Y-.", typeof(double)));
            _parametrs.Add(new MeasurementParametr("L", "0", "Длина щупа.", typeof(double)));

            // This is the only text-typed entry and the only one with an empty description. Its
            // default reads "cube".
            _parametrs.Add(new MeasurementParametr("Тип", "Куб", "", typeof(string)));
        }

        public string Name
        {
            get { return "Параметры щупа"; }
        }

        /// <summary>
        /// Returns the live list, so order follows the Add calls: "L" sits at index 6 and "Тип" at
        /// index 7.
        /// </summary>
        public IList<MeasurementParametr> Parametrs
        {
            get { return _parametrs; }
        }
    }
}
