/*
 * Maps one integer slot of a regulator's parameter array onto RegDryFrictionCompensTypes. It falls
 * back to off whenever the slot can't be read or holds an unknown number. Writes pass the enum's
 * integer value to _regulator.SetParamValue and are dropped when _regulator is null.
 */
namespace EvvaVo
{
    using System;
    using System.ComponentModel;
    using System.Linq;


    [TypeConverter(typeof(PropertySorter))]
    [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
    public class RegDryFrictionCompensTypesParameter : AbstractRegulatorParameter
    {
        public RegDryFrictionCompensTypesParameter(Regulator regulator, int paramIndex) : base(regulator, paramIndex) { }

        [DisplayName("Значение")]
        [Description("Значение параметра.")]
        [PropertyOrder(1)]
        public RegDryFrictionCompensTypes Value
        {
            get
            {
                // A missing array or an out-of-range index reads as off, the same result as an
                // undefined raw value below.
                if (_baseRegulator == null || _baseRegulator.parameters == null || _baseRegulator.parameters.Length <= _paramIndex)
                    return RegDryFrictionCompensTypes.off;

                // Only numbers naming a defined member pass through the cast. Any other stored
                // number reads as off, which GetStringValue then shows as "off".
                if (Enum.IsDefined(typeof(RegDryFrictionCompensTypes), (RegDryFrictionCompensTypes)_baseRegulator.parameters[_paramIndex]))
                    return (RegDryFrictionCompensTypes)_baseRegulator.parameters[_paramIndex];
                else
                    return RegDryFrictionCompensTypes.off;
            }
            set
            {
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
