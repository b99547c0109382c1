/*
 * Exposes one slot of a regulator's parameter array as a plain integer. It reads from
 * _baseRegulator.parameters and writes through _regulator.SetParamValue with no range check.
 */
namespace EvvaVo
{
    using System.ComponentModel;
    using System.Linq;


    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
    public class IntRegulatorParameter : AbstractRegulatorParameter
    {
        public IntRegulatorParameter(Regulator regulator, int paramIndex) : base(regulator, paramIndex) { }

        [DisplayName("Значение")]
        [Description("Значение параметра.")]
        [PropertyOrder(1)]
        public int Value
        {
            get
            {
                // Reads as 0 when the array is absent or _paramIndex is at or beyond its length,
                // so 0 also stands for an unavailable slot.
                if (_baseRegulator == null || _baseRegulator.parameters == null || _baseRegulator.parameters.Length <= _paramIndex)
                    return 0;
                return _baseRegulator.parameters[_paramIndex];
            }
            set
            {
                // A null _regulator makes the assignment a no-op.
                if (_regulator == null)
                    return;
                _regulator.SetParamValue(_paramIndex, value);
            }
        }

        public override string GetStringValue()
        {
            return Value.ToString();
        }

    }
}
