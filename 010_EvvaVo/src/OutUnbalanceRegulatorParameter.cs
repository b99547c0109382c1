/*
 * Maps one integer slot of a regulator's parameter array onto RegOutUnbalanceTypes. The getter
 * casts the stored number to the enum and falls back to Null. The setter writes the enum's integer
 * value through _regulator.SetParamValue, and GetStringValue returns the enum member name.
 */
namespace EvvaVo
{
    using System;
    using System.ComponentModel;
    using System.Linq;


    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
    public class OutUnbalanceRegulatorParameter : AbstractRegulatorParameter
    {
        public OutUnbalanceRegulatorParameter(Regulator regulator, int paramIndex) : base(regulator, paramIndex) { }

        [DisplayName("Значение")]
        [Description("Значение параметра.")]
        [PropertyOrder(1)]
        public RegOutUnbalanceTypes Value
        {
            get
            {
                if (_baseRegulator == null || _baseRegulator.parameters == null || _baseRegulator.parameters.Length <= _paramIndex)
                    return RegOutUnbalanceTypes.Null;

                // Enum.IsDefined rejects raw numbers that match no member, so such a stored value
                // reads as Null instead of a bare number, and GetStringValue prints "Null".
                if (Enum.IsDefined(typeof(RegOutUnbalanceTypes), (RegOutUnbalanceTypes)_baseRegulator.parameters[_paramIndex]))
                    return (RegOutUnbalanceTypes)_baseRegulator.parameters[_paramIndex];
                else
                    return RegOutUnbalanceTypes.Null;
            }
            set
            {
                // The assignment is dropped when _regulator is null.
                if (_regulator == null)
                    return;
                _regulator.SetParamValue(_paramIndex, (int)value);
            }
        }
        public override string GetStringValue()
        {
            return Value.ToString();
        }
    }
}
