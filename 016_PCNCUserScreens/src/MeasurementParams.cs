/*
 * Holds measurement settings as named text values, each with a description and a declared type, in
 * three fixed groups: measurement settings, measurement results and probe settings. Each group's
 * constructor fills its list with default values in a fixed order. Each group exposes that list
 * directly, so callers can read and change Value on each entry. MeasurementParametr.Parse only
 * checks whether a candidate string suits the entry's type and name and never writes Value, so the
 * caller must assign Value after a successful check.
 */
using System;
using System.Collections.Generic;

namespace PCNCUserScreens
{
    class MeasurementParametr
    {
        private readonly string _name;
        private readonly string _desc;
        /// <summary>
        /// Chooses which branch of Parse runs; int, double, uint and bool are the only types with a
        /// branch.
        /// </summary>
        private readonly Type _type;

        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Stored as plain text and not checked on assignment, so the constructor and callers can
        /// store any string, including one that Parse would reject.
        /// </summary>
        public string Value { get; set; }

        public string Description
        {
            get { return _desc; }
        }

        /// <summary>
        /// Returns true when the text converts to the declared type and passes any range rule tied
        /// to this entry's name; the converted number is thrown away.
        /// </summary>
        public bool Parse(string value)
        {
            if (_type == typeof(int))
            {
                return Int32.TryParse(value, out int res);
            }
            if (_type == typeof(double))
            {
                // A string containing a space is rejected before parsing, so "1 000" fails.
                if(value.Contains(" ")) return false;
                // Dots become commas, so "1.5" is parsed as "1,5"; Double.TryParse reads this with
                // the current culture's separators. The value must not be null, because Contains
                // is called on it.
                if (value.Contains(".")) value = value.Replace(".", ",");
                bool res = Double.TryParse(value, out double result);
                if (res)
                {
                    // Dd and Ff must be strictly positive: "0" and "-3" parse successfully but are
                    // still rejected.
                    if(_name == "Dd" && result <= 0) return false;
                    if(_name == "Ff" && result <= 0) return false;
                }

                return res;
            }
            if (_type == typeof(UInt32))
            {
                bool res = UInt32.TryParse(value, out uint result);
                if (res)
                {
                    // Pl is accepted only from 17 to 19 inclusive: "18" passes, "20" and "16"
                    // fail.
                    if(_name == "Pl" && (result > 19 || result < 17)) return false;
                }
                return res;
            }
            if (_type == typeof(bool))
            {
                return Boolean.TryParse(value, out bool res);
            }
            // Any other declared type, including String, makes Parse return false for every input.
            return false;
        }

        public MeasurementParametr(string name, string value, string description, Type type)
        {
            _name = name;
            Value = value;
            _desc = description;
            _type = type;
        }
    }

    class MeasurementParams
    {
        /// <summary>
        /// Parametrs returns this same instance, so edits made through it change the entries held
        /// here.
        /// </summary>
        private readonly IList<MeasurementParametr> _parametrs = new List<MeasurementParametr>();

        public MeasurementParams()
        {
            _parametrs.Add(new MeasurementParametr("Bb", "50", "Расстояние подхода, в пределах которого перемещается резец, после того как он переведен в начальное положение перед измерительным наконечником.", typeof(Double)));
            _parametrs.Add(new MeasurementParametr("Сс", "0", "Смещение диаметра режущего инструмента. Может использоваться для установки резца/сверла в центральное положение при касании края наконечника.", typeof(Double)));
            _parametrs.Add(new MeasurementParametr("Hh", "1", "Вектор режущей кромки инструмента. Используется для выбора корректной траектории движения инструмента и определения направления для инструмента заданного типа.", typeof(Int32)));
            _parametrs.Add(new MeasurementParametr("Tt", "1", "Номер корректора инструмента. Задает номер корректора инструмента. По умолчанию используется текущий активный номер корректора инструмента или номер резца, если смещение не активировано.", typeof(UInt32)));
            _parametrs.Add(new MeasurementParametr("Mm", "0", "Допустимые отклонения поврежденного резца (M=2 означает допустимое отклонение +.2/-.2).", typeof(Double)));
            _parametrs.Add(new MeasurementParametr("Xx", "0", "Корректировочное значение для результирующего смещения  резца относительно оси X.", typeof(Double)));
            _parametrs.Add(new MeasurementParametr("Zz", "0", "Корректировочное значение для результирующего смещения  резца относительно оси Z.", typeof(Double)));
            _parametrs.Add(new MeasurementParametr("Uu", "0", "Корректировка геометрического положения  кончика наконечника относительно оси X. Дополняет расстояние Bb.", typeof(Double)));
            _parametrs.Add(new MeasurementParametr("Ww", "0", "Корректировка геометрического положения  кончика наконечника относительно оси Z. Дополняет расстояние Bb.", typeof(Double)));
            // The default of 100 is positive, so it passes the Ff check in Parse.
            _parametrs.Add(new MeasurementParametr("Ff", "100", "Подача при быстром подходе к щупу", typeof(Double)));
        }

        public string Name
        {
            get { return "Параметры измерения"; }
        }

        public IList<MeasurementParametr> Parametrs
        {
            get { return _parametrs; }
        }
    }

    /// <summary>
    /// Holds four face coordinates, X+, X-, Z+ and Z-, each starting at "0", under a fixed caption.
    /// </summary>
    class ResultParams
    {
        private readonly IList<MeasurementParametr> _parametrs = new List<MeasurementParametr>();

        public ResultParams()
        {
            _parametrs.Add(new MeasurementParametr("X+", "0", "Координата грани куба X+.", typeof(Double)));
            _parametrs.Add(new MeasurementParametr("X-", "0", "Координата грани куба X-.", typeof(Double)));
            _parametrs.Add(new MeasurementParametr("Z+", "0", "Координата грани куба Z+.", typeof(Double)));
            _parametrs.Add(new MeasurementParametr("Z-", "0", "Координата грани куба Z-.", typeof(Double)));
        }

        public string Name
        {
            get { return "Результаты измерения"; }
        }

        public IList<MeasurementParametr> Parametrs
        {
            get { return _parametrs; }
        }
    }

    /// <summary>
    /// Holds the same four face coordinates as ResultParams plus a head type and a height, under
    /// its own caption.
    /// </summary>
    class ProbeParams
    {
        private readonly IList<MeasurementParametr> _parametrs = new List<MeasurementParametr>();

        public ProbeParams()
        {
            _parametrs.Add(new MeasurementParametr("X+", "0", "Координата грани куба X+.", typeof(Double)));
            _parametrs.Add(new MeasurementParametr("X-", "0", "Координата грани куба X-.", typeof(Double)));
            _parametrs.Add(new MeasurementParametr("Z+", "0", "Координата грани куба Z+.", typeof(Double)));
            _parametrs.Add(new MeasurementParametr("Z-", "0", "Координата грани куба Z-.", typeof(Double)));
            // Declared as String, so Parse rejects every input for this entry and it can only be
            // changed by assigning Value directly.
            _parametrs.Add(new MeasurementParametr("Тип", "Куб", "Тип головки измерительного щупа.", typeof(String)));
            _parametrs.Add(new MeasurementParametr("Y", "88", "Высота щупа.", typeof(Double)));
        }

        public string Name
        {
            get { return "Параметры щупа"; }

        }

        public IList<MeasurementParametr> Parametrs
        {
            get { return _parametrs; }
        }
    }
}
