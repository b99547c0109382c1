/*
 * Lists the same seven entries as the probe settings, in the same order but without the type
 * entry, under a results heading. Every value starts at zero.
 */
using System.Collections.Generic;

namespace PCNCUserScreens
{
    class AxisDeviationResultParams
    {       
        private readonly IList<MeasurementParametr> _parametrs = new List<MeasurementParametr>();

        /// <summary>
        /// Names and order match the first seven probe entries, so each entry here shares its index
        /// with its counterpart there, from "X" at 0 to "L" at 6.
        /// </summary>
        public AxisDeviationResultParams()
        {
            // Результат

            _parametrs.Add(new MeasurementParametr("X", "0", "Отклонение оси щупа от оси шпинделя по оси X.", typeof(double)));
            _parametrs.Add(new MeasurementParametr("Y", "0", "Отклонение оси щупа от оси шпинделя по оси Y.", typeof(double)));
            _parametrs.Add(new MeasurementParametr("RX+", "0", "Радиус шарика в направлении X+.", typeof(double)));
            _parametrs.Add(new MeasurementParametr("RX-", "0", "Радиус шарика в направлении X-.", typeof(double)));
            _parametrs.Add(new MeasurementParametr("RY+", "0", "Радиус шарика в направлении Y+.", typeof(double)));
            _parametrs.Add(new MeasurementParametr("RY-", "0", "Радиус шарика в направлении Y-.", typeof(double)));
            _parametrs.Add(new MeasurementParametr("L", "0", "Длина щупа.", typeof(double)));
        }

        public string Name
        {
            get { return "Результаты измерений"; }
        }


        /// <summary>
        /// Returns the field itself rather than a copy, so changes made through it alter this
        /// object's list.
        /// </summary>
        public IList<MeasurementParametr> Parametrs
        {
            get { return _parametrs; }
        }
    }
}
